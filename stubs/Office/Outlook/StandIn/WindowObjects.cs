// Stand-in for Outlook's windows (in memory, nothing drawn): the Explorer (current folder,
// selection, the response written inside it, position and size) and the Inspectors that show
// one item each, with their events.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook.StandIn
{
	/// <summary>
	/// Windows here are only state: showing or activating one calls back into the application
	/// object, and events fire only when the host drives them through these methods.
	/// </summary>
	internal sealed class ExplorerObject : StandInObject, Explorer, IStandInWindow
	{
		FolderObject _folder;
		internal readonly List<object> SelectedItems = new List<object>();
		internal MailItemObject InlineItem;

		ExplorerEvents_10_ActivateEventHandler _activate;
		ExplorerEvents_10_DeactivateEventHandler _deactivate;
		ExplorerEvents_10_CloseEventHandler _close;
		ExplorerEvents_10_BeforeFolderSwitchEventHandler _beforeFolderSwitch;
		ExplorerEvents_10_FolderSwitchEventHandler _folderSwitch;
		ExplorerEvents_10_SelectionChangeEventHandler _selectionChange;
		ExplorerEvents_10_AttachmentSelectionChangeEventHandler _attachmentSelectionChange;
		ExplorerEvents_10_InlineResponseEventHandler _inlineResponse;
		ExplorerEvents_10_InlineResponseCloseEventHandler _inlineResponseClose;

		internal ExplorerObject(OutlookApplication app, FolderObject folder)
			: base(app)
		{
			_folder = folder;
			// Fixed starting bounds; Outlook reports where the explorer window really is, while
			// here the numbers change only when code sets them.
			Left = 0;
			Top = 0;
			Width = 1280;
			Height = 800;
		}

		public override OlObjectClass Class => OlObjectClass.olExplorer;
		public override object Parent => App;
		public string Caption => _folder.Name + " - " + App.SessionObject.Account.SmtpAddress + " - Outlook";

		/// <summary>Setting it raises BeforeFolderSwitch (cancellable), FolderSwitch, and SelectionChange when a selection is dropped.</summary>
		public MAPIFolder CurrentFolder
		{
			get => _folder;
			set
			{
				var folder = value as FolderObject ?? throw Errors.Fail("The folder is not one of the Outlook stand-in's.");
				bool cancel = false;
				ComEvents.Raise(_beforeFolderSwitch, h => h(folder, ref cancel));
				if (cancel)
				{
					return;
				}
				_folder = folder;
				ComEvents.Raise(_folderSwitch, h => h());
				if (SelectedItems.Count != 0)
				{
					select(new object[0]);
				}
			}
		}

		public Selection Selection
		{
			get
			{
				var selection = new SelectionObject(App, this);
				selection.List.AddRange(SelectedItems);
				return selection;
			}
		}

		public int Left { get; set; }
		public int Top { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }

		public void Activate()
		{
			App.activate(this);
		}

		public void Display()
		{
			App.activate(this);
		}

		public void Close()
		{
			ComEvents.Raise(_close, h => h());
			App.ExplorersObject.List.Remove(this);
			App.window_closed(this);
		}

		internal void select(object[] items)
		{
			SelectedItems.Clear();
			SelectedItems.AddRange(items);
			ComEvents.Raise(_selectionChange, h => h());
		}

		/// <summary>The user writes the mail inside the explorer (InlineResponse); one open there before is discarded.</summary>
		internal void respond_inline(MailItemObject mail)
		{
			InlineItem?.close(OlInspectorClose.olDiscard, false);
			InlineItem = mail;
			mail.InlineExplorer = this;
			ComEvents.Raise(_inlineResponse, h => h(mail));
		}

		/// <summary>The mail written inside the explorer was sent or closed (InlineResponseClose).</summary>
		internal void inline_closed()
		{
			InlineItem.InlineExplorer = null;
			InlineItem = null;
			ComEvents.Raise(_inlineResponseClose, h => h());
		}

		public void raise_activate() => ComEvents.Raise(_activate, h => h());
		public void raise_deactivate() => ComEvents.Raise(_deactivate, h => h());

		event ExplorerEvents_10_ActivateEventHandler ExplorerEvents_10_Event.Activate { add { _activate += value; } remove { _activate -= value; } }
		event ExplorerEvents_10_DeactivateEventHandler ExplorerEvents_10_Event.Deactivate { add { _deactivate += value; } remove { _deactivate -= value; } }
		event ExplorerEvents_10_CloseEventHandler ExplorerEvents_10_Event.Close { add { _close += value; } remove { _close -= value; } }
		event ExplorerEvents_10_BeforeFolderSwitchEventHandler ExplorerEvents_10_Event.BeforeFolderSwitch { add { _beforeFolderSwitch += value; } remove { _beforeFolderSwitch -= value; } }
		event ExplorerEvents_10_FolderSwitchEventHandler ExplorerEvents_10_Event.FolderSwitch { add { _folderSwitch += value; } remove { _folderSwitch -= value; } }
		event ExplorerEvents_10_SelectionChangeEventHandler ExplorerEvents_10_Event.SelectionChange { add { _selectionChange += value; } remove { _selectionChange -= value; } }
		event ExplorerEvents_10_AttachmentSelectionChangeEventHandler ExplorerEvents_10_Event.AttachmentSelectionChange { add { _attachmentSelectionChange += value; } remove { _attachmentSelectionChange -= value; } }
		event ExplorerEvents_10_InlineResponseEventHandler ExplorerEvents_10_Event.InlineResponse { add { _inlineResponse += value; } remove { _inlineResponse -= value; } }
		event ExplorerEvents_10_InlineResponseCloseEventHandler ExplorerEvents_10_Event.InlineResponseClose { add { _inlineResponseClose += value; } remove { _inlineResponseClose -= value; } }
	}

	internal sealed class ExplorersObject : StandInCollection<Explorer>, Explorers
	{
		internal ExplorersObject(OutlookApplication app)
			: base(app, app, OlObjectClass.olExplorers)
		{
		}
	}

	internal sealed class SelectionObject : StandInCollection<object>, Selection
	{
		internal SelectionObject(OutlookApplication app, ExplorerObject explorer)
			: base(app, explorer, OlObjectClass.olSelection)
		{
		}
	}

	internal sealed class InspectorObject : StandInObject, Inspector, IStandInWindow
	{
		readonly MailItemObject _item;

		InspectorEvents_10_ActivateEventHandler _activate;
		InspectorEvents_10_DeactivateEventHandler _deactivate;
		InspectorEvents_10_CloseEventHandler _close;
		/// <summary>
		/// As with the explorer, AttachmentSelectionChange is stored but never raised here.
		/// </summary>
		InspectorEvents_10_AttachmentSelectionChangeEventHandler _attachmentSelectionChange;

		internal InspectorObject(OutlookApplication app, MailItemObject item)
			: base(app)
		{
			_item = item;
			// Fixed starting bounds, not a real window position.
			Left = 100;
			Top = 80;
			Width = 900;
			Height = 640;
		}

		public override OlObjectClass Class => OlObjectClass.olInspector;
		public override object Parent => App;
		public string Caption => (_item.Subject.Length == 0 ? "Untitled" : _item.Subject) + " - Message";
		public object CurrentItem => _item;
		public int Left { get; set; }
		public int Top { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }

		public void Activate()
		{
			if (_item.InspectorOpen)
			{
				App.activate(this);
			}
		}

		/// <summary>As Outlook: closes through the item (its Close event, saving on olSave).</summary>
		public void Close(OlInspectorClose SaveMode)
		{
			_item.Close(SaveMode);
		}

		public void Display([Optional] object Modal)
		{
			_item.Display(Modal);
		}

		internal void raise_close() => ComEvents.Raise(_close, h => h());
		public void raise_activate() => ComEvents.Raise(_activate, h => h());
		public void raise_deactivate() => ComEvents.Raise(_deactivate, h => h());

		event InspectorEvents_10_ActivateEventHandler InspectorEvents_10_Event.Activate { add { _activate += value; } remove { _activate -= value; } }
		event InspectorEvents_10_DeactivateEventHandler InspectorEvents_10_Event.Deactivate { add { _deactivate += value; } remove { _deactivate -= value; } }
		event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close { add { _close += value; } remove { _close -= value; } }
		event InspectorEvents_10_AttachmentSelectionChangeEventHandler InspectorEvents_10_Event.AttachmentSelectionChange { add { _attachmentSelectionChange += value; } remove { _attachmentSelectionChange -= value; } }
	}

	internal sealed class InspectorsObject : StandInCollection<Inspector>, Inspectors
	{
		InspectorsEvents_NewInspectorEventHandler _newInspector;

		internal InspectorsObject(OutlookApplication app)
			: base(app, app, OlObjectClass.olInspectors)
		{
		}

		/// <summary>An inspector for the item, not yet shown (Display shows it).</summary>
		public Inspector Add(object Item)
		{
			var mail = Item as MailItemObject ?? throw Errors.Fail("The Outlook stand-in shows mail items only.");
			return mail.GetInspector;
		}

		internal void open(InspectorObject inspector)
		{
			List.Add(inspector);
			ComEvents.Raise(_newInspector, h => h(inspector));
		}

		internal void close(InspectorObject inspector)
		{
			List.Remove(inspector);
			inspector.raise_close();
			App.window_closed(inspector);
		}

		public event InspectorsEvents_NewInspectorEventHandler NewInspector
		{
			add { _newInspector += value; }
			remove { _newInspector -= value; }
		}
	}
}
