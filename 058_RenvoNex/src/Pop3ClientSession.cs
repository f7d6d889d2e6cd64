using System;
using System.IO;

using RenvoNex.Pop3;
using RenvoNex.Implementation.Pop3;

/// <summary>
/// POP3 session for stream-based pop3 protocol implementation
/// </summary>
internal class Pop3ClientSession : SecureTransportBase
{
    /// <summary>
    /// Perform session operations
    /// </summary>
    internal Pop3ClientSession(ServerInfo serverInfo) :
        this(serverInfo, _Authenticators)
    {
    }
    /// <summary>
    /// Perform session operations
    /// </summary>
    internal Pop3ClientSession(ServerInfo serverInfo, AuthenticatorBase[] authenticators) :
        base(authenticators)
    {
        _serverInfo = serverInfo;
    }
    #region Properties

    /// <summary>
    /// Gets or sets pop3 security mode
    /// </summary>
    internal Pop3SecurityMode SecurityMode
    {
        get
        {
            return _mode;
        }
        set
        {
            _mode = value;
        }
    }

    //client
    internal override NetworkRequest Engine
    {
        get
        {
            return _client;
        }
    }
    /// <summary>
    /// Gets whether session is connected to remote pop3 server
    /// </summary>
    internal bool IsConnected
    {
        get
        {
            // Without a client there is no session, so the session counts as disconnected until
            // Connect has run.
            if (_client != null)
            {
                return _client.IsAuthenticated();
            }

            return false;
        }
    }
    #endregion

    /// <summary>
    /// Close the session
    /// </summary>
    internal void Disconnect()
    {
        _client.ResumeLogin();
    }

    /// <summary>
    /// Apply an option to the client
    /// </summary>
    /// <param name="option">Option</param>
    internal void ApplyOption(AuthOptions option)
    {
        _client.ApplyOption(option);
    }
    /// <summary>
    /// Get usage of mail server
    /// </summary>
    /// <param name="count">Number of messages</param>
    /// <param name="size">Size of mailbox in bytes</param>
    /// <returns>Response</returns>
    internal Pop3Response GetMailboxStatus(out long count, out long size)
    {
        return Pop3Protocol.Stat.Execute(_client, out count, out size);
    }
    /// <summary>
    /// Query pop3 server on messages according to user-defined expression
    /// </summary>
    /// <param name="search">User-defined expression</param>
    /// <returns>Collection of pop3 message info</returns>
    internal Pop3MessageInfoCollection FilterMessages(Criterion search)
    {
        Pop3MessageInfoCollection _miTemp;		//temporary collection
        Pop3MessageInfoCollection _miTo;		//resulted collection
        Pop3MessageEntry _mi;		//temporary pop3 message info	

        //check args
        if (search == null)
        {
            // The exception names "query", not the parameter name "search".
            throw new ArgumentNullException("query");
        }

        //get list fields
        _miTemp = GetMessageInfos(Pop3ListFields.UniqueId |
            Pop3ListFields.SequenceNumber |
            Pop3ListFields.Size |
            Pop3ListFields.Header);

        //loop pop3 message info
        _miTo = new Pop3MessageInfoCollection();
        // The result is always a collection, which is empty when nothing matches.
        if (_miTemp != null)
        {
            foreach (Pop3MessageEntry i in _miTemp)
            {
                _mi = i;
                if (MatchesQuery(_mi, search))
                {
                    _miTo.Add(_mi);
                }
            }
        }

        return _miTo;
    }
    /// <summary>
    /// Bypass messageInfo?
    /// </summary>
    /// <param name="messageInfo">Pop3 message info</param>
    /// <param name="search">User-defined search expression</param>
    /// <returns>Success or failure</returns>
    internal bool MatchesQuery(Pop3MessageEntry messageInfo, Criterion search)
    {
        System.Xml.XmlDocument _xmlDoc;		//temporary xml doc
        string _exp;				//temporary xpath expression
        MemoryStream _ms;			//temporary memory stream
        System.Xml.XmlWriter _writer;		//temporary xml writer
        //validate args
        if (messageInfo == null)
        {
            throw new ArgumentNullException("messageInfo");
        }

        _exp = string.Format("{0}/{1}", "Query", "Key");
        _xmlDoc = new System.Xml.XmlDocument();
        _ms = new MemoryStream();
        using (_ms)
        {
            _writer = System.Xml.XmlWriter.Create(_ms);
            _writer.WriteStartElement("Query");
            search.WriteXml(_writer);
            _writer.WriteEndDocument();
            _writer.Flush();
            // The stream is rewound after the flush because the document is read from the same
            // stream that was just written; without the rewind, Load would start at the end and
            // find no content.
            _ms.Seek(0, SeekOrigin.Begin);
            _xmlDoc.Load(_ms);
            _writer.Close();
        }
        // The criterion is written as XML under a "Query" root and its first "Key" child is
        // evaluated; if the criterion writes no "Key" element, SelectSingleNode returns null and
        // Bypass throws.
        return Bypass(messageInfo, _xmlDoc.SelectSingleNode(_exp));
    }
    /// <summary>
    /// Bypass messageInfo?
    /// </summary>
    /// <param name="messageInfo">Pop3 message info</param>
    /// <param name="node">Xml node which contains a piece of user-defined expression</param>
    /// <returns>Success or failure</returns>
    private bool Bypass(Pop3MessageEntry messageInfo, System.Xml.XmlNode node)
    {
        bool _ok;	//temporary flag
        //validate args
        if (messageInfo == null)
        {
            throw new ArgumentNullException("messageInfo");
        }
        if (node == null)
        {
            throw new ArgumentNullException("xmlQuery");
        }

        _ok = false;
        // A node with no attributes, such as a text or whitespace node among the children of a
        // group, matches nothing.
        if (node.Attributes == null)
        {
            return _ok;
        }

        //check to see if current node is of SET type (where specifial condition will be used for child nodes of current node)
        if (node.Attributes["Disjunction"] != null)
        {
            string val = node.Attributes["Disjunction"].Value;
            switch (val)
            {
                case "And":
                    // "And" stops at the first child that fails. An "And" with no children returns
                    // false, because the flag starts false and the loop never runs.
                    foreach (System.Xml.XmlNode expression in node.ChildNodes)
                    {
                        _ok = Bypass(messageInfo, expression);
                        if (!_ok)
                        {
                            break;
                        }
                    }
                    return _ok;
                case "Or":
                    // "Or" stops at the first child that matches, and is false when no child
                    // matches or when there are no children.
                    foreach (System.Xml.XmlNode expression in node.ChildNodes)
                    {
                        _ok = Bypass(messageInfo, expression);
                        if (_ok)
                        {
                            break;
                        }
                    }
                    return _ok;
            }

            // A "Disjunction" value other than "And" or "Or" matches nothing.
            return false;
        }

        //check to see if current node is of FIELD type (which is common case)
        if (node.Attributes["Name"] != null)
        {
            return BypassField(messageInfo, node);
        }

        //no matching found, return false
        return false;
    }
    /// <summary>
    /// Bypass messageInfo?
    /// </summary>
    /// <param name="messageInfo">Pop3 message info</param>
    /// <param name="node">Xml node which contains a piece of user-defined expression</param>
    /// <returns>Success or failure</returns>
    private bool BypassField(Pop3MessageEntry messageInfo, System.Xml.XmlNode node)
    {
        string _name, _opr;		//temporary field name and comparsion operator
        string _value;			//temporary field value
        //validate the args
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
        // "Name", "Operator" and "Value" must all be present as attributes; a missing one throws,
        // while a present but empty name or operator only makes the test fail.
        if (node.Attributes["Name"] == null)
        {
            throw new ArgumentNullException("node");
        }

        //get name of field
        _name = node.Attributes["Name"].Value;

        if (node.Attributes["Operator"] == null)
        {
            throw new ArgumentNullException("node");
        }

        //get comparsion operator
        _opr = node.Attributes["Operator"].Value;

        if (node.Attributes["Value"] == null)
        {
            throw new ArgumentNullException("node");
        }

        //get field value
        _value = node.Attributes["Value"].Value;

        //check to see if field name and comparsion operator are valid
        if (string.IsNullOrEmpty(_name))
        {
            return false;
        }
        if (string.IsNullOrEmpty(_opr))
        {
            return false;
        }

        //check field nmae
        switch (_name)
        {
            //to
            case "To":
                return Bypass(messageInfo.GetBccAddresses().ToString(), _opr, _value);
            //cc
            case "Cc":
                return Bypass(messageInfo.GetFromAddresses().ToString(), _opr, _value);
            //from
            case "From":
                return Bypass(messageInfo.GetToAddresses().ToString(), _opr, _value);
            //subject
            case "Subject":
                return Bypass(messageInfo.GetSubject(), _opr, _value);
            //internal date
            case "InternalDate":
                // The sent date is turned into text and parsed back to a DateTime inside the date
                // comparison, while the query value is parsed with DateTime.Parse under the
                // current culture, so both sides must be parseable text in that culture.
                DateTime _date = messageInfo.GetSentDate();
                return Bypass(_date.ToString("d-MMM-yyy"), _opr, DateTime.Parse(_value));
            default:
                // An unknown field name throws rather than being skipped, so one bad condition
                // fails the whole filter instead of silently matching nothing.
                throw new NotSupportedException(string.Format("Pop3Client does not support \"{0}\" as field name", _name));
        }
    }
    /// <summary>
    /// Bypass?
    /// </summary>
    /// <param name="field">Text</param>
    /// <param name="opr">Comparsion operator</param>
    /// <param name="value">Field value</param>
    /// <returns>Success or failure</returns>
    private bool Bypass(string field, string opr, string value)
    {
        // A null field throws here, so a message without that header field stops the filter with
        // an exception rather than failing only this test.
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        if (string.IsNullOrEmpty(opr))
        {
            throw new ArgumentNullException("opr");
        }

        switch (opr)
        {
            case "Contains":
                // An empty value is contained in any string, so "Contains" with an empty value
                // always matches and "NotContains" with an empty value never matches.
                return field.Contains(value);
            case "IsEmpty":
                // The empty checks ignore the query value and compare only the field text.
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
                throw new NotSupportedException(string.Format("Can not support \"{0}\" comparsion operator for text", opr));
        }
    }
    /// <summary>
    /// Bypass?
    /// </summary>
    /// <param name="field">Date</param>
    /// <param name="opr">Comparsion operator</param>
    /// <param name="value">Field value</param>
    /// <returns>Success or failure</returns>
    private bool Bypass(string field, string opr, DateTime value)
    {
        DateTime _dtField;		//temporary field
        //check args
        if (string.IsNullOrEmpty(field))
        {
            throw new ArgumentNullException("field");
        }
        if (string.IsNullOrEmpty(opr))
        {
            throw new ArgumentNullException("opr");
        }

        // DateTime.Parse throws FormatException when the field text cannot be read as a date.
        _dtField = DateTime.Parse(field);
        switch (opr)
        {
            case "<":
                return _dtField < value;

            case ">=":
                return _dtField >= value;

            case "=":
                // Equality compares full DateTime values, including the time of day taken from the
                // query value.
                return _dtField == value;

            case ">":
                return _dtField > value;

            case "<=":
                return _dtField <= value;
            case "!=":
                return _dtField != value;

            default:
                throw new NotSupportedException(string.Format("Can not support \"{0}\" comparsion operator for date", opr));
        }
    }
    /// <summary>
    /// Retrieve specific info about messages
    /// </summary>
    /// <param name="fields">Specific list fields</param>
    /// <returns>Pop3 messages</returns>
    internal Pop3MessageInfoCollection GetMessageInfos(Pop3ListFields fields)
    {
        Pop3MessageInfoCollection _uids;		//collection with unique ids
        Pop3MessageInfoCollection _list;		//collection with sizes
        Pop3MessageInfoCollection _temp;		//temporary collection
        Pop3MessageInfoCollection _to;		//resulted collection
        int _i, _i2;							//temporary index used in loop

        //*Step1
        _uids = new Pop3MessageInfoCollection();
        // When unique ids are not requested, the collection stays empty rather than null, so the
        // count comparison below can always read it.
        if ((fields & Pop3ListFields.UniqueId) != 0)
        {
            _uids = Pop3Protocol.Uidl.Execute(_client);
        }

        //*Step2
        _list = Pop3Protocol.List.Execute(_client);
        // A null listing is replaced with an empty collection so that the merge below can compare
        // counts without a null check.
        if (_list == null)
        {
            _list = new Pop3MessageInfoCollection();
        }

        //*Step3: merge the smaller collection into the larger one
        _to = _uids;
        _temp = _list;
        // The larger collection becomes the result and the smaller one is copied into it, so
        // indexing into the result never runs past its end. For example, with 5 listed messages
        // and no unique ids requested, the 5-entry list is kept and the empty id collection adds
        // nothing.
        if (_list.Count > _uids.Count)
        {
            _to = _list;
            _temp = _uids;
        }
        // The index walks both collections in step, so entry i of one is assumed to describe the
        // same message as entry i of the other; both server listings must return messages in the
        // same order and with no gaps for this pairing to hold.
        for (_i = 0; _i < _temp.Count; _i++)
        {
            // Only values that are present are copied, so a missing id, a zero size or a zero
            // sequence number in the smaller collection never overwrites a value already held by
            // the larger one.
            if (_temp[_i].UniqueId != null)
            {
                ((Pop3MessageEntry)_to[_i]).SetUniqueId(_temp[_i].UniqueId);
            }
            if (_temp[_i].Size > 0)
            {
                ((Pop3MessageEntry)_to[_i]).SetSize(_temp[_i].Size);
            }
            if (_temp[_i].SequenceNumber > 0)
            {
                ((Pop3MessageEntry)_to[_i]).SetSequenceNumber(_temp[_i].SequenceNumber);
            }
        }

        //*Step4
        if ((fields & Pop3ListFields.Header) != 0)
        {
            for (_i2 = 0; _i2 < _to.Count; _i2++)
            {
                // One is passed as the TOP line count, so each call fetches the header block plus
                // one body line; this costs one server round trip per message, which makes header
                // listing the slowest step for a large mailbox.
                EmailMessage _temp2 = ExecuteCommand(_to[_i2].SequenceNumber, 1);		//get header
                ((Pop3MessageEntry)_to[_i2]).SetEnvelope(_temp2);
            }
        }

        return _to;
    }
    /// <summary>
    /// Get info about a message
    /// </summary>
    /// <param name="messageNumber">Message number</param>
    /// <param name="fields">Specific list fields</param>
    /// <returns>Pop3 message info</returns>
    internal Pop3MessageEntry GetMessageInfo(string messageNumber, Pop3ListFields fields)
    {
        Pop3MessageEntry _info;	//resulted
        //start to retrieve
        _info = Pop3Protocol.List.Execute(_client, messageNumber);

        if ((fields & Pop3ListFields.UniqueId) != 0)
        {
            Pop3MessageEntry _miTemp = Pop3Protocol.Uidl.Execute(_client, messageNumber);
            // The id is copied only when the server returned one, so the entry keeps its listing
            // data either way.
            if (_miTemp.UniqueId != null)
            {
                _info.SetUniqueId(_miTemp.UniqueId);
            }
        }
        if ((fields & Pop3ListFields.Header) != 0)
        {
            // One body line is requested so that the header is returned together with the listing
            // data.
            EmailMessage _temp = ExecuteNamedCommand(messageNumber, 1);
            _info.SetEnvelope(_temp);
        }
        return _info;
    }
    /// <summary>
    /// Get sequence numbers and sizes of messages
    /// </summary>
    /// <returns>Pop3 messages</returns>
    internal Pop3MessageInfoCollection ListMessages()
    {
        return Pop3Protocol.List.Execute(_client);
    }
    /// <summary>
    /// Get unique ids of messages
    /// </summary>
    /// <returns>Pop3 messages</returns>
    internal Pop3MessageInfoCollection ListAllMessageInfos()
    {
        return Pop3Protocol.Uidl.Execute(_client);
    }
    /// <summary>
    /// Get unique id of a message
    /// </summary>
    /// <param name="messageNumber">Message number</param>
    /// <returns>Pop3 message info</returns>
    internal Pop3MessageEntry GetMessageInfoByNumber(int messageNumber)
    {
        return Pop3Protocol.Uidl.Execute(_client, messageNumber.ToString());
    }
    /// <summary>
    /// Get size of a message
    /// </summary>
    /// <param name="messageNumber">Message number</param>
    /// <returns>Pop3 message info</returns>
    internal Pop3MessageEntry GetMessageInfoById(string messageNumber)
    {
        return Pop3Protocol.List.Execute(_client, messageNumber);
    }
    /// <summary>
    /// Get last response
    /// </summary>
    /// <returns>Response</returns>
    internal Pop3Response GetLastResponse()
    {
        return Pop3Protocol.Last.Execute(_client);
    }
    /// <summary>
    /// Get message
    /// </summary>
    /// <param name="messageNumber">Message number</param>
    /// <returns>Message</returns>
    internal EmailMessage GetMessageHeaders(int messageNumber)
    {
        return Pop3Protocol.Retrieve.GetMessage(_client, messageNumber.ToString());
    }
    /// <summary>
    /// Get message as stream
    /// </summary>
    /// <param name="messageNumber">Message number</param>
    /// <returns>Message stream</returns>
    internal Stream GetMessageStream(int messageNumber)
    {
        return Pop3Protocol.Retrieve.GetStream(_client, messageNumber.ToString());
    }
    /// <summary>
    /// Get top mail message
    /// </summary>
    /// <param name="messageNumber">Message number</param>
    /// <param name="numberOfLines">Number of lines will be returned</param>
    /// <returns>Message</returns>
    internal EmailMessage ExecuteCommand(int messageNumber, int numberOfLines)
    {
        return Pop3Protocol.Top.Execute(_client, string.Format("{0} {1}", messageNumber, numberOfLines));
    }
    /// <summary>
    /// Get top mail message
    /// </summary>
    /// <param name="messageNumber">Message number</param>
    /// <param name="numberOfLines">Number of lines will be returned</param>
    /// <returns>Message</returns>
    internal EmailMessage ExecuteNamedCommand(string messageNumber, int numberOfLines)
    {
        return Pop3Protocol.Top.Execute(_client, string.Format("{0} {1}", messageNumber, numberOfLines));
    }
    /// <summary>
    /// Get capabilities of the server
    /// </summary>
    /// <returns>Response</returns>
    internal Pop3Response GetCapabilities()
    {
        return Pop3Protocol.Capabilities.Execute(_client);
    }
    /// <summary>
    /// Get status of the session
    /// </summary>
    /// <returns>Response</returns>
    internal Pop3Response GetStatus()
    {
        return Pop3Protocol.Status.Execute(_client);
    }
    /// <summary>
    /// Get status of a message
    /// </summary>
    /// <param name="messageNumber">Message number</param>
    /// <returns>Response</returns>
    internal Pop3Response GetMessageStatus(int messageNumber)
    {
        return Pop3Protocol.MessageStatus.Execute(_client, messageNumber.ToString());
    }
    /// <summary>
    /// Send request to server
    /// </summary>
    /// <param name="request">Request</param>
    /// <param name="timeout">Timeout</param>
    internal override void SendRequest(string request, int timeout)
    {
        Send(request, timeout);
    }
    internal void Connect(string host, int port, bool useDefaultCredentials)
    {
        if (host == null)
        {
            throw new ArgumentNullException("host");
        }
        // Ports are checked against the 16-bit TCP range; 0 itself is allowed.
        if (port < 0 || port > 65535)
        {
            throw new ArgumentOutOfRangeException("port");
        }

        //new client
        _client = new Pop3Client(this, _serverInfo, baseChannel, segments);
        ((NetworkRequest)_client).SetTimeout(timeout);
        // Encryption and client certificates are set before the connect call, so the secure
        // channel is in place from the first exchange.
        if (IsEncrypted)
        {
            ((NetworkRequest)_client).SetSecure(true);
            ((NetworkRequest)_client).SetClientCertificates(ClientCertificates);
        }
        //connect
        _client.Connect(host, port, useDefaultCredentials);
    }

    #region Fields
    //security mode
    Pop3SecurityMode _mode;
    //protocol operations
    Pop3Client _client = null;
    /// <summary>
    /// Set once by the constructor and passed on to each client that Connect creates.
    /// </summary>
    ServerInfo _serverInfo = null;	//server which owns us
    //authenticators		
    static AuthenticatorBase[] _Authenticators =
    {
        new AuthFeature(),
        new LoginAuthenticator2(),
        new PlainAuthenticator()
    };
    #endregion
}
