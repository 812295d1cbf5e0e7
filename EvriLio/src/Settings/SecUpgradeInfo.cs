/*
 * Holds activation codes and migrated flags for BizAttacher and BizChecker. The parameterless
 * constructor sets both codes to empty strings, but the copy constructor does not run it, so a
 * null source leaves both codes null rather than empty.
 */
using Seal.Slogger;
using System;

namespace EvriLio.Settings
{
    [Serializable]
    public class SecUpgradeInfo
    {
        public string BizAttacherActivationCode { get; set; }
        public bool BizAttacherMigrated { get; set; }
        public string BizCheckerActivationCode { get; set; }
        public bool BizCheckerMigrated { get; set; }

        public SecUpgradeInfo()
        {
            BizAttacherActivationCode = string.Empty;
            BizAttacherMigrated = false;
            BizCheckerActivationCode = string.Empty;
            BizCheckerMigrated = false;
        }

        public SecUpgradeInfo(SecUpgradeInfo src)
        {
            if (src != null)
            {
                BizAttacherActivationCode = src.BizAttacherActivationCode;
                BizAttacherMigrated = src.BizAttacherMigrated;
                BizCheckerActivationCode = src.BizCheckerActivationCode;
                BizCheckerMigrated = src.BizCheckerMigrated;
            }
        }

    }
}
