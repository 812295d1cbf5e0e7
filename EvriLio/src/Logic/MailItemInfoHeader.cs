/*
 * Keeps per-item send state in the X-BizPlusInfo extra header as five comma-separated numbers: an
 * ignore-send flag, a warning count, and flags for added Bcc, attached once and pass mail.
 * ToString writes the booleans as 1 or 0, FromString reads them back as nonzero or zero, and Load
 * and Save move the text through an ItemInterface.
 */
using System;

using SsOutlook;

namespace EvriLio.Logic
{
    public partial class MailItemInfoHeader
    {
        internal BizLogic Logic;
        public const string Header = "X-BizPlusInfo";
        
        public bool IgnoreItemSend { get; set; } 
        public uint Warnings { get; set; }
        public bool AddedBcc { get; set; }
        public bool AttachedOnce { get; set; }
        public bool PassMail { get; set; }

        public MailItemInfoHeader(BizLogic logic)
        {
            this.Logic = logic;

            this.IgnoreItemSend = false;
            this.Warnings = 0;
            this.AddedBcc = false;
            this.AttachedOnce = false;
            this.PassMail = false;
        }

        public override string ToString()
        {
            // For example, IgnoreItemSend true, three warnings and AddedBcc true give "1,3,1,0,0".
            string value = string.Format("{0},{1},{2},{3},{4}", this.IgnoreItemSend ? "1" : "0"
                                                              , this.Warnings
                                                              , this.AddedBcc ? "1" : "0"
                                                              , this.AttachedOnce ? "1" : "0"
                                                              , this.PassMail ? "1" : "0");
            return value;
        }

        public void FromString(string str)
        {
            // Defaults are restored first, so a null, short or malformed value never leaves values
            // from an earlier load.
            this.IgnoreItemSend = false;
            this.Warnings = 0;
            this.AddedBcc = false;
            this.AttachedOnce = false;
            this.PassMail = false;

            if (str != null)
            {
                try
                {
                    string[] tokens = str.Split(new char[] { ',' });
                    uint tmp = 0;
                    // TryParse sets tmp to 0 when a token is not a number, so that field reads as
                    // false or zero. A value with fewer than five tokens throws on the missing
                    // index, and the catch keeps the fields parsed before it.
                    uint.TryParse(tokens[0], out tmp); this.IgnoreItemSend = (tmp != 0);
                    uint.TryParse(tokens[1], out tmp); this.Warnings = tmp;
                    uint.TryParse(tokens[2], out tmp); this.AddedBcc = (tmp != 0);
                    uint.TryParse(tokens[3], out tmp); this.AttachedOnce = (tmp != 0);
                    uint.TryParse(tokens[4], out tmp); this.PassMail = (tmp != 0);
                }
                catch (Exception) { }
            }

            return;
        }

        /* Load/Save */
        public void Load(ItemInterface item)
        {
            string value = null;
            // A null item gives a null value, which FromString turns into all defaults.
            value = item?.LoadExtraHeader(MailItemInfoHeader.Header);
            this.FromString(value);
        }

        public void Save(ItemInterface item)
        {
            string value = this.ToString();
            item.SaveExtraHeader(MailItemInfoHeader.Header, value);
        }
    }
}
