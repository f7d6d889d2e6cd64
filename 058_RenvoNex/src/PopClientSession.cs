/*
 * Wraps a Pop3Client in a session object that opens a SaslClientSession and then sends POP3
 * commands through the shared Pop3Constants components, passing each one the same session. Open
 * has to run before any command method, because they all read the session field. GetMessages joins
 * two per-message listings by position and can add header data fetched with one-line TOP-style
 * requests. FilterMessages builds on that: it turns a QueryFilter into XML and walks the tree of
 * And/Or groups and Name/Operator/Value conditions against each message. The operator lookup
 * tables are built on first use and stored in KeywordTables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RenvoNex.Pop3;


internal class PopClientSession : ISmtpTransport
{
    /// <summary>
    /// Filled once by the static constructor and used by the one-argument constructor.
    /// </summary>
    private static AuthMechanism[] defaultMechanisms;

    /// <summary>
    /// Stays null until Open assigns it, so Channel, Close and every command method depend on Open
    /// having run first.
    /// </summary>
    private SaslClientSession session;

    private Pop3Client client;

    private AuthStep mailbox;

    internal PopClientSession(Pop3Client client)
        : this(client, defaultMechanisms)
    {
    }

    /// <summary>
    /// Keeps the client so that Open can hand it to each SaslClientSession it creates.
    /// </summary>
    internal PopClientSession(Pop3Client client, AuthMechanism[] mechanisms)
        : base((AuthMechanism3[])mechanisms)
    {
        this.client = client;
    }

    internal AuthStep Mailbox
    {
        get
        {
            return mailbox;
        }
        set
        {
            mailbox = value;
        }
    }

    internal override ClientBase Channel
    {
        get
        {
            return session;
        }
    }

    /// <summary>
    /// Returns false before Open has created a session; otherwise it passes on whatever
    /// session.IsClosed() returns.
    /// </summary>
    internal bool IsConnected
    {
        get
        {
            if (session == null)
            {
                return false;
            }

            return session.IsClosed();
        }
    }

    internal void Close()
    {
        session.Reopen();
    }

    internal void WriteCommand(AuthOption option)
    {
        session.Authenticate(option);
    }

    /// <summary>
    /// Delegates to Component05 with the current session; the two totals come back through the out
    /// parameters.
    /// </summary>
    internal CommandResponse GetStatistics(out long messageCount, out long mailboxSize)
    {
        return Pop3Constants.Component05.Execute(session, out messageCount, out mailboxSize);
    }

    /// <summary>
    /// Returns a new collection holding only the messages for which MatchesQuery is true; a null
    /// query is rejected before any server request is made.
    /// </summary>
    internal Pop3MessageInfoCollection FilterMessages(QueryFilter query)
    {
        if (query == null)
        {
            throw new ArgumentNullException("query");
        }

        // Requests every fetch option so that each message has its headers and identifiers before
        // it is matched.
        Pop3MessageInfoCollection pop3MessageInfoCollection = GetMessages(MessageFetchOptions.UniqueId | MessageFetchOptions.Size | MessageFetchOptions.SequenceNumber | MessageFetchOptions.Headers);
        Pop3MessageInfoCollection pop3MessageInfoCollection2 = new Pop3MessageInfoCollection();
        // A missing listing produces an empty result rather than null.
        if (pop3MessageInfoCollection == null)
        {
            return pop3MessageInfoCollection2;
        }

        using (IEnumerator<IPop3MessageInfo> enumerator = pop3MessageInfoCollection.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                MessageInfo item = (MessageInfo)enumerator.Current;
                if (MatchesQuery(item, query))
                {
                    pop3MessageInfoCollection2.Add(item);
                }
            }
        }

        return pop3MessageInfoCollection2;
    }

    /// <summary>
    /// Serializes the filter inside a Query root element, reloads it as an XmlDocument and
    /// evaluates the Key element found under it. FilterMessages calls this once per message, so the
    /// XML is rebuilt for each message.
    /// </summary>
    internal bool MatchesQuery(MessageInfo messageInfo, QueryFilter query)
    {
        if (messageInfo == null)
        {
            throw new ArgumentNullException("messageInfo");
        }

        string xpath = string.Format("{0}/{1}", "Query", "Key");
        XmlDocument xmlDocument = new XmlDocument();
        using (MemoryStream memoryStream = new MemoryStream())
        {
            XmlWriter xmlWriter = XmlWriter.Create(memoryStream);
            xmlWriter.WriteStartElement("Query");
            query.WriteXml(xmlWriter);
            // WriteEndDocument closes the open Query element, and the flush must come before the
            // seek so the bytes are in the stream when Load reads it.
            xmlWriter.WriteEndDocument();
            xmlWriter.Flush();
            memoryStream.Seek(0L, SeekOrigin.Begin);
            xmlDocument.Load(memoryStream);
            xmlWriter.Close();
        }

        // If WriteXml wrote no Key element, SelectSingleNode returns null and EvaluateNode throws
        // ArgumentNullException.
        return EvaluateNode(messageInfo, xmlDocument.SelectSingleNode(xpath));
    }

    /// <summary>
    /// A node with a Disjunction attribute is treated as a group of child nodes. A node without one
    /// but with a Name is a single condition. Any other node evaluates to false.
    /// </summary>
    private bool EvaluateNode(MessageInfo messageInfo, XmlNode xmlQuery)
    {
        if (messageInfo == null)
        {
            throw new ArgumentNullException("messageInfo");
        }

        if (xmlQuery == null)
        {
            throw new ArgumentNullException("xmlQuery");
        }

        // Starting at false means an empty group, or a Disjunction value other than And or Or,
        // evaluates to false.
        bool flag = false;
        if (xmlQuery.Attributes == null)
        {
            return flag;
        }

        if (xmlQuery.Attributes["Disjunction"] == null)
        {
            if (xmlQuery.Attributes["Name"] == null)
            {
                return flag;
            }

            return EvaluateCondition(messageInfo, xmlQuery);
        }

        string text = xmlQuery.Attributes["Disjunction"].Value;
        // And stops at the first false child and otherwise keeps the last child's result. For
        // children true, false, true it stops at the second child and returns false.
        if (text == "And")
        {
            foreach (XmlNode childNode in xmlQuery.ChildNodes)
            {
                flag = EvaluateNode(messageInfo, childNode);
                if (!flag)
                {
                    break;
                }
            }
        }
        else if (text == "Or")
        {
            // Or stops at the first true child. Children false, true, false give true, and only
            // false children give false.
            foreach (XmlNode childNode in xmlQuery.ChildNodes)
            {
                flag = EvaluateNode(messageInfo, childNode);
                if (flag)
                {
                    break;
                }
            }
        }

        return flag;
    }

    /// <summary>
    /// Name, Operator and Value must all be present, or it throws ArgumentNullException naming
    /// node. An empty Name or Operator gives false, and an unknown field name throws
    /// NotSupportedException.
    /// </summary>
    private bool EvaluateCondition(MessageInfo messageInfo, XmlNode node)
    {
        if (messageInfo == null)
        {
            throw new ArgumentNullException("messageInfo");
        }

        if (node == null)
        {
            throw new ArgumentNullException("node");
        }

        if (node.Attributes == null)
        {
            return false;
        }

        if (node.Attributes["Name"] == null)
        {
            throw new ArgumentNullException("node");
        }

        string text = node.Attributes["Name"].Value;
        if (node.Attributes["Operator"] == null)
        {
            throw new ArgumentNullException("node");
        }

        string text2 = node.Attributes["Operator"].Value;
        if (node.Attributes["Value"] == null)
        {
            throw new ArgumentNullException("node");
        }

        string text3 = node.Attributes["Value"].Value;
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        if (string.IsNullOrEmpty(text2))
        {
            return false;
        }

        switch (text)
        {
        case "To":
            // The address fields are compared as the text from ToString on the returned objects,
            // while Subject is compared as returned.
            return CompareText(messageInfo.To().ToString(), text2, text3);
        case "Cc":
            return CompareText(messageInfo.Cc().ToString(), text2, text3);
        case "From":
            return CompareText(messageInfo.From().ToString(), text2, text3);
        case "Subject":
            return CompareText(messageInfo.Subject(), text2, text3);
        case "InternalDate":
            DateTime dateTime = messageInfo.InternalDate();
            // The message date is formatted to a day-only string, which CompareDate parses back,
            // so the time of day is dropped: a message at 14:30 compares as midnight of its day.
            // The Value text is parsed as written, so "=" matches only when it also parses to
            // midnight. Both conversions use the current culture.
            return CompareDate(dateTime.ToString("d-MMM-yyy"), text2, DateTime.Parse(text3));
        }

        throw new NotSupportedException(string.Format("Pop3Client does not support \"{0}\" as field name", text));
    }

    /// <summary>
    /// Maps the operator text to one of six checks using ordinal, case-sensitive string comparison.
    /// IsEmpty and IsNotEmpty ignore value, and an unknown operator throws NotSupportedException.
    /// </summary>
    private bool CompareText(string field, string opr, string value)
    {
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }

        if (string.IsNullOrEmpty(opr))
        {
            throw new ArgumentNullException("opr");
        }

        // Built on the first call and then reused from KeywordTables; the numbers are just the
        // case labels of the switch below.
        if (KeywordTables.KeyTableFv == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add("Contains", 0);
            dictionary.Add("IsEmpty", 1);
            dictionary.Add("=", 2);
            dictionary.Add("NotContains", 3);
            dictionary.Add("IsNotEmpty", 4);
            dictionary.Add("!=", 5);
            KeywordTables.KeyTableFv = dictionary;
        }

        int index;
        if (KeywordTables.KeyTableFv.TryGetValue(opr, out index))
        {
            switch (index)
            {
            case 0:
                return field.Contains(value);
            case 1:
                return field == string.Empty;
            case 2:
                return field == value;
            case 3:
                return !field.Contains(value);
            case 4:
                return field != string.Empty;
            case 5:
                return field != value;
            }
        }

        throw new NotSupportedException(string.Format("Can not support \"{0}\" comparsion operator for text", opr));
    }

    /// <summary>
    /// Parses the formatted field back into a DateTime and applies one of six relational operators
    /// to the full DateTime values; unknown operators throw NotSupportedException.
    /// </summary>
    private bool CompareDate(string field, string opr, DateTime value)
    {
        if (string.IsNullOrEmpty(field))
        {
            throw new ArgumentNullException("field");
        }

        if (string.IsNullOrEmpty(opr))
        {
            throw new ArgumentNullException("opr");
        }

        DateTime dateTime = DateTime.Parse(field);
        if (KeywordTables.KeyTableFw == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add("<", 0);
            dictionary.Add(">=", 1);
            dictionary.Add("=", 2);
            dictionary.Add(">", 3);
            dictionary.Add("<=", 4);
            dictionary.Add("!=", 5);
            KeywordTables.KeyTableFw = dictionary;
        }

        int index;
        if (KeywordTables.KeyTableFw.TryGetValue(opr, out index))
        {
            switch (index)
            {
            case 0:
                return dateTime < value;
            case 1:
                return dateTime >= value;
            case 2:
                return dateTime == value;
            case 3:
                return dateTime > value;
            case 4:
                return dateTime <= value;
            case 5:
                return dateTime != value;
            }
        }

        throw new NotSupportedException(string.Format("Can not support \"{0}\" comparsion operator for date", opr));
    }

    /// <summary>
    /// Component12 runs only when UniqueId is requested, and Component11 always runs, with null
    /// replaced by an empty collection. The larger collection becomes the target, and equal counts
    /// keep the uid collection as target. Fields are copied by index, not by message number, so the
    /// two listings must be in the same order. With 4 uid entries and 5 list entries, the list is
    /// the target and its first 4 entries receive values.
    /// </summary>
    internal Pop3MessageInfoCollection GetMessages(MessageFetchOptions options)
    {
        Pop3MessageInfoCollection uidCollection = new Pop3MessageInfoCollection();
        if ((options & MessageFetchOptions.UniqueId) != 0)
        {
            uidCollection = Pop3Constants.Component12.Execute(session);
        }

        Pop3MessageInfoCollection listCollection = Pop3Constants.Component11.Execute(session);
        if (listCollection == null)
        {
            listCollection = new Pop3MessageInfoCollection();
        }

        Pop3MessageInfoCollection target = uidCollection;
        Pop3MessageInfoCollection source = listCollection;
        if (listCollection.Count > uidCollection.Count)
        {
            target = listCollection;
            source = uidCollection;
        }

        for (int i = 0; i < source.Count; i++)
        {
            // Only set values are copied: a non-null id and a positive size or sequence number, so
            // zero or missing values never overwrite the target's values.
            if (source[i].UniqueId != null)
            {
                ((MessageInfo)target[i]).Assign(source[i].UniqueId);
            }

            if (source[i].Size > 0L)
            {
                ((MessageInfo)target[i]).Assign(source[i].Size);
            }

            if (source[i].SequenceNumber > 0)
            {
                ((MessageInfo)target[i]).Assign(source[i].SequenceNumber);
            }
        }

        // Makes one extra request per message, asking for one line and keyed by the target's
        // sequence number, so N messages cost N more requests.
        if ((options & MessageFetchOptions.Headers) != 0)
        {
            for (int j = 0; j < target.Count; j++)
            {
                MailMessage2 header = GetTop(target[j].SequenceNumber, 1);
                ((MessageInfo)target[j]).Assign(header);
            }
        }

        return target;
    }

    /// <summary>
    /// Single-message version of GetMessages that is keyed by the id string; the headers come from
    /// GetCommandResponse with one line.
    /// </summary>
    internal MessageInfo GetMessage(string id, MessageFetchOptions options)
    {
        MessageInfo pop3MessageInfo = Pop3Constants.Component11.Execute(session, id);
        if ((options & MessageFetchOptions.UniqueId) != 0)
        {
            MessageInfo uidInfo = Pop3Constants.Component12.Execute(session, id);
            if (uidInfo.GetUniqueId() != null)
            {
                pop3MessageInfo.Assign(uidInfo.GetUniqueId());
            }
        }

        if ((options & MessageFetchOptions.Headers) != 0)
        {
            MailMessage2 header = GetCommandResponse(id, 1);
            pop3MessageInfo.Assign(header);
        }

        return pop3MessageInfo;
    }

    internal Pop3MessageInfoCollection GetMessageInfos()
    {
        return Pop3Constants.Component11.Execute(session);
    }

    internal Pop3MessageInfoCollection GetUidList()
    {
        return Pop3Constants.Component12.Execute(session);
    }

    internal MessageInfo GetMessageByNumber(int number)
    {
        return Pop3Constants.Component12.Execute(session, number.ToString());
    }

    internal MessageInfo GetMessageById(string id)
    {
        return Pop3Constants.Component11.Execute(session, id);
    }

    internal CommandResponse GetSizes()
    {
        return Pop3Constants.Component06.Execute(session);
    }

    internal MailMessage2 GetMessageHeader(int number)
    {
        return Pop3Constants.Component09.GetMessage(session, number.ToString());
    }

    internal Stream GetMessageStream(int number)
    {
        return Pop3Constants.Component09.GetStream(session, number.ToString());
    }

    /// <summary>
    /// Sends number and line count separated by a space, so GetTop(3, 1) sends "3 1".
    /// </summary>
    internal MailMessage2 GetTop(int number, int lines)
    {
        return Pop3Constants.Component10.Execute(session, string.Format("{0} {1}", number, lines));
    }

    internal MailMessage2 GetCommandResponse(string id, int lines)
    {
        return Pop3Constants.Component10.Execute(session, string.Format("{0} {1}", id, lines));
    }

    internal CommandResponse GetMessageCount()
    {
        return Pop3Constants.Component08.Execute(session);
    }

    internal CommandResponse GetStatus()
    {
        return Pop3Constants.Component07.Execute(session);
    }

    internal CommandResponse GetMessageSize(int number)
    {
        return Pop3Constants.Component13.Execute(session, number.ToString());
    }

    /// <summary>
    /// Forwards host and port unchanged to Connect.
    /// </summary>
    internal override void WriteLine(string host, int port)
    {
        Connect(host, port);
    }

    /// <summary>
    /// Accepts any port from 0 to 65535 inclusive. Each call replaces the session field with a new
    /// session, sets its timeout, adds security settings only when they are enabled, and then
    /// connects.
    /// </summary>
    internal void Open(string host, int port, bool useSsl)
    {
        if (host == null)
        {
            throw new ArgumentNullException("host");
        }

        if (port < 0 || port > 65535)
        {
            throw new ArgumentOutOfRangeException("port");
        }

        // connectionOptions, connectionLog and connectionTimeout are not declared in this class,
        // so they come from the base type.
        session = new SaslClientSession(this, client, connectionOptions, connectionLog);
        session.Configure(connectionTimeout);
        if (IsSecurityEnabled())
        {
            session.Configure(true);
            session.Configure(GetSecurityOptions());
        }

        session.Connect(host, port, useSsl);
    }

    /// <summary>
    /// Runs once before the type is first used and fills defaultMechanisms with three mechanisms in
    /// this order.
    /// </summary>
    static PopClientSession()
    {
        defaultMechanisms = new AuthMechanism[]
        {
            new PlainMechanism(),
            new LoginAuthentication(),
            new SaslPlainMechanism()
        };
    }
}
