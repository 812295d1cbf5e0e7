/*
 * Drives the add-in's send path end to end. Each test builds an AddinHost, licenses it through
 * licensed() and adjusts global or local settings. It then creates a mail and calls Send through
 * send(), which lets Dialogs.Answer reply to every form the checks open and collects the forms'
 * texts. The assertions read the mail's Sent flag, body, recipient types and extra headers, or
 * fetch a follow-up mail from the Sent Mail folder by subject. Settings are always changed before
 * Send, because the checks read them while the mail is being sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EvriLio.Forms.Checker;
using EvriLio.Logic;
using EvriLio.Settings.Checker.Global;
using Sealed;
using SsOutlook;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;
using InsertType = EvriLio.Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType;
using Position = EvriLio.Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition;

namespace EvriLio.Tests
{
    /// <summary>Sending a mail through the stand-in's Send (Application.ItemSend), reply and forward.</summary>
    public class SendTests
    {
        /// <summary>The add-in licensed, its group the domain example.com, without the confirmation window.</summary>
        static AddinHost licensed()
        {
            var host = new AddinHost();
            host.GrantLicence(ELicenseType.BUSINESS_PACK);
            var global = host.Logic.globalSettings.Data;
            // The group list holds UTF-8 bytes rather than strings. Recipients in this domain
            // count as inside the group: in the tests below they stay in To and are not drawn in
            // the outer colour, while every other domain counts as outside.
            global.Inspection.Groups.Value = new List<byte[]> { Encoding.UTF8.GetBytes("example.com") };
            // With the confirmation window off, a mail that passes every check sends without any
            // dialog, which is why several tests expect send() to return an empty list.
            global.CheckerOption.UseConfirmWindow.Value = false;
            return host;
        }

        /// <summary>The user's Send; every dialog gets the answer (OK when none). Returns the dialogs' texts.</summary>
        static List<string> send(Outlook.MailItem mail, Func<Form, DialogResult?> answer = null)
        {
            // The returned texts are in the order the forms appeared, so an empty list means the
            // send raised no dialog at all.
            return Dialogs.Answer(answer ?? (f => DialogResult.OK), () => mail.Send());
        }

        /// <summary>A mail holding a zip whose password the add-in made (its crypt header saved), as attaching leaves it.</summary>
        static Outlook.MailItem mail_with_password(AddinHost host, string body, params string[] to)
        {
            var mail = host.NewMail("Report", body, to);
            // The header is saved before the attachment is added and holds the same full and
            // notify password, so inserting the password into the body and mailing it separately
            // both read Pw-123 from it.
            new PasswordInfoHeader(host.Logic) { FullPassword = "Pw-123", NotifyPassword = "Pw-123" }.Save(host.AccessorOf(mail));
            // This single attached file is what the attachment-file limit test counts.
            mail.Attachments.Add(host.TempFile("report.zip", "zip"), Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);
            return mail;
        }

        /// <summary>
        /// Returns null when no mail with that subject is in Sent Mail; the separate password mail
        /// is found this way because its subject differs from the original's.
        /// </summary>
        static Outlook.MailItem sent(AddinHost host, string subject)
        {
            return host.Folder(Outlook.OlDefaultFolders.olFolderSentMail).Items.Cast<Outlook.MailItem>().FirstOrDefault(m => m.Subject == subject);
        }

        static string header(AddinHost host, Outlook.MailItem mail, string name)
        {
            // Tests compare the value with null to tell whether the add-in stamped the mail with
            // that header at all.
            return new ItemInterface(host.Logic, mail).LoadExtraHeader(name);
        }

        static Outlook.OlMailRecipientType type_of(Outlook.MailItem mail, string name)
        {
            // First throws when no recipient has that name, so a recipient lost during the send
            // fails the test here rather than at a type comparison.
            return (Outlook.OlMailRecipientType)mail.Recipients.Cast<Outlook.Recipient>().First(r => r.Name == name).Type;
        }

        static void forbid(AddinHost host, string word)
        {
            var inspection = host.Logic.globalSettings.Data.Inspection;
            inspection.Prohibitive.Value = SecInspection.EProhibitiveCheck.ALL_MAIL;
            // Only one word is stored, as UTF-8 bytes like the group list, and ALL_MAIL applies
            // the check to every mail whatever its recipients.
            inspection.ProhibitiveWords.Value = new List<byte[]> { Encoding.UTF8.GetBytes(word) };
        }

        [Fact]
        public void ForbiddenWord_CancelsTheSend()
        {
            using (var host = licensed())
            {
                forbid(host, "secret");
                var mail = host.NewMail("Plan", "the secret plan", "a@alpha.com");

                // A forbidden word in the body raises exactly this one dialog and cancels the
                // send.
                Assert.Equal(new[] { "The mail has some prohivitive words" }, send(mail));
                Assert.False(mail.Sent);
            }
        }

        [Fact]
        public void WarningLimit_AnsweredCancel_StopsTheSend()
        {
            using (var host = licensed())
            {
                // A limit of one total address with WARNING behaviour: the two recipients exceed
                // it, so the warnings form appears.
                host.Logic.globalSettings.Data.Inspection.TotalAddresses.Value = new SecInspection.SWarningSet(true, 1, SecInspection.EWarningBehavior.WARNING);
                var mail = host.NewMail("Many", "Hello", "a@alpha.com", "b@example.com");

                // Cancel on the warnings form alone stops the send, and it is the only dialog
                // shown.
                Assert.Equal(new[] { "Warnings" }, send(mail, f => f is FormWarnings ? DialogResult.Cancel : (DialogResult?)null));
                Assert.False(mail.Sent);
            }
        }

        [Fact]
        public void AutomaticBcc_MovesTheOutsideRecipients()
        {
            using (var host = licensed())
            {
                // AUTOMATIC moves the outside recipients to BCC without asking, so no dialog
                // appears, while the inside recipient stays in To.
                host.Logic.globalSettings.Data.ConfirmSending.AutoBcc.Value = SecConfirmSending.EAutoBcc.AUTOMATIC;
                var mail = host.NewMail("Bcc", "Hello", "a@alpha.com", "b@beta.org", "c@example.com");

                Assert.Empty(send(mail));
                Assert.True(mail.Sent);
                Assert.Equal(Outlook.OlMailRecipientType.olBCC, type_of(mail, "a@alpha.com"));
                Assert.Equal(Outlook.OlMailRecipientType.olBCC, type_of(mail, "b@beta.org"));
                Assert.Equal(Outlook.OlMailRecipientType.olTo, type_of(mail, "c@example.com"));
            }
        }

        [Fact]
        public void Password_IsInsertedIntoTheBody()
        {
            using (var host = licensed())
            {
                // $p is replaced by the full password and the text is put before the body, so the
                // body Hello becomes "Password: Pw-123\r\nHello".
                host.Logic.localSettings.Data.ToSendPassword.SetInsertFormat("Password: $p\r\n");
                var mail = mail_with_password(host, "Hello", "a@alpha.com");

                Assert.Empty(send(mail));
                // Assert.Same shows the item found in Sent Mail is the very object that was sent.
                Assert.Same(mail, sent(host, "Report"));
                Assert.Equal("Password: Pw-123\r\nHello", mail.Body);
                Assert.NotNull(header(host, mail, PasswordInfoHeader.Header));
                Assert.Equal("0,0,0,0,0", header(host, mail, MailItemInfoHeader.Header));
                // The licensed add-in stamps this header beginning with its name; the unlicensed
                // test expects it to be absent.
                Assert.StartsWith("EvriLio ", header(host, mail, MailerAddinHeader.Header));
            }
        }

        [Fact]
        public void Password_InASecondMail_IsSentToTheSameRecipients()
        {
            using (var host = licensed())
            {
                // NextMail moves the password into a separate mail, AutoSend has the add-in send
                // that mail itself, and DelayPasswordMailPerMB sets how far its delivery is
                // deferred.
                host.Logic.globalSettings.Data.ToSendPassword.NextMail.Value = true;
                host.Logic.localSettings.Data.ToSendPassword.AutoSend = true;
                host.Logic.localSettings.Data.ToSendPassword.DelayPasswordMailPerMB = 1;
                var mail = mail_with_password(host, "Hello", "a@alpha.com", "b@example.com");

                Assert.Empty(send(mail));
                Assert.True(mail.Sent);
                // With NextMail on, nothing is inserted into the original body.
                Assert.Equal("Hello", mail.Body);
                // The second mail's subject is the original's with " - password -" appended.
                var second = sent(host, "Report - password -");
                // It goes to every recipient of the original, inside and outside alike, joined by
                // "; ".
                Assert.Equal("a@alpha.com; b@example.com", second.To);
                Assert.Contains("[Pw-123]", second.Body);
                // Its In-Reply-To equals the original's Internet message id, which ties the
                // password mail to the mail carrying the zip.
                Assert.Equal(mail.PropertyAccessor.GetProperty(ItemInterface.PR_INTERNET_MESSAGE_ID),
                    second.PropertyAccessor.GetProperty(ItemInterface.PR_IN_REPLY_TO_ID));
                // Delivery is deferred to a moment after now but within a minute, so the password
                // mail leaves after the attachment mail.
                Assert.True(DateTime.Now < second.DeferredDeliveryTime && second.DeferredDeliveryTime < DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void NoAttachmentKeyword_AnsweredNo_CancelsTheSend()
        {
            using (var host = licensed())
            {
                var attachment = host.Logic.localSettings.Data.Attachment;
                attachment.CheckNoAttachment = true;
                // Mentioning the keyword "attached" in a mail that carries no attachment triggers
                // the question.
                attachment.CheckAttachmentsWords = new List<byte[]> { Encoding.UTF8.GetBytes("attached") };
                var mail = host.NewMail("Files", "see the attached files", "a@alpha.com");

                // Answering No cancels the send, and the keyword question is the only dialog.
                var seen = send(mail, f => DialogResult.No);
                Assert.StartsWith("Mail text has some check words", Assert.Single(seen));
                Assert.False(mail.Sent);
            }
        }

        [Fact]
        public void Reply_SetsInReplyTo_AfterTheSingleReplyWarning()
        {
            using (var host = licensed())
            {
                // SingleReplyCheck warns when a reply goes to one address of a mail that had
                // several recipients.
                host.Logic.globalSettings.Data.AttacherOption.SingleReplyCheck.Value = true;
                var mail = host.NewMail("Question", "Hello", "a@alpha.com", "b@beta.org");
                send(mail);
                // The mail is sent and then displayed, with any form that opens cancelled, before
                // Reply is called on it.
                Dialogs.Answer(f => DialogResult.Cancel, () => mail.Display());

                Outlook.MailItem reply = null;
                // Yes lets Reply go ahead; the reply is assigned inside the action so the
                // assertions can read it afterwards.
                var seen = Dialogs.Answer(f => DialogResult.Yes, () => reply = mail.Reply());
                Assert.StartsWith("Single reply from multiple addresses mail", Assert.Single(seen));
                Assert.Equal(mail.PropertyAccessor.GetProperty(ItemInterface.PR_INTERNET_MESSAGE_ID),
                    reply.PropertyAccessor.GetProperty(ItemInterface.PR_IN_REPLY_TO_ID));
            }
        }

        [Fact]
        public void Forward_CarriesThePasswordHeader()
        {
            using (var host = licensed())
            {
                var mail = mail_with_password(host, "Hello", "a@alpha.com");
                send(mail);
                Dialogs.Answer(f => DialogResult.Cancel, () => mail.Display());

                // Forward needs no dialog answer here; the header on the forward is parsed back
                // with FromString to compare the password.
                var forward = mail.Forward();
                var password = new PasswordInfoHeader(host.Logic);
                password.FromString(header(host, forward, PasswordInfoHeader.Header));
                Assert.Equal("Pw-123", password.FullPassword);
            }
        }

        [Fact]
        public void Unlicensed_TheMailGoesOutAsWritten()
        {
            // Without GrantLicence the host runs unlicensed: the forbidden word, the password
            // header and the outside recipients all pass unchanged, and no dialog appears.
            using (var host = new AddinHost())
            {
                forbid(host, "secret");
                var mail = mail_with_password(host, "the secret plan", "a@alpha.com", "b@beta.org");

                Assert.Empty(send(mail));
                Assert.True(mail.Sent);
                Assert.Equal("the secret plan", mail.Body);
                // The unlicensed add-in writes no MailerAddinHeader.
                Assert.Null(header(host, mail, MailerAddinHeader.Header));
            }
        }

        [Fact]
        public void InhibitLimits_WithoutTheWarningWindow_ShowOneBoxEach_AndStopTheSend_WithOrWithoutTheConfirmWindow()
        {
            using (var host = licensed())
            {
                var global = host.Logic.globalSettings.Data;
                global.CheckerOption.UseWarningWindow.Value = false;
                // A limit of 0 with INHIBIT means the single outside address and the single
                // attachment each exceed their limit.
                global.Inspection.OuterAddresses.Value = new SecInspection.SWarningSet(true, 0, SecInspection.EWarningBehavior.INHIBIT);
                global.Inspection.AttachmentFiles.Value = new SecInspection.SWarningSet(true, 0, SecInspection.EWarningBehavior.INHIBIT);
                var mail = mail_with_password(host, "Hello", "a@alpha.com");

                // With the warning window off, each exceeded limit shows its own message box, in
                // this order, and the send stops.
                Assert.Equal(new[] { "Addresses outside of group are over the limit.", "Attachment files are over the maximum count." }, send(mail));
                Assert.False(mail.Sent);

                // Turning the confirmation window on changes nothing: the same two boxes appear
                // and the mail is still not sent.
                global.CheckerOption.UseConfirmWindow.Value = true;
                Assert.Equal(new[] { "Addresses outside of group are over the limit.", "Attachment files are over the maximum count." }, send(mail));
                Assert.False(mail.Sent);
            }
        }

        [Fact]
        public void AutoBccConfirmed_MovesADistributionListWithAnOutsideMember()
        {
            using (var host = licensed())
            {
                // The list "team" has one outside and one inside member; the single outside member
                // is enough for the whole list to move to BCC.
                Outlook.OutlookStandIn.AddDistributionList("team", "x@gamma.net", "y@example.com");
                var mail = host.NewMail("List", "Hello", "a@alpha.com", "team", "c@example.com");

                // With AutoBcc left unset, the add-in asks about the multiple domains first, and
                // Yes confirms the move.
                var seen = send(mail, f => DialogResult.Yes);
                Assert.StartsWith("The email has multiple domains.", Assert.Single(seen));
                Assert.Equal(Outlook.OlMailRecipientType.olBCC, type_of(mail, "team"));
                Assert.Equal(Outlook.OlMailRecipientType.olTo, type_of(mail, "c@example.com"));
            }
        }

        [Fact]
        public void ConfirmationWindow_EnablesSendOnceEveryItemIsTicked_AndTheOuterDelayApplies()
        {
            using (var host = licensed())
            {
                var confirm = host.Logic.globalSettings.Data.ConfirmSending;
                host.Logic.globalSettings.Data.CheckerOption.UseConfirmWindow.Value = true;
                // CHECK_ITEMS keeps OK disabled until every listed item is ticked; here those
                // items are the addresses and the subject.
                confirm.ConfirmCheck.Value = SecConfirmSending.EConfirmCheck.CHECK_ITEMS;
                confirm.ConfirmAddresses.Value = confirm.ConfirmSubject.Value = true;
                // An outer delay of 5 defers a mail with an outside recipient, and the last
                // assertion accepts a time between four and five minutes from the moment of the
                // check.
                confirm.OuterDelay.Value = 5;
                var mail = host.NewMail("Check", "Hello", "a@alpha.com", "c@example.com");

                var enabled = new List<bool>();
                List<bool> outside = null;
                // The OK button's Enabled state is recorded before each tick and after the last
                // one, so the expected sequence is false, false, true.
                var seen = send(mail, f => {
                    var ok = (Button)Dialogs.Find(f, "btnOk");
                    foreach (var name in new[] { "cbConfirmAddresses", "cbConfirmSubject" })
                    {
                        enabled.Add(ok.Enabled);
                        ((CheckBox)Dialogs.Find(f, name)).Checked = true;
                    }
                    enabled.Add(ok.Enabled);
                    // A row counts as outside when its text colour equals the configured outer
                    // colour; the first recipient is outside and the second inside.
                    outside = ((ListView)Dialogs.Find(f, "lvRecipients")).Items.Cast<ListViewItem>()
                        .Select(r => r.ForeColor == host.Logic.localSettings.Data.CheckerOption.OuterTextColor.Value).ToList();
                    return DialogResult.OK;
                });
                Assert.Equal(new[] { "Confirm sending" }, seen);
                Assert.Equal(new[] { false, false, true }, enabled);
                Assert.Equal(new[] { true, false }, outside);
                Assert.True(mail.Sent);
                Assert.InRange(mail.DeferredDeliveryTime, DateTime.Now.AddMinutes(4), DateTime.Now.AddMinutes(5));
            }
        }

        [Fact]
        public void PasswordBeforeTheSignature()
        {
            using (var host = licensed())
            {
                var to_send = host.Logic.localSettings.Data.ToSendPassword;
                to_send.SetSignature("--");
                // The signature marker is "--" and the password is placed right before it.
                to_send.InsertPasswordPosition = Position.EIPP_SIGNATURE;
                var mail = mail_with_password(host, "Hello\r\n--\r\nMe", "a@alpha.com");

                send(mail);
                // The default insert text goes directly in front of the marker with no line break
                // of its own, giving "Hello\r\n" + text + "--\r\nMe".
                Assert.Equal("Hello\r\nThe password for attachment file is [Pw-123]--\r\nMe", mail.Body);
            }
        }

        [Fact]
        public void PasswordPictureInASecondMail_IsShownToTheUserAfterTheSend()
        {
            using (var host = licensed())
            {
                host.Logic.globalSettings.Data.ToSendPassword.NextMail.Value = true;
                // APPEND_PICTURE sends the password as an image in the second mail.
                host.Logic.globalSettings.Data.ToSendPassword.InsertPasswordType.Value = InsertType.APPEND_PICTURE;
                var mail = mail_with_password(host, "Hello", "a@alpha.com");
                var context = SynchronizationContext.Current;
                // The forms context lets work that is posted after Send run on this thread's
                // message loop; the previous context is restored in finally so other tests keep
                // it.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                try
                {
                    send(mail);
                    // Right after Send no inspector is open yet, so the second mail is only shown
                    // later.
                    Assert.Equal(0, host.App.Inspectors.Count);
                    Dialogs.Answer(f => DialogResult.Cancel, () => {
                        // Pumps messages up to 100 times with 20 ms pauses, about two seconds in
                        // all, until an inspector opens; any form that appears meanwhile is
                        // cancelled.
                        for (int i = 0; i < 100 && host.App.Inspectors.Count == 0; i++)
                        {
                            Application.DoEvents();
                            Thread.Sleep(20);
                        }
                    });
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                }
                var second = (Outlook.MailItem)host.App.ActiveInspector().CurrentItem;
                Assert.False(second.Sent);
                Assert.Equal("a@alpha.com", second.To);
                // The mail opened for the user is unsent, addressed to the original recipient, and
                // holds password.png as its only attachment.
                Assert.Equal(new[] { "password.png" }, second.Attachments.Cast<Outlook.Attachment>().Select(a => a.FileName));
            }
        }
    }
}
