/*
 * Maintains the X-Mailer-Addin extra header as a comma-separated list of add-in entries, each an
 * add-in name and a version separated by a space. Save reads the current value, make_addin_header
 * removes this add-in's existing entry and puts a fresh entry for the current version at the
 * front, and Save writes the result back. Saving again therefore replaces this add-in's entry
 * instead of adding another.
 */
using System;
using System.Collections.Generic;


using SsOutlook;
using Seal.General;

namespace EvriLio.Logic
{
    public partial class MailerAddinHeader
    {
        internal BizLogic Logic;
        public const string Header = "X-Mailer-Addin";

        public MailerAddinHeader(BizLogic logic)
        {
            this.Logic = logic;
        }

        public void Save(ItemInterface item)
        {
            // A null value from the item is treated by make_addin_header as an empty list.
            string value = item.LoadExtraHeader(MailerAddinHeader.Header);
            string newvalue = make_addin_header(value);
            item.SaveExtraHeader(MailerAddinHeader.Header, newvalue);
        }

        private string make_addin_header(string value)
        {
            string result = null;

            //search tagged header
            if (value == null)
            {
                value = "";
            }
            else
            {
                if (!String.IsNullOrEmpty(value))
                {
                    // This add-in's entry is matched ignoring case, and the span up to and
                    // including the next comma is passed to Remove.
                    int start_tag_pos = value.IndexOf(this.Logic.AddinFileNode + " "
                                                    , StringComparison.OrdinalIgnoreCase);
                    if (0 <= start_tag_pos)
                    {
                        // The comma search starts at the matched entry, so it finds the comma
                        // closing this entry and not an earlier one.
                        int end_tag_pos = value.IndexOf(',', start_tag_pos);
                        if (start_tag_pos < end_tag_pos)
                        {
                            value = value.Remove(start_tag_pos, end_tag_pos - start_tag_pos + 1);
                        }
                        else
                        {
                            // With no comma after it, the entry is the last one, and everything
                            // from its start to the end is dropped.
                            value = value.Remove(start_tag_pos);
                        }
                    }
                }
            }

            //make corrent header            
            result = ""; 

            try
            {
                string my_mailer_addin = string.Format("{0} {1}"
                                                      , this.Logic.AddinFileNode               /*Sample: "BizCan"    */
                                                      , this.Logic.AddinVersion                /*Sample: 1.0.0.0     */
                                                      );
                string[] values = { my_mailer_addin, value };
                // .NET Framework 4 or later
                result = String.IsNullOrEmpty(value) ? my_mailer_addin : string.Join(",", values);
            }
            catch (Exception ex)
            {
                // On failure the empty result is returned, and Save passes that empty string to
                // SaveExtraHeader.
                Logic.ErrorLog(ex.Message);
            }

            return result;
        }

    }
}
