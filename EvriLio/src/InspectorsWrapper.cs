/*
 * After the base handling of each new inspector, asks BizLogic to check whether the add-in is
 * enabled, so the check repeats for every opened message window.
 */
using Outlook = Microsoft.Office.Interop.Outlook;
using SsOutlook;

namespace EvriLio
{
	public class InspectorsWrapper : SsOutlook.InspectorsWrapper
	{
		public InspectorsWrapper(AddinLogic logic, Outlook.Inspectors inspectors)
			: base(logic, inspectors)
		{
		}
		protected override void InspectorsNewInspector(SsOutlook.InspectorWrapper inspector_wrapper)
		{
			base.InspectorsNewInspector(inspector_wrapper);
			// 各メッセージウィンドウの開始時にアドイン有効チェックをする
			((BizLogic)Logic).CheckAddinEnabled();
		}
	}
}
