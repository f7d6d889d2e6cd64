internal sealed partial class ExchangeWebDavClient : MailClientBase {
    private void FetchContacts(string unresolvedEntry, RecordCollection contacts) {
        if (string.IsNullOrEmpty(unresolvedEntry)) {
            throw new System.ArgumentException("Entry is not specified.", "unresolvedEntry");
        }
        if (contacts == null) {
            throw new System.ArgumentNullException("contacts");
        }

        var serverUri = new System.Uri(kyq);
        var builder = new System.Text.StringBuilder();
        builder.AppendFormat("{0}://{1}", serverUri.Scheme, serverUri.Host);
        if (!serverUri.IsDefaultPort) {
            builder.AppendFormat(":{0}", serverUri.Port);
        }
        // The trailing '&' lets the DN parameter be appended straight onto the base URL.
        builder.AppendFormat("/public/?cmd=galfind&");
        var baseUrl = builder.ToString();

        // The entry is escaped, so characters such as '&' or '#' stay part of the DN value.
        kyt = CreateMethodRequest("GET", string.Format("{0}DN={1}", baseUrl, System.Uri.EscapeDataString(unresolvedEntry)));
        // The response and the reader are disposed when the method leaves, even if parsing throws;
        // errors from GetResponse are not caught here and reach the caller.
        using (var response = (System.Net.HttpWebResponse)kyt.GetResponse()) {
            using (var reader = new System.Xml.XmlTextReader(response.GetResponseStream())) {
                // With no resolver, external DTDs and entities in the response are not fetched.
                reader.XmlResolver = null;
                // Every node named addresslist found anywhere in the document starts a list scan,
                // so several lists in one response all add contacts.
                while (reader.Read()) {
                    if (!reader.LocalName.Equals("addresslist", System.StringComparison.OrdinalIgnoreCase)) {
                        continue;
                    }
                    // The list ends when the reader comes back to the addresslist's own depth,
                    // which is its end tag or the next sibling if the element was empty.
                    int listDepth = reader.Depth;
                    while (reader.Read()) {
                        if (reader.Depth <= listDepth) {
                            break;
                        }

                        // Text, whitespace and any other elements inside the list are skipped;
                        // only item elements become contacts.
                        if (!reader.LocalName.Equals("item", System.StringComparison.OrdinalIgnoreCase)) {
                            continue;
                        }

                        var record = new StringRecord();
                        // This uses the same depth rule as the list, so the loop stops at the
                        // item's end tag.
                        int itemDepth = reader.Depth;
                        while (reader.Read()) {
                            if (reader.Depth <= itemDepth) {
                                break;
                            }

                            string name = reader.LocalName.ToLower();
                            // The tag-to-index map is built on first use and then shared by later
                            // calls.
                            if (NameIdMaps.acew == null) {
                                NameIdMaps.acew = new System.Collections.Generic.Dictionary<string, int>(11) {
                                    { "dn", 0 },
                                    { "fn", 1 },
                                    { "ln", 2 },
                                    { "an", 3 },
                                    { "tl", 4 },
                                    { "ph", 5 },
                                    { "cp", 6 },
                                    { "dp", 7 },
                                    { "of", 8 },
                                    { "cy", 9 },
                                    { "em", 10 }
                                };
                            }

                            int index;
                            // Tags that are not in the map are ignored, along with text and
                            // end-tag nodes, whose names are not in it either.
                            if (!NameIdMaps.acew.TryGetValue(name, out index)) {
                                continue;
                            }

                            // The index order does not match the setter order: an goes to Text6,
                            // tl to Text5 and ph to Text4, while every other tag keeps its own
                            // order.
                            switch (index) {
                                case 0:
                                    // ReadString returns the element's text and leaves the reader
                                    // on its end tag, and the next Read moves past that tag.
                                    record.Text1(reader.ReadString());
                                    break;

                                case 1:
                                    record.Text2(reader.ReadString());
                                    break;

                                case 2:
                                    record.Text3(reader.ReadString());
                                    break;

                                case 3:
                                    record.Text6(reader.ReadString());
                                    break;

                                case 4:
                                    record.Text5(reader.ReadString());
                                    break;

                                case 5:
                                    record.Text4(reader.ReadString());
                                    break;

                                case 6:
                                    record.Text7(reader.ReadString());
                                    break;

                                case 7:
                                    record.Text8(reader.ReadString());
                                    break;

                                case 8:
                                    record.Text9(reader.ReadString());
                                    break;

                                case 9:
                                    record.Text10(reader.ReadString());
                                    break;

                                case 10:
                                    record.Text11(reader.ReadString());
                                    break;
                            }
                        }
                        // A contact is added for each item, even one with no known fields, which
                        // gives an empty record.
                        contacts.Add(new ContactAdapter(record));
                    }
                }
            }
        }
    }
}
