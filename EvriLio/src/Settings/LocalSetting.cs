/*
 * Groups the per-user setting sections: attacher options, attachment, the two password sections, a
 * SevenZipSharp section, checker colors, confirm window column layouts and upgrade information.
 * The parameterless constructor fills every section with defaults. The copy constructor builds
 * each section from the source through that section's copy constructor. Check replaces any null
 * section with a fresh default one.
 */
using EvriLio.Settings.Attacher.Local;
using EvriLio.Settings.Checker.Local;
using SsSettings;
using System;

namespace EvriLio.Settings
{
    [Serializable]
    public class LocalSetting
    {
        public Attacher.Local.SecAttacherOption AttacherOption { get; set; }
        public Attacher.Local.SecAttachment Attachment { get; set; }
        public Attacher.Local.SecMakingPassword MakingPassword { get; set; }
        public Attacher.Local.SecToSendPassword ToSendPassword { get; set; }
        public Attacher.Local.SecSevenZipSharp SevenZipSharp { get; set; }
        /// <summary>
        /// This is Checker.Local.SecCheckerOption, which holds display colors and a save folder; it
        /// is a different type from the same-named Checker.Global class kept in GlobalSetting.
        /// </summary>
        public Checker.Local.SecCheckerOption CheckerOption { get; set; }
        public SecConfirmWindow ConfirmWindow { get; set; }
        public SecUpgradeInfo UpgradeInfo { get; set; }

        public LocalSetting()
        {
            Attachment = new Attacher.Local.SecAttachment();
            MakingPassword = new SecMakingPassword();
            ToSendPassword = new SecToSendPassword();
            AttacherOption = new SecAttacherOption();
            SevenZipSharp = new SecSevenZipSharp();
            CheckerOption = new SecCheckerOption();
            // The new confirm window starts with empty column lists; LocalSettings fills them with
            // defaults in BeforeWrite.
            ConfirmWindow = new SecConfirmWindow();
            UpgradeInfo = new SecUpgradeInfo();
        }

        /// <summary>
        /// A null source leaves every section null until Check runs.
        /// </summary>
        public LocalSetting(LocalSetting src)
        {
            if (src != null)
            {
                Attachment = new SecAttachment(src.Attachment);
                MakingPassword = new SecMakingPassword(src.MakingPassword);
                ToSendPassword = new SecToSendPassword(src.ToSendPassword);
                AttacherOption = new SecAttacherOption(src.AttacherOption);
                SevenZipSharp = new SecSevenZipSharp(src.SevenZipSharp);
                CheckerOption = new SecCheckerOption(src.CheckerOption);
                ConfirmWindow = new SecConfirmWindow(src.ConfirmWindow);
                UpgradeInfo = new SecUpgradeInfo(src.UpgradeInfo);
            }
        }

        /// <summary>
        /// Returns true once all eight sections are present. Each replacement is a constructor
        /// call, so false can come only from an exception thrown while building a default section.
        /// Existing sections are kept without their contents being inspected.
        /// </summary>
        public bool Check()
        {
            bool result = true;
            try
            {
                if (Attachment == null) { Attachment = new SecAttachment(); }
                if (MakingPassword == null) { MakingPassword = new SecMakingPassword(); }
                if (ToSendPassword == null) { ToSendPassword = new SecToSendPassword(); }
                if (AttacherOption == null) { AttacherOption = new SecAttacherOption(); }
                if (SevenZipSharp == null) { SevenZipSharp = new SecSevenZipSharp(); }
                if (CheckerOption == null) { CheckerOption = new SecCheckerOption(); }
                if (ConfirmWindow == null) { ConfirmWindow = new SecConfirmWindow(); }
                if (UpgradeInfo == null) { UpgradeInfo = new SecUpgradeInfo(); }
                result &= Attachment != null;
                result &= MakingPassword != null;
                result &= ToSendPassword != null;
                result &= AttacherOption != null;
                result &= SevenZipSharp != null;
                result &= CheckerOption != null;
                result &= ConfirmWindow != null;
                result &= UpgradeInfo != null;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
