internal partial class Pop3ClientAdapter : SecureTransport
{
    /// <summary>
    /// Uses the three default authenticators built by the static constructor, which the runtime
    /// runs before any instance constructor.
    /// </summary>
    internal Pop3ClientAdapter(ClientSettings clientSettings)
        : this(clientSettings, DefaultFilters)
    {
    }
    internal Pop3ClientAdapter(ClientSettings clientSettings, Authenticator[] authenticators)
        : base((ICredentialProvider2[])authenticators)
    {
        // The settings are kept for Connect, which hands them to each new session client it
        // creates.
        settings = clientSettings;
    }
    internal Direction GetProxy()
    {
        return proxy;
    }
    internal void SetProxy(Direction value)
    {
        proxy = value;
    }
    internal override ServerConnection GetStream()
    {
        return innerConnection;
    }
    /// <summary>
    /// Returns false until Connect has created a session client, so it is safe to call before
    /// connecting.
    /// </summary>
    internal bool IsLoggedIn()
    {
        if (innerConnection != null)
        {
            return innerConnection.IsLoggedIn();
        }
        return false;
    }
    /// <summary>
    /// Must follow Connect, because it works directly on the session client that Connect creates.
    /// </summary>
    internal void ResumeSession()
    {
        innerConnection.ResumeSession();
    }
    internal void Authenticate(ConnectOptions options)
    {
        innerConnection.Authenticate(options);
    }
    internal ImapStatusResponse GetStatus(out long messageCount, out long mailboxSize)
    {
        return ProtocolRegistry.Reader.ExecuteStat(innerConnection, out mailboxSize, out messageCount);
    }
    internal RenvoNex.Pop3.Pop3MessageInfoCollection Search(SearchQuery query)
    {
        if (query == null)
        {
            throw new System.ArgumentNullException("query");
        }
        // The full list is fetched with every option set, so each message's fields and header data
        // are loaded before any condition is tested.
        RenvoNex.Pop3.Pop3MessageInfoCollection allMessages = GetMessageInfos(ConnectionOptions.All);
        RenvoNex.Pop3.Pop3MessageInfoCollection result = new RenvoNex.Pop3.Pop3MessageInfoCollection();
        // A null list yields an empty collection instead of null, so callers can always enumerate
        // the result.
        if (allMessages == null)
        {
            return result;
        }
        foreach (RenvoNex.Pop3.IPop3MessageInfo info in allMessages)
        {
            // The cast assumes that every entry in the collection is a Pop3Message.
            Pop3Message message = (Pop3Message)info;
            if (Matches(message, query))
            {
                result.Add(info);
            }
        }
        return result;
    }
    internal bool Matches(Pop3Message messageInfo, SearchQuery query)
    {
        if (messageInfo == null)
        {
            throw new System.ArgumentNullException("messageInfo");
        }
        // The query is serialized under a "Query" root, so its top-level condition is read from
        // the "Query/Key" path.
        string keyPath = string.Format("{0}/{1}", "Query", "Key");
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream);
            writer.WriteStartElement("Query");
            query.WriteXml(writer);
            // WriteEndDocument closes the open "Query" element. The flush and rewind then let the
            // XmlDocument read the stream from its start.
            writer.WriteEndDocument();
            writer.Flush();
            stream.Seek(0L, System.IO.SeekOrigin.Begin);
            document.Load(stream);
            writer.Close();
        }
        // If the serialized query has no Key element, SelectSingleNode returns null, and
        // EvaluateNode throws ArgumentNullException.
        return EvaluateNode(messageInfo, document.SelectSingleNode(keyPath));
    }
    private bool EvaluateNode(Pop3Message messageInfo, System.Xml.XmlNode xmlQuery)
    {
        if (messageInfo == null)
        {
            throw new System.ArgumentNullException("messageInfo");
        }
        if (xmlQuery == null)
        {
            throw new System.ArgumentNullException("xmlQuery");
        }
        // The result starts as false, so a node without attributes, an "And" or "Or" group with no
        // children, or an unrecognized Disjunction value all evaluate to false.
        bool result = false;
        if (xmlQuery.Attributes == null)
        {
            return result;
        }
        // A node with a Disjunction attribute is a group whose child nodes are evaluated
        // recursively. Any other node is treated as a single condition.
        if (xmlQuery.Attributes["Disjunction"] != null)
        {
            string disjunction = xmlQuery.Attributes["Disjunction"].Value;
            if (disjunction == "And")
            {
                foreach (System.Xml.XmlNode child in xmlQuery.ChildNodes)
                {
                    // "And" short-circuits. For children that evaluate to true, false, true, the
                    // loop stops at the second child and returns false.
                    result = EvaluateNode(messageInfo, child);
                    if (!result)
                    {
                        break;
                    }
                }
            }
            else if (disjunction == "Or")
            {
                foreach (System.Xml.XmlNode child in xmlQuery.ChildNodes)
                {
                    // "Or" stops at the first child that returns true. If no child is true, the
                    // last child's false is returned.
                    result = EvaluateNode(messageInfo, child);
                    if (result)
                    {
                        break;
                    }
                }
            }
            return result;
        }
        // A node that is neither a group nor carries a Name is ignored and treated as a non-match.
        if (xmlQuery.Attributes["Name"] == null)
        {
            return result;
        }
        result = EvaluateCondition(messageInfo, xmlQuery);
        return result;
    }
    private bool EvaluateCondition(Pop3Message messageInfo, System.Xml.XmlNode node)
    {
        if (messageInfo == null)
        {
            throw new System.ArgumentNullException("messageInfo");
        }
        if (node == null)
        {
            throw new System.ArgumentNullException("node");
        }
        // A condition node must carry Name, Operator and Value attributes. A missing attribute
        // throws, but an empty Name or Operator only gives false.
        if (node.Attributes == null)
        {
            return false;
        }
        if (node.Attributes["Name"] == null)
        {
            throw new System.ArgumentNullException("node");
        }
        string name = node.Attributes["Name"].Value;
        if (node.Attributes["Operator"] == null)
        {
            throw new System.ArgumentNullException("node");
        }
        string opr = node.Attributes["Operator"].Value;
        if (node.Attributes["Value"] == null)
        {
            throw new System.ArgumentNullException("node");
        }
        string value = node.Attributes["Value"].Value;
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        if (string.IsNullOrEmpty(opr))
        {
            return false;
        }
        // Each supported field name is read from the message and compared as text, apart from
        // InternalDate, which is compared as a date. Any other name throws NotSupportedException.
        switch (name)
        {
            case "To":
                return CompareText(messageInfo.GetReplyToAddresses.ToString(), opr, value);
            case "Cc":
                return CompareText(messageInfo.GetToAddresses.ToString(), opr, value);
            case "From":
                return CompareText(messageInfo.GetCcAddresses.ToString(), opr, value);
            case "Subject":
                return CompareText(messageInfo.GetSubject, opr, value);
            case "InternalDate":
                System.DateTime date = messageInfo.GetDate;
                // The message date is formatted as day, month name and year, with no time of day.
                // CompareDate parses it back to midnight of that day, and the query value is
                // parsed with DateTime.Parse under the current culture.
                return CompareDate(date.ToString("d-MMM-yyy"), opr, System.DateTime.Parse(value));
            default:
                throw new System.NotSupportedException(string.Format("Pop3Client does not support \"{0}\" as field name", name));
        }
    }
    private bool CompareText(string field, string opr, string value)
    {
        if (field == null)
        {
            throw new System.ArgumentNullException("field");
        }
        if (string.IsNullOrEmpty(opr))
        {
            throw new System.ArgumentNullException("opr");
        }
        // Comparisons are case-sensitive, because string.Contains and == are ordinal. The IsEmpty
        // and IsNotEmpty operators ignore the value argument.
        switch (opr)
        {
            case "Contains":
                return field.Contains(value);
            case "IsEmpty":
                return field == string.Empty;
            case "=":
                return field == value;
            case "NotContains":
                return !field.Contains(value);
            case "IsNotEmpty":
                return field != string.Empty;
            case "!=":
                return field != value;
            default:
                throw new System.NotSupportedException(string.Format("Can not support \"{0}\" comparsion operator for text", opr));
        }
    }
    private bool CompareDate(string field, string opr, System.DateTime value)
    {
        if (string.IsNullOrEmpty(field))
        {
            throw new System.ArgumentNullException("field");
        }
        if (string.IsNullOrEmpty(opr))
        {
            throw new System.ArgumentNullException("opr");
        }
        // The field string is parsed back into a DateTime, so the value passed in must be in a
        // format that DateTime.Parse accepts under the current culture.
        System.DateTime date = System.DateTime.Parse(field);
        switch (opr)
        {
            // These operators compare full DateTime values. For example, a field of 5 March parsed
            // to midnight is "<" a value of 5 March at 10:00.
            case "<":
                return date < value;
            case ">=":
                return date >= value;
            case "=":
                return date == value;
            case ">":
                return date > value;
            case "<=":
                return date <= value;
            case "!=":
                return date != value;
            default:
                throw new System.NotSupportedException(string.Format("Can not support \"{0}\" comparsion operator for date", opr));
        }
    }
    internal RenvoNex.Pop3.Pop3MessageInfoCollection GetMessageInfos(ConnectionOptions options)
    {
        // When the Size flag is clear, the size list stays empty, and only the unique-id list
        // supplies entries.
        RenvoNex.Pop3.Pop3MessageInfoCollection sizeList = new RenvoNex.Pop3.Pop3MessageInfoCollection();
        if ((options & ConnectionOptions.Size) != 0)
        {
            sizeList = ProtocolRegistry.Tokenizer.List(innerConnection);
        }
        // A null unique-id list is replaced by an empty one, so the Count comparison below never
        // sees null.
        RenvoNex.Pop3.Pop3MessageInfoCollection uidList = ProtocolRegistry.Converter.GetUidlList(innerConnection) ?? new RenvoNex.Pop3.Pop3MessageInfoCollection();
        RenvoNex.Pop3.Pop3MessageInfoCollection target = sizeList;
        RenvoNex.Pop3.Pop3MessageInfoCollection source = uidList;
        // The longer list becomes the target that is returned, and the shorter list's fields are
        // copied onto it by position. For example, 5 id entries and 3 size entries give a target
        // of 5 items, and only the first 3 receive sizes.
        if (uidList.Count > sizeList.Count)
        {
            target = uidList;
            source = sizeList;
        }
        for (int i = 0; i < source.Count; i++)
        {
            Pop3Message message = (Pop3Message)target[i];
            // Only set values are copied: a non-null id, a positive size or a positive sequence
            // number. This keeps the target's existing values where the source entry is blank.
            if (source[i].UniqueId != null)
            {
                message.SetUniqueId(source[i].UniqueId);
            }
            if (source[i].Size > 0L)
            {
                message.SetSize(source[i].Size);
            }
            if (source[i].SequenceNumber > 0)
            {
                message.SetSequenceNumber(source[i].SequenceNumber);
            }
        }
        if ((options & ConnectionOptions.Headers) != 0)
        {
            for (int i = 0; i < target.Count; i++)
            {
                // Header data is fetched with a line count of 1, one request per message,
                // addressed by each entry's sequence number.
                MailMessage2 headers = GetMessageHeaders(target[i].SequenceNumber, 1);
                ((Pop3Message)target[i]).SetMessageData(headers);
            }
        }
        return target;
    }
    internal Pop3Message GetMessageInfo(string number, ConnectionOptions options)
    {
        // The unique-id entry for the given message number is the base object. Size and header
        // data are added to it only when the matching option flags are set.
        Pop3Message message = ProtocolRegistry.Converter.GetUidlEntry(innerConnection, number);
        if ((options & ConnectionOptions.Size) != 0)
        {
            Pop3Message sizeInfo = ProtocolRegistry.Tokenizer.List(innerConnection, number);
            // A size of zero or less is not copied, so the message keeps whatever size the
            // unique-id entry already had.
            if (((RenvoNex.Pop3.IPop3MessageInfo)sizeInfo).Size > 0L)
            {
                message.SetSize(((RenvoNex.Pop3.IPop3MessageInfo)sizeInfo).Size);
            }
        }
        if ((options & ConnectionOptions.Headers) != 0)
        {
            MailMessage2 headers = GetMessageHeaders(number, 1);
            message.SetMessageData(headers);
        }
        return message;
    }
    internal RenvoNex.Pop3.Pop3MessageInfoCollection GetUniqueIdList()
    {
        return ProtocolRegistry.Converter.GetUidlList(innerConnection);
    }
    internal RenvoNex.Pop3.Pop3MessageInfoCollection GetSizeList()
    {
        return ProtocolRegistry.Tokenizer.List(innerConnection);
    }
    internal Pop3Message GetMessageSize(int number)
    {
        return ProtocolRegistry.Tokenizer.List(innerConnection, number.ToString());
    }
    internal Pop3Message GetMessageUniqueId(string number)
    {
        return ProtocolRegistry.Converter.GetUidlEntry(innerConnection, number);
    }
    internal ImapStatusResponse Noop()
    {
        return ProtocolRegistry.Writer.Execute(innerConnection);
    }
    internal MailMessage2 GetMessage(int number)
    {
        return ProtocolRegistry.Formatter.Retrieve(innerConnection, number.ToString());
    }
    internal System.IO.Stream GetMessageStream(int number)
    {
        return ProtocolRegistry.Formatter.RetrieveStream(innerConnection, number.ToString());
    }
    internal MailMessage2 GetMessageHeaders(int number, int lineCount)
    {
        // The request argument is the message number followed by the line count, separated by a
        // space. For example, message 7 with 1 line is sent as "7 1".
        return ProtocolRegistry.Resolver.RetrieveMessage(innerConnection, string.Format("{0} {1}", number, lineCount));
    }
    internal MailMessage2 GetMessageHeaders(string number, int lineCount)
    {
        return ProtocolRegistry.Resolver.RetrieveMessage(innerConnection, string.Format("{0} {1}", number, lineCount));
    }
    internal ImapStatusResponse Reset()
    {
        return ProtocolRegistry.Dispatcher.Execute(innerConnection);
    }
    internal ImapStatusResponse Quit()
    {
        return ProtocolRegistry.Validator.Execute(innerConnection);
    }
    internal ImapStatusResponse DeleteMessage(int number)
    {
        return ProtocolRegistry.Encoder.Execute(innerConnection, number.ToString());
    }
    internal override void Connect(string host, int port)
    {
        // Uses the current UseSsl value as the default for the three-argument overload.
        Connect(host, port, UseSsl);
    }
    internal void Connect(string host, int port, bool useSsl)
    {
        if (host == null)
        {
            throw new System.ArgumentNullException("host");
        }
        // Ports from 0 through 65535 inclusive are accepted.
        if (port < 0 || port > 65535)
        {
            throw new System.ArgumentOutOfRangeException("port");
        }
        // Each call creates a new session client, which replaces any previous one. The timeout,
        // renegotiation and certificate settings are applied before the connection is opened, so
        // they take effect for this connection.
        innerConnection = new SaslSessionClient(this, settings, Transport, Sources);
        innerConnection.SetTimeout(timeoutMilliseconds);
        if (GetAllowRenegotiation())
        {
            // Client certificates are passed to the session client only when renegotiation is
            // allowed.
            innerConnection.SetAllowRenegotiation(true);
            innerConnection.SetClientCertificates(GetClientCertificates());
        }
        innerConnection.Connect(host, port, useSsl);
    }
    static Pop3ClientAdapter()
    {
        // The order of this array is the order in which the authenticators are passed to the base
        // class.
        DefaultFilters = new Authenticator[] { new LoginFilter(), new LoginAuthenticator2(), new PlainAuthenticator() };
    }
}
