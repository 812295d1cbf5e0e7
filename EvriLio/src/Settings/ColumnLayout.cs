/*
 * Describes one list column: an enabled flag, a base title, and a language title that XML
 * serialization leaves out. ToString shows LanguageTitle when it has text, otherwise BaseTitle,
 * otherwise an empty string; with LanguageTitle empty and BaseTitle "Size", it returns "Size".
 */
using System;
using System.Xml.Serialization;

namespace EvriLio.Settings
{
    [Serializable]
    public class ColumnLayout
    {
        public bool Enabled { get; set; }
        public string BaseTitle { get; set; }
        [XmlIgnore]
        public string LanguageTitle { get; set; }

        public override string ToString()
        {
            return (string.IsNullOrEmpty(LanguageTitle) ? (BaseTitle != null ? BaseTitle : "") : LanguageTitle);
        }

        public ColumnLayout()
        {
        }

        public ColumnLayout(bool enabled, string title, string langTitle, int width=20)
        {
            Enabled = enabled;
            BaseTitle = title;
            LanguageTitle = langTitle;
        }

        public ColumnLayout(ColumnLayout src)
        {
            if (src != null)
            {
                Enabled = src.Enabled;
                BaseTitle = src.BaseTitle;
                LanguageTitle = src.LanguageTitle;
            }
        }

    }
}
