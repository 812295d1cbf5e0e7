/*
 * Groups the shared setting sections: the setting lock, plus sections for attaching, passwords,
 * checker options, inspection and send confirmation. The parameterless constructor fills every
 * section with defaults. The copy constructor builds each section from the source's section
 * through that section's own copy constructor. Check repairs a partly filled instance by replacing
 * each null section with a fresh default one.
 */
using EvriLio.Settings.Attacher.Global;
using EvriLio.Settings.Checker.Global;
using System;

namespace EvriLio.Settings
{
    [Serializable]
    public class GlobalSetting
    {
        public SecSettingLock SettingLock { get; set; }
        public SecAttacherOption AttacherOption { get; set; }
        public SecAttachment Attachment { get; set; }
        public SecMakingPassword MakingPassword { get; set; }
        public SecToSendPassword ToSendPassword { get; set; }
        public SecCheckerOption CheckerOption { get; set; }
        public SecInspection Inspection { get; set; }
        public SecConfirmSending ConfirmSending { get; set; }

        public GlobalSetting()
        {
            SettingLock = new SecSettingLock();
            Attachment = new SecAttachment();
            MakingPassword = new SecMakingPassword();
            ToSendPassword = new SecToSendPassword();
            AttacherOption = new SecAttacherOption();
            CheckerOption = new SecCheckerOption();
            Inspection = new SecInspection();
            ConfirmSending = new SecConfirmSending();
        }

        /// <summary>
        /// A null source leaves every section null; calling Check afterwards replaces them with
        /// defaults.
        /// </summary>
        public GlobalSetting(GlobalSetting src)
        {
            if (src != null)
            {
                SettingLock = new SecSettingLock(src.SettingLock);
                Attachment = new SecAttachment(src.Attachment);
                MakingPassword = new SecMakingPassword(src.MakingPassword);
                ToSendPassword = new SecToSendPassword(src.ToSendPassword);
                AttacherOption = new SecAttacherOption(src.AttacherOption);
                CheckerOption = new SecCheckerOption(src.CheckerOption);
                Inspection = new SecInspection(src.Inspection);
                ConfirmSending = new SecConfirmSending(src.ConfirmSending);
            }
        }

        /// <summary>
        /// Returns true when every section is non-null after the repairs, and false if building a
        /// default section throws. Sections that are already present are kept as they are, and
        /// their contents are not checked.
        /// </summary>
        public bool Check()
        {
            bool result = true;
            try
            {
                // A constructor call never yields null, so the tests below hold once these lines
                // finish; false can come only from an exception caught below.
                if (SettingLock == null) { SettingLock = new SecSettingLock(); }
                if (Attachment == null) { Attachment = new SecAttachment(); }
                if (MakingPassword == null) { MakingPassword = new SecMakingPassword(); }
                if (ToSendPassword == null) { ToSendPassword = new SecToSendPassword(); }
                if (AttacherOption == null) { AttacherOption = new SecAttacherOption(); }
                if (CheckerOption == null) { CheckerOption = new SecCheckerOption(); }
                if (Inspection == null) { Inspection = new SecInspection(); }
                if (ConfirmSending == null) { ConfirmSending = new SecConfirmSending(); }
                result &= SettingLock != null;
                result &= Attachment != null;
                result &= MakingPassword != null;
                result &= ToSendPassword != null;
                result &= AttacherOption != null;
                result &= CheckerOption != null;
                result &= Inspection != null;
                result &= ConfirmSending != null;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
