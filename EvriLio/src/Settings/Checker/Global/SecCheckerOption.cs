/*
 * Holds the on-by-default switches for the warning and confirm windows; the copy constructor takes
 * both from the source, setting them to null when the source is null.
 */
using SsSettings;
using System;

namespace EvriLio.Settings.Checker.Global
{
    [Serializable]
    public class SecCheckerOption
    {
        public SsType<bool> UseWarningWindow { get; set; } = new SsType<bool>(true);
        public SsType<bool> UseConfirmWindow { get; set; } = new SsType<bool>(true);

        public SecCheckerOption()
        {
        }

        public SecCheckerOption(SecCheckerOption src)
        {
            UseWarningWindow = src?.UseWarningWindow;
            UseConfirmWindow = src?.UseConfirmWindow;
        }
    }
}
