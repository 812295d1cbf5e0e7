/*
 * Checks the explorer ribbon's groups, labels, visibility and images as loaded through RibbonHost,
 * and that a click opens its dialog. A second test builds a Ribbon by hand and has
 * RibbonTranslator rewrite its texts with a Japanese translator, showing which tabs it visits.
 */
using System.Linq;
using System.Windows.Forms;
using EvriLio.Ribbons;
using Microsoft.Office.Core;
using Xunit;

namespace EvriLio.Tests
{
    public class RibbonTests
    {
        [Fact]
        public void ExplorerRibbon_ShowsItsGroups_HidesSettingsWhileUnlicensed_AndClickRunsTheAction()
        {
            using (var host = new AddinHost())
            {
                var ribbon = new RibbonHost(host.AddIn.CreateRibbonExtensibilityObject());
                // Keyed by control id, so a duplicate id would make ToDictionary throw and fail
                // the test.
                var controls = ribbon.Load("Microsoft.Outlook.Explorer").ToDictionary(c => c.Id);

                Assert.Equal("Attacher settings", controls["groupAttacherExplorer"].Label);
                Assert.True(controls["groupAttacherExplorer"].Visible);
                Assert.Equal("Other", controls["groupAbout"].Label);
                Assert.True(controls["groupAbout"].Visible);
                Assert.Equal("About", controls["btnAbout"].Label);
                // The host starts without a licence, so the settings group must be hidden.
                Assert.False(controls["groupSettings"].Visible);
                // Every button and menu of each window's ribbon must carry an image; the window
                // and id in the message show which one lacks it.
                foreach (var window in new[] { "Explorer", "Mail.Compose", "MeetingRequest.Send", "Appointment", "Mail.Read", "Contact" })
                {
                    Assert.All(ribbon.Load("Microsoft.Outlook." + window).Where(c => c.Kind == "button" || c.Kind == "menu"),
                        c => Assert.True(c.HasImage, window + " " + c.Id));
                }

                // Cancel closes the About dialog; exactly one dialog, titled About, must appear.
                var seen = Dialogs.Answer(f => DialogResult.Cancel, () => Assert.True(ribbon.Click("btnAbout", "Microsoft.Outlook.Explorer")));
                Assert.Equal(new[] { "About" }, seen);
            }
        }

        [Fact]
        public void RibbonTranslator_TranslatesTheNextTabWithTheAddinsTranslator()
        {
            using (var host = new AddinHost())
            {
                // RibbonTranslator reads the translator from the logic, so it is assigned there;
                // the same object is kept for the group calls below.
                var translator = host.Logic.LanguageTranslator = new SsOutlook.LanguageTranslator(typeof(BizLogic).Assembly, "EvriLio", "ja");
                var button = new RibbonButton("Attach files") { ToolTip = "Attach multiple files in an archive." };
                var panel = new RibbonPanel("Attacher");
                panel.Items.Add(button);
                var tab = new RibbonTab("Other");
                tab.Panels.Add(panel);
                var last = new RibbonTab("Checker");
                var ribbon = new Ribbon() { Text = "Checker" };
                ribbon.Tabs.Add(tab);
                ribbon.Tabs.Add(last);

                // Lookups are scoped to the Ribbons group between beginGroup and endGroup, so the
                // translation must run inside that pair.
                translator.beginGroup("Ribbons");
                new RibbonTranslator(host.Logic).tr_Ribbon(ribbon);
                translator.endGroup();

                // The ribbon's own Text is translated while the last tab with the same English
                // text is not, so the result shows which tabs were visited rather than which
                // strings have translations.
                Assert.Equal("送信チェック", ribbon.Text);
                Assert.Equal("その他", tab.Text);
                Assert.Equal("添付", panel.Text);
                Assert.Equal("ファイルを添付", button.Text);
                Assert.Equal("複数のファイルを一つのアーカイブにまとめて添付します。", button.ToolTip);
                Assert.Equal("Checker", last.Text);  // only NextTab is visited
            }
        }
    }
}
