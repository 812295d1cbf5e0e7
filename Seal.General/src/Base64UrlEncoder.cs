using System;
using System.Text;

namespace Seal.General
{
    /// <summary>
    /// URL- and file-name-safe Base64 (RFC 4648 section 5) of the text's UTF-8 bytes, without '=' padding.
    /// </summary>
    public class Base64UrlEncoder : Encoder
    {
        public Base64UrlEncoder()
        {
        }

        public override string Encode(string from)
        {
            if (from == null)
            {
                return null;
            }

            string base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(from));
            return base64.TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Throws FormatException when the text is not Base64url.
        /// </summary>
        public override string Decode(string from)
        {
            if (from == null)
            {
                return null;
            }

            string base64 = from.Replace('-', '+').Replace('_', '/');
            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
            }

            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
