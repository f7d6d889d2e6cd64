/*
 * Builds and sends mail from recipient, subject, body and attachment data. The mailto client turns
 * the first recipient, the chosen body and the first attachment into a mailto URL and starts it as
 * a process. Recipient lists are parsed from comma- or semicolon-separated text into a dictionary
 * keyed by address, so a repeated address replaces the earlier entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Diagnostics;
using Microsoft.Office.Interop.Outlook;
using IOL = Microsoft.Office.Interop.Outlook;
using System.Net.Mime;
using System.IO;
using System.Text.RegularExpressions;


namespace Mellator.Mail
{
    public class MailtoMail : GenericMailClient
	{
		public override void Send()
		{
			// Only the first recipient in the dictionary's enumeration order is used; with none,
			// the URL has no address.
			string recipeint = Recipients.Count > 0 ? Recipients.ElementAt(0).Value.Address : string.Empty;
			string subject = Subject;
			string body = string.Empty;
			// Prefers HTML, then formatted text, then plain text; if all are empty the body stays
			// empty.
			if(!string.IsNullOrEmpty(Body.HTML))
			{
				body = Body.HTML;
			}
			else if(!string.IsNullOrEmpty(Body.FormattedText))
			{
				body = Body.FormattedText;
			}
			else if(!string.IsNullOrEmpty(Body.Text))
			{
				body = Body.Text;
			}

			// Subject and body are escaped, so characters such as "&" or "?" in the subject
			// or body do not end that field early.
			string mailToUrl = "mailto:" + recipeint + "?Subject=" + EscapeField(subject) + "&Body=" + EscapeField(body);
			if(Attachments.Count > 0)
			{
				// Only the first attachment's full path is added.
				mailToUrl += "&Attachment=" + Attachments.ElementAt(0).Value.File.FullName;
			}

			System.Diagnostics.Process.Start(mailToUrl);
		}

		static string EscapeField(string text)
		{
			// For example, "Q&A?" becomes "Q%26A%3F", and a line break "\r\n" becomes "%0D%0A".
			return (text ?? string.Empty).Replace("&", "%26").Replace("?", "%3F").Replace("#", "%23").Replace("\r", "%0D").Replace("\n", "%0A");
		}
	}

	public class MailHelper
	{
		public static MailClientType DetectClientType()
		{
			if(OutlookMail.HasOutlook)
			{
				return MailClientType.Outlook;
			}
			else
			{
				return MailClientType.MAPI;
			}
		}
	}

	public class MailBody
	{
		public string Text { get; set; }
		public string FormattedText { get; set; }
		public string HTML { get; set; }
	}

	public class MailRecipients : Dictionary<string, MailAddress>
	{
		public static MailRecipients Parse(string recipients)
		{
			MailRecipients result = new MailRecipients();

			// Each run of characters other than commas and semicolons is one recipient.
			Regex splitRegex = new Regex(@"[^,;]+");
			Regex nameEmailRegex = new Regex(@"((?<name>[^<]+)|(<(?<email>[^>]+)>))+");
			Regex emailRegex = new Regex(@"[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))");

			foreach(Match singleRecipient in splitRegex.Matches(recipients))
			{
				MatchCollection matches = nameEmailRegex.Matches(singleRecipient.Value);
				foreach(Match m in matches)
				{
					string name = (m.Groups["name"]?.Value ?? string.Empty).Trim();
					string address = (m.Groups["email"]?.Value ?? string.Empty).Trim();

					if(string.IsNullOrEmpty(address))
					{
						address = name;
					}

					if(string.IsNullOrEmpty(name))
					{
						name = address;
					}

					// Entries that fail the address pattern are skipped without error.
					Match mailMatch = emailRegex.Match(address);
					if(mailMatch.Success)
					{
						result.Add(new MailAddress(address, name));
					}
				}
			}

			return result;
		}

		public void Add(string list)
		{
			foreach(KeyValuePair<string, MailAddress> singleRecipient in Parse(list))
			{
				Add(singleRecipient.Value);
			}
		}

		public void Add(MailAddress address)
		{
			// A repeated address replaces the earlier entry, so the last display name wins.
			if(ContainsKey(address.Address))
			{
				Remove(address);
			}

			base.Add(address.Address, address);
		}

		public void Remove(MailAddress address)
		{
			base.Remove(address.Address);
		}
	}
    }
