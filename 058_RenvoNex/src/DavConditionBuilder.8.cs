/*
 * Sends a query built from an unresolved entry to a server and fills the caller's collection with
 * contacts parsed from the XML reply. The request URL keeps only the scheme, host and any
 * non-default port of the address in kzk, adds a galfind query carrying the escaped entry, and is
 * sent as a GET through CreateMethodRequest, with the request kept in kzn. The response is read
 * node by node. Each item element under an addresslist element becomes a ContactRecord2, whose
 * fields are set from its child elements through a name-to-index table that is built once and
 * cached in KeywordTables. Each record is then wrapped in a ContactMessage and added to the
 * collection.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Collections.Generic;

using Spire.License;

internal sealed partial class DavConditionBuilder : ServiceClientBase
{
    #region List associated smtp:Exchange NSPI Contacts

        /// <summary>
        /// Lists the associated smtp:Exchange NSPI Contacts for the specified alias.
        /// </summary>
        /// <remarks>
        /// The returned contacts are of type <see cref="ContactMessage">smtp:Exchange NSPI Contact</see>
        /// and these contacts can only be used on exchange servers.
        /// </remarks>
        /// <param name="unresolvedEntry"></param>
        /// <param name="contacts"></param>
        /// <exception cref="System.ArgumentException">Thrown if unresolvedEntry is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if contacts is null.</exception>
        private void SearchContacts(string unresolvedEntry, FormatEntryCollection contacts)
        {
            // Null and empty entries are rejected before any request is built, so they never cause
            // a network call.
            if (String.IsNullOrEmpty(unresolvedEntry))
            {
                throw new ArgumentException("Entry is not specified.", "unresolvedEntry");
            }

            if (contacts == null)
                throw new ArgumentNullException("contacts");

            // kzk must hold an absolute URI, or the Uri constructor throws; any path or query it
            // carries is dropped below.
            Uri v_uri = new Uri(kzk);

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}://{1}", v_uri.Scheme, v_uri.Host);
            if (!v_uri.IsDefaultPort)
            {
                sb.AppendFormat(":{0}", v_uri.Port);
            }

            // The base ends in "&", so the DN parameter can be appended directly after it.
            sb.AppendFormat("/public/?cmd=galfind&");

            string baseUriString = sb.ToString();

            // The entry is escaped before it is appended, so characters such as '&' or
            // '#' stay part of the DN value.
            kzn = CreateMethodRequest("GET", string.Format("{0}DN={1}", baseUriString, Uri.EscapeDataString(unresolvedEntry)));

            using (HttpWebResponse response = (HttpWebResponse)kzn.GetResponse())
            using (XmlTextReader r = new XmlTextReader(response.GetResponseStream()))
            {
                // With no resolver, the reader does not fetch external DTDs or entities that the
                // response refers to.
                r.XmlResolver = null;
                ContactRecord2 contact = null;

                while (r.Read())
                {
                    // Only the local name is compared, ignoring case, so a namespace prefix or a
                    // change in letter case still matches.
                    if (r.LocalName.Equals("addresslist", StringComparison.OrdinalIgnoreCase))
                    {
                        // The depth of addresslist bounds this loop: reaching that depth or a
                        // shallower one again means the list's end has been passed.
                        int currentHierarchery = r.Depth;

                        while (r.Read())
                        {
                            if (r.Depth <= currentHierarchery)
                            {
                                break;
                            }

                            // Whitespace, text and elements other than item are skipped at this
                            // level.
                            if (!r.LocalName.Equals("item", StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }

                            // Each item gets a fresh record, and one ContactMessage is added per
                            // item processed, even when none of its children is recognised.
                            contact = new ContactRecord2();
                            int itemHierarchery = r.Depth;

                            // Children are read while they are deeper than the item, so the loop
                            // stops on the item's closing tag.
                            while (r.Read() && r.Depth > itemHierarchery)
                            {
                                // Lowercasing lets "EM" and "em" hit the same table entry.
                                string localName = r.LocalName.ToLower();

                                if (localName == null)
                                {
                                    continue;
                                }

                                // The table is built on first use and stored on KeywordTables, so
                                // later items and later calls reuse it.
                                if (KeywordTables.KeyTableFq == null)
                                {
                                    Dictionary<string, int> dictionaryBuilder = new Dictionary<string, int>(11);
                                    dictionaryBuilder.Add("dn", 0);
                                    dictionaryBuilder.Add("fn", 1);
                                    dictionaryBuilder.Add("ln", 2);
                                    dictionaryBuilder.Add("an", 3);
                                    dictionaryBuilder.Add("tl", 4);
                                    dictionaryBuilder.Add("ph", 5);
                                    dictionaryBuilder.Add("cp", 6);
                                    dictionaryBuilder.Add("dp", 7);
                                    dictionaryBuilder.Add("of", 8);
                                    dictionaryBuilder.Add("cy", 9);
                                    dictionaryBuilder.Add("em", 10);

                                    KeywordTables.KeyTableFq = dictionaryBuilder;
                                }

                                int result;
                                // Example: a child named "EM" becomes "em", maps to 10 and sends
                                // its text to sfe; a name missing from the table is ignored.
                                // ReadString consumes the element's text.
                                if (KeywordTables.KeyTableFq.TryGetValue(localName, out result))
                                {
                                    switch (result)
                                    {
                                        case 0:
                                            contact.sff(r.ReadString());
                                            break;
                                        case 1:
                                            contact.sfh(r.ReadString());
                                            break;
                                        case 2:
                                            contact.sfi(r.ReadString());
                                            break;
                                        case 3:
                                            contact.sfm(r.ReadString());
                                            break;
                                        case 4:
                                            contact.sfg(r.ReadString());
                                            break;
                                        case 5:
                                            contact.sfk(r.ReadString());
                                            break;
                                        case 6:
                                            contact.sfl(r.ReadString());
                                            break;
                                        case 7:
                                            contact.sfj(r.ReadString());
                                            break;
                                        case 8:
                                            contact.sfn(r.ReadString());
                                            break;
                                        case 9:
                                            contact.sfo(r.ReadString());
                                            break;
                                        case 10:
                                            contact.sfe(r.ReadString());
                                            break;
                                    }
                                }
                            }

                            // The contact is added after all its children have been read, so
                            // fields set by any child are included.
                            contacts.Add(new ContactMessage(contact));
                        }
                    }
                }
            }
        }

    #endregion // List associated smtp:Exchange contacts
}
