/*
 * Hooks Outlook's ItemSend event and routes it to the overridable OnItemSend. Any exception is
 * logged through AddinLogic instead of reaching Outlook. Release unhooks the handler and clears
 * Application; a second call does nothing.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
	/// <summary>Outlook's application: ItemSend reaches OnItemSend.</summary>
	public class ApplicationWrapper
	{
		public AddinLogic Logic { get; }
		public Outlook.Application Application { get; private set; }

		public ApplicationWrapper(AddinLogic logic, Outlook.Application application)
		{
			Logic = logic;
			Application = application;
			((Outlook.ApplicationEvents_11_Event)Application).ItemSend += application_ItemSend;
		}

		/// <summary>
		/// Cancel is passed by reference, so a value set by an override still stands even if the
		/// override then throws.
		/// </summary>
		private void application_ItemSend(object Item, ref bool Cancel)
		{
			try
			{
				OnItemSend(Item, ref Cancel);
			}
			catch (Exception e)
			{
				Logic.ErrorLog("ApplicationWrapper::OnItemSend " + e.Message);
			}
		}

		/// <summary>Before a mail leaves; setting Cancel keeps it.</summary>
		protected virtual void OnItemSend(object Item, ref bool Cancel)
		{
		}

		public virtual void Release()
		{
			if (Application != null)
			{
				((Outlook.ApplicationEvents_11_Event)Application).ItemSend -= application_ItemSend;
				Application = null;
			}
		}
	}
}
