using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
	/// <summary>
	/// An item accessor hooked to the item's events (AddinLogic.CreateManagingAccessor hooks it):
	/// BeforeAttachmentAdd reaches OnBeforeAttachmentAdd; Reply/ReplyAll/Forward reach
	/// OnSetupFromItem with a managing accessor of the response; Close reaches OnClose, after which
	/// the accessor lets go of the item.
	/// </summary>
	public class ItemEventAccessor : ItemInterface
	{
		public ItemEventAccessor(AddinLogic logic, object item)
			: base(logic, item)
		{
		}

		/// <summary>The item is a reply written inside the explorer.</summary>
		public bool InlineResponse { get; internal set; }
		public bool OnItemEventsHandled { get; private set; }
		public bool OnAttachmentEventsHandled { get; private set; }
		public bool OnRecipientEventsHandled { get; private set; }

		private Outlook.ItemEvents_10_Event Events => Item as Outlook.ItemEvents_10_Event;

		public void setItemDelegates()
		{
			Outlook.ItemEvents_10_Event events = Events;
			if (events == null || OnItemEventsHandled)
			{
				return;
			}
			events.Reply += item_Reply;
			events.ReplyAll += item_ReplyAll;
			events.Forward += item_Forward;
			events.Close += item_Close;
			OnItemEventsHandled = true;
		}

		public void resetItemDelegates()
		{
			Outlook.ItemEvents_10_Event events = Events;
			if (events == null || !OnItemEventsHandled)
			{
				return;
			}
			events.Reply -= item_Reply;
			events.ReplyAll -= item_ReplyAll;
			events.Forward -= item_Forward;
			events.Close -= item_Close;
			OnItemEventsHandled = false;
		}

		public void setAttachmentDelegates()
		{
			Outlook.ItemEvents_10_Event events = Events;
			if (events == null || OnAttachmentEventsHandled)
			{
				return;
			}
			events.BeforeAttachmentAdd += item_BeforeAttachmentAdd;
			events.AttachmentAdd += item_AttachmentChanged;
			events.AttachmentRemove += item_AttachmentChanged;
			OnAttachmentEventsHandled = true;
		}

		public void resetAttachmentDelegates()
		{
			Outlook.ItemEvents_10_Event events = Events;
			if (events == null || !OnAttachmentEventsHandled)
			{
				return;
			}
			events.BeforeAttachmentAdd -= item_BeforeAttachmentAdd;
			events.AttachmentAdd -= item_AttachmentChanged;
			events.AttachmentRemove -= item_AttachmentChanged;
			OnAttachmentEventsHandled = false;
		}

		/// <summary>A change of To/CC/BCC makes the recipient lists be read again.</summary>
		public void setRecipientDelegates()
		{
			Outlook.ItemEvents_10_Event events = Events;
			if (events == null || OnRecipientEventsHandled)
			{
				return;
			}
			events.PropertyChange += item_PropertyChange;
			OnRecipientEventsHandled = true;
		}

		public void resetRecipientDelegates()
		{
			Outlook.ItemEvents_10_Event events = Events;
			if (events == null || !OnRecipientEventsHandled)
			{
				return;
			}
			events.PropertyChange -= item_PropertyChange;
			OnRecipientEventsHandled = false;
		}

		/// <summary>Unhooks everything and leaves AddinLogic.ManagedAccessors.</summary>
		public virtual void Release()
		{
			resetAttachmentDelegates();
			resetItemDelegates();
			resetRecipientDelegates();
			Logic.forget(this);
		}

		private void item_BeforeAttachmentAdd(Outlook.Attachment Attachment, ref bool Cancel)
		{
			try
			{
				OnBeforeAttachmentAdd(Attachment, ref Cancel);
			}
			catch (Exception e)
			{
				Logic.ErrorLog("ItemEventAccessor::OnBeforeAttachmentAdd " + e.Message);
			}
		}

		private void item_AttachmentChanged(Outlook.Attachment Attachment)
		{
			ChangedAttachmentsProperies();
		}

		private void item_PropertyChange(string Name)
		{
			if (Name == "To" || Name == "CC" || Name == "BCC")
			{
				ResetRecipientsProperties();
			}
		}

		private void item_Reply(object Response, ref bool Cancel) => setup_response(Response, EResponseType.REPLY, ref Cancel);
		private void item_ReplyAll(object Response, ref bool Cancel) => setup_response(Response, EResponseType.REPLY_ALL, ref Cancel);
		private void item_Forward(object Forward, ref bool Cancel) => setup_response(Forward, EResponseType.FORWARD, ref Cancel);

		private void setup_response(object response, EResponseType response_type, ref bool cancel)
		{
			ItemEventAccessor accessor = null;
			try
			{
				accessor = Logic.CreateManagingAccessor(response);
				OnSetupFromItem(accessor, response_type, ref cancel);
			}
			catch (Exception e)
			{
				Logic.ErrorLog("ItemEventAccessor::OnSetupFromItem " + e.Message);
			}
			if (cancel)
			{
				accessor?.Release();
			}
		}

		private void item_Close(ref bool Cancel)
		{
			try
			{
				OnClose(ref Cancel);
			}
			catch (Exception e)
			{
				Logic.ErrorLog("ItemEventAccessor::OnClose " + e.Message);
			}
			if (!Cancel)
			{
				Release();
			}
		}

		/// <summary>Before an attachment is added (it is already in the item's Attachments); Cancel takes it out.</summary>
		protected virtual void OnBeforeAttachmentAdd(Outlook.Attachment attachment, ref bool Cancel)
		{
		}

		/// <summary>A response to this item was made; item_accessor manages it. cancel drops the response.</summary>
		protected virtual void OnSetupFromItem(ItemEventAccessor item_accessor, EResponseType response_type, ref bool cancel)
		{
		}

		/// <summary>The item is closing; Cancel keeps it open.</summary>
		protected virtual void OnClose(ref bool Cancel)
		{
		}
	}
}
