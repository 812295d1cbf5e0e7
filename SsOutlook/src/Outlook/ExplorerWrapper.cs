/*
 * Wraps one Outlook explorer window. The constructor subscribes to seven explorer events, and call
 * routes each one so that exceptions are logged via AddinLogic rather than reaching Outlook.
 * Subclasses override the protected virtual methods, whose base versions only write a debug line.
 * On Close, the wrapper removes itself from Logic.ExplorerWrappers and calls Release. Release
 * unsubscribes and clears Explorer, after which Selection returns an empty list and CurrentFolder
 * returns null.
 */
using System;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
	/// <summary>One of Outlook's explorers: its events reach the virtual members below.</summary>
	public class ExplorerWrapper
	{
		public AddinLogic Logic { get; }
		public Outlook.Explorer Explorer { get; private set; }
		/// <summary>The accessor of the reply being written inside the explorer, if any.</summary>
		public ItemEventAccessor InlineResponseAccessor { get; private set; }

		public ExplorerWrapper(AddinLogic logic, Outlook.Explorer explorer)
		{
			Logic = logic;
			Explorer = explorer;
			var events = (Outlook.ExplorerEvents_10_Event)Explorer;
			events.Activate += explorer_Activate;
			events.SelectionChange += explorer_SelectionChange;
			events.FolderSwitch += explorer_FolderSwitch;
			events.AttachmentSelectionChange += explorer_AttachmentSelectionChange;
			events.InlineResponse += explorer_InlineResponse;
			events.InlineResponseClose += explorer_InlineResponseClose;
			events.Close += explorer_Close;
		}

		/// <summary>
		/// Null once the wrapper has been released.
		/// </summary>
		public Outlook.MAPIFolder CurrentFolder => Explorer?.CurrentFolder;

		/// <summary>The items selected in the explorer.</summary>
		public List<object> Selection
		{
			// Copies the selected items into a new list, then releases the Selection collection
			// itself. The items are not released here, and a released explorer gives an empty
			// list.
			get
			{
				var items = new List<object>();
				Outlook.Selection selection = Explorer?.Selection;
				if (selection != null)
				{
					foreach (object item in selection)
					{
						items.Add(item);
					}
					Logic.ReleaseComObject(selection, false);
				}
				return items;
			}
		}

		/// <summary>
		/// name appears only in the log text.
		/// </summary>
		private void call(string name, Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Logic.ErrorLog("ExplorerWrapper::" + name + " " + e.Message);
			}
		}

		private void explorer_Activate() => call("OnExplorerActivate", OnExplorerActivate);
		private void explorer_SelectionChange() => call("ExplorerSelectionChange", ExplorerSelectionChange);
		/// <summary>
		/// CurrentFolder is read inside the lambda, so an exception while reading it is caught and
		/// logged as well.
		/// </summary>
		private void explorer_FolderSwitch() => call("ExplorerCurrentFolderChange", () => ExplorerCurrentFolderChange(Explorer.CurrentFolder));
		private void explorer_AttachmentSelectionChange() => call("ExplorerAttachmentSelectionChange", ExplorerAttachmentSelectionChange);

		private void explorer_InlineResponse(object Item)
		{
			call("ExplorerInlineResponse", () =>
			{
				// The accessor is stored before the override runs, so InlineResponseAccessor can
				// already be read during ExplorerInlineResponse.
				InlineResponseAccessor = Logic.CreateManagingAccessor(Item, true);
				ExplorerInlineResponse(InlineResponseAccessor);
			});
		}

		private void explorer_InlineResponseClose()
		{
			call("ExplorerInlineResponseClose", ExplorerInlineResponseClose);
			// Cleared only after the override has run, whether it threw or not, so
			// ExplorerInlineResponseClose can still read the closing accessor.
			InlineResponseAccessor = null;
		}

		private void explorer_Close()
		{
			// Unlike the other handlers, this one is not routed through call.
			Logic.ExplorerWrappers.Remove(this);
			Release();
		}

		protected virtual void OnExplorerActivate()
		{
			Logic.DebugLog("ExplorerWrapper::OnExplorerActivate");
		}

		protected virtual void ExplorerSelectionChange()
		{
			Logic.DebugLog("ExplorerWrapper::ExplorerSelectionChange");
		}

		protected virtual void ExplorerCurrentFolderChange(Outlook.MAPIFolder folder)
		{
			Logic.DebugLog("ExplorerWrapper::ExplorerCurrentFolderChange");
		}

		protected virtual void ExplorerAttachmentSelectionChange()
		{
			Logic.DebugLog("ExplorerWrapper::ExplorerAttachmentSelectionChange");
		}

		protected virtual void ExplorerInlineResponse(ItemEventAccessor accessor)
		{
			Logic.DebugLog("ExplorerWrapper::ExplorerInlineResponse");
		}

		protected virtual void ExplorerInlineResponseClose()
		{
			Logic.DebugLog("ExplorerWrapper::ExplorerInlineResponseClose");
		}

		public virtual void Release()
		{
			// This guard makes Release safe to call twice, for example by the Close handler and
			// then by the owner.
			if (Explorer == null)
			{
				return;
			}
			// Unsubscribes through the same event interface used for subscribing, so every handler
			// added in the constructor is removed.
			var events = (Outlook.ExplorerEvents_10_Event)Explorer;
			events.Activate -= explorer_Activate;
			events.SelectionChange -= explorer_SelectionChange;
			events.FolderSwitch -= explorer_FolderSwitch;
			events.AttachmentSelectionChange -= explorer_AttachmentSelectionChange;
			events.InlineResponse -= explorer_InlineResponse;
			events.InlineResponseClose -= explorer_InlineResponseClose;
			events.Close -= explorer_Close;
			Explorer = null;
		}
	}
}
