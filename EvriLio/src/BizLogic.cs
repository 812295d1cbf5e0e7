/*
 * Holds the add-in's shared state and wiring. Startup loads the global and local settings, builds
 * the archiver from the local compression options, checks the stored activation code and builds
 * the ribbon. It then lets the base class start, loads settings from the server when they are
 * lockable, and checks for updates. The New... overrides make the base class create this add-in's
 * own wrapper and accessor types, and most explorer and inspector events only refresh the ribbon.
 * Licence checks work on copies of _licenseInfo, and attaching files runs through
 * accessor.Prepare, the compression dialog and the item's headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using SevenZip;
using Sealed;
using SsOutlook;
using EvriLio.Accessor;
using EvriLio.Forms.Attacher;
using EvriLio.Logic;
using EvriLio.Ribbons;
using EvriLio.Settings;

namespace EvriLio
{
    /// <summary>
    /// The add-in's logic: its settings, licence, archiver, ribbon and the actions the ribbon calls.
    /// </summary>
    public partial class BizLogic : AddinLogic
    {
        public const string Company = "Solnora";
        public const bool ASYNC_SEVENZIP_SHARP = false;

        /// <summary>
        /// The letters I, O and l and the digits 0 and 1 are absent from these sets.
        /// UsablePasswordCharacters joins the letters and digits but not the symbols.
        /// </summary>
        public const string UsablePasswordAlphabets = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz";
        public const string UsablePasswordDigits = "23456789";
        public const string UsablePasswordSymbols = "#$%&+-=?@";
        public const string UsablePasswordCharacters = UsablePasswordAlphabets + UsablePasswordDigits;

        /// <summary>
        /// An expression-bodied property, so each read builds a new list that callers may change
        /// without affecting later reads.
        /// </summary>
        public static List<ColumnLayout> CheckerColumnsOriginal => new List<ColumnLayout>() {
            new ColumnLayout(true, "Type", null),
            new ColumnLayout(true, "Name", null),
            new ColumnLayout(true, "Address", null),
            new ColumnLayout(true, "Domain", null),
        };

        public static List<ColumnLayout> AttachColumnsOriginal => new List<ColumnLayout>() {
            new ColumnLayout(true, "File name", null),
            new ColumnLayout(true, "Size", null),
        };

        /// <summary>
        /// Set by Startup to a copy of the licence found at start; accepting a new code later does
        /// not change it.
        /// </summary>
        public static LicenseInfo InitialLicenseInfo { get; private set; }

        /// <summary>
        /// The licence in force: null until Startup checks it, and replaced by actionLicense when a
        /// new code is accepted. Callers see it only through CheckLicense's copies.
        /// </summary>
        private LicenseInfo _licenseInfo;

        public GlobalSettings globalSettings { get; private set; }
        public LocalSettings localSettings { get; private set; }
        public SevenZipCompressor Archiver { get; private set; }
        public LicenseInspector LicenseInspector { get; private set; }
        public BizRibbon Ribbon { get; private set; }

        public bool UseAttacher => true;
        public bool UseChecker => true;

        public BizLogic(Outlook.Application application)
            : base(new BizProduct(), Company, application)
        {
        }

        public override void Startup()
        {
            ((BizProduct)ProductInformation).ServerUrl = addinLocalSettings.Data.Option.ServerUrl;
            // The server address set just above is already in place for later calls such as
            // CheckVersionWhenDue. The checker supplies the file names the settings are built on.
            var version_checker = new SettingsVersionChecker(this);
            globalSettings = new GlobalSettings(version_checker.NewGlobalSettingsFile);
            load_settings(globalSettings);
            localSettings = new LocalSettings(version_checker.NewLocalSettingsFile);
            load_settings(localSettings);
            // Migration runs only once both settings are loaded and checked.
            SettingsMigrator.CheckMigrate(this);

            var zip = localSettings.Data.SevenZipSharp;
            // The archiver takes its level and method from the local settings once, at start;
            // later changes to those settings don't reach it here.
            Archiver = new SevenZipCompressor() {
                CompressionLevel = zip.compressionLevel,
                CompressionMethod = zip.compressionMethod,
            };

            LicenseInspector = new LicenseInspector(ProductInformation, ProductInformation.getCompanyUrl());
            // The result is stored before CheckLicense is used; until then, CheckLicense would
            // report an unlicensed state.
            _licenseInfo = LicenseInspector.Check(addinLocalSettings.Data.Option.ActivationCode);
            InitialLicenseInfo = CheckLicense();
            globalSettings.UpdateLicenseSettings(InitialLicenseInfo);
            localSettings.UpdateLicenseSettings(InitialLicenseInfo);

            // One tag definition per window type; Contact gets an empty group list.
            Ribbon = new BizRibbon(ProductInformation.ProductNickname,
                new TagDefinitions("Explorer", new List<GroupDefinition>() {
                    TagDefinitions.AttacherExplorerGroup, TagDefinitions.AttacherExplorerMailGroup,
                    TagDefinitions.AttacherExplorerComposeToolsGroup, TagDefinitions.AttacherExplorerSetAttachmentsGroup,
                    TagDefinitions.CheckerExplorerGroup, TagDefinitions.AboutGroup, TagDefinitions.SettingsGroup }),
                new TagDefinitions("Mail", new List<GroupDefinition>() { TagDefinitions.AttacherMailGroup }),
                new TagDefinitions("Meeting", new List<GroupDefinition>() { TagDefinitions.AttacherMeetingGroup }),
                new TagDefinitions("Appointment", new List<GroupDefinition>() { TagDefinitions.AttacherAppointmentGroup }),
                new TagDefinitions("Message", new List<GroupDefinition>() { TagDefinitions.AttacherMessageGroup }),
                new TagDefinitions("Contact", new List<GroupDefinition>()));
            Ribbon.setLogic(this);

            // The base startup runs after the ribbon and licence are ready, and the ribbon is
            // given the licence right after it.
            base.Startup();
            Ribbon.OnLicenseChanged(CheckLicense());
            // Settings are loaded from the server only when the global settings say they are
            // lockable.
            if (globalSettings.Data.SettingLock.Lockable)
            {
                LoadSettingsFromServer();
            }
            CheckVersionWhenDue();
        }

        public override void Shutdown()
        {
            // The null checks cover a Startup that stopped before the settings were built.
            base.Shutdown();
            globalSettings?.Write();
            localSettings?.Write();
        }

        /// <summary>
        /// The settings read when they were built, or written as they are where there is no file yet.
        /// </summary>
        private void load_settings<T>(SsSettings.SsSettings<T> settings) where T : class, new()
        {
            // Check runs first, so when the file is missing it is created from the checked values
            // for the next start.
            settings.Check();
            if (!File.Exists(settings.FileName))
            {
                settings.Write();
            }
        }

        #region Licence
        /// <summary>
        /// A copy of the licence read at start, so callers may change it.
        /// </summary>
        public LicenseInfo CheckLicense()
        {
            // Before Startup sets _licenseInfo, the result is disabled with RunType UNLICENSED.
            LicenseInfo info = _licenseInfo ?? new LicenseInfo() { Enabled = false, RunType = ELicenseType.UNLICENSED };
            // Every field is copied, so changing the returned object leaves _licenseInfo intact.
            return new LicenseInfo() {
                Enabled = info.Enabled, RunType = info.RunType, ActivationCode = info.ActivationCode,
                Master = info.Master, SettingLock = info.SettingLock, Message = info.Message,
            };
        }

        /// <summary>
        /// The licence when it allows need_run_type, else null.
        /// </summary>
        public LicenseInfo CheckLicenseGuard(ELicenseType need_run_type)
        {
            LicenseInfo info = CheckLicense();
            // Compares the enum values, so a run type at or above the needed one passes. A
            // disabled licence never passes, whatever its type.
            if (info.Enabled && need_run_type <= info.RunType)
            {
                return info;
            }
            TraceLog("The function needs the licence " + need_run_type.ToString());
            return null;
        }

        public bool CheckAddinEnabled()
        {
            // True once Startup has built both settings; false before that.
            return globalSettings != null && localSettings != null;
        }
        #endregion

        #region Wrappers and accessors
        protected override SsOutlook.ApplicationWrapper NewApplicationWrapper(Outlook.Application application)
        {
            return new ApplicationWrapper(this, application);
        }

        protected override SsOutlook.ExplorerWrapper NewExplorerWrapper(Outlook.Explorer explorer)
        {
            return new ExplorerWrapper(this, explorer);
        }

        protected override SsOutlook.InspectorsWrapper NewInspectorsWrapper(Outlook.Inspectors inspectors)
        {
            return new InspectorsWrapper(this, inspectors);
        }

        protected override SsOutlook.InspectorWrapper NewInspectorWrapper(Outlook.Inspector inspector)
        {
            return new InspectorWrapper(this, inspector);
        }

        protected override ItemEventAccessor NewItemAccessor(object item)
        {
            return new ItemInterfaceAccessor(this, item);
        }

        public override List<string> GetGroupDomains()
        {
            var groups = globalSettings?.Data?.Inspection?.Groups?.Value;
            // Group domains are stored as byte arrays and read back as UTF-8 strings. A null at
            // any level gives an empty list.
            return groups == null ? new List<string>() : groups.Select(g => Encoding.UTF8.GetString(g)).ToList();
        }

        public bool IsTargetItemType(EItemType item_type)
        {
            // Any other EItemType gives false.
            return item_type == EItemType.Mail || item_type == EItemType.Reply || item_type == EItemType.Read;
        }

        public ItemInterfaceAccessor FindInspectorItemAccessor(Outlook.Inspector inspector, object item)
        {
            foreach (var wrapper in InspectorWrappers.OfType<InspectorWrapper>())
            {
                // Both the inspector and the item must match, so a wrapper showing a different
                // item is passed over.
                if (wrapper.Inspector == inspector && wrapper.CurrentItemInterface != null && wrapper.CurrentItemInterface.Item == item)
                {
                    return wrapper.CurrentItemInterface;
                }
            }
            return null;
        }

        public ItemInterfaceAccessor FindExplorerItemAccessor(Outlook.Explorer explorer, object item)
        {
            // Returns the first managed accessor holding this very item, or null.
            return ManagedAccessors.OfType<ItemInterfaceAccessor>().FirstOrDefault(a => a.Item == item);
        }

        /// <summary>
        /// The accessor of the mail open in the inspector of the ribbon's context (without a context,
        /// the active inspector), else of the one selected in the explorer; null when there is none.
        /// </summary>
        public ItemInterfaceAccessor CurrentItemAccessor(object context = null)
        {
            // A context that is not an Inspector, such as an Explorer, gives null here, and the
            // lookup falls through to the explorer's selection when no wrapper matches.
            var inspector = context == null ? OutlookApplication.ActiveInspector() : context as Outlook.Inspector;
            var wrapper = InspectorWrappers.OfType<InspectorWrapper>().FirstOrDefault(w => w.Inspector == inspector);
            if (wrapper?.CurrentItemInterface != null)
            {
                return wrapper.CurrentItemInterface;
            }
            // The current explorer is used whatever the context. Only the first selected item
            // counts, since Outlook's Selection is 1-based.
            var selection = CurrentExplorer?.Explorer?.Selection;
            if (selection == null || selection.Count == 0)
            {
                return null;
            }
            object item = selection[1];
            // An item with no accessor gets a new managed one. The cast gives null when the new
            // accessor is not an ItemInterfaceAccessor.
            return FindExplorerItemAccessor(CurrentExplorer.Explorer, item)
                ?? CreateManagingAccessor(item, false, false, false, false, true) as ItemInterfaceAccessor;
        }

        /// <summary>
        /// Shows the password mail once the send that made it is over.
        /// </summary>
        public void DelayedDisplay(Outlook.MailItem mail)
        {
            // A 100 ms WinForms timer ticks on the UI thread after the current call has returned;
            // disposing it in its first tick makes it fire only once.
            var timer = new System.Windows.Forms.Timer() { Interval = 100 };
            timer.Tick += (s, e) => {
                timer.Dispose();
                try
                {
                    mail.Display();
                }
                catch (Exception ex)
                {
                    // A failed display is only logged.
                    ErrorLog("Failed to display the password mail : " + ex.Message);
                }
            };
            timer.Start();
        }
        #endregion

        #region Events
        public void OnExplorerActivate(ExplorerWrapper wrapper) => Ribbon?.Refresh();
        /// <summary>
        /// The selected mails get their accessors, so a reply or forward from the explorer reaches them.
        /// </summary>
        public void OnExplorerSelectionChange(ExplorerWrapper wrapper)
        {
            // Only mail items get accessors; other selected items are passed over.
            foreach (var item in wrapper.Selection.OfType<Outlook.MailItem>())
            {
                CreateManagingAccessor(item, false, true, false, false, true);
            }
            Ribbon?.Refresh();
        }
        public void OnExplorerCurrentFolderChange(ExplorerWrapper wrapper, Outlook.MAPIFolder folder) => Ribbon?.Refresh();
        public void OnExplorerAttachmentSelectionChange(ExplorerWrapper wrapper) => Ribbon?.Refresh();
        public void OnExplorerInlineResponse(ExplorerWrapper wrapper, ItemEventAccessor accessor) => Ribbon?.Refresh();
        public void OnExplorerInlineResponseClose(ExplorerWrapper wrapper) => Ribbon?.Refresh();
        public void OnInspectorAttachmentSelectionChange(InspectorWrapper wrapper) => Ribbon?.Refresh();
        #endregion

        #region Attacher
        public string getDefaultPreviousFolder()
        {
            var option = localSettings.Data.AttacherOption;
            // Example: with no previous folder but AttachSaveFolder set, AttachSaveFolder is
            // returned; with neither set, the user's Documents folder is returned.
            string folder = !string.IsNullOrEmpty(option.PreviousSelectFolder) ? option.PreviousSelectFolder : option.AttachSaveFolder;
            return !string.IsNullOrEmpty(folder) ? folder : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        public void setDefaultPreviousFolder(string folder)
        {
            localSettings.Data.AttacherOption.PreviousSelectFolder = folder;
            // Written at once rather than at shutdown.
            localSettings.Write();
        }

        /// <summary>
        /// Shows the compression dialog over the archiver; true when the archive was made.
        /// </summary>
        public bool CompressFiles(string zip_filename, string[] filenames, EArchiveType archive_type, string password)
        {
            using (var form = new FormCompressor(this, zip_filename, filenames, archive_type, password))
            {
                // Both the dialog's OK and an existing archive file are needed, so an OK that
                // produced no file still returns false.
                return form.ShowDialog() == DialogResult.OK && File.Exists(zip_filename);
            }
        }

        /// <summary>
        /// Attaches the files to the item as one archive named file_name (as they are when the
        /// archive type is NORMAL).
        /// </summary>
        public void attachFileList(ItemInterfaceAccessor accessor, bool ctrl, string file_name, List<string> files)
        {
            bool cancel = false;
            // Prepare receives the ctrl state and may cancel, in which case nothing is attached.
            EArchiveType arc_type = accessor.Prepare(ctrl, ref cancel);
            if (cancel)
            {
                return;
            }
            // Encrypted ZIP needs at least BUSINESS_PACK. Without it the files are still attached,
            // as a ZIP without a password.
            if (arc_type == EArchiveType.CRYPT_ZIP && !accessor.CheckLicenseGuard(ELicenseType.BUSINESS_PACK))
            {
                arc_type = EArchiveType.ZIP;
            }
            Outlook.Attachments attachments = accessor.getAttachments();
            // The accessor's attachment handlers are detached while these attachments are added
            // and are reattached in finally, even when compression or Add throws.
            bool resume = accessor.OnAttachmentEventsHandled;
            if (resume)
            {
                accessor.resetAttachmentDelegates();
            }
            try
            {
                if (arc_type == EArchiveType.NORMAL)
                {
                    foreach (var file in files)
                    {
                        attachments.Add(file, Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);
                    }
                }
                else
                {
                    // The extension may come with or without a dot, and TrimStart leaves exactly
                    // one. Example: files[0] report.xlsx with no file_name gives report.zip in
                    // AppWorkPath.
                    string extension = accessor.AttachmentProperty.ChangeFileExtension ? accessor.AttachmentProperty.FileExtension : ".zip";
                    // files[0] is read only when file_name is empty; actionAttachFiles passes only
                    // non-empty lists.
                    string name = string.IsNullOrEmpty(file_name) ? Path.GetFileNameWithoutExtension(files[0]) : file_name;
                    string zip = Path.Combine(AppWorkPath, name + "." + extension.TrimStart('.'));
                    // Only CRYPT_ZIP gets a password; a missing PasswordInfo gives null.
                    string password = arc_type == EArchiveType.CRYPT_ZIP ? accessor.PasswordInfo?.FullPassword : null;
                    if (CompressFiles(zip, files.ToArray(), arc_type, password))
                    {
                        // Attaching by value copies the file into the item, so the work copy is
                        // deleted right after. The headers then record the extension and that the
                        // item was attached once.
                        attachments.Add(zip, Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);
                        File.Delete(zip);
                        accessor.CryptHeader.Extension = extension;
                        accessor.CryptHeader.Save(accessor);
                        accessor.BizInfoHeader.AttachedOnce = true;
                        accessor.BizInfoHeader.Save(accessor);
                    }
                }
            }
            finally
            {
                if (resume)
                {
                    accessor.setAttachmentDelegates();
                }
                // Runs on every path, so the accessor hears of the attachment change even after a
                // failure or a cancelled compression.
                accessor.ChangedAttachmentsProperies();
            }
        }

        /// <summary>
        /// Several files chosen in FormAttachFiles, attached to the current mail as one archive.
        /// </summary>
        public void actionAttachFiles(IRibbonControl control)
        {
            ItemInterfaceAccessor accessor = mail_accessor(control);
            if (accessor == null)
            {
                return;
            }
            using (var form = new FormAttachFiles(this, CheckLicense().RunType, globalSettings.Locked,
                localSettings.Data.AttacherOption, true, new List<string>()))
            {
                if (form.ShowDialog() == DialogResult.OK && 0 < form.FileNames.Count)
                {
                    // The Ctrl key is read after ShowDialog returns, so its state when the dialog
                    // closes is what counts.
                    bool ctrl = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                    attachFileList(accessor, ctrl, form.FileName, form.FileNames);
                }
            }
        }

        /// <summary>
        /// The clipboard's picture, saved as a PNG in the work folder and attached to the current mail.
        /// </summary>
        public void actionPastePic(IRibbonControl control)
        {
            ItemInterfaceAccessor accessor = mail_accessor(control);
            if (accessor == null)
            {
                return;
            }
            // Mono's X11 clipboard gives no image back in the Bitmap format; a picture a .NET
            // program put there is still found under its type's name.
            var image = Clipboard.GetImage() ?? Clipboard.GetData(typeof(System.Drawing.Bitmap).FullName) as System.Drawing.Image;
            if (image == null)
            {
                MessageBox.Show(tr("The clipboard has no picture."), Title, MessageBoxButtons.OK);
                return;
            }
            // The name carries the time to the second: clipboard_, fourteen digits and .png.
            string file = Path.Combine(AppWorkPath, "clipboard_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
            // Saved through a stream: the file name, with the add-in's backslashes, reaches no native code.
            using (image)
            using (var stream = File.Create(file))
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            }
            try
            {
                // The item gets its own copy when the picture is attached by value.
                accessor.getAttachments().Add(file, Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);
                accessor.ChangedAttachmentsProperies();
            }
            finally
            {
                // The work file is removed whether or not adding it succeeded.
                File.Delete(file);
            }
        }
        #endregion

        #region Forms
        public static void SetRadioGroup(List<RadioButton> group, int value)
        {
            for (int i = 0; i < group.Count; i++)
            {
                // Exactly the button at index value is checked; a value of -1 or past the end
                // unchecks them all.
                group[i].Checked = (i == value);
            }
        }

        public static void SetRadioGroupEnabled(List<RadioButton> group, bool enabled)
        {
            foreach (var radio in group)
            {
                radio.Enabled = enabled;
            }
        }

        public static int RadioGroupValue(List<RadioButton> group)
        {
            // -1 when no button is checked, the same value that unchecks all in SetRadioGroup.
            return group.FindIndex(r => r.Checked);
        }
        #endregion
    }
}
