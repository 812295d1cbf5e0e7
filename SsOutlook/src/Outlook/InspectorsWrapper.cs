/*
 * Subscribes to Outlook's NewInspector event. For each inspector that opens, it asks
 * AddinLogic.NewInspectorWrapper for a wrapper, stores the wrapper in Logic.InspectorWrappers and
 * passes it to the overridable InspectorsNewInspector hook. Release removes the subscription.
 * Handler errors are logged and never thrown back into Outlook.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
	/// <summary>Outlook's inspectors: each new one gets a wrapper from AddinLogic.NewInspectorWrapper.</summary>
	public class InspectorsWrapper
	{
		public AddinLogic Logic { get; }
		public Outlook.Inspectors Inspectors { get; private set; }

		public InspectorsWrapper(AddinLogic logic, Outlook.Inspectors inspectors)
		{
			Logic = logic;
			Inspectors = inspectors;
			((Outlook.InspectorsEvents_Event)Inspectors).NewInspector += inspectors_NewInspector;
		}

		private void inspectors_NewInspector(Outlook.Inspector Inspector)
		{
			try
			{
				InspectorWrapper wrapper = Logic.NewInspectorWrapper(Inspector);
				// A null wrapper means the logic declines this inspector, so the wrapper is
				// neither stored nor passed to the hook.
				if (wrapper == null)
				{
					return;
				}
				Logic.InspectorWrappers.Add(wrapper);
				InspectorsNewInspector(wrapper);
			}
			catch (Exception e)
			{
				Logic.ErrorLog("InspectorsWrapper::NewInspector " + e.Message);
			}
		}

		protected virtual void InspectorsNewInspector(InspectorWrapper inspector_wrapper)
		{
			Logic.DebugLog("InspectorsWrapper::InspectorsNewInspector");
		}

		public virtual void Release()
		{
			if (Inspectors != null)
			{
				((Outlook.InspectorsEvents_Event)Inspectors).NewInspector -= inspectors_NewInspector;
				Inspectors = null;
			}
		}
	}
}
