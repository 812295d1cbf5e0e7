/*
 * Unit tests for the shared helper library: text encodings and ciphers, string, path and number
 * helpers, name and address checks, and the logger. Each case pins a helper's result for chosen
 * inputs, including edge cases such as a wrong key, unreadable input, a negative size or a missing
 * file. Tests that touch the disk make a uniquely named folder under the system temp path through
 * NewTempFolder and delete it at the end.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Seal.General;
using Seal.Slogger;
using Seal.Win32;
using Xunit;

namespace EvriLio.Tests
{
    public class SealGeneralTests
    {
        static string NewTempFolder()
        {
            // A GUID in N format gives every test its own folder, so runs do not share files.
            string folder = Path.Combine(Path.GetTempPath(), "evrilio-sg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void QuotedPrintable_EscapesAndBreaksLines_AndRoundTrips()
        {
            // Each UTF-8 byte of a non-ASCII character and the "=" sign become =XX escapes, while
            // plain letters and blanks stay as they are.
            Assert.StartsWith("=E6=97=A5=E6=9C=AC=E8=AA=9E a=3Db ", QuotedPrintable.Encode("日本語 a=b ", Encoding.UTF8));
            // a blank and an escaped byte where the line is full
            foreach (string text in new[] { "日本語 a=b " + new string('x', 100), new string('x', 74) + " tail", "x" + new string('é', 40) })
            {
                // Each input forces a soft break at a different spot: after a long run of ASCII,
                // with a blank right at the line limit, and amid é characters that each encode to
                // six characters whose escapes must not be split. Every line must stay within 76
                // characters, and decoding must give the text back.
                string encoded = QuotedPrintable.Encode(text, Encoding.UTF8);
                Assert.All(encoded.Split(new[] { "\r\n" }, StringSplitOptions.None), line => Assert.True(line.Length <= 76));
                Assert.Equal(text, QuotedPrintable.Decode(encoded, Encoding.UTF8));
            }
        }

        [Fact]
        public void RC4_WithHexKey_MatchesReferenceAndReverses()
        {
            // bin2hex writes two hex digits per character, so the six-character key becomes twelve
            // digits; the true flag has the key read as hex.
            string key = RC4.bin2hex("secret");
            string cipher = RC4.Encrypt(key, "Hello", true);

            Assert.Equal("736563726574", key);
            // The cipher text is compared in hex because it may hold any byte value; Decrypt with
            // the same key and flag restores the plain text.
            Assert.Equal("a553be70ed", RC4.bin2hex(cipher));
            Assert.Equal("Hello", RC4.Decrypt(key, cipher, true));
        }

        [Fact]
        public void EncryptString_RoundTrips_AndWrongPasswordGivesEmpty()
        {
            // Decrypting with another key, or text that is not Base64, returns an empty string
            // instead of throwing.
            string encrypted = Common.EncryptString("設定 <xml/>", "key 1");

            Assert.Equal("設定 <xml/>", Common.DecryptString(encrypted, "key 1"));
            Assert.Equal("", Common.DecryptString(encrypted, "key 2"));
            Assert.Equal("", Common.DecryptString("not base64!", "key 1"));
        }

        [Fact]
        public void Base64UrlEncoder_IsFileNameSafe_AndRoundTrips()
        {
            Seal.General.Encoder encoder = new Base64UrlEncoder();

            // Standard Base64 of this text holds / and + and ends in padding; the URL-safe form
            // uses _ and - and drops the padding, so the result can be a file name.
            Assert.Equal("PDw_Pz8-Pg", encoder.Encode("<<???>>"));
            Assert.Equal("<<???>>", encoder.Decode("PDw_Pz8-Pg"));
            Assert.Equal("日本語 a", encoder.Decode(encoder.Encode("日本語 a")));
        }

        [Theory]
        [InlineData("Hello, world", 20127, 20127)]
        [InlineData("日本語のテキストです", 65001, 65001)]
        [InlineData("日本語のテキストです", 932, 932)]
        [InlineData("日本語のテキストです", 51932, 51932)]
        [InlineData("日本語のテキストです", 50220, 50220)]
        [InlineData("Hello", 1200, 1200)]
        public void DiscermEncoding_DetectsEncoding(string text, int codePage, int expected)
        {
            // Each text is encoded in the given code page and detection must name that same page:
            // 20127 ASCII, 65001 UTF-8, 932 Shift-JIS, 51932 EUC-JP, 50220 ISO-2022-JP, 1200
            // UTF-16LE.
            byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(text);

            Assert.Equal(expected, Common.DiscermEncoding(bytes).CodePage);
        }

        [Theory]
        [InlineData(@"C:\work\setup.EXE", true)]
        [InlineData("report.txt", false)]
        [InlineData("README", false)]
        public void CheckFileExecutable_ByExtension(string file, bool expected)
        {
            // Only the extension decides: upper-case .EXE counts, and a name with no extension
            // does not.
            Assert.Equal(expected, Common.CheckFileExecutable(file));
        }

        [Fact]
        public void ShellErrorFileName_RetractAndRestore()
        {
            // The name mixes Japanese characters, a blank and brackets; retract renames the file
            // to its Base64URL-encoded name in the same folder, and restore decodes it back.
            string folder = NewTempFolder();
            string file = Path.Combine(folder, "見積書 (第2版).xlsx");
            File.WriteAllText(file, "data");

            string changed = null;
            Assert.True(Common.RetractShellErrorFileName(file, ref changed));
            Assert.Equal(Path.Combine(folder, new Base64UrlEncoder().Encode("見積書 (第2版).xlsx")), changed);
            Assert.False(File.Exists(file));

            string restored = null;
            Assert.True(Common.RestoreShellErrorFileName(changed, ref restored));
            Assert.Equal(file, restored);
            Assert.Equal("data", File.ReadAllText(restored));

            // A file that does not exist cannot be retracted, so false is returned.
            Assert.False(Common.RetractShellErrorFileName(Path.Combine(folder, "missing.txt"), ref changed));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Lcid_LooksUpNames()
        {
            // 1041 maps to "ja" and 1033 to a Japanese name for U.S. English; 0x7F, the invariant
            // locale, has no locale name and gives null.
            Assert.Equal("ja", Common.LcidLocaleName(1041));
            Assert.Equal("英語 (U.S.)", Common.LcidJapaneseName(1033));
            Assert.Null(Common.LcidLocaleName(0x7F));
        }

        [Theory]
        [InlineData("Taro", "taro@example.com", "Taro (taro@example.com)", "Taro")]
        [InlineData("Taro (taro@example.com)", "other@example.com", "Taro (taro@example.com)", "Taro")]
        [InlineData("Taro (not an address)", "taro@example.com", "Taro (not an address) (taro@example.com)", "Taro (not an address)")]
        [InlineData("", "taro@example.com", "taro@example.com", "")]
        [InlineData(null, "taro@example.com", "taro@example.com", null)]
        public void BuildDisplayName_KeepsOrComposes(string name, string mail, string expected, string expectedNamePart)
        {
            string name_part = null;

            // A name already ending in a parenthesised address is kept whatever the mail argument,
            // and name_part drops that address; otherwise the address is appended in brackets. An
            // empty or null name gives the bare address and leaves name_part as given.
            Assert.Equal(expected, Common.BuildDisplayName(name, mail, ref name_part));
            Assert.Equal(expectedNamePart, name_part);
        }

        [Theory]
        [InlineData("first.last+tag@mail.example.co.jp", true)]
        [InlineData("no-at.example.com", false)]
        [InlineData("a..b@example.com", false)]
        [InlineData("user@localhost", false)]
        public void IsMailAddress(string address, bool expected)
        {
            // Doubled dots and a domain with no dot are refused, while plus tags and many-level
            // domains pass.
            Assert.Equal(expected, Common.IsMailAddress(address));
        }

        [Fact]
        public void CreateVersionFromString_TakesFourNumbers()
        {
            // Missing parts become 0, parts past the fourth are dropped, and text with no number
            // gives 0.0.0.0.
            Assert.Equal(new Version(2, 1, 7, 0), Common.CreateVersionFromString("2.1.7"));
            Assert.Equal(new Version(1, 2, 3, 4), Common.CreateVersionFromString("1.2.3.4.5"));
            Assert.Equal(new Version(0, 0, 0, 0), Common.CreateVersionFromString("Hello"));
        }

        [Fact]
        public void SizeSuffix_ScalesBy1024()
        {
            string unit = null;
            double value = 0;

            // 5,000,000 / 1024 / 1024 ≈ 4.77, and one decimal place gives 4.8 MB; a negative size
            // returns false.
            Assert.True(Common.SizeSuffix(5000000, ref unit, ref value, 1));
            Assert.Equal("MB", unit);
            Assert.Equal(4.8, value);
            Assert.False(Common.SizeSuffix(-1, ref unit, ref value));
        }

        [Theory]
        [InlineData("12", true, 12)]
        [InlineData(" -7 ", true, -7)]
        [InlineData("-0", false, 0)]
        [InlineData("x1", false, 0)]
        public void StringToInteger(string text, bool expected, int expectedValue)
        {
            int value = 0;

            // Blanks around the number and a sign are accepted, yet "-0" is refused; on refusal
            // value is left at 0.
            Assert.Equal(expected, Common.StringToInteger(ref value, text));
            Assert.Equal(expectedValue, value);
        }

        [Fact]
        public async System.Threading.Tasks.Task CreatePostContent_NamesFieldsAfterLambdaParameters()
        {
            string product = "EvriLio";
            string empty = "";
            // Each field takes its name from the lambda's parameter and its value from what it
            // returns; the field with an empty value is left out, and the number is written as its
            // digits.
            FormUrlEncodedContent content = Common.CreatePostContent(product_key => product, code => empty, time => 20240101);

            Assert.Equal("product_key=EvriLio&time=20240101", await content.ReadAsStringAsync());
        }

        [Fact]
        public void StringFunc_HashAndWhiteSpace()
        {
            Assert.Equal("8b1a9953c4611296a827abf8c47804d7", StringFunc.StringHash("Hello"));
            // With false the two blanks and the tab are all counted; with true only one of them
            // is.
            Assert.Equal(3, StringFunc.CountWhiteSpace("a b\tc d", false));
            Assert.Equal(1, StringFunc.CountWhiteSpace("a b\tc d", true));
        }

        [Fact]
        public void Net_IPAddressToUInt32()
        {
            Assert.Equal(0xC0A80001u, Net.IPAddresToUInt32(IPAddress.Parse("192.168.0.1")));
        }

        [Theory]
        [InlineData(null, @"C:\work", "a", "zip", @"C:\work\a.zip")]
        [InlineData("D:", @"\work\", "a", ".zip", @"D:\work\a.zip")]
        [InlineData(null, "", "a.png", null, "a.png")]
        public void WinFunc_MakePath(string drive, string dir, string fname, string ext, string expected)
        {
            // A missing dot before the extension is added, a directory's trailing separator is not
            // doubled, and a null extension leaves the name as it is.
            Assert.Equal(expected, WinFunc.MakePath(drive, dir, fname, ext));
        }

        [Fact]
        public void SubstituteDrive_WithoutDriveLettersUsesTheFolder()
        {
            string folder = NewTempFolder();
            // The returned path drops the trailing backslash, DriveNumber stays 0 and remove(0)
            // returns false.
            SubstituteDrive sd = new SubstituteDrive(folder + "\\");

            Assert.Equal(folder, sd.substituteDrive());
            Assert.Equal(0, sd.DriveNumber);
            Assert.False(sd.remove(sd.DriveNumber));
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Exposes only a Handle property with a fixed value, enough for OfficeWin32Window to read.
        /// </summary>
        class WindowWithHandle { public IntPtr Handle => new IntPtr(42); }

        [Fact]
        public void OfficeWin32Window_TakesTheWindowHandle()
        {
            // An object without a Handle property gives IntPtr.Zero rather than an error.
            Assert.Equal(new IntPtr(42), new OfficeWin32Window(new WindowWithHandle()).Handle);
            Assert.Equal(IntPtr.Zero, new OfficeWin32Window(new object()).Handle);
        }

        [Fact]
        public void SscLogger_WritesAtOrAboveLevel_AndNeverThrows()
        {
            string folder = NewTempFolder();
            string file = Path.Combine(folder, "logs", "addin.log");
            // The logs subfolder does not exist yet, so the first write has to create it before
            // the file can be read below.
            SscLogger logger = new SscLogger(file);

            logger.debugLog("d");
            logger.traceLog("t");
            logger.warningLog("w");
            logger.errorLog("e");
            logger.Level = ELogLevel.NONE;
            logger.errorLog("hidden");

            // At the constructor's level debug and trace lines are dropped while warning and error
            // are kept; setting Level to NONE then hides errors too.
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("[WARNING] w", lines[0]);
            Assert.EndsWith("[ERROR] e", lines[1]);

            // Giving a folder as the log file must not throw; the test passes by reaching the next
            // line.
            new SscLogger(folder, ELogLevel.DEBUG).errorLog("into a folder");
            Directory.Delete(folder, true);
        }
    }
}
