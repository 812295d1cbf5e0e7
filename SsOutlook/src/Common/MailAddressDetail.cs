using System;
using System.Collections.Generic;
using SsOutlook;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsCommon
{
	/// <summary>One recipient address, and whether it lies inside the user's own group domains.</summary>
	public class MailAddressDetail
	{
		public string Mail { get; }
		public string Name { get; }
		public string Domain { get; }
		private readonly bool _family;

		/// <param name="mail">the address; when empty it is taken from address ("Name &lt;address&gt;" or an address), else from the entry</param>
		/// <param name="outside_domains">a domain outside the groups is added to it once</param>
		public MailAddressDetail(AddinLogic logic, string mail, string name, string address, Outlook.AddressEntry entry,
			List<string> group_domains, ref List<string> outside_domains)
		{
			if (string.IsNullOrEmpty(mail) || mail.IndexOf('@') < 0)
			{
				mail = address_part(address);
			}
			if ((string.IsNullOrEmpty(mail) || mail.IndexOf('@') < 0) && entry != null)
			{
				try
				{
					mail = entry.Address;
				}
				catch (Exception e)
				{
					logic?.ErrorLog("MailAddressDetail " + e.Message);
				}
			}
			Mail = mail ?? "";
			Name = string.IsNullOrEmpty(name) ? Mail : name;
			int at = Mail.LastIndexOf('@');
			Domain = at < 0 ? "" : Mail.Substring(at + 1).Trim().ToLowerInvariant();
			_family = in_groups(Domain, group_domains);
			if (!_family && Domain.Length != 0)
			{
				if (outside_domains == null)
				{
					outside_domains = new List<string>();
				}
				if (!outside_domains.Contains(Domain))
				{
					outside_domains.Add(Domain);
				}
			}
		}

		/// <summary>The domain is one of the group domains or a subdomain of one.</summary>
		public bool isFamily()
		{
			return _family;
		}

		private static bool in_groups(string domain, List<string> group_domains)
		{
			if (domain.Length == 0 || group_domains == null)
			{
				return false;
			}
			foreach (string group in group_domains)
			{
				string g = (group ?? "").Trim().TrimStart('@', '.').ToLowerInvariant();
				if (g.Length != 0 && (domain == g || domain.EndsWith("." + g, StringComparison.Ordinal)))
				{
					return true;
				}
			}
			return false;
		}

		private static string address_part(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			int lt = text.LastIndexOf('<');
			int gt = text.LastIndexOf('>');
			return 0 <= lt && lt < gt ? text.Substring(lt + 1, gt - lt - 1).Trim() : text.Trim();
		}
	}
}
