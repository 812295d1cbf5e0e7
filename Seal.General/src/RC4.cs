/*
 * Implements the RC4 stream cipher on strings, treating each char as one code page 1252 byte on
 * both input and output. Encrypt schedules a 256-entry permutation from the password, which pack
 * can first turn from hex into bytes, and XORs each data byte with the keystream; since that XOR
 * undoes itself, Decrypt just calls Encrypt.
 */
using System;
using System.Text;

namespace Seal.General
{
    public class RC4
    {
        private static int ord(char ch)
        {
            return Encoding.GetEncoding(1252).GetBytes(ch.ToString())[0];
        }

        private static char chr(int i)
        {
            byte[] bytes = new byte[1];
            bytes[0] = (byte)i;
            string str = Encoding.GetEncoding(1252).GetString(bytes);
            return str[0];
        }
        private static string pack(string packtype, string datastring)
        {
            int pos_arg;
            int pos_result;

            int datalength;
            int bytelength;

            char[] eachdata = new char[2];
            string eachString;

            datalength = datastring.Length;
            bytelength = datalength / 2 + datalength % 2;

            var result = new byte[bytelength];

            pos_result = 0;
            for (pos_arg = 0; pos_arg < datalength; pos_arg += 2)
            {
                eachdata[0] = datastring[pos_arg];

                // An odd final digit is padded with '0', so "abc" gives the bytes 0xAB and 0xC0,
                // matching bytelength 3 / 2 + 1 = 2.
                if (datalength - pos_arg == 1)
                {
                    eachdata[1] = '0';
                }
                else
                {
                    eachdata[1] = datastring[pos_arg + 1];
                }

                eachString = new string(eachdata, 0, 2);

                // エンコードがANSI以外の場合はここでエラーが発生する
                try
                {
                    result[pos_result++] = byte.Parse(eachString, System.Globalization.NumberStyles.HexNumber);
                }
                catch (Exception)
                {
                }
            }

            return Encoding.GetEncoding(1252).GetString(result);
        }

        /// <summary>
        /// Writes two lower-case hex digits per code page 1252 byte, so "A" gives "41".
        /// </summary>
        public static string bin2hex(string bindata)
        {
            int i;
            byte[] bytes = Encoding.GetEncoding(1252).GetBytes(bindata);
            string x = "";
            for (i = 0; i < bytes.Length; i++)
            {
                x = x + bytes[i].ToString("x2");
            }
            return x;
        }

        public static string Encrypt(string pwd, string data, bool ispwdHex)
        {
            if (ispwdHex)
            {
                pwd = pack("H*", pwd);
            }
            int a, i, j, len_pwd, len_data, k;
            // pwd must not be empty, since key[i] indexes it modulo its length; a short password
            // is repeated to fill all 256 key slots.
            len_pwd = pwd.Length;
            len_data = data.Length;
            int[] key = new int[256], box = new int[256];
            byte[] cipher = new byte[data.Length];
            for (i = 0; i < 256; i++)
            {
                key[i] = ord(pwd[i % len_pwd]);
                box[i] = i;
            }
            // box starts as the identity 0–255 and is only ever swapped, so it stays a
            // permutation; key decides which slots swap.
            for (j = i = 0; i < 256; i++)
            {
                j = (j + box[i] + key[i]) % 256;
                k = box[i];
                box[i] = box[j];
                box[j] = k;
            }
            // Each step advances a, moves j, swaps those two slots and XORs box[(box[a] + box[j])
            // % 256] into one data byte, so the output is as long as the input.
            for (a = j = i = 0; i < len_data; i++)
            {
                a = (a + 1) % 256;
                j = (j + box[a]) % 256;
                k = box[a];
                box[a] = box[j];
                box[j] = k;
                int t = box[(box[a] + box[j]) % 256];
                cipher[i] = (byte)(ord(data[i]) ^ t);
            }
            return Encoding.GetEncoding(1252).GetString(cipher);
        }

        public static string Decrypt(string pwd, string data, bool ispwdHex)
        {

            return Encrypt(pwd, data, ispwdHex);
        }
    }
}
