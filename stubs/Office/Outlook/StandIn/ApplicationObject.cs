// Stand-in for Outlook's Application object (in memory): one session, one explorer, the open
// inspectors, which window is active (Activate/Deactivate raised as the focus moves), ItemSend
// and Quit, and the distribution lists and attachment files the stand-in keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook.StandIn
{
	/// <summary>An explorer or inspector window, as far as focus goes.</summary>
	internal interface IStandInWindow
	{
		void raise_activate();
		void raise_deactivate();
	}

	internal sealed class OutlookApplication : StandInObject, Application
	{
		internal readonly SessionObject SessionObject;
		internal readonly ExplorersObject ExplorersObject;
		internal readonly InspectorsObject InspectorsObject;
		/// <summary>Distribution list name -> member texts ("Name &lt;address&gt;", address or another list's name).</summary>
		internal readonly Dictionary<string, string[]> DistributionLists = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
		/// <summary>Folder where attached files are copied to.</summary>
		internal readonly string FileStore;

		readonly List<IStandInWindow> _windows = new List<IStandInWindow>();   // topmost last
		IStandInWindow _active;
		ApplicationEvents_11_QuitEventHandler _quit;

		internal OutlookApplication(string smtp_address, string display_name)
			: base(null)
		{
			FileStore = Path.Combine(Path.GetTempPath(), "OutlookStandIn", Guid.NewGuid().ToString("N"));
			SessionObject = new SessionObject(this, smtp_address, display_name);
			InspectorsObject = new InspectorsObject(this);
			ExplorersObject = new ExplorersObject(this);
			var explorer = new ExplorerObject(this, SessionObject.folder(OlDefaultFolders.olFolderInbox));
			ExplorersObject.List.Add(explorer);
			_windows.Add(explorer);
		}

		public override OlObjectClass Class => OlObjectClass.olApplication;
		public override object Parent => null;
		public string Name => "Outlook";
		public string Version => "16.0.0.0";
		public Explorers Explorers => ExplorersObject;
		public Inspectors Inspectors => InspectorsObject;

		public Explorer ActiveExplorer()
		{
			return _windows.OfType<Explorer>().LastOrDefault();
		}

		public Inspector ActiveInspector()
		{
			return _windows.OfType<Inspector>().LastOrDefault();
		}

		public object ActiveWindow()
		{
			return _windows.LastOrDefault();
		}

		public object CreateItem(OlItemType ItemType)
		{
			if (ItemType != OlItemType.olMailItem)
			{
				throw Errors.Fail("The Outlook stand-in creates mail items only.");
			}
			return new MailItemObject(this, SessionObject.folder(OlDefaultFolders.olFolderDrafts));
		}

		public NameSpace GetNamespace(string Type)
		{
			return SessionObject;
		}

		public void Quit()
		{
			ComEvents.Raise(_quit, h => h());
			try
			{
				if (Directory.Exists(FileStore))
				{
					Directory.Delete(FileStore, true);
				}
			}
			catch (Exception)
			{
			}
		}

		public event ApplicationEvents_11_ItemSendEventHandler ItemSend;

		event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event.Quit
		{
			add { _quit += value; }
			remove { _quit -= value; }
		}

		/// <summary>Raises ItemSend; true when a handler cancelled.</summary>
		internal bool raise_item_send(object item)
		{
			bool cancel = false;
			ComEvents.Raise(ItemSend, h => h(item, ref cancel));
			return cancel;
		}

		/// <summary>Brings the window to the top and gives it the focus (Deactivate on the previous one, then Activate).</summary>
		internal void activate(IStandInWindow window)
		{
			_windows.Remove(window);
			_windows.Add(window);
			if (_active == window)
			{
				return;
			}
			IStandInWindow previous = _active;
			_active = window;
			previous?.raise_deactivate();
			window.raise_activate();
		}

		/// <summary>Forgets a closed window; the focus goes to the window below it.</summary>
		internal void window_closed(IStandInWindow window)
		{
			_windows.Remove(window);
			if (_active == window)
			{
				_active = null;
				IStandInWindow next = _windows.LastOrDefault();
				if (next != null)
				{
					activate(next);
				}
			}
		}
	}
}
