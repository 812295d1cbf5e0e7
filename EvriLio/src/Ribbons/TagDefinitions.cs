/*
 * Holds the ribbon layout as data: static ButtonDefinition fields describe single controls, and
 * static GroupDefinition properties build each group on first read, mapping control ids to those
 * button objects. A TagDefinitions instance collects a chosen set of groups by name. It answers
 * the per-id queries for visibility, enabled state, tips, image and action name by searching those
 * groups. Many button objects are registered in several groups and under several ids, so a status
 * change made through one id shows under every id and group holding the same object. Images come
 * from manifest resources of an assembly that is loaded on first use and cached per instance.
 */
using System;
using Ss = SsOutlook.AddinLogic;
using System.ComponentModel;
using System.Resources;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using SsSettings;


namespace EvriLio.Ribbons

{
    /// <summary>
    /// Static members are shared by every instance; only Name, Groups and the resource assembly
    /// cache belong to an instance.
    /// </summary>
    public class TagDefinitions
    {
        /// <summary>
        /// Built once on first read and cached in _AttacherExplorerGroup; later reads return that
        /// same object. The group is built in the getter rather than in a static field initializer,
        /// so it can refer to button fields declared further down. Static initializers run in
        /// textual order and would still see those fields as null.
        /// </summary>
        public static GroupDefinition AttacherExplorerGroup
        {
            get
            {
                if (_AttacherExplorerGroup == null)
                {
                    // The dictionary keys are the ids that getButton searches for; the
                    // ctx-prefixed ids point to buttons built with show_context: true, so this one
                    // group answers for both kinds of entry.
                    _AttacherExplorerGroup = new GroupDefinition(
                        name: "groupAttacherExplorer",
                        label: "Attacher settings",
                        show: true,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnAttachmentOpenSetting", AttacherMenuAttachmentOpenSetting },
                            { "btnAttachmentSettings", AttacherMenuAttachmentSettings },
                            { "btnMakingPassword", AttacherMenuMakingPassword },
                            { "btnToSendPassword", AttacherMenuToSendPassword },
                            { "ctxBtnShowPassword", AttacherContextMenuShowPassword },
                            { "ctxBtnSaveOpen", AttacherContextMenuSaveOpen },
                            { "ctxBtnShowSavedInfo", AttacherContextMenuShowSavedInfo },
                            { "ctxBtnAssocFolderProperty", AttacherContextMenuAssocFolderProperty },
                            { "ctxBtnAttachFolderProperty", AttacherContextMenuAttachFolderProperty },
                        });
                }
                return _AttacherExplorerGroup;
            }
        }
        /// <summary>
        /// Reuses AttacherMenuShowPassword and AttacherMenuSaveOpen, the same objects that the
        /// mail, meeting, appointment and message groups hold under identical ids.
        /// </summary>
        public static GroupDefinition AttacherExplorerMailGroup
        {
            get
            {
                if (_AttacherExplorerMailGroup == null)
                {
                    _AttacherExplorerMailGroup = new GroupDefinition(
                        name: "groupTabAttacherExplorerMail",
                        label: "Attacher",
                        show: true,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnShowPassword", AttacherMenuShowPassword },
                            { "btnSaveOpen", AttacherMenuSaveOpen },
                        });
                }
                return _AttacherExplorerMailGroup;
            }
        }
        /// <summary>
        /// Uses ids with the suffix 2 for the shared button objects, so setEnabled("btnSaveOpen2",
        /// true) also changes what getEnabled("btnSaveOpen") reports.
        /// </summary>
        public static GroupDefinition AttacherExplorerComposeToolsGroup
        {
            get
            {
                if (_AttacherExplorerComposeToolsGroup == null)
                {
                    _AttacherExplorerComposeToolsGroup = new GroupDefinition(
                        name: "groupTabAttacherExplorerComposeTools",
                        label: "Attacher",
                        show: true,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnShowPassword2", AttacherMenuShowPassword },
                            { "btnSaveOpen2", AttacherMenuSaveOpen },
                            { "btnAttachFiles2", AttacherMenuAttachFiles },
                            { "btnPastePic2", AttacherMenuPastePic },
                        });
                }
                return _AttacherExplorerComposeToolsGroup;
            }
        }
        /// <summary>
        /// Same pattern with the suffix 3: btnShowPassword3 and btnSaveOpen3 resolve to the objects
        /// used under btnShowPassword and btnSaveOpen.
        /// </summary>
        public static GroupDefinition AttacherExplorerSetAttachmentsGroup
        {
            get
            {
                if (_AttacherExplorerSetAttachmentsGroup == null)
                {
                    _AttacherExplorerSetAttachmentsGroup = new GroupDefinition(
                        name: "groupTabAttacherExplorerSetAttachments",
                        label: "Attacher",
                        show: true,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnShowPassword3", AttacherMenuShowPassword },
                            { "btnSaveOpen3", AttacherMenuSaveOpen },
                        });
                }
                return _AttacherExplorerSetAttachmentsGroup;
            }
        }
        /// <summary>
        /// Same four ids and objects as AttacherMailGroup and AttacherMeetingGroup; only the group
        /// name differs, so group-level lookups such as getGroupText stay apart while button state
        /// is shared.
        /// </summary>
        public static GroupDefinition AttacherAppointmentGroup
        {
            get
            {
                if (_AttacherAppointmentGroup == null)
                {
                    _AttacherAppointmentGroup = new GroupDefinition(
                        name: "groupAttacherNewAppointmentMessage",
                        label: "Attacher",
                        show: true,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnShowPassword", AttacherMenuShowPassword },
                            { "btnSaveOpen", AttacherMenuSaveOpen },
                            { "btnAttachFiles", AttacherMenuAttachFiles },
                            { "btnPastePic", AttacherMenuPastePic },
                        });
                }
                return _AttacherAppointmentGroup;
            }
        }
        /// <summary>
        /// Registered under its own group name; its four buttons are the shared objects also held
        /// by the appointment, meeting and message groups.
        /// </summary>
        public static GroupDefinition AttacherMailGroup
        {
            get
            {
                if (_AttacherMailGroup == null)
                {
                    _AttacherMailGroup = new GroupDefinition(
                        name: "groupAttacherNewMailMessage",
                        label: "Attacher",
                        show: true,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnShowPassword", AttacherMenuShowPassword },
                            { "btnSaveOpen", AttacherMenuSaveOpen },
                            { "btnAttachFiles", AttacherMenuAttachFiles },
                            { "btnPastePic", AttacherMenuPastePic },
                        });
                }
                return _AttacherMailGroup;
            }
        }
        /// <summary>
        /// Identical button set to AttacherMailGroup, keyed under the group name
        /// groupAttacherNewMeetingMessage.
        /// </summary>
        public static GroupDefinition AttacherMeetingGroup
        {
            get
            {
                if (_AttacherMeetingGroup == null)
                {
                    _AttacherMeetingGroup = new GroupDefinition(
                        name: "groupAttacherNewMeetingMessage",
                        label: "Attacher",
                        show: true,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnShowPassword", AttacherMenuShowPassword },
                            { "btnSaveOpen", AttacherMenuSaveOpen },
                            { "btnAttachFiles", AttacherMenuAttachFiles },
                            { "btnPastePic", AttacherMenuPastePic },
                        });
                }
                return _AttacherMeetingGroup;
            }
        }
        /// <summary>
        /// Holds both btnShowPassword and btnShowPassword2 bound to AttacherMenuShowPassword, and
        /// the same pairing for btnSaveOpen. Its ctx entries are the objects AttacherExplorerGroup
        /// uses, so an instance built with both groups resolves all of these ids to shared objects.
        /// </summary>
        public static GroupDefinition AttacherMessageGroup
        {
            get
            {
                if (_AttacherMessageGroup == null)
                {
                    _AttacherMessageGroup = new GroupDefinition(
                        name: "groupAttacherReadMessage",
                        label: "Attacher",
                        show: true,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnShowPassword", AttacherMenuShowPassword },
                            { "btnSaveOpen", AttacherMenuSaveOpen },
                            { "btnAttachFiles", AttacherMenuAttachFiles },
                            { "btnPastePic", AttacherMenuPastePic },
                            { "btnShowPassword2", AttacherMenuShowPassword },
                            { "btnSaveOpen2", AttacherMenuSaveOpen },
                            { "ctxBtnShowPassword", AttacherContextMenuShowPassword },
                            { "ctxBtnSaveOpen", AttacherContextMenuSaveOpen },
                            { "ctxBtnShowSavedInfo", AttacherContextMenuShowSavedInfo },
                        }
                    );
                }
                return _AttacherMessageGroup;
            }
        }
        /// <summary>
        /// Its two buttons are created inline and held only by this group, so their status is not
        /// tied to any other group.
        /// </summary>
        public static GroupDefinition CheckerExplorerGroup
        {
            get
            {
                if (_CheckerExplorerGroup == null)
                {
                    _CheckerExplorerGroup = new GroupDefinition(
                        name: "groupCheckerExplorer",
                        label: "Checker",
                        show: true,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnSendingSettings",         new ButtonDefinition(show: true, enabled: false, show_context: false, function: "actionSendingSettings", image_name: "Checker.ban.png",  label: "Inspection settings",     superTip: "Set the rules how to check before send mails." ) },
                            { "btnConfirmationSettings",    new ButtonDefinition(show: true, enabled: false, show_context: false, function: "actionConfirmationSettings", image_name: "Checker.check.png", label: "Confirmation settings",   superTip: "Set the detailed rules when mails send." ) },
                        }
                    );
                }
                return _CheckerExplorerGroup;
            }
        }
        /// <summary>
        /// Button fields are created during type initialization, before any group getter can run;
        /// this one is registered in AttacherExplorerGroup as btnAttachmentOpenSetting.
        /// </summary>
        public static ButtonDefinition AttacherMenuAttachmentOpenSetting = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function: "actionAttachmentOpenSetting",
                image_name: "Attacher.assoc_folder.png",
                label: "Attachment open settings",
                superTip: "Save and open attachment file settings."
                );
        public static ButtonDefinition AttacherMenuAttachmentSettings = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function: "actionAttachmentSettings",
                image_name: "Attacher.attachment.png",
                label: "Attachment settings",
                superTip: "Set the behavior when the files attachment to the mail."
                );
        public static ButtonDefinition AttacherMenuMakingPassword = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function:        "actionMakingPassword",
                image_name: "Attacher.key.png",
                label:      "Making password",
                superTip:   "Set the rules how to make the password of attachment files."
                );
        public static ButtonDefinition AttacherMenuToSendPassword = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function: "actionToSendPassword",
                image_name: "Attacher.notice.png",
                label: "To send password",
                superTip: "Set the rules how to notice the password to the receients."
                );
        /// <summary>
        /// Built with show: false and show_context: true; AttacherExplorerGroup registers it as
        /// ctxBtnAssocFolderProperty.
        /// </summary>
        public static ButtonDefinition AttacherContextMenuAssocFolderProperty = new ButtonDefinition(
                show: false,
                enabled: false,
                show_context: true,
                function: "actionAssocFolderProperty",
                image_name: "Attacher.assoc_folder_s.png",
                label: "Folder association",
                superTip: "Setup and show the folder association"
                );
        /// <summary>
        /// Shares its image name with AttacherContextMenuAssocFolderProperty but is a separate
        /// object with its own function, registered as ctxBtnAttachFolderProperty.
        /// </summary>
        public static ButtonDefinition AttacherContextMenuAttachFolderProperty = new ButtonDefinition(
                show: false,
                enabled: false,
                show_context: true,
                function: "actionAttachFolderProperty",
                image_name: "Attacher.assoc_folder_s.png",
                label: "Folder attachment setting",
                superTip: "Setup and show the folder attachment option"
                );
        /// <summary>
        /// Registered under btnShowPassword, btnShowPassword2 and btnShowPassword3 across seven
        /// groups; setVisible or setEnabled through any of these ids changes it for all of them.
        /// </summary>
        public static ButtonDefinition AttacherMenuShowPassword = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function:        "actionShowPassword",
                image_name: "Attacher.view_pass.png",
                label:      "Show password",
                superTip:   "Show the password of attachments."
                );
        /// <summary>
        /// Registered under btnSaveOpen, btnSaveOpen2 and btnSaveOpen3 across the same seven groups
        /// as AttacherMenuShowPassword, with the same shared-state effect.
        /// </summary>
        public static ButtonDefinition AttacherMenuSaveOpen = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function:        "actionSaveOpen",
                image_name: "Attacher.save_open.png",
                label:      "Save and open attachments",
                superTip:   "Save attachment file on local disk and open it."
                );
        /// <summary>
        /// Held by the compose tools group as btnAttachFiles2 and by the appointment, mail, meeting
        /// and message groups as btnAttachFiles.
        /// </summary>
        public static ButtonDefinition AttacherMenuAttachFiles = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function:        "actionAttachFiles",
                image_name: "Attacher.files.png",
                label:      "Attach files",
                superTip:   "Attach multiple files in an archive."
                );
        /// <summary>
        /// Held by the same five groups as AttacherMenuAttachFiles, under btnPastePic2 and
        /// btnPastePic.
        /// </summary>
        public static ButtonDefinition AttacherMenuPastePic = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function: "actionPastePic",
                image_name: "Attacher.pastepic.png",
                label: "Attach from clipboard",
                superTip: "Attach a picture file makes from clipboard."
                );
        /// <summary>
        /// A separate object from AttacherMenuShowPassword although both name actionShowPassword,
        /// so its status is tracked apart; AttacherExplorerGroup and AttacherMessageGroup share it
        /// as ctxBtnShowPassword.
        /// </summary>
        public static ButtonDefinition AttacherContextMenuShowPassword = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: true,
                function:        "actionShowPassword",
                image_name: "Attacher.view_pass_s.png",
                label:      "Show password",
                superTip:   "Show the password of attachments."
                );
        /// <summary>
        /// Like the context show-password entry, this is separate from AttacherMenuSaveOpen and
        /// shared by the two groups that use ctxBtnSaveOpen.
        /// </summary>
        public static ButtonDefinition AttacherContextMenuSaveOpen = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: true,
                function:        "actionSaveOpen",
                image_name: "Attacher.save_open_s.png",
                label:      "Save and open attachments",
                superTip:   "Save attachment file on local disk and open it."
                );
        /// <summary>
        /// Shared as ctxBtnShowSavedInfo by AttacherExplorerGroup and AttacherMessageGroup.
        /// </summary>
        public static ButtonDefinition AttacherContextMenuShowSavedInfo = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: true,
                function: "actionShowSavedInfo",
                image_name: "Attacher.saved_info_s.png",
                label: "Show saved file information",
                superTip: "Show saved file detail on local disk."
                );

        /// <summary>
        /// Caches behind the lazy group getters; null means the group has not been built yet.
        /// </summary>
        private static GroupDefinition _AttacherExplorerGroup = null;
        private static GroupDefinition _AttacherExplorerMailGroup = null;
        private static GroupDefinition _AttacherExplorerComposeToolsGroup = null;
        private static GroupDefinition _AttacherExplorerSetAttachmentsGroup = null;
        private static GroupDefinition _AttacherAppointmentGroup = null;
        private static GroupDefinition _AttacherMailGroup = null;
        private static GroupDefinition _AttacherMeetingGroup = null;
        private static GroupDefinition _AttacherMessageGroup = null;
        private static GroupDefinition _CheckerExplorerGroup = null;

        /// <summary>
        /// Set by the constructor; none of the lookups in this class read it.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Keyed by GroupDefinition.Name; every button lookup searches all of these groups.
        /// </summary>
        public Dictionary<string, GroupDefinition> Groups { get; set; }
        /// <summary>
        /// The option buttons start with enabled: false, while the inline Help, About, License and
        /// Information entries in AboutGroup start enabled.
        /// </summary>
        public static ButtonDefinition ButtonOptionAttacher = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function:        "actionOptionAttacher",
                image_name: "Attacher.attacher_option.png",
                label:      "Attacher options",
                superTip:   "Set the attachment utility option settings."
                );
        public static ButtonDefinition ButtonOptionChecker = new ButtonDefinition (
                show: true,
                enabled: false,
                show_context: false,
                function:        "actionOptionChecker",
                image_name: "Checker.checker_option.png",
                label:      "Checker options",
                superTip:   "Set the mail checker option settings."
                );
        public static ButtonDefinition ButtonUpgrade = new ButtonDefinition (
                show:true, 
                enabled: false,
                show_context: false,
                function:        "actionOptionUpgrade",
                image_name: "Common.upgrade.png",
                label:      "Upgrade settings",
                superTip:   "Upgrade another addin option settings."
                );
        public static ButtonDefinition ButtonOptionLocale = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function:        "actionOptionLocale",
                image_name: "Common.locale.png",
                label:      "Set locale",
                superTip:   "Set the locale language to using addin."
                );
        public static ButtonDefinition ButtonOptionUpdateChecker = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function:        "actionOptionUpdateChecker",
                image_name: "Common.check_update.png",
                label:      "Set periodic version check",
                superTip:   "Set periodic version checker behavior."
                );
        public static ButtonDefinition ButtonOptionLogLevel = new ButtonDefinition(
                show: true,
                enabled: false,
                show_context: false,
                function:        "actionOptionLogLevel",
                image_name: "Common.log.png",
                label:      "Log Level",
                superTip:   "Set the log level."
                );

        /// <summary>
        /// The only group in this class built with enabled: true. menuOption has an empty function
        /// string, so btnFunction returns "" for it rather than the null it returns for an unknown
        /// id.
        /// </summary>
        public static GroupDefinition AboutGroup
        {
            get
            {
                if (_AboutGroup == null)
                {
                    _AboutGroup = new GroupDefinition(
                        name: "groupAbout",
                        label: "Other",
                        show:  true,
                        enabled: true,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "menuOption",                 new ButtonDefinition( show: true, enabled: true,  show_context: false, function: "",                     image_name: "Common.global_setting.png",     label: "Option",                  superTip: "The other options." ) },
                            { "btnOptionAttacher",          ButtonOptionAttacher },
                            { "btnOptionChecker",           ButtonOptionChecker },
                            { "btnOptionUpgrade",           ButtonUpgrade },
                            { "btnOptionLocale",            ButtonOptionLocale },
                            { "btnOptionUpdateChecker",     ButtonOptionUpdateChecker },
                            { "btnOptionLogLevel",          ButtonOptionLogLevel },
                            { "btnHelp",                    new ButtonDefinition( show: true, enabled: true,  show_context: false, function: "actionHelp",          image_name: "Common.help.png",               label: "Help",                    superTip: "View the help of this addin." ) },
                            { "btnAbout",                   new ButtonDefinition( show: true, enabled: true,  show_context: false, function: "actionAbout",         image_name: "Common.about_s.png",            label: "About",                   superTip: "About this addin" ) },
                            { "btnLicense",                 new ButtonDefinition( show: true, enabled: true,  show_context: false, function: "actionLicense",       image_name: "Common.license_s.png",          label: "License",                 superTip: "Show your license information for to regist or update." ) },
                            { "btnInformation",             new ButtonDefinition( show: true, enabled: true,  show_context: false, function: "actionInformation",   image_name: "Common.information_s.png",      label: "Information",             superTip: "Show the informations." ) },
                        });
                }
                return _AboutGroup;
            }
        }

        /// <summary>
        /// Both settings buttons start with show: false, in line with SettingsGroup itself.
        /// </summary>
        public static ButtonDefinition ButtonSaveSettings = new ButtonDefinition(
            show: false,
            enabled: false,
            show_context: false,
            function: "actionSaveSettings",
            image_name: "Common.save_setting.png",
            label: "Save settings",
            superTip: "Save your fixed setting to the server.");
        public static ButtonDefinition ButtonLoadSettings = new ButtonDefinition(
            show: false,
            enabled: false,
            show_context: false,
            function: "actionLoadSettings",
            image_name: "Common.load_setting.png",
            label: "Load settings",
            superTip: "Load fixed settings from the server.");

        /// <summary>
        /// Lazy caches for AboutGroup and SettingsGroup, filled in the same way as the Attacher
        /// group caches.
        /// </summary>
        private static GroupDefinition _AboutGroup = null;
        private static GroupDefinition _SettingsGroup = null;

        /// <summary>
        /// Built on first read like the other groups, but with show: false and enabled: false at
        /// group level.
        /// </summary>
        public static GroupDefinition SettingsGroup
        {
            get
            {
                if (_SettingsGroup == null)
                {
                    _SettingsGroup = new GroupDefinition(
                        name: "groupSettings",
                        label: "Settings",
                        show: false,
                        enabled: false,
                        buttons: new Dictionary<string, ButtonDefinition>() {
                            { "btnSaveSettings", ButtonSaveSettings },
                            { "btnLoadSettings", ButtonLoadSettings },
                        });
                }
                return _SettingsGroup;
            }
        }

        /// <summary>
        /// Indexes the given groups by their Name. A duplicate name makes Dictionary.Add throw
        /// ArgumentException, and a null list throws when enumerated. Passing the static group
        /// properties means several instances share the same group and button objects.
        /// </summary>
        public TagDefinitions(string name, List<GroupDefinition> groups)
        {
            Name = name;
            Groups = new Dictionary<string, GroupDefinition>();
            foreach (var gp in groups)
            {
                Groups.Add(gp.Name, gp);
            }
        }

        /// <summary>
        /// Returns the group's Label, or an empty string when the name is not among this instance's
        /// groups.
        /// </summary>
        public string getGroupText(string group_name)
        {
            String label = "";
            if (this.Groups.ContainsKey(group_name))
            {
                label = this.Groups[group_name].Label;
            }
            return label;
        }

        /// <summary>
        /// Reads the group's own Status, which is separate from its buttons' status; an unknown
        /// group name reports false.
        /// </summary>
        public bool getGroupVisible(string group_name)
        {
            bool visible = false;
            if (this.Groups.ContainsKey(group_name))
            {
                visible = this.Groups[group_name].Status.Visible;
            }
            return visible;
        }
        /// <summary>
        /// Scans every group without stopping at the first hit, so when an id occurs in several
        /// groups the match from the group enumerated last is kept. The repeated ids here map to
        /// the same object in each group, so the result does not depend on that order. Any
        /// exception during the scan, such as a group whose Buttons is null, yields null, which
        /// every caller treats as an unknown id.
        /// </summary>
        private ButtonDefinition getButton(string id)
        {
            ButtonDefinition btn = null;
            try
            {
                foreach (var gp in this.Groups)
                {
                    var group = gp.Value;
                    if (group.Buttons.ContainsKey(id))
                    {
                        btn = group.Buttons[id];
                    }
                }
            }
            catch
            {
                btn = null;
            }
            return btn;
        }

        /// <summary>
        /// An unknown id reports false.
        /// </summary>
        public bool getVisible(string id)
        {
            ButtonDefinition btn = this.getButton(id);
            return btn != null ? btn.Status.Visible : false;
        }

        /// <summary>
        /// Ignores unknown ids. Because the ButtonDefinition may be shared, the new state applies
        /// under every id and group that holds it.
        /// </summary>
        public void setVisible(string id, bool visible)
        {
            ButtonDefinition btn = this.getButton(id);
            if (btn != null)
            {
                btn.Status.Visible = visible;
            }
        }

        /// <summary>
        /// An unknown id reports false, the same as a disabled button.
        /// </summary>
        public bool getEnabled(string id)
        {
            ButtonDefinition btn = this.getButton(id);
            return btn != null ? btn.Status.Enabled : false;
        }

        /// <summary>
        /// Ignores unknown ids and, like setVisible, changes the shared object wherever it is
        /// registered.
        /// </summary>
        public void setEnabled(string id, bool enabled)
        {
            ButtonDefinition btn = this.getButton(id);
            if (btn != null)
            {
                btn.Status.Enabled = enabled;
            }
        }

        /// <summary>
        /// Returns null for an unknown id; no definition in this class passes a screen tip
        /// argument.
        /// </summary>
        public string getScreenTip(string id)
        {
            ButtonDefinition btn = this.getButton(id);
            return btn != null ? btn.ScreenTip : null;
        }

        /// <summary>
        /// Returns the superTip text given at construction, or null for an unknown id.
        /// </summary>
        public string getSuperTip(string id)
        {
            ButtonDefinition btn = this.getButton(id);
            return btn != null ? btn.SuperTip : null;
        }

        /// <summary>
        /// Creates a new Bitmap on each call, or returns null when the id is unknown or the image
        /// cannot be loaded.
        /// </summary>
        public Bitmap getBitmap(string id)
        {
            ButtonDefinition btn = this.getButton(id);
            Bitmap image;
            try
            {
                image = (btn != null ? getImageResource(btn.ImageName) : null);
            }
            catch
            {
                image = null;
            }
            return image;
        }

        /// <summary>
        /// Per-instance cache for the resource assembly and its name, filled on the first image
        /// request.
        /// </summary>
        private Assembly _ResourceAssembly = null;
        private String _ResourceAssemblyName = null;
        /// <summary>
        /// Loads the assembly named by the product information's AddinDll once per instance. If
        /// ProductInformation is not a BizProduct the cast throws, and getImageResource catches
        /// that.
        /// </summary>
        private Assembly ResourceAssembly
        {
            get
            {
                if (_ResourceAssembly == null)
                {
                    _ResourceAssembly = Assembly.Load(((BizProduct)Ss.ProductInformation).AddinDll);
                }
                return _ResourceAssembly;
            }
        }

        /// <summary>
        /// Caches the simple name of ResourceAssembly, loading that assembly first if needed.
        /// </summary>
        private String ResourceAssemblyName
        {
            get
            {
                if (_ResourceAssemblyName == null)
                {
                    _ResourceAssemblyName = ResourceAssembly.GetName().Name;
                }
                return _ResourceAssemblyName;
            }
        }

        /// <summary>
        /// Builds the manifest name as namespace + ".Images." + image name, so "Attacher.key.png"
        /// becomes "&lt;namespace&gt;.Images.Attacher.key.png". A missing resource gives a null
        /// stream and the Bitmap constructor then throws; the catch turns that, like any other load
        /// failure, into null.
        /// </summary>
        private Bitmap getImageResource(String name)
        {
            Bitmap image = null;
            try
            {
                String manifestResourcesName = ((BizProduct)Ss.ProductInformation).ResourceNamespaceName + ".Images." + name;
                image = new Bitmap(ResourceAssembly.GetManifestResourceStream(manifestResourcesName));
            }
            catch
            {
                image = null;
            }
            return image;
        }

        /// <summary>
        /// Returns the action name the button was defined with, such as "actionSaveOpen", or null
        /// for an unknown id.
        /// </summary>
        public string btnFunction(String id)
        {
            string func = null;
            ButtonDefinition btn = this.getButton(id);
            if (btn != null)
            {
                func = btn.Function;
            }
            return func;
        }
    }
}
