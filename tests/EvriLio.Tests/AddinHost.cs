using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvriLio.Accessor;
using Sealed;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

// The tests share the process's XDG_CONFIG_HOME, Outlook's stand-in and the ribbon's definitions.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvriLio.Tests
{
    /// <summary>
    /// The add-in started through ThisAddIn in Outlook's stand-in, as Outlook starts it, with its
    /// settings under a temporary XDG_CONFIG_HOME.
    /// </summary>
    public sealed class AddinHost : IDisposable
    {
        public readonly string ConfigHome = Path.Combine(Path.GetTempPath(), "evrilio-" + Guid.NewGuid().ToString("N"));
        public readonly Outlook.Application App;
        public readonly ThisAddIn AddIn = new ThisAddIn();
        public BizLogic Logic => AddIn.Logic;

        public AddinHost(string smtp = "me@example.com", Action<string> before_start = null)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
            before_start?.Invoke(ConfigHome);
            App = Outlook.OutlookStandIn.Start(smtp);
            AddIn.Startup(App);
        }

        /// <summary>
        /// A test's own call: the licence the add-in holds becomes the given level, as if the licence
        /// server had accepted a code. No product code path can do this.
        /// </summary>
        public void GrantLicence(ELicenseType run_type, bool master = false, bool setting_lock = false)
        {
            typeof(BizLogic).GetField("_licenseInfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Logic,
                new LicenseInfo() { Enabled = true, RunType = run_type, ActivationCode = "TEST-ACTIVATION", Master = master, SettingLock = setting_lock });
        }

        /// <summary>A new mail opened in an inspector, as the user's "New mail".</summary>
        public Outlook.MailItem NewMail(string subject = "Subject", string body = "Body", params string[] to)
        {
            var mail = (Outlook.MailItem)App.CreateItem(Outlook.OlItemType.olMailItem);
            mail.Subject = subject;
            mail.Body = body;
            foreach (var address in to)
            {
                mail.Recipients.Add(address).Resolve();
            }
            Dialogs.Answer(f => DialogResult.Cancel, () => mail.Display());
            return mail;
        }

        /// <summary>The accessor the add-in keeps for a mail open in an inspector.</summary>
        public ItemInterfaceAccessor AccessorOf(Outlook.MailItem mail)
        {
            return Logic.InspectorWrappers.OfType<InspectorWrapper>()
                .Select(w => w.CurrentItemInterface).First(a => a != null && a.Item == mail);
        }

        public Outlook.MAPIFolder Folder(Outlook.OlDefaultFolders folder)
        {
            return App.Session.GetDefaultFolder(folder);
        }

        public string TempFile(string name, string text)
        {
            string path = Path.Combine(ConfigHome, "files", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            AddIn.Shutdown();
            App.Quit();
        }
    }

    /// <summary>
    /// Answers the dialogs that open while a body runs, as the user would.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// Each modal dialog that opens while body runs is handed to answer, which may fill it in
        /// and gives the result to close it with (null leaves it open for now). Returns the texts
        /// of the dialogs seen (a message box's message, else the form's title).
        /// </summary>
        public static List<string> Answer(Func<Form, DialogResult?> answer, Action body)
        {
            var seen = new List<string>();
            var handled = new HashSet<Form>();
            var timer = new Timer() { Interval = 50 };
            timer.Tick += (s, e) => {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Modal || handled.Contains(form) || !form.Visible)
                    {
                        continue;
                    }
                    var text = Text(form);
                    DialogResult? result = answer(form);
                    if (result.HasValue)
                    {
                        handled.Add(form);
                        seen.Add(text);
                        form.DialogResult = result.Value;
                    }
                }
            };
            timer.Start();
            try
            {
                body();
            }
            finally
            {
                timer.Dispose();
            }
            return seen;
        }

        /// <summary>The message of a message box, else the form's title.</summary>
        public static string Text(Form form)
        {
            var message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return message != null ? (string)message.GetValue(form) : form.Text;
        }

        /// <summary>The first control of the form with that name (row label of FormSettings), else null.</summary>
        public static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true).FirstOrDefault();
        }
    }
}
