/*
 * Routes Outlook's application-level send event to the add-in's managing accessor for the item
 * being sent. It looks in the active message window first and then in the active main window. If
 * neither yields an accessor, a warning is logged and the send continues unchanged. Exceptions are
 * logged and swallowed. COM references taken for the lookup are released on every path.
 */
using System;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;
using EvriLio.Accessor;
using SsOutlook;

namespace EvriLio
{
	public class ApplicationWrapper : SsOutlook.ApplicationWrapper
	{
		public ApplicationWrapper(AddinLogic logic, Outlook.Application application)
			: base(logic, application)
		{
		}

		// メッセージウインドウからの送信処理
		protected override void OnItemSend(object Item, ref bool Cancel)
		{
			Logic.DebugLog("ApplicationWrapper::OnItemSend");

			// 送信するアイテムの操作を取得
			EvriLio.Accessor.ItemInterfaceAccessor item_interface = null;
			Microsoft.Office.Interop.Outlook.Inspector inspector = null;
			Microsoft.Office.Interop.Outlook.Explorer explorer = null;
			try
			{
				// 初期化
				inspector = Logic.OutlookApplication.ActiveInspector();
				if (inspector != null)
				{
					// 全メッセージを検索からアクセサを見つけて送信処理
					item_interface = ((BizLogic)Logic).FindInspectorItemAccessor(inspector, Item);
				}
				// The explorer is searched only when the inspector search found nothing, so
				// explorer stays null whenever the inspector matched.
				if (item_interface == null)
				{
					// エクスプローラーからも検索
					explorer = Logic.OutlookApplication.ActiveExplorer();
					if (explorer != null)
					{
						item_interface = ((BizLogic)Logic).FindExplorerItemAccessor(explorer, Item);
					}
				}
				if (item_interface != null)
				{
					// Cancel is passed by reference, so the accessor can stop Outlook from sending
					// the item.
					item_interface.ItemSend(ref Cancel);
				}
				else
				{
					Logic.WarningLog("Cannot find sending message item");
				}
			}
			catch (Exception e)
			{
				Logic.ErrorLog("Failed to send item event" + e.Message);
				return;
			}
			finally
			{
				// Runs on success, on failure and on the early return in the catch block.
				if (explorer != null)
				{
					Marshal.ReleaseComObject(explorer);
				}
				if (inspector != null)
				{
					Marshal.ReleaseComObject(inspector);
				}
			}

			return;
		}
	}
}
