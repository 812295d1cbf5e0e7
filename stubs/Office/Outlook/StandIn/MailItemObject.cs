// Stand-in for Outlook's MailItem (in memory): subject, body, recipients, attachments, MAPI and
// internet-header properties, size, sender and sending account, and what Outlook does on
// Display, Close, Save, Send, Reply, ReplyAll, Forward, Move and Delete, with the item's events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook.StandIn
{
	internal sealed class MailItemObject : StandInObject, MailItem
	{
		internal static readonly DateTime None = new DateTime(4501, 1, 1);

		internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		internal readonly RecipientsObject RecipientsObject;
		internal readonly AttachmentsObject AttachmentsObject;
		FolderObject _folder;
		bool _stored;
		string _subject = "";
		string _body = "";
		string _html = "";
		OlBodyFormat _format = OlBodyFormat.olFormatPlain;
		AddressEntryObject _sender;
		Account _account;
		InspectorObject _inspector;
		/// <summary>The explorer the mail is being written inside, if any.</summary>
		internal ExplorerObject InlineExplorer;

		ItemEvents_10_OpenEventHandler _open;
		ItemEvents_10_CloseEventHandler _close;
		ItemEvents_10_WriteEventHandler _write;
		ItemEvents_10_SendEventHandler _send;
		ItemEvents_10_ReplyEventHandler _reply;
		ItemEvents_10_ReplyAllEventHandler _replyAll;
		ItemEvents_10_ForwardEventHandler _forward;
		internal ItemEvents_10_AttachmentAddEventHandler AttachmentAddHandlers;
		internal ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemoveHandlers;
		internal ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAddHandlers;
		ItemEvents_10_PropertyChangeEventHandler _propertyChange;

		internal MailItemObject(OutlookApplication app, FolderObject folder)
			: base(app)
		{
			_folder = folder;
			EntryID = "";
			CreationTime = DateTime.Now;
			SentOn = None;
			ReceivedTime = None;
			DeferredDeliveryTime = None;
			RecipientsObject = new RecipientsObject(app, this);
			AttachmentsObject = new AttachmentsObject(app, this);
			Properties[PropertyAccessorObject.PR_CONVERSATION_INDEX] = new_conversation_index(null);
		}

		public override OlObjectClass Class => OlObjectClass.olMail;
		public override object Parent => _folder;
		public string EntryID { get; private set; }
		public string MessageClass { get; set; } = "IPM.Note";

		public string Subject
		{
			get => _subject;
			set { _subject = value ?? ""; Saved = false; }
		}

		public string Body
		{
			get => _body;
			set
			{
				_body = value ?? "";
				if (_format == OlBodyFormat.olFormatHTML)
				{
					_html = "<html><body>" + WebUtility.HtmlEncode(_body).Replace("\r\n", "<br>").Replace("\n", "<br>") + "</body></html>";
				}
				Saved = false;
			}
		}

		public string HTMLBody
		{
			get => _format == OlBodyFormat.olFormatHTML ? _html : "<html><body>" + WebUtility.HtmlEncode(_body).Replace("\r\n", "<br>") + "</body></html>";
			set
			{
				_html = value ?? "";
				_format = OlBodyFormat.olFormatHTML;
				string text = Regex.Replace(_html, "<br\\s*/?>|</p>", "\r\n", RegexOptions.IgnoreCase);
				_body = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim();
				Saved = false;
			}
		}

		public OlBodyFormat BodyFormat
		{
			get => _format;
			set
			{
				if (value == OlBodyFormat.olFormatHTML && _format != OlBodyFormat.olFormatHTML)
				{
					_format = value;
					Body = _body;
				}
				_format = value;
				Saved = false;
			}
		}

		public string To { get => RecipientsObject.names(OlMailRecipientType.olTo); set => RecipientsObject.replace(OlMailRecipientType.olTo, value); }
		public string CC { get => RecipientsObject.names(OlMailRecipientType.olCC); set => RecipientsObject.replace(OlMailRecipientType.olCC, value); }
		public string BCC { get => RecipientsObject.names(OlMailRecipientType.olBCC); set => RecipientsObject.replace(OlMailRecipientType.olBCC, value); }
		public Recipients Recipients => RecipientsObject;
		public Attachments Attachments => AttachmentsObject;
		public PropertyAccessor PropertyAccessor => new PropertyAccessorObject(App, this);

		public string ConversationTopic =>
			Properties.TryGetValue(PropertyAccessorObject.PR_CONVERSATION_TOPIC, out object topic) ? (string)topic
			: Regex.Replace(_subject, "^((RE|FW|FWD)\\s*:\\s*)+", "", RegexOptions.IgnoreCase);

		public string ConversationIndex =>
			Properties.TryGetValue(PropertyAccessorObject.PR_CONVERSATION_INDEX, out object index) ? PropertyAccessorObject.hex((byte[])index) : "";

		public int Size
		{
			get
			{
				// Outlook's Size also counts the item's stored properties and overhead, so it
				// comes out larger than this sum of subject, body and attachment bytes.
				int size = Encoding.UTF8.GetByteCount(_subject) + Encoding.UTF8.GetByteCount(_format == OlBodyFormat.olFormatHTML ? _html : _body);
				foreach (AttachmentObject a in AttachmentsObject.List)
				{
					size += a.Size;
				}
				return size;
			}
		}

		public bool Saved { get; private set; }

		internal void touch()
		{
			Saved = false;
		}

		/// <summary>The recipients of that type changed: PropertyChange("To"/"CC"/"BCC").</summary>
		internal void recipients_changed(OlMailRecipientType type)
		{
			Saved = false;
			string name = type == OlMailRecipientType.olCC ? "CC" : type == OlMailRecipientType.olBCC ? "BCC" : "To";
			ComEvents.Raise(_propertyChange, h => h(name));
		}
		public bool Sent { get; private set; }
		public bool UnRead { get; set; }
		public DateTime CreationTime { get; }
		public DateTime SentOn { get; private set; }
		public DateTime ReceivedTime { get; private set; }
		public DateTime DeferredDeliveryTime { get; set; }

		public string SenderEmailAddress => _sender?.Address ?? "";
		public string SenderName => _sender?.Name ?? "";

		public AddressEntry Sender
		{
			get => _sender;
			set => _sender = value == null ? null : new AddressEntryObject(App, value.Name, value.Address);
		}

		public Account SendUsingAccount
		{
			get => _account ?? App.SessionObject.Account;
			set => _account = value;
		}

		public Inspector GetInspector => _inspector ?? (_inspector = new InspectorObject(App, this));

		internal bool InspectorOpen => _inspector != null && App.InspectorsObject.List.Contains(_inspector);

		/// <summary>
		/// Modal is ignored here. Outlook's Display(true) shows the inspector modally and returns
		/// only once it closes.
		/// </summary>
		public void Display([Optional] object Modal)
		{
			InspectorObject inspector = (InspectorObject)GetInspector;
			if (!InspectorOpen)
			{
				App.InspectorsObject.open(inspector);
				bool cancel = false;
				ComEvents.Raise(_open, h => h(ref cancel));
				if (cancel)
				{
					App.InspectorsObject.close(inspector);
					return;
				}
				UnRead = false;
			}
			App.activate(inspector);
		}

		public void Close(OlInspectorClose SaveMode)
		{
			close(SaveMode, true);
		}

		/// <summary>Raises Close (cancellable unless the mail was just sent), saves on olSave, closes its inspector or its inline response.</summary>
		internal void close(OlInspectorClose save_mode, bool cancellable)
		{
			bool cancel = false;
			ComEvents.Raise(_close, h => h(ref cancel));
			if (cancel && cancellable)
			{
				return;
			}
			if (save_mode == OlInspectorClose.olSave)
			{
				Save();
			}
			if (InspectorOpen)
			{
				App.InspectorsObject.close(_inspector);
			}
			InlineExplorer?.inline_closed();
		}

		public void Save()
		{
			bool cancel = false;
			ComEvents.Raise(_write, h => h(ref cancel));
			if (cancel)
			{
				return;
			}
			store_in(_folder);
			Saved = true;
		}

		public void Send()
		{
			if (Sent)
			{
				throw Errors.Fail("This item has already been sent.");
			}
			if (RecipientsObject.Count == 0)
			{
				throw Errors.Fail("There must be at least one name or contact group in the To, Cc, or Bcc box.");
			}
			if (!RecipientsObject.ResolveAll())
			{
				throw Errors.Fail("Outlook does not recognize one or more names.");
			}
			bool cancel = false;
			ComEvents.Raise(_send, h => h(ref cancel));
			if (cancel || App.raise_item_send(this))
			{
				return;
			}
			// Outlook hands a sent mail to the Outbox and delivers it later. Here it counts as
			// sent at once and goes straight into Sent Mail.
			Sent = true;
			SentOn = ReceivedTime = DateTime.Now;
			var account = (AccountObject)SendUsingAccount;
			if (_sender == null)
			{
				_sender = account.entry();
			}
			if (!Properties.ContainsKey(PropertyAccessorObject.PR_INTERNET_MESSAGE_ID))
			{
				string address = account.SmtpAddress ?? "";
				Properties[PropertyAccessorObject.PR_INTERNET_MESSAGE_ID] = "<" + Guid.NewGuid().ToString("N") + "@" + address.Substring(address.IndexOf('@') + 1) + ">";
			}
			store_in(App.SessionObject.folder(OlDefaultFolders.olFolderSentMail));
			Saved = true;
			if (InspectorOpen || InlineExplorer != null)
			{
				close(OlInspectorClose.olDiscard, false);
			}
		}

		public MailItem Reply()
		{
			return respond(EResponse.Reply);
		}

		public MailItem ReplyAll()
		{
			return respond(EResponse.ReplyAll);
		}

		public MailItem Forward()
		{
			return respond(EResponse.Forward);
		}

		enum EResponse { Reply, ReplyAll, Forward }

		/// <summary>Makes the response, raises the matching event; null when a handler cancelled.</summary>
		MailItem respond(EResponse kind)
		{
			var response = new MailItemObject(App, App.SessionObject.folder(OlDefaultFolders.olFolderDrafts));
			string prefix = kind == EResponse.Forward ? "FW: " : "RE: ";
			response._subject = _subject.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? _subject : prefix + _subject;
			// A response to an HTML mail is plain text here, whereas Outlook by default answers an
			// HTML mail in HTML.
			response._format = _format == OlBodyFormat.olFormatRichText ? OlBodyFormat.olFormatRichText : OlBodyFormat.olFormatPlain;
			response._body = "\r\n\r\n-----Original Message-----\r\nFrom: " + MailText.Join(SenderName, SenderEmailAddress)
				+ "\r\nSent: " + (Sent ? SentOn.ToString("R") : "") + "\r\nTo: " + To + "\r\nSubject: " + _subject + "\r\n\r\n" + _body;
			response.Properties[PropertyAccessorObject.PR_CONVERSATION_TOPIC] = ConversationTopic;
			response.Properties[PropertyAccessorObject.PR_CONVERSATION_INDEX] =
				new_conversation_index(Properties.TryGetValue(PropertyAccessorObject.PR_CONVERSATION_INDEX, out object index) ? (byte[])index : null);
			if (kind != EResponse.Forward)
			{
				if (Properties.TryGetValue(PropertyAccessorObject.PR_INTERNET_MESSAGE_ID, out object message_id))
				{
					response.Properties[PropertyAccessorObject.PR_IN_REPLY_TO_ID] = message_id;
				}
				string own = App.SessionObject.Account.SmtpAddress;
				bool own_mail = string.Equals(SenderEmailAddress, own, StringComparison.OrdinalIgnoreCase) || _sender == null;
				if (!own_mail)
				{
					response.RecipientsObject.add(MailText.Join(SenderName, SenderEmailAddress), OlMailRecipientType.olTo);
				}
				foreach (RecipientObject r in RecipientsObject.List)
				{
					bool to = r.Type == (int)OlMailRecipientType.olTo;
					bool cc = r.Type == (int)OlMailRecipientType.olCC;
					if (string.Equals(r.Address, own, StringComparison.OrdinalIgnoreCase) || !(to || cc))
					{
						continue;
					}
					if ((own_mail && to) || kind == EResponse.ReplyAll)
					{
						response.RecipientsObject.add(r.Text, (OlMailRecipientType)r.Type);
					}
				}
			}
			else
			{
				foreach (AttachmentObject a in AttachmentsObject.List)
				{
					response.AttachmentsObject.copy(a);
				}
			}

			bool cancel = false;
			switch (kind)
			{
				case EResponse.Reply:
					ComEvents.Raise(_reply, h => h(response, ref cancel));
					break;
				case EResponse.ReplyAll:
					ComEvents.Raise(_replyAll, h => h(response, ref cancel));
					break;
				default:
					ComEvents.Raise(_forward, h => h(response, ref cancel));
					break;
			}
			return cancel ? null : response;
		}

		public object Move(MAPIFolder DestFldr)
		{
			var folder = DestFldr as FolderObject ?? throw Errors.Fail("The folder is not one of the Outlook stand-in's.");
			store_in(folder);
			return this;
		}

		public void Delete()
		{
			FolderObject deleted = App.SessionObject.folder(OlDefaultFolders.olFolderDeletedItems);
			if (InspectorOpen)
			{
				App.InspectorsObject.close(_inspector);
			}
			if (!_stored || _folder == deleted)
			{
				unstore();
			}
			else
			{
				store_in(deleted);
			}
		}

		/// <summary>Puts the mail into the folder (taking it out of the one it was in); gives it an EntryID.</summary>
		internal void store_in(FolderObject folder)
		{
			if (_stored)
			{
				_folder.ItemsObject.List.Remove(this);
			}
			_folder = folder;
			_folder.ItemsObject.List.Add(this);
			_stored = true;
			if (EntryID.Length == 0)
			{
				EntryID = MailText.NewId();
			}
		}

		internal void unstore()
		{
			if (_stored)
			{
				_folder.ItemsObject.List.Remove(this);
				_stored = false;
			}
		}

		/// <summary>A mail that arrived from someone else (OutlookStandIn.Receive).</summary>
		internal void set_received(string from, DateTime time)
		{
			MailText.Split(from, out string name, out string address);
			_sender = new AddressEntryObject(App, name, address);
			Sent = true;
			UnRead = true;
			SentOn = ReceivedTime = time;
			Properties[PropertyAccessorObject.PR_INTERNET_MESSAGE_ID] = "<" + Guid.NewGuid().ToString("N") + "@" + address.Substring(address.IndexOf('@') + 1) + ">";
			Saved = true;
		}

		/// <summary>The headers as they would travel with the mail (PR_TRANSPORT_MESSAGE_HEADERS).</summary>
		internal string transport_headers()
		{
			// Outlook holds transport headers only on mail that arrived through a transport. Here
			// they are built for any mail, draft or sent, from its current fields.
			var sb = new StringBuilder();
			void line(string name, string value)
			{
				if (!string.IsNullOrEmpty(value))
				{
					sb.Append(name).Append(": ").Append(value).Append("\r\n");
				}
			}
			AccountObject account = (AccountObject)SendUsingAccount;
			line("From", _sender != null ? MailText.Join(_sender.Name, _sender.Address) : MailText.Join(account.DisplayName, account.SmtpAddress));
			line("To", RecipientsObject.addresses(OlMailRecipientType.olTo));
			line("Cc", RecipientsObject.addresses(OlMailRecipientType.olCC));
			line("Subject", _subject);
			line("Date", Sent ? SentOn.ToUniversalTime().ToString("R") : "");
			foreach (var p in new[] { ("Message-ID", PropertyAccessorObject.PR_INTERNET_MESSAGE_ID), ("In-Reply-To", PropertyAccessorObject.PR_IN_REPLY_TO_ID) })
			{
				line(p.Item1, Properties.TryGetValue(p.Item2, out object v) ? v as string : null);
			}
			line("Thread-Topic", ConversationTopic);
			line("Thread-Index", Properties.TryGetValue(PropertyAccessorObject.PR_CONVERSATION_INDEX, out object index) ? Convert.ToBase64String((byte[])index) : null);
			line("MIME-Version", "1.0");
			foreach (var p in Properties)
			{
				if (p.Key.StartsWith(PropertyAccessorObject.PS_INTERNET_HEADERS, StringComparison.OrdinalIgnoreCase))
				{
					line(p.Key.Substring(PropertyAccessorObject.PS_INTERNET_HEADERS.Length), Convert.ToString(p.Value));
				}
			}
			line("Content-Type", _format == OlBodyFormat.olFormatHTML ? "text/html; charset=\"utf-8\"" : "text/plain; charset=\"utf-8\"");
			return sb.ToString();
		}

		/// <summary>22 bytes for a new conversation; the parent's index and 5 more bytes for a response.</summary>
		static byte[] new_conversation_index(byte[] parent)
		{
			var rnd = Guid.NewGuid().ToByteArray();
			if (parent != null && 22 <= parent.Length)
			{
				return parent.Concat(rnd.Take(5)).ToArray();
			}
			long time = DateTime.UtcNow.ToFileTimeUtc();
			var index = new byte[22];
			index[0] = 1;
			for (int i = 0; i < 5; i++)
			{
				index[1 + i] = (byte)(time >> (56 - 8 * i));
			}
			Array.Copy(rnd, 0, index, 6, 16);
			return index;
		}

		event ItemEvents_10_OpenEventHandler ItemEvents_10_Event.Open { add { _open += value; } remove { _open -= value; } }
		event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close { add { _close += value; } remove { _close -= value; } }
		event ItemEvents_10_WriteEventHandler ItemEvents_10_Event.Write { add { _write += value; } remove { _write -= value; } }
		event ItemEvents_10_SendEventHandler ItemEvents_10_Event.Send { add { _send += value; } remove { _send -= value; } }
		event ItemEvents_10_ReplyEventHandler ItemEvents_10_Event.Reply { add { _reply += value; } remove { _reply -= value; } }
		event ItemEvents_10_ReplyAllEventHandler ItemEvents_10_Event.ReplyAll { add { _replyAll += value; } remove { _replyAll -= value; } }
		event ItemEvents_10_ForwardEventHandler ItemEvents_10_Event.Forward { add { _forward += value; } remove { _forward -= value; } }
		event ItemEvents_10_AttachmentAddEventHandler ItemEvents_10_Event.AttachmentAdd { add { AttachmentAddHandlers += value; } remove { AttachmentAddHandlers -= value; } }
		event ItemEvents_10_AttachmentRemoveEventHandler ItemEvents_10_Event.AttachmentRemove { add { AttachmentRemoveHandlers += value; } remove { AttachmentRemoveHandlers -= value; } }
		event ItemEvents_10_BeforeAttachmentAddEventHandler ItemEvents_10_Event.BeforeAttachmentAdd { add { BeforeAttachmentAddHandlers += value; } remove { BeforeAttachmentAddHandlers -= value; } }
		event ItemEvents_10_PropertyChangeEventHandler ItemEvents_10_Event.PropertyChange { add { _propertyChange += value; } remove { _propertyChange -= value; } }
	}
}
