/*
 * Wraps one Outlook item and reaches it through two pairs of guards: read/write for plain MailItem
 * members, and get_property/set_property for MAPI properties reached through the PropertyAccessor.
 * Each guard yields a default or does nothing when the item is not a MailItem or Outlook throws.
 * Recipient and attachment lists are built on first use and cached in private fields;
 * ResetRecipientsProperties, setRecipients and ChangedAttachmentsProperies refresh those caches.
 * Extra headers are looked up first as named properties, then by parsing the transport header
 * text. Every PropertyAccessor taken is handed back to Logic.ReleaseComObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SsCommon;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
	/// <summary>
	/// One Outlook item behind a wrapper: its texts, thread and message ids, recipients,
	/// attachments, extra internet headers (through the item's PropertyAccessor) and the like.
	/// Outlook's errors are logged; a value that cannot be read is null (or 0/false).
	/// </summary>
	public class ItemInterface
	{
		/// <summary>Schema name prefix of an internet header (+ header name).</summary>
		public const string PS_INTERNET_HEADERS = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/";
		/// <summary>
		/// Schema names of single MAPI properties by tag, passed as they stand to get_property and
		/// set_property.
		/// </summary>
		public const string PR_TRANSPORT_MESSAGE_HEADERS = "http://schemas.microsoft.com/mapi/proptag/0x007D001F";
		public const string PR_INTERNET_MESSAGE_ID = "http://schemas.microsoft.com/mapi/proptag/0x1035001F";
		public const string PR_IN_REPLY_TO_ID = "http://schemas.microsoft.com/mapi/proptag/0x1042001F";
		public const string PR_CONVERSATION_TOPIC = "http://schemas.microsoft.com/mapi/proptag/0x0070001F";
		/// <summary>
		/// Unlike the string properties above, this one is read by ThreadIndex as a byte array and
		/// written through StringToBinary.
		/// </summary>
		public const string PR_CONVERSATION_INDEX = "http://schemas.microsoft.com/mapi/proptag/0x00710102";

		public AddinLogic Logic { get; }
		public object Item { get; private set; }
		/// <summary>
		/// Null when Item is another kind of item, which turns read, write, get_property and
		/// set_property into no-ops.
		/// </summary>
		public Outlook.MailItem MailItem => Item as Outlook.MailItem;

		/// <summary>
		/// Caches for ToList, CcList and BccList; null means not read yet.
		/// </summary>
		private List<MailAddressDetail> _toList;
		private List<MailAddressDetail> _ccList;
		private List<MailAddressDetail> _bccList;
		/// <summary>
		/// Cache for AttachFiles; null until ChangedAttachmentsProperies has run once.
		/// </summary>
		private List<AttachFileInfo> _attachFiles;

		public ItemInterface(AddinLogic logic, object item)
		{
			Logic = logic;
			Item = item;
		}

		/// <summary>
		/// Gives default(T) (null, 0, false or DateTime.MinValue) both for a non-MailItem and when
		/// Outlook throws, but logs only the second case, so a caller cannot tell a failure from a
		/// real default.
		/// </summary>
		private T read<T>(string name, Func<Outlook.MailItem, T> get)
		{
			Outlook.MailItem mi = MailItem;
			if (mi == null)
			{
				return default(T);
			}
			try
			{
				return get(mi);
			}
			catch (Exception e)
			{
				Logic.ErrorLog("ItemInterface::" + name + " " + e.Message);
				return default(T);
			}
		}

		/// <summary>
		/// Setter counterpart of read: a non-MailItem is left untouched silently, and an exception
		/// is logged and swallowed, so the caller sees no failure.
		/// </summary>
		private void write(string name, Action<Outlook.MailItem> set)
		{
			Outlook.MailItem mi = MailItem;
			if (mi == null)
			{
				return;
			}
			try
			{
				set(mi);
			}
			catch (Exception e)
			{
				Logic.ErrorLog("ItemInterface::" + name + " " + e.Message);
			}
		}

		public string Subject
		{
			get => read("Subject", mi => mi.Subject);
			set => write("Subject", mi => mi.Subject = value);
		}

		public string Body
		{
			get => read("Body", mi => mi.Body);
			set => write("Body", mi => mi.Body = value);
		}

		/// <summary>"Name &lt;address&gt;" of the sender; for a mail not yet sent, the sending account's address.</summary>
		public string From => read("From", mi =>
		{
			string address = mi.SenderEmailAddress;
			if (!string.IsNullOrEmpty(address))
			{
				string name = mi.SenderName;
				return string.IsNullOrEmpty(name) || name == address ? address : name + " <" + address + ">";
			}
			// An unsent mail has no sender address yet, so the chosen sending account supplies it;
			// null when no account is set.
			return mi.SendUsingAccount?.SmtpAddress;
		});

		/// <summary>
		/// Size is an int in the object model and is widened to long here.
		/// </summary>
		public long MailSize => read("MailSize", mi => (long)mi.Size);

		public DateTime DeferredDeliveryTime
		{
			get => read("DeferredDeliveryTime", mi => mi.DeferredDeliveryTime);
			set => write("DeferredDeliveryTime", mi => mi.DeferredDeliveryTime = value);
		}

		public bool Sent => read("Sent", mi => mi.Sent);

		public bool isRtf()
		{
			return read("isRtf", mi => mi.BodyFormat == Outlook.OlBodyFormat.olFormatRichText);
		}

		public EItemType ItemType => ItemTypeAccessor.TypeOf(Item);

		/// <summary>True while the item is shown in an inspector of its own.</summary>
		public bool InspectorChild
		{
			get
			{
				try
				{
					// Compares by reference, so the result is true only when an inspector's
					// CurrentItem is the very object held in Item; an error part-way through the
					// scan yields false.
					foreach (Outlook.Inspector inspector in Logic.OutlookApplication.Inspectors)
					{
						if (inspector.CurrentItem == Item)
						{
							return true;
						}
					}
				}
				catch (Exception e)
				{
					Logic.ErrorLog("ItemInterface::InspectorChild " + e.Message);
				}
				return false;
			}
		}

		public Outlook.Inspector getInspector() => read("getInspector", mi => mi.GetInspector);
		public Outlook.Attachments getAttachments() => read("getAttachments", mi => mi.Attachments);
		public Outlook.Recipients getRecipients() => read("getRecipients", mi => mi.Recipients);
		/// <summary>
		/// Gives 0 both when there are no recipients and when reading fails.
		/// </summary>
		public int getRecipientsCount() => read("getRecipientsCount", mi => mi.Recipients.Count);
		public Outlook.AddressEntry getSender() => read("getSender", mi => mi.Sender);
		public Outlook.Account getSendUsingAccount() => read("getSendUsingAccount", mi => mi.SendUsingAccount);

		public void setSender(Outlook.AddressEntry sender)
		{
			// A null argument is ignored rather than clearing the field; setSendUsingAccount below
			// follows the same rule.
			if (sender != null)
			{
				write("setSender", mi => mi.Sender = sender);
			}
		}

		public void setSendUsingAccount(Outlook.Account account)
		{
			if (account != null)
			{
				write("setSendUsingAccount", mi => mi.SendUsingAccount = account);
			}
		}

		public void Save() => write("Save", mi => mi.Save());
		/// <summary>
		/// Null when the item is not a MailItem or Outlook fails to create the reply.
		/// </summary>
		public Outlook.MailItem Reply() => read("Reply", mi => mi.Reply());

		#region properties and headers
		/// <summary>
		/// Returns the value or null without logging, unlike read and set_property, so
		/// LoadExtraHeader can probe for absent headers quietly.
		/// </summary>
		private object get_property(string schema_name)
		{
			Outlook.MailItem mi = MailItem;
			if (mi == null)
			{
				return null;
			}
			Outlook.PropertyAccessor pa = null;
			try
			{
				pa = mi.PropertyAccessor;
				return pa.GetProperty(schema_name);
			}
			catch (Exception)
			{
				return null;   // Outlook throws for a property the item does not have
			}
			finally
			{
				// Runs on every path, including when pa is still null because fetching the
				// accessor threw.
				Logic.ReleaseComObject(pa, false);
			}
		}

		/// <summary>
		/// The value comes from a callback given the same accessor, so a conversion such as
		/// StringToBinary can run before SetProperty; errors are logged with the schema name.
		/// </summary>
		private void set_property(string schema_name, Func<Outlook.PropertyAccessor, object> value)
		{
			Outlook.MailItem mi = MailItem;
			if (mi == null)
			{
				return;
			}
			Outlook.PropertyAccessor pa = null;
			try
			{
				pa = mi.PropertyAccessor;
				pa.SetProperty(schema_name, value(pa));
			}
			catch (Exception e)
			{
				Logic.ErrorLog("ItemInterface::set_property " + schema_name + " " + e.Message);
			}
			finally
			{
				Logic.ReleaseComObject(pa, false);
			}
		}

		public string ThreadTopic
		{
			get => get_property(PR_CONVERSATION_TOPIC) as string;
			set => set_property(PR_CONVERSATION_TOPIC, pa => value);
		}

		/// <summary>The thread index in hexadecimal, as Outlook's ConversationIndex.</summary>
		public string ThreadIndex
		{
			get
			{
				object index = get_property(PR_CONVERSATION_INDEX);
				// Each byte becomes two upper-case hex digits, so bytes 0x01 0xAB give "01AB"; any
				// value that is not a byte array, including a missing property, gives null.
				return index is byte[] bytes ? string.Concat(bytes.Select(b => b.ToString("X2"))) : null;
			}
			// Expects the same hex text the getter returns and turns it back into bytes through
			// the accessor.
			set => set_property(PR_CONVERSATION_INDEX, pa => pa.StringToBinary(value));
		}

		public string MessageId
		{
			get => get_property(PR_INTERNET_MESSAGE_ID) as string;
			set => set_property(PR_INTERNET_MESSAGE_ID, pa => value);
		}

		public string InReplyTo
		{
			get => get_property(PR_IN_REPLY_TO_ID) as string;
			set => set_property(PR_IN_REPLY_TO_ID, pa => value);
		}

		/// <summary>
		/// The value of an internet header: the one set on the item, else the one it arrived with
		/// (the transport headers); null when it has none.
		/// </summary>
		public string LoadExtraHeader(string name)
		{
			// The property name is the PS_INTERNET_HEADERS prefix followed by the header name, so
			// "X-Mailer" is read as prefix + "X-Mailer".
			string value = get_property(PS_INTERNET_HEADERS + name) as string;
			if (value != null)
			{
				return value;
			}
			// Falls back to the raw transport headers; the result is null when those are absent
			// too.
			return find_header(get_property(PR_TRANSPORT_MESSAGE_HEADERS) as string, name);
		}

		public void SaveExtraHeader(string name, string value)
		{
			// A null value is stored as "", which LoadExtraHeader then returns as "" instead of
			// falling back to the transport headers.
			set_property(PS_INTERNET_HEADERS + name, pa => value ?? "");
		}

		/// <summary>A header's value in header text (continuation lines unfolded); null when absent.</summary>
		private static string find_header(string headers, string name)
		{
			if (string.IsNullOrEmpty(headers))
			{
				return null;
			}
			// CRLF is normalised before splitting on LF, so both line endings work.
			string[] lines = headers.Replace("\r\n", "\n").Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				// A line with no colon, or with the colon first, is skipped. Names are trimmed and
				// compared case-insensitively, so "subject :" matches "Subject".
				if (colon <= 0 || !string.Equals(lines[i].Substring(0, colon).Trim(), name, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				string value = lines[i].Substring(colon + 1).Trim();
				// Continuation lines start with a space or tab and are joined with one space:
				// "X-A: one" followed by a tab and "two" gives "one two". Only the first matching
				// header is returned.
				while (i + 1 < lines.Length && lines[i + 1].Length != 0 && (lines[i + 1][0] == ' ' || lines[i + 1][0] == '\t'))
				{
					value += " " + lines[++i].Trim();
				}
				return value;
			}
			return null;
		}

		/// <summary>"&lt;guid@domain&gt;"; the domain of mail when domain is empty.</summary>
		public string CreateMessageId(string mail, string domain)
		{
			if (string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(mail))
			{
				domain = mail.Substring(mail.IndexOf('@') + 1);
			}
			// The "N" format gives 32 hex digits without dashes, so every call makes a new id;
			// with no domain at all the host part is "localhost".
			return "<" + Guid.NewGuid().ToString("N") + "@" + (string.IsNullOrEmpty(domain) ? "localhost" : domain) + ">";
		}
		#endregion

		#region recipients
		/// <summary>The domains of the user's own group.</summary>
		public List<string> Groups => Logic.GetGroupDomains();

		/// <summary>
		/// Each list is read once; later changes to the item's recipients show only after
		/// ResetRecipientsProperties.
		/// </summary>
		public List<MailAddressDetail> ToList => _toList ?? (_toList = recipients_of(Outlook.OlMailRecipientType.olTo));
		public List<MailAddressDetail> CcList => _ccList ?? (_ccList = recipients_of(Outlook.OlMailRecipientType.olCC));
		public List<MailAddressDetail> BccList => _bccList ?? (_bccList = recipients_of(Outlook.OlMailRecipientType.olBCC));

		/// <summary>Makes To/Cc/BccList be read again from the item.</summary>
		public void ResetRecipientsProperties()
		{
			// Only the recipient caches are cleared; the attachment cache stays.
			_toList = _ccList = _bccList = null;
		}

		/// <summary>The addresses of one recipient type; a distribution list counts as its members.</summary>
		private List<MailAddressDetail> recipients_of(Outlook.OlMailRecipientType type)
		{
			var list = new List<MailAddressDetail>();
			// A missing recipients collection gives an empty list, never null.
			Outlook.Recipients recipients = getRecipients();
			if (recipients == null)
			{
				return list;
			}
			// groups and outside are shared by every MailAddressDetail built in this call; outside
			// goes by ref, so whatever one constructor does to it carries over to the entries that
			// follow.
			List<string> groups = Groups;
			var outside = new List<string>();
			try
			{
				foreach (Outlook.Recipient r in recipients)
				{
					// Recipient.Type is an int, hence the cast of the enum.
					if (r.Type != (int)type)
					{
						continue;
					}
					Outlook.AddressEntry entry = r.AddressEntry;
					// A non-null Members is treated as a list, and its members are added instead
					// of the list's own entry.
					Outlook.AddressEntries members = entry?.Members;
					if (members != null)
					{
						add_members(list, members, groups, ref outside, 0);
					}
					else
					{
						GetMailAndNameFromRecipients(r, out string mail, out string name);
						list.Add(new MailAddressDetail(Logic, mail, name, r.Address, entry, groups, ref outside));
					}
				}
			}
			catch (Exception e)
			{
				// An exception stops the scan but keeps the entries gathered so far.
				Logic.ErrorLog("ItemInterface::recipients_of " + e.Message);
			}
			return list;
		}

		/// <summary>
		/// Each nested list goes one level deeper; a list met at depth 16 is dropped with all its
		/// members, which also ends a list that contains itself.
		/// </summary>
		private void add_members(List<MailAddressDetail> list, Outlook.AddressEntries members, List<string> groups, ref List<string> outside, int depth)
		{
			foreach (Outlook.AddressEntry member in members)
			{
				Outlook.AddressEntries sub = member.Members;
				if (sub != null)
				{
					if (depth < 16)
					{
						add_members(list, sub, groups, ref outside, depth + 1);
					}
				}
				else
				{
					// Members have no Recipient, so member.Address serves as both the mail and the
					// raw address, without the '@' fallback of GetMailAndNameFromRecipients.
					list.Add(new MailAddressDetail(Logic, member.Address, member.Name, member.Address, member, groups, ref outside));
				}
			}
		}

		/// <summary>The recipient's SMTP address (from its address entry when Address is not one) and name.</summary>
		public void GetMailAndNameFromRecipients(Outlook.Recipient recipient, out string mail, out string name)
		{
			mail = null;
			name = null;
			try
			{
				name = recipient.Name;
				mail = recipient.Address;
				// An Address without '@' is replaced by the address entry's address when that one
				// contains '@'; otherwise the original value stays.
				if (string.IsNullOrEmpty(mail) || mail.IndexOf('@') < 0)
				{
					string entry_address = recipient.AddressEntry?.Address;
					if (!string.IsNullOrEmpty(entry_address) && 0 <= entry_address.IndexOf('@'))
					{
						mail = entry_address;
					}
				}
			}
			catch (Exception e)
			{
				// Values read before the failure stay in name and mail.
				Logic.ErrorLog("ItemInterface::GetMailAndNameFromRecipients " + e.Message);
			}
		}

		/// <summary>Adds copies of the recipients (with their types) to this item and resolves them.</summary>
		public void setRecipients(Outlook.Recipients source)
		{
			Outlook.Recipients recipients = getRecipients();
			if (recipients == null || source == null)
			{
				return;
			}
			try
			{
				foreach (Outlook.Recipient r in source)
				{
					string name = r.Name;
					string address = r.Address;
					// The name alone when the address has no '@'; otherwise "name <address>", or
					// just the address when the name is empty or the same.
					string text = string.IsNullOrEmpty(address) || address.IndexOf('@') < 0 ? name
						: string.IsNullOrEmpty(name) || name == address ? address : name + " <" + address + ">";
					Outlook.Recipient copy = recipients.Add(text);
					copy.Type = r.Type;
				}
				// Resolution runs once, after every copy has been added.
				recipients.ResolveAll();
			}
			catch (Exception e)
			{
				Logic.ErrorLog("ItemInterface::setRecipients " + e.Message);
			}
			// Runs even after an error, so the caches are rebuilt from whatever was added.
			ResetRecipientsProperties();
		}
		#endregion

		#region attachments
		/// <summary>The item's attachments (name, index, size) as last read by ChangedAttachmentsProperies.</summary>
		public List<AttachFileInfo> AttachFiles
		{
			get
			{
				if (_attachFiles == null)
				{
					// Only the first read of the attachments happens here; later calls return the
					// cached list until ChangedAttachmentsProperies runs again.
					ChangedAttachmentsProperies();
				}
				return _attachFiles;
			}
		}

		public void ChangedAttachmentsProperies()
		{
			// A fresh list is filled and swapped in at the end, so the cache is never left null;
			// after an error it holds the attachments read before it.
			var files = new List<AttachFileInfo>();
			Outlook.Attachments attachments = getAttachments();
			if (attachments != null)
			{
				try
				{
					foreach (Outlook.Attachment a in attachments)
					{
						files.Add(new AttachFileInfo(AttachmentFileName(a), a.Index, a.Size));
					}
				}
				catch (Exception e)
				{
					Logic.ErrorLog("ItemInterface::ChangedAttachmentsProperies " + e.Message);
				}
			}
			_attachFiles = files;
		}

		/// <summary>The attachment's file name, else its display name.</summary>
		public static string AttachmentFileName(Outlook.Attachment attachment)
		{
			string name = null;
			try
			{
				// An exception reading FileName is ignored and treated as an empty name.
				name = attachment.FileName;
			}
			catch (Exception)
			{
			}
			if (string.IsNullOrEmpty(name))
			{
				// DisplayName is not guarded, so an exception here reaches the caller;
				// ChangedAttachmentsProperies catches it.
				name = attachment.DisplayName;
			}
			return name;
		}
		#endregion
	}
}
