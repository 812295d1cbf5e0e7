// Stand-in for Outlook's primary interop assembly (Microsoft.Office.Interop.Outlook): the enums
// that the add-in and its framework use, with Outlook's names and values.
namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType
	{
		olMailItem = 0,
		olAppointmentItem = 1,
		olContactItem = 2,
		olTaskItem = 3,
		olJournalItem = 4,
		olNoteItem = 5,
		olPostItem = 6,
		olDistributionListItem = 7,
	}

	/// <summary>
	/// Outlook defines more default folders than these seven, such as olFolderJunk and
	/// olFolderTasks. The others cannot be named through this stub.
	/// </summary>
	public enum OlDefaultFolders
	{
		olFolderDeletedItems = 3,
		olFolderOutbox = 4,
		olFolderSentMail = 5,
		olFolderInbox = 6,
		olFolderCalendar = 9,
		olFolderContacts = 10,
		olFolderDrafts = 16,
	}

	public enum OlAttachmentType
	{
		olByValue = 1,
		olByReference = 4,
		olEmbeddeditem = 5,
		olOLE = 6,
	}

	public enum OlMailRecipientType
	{
		olOriginator = 0,
		olTo = 1,
		olCC = 2,
		olBCC = 3,
	}

	public enum OlBodyFormat
	{
		olFormatUnspecified = 0,
		olFormatPlain = 1,
		olFormatHTML = 2,
		olFormatRichText = 3,
	}

	public enum OlInspectorClose
	{
		olSave = 0,
		olDiscard = 1,
		olPromptForSave = 2,
	}

	public enum OlObjectClass
	{
		olApplication = 0,
		olNamespace = 1,
		olFolder = 2,
		olRecipient = 4,
		olAttachment = 5,
		olAddressEntry = 8,
		olFolders = 15,
		olItems = 16,
		olRecipients = 17,
		olAttachments = 18,
		olAddressEntries = 21,
		olAppointment = 26,
		olExplorer = 34,
		olInspector = 35,
		olContact = 40,
		olMail = 43,
		olMeetingRequest = 53,
		olExplorers = 60,
		olInspectors = 61,
		olSelection = 74,
		olAccount = 105,
		olAccounts = 106,
		olStore = 107,
		olStores = 108,
		olPropertyAccessor = 112,
	}
}
