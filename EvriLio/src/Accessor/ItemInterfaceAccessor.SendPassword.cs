using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using System.Windows.Forms;
using System.Drawing;

using Seal.Win32;
using SsSettings;

using SsOutlook;
using Outlook = Microsoft.Office.Interop.Outlook;

using EvriLio.Logic;
using EvriLio.Settings;
using SsCommon;
using System.Runtime.InteropServices;


namespace EvriLio.Accessor
{
    /// <summary>
    /// 送信時の処理
    /// </summary>
    public partial class ItemInterfaceAccessor : ItemEventAccessor
    {
		/// <summary>
		/// Runs the attachment half of sending: blocks mail that mentions attachments but has none,
		/// then inserts the zip password and records the crypt header. Always returns true, so a
		/// failure here never stops the send; only cancel does.
		/// </summary>
		private bool attacherItemSend( BizLogic logic, ref bool cancel )
        {
			bool ret = true;
			Outlook.MailItem next_mail = null;
			try {
				// A false result or a cancel from the no-attachment check ends processing before
				// any password mail is built.
				ret = checkNoAttachmentFiles( logic, ref cancel);
				if ( !ret || cancel ) {
					return ret;
				}
				// パスワード挿入（通知用メール作成）
				string mail = null;
				string name = null;
				string domain = "";
				// The sender's domain is used for the message id of the password mail and is saved
				// in the crypt header; it stays empty when the From address has no '@' or cannot
				// be parsed.
				ret = Globals.getNameAndAddr( From, out mail, out name);
				if (ret) {
					int pos = mail.IndexOf('@');
					if (0 < pos) {
						domain = mail.Substring(pos + 1);
					}
				}
				// insertPassword sets next_mail only when a separate password mail was created;
				// otherwise the password goes into this mail.
				insertPassword(logic, Subject, AttachFiles, mail, domain, ref next_mail);

				CryptHeader.Domain = domain;
				CryptHeader.From = From;
				CryptHeader.PictureFileName = logic.localSettings.Data.ToSendPassword.PictureFileName;
				CryptHeader.Save(this);

				Logic.DebugLog("ItemInterfaceAccessor::attacherItemSend finished");
			}
			catch (Exception ex) {
				Logic.ErrorLog("ItemInterfaceAccessor::attacherItemSend exception :" + ex.Message);
			}
			finally {
				// Runs even when an exception was logged above, so a password mail that was
				// already created is still sent or shown.
				if (next_mail != null)
				{
					if (AttachmentProperty.AutoSend && PasswordInfo != null)
					{
						// ファイルサイズによるディレイを試みる
						int delay = 0;
						int sec_per_mb = AttachmentProperty.DelayPasswordMailPerMB;
						if (sec_per_mb > 0)
						{
							// 送信ファイルサイズが大きいほど遅らせるためのディレイを計算
							delay = (int)(MailSize * sec_per_mb / 1000000) + 1;
						}
						Logic.TraceLog("Auto send next mail");
						try
						{
							if (delay != 0)
							{
								DateTime dt = DateTime.Now;
								dt = dt.AddSeconds(delay);
								next_mail.DeferredDeliveryTime = dt;
							}
						}
						catch
						{
							Logic.ErrorLog("Failed to send next mail");
						}
						// Send is called even when setting the deferred time failed, so the
						// password mail then goes out without a delay.
						next_mail.Send();
						Logic.TraceLog("Finished send next mail delayed by " + delay.ToString() + " sec");
					}
					else
					{
						// Without auto send, the password mail is shown to the user instead of
						// being sent.
						logic.DelayedDisplay(next_mail);
					}
				}
			}

			return true;
		}

		//
		// 添付ファイル無しメールの送信を抑止
		//
		private bool checkNoAttachmentFiles( BizLogic logic, ref bool cancel )
		{
			bool ret = true;
			try {
				if ( logic.localSettings != null && logic.localSettings.Data != null
					&& logic.localSettings.Data.Attachment != null && logic.localSettings.Data.Attachment.CheckNoAttachment
					&& !this.BizInfoHeader.PassMail
					&& logic.localSettings.Data.Attachment.CheckAttachmentsWords != null
					&& this.AttachFiles.Count == 0 )
				{
					// 添付なしとなるメールにマッチするキーワードを本文/件名の中から探す
					logic.DebugLog("ItemInterfaceAccessor::checking attachment words");
					bool find = false;
					String Subject = this.Subject;
					String Body = this.Body;
					// Keywords are stored as UTF-8 bytes. The first match in either the subject or
					// the body ends the search.
					foreach (byte[] utf8str in logic.localSettings.Data.Attachment.CheckAttachmentsWords)
					{
						string str = Encoding.UTF8.GetString(utf8str);
						if ( !string.IsNullOrEmpty(Subject) ) {
							if ( (find = 0 <= Subject.IndexOf(str)) ) {
								break;
							}
						}
						if ( !string.IsNullOrEmpty(Body) ) {
							if ( (find = 0 <= Body.IndexOf(str)) ) {
								break;
							}
						}
					}
					if (find)
					{
						Logic.DebugLog("ItemInterfaceAccessor::attachment words exists");
						if (MessageBox.Show(Logic.tr("Mail text has some check words, and there is no attachment files.") + Environment.NewLine
							+ Logic.tr("Are you sure to continue sending this mail?")
							, logic.Title, MessageBoxButtons.YesNo) != DialogResult.Yes)
						{
							cancel = true;
						}
					}
				}
			}
			catch (Exception exp) {
				logic.ErrorLog(exp.Message);
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// A password is inserted only when a method is configured, a full password exists, and at
		/// least one attachment ends in .zip or in the configured replacement extension
		/// (case-insensitive).
		/// </summary>
		internal void insertPassword(BizLogic logic, string subject, List<AttachFileInfo> attachFiles, string mail, string domain, ref Outlook.MailItem next_mail)
        {
			Logic.DebugLog("ItemInterfaceAccessor::checking insert password");
			if ( this.AttachmentProperty.InsertPasswordType != Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType.NONE
				&& this.PasswordInfo != null && !string.IsNullOrEmpty(this.PasswordInfo.FullPassword)
				&& attachFiles != null && 0 < attachFiles.Count)
            {
				bool do_insert = false;
				String ext;
				foreach( AttachFileInfo file in attachFiles ) {
					ext = Path.GetExtension(file.FileName);
					if ( 0 == String.Compare(ext, ".zip", true)) {
						do_insert = true;
						break;
					}
					if ( this.AttachmentProperty.ChangeFileExtension && !string.IsNullOrEmpty(this.AttachmentProperty.FileExtension)
						&& 0 == string.Compare( ext, "." + this.AttachmentProperty.FileExtension.TrimStart('.'), true)) {
						do_insert = true;
						break;
					}
				}
				if ( do_insert ) {
					doInsertPassword(logic, subject, mail, domain, ref next_mail);
				}
			}
		}

		// パスワードを挿入する
		//
		internal void doInsertPassword( BizLogic logic, string Subject, string mail, string domain, ref Outlook.MailItem next_mail  )
		{
			Logic.DebugLog("ItemInterfaceAccessor::insert password");
			// 続けてメールを送信する準備
			ItemInterfaceAccessor next_item_accessor = null;
			if (AttachmentProperty.NextMail)
			{
				Outlook.Inspector ins = null;
				Outlook.Recipients recipients = null;

				try
				{
					Outlook.MailItem mi = CreateAccountMail( logic, this );
					if (mi != null)
					{
						// 次のメールに引き継ぐ情報の作成
						next_item_accessor = Logic.CreateManagingAccessor(mi) as ItemInterfaceAccessor;
						if (next_item_accessor == null)
						{
							throw new Exception("Failed to create new accessor");
						}
						// 件名
						next_item_accessor.Subject = makeSubject(logic, Subject);
						// 宛先
						recipients = getRecipients();
 						next_item_accessor.setRecipients(recipients);
						// PassMail marks the follow-up as the password mail, which also makes the
						// no-attachment keyword check skip it.
						next_item_accessor.BizInfoHeader.PassMail = true;
						next_item_accessor.BizInfoHeader.Save(next_item_accessor);
						// ThreadTopic
						String ThreadTopic = this.ThreadTopic;
						if (!String.IsNullOrEmpty(ThreadTopic))
						{
							next_item_accessor.ThreadTopic = ThreadTopic;
						}
						// ThreadIndex
						String ThreadIndex = this.ThreadIndex;
						if (!String.IsNullOrEmpty(ThreadIndex))
						{
							next_item_accessor.ThreadIndex = ThreadIndex;
						}
						// The follow-up's In-Reply-To points at a new Message-ID given to this
						// mail, so clients thread the two together.
						this.MessageId = this.CreateMessageId(mail, domain);
						next_item_accessor.InReplyTo = this.MessageId;


						next_mail = mi;
					}
				}
				catch (Exception ex)
				{
					Logic.ErrorLog(ex.Message);
				}
				finally
				{
					if (ins != null) Marshal.ReleaseComObject(ins);
					if (recipients != null) Marshal.ReleaseComObject(recipients);
				}
				if (next_item_accessor == null)
				{
					Logic.ErrorLog("Failed to create next mail");
					MessageBox.Show(Logic.tr("Failed to create next mail"), Logic.tr("Error"));
				}
			}
            // When no follow-up mail could be made, the password is inserted into the original
            // mail instead.
            ItemInterfaceAccessor item_accessor = (next_item_accessor != null) ? next_item_accessor : this;

			if (item_accessor != null)
			{
				string notify_password = PasswordInfo.RandomText;
				bool notify_full_password = AttachmentProperty.NotifyFullPassword;
				// RandomText is sent unless it is empty or the full password is configured to be
				// notified.
				if (String.IsNullOrEmpty(notify_password) || notify_full_password)
				{
					notify_password = PasswordInfo.FullPassword;
				}

				if (AttachmentProperty.InsertPasswordType == Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType.INSERT_BODY)
				{
					doInsertPasswordToBody(logic, item_accessor, notify_password);
				}
				else if (AttachmentProperty.InsertPasswordType == Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType.APPEND_PICTURE)
				{
					doInsertPasswordByPicture(logic, item_accessor, notify_password);
				}
			}
		}

		// 続けて送信するメールを作成する？
		//
		private Outlook.MailItem CreateAccountMail(BizLogic logic, ItemInterfaceAccessor item_accessor)
		{
			Outlook.Items items = null;
			Outlook.MAPIFolder drafts_folder = null;
			Outlook.MAPIFolder parent = null;
			Outlook.Store store = null;
			Outlook.MailItem mi = null;
			try
			{
				parent = Logic.CurrentExplorer.Explorer.CurrentFolder;
				if (parent != null)
				{
					store = parent.Store;
					if (store != null)
		            {
						drafts_folder = store.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDrafts);
						if (drafts_folder != null)
						{
							items = drafts_folder.Items;
							if (items != null)
							{
								mi = items.Add(Outlook.OlItemType.olMailItem) as Outlook.MailItem;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logic.ErrorLog("Could not create new mail : " + ex.Message);
			}
			finally
			{
				if (items != null) Marshal.ReleaseComObject(items);
				if (drafts_folder != null) Marshal.ReleaseComObject(drafts_folder);
				if (store != null) Marshal.ReleaseComObject(store);
				if (parent != null) Marshal.ReleaseComObject(parent);
			}
			return mi;
		}

		// 続けて送信するメールを作成する？
		//
		private Outlook.MailItem CreateReplyMail(BizLogic logic, ItemInterfaceAccessor item_accessor)
		{
			Outlook.MailItem mi = null;
			try
			{
				Outlook.AddressEntry sender = item_accessor.getSender();
				Outlook.Account send_using_account = item_accessor.getSendUsingAccount();
				mi = item_accessor.Reply();
				if (mi != null)
				{
					SsOutlook.ItemInterface item = new SsOutlook.ItemInterface(this.Logic, mi);
					item.setSender(sender);
					item.setSendUsingAccount(send_using_account);
				}
			}
			catch (Exception ex)
			{
				Logic.ErrorLog("Could not create new reply mail : " + ex.Message);
			}
			return mi;
		}

		// 件名の作成
		//
		private string makeSubject(BizLogic logic, string subject)
		{
			byte[] subject_fmt_utf8 = AttachmentProperty.Subject;
			string subject_fmt = "";
			try
			{
				subject_fmt = Encoding.UTF8.GetString(subject_fmt_utf8);
				if (subject_fmt == null)
				{
					subject_fmt = "";
				}
			}
			catch
			{
				subject_fmt = "";
			}
			return subject_fmt.Replace("%s", subject);
		}

		// 本文にパスワード挿入
		private void doInsertPasswordToBody(BizLogic logic, ItemInterfaceAccessor item, string password)
		{
			// 挿入する文言
			byte[] insert_format_utf8 = AttachmentProperty.InsertFormat;
			string insert_format = "$p";
			try
			{
				insert_format = Encoding.UTF8.GetString(insert_format_utf8);
				if (String.IsNullOrEmpty(insert_format))
				{
					insert_format = "$p";
				}
			}
			catch
			{
				insert_format = "$p";
			}
			string insertion_text = insert_format.Replace("$p", password);
			int insert_pos = 0;
			string body = item.Body;
			Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition effective_position
					= AttachmentProperty.InsertPasswordPosition;

			// シグネチャエンジンでの挿入ポイントの特定
			if (effective_position == Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition.EIPP_SIGNATURE)
			{
				// When no signature marker is found, the no-signature setting decides the
				// position. If that setting is also "signature", the text goes to the top.
				if ((insert_pos = findSignature(logic, body)) < 0)
				{
					// シグネチャがない
					effective_position = AttachmentProperty.InsertPasswordNoSigunature;
					if (effective_position == Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition.EIPP_SIGNATURE)
					{
						effective_position = Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition.EIPP_TOP;
					}
				}
			}
			string new_body;
			// 位置に従って、本文編集
			if (effective_position == Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition.EIPP_BOTTOM)
			{
				// ポイントの終端に追加
				new_body = String.IsNullOrEmpty(body) ? insertion_text : body + insertion_text;
			}
			else
			{
				// ポイント
				if (insert_pos < 0)
				{
					insert_pos = 0;
				}
				// With the signature position, the text goes right before the first occurrence of
				// the marker.
				new_body = String.IsNullOrEmpty(body) ? insertion_text : body.Insert(insert_pos, insertion_text);
			}
			item.Body = new_body;
		}

		// シグネチャエンジンの特定文字列探索
		//  -1: 見つからなかった
		private int findSignature(BizLogic logic, string body)
		{
			byte[] signature_utf8 = AttachmentProperty.Signature;
			string signature = Encoding.UTF8.GetString(signature_utf8);
			if (string.IsNullOrEmpty(signature))
			{
				return -1;
			}

			if (string.IsNullOrEmpty(body))
			{
				return -1;
			}

			return body.IndexOf(signature);
		}

		// パスワードを画像化してアタッチ
		//
		private void doInsertPasswordByPicture(BizLogic logic, ItemInterfaceAccessor item, string password)
		{
			// パスワードを画像化する
			string save_png = AttachmentProperty.PictureFileName;
			// パスワードから描画用のデータを作成
			string font_name = AttachmentProperty.Font;
			bool bold = AttachmentProperty.Bold;
			bool italic = AttachmentProperty.Italic;
			double point = AttachmentProperty.Point;
			FontStyle fontstyle = FontStyle.Regular;
			if (bold)
			{
				fontstyle |= FontStyle.Bold;
			}
			if (italic)
			{
				fontstyle |= FontStyle.Italic;
			}
			Font font = new Font(font_name, (float)point, fontstyle);

			// 文字列の描画に必要なサイズを求めるための Bitmap/Graphics
			Bitmap img_size = new Bitmap(1000, 300);
			Graphics g_size = Graphics.FromImage(img_size);
			SizeF password_size = g_size.MeasureString(password, font);
			float width = password_size.Width + 40;
			float height = password_size.Height + 40;
			img_size.Dispose();
			g_size.Dispose();

			// 文字列の描画ために必要なサイズの Bitmap/Graphics を作成
			Bitmap img = new Bitmap((int)width, (int)height);
			Graphics g = Graphics.FromImage(img);
			Brush brush = new SolidBrush(Color.Red);
			g.DrawString(password, font, brush, 20, 20);

			String saveFileName = WinFunc.MakePath(null, Logic.AppWorkPath, save_png, null);
			// Through a stream: GDI+ under Mono takes the path as it is, without MONO_IOMAP.
			using (FileStream png = File.Create(saveFileName)) {
				img.Save(png, System.Drawing.Imaging.ImageFormat.Png);
			}
			g.Dispose();
			img.Dispose();
			brush.Dispose();
			font.Dispose();

			// 添付ファイルに挿入
			Outlook.Attachments attachments = null;
			try
			{
				attachments = item.getAttachments();
				// Attachment events are switched off while the image is added so that
				// OnBeforeAttachmentAdd does not try to zip it, then switched back on.
				bool need_resume_handler = OnAttachmentEventsHandled;
				if (need_resume_handler)
				{
					item.resetAttachmentDelegates();
				}
				attachments.Add(
					saveFileName,	// Source:IN
					Outlook.OlAttachmentType.olByValue,	// Type:IN
					System.Type.Missing,					// Position:IN
					System.Type.Missing);					// DisplayName:IN
				if (need_resume_handler)
				{
					item.setAttachmentDelegates();
				}
				ChangedAttachmentsProperies();
			}
			catch (Exception ex)
			{
				Logic.ErrorLog(ex.Message);
			}
			finally
			{
				// Runs even when adding failed, so the PNG never stays in the work path.
				File.Delete(saveFileName);	// ファイルを削除
				if (attachments != null) Marshal.ReleaseComObject(attachments);
			}
		}
	}
}
