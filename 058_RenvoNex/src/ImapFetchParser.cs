/*
 * Sends IMAP fetch commands over a MailConnection and turns the server's replies into message
 * summaries, loaded messages, raw reply text, decoded body parts and attachments. Each public
 * method first writes a command with SendFetchCommand, which returns the tag it used. It then
 * reads replies with ReservedWordTables.SharedInstance14, and PartialFetch reads more batches
 * while none of them carries that tag. A private parser walks the replies: untagged ones carry the
 * data, and a tagged one with a nonzero Kind is raised as an ImapException. FetchMailMessage and
 * FetchAttachment make several round trips in a fixed order: the header or the BODYSTRUCTURE comes
 * first, then one BODY[part] fetch for each part they need.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.IMap;

internal class ImapFetchParser
{
    #region static members

    /// <summary>
    /// Holds the one object built by the static constructor and returned by Instance(). The
    /// constructor is internal, so code in the same assembly can still create separate instances.
    /// The class keeps no other state, so every instance behaves the same.
    /// </summary>
    private static ImapFetchParser _instance;
    internal ImapFetchParser() { }

    static ImapFetchParser()
    {
        _instance = new ImapFetchParser();
    }

    /// <summary>
    /// Returns the shared object set up in the static constructor, so all callers get the same
    /// reference.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static ImapFetchParser Instance()
    {
        return _instance;
    }

    #endregion

    /// <summary>
    /// Fetches without UID mode and parses UID, RFC822.SIZE, ENVELOPE and FLAGS into one
    /// ImapMessage per FETCH reply. Replies that carry a literal are rewritten before parsing, so
    /// the literal's text sits inside the reply line.
    /// </summary>
    public ImapMessageCollection FetchMessages(MailConnection connection, string start, int fetchItems)
    {
        // start is written verbatim after the command word, so it must hold the whole sequence set
        // and item list, for example "1:5 (UID FLAGS)". The returned tag is what PartialFetch and
        // ContainsTag match against.
        string command = SendFetchCommand(connection, false, start);
        // fetchItems is passed straight through to ReadResponses. Elsewhere in this class its only
        // other use is as a millisecond count in FetchMessageWithTimeout's error text.
        ImapResponse[] replies = ReservedWordTables.SharedInstance14.ReadResponses(connection, command, fetchItems);

        for (int i = 0; i < replies.Length; i++)
        {
            // Only replies whose literal continuation was split off into Trailer are rebuilt. The
            // others keep their keyword text unchanged.
            if (replies[i].Trailer() != null)
            {
                // BuildLiteralCommand cuts the keyword at its last '{' and puts the literal Data
                // there, wrapped in double quotes, followed by the trailer lines. The merged line
                // is stored in KeywordText.
                replies[i].KeywordText = BuildLiteralCommand(replies[i].Keyword(), replies[i].Data(), replies[i].Trailer());
            }
        }

        // Runs after the rewrite above, so only the first batch of replies has its literals
        // merged. Batches read inside PartialFetch are not rewritten.
        replies = PartialFetch(connection, replies, command);
        return ParseMessageSummaries(replies, command);
    }

    /// <summary>
    /// Unlike FetchMessages, this can send in UID mode and does not merge literals. Each reply's
    /// Data is loaded as a full message by ParseMessagesWithBody.
    /// </summary>
    public ImapMessageCollection FetchMessagesByCommand(MailConnection connection, bool useUidMode, string start, int fetchItems)
    {
        string command = SendFetchCommand(connection, useUidMode, start);
        ImapResponse[] replies = ReservedWordTables.SharedInstance14.ReadResponses(connection, command, fetchItems);

        replies = PartialFetch(connection, replies, command);
        return ParseMessagesWithBody(replies, command);
    }

    /// <summary>
    /// Returns the Data of the first untagged reply as an unparsed string, or null if no untagged
    /// reply arrived.
    /// </summary>
    public string FetchRawResponse(MailConnection connection, bool useUidMode, string start, int fetchItems)
    {
        string command = SendFetchCommand(connection, useUidMode, start);
        ImapResponse[] replies = ReservedWordTables.SharedInstance14.ReadResponses(connection, command, fetchItems);

        replies = PartialFetch(connection, replies, command);

        return GetResponseData(replies, command);
    }

    /// <summary>
    /// Builds a message in three kinds of round trip: the RFC822 header, then BODYSTRUCTURE, then
    /// one BODY[part] fetch each for the plain-text part and the HTML part when they are found.
    /// </summary>
    public MailMessage2 FetchMailMessage(MailConnection connection, int sequenceNumber, int fetchItems)
    {
        if (connection == null)
        {
            throw new ArgumentNullException("connection");
        }

        // For sequence number 5 this gives "5 RFC822.HEADER", which is sent without UID mode.
        string bodyRequest = string.Format("{0} RFC822.HEADER", sequenceNumber);
        string cmd = SendFetchCommand(connection, false, bodyRequest);

        ImapResponse[] rep = ReservedWordTables.SharedInstance14.ReadResponses(connection, cmd, fetchItems);

        rep = PartialFetch(connection, rep, cmd);

        // ParseHeader loads the first untagged reply's data into a new MailMessage2. If that load
        // fails, it throws an ImapException.
        MailMessage2 ret = ParseHeader(rep);

        // A second fetch is made for the same sequence number. Its structure tells which part
        // numbers hold the text and HTML bodies.
        MessagePart bodyPart = FetchBodyStructure(connection, sequenceNumber, fetchItems);

        MessagePart htmlPart = null;
        MessagePart textPart = null;
        // A multipart structure is searched by FindBodyParts. A single part is used directly only
        // when its media type is text/plain or text/html; otherwise neither body is filled.
        if (bodyPart is MessageView)
        {
            ret.FindBodyParts((MessageView)bodyPart, ref textPart, ref htmlPart);
        }
        else if (bodyPart.GetContentType().MediaType.Equals("text/plain", StringComparison.OrdinalIgnoreCase))
        {
            textPart = bodyPart;
        }
        else if (bodyPart.GetContentType().MediaType.Equals("text/html", StringComparison.OrdinalIgnoreCase))
        {
            htmlPart = bodyPart;
        }

        if (textPart != null)
        {
            // The part's bytes are fetched, decoded by its transfer encoding and then its charset,
            // and stored through PlainBody.
            ret.PlainBody(FetchPartText(connection, sequenceNumber, textPart, fetchItems));
        }
        if (htmlPart != null)
        {
            // The HTML part's text goes through the same fetch and decode as the plain part before
            // it is passed to SetDisplayName.
            ret.SetDisplayName(FetchPartText(connection, sequenceNumber, htmlPart, fetchItems));
        }
        return ret;
    }

    /// <summary>
    /// Finds an attachment by matching attachmentName first against part names and then against
    /// content IDs. It then fetches that part's body and decodes it by the part's transfer
    /// encoding.
    /// </summary>
    public Attachment FetchAttachment(MailConnection connection, int sequenceNumber, string attachmentName, int fetchItems)
    {
        if (connection == null)
        {
            throw new ArgumentNullException("connection");
        }

        if (string.IsNullOrEmpty(attachmentName))
        {
            throw new ArgumentException("attachmentName is null or empty");
        }

        // Only a multipart structure can hold the searched attachments. A single-part message, or
        // a missing structure, ends in the ImapException below.
        MessageView message = FetchBodyStructure(connection, sequenceNumber, fetchItems) as MessageView;

        if (message == null)
        {
            throw new ImapException("The messageImpl does not contain attachments", "sequenceNumber");
        }

        MessagePart attachment = message.FindAttachmentByName(attachmentName);
        if (attachment == null)
        {
            attachment = message.FindAttachmentByContentId(attachmentName);
        }
        if (attachment == null)
        {
            throw new ImapException(
                string.Format("The messageImpl does not contain the specified attachment: \"{0}\"", attachmentName));
        }

        // When the part has a content type, the attachment is built with it. Otherwise the part
        // number is passed to AttachmentPart instead.
        if (attachment.GetContentType() != null)
        {
            return new Attachment(new AttachmentPart(
                FetchBody(connection, sequenceNumber, attachment.PartNumber(), attachment.TransferEncoding(), fetchItems),
                attachment.GetContentType()));
        }

        return new Attachment(new AttachmentPart(
            FetchBody(connection, sequenceNumber, attachment.PartNumber(), attachment.TransferEncoding(), fetchItems),
            attachment.PartNumber()));
    }

    /// <summary>
    /// Fetches and loads a single message. On an ImapCommandException it throws an
    /// ImapFetchFailedException instead, and when the failed command's error items are present,
    /// that exception's context holds whatever message could be parsed from them.
    /// </summary>
    public MailMessage2 FetchMessageWithTimeout(MailConnection connection, bool useUidMode, string start, int fetchItems)
    {
        string command = SendFetchCommand(connection, useUidMode, start);

        try
        {
            ImapResponse[] replies = ReservedWordTables.SharedInstance14.ReadResponses(connection, command, fetchItems);
            replies = PartialFetch(connection, replies, command);
            return ParseMessage(replies, command);
        }
        catch (ImapCommandException ex)
        {
            // fetchItems is formatted into the text as a count of milliseconds. For example, 3000
            // gives "within 3000 ms".
            ImapFetchFailedException exc = new ImapFetchFailedException(string.Format("An messageImpl couldn't be fetched within {0} ms", fetchItems));
            if (ex.GetErrorItems() != null && ex.GetErrorItems().Length > 0)
            {
                // ParseMessage can return null here if no untagged error item loads as a message.
                // It can also throw an ImapException if one of the items is a failed tagged reply.
                exc.SetContext(ParseMessage(ex.GetErrorItems(), command));
            }

            throw exc;
        }
    }

    /// <summary>
    /// Builds an ImapMessage for each untagged FETCH reply. A tagged reply with a nonzero Kind
    /// throws, and it discards the messages parsed so far.
    /// </summary>
    private static ImapMessageCollection ParseMessageSummaries(ImapResponse[] allTokens, string start)
    {
        ImapMessageCollection messages = new ImapMessageCollection();
        for (int i = 0; i < allTokens.Length; i++)
        {
            ImapMessage msg = null;
            switch (allTokens[i].Origin())
            {
                case LoadStage.Untagged:
                    {
                        TokenEnumerator tokenizer = allTokens[i].Tokenize();
                        string[] tmp = new string[4];
                        // The first three tokens are "*", the sequence number and "FETCH"; tmp[1]
                        // is the number. Another keyword, such as EXISTS or EXPUNGE, or a
                        // non-numeric number skips the whole reply.
                        if (tokenizer.CopyTokens(3, tmp) == 3)
                        {
                            int number = 0;
                            if (!tmp[2].Equals("FETCH", StringComparison.OrdinalIgnoreCase) || !NumberParser.TryParseInt(tmp[1], out number))
                                continue;
                            msg = new ImapMessage(number);
                        }

                        // Each handler checks the current token again and moves on to its value.
                        // Item names that no case matches, such as BODY or INTERNALDATE, are
                        // passed over one token at a time.
                        while (tokenizer.MoveNext())
                        {
                            // ToUpper makes the item-name match case-insensitive, so "uid" and
                            // "UID" reach the same case.
                            switch (tokenizer.CurrentToken().ToUpper())
                            {
                                case "UID":
                                    ParseUid(tokenizer, msg);
                                    break;

                                case "RFC822.SIZE":
                                    ParseSize(tokenizer, msg);
                                    break;

                                case "ENVELOPE":
                                    ParseEnvelope(tokenizer, msg);
                                    break;

                                case "FLAGS":
                                    ParseFlags(tokenizer, msg);
                                    break;
                            }
                        }
                        break;
                    }

                // Kind 0 lets the loop go on. Any other value is raised with the reply's keyword
                // text as the message.
                case LoadStage.Tagged:
                    if (allTokens[i].Kind() != 0)
                    {
                        throw new ImapException(allTokens[i].Kind(), allTokens[i].Keyword());
                    }
                    break;
            }

            // Untagged replies that are not FETCH replies, and tagged replies, add nothing to the
            // collection.
            if (msg != null)
                messages.Add(msg);
        }
        return messages;
    }

    /// <summary>
    /// ScanToken moves to the parenthesized envelope, and that text is tokenized separately. The
    /// date and subject are read first. Then five address lists are read in turn and stored as From
    /// (first address only), To (first address only), Cc, Bcc and ReplyTo.
    /// </summary>
    private static void ParseEnvelope(TokenEnumerator tokenizer, ImapMessage msg)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (msg == null)
        {
            throw new ArgumentNullException("message");
        }

        // Returns quietly when the envelope list is absent, and leaves msg unchanged.
        if (!tokenizer.CurrentToken().Equals("ENVELOPE", StringComparison.OrdinalIgnoreCase) || !tokenizer.ScanToken())
            return;

        TokenEnumerator envelope = new TokenEnumerator(tokenizer.CurrentToken());
        if (!envelope.MoveNext())
            return;
        // The date token is parsed without a NIL check, so whatever DateHeaderCodec.ParseDate
        // makes of it is stored.
        msg.message.Date(DateHeaderCodec.ParseDate(envelope.CurrentToken()));

        if (!envelope.MoveNext())
            return;
        // A NIL subject leaves Subject unset. Otherwise encoded words in the subject are decoded.
        if (!envelope.IsNil())
            msg.message.Subject(AsciiValidator.DecodeHeaderText(envelope.CurrentToken()));

        // A null result (no list) and an empty result (NIL) both leave the field unset.
        MailAddressCollection addresses = ParseAddressList(envelope);
        if (addresses != null && addresses.Count > 0)
            msg.message.From(addresses[0]);

        addresses = ParseAddressList(envelope);
        if (addresses != null && addresses.Count > 0)
            msg.message.To(addresses[0]);

        addresses = ParseAddressList(envelope);
        if (addresses != null && addresses.Count > 0)
            msg.message.CcAddresses(addresses);

        addresses = ParseAddressList(envelope);
        if (addresses != null && addresses.Count > 0)
            msg.message.BccAddresses(addresses);

        addresses = ParseAddressList(envelope);
        if (addresses != null && addresses.Count > 0)
            msg.message.ReplyToAddresses(addresses);
    }

    /// <summary>
    /// Stores the token after UID as text. It is not parsed as a number, so any value the server
    /// sends is kept.
    /// </summary>
    private static void ParseUid(TokenEnumerator tokenizer, ImapMessage msg)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (msg == null)
        {
            throw new ArgumentNullException("message");
        }

        if (tokenizer.CurrentToken().Equals("UID", StringComparison.OrdinalIgnoreCase) && tokenizer.MoveNext())
        {
            msg.uid = tokenizer.CurrentToken();
        }
    }

    /// <summary>
    /// Parses rfc822.size and adds it to the message
    /// </summary>
    private static void ParseSize(TokenEnumerator tokenizer, ImapMessage msg)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (msg == null)
        {
            throw new ArgumentNullException("message");
        }

        // A value that does not parse as an int leaves size as it was.
        if (tokenizer.CurrentToken().Equals("RFC822.SIZE", StringComparison.OrdinalIgnoreCase) && tokenizer.MoveNext())
        {
            int size = 0;
            if (NumberParser.TryParseInt(tokenizer.CurrentToken(), out size))
                msg.size = size;
        }
    }

    /// <summary>
    /// Parses the flags and adds them to the message
    /// IMAP defines the following system flags: 
    /// \Seen Message has been read 
    /// \Answered Message has been answered 
    /// \Flagged Message is "flagged" for urgent/special attention 
    /// \Deleted Message is "deleted" for removal by later EXPUNGE 
    /// \Draft Message has not completed composition (marked as a draft).
    /// \Recent   Session specific, unsettable, Implementor
    ///
    /// </summary>      
    private static void ParseFlags(TokenEnumerator tokenizer, ImapMessage msg)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (msg == null)
        {
            throw new ArgumentNullException("message");
        }

        // Flag names are lowered before matching, so "\SEEN" and "\Seen" both set Seen. Keywords
        // outside the six system flags are ignored.
        if (tokenizer.CurrentToken().Equals("FLAGS", StringComparison.OrdinalIgnoreCase) && tokenizer.ScanToken())
        {
            TokenEnumerator flagline = new TokenEnumerator(tokenizer.CurrentToken());
            while (flagline.MoveNext())
            {
                switch (flagline.CurrentToken().ToLower())
                {
                    case "\\seen":
                        // Each flag is folded into msg.flags with Combine, so several flags add up
                        // on the same message.
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Seen());
                        break;

                    case "\\answered":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Answered());
                        break;

                    case "\\flagged":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Flagged());
                        break;

                    case "\\deleted":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Deleted());
                        break;

                    case "\\draft":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Draft());
                        break;

                    case "\\recent":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Recent());
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Returns a null collection when the next envelope item is not a list and not NIL, and an
    /// empty collection for NIL. Otherwise it returns the addresses in order. Group members are
    /// added in place of their group, and an empty group adds the group-name entry.
    /// </summary>
    private static MailAddressCollection ParseAddressList(TokenEnumerator tokenizer)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        // If no list is found, one token is read to tell a NIL field apart from anything else.
        if (!tokenizer.ScanToken())
        {
            if (tokenizer.MoveNext() && tokenizer.IsNil())
                return new MailAddressCollection();
            return null;
        }

        TokenEnumerator list = new TokenEnumerator(tokenizer.CurrentToken());
        MailAddressCollection addresses = new MailAddressCollection();
        MailAddressCollection group = new MailAddressCollection();
        MailAddress address = null;
        MailAddress groupName = null;
        bool inGroup = false;

        while (list.ScanToken())
        {
            address = ParseAddress(list.CurrentToken(), ref inGroup);
            if (inGroup)
            {
                groupName = address;
                while (inGroup && list.ScanToken())
                {
                    address = ParseAddress(list.CurrentToken(), ref inGroup);
                    if (address == null)
                        break;
                    group.Add(address);
                }

                // An empty group, as in ((NIL NIL "team" NIL)(NIL NIL NIL NIL)), adds the group
                // entry itself: an empty address with display name "team".
                if (group.Count > 0)
                    addresses.AddAll(group);
                else
                    addresses.Add(groupName);

                // The group buffer is reset for each group, so members of one group never carry
                // into the next.
                group = new MailAddressCollection();
                inGroup = false;
            }

            if (address != null)
                addresses.Add(address);
        }

        return addresses;
    }

    /// <summary>
    /// Reads one address structure of the form (name route mailbox host) and skips the route. A NIL
    /// host with a mailbox marks a group start. A NIL host and NIL mailbox mark a group end, which
    /// returns null.
    /// </summary>
    private static MailAddress ParseAddress(string text, ref bool groupMarker)
    {
        if (string.IsNullOrEmpty(text))
            return null;

        TokenEnumerator tokenizer = new TokenEnumerator(text);

        string displayName = tokenizer.MoveNext() && !tokenizer.IsNil()
            ? AsciiValidator.DecodeHeaderText(tokenizer.CurrentToken())
            : null;
        // Skips the route field, which is never used.
        tokenizer.MoveNext();
        string mailbox = tokenizer.MoveNext() && !tokenizer.IsNil() ? tokenizer.CurrentToken() : null;
        string host = tokenizer.MoveNext() && !tokenizer.IsNil() ? tokenizer.CurrentToken() : null;

        if (host == null)
        {
            if (mailbox == null)
            {
                groupMarker = false;
                return null;
            }

            groupMarker = true;
            // Surrounding double quotes are removed from a group name longer than one character,
            // so "\"team\"" becomes team.
            if (mailbox.Length > 1 && mailbox[0] == '"' && mailbox[mailbox.Length - 1] == '"')
            {
                mailbox = mailbox.Substring(1, mailbox.Length - 2);
            }
            // The group name becomes the display name of an entry whose address is empty.
            return new MailAddress("", AsciiValidator.DecodeText(mailbox, null, false), 0u);
        }

        string address;
        if (string.IsNullOrEmpty(mailbox))
            address = host;
        else if (string.IsNullOrEmpty(host))
            address = mailbox;
        else
            address = string.Format("{0}@{1}", mailbox, host);

        // A NIL or missing name becomes "" before decoding, so the display name passed on is never
        // null here.
        if (displayName == null)
            displayName = "";

        return new MailAddress(address, AsciiValidator.DecodeText(displayName, null, false), 0u);
    }

    /// <summary>
    /// Writes a tagged command into the connection's write buffer in this order: the tag, a space
    /// (byte 32), the optional UID keyword bytes and a space, the keyword bytes, a space, start,
    /// and the closing bytes.
    /// </summary>
    private static string SendFetchCommand(MailConnection connection, bool useUidMode, string start)
    {
        // The tag comes from the response buffer. Later, ContainsTag compares this same string
        // with each reply's Prefix to detect completion.
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(tag);
        connection.GetWriteBuffer().Write(32);
        if (useUidMode)
        {
            connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes12);
            connection.GetWriteBuffer().Write(32);
        }

        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes07);
        connection.GetWriteBuffer().Write(32);
        connection.GetWriteBuffer().Write(start);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return tag;
    }

    /// <summary>
    /// Uses ordinal string equality, so the reply prefix must match the tag exactly, including
    /// case.
    /// </summary>
    private static bool ContainsTag(ImapResponse[] fetchReply, string cmd)
    {
        for (int i = 0; i < fetchReply.Length; i++)
        {
            if (fetchReply[i].Prefix() == cmd)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first batch unchanged when it already holds the tagged reply. Otherwise it keeps
    /// reading batches with the two-argument ReadResponses overload, which takes no fetchItems,
    /// until a batch contains the tag.
    /// </summary>
    private static ImapResponse[] PartialFetch(MailConnection connection, ImapResponse[] fetchToken, string command)
    {
        if (ContainsTag(fetchToken, command))
        {
            return fetchToken;
        }

        ArrayList fetch = new ArrayList();
        do
        {
            fetch.AddRange(fetchToken);
            fetchToken = ReservedWordTables.SharedInstance14.ReadResponses(connection, command);
        }
        while (!ContainsTag(fetchToken, command));

        return (ImapResponse[])fetch.ToArray(typeof(ImapResponse));
    }

    /// <summary>
    /// Merges a literal back into its reply line. The keyword is cut at its last '{', the literal
    /// text goes in double quotes, and each trailer line has carriage returns removed or is cut at
    /// its own last '{'.
    /// </summary>
    private static string BuildLiteralCommand(string command, string start, string bodyTarget)
    {
        StringBuilder finalCommand = new StringBuilder();

        // The keyword must contain '{'. Without one, LastIndexOf gives -1 and Substring throws.
        finalCommand.Append(command.Substring(0, command.LastIndexOf('{')));
        // Split the HeaderText into multiple lines
        string[] parts = bodyTarget.Split('\n');
        finalCommand.Append("\"" + start + "\"");

        for (int i = 0; i < parts.Length; i++)
        {
            // Adds a double quote after every "((" and before every " NIL" in the line. This is
            // done before the '{' search, so it also affects lines that get cut.
            parts[i] = parts[i].Replace("((", "((\"").Replace(" NIL", "\" NIL");
            int idxLastBracket = parts[i].LastIndexOf('{');

            // If there is no bracket we can just append the line
            if (idxLastBracket == -1)
            {
                finalCommand.Append(parts[i].Replace("\r", ""));
                continue;
            }

            // Any text from the last '{' onward is dropped, and it is not replaced with anything.
            finalCommand.Append(parts[i].Substring(0, idxLastBracket));
        }

        return finalCommand.ToString();
    }

    /// <summary>
    /// Reads each untagged reply by position, expecting "* n FETCH", then two tokens taken as UID
    /// and value, then two taken as size name and value, then FLAGS. It then loads the reply's Data
    /// as the message body.
    /// </summary>
    private static ImapMessageCollection ParseMessagesWithBody(ImapResponse[] fetchTokens, string start)
    {
        ImapMessageCollection messages = new ImapMessageCollection();
        for (int i = 0; i < fetchTokens.Length; i++)
        {
            ImapMessage msg = null;
            switch (fetchTokens[i].Origin())
            {
                case LoadStage.Untagged:
                    {
                        TokenEnumerator tokenizer = fetchTokens[i].Tokenize();
                        string[] tmp = new string[4];
                        if (tokenizer.CopyTokens(3, tmp) == 3)
                        {
                            int num = 0;
                            // Unlike ParseMessageSummaries, the third token is not checked for
                            // FETCH. Only the sequence number must parse.
                            if (!NumberParser.TryParseInt(tmp[1], out num))
                                continue;
                            msg = new ImapMessage(num);
                        }

                        // The item name is not checked, so whatever pair comes next has its second
                        // token stored as the UID.
                        if (tokenizer.CopyTokens(2, tmp) == 2)
                        {
                            msg.uid = tmp[1];
                        }

                        if (tokenizer.CopyTokens(2, tmp) == 2)
                        {
                            int size = 0;
                            // A non-numeric size skips the reply entirely, so no message is added
                            // for it.
                            if (!NumberParser.TryParseInt(tmp[1], out size))
                                continue;
                            msg.size = size;
                        }

                        // When FLAGS is not the next token, the flags are read from the trailer
                        // text instead, if there is any.
                        if (!ParseFlagTokens(tokenizer, msg) && !string.IsNullOrEmpty(fetchTokens[i].Trailer()))
                        {
                            ParseFlagText(fetchTokens[i].Trailer().Trim(), msg);
                        }

                        // Load failures are swallowed. The message is still added with the number,
                        // UID, size and flags parsed above.
                        try
                        {
                            string data = fetchTokens[i].Data();
                            using (StringBackedStream bufferStream = new StringBackedStream(ref data))
                            {
                                msg.message.LoadFromStream(bufferStream);
                            }
                        }
                        catch
                        {
                        }
                        break;
                    }

                case LoadStage.Tagged:
                    if (fetchTokens[i].Kind() != 0)
                    {
                        throw new ImapException(fetchTokens[i].Kind(), fetchTokens[i].Keyword());
                    }
                    break;
            }

            if (msg != null)
                messages.Add(msg);
        }
        return messages;
    }

    /// <summary>
    /// Returns false unless the next token is exactly "FLAGS" in upper case. Matching here is
    /// case-sensitive, unlike ParseFlags. Every token left in the enumerator is read, and only
    /// exact system-flag names count.
    /// </summary>
    private static bool ParseFlagTokens(TokenEnumerator tokenizer, ImapMessage msg)
    {
        if (msg == null)
        {
            throw new ArgumentNullException("message");
        }

        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (!tokenizer.MoveNext() || tokenizer.CurrentToken() != "FLAGS")
            return false;

        while (tokenizer.MoveNext())
        {
            switch (tokenizer.CurrentToken())
            {
                case "\\Seen":
                    msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Seen());
                    break;

                case "\\Answered":
                    msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Answered());
                    break;

                case "\\Flagged":
                    msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Flagged());
                    break;

                case "\\Deleted":
                    msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Deleted());
                    break;

                case "\\Draft":
                    msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Draft());
                    break;

                case "\\Recent":
                    msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Recent());
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Needs text that begins with "FLAGS" and takes what lies between the first '(' and the next
    /// ')'. "FLAGS (\Seen \Draft)" gives "\Seen \Draft", which splits on '\' into "Seen " and
    /// "Draft", and then trims to Seen and Draft.
    /// </summary>
    private static void ParseFlagText(string start, ImapMessage msg)
    {
        if (msg == null)
        {
            throw new ArgumentNullException("message");
        }

        if (!start.StartsWith("FLAGS"))
            return;

        int beginIndex = start.IndexOf('(', 0) + 1;
        int endIndex = start.IndexOf(')', beginIndex);

        string flagline = start.Substring(beginIndex, endIndex - beginIndex);

        if (!string.IsNullOrEmpty(flagline))
        {
            string[] tokens = flagline.Split("\\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            foreach (string token in tokens)
            {
                switch (token.Trim())
                {
                    case "Seen":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Seen());
                        break;

                    case "Answered":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Answered());
                        break;

                    case "Flagged":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Flagged());
                        break;

                    case "Deleted":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Deleted());
                        break;

                    case "Draft":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Draft());
                        break;

                    case "Recent":
                        msg.flags = MessageFlags2.Combine(msg.flags, MessageFlags2.Recent());
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Loads each untagged reply's Data with DetectAndLoad, so a later reply replaces an earlier
    /// result. Load failures are swallowed, and null is returned if none loads.
    /// </summary>
    private static MailMessage2 ParseMessage(ImapResponse[] fetchTokens, string start)
    {
        MailMessage2 msg = null;
        for (int i = 0; i < fetchTokens.Length; i++)
        {
            switch (fetchTokens[i].Origin())
            {
                case LoadStage.Untagged:
                    try
                    {
                        string data = fetchTokens[i].Data();
                        using (StringBackedStream stream = new StringBackedStream(ref data))
                        {
                            msg = MailMessage2.DetectAndLoad(stream);
                        }
                    }
                    catch
                    {
                    }
                    break;

                case LoadStage.Tagged:
                    if (fetchTokens[i].Kind() != 0)
                    {
                        throw new ImapException(fetchTokens[i].Kind(), fetchTokens[i].Keyword());
                    }
                    break;
            }
        }
        return msg;
    }

    /// <summary>
    /// Returns at the first untagged reply. A failed tagged reply that comes before it throws, and
    /// the method returns null when there is no untagged reply at all.
    /// </summary>
    private static string GetResponseData(ImapResponse[] tokens, string command)
    {
        for (int i = 0; i < tokens.Length; i++)
        {
            switch (tokens[i].Origin())
            {
                case LoadStage.Untagged:
                    return tokens[i].Data();

                case LoadStage.Tagged:
                    if (tokens[i].Kind() != 0)
                    {
                        throw new ImapException(tokens[i].Kind(), tokens[i].Keyword());
                    }
                    break;
            }
        }
        return null;
    }

    /// <summary>
    /// Sends "n BODYSTRUCTURE" for a sequence number, never in UID mode, and returns the parsed
    /// part tree, or null when no structure list was found.
    /// </summary>
    private static MessagePart FetchBodyStructure(MailConnection connection, int sequenceNumber, int fetchItems)
    {
        if (connection == null)
        {
            throw new ArgumentNullException("connection");
        }

        string bodyRequest = string.Format("{0} BODYSTRUCTURE", sequenceNumber);
        string cmd = SendFetchCommand(connection, false, bodyRequest);

        ImapResponse[] reply = ReservedWordTables.SharedInstance14.ReadResponses(connection, cmd, fetchItems);
        reply = PartialFetch(connection, reply, cmd);

        return ParseBodyStructureResponse(reply);
    }

    /// <summary>
    /// Loads the first untagged reply's data into a new message and returns it at once. A load
    /// failure becomes an ImapException that carries the raw data. With no untagged reply, an empty
    /// message comes back.
    /// </summary>
    private static MailMessage2 ParseHeader(ImapResponse[] fetchTokens)
    {
        MailMessage2 msg = new MailMessage2();
        for (int i = 0; i < fetchTokens.Length; i++)
        {
            switch (fetchTokens[i].Origin())
            {
                case LoadStage.Untagged:
                    try
                    {
                        string data = fetchTokens[i].Data();
                        using (StringBackedStream stream = new StringBackedStream(ref data))
                        {
                            msg.LoadFromStream(stream);
                            return msg;
                        }
                    }
                    catch
                    {
                        throw new ImapException("Unexpected response from server:\r\n " + fetchTokens[i].Data());
                    }

                case LoadStage.Tagged:
                    if (fetchTokens[i].Kind() != 0)
                    {
                        throw new ImapException(fetchTokens[i].Kind(), fetchTokens[i].Keyword());
                    }
                    break;
            }
        }
        return msg;
    }

    /// <summary>
    /// Skips four tokens ("*", the number, FETCH and BODYSTRUCTURE) and then expects the structure
    /// list. Replies without one are passed over.
    /// </summary>
    private static MessagePart ParseBodyStructureResponse(ImapResponse[] allTokens)
    {
        for (int i = 0; i < allTokens.Length; i++)
        {
            switch (allTokens[i].Origin())
            {
                case LoadStage.Untagged:
                    {
                        TokenEnumerator tokenizer = allTokens[i].Tokenize();
                        tokenizer.MoveNext();
                        tokenizer.MoveNext();
                        tokenizer.MoveNext();
                        tokenizer.MoveNext();
                        if (tokenizer.ScanToken())
                        {
                            return ParseBodyStructure(tokenizer.CurrentToken(), "");
                        }
                        break;
                    }

                case LoadStage.Tagged:
                    if (allTokens[i].Kind() != 0)
                    {
                        throw new ImapException(allTokens[i].Kind(), allTokens[i].Keyword());
                    }
                    break;
            }
        }
        return null;
    }

    /// <summary>
    /// Parses one structure list recursively. If the list opens with nested lists, it is multipart,
    /// and each child gets a dotted number: under "" the children become "1" and "2", and under "2"
    /// they become "2.1" and "2.2".
    /// </summary>
    private static MessagePart ParseBodyStructure(string command, string partNumber)
    {
        TokenEnumerator tokenizer = new TokenEnumerator(command);
        MessagePart curPart;
        string part;

        if (tokenizer.ScanToken())
        {
            curPart = new MessageView();
            int index = 1;
            do
            {
                string childNumber = string.IsNullOrEmpty(partNumber)
                    ? index.ToString()
                    : string.Format("{0}.{1}", partNumber, index);
                ((MessageView)curPart).Parts().Add(ParseBodyStructure(tokenizer.CurrentToken(), childNumber));
                index++;
            }
            while (tokenizer.ScanToken());

            // all multiparts start with this word
            part = "multipart";
        }
        else
        {
            curPart = new MessagePart();
            // A single part starts with its media type token, such as "TEXT", which is lowered
            // before it is used.
            tokenizer.MoveNext();
            part = tokenizer.CurrentToken().ToLower();
        }

        curPart.SetPartNumber(partNumber);
        StringBuilder type = new StringBuilder();
        tokenizer.MoveNext();
        // For ("text" "plain" ("charset" "utf-8") ...) the content type becomes "text/plain;
        // charset=\"utf-8\"" once the parameters below are added.
        type.AppendFormat("{0}/{1}", part, tokenizer.CurrentToken().ToLower());
        if (tokenizer.ScanToken())
        {
            AppendParameters(type, tokenizer.CurrentToken());
        }
        curPart.SetContentType(new ContentType(type.ToString()));

        // A multipart list ends with its subtype and parameters, so nothing else is read for it.
        if ("multipart".Equals(part, StringComparison.InvariantCultureIgnoreCase))
        {
            return curPart;
        }

        tokenizer.MoveNext();
        if (!tokenizer.IsNil())
        {
            curPart.SetContentId(tokenizer.CurrentToken());
        }

        // Skips the description field. When no token follows, the part is returned with only its
        // type and ID set.
        tokenizer.MoveNext();
        if (!tokenizer.MoveNext())
        {
            return curPart;
        }
        if (!tokenizer.IsNil())
        {
            curPart.SetTransferEncoding(tokenizer.CurrentToken());
        }

        tokenizer.MoveNext();
        long size;
        // A size that is not a number becomes 0, because TryParse sets the out value to zero on
        // failure.
        long.TryParse(tokenizer.CurrentToken(), out size);
        curPart.SetSize(size);

        // For message/rfc822, the nested envelope and body lists and the following token are
        // skipped.
        if (curPart.GetContentType().MediaType.Equals("message/rfc822", StringComparison.OrdinalIgnoreCase))
        {
            tokenizer.ScanToken();
            tokenizer.ScanToken();
            tokenizer.MoveNext();
        }

        // One more token is skipped. A list found after it is read as the content disposition; if
        // there is no list, the part is returned without one.
        tokenizer.MoveNext();
        if (!tokenizer.ScanToken())
        {
            return curPart;
        }

        // The whole disposition list is lowered before parsing, so parameter values such as file
        // names come out in lower case too.
        TokenEnumerator disposition = new TokenEnumerator(tokenizer.CurrentToken().ToLower());
        disposition.MoveNext();
        StringBuilder dispositionText = new StringBuilder(disposition.CurrentToken());
        if (disposition.ScanToken())
        {
            AppendParameters(dispositionText, disposition.CurrentToken());
        }
        curPart.SetContentDisposition(new ContentDisposition(dispositionText.ToString()));
        return curPart;
    }

    /// <summary>
    /// Appends name and value pairs as "; name=\"value\"". Names are lowered, and values are quoted
    /// as they are. A trailing name without a value is appended bare, for example "; size".
    /// </summary>
    private static void AppendParameters(StringBuilder contentTypeBuilder, string parameters)
    {
        if (contentTypeBuilder == null)
        {
            throw new ArgumentNullException("line");
        }

        TokenEnumerator tokenizer = new TokenEnumerator(parameters);
        while (tokenizer.MoveNext())
        {
            contentTypeBuilder.AppendFormat("; {0}", tokenizer.CurrentToken().ToLower());
            if (tokenizer.MoveNext())
            {
                contentTypeBuilder.AppendFormat("=\"{0}\"", tokenizer.CurrentToken());
            }
        }
    }

    /// <summary>
    /// Fetches a part's bytes, decoded by transfer encoding, and turns them into text using the
    /// part's charset. It falls back to UTF-8 when the charset is missing or CharsetResolver does
    /// not know it.
    /// </summary>
    private static string FetchPartText(MailConnection connection, int sequenceNumber, MessagePart bodyStructurePart, int fetchItems)
    {
        if (connection == null)
        {
            throw new ArgumentNullException("connection");
        }

        if (bodyStructurePart == null)
        {
            throw new ArgumentNullException("bodyStructurePart");
        }

        // The stream returned by FetchBody belongs to this method, which disposes it after copying
        // out its bytes.
        using (MemoryStream stdin = FetchBody(connection, sequenceNumber, bodyStructurePart.PartNumber(), bodyStructurePart.TransferEncoding(), fetchItems))
        {
            Encoding enc = null;
            if (bodyStructurePart.GetContentType() != null && !string.IsNullOrEmpty(bodyStructurePart.GetContentType().CharSet))
            {
                CharsetResolver.TryGetEncoding(bodyStructurePart.GetContentType().CharSet, out enc);
            }

            if (enc == null)
                enc = Encoding.UTF8;

            return enc.GetString(stdin.ToArray());
        }
    }

    /// <summary>
    /// Fetches one body section and returns it as a stream the caller owns. Base64 and
    /// quoted-printable data is decoded; any other encoding comes back as the raw ASCII bytes.
    /// </summary>
    private static MemoryStream FetchBody(MailConnection connection, int sequenceNumber, string partNumber, SyncState3 encoding, int fetchItems)
    {
        if (connection == null)
        {
            throw new ArgumentNullException("connection");
        }

        // An empty part number requests BODY[TEXT]. With sequence number 3 and part "1.2", the
        // command becomes "3 BODY[1.2]".
        string format = string.IsNullOrEmpty(partNumber) ? "{0} BODY[TEXT]" : "{0} BODY[{1}]";
        string s = string.Format(format, sequenceNumber, partNumber);

        string command = SendFetchCommand(connection, false, s);
        // The body is the first untagged reply, taken after the tagged completion has been read.
        ImapResponse[] bodyTokens = ReservedWordTables.SharedInstance14.ReadResponses(connection, command, fetchItems);
        bodyTokens = PartialFetch(connection, bodyTokens, command);
        string data = GetResponseData(bodyTokens, command);

        // A null or empty reply gives an empty stream rather than null, so callers can always read
        // the stream.
        if (string.IsNullOrEmpty(data))
        {
            return new MemoryStream(new byte[0]);
        }

        // The reply text is turned back into bytes as ASCII. Characters above 127 become '?'.
        byte[] stdin = Encoding.ASCII.GetBytes(data);

        // Every other encoding value passes the bytes through unchanged.
        if (encoding != SyncState3.Base64 && encoding != SyncState3.QuotedPrintable)
        {
            return new MemoryStream(stdin);
        }

        using (MemoryStream stdin1 = new MemoryStream(stdin))
        {
            MemoryStream stdout = new MemoryStream();
            EncoderBase decoder;
            // QuotedPrintableEncoder is used here through its Decode method for quoted-printable
            // parts.
            if (encoding == SyncState3.Base64)
                decoder = new Base64Decoder();
            else
                decoder = new QuotedPrintableEncoder();
            decoder.Decode(stdin1, stdout);
            // The output is rewound so that a caller reading the stream starts at the decoded
            // data's beginning.
            stdout.Seek(0, SeekOrigin.Begin);
            return stdout;
        }
    }
}
