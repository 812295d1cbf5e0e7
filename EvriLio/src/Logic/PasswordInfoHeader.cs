/*
 * Carries password details for a mail in the X-SolnoraSecureSender extra header, encrypted with a
 * key derived from the license. ToString Base64-encodes eight fields, joins them with commas and
 * encrypts the text with the key from buildKey. FromString decrypts with each key from buildKeys
 * in turn and decodes the first result that has enough fields. Both depend on Logic.CheckLicense
 * reporting an enabled license with an activation code: without one, ToString returns null and
 * Save writes nothing, and FromString on a non-null value clears the password fields.
 */
using System;
using System.Collections.Generic;
using System.Text;

using EvriLio;
using SsOutlook;
using Sealed;
using Seal.General;

namespace EvriLio.Logic
{
    public partial class PasswordInfoHeader
    {
        internal BizLogic Logic;
        public const string Header = "X-SolnoraSecureSender";

        public string AddinName { get; set; }
        public string Version { get; set; }
        public string FullPassword { get; set; }
        public string From { get; set; }
        public string Extension { get; set; }
        public string PictureFileName { get; set; }
        public string Domain { get; set; }
        public string NotifyPassword { get; set; }

        /// <summary>
        /// This is an alternative activation code; when set, buildKey encrypts with it instead of
        /// the license's own code, while buildKeys does not use it for decryption.
        /// </summary>
        private string AttacherAc;
        
        public PasswordInfoHeader(BizLogic logic, string attacher_ac = null)
        {
            this.Logic = logic;

            // Name and version default to this add-in's own values.
            this.AddinName = this.Logic.AddinFileName;
            this.Version = this.Logic.AddinVersion;

            this.FullPassword = "";
            this.From = "";
            this.Extension = "";
            this.PictureFileName = "";
            this.Domain = "";
            this.NotifyPassword = "";

            this.AttacherAc = attacher_ac;
        }

        /// <summary>
        /// Returns null when Logic or its license inspector is missing, when the license is
        /// disabled, or when no activation code is available; otherwise the key is the code, a
        /// space and the add-in company.
        /// </summary>
        private string buildKey()
        {
            string key = null;
            if (this.Logic != null)
            {
                if (this.Logic.LicenseInspector != null)
                {
                    LicenseInfo info = this.Logic.CheckLicense();
                    if (!info.Enabled)
                    {
                        return null;
                    }

                    // A non-empty code passed to the constructor takes precedence over the
                    // license's activation code.
                    key = String.IsNullOrEmpty(this.AttacherAc) ? info.ActivationCode : this.AttacherAc;
                    if (String.IsNullOrEmpty(key))
                    {
                        return null;
                    }
                    key += " ";
                    key += this.Logic.AddinCompany;
                }
            }
            return key;
        }

        /// <summary>
        /// Produces the decryption candidates in order: the current license code, then the
        /// BizAttacher activation code stored in the upgrade info, each followed by a space and the
        /// company. Returns null when the license is disabled or has no activation code, even if an
        /// upgrade code is stored.
        /// </summary>
        private string[] buildKeys()
        {
            List<string> keys = new List<string>();

            string key = null;
            if (this.Logic != null)
            {
                if (this.Logic.LicenseInspector != null)
                {
                    LicenseInfo info = this.Logic.CheckLicense();
                    if (!info.Enabled)
                    {
                        return null;
                    }

                    key = info.ActivationCode;
                    if (String.IsNullOrEmpty(key))
                    {
                        return null;
                    }
                    key += " ";
                    key += this.Logic.AddinCompany;
                    keys.Add(key);

                    // The stored code lets headers encrypted under the BizAttacher activation code
                    // be read as well.
                    key = this.Logic.localSettings.Data.UpgradeInfo.BizAttacherActivationCode;
                    if (!String.IsNullOrEmpty(key))
                    {
                        keys.Add(key + " " + this.Logic.AddinCompany);
                    }
                }
            }
            if (keys.Count != 0)
            {
                return keys.ToArray();
            }
            return null;
        }

        private string toBase64(string input)
        {
            // Null is treated as empty so GetBytes never receives null.
            if (String.IsNullOrEmpty(input))
            {
                input = ""; 
            }

            string value = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(input));
            return value;
        }

        private string fromBase64(string input)
        {
            // FromBase64String throws FormatException on text that is not Base64, and FromString's
            // catch handles that.
            byte[] bytes = Convert.FromBase64String(input);
            string value = System.Text.Encoding.UTF8.GetString(bytes);
            return value;
        }

        public override string ToString()
        {
            // Each field is Base64-encoded before joining, so a comma inside a value such as a
            // file name cannot break the comma split on reading.
            string p0 = toBase64(this.AddinName);
            string p1 = toBase64(this.Version); 
            string p2 = toBase64(this.FullPassword);
            string p3 = toBase64(this.From);
            string p4 = toBase64(this.Extension);
            string p5 = toBase64(this.PictureFileName);
            string p6 = toBase64(this.Domain);
            string p7 = toBase64(this.NotifyPassword);

            string str = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", p0, p1, p2, p3, p4, p5, p6, p7); 
 
            string key = this.buildKey();
            string value = null;
            if (!string.IsNullOrEmpty(key))
            {
                // Without a key the method returns null rather than plain text, and Save then
                // writes no header.
                value = Common.EncryptString(str, key);
            }

            return value;
        }

        public void FromString(string str)
        {
            // A null value leaves every field as it was; any other value starts from empty fields.
            if (str != null)
            {
                this.AddinName = "";
                this.Version = "";
                this.FullPassword = "";
                this.From = "";
                this.Extension = "";
                this.PictureFileName = "";
                this.Domain = "";
                this.NotifyPassword = "";

                try
                {
                    bool match = false;
                    string[] keys = this.buildKeys();
                    // A null key list from buildKeys makes this loop throw, which lands in the
                    // catch and leaves the fields cleared.
                    foreach (var key in keys)
                    {
                        string org_str = Common.DecryptString(str, key);
                        if (!String.IsNullOrEmpty(org_str))
                        {
                            string[] tokens = org_str.Split(new char[] { ',' });
                            // Seven tokens are read below; a shorter value tries the next key.
                            if (7 <= tokens.Length)
                            {
                                this.AddinName = fromBase64(tokens[0]);
                                this.Version = fromBase64(tokens[1]);
                                this.FullPassword = fromBase64(tokens[2]);
                                this.From = fromBase64(tokens[3]);
                                this.Extension = fromBase64(tokens[4]);
                                this.PictureFileName = fromBase64(tokens[5]);
                                this.Domain = fromBase64(tokens[6]);
                                if ('3' <= this.Version[0])
                                {
                                    this.NotifyPassword = fromBase64(tokens[7]);
                                }
                                else
                                {
                                    this.NotifyPassword = this.FullPassword; //since 3.0.0よりFullPasswordをNotifyPasswordに代入するよう修正
                                }

                                match = true;
                                break;
                            }
                        }
                    }
                    // When no key produces at least seven tokens, the value counts as an invalid
                    // header and goes to the same catch as decode errors.
                    if (!match)
                    {
                        throw new Exception("Invalid header!");
                    }
                }
                catch (Exception)
                {
                    // The catch clears the password-related fields but not AddinName and Version,
                    // which keep whatever was decoded or the empty value set above.
                    this.FullPassword = "";
                    this.From = "";
                    this.Extension = "";
                    this.PictureFileName = "";
                    this.Domain = "";
                    this.NotifyPassword = "";
                }
            }

            return;
        }

        /* Load/Save */
        public void Load(ItemInterface item_interface)
        {
            string value = null;
            // A null item gives a null value, which FromString ignores, leaving the fields
            // unchanged.
            value = item_interface?.LoadExtraHeader(PasswordInfoHeader.Header);
            this.FromString(value);
        }

        public void Save(ItemInterface item_interface)
        {
            string value = this.ToString();
            if (value != null)
            {
                item_interface?.SaveExtraHeader(PasswordInfoHeader.Header, value);
            }
        }
    }
}
