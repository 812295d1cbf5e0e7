/*
 * Implements the Option menu and the about group. Each action builds a dialog with
 * new_settings_form, shows it through show_settings_form, and applies the result only on OK.
 * Values edited through setters land in addinLocalSettings, localSettings or a local variable.
 * show_settings_form writes only the global and local settings, so actions that change
 * addinLocalSettings write it themselves. Licence and locale changes also replace the running
 * licence or translator and refresh the ribbon, and CheckVersionWhenDue runs the periodic update
 * check, recording its time only after a comparison that did not fail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Seal.General;
using Seal.Slogger;
using Sealed;
using SsOutlook;

namespace EvriLio
{
    /// <summary>
    /// The ribbon's "Option" menu and about group.
    /// </summary>
    public partial class BizLogic
    {
        /// <summary>
        /// Moves the settings of the predecessor products and reports what was moved.
        /// </summary>
        public void actionOptionUpgrade(IRibbonControl control)
        {
            // The form's setters write the entered codes into info.
            var info = localSettings.Data.UpgradeInfo;
            var form = new_settings_form("Upgrade settings");
            form.AddLocal("FormUpgrade", "BizAttacher activation code", info.BizAttacherActivationCode ?? "", v => info.BizAttacherActivationCode = v);
            form.AddLocal("FormUpgrade", "BizChecker activation code", info.BizCheckerActivationCode ?? "", v => info.BizCheckerActivationCode = v);
            if (!show_settings_form(form))
            {
                return;
            }
            var moved = new List<string>();
            // Each migrator runs only when its product's application data folder exists. A
            // migrator returning false leaves its flag unset and its name out of the message.
            if (Directory.Exists(getApplicationDataPath(AddinCompany, "BizAttacher")) && new Logic.Attacher.Migrator(this).Execute())
            {
                info.BizAttacherMigrated = true;
                moved.Add("BizAttacher");
            }
            if (Directory.Exists(getApplicationDataPath(AddinCompany, "BizChecker")) && new Logic.Checker.Migrator(this).Execute())
            {
                info.BizCheckerMigrated = true;
                moved.Add("BizChecker");
            }
            // info is set back and written here because show_settings_form wrote the settings
            // before the migrated flags were set.
            localSettings.Data.UpgradeInfo = info;
            localSettings.Write();
            Ribbon?.OnSettingChanged();
            // An empty list means neither folder existed or neither migrator succeeded.
            MessageBox.Show(moved.Count == 0 ? tr("There were no settings to upgrade.")
                : tr("The settings were upgraded from") + " " + string.Join(", ", moved), Title, MessageBoxButtons.OK);
        }

        public void actionOptionLocale(IRibbonControl control)
        {
            var option = addinLocalSettings.Data.Option;
            // Each available locale maps to its label: the locale code, a space and the name from
            // locale_name, which may be empty.
            var choices = LanguageTranslator.AvailableLocales.ToDictionary(l => l, l => l + " " + locale_name(l));
            var form = new_settings_form("Set locale");
            form.AddChoice("FormLocale", "Language", choices, LanguageTranslator.Locale, v => option.Locale = v);
            if (show_settings_form(form))
            {
                // addinLocalSettings is not among the files show_settings_form writes, so it is
                // written here. The translator is then rebuilt for the new locale, and Refresh
                // lets the ribbon pick up the new labels.
                addinLocalSettings.Write();
                LanguageTranslator = CreateTranslator(option.Locale);
                Ribbon?.Refresh();
            }
        }

        private static string locale_name(string locale)
        {
            // The first entry whose LocaleName starts with the code, ignoring case, is taken, so a
            // code shared by several regions gets whichever comes first in LcidList.
            var lcid = Common.LcidList.FirstOrDefault(l => l.LocaleName.StartsWith(locale, StringComparison.OrdinalIgnoreCase));
            // No match gives an empty name.
            return lcid?.JapaneseName ?? "";
        }

        public void actionOptionLogLevel(IRibbonControl control)
        {
            var option = addinLocalSettings.Data.Option;
            var form = new_settings_form("Log Level");
            form.AddLocal("FormLogLevel", "Log level", option.LogLevel, v => option.LogLevel = v);
            if (show_settings_form(form))
            {
                addinLocalSettings.Write();
                // The new level applies to the running logger at once, not only on the next start.
                Logger.Level = option.LogLevel;
            }
        }

        public void actionOptionUpdateChecker(IRibbonControl control)
        {
            var option = addinLocalSettings.Data.Option;
            var form = new_settings_form("Set periodic version check");
            form.AddLocal("FormUpdateChecker", "Check the version periodically", option.VersionCheck, v => option.VersionCheck = v);
            form.AddLocal("FormUpdateChecker", "Interval (days)", option.VersionCheckDays, v => option.VersionCheckDays = v);
            if (show_settings_form(form))
            {
                // Only stored here; CheckVersionWhenDue reads these values.
                addinLocalSettings.Write();
            }
        }

        /// <summary>
        /// Compares the installed version with the server's latest when the periodic check is due,
        /// and tells the user when an update is needed.
        /// </summary>
        public EVersionCompareResult CheckVersionWhenDue()
        {
            var option = addinLocalSettings.Data.Option;
            // Not due when checks are off or fewer than VersionCheckDays days have passed since
            // the last check. Example: with 7 days and a check 3 days ago, the server is not asked
            // and NONEED_UPDATE is returned.
            if (!option.VersionCheck || DateTime.Now < option.LastVersionCheck.AddDays(option.VersionCheckDays))
            {
                return EVersionCompareResult.NONEED_UPDATE;
            }
            var result = VersionChecker.Compare(ServerUrl, ProductInformation, AddinVersion);
            // An ERROR leaves the last check time as it was, so the next call tries again instead
            // of waiting a full interval.
            if (result != EVersionCompareResult.ERROR)
            {
                option.LastVersionCheck = DateTime.Now;
                addinLocalSettings.Write();
            }
            // Only NEED_UPDATE is shown to the user; every result is returned to the caller.
            if (result == EVersionCompareResult.NEED_UPDATE)
            {
                MessageBox.Show(tr("A new version of this addin is available."), Title, MessageBoxButtons.OK);
            }
            return result;
        }

        public void actionHelp(IRibbonControl control)
        {
            // The help address goes through open_file, whose executable check applies only to
            // existing files.
            open_file(ProductInformation.getUrlHelp());
        }

        public void actionInformation(IRibbonControl control)
        {
            open_file(ProductInformation.getCompanyDocumentUrl());
        }

        public void actionAbout(IRibbonControl control)
        {
            var product = ProductInformation;
            var form = new_settings_form("About");
            string text = string.Join(Environment.NewLine, product.ProductTitle + " " + AddinVersion, product.ProductDescription, product.ProductCopyright);
            // The button shows the product text with the company page as its link, opened through
            // open_file.
            form.AddButton("FormAbout", text, product.getCompanyUrl(), () => open_file(product.getCompanyUrl()));
            // The result is not used, though an OK still writes both settings files.
            show_settings_form(form);
        }

        /// <summary>
        /// Shows the licence state and sends an activation code to the licence server.
        /// </summary>
        public void actionLicense(IRibbonControl control)
        {
            LicenseInfo info = CheckLicense();
            // The entered code reaches this local through the setter. An empty code ends the
            // action with nothing changed.
            string code = info.ActivationCode ?? "";
            var form = new_settings_form("License");
            const string group = "FormLicense";
            form.AddButton(group, info.Enabled ? info.RunType.ToString() : "Not licensed", "About license", () => open_file(ProductInformation.getUrlAboutLicense()));
            form.AddButton(group, "", "Order a license", () => open_file(ProductInformation.getUrlRequestLicense()));
            form.AddLocal(group, "Activation code", code, v => code = v);
            if (!show_settings_form(form) || string.IsNullOrEmpty(code))
            {
                return;
            }
            // The new code is checked before anything is saved, so a rejected code leaves the
            // stored code and the running licence as they were.
            LicenseInfo result = LicenseInspector.Check(code);
            if (!result.Enabled)
            {
                MessageBox.Show(tr("The activation code was not accepted.") + Environment.NewLine + tr(result.Message ?? ""), Title, MessageBoxButtons.OK);
                return;
            }
            addinLocalSettings.Data.Option.ActivationCode = code;
            addinLocalSettings.Write();
            // The running licence is replaced, so CheckLicense and CheckLicenseGuard follow the
            // new code at once. Both settings and the ribbon then receive the new state.
            _licenseInfo = result;
            globalSettings.UpdateLicenseSettings(result);
            localSettings.UpdateLicenseSettings(result);
            Ribbon?.OnLicenseChanged(CheckLicense());
        }
    }
}
