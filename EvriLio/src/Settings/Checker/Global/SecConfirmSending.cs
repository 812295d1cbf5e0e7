/*
 * Declares the global Checker settings for confirming mail before sending, each an SsType with a
 * default, together with the enums those settings take. The static using of this class lets the
 * enums be named without the class prefix.
 */
using System;

using SsSettings;
using static EvriLio.Settings.Checker.Global.SecConfirmSending;

namespace EvriLio.Settings.Checker.Global
{
    [Serializable]
    public class SecConfirmSending
    {
        public enum EConfirmCheck
        {
            NO_USE,
            CHECKBOX,
            CHECK_ITEMS,
        }
        public enum EAddBcc
        {
            NO_CHECK,
            OUTSIDE_GROUPS,
            ALL_MAIL,
        }
        public enum EAutoBcc
        {
            NONE,
            CONFIRM,
            AUTOMATIC,
        }
        /// <summary>
        /// ConfirmCheck defaults to CHECKBOX, AutoBcc to CONFIRM and AddBcc to NO_CHECK; both
        /// delays start at 0.
        /// </summary>
        public SsType<EConfirmCheck> ConfirmCheck { get; set; } = new SsType<EConfirmCheck>(EConfirmCheck.CHECKBOX);
        public SsType<bool> ConfirmAddresses { get; set; } = new SsType<bool>(false);
        public SsType<bool> ConfirmSubject { get; set; } = new SsType<bool>(false);
        public SsType<bool> ConfirmBody { get; set; } = new SsType<bool>(false);
        public SsType<bool> ConfirmAttachments { get; set; } = new SsType<bool>(false);
        public SsType<int> InnerDelay { get; set; } = new SsType<int>(0);
        public SsType<int> OuterDelay { get; set; } = new SsType<int>(0);

        public SsType<EAutoBcc> AutoBcc { get; set; } = new SsType<EAutoBcc>(EAutoBcc.CONFIRM);
        public SsType<EAddBcc> AddBcc { get; set; } = new SsType<EAddBcc>(EAddBcc.NO_CHECK);
        public SsType<string[]> BccAddresses { get; set; } = new SsType<string[]>((SsType<string[]>)null);

        public SecConfirmSending()
        {
        }

        /// <summary>
        /// Most properties are assigned directly from src. BccAddresses keeps its own object and
        /// receives src's Fixed flag and the result of CopyStringArray on src's Value. With a null
        /// src every default stays in place.
        /// </summary>
        public SecConfirmSending(SecConfirmSending src)
        {
            if (src != null)
            {
                this.AddBcc = src.AddBcc;
                this.AutoBcc = src.AutoBcc;
                this.BccAddresses.Fixed = src.BccAddresses.Fixed;
                this.BccAddresses.Value = Seal.General.Common.CopyStringArray(src.BccAddresses.Value);
                this.ConfirmCheck.Fixed = src.ConfirmCheck.Fixed;
                this.ConfirmCheck = src.ConfirmCheck;
                this.ConfirmAddresses = src.ConfirmAddresses;
                this.ConfirmSubject = src.ConfirmSubject;
                this.ConfirmBody = src.ConfirmBody;
                this.ConfirmAttachments = src.ConfirmAttachments;
                this.InnerDelay = src.InnerDelay;
                this.OuterDelay = src.OuterDelay;
            }
        }
    }
}
