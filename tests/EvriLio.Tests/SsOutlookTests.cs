/*
 * Runs SsOutlook's wrapper layer against OutlookStandIn with a test AddinLogic. Its factory
 * methods return recording subclasses: SendWrapper sees every ItemSend and cancels subjects that
 * start with "keep", and RefusingAccessor cancels every attachment. xUnit builds a new instance
 * per fact, so each fact gets its own session, started in the constructor and ended in Dispose.
 * The facts cover extra headers, attachment cancelling, send routing and family-domain matching.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Seal.General;
using SsCommon;
using SsOutlook;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Tests
{
	public class SsOutlookTests : IDisposable
	{
		class TestProduct : ProductDetail
		{
			/// <summary>
			/// Fixed keys and nickname. The version info comes from the test assembly's own file.
			/// </summary>
			protected override string getOemKey() => "TEST";
			protected override string getProductKey() => "TEST";
			protected override FileVersionInfo getFileVersionInfo() => FileVersionInfo.GetVersionInfo(GetType().Assembly.Location);
			protected override string getProductNickname() => "Test";
			public override int getSettingsVersion() => 1;
		}

		/// <summary>Keeps mails whose subject starts with "keep" (ApplicationWrapper.OnItemSend).</summary>
		class SendWrapper : SsOutlook.ApplicationWrapper
		{
			public readonly List<string> Seen = new List<string>();
			public SendWrapper(AddinLogic logic, Outlook.Application app) : base(logic, app) { }

			protected override void OnItemSend(object Item, ref bool Cancel)
			{
				string subject = ((Outlook.MailItem)Item).Subject;
				Seen.Add(subject);
				// Cancelling mails whose subject starts with "keep" is what leaves that mail in
				// Drafts in the send test.
				Cancel = subject.StartsWith("keep");
			}
		}

		/// <summary>Refuses every attachment.</summary>
		class RefusingAccessor : ItemEventAccessor
		{
			public readonly List<string> Refused = new List<string>();
			public RefusingAccessor(AddinLogic logic, object item) : base(logic, item) { }

			protected override void OnBeforeAttachmentAdd(Outlook.Attachment attachment, ref bool Cancel)
			{
				// Records the file name before cancelling, so the test can see the event arrived.
				Refused.Add(AttachmentFileName(attachment));
				Cancel = true;
			}
		}

		class TestLogic : AddinLogic
		{
			public SendWrapper Sender;
			public TestLogic(Outlook.Application app) : base(new TestProduct(), "TestCompany", app) { }
			/// <summary>
			/// The group domain is fixed to example.com, so the recipient in NewMail is outside it.
			/// </summary>
			public override List<string> GetGroupDomains() => new List<string> { "example.com" };
			/// <summary>
			/// Keeps the created wrapper in Sender so tests can read its Seen list.
			/// </summary>
			protected override SsOutlook.ApplicationWrapper NewApplicationWrapper(Outlook.Application app) => Sender = new SendWrapper(this, app);
			protected override SsOutlook.ExplorerWrapper NewExplorerWrapper(Outlook.Explorer explorer) => new SsOutlook.ExplorerWrapper(this, explorer);
			protected override SsOutlook.InspectorsWrapper NewInspectorsWrapper(Outlook.Inspectors inspectors) => new SsOutlook.InspectorsWrapper(this, inspectors);
			protected override SsOutlook.InspectorWrapper NewInspectorWrapper(Outlook.Inspector inspector) => new SsOutlook.InspectorWrapper(this, inspector);
			/// <summary>
			/// Every item accessor is a RefusingAccessor, which is why the attachment test may
			/// cast.
			/// </summary>
			protected override ItemEventAccessor NewItemAccessor(object item) => new RefusingAccessor(this, item);
		}

		readonly Outlook.Application _app;
		readonly TestLogic _logic;

		public SsOutlookTests()
		{
			string config = Path.Combine(Path.GetTempPath(), "evrilio-ss-" + Guid.NewGuid().ToString("N"));
			// Set to a fresh temp path before Start and before the logic is built, so the variable
			// is already in place when either runs.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			_app = Outlook.OutlookStandIn.Start("me@example.com");
			_logic = new TestLogic(_app);
			_logic.Startup();
		}

		public void Dispose()
		{
			// Shutdown runs before Quit, in the reverse order of the constructor.
			_logic.Shutdown();
			_app.Quit();   // removes the stand-in's copies of attached files
		}

		Outlook.MailItem NewMail(string subject)
		{
			var mail = (Outlook.MailItem)_app.CreateItem(Outlook.OlItemType.olMailItem);
			mail.Subject = subject;
			mail.To = "bob@partner.org";
			return mail;
		}

		[Fact]
		public void ExtraHeaders_SavedAndLoaded_AlsoFromReceivedHeaders()
		{
			var item = new ItemInterface(_logic, NewMail("headers"));
			item.SaveExtraHeader("X-Test-Info", "v=1");
			Assert.Equal("v=1", item.LoadExtraHeader("X-Test-Info"));
			// An absent header gives null, not an empty string.
			Assert.Null(item.LoadExtraHeader("X-Missing"));

			// A received mail carries a Message-ID starting with "<", and it reads the same
			// through MessageId and as a header.
			var received = new ItemInterface(_logic, Outlook.OutlookStandIn.Receive("Zed <zed@other.net>", "hello", "text"));
			Assert.StartsWith("<", received.MessageId);
			Assert.Equal(received.MessageId, received.LoadExtraHeader("Message-ID"));
		}

		[Fact]
		public void BeforeAttachmentAdd_ReachesAccessor_AndCancelKeepsFileOut()
		{
			string file = Path.Combine(Path.GetTempPath(), "evrilio-ss-" + Guid.NewGuid().ToString("N") + ".txt");
			File.WriteAllText(file, "data");
			Outlook.MailItem mail = NewMail("attach");
			// The accessor is created before attaching, so its handler sees the add.
			var accessor = (RefusingAccessor)_logic.CreateManagingAccessor(mail);

			mail.Attachments.Add(file, Outlook.OlAttachmentType.olByValue, Type.Missing, Type.Missing);

			Assert.Equal(new[] { Path.GetFileName(file) }, accessor.Refused);
			Assert.Equal(0, mail.Attachments.Count);
			Assert.Empty(accessor.AttachFiles);
			// A second call for the same mail returns the same accessor, not a new one.
			Assert.Same(accessor, _logic.CreateManagingAccessor(mail));
		}

		[Fact]
		public void Send_RaisesItemSend_AndMovesToSentItemsUnlessCancelled()
		{
			Outlook.MailItem kept = NewMail("keep me");
			Outlook.MailItem sent = NewMail("send me");
			// Saved first so that, once its send is cancelled, it is found in Drafts.
			kept.Save();

			kept.Send();
			sent.Send();

			// Both sends raise ItemSend, in call order, including the one that is then cancelled.
			Assert.Equal(new[] { "keep me", "send me" }, _logic.Sender.Seen);
			Assert.False(kept.Sent);
			Assert.Equal("Drafts", ((Outlook.MAPIFolder)kept.Parent).Name);
			Assert.True(sent.Sent);
			Outlook.MAPIFolder sentItems = _logic.OutlookSession.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderSentMail);
			// Items is indexed from 1, as in Outlook's object model.
			Assert.Same(sent, sentItems.Items[1]);
			Assert.Equal(1, sentItems.Items.Count);
		}

		[Fact]
		public void MailAddressDetail_FamilyIsGroupDomainOrSubdomain()
		{
			var outside = new List<string>();
			var groups = new List<string> { "example.com" };
			Assert.True(new MailAddressDetail(_logic, null, null, "A <a@example.com>", null, groups, ref outside).isFamily());
			Assert.True(new MailAddressDetail(_logic, "b@sub.example.com", "B", null, null, groups, ref outside).isFamily());
			Assert.False(new MailAddressDetail(_logic, "c@notexample.com", "C", null, null, groups, ref outside).isFamily());
			Assert.Equal(new[] { "notexample.com" }, outside);
		}
	}
}
