// Stand-in for Outlook's Recipients, Recipient, AddressEntry and AddressEntries (in memory). A
// recipient resolves when its text is a mail address ("Name <address>" or a bare address) or the
// name of a distribution list registered by the host (OutlookStandIn.AddDistributionList), whose
// AddressEntry then has Members.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook.StandIn
{
	/// <summary>
	/// Recipients live in an in-memory list whose every change is reported to the owning mail
	/// through recipients_changed, and resolution never consults an address book, so a name that is
	/// neither an address nor a registered list stays unresolved.
	/// </summary>
	internal sealed class RecipientsObject : StandInCollection<Recipient>, Recipients
	{
		readonly MailItemObject _mail;

		internal RecipientsObject(OutlookApplication app, MailItemObject mail)
			: base(app, mail, OlObjectClass.olRecipients, r => r.Name)
		{
			_mail = mail;
		}

		public Recipient Add(string Name)
		{
			return add(Name, OlMailRecipientType.olTo);
		}

		internal RecipientObject add(string text, OlMailRecipientType type)
		{
			var r = new RecipientObject(App, this, text, type);
			List.Add(r);
			_mail.recipients_changed(type);
			return r;
		}

		public void Remove(int Index)
		{
			var r = (RecipientObject)item(Index);
			List.Remove(r);
			_mail.recipients_changed((OlMailRecipientType)r.Type);
		}

		internal void type_changed(int old_type, int new_type)
		{
			_mail.recipients_changed((OlMailRecipientType)old_type);
			_mail.recipients_changed((OlMailRecipientType)new_type);
		}

		public bool ResolveAll()
		{
			bool all = true;
			foreach (RecipientObject r in List)
			{
				all &= r.Resolve();
			}
			return all;
		}

		internal IEnumerable<RecipientObject> of_type(OlMailRecipientType type)
		{
			return List.Cast<RecipientObject>().Where(r => r.Type == (int)type);
		}

		/// <summary>What MailItem.To/CC/BCC give: the names, "; " between them.</summary>
		internal string names(OlMailRecipientType type)
		{
			return string.Join("; ", of_type(type).Select(r => r.Name));
		}

		internal string addresses(OlMailRecipientType type)
		{
			return string.Join(", ", of_type(type).Select(r => MailText.Join(r.Name, r.Address)));
		}

		/// <summary>Setting MailItem.To/CC/BCC: the recipients of that type are replaced by the ';'-separated list.</summary>
		internal void replace(OlMailRecipientType type, string list)
		{
			List.RemoveAll(r => r.Type == (int)type);
			foreach (string text in (list ?? "").Split(';'))
			{
				if (text.Trim().Length != 0)
				{
					List.Add(new RecipientObject(App, this, text.Trim(), type));
				}
			}
			_mail.recipients_changed(type);
		}
	}

	internal sealed class RecipientObject : StandInObject, Recipient
	{
		readonly RecipientsObject _parent;
		internal readonly string Text;

		int _type;

		internal RecipientObject(OutlookApplication app, RecipientsObject parent, string text, OlMailRecipientType type = OlMailRecipientType.olTo)
			: base(app)
		{
			_parent = parent;
			Text = text ?? "";
			_type = (int)type;
			Sendable = true;
		}

		public override OlObjectClass Class => OlObjectClass.olRecipient;
		public override object Parent => _parent?.Parent;

		public string Name
		{
			get
			{
				MailText.Split(Text, out string name, out string address);
				return name;
			}
		}

		public string Address => AddressEntry?.Address ?? "";

		/// <summary>The entry the text stands for; null when it is neither an address nor a known list.</summary>
		public AddressEntry AddressEntry => AddressEntryObject.For(App, Text);

		public int Index => _parent == null ? 0 : _parent.List.IndexOf(this) + 1;
		public int Type
		{
			get => _type;
			set
			{
				int old = _type;
				_type = value;
				if (old != value && _parent != null && _parent.List.Contains(this))
				{
					_parent.type_changed(old, value);
				}
			}
		}
		public bool Sendable { get; set; }
		public bool Resolved { get; private set; }

		public bool Resolve()
		{
			Resolved = AddressEntry != null;
			return Resolved;
		}

		public void Delete()
		{
			_parent?.Remove(Index);
		}
	}

	internal sealed class AddressEntryObject : StandInObject, AddressEntry
	{
		internal AddressEntryObject(OutlookApplication app, string name, string address, string type = "SMTP")
			: base(app)
		{
			Name = name;
			Address = address;
			Type = type;
		}

		public override OlObjectClass Class => OlObjectClass.olAddressEntry;
		public override object Parent => App.SessionObject;
		public string Name { get; set; }
		public string Address { get; set; }
		public string Type { get; set; }

		public AddressEntries Members
		{
			get
			{
				if (Type != "MAPIPDL" || !App.DistributionLists.TryGetValue(Name, out string[] members))
				{
					return null;
				}
				var entries = new AddressEntriesObject(App, this);
				foreach (string m in members)
				{
					AddressEntryObject e = For(App, m);
					if (e != null)
					{
						entries.List.Add(e);
					}
				}
				return entries;
			}
		}

		/// <summary>A distribution list's entry for its name, an SMTP entry for an address, else null.</summary>
		internal static AddressEntryObject For(OutlookApplication app, string text)
		{
			text = (text ?? "").Trim();
			if (app.DistributionLists.ContainsKey(text))
			{
				return new AddressEntryObject(app, text, text, "MAPIPDL");
			}
			MailText.Split(text, out string name, out string address);
			int at = address.IndexOf('@');
			if (at <= 0 || at == address.Length - 1)
			{
				return null;
			}
			return new AddressEntryObject(app, name, address);
		}
	}

	internal sealed class AddressEntriesObject : StandInCollection<AddressEntry>, AddressEntries
	{
		internal AddressEntriesObject(OutlookApplication app, object parent)
			: base(app, parent, OlObjectClass.olAddressEntries, e => e.Name)
		{
		}
	}
}
