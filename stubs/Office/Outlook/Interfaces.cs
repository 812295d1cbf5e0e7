// Stand-in for Outlook's primary interop assembly (Microsoft.Office.Interop.Outlook): the object
// model's interfaces, named and shaped as in the interop assembly (an interface such as MailItem
// joins _MailItem and its event interface), holding only the members that the add-in, its
// framework (SsOutlook) and the host use. The in-memory implementation is in StandIn/.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	public interface _Application
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string Name { get; }
		string Version { get; }
		Explorers Explorers { get; }
		Inspectors Inspectors { get; }
		Explorer ActiveExplorer();
		Inspector ActiveInspector();
		object ActiveWindow();
		object CreateItem(OlItemType ItemType);
		NameSpace GetNamespace(string Type);
		void Quit();
	}

	/// <summary>
	/// Outlook's Application interface carries a CoClass attribute, so new Application() starts
	/// Outlook. This one has none, so it cannot be created with new.
	/// </summary>
	public interface Application : _Application, ApplicationEvents_11_Event
	{
	}

	/// <summary>
	/// Outlook's NameSpace also has Logon, Logoff, CreateRecipient and GetSharedDefaultFolder,
	/// among others. Only the members listed exist here.
	/// </summary>
	public interface NameSpace
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string Type { get; }
		Accounts Accounts { get; }
		Stores Stores { get; }
		Store DefaultStore { get; }
		Recipient CurrentUser { get; }
		Folders Folders { get; }
		MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
		MAPIFolder GetFolderFromID(string EntryIDFolder, [Optional] object EntryIDStore);
		object GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore);
	}

	public interface MAPIFolder
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		/// <summary>The folder above, or the NameSpace for a store's root folder.</summary>
		object Parent { get; }
		string EntryID { get; }
		string StoreID { get; }
		string Name { get; set; }
		string FolderPath { get; }
		Items Items { get; }
		Folders Folders { get; }
		Store Store { get; }
	}

	public interface Folder : MAPIFolder
	{
	}

	public interface Folders : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		/// <summary>1-based index or folder name.</summary>
		MAPIFolder this[object Index] { get; }
	}

	/// <summary>
	/// Outlook's Items also offers Find, Restrict, Sort and GetFirst, none of which this stub
	/// declares.
	/// </summary>
	public interface Items : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		object this[object Index] { get; }
		object Add([Optional] object Type);
		void Remove(int Index);
	}

	/// <summary>
	/// Outlook's _MailItem has many more members, such as Importance, Categories, Copy and SaveAs.
	/// Code using them will not build against this stub.
	/// </summary>
	public interface _MailItem
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string EntryID { get; }
		string MessageClass { get; set; }
		string Subject { get; set; }
		string Body { get; set; }
		string HTMLBody { get; set; }
		OlBodyFormat BodyFormat { get; set; }
		string To { get; set; }
		string CC { get; set; }
		string BCC { get; set; }
		Recipients Recipients { get; }
		Attachments Attachments { get; }
		PropertyAccessor PropertyAccessor { get; }
		string ConversationTopic { get; }
		string ConversationIndex { get; }
		int Size { get; }
		bool Saved { get; }
		bool Sent { get; }
		bool UnRead { get; set; }
		DateTime CreationTime { get; }
		DateTime SentOn { get; }
		DateTime ReceivedTime { get; }
		DateTime DeferredDeliveryTime { get; set; }
		string SenderEmailAddress { get; }
		string SenderName { get; }
		AddressEntry Sender { get; set; }
		Account SendUsingAccount { get; set; }
		Inspector GetInspector { get; }
		void Display([Optional] object Modal);
		void Close(OlInspectorClose SaveMode);
		void Save();
		void Send();
		MailItem Reply();
		MailItem ReplyAll();
		MailItem Forward();
		object Move(MAPIFolder DestFldr);
		void Delete();
	}

	public interface MailItem : _MailItem, ItemEvents_10_Event
	{
	}

	public interface Recipients : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		/// <summary>1-based index or name.</summary>
		Recipient this[object Index] { get; }
		Recipient Add(string Name);
		void Remove(int Index);
		bool ResolveAll();
	}

	public interface Recipient
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string Name { get; }
		string Address { get; }
		AddressEntry AddressEntry { get; }
		int Index { get; }
		/// <summary>An OlMailRecipientType value.</summary>
		int Type { get; set; }
		bool Sendable { get; set; }
		bool Resolved { get; }
		bool Resolve();
		void Delete();
	}

	public interface AddressEntry
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string Name { get; set; }
		string Address { get; set; }
		/// <summary>"SMTP" for a mail address, "MAPIPDL" for a distribution list.</summary>
		string Type { get; set; }
		/// <summary>The members of a distribution list; null for any other entry.</summary>
		AddressEntries Members { get; }
	}

	public interface AddressEntries : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		AddressEntry this[object Index] { get; }
	}

	public interface Attachments : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		Attachment this[object Index] { get; }
		Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName);
		void Remove(int Index);
	}

	public interface Attachment
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string DisplayName { get; set; }
		string FileName { get; }
		string PathName { get; }
		int Index { get; }
		int Position { get; set; }
		int Size { get; }
		OlAttachmentType Type { get; }
		void SaveAsFile(string Path);
		void Delete();
	}

	/// <summary>
	/// Outlook's PropertyAccessor also has GetProperties and SetProperties for several properties
	/// at once. This stub has only the single-property calls.
	/// </summary>
	public interface PropertyAccessor
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		object GetProperty(string SchemaName);
		void SetProperty(string SchemaName, object Value);
		void DeleteProperty(string SchemaName);
		string BinaryToString(object Value);
		object StringToBinary(string Value);
	}

	public interface Account
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string DisplayName { get; }
		string UserName { get; }
		string SmtpAddress { get; }
		Store DeliveryStore { get; }
	}

	public interface Accounts : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		Account this[object Index] { get; }
	}

	public interface Store
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string DisplayName { get; }
		string StoreID { get; }
		MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
		MAPIFolder GetRootFolder();
	}

	public interface Stores : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		Store this[object Index] { get; }
	}

	public interface _Explorer
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string Caption { get; }
		MAPIFolder CurrentFolder { get; set; }
		Selection Selection { get; }
		int Left { get; set; }
		int Top { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		void Activate();
		void Close();
		void Display();
	}

	public interface Explorer : _Explorer, ExplorerEvents_10_Event
	{
	}

	public interface Explorers : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		Explorer this[object Index] { get; }
	}

	public interface Selection : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		object this[object Index] { get; }
	}

	public interface _Inspector
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		string Caption { get; }
		object CurrentItem { get; }
		int Left { get; set; }
		int Top { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		void Activate();
		void Close(OlInspectorClose SaveMode);
		void Display([Optional] object Modal);
	}

	public interface Inspector : _Inspector, InspectorEvents_10_Event
	{
	}

	public interface _Inspectors : IEnumerable
	{
		Application Application { get; }
		OlObjectClass Class { get; }
		NameSpace Session { get; }
		object Parent { get; }
		int Count { get; }
		Inspector this[object Index] { get; }
		Inspector Add(object Item);
	}

	public interface Inspectors : _Inspectors, InspectorsEvents_Event
	{
	}
}
