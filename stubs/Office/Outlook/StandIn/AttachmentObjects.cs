// Stand-in for Outlook's Attachments, Attachment and PropertyAccessor (in memory). An attached
// file is copied into the stand-in's own folder. Attachments.Add inserts the new attachment, then
// raises BeforeAttachmentAdd with it (a handler may cancel, or remove it and add another file),
// takes it out again when cancelled, and raises AttachmentAdd when it is still there.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Outlook.StandIn
{
	internal sealed class AttachmentsObject : StandInCollection<Attachment>, Attachments
	{
		readonly MailItemObject _mail;

		internal AttachmentsObject(OutlookApplication app, MailItemObject mail)
			: base(app, mail, OlObjectClass.olAttachments, a => a.DisplayName)
		{
			_mail = mail;
		}

		public Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName)
		{
			// Outlook also accepts an Outlook item as Source and attaches it as an embedded item.
			// Here anything but a path string throws.
			string path = Source as string ?? throw Errors.Fail("The Outlook stand-in attaches files only.");
			if (!File.Exists(path))
			{
				throw Errors.Fail("Cannot find this file. Verify the path and file name are correct.");
			}
			OlAttachmentType type = given(Type) ? (OlAttachmentType)Convert.ToInt32(Type) : OlAttachmentType.olByValue;
			string file_name = Path.GetFileName(path.Replace('\\', '/'));
			// Position is ignored here, while Outlook uses it to place the attachment within a
			// rich-text body.
			AttachmentObject attachment = new AttachmentObject(App, this, store(path, file_name), file_name,
				given(DisplayName) ? Convert.ToString(DisplayName) : file_name, type,
				type == OlAttachmentType.olByValue ? "" : path);
			List.Add(attachment);
			_mail.touch();

			bool cancel = false;
			ComEvents.Raise(_mail.BeforeAttachmentAddHandlers, h => h(attachment, ref cancel));
			if (cancel)
			{
				List.Remove(attachment);
			}
			if (List.Contains(attachment))
			{
				ComEvents.Raise(_mail.AttachmentAddHandlers, h => h(attachment));
			}
			return attachment;
		}

		public void Remove(int Index)
		{
			Attachment attachment = item(Index);
			List.Remove(attachment);
			_mail.touch();
			ComEvents.Raise(_mail.AttachmentRemoveHandlers, h => h(attachment));
		}

		/// <summary>Adds a copy of another mail's attachment, raising nothing (a forward, a received mail).</summary>
		internal void copy(AttachmentObject a)
		{
			List.Add(new AttachmentObject(App, this, store(a.StoredPath, a.FileName), a.FileName, a.DisplayName, a.Type, a.PathName));
		}

		internal void attach_received(string path)
		{
			string file_name = Path.GetFileName(path.Replace('\\', '/'));
			List.Add(new AttachmentObject(App, this, store(path, file_name), file_name, file_name, OlAttachmentType.olByValue, ""));
		}

		string store(string source, string file_name)
		{
			string dir = Path.Combine(App.FileStore, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string stored = Path.Combine(dir, file_name);
			File.Copy(source, stored);
			return stored;
		}

		static bool given(object o)
		{
			return o != null && !(o is Missing);
		}
	}

	internal sealed class AttachmentObject : StandInObject, Attachment
	{
		readonly AttachmentsObject _parent;
		internal readonly string StoredPath;

		internal AttachmentObject(OutlookApplication app, AttachmentsObject parent, string stored_path, string file_name, string display_name, OlAttachmentType type, string path_name)
			: base(app)
		{
			_parent = parent;
			StoredPath = stored_path;
			FileName = file_name;
			DisplayName = display_name;
			Type = type;
			PathName = path_name;
			Size = (int)new FileInfo(stored_path).Length;
		}

		public override OlObjectClass Class => OlObjectClass.olAttachment;
		public override object Parent => _parent.Parent;
		public string DisplayName { get; set; }
		public string FileName { get; }
		public string PathName { get; }
		/// <summary>1-based position in the mail's attachments; 0 once removed.</summary>
		public int Index => _parent.List.IndexOf(this) + 1;
		public int Position { get; set; }
		public int Size { get; }
		public OlAttachmentType Type { get; }

		public void SaveAsFile(string Path)
		{
			File.Copy(StoredPath, Path, true);
		}

		public void Delete()
		{
			_parent.Remove(Index);
		}
	}

	/// <summary>
	/// MAPI properties by schema name: proptags ("http://schemas.microsoft.com/mapi/proptag/0x...")
	/// and internet headers (PS_INTERNET_HEADERS + "/" + header name). A missing property throws,
	/// as with Outlook.
	/// </summary>
	internal sealed class PropertyAccessorObject : StandInObject, PropertyAccessor
	{
		internal const string PS_INTERNET_HEADERS = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/";
		internal const string PROPTAG = "http://schemas.microsoft.com/mapi/proptag/";
		internal const string PR_TRANSPORT_MESSAGE_HEADERS = PROPTAG + "0x007D001F";
		internal const string PR_INTERNET_MESSAGE_ID = PROPTAG + "0x1035001F";
		internal const string PR_IN_REPLY_TO_ID = PROPTAG + "0x1042001F";
		internal const string PR_CONVERSATION_TOPIC = PROPTAG + "0x0070001F";
		internal const string PR_CONVERSATION_INDEX = PROPTAG + "0x00710102";

		readonly MailItemObject _mail;

		internal PropertyAccessorObject(OutlookApplication app, MailItemObject mail)
			: base(app)
		{
			_mail = mail;
		}

		public override OlObjectClass Class => OlObjectClass.olPropertyAccessor;
		public override object Parent => _mail;

		static string key(string schema_name)
		{
			// the string8 (..1E) and unicode (..1F) forms of a proptag name the same property
			if (schema_name != null && schema_name.StartsWith(PROPTAG, StringComparison.OrdinalIgnoreCase) && schema_name.EndsWith("001E", StringComparison.OrdinalIgnoreCase))
			{
				return schema_name.Substring(0, schema_name.Length - 1) + "F";
			}
			return schema_name ?? "";
		}

		public object GetProperty(string SchemaName)
		{
			string k = key(SchemaName);
			if (string.Equals(k, PR_TRANSPORT_MESSAGE_HEADERS, StringComparison.OrdinalIgnoreCase))
			{
				return _mail.transport_headers();
			}
			if (string.Equals(k, PR_CONVERSATION_TOPIC, StringComparison.OrdinalIgnoreCase))
			{
				return _mail.ConversationTopic;
			}
			if (_mail.Properties.TryGetValue(k, out object value))
			{
				return value;
			}
			throw Errors.Fail("The property \"" + SchemaName + "\" is unknown or cannot be found.");
		}

		public void SetProperty(string SchemaName, object Value)
		{
			string k = key(SchemaName);
			if (string.Equals(k, PR_TRANSPORT_MESSAGE_HEADERS, StringComparison.OrdinalIgnoreCase))
			{
				throw Errors.Fail("The property \"" + SchemaName + "\" cannot be set.");
			}
			_mail.Properties[k] = Value;
			_mail.touch();
		}

		public void DeleteProperty(string SchemaName)
		{
			_mail.Properties.Remove(key(SchemaName));
			_mail.touch();
		}

		public string BinaryToString(object Value)
		{
			return hex(Value as byte[] ?? throw Errors.Fail("The value is not binary."));
		}

		public object StringToBinary(string Value)
		{
			Value = Value ?? "";
			if (Value.Length % 2 != 0)
			{
				throw Errors.Fail("The string is not a hexadecimal binary value.");
			}
			var bytes = new byte[Value.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = Convert.ToByte(Value.Substring(2 * i, 2), 16);
			}
			return bytes;
		}

		internal static string hex(byte[] bytes)
		{
			var sb = new StringBuilder(bytes.Length * 2);
			foreach (byte b in bytes)
			{
				sb.Append(b.ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
