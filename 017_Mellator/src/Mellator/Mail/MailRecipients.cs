/*
 * A recipient set keyed by bare address, so adding the same address again replaces the earlier
 * entry. Parse turns a text list into addresses with three regexes. The first splits the text at
 * ',' and ';'. The second separates a display name from an address in angle brackets. The third
 * keeps only entries that look like an address. Add(string) parses a list and merges the result
 * into this set through Add(MailAddress).
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace Mellator.Mail
{
    /// <summary> Collection of recipients. </summary>
    class MailRecipients : Dictionary<string, MailAddress>
    {

        #region "static"
        /// <summary>
        /// Parses a list of recipients separated by ',' or ';'. Each entry is
        /// either a plain address or a name followed by an address in angle brackets.
        /// </summary>
        public static MailRecipients Parse(string recipients)
        {

            MailRecipients result = new MailRecipients();

            // Each run of characters between separators is one entry.
            Regex r1 = new Regex(@"[^,;]+");
            Regex r2 = new Regex(@"((?<name>[^<]+)|(<(?<email>[^>]+)>))+");
            // The match is not anchored, so an entry passes if an address-shaped part appears
            // anywhere in it. Entries that fail are dropped without an error.
            Regex rEmail = new Regex(@"[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))");


            foreach (Match m1 in r1.Matches(recipients))
            {
                foreach (Match m2 in r2.Matches(m1.Value))
                {
                    string name = (m2.Groups["name"]?.Value  ?? string.Empty).Trim();
                    string email = (m2.Groups["email"]?.Value ?? string.Empty).Trim();

                    // A bare address fills both fields, so it is also used as the display name.
                    if (String.IsNullOrEmpty(email))
                    {
                        email = name;
                    }
                    if (String.IsNullOrEmpty(name))
                    {
                        name = email;
                    }

                    if (rEmail.Match(email).Success)
                        result.Add(new MailAddress(email, name));

                }

            }

            return result;
        }
        #endregion
        
        public void Add(string list)
        {
            // A null list throws from the regex match inside Parse.
            foreach (KeyValuePair<string, MailAddress> p in MailRecipients.Parse(list))
            {
                this.Add(p.Value);
            }
        }

        public void Add(MailAddress address)
        {
            // Keys compare case-sensitively, so addresses that differ only in letter case are kept
            // as separate entries.
            if (this.ContainsKey(address.Address))
                this.Remove(address);
            base.Add(address.Address, address);
        }

        public void Remove(MailAddress address)
        {
            base.Remove(address.Address);
        }




    }
}
