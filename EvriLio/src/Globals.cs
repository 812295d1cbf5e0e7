using System.Text.RegularExpressions;

namespace EvriLio
{
    public static class Globals
    {
        /// <summary>
        /// Splits "Name &lt;mail&gt;", "Name (mail)" or a bare address into its parts. Returns false
        /// when no mail address is found.
        /// </summary>
        public static bool getNameAndAddr(string from, out string mail, out string name)
        {
            mail = null;
            name = null;
            if (string.IsNullOrEmpty(from))
            {
                return false;
            }
            Match m = Regex.Match(from.Trim(), @"^(.*?)\s*[<(]\s*([^<>()\s]+@[^<>()\s]+)\s*[>)]$");
            if (m.Success)
            {
                name = m.Groups[1].Value.Trim().Trim('"');
                mail = m.Groups[2].Value;
            }
            else
            {
                mail = from.Trim();
                name = "";
            }
            return Seal.General.Common.IsMailAddress(mail);
        }
    }
}
