// Stands in for the WinForms Office-ribbon control library (namespace System.Windows.Forms): the ribbon
// control, its tabs, panels and items as plain classes holding the texts RibbonTranslator translates.
using System.Collections.Generic;

namespace System.Windows.Forms
{
    public class Ribbon : Control
    {
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        /// <summary>The selected tab; null when none is selected.</summary>
        public RibbonTab ActiveTab { get; set; }

        /// <summary>
        /// The tab after ActiveTab in Tabs (the first tab when none is active); null when ActiveTab is the
        /// last tab or not in Tabs.
        /// </summary>
        public RibbonTab NextTab
        {
            get
            {
                if (ActiveTab == null)
                    return Tabs.Count > 0 ? Tabs[0] : null;
                int index = Tabs.IndexOf(ActiveTab);
                return index >= 0 && index + 1 < Tabs.Count ? Tabs[index + 1] : null;
            }
        }
    }

    public class RibbonTab
    {
        public RibbonTab()
        {
        }

        public RibbonTab(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
    }

    public class RibbonPanel
    {
        public RibbonPanel()
        {
        }

        public RibbonPanel(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }

    public abstract class RibbonItem
    {
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string ToolTipTitle { get; set; }
    }

    public class RibbonButton : RibbonItem
    {
        public RibbonButton()
        {
        }

        public RibbonButton(string text)
        {
            Text = text;
        }
    }

    public class RibbonComboBox : RibbonItem
    {
        public List<RibbonItem> DropDownItems { get; } = new List<RibbonItem>();
        public string TextBoxText { get; set; }
    }
}
