/*
 * Holds per-user display settings for the checker: colors for parts of the confirm window, colors
 * for outer and error highlighting, and a folder for saving attachments. The parameterless
 * constructor supplies the default palette and a null folder. The copy constructor builds a new
 * SerializableColor from each source color's Value.
 */
using SsSettings;
using System;
using System.Drawing;

namespace EvriLio.Settings.Checker.Local
{
    [Serializable]
    public class SecCheckerOption
    {
        public SerializableColor ConfirmWindowAcceptCheckBox { get; set; }
        public SerializableColor ConfirmWindowAcceptBody { get; set; }
        public SerializableColor ConfirmWindowWarningNumber { get; set; }
        public SerializableColor OuterBackColor { get; set; }
        public SerializableColor OuterTextColor { get; set; }
        public SerializableColor ErrorBackColor { get; set; }
        public SerializableColor ErrorTextColor { get; set; }
        public string AttachSaveFolder { get; set; }

        public SecCheckerOption()
        {
            ConfirmWindowAcceptCheckBox = new SerializableColor(Color.Red);
            ConfirmWindowAcceptBody = new SerializableColor(Color.Black);
            ConfirmWindowWarningNumber = new SerializableColor(Color.OrangeRed);
            OuterBackColor = new SerializableColor(Color.White);
            OuterTextColor = new SerializableColor(Color.LightCoral);
            ErrorBackColor = new SerializableColor(Color.Red);
            ErrorTextColor = new SerializableColor(Color.White);
            AttachSaveFolder = null;
        }

        /// <summary>
        /// This constructor does not run the parameterless one, so a null source leaves every color
        /// and the folder null. On a non-null source, any null color throws when its Value is read.
        /// </summary>
        public SecCheckerOption(SecCheckerOption src)
        {
            if (src != null)
            {
                ConfirmWindowAcceptCheckBox = new SerializableColor(src.ConfirmWindowAcceptCheckBox.Value);
                ConfirmWindowAcceptBody = new SerializableColor(src.ConfirmWindowAcceptBody.Value);
                ConfirmWindowWarningNumber = new SerializableColor(src.ConfirmWindowWarningNumber.Value);
                OuterBackColor = new SerializableColor(src.OuterBackColor.Value);
                OuterTextColor = new SerializableColor(src.OuterTextColor.Value);
                ErrorBackColor = new SerializableColor(src.ErrorBackColor.Value);
                ErrorTextColor = new SerializableColor(src.ErrorTextColor.Value);
                AttachSaveFolder = src.AttachSaveFolder;
            }
        }
    }
}
