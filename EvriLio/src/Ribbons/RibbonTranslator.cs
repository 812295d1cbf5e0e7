/*
 * Walks a ribbon control tree and replaces its display strings in place with translations from
 * AddinLogic.tr. The walk goes from the ribbon's own text to the tab in NextTab, then each of its
 * panels and each panel item. Buttons get their text and tooltips translated, and combo boxes
 * their tooltips, drop-down item texts and box texts; other item types are left unchanged.
 */
using SsOutlook;
using System.Windows.Forms;

namespace EvriLio.Ribbons
{
    public partial class RibbonTranslator
    {
        internal AddinLogic Logic;
        public RibbonTranslator(AddinLogic logic)
        {
            this.Logic = logic;
        }

        public void tr_Ribbon(Ribbon ctl)
        {
            ctl.Text = this.Logic?.tr(ctl.Text);
            // Only the single tab reached through NextTab is visited.
            if(ctl.NextTab != null)
            {
                tr_RibbonTab(ctl.NextTab);
            }
        }

        private void tr_RibbonTab(RibbonTab tab)
        {
            tab.Text = this.Logic?.tr(tab.Text);
            if (tab.Panels != null)
            {
                foreach(var panel in tab.Panels)
                {
                    tr_RibbonPanel(panel);
                }
            }
        }

        private void tr_RibbonPanel(RibbonPanel panel)
        {
            panel.Text = this.Logic?.tr(panel.Text);
            if (panel.Items != null)
            {
                foreach(var item in panel.Items)
                {
                    tr_RibbonItem(item);
                }
            }
        }

        private void tr_RibbonItem(RibbonItem ritem)
        {
            if(ritem is RibbonButton)
            {
                tr_RibbonButton(ritem as RibbonButton);
            }
            if(ritem is RibbonComboBox)
            {
                tr_RibbonComboBox(ritem as RibbonComboBox);
            }
        }

        private void tr_RibbonComboBox(RibbonComboBox ribbonComboBox)
        {
            ribbonComboBox.ToolTipTitle = this.Logic?.tr(ribbonComboBox.ToolTipTitle);
            ribbonComboBox.ToolTip = this.Logic?.tr(ribbonComboBox.ToolTip);
            // Drop-down entries get only their Text translated, not their tooltips.
            foreach (RibbonItem ritem in ribbonComboBox.DropDownItems)
            {
                ritem.Text = this.Logic?.tr(ritem.Text);
            }
            ribbonComboBox.TextBoxText = this.Logic?.tr(ribbonComboBox.TextBoxText);
            ribbonComboBox.Text = this.Logic?.tr(ribbonComboBox.Text);
        }

        private void tr_RibbonButton(RibbonButton ribbonButton)
        {
            ribbonButton.Text = this.Logic?.tr(ribbonButton.Text);
            ribbonButton.ToolTipTitle = this.Logic?.tr(ribbonButton.ToolTipTitle);
            ribbonButton.ToolTip = this.Logic?.tr(ribbonButton.ToolTip);
        }
    }
}
