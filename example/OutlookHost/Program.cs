/*
 * Starts Outlook and the add-in, loads the explorer ribbon, then runs a hidden form's message loop
 * on the STA main thread. A background thread reads console lines and marshals each one through
 * Ui.Invoke to Run. Run splits the line into a command and its argument text and drives the
 * Outlook object model, the add-in's ribbon or its drop window. Current holds the mail being
 * composed and is shared by most commands. A failing command prints its error without ending the
 * loop; 'quit' or end of input closes the form, and the add-in is then shut down.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using EvriLio;

namespace OutlookHost
{
    /// <summary>
    /// The host's part and no more: starts Outlook's stand-in and the add-in, then acts as the user
    /// in Outlook, one typed command a line. Commands run on the UI thread, so a dialog the add-in
    /// opens waits for the user on the display.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Schema name that Show passes to PropertyAccessor.GetProperty to print a mail's transport
        /// headers.
        /// </summary>
        const string TransportHeaders = "http://schemas.microsoft.com/mapi/proptag/0x007D001F";
        /// <summary>
        /// Ribbon id of the explorer window, loaded at start and used by 'click' to choose the
        /// callback context.
        /// </summary>
        const string Explorer = "Microsoft.Outlook.Explorer";

        static Outlook.Application App;
        static ThisAddIn AddIn;
        static RibbonHost Ribbon;
        /// <summary>
        /// Set by 'new', 'reply' and 'forward'; Compose refuses every command that needs it while
        /// it is null.
        /// </summary>
        static Outlook.MailItem Current;
        static Form Ui;

        [STAThread]
        static int Main(string[] args)
        {
            // The first argument, if any, is the user's SMTP address.
            string smtp = args.Length > 0 ? args[0] : "user@example.com";
            App = Outlook.OutlookStandIn.Start(smtp);
            AddIn = new ThisAddIn();
            AddIn.Startup(App);
            Ribbon = new RibbonHost(AddIn.CreateRibbonExtensibilityObject());
            Ribbon.Load(Explorer); // Outlook loads the explorer's ribbon as its window opens
            Console.WriteLine("Outlook stand-in started for " + smtp + " with EvriLio loaded. Type 'help' for the commands.");

            // Invisible form that only supplies a message loop and a thread for Invoke.
            Ui = new Form() { ShowInTaskbar = false, Opacity = 0 };
            // The reader thread starts only after the form has loaded, so Invoke has a window
            // handle; as a background thread it cannot keep the process alive.
            Ui.Load += (s, e) => new Thread(ReadCommands) { IsBackground = true }.Start();
            Application.Run(Ui);
            // Reached after the message loop ends, that is, once 'quit' or end of input has closed
            // the form.
            AddIn.Shutdown();
            return 0;
        }

        static void ReadCommands()
        {
            string line;
            // Null means console input has ended, which closes the host just like 'quit'.
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit")
                {
                    break;
                }
                if (line.Length != 0)
                {
                    // Invoke blocks until Run returns, so commands execute one at a time in input
                    // order.
                    Ui.Invoke((Action)(() => Run(line)));
                }
            }
            Ui.Invoke((Action)(() => Ui.Close()));
        }

        static void Run(string line)
        {
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (command)
                {
                    case "new":
                        Current = (Outlook.MailItem)App.CreateItem(Outlook.OlItemType.olMailItem);
                        Current.Display();
                        Console.WriteLine("new mail opened");
                        break;
                    case "to":
                    case "cc":
                    case "bcc":
                        // The whole of rest is the recipient text, spaces included; it is resolved
                        // after its type is set.
                        var recipient = Compose().Recipients.Add(rest);
                        recipient.Type = (int)(command == "to" ? Outlook.OlMailRecipientType.olTo
                            : command == "cc" ? Outlook.OlMailRecipientType.olCC : Outlook.OlMailRecipientType.olBCC);
                        recipient.Resolve();
                        break;
                    case "subject":
                        Compose().Subject = rest;
                        break;
                    case "body":
                        Compose().Body = rest;
                        break;
                    case "attach":
                        // A relative path is made absolute against the current directory before
                        // attaching.
                        Compose().Attachments.Add(Path.GetFullPath(rest), Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);
                        PrintAttachments(Current);
                        break;
                    case "drop":
                        // Goes through the add-in's drop window instead of the object model, so
                        // the add-in handles the files; the listing then shows what reached the
                        // mail.
                        Drop(words.Select(Path.GetFullPath).ToArray());
                        PrintAttachments(Current);
                        break;
                    case "send":
                        var mail = Compose();
                        mail.Send();
                        Console.WriteLine(mail.Sent ? "sent" : "not sent");
                        break;
                    case "receive":
                        // FROM and SUBJECT are single words because rest is split on spaces; any
                        // further words are paths to attach.
                        if (words.Length < 2)
                        {
                            throw new ArgumentException("receive FROM SUBJECT [PATH...]");
                        }
                        Outlook.OutlookStandIn.Receive(words[0], words[1], "", words.Skip(2).Select(Path.GetFullPath).ToArray());
                        Console.WriteLine("received");
                        break;
                    case "folder":
                        // Folder looks the name up among the Inbox's sibling folders.
                        App.ActiveExplorer().CurrentFolder = Folder(rest);
                        Console.WriteLine("folder " + App.ActiveExplorer().CurrentFolder.Name);
                        break;
                    case "select":
                        // N is a 1-based index into the current folder's Items, as printed by
                        // 'list'.
                        Outlook.OutlookStandIn.Select(App.ActiveExplorer(), App.ActiveExplorer().CurrentFolder.Items[int.Parse(rest)]);
                        Console.WriteLine("selected");
                        break;
                    case "reply":
                    case "forward":
                        var original = Selected();
                        // A null result is reported as cancelled.
                        Current = command == "reply" ? original.Reply() : original.Forward();
                        // 'inline' hands the response to RespondInline on the active explorer
                        // instead of displaying it in a window of its own.
                        if (Current != null && rest == "inline")
                        {
                            Outlook.OutlookStandIn.RespondInline(App.ActiveExplorer(), Current);
                        }
                        else if (Current != null)
                        {
                            Current.Display();
                        }
                        Console.WriteLine(Current == null ? "cancelled" : command + " opened" + (rest == "inline" ? " inline" : ""));
                        break;
                    case "list":
                        // An empty argument lists the current folder; items that are not mails
                        // print empty fields.
                        var folder = rest.Length == 0 ? App.ActiveExplorer().CurrentFolder : Folder(rest);
                        for (int i = 1; i <= folder.Items.Count; i++)
                        {
                            var item = folder.Items[i] as Outlook.MailItem;
                            Console.WriteLine("{0}: {1} | {2} | {3} attachment(s)", i, item?.Subject, item?.To, item?.Attachments.Count);
                        }
                        break;
                    case "show":
                        // Without N, the mail being composed is shown; with N, the mail at that
                        // index in the current folder.
                        Show(rest.Length == 0 ? Compose() : (Outlook.MailItem)App.ActiveExplorer().CurrentFolder.Items[int.Parse(rest)]);
                        break;
                    case "ribbon":
                        // Load returns the controls of the ribbon, printed one per line.
                        foreach (var control in Ribbon.Load(rest))
                        {
                            Console.WriteLine(control);
                        }
                        break;
                    case "click":
                        // Outlook hands each callback the window of its ribbon: the explorer, or the mail's inspector.
                        string ribbon_id = words.Length > 1 ? words[1] : Ribbon.Loaded.FirstOrDefault(r => Ribbon.Load(r).Any(c => c.Id == words[0]));
                        // The inspector context needs a current mail; without one, Context is
                        // null.
                        Ribbon.Context = ribbon_id == Explorer ? (object)App.ActiveExplorer() : Current?.GetInspector;
                        Console.WriteLine(Ribbon.Click(words[0], ribbon_id) ? "clicked" : "no such control");
                        break;
                    case "help":
                        Console.WriteLine("new | to|cc|bcc ADDRESS | subject TEXT | body TEXT | attach PATH | drop PATH... | send"
                            + " | receive FROM SUBJECT [PATH...] | folder NAME | select N | reply [inline] | forward [inline] | list [FOLDER] | show [N]"
                            + " | ribbon RIBBONID | click CONTROLID [RIBBONID] | quit");
                        break;
                    default:
                        Console.WriteLine("unknown command: " + command);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }

        static Outlook.MailItem Compose()
        {
            if (Current == null)
            {
                throw new InvalidOperationException("no mail: type 'new' first");
            }
            return Current;
        }

        static Outlook.MailItem Selected()
        {
            var selection = App.ActiveExplorer().Selection;
            if (selection.Count == 0)
            {
                throw new InvalidOperationException("nothing selected: 'select N' first");
            }
            // Selection is 1-based, so this is the first selected item; a non-mail item makes the
            // cast throw.
            return (Outlook.MailItem)selection[1];
        }

        static Outlook.MAPIFolder Folder(string name)
        {
            var inbox = App.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox);
            // Only the direct subfolders of the Inbox's parent are searched, case-insensitively,
            // so nested folders are never found.
            foreach (Outlook.MAPIFolder folder in ((Outlook.MAPIFolder)inbox.Parent).Folders)
            {
                if (string.Equals(folder.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return folder;
                }
            }
            throw new ArgumentException("no folder " + name);
        }

        /// <summary>
        /// Drops the files onto the add-in's drop window of the current mail, as the user's mouse would.
        /// </summary>
        static void Drop(string[] paths)
        {
            // Matches the wrapper whose item is the current mail by reference; Compose runs per
            // candidate, so with no current mail it throws at the first wrapper that has an item.
            var wrapper = AddIn.Logic.InspectorWrappers.OfType<EvriLio.InspectorWrapper>()
                .FirstOrDefault(w => w.CurrentItemInterface != null && w.CurrentItemInterface.Item == Compose());
            Form form = wrapper?.FormDropFiles;
            if (form == null)
            {
                throw new InvalidOperationException("no drop window is open for this mail");
            }
            // Carries the same FileDrop data and Copy effect that a mouse drop would.
            var data = new DataObject(DataFormats.FileDrop, paths);
            var drop = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            // Calls the form's non-public onDragDrop handler by reflection, with the form as
            // sender; a form without that method makes this line throw.
            form.GetType().GetMethod("onDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, drop });
        }

        static void PrintAttachments(Outlook.MailItem mail)
        {
            foreach (Outlook.Attachment attachment in mail.Attachments)
            {
                // Index is Outlook's 1-based attachment position.
                Console.WriteLine("attachment {0}: {1} ({2} bytes)", attachment.Index, attachment.FileName, attachment.Size);
            }
        }

        static void Show(Outlook.MailItem mail)
        {
            foreach (Outlook.Recipient recipient in mail.Recipients)
            {
                // Type is an int, cast back to print the enum name, such as olTo.
                Console.WriteLine("{0}: {1}", (Outlook.OlMailRecipientType)recipient.Type, recipient.Address);
            }
            Console.WriteLine("Subject: " + mail.Subject);
            Console.WriteLine("Body: " + mail.Body);
            PrintAttachments(mail);
            // For a mail without this property, GetProperty throws, and Run prints that as an
            // error.
            Console.WriteLine("Headers:" + Environment.NewLine + mail.PropertyAccessor.GetProperty(TransportHeaders));
            Console.WriteLine("Deferred delivery: " + mail.DeferredDeliveryTime);
        }
    }
}
