using System;

namespace SsSettings
{
    public delegate void SettingEventHandler(object sender, SettingEventArgs e);

    /// <summary>
    /// Message is the error text (null on success); Flag carries the yes/no answer of the
    /// operation (need to update, updated).
    /// </summary>
    public class SettingEventArgs : EventArgs
    {
        public string Message { get; }
        public bool Flag { get; }

        public SettingEventArgs(string message, bool flag = false)
        {
            Message = message;
            Flag = flag;
        }
    }
}
