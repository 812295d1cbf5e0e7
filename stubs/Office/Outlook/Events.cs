// Stand-in for Outlook's primary interop assembly (Microsoft.Office.Interop.Outlook): the event
// interfaces and delegates through which Outlook raises the events the add-in handles, named as
// in the interop assembly (subscribe through the *_Event interface, e.g.
// ((ItemEvents_10_Event)mail).Reply += ..., as with the real one).
namespace Microsoft.Office.Interop.Outlook
{
	public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
	public delegate void ApplicationEvents_11_QuitEventHandler();

	/// <summary>
	/// Outlook's ApplicationEvents_11_Event also has NewMail, Startup, Reminder and more. Only
	/// ItemSend and Quit can be subscribed here.
	/// </summary>
	public interface ApplicationEvents_11_Event
	{
		event ApplicationEvents_11_ItemSendEventHandler ItemSend;
		event ApplicationEvents_11_QuitEventHandler Quit;
	}

	public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);
	public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);
	public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);
	public delegate void ItemEvents_10_SendEventHandler(ref bool Cancel);
	public delegate void ItemEvents_10_ReplyEventHandler(object Response, ref bool Cancel);
	public delegate void ItemEvents_10_ReplyAllEventHandler(object Response, ref bool Cancel);
	public delegate void ItemEvents_10_ForwardEventHandler(object Forward, ref bool Cancel);
	public delegate void ItemEvents_10_AttachmentAddEventHandler(Attachment Attachment);
	public delegate void ItemEvents_10_AttachmentRemoveEventHandler(Attachment Attachment);
	public delegate void ItemEvents_10_BeforeAttachmentAddEventHandler(Attachment Attachment, ref bool Cancel);
	public delegate void ItemEvents_10_PropertyChangeEventHandler(string Name);

	/// <summary>
	/// The interop ItemEvents_10_Event also has Read, BeforeDelete, CustomAction, Unload and
	/// others. This stub lacks them, so handlers for them cannot be attached.
	/// </summary>
	public interface ItemEvents_10_Event
	{
		event ItemEvents_10_OpenEventHandler Open;
		event ItemEvents_10_CloseEventHandler Close;
		event ItemEvents_10_WriteEventHandler Write;
		event ItemEvents_10_SendEventHandler Send;
		event ItemEvents_10_ReplyEventHandler Reply;
		event ItemEvents_10_ReplyAllEventHandler ReplyAll;
		event ItemEvents_10_ForwardEventHandler Forward;
		event ItemEvents_10_AttachmentAddEventHandler AttachmentAdd;
		event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
		event ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAdd;
		event ItemEvents_10_PropertyChangeEventHandler PropertyChange;
	}

	public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

	public interface InspectorsEvents_Event
	{
		event InspectorsEvents_NewInspectorEventHandler NewInspector;
	}

	public delegate void InspectorEvents_10_ActivateEventHandler();
	public delegate void InspectorEvents_10_DeactivateEventHandler();
	public delegate void InspectorEvents_10_CloseEventHandler();
	public delegate void InspectorEvents_10_AttachmentSelectionChangeEventHandler();

	public interface InspectorEvents_10_Event
	{
		event InspectorEvents_10_ActivateEventHandler Activate;
		event InspectorEvents_10_DeactivateEventHandler Deactivate;
		event InspectorEvents_10_CloseEventHandler Close;
		event InspectorEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;
	}

	public delegate void ExplorerEvents_10_ActivateEventHandler();
	public delegate void ExplorerEvents_10_DeactivateEventHandler();
	public delegate void ExplorerEvents_10_CloseEventHandler();
	public delegate void ExplorerEvents_10_BeforeFolderSwitchEventHandler(object NewFolder, ref bool Cancel);
	public delegate void ExplorerEvents_10_FolderSwitchEventHandler();
	public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
	public delegate void ExplorerEvents_10_AttachmentSelectionChangeEventHandler();
	public delegate void ExplorerEvents_10_InlineResponseEventHandler(object Item);
	public delegate void ExplorerEvents_10_InlineResponseCloseEventHandler();

	/// <summary>
	/// Outlook's explorer events also include ViewSwitch, BeforeViewSwitch, BeforeMaximize and
	/// others, which are absent from this interface.
	/// </summary>
	public interface ExplorerEvents_10_Event
	{
		event ExplorerEvents_10_ActivateEventHandler Activate;
		event ExplorerEvents_10_DeactivateEventHandler Deactivate;
		event ExplorerEvents_10_CloseEventHandler Close;
		event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
		event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
		event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
		event ExplorerEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;
		event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
		event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
	}
}
