/*
 * Replaces a file being attached to an Outlook item with a compressed archive of it, optionally
 * encrypted with a password. OnBeforeAttachmentAdd runs a series of early-exit checks, then calls
 * Prepare to pick the archive type (the settings, the Ctrl key and an optional dialog) and to
 * obtain a password. ZipArchive then calls ChangeAttachmentToZip to write the archive and swaps it
 * in for the original attachment. PasswordInfo and CryptHeader.Extension are shared state: they
 * are set during preparation and read during compression. Prepare and makePassword show dialogs,
 * so the UI thread must call them.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Seal;
using Seal.Win32;
using Sealed;

using SsOutlook;
using Outlook = Microsoft.Office.Interop.Outlook;

using EvriLio.Forms;
using EvriLio.Forms.Attacher;
using EvriLio.Forms.Common;
using EvriLio.Logic.Attacher;
using EvriLio.Logic;
using SsSettings;
using EvriLio.Settings;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EvriLio.Accessor
{
    public partial class ItemInterfaceAccessor : ItemEventAccessor
    {
		/// <summary>
		/// Master switch for the archiving path; when false, attachments are added unchanged and
		/// Prepare skips the dialog and password steps.
		/// </summary>
		internal bool UsingArchiver { get; set; } = true;

		#region Override methods
		protected override void OnBeforeAttachmentAdd( Outlook.Attachment attachment, ref bool Cancel)
        {
			// Reply についても、暗号化対象とするので、Reply での判断は行わない
			if ( !enableAttachZip() ) {
				return;
			}

			// Each early return below leaves Cancel untouched, so the original file is attached as
			// is.
			if ( UsingArchiver ) {
				// 添付ファイルをZipに変える
				BizLogic logic = Logic as BizLogic;
				Outlook.Attachments attachments = null;
				try {
					if ( !OnAttachmentEventsHandled ) {
						return;
					}

					if ( isRtf() ) {
						return;
					}
					// Samples the Ctrl key now, while the user's attach action is still in
					// progress; ArchiveTypeSetting uses it to override the configured type.
					bool ctrl = ((Control.ModifierKeys & Keys.Control) == Keys.Control);
					if (logic.Archiver == null)
					{
						Logic.DebugLog("OnBeforeAttachmentAdd Archiver == null");
						return;
					}
					attachments = getAttachments();
					if (attachments == null)
					{
						Logic.DebugLog("OnBeforeAttachmentAdd attachments==null");
						return;
					}
					bool by_value = true;
					// Only by-value attachments exist as files that can be saved and compressed;
					// links and embedded items pass through.
					if ( attachment.Type != Outlook.OlAttachmentType.olByValue ) {
						by_value = false;
					}
					if ( !by_value ) {
						return;
					}

					// パスワード画像の添付はスキップ
					string fileName = ItemInterface.AttachmentFileName(attachment);
					if (AttachmentProperty.InsertPasswordType == Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType.APPEND_PICTURE)
					{
						// Keeps the generated password picture from being zipped itself when
						// passwords are sent as an appended image.
						if (fileName == AttachmentProperty.PictureFileName)
						{
							return;
						}
					}

					// アーカイブ形式を決める
					bool prepare_aborted = false;
					EArchiveType arc_type = Prepare(ctrl, ref prepare_aborted);
					// The user cancelled the type dialog or the password entry, so the whole
					// attachment add is refused.
					if ( prepare_aborted ) {
						Cancel = true;
						return;
					}
					if ( arc_type == EArchiveType.NORMAL ) {
						return;
					}
					if ( arc_type == EArchiveType.CRYPT_ZIP && !CheckLicenseGuard(ELicenseType.BUSINESS_PACK) ) {
						return;
					}
					OfficeWin32Window owin = new OfficeWin32Window(Logic.OutlookApplication.ActiveWindow());
					// Fixes the archive extension before ChangeAttachmentToZip reads it to name
					// the output file.
					CryptHeader.Extension = AttachmentProperty.ChangeFileExtension ? AttachmentProperty.FileExtension
						: ".zip";

					// Handlers are suspended while the attachment list is rewritten, then restored
					// only if they were active before.
					bool need_resume_handler = OnAttachmentEventsHandled;
					if ( need_resume_handler ) {
						resetAttachmentDelegates();
					}
					ZipArchive(owin.Handle, arc_type, attachments, attachment, ref Cancel);
					if ( need_resume_handler ) {
						setAttachmentDelegates();
					}
					if ( Cancel ) {
						return;
					}

					// Item headers are updated only after a successful replacement, which marks
					// the item as having had an archive attached.
					CryptHeader.Save(this);
					BizInfoHeader.AttachedOnce = true;
					BizInfoHeader.Save(this);
					ChangedAttachmentsProperies();
				}
				catch (Exception exp) {
					Logic.ErrorLog("BeforAttachmentAdd exception : " + exp.Message);
				}
				finally {
					if ( attachments != null ) {
						// Releases the COM collection whether the method returned early or threw,
						// so the Outlook reference does not linger.
						Marshal.ReleaseComObject(attachments);
					}
				}
			}
		}
		//-------------------------------------------------------
		//  アーカイブ形式の決定（ctrlキーの挙動を反映）
		internal EArchiveType ArchiveTypeSetting(bool ctrl)
		{
			// Example: with ArchiveType CRYPT_ZIP and CtrlBehavior NORMAL, holding Ctrl gives
			// NORMAL. With CtrlBehavior INVERT, only holding Ctrl keeps CRYPT_ZIP. With NONE, the
			// key is ignored.
			EArchiveType arcType = AttachmentProperty.ArchiveType;
			ECtrlBehavior cb = AttachmentProperty.CtrlBehavior;
			if ( cb != ECtrlBehavior.NONE ) {
				if ( ctrl && cb == ECtrlBehavior.NORMAL ) {
					arcType = EArchiveType.NORMAL;
				}
				else if ( !ctrl && cb == ECtrlBehavior.INVERT ) {
					arcType = EArchiveType.NORMAL;
				}
			}
			return arcType;
		}
		//
		//  パスワードの作成
		//  ユーザ確認
		//  注）UIを上げるために 呼び出し元はUIスレッドである必要がある
		internal EArchiveType Prepare(bool ctrl, ref bool Cancel)
		{
			BizLogic logic = Logic as BizLogic;
			// NORMAL is the fallback result for a cancel or an exception, so callers then attach
			// the file unchanged.
			EArchiveType arcType = EArchiveType.NORMAL;
			try {
				// ctrlキー押下時は、暗号化の種類を反転する
				arcType = ArchiveTypeSetting(ctrl);
				LicenseInfo linfo = CheckLicense();
				if ( UsingArchiver ) {
					// オプションから、アーカイブタイプを選択するを
					if ( AttachmentProperty.ConfirmEverytime ) {
						FormAttachmentType ft = new FormAttachmentType(logic, linfo.RunType, logic.globalSettings.Locked);
						ft.SetAttachmentTypes( arcType );
						DialogResult dr = ft.ShowDialog();
						ft.Dispose();
						// A dialog result other than OK or Cancel keeps the type derived from the
						// settings.
						if ( dr == DialogResult.Cancel ) {
							Cancel = true;
							return EArchiveType.NORMAL;
						}
						else if ( dr == DialogResult.OK ) {
							arcType = ft.Type;
						}
					}

					if ( arcType == EArchiveType.CRYPT_ZIP ) {
						// パスワードの作成
						if ( PasswordInfo == null || string.IsNullOrEmpty(PasswordInfo.FullPassword) ) {
							if ( !makePassword( linfo, arcType ) ) {
								Cancel = true;
								return EArchiveType.NORMAL;
							}
						}
						// Also catches makePassword returning true without setting a password, for
						// example when its dialog closes with neither OK nor Cancel.
						if ( PasswordInfo == null || string.IsNullOrEmpty(PasswordInfo.FullPassword) ) {
							throw new Exception(Logic.tr("Invalid password!"));
						}

						if ( AttachmentProperty.CopyToClipboard ) {
							Clipboard.SetText(PasswordInfo.FullPassword);
						}
					}
				}
			}
			catch (Exception exp) {
				logic.ErrorLog(exp.Message);
				// Any failure here is reported to the user and turns into a plain, unarchived
				// attachment rather than a cancelled one.
				MessageBox.Show(logic.tr(exp.Message), logic.Title, MessageBoxButtons.OK);
				arcType = EArchiveType.NORMAL;
			}
			return arcType;
		}

		// パスワード作成
		//  ユーザ確認
		//  注）UIを上げるために 呼び出し元はUIスレッドである必要がある
		private bool makePassword( LicenseInfo linfo, EArchiveType arcive_type )
		{
			BizLogic logic = Logic as BizLogic;
			if ( !AttachmentProperty.AutoGenerate ) {
				bool passmask = AttachmentProperty.MaskPassword;
				bool passagain = AttachmentProperty.ConfirmPassword;
				bool genbtn = true;

				FormConfirmPassword fp = new FormConfirmPassword ( logic, linfo.RunType, logic.globalSettings.Locked, passmask, passagain, genbtn );
				DialogResult dr = fp.ShowDialog();
				fp.Dispose();
				if ( dr == DialogResult.Cancel ) {
					return false;
				}
				else if ( dr == DialogResult.OK ) {
					// The typed password is passed twice to the GeneratedPassword constructor.
					PasswordInfo = new GeneratedPassword ( fp.Password, fp.Password );
				}
			}
			else {
				// 至急原因につき、暫定的な処理
				if ( arcive_type == EArchiveType.CRYPT_ZIP && string.IsNullOrEmpty(AttachmentProperty.Template) ) {
					throw new Exception(logic.tr("Invalid making password option"));
				}
				PasswordInfo = new TemplatePasswordBuilder(AttachmentProperty).Create(AttachmentProperty.Template);
			}
			return true;
		}

		// 添付ファイルを圧縮ファイルに置き換える
		//
		private void ZipArchive( IntPtr handle, EArchiveType arcType, Outlook.Attachments attachments, Outlook.Attachment attachment, ref bool Cancel)
		{
			BizLogic logic = Logic as BizLogic;
			try {
                string zipFilePath = null;
                string errmsg = null;
                // A nonzero return means no archive was produced; the add is cancelled so the
                // unarchived file is not attached either.
                if (ChangeAttachmentToZip(handle, Logic.AppWorkPath, attachment, arcType, ref zipFilePath, ref errmsg) != 0) {
                    if (!String.IsNullOrEmpty(errmsg)) {
                        System.Windows.Forms.MessageBox.Show(errmsg, logic.Title, System.Windows.Forms.MessageBoxButtons.OK);
                    }
                    // The file is not attached as it is when it could not be archived.
                    Cancel = true;
                    return;
                }
                try {
					try {
						bool resume = OnAttachmentEventsHandled;
						if ( resume ) {
							resetAttachmentDelegates();
						}
						// The original is removed by its index and the archive is added as a new
						// by-value file, so Cancel stays false on success.
						attachments.Remove(attachment.Index);
						attachments.Add(zipFilePath, Outlook.OlAttachmentType.olByValue, System.Type.Missing, System.Type.Missing);
						if ( resume ) {
							setAttachmentDelegates();
						}
						ChangedAttachmentsProperies();
						Logic.DebugLog("OnBeforeAttachmentAdd successfully attached (normal)");
					}
					catch (Exception exp) {
						System.Windows.Forms.MessageBox.Show(exp.Message, logic.Title, System.Windows.Forms.MessageBoxButtons.OK);
						Cancel = true;
						// Rethrown to the outer catch for logging after the user has seen the
						// message and Cancel is set.
						throw exp;
					}
				}
				finally {
					try {
						if (!String.IsNullOrEmpty(zipFilePath)) {
							// Outlook copies the file when it is added, so the archive on disk is
							// deleted whether or not the add succeeded.
							File.Delete(zipFilePath);

                        }
                    }
                    catch (Exception exp) {
                        Logic.ErrorLog(exp.Message);
                    }
				}
			}
			catch (Exception exp) {
				Logic.ErrorLog("OnBeforeAttachmentAdd excepted1 msg=" + exp.Message);
			}
		}
		/// <summary>
		/// Returns 0 on success and -1 on failure; on success zipFileName holds the archive path
		/// under appWorkPath.
		/// </summary>
		private int ChangeAttachmentToZip(IntPtr handle, string appWorkPath, Outlook.Attachment attachment, EArchiveType arcType, ref string zipFileName, ref string errmsg)
		{
			int ret = 0;
			BizLogic logic = Logic as BizLogic;
			SubstituteDrive sd = null;
			try {
				string zipFilePath = null;
				string attFilePath = null;
				string tempFilePath = null;
				bool swapSaveFile = false;
				// Works through a substituted drive letter mapped to appWorkPath, which is always
				// removed in the outer finally.
				sd = new SubstituteDrive(appWorkPath);
				String drive = sd.substituteDrive();
				try {
					//添付ファイルのファイル名
					String attFileName = SsOutlook.ItemInterface.AttachmentFileName(attachment);
					// パス作成
					attFilePath = drive + @"\" + attFileName;
					// パスにファイル作成
					attachment.SaveAsFile(attFilePath);
					tempFilePath = Path.ChangeExtension(attFilePath, CryptHeader.Extension);

					// Example: the attachment "report.zip" with extension ".zip" would compress
					// onto its own source. The archive then goes to a unique temp name and is
					// renamed back to "report.zip" after the source is deleted.
					swapSaveFile = (0 == String.Compare(attFilePath, tempFilePath, true));
					if ( swapSaveFile ) {
						tempFilePath = create_temp_filename(drive + "\\", CryptHeader.Extension );
					}

					string[] filepaths = new string[] { attFilePath };
					string pass = null;
					if ( PasswordInfo != null ) {
						if ( !string.IsNullOrEmpty(PasswordInfo.FullPassword) ) {
							pass = PasswordInfo.FullPassword;
						}
					}

					// Pass stays null when no password exists, so the compressor gets no password.
					if ( !logic.CompressFiles(tempFilePath, filepaths, arcType, pass) ) {
						ret = -1;
						zipFilePath = null;
					}
					else {
						// In the swap case the final name is the original attachment path, which
						// the finally block renames the temp file to.
						zipFilePath = swapSaveFile ? attFilePath : tempFilePath;
					}
				}
				catch (Exception exp) {
					ret = -1;
					errmsg = exp.Message;
					Logic.ErrorLog(exp.Message);
				}
				finally {
					// 添付ファイルの一時ファイルの削除
					if ( attFilePath != null ) {
						try {
							// The saved copy of the attachment is deleted in every case; in the
							// swap case this frees its name for the move below.
							File.Delete(attFilePath);
						}
						catch (Exception exp) {
							Logic.ErrorLog(exp.Message);
						}
					}
					if ( swapSaveFile ) {
						try {
							File.Move(tempFilePath, attFilePath );
						}
						catch (Exception exp) {
							Logic.ErrorLog(exp.Message);
						}
					}
				}
				if (zipFilePath != null) {
					string outFilename = Path.GetFileName(zipFilePath);
					// Rebuilds the path on appWorkPath itself rather than on the substituted
					// drive, which is removed before the caller uses the file.
					zipFileName = WinFunc.MakePath(null, appWorkPath, outFilename, null);
				}
			}
			catch(Exception exp) {
				errmsg = exp.Message;
				ret = -1;
			}
			finally {
				if ( sd != null ) {
					sd.remove(sd.DriveNumber);
				}
			}
			return ret;
		}

		// 正規表現で使用される記号に記号を付与する
		//
		private string UnregExp(string str)
		{
			// The backslash is escaped first so that the backslashes added for later symbols are
			// not doubled. Example: "a.b" becomes "a\.b".
			str = str.Replace("\\", "\\\\").Replace("*", "\\*").Replace("+", "\\+").Replace(".", "\\.").Replace("?", "\\?")
				.Replace("{", "\\{").Replace("}", "\\}").Replace("(", "\\(").Replace(")", "\\)").Replace("[", "\\[").Replace("]", "\\]")
				.Replace("^", "\\^").Replace("$", "\\$").Replace("-", "\\-").Replace("|", "\\|").Replace("/", "\\/");
			return str;
		}

		//	添付ファイルの一時ファイル名作成
		//
		private string create_temp_filename(string work_path, string extension)
		{
			DateTime now = DateTime.Now;

			// Date and time parts are two-digit hex. Example: 5 March at 14:30:59 gives
			// "0305-0E1E3B", followed by the counter and the extension.
			string mm = now.Month.ToString("X2");
			string dd = now.Day.ToString("X2");
			string hh = now.Hour.ToString("X2");
			string nn = now.Minute.ToString("X2");
			string ss = now.Second.ToString("X2");
			// Tries counters 0 to 999 in decimal and returns the first path that does not exist
			// yet.
			for (int i = 0; i < 1000; i++) {
				string s = work_path + mm + dd + "-" + hh + nn+ ss + i.ToString("D") + extension;
				if (!File.Exists(s)) {
					return s;
				}
			}

			// All 1000 candidates within the same second already exist.
			throw new Exception("Cannot create temp file!");
		}
		#endregion
	}
}
