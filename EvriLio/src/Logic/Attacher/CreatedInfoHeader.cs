/*
 * Stores where a mail item was created as a comma-separated extra header holding a format version,
 * a store entry ID and a folder entry ID. ToString and FromString convert between the properties
 * and that text, and Load and Save move the text through an ItemInterface under the
 * X-BizCreatedInfo header name.
 */
using System;


using SsOutlook;

namespace EvriLio.Logic.Attacher
{
    public class CreatedInfoHeader
    {
        public const string Header = "X-BizCreatedInfo";

        /// <summary>
        /// New instances take the current value of the static VersionCreatedInfoHeader, so changing
        /// that static affects only headers created afterwards.
        /// </summary>
        public int Version { get; set; } = VersionCreatedInfoHeader; 
        public string CreatedStoreEntryId { get; set; }
        public string CreatedFolderEntryId { get; set; }

        public CreatedInfoHeader()
        {
        }

        //an example
        //1,1234abcd,56ef7890
        public override string ToString()
        {
            // Null entry IDs format as empty fields; for example, version 1 with no IDs gives
            // "1,,".
            string str = String.Format("{0},{1},{2}", this.Version, this.CreatedStoreEntryId, this.CreatedFolderEntryId);
            return str;
        }

        //an example
        //1,1234abcd,56ef7890
        public bool FromString(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                string[] tokens = str.Split(new char[] { ',' });
                // Tokens past the third are ignored, and fewer than three leaves the object
                // unchanged and returns false.
                if (3 <= tokens.Length)
                {
                    try
                    {
                        // Version is parsed first, so a non-numeric version throws before any
                        // property is assigned and the object keeps its previous values.
                        this.Version = int.Parse(tokens[0]);
                        this.CreatedStoreEntryId = tokens[1];
                        this.CreatedFolderEntryId = tokens[2];
                        return true;
                    }
                    catch { }

                }
            }
            return false;
        }

        /* Load/Save */
        public bool Load(ItemInterface item_interface)
        {
            string value = null;
            // A null item yields a null value, which FromString rejects with false.
            value = item_interface?.LoadExtraHeader(CreatedInfoHeader.Header);
            return this.FromString(value);
        }

        public bool Save(ItemInterface item_interface)
        {
            string value = this.ToString();
            if (value == null)
            {
                return false;
            }
            else
            {
                item_interface?.SaveExtraHeader(CreatedInfoHeader.Header, value);
                return true;
            }
        }

        public static int VersionCreatedInfoHeader = 1;
    }
}
