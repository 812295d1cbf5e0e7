// Stand-in for Outlook's NameSpace (MAPI session), its one account and store, and the store's
// folders and their items (in memory). The store holds Inbox, Drafts, Sent Items, Outbox and
// Deleted Items beneath a root folder named after the account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook.StandIn
{
	/// <summary>
	/// Entry IDs are looked up by walking every folder of the one store, so GetFolderFromID and
	/// GetItemFromID find only what the host has put into that store.
	/// </summary>
	internal sealed class SessionObject : StandInObject, NameSpace
	{
		internal readonly AccountObject Account;
		internal readonly StoreObject StoreObject;
		readonly AccountsObject _accounts;
		readonly StoresObject _stores;
		readonly FoldersObject _folders;
		readonly RecipientObject _currentUser;

		internal SessionObject(OutlookApplication app, string smtp_address, string display_name)
			: base(app)
		{
			StoreObject = new StoreObject(app, smtp_address);
			Account = new AccountObject(app, smtp_address, display_name ?? smtp_address, StoreObject);
			_accounts = new AccountsObject(app, this);
			_accounts.List.Add(Account);
			_stores = new StoresObject(app, this);
			_stores.List.Add(StoreObject);
			_folders = new FoldersObject(app, this);
			_folders.List.Add(StoreObject.Root);
			_currentUser = new RecipientObject(app, null, MailText.Join(Account.DisplayName, smtp_address));
			_currentUser.Resolve();
		}

		public override OlObjectClass Class => OlObjectClass.olNamespace;
		public override object Parent => App;
		public string Type => "MAPI";
		public Accounts Accounts => _accounts;
		public Stores Stores => _stores;
		public Store DefaultStore => StoreObject;
		public Recipient CurrentUser => _currentUser;
		public Folders Folders => _folders;

		internal FolderObject folder(OlDefaultFolders type)
		{
			return StoreObject.folder(type);
		}

		public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
		{
			return StoreObject.GetDefaultFolder(FolderType);
		}

		public MAPIFolder GetFolderFromID(string EntryIDFolder, [Optional] object EntryIDStore)
		{
			if (EntryIDStore is string store_id && store_id != StoreObject.StoreID)
			{
				throw Errors.Fail("The store could not be found.");
			}
			FolderObject found = StoreObject.all_folders().FirstOrDefault(f => f.EntryID == EntryIDFolder);
			if (found == null)
			{
				throw Errors.Fail("The folder could not be found.");
			}
			return found;
		}

		/// <summary>
		/// EntryIDStore is ignored here, unlike in Outlook, which uses it to open the store that
		/// holds the item; every folder of the single store is searched instead.
		/// </summary>
		public object GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore)
		{
			foreach (FolderObject f in StoreObject.all_folders())
			{
				foreach (MailItemObject m in f.ItemsObject.List)
				{
					if (m.EntryID == EntryIDItem)
					{
						return m;
					}
				}
			}
			throw Errors.Fail("The item could not be found.");
		}
	}

	internal sealed class AccountObject : StandInObject, Account
	{
		readonly StoreObject _store;

		internal AccountObject(OutlookApplication app, string smtp_address, string display_name, StoreObject store)
			: base(app)
		{
			SmtpAddress = smtp_address;
			DisplayName = display_name;
			_store = store;
		}

		public override OlObjectClass Class => OlObjectClass.olAccount;
		public override object Parent => App.SessionObject;
		public string DisplayName { get; }
		public string UserName => DisplayName;
		public string SmtpAddress { get; }
		public Store DeliveryStore => _store;

		/// <summary>The account as an address entry (a sent mail's Sender).</summary>
		internal AddressEntryObject entry()
		{
			return new AddressEntryObject(App, DisplayName, SmtpAddress);
		}
	}

	internal sealed class StoreObject : StandInObject, Store
	{
		internal readonly FolderObject Root;
		readonly Dictionary<OlDefaultFolders, FolderObject> _defaults = new Dictionary<OlDefaultFolders, FolderObject>();

		internal StoreObject(OutlookApplication app, string smtp_address)
			: base(app)
		{
			DisplayName = smtp_address;
			StoreID = "0000000038A1BB1005E5101AA1BB08002B2A56C2" + Guid.NewGuid().ToString("N").ToUpperInvariant();
			Root = new FolderObject(app, this, null, smtp_address);
			add_default(OlDefaultFolders.olFolderInbox, "Inbox");
			add_default(OlDefaultFolders.olFolderDrafts, "Drafts");
			add_default(OlDefaultFolders.olFolderSentMail, "Sent Items");
			add_default(OlDefaultFolders.olFolderOutbox, "Outbox");
			add_default(OlDefaultFolders.olFolderDeletedItems, "Deleted Items");
		}

		void add_default(OlDefaultFolders type, string name)
		{
			var f = new FolderObject(App, this, Root, name);
			Root.SubFolders.List.Add(f);
			_defaults[type] = f;
		}

		public override OlObjectClass Class => OlObjectClass.olStore;
		public override object Parent => App.SessionObject;
		public string DisplayName { get; }
		public string StoreID { get; }

		/// <summary>
		/// Only the five folders made in the constructor exist, so asking for a default folder such
		/// as the Calendar or Contacts throws here, where Outlook would return it.
		/// </summary>
		internal FolderObject folder(OlDefaultFolders type)
		{
			if (!_defaults.TryGetValue(type, out FolderObject f))
			{
				throw Errors.Fail("The Outlook stand-in has no " + type + " folder.");
			}
			return f;
		}

		public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
		{
			return folder(FolderType);
		}

		public MAPIFolder GetRootFolder()
		{
			return Root;
		}

		internal IEnumerable<FolderObject> all_folders()
		{
			var stack = new Stack<FolderObject>();
			stack.Push(Root);
			while (stack.Count != 0)
			{
				FolderObject f = stack.Pop();
				yield return f;
				foreach (FolderObject sub in f.SubFolders.List)
				{
					stack.Push(sub);
				}
			}
		}
	}

	internal sealed class FolderObject : StandInObject, Folder
	{
		readonly StoreObject _store;
		readonly FolderObject _parent;
		internal readonly FoldersObject SubFolders;
		internal readonly ItemsObject ItemsObject;

		internal FolderObject(OutlookApplication app, StoreObject store, FolderObject parent, string name)
			: base(app)
		{
			_store = store;
			_parent = parent;
			Name = name;
			EntryID = MailText.NewId();
			SubFolders = new FoldersObject(app, this);
			ItemsObject = new ItemsObject(app, this);
		}

		public override OlObjectClass Class => OlObjectClass.olFolder;
		public override object Parent => (object)_parent ?? App.SessionObject;
		public string EntryID { get; }
		public string StoreID => _store.StoreID;
		public string Name { get; set; }
		public string FolderPath => (_parent == null ? "\\" : _parent.FolderPath) + "\\" + Name;
		public Items Items => ItemsObject;
		public Folders Folders => SubFolders;
		public Store Store => _store;
	}

	internal sealed class ItemsObject : StandInCollection<object>, Items
	{
		readonly FolderObject _folder;

		internal ItemsObject(OutlookApplication app, FolderObject folder)
			: base(app, folder, OlObjectClass.olItems, null)
		{
			_folder = folder;
		}

		/// <summary>A new mail whose Parent is this folder; it is stored here when saved.</summary>
		public object Add([Optional] object Type)
		{
			if (Type != null && !(Type is System.Reflection.Missing) && Convert.ToInt32(Type) != (int)OlItemType.olMailItem)
			{
				throw Errors.Fail("The Outlook stand-in creates mail items only.");
			}
			return new MailItemObject(App, _folder);
		}

		public void Remove(int Index)
		{
			var mail = (MailItemObject)item(Index);
			List.Remove(mail);
			mail.unstore();
		}
	}

	internal sealed class AccountsObject : StandInCollection<Account>, Accounts
	{
		internal AccountsObject(OutlookApplication app, object parent) : base(app, parent, OlObjectClass.olAccounts, a => a.DisplayName) { }
	}

	internal sealed class StoresObject : StandInCollection<Store>, Stores
	{
		internal StoresObject(OutlookApplication app, object parent) : base(app, parent, OlObjectClass.olStores, s => s.DisplayName) { }
	}

	internal sealed class FoldersObject : StandInCollection<MAPIFolder>, Folders
	{
		internal FoldersObject(OutlookApplication app, object parent) : base(app, parent, OlObjectClass.olFolders, f => f.Name) { }
	}
}
