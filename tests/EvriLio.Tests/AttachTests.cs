/*
 * Tests the add-in's attachment handling: each test sets global settings on a fresh AddinHost,
 * makes a new mail, and attaches, drops or pastes files while Dialogs.Answer answers every form
 * that opens. The results are checked by saving the attachment under ConfigHome and reading it
 * back, as a zip through SharpZipLib or as an image. Compressing is the usual answer callback.
 * Across the tests, the list that Dialogs.Answer returns is expected to hold only the dialogs
 * answered with a result, never those left open with null. Two tests reach private members by
 * reflection, so renaming them breaks the tests at run time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EvriLio.Accessor;
using EvriLio.Forms.Attacher;
using EvriLio.Logic.Attacher;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Office.Core;
using Sealed;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Tests
{
	public class AttachTests
	{
		static void Attach(Outlook.MailItem mail, string path)
		{
			// Type.Missing fills the optional Position and DisplayName arguments of the interop
			// call, and olByValue embeds a copy of the file in the mail.
			mail.Attachments.Add(path, Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);
		}

		/// <summary>The only attachment of the mail, opened as a zip: entry name -> text.</summary>
		static Dictionary<string, string> ZipEntries(AddinHost host, Outlook.MailItem mail, string password = null)
		{
			// Outlook collections are 1-based, so [1] is the first and, after this check, the only
			// attachment.
			Assert.Equal(1, mail.Attachments.Count);
			string path = Path.Combine(host.ConfigHome, "saved-" + mail.Attachments[1].FileName);
			mail.Attachments[1].SaveAsFile(path);
			using (var zip = new ZipFile(path) { Password = password })
			{
				// ToDictionary reads every entry before the using closes the ZipFile. A duplicate
				// entry name would throw. With no password or a wrong one, an encrypted entry
				// cannot be read, which the encryption tests rely on to fail.
				return zip.Cast<ZipEntry>().ToDictionary(e => e.Name, e => new StreamReader(zip.GetInputStream(e)).ReadToEnd());
			}
		}

		/// <summary>Leaves the compression dialog to close itself and cancels any other.</summary>
		static DialogResult? Compressing(Form form)
		{
			// The cast gives both branches of ?: the same nullable type.
			return form is FormCompressor ? (DialogResult?)null : DialogResult.Cancel;
		}

		[Fact]
		public void Attach_WithArchiveTypeZip_ArrivesAsOneZipHoldingIt()
		{
			using (var host = new AddinHost())
			{
				// Every file is packed into a zip, so the test expects the attachment to take the
				// source name with its extension replaced, for example report.txt becoming
				// report.zip.
				host.Logic.globalSettings.Data.Attachment.ArchiveType.Value = EArchiveType.ZIP;
				var mail = host.NewMail();
				Assert.Empty(Dialogs.Answer(Compressing, () => Attach(mail, host.TempFile("report.txt", "the report"))));

				Assert.Equal("report.zip", mail.Attachments[1].FileName);
				Assert.Equal("the report", ZipEntries(host, mail)["report.txt"]);
			}
		}

		[Fact]
		public void Attach_WhoseCompressionIsCancelled_LeavesNoAttachment()
		{
			using (var host = new AddinHost())
			{
				// The handler below runs when the first file starts packing. Single() makes the
				// test also require exactly one open FormCompressor at that moment.
				host.Logic.globalSettings.Data.Attachment.ArchiveType.Value = EArchiveType.ZIP;
				var mail = host.NewMail();
				// the user's Cancel on the compression dialog while it runs
				EventHandler<SevenZip.FileNameEventArgs> cancel = (s, e) =>
					((Button)Dialogs.Find(Application.OpenForms.OfType<FormCompressor>().Single(), "btnCancel")).PerformClick();
				host.Logic.Archiver.FileCompressionStarted += cancel;
				try
				{
					Assert.Empty(Dialogs.Answer(Compressing, () => Attach(mail, host.TempFile("report.txt", "the report"))));
				}
				finally
				{
					// The handler is removed even when the attach throws, so it cannot click a
					// later compression dialog of the same host.
					host.Logic.Archiver.FileCompressionStarted -= cancel;
				}

				// A cancelled job must leave no attachment at all, not an empty or partial
				// archive.
				Assert.Equal(0, mail.Attachments.Count);
			}
		}

		[Fact]
		public void Attach_WithCryptZipAndTemplate_OpensWithTheGeneratedPasswordOnly()
		{
			using (var host = new AddinHost())
			{
				host.GrantLicence(ELicenseType.BUSINESS_PACK);
				var global = host.Logic.globalSettings.Data;
				global.Attachment.ArchiveType.Value = EArchiveType.CRYPT_ZIP;
				// $RV is the random part of the template, and the regex below fixes its expected
				// default form: 6 to 10 letters or digits after the literal "pw-".
				global.MakingPassword.Template.Value = "pw-$RV";
				var mail = host.NewMail();
				Assert.Empty(Dialogs.Answer(Compressing, () => Attach(mail, host.TempFile("secret.txt", "top secret"))));

				string password = host.AccessorOf(mail).PasswordInfo.FullPassword;
				Assert.Matches("^pw-[A-Za-z0-9]{6,10}$", password);
				Assert.Equal("top secret", ZipEntries(host, mail, password)["secret.txt"]);
				// Reading without a password and with a wrong one must both fail, so the archive
				// really is encrypted with the generated password.
				Assert.ThrowsAny<Exception>(() => ZipEntries(host, mail));
				Assert.ThrowsAny<Exception>(() => ZipEntries(host, mail, "pw-wrong"));
			}
		}

		[Fact]
		public void TypedPassword_IsTakenOnlyWhenTypedTwiceAlike()
		{
			using (var host = new AddinHost())
			{
				host.GrantLicence(ELicenseType.BUSINESS_PACK);
				host.Logic.globalSettings.Data.Attachment.ArchiveType.Value = EArchiveType.CRYPT_ZIP;
				// Without generation and with confirmation on, the password comes from
				// FormConfirmPassword, where it must be typed twice.
				host.Logic.globalSettings.Data.MakingPassword.AutoGenerate.Value = false;
				host.Logic.globalSettings.Data.MakingPassword.ConfirmPassword.Value = true;
				var mail = host.NewMail();
				int tries = 0;
				bool typing = false;
				var seen = Dialogs.Answer(f => {
					if (!(f is FormConfirmPassword))
					{
						return f is FormCompressor ? (DialogResult?)null : DialogResult.OK;
					}
					// The typing flag keeps at most one typing-and-click queued on the form. It is
					// cleared only after PerformClick returns, which for the refused first try
					// happens after its message box is closed.
					if (!typing)
					{
						// clicked from the form's own queue: a refusal's message box opens inside the click
						typing = true;
						f.BeginInvoke((Action)(() => {
							Dialogs.Find(f, "editPassword").Text = "typed-1";
							// The first try types "typed-2" in the second box, so the boxes differ
							// and a mismatch message box opens; it is answered OK above. The
							// second try types "typed-1" twice and is accepted.
							Dialogs.Find(f, "editPasswordAgain").Text = tries++ == 0 ? "typed-2" : "typed-1";
							((Button)Dialogs.Find(f, "btnOk")).PerformClick();
							typing = false;
						}));
					}
					return null;
				}, () => Attach(mail, host.TempFile("secret.txt", "top secret")));

				// Exactly one refusal is expected, and the archive must open with the password of
				// the accepted second try.
				Assert.Equal(new[] { "The passwords do not match" }, seen);
				Assert.Equal("top secret", ZipEntries(host, mail, "typed-1")["secret.txt"]);
			}
		}

		[Fact]
		public void Attach_CancelledInTheAttachmentTypeDialog_LeavesNoAttachment()
		{
			using (var host = new AddinHost())
			{
				// Asking every time opens the attachment type dialog on each attach, and Cancel
				// there must stop the attach before anything is added.
				host.Logic.globalSettings.Data.Attachment.ConfirmEverytime.Value = true;
				var mail = host.NewMail();
				var seen = Dialogs.Answer(f => DialogResult.Cancel,
					() => Attach(mail, host.TempFile("report.txt", "the report")));

				// Only that one dialog may have been answered, so nothing after it, such as
				// compression, is expected to open.
				Assert.Equal(new[] { "Attachment type" }, seen);
				Assert.Equal(0, mail.Attachments.Count);
			}
		}

		[Fact]
		public void Drop_OfSeveralFiles_ArrivesAsOneArchive()
		{
			using (var host = new AddinHost())
			{
				host.Logic.globalSettings.Data.Attachment.ArchiveType.Value = EArchiveType.ZIP;
				var mail = host.NewMail();
				// The drop target is the FormDropFiles of the inspector wrapper showing this mail.
				var window = host.Logic.InspectorWrappers.OfType<InspectorWrapper>().Single(w => w.CurrentItemInterface?.Item == mail).FormDropFiles;
				var files = new[] { host.TempFile("a.txt", "first"), host.TempFile("b.txt", "second") };
				var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
				// onDragDrop is private, so it is invoked by reflection with the window as sender.
				// GetMethod returns null if it is renamed, and the call then throws. The name
				// typed in FormAttachFiles is expected to keep its ".v2" and gain ".zip", and
				// entries are named by file name alone.
				var seen = Dialogs.Answer(f => {
						if (!(f is FormAttachFiles)) return Compressing(f);
						Dialogs.Find(f, "editFileName").Text = "report.v2";
						return DialogResult.OK;
					},
					() => window.GetType().GetMethod("onDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { window, drop }));

				Assert.Equal(new[] { "Attach files" }, seen);
				Assert.Equal("report.v2.zip", mail.Attachments[1].FileName);
				var entries = ZipEntries(host, mail);
				Assert.Equal("first", entries["a.txt"]);
				Assert.Equal("second", entries["b.txt"]);
			}
		}

		[Fact]
		public void PastePicture_FromTheRibbon_ArrivesAsAPng()
		{
			using (var host = new AddinHost())
			{
				var mail = host.NewMail();
				var bitmap = new Bitmap(4, 3);
				Clipboard.SetDataObject(new DataObject(bitmap));
				// The picture button is clicked through the ribbon XML under the mail compose
				// ribbon ID, as Outlook would.
				Assert.Empty(Dialogs.Answer(Compressing, () => new RibbonHost(host.AddIn.CreateRibbonExtensibilityObject()).Click("btnPastePic", "Microsoft.Outlook.Mail.Compose")));

				Assert.Equal(1, mail.Attachments.Count);
				Assert.EndsWith(".png", mail.Attachments[1].FileName);
				string path = Path.Combine(host.ConfigHome, "saved.png");
				mail.Attachments[1].SaveAsFile(path);
				// Reloading the saved file checks that the 4x3 size survives the round trip
				// through PNG.
				using (var image = Image.FromFile(path))
				{
					Assert.Equal(new Size(4, 3), image.Size);
				}
			}
		}

		[Fact]
		public void ArchiveType_FollowsTheCtrlBehaviour()
		{
			using (var host = new AddinHost())
			{
				var attachment = host.Logic.globalSettings.Data.Attachment;
				attachment.ArchiveType.Value = EArchiveType.ZIP;
				var accessor = host.AccessorOf(host.NewMail());
				// The test clears the private _attachmentProperty field before each call, so the
				// behaviour set just above is what ArchiveTypeSetting is expected to read.
				var cached = typeof(ItemInterfaceAccessor).GetField("_attachmentProperty", BindingFlags.Instance | BindingFlags.NonPublic);
				Func<ECtrlBehavior, bool, EArchiveType> type_of = (behaviour, ctrl) => {
					attachment.CtrlBehavior.Value = behaviour;
					cached.SetValue(accessor, null);
					return accessor.ArchiveTypeSetting(ctrl);
				};
				// With ZIP configured: NONE ignores Ctrl, NORMAL gives NORMAL only with Ctrl, and
				// INVERT gives NORMAL only without Ctrl.
				Assert.Equal(EArchiveType.ZIP, type_of(ECtrlBehavior.NONE, true));
				Assert.Equal(EArchiveType.NORMAL, type_of(ECtrlBehavior.NORMAL, true));
				Assert.Equal(EArchiveType.ZIP, type_of(ECtrlBehavior.NORMAL, false));
				Assert.Equal(EArchiveType.ZIP, type_of(ECtrlBehavior.INVERT, true));
				Assert.Equal(EArchiveType.NORMAL, type_of(ECtrlBehavior.INVERT, false));
			}
		}

		[Fact]
		public void TemplatePassword_ExpandsMacros_AndKeepsTheLengthBounds()
		{
			using (var host = new AddinHost())
			{
				var making = host.Logic.globalSettings.Data.MakingPassword;
				Func<string, GeneratedPassword> create = template => new TemplatePasswordBuilder(new CryptAttachProperty(host.Logic, null)).Create(template);

				DateTime now = DateTime.Now;
				Func<string, string> at = format => now.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
				// The expected expansions are: $YY is a four-digit year and $yy a two-digit year;
				// $NN, $Nn and $nn are the invariant month abbreviation in upper, as-is and lower
				// case (for example MARMarmar); $WW, $Ww and $ww do the same for the weekday; $rx
				// is four lowercase hex digits. $ZZ and a lone $ stay as written.
				var dated = create("$YY.$yy.$MM.$dd.$NN$Nn$nn.$WW$Ww$ww.$rx.$ZZ.$");
				string month = at("MMM"), day = at("ddd");
				Assert.Matches("^" + Regex.Escape(at("yyyy.yy.MM.dd.") + month.ToUpper() + month + month.ToLower() + "."
					+ day.ToUpper() + day + day.ToLower() + ".") + "[0-9a-f]{4}\\.\\$ZZ\\.\\$$", dated.FullPassword);
				// Without $RV no random text is made, so RandomText is empty.
				Assert.Equal("", dated.RandomText);

				making.MinCharacters.Value = 8;
				making.MaxCharacters.Value = 12;
				making.NeedMixed.Value = true;
				making.UseSymbols.Value = true;
				// Thirty tries check that each random part keeps the bounds of 8 to 12 characters
				// and holds at least one digit from 2 to 9 and one of the listed symbols.
				for (int i = 0; i < 30; i++)
				{
					var password = create("x$RV");
					Assert.Equal("x" + password.RandomText, password.FullPassword);
					Assert.InRange(password.RandomText.Length, 8, 12);
					Assert.Matches("[2-9]", password.RandomText);
					Assert.Matches("[#$%&+=?@-]", password.RandomText);
				}
				// With the maximum set below the minimum, the minimum is expected to win: 8
				// characters, not 5.
				making.MaxCharacters.Value = 5;
				Assert.Equal(8, create("$RV").FullPassword.Length);
			}
		}
	}
}
