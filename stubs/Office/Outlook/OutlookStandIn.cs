// Stand-in for Outlook: the host's side of it. Not part of Outlook's object model — it is what the
// host (the example, the tests) uses to start the stand-in and to do what in Outlook would come
// from outside the add-in: mail arriving, distribution lists in the address book, the user
// selecting items in the explorer, writing a reply inside it.
using System;
using Microsoft.Office.Interop.Outlook.StandIn;

namespace Microsoft.Office.Interop.Outlook
{
	public static class OutlookStandIn
	{
		/// <summary>Schema name prefix of a mail's internet headers (PropertyAccessor), + header name.</summary>
		public const string PS_INTERNET_HEADERS = PropertyAccessorObject.PS_INTERNET_HEADERS;
		/// <summary>Schema name of all of a mail's headers as text.</summary>
		public const string PR_TRANSPORT_MESSAGE_HEADERS = PropertyAccessorObject.PR_TRANSPORT_MESSAGE_HEADERS;

		/// <summary>The Application made by the last Start.</summary>
		public static Application Application { get; private set; }

		/// <summary>
		/// Creates the Application with one account and store for the address (patches
		/// Marshal.ReleaseComObject and registers the user32 stand-in's handler the first time).
		/// Each call makes a new Application; the previous one is left as it is.
		/// </summary>
		public static Application Start(string smtpAddress, string displayName = null)
		{
			ReleasePatch.Apply();
			try
			{
				global::StandIn.User32.PostMessageBridge.Register();
			}
			catch (Exception e)
			{
				Console.WriteLine("Outlook stand-in: the user32 stand-in is not available: " + e.Message);
			}
			Application = new OutlookApplication(smtpAddress, displayName);
			return Application;
		}

		static OutlookApplication app()
		{
			return Application as OutlookApplication ?? throw new InvalidOperationException("OutlookStandIn.Start has not been called.");
		}

		/// <summary>A mail from <paramref name="from"/> ("Name &lt;address&gt;" or an address) to the account arrives in the Inbox.</summary>
		public static MailItem Receive(string from, string subject, string body, params string[] attachmentPaths)
		{
			OutlookApplication a = app();
			FolderObject inbox = a.SessionObject.folder(OlDefaultFolders.olFolderInbox);
			var mail = new MailItemObject(a, inbox) { Subject = subject, Body = body };
			mail.RecipientsObject.add(((RecipientObject)a.SessionObject.CurrentUser).Text, OlMailRecipientType.olTo);
			foreach (string path in attachmentPaths ?? new string[0])
			{
				mail.AttachmentsObject.attach_received(path);
			}
			mail.set_received(from, DateTime.Now);
			mail.store_in(inbox);
			return mail;
		}

		/// <summary>Puts a distribution list into the address book; a member is an address, "Name &lt;address&gt;" or another list's name.</summary>
		public static void AddDistributionList(string name, params string[] members)
		{
			app().DistributionLists[name] = members ?? new string[0];
		}

		/// <summary>The user selects these items in the explorer (SelectionChange is raised).</summary>
		public static void Select(Explorer explorer, params object[] items)
		{
			var e = explorer as ExplorerObject ?? throw new ArgumentException("Not the Outlook stand-in's explorer.", nameof(explorer));
			e.select(items ?? new object[0]);
		}

		/// <summary>The user writes the mail (a Reply() or Forward()) inside the explorer: InlineResponse is raised, and InlineResponseClose once it is sent or closed.</summary>
		public static void RespondInline(Explorer explorer, MailItem mail)
		{
			var e = explorer as ExplorerObject ?? throw new ArgumentException("Not the Outlook stand-in's explorer.", nameof(explorer));
			e.respond_inline(mail as MailItemObject ?? throw new ArgumentException("Not the Outlook stand-in's mail.", nameof(mail)));
		}
	}
}
