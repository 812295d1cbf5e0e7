/*
 * Passes a text and a password from the command line through Seal.General's encoders and ciphers,
 * printing each result beside what the matching decode call gives back for it. It then prints what
 * the library's display-name, locale-name, version and size helpers return for fixed sample
 * inputs. The calls share no state except name_part, which the two BuildDisplayName calls pass
 * along in order.
 */
using System;
using System.Text;
using Seal.General;

namespace SealGeneralExample
{
    /// <summary>
    /// Prints what a caller gets back from some public calls of Seal.General for a text and a password.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Exits with 1 and the usage line when there are fewer than two arguments or the
            // password is empty. An empty text is still accepted.
            if (args.Length < 2 || args[1].Length == 0)
            {
                Console.Error.WriteLine("usage: SealGeneral.exe <text> <password>");
                return 1;
            }
            // The false argument asks for a UTF-8 encoding without a byte-order mark, so
            // characters outside ASCII print as UTF-8.
            Console.OutputEncoding = new UTF8Encoding(false);
            string text = args[0];
            string password = args[1];

            Console.WriteLine("text: " + text);
            Console.WriteLine("password: " + password);

            string qp = QuotedPrintable.Encode(text, Encoding.UTF8);
            Console.WriteLine("QuotedPrintable.Encode(text, UTF-8): " + qp);
            Console.WriteLine("QuotedPrintable.Decode(that, UTF-8): " + QuotedPrintable.Decode(qp, Encoding.UTF8));

            // The RC4 key is the password run through bin2hex. The ciphertext is printed through
            // bin2hex too, but Decrypt is handed the raw cipher string, not its hex form.
            string key = RC4.bin2hex(password);
            string cipher = RC4.Encrypt(key, text, true);
            Console.WriteLine("RC4 (works on code page 1252 characters; any other becomes '?')");
            Console.WriteLine("RC4 key = RC4.bin2hex(password): " + key);
            Console.WriteLine("RC4.Encrypt(key, text, true), as hex: " + RC4.bin2hex(cipher));
            Console.WriteLine("RC4.Decrypt(key, that, true): " + RC4.Decrypt(key, cipher, true));

            string encrypted = Common.EncryptString(text, password);
            Console.WriteLine("Common.EncryptString(text, password): " + encrypted);
            Console.WriteLine("Common.DecryptString(that, password): " + Common.DecryptString(encrypted, password));
            // Decrypting with the password plus "x" shows what DecryptString returns for a wrong
            // password. The surrounding quotes make an empty result visible.
            Console.WriteLine("Common.DecryptString(that, password + \"x\"): \"" + Common.DecryptString(encrypted, password + "x") + "\"");

            Base64UrlEncoder b64 = new Base64UrlEncoder();
            string url = b64.Encode(text);
            Console.WriteLine("Base64UrlEncoder.Encode(text): " + url);
            Console.WriteLine("Base64UrlEncoder.Decode(that): " + b64.Decode(url));

            // name_part starts as null and goes by ref into both calls, so the second call sees
            // whatever the first left in it. Swapping the two calls changes both printed lines.
            string name_part = null;
            string display = Common.BuildDisplayName(text, "user@example.com", ref name_part);
            Console.WriteLine("Common.BuildDisplayName(text, \"user@example.com\"): " + display + "  name part: " + name_part);
            string again = Common.BuildDisplayName(display, "other@example.com", ref name_part);
            Console.WriteLine("Common.BuildDisplayName(that, \"other@example.com\"): " + again + "  name part: " + name_part);

            // Looks up the LCIDs 1041 (ja-JP) and 1033 (en-US) with both name helpers.
            foreach (uint lcid in new uint[] { 1041, 1033 })
            {
                Console.WriteLine("Common.LcidLocaleName({0}): {1}  LcidJapaneseName({0}): {2}", lcid, Common.LcidLocaleName(lcid), Common.LcidJapaneseName(lcid));
            }

            // The user's text, a three-part version and a five-part version each go to
            // CreateVersionFromString, to show how it handles each case.
            foreach (string version in new[] { text, "2.1.7", "1.2.3.4.5" })
            {
                Console.WriteLine("Common.CreateVersionFromString(\"{0}\"): {1}", version, Common.CreateVersionFromString(version));
            }

            // bytes is the UTF-8 length of text, so "héllo" gives 6. This size, 1536 and 5000000
            // each go through SizeSuffix with one decimal. The unit and value come back through
            // the ref arguments.
            long bytes = Encoding.UTF8.GetByteCount(text);
            foreach (long size in new[] { bytes, 1536L, 5000000L })
            {
                string unit = null;
                double value = 0;
                Common.SizeSuffix(size, ref unit, ref value, 1);
                Console.WriteLine("Common.SizeSuffix({0}, 1 decimal): {1} {2}", size, value, unit);
            }
            return 0;
        }
    }
}
