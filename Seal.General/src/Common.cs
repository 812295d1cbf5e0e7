/*
 * Collects stateless static helpers for a Windows desktop program: parsing numbers and version
 * strings, formatting byte sizes and display names, hashing files, guessing the text encoding of a
 * byte buffer, and encrypting strings with a password using Rijndael. Most helpers swallow
 * exceptions and report failure through a bool, an empty string or null, while GetProfilePath lets
 * them reach the caller. EncryptString and DecryptString share GenerateKeyFromPassword, so both
 * sides derive an identical key and IV from the same password. DelayEvent runs one callback on a
 * worker thread after a pause. Encoder is an identity base whose Encode and Decode can be
 * overridden.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

namespace Seal.General
{
    /// <summary>
    /// Holds only static members, so instances carry no state and every helper can be called
    /// without creating one.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// The doubled quote inside the verbatim literal is a single double-quote character. The
        /// set is therefore backslash, slash, colon, asterisk, question mark, the two angle
        /// brackets, pipe and double quote.
        /// </summary>
        public const string ExcludeFolderNameChahacters = @"\/:*?<>|""";
        /// <summary>
        /// Value of the Win32 WM_PASTE window message.
        /// </summary>
        public const int WM_PASTE = 0x302;

        /// <summary>
        /// Matches text that ends in a space and a parenthesised part. The first group is greedy,
        /// so for "a (b) (c)" group 1 is "a (b)" and group 2 is "c".
        /// </summary>
        const string regMailStyle = @"^(.+) \((.*)\)$";

        #region Type
        private const string Ampersand = "X＆X";
        private const string LeftPerlen = "L（L";
        private const string RightPerlen = "R）R";
        private const string LeftBrackets = "L［L";
        private const string RightBrackets = "R］R";
        private const string Equal = "X＝X";
        private const string Plus = "X＋X";
        private const string Childa = "X～X";
        #endregion

        static public bool StringToInteger(ref int value, string text)
        {
            // The result stays false, and value stays untouched, unless int.Parse succeeds.
            bool ret = false;
            try
            {
                string s = text.Trim();
                if (!string.IsNullOrEmpty(s))
                {
                    // Only a leading digit, or a minus followed by 1-9, is let through, so "+5",
                    // "-0" and "-05" fail without parsing. A lone "-" makes s[1] throw, and null
                    // text makes Trim throw; the catch turns both into false.
                    if (('0' <= s[0] && s[0] <= '9') || (s[0] == '-' && ('1' <= s[1] && s[1] <= '9')))
                    {
                        // Text such as "12abc" passes the first-character check, but int.Parse
                        // throws on it, and it also throws on values outside the int range; both
                        // end as false.
                        value = int.Parse(s);
                        ret = true;
                    }
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }


        static public uint SwapEndianness(uint x)
        {
            // Reverses the byte order, so 0x11223344 becomes 0x44332211.
            return ((x & 0x000000ff) << 24) +
                   ((x & 0x0000ff00) << 8) +
                   ((x & 0x00ff0000) >> 8) +
                   ((((x & 0xff000000) >> 24) & 0xff));

        }

        /// <summary>
        /// Index i holds the unit for 1024 to the power i, which is how SizeSuffix indexes it.
        /// </summary>
        public static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

        static public uint Pow2(uint n)
        {
            // n=1 is handled apart because n-1 would be 0, whose logarithm is negative infinity.
            if (n == 1)
                return 1;

            // Returns the smallest power of two not below n. For n=5, log2(4)=2 plus 1 is 3,
            // giving 8. For n=4, log2(3)≈1.58 plus 1 floors to 2, giving 4.
            return (uint)Math.Pow(2.0, Math.Floor(Math.Log(n - 1) / Math.Log(2) + 1));
        }

        static public string GetProfilePath(string oem, string product)
        {
            string path = null;
            try
            {
                // Builds ApplicationData\oem\product, creating each missing level in order, and
                // returns the full path. CreateDirectory errors such as access denial reach the
                // caller, because the catch rethrows.
                path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                path += "\\" + oem;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                path += "\\" + product;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch
            {
                throw;
            }

            return path;
        }

        static public string[] CopyStringArray(string[] from)
        {
            if (null == from)
            {
                return null;
            }

            // The new array is a separate array of the same length, but the strings in it are
            // shared; that is harmless because strings are immutable.
            string[] to = new string[from.Length];
            from.CopyTo(to, 0);
            return to;
        }

        static public string BuildDisplayName(string name, string mail, ref string name_part)
        {
            // name_part defaults to the whole name and narrows only when name already carries a
            // valid address in parentheses.
            name_part = name;

            Regex r = new Regex(regMailStyle, RegexOptions.IgnoreCase);
            Match m = r.Match(name ?? string.Empty);
            if (m.Success)
            {
                // When name already reads "Name (x)" and x passes IsMailAddress, name is returned
                // as is with name_part set to "Name". This keeps a display name from being wrapped
                // twice.
                if ((2 < m.Groups.Count) && IsMailAddress(m.Groups[2].Value))
                {
                    name_part = m.Groups[1].Value;
                    return name;
                }
            }

            // With no name, the address alone is returned, even if it is null or empty. With no
            // address, the name alone is returned. Otherwise both are joined, so name "Name" and
            // mail "m" give "Name (m)".
            if (string.IsNullOrEmpty(name))
            {
                return mail;
            }
            else
            {
                if (string.IsNullOrEmpty(mail))
                {
                    return name;
                }
                return string.Format("{0} ({1})", name, mail);
            }
        }

        static public bool IsMailAddress(string mail)
        {
            // Builds a new IsEMail checker on every call and returns its IsEmailValid verdict.
            IsEMail check = new IsEMail();
            return check.IsEmailValid(mail);
        }


        static public int CompareDateTimeWithoutMilliseconds(DateTime left, DateTime right)
        {
            // Compares the date first, then the hour, minute and second, ignoring fractions of a
            // second. So 10:05:30.900 and 10:05:30.100 on the same day compare equal.
            int ret = left.Date.CompareTo(right.Date);
            if (ret == 0)
            {
                // After the date stage the result is a signed difference, not -1/0/1; 11:00
                // against 09:00 gives 2. Callers should test only its sign.
                ret = left.Hour - right.Hour;
                if (ret == 0)
                {
                    ret = left.Minute - right.Minute;

                    if (ret == 0)
                    {
                        ret = left.Second - right.Second;
                    }
                }
            }

            return ret;
        }


        static public long GetFreeSpace(string path)
        {
            // Takes the drive from the path's root. TotalFreeSpace counts all free space on the
            // volume, not only what the current user's quota allows.
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(path));

            long free = drive.TotalFreeSpace;

            return free;
        }

        static public bool SizeSuffix(Int64 value, ref string unit, ref double disp_value, int decimalPlaces = 0)
        {
            // Negative sizes return false without touching unit or disp_value.
            if (value < 0) { return false; }
            // i is the whole number of 1024 steps. 1536 gives log1024 ≈ 1.06, so i=1, and with
            // decimalPlaces 1 the result is 1.5 "KB". For 0 the logarithm is negative infinity,
            // which Math.Max raises to 0, giving "bytes".
            int i = (int)Math.Max(0, Math.Log(value, 1024));
            disp_value = Math.Round(value / Math.Pow(1024, i), decimalPlaces);
            unit = SizeSuffixes[i];
            return true;
        }

        static public string GetFileMD5(string filename)
        {
            // Opens the file read-only while still letting others read it.
            FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

            System.Security.Cryptography.MD5CryptoServiceProvider md5 =
            new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bs = md5.ComputeHash(fs);
            md5.Clear();
            fs.Close();

            // The 16-byte digest becomes 32 lowercase hex characters once BitConverter's dashes
            // are removed.
            return System.BitConverter.ToString(bs).ToLower().Replace("-", "");
        }

        static public System.Version CreateVersionFromString(string version_number)
        {
            // Parts that are not present stay 0, so "1.2" becomes 1.2.0.0.
            int[] number = new int[4];

            // A null string throws inside this try and yields 0.0.0.0.
            try
            {
                string[] ss = version_number.Split('.');
                int i = 0;
                foreach (string s in ss)
                {
                    int n = 0;
                    // A part that fails to parse becomes 0 instead of failing the whole string.
                    int.TryParse(s, out n);
                    number[i++] = n;
                    // Stops after four parts, so "1.2.3.4.5" drops the 5 and the index never
                    // passes 3.
                    if (4 <= i)
                        break;
                }
            }
            catch
            {
            }

            // This call is outside the try, so a negative part, as in "1.-2", makes the Version
            // constructor throw to the caller.
            return new System.Version(number[0], number[1], number[2], number[3]);
        }


        /// <summary>
        /// Turns lambdas into form fields. The lambda's parameter name becomes the key and its
        /// body's value the field, so id =&gt; currentId posts id with the value of currentId.
        /// </summary>
        static public FormUrlEncodedContent CreatePostContent(params Expression<Func<object, object>>[] exprs)
        {
            var dic = new List<KeyValuePair<string, string>>();

            foreach (var expr in exprs)
            {
                var func = expr.Compile();

                // The lambda is invoked with null, so its body must not use its own parameter; it
                // should read only captured values.
                var val = func.Invoke(null);
                if (val != null)
                {
                    // Byte arrays are URL-encoded to text first, because ToString on an array
                    // would give its type name. They are added even when empty.
                    if (val is byte[])
                    {
                        var encoded = HttpUtility.UrlEncode((byte[])val);
                        dic.Add(new KeyValuePair<string, string>(expr.Parameters[0].Name, encoded));
                        continue;
                    }

                    var value = val.ToString();
                    // Null values, and values whose text is empty, are left out of the form
                    // entirely.
                    if (!string.IsNullOrEmpty(value))
                    {
                        dic.Add(new KeyValuePair<string, string>(expr.Parameters[0].Name, value));
                    }
                }
            }

            return new FormUrlEncodedContent(dic);
        }

        static public bool CheckFileExecutable(string filename)
        {
            string[] executable_extensions = new string[]
            {
                "exe",
                "com",
                "bat",
                "cmd",
                "vbs",
                "vbe",
                "js",
                "jse",
                "wsf",
                "wsh",
                "msc",
                "jar",
                "hta",
                "msi",
                "scr",
                "cpl",
                "lnk",
                "url",
                "iqy"
            };

            // GetExtension keeps the leading dot, so "Setup.EXE" gives ".EXE", which becomes "exe"
            // once the dot is dropped and the case lowered. A name with no extension returns
            // false.
            string ext = Path.GetExtension(filename);
            if (!string.IsNullOrEmpty(ext))
            {
                if (ext[0] == '.')
                {
                    ext = ext.Remove(0, 1);
                }

                ext = ext.ToLower();

                foreach (string s in executable_extensions)
                {
                    if (ext == s)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Renames a file in its own folder to the Base64UrlEncoder encoding of its file name.
        /// RestoreShellErrorFileName reverses this.
        /// </summary>
        static public bool RetractShellErrorFileName(string filename, ref string changed_name)
        {
            bool ret = false;
            try
            {
                // A null or empty path is handed back unchanged and reported as failure.
                if (string.IsNullOrEmpty(filename))
                {
                    changed_name = filename;
                    return false;
                }

                string folder = Path.GetDirectoryName(filename);
                string current = Path.GetFileName(filename);

                string encoded = (new Base64UrlEncoder()).Encode(current);

                changed_name = Path.Combine(folder, encoded);

                // Any file already at the encoded name is deleted first, because File.Move with
                // two arguments does not overwrite.
                if (File.Exists(changed_name))
                {
                    File.Delete(changed_name);
                }

                File.Move(filename, changed_name);
                ret = true;
            }
            catch (Exception)
            {
                // On any failure changed_name falls back to the original path, so callers can keep
                // using it whether or not the rename happened.
                ret = false;
                changed_name = filename;
            }

            return ret;
        }

        /// <summary>
        /// Decodes the file name part and moves the file back, replacing any file already at the
        /// decoded name. On failure filename is set back to changed_name.
        /// </summary>
        static public bool RestoreShellErrorFileName(string changed_name, ref string filename)
        {
            bool ret = false;
            try
            {
                if (string.IsNullOrEmpty(changed_name))
                {
                    filename = changed_name;
                    return false;
                }

                string folder = Path.GetDirectoryName(changed_name);
                string encoded = Path.GetFileName(changed_name);

                string current = (new Base64UrlEncoder()).Decode(encoded);

                filename = Path.Combine(folder, current);

                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                File.Move(changed_name, filename);
                ret = true;
            }
            catch (Exception)
            {
                ret = false;
                filename = changed_name;
            }

            return ret;
        }


        /// <summary>
        /// Guesses the encoding of bytes in stages and returns null when no stage decides.
        /// </summary>
        static public Encoding DiscermEncoding(byte[] bytes)
        {
            int length = bytes.Length;
            byte char1, char2, char3, char4 = 0;

            bool bUnicode = false;

            // Stage one: any byte 0x00–0x06, 0x7F or 0xFF marks the data as not plain single-byte
            // text. A zero byte followed by one at or below 0x7F returns UTF-16 little-endian at
            // once; "AB" stored as 41 00 42 00 hits this at index 1.
            for (int i = 0; i < length; i++)
            {
                char1 = bytes[i];
                if (0x00 <= char1 && char1 <= 0x06 || char1 == 0x7f || char1 == 0xff)
                {
                    bUnicode = true;
                    if (char1 == 0x00 && i < length - 1 && bytes[i + 1] <= 0x7f)
                    {
                        return Encoding.Unicode;
                    }
                }
            }

            // Control bytes were found but no zero-then-ASCII pair, so no encoding is chosen.
            if (bUnicode)
                return null;

            // Stage two: no ESC (0x1B) and no byte of 0x80 or above means plain ASCII. An empty
            // array also ends here as ASCII.
            bool bAscii = true;
            for (int i = 0; i < length; i++)
            {
                char1 = bytes[i];
                if (char1 == 0x1b || 0x80 <= char1)
                {
                    bAscii = false;
                    break;
                }
            }

            if (bAscii)
            {
                return Encoding.ASCII;
            }

            // Stage three looks for ESC followed by one of the listed JIS escape sequences and
            // returns code page 50220 for each. The loop bound keeps i+2 inside the array.
            for (int i = 0; i < length - 2; i++)
            {
                char1 = bytes[i];
                char2 = bytes[i + 1];
                char3 = bytes[i + 2];

                if (char1 == 0x1b)
                {
                    if (char2 == 0x24 && char3 == 0x40)
                    {
                        return Encoding.GetEncoding(50220);
                    }

                    if (char2 == 0x24 && char3 == 0x42)
                    {
                        return Encoding.GetEncoding(50220);
                    }

                    if (char2 == 0x28)
                    {
                        if (char3 == 0x42 || char3 == 0x4A)
                        {
                            return Encoding.GetEncoding(50220);
                        }
                    }

                    if (char2 == 0x28 && char3 == 0x49)
                    {
                        return Encoding.GetEncoding(50220);
                    }

                    // The four- and six-byte sequences are checked only when enough bytes remain
                    // after i.
                    if (i < length - 3)
                    {
                        char4 = bytes[i + 3];
                        if (char2 == 0x24 && char3 == 0x28 && char4 == 0x44)
                        {
                            return Encoding.GetEncoding(50220);
                        }
                        if (i < length - 5 && char2 == 0x26 && char3 == 0x40 && char4 == 0x1B && bytes[i + 4] == 0x24 && bytes[i + 5] == 0x42)
                        {
                            return Encoding.GetEncoding(50220);
                        }
                    }
                }
            }

            // Stage four scores each candidate in its own pass. Every byte pair or triple that
            // fits the encoding's lead and trail ranges adds its length, and the pass then skips
            // over the matched bytes.
            int sjis_cnt = 0;
            int euc_cnt = 0;
            int utf8_cnt = 0;

            for (int i = 0; i < length - 1; i++)
            {
                char1 = bytes[i];
                char2 = bytes[i + 1];
                // A Shift_JIS pair has a lead of 81–9F or E0–FC and a trail of 40–7E or 80–FC.
                if (((0x81 <= char1 && char1 <= 0x9F) || (0xE0 <= char1 && char1 <= 0xFC)) &&
                    ((0x40 <= char2 && char2 <= 0x7E) || (0x80 <= char2 && char2 <= 0xFC)))
                {
                    /* SJIS_C */
                    sjis_cnt += 2;
                    i++;
                }
            }
            for (int i = 0; i < length - 1; i++)
            {
                char1 = bytes[i];
                char2 = bytes[i + 1];
                // An EUC pair has both bytes in A1–FE, or 8E followed by A1–DF; the else branch
                // adds the three-byte form that starts with 8F.
                if (((0xA1 <= char1 && char1 <= 0xFE) && (0xA1 <= char2 && char2 <= 0xFE))
                    || (char1 == 0x8E && (0xA1 <= char2 && char2 <= 0xDF)))
                {
                    /* EUC_C */
                    /* EUC_KANA */
                    euc_cnt += 2;
                    i++;
                }
                else if (i < length - 2)
                {
                    char3 = bytes[i + 2];
                    if (char1 == 0x8f && (0xA1 <= char2 && char2 <= 0xFE)
                        && (0xA1 <= char3 && char3 <= 0xFE))
                    {
                        /* EUC_C */
                        euc_cnt += 3;
                        i += 2;
                    }
                }
            }
            for (int i = 0; i < length - 1; i++)
            {
                char1 = bytes[i];
                char2 = bytes[i + 1];
                // UTF-8 counts two-byte leads C0–DF and three-byte leads E0–EF, each followed by
                // continuation bytes 80–BF. Four-byte forms are not counted.
                if ((0xC0 <= char1 && char1 <= 0xDF)
                    && (0x80 <= char2 && char2 <= 0xBF))
                {
                    /* UTF8 */
                    utf8_cnt += 2;
                    i++;
                }
                else if (i < length - 2)
                {
                    char3 = bytes[i + 2];
                    if ((0xE0 <= char1 && char1 <= 0xEF)
                        && (0x80 <= char2 && char2 <= 0xBF)
                        && (0x80 <= char3 && char3 <= 0xBF))
                    {
                        /* UTF8 */
                        utf8_cnt += 3;
                        i += 2;
                    }
                }
            }
            // Only a strict winner is chosen, so ties return null. For the UTF-8 bytes E3 81 82,
            // the Shift_JIS pass counts E3 81 as a pair (2), the EUC pass finds nothing (0) and
            // the UTF-8 pass counts all three (3), so UTF8 wins.
            if (euc_cnt > sjis_cnt && euc_cnt > utf8_cnt)
            {
                // Code page 51932 is EUC-JP; 932 below is Shift_JIS.
                return Encoding.GetEncoding(51932);
            }
            if (sjis_cnt > euc_cnt && sjis_cnt > utf8_cnt)
            {
                return Encoding.GetEncoding(932);
            }
            if (utf8_cnt > sjis_cnt && utf8_cnt > euc_cnt)
            {
                return Encoding.UTF8;
            }
            return null;
        }

        static public string EncryptString(string sourceString, string password)
        {
            // Null or empty input comes back unchanged, and any failure gives an empty string.
            if (string.IsNullOrEmpty(sourceString))
            {
                return sourceString;
            }

            string ret = "";
            try
            {
                //RijndaelManagedオブジェクトを作成
                RijndaelManaged rijndael = new RijndaelManaged();

                //共有キーと初期化ベクタを作成
                byte[] key, iv, byteData;
                // Sizes are passed in bits from the Rijndael object; with the library defaults
                // that means 32 key bytes and 16 IV bytes.
                GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);

                rijndael.Key = key;
                rijndael.IV = iv;

                //文字列をバイト型配列に変換する
                byte[] strBytes = Encoding.UTF8.GetBytes(sourceString);

                //対称暗号化オブジェクトの作成
                ICryptoTransform encryptor = rijndael.CreateEncryptor();
                //バイト型配列を暗号化する
                byteData = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
                encryptor.Dispose();

                //バイト型配列を文字列に変換して返す
                ret = System.Convert.ToBase64String(byteData);
            }
            catch
            {
                ret = "";
            }

            return ret;
        }

        /// <summary>
        /// Mirrors EncryptString: same key and IV derivation, then Base64 decode, decrypt and UTF-8
        /// decode. Bad Base64, or a padding error from a wrong password, throws inside the try and
        /// gives an empty string, the same result as decrypting an empty string.
        /// </summary>
        static public string DecryptString(string sourceString, string password)
        {
            if (string.IsNullOrEmpty(sourceString))
            {
                return sourceString;
            }

            string ret = "";
            try
            {
                RijndaelManaged rijndael = new RijndaelManaged();

                byte[] key, iv, byteData;
                GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);

                rijndael.Key = key;
                rijndael.IV = iv;

                byteData = System.Convert.FromBase64String(sourceString);

                ICryptoTransform decryptor = rijndael.CreateDecryptor();
                byteData = decryptor.TransformFinalBlock(byteData, 0, byteData.Length);
                decryptor.Dispose();

                ret = Encoding.UTF8.GetString(byteData);
            }
            catch
            {
                ret = "";
            }

            return ret;
        }

        /// <summary>
        /// パスワード（文字列）から共有キーと初期化ベクタを作成
        /// </summary>
        /// <param name="password">基になるパスワード</param>
        /// <param name="keySize">共有キーのサイズ（ビット）</param>
        /// <param name="key">作成された共有キー</param>
        /// <param name="blockSize">初期化ベクタのサイズ（ビット）</param>
        /// <param name="iv">作成された初期化ベクタ</param>
        static private void GenerateKeyFromPassword(string password, int keySize,
            out byte[] key, int blockSize, out byte[] iv)
        {
            // The salt and the iteration count are fixed, so derivation is deterministic. The same
            // password always yields the same key and IV, which is what lets DecryptString undo
            // EncryptString.
            byte[] salt = Encoding.UTF8.GetBytes("saltは必ず8バイト以上");
            //Rfc2898DeriveBytesオブジェクトを作成する
            Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt);
            //反復処理回数を指定する デフォルトで1000回
            deriveBytes.IterationCount = 1000;

            //共有キーと初期化ベクタを生成する
            key = deriveBytes.GetBytes(keySize / 8);
            // GetBytes continues the same derived stream, so the IV is the bytes right after the
            // key. Reading them in the other order would change both values and break decryption
            // of existing text.
            iv = deriveBytes.GetBytes(blockSize / 8);
        }

        #region LCID
        #region Type
        /// <summary>
        /// Each entry pairs a Windows LCID with a short locale code and a Japanese display name.
        /// Lookups scan in order and take the first match, and the array is public and writable.
        /// </summary>
        public static LcidDefinition[] LcidList = {
            new LcidDefinition( 0x00000411, "ja", "日本語" ),
            new LcidDefinition( 0x00000409, "en-us", "英語 (U.S.)" ),
            new LcidDefinition( 0x00000809, "en-gb", "英語 (U.K.)" ),
            new LcidDefinition( 0x00001009, "en-ca", "英語 (カナダ)" ),
            new LcidDefinition( 0x00000412, "ko", "韓国語" ),
            new LcidDefinition( 0x00000804, "zh-cn", "中国語 (中華人民共和国)" ),
            new LcidDefinition( 0x00000C04, "zh-hk", "中国語 (香港)" ),
            new LcidDefinition( 0x00001004, "zh-sg", "中国語 (シンガポール)" ),
            new LcidDefinition( 0x00000404, "zh-tw", "中国語 (台湾)" ),
            new LcidDefinition( 0x0000041E, "th", "タイ語" ),
            new LcidDefinition( 0x0000042A, "vi", "ベトナム語" ),
            new LcidDefinition( 0x00001809, "en-ie", "英語 (アイルランド)" ),
            new LcidDefinition( 0x00000C09, "en-au", "英語 (オーストラリア)" ),
            new LcidDefinition( 0x00002809, "en-bz", "英語 (ベリーズ)" ),
            new LcidDefinition( 0x00002009, "en-jm", "英語 (ジャマイカ)" ),
            new LcidDefinition( 0x00001409, "en-nz", "英語 (ニュージーランド)" ),
            new LcidDefinition( 0x00002C09, "en-tt", "英語 (トリニダード)" ),
            new LcidDefinition( 0x00001C09, "en-za", "英語 (南アフリカ)" ),
            new LcidDefinition( 0x00000407, "de", "ドイツ語 (ドイツ)" ),
            new LcidDefinition( 0x00000C07, "de-at", "ドイツ語 (オーストリア)" ),
            new LcidDefinition( 0x00000807, "de-ch", "ドイツ語 (スイス)" ),
            new LcidDefinition( 0x00001407, "de-li", "ドイツ語 (リヒテンシュタイン)" ),
            new LcidDefinition( 0x00001007, "de-lu", "ドイツ語 (ルクセンブルグ)" ),
            new LcidDefinition( 0x00000408, "el", "ギリシャ語" ),
            new LcidDefinition( 0x0000040A, "es", "スペイン語 (スペイン)" ),
            new LcidDefinition( 0x00002C0A, "es-ar", "スペイン語 (アルゼンチン)" ),
            new LcidDefinition( 0x0000400A, "es-bo", "スペイン語 (ボリビア)" ),
            new LcidDefinition( 0x0000340A, "es-cl", "スペイン語 (チリ)" ),
            new LcidDefinition( 0x0000240A, "es-co", "スペイン語 (コロンビア)" ),
            new LcidDefinition( 0x0000140A, "es-cr", "スペイン語 (コスタリカ)" ),
            new LcidDefinition( 0x00001C0A, "es-do", "スペイン語 (ドミニカ共和国)" ),
            new LcidDefinition( 0x0000300a, "es-ec", "スペイン語 (エクアドル)" ),
            new LcidDefinition( 0x0000100A, "es-gt", "スペイン語 (グアテマラ)" ),
            new LcidDefinition( 0x0000480A, "es-hn", "スペイン語 (ホンジュラス)" ),
            new LcidDefinition( 0x0000080A, "es-mx", "スペイン語 (メキシコ)" ),
            new LcidDefinition( 0x00004C0A, "es-ni", "スペイン語 (ニカラグア)" ),
            new LcidDefinition( 0x0000180A, "es-pa", "スペイン語 (パナマ)" ),
            new LcidDefinition( 0x0000280A, "es-pe", "スペイン語 (ペルー)" ),
            new LcidDefinition( 0x0000500A, "es-pr", "スペイン語 (プエルトリコ)" ),
            new LcidDefinition( 0x00003C0A, "es-py", "スペイン語 (パラグアイ)" ),
            new LcidDefinition( 0x0000440A, "es-sv", "スペイン語 (エルサルバドル)" ),
            new LcidDefinition( 0x0000380A, "es-uy", "スペイン語 (ウルグアイ)" ),
            new LcidDefinition( 0x0000200A, "es-ve", "スペイン語 (ベネズエラ)" ),
            new LcidDefinition( 0x00000425, "et", "エストニア語" ),
            new LcidDefinition( 0x0000040C, "fr", "フランス語 (フランス)" ),
            new LcidDefinition( 0x0000080C, "fr-be", "フランス語 (ベルギー)" ),
            new LcidDefinition( 0x00000C0C, "fr-ca", "フランス語 (カナダ)" ),
            new LcidDefinition( 0x0000100C, "fr-ch", "フランス語 (スイス)" ),
            new LcidDefinition( 0x0000140C, "fr-lu", "フランス語 (ルクセンブルグ)" ),
            new LcidDefinition( 0x00000421, "in", "インドネシア語" ),
            new LcidDefinition( 0x00000410, "it", "イタリア語 (イタリア)" ),
            new LcidDefinition( 0x00000810, "it-ch", "イタリア語 (スイス)" ),
            new LcidDefinition( 0x00000436, "af", "アフリカーンス語" ),
            new LcidDefinition( 0x00003801, "ar-ae", "アラビア語 (U.A.E.)" ),
            new LcidDefinition( 0x00003C01, "ar-bh", "アラビア語 (バーレーン)" ),
            new LcidDefinition( 0x00001401, "ar-dz", "アラビア語 (アルジェリア)" ),
            new LcidDefinition( 0x00000C01, "ar-eg", "アラビア語 (エジプト)" ),
            new LcidDefinition( 0x00000801, "ar-iq", "アラビア語 (イラク)" ),
            new LcidDefinition( 0x00002C01, "ar-jo", "アラビア語 (ヨルダン)" ),
            new LcidDefinition( 0x00003401, "ar-kw", "アラビア語 (クウェート)" ),
            new LcidDefinition( 0x00003001, "ar-lb", "アラビア語 (レバノン)" ),
            new LcidDefinition( 0x00001001, "ar-ly", "アラビア語 (リビア)" ),
            new LcidDefinition( 0x00001801, "ar-ma", "アラビア語 (モロッコ)" ),
            new LcidDefinition( 0x00002001, "ar-om", "アラビア語 (オマーン)" ),
            new LcidDefinition( 0x00004001, "ar-qa", "アラビア語 (カタール)" ),
            new LcidDefinition( 0x00000401, "ar-sa", "アラビア語 (サウジアラビア)" ),
            new LcidDefinition( 0x00002801, "ar-sy", "アラビア語 (シリア)" ),
            new LcidDefinition( 0x00001C01, "ar-tn", "アラビア語 (チュニジア)" ),
            new LcidDefinition( 0x00002401, "ar-ye", "アラビア語 (イエメン)" ),
            new LcidDefinition( 0x00000423, "be", "ベラルーシ語" ),
            new LcidDefinition( 0x00000402, "bg", "ブルガリア語" ),
            new LcidDefinition( 0x00000403, "ca", "カタロニア語" ),
            new LcidDefinition( 0x00000405, "cs", "チェコ語" ),
            new LcidDefinition( 0x00000406, "da", "デンマーク語" ),
            new LcidDefinition( 0x0000042D, "eu", "バスク語" ),
            new LcidDefinition( 0x00000429, "fa", "ペルシャ語" ),
            new LcidDefinition( 0x0000040B, "fi", "フィンランド語" ),
            new LcidDefinition( 0x00000438, "fo", "フェロー語" ),
            new LcidDefinition( 0x0000043C, "gd", "ゲール語 (スコットランド)" ),
            new LcidDefinition( 0x0000040D, "he", "ヘブライ語" ),
            new LcidDefinition( 0x00000439, "hi", "ヒンズー語" ),
            new LcidDefinition( 0x0000041A, "hr", "クロアチア語" ),
            new LcidDefinition( 0x0000040E, "hu", "ハンガリー語" ),
            new LcidDefinition( 0x0000040F, "is", "アイスランド語" ),
            new LcidDefinition( 0x0000043D, "ji", "イディッシュ語" ),
            new LcidDefinition( 0x00000427, "lt", "リトアニア語" ),
            new LcidDefinition( 0x00000426, "lv", "ラトビア語" ),
            new LcidDefinition( 0x0000042F, "mk", "マケドニア語 (FYROM)" ),
            new LcidDefinition( 0x0000043E, "ms", "マレー語 (マレーシア)" ),
            new LcidDefinition( 0x0000043A, "mt", "マルタ語" ),
            new LcidDefinition( 0x00000413, "nl", "オランダ語" ),
            new LcidDefinition( 0x00000813, "nl-be", "オランダ語 (ベルギー)" ),
            new LcidDefinition( 0x00000414, "no", "ノルウェー語 (ブークモール)" ),
            new LcidDefinition( 0x00000415, "pl", "ポーランド語" ),
            new LcidDefinition( 0x00000816, "pt", "ポルトガル語 (ポルトガル)" ),
            new LcidDefinition( 0x00000416, "pt-br", "ポルトガル語 (ブラジル)" ),
            new LcidDefinition( 0x00000417, "rm", "レトロマン語" ),
            new LcidDefinition( 0x00000418, "ro", "ルーマニア語" ),
            new LcidDefinition( 0x00000818, "ro-mo", "ルーマニア語 (モルドバ)" ),
            new LcidDefinition( 0x00000419, "ru", "ロシア語" ),
            new LcidDefinition( 0x00000819, "ru-mo", "ロシア語 (モルドバ)" ),
            new LcidDefinition( 0x0000042E, "sb", "ソルビア語" ),
            new LcidDefinition( 0x0000041B, "sk", "スロバキア語" ),
            new LcidDefinition( 0x00000424, "sl", "スロベニア語" ),
            new LcidDefinition( 0x0000041C, "sq", "アルバニア語" ),
            new LcidDefinition( 0x00000C1A, "sr", "セルビア語 (キリル文字)" ),
            new LcidDefinition( 0x0000041D, "sv", "スウェーデン語" ),
            new LcidDefinition( 0x0000081D, "sv-fi", "スウェーデン語 (フィンランド)" ),
            new LcidDefinition( 0x00000430, "sx", "ソト語" ),
            new LcidDefinition( 0x00000432, "tn", "ツワナ語" ),
            new LcidDefinition( 0x0000041F, "tr", "トルコ語" ),
            new LcidDefinition( 0x00000431, "ts", "ツォンガ語" ),
            new LcidDefinition( 0x00000422, "uk", "ウクライナ語" ),
            new LcidDefinition( 0x00000420, "ur", "ウルドゥー語 (パキスタン)" ),
            new LcidDefinition( 0x00000434, "xh", "コーサ語" ),
            new LcidDefinition( 0x00000435, "zu", "ズールー語" ),
        };
        /// <summary>
        /// Linear search by LCID, so 0x0411 gives "ja". An LCID that is not listed returns null.
        /// </summary>
        static public string LcidLocaleName(uint lcid)
        {
            foreach (LcidDefinition lcidDef in LcidList)
            {
                if (lcidDef.Lcid == lcid)
                {
                    return lcidDef.LocaleName;
                }
            }

            return null;
        }


        /// <summary>
        /// Same scan as LcidLocaleName, but returns the Japanese display name, or null if the LCID
        /// is not listed.
        /// </summary>
        static public string LcidJapaneseName(uint lcid)
        {
            foreach (LcidDefinition lcidDef in LcidList)
            {
                if (lcidDef.Lcid == lcid)
                {
                    return lcidDef.JapaneseName;
                }
            }

            return null;
        }
        #endregion
        #endregion
    }

    public delegate void DelayEventHandler(object sender, EventArgs e);
    /// <summary>
    /// Runs the OnDelay handlers once on a separate thread after a fixed pause.
    /// </summary>
    public class DelayEvent
    {
        #region Properties
        private int DelayMillisecond;
        /// <summary>
        /// Created once in the constructor. A Thread can be started only once, so a second Delay
        /// call on the same instance throws ThreadStateException.
        /// </summary>
        private System.Threading.Thread Waiter;
        private object DelayObject;
        #endregion

        #region Delegates
        /// <summary>
        /// Raised on the worker thread, not the caller's, so handlers that touch WinForms controls
        /// must marshal back to the UI thread.
        /// </summary>
        public event DelayEventHandler OnDelay;
        #endregion

        public DelayEvent(int millisecond)
        {
            DelayMillisecond = millisecond;
            Waiter = new System.Threading.Thread(new System.Threading.ThreadStart(this.WaitFunc));
        }

        /// <summary>
        /// Stores the object later passed to handlers as sender and starts the wait. The handler
        /// list is read only after the pause, so subscribing during the wait still takes effect.
        /// </summary>
        public void Delay(object delay_object)
        {
            this.DelayObject = delay_object;
            Waiter.Start();
        }

        private void WaitFunc()
        {
            // Zero or negative delays skip sleeping and fire at once.
            if (0 < DelayMillisecond)
            {
                System.Threading.Thread.Sleep(DelayMillisecond);
            }

            if (null != OnDelay)
            {
                // The delay object goes in as sender and the EventArgs is null, so handlers must
                // not dereference e.
                OnDelay(DelayObject, null);
            }

            return;
        }
    }

    /// <summary>
    /// Identity encoder: Encode and Decode return their input unchanged. Derived classes can
    /// override both as a pair so that decoding reverses encoding.
    /// </summary>
    public class Encoder
    {
        public Encoder()
        {
        }

        public virtual string Encode(string from)
        {
            return from;
        }

        public virtual string Decode(string from)
        {
            return from;
        }
    }
}
