/*
 * Wraps one Outlook inspector: the constructor hooks its Activate, Deactivate,
 * AttachmentSelectionChange and Close events, and each handler goes through call, which logs any
 * exception from the virtual member instead of letting it reach Outlook. On Close the wrapper runs
 * AtClose, leaves Logic.InspectorWrappers and unhooks itself; Release then sets Inspector to null,
 * so ItemAccessor gives null.
 */
using System;
using System.Linq;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
	/// <summary>One of Outlook's inspectors: its events reach the virtual members below; closing it removes the wrapper.</summary>
	public class InspectorWrapper
	{
		public AddinLogic Logic { get; }
		public Outlook.Inspector Inspector { get; private set; }

		public InspectorWrapper(AddinLogic logic, Outlook.Inspector inspector)
		{
			Logic = logic;
			Inspector = inspector;
			// The cast reaches the events because Close is both a method and an event of
			// Inspector.
			var events = (Outlook.InspectorEvents_10_Event)Inspector;
			events.Activate += inspector_Activate;
			events.Deactivate += inspector_Deactivate;
			events.AttachmentSelectionChange += inspector_AttachmentSelectionChange;
			events.Close += inspector_Close;
		}

		/// <summary>The managed accessor of the item shown, if the add-in made one.</summary>
		public ItemEventAccessor ItemAccessor
		{
			get
			{
				object item = Inspector?.CurrentItem;
				// Compared by reference with the accessors CreateManagingAccessor keeps; an item
				// with none gives null.
				return item == null ? null : Logic.ManagedAccessors.FirstOrDefault(a => a.Item == item);
			}
		}

		private void call(string name, Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Logic.ErrorLog("InspectorWrapper::" + name + " " + e.Message);
			}
		}

		private void inspector_Activate() => call("OnActivate", OnActivate);
		private void inspector_Deactivate() => call("OnDeactivate", OnDeactivate);
		private void inspector_AttachmentSelectionChange() => call("OnAttachmentSelectionChange", OnAttachmentSelectionChange);

		private void inspector_Close()
		{
			// AtClose runs while Inspector is still set, before the wrapper is removed and
			// unhooked.
			call("AtClose", AtClose);
			Logic.InspectorWrappers.Remove(this);
			Release();
		}

		protected virtual void AtClose()
		{
			Logic.DebugLog("InspectorWrapper::AtClose");
		}

		protected virtual void OnActivate()
		{
			Logic.DebugLog("InspectorWrapper::OnActivate");
		}

		protected virtual void OnDeactivate()
		{
			Logic.DebugLog("InspectorWrapper::OnDeactivate");
		}

		protected virtual void OnAttachmentSelectionChange()
		{
			Logic.DebugLog("InspectorWrapper::OnAttachmentSelectionChange");
		}

		public virtual void Release()
		{
			// Repeated calls return here, since the first one cleared Inspector.
			if (Inspector == null)
			{
				return;
			}
			var events = (Outlook.InspectorEvents_10_Event)Inspector;
			events.Activate -= inspector_Activate;
			events.Deactivate -= inspector_Deactivate;
			events.AttachmentSelectionChange -= inspector_AttachmentSelectionChange;
			events.Close -= inspector_Close;
			Inspector = null;
		}
	}
}
