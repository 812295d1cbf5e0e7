using System.Text.RegularExpressions;

namespace Seal.General
{
    /// <summary>
    /// Practical check of a mail address: dot-atom local part, '@', a domain of two or more labels.
    /// </summary>
    public class IsEMail
    {
        const string atom = @"[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+";
        const string label = @"[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?";

        static readonly Regex regAddress = new Regex(
            "^" + atom + @"(?:\." + atom + ")*@(?:" + label + @"\.)+" + label + "$",
            RegexOptions.CultureInvariant);

        public IsEMail()
        {
        }

        public bool IsEmailValid(string address)
        {
            if (string.IsNullOrEmpty(address) || 254 < address.Length)
            {
                return false;
            }

            int at = address.LastIndexOf('@');
            if (at < 1 || 64 < at)
            {
                return false;
            }

            return regAddress.IsMatch(address);
        }
    }
}
