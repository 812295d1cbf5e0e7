/*
 * Extends the accessor for one Outlook item with a licence-type cache, lazily loaded headers
 * (password, created-folder, folder and attachment properties) and the checks run when the item is
 * sent. ItemSend runs the checker first, then the attacher step, and saves the info and add-in
 * headers only when both succeed without cancelling. The checker analyses recipients into cached
 * counts and outside-domain lists, then applies banned words, automatic Bcc, limit warnings, a
 * confirm window and a delivery delay, in that order. A domain counts as inside when it equals or
 * is a subdomain of an entry in Groups, ignoring case. Most cached values are filled on first read
 * and kept for the life of the accessor; the recipient statistics are recomputed on each send.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

using Sealed;
using Seal.Win32;

using SsCommon;
using SsOutlook;
using SsSettings;
using EvriLio.Forms;
using EvriLio.Logic;
using EvriLio.Logic.Attacher;
using System.Collections.Generic;
using EvriLio.Settings;
using EvriLio.Settings.Checker;
using EvriLio.Settings.Checker.Global;
using EvriLio.Forms.Checker;
using EvriLio.Forms.Common;
using EvriLio.Forms.Attacher;

namespace EvriLio.Accessor
{
    public partial class ItemInterfaceAccessor : ItemEventAccessor
    {
		// もっとも高いライセンスが使用された場合に、常にそのライセンスが
		// 使われるようにする
		private ELicenseType AllowedLicenseType;

		// extra information
		internal EvriLio.Logic.MailItemInfoHeader BizInfoHeader;
		/// <summary>
		/// Created empty in the constructor and written to the item only at the end of ItemSend.
		/// </summary>
		internal EvriLio.Logic.MailerAddinHeader AddinHeader;
		/// <summary>
		/// Loaded from the item by getPasswordInfo and filled by setPasswordInfo; setPasswordInfo
		/// does not save it, so callers that need it on the item call Save themselves, as the
		/// forward path does.
		/// </summary>
		internal PasswordInfoHeader CryptHeader;

		/// <summary>
		/// Only BizInfoHeader is read from the item here; CryptHeader is loaded on the first read
		/// of PasswordInfo.
		/// </summary>
		public ItemInterfaceAccessor(BizLogic logic, object item)
			: base(logic, item)
		{
			BizInfoHeader = new EvriLio.Logic.MailItemInfoHeader(logic);
			BizInfoHeader.Load(this);
			AddinHeader = new EvriLio.Logic.MailerAddinHeader(logic);
			CryptHeader = new PasswordInfoHeader(logic);
		}
		#region attacher members
		// PASSWORD
		private GeneratedPassword _PasswordInfo = null;

		// CREATED INFORMATION
		private CreatedInfoHeader _createdInfoHeader = null;

		/// <summary>
		/// Stays null while no account matches the created store, so getFolderProperties tries the
		/// lookup again on every access.
		/// </summary>
		private FolderProperties _folderProperties = null;

		// SAVED INFORMATION
		internal SavedInfoHeader _savedInfoHeader;

		/// <summary>
		/// Built once from the created folder's property and then reused.
		/// </summary>
		private CryptAttachProperty _attachmentProperty;
		#endregion

		// ADDRESS STATISTICS
		protected Nullable<int> _Outsiders = null;
		protected Nullable<int> _Insiders = null;
		/// <summary>
		/// A null value means the recipients have not been analysed yet; each statistics getter
		/// checks only this field before running analyzeRecipients.
		/// </summary>
		protected Nullable<int> _TotalAddresses = null;
		/// <summary>
		/// Holds the To/Cc outside domains followed by the Bcc ones. Duplicates are removed within
		/// each group only, so a domain used in both To and Bcc appears twice.
		/// </summary>
		protected List<string> _OutsideDomains = null;

		// CHECKER
		private List<string> outToCcDomains;
		/// <summary>
		/// Rebuilt by analyzeRecipients; checkerItemSend offers automatic Bcc when outToCcDomains
		/// holds two or more domains.
		/// </summary>
		private List<string> outBccDomains;

		#region Properties
		/// <summary>
		/// The setter is private but is also called on another instance of this class when a mail
		/// is forwarded.
		/// </summary>
		public GeneratedPassword PasswordInfo {
			get {
				return getPasswordInfo();
			}
			private set {
				setPasswordInfo(value);
			}
		}

		/// <summary>
		/// Not read from the item: it is built from whatever folder the explorer shows when it is
		/// first read, so its value depends on when that first read happens.
		/// </summary>
		public CreatedInfoHeader CreatedInfoHeader {
			get {
				return getCreatedInfoHeader();
			}
		}

		public FolderProperties FolderProperties {
			get {
				return getFolderProperties();
			}
		}

		public CryptAttachProperty AttachmentProperty {
			get {
				return getAttachmentProperty(true);
			}
		}

		//  AddinItemIDを作成する
		private string createAddinItemID()
		{
			// The ID falls back to "1" if creating the GUID throws.
			string ID = "1";
			try {
				ID = System.Guid.NewGuid().ToString();
			}
			catch {
				// Failed create GUID
			}
			return ID;
		}

		protected override void OnClose(ref bool Cancel)
		{
			base.OnClose(ref Cancel);
		}
		#endregion

		/// <summary>
		/// Remembers the highest licence type seen, so that later checks on this item use at least
		/// that type.
		/// </summary>
		public LicenseInfo CheckLicense()
		{
			// The cache only ever rises. For example, if a higher type was seen earlier and the
			// logic now reports a lower one, the returned info still carries the higher type.
			LicenseInfo info = ((BizLogic)Logic).CheckLicense();
			if (info.Enabled) {
				if (AllowedLicenseType < info.RunType) {
					AllowedLicenseType = info.RunType;
				}
				// This writes into the LicenseInfo object that the logic returned.
				info.RunType = AllowedLicenseType;
			}

			return info;
		}
		/// <summary>
		/// Queries the licence only when the cached type is below the one needed, and raises the
		/// cache on success.
		/// </summary>
		public bool CheckLicenseGuard(ELicenseType need_run_type)
		{
			bool ret = true;
			// When the cached type already meets the need, the method returns true without asking
			// the logic.
			if (AllowedLicenseType < need_run_type) {
				// The logic's guard signals failure by returning null.
				ret = ((BizLogic)Logic).CheckLicenseGuard(need_run_type) != null;
				if (ret) {
					AllowedLicenseType = need_run_type;
				}
			}
			return ret;
		}
		/// <summary>
		/// Created once and records the store and folder ids of the explorer's current folder at
		/// that time. Both ids are null when there is no current folder.
		/// </summary>
		private CreatedInfoHeader getCreatedInfoHeader()
		{
			if (_createdInfoHeader == null) {
				_createdInfoHeader = new CreatedInfoHeader();
				Outlook.MAPIFolder mapiFolder = null;
				if (Logic.CurrentExplorer != null) {
					// The folder is a COM object that must be released once its ids have been
					// copied.
					mapiFolder = Logic.CurrentExplorer.CurrentFolder;
				}
				_createdInfoHeader.CreatedStoreEntryId = (mapiFolder == null) ? null : mapiFolder.StoreID;
				_createdInfoHeader.CreatedFolderEntryId = (mapiFolder == null) ? null : mapiFolder.EntryID;
				if (mapiFolder != null) {
					System.Runtime.InteropServices.Marshal.ReleaseComObject(mapiFolder);
				}
			}
			return _createdInfoHeader;
		}

		private FolderProperties getFolderProperties()
		{
			BizLogic logic = Logic as BizLogic;
			// Reading CreatedInfoHeader here creates it if needed, which fixes the store and
			// folder at that moment.
			if (logic != null && _folderProperties == null && CreatedInfoHeader != null) {
				string storeID = CreatedInfoHeader.CreatedStoreEntryId;
				string folderId = CreatedInfoHeader.CreatedFolderEntryId;

				if (storeID != null && folderId != null) {
					// When no account owns the store, the properties stay null and the next access
					// looks again.
					AccountInformation account = logic.AccountList.GetAccountForStore(storeID);
					if (account != null) {
						_folderProperties = new FolderProperties(Logic, account);
					}
				}
			}
			return _folderProperties;
		}

		private FolderProperty getFolderProperty(bool recurcive)
		{
			FolderProperty fpr = null;
			if (FolderProperties != null) {
				bool found = false;
				string storeID = CreatedInfoHeader.CreatedStoreEntryId;
				string folderId = CreatedInfoHeader.CreatedFolderEntryId;
				if (storeID != null && folderId != null) {
					// The found flag is discarded; the caller sees only the returned property,
					// which may be null.
					fpr = FolderProperties.getFolderProperty(storeID, folderId, ref found, recurcive);
				}
			}
			return fpr;
		}
		/// <summary>
		/// Cached on first use, so later changes to the folder settings do not reach this item. The
		/// recurcive argument is not used; the folder lookup always recurses.
		/// </summary>
		private CryptAttachProperty getAttachmentProperty(bool recurcive)
		{
			if (_attachmentProperty == null) {
				// getFolderProperty can return null, and that null is passed on to
				// CryptAttachProperty.
				_attachmentProperty = new CryptAttachProperty(Logic as BizLogic, getFolderProperty(true));
			}
			return _attachmentProperty;
		}

		//-------------------------------------------------------
		//	Send Item Processing
		//	OnSetupFromItem
		//
		protected override void OnSetupFromItem(ItemEventAccessor item_accessor, EResponseType response_type, ref bool cancel)
		{
			BizLogic logic = Logic as BizLogic;
			// 返信引用も更新する
			if (response_type == EResponseType.REPLY) {
				// A reply is threaded to this mail through In-Reply-To.
				item_accessor.InReplyTo = MessageId;

				// Here this accessor is the original mail and item_accessor is the new reply. The
				// recipient count used below is the original's.
				if (logic.globalSettings.Data.AttacherOption.SingleReplyCheck.Value) {
					int recipientsCount = getRecipientsCount();
					if (1 < recipientsCount) {
						if (MessageBox.Show(
							Logic.tr("Single reply from multiple addresses mail") + System.Environment.NewLine
							+ Logic.tr("Are you sure to continue sending this mail?")
							, Logic.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes) {
							// Setting cancel and returning skips the rest of the setup.
							cancel = true;
							return;
						}
					}
				}
			}
			else if (response_type == EResponseType.FORWARD) {
				// Reading PasswordInfo may first load it from this item's crypt header.
				if (PasswordInfo != null && CryptHeader != null) {
					ItemInterfaceAccessor subItem = item_accessor as ItemInterfaceAccessor;
					if (subItem != null) {
						// A forward inherits the password and crypt header so the forwarded
						// archive can still be opened; From is taken from the new item.
						subItem.PasswordInfo = new GeneratedPassword(PasswordInfo.FullPassword, PasswordInfo.RandomText);
						PasswordInfoHeader subHeader = new PasswordInfoHeader(logic);
						subHeader.AddinName = CryptHeader.AddinName;
						subHeader.Domain = CryptHeader.Domain;
						subHeader.Extension = CryptHeader.Extension;
						subHeader.From = item_accessor.From;
						subHeader.FullPassword = PasswordInfo.FullPassword;
						subHeader.NotifyPassword = PasswordInfo.RandomText;
						subHeader.PictureFileName = CryptHeader.PictureFileName;
						subHeader.Version = CryptHeader.Version;

						subItem.CryptHeader = subHeader;
						// Save writes the copied header onto the new item, not onto this one.
						subItem.CryptHeader.Save(subItem);
					}
				}
            }
		}
		//-------------------------------------------------------
		public string MeltPassword( int attachment_index ) {
			// The saved-info header is loaded once per accessor and reused for later attachment
			// indexes.
			if(_savedInfoHeader == null) {
				_savedInfoHeader = new SavedInfoHeader();
				_savedInfoHeader.Load(this);
			}
            SavedInfo si = _savedInfoHeader.Find(attachment_index, false);
            string pass = null;
            if (si != null) {
                pass = si.Password;
            }
            // If an attachment has no saved password of its own, the item-wide full password is
            // used; the result is null when neither exists.
            if ( string.IsNullOrEmpty( pass ) && PasswordInfo != null ) {
                pass = PasswordInfo.FullPassword;
            }
            return pass;
		}
		/// <summary>
		/// The next PasswordInfo read reloads from the crypt header and drops any value set through
		/// the setter.
		/// </summary>
		public void cleanupPasswordProperty()
		{
			_PasswordInfo = null;
		}
		/// <summary>
		/// Loaded lazily from the item's crypt header. A load failure leaves the value null, so the
		/// next access tries again.
		/// </summary>
		protected GeneratedPassword getPasswordInfo()
		{
			if (_PasswordInfo == null) {
				try {
					if (CryptHeader == null) {
						CryptHeader = new PasswordInfoHeader(Logic as BizLogic);
					}
					CryptHeader.Load(this);
					// The header's notify password becomes the RandomText of the cached password.
					_PasswordInfo = new GeneratedPassword(CryptHeader.FullPassword, CryptHeader.NotifyPassword);
				}
				catch (Exception) {
					_PasswordInfo = null;
				}
			}
			return _PasswordInfo;
		}
		/// <summary>
		/// A null value clears the cache, then throws when its fields are read; the exception is
		/// swallowed, so the header fields keep their old values.
		/// </summary>
		protected void setPasswordInfo(GeneratedPassword value)
		{
			try {
				_PasswordInfo = value;
				if (CryptHeader == null) {
					CryptHeader = new PasswordInfoHeader(Logic as BizLogic);
				}
				CryptHeader.FullPassword = value.FullPassword;
				// The notified password falls back to the full password when no random text
				// exists.
				CryptHeader.NotifyPassword = (string.IsNullOrEmpty(value.RandomText) ? value.FullPassword : value.RandomText);
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// True only for the Mail and Reply item types.
		/// </summary>
		private bool enableAttachZip()
		{
			bool enable = (ItemType == EItemType.Mail);
			if ( !enable ) {
				if ( ItemType == EItemType.Reply ) {
					enable = true;
				}
			}
			return enable;
		}

		/// <summary>
		/// The order is: the directory of the saved file name, otherwise the global default,
		/// replaced by the folder-associated folder when association is on and that directory
		/// exists.
		/// </summary>
		internal string getPreviosFolder(SavedInfo saved_info, bool default_only)
		{
			BizLogic logic = Logic as BizLogic;
			string folder = null;
			if (saved_info != null && saved_info.FileName != null) {
				folder = Path.GetDirectoryName(saved_info.FileName);
			}
			if (string.IsNullOrEmpty(folder)) {
				folder = logic.getDefaultPreviousFolder();
				if (logic.localSettings.Data.AttacherOption.FolderAssociation) {
					FolderProperty fp = getFolderProperty(true);
					string previous_folder = (fp != null) ? fp.PreviousFolder : null;
					// Directory.Exists returns false for null, so with no folder property the
					// global default is kept.
					if (Directory.Exists(previous_folder)) {
						folder = previous_folder;
					}
				}
			}
			return folder;
		}
		/// <summary>
		/// The global default is always updated; with association on, the folder is also stored
		/// against the explorer's current folder.
		/// </summary>
		internal void setPreviosFolder(string folder)
		{
			BizLogic logic = Logic as BizLogic;
			logic.setDefaultPreviousFolder(folder);
			if (logic.localSettings.Data.AttacherOption.FolderAssociation) {
				Outlook.MAPIFolder sendFolder = null;
				try {
					if (FolderProperties != null) {
						// This uses the explorer's current folder at save time, which can differ
						// from the folder recorded in CreatedInfoHeader.
						sendFolder = Logic.CurrentExplorer.CurrentFolder;
						FolderProperties.setPreviousFolder(sendFolder, folder, true);
					}
				}
				catch (Exception exp) {
					Logic.ErrorLog(exp.Message);
				}
				finally {
					if (sendFolder != null) {
						System.Runtime.InteropServices.Marshal.ReleaseComObject(sendFolder);
					}
				}
			}
		}
		#region ItemSendEvent
		// 送信時イベント
		//
		internal void ItemSend(ref bool cancel)
		{
			BizLogic logic = Logic as BizLogic;
			logic.DebugLog("ItemInterfaceAccessor::ItemSend() start");
			bool ret = true;
			// checker
			if (ret && !cancel) {
				ret = checkerItemSend( logic, ref cancel );
			}
			// attacher
			if (ret && !cancel) {
				ret = attacherItemSend( logic, ref cancel );
			}
			// other
			if (ret && !cancel) {
				logic.DebugLog("ItemInterfaceAccessor::saving extra headers");
				// attach extra properties
				BizInfoHeader.Save(this );
				AddinHeader.Save(this );
			}
		}
		#endregion
		#region AddressCount
		public int Outsiders {
			get {
				return getOutsiders();
			}
		}

		public List<string> OutsideDomains {
			get {
				return getOutsideDomains();
			}
		}

		public int TotalAddresses {
			get {
				return getTotalAddresses();
			}
		}

		// CHECKER
		public uint Inhibits { get; private set; }
		/// <summary>
		/// These hold the bit masks from the last warningCheck. They are zeroed before the check,
		/// so a cancelled check leaves both at 0.
		/// </summary>
		public uint Warnings { get; private set; }
		//-------------------------------------------------------
		//	Send Item Processing
		//	OnItemSend
		//
		private bool checkerItemSend(BizLogic logic, ref bool cancel)
		{
			bool ret = true;
			// Failing the guard returns false without setting cancel.
			if (!CheckLicenseGuard(ELicenseType.BUSINESS_PACK)) {
				return false; ;
			}

			ResetRecipientsProperties();
			ChangedAttachmentsProperies();

			// This runs on every send, so the cached counts are recomputed instead of reused from
			// earlier reads.
			analyzeRecipients();

			// 禁止 Prohivition
			//
			if (!(ret = prohivitionCheck())) {
				// When the user stops the send, the method sets cancel and returns true, so
				// ItemSend stops because cancel is set.
				cancel = true;
				return ret;
			}

			// 自動Bcc
			//
			if (outToCcDomains != null && 1 < outToCcDomains.Count) {
				if (!moveToBcc(Groups)) {
					cancel = true; //送信キャンセル
					return true;
				}
			}

			// 警告 Warning
			Inhibits = 0;
			Warnings = 0;
			uint inhibits = 0;
			uint warnings = 0;
			if (!warningCheck(ref inhibits, ref warnings)) {
				cancel = true;  //送信キャンセル
				return true;
			}
			Inhibits = inhibits;
			Warnings = warnings;

			// 警告ウインドウ
			//
			if (logic.globalSettings.Data.CheckerOption.UseConfirmWindow.Value) {
				// The logic's own result is used here, without the raise applied by this
				// accessor's CheckLicense.
				LicenseInfo linfo = logic.CheckLicense();
				FormConfirmSending cs = new FormConfirmSending(logic, linfo.RunType, logic.globalSettings.Locked, this);
				if (cs.ShowDialog() != DialogResult.OK) {
					cancel = true;  //送信キャンセル
					return true;
				}
			}

			// Delay

			int delay = (0 < Outsiders) ? logic.globalSettings.Data.ConfirmSending.OuterDelay.Value
					: logic.globalSettings.Data.ConfirmSending.InnerDelay.Value;
			// The delay is in minutes and the outer delay applies when there is at least one
			// outsider. For example, with an OuterDelay of 5 and one outside address,
			// DeferredDeliveryTime becomes now plus 5 minutes.
			if (0 < delay) {
				setDelay(delay);
			}

			// Reaching this point, ret is still true.
			return ret;
		}

		/// <summary>
		/// Moves outside To and Cc recipients to Bcc, depending on the setting. Returns false only
		/// when the user picks Cancel. Unsendable recipients and existing Bcc recipients are left
		/// alone.
		/// </summary>
		private bool moveToBcc(List<string> groups)
		{
			BizLogic logic = Logic as BizLogic;
			if (logic.globalSettings.Data.ConfirmSending.AutoBcc.Value == SecConfirmSending.EAutoBcc.NONE) {
				return true;
			}
			// Yes falls through to the move. Any AutoBcc value other than NONE and CONFIRM moves
			// recipients without asking.
			if (logic.globalSettings.Data.ConfirmSending.AutoBcc.Value == SecConfirmSending.EAutoBcc.CONFIRM) {
				DialogResult dr = MessageBox.Show(logic.tr("The email has multiple domains.") + System.Environment.NewLine
					+ logic.tr("Are you sure to move the outside recipients to Bcc ?"), logic.Title,
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

				if (dr == DialogResult.Cancel) {
					return false;
				}
				else if (dr == DialogResult.No) {
					return true;
				}
			}

			bool updated = false;
			Outlook.Recipients recipients = null;
			List<string> extra = new List<string>();
			try {
				recipients = getRecipients();
				foreach (Outlook.Recipient recipient in recipients) {
					bool fUpdated = false;
					Outlook.AddressEntry entry = null;
					Outlook.AddressEntries members = null;
					try {
						try {
							if (!recipient.Sendable) {
								Logic.TraceLog(string.Format("Sendable false recipient : {0} \n", recipient.Address));
								continue;
							}
							// Only To and Cc recipients are considered.
							if (recipient.Type != (int)Outlook.OlMailRecipientType.olTo
								&& recipient.Type != (int)Outlook.OlMailRecipientType.olCC) {
								continue;
							}

							string addr = recipient.Address;
							try {
								// Reading the entry or its members can throw; the recipient is
								// then treated as a single address.
								entry = recipient.AddressEntry;
								if (entry != null) {
									members = entry.Members;
								}
							}
							catch {
								members = null;
							}
							// For a distribution list, the whole list moves to Bcc when any nested
							// member is outside.
							if (members != null) {
								if (HasOuterDomain(members, groups, ref extra)) {
									recipient.Type = (int)Outlook.OlMailRecipientType.olBCC;
									fUpdated = true;
									Logic.TraceLog(logic.tr("Recipient entries changed to Bcc"));
								}
							}
							else {
								string mail = null;
								string name = null;
								GetMailAndNameFromRecipients(recipient, out mail, out name);
								// isFamily false means the address is outside the groups, so the
								// recipient moves to Bcc.
								if (!new MailAddressDetail(Logic, mail, name, addr, entry, groups, ref extra).isFamily()) {
									recipient.Type = (int)Outlook.OlMailRecipientType.olBCC;
									fUpdated = true;
									Logic.TraceLog(string.Format(logic.tr("Recipient [{0}] changed to Bcc"), mail));
								}
							}
						}
						catch (Exception ex) {
							Logic.TraceLog("analyzeRecipients ocuured exception : " + ex.Message);
						}
					}
					finally {
						if (fUpdated) {
							updated = true;
							try {
								// Each changed recipient is resolved on its own, and a failure is
								// only logged.
								recipient.Resolve();
							}
							catch (Exception ex) {
								Logic.ErrorLog("Failed to resolve recipient : " + ex.Message);
							}
						}
						if (members != null) {
							System.Runtime.InteropServices.Marshal.ReleaseComObject(members);
						}
						if (entry != null) {
							System.Runtime.InteropServices.Marshal.ReleaseComObject(entry);
						}
						// Every enumerated recipient is released, including those skipped with
						// continue.
						System.Runtime.InteropServices.Marshal.ReleaseComObject(recipient);
					}
				}
			}
			finally {
				if (updated) {
					try {
						// The whole collection is resolved once more when at least one recipient
						// changed.
						recipients.ResolveAll();
					}
					catch (Exception exp) {
						Logic.ErrorLog("Failed to resolve recipients : " + exp.Message);
					}
				}
				if (recipients != null) {
					System.Runtime.InteropServices.Marshal.ReleaseComObject(recipients);
				}
				if (updated) {
					 // Recipient counts are rebuilt after the changes so that later checks see the
					 // new To, Cc and Bcc.
					 ResetRecipientsProperties();
				}
			}
			// The method returns true even when a recipient raised an exception; such recipients
			// keep their type.
			return true;
		}

		/// <summary>
		/// Recurses into nested lists and returns true at the first outside member. An exception is
		/// logged and counts as no outside member.
		/// </summary>
		private bool HasOuterDomain(Outlook.AddressEntries members, List<string> groups, ref List<string> outsideDomains)
		{
			bool hasOuterDomain = false;
			try {
				// Each enumerated entry is released in the finally block, including the one that
				// caused an early return.
				foreach (Outlook.AddressEntry entry in members) {
					Outlook.AddressEntries subMembers = null;
					try {
						// メンバーのメンバーがいるか
						try {
							// Reading Members can throw; the entry is then checked as a single
							// address.
							subMembers = entry.Members;
						}
						catch {
							subMembers = null;
						}
						if (subMembers != null) {
							// メンバーのメンバーがいるなら、再帰処理
							hasOuterDomain = HasOuterDomain(subMembers, groups, ref outsideDomains);
							if (hasOuterDomain) {
								return hasOuterDomain;
							}
						}
						else {
							// メンバーがいないなら、自分をチェックする
							string mail = null;
							string name = null;
							// Unlike moveToBcc, mail and name stay null here and entry.Name is
							// passed in the address position.
							if (!new MailAddressDetail(Logic, mail, name, entry.Name, entry, groups, ref outsideDomains).isFamily()) {
								return true;
							}
						}
					}
					finally {
						if (subMembers != null) {
							System.Runtime.InteropServices.Marshal.ReleaseComObject(subMembers);
						}
						System.Runtime.InteropServices.Marshal.ReleaseComObject(entry);
					}
				}
			}
			catch (Exception exp) {
				Logic.ErrorLog("failed function recursiveRecipients :" + exp.Message);
			}
			// Reaching this point means no outside member was found, or an exception ended the
			// walk.
			return false;
		}
		//--------------------------------------------------------------
		// 禁止単語チェック
		//
		private bool prohivitionCheck()
		{
			BizLogic logic = Logic as BizLogic;
			bool doCheck = false;
			// With OUTSIDE_GROUPS, the outsider count alone decides, replacing the word-list test.
			// For example, zero outsiders means no check even when banned words are configured.
			if (SecInspection.EProhibitiveCheck.NO_CHECK
			!= logic.globalSettings.Data.Inspection.Prohibitive.Value) {
				doCheck = (null != logic.globalSettings.Data.Inspection.ProhibitiveWords.Value);
				doCheck = doCheck && (0 < logic.globalSettings.Data.Inspection.ProhibitiveWords.Value.Count);

				if (logic.globalSettings.Data.Inspection.Prohibitive.Value == SecInspection.EProhibitiveCheck.OUTSIDE_GROUPS) {
					doCheck = (0 < Outsiders);
				}
			}

			// The check runs only when doCheck is true; a match shows the message and blocks the
			// send.
			if (doCheck)
			if (!doCheckProhivitive()) {
				MessageBox.Show(Logic.tr("The mail has some prohivitive words"), logic.Title,
					MessageBoxButtons.OK);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Returns false at the first banned word found in the subject, body or an attachment file
		/// name, using an ordinal, case-sensitive match.
		/// </summary>
		private bool doCheckProhivitive()
		{
			// The words are stored as UTF-8 byte arrays and decoded again on every call.
			List<byte[]> utf8strCollection = (Logic as BizLogic).globalSettings.Data.Inspection.ProhibitiveWords.Value;
			if (utf8strCollection == null) {
				return true;
			}
			foreach (byte[] utf8str in utf8strCollection) {
				// An empty stored word matches any non-empty subject or body, because IndexOf of
				// an empty string returns 0.
				string str = System.Text.Encoding.UTF8.GetString(utf8str);
				// メール件名
				if (!string.IsNullOrEmpty(Subject) && (0 <= Subject.IndexOf(str))) {
					return false;
				}
				// メール本文
				if (!string.IsNullOrEmpty(Body) && (0 <= Body.IndexOf(str))) {
					return false;
				}
				// 添付ファイル
				if (AttachFiles != null) {
					foreach (AttachFileInfo attachInfo in AttachFiles) {
						// Attachments without a file name are skipped.
						if (string.IsNullOrEmpty(attachInfo.FileName)) {
							continue;
						}
						if (0 <= attachInfo.FileName.IndexOf(str)) {
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Each limit sets one bit: 0 total addresses, 1 outside addresses, 2 outside domains, 3
		/// attachment count, 4 mail size in KB (Limit * 1024 bytes). Any inhibit bit blocks
		/// sending; warnings need the user's OK.
		/// </summary>
		private bool warningCheck(ref uint inhibits, ref uint warnings)
		{
			// Each limit is exceeded only when the value is strictly greater. For example, a limit
			// of 10 is triggered by 11 addresses, not by 10. A behaviour other than INHIBIT or
			// WARNING sets no bit.
			BizLogic logic = Logic as BizLogic;
			if (logic.globalSettings.Data.Inspection.TotalAddresses.Value != null && logic.globalSettings.Data.Inspection.TotalAddresses.Value.Enabled) {
				if (logic.globalSettings.Data.Inspection.TotalAddresses.Value.Limit < TotalAddresses) {
					if (logic.globalSettings.Data.Inspection.TotalAddresses.Value.WarningBehavior == SecInspection.EWarningBehavior.INHIBIT) {
						inhibits |= (1 << 0);
					}
					else if (logic.globalSettings.Data.Inspection.TotalAddresses.Value.WarningBehavior == SecInspection.EWarningBehavior.WARNING) {
						warnings |= (1 << 0);
					}
				}
			}
			if (logic.globalSettings.Data.Inspection.OuterAddresses.Value != null && logic.globalSettings.Data.Inspection.OuterAddresses.Value.Enabled) {
				if (logic.globalSettings.Data.Inspection.OuterAddresses.Value.Limit < Outsiders) {
					if (logic.globalSettings.Data.Inspection.OuterAddresses.Value.WarningBehavior == SecInspection.EWarningBehavior.INHIBIT) {
						inhibits |= (1 << 1);
					}
					else if (logic.globalSettings.Data.Inspection.OuterAddresses.Value.WarningBehavior == SecInspection.EWarningBehavior.WARNING) {
						warnings |= (1 << 1);
					}
				}
			}
			if (logic.globalSettings.Data.Inspection.OuterDomains.Value != null && logic.globalSettings.Data.Inspection.OuterDomains.Value.Enabled) {
				// OutsideDomains is the combined list, so a domain used in both To/Cc and Bcc
				// counts twice against this limit.
				if (OutsideDomains != null) {
					if (logic.globalSettings.Data.Inspection.OuterDomains.Value.Limit < OutsideDomains.Count) {
						if (logic.globalSettings.Data.Inspection.OuterDomains.Value.WarningBehavior == SecInspection.EWarningBehavior.INHIBIT) {
							inhibits |= (1 << 2);
						}
						else if (logic.globalSettings.Data.Inspection.OuterDomains.Value.WarningBehavior == SecInspection.EWarningBehavior.WARNING) {
							warnings |= (1 << 2);
						}
					}
				}
			}
			if (logic.globalSettings.Data.Inspection.AttachmentFiles.Value != null && logic.globalSettings.Data.Inspection.AttachmentFiles.Value.Enabled) {
				if (AttachFiles != null) {
					if (logic.globalSettings.Data.Inspection.AttachmentFiles.Value.Limit < AttachFiles.Count) {
						if (logic.globalSettings.Data.Inspection.AttachmentFiles.Value.WarningBehavior == SecInspection.EWarningBehavior.INHIBIT) {
							inhibits |= (1 << 3);
						}
						else if (logic.globalSettings.Data.Inspection.AttachmentFiles.Value.WarningBehavior == SecInspection.EWarningBehavior.WARNING) {
							warnings |= (1 << 3);
						}
					}
				}
			}
			if (logic.globalSettings.Data.Inspection.MailSize.Value != null && logic.globalSettings.Data.Inspection.MailSize.Value.Enabled) {
				// For example, a limit of 100 compares the mail size against 102400 bytes.
				if ((logic.globalSettings.Data.Inspection.MailSize.Value.Limit * 1024) < (int)(MailSize)) {
					if (logic.globalSettings.Data.Inspection.MailSize.Value.WarningBehavior == SecInspection.EWarningBehavior.INHIBIT) {
						inhibits |= (1 << 4);
					}
					else if (logic.globalSettings.Data.Inspection.MailSize.Value.WarningBehavior == SecInspection.EWarningBehavior.WARNING) {
						warnings |= (1 << 4);
					}
				}
			}

			// When any inhibit is set, only the inhibits are shown and the warnings are never
			// offered.
			if (inhibits != 0) {
				showWarnings(inhibits, MessageBoxButtons.OK);
				return false;
			}
			if (warnings != 0)
				if (!showWarnings(warnings, MessageBoxButtons.OKCancel)) {
					return false;
				}

			return true;
		}

		/// <summary>
		/// With the warning window on, it shows one form; otherwise it shows a message box per bit,
		/// for warnings only when the confirm window is off, because the confirm window shows them
		/// later. Inhibits stop the send before the confirm window, so their boxes always show.
		/// </summary>
		private bool showWarnings(uint bits, MessageBoxButtons buttons)
		{
			BizLogic logic = Logic as BizLogic;
			if (logic.globalSettings.Data.CheckerOption.UseWarningWindow.Value) {
				// In window mode a single form shows all the bits; it offers Cancel only for
				// warnings, and the result is false only on Cancel.
				if ((bits != 0) && !CheckLicenseGuard(ELicenseType.BUSINESS_PACK)) {
					return false;
				}
				FormWarnings wp = new FormWarnings(Logic as BizLogic, ELicenseType.BUSINESS_PACK, bits,
					(buttons == MessageBoxButtons.OKCancel));
				return (wp.ShowDialog() != DialogResult.Cancel);
			}

			if (!logic.globalSettings.Data.CheckerOption.UseConfirmWindow.Value || buttons == MessageBoxButtons.OK) {
				if ((bits != 0) && !CheckLicenseGuard(ELicenseType.BUSINESS_PACK)) {
					return false;
				}
				// Goes through the bits from 0x1 to 0x10; Cancel on any box stops the send.
				for (uint bit = 1; bit <= 1 << 4; bit <<= 1) {
					if ((bits & bit) != 0) {
						// With OK buttons the result is never Cancel, so every inhibit box is
						// shown.
						if (MessageBox.Show(warningMessage(bit), logic.Title, buttons) == DialogResult.Cancel) {
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Only the lowest set bit is described, so callers pass a single bit.
		/// </summary>
		private string warningMessage(uint bits)
		{
			BizLogic logic = Logic as BizLogic;
			string message = "";
			// The bits are tested from low to high and the first match wins. For example, 0x6
			// yields only the outside-addresses message, and 0 or higher bits yield an empty
			// string.
			if ((bits & 0x0001) != 0) {
				message = logic.tr("Total addresses are over the limit.");
			}
			else if ((bits & 0x0002) != 0) {
				message = logic.tr("Addresses outside of group are over the limit.");
			}
			else if ((bits & 0x0004) != 0) {
				message = logic.tr("Domains outside of group are over the limit.");
			}
			else if ((bits & 0x0008) != 0) {
				message = logic.tr("Attachment files are over the maximum count.");
			}
			else if ((bits & 0x0010) != 0) {
				message = logic.tr("Mail size is over the limit.");
			}

			return message;
		}

		private void setDelay(int delay)
		{
			try {
				// The delivery time is local now plus the given minutes; failures are only logged.
				DateTime time = DateTime.Now;
				time = time.AddMinutes(delay);
				DeferredDeliveryTime = time;
			}
			catch (Exception exp) {
				Logic.ErrorLog(exp.Message);
			}
		}

        private int getOutsiders()
        {
            // The analysis runs at most once until _TotalAddresses is reset; a null count reads as
            // 0.
            if (_TotalAddresses == null)
            {
                analyzeRecipients();
            }
            return (_Outsiders == null) ? 0 : (int)_Outsiders;
        }

        private List<string> getOutsideDomains()
        {
            if (_TotalAddresses == null)
            {
                analyzeRecipients();
            }
            return _OutsideDomains;
        }

        private int getTotalAddresses()
        {
            if (_TotalAddresses == null)
            {
                analyzeRecipients();
            }
            return (_TotalAddresses == null) ? 0 : (int)_TotalAddresses;
        }
        #endregion

		// インナーまたはアウターの判定
		//	Total Addresses, Inner/Outside Addresses, Outside Domains
		//
		private void analyzeRecipients()
		{
			// New lists replace the previous results, so stale domains do not carry over.
			outToCcDomains = new List<string>();
			outBccDomains = new List<string>();
			int insiders;
			int outsiders;
			int total_ddresses;
			insiders = outsiders = 0;
			// To and Cc share one domain list and Bcc has its own.
			total_ddresses = RecipientsAnalyzer(ToList, ref insiders, ref outsiders, ref outToCcDomains);
			total_ddresses += RecipientsAnalyzer(CcList, ref insiders, ref outsiders, ref outToCcDomains);
			total_ddresses += RecipientsAnalyzer(BccList, ref insiders, ref outsiders, ref outBccDomains);
			_OutsideDomains = new List<string>(outToCcDomains);
			_OutsideDomains.AddRange(outBccDomains);

			_Insiders = insiders;
			_Outsiders = outsiders;
			// _TotalAddresses is set last, so it marks the other statistics as ready.
			_TotalAddresses = total_ddresses;
		}

		private int RecipientsAnalyzer(List<MailAddressDetail> list, ref int insiders, ref int outsiders,
			ref List<string> outDomains)
		{
			// Recipients with an empty address still count and are treated as outsiders, but add
			// no domain.
			int count = 0;
			if (list != null) {
				foreach (MailAddressDetail recipient in list) {
					if (isInGroup(recipient.Mail, ref outDomains)) {
						insiders++;
					}
					else {
						outsiders++;
					}
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// メールアドレスが groups か other かの判定と outDomains への外部ドメイン登録
		/// </summary>
		/// <param name="mail"></param>
		/// <param name="outDomains"></param>
		/// <returns></returns>
		private bool isInGroup(string mail, ref List<string> outDomains)
		{
			bool in_group = false;
			if (!string.IsNullOrEmpty(mail)) {
				// With no '@', n is -1 and the whole address is treated as the domain.
				int n = mail.IndexOf('@');
				// For example, "a@" gives an empty domain, so the recipient is counted as outside
				// without adding a domain.
				string mail_domain = mail.Substring(n + 1);
				if (!string.IsNullOrEmpty(mail_domain)) {
					in_group = isGroupDomain(mail_domain, Groups);
					if (!in_group) {
						appendOutsideDomain(mail_domain, ref outDomains);
					}
				}
			}
			return in_group;
		}

		/** 
		* 
		* 指定したドメインがグループに含まれるか調べる
		* 
		* \param[in] mail_domain  ドメイン
		* \param[in] groupDomains グループのドメイン
		* 
		* \retval TRUE  指定したドメインはグループに含まれる
		* \retval FALSE 指定したドメインはグループに含まれない
		*/
		private bool isGroupDomain(string mail_domain, List<string> groupDomains)
		{
			bool in_group = false;
			// 追加ドメイン対応
			if (groupDomains != null) {
				foreach (string group_domain in groupDomains) {
					// The group itself or a subdomain of it, ignoring case: a group "example.com"
					// matches "sub.example.com" but not "notexample.com".
					if (string.Equals(mail_domain, group_domain, StringComparison.OrdinalIgnoreCase)
						|| mail_domain.EndsWith("." + group_domain, StringComparison.OrdinalIgnoreCase)) {
						in_group = true;
						break;
					}
				}
			}
			return in_group;
		}

		/// <summary>
		/// 外部ドメインの登録 重複は登録しない
		/// </summary>
		/// <param name="mail_domain"></param>
		private void appendOutsideDomain(string mail_domain, ref List<string> outsideDomainList)
		{
			bool existed = false;
			// The duplicate test is exact and case-sensitive, so "Example.com" and "example.com"
			// are both kept.
			foreach (string domain in outsideDomainList) {
				if (domain == mail_domain) {
					existed = true;
					break;
				}
			}
			if (!existed) {
				outsideDomainList.Add(mail_domain);
			}
		}
	}
}
