internal sealed partial class DavConditionBuilder : ServiceClientBase
{
    /// <summary>
    /// Doubles every single quote so the value can sit inside the single-quoted literals that the
    /// text branches of BuildCondition emit. For example, O'Neil becomes O''Neil. A null input
    /// comes back as null.
    /// </summary>
    private static string EscapeLiteral(string value)
    {
        return (value == null) ? value : value.Replace("'", "''");
    }
    /// <summary>
    /// Reads the node's Name, Operator and Value attributes and returns one condition string. Date
    /// fields, text fields and flag fields each take their own branch. An unknown field name, or an
    /// operator not allowed for that kind of field, throws NotSupportedException. A missing name or
    /// operator returns an empty string instead of throwing.
    /// </summary>
    private string BuildCondition(System.Xml.XmlNode node)
    {
        string name, op, value;
        System.DateTime date;
        string dateLiteral;
        int fieldKind;
        int textOperator;
        if (ReferenceEquals(node, null))
        {
            throw new System.ArgumentNullException("node");
        }
        // Starting all three as empty means a node with no attribute collection falls through to
        // the empty-string return below.
        name = string.Empty;
        op = string.Empty;
        value = string.Empty;
        if (node.Attributes != null)
        {
            name = ((node.Attributes["Name"] == null) ? string.Empty :
                node.Attributes["Name"].Value);
            op = ((node.Attributes["Operator"] == null) ?
                string.Empty : node.Attributes["Operator"].Value);
            value = ((node.Attributes["Value"] == null) ? string.Empty :
                node.Attributes["Value"].Value);
        }
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }
        if (string.IsNullOrEmpty(op))
        {
            return string.Empty;
        }
        // The field table is built on the first call that finds it null and kept in KeywordTables
        // for later calls.
        if (KeywordTables.FieldNameTable == null)
        {
            System.Collections.Generic.Dictionary<string, int> fields =
                new System.Collections.Generic.Dictionary<string, int>(13);
            fields.Add("To", 0);
            fields.Add("Text", 1);
            fields.Add("Bcc", 2);
            fields.Add("Body", 3);
            fields.Add("Cc", 4);
            fields.Add("From", 5);
            fields.Add("Subject", 6);
            fields.Add("ContentClass", 7);
            fields.Add("InternalDate", 8);
            fields.Add("SentDate", 9);
            fields.Add("IsRead", 10);
            fields.Add("HasAttachment", 11);
            fields.Add("IsSubmitted", 12);
            KeywordTables.FieldNameTable = fields;
        }
        // The dictionary is created without a comparer, so it uses the default case-sensitive
        // ordinal matching. "subject" is therefore rejected, while "Subject" maps to kind 6.
        if (!KeywordTables.FieldNameTable.TryGetValue(name, out fieldKind))
        {
            throw new System.NotSupportedException(string.Format(
                "Exchange protocol does not support \"{0}\" as field name", name));
        }
        // Kinds 8 and 9 are InternalDate and SentDate. Every other kind goes on to the switch
        // below.
        if ((fieldKind >= 8) && (fieldKind <= 9))
        {
            // DateTime.Parse uses the current culture and throws FormatException on an empty or
            // unparsable value. Its result is converted to UTC and formatted with a Z suffix.
            date = System.DateTime.Parse(value).ToUniversalTime();
            // The literal has whole-second precision. Any fraction of a second in the parsed value
            // is dropped from the text.
            dateLiteral = string.Format("CAST(\"{0}\" as 'dateTime')",
                date.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            switch (op)
            {
                // Equality on a date becomes a window 24 hours long: the field is at least the
                // parsed instant and less than that instant plus one day. The two halves are
                // joined by the "&" operator. The window starts at the converted UTC instant, not
                // at UTC midnight, so a value with a time of day shifts the whole window.
                case "=":
                    string lowerBound;
                    System.DateTime nextDay;
                    string nextDayLiteral;
                    string upperBound;
                    lowerBound = string.Format("{0} {1} {2}", SearchValueFormatter.FormatField(name), SearchValueFormatter.FormatOperator(">="), dateLiteral);
                    nextDay = date.AddDays(1);
                    nextDayLiteral = string.Format("CAST(\"{0}\" as 'dateTime')",
                        nextDay.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    upperBound = string.Format("{0} {1} {2}",
                         SearchValueFormatter.FormatField(name), SearchValueFormatter.FormatOperator("<"), nextDayLiteral);
                    return string.Format("{0} {1} {2}", lowerBound, SearchValueFormatter.FormatOperator("&"), upperBound);
                // These three operators pass straight through with the single date literal. Any
                // other operator, such as ">" or "<=", reaches default and throws.
                case "<":
                case ">=":
                case "!=":
                    return string.Format("{0} {1} {2}", SearchValueFormatter.FormatField(name),
                        SearchValueFormatter.FormatOperator(op), dateLiteral);
                default:
                    throw new System.NotSupportedException(
                        string.Format("Exchange protocol does not support \"{0}\" operator for date fields", op));
            }
        }
        // Kinds 0 to 7, including ContentClass, are handled as text, and 10 to 12 as flags.
        // Default is reached only if FieldNameTable holds a kind outside these ranges.
        switch (fieldKind)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                {
                    // Built on first use in the same way as the field table. Keys are matched
                    // case-sensitively, so "contains" is rejected.
                    if (KeywordTables.KeyTableFp == null)
                    {
                        System.Collections.Generic.Dictionary<string, int> operators =
                            new System.Collections.Generic.Dictionary<string, int>(6);
                        operators.Add("Contains", 0);
                        operators.Add("NotContains", 1);
                        operators.Add("IsEmpty", 2);
                        operators.Add("=", 3);
                        operators.Add("IsNotEmpty", 4);
                        operators.Add("!=", 5);
                        KeywordTables.KeyTableFp = operators;
                    }
                    if (!KeywordTables.KeyTableFp.TryGetValue(op, out textOperator))
                    {
                        throw new System.NotSupportedException(string.Format(
                            "Protocol does not support \"{0}\" operator for text", op));
                    }
                    // For Contains, NotContains, = and !=, an empty Value is turned into an
                    // emptiness test instead of a comparison with an empty literal.
                    switch (textOperator)
                    {
                        case 0:
                            if (string.IsNullOrEmpty(value))
                            {
                                return string.Format("{0} {1}", SearchValueFormatter.FormatField(name),
                                     SearchValueFormatter.FormatOperator("IsEmpty"));
                            }
                            // The escaped value is wrapped in % on both sides. For example, the
                            // value ab yields field Contains '%ab%'.
                            return string.Format("{0} {1} '%{2}%'", SearchValueFormatter.FormatField(name),
                                 SearchValueFormatter.FormatOperator("Contains"), EscapeLiteral(value));
                        case 1:
                            if (string.IsNullOrEmpty(value))
                            {
                                // Format index {2} puts the Not operator first, giving Not, then
                                // the field, then IsEmpty.
                                return string.Format("{2} {0} {1}", SearchValueFormatter.FormatField(name),
                                     SearchValueFormatter.FormatOperator("IsEmpty"), SearchValueFormatter.FormatOperator("Not"));
                            }
                            // Here Not sits between the field and Contains, giving field Not
                            // Contains '%value%'. This order differs from the IsEmpty form above.
                            return string.Format("{0} {3} {1} '%{2}%'", SearchValueFormatter.FormatField(name),
                                 SearchValueFormatter.FormatOperator("Contains"), EscapeLiteral(value), SearchValueFormatter.FormatOperator("Not"));
                        // IsEmpty never reads Value, so any Value given with it is ignored.
                        case 2:
                            return string.Format("{0} {1}", SearchValueFormatter.FormatField(name),
                                 SearchValueFormatter.FormatOperator("IsEmpty"));
                        case 3:
                            if (string.IsNullOrEmpty(value))
                            {
                                return string.Format("{0} {1}", SearchValueFormatter.FormatField(name),
                                     SearchValueFormatter.FormatOperator("IsEmpty"));
                            }
                            // Equality quotes the escaped value without wildcards, so it matches
                            // the whole text only.
                            return string.Format("{0} {1} '{2}'", SearchValueFormatter.FormatField(name),
                                 SearchValueFormatter.FormatOperator("="), EscapeLiteral(value));
                        // IsNotEmpty ignores Value and uses the same Not-first shape as the empty
                        // NotContains case.
                        case 4:
                            return string.Format("{2} {0} {1}", SearchValueFormatter.FormatField(name),
                                 SearchValueFormatter.FormatOperator("IsEmpty"), SearchValueFormatter.FormatOperator("Not"));
                        case 5:
                            if (string.IsNullOrEmpty(value))
                            {
                                return string.Format("{2} {0} {1}", SearchValueFormatter.FormatField(name),
                                     SearchValueFormatter.FormatOperator("IsEmpty"), SearchValueFormatter.FormatOperator("Not"));
                            }
                            return string.Format("{0} {1} '{2}'", SearchValueFormatter.FormatField(name),
                                 SearchValueFormatter.FormatOperator("!="), EscapeLiteral(value));
                        default:
                            throw new System.NotSupportedException(string.Format(
                                "Protocol does not support \"{0}\" operator for text", op));
                    }
                }
            case 10:
            case 11:
            case 12:
                {
                    // Flag fields accept only "=". The Value text is inserted as it is, with no
                    // quotes and no EscapeLiteral, so a value of 1 yields field = 1.
                    switch (op)
                    {
                        case "=":
                            return string.Format("{0} = {1}", SearchValueFormatter.FormatField(name), value);
                        default:
                            throw new System.NotSupportedException(
                                string.Format("Exchange protocol does not support \"{0}\" operator for flags", op));
                    }
                }
            default:
                throw new System.NotSupportedException(string.Format(
                    "Exchange protocol does not support \"{0}\" as field name", name));
        }
    }
    /// <summary>
    /// Sends a MOVE for sourceUrl to the encoded destination. Overwrite is sent as T or F and
    /// Allow-rename as t or f. The depth string is passed through unchanged, and timeout is in
    /// milliseconds, as HttpWebRequest.Timeout expects. The response status is never inspected, so
    /// success means only that GetResponse returned; an error status surfaces as the WebException
    /// that GetResponse throws.
    /// </summary>
    private void MoveItem(string sourceUrl, string destinationUrl, bool overwrite, bool allowRename, string depth, int timeout)
    {
        string destination;
        System.Net.HttpWebRequest request;
        System.Net.HttpWebResponse response;
        destination = UriHelper.EncodeUrl(destinationUrl);
        request = null;
        response = null;
        try
        {
            request = this.CreateMethodRequest("MOVE", sourceUrl);
            request.Headers.Add("Destination", destination);
            request.Headers.Add("Overwrite", overwrite ? "T" : "F");
            request.Headers.Add("Allow-rename", allowRename ? "t" : "f");
            request.Headers.Add("Depth", depth);
            request.Timeout = timeout;
            response = (System.Net.HttpWebResponse)request.GetResponse();
        }
        finally
        {
            // The response is closed on both success and failure so its connection is released.
            if (response != null)
            {
                response.Close();
            }
        }
    }
    /// <summary>
    /// Returns one DavProperty for each direct child of the first DAV:prop element, in document
    /// order. The value of each is the child's inner XML as raw text. If the stream has no such
    /// element, the result is an empty array.
    /// </summary>
    private DavProperty[] ReadProperties2(System.IO.Stream stream)
    {
        int depth;
        DavProperty[] result;
        int index;
        System.Collections.ArrayList list;
        System.Xml.XmlTextReader reader;
        DavProperty property;
        list = new System.Collections.ArrayList();
        reader = new System.Xml.XmlTextReader(stream);
        // With no resolver, the reader does not fetch external DTDs or entities named in the
        // response.
        reader.XmlResolver = null;
        // Dropping whitespace nodes keeps the text between child elements from being read as extra
        // properties with empty names.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
        while (reader.Read())
        {
            if ((reader.NamespaceURI == "DAV:") && (reader.LocalName == "prop"))
            {
                // The children of prop sit one level deeper than prop itself. The loop below runs
                // only while the reader stays on that level.
                depth = reader.Depth + 1;
                if (!reader.Read())
                {
                    continue;
                }
                // ReadInnerXml moves the reader past each child's end tag. It then lands on the
                // next sibling, or on prop's end tag one level up, which ends the loop.
                while (reader.Depth == depth)
                {
                    property = new DavProperty();
                    property.SetName(reader.LocalName);
                    property.SetNamespace(reader.NamespaceURI);
                    property.SetValue(reader.ReadInnerXml());
                    list.Add(property);
                }
                // Only the first prop element is read, even when the stream holds several.
                break;
            }
        }
        result = new DavProperty[list.Count];
        index = 0;
        while (index < list.Count)
        {
            result[index] = (DavProperty)list[index];
            index++;
        }
        return result;
    }
    /// <summary>
    /// Sends a SEARCH to url with the query wrapped by BuildSearchRequest, then returns the
    /// resources from the multistatus reply. A rowCount of -1 sends no Range header. Otherwise the
    /// range is rows 0 to rowCount - 1, so 25 asks for rows 0 through 24. A rowCount of 0 gives a
    /// range from 0 to -1, which AddRange rejects with an exception.
    /// </summary>
    private DavResource[] SearchRows(string url, string query, int rowCount)
    {
        System.IO.StreamWriter writer;
        System.Xml.XmlTextReader reader;
        System.Net.HttpWebResponse response;
        DavResource[] resources = null;
        string body;
        reader = null;
        response = null;
        try
        {
            // The request goes into the currentRequest field rather than a local, so each call
            // replaces whatever request that field held before.
            currentRequest = this.CreateMethodRequest("SEARCH", url);
            body = BuildSearchRequest(query, null, null);
            currentRequest.ContentType = "text/xml";
            if (rowCount != -1)
            {
                currentRequest.AddRange("rows", 0, rowCount - 1);
            }
            if (sendContentLength)
            {
                // The byte count is taken in UTF-8, the encoding the StreamWriter below writes.
                currentRequest.ContentLength = System.Text.Encoding.UTF8.GetByteCount(body);
            }
            writer = new System.IO.StreamWriter(currentRequest.GetRequestStream());
            writer.Write(body);
            // Closing the writer also closes the request stream, which must happen before
            // GetResponse sends the request.
            writer.Close();
            response = (System.Net.HttpWebResponse)currentRequest.GetResponse();
            reader = new System.Xml.XmlTextReader(response.GetResponseStream());
            reader.XmlResolver = null;
            // Moves the reader onto the first node of the reply before ParseMultiStatus starts
            // reading.
            reader.Read();
            ContentDescriptor descriptor;
            descriptor = this.ParseMultiStatus(reader);
            resources = descriptor.Values();
        }
        catch (System.Exception)
        {
            // The rethrow keeps the original stack trace, and the finally block still closes the
            // response and the reader.
            throw;
        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
            if (reader != null)
            {
                reader.Close();
            }
        }
        return resources;
    }
    /// <summary>
    /// Walks every property of every response of every resource. In each name that begins with
    /// "xxx0", every occurrence of "xxx0" is replaced with "0x", so xxx0abc becomes 0xabc. The
    /// descriptor itself is never reassigned. All renaming goes through the DavProperty objects
    /// that the Values, GetResponses and GetProperties calls return.
    /// </summary>
    private void NormalizeHexValues(ref ContentDescriptor descriptor)
    {
        DavResponse[] responses;
        int responseIndex, propertyIndex;
        DavProperty[] properties;
        DavResource[] resources;
        resources = descriptor.Values();
        for (int resourceIndex = 0; resourceIndex < resources.Length; resourceIndex++)
        {
            responses = resources[resourceIndex].GetResponses();
            for (responseIndex = 0; responseIndex < responses.Length; responseIndex++)
            {
                properties = responses[responseIndex].GetPropStat().GetProperties();
                for (propertyIndex = 0; propertyIndex < properties.Length; propertyIndex++)
                {
                    if (properties[propertyIndex].GetName().StartsWith("xxx0"))
                    {
                        properties[propertyIndex].SetName(properties[propertyIndex].GetName().Replace("xxx0", "0x"));
                    }
                }
            }
        }
    }
}
