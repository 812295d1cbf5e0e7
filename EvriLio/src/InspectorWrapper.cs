/*
 * Wraps a message window. On construction it builds a managing accessor for the window's current
 * item, but only when that item's type is one the add-in handles. A FormDropFiles window is opened
 * for that accessor when the drop-target option is on, the item is unsent, and its attachment
 * settings ask for confirmation every time or a non-normal archive type. Construction errors are
 * only logged, which leaves the fields null. Attachment selection changes are forwarded to
 * BizLogic.
 */
using System;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using EvriLio.Accessor;
using EvriLio.Forms.Attacher;
using SsOutlook;

namespace EvriLio
{
	public partial class InspectorWrapper : SsOutlook.InspectorWrapper
	{
		/// <summary>
		/// Non-null only while the drop window is open; it is cleared by the FormClosed handler or
		/// by AtClose.
		/// </summary>
		internal FormDropFiles FormDropFiles;
		internal ItemInterfaceAccessor CurrentItemInterface;
		public InspectorWrapper(BizLogic logic, Outlook.Inspector inspector)
			: base(logic, inspector)
		{
			object item = null;
			try
			{
				item = Inspector.CurrentItem;

				// 現在のOutlookアイテムからアクセサを作成
				if (item != null)
				{
					ItemTypeAccessor itemtype_accessor = new ItemTypeAccessor(logic, item, false);
					// その対象が処理対象のアイテムの時
					if (logic.IsTargetItemType(itemtype_accessor.ItemType))
					{
						// アクセサをつくって設定
						CurrentItemInterface = logic.CreateManagingAccessor(item, false, true, true, true, true) as ItemInterfaceAccessor;
					}
				}

				// 自動添付ウインドウ使用か
				if (CurrentItemInterface != null && logic.localSettings.Data.AttacherOption.UseDropTargetWindow && !CurrentItemInterface.Sent)
				{
					CryptAttachProperty attachment_property = CurrentItemInterface.AttachmentProperty;
					// アーカイブの時のみ
					if (attachment_property != null &&
						(attachment_property.ConfirmEverytime || attachment_property.ArchiveType != EArchiveType.NORMAL))
					{
						var license_info = logic.CheckLicense();
						FormDropFiles = new FormDropFiles(Logic, license_info.RunType, logic.globalSettings.Locked, logic.localSettings.Data.AttacherOption, CurrentItemInterface);
						FormDropFiles.FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormDropFilesClosed);
						FormDropFiles.Show();
					}
				}
			}
			catch (Exception e)
			{
				logic.ErrorLog("Failed to constract InspectorWrapper :" + e.Message);
			}
		}
		
		private void FormDropFilesClosed(object sender, FormClosedEventArgs e)
		{
			// ウィンドウが閉じられたらウィンドウへの参照を返して再表示可能な状態にする
			if (FormDropFiles != null)
			{
				FormDropFiles = null;
			}
		}
		/// <summary>
		/// Any still-open drop window is closed and the reference released before the base close
		/// handling runs.
		/// </summary>
		protected override void AtClose()
		{
			if (FormDropFiles != null)
			{
				FormDropFiles.Close();
				FormDropFiles = null;
			}
			base.AtClose();
		}
		protected override void OnActivate()
		{
			base.OnActivate();
		}
		protected override void OnDeactivate()
		{
			base.OnDeactivate();
		}
		protected override void OnAttachmentSelectionChange()
		{
			base.OnAttachmentSelectionChange();
			((BizLogic)Logic)?.OnInspectorAttachmentSelectionChange(this);
		}
	}
}
