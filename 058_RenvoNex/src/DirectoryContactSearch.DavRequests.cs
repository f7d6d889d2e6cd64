/*
 * Turns filter XML into Exchange WebDAV query conditions and sends WebDAV MOVE and SEARCH
 * requests, then reads property and multistatus XML from the replies. BuildFilterClause reads a
 * node's Name, Operator and Value attributes and picks text, date or flag formatting from the
 * field. It fills the shared lookup tables on AddressTypeLookup the first time they are needed,
 * and later calls reuse them. SearchItems builds the request body, limits rows through a Range
 * header and hands the response reader to ParseMultiStatus. NormalizeHexValues then renames
 * properties inside an already parsed result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

internal sealed partial class DirectoryContactSearch : MailStoreClient {
    /// <summary>
    /// Field codes are used only as switch labels after the Name lookup: 0 to 7 are formatted as
    /// text, 8 and 9 as dates, and 10 to 12 as flags.
    /// </summary>
    private const int to = 0;
    private const int text = 1;
    private const int bcc = 2;
    private const int body = 3;
    private const int cc = 4;
    private const int from = 5;
    private const int subject = 6;
    private const int contentClass = 7;
    private const int internalDate = 8;
    private const int sentDate = 9;
    private const int isRead = 10;
    private const int hasAttachment = 11;
    private const int isSubmitted = 12;

    /// <summary>
    /// Operator codes for text fields, reached from the Operator attribute through the Conditions
    /// table; the switch only needs them to be distinct.
    /// </summary>
    private const int contains = 0;
    private const int notContains = 1;
    private const int isEmpty = 2;
    private const int equal = 3;
    private const int isNotEmpty = 4;
    private const int notEqual = 5;

    /// <summary>Gets WHERE condition.</summary>
    /// <param name="node">Passed node.</param>
    /// <returns>Returns WHERE condition.</returns>
    private string BuildFilterClause(XmlNode node) {
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }

        // A node without an attribute collection yields an empty clause instead of an error.
        if (node.Attributes == null)
        {
            return string.Empty;
        }

        string name = string.Empty;
        string oper = string.Empty;
        string value = string.Empty;

        if (node.Attributes["Name"] != null)
        {
            name = node.Attributes["Name"].Value;
        }

        if (node.Attributes["Operator"] != null)
        {
            oper = node.Attributes["Operator"].Value;
        }

        if (node.Attributes["Value"] != null)
        {
            value = node.Attributes["Value"].Value;
        }

        // A missing or empty Name or Operator also returns an empty string, so callers get no
        // condition rather than an exception.
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }

        if (string.IsNullOrEmpty(oper))
        {
            return string.Empty;
        }

        // The table is built once and then shared by every later call; the default comparer is
        // case-sensitive, so "to" is not found and throws below.
        if (AddressTypeLookup.SearchFields == null)
        {
            AddressTypeLookup.SearchFields = new Dictionary<string, int>(13)
                                  {
                                      { "To", to },
                                      { "Text", text },
                                      { "Bcc", bcc },
                                      { "Body", body },
                                      { "Cc", cc },
                                      { "From", from },
                                      { "Subject", subject },
                                      { "ContentClass", contentClass },
                                      { "InternalDate", internalDate },
                                      { "SentDate", sentDate },
                                      { "IsRead", isRead },
                                      { "HasAttachment", hasAttachment },
                                      { "IsSubmitted", isSubmitted }
                                  };
        }

        int fieldValue;
        // Any name outside the thirteen keys throws NotSupportedException.
        if (!AddressTypeLookup.SearchFields.TryGetValue(name, out fieldValue))
        {
            throw new NotSupportedException(string.Format("Exchange protocol does not support \"{0}\" as field name", name));
        }

        switch (fieldValue)
        {
            case to:
            case text:
            case bcc:
            case body:
            case cc:
            case from:
            case subject:
            case contentClass:

                // Conditions is created only when a text field is first filtered, and is then kept
                // like SearchFields.
                if (AddressTypeLookup.Conditions == null)
                {
                    AddressTypeLookup.Conditions = new Dictionary<string, int>(6)
                                          {
                                              { "Contains", contains },
                                              { "NotContains", notContains },
                                              { "IsEmpty", isEmpty },
                                              { "=", equal },
                                              { "IsNotEmpty", isNotEmpty },
                                              { "!=", notEqual }
                                          };
                }

                int conditionValue;
                if (!AddressTypeLookup.Conditions.TryGetValue(oper, out conditionValue))
                {
                    throw new NotSupportedException(string.Format("Protocol does not support \"{0}\" operator for text", oper));
                }

                // Doubling single quotes keeps the value inside the quoted literal, so O'Neil
                // becomes O''Neil.
                string escaped = value.Replace("'", "''");

                switch (conditionValue)
                {
                    // With Name "Subject", Operator "Contains" and Value "report", the result is
                    // the encoded name, the encoded Contains keyword and '%report%'; an empty
                    // value switches to the IsEmpty test instead of matching '%%'.
                    case contains:
                        if (!string.IsNullOrEmpty(value))
                            return string.Format("{0} {1} '%{2}%'", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("Contains"), escaped);
                        return string.Format("{0} {1}", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("IsEmpty"));

                    case notContains:
                        // For the negated form the encoded Not keyword is placed between the field
                        // and Contains; an empty value gives Not before the IsEmpty test.
                        if (!string.IsNullOrEmpty(value))
                            return string.Format("{0} {3} {1} '%{2}%'", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("Contains"), escaped, ExpressionFormatter.ExchangeQueryEncoder("Not"));
                        return string.Format("{2} {0} {1}", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("IsEmpty"), ExpressionFormatter.ExchangeQueryEncoder("Not"));

                    case isEmpty:
                        return string.Format("{0} {1}", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("IsEmpty"));

                    // An empty value for "=" turns into the IsEmpty test, and for "!=" into the
                    // negated IsEmpty test.
                    case equal:
                        if (!string.IsNullOrEmpty(value))
                            return string.Format("{0} {1} '{2}'", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("="), escaped);
                        return string.Format("{0} {1}", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("IsEmpty"));

                    case notEqual:
                        if (!string.IsNullOrEmpty(value))
                            return string.Format("{0} {1} '{2}'", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("!="), escaped);
                        return string.Format("{2} {0} {1}", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("IsEmpty"), ExpressionFormatter.ExchangeQueryEncoder("Not"));

                    case isNotEmpty:
                        return string.Format("{2} {0} {1}", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("IsEmpty"), ExpressionFormatter.ExchangeQueryEncoder("Not"));

                    default:
                        throw new NotSupportedException(string.Format("Protocol does not support \"{0}\" operator for text", oper));
                }

            case internalDate:
            case sentDate:

                // DateTime.Parse uses the current culture and throws FormatException on an empty
                // or unreadable value; converting to UTC lets the literal end in Z.
                DateTime date = DateTime.Parse(value).ToUniversalTime();
                string valueEncoded = string.Format("CAST(\"{0}\" as 'dateTime')", date.ToString("yyyy-MM-ddTHH:mm:ssZ"));

                switch (oper)
                {
                    // Equality becomes a one-day range starting at the parsed instant: a value at
                    // 10:30 UTC matches from 10:30 inclusive up to 10:30 the next day exclusive,
                    // joined by the encoded "&" keyword.
                    case "=":

                        string dateExpr1 = string.Format("{0} {1} {2}", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder(">="), valueEncoded);

                        DateTime dateNext = date.AddDays(1);
                        string valueEncodedNext = string.Format("CAST(\"{0}\" as 'dateTime')", dateNext.ToString("yyyy-MM-ddTHH:mm:ssZ"));

                        string dateExpr2 = string.Format("{0} {1} {2}", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder("<"), valueEncodedNext);

                        return string.Format("{0} {1} {2}", dateExpr1, ExpressionFormatter.ExchangeQueryEncoder("&"), dateExpr2);

                    case "<":
                    // These operators are passed to the encoder unchanged against the single cast
                    // literal.
                    case ">=":
                    case "!=":
                        return string.Format("{0} {1} {2}", ExpressionFormatter.WhereEncode(name), ExpressionFormatter.ExchangeQueryEncoder(oper), valueEncoded);

                    default:
                        throw new NotSupportedException(string.Format("Exchange protocol does not support \"{0}\" operator for date fields", oper));
                }

            case hasAttachment:
            case isRead:
            case isSubmitted:
                // Flags accept only "="; the value is written as given, without quotes or
                // escaping.
                switch (oper)
                {
                    case "=":
                        return string.Format("{0} = {1}", ExpressionFormatter.WhereEncode(name), value);

                    default:
                        throw new NotSupportedException(string.Format("Exchange protocol does not support \"{0}\" operator for flags", oper));
                }

            default:
                throw new NotSupportedException(string.Format("Exchange protocol does not support \"{0}\" as field name", name));
        }
    }

    /// <summary>Moves resource.</summary>
    /// <param name="urlSource">Source URL.</param>
    /// <param name="urlDest">Destination URL.</param>
    /// <param name="overwrite">
    /// Indicates whether overwrite is allowed or not. If the destination URL points
    /// to an existing resource and this parameter is <b>true</b>,  WebDavMove operation will
    /// replace the existing resource.
    /// </param>
    /// <param name="renameDir">
    /// Indicates whether collection can be renamed or not.
    /// </param>
    /// <param name="depth">
    /// The requested depth to which the operation is to be applied.
    /// </param>
    /// <param name="timeout">Timeout.</param>
    private void MoveItem(string urlSource, string urlDest, bool overwrite, bool renameDir, string depth, int timeout)
    {
        // The destination URL is HTML-encoded before it becomes the Destination header value.
        string destination = HtmlEncoder.Encode(urlDest);
        HttpWebRequest webRequest = null;
        HttpWebResponse response = null;

        try
        {
            webRequest = CreateRequestWithMethod("MOVE", urlSource);

            webRequest.Headers.Add("Destination", destination);
            webRequest.Headers.Add("Depth", depth);

            webRequest.Timeout = timeout;

            // Overwrite is sent as uppercase T or F, while Allow-rename uses lowercase t or f.
            webRequest.Headers.Add("Overwrite", overwrite ? "T" : "F");
            webRequest.Headers.Add("Allow-rename", renameDir ? "t" : "f");

            // GetResponse throws WebException for error statuses, and the exception passes to the
            // caller; the finally block closes only a response that was actually received.
            response = (HttpWebResponse)webRequest.GetResponse();
        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
        }
    }

    /// <summary>Fetches properties.</summary>
    /// <param name="stream">Input stream</param>
    /// <returns>Returns properties.</returns>
    private ExchangePropertyName[] ParseProperties(Stream stream)
    {
        // Collects every direct child of the first DAV: prop element found in the stream.
        ArrayList props = new ArrayList();

        XmlTextReader reader = new XmlTextReader(stream);
        // With no resolver, external entities and DTD references in the stream are not fetched.
        reader.XmlResolver = null;
        reader.WhitespaceHandling = WhitespaceHandling.None;

        while (reader.Read())
        {
            if (reader.LocalName != "prop" || reader.NamespaceURI != "DAV:")
            {
                continue;
            }

            // Children of prop sit exactly one level below it, so this depth marks which elements
            // count as properties.
            int objectDepth = reader.Depth + 1;

            // If the stream ends right after the prop start tag, the outer Read then fails and the
            // loop exits.
            if (!reader.Read())
            {
                continue;
            }

            // read all properties that are direct children of the prop element.
            while (reader.Depth == objectDepth)
            {
                ExchangePropertyName prop = new ExchangePropertyName();
                prop.LocalName = reader.LocalName;
                prop.NamespaceUri = reader.NamespaceURI;
                // ReadInnerXml moves the reader past the whole element, so the loop stops once the
                // closing prop tag brings the depth back up.
                prop.InnerXml = reader.ReadInnerXml();
                props.Add(prop);
            }
            // Only the first matching prop element is read; later ones in the stream are ignored.
            break;
        }

        // Copies the untyped list into a typed array, which is empty when no prop element was
        // found.
        ExchangePropertyName[] ret = new ExchangePropertyName[props.Count];
        for (int i = 0; i < props.Count; i++) {
            ret[i] = (ExchangePropertyName)props[i];
        }

        return ret;
    }

    /// <summary>Issues WebDAV/HTTP request.</summary>
    /// <param name="url">Requested URL</param>
    /// <param name="query">Query XML</param>
    /// <param name="top">Top parameter</param>
    /// <returns>Response as object list.</returns>
    private DavResponse[] SearchItems(string url, string query, int top)
    {
        HttpWebResponse response = null;
        XmlTextReader reader = null;
        try
        {
            // The request is stored in webRequest, which is not a local of this method, so the
            // last request object stays on the instance.
            webRequest = CreateRequestWithMethod("SEARCH", url);

            string request = BuildSearchRequest(query, null, null);

            webRequest.ContentType = "text/xml";

            // A top of -1 means no row limit; top 25 sends the rows range 0 to 24, while top 0
            // gives 0 to -1, which AddRange rejects with ArgumentOutOfRangeException.
            if (top != -1)
            {
                webRequest.AddRange("rows", 0, top - 1);
            }

            if (useDefaultSettings)
            {
                // The length is the UTF-8 byte count, which matches StreamWriter's default
                // encoding; it is set only when useDefaultSettings is true.
                webRequest.ContentLength = System.Text.Encoding.UTF8.GetByteCount(request);
            }

            StreamWriter req_writer = new StreamWriter(webRequest.GetRequestStream());
            req_writer.Write(request);
            // Closing the writer also closes the request stream, and this must happen before
            // GetResponse sends the body.
            req_writer.Close();

            response = (HttpWebResponse)webRequest.GetResponse();
            reader = new XmlTextReader(response.GetResponseStream());
            reader.XmlResolver = null;
            // The reader is placed on its first node before ParseMultiStatus takes over.
            reader.Read();
            NamedEntries responses = ParseMultiStatus(reader);
            return responses.GetEntries();
        }
        catch (Exception)
        {
            // The exception is rethrown unchanged, and the finally block still closes the response
            // and reader first.
            throw;
        }
        finally
        {
            // Both are null-checked because the failure can happen before either object exists.
            if (response != null)
                response.Close();
            if (reader != null)
                reader.Close();
        }
    }

    /// <summary>Replaces the "xxx0" prefix of property names with "0x".</summary>
    /// <param name="res">Response</param>
    private void NormalizeHexValues(ref NamedEntries res)
    {
        // The ref parameter is never reassigned; renaming happens on the property objects reached
        // through the entries.
        DavResponse[] responses = res.GetEntries();

        for (int k = 0; k < responses.Length; k++)
        {
            DavPropStat[] propStats = responses[k].GetPropStats();
            for (int j = 0; j < propStats.Length; j++) {
                ExchangePropertyName[] props = propStats[j].GetProp().GetProperties();
                for (int i = 0; i < props.Length; i++)
                {
                    // Replace acts on every occurrence, not only the prefix, so "xxx0abxxx0"
                    // becomes "0xab0x".
                    if (props[i].LocalName.StartsWith("xxx0"))
                        props[i].LocalName = props[i].LocalName.Replace("xxx0", "0x");
                }
            }
        }
    }
}
