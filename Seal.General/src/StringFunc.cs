/*
 * Small string helpers that produce a hex MD5 digest of a string's UTF-8 bytes and a count of its
 * whitespace characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Linq;

namespace Seal.General
{
    public class StringFunc
    {
        /// <summary>
        /// 文字列のハッシュ値作成
        /// </summary>
        public static string StringHash(string from)
        {
            // String to byte[]
            byte[] byte_from = Encoding.UTF8.GetBytes(from);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Each of the 16 digest bytes becomes two lower-case hex digits, giving a 32-character
            // string.
            return string.Join("", md5.ComputeHash(byte_from).Select(x => string.Format("{0:x2}", x)));
        }

        /// <summary>
        /// 文字列内の空白文字の数を数える
        /// (break_first が true なら最初の空白文字で処理終了)
        /// </summary>
        public static int CountWhiteSpace(string token, bool break_first)
        {
            int results = 0;
            // For "a b\tc" this returns 2, or 1 when break_first is set, since the loop stops at
            // the first match.
            for (int i = 0; i < token.Length; i++)
            {
                if (char.IsWhiteSpace(token, i))
                {
                    results++;
                    if (break_first)
                    {
                        break;
                    }
                }
            }
            return results;
        }

    }
}
