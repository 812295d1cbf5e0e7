using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
	public enum EItemType
	{
		Unknown,
		Mail,
		Reply,
		Forward,
		Read,
		Appointment,
		Meeting,
		Contact,
		Other,
	}

	public enum EResponseType
	{
		REPLY,
		REPLY_ALL,
		FORWARD,
	}

	/// <summary>What kind of item an Outlook item is, without hooking it.</summary>
	public class ItemTypeAccessor
	{
		public EItemType ItemType { get; }

		/// <param name="release_item">release the item (an Outlook object) once classified</param>
		public ItemTypeAccessor(AddinLogic logic, object item, bool release_item)
		{
			ItemType = TypeOf(item);
			if (release_item)
			{
				logic.ReleaseComObject(item, false);
			}
		}

		/// <summary>
		/// A mail that was sent or received is Read; one being written is Reply when it continues a
		/// thread (a response's conversation index is longer than the 22 bytes a new thread has,
		/// which replies and forwards both have), else Mail.
		/// </summary>
		public static EItemType TypeOf(object item)
		{
			if (item == null)
			{
				return EItemType.Unknown;
			}
			if (!(item is Outlook.MailItem mail))
			{
				return EItemType.Other;
			}
			if (mail.Sent)
			{
				return EItemType.Read;
			}
			string index = mail.ConversationIndex;
			return index != null && 44 < index.Length ? EItemType.Reply : EItemType.Mail;
		}
	}
}
