using System;
using System.Drawing;
using System.Xml.Serialization;

namespace SsSettings
{
    /// <summary>
    /// A colour that XmlSerializer can store: it is written as its ARGB value.
    /// </summary>
    [Serializable]
    public class SerializableColor
    {
        public int Argb { get; set; }

        [XmlIgnore]
        public Color Value => Color.FromArgb(Argb);

        public SerializableColor()
        {
        }

        public SerializableColor(Color c)
        {
            Argb = c.ToArgb();
        }
    }
}
