using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml;

internal sealed partial class DirectoryContactSearch : MailStoreClient
{
    /// <summary>
    /// Searches the global address list for entries that match a display name.
    /// </summary>
    /// <param name="displayName">Specifies the display name.</param>
    /// <param name="results">Specifies the results.</param>
    /// <exception cref="ArgumentException"><paramref name="displayName"/> is <see langword="null"/> or empty.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="results"/> is <see langword="null"/>.</exception>
    private void SearchContacts(string displayName, ContactList results)
    {
        // A display name is required to query the address list.
        if (string.IsNullOrEmpty(displayName))
        {
            throw new ArgumentException("Entry is not specified.", "unresolvedEntry");
        }

        // If there is no results collection then we cannot return the requested information.
        if (results == null)
        {
            throw new ArgumentNullException("contacts");
        }

        // mailboxUri must hold an absolute URI, or this constructor throws before any request is
        // sent. Only its scheme, host and port are used here.
        Uri serviceAddress = new Uri(this.mailboxUri);
        StringBuilder queryString = new StringBuilder();

        // Add the server's scheme and host name.
        queryString.AppendFormat("{0}://{1}", serviceAddress.Scheme, serviceAddress.Host);

        //Determine whether to append the port number to the query string.
        if (!serviceAddress.IsDefaultPort)
        {
            queryString.AppendFormat(":{0}", serviceAddress.Port);
        }

        // The trailing ampersand lets the display name be joined straight on as the next query
        // parameter.
        queryString.AppendFormat("/public/?cmd=galfind&");

        string request = queryString.ToString();

        // Append the display name to the request as a query string parameter and send it.
        this.webRequest = this.CreateRequestWithMethod("GET", string.Format("{0}DN={1}", request, Uri.EscapeDataString(displayName)));

        // Disposing the response also closes its stream, so the reader below must finish inside
        // this block.
        using (HttpWebResponse response = (HttpWebResponse)this.webRequest.GetResponse())
        {
            // Parse the response and create a new object, for each entry in the service's response, that is added to the results collection.
            using (XmlTextReader reader = new XmlTextReader(response.GetResponseStream()))
            {
                // Clearing the resolver stops the reader from fetching external DTDs or entities
                // named in the server's response while it parses.
                reader.XmlResolver = null;

                while (reader.Read())
                {
                    // A <AddressList> element is the start of a collection of item entries.
                    if (!reader.LocalName.Equals("addresslist", StringComparison.OrdinalIgnoreCase))
                    {
                        // Every node before the address list is passed over, including the XML
                        // declaration and any wrapper elements.
                        continue;
                    }

                    // The list's depth is kept so the loop below ends on the first node back at or
                    // above this level, which is the list's closing tag.
                    int nestedDepth = reader.Depth;

                    // Read the subordinate elements until the end of the list is reached.
                    while (reader.Read() && reader.Depth > nestedDepth)
                    {
                        // A <Item> element is the start of a collection of per-item entry details.
                        if (!reader.LocalName.Equals("item", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // A new entry is made for every item element. It is added to the results
                        // even when none of its child elements match a known field.
                        Contact2 entry = new Contact2();
                        // This depth marks where this item ends. The inner loop reads only this
                        // item's child nodes and stops at its closing tag.
                        int depth = reader.Depth;

                        // Read the per-item details returned by the service.
                        while (reader.Read() && reader.Depth > depth)
                        {
                            // The lookup keys are all lower case, so element names are lowered
                            // first. "DN" and "dn" both map to index 0.
                            string name = reader.LocalName.ToLower();

                            // The field table is built on first use and kept in a static, so later
                            // items and later searches reuse the same instance.
                            if (AddressTypeLookup.FieldIndexes == null)
                            {
                                Dictionary<string, int> elements = new Dictionary<string, int>(11);
                                elements.Add("dn", 0);
                                elements.Add("fn", 1);
                                elements.Add("ln", 2);
                                elements.Add("an", 3);
                                elements.Add("tl", 4);
                                elements.Add("ph", 5);
                                elements.Add("cp", 6);
                                elements.Add("dp", 7);
                                elements.Add("of", 8);
                                elements.Add("cy", 9);
                                elements.Add("em", 10);
                                AddressTypeLookup.FieldIndexes = elements;
                            }

                            // Match the current element to the index values of the dictionary.
                            int index;
                            // Elements with no entry in the table, such as whitespace or unknown
                            // fields, are skipped and leave the entry unchanged.
                            if (AddressTypeLookup.FieldIndexes.TryGetValue(name, out index))
                            {
                                switch (index)
                                {
                                    // Display Name
                                    case 0:
                                        // ReadString returns the element's text and moves the
                                        // reader past it, so the enclosing loop carries on with
                                        // the next sibling.
                                        entry.DisplayName = reader.ReadString();
                                        break;

                                    // First Name
                                    case 1:
                                        entry.FirstName = reader.ReadString();
                                        break;

                                    // Last Name
                                    case 2:
                                        entry.LastName = reader.ReadString();
                                        break;

                                    // Account Name
                                    case 3:
                                        entry.AccountName = reader.ReadString();
                                        break;

                                    // Title
                                    case 4:
                                        entry.Title = reader.ReadString();
                                        break;

                                    // Phone Number
                                    case 5:
                                        entry.PhoneNumber = reader.ReadString();
                                        break;

                                    // Company
                                    case 6:
                                        entry.Company = reader.ReadString();
                                        break;

                                    // Department
                                    case 7:
                                        entry.Department = reader.ReadString();
                                        break;

                                    // Office Location
                                    case 8:
                                        entry.OfficeLocation = reader.ReadString();
                                        break;

                                    // City
                                    case 9:
                                        entry.City = reader.ReadString();
                                        break;

                                    // Email Address
                                    case 10:
                                        entry.EmailAddress = reader.ReadString();
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }

                        // Return the new item entry to the results collection.
                        results.Add(new ContactItem(entry));
                    }
                }
            }
        }
    }
}
