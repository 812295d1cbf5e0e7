using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;

namespace EvriLio
{
    /// <summary>
    /// The add-in's start class, called by Outlook as a VSTO add-in's ThisAddIn is.
    /// </summary>
    public class ThisAddIn
    {
        public BizLogic Logic { get; private set; }

        public void Startup(Outlook.Application application)
        {
            Logic = new BizLogic(application);
            Logic.Startup();
        }

        public void Shutdown()
        {
            Logic?.Shutdown();
        }

        public Office.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return Logic.Ribbon;
        }
    }
}
