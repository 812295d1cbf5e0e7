/*
 * Serves as the ribbon callback object for the add-in: Office calls GetCustomUI to fetch the
 * embedded ribbon XML for each window type, then queries labels, images, visibility and tips
 * through the get callbacks, and clicks are routed to BizLogic methods by name. Each callback
 * resolves a TagDefinitions set either by the control's Tag string or, for groups, by searching
 * the non-null sets in constructor order. Settings and license changes rewrite the RibbonStatus
 * flags inside a BeginUpdate/EndUpdate bracket, and only the outermost EndUpdate invalidates the
 * ribbon, so Office re-queries the callbacks once per change.
 */
using Microsoft.Office.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EvriLio.Ribbons
{
    [ComVisible(true)]
    public partial class BizRibbon : IRibbonExtensibility
    {
        /// <summary>
        /// Must be set through setLogic before any click arrives, because onRibbonButtonClick
        /// dereferences it without a null check; tr and the get callbacks work without it.
        /// </summary>
        internal BizLogic Logic;
        private string _explorer_nickname;
        TagDefinitions explorerDefinitions;
        TagDefinitions mailDefinitions;
        TagDefinitions meetingDefinitions;
        TagDefinitions appoinmentDefinitions;
        TagDefinitions messageDefinitions;
        TagDefinitions contactDefinitions;

        /// <summary>
        /// Holds the non-null definition sets in the fixed order explorer, mail, meeting,
        /// appointment, message, contact; group lookups take the first set that contains the group
        /// id.
        /// </summary>
        List<TagDefinitions> Tags;

        public BizRibbon(string nickname, TagDefinitions explorer_definitions, TagDefinitions mail_definitions,
            TagDefinitions meeting_definitions, TagDefinitions appointment_definitions, TagDefinitions message_definitions, 
            TagDefinitions contact_definitions)
        {
            _explorer_nickname = nickname;

            Tags = new List<TagDefinitions>();
            explorerDefinitions = explorer_definitions;
            mailDefinitions = mail_definitions;
            meetingDefinitions = meeting_definitions;
            appoinmentDefinitions = appointment_definitions;
            messageDefinitions = message_definitions;
            contactDefinitions = contact_definitions;
            // Null sets are left out of Tags so group lookups skip them, while the typed field
            // still holds null and getTagDefinitions then returns null for that tag.
            if (explorerDefinitions != null) Tags.Add(explorerDefinitions);
            if (mailDefinitions != null) Tags.Add(mailDefinitions);
            if (meetingDefinitions !=  null) Tags.Add(meetingDefinitions);
            if (appoinmentDefinitions !=  null) Tags.Add (appoinmentDefinitions);
            if ( messageDefinitions != null ) Tags.Add (messageDefinitions);
            if (contactDefinitions != null) Tags.Add(contactDefinitions);
            Updating = new Stack<bool>();
        }

        public void setLogic(BizLogic logic)
        {
            this.Logic = logic;
        }

        /// <summary>
        /// Each call adds one nesting level; only the stack depth is used, never the pushed values.
        /// </summary>
        public void BeginUpdate()
        {
            Updating.Push(true);
        }

        public void EndUpdate()
        {
            // Popping an empty stack throws InvalidOperationException, which is treated as depth
            // zero, so an unmatched EndUpdate still refreshes. Example: OnSettingChanged pushes to
            // depth 1 and its nested OnLicenseChanged to 2; the inner EndUpdate pops to 1 and
            // skips the refresh, the outer one pops to 0 and refreshes once.
            int cnt;
            try
            {
                Updating.Pop();
                cnt = Updating.Count;
            }
            catch
            {
                cnt = 0;
            }
            if (cnt == 0) Refresh();
        }

        public void Refresh()
        {
            // ribbon stays null until Office calls Ribbon_Load, so a refresh before that does
            // nothing; Invalidate makes Office call the get callbacks again.
            ribbon?.Invalidate();
        }

        protected string tr(string text)
        {
            // The lookup is bracketed by beginGroup/endGroup on the "Ribbons" group; without Logic
            // or a translator the text is returned unchanged.
            if (this.Logic != null && this.Logic.LanguageTranslator != null)
            {
                this.Logic.LanguageTranslator.beginGroup("Ribbons");
                text = this.Logic.LanguageTranslator.tr(text);
                this.Logic.LanguageTranslator.endGroup();
            }
            return text;
        }

        public string getTabLabel(IRibbonControl control)
        {
            return tr(_explorer_nickname);
        }

        /// <summary>
        /// Maps the control's Tag from the ribbon XML to a definition set; an unknown tag returns
        /// null, and the callbacks then fall back to a null image, false visibility or a null tip.
        /// </summary>
        private TagDefinitions getTagDefinitions(string tag)
        {
            TagDefinitions definitions;
            switch(tag)
            {
                case "Explorer":
                    definitions = explorerDefinitions;
                    break;
                case "Mail":
                    definitions = mailDefinitions;
                    break;
                case "Appointment":
                    definitions = appoinmentDefinitions;
                    break;
                case "Meeting":
                    definitions = meetingDefinitions;
                    break;
                case "Message":
                    definitions = messageDefinitions;
                    break;
                case "Contact":
                    definitions = contactDefinitions;
                    break;
                default:
                    definitions = null;
                    break;
            }
            return definitions;
        }

        public string getGroupText(IRibbonControl control)
        {
            // Groups are matched by id across all sets rather than by Tag; an id found in no set
            // yields an empty label.
            var text = "";
            var id = control.Id;
            foreach(var defs in Tags)
            {
                if (defs != null && defs.Groups.ContainsKey(id))
                {
                    text = tr(  defs.Groups[id].Label);
                    break;
                }
            }
            return text;
        }

        public bool getGroupVisible(IRibbonControl control)
        {
            // A group id found in no set stays hidden.
            var visible = false;
            var id = control.Id;
            foreach (var defs in Tags)
            {
                if (defs != null && defs.Groups.ContainsKey(id))
                {
                    visible = defs.Groups[id].Status.Visible;
                    break;
                }
            }
            return visible;
        }

        public Bitmap getRibbonButtonImage(IRibbonControl control)
        {
            Bitmap image = null;
            TagDefinitions definitions = getTagDefinitions(control.Tag);
            if(definitions  != null)
            {
                image = definitions.getBitmap(control.Id);
            }
            return image;
        }

        public bool getVisible(IRibbonControl control)
        {
            bool visible = false;
            TagDefinitions definitions = getTagDefinitions(control.Tag);
            if (definitions != null)
            {
                visible = definitions.getVisible(control.Id);
            }
            return visible;
        }

        public bool getEnabled(IRibbonControl control)
        {
            bool enabled = false;
            TagDefinitions definitions = getTagDefinitions(control.Tag);
            if (definitions != null)
            {
                enabled = definitions.getVisible(control.Id);
            }
            return enabled;
        }

        public string getLabelText(Microsoft.Office.Core.IRibbonControl control)
        {
            // The label and the screen tip are the same text, because ButtonDefinition stores its
            // label argument as ScreenTip.
            return getScreenTip(control);
        }

        public string getScreenTip(Microsoft.Office.Core.IRibbonControl control)
        {
            string tip = null;
            TagDefinitions definitions = getTagDefinitions(control.Tag);
            if (definitions != null)
            {
                tip = definitions.getScreenTip(control.Id);
            }
            // A null tip skips translation and is returned as null.
            if (tip != null) tip = tr(tip);
            return tip;
        }

        public string getSuperTip(Microsoft.Office.Core.IRibbonControl control)
        {
            string tip = null;
            TagDefinitions definitions = getTagDefinitions(control.Tag);
            if (definitions != null)
            {
                tip = definitions.getSuperTip(control.Id);
            }
            if (tip != null) tip = tr(tip);
            return tip;
        }

        public void onRibbonButtonClick(IRibbonControl control)
        {
            // The enabled check comes first, so while it fails every click is ignored; Logic must
            // already be set here.
            if (!Logic.CheckAddinEnabled()) return;

            TagDefinitions definitions = getTagDefinitions(control.Tag);
            if (definitions != null)
            {

                // btnFunction yields the name of a public method on Logic's runtime type; it is
                // looked up by name alone and invoked with the control as its only argument, and a
                // name with no match does nothing.
                var function_name = definitions.btnFunction(control.Id);
                if (!String.IsNullOrEmpty(function_name))
                {
                    try
                    {
                        MethodInfo method_info = Logic.GetType().GetMethod(function_name);
                        if (method_info != null)
                        {
                            method_info.Invoke(Logic, new object[] { control });
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures of the lookup or of the invoked method, which Invoke wraps in
                        // TargetInvocationException, are logged and not rethrown into Office.
                        Logic?.ErrorLog(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Each Office ribbon id selects its own embedded XML file; an unrecognised id gets an
        /// empty string, which adds no custom UI for that window.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            var xml = "";
            if(ribbonID == "Microsoft.Outlook.Explorer")
            {
                xml = GetResourceText(path_build("BizRibbon.xml"));
            }
            else if (ribbonID == "Microsoft.Outlook.Mail.Compose")
            {
                xml = GetResourceText(path_build("BizRibbonMail.xml"));
            }
            else if (ribbonID == "Microsoft.Outlook.MeetingRequest.Send")
            {
                xml = GetResourceText(path_build("BizRibbonMeeting.xml"));
            }
            else if (ribbonID == "Microsoft.Outlook.Appointment")
            {
                xml = GetResourceText(path_build("BizRibbonAppointment.xml"));
            }
            else if (ribbonID == "Microsoft.Outlook.Mail.Read")
            {
                xml = GetResourceText(path_build("BizRibbonMessage.xml"));
            }
            else if (ribbonID == "Microsoft.Outlook.Contact")
            {
                xml = GetResourceText(path_build("BizRibbonContact.xml"));
            }
            return xml;
        }

        private string path_build(string file_name)
        {
            // The resource name is the product's resource namespace, then ".Ribbons.", then the
            // file name; with namespace X, BizRibbon.xml becomes "X.Ribbons.BizRibbon.xml".
            return ((BizProduct)SsOutlook.AddinLogic.ProductInformation).ResourceNamespaceName + ".Ribbons." + file_name;
        }

        private static Assembly _ResourceAssembly = null;
        private static Assembly ResourceAssembly
        {
            get
            {
                // The assembly named by the product information is loaded on first use and cached
                // in a static field that every instance shares.
                if (_ResourceAssembly == null)
                {
                    _ResourceAssembly = Assembly.Load(((BizProduct)SsOutlook.AddinLogic.ProductInformation).AddinDll);
                }
                return _ResourceAssembly;
            }
        }
        private static string GetResourceText(string resourceName)
        {
            string result = null;

            // A missing resource gives a null stream and a read failure is caught, so both cases
            // return null instead of throwing; the using block disposes the stream when one
            // exists.
            using (System.IO.Stream stream = ResourceAssembly.GetManifestResourceStream(resourceName))
            {
                try
                {
                    if (stream != null)
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(stream))
                        {
                            result = sr.ReadToEnd();
                        }
                    }
                }
                catch (Exception)
                {
                    result = null;
                }
            }

            return result;
        }

        protected IRibbonUI ribbon;
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            // Keeps the ribbon handle that Refresh invalidates.
            ribbon = ribbonUI;
        }

        Stack<bool> Updating;
        public void OnSettingChanged()
        {
            try
            {
                // Opening an update level here lets the nested OnLicenseChanged skip its own
                // refresh, so the ribbon is invalidated once, by the finally block below.
                BeginUpdate();
                bool use_attacher = Logic.UseAttacher;
                bool use_checker = Logic.UseChecker;
                // License-dependent visibility is recomputed only after an initial license has
                // been recorded.
                if (BizLogic.InitialLicenseInfo != null)
                {
                    OnLicenseChanged(Logic.CheckLicense());
                }
                // Returning from inside the try still runs the finally block, so EndUpdate
                // balances BeginUpdate on every path.
                return;
            }
            catch (Exception e)
            {
                Logic?.ErrorLog(e.Message);
            }
            finally
            {
                EndUpdate();
            }
        }


        /// <summary>
        /// Sets the group's own visibility and the visibility of its context-menu buttons only; all
        /// other buttons keep their current state.
        /// </summary>
        private void setGroupAndContextVisible(GroupDefinition group, bool tab_visible, bool context_visible)
        {
            group.Status.Visible = tab_visible;
            foreach (var button in group.Buttons)
            {
                if (button.Value.IsContextMenu)
                {
                    button.Value.Status.Visible = context_visible;
                }
            }
        }

        /// <summary>
        /// The flags are static members of TagDefinitions, so every definition set and ribbon that
        /// reads them sees the change at the next refresh.
        /// </summary>
        public void OnLicenseChanged(Sealed.LicenseInfo linfo)
        {
            try
            {
                BeginUpdate();
                bool use_attacher = false;
                try
                {
                    // Any failure while reading the settings counts as the attacher being off.
                    use_attacher = Logic.UseAttacher && Logic.localSettings.Data.AttacherOption.FolderAssociation;
                }
                catch
                {
                    use_attacher = false;
                }
                TagDefinitions.AttacherContextMenuShowSavedInfo.Status.Visible = use_attacher;
                // At most one of the two folder-property entries is visible: below the Installed
                // run type the association entry, otherwise the attach entry, and either only
                // while the attacher is in use.
                if (linfo.RunType < Sealed.RunType.Installed)
                {
                    TagDefinitions.AttacherContextMenuAssocFolderProperty.Status.Visible = use_attacher;
                    TagDefinitions.AttacherContextMenuAttachFolderProperty.Status.Visible = false;
                }
                else
                {
                    TagDefinitions.AttacherContextMenuAssocFolderProperty.Status.Visible = false;
                    TagDefinitions.AttacherContextMenuAttachFolderProperty.Status.Visible = use_attacher;
                }
                bool use_checker = Logic.UseChecker;
                TagDefinitions.CheckerExplorerGroup.Status.Visible = use_checker;
                TagDefinitions.ButtonOptionChecker.Status.Visible = use_checker;
                bool enable = false;
                // Save is shown and enabled only for a master under a setting lock, and Load in
                // every other case. Example: SettingLock true, Master false shows the group with
                // Save hidden and disabled and Load shown and enabled; SettingLock false hides the
                // whole settings group.
                if (linfo.SettingLock)
                {
                    enable = linfo.Master;
                }
                TagDefinitions.SettingsGroup.Status.Visible = linfo.SettingLock;
                TagDefinitions.ButtonSaveSettings.Status.Visible = enable;
                TagDefinitions.ButtonSaveSettings.Status.Enabled = enable;
                TagDefinitions.ButtonLoadSettings.Status.Visible = !enable;
                TagDefinitions.ButtonLoadSettings.Status.Enabled = !enable;
                return;
            }
            catch(Exception e)
            {
                Logic?.ErrorLog(e.Message);
            }
            finally
            {
                EndUpdate();
            }
        }
    }


    /// <summary>
    /// Mutable visibility and enabled flags; definitions keep a reference to this object, so the
    /// callbacks read any change in place.
    /// </summary>
    public class RibbonStatus
    {
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public RibbonStatus(bool visible, bool enabled)
        {
            this.Visible = visible;
            this.Enabled = enabled;
        }
    }


    public class ButtonDefinition
    {
        public RibbonStatus Status { get; set; }
        public bool IsContextMenu { get; set; }
        public string Function { get; set; }
        public string ImageName { get; set; }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }

        /// <summary>
        /// The label argument is stored as ScreenTip; show_context marks the button as a
        /// context-menu entry whose visibility setGroupAndContextVisible controls.
        /// </summary>
        public ButtonDefinition(bool show, bool enabled, bool show_context, string function, string image_name, string label, string superTip)
        {
            Status = new RibbonStatus(show, enabled);
            IsContextMenu = show_context;
            Function = function;
            ImageName = image_name;
            ScreenTip = label;
            SuperTip = superTip;
        }
    }
    public class GroupDefinition
    {
        public string Name { get; set; }
        public string Label { get; }
        public RibbonStatus Status { get; set; }
        public Dictionary<string, ButtonDefinition> Buttons { get; }

        public GroupDefinition(string name, string label, bool show, bool enabled, Dictionary<string, ButtonDefinition> buttons)
        {
            Name = name;
            Label = label;
            Status = new RibbonStatus(show, enabled);
            // The dictionary is copied, so later additions or removals in the caller's dictionary
            // do not reach the group, but the ButtonDefinition objects themselves are shared.
            Buttons = new Dictionary<string, ButtonDefinition>(buttons);
        }
    }
}
