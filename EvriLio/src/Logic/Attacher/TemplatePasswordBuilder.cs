/*
 * Expands a password template by replacing three-character $ macros with parts of a timestamp
 * taken once at construction, random hex, or a random string whose size and makeup come from a
 * CryptAttachProperty. Create walks the pattern left to right and looks each candidate token up in
 * Map. It calls the matching static converter with the builder, so the converter can read Time and
 * AttachmentProperty. Anything that is not a known macro is copied verbatim. Random values come
 * from NextSecure, which uses one shared RNGCryptoServiceProvider and rejection sampling so every
 * index is equally likely.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace EvriLio.Logic.Attacher
{
    public class TemplatePasswordBuilder
    {

        /// <summary>
        /// Converters are static, so the builder is passed in to give them access to its Time and
        /// AttachmentProperty.
        /// </summary>
        private delegate string MacroConverter(TemplatePasswordBuilder builder);

        /// <summary>
        /// Shared by every builder instance; random draws all go through NextSecure.
        /// </summary>
        private static readonly RNGCryptoServiceProvider Rng = new RNGCryptoServiceProvider();

        private CryptAttachProperty AttachmentProperty;
        /// <summary>
        /// Captured once in the constructor, so every date macro in a pattern, and in later Create
        /// calls on the same builder, reflects the same instant.
        /// </summary>
        private DateTime Time;
        /// <summary>
        /// Keys are case-sensitive and exactly three characters, matching the Substring(idx, 3)
        /// lookup in Create; $rx and $RV are the only entries that produce random output.
        /// </summary>
        private Dictionary<string, MacroConverter> Map = new Dictionary<string, MacroConverter>(){
            {"$YY", YY},
            {"$yy", yy},
            {"$MM", MM},
            {"$dd", dd},
            {"$hh", hh},
            {"$mm", mm},
            {"$ss", ss},
            {"$WW", WW},
            {"$Ww", Ww},
            {"$ww", ww},
            {"$NN", NN},
            {"$Nn", Nn},
            {"$nn", nn},
            {"$RV", RV},
            {"$rx", rx},
        };

        public TemplatePasswordBuilder(CryptAttachProperty attachment_property)
        {
            this.AttachmentProperty = attachment_property;
            this.Time = DateTime.Now;
        }

        /// <summary>
        /// Returns the expanded text plus, separately, the concatenation of every $RV expansion; a
        /// null pattern yields two empty strings.
        /// </summary>
        public GeneratedPassword Create(string pattern)
        {
            String result = "";
            String random = "";
            if (pattern != null)
            {
                int idx = 0;
                while (idx < pattern.Length)
                {
                    // A '$' with fewer than three characters left is copied literally. For "ab$Y"
                    // (length 4) at idx 2, 4 - 3 = 1 < 2, so no Substring is attempted.
                    if (pattern[idx] != '$' || pattern.Length - 3 < idx)
                    {
                        result += (pattern[idx++]).ToString();
                        continue;
                    }
                    String s = pattern.Substring(idx, 3);
                    MacroConverter func = null;
                    // An unknown token makes the indexer throw KeyNotFoundException, which is
                    // turned into a null converter.
                    try
                    {
                        func = this.Map[s];
                    }
                    catch
                    {
                        func = null;
                    }
                    // Only the '$' is consumed here, so scanning resumes at the next character. In
                    // "$$YY" the token "$$Y" fails, one '$' is emitted, and "$YY" then matches.
                    if (func == null)
                    {
                        result += (pattern[idx++]).ToString();
                        continue;
                    }

                    // $RV output is also collected in random; $rx output is not.
                    if (s == "$RV")
                    {
                        string rand = func(this);
                        random += rand;
                        result += rand;
                    }
                    else
                    {
                        result += func(this);
                    }
                    idx += 3;
                }
            }
            return new GeneratedPassword(result, random);
        }
        #region MacroConvert

        /// <summary>
        /// Indexed by Month - 1 in NN, Nn and nn, since Month runs from 1 to 12.
        /// </summary>
        private static string[] NAMES = new string[] { "JAN", "FEB", "MAR", "APR", "MAY", "JUN",
            "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };
        private static string[] Names = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun",
            "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        private static string[] names = new string[] { "jan", "feb", "mar", "apr", "may", "jun",
            "jul", "aug", "sep", "oct", "nov", "dec" };

        /// <summary>
        /// Indexed by DayOfWeek cast to int, where Sunday is 0, so the order must stay Sunday
        /// through Saturday.
        /// </summary>
        private static string[] WEEKS = new string[]
        {
            "SUN", "MON", "TUE", "WED", "THU", "FRI", "SAT"
        };
        private static string[] Weeks = new string[]
        {
            "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat"
        };
        private static string[] weeks = new string[]
        {
            "sun", "mon", "tue", "wed", "thu", "fri", "sat"
        };


        private static string YY(TemplatePasswordBuilder builder)
        {
            return string.Format("{0:D4}", builder.Time.Year);
        }

        /// <summary>
        /// Year % 100 padded to two digits, so a year ending in 05 gives "05" rather than "5".
        /// </summary>
        private static string yy(TemplatePasswordBuilder builder)
        {
            return string.Format("{0:D2}", (builder.Time.Year % 100));
        }

        private static string MM(TemplatePasswordBuilder builder)
        {
            return string.Format("{0:D2}", builder.Time.Month);
        }
        private static string dd(TemplatePasswordBuilder builder)
        {
            return string.Format("{0:D2}", builder.Time.Day);
        }

        private static string hh(TemplatePasswordBuilder builder)
        {
            // Hour is on the 24-hour clock, 0 to 23.
            return string.Format("{0:D2}", builder.Time.Hour);
        }

        private static string mm(TemplatePasswordBuilder builder)
        {
            return string.Format("{0:D2}", builder.Time.Minute);
        }

        private static string ss(TemplatePasswordBuilder builder)
        {
            return string.Format("{0:D2}", builder.Time.Second);
        }

        private static string WW(TemplatePasswordBuilder builder)
        {
            return WEEKS[(int)builder.Time.DayOfWeek];
        }

        private static string Ww(TemplatePasswordBuilder builder)
        {
            return Weeks[(int)builder.Time.DayOfWeek];
        }

        private static string ww(TemplatePasswordBuilder builder)
        {
            return weeks[(int)builder.Time.DayOfWeek];
        }

        private static string NN(TemplatePasswordBuilder builder)
        {
            return NAMES[builder.Time.Month - 1];
        }

        private static string Nn(TemplatePasswordBuilder builder)
        {
            return Names[builder.Time.Month - 1];
        }

        private static string nn(TemplatePasswordBuilder builder)
        {
            return names[builder.Time.Month - 1];
        }

        /// <summary>
        /// NextSecure(0x00010000) yields 0 to 65535, printed as exactly four lowercase hex digits;
        /// for example, 255 becomes "00ff".
        /// </summary>
        private static string rx(TemplatePasswordBuilder builder)
        {
            int rand = NextSecure(0x00010000);
            return string.Format("{0:x4}", rand);
        }

        private static string RV(TemplatePasswordBuilder builder)
        {
            String result = "";
            CryptAttachProperty crypt = builder.AttachmentProperty;

            int subInterval = crypt.MaxCharacters - crypt.MinCharacters;
            // NextSecure(subInterval + 1) returns 0 to subInterval. With Min 8 and Max 12, the
            // length is 8 to 12. When Max is not above Min, the length is MinCharacters.
            int length = ((0 < subInterval) ? NextSecure(subInterval + 1) : 0) + crypt.MinCharacters;

            // Without mixing, each character is drawn uniformly from the single
            // UsablePasswordCharacters set.
            if (crypt.NeedMixed == false)
            {
                int maxNum = BizLogic.UsablePasswordCharacters.Length;
                for (int idx = 0; idx < length; idx++)
                {
                    int r = NextSecure(maxNum);
                    result += BizLogic.UsablePasswordCharacters[r].ToString();
                }
            }
            else
            {
                bool alphabet = crypt.UseAlphabets;
                bool numeric = crypt.UseDigits;
                bool symbol = crypt.UseSymbols;

                int numAlphabet = length;
                // Counts round up, so any nonzero length reserves at least one slot per enabled
                // class. With length 10, symbols get Ceiling(0.8) = 1, digits get Ceiling(1.3) =
                // 2, and the remaining 7 slots are letters.
                int numSymbolOnly = (symbol == false) ? 0 : (int)Math.Ceiling(length * 0.08);
                numAlphabet -= numSymbolOnly;
                int numNumber = (numeric == false) ? 0 : (int)Math.Ceiling(length * 0.13);
                numAlphabet -= numNumber;

                // One slot per output character: 0 means letter, 1 digit, 2 symbol. Symbols are
                // placed first, then digits, each on a random slot not yet taken.
                List<int> flags = new List<int>();
                for (int i = 0; i < length; i++)
                {
                    flags.Add(0);
                }
                for (int i = 0; i < numSymbolOnly; i++)
                {
                    int idx;
                    // Retries random positions until it hits a slot still marked 0, so earlier
                    // placements are never overwritten.
                    for (; ; )
                    {
                        idx = NextSecure(length);
                        if (flags[idx] == 0)
                        {
                            break;
                        }
                    }
                    flags[idx] = 2;
                }
                for (int i = 0; i < numNumber; i++)
                {
                    int idx;
                    for (; ; )
                    {
                        idx = NextSecure(length);
                        if (flags[idx] == 0)
                        {
                            break;
                        }
                    }
                    flags[idx] = 1;
                }
                // Each slot then gets a uniform pick from the set its flag selects.
                for (int i = 0; i < length; i++)
                {
                    int idx;
                    char ch;
                    if (flags[i] == 1) // Number
                    {
                        idx = NextSecure(BizLogic.UsablePasswordDigits.Length);
                        ch = BizLogic.UsablePasswordDigits[idx];
                    }
                    else if (flags[i] == 2) // Symbol
                    {
                        idx = NextSecure(BizLogic.UsablePasswordSymbols.Length);
                        ch = BizLogic.UsablePasswordSymbols[idx];
                    }
                    else // Alphabet
                    {
                        idx = NextSecure(BizLogic.UsablePasswordAlphabets.Length);
                        ch = BizLogic.UsablePasswordAlphabets[idx];
                    }
                    result += ch.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a uniform integer from 0 to maxValue - 1, or 0 when maxValue is zero or
        /// negative.
        /// </summary>
        private static int NextSecure(int maxValue)
        {
            if (maxValue <= 0)
            {
                return 0;
            }
            byte[] buffer = new byte[4];
            uint range = (uint)maxValue;
            // Rejection sampling: limit is the largest multiple of range not above uint.MaxValue,
            // so values at or past it are redrawn and the modulo has no bias. For range 10,
            // uint.MaxValue % 10 is 5, so limit is 4294967290, and the accepted values 0 to
            // 4294967289 split evenly into ten residues.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            uint value;
            do
            {
                Rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= limit);
            return (int)(value % range);
        }

        #endregion MacroConvert
    }
}
