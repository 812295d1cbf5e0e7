/*
 * Forwards explorer events to the matching BizLogic handler, passing this wrapper as the source
 * along with the folder or accessor when the event carries one.
 */
using Outlook = Microsoft.Office.Interop.Outlook;
using SsOutlook;
using EvriLio.Accessor;
using System.Windows.Forms;

namespace EvriLio
{
	public class ExplorerWrapper : SsOutlook.ExplorerWrapper
	{
		public ExplorerWrapper(BizLogic logic, Outlook.Explorer explorer)
			: base(logic, explorer)
		{
		}
		protected override void OnExplorerActivate()
		{
			// Each override runs the base handler before forwarding. The `?.` skips the forward
			// when Logic is null, and the cast requires Logic to be a BizLogic.
			base.OnExplorerActivate();
			((BizLogic)Logic)?.OnExplorerActivate(this);
		}
		protected override void ExplorerSelectionChange()
		{
			base.ExplorerSelectionChange();
			((BizLogic)Logic)?.OnExplorerSelectionChange(this);
		}
		protected override void ExplorerCurrentFolderChange(Outlook.MAPIFolder folder)
		{
			base.ExplorerCurrentFolderChange(folder);
			((BizLogic)Logic)?.OnExplorerCurrentFolderChange(this, folder);
		}
		protected override void ExplorerAttachmentSelectionChange()
		{
			base.ExplorerAttachmentSelectionChange();
			((BizLogic)Logic)?.OnExplorerAttachmentSelectionChange(this);
		}
		protected override void ExplorerInlineResponse(SsOutlook.ItemEventAccessor accessor)
		{
			base.ExplorerInlineResponse(accessor);
			((BizLogic)Logic)?.OnExplorerInlineResponse(this, accessor);
		}
		protected override void ExplorerInlineResponseClose()
		{
			base.ExplorerInlineResponseClose();
			((BizLogic)Logic)?.OnExplorerInlineResponseClose(this);
		}
	}
}
