/*
 * Snapshots the Outlook session's accounts as plain records of SMTP address, display name and
 * delivery-store id. Later code can then map a store back to its account without further COM
 * calls.
 */
using System;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
	/// <summary>One of the session's mail accounts.</summary>
	public class AccountInformation
	{
		public string SmtpAddress { get; }
		public string DisplayName { get; }
		/// <summary>The account's delivery store.</summary>
		public string StoreID { get; }

		public AccountInformation(string smtp_address, string display_name, string store_id)
		{
			SmtpAddress = smtp_address;
			DisplayName = display_name;
			StoreID = store_id;
		}
	}

	public class AccountInformationList : List<AccountInformation>
	{
		public AccountInformationList()
		{
		}

		/// <summary>The session's accounts.</summary>
		public AccountInformationList(Outlook.NameSpace session)
		{
			if (session == null)
			{
				return;
			}
			foreach (Outlook.Account account in session.Accounts)
			{
				string store_id = null;
				try
				{
					// Reading the delivery store can throw for some accounts; such an account is
					// still listed, with a null StoreID.
					store_id = account.DeliveryStore?.StoreID;
				}
				catch (Exception)
				{
				}
				Add(new AccountInformation(account.SmtpAddress, account.DisplayName, store_id));
			}
		}

		/// <summary>The account whose delivery store it is; null when none.</summary>
		public AccountInformation GetAccountForStore(string store_id)
		{
			// Returns the first match. With a null store_id, it matches the first account whose
			// store could not be read.
			return Find(a => a.StoreID == store_id);
		}
	}
}
