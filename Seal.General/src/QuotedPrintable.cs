/*
 * Converts between text and Quoted-Printable form: Encode turns a string into bytes with the
 * caller's Encoding and escapes them in encode, while Decode unescapes the text in decode and
 * turns the bytes back into a string. Apart from a null encoding, failures are caught, the static
 * ErrorMessage is set to the exception's message and null is returned. ErrorMessage is shared by
 * all calls and never cleared on success, so it is only meaningful right after a null result. Both
 * public methods pass false for the header flag, so only the body rules run through them.
 */
using System;
using System.IO;
using System.Text;

namespace Seal.General
{
    public class QuotedPrintable
    {
        /// <summary>
        /// Maps a nibble 0–15 to its upper-case hex digit; encode indexes it with a byte's high and
        /// low four bits, so 0x3D gives '3' and 'D'.
        /// </summary>
        private static readonly byte[] hexChars = new byte[]
            {
                (byte)'0', (byte)'1', (byte)'2', (byte)'3',
                (byte)'4', (byte)'5', (byte)'6', (byte)'7',
                (byte)'8', (byte)'9', (byte)'A', (byte)'B',
                (byte)'C', (byte)'D', (byte)'E', (byte)'F'
            };

        // エラー・メッセージ
        public static string ErrorMessage { get; private set; }

        /// <summary>
        /// 指定の文字列を Quoted-Printable 形式にエンコードした文字列を返す
        /// (文字列は、指定エンコード形式でバイト配列化され、
        /// Quoted-Printable 形式へエンコードされます)
        /// </summary>
        /// <param name="quoteString">文字列</param>
        /// <param name="encoding">エンコード形式</param>
        /// <returns>エンコードした文字列</returns>
        public static string Encode(string quoteString, Encoding encoding)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }

            string result = null;
            try
            {
                // A null quoteString makes GetBytes throw ArgumentNullException, which the catch
                // below turns into a null result.
                result = encode(encoding.GetBytes(quoteString), false);
            }
            catch (Exception ex)
            {
                result = null;
                ErrorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// バイト配列を Quoted-Printable 形式の文字列にエンコードする
        /// </summary>
        /// <param name="quoteBytes">バイト配列</param>
        /// <param name="quoteHeader">ヘッダー向けエンコードか</param>
        /// <returns>エンコードした文字列</returns>
        private static string encode(byte[] quoteBytes, bool quoteHeader)
        {
            if (quoteBytes == null)
            {
                throw new ArgumentNullException("quoteBytes");
            }

            string result = null;

            // Each byte becomes at most three characters plus occasional soft breaks, so four
            // bytes per input byte is a sufficient initial capacity.
            using (MemoryStream work = new MemoryStream(quoteBytes.Length * 4))
            {
                try
                {
                    int linecount = 0;

                    foreach (byte b in quoteBytes)
                    {
                        // In body mode a line is broken once more than 72 characters are written;
                        // since a byte adds at most 3, a line holds at most 75 characters plus the
                        // closing '='.
                        if (!quoteHeader && 76 - 4 < linecount)
                        {
                            bool blank = false;
                            work.WriteByte((byte)'=');
                            work.WriteByte((byte)'\x0D');
                            work.WriteByte((byte)'\x0A');
                            linecount = 0;
                            // A tab or space starting the new line is written as =09 or =20 and
                            // counted as 3; continue skips the normal handling so it is not
                            // written twice.
                            if (b == (byte)'\x09' || b == (byte)'\x20')
                            {
                                work.WriteByte((byte)'=');
                                work.WriteByte(hexChars[(b & 0xF0) >> 4]);
                                work.WriteByte(hexChars[(b & 0x0F)]);
                                linecount = 3;
                                blank = true;
                            }

                            if (blank)
                            {
                                continue;
                            }
                        }

                        bool converted = false;
                        // Tab, space, '?' and '_' are escaped only in header mode, '=' always, and
                        // other bytes below 0x21 or above 0x7F always; so in body mode CR, LF and
                        // non-ASCII bytes are escaped but tab and space are not.
                        switch (b)
                        {
                            case (byte)'\x09':
                            case (byte)'\x20':
                            case (byte)'?':
                            case (byte)'_':
                                converted = quoteHeader;
                                break;
                            case (byte)'=':
                                converted = true;
                                break;
                            default:
                                converted = (b < (byte)'\x21'
                                    || (byte)'\x7F' < b);
                                break;
                        }
                        // For example, the UTF-8 bytes C3 A9 of 'é' become =C3=A9 and '=' becomes
                        // =3D, each adding 3 to linecount.
                        if (converted)
                        {
                            work.WriteByte((byte)'=');
                            work.WriteByte(hexChars[(b & 0xF0) >> 4]);
                            work.WriteByte(hexChars[(b & 0x0F)]);
                            linecount += 3;
                        }
                        else
                        {
                            work.WriteByte(b);
                            ++linecount;
                        }
                    }

                    // Every byte written is ASCII, so decoding as ASCII gives the encoded text
                    // exactly.
                    result = Encoding.ASCII.GetString(work.ToArray());
                }
                catch (Exception ex)
                {
                    result = null;
                    ErrorMessage = ex.Message;
                }
            }

            return result;
        }

        /// <summary>
        /// Quoted-Printable 形式の文字列を指定のエンコード形式でデコードする
        /// </summary>
        /// <param name="quotedString">文字列</param>
        /// <param name="encoding">エンコード形式</param>
        /// <returns>デコードした文字列</returns>
        public static string Decode(string quotedString, Encoding encoding)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }

            string result = null;
            try
            {
                // A null quotedString makes decode throw, and a failure inside decode returns null
                // after setting ErrorMessage; either way this method returns null.
                byte[] data = decode(quotedString, false);
                result = (data == null) ? null : encoding.GetString(data);
            }
            catch (Exception ex)
            {
                result = null;
                ErrorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Quoted-Printable 形式の文字列をエンコードされる前の状態の
        /// バイト配列に戻す
        /// </summary>
        /// <param name="quotedString">文字列</param>
        /// <param name="dequoteHeader">ヘッダー向けデコードか</param>
        /// <returns>デコードされた状態のバイト配列</returns>
        private static byte[] decode(string quotedString, bool dequoteHeader)
        {
            if (quotedString == null)
            {
                throw new ArgumentNullException("quotedString");
            }

            byte[] result = null;

            // Each input character yields at most one byte, so the input length is a sufficient
            // initial capacity.
            using (MemoryStream work = new MemoryStream(quotedString.Length))
            {
                try
                {
                    // words holds an escape in progress, with '=' at index 0 and the next two
                    // characters after it; wordsPtr counts how many are held, and 0 means plain
                    // text.
                    byte[] words = new byte[3];
                    int wordsPtr = 0;

                    foreach (char ch in quotedString.ToCharArray())
                    {
                        byte b = (byte)ch;

                        if (wordsPtr == 0)
                        {
                            if (b == (byte)'=')
                            {
                                words[wordsPtr++] = b;
                            }
                            else if (dequoteHeader && b == (byte)'_')
                            {
                                work.WriteByte((byte)'\x20');
                            }
                            else
                            {
                                work.WriteByte(b);
                            }
                        }
                        else
                        {
                            words[wordsPtr++] = b;
                        }

                        // Once three characters are held the escape is resolved; every branch
                        // resets wordsPtr so the following character is read as plain text or as a
                        // new escape.
                        if (wordsPtr == 3)
                        {
                            // ソフト改行判定
                            if ((words[1] == (byte)'\x0D')
                                && (words[2] == (byte)'\x0A'))
                            {
                                wordsPtr = 0;
                            }
                            else if ((words[1] == (byte)'\x0D')
                                || (words[1] == (byte)'\x0A'))
                            {
                                // After '=' plus a bare CR or LF the break is dropped; a third
                                // character '=' stays in words[0] and opens a new escape, and
                                // anything else is written literally, so "=\nA" gives "A".
                                if (words[2] == (byte)'=')
                                {
                                    wordsPtr = 1;
                                }
                                else
                                {
                                    work.WriteByte(words[2]);
                                    wordsPtr = 0;
                                }
                            }
                            else
                            {
                                // Two hex digits in either case are shifted in high nibble first,
                                // so "=3d" and "=3D" both give 0x3D; any other character throws
                                // FormatException and the whole result becomes null.
                                byte value = 0x00;
                                for (int valuePtr = 1; valuePtr < 3; ++valuePtr)
                                {
                                    value <<= 4;
                                    if ((byte)'0' <= words[valuePtr] && words[valuePtr] <= (byte)'9')
                                    {
                                        value |= (byte)(words[valuePtr] - (byte)'0');
                                    }
                                    else if ((byte)'A' <= words[valuePtr] && words[valuePtr] <= (byte)'F')
                                    {
                                        value |= (byte)(words[valuePtr] - (byte)'A' + 10);
                                    }
                                    else if ((byte)'a' <= words[valuePtr] && words[valuePtr] <= (byte)'f')
                                    {
                                        value |= (byte)(words[valuePtr] - (byte)'a' + 10);
                                    }
                                    else
                                    {
                                        throw new System.FormatException("incorrect form");
                                    }
                                }
                                work.WriteByte(value);
                                wordsPtr = 0;
                            }
                        }
                    }

                    // An escape still incomplete at the end of the input, such as a trailing '=',
                    // is dropped without error.
                    result = work.ToArray();
                }
                catch (Exception ex)
                {
                    result = null;
                    ErrorMessage = ex.Message;
                }
            }

            return result;
        }

    }
}
