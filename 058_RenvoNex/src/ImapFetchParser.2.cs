/*
 * Sends IMAP FETCH commands on a MailAuthSession and turns the replies into message collections,
 * flag sets, raw literal text, header-only messages, body-structure trees and decoded part bytes.
 * Each public method follows the same path: SendFetchCommand writes a tagged command and returns
 * its tag, ResponseReader.ReadResponses reads a first batch, ReadUntilTagged keeps reading until
 * the completion line for that tag is present, and a static parse method walks the array, building
 * results from untagged lines and throwing ServerResponseException on a tagged error. FetchBody
 * and FetchAttachment run several FETCH round trips in sequence on the same session: headers, then
 * BODYSTRUCTURE, then the needed parts. The class keeps no per-call state; every helper is static
 * and the shared instance only gives callers one object to hold.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using RenvoNex;
using RenvoNex.IMap;

internal class ImapFetchParser
{
    /// <summary>
    /// The class declares no instance fields, so every caller of SharedInstance shares this object
    /// without sharing any state between calls.
    /// </summary>
    private static ImapFetchParser instance = new ImapFetchParser();

    internal ImapFetchParser()
    {
    }

    public static ImapFetchParser SharedInstance
    {
        get
        {
            return instance;
        }
    }

    public ImapMessageCollection FetchMessages(MailAuthSession session, string query, int timeout)
    {
        // Uses sequence numbers only; the UID prefix is never written by this method.
        string tag = SendFetchCommand(session, false, query);
        ServerResponse[] responses = ImapCommandBytes.ResponseReader.ReadResponses(session, tag, timeout);

        for (int i = 0; i < responses.Length; i++)
        {
            // Only responses carrying a second literal are rewritten. The literals are spliced
            // back into the line text so the tokenizer in ParseFetchResponses sees one flat line.
            // This runs before ReadUntilTagged, so responses read in later batches are parsed as
            // they arrive.
            if (responses[i].SecondLiteral != null)
            {
                responses[i].Line = RebuildLine(responses[i].LineText, responses[i].FirstLiteral,
                                                responses[i].SecondLiteral);
            }
        }

        responses = ReadUntilTagged(session, responses, tag);
        return ParseFetchResponses(responses, tag);
    }

    public ImapMessageCollection FetchMessagesByUid(MailAuthSession session, bool useUid, string query, int timeout)
    {
        // Unlike FetchMessages, the result is parsed positionally by ParseFlagResponses. That
        // parser expects sequence number, a UID pair, a size pair and FLAGS in that order,
        // followed by a message literal.
        string tag = SendFetchCommand(session, useUid, query);
        ServerResponse[] responses = ImapCommandBytes.ResponseReader.ReadResponses(session, tag, timeout);

        responses = ReadUntilTagged(session, responses, tag);

        return ParseFlagResponses(responses, tag);
    }

    public string FetchRawText(MailAuthSession session, bool useUid, string query, int timeout)
    {
        string tag = SendFetchCommand(session, useUid, query);
        ServerResponse[] responses = ImapCommandBytes.ResponseReader.ReadResponses(session, tag, timeout);

        responses = ReadUntilTagged(session, responses, tag);

        // Returns the first literal of the first untagged response, or null when the server sent
        // no untagged line.
        return GetFirstLiteral(responses, tag);
    }

    /// <summary>
    /// Makes at least two round trips: RFC822.HEADER to build the message, then BODYSTRUCTURE. It
    /// adds one BODY fetch for each text or HTML part found. The exception names the parameter
    /// "connection" although the argument is session.
    /// </summary>
    public MailMessage2 FetchBody(MailAuthSession session, int sequenceNumber, int timeout)
    {
        if (session == null)
        {
            throw new ArgumentNullException("connection");
        }

        string command = string.Format("{0} RFC822.HEADER", sequenceNumber);
        string tag = SendFetchCommand(session, false, command);
        ServerResponse[] responses = ImapCommandBytes.ResponseReader.ReadResponses(session, tag, timeout);
        responses = ReadUntilTagged(session, responses, tag);

        MailMessage2 message = ParseHeaderResponse(responses);

        ContentInfo2 structure = FetchBodyStructure(session, sequenceNumber, timeout);

        ContentInfo2 htmlPart = null;
        ContentInfo2 textPart = null;

        // A multipart structure comes back from ParseBodyPart as a VCardGroup, and FindTextParts
        // picks its plain and HTML children. A single-part message has an empty part number, so
        // FetchPart asks for BODY[TEXT]. Any other single-part media type leaves both parts null,
        // and Body and HtmlBody stay unset.
        if (structure is VCardGroup)
        {
            message.FindTextParts((VCardGroup)structure, ref textPart, ref htmlPart);
        }
        else if (structure.ContentType.MediaType.Equals("text/plain",
                                                          StringComparison.OrdinalIgnoreCase))
        {
            textPart = structure;
        }
        else if (structure.ContentType.MediaType.Equals("text/html",
                                                          StringComparison.OrdinalIgnoreCase))
        {
            htmlPart = structure;
        }

        if (textPart != null)
        {
            message.Body = FetchText(session, sequenceNumber, textPart, timeout);
        }

        if (htmlPart != null)
        {
            message.HtmlBody = FetchText(session, sequenceNumber, htmlPart, timeout);
        }

        return message;
    }

    /// <summary>
    /// Only multipart messages can yield an attachment here; a single-part structure fails the cast
    /// and throws. The part is looked up first by name and then by title. Its bytes are fetched
    /// with BODY[partNumber] and decoded by its transfer encoding.
    /// </summary>
    public Attachment FetchAttachment(MailAuthSession session, int sequenceNumber, string attachmentName,
        int timeout)
    {
        if (session == null)
        {
            throw new ArgumentNullException("connection");
        }

        if (string.IsNullOrEmpty(attachmentName))
        {
            throw new ArgumentException("attachmentName is null or empty");
        }

        VCardGroup structure = FetchBodyStructure(session, sequenceNumber, timeout) as VCardGroup;

        if (structure == null)
        {
            throw new ServerResponseException("The messageImpl does not contain attachments", "sequenceNumber");
        }

        ContentInfo2 part = structure.FindByName(attachmentName);

        if (part == null)
        {
            part = structure.FindByTitle(attachmentName);
        }

        if (part == null)
        {
            throw new ServerResponseException(
                string.Format("The messageImpl does not contain the specified attachment: \"{0}\"",
                              attachmentName));
        }

        // The AttachmentPart is built from the content type when one is present, otherwise from
        // the part number string.
        if (part.ContentType != null)
        {
            return new Attachment(new AttachmentPart(
                                      FetchPart(session, sequenceNumber, part.PartNumber,
                                                part.TransferEncoding, timeout), part.ContentType));
        }

        return new Attachment(new AttachmentPart(
                                  FetchPart(session, sequenceNumber, part.PartNumber,
                                            part.TransferEncoding, timeout), part.PartNumber));
    }

    /// <summary>
    /// A timeout is rethrown as MailProtocolException. Whatever responses the timeout exception
    /// carried are still parsed into Detail, so a caller can inspect a partially received message.
    /// A tagged error among those partial responses would throw ServerResponseException from inside
    /// this handler instead.
    /// </summary>
    public MailMessage2 FetchMessageWithTimeout(MailAuthSession session, bool useUid, string query, int timeout)
    {
        string tag = SendFetchCommand(session, useUid, query);
        ServerResponse[] responses;
        MailMessage2 message;

        try
        {
            responses = ImapCommandBytes.ResponseReader.ReadResponses(session, tag, timeout);
            responses = ReadUntilTagged(session, responses, tag);
            message = ParseMessageResponse(responses, tag);
        }
        catch (ImapTimeoutException ex)
        {
            MailProtocolException error = new MailProtocolException(
                string.Format("An messageImpl couldn't be fetched within {0} ms", timeout));

            if (ex.Responses != null && ex.Responses.Length > 0)
            {
                error.Detail = ParseMessageResponse(ex.Responses, tag);
            }

            throw error;
        }

        return message;
    }

    /// <summary>
    /// Each untagged line must start with three tokens where the third is FETCH and the second a
    /// number. For a line like `* 12 FETCH (UID 345 RFC822.SIZE 2048 ...)`, parts[1] gives sequence
    /// number 12. The remaining tokens are scanned for item names, and every line that passes the
    /// check adds one ImapMessage.
    /// </summary>
    private static ImapMessageCollection ParseFetchResponses(ServerResponse[] responses, string tag)
    {
        ImapMessageCollection messages = new ImapMessageCollection();

        for (int i = 0; i < responses.Length; i++)
        {
            ImapMessage message = null;
            ResponseKind kind = responses[i].Kind;

            if (kind == ResponseKind.Untagged)
            {
                ResponseTokenEnumerator tokens = responses[i].CreateTokenizer();
                string[] parts = new string[4];

                if (tokens.ReadStrings(3, parts) == 3)
                {
                    int sequenceNumber = 0;
                    // Untagged lines such as `* 3 EXISTS`, or lines whose second token is not
                    // numeric, are skipped and add nothing.
                    if (!parts[2].Equals("FETCH", StringComparison.OrdinalIgnoreCase)
                        || !NumberParser.TryParse(parts[1], out sequenceNumber))
                    {
                        continue;
                    }

                    message = new ImapMessage(sequenceNumber);
                }

                while (tokens.MoveNext())
                {
                    // Item names are upper-cased, so the server's letter case does not matter.
                    // Each Parse helper advances this same tokenizer past its value, so the loop
                    // resumes at the next item name. Items with no matching branch, and their
                    // values, are stepped over one token at a time.
                    string item = tokens.Current.ToUpper();

                    if (item == "UID")
                    {
                        ParseUid(tokens, message);
                    }
                    else if (item == "RFC822.SIZE")
                    {
                        ParseSize(tokens, message);
                    }
                    else if (item == "ENVELOPE")
                    {
                        ParseEnvelope(tokens, message);
                    }
                    else if (item == "FLAGS")
                    {
                        ParseFlags(tokens, message);
                    }
                }
            }
            else if (kind == ResponseKind.Tagged && responses[i].Status == ResponseStatus.Error)
            {
                // A tagged error throws and discards any messages already collected; tagged OK
                // lines add nothing.
                throw new ServerResponseException(responses[i].Status, responses[i].LineText);
            }

            if (message != null)
            {
                messages.Add(message);
            }
        }

        return messages;
    }

    /// <summary>
    /// The envelope's parenthesized list is tokenized on its own and its fields are read strictly
    /// in order. The first field is the date and the second, unless NIL, is decoded into Comments.
    /// Five address lists follow, assigned to From (first address only), ReplyTo (first address
    /// only), To, Cc and ReplyToList. Running out of tokens at any step returns with the earlier
    /// fields already set.
    /// </summary>
    private static void ParseEnvelope(ResponseTokenEnumerator tokenizer, ImapMessage message)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        if (!tokenizer.Current.Equals("ENVELOPE", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        if (!tokenizer.ScanNextToken())
        {
            return;
        }

        ResponseTokenEnumerator envelope = new ResponseTokenEnumerator(tokenizer.Current);

        if (!envelope.MoveNext())
        {
            return;
        }

        // The first envelope field is handed to HttpDateCodec.ParseDate as is.
        message.mailMessage.Date = HttpDateCodec.ParseDate(envelope.Current);

        if (!envelope.MoveNext())
        {
            return;
        }

        if (!envelope.IsNil)
        {
            message.mailMessage.Comments = MimeEntity3.DecodeHeaderText(envelope.Current);
        }

        // ParseAddressList returns null for a token that is neither a list nor NIL, and an empty
        // collection for NIL. Both cases leave the property unchanged, but each call still
        // consumes one envelope field.
        MailAddressCollection addresses = ParseAddressList(envelope);
        if ((addresses != null) && (addresses.Count > 0))
        {
            message.mailMessage.From = addresses[0];
        }

        addresses = ParseAddressList(envelope);
        if ((addresses != null) && (addresses.Count > 0))
        {
            message.mailMessage.ReplyTo = addresses[0];
        }

        addresses = ParseAddressList(envelope);
        if ((addresses != null) && (addresses.Count > 0))
        {
            message.mailMessage.To = addresses;
        }

        addresses = ParseAddressList(envelope);
        if ((addresses != null) && (addresses.Count > 0))
        {
            message.mailMessage.Cc = addresses;
        }

        addresses = ParseAddressList(envelope);
        if ((addresses != null) && (addresses.Count > 0))
        {
            message.mailMessage.ReplyToList = addresses;
        }
    }

    /// <summary>
    /// The UID is stored as the raw token text, not parsed into a number.
    /// </summary>
    private static void ParseUid(ResponseTokenEnumerator tokenizer, ImapMessage message)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        if (tokenizer.Current.Equals("UID", StringComparison.OrdinalIgnoreCase))
        {
            if (tokenizer.MoveNext())
            {
                message.uid = tokenizer.Current;
            }
        }
    }

    /// <summary>
    /// MoveNext has already consumed the value here, so a non-numeric size leaves message.size
    /// unchanged. The outer loop still continues after it.
    /// </summary>
    private static void ParseSize(ResponseTokenEnumerator tokenizer, ImapMessage message)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        if (!tokenizer.Current.Equals("RFC822.SIZE", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        if (!tokenizer.MoveNext())
        {
            return;
        }

        int size = 0;
        if (!NumberParser.TryParse(tokenizer.Current, out size))
        {
            return;
        }

        message.size = size;
    }

    /// <summary>
    /// Flag names are lower-cased, so `\SEEN` and `\Seen` both set Seen. Bits are OR-ed in, so
    /// repeated flags are harmless and existing bits are kept. Keywords without a backslash-system
    /// name, such as `$Forwarded`, are ignored.
    /// </summary>
    private static void ParseFlags(ResponseTokenEnumerator tokenizer, ImapMessage message)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        if (!tokenizer.Current.Equals("FLAGS", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        if (!tokenizer.ScanNextToken())
        {
            return;
        }

        ResponseTokenEnumerator flagTokens = new ResponseTokenEnumerator(tokenizer.Current);

        while (flagTokens.MoveNext())
        {
            switch (flagTokens.Current.ToLower())
            {
                case "\\answered":
                    message.flags = (message.flags | MessageFlags.Answered);
                    break;

                case "\\deleted":
                    message.flags = (message.flags | MessageFlags.Deleted);
                    break;

                case "\\draft":
                    message.flags = (message.flags | MessageFlags.Draft);
                    break;

                case "\\flagged":
                    message.flags = (message.flags | MessageFlags.Flagged);
                    break;

                case "\\recent":
                    message.flags = (message.flags | MessageFlags.Recent);
                    break;

                case "\\seen":
                    message.flags = (message.flags | MessageFlags.Seen);
                    break;
            }
        }
    }

    private static MailAddressCollection ParseAddressList(ResponseTokenEnumerator tokenizer)
    {
        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (!tokenizer.ScanNextToken())
        {
            // MoveNext consumes the token whether or not it is NIL, so the envelope position
            // always advances by one field.
            if (tokenizer.MoveNext() && tokenizer.IsNil)
            {
                return new MailAddressCollection();
            }

            return null;
        }

        ResponseTokenEnumerator addressTokens = new ResponseTokenEnumerator(tokenizer.Current);
        MailAddressCollection addresses = new MailAddressCollection();
        MailAddressCollection groupMembers = new MailAddressCollection();
        MailAddress address = null;
        MailAddress groupAddress = null;
        bool inGroup = false;

        while (addressTokens.ScanNextToken())
        {
            address = ParseAddress(addressTokens.Current, ref inGroup);

            // ParseAddress sets inGroup to true only for a group start marker. Ordinary member
            // addresses leave it untouched, so the inner loop keeps collecting until an end marker
            // returns null and clears it.
            if (inGroup)
            {
                groupAddress = address;

                while (inGroup && addressTokens.ScanNextToken())
                {
                    address = ParseAddress(addressTokens.Current, ref inGroup);
                    if (address == null)
                    {
                        break;
                    }

                    groupMembers.Add(address);
                }

                if (groupMembers.Count > 0)
                {
                    addresses.AddRange(groupMembers);
                }
                else
                {
                    addresses.Add(groupAddress);
                }

                // Group state is reset so a later group in the same list starts empty.
                groupMembers = new MailAddressCollection();
                inGroup = false;
            }

            // Outside a group, a null address (an end marker or an empty token) is dropped. After
            // a group closed normally, address is the null from the end marker, so nothing extra
            // is added.
            if (address != null)
            {
                addresses.Add(address);
            }
        }

        return addresses;
    }

    /// <summary>
    /// Reads one IMAP address structure (name, route, mailbox, host). isGroup is written only when
    /// host is NIL. It becomes true for a group start and false for a group end, and keeps the
    /// caller's value for ordinary addresses.
    /// </summary>
    private static MailAddress ParseAddress(string text, ref bool isGroup)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        ResponseTokenEnumerator tokens = new ResponseTokenEnumerator(text);

        string displayName = null;
        if (tokens.MoveNext() && !tokens.IsNil)
        {
            displayName = MimeEntity3.DecodeHeaderText(tokens.Current);
        }

        // Skips the second field (the source route); it is never read.
        tokens.MoveNext();

        string mailbox = null;
        if (tokens.MoveNext() && !tokens.IsNil)
        {
            mailbox = tokens.Current;
        }

        string host = null;
        if (tokens.MoveNext() && !tokens.IsNil)
        {
            host = tokens.Current;
        }

        // A NIL host marks group syntax. A NIL mailbox as well means end of group and returns
        // null. Otherwise the mailbox holds the group name, which becomes the display name with an
        // empty address.
        if (host == null)
        {
            if (mailbox == null)
            {
                isGroup = false;
                return null;
            }

            isGroup = true;

            // Strips one pair of surrounding double quotes: `"team"` becomes `team`, while a lone
            // `"` is left as is.
            if (mailbox.Length > 1 && mailbox[0] == '"' && mailbox[mailbox.Length - 1] == '"')
            {
                mailbox = mailbox.Substring(1, mailbox.Length - 2);
            }

            return new MailAddress("", MimeEntity3.DecodeWords(mailbox, null, false), 0);
        }

        string address;
        if (string.IsNullOrEmpty(mailbox) && string.IsNullOrEmpty(host))
        {
            address = "";
        }
        else if (string.IsNullOrEmpty(mailbox))
        {
            address = host;
        }
        else if (string.IsNullOrEmpty(host))
        {
            address = mailbox;
        }
        else
        {
            address = string.Format("{0}@{1}", mailbox, host);
        }

        // A NIL name becomes an empty string so DecodeWords always gets text.
        if (displayName == null)
        {
            displayName = "";
        }

        return new MailAddress(address, MimeEntity3.DecodeWords(displayName, null, false), 0);
    }

    /// <summary>
    /// Writes `&lt;tag&gt; [UID ]FETCH &lt;query&gt;` followed by CRLF. The query is written
    /// verbatim, so callers must pass a valid IMAP sequence set and item list. The returned tag is
    /// the only link between this command and its completion line.
    /// </summary>
    private static string SendFetchCommand(MailAuthSession session, bool useUid, string query)
    {
        string tag = session.ReadBuffer.NextTag();

        session.Writer.Write(tag);
        session.Writer.Write((byte)' ');

        if (useUid)
        {
            session.Writer.Write(ImapCommandBytes.UidKeyword);
            session.Writer.Write((byte)' ');
        }

        session.Writer.Write(ImapCommandBytes.FetchKeyword);
        session.Writer.Write((byte)' ');
        session.Writer.Write(query);
        session.Writer.Write(ImapCommandBytes.CrLfBytes);

        return tag;
    }

    private static bool HasTaggedResponse(ServerResponse[] responses, string tag)
    {
        for (int i = 0; i < responses.Length; i++)
        {
            // Ordinal, case-sensitive comparison of the tag text.
            if (responses[i].Tag == tag)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the same array when the completion line is already present. Otherwise it appends
    /// batches in arrival order from the overload of ReadResponses without a timeout. It loops with
    /// no count limit until some batch contains the tag or the reader throws.
    /// </summary>
    private static ServerResponse[] ReadUntilTagged(MailAuthSession session, ServerResponse[] responses, string tag)
    {
        if (HasTaggedResponse(responses, tag))
        {
            return responses;
        }

        ArrayList collected = new ArrayList();

        do
        {
            collected.AddRange(responses);
            responses = ImapCommandBytes.ResponseReader.ReadResponses(session, tag);
        } while (!HasTaggedResponse(responses, tag));

        collected.AddRange(responses);

        return (ServerResponse[])collected.ToArray(typeof(ServerResponse));
    }

    /// <summary>
    /// Precondition: lineText must contain '{'; otherwise LastIndexOf yields -1 and Substring
    /// throws. Text before the last literal marker is kept and the first literal is appended in
    /// double quotes. Each line of the second literal is patched and appended with no separator, so
    /// the result is one line.
    /// </summary>
    private static string RebuildLine(string lineText, string firstLiteral, string secondLiteral)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(lineText.Substring(0, lineText.LastIndexOf('{')));

        string[] lines = secondLiteral.Split(new char[] { '\n' });

        builder.Append("\"" + firstLiteral + "\"");

        for (int i = 0; i < lines.Length; i++)
        {
            // Every occurrence is replaced on the line. For example `((x NIL` becomes `(("x" NIL`,
            // and any other ` NIL` on the line also gains a quote before it.
            lines[i] = lines[i].Replace("((", "((\"").Replace(" NIL", "\" NIL");

            // A line ending in a literal size marker such as `{12}` is cut before its last '{'.
            // Only lines without a marker have their carriage returns removed.
            int braceIndex = lines[i].LastIndexOf('{');
            if (braceIndex == -1)
            {
                builder.Append(lines[i].Replace("\r", ""));
            }
            else
            {
                builder.Append(lines[i].Substring(0, braceIndex));
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Unlike ParseFetchResponses, the third token is not checked for FETCH. The fields after it
    /// are read by position: a pair whose second token is taken as the UID, a pair whose second
    /// token must be a numeric size, and then FLAGS. The first literal is loaded as the message
    /// content.
    /// </summary>
    private static ImapMessageCollection ParseFlagResponses(ServerResponse[] responses, string tag)
    {
        ImapMessageCollection messages = new ImapMessageCollection();

        for (int i = 0; i < responses.Length; i++)
        {
            ImapMessage message = null;
            ResponseKind kind = responses[i].Kind;

            if (kind == ResponseKind.Untagged)
            {
                ResponseTokenEnumerator tokens = responses[i].CreateTokenizer();
                string[] parts = new string[4];

                if (tokens.ReadStrings(3, parts) == 3)
                {
                    int sequenceNumber = 0;
                    if (!NumberParser.TryParse(parts[1], out sequenceNumber))
                    {
                        continue;
                    }

                    message = new ImapMessage(sequenceNumber);
                }

                if (tokens.ReadStrings(2, parts) == 2)
                {
                    message.uid = parts[1];
                }

                if (tokens.ReadStrings(2, parts) == 2)
                {
                    int size = 0;
                    if (!NumberParser.TryParse(parts[1], out size))
                    {
                        // A non-numeric size skips the whole response, so that message is not
                        // added.
                        continue;
                    }

                    message.size = size;
                }

                // If FLAGS is not the next token, the second literal is tried instead, as text
                // such as `FLAGS (\Seen \Draft)`.
                if (!ParseFlagTokens(tokens, message) && !string.IsNullOrEmpty(responses[i].SecondLiteral))
                {
                    ParseFlagText(responses[i].SecondLiteral.Trim(), message);
                }

                // A literal that fails to load is ignored. The message is still added with its
                // UID, size and flags but without content.
                try
                {
                    string text = responses[i].FirstLiteral;
                    using (StringBackedStream stream = new StringBackedStream(ref text))
                    {
                        message.mailMessage.LoadFromStream(stream);
                    }
                }
                catch
                {
                }
            }
            else if (kind == ResponseKind.Tagged && responses[i].Status == ResponseStatus.Error)
            {
                throw new ServerResponseException(responses[i].Status, responses[i].LineText);
            }

            if (message != null)
            {
                messages.Add(message);
            }
        }

        return messages;
    }

    /// <summary>
    /// Exact, case-sensitive matching of both FLAGS and each flag name, unlike ParseFlags. It
    /// returns true as soon as FLAGS is seen, even if no known flag follows, and consumes every
    /// remaining token.
    /// </summary>
    private static bool ParseFlagTokens(ResponseTokenEnumerator tokenizer, ImapMessage message)
    {
        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        if (tokenizer == null)
        {
            throw new ArgumentNullException("tokenizer");
        }

        if (!tokenizer.MoveNext())
        {
            return false;
        }

        if (tokenizer.Current != "FLAGS")
        {
            return false;
        }

        while (tokenizer.MoveNext())
        {
            switch (tokenizer.Current)
            {
                case "\\Answered":
                    message.flags = (message.flags | MessageFlags.Answered);
                    break;

                case "\\Deleted":
                    message.flags = (message.flags | MessageFlags.Deleted);
                    break;

                case "\\Draft":
                    message.flags = (message.flags | MessageFlags.Draft);
                    break;

                case "\\Flagged":
                    message.flags = (message.flags | MessageFlags.Flagged);
                    break;

                case "\\Recent":
                    message.flags = (message.flags | MessageFlags.Recent);
                    break;

                case "\\Seen":
                    message.flags = (message.flags | MessageFlags.Seen);
                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// Takes the text between the first '(' and the next ')'. For example `FLAGS (\Seen \Flagged)`
    /// gives `\Seen \Flagged`, which splits on backslashes into "Seen " and "Flagged", then
    /// Seen|Flagged after trimming. Names match case-sensitively. `FLAGS ()` returns with no
    /// change, and text lacking a ')' makes Substring throw.
    /// </summary>
    private static void ParseFlagText(string text, ImapMessage message)
    {
        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        if (!text.StartsWith("FLAGS"))
        {
            return;
        }

        int start = text.IndexOf('(', 0) + 1;
        int end = text.IndexOf(')', start);
        string flagList = text.Substring(start, end - start);

        if (string.IsNullOrEmpty(flagList))
        {
            return;
        }

        string[] flags = flagList.Split("\\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < flags.Length; i++)
        {
            switch (flags[i].Trim())
            {
                case "Seen":
                    message.flags = (message.flags | MessageFlags.Seen);
                    break;

                case "Draft":
                    message.flags = (message.flags | MessageFlags.Draft);
                    break;

                case "Deleted":
                    message.flags = (message.flags | MessageFlags.Deleted);
                    break;

                case "Answered":
                    message.flags = (message.flags | MessageFlags.Answered);
                    break;

                case "Flagged":
                    message.flags = (message.flags | MessageFlags.Flagged);
                    break;

                case "Recent":
                    message.flags = (message.flags | MessageFlags.Recent);
                    break;
            }
        }
    }

    /// <summary>
    /// Every untagged response's first literal is parsed, so when several parse, the last one wins.
    /// A failing parse is swallowed and keeps the previous result, and null is returned when none
    /// parses.
    /// </summary>
    private static MailMessage2 ParseMessageResponse(ServerResponse[] responses, string tag)
    {
        MailMessage2 message = null;

        for (int i = 0; i < responses.Length; i++)
        {
            ResponseKind kind = responses[i].Kind;

            if (kind == ResponseKind.Untagged)
            {
                try
                {
                    string text = responses[i].FirstLiteral;
                    using (StringBackedStream stream = new StringBackedStream(ref text))
                    {
                        message = MailMessage2.ReadFrom(stream);
                    }
                }
                catch
                {
                }
            }
            else if (kind == ResponseKind.Tagged && responses[i].Status == ResponseStatus.Error)
            {
                throw new ServerResponseException(responses[i].Status, responses[i].LineText);
            }
        }

        return message;
    }

    /// <summary>
    /// Stops at the first untagged response and returns its literal, which may itself be null. A
    /// tagged error is seen only if it comes before any untagged line.
    /// </summary>
    private static string GetFirstLiteral(ServerResponse[] responses, string tag)
    {
        for (int i = 0; i < responses.Length; i++)
        {
            ResponseKind kind = responses[i].Kind;

            if (kind == ResponseKind.Untagged)
            {
                return responses[i].FirstLiteral;
            }

            if (kind == ResponseKind.Tagged && responses[i].Status == ResponseStatus.Error)
            {
                throw new ServerResponseException(responses[i].Status, responses[i].LineText);
            }
        }

        return null;
    }

    private static ContentInfo2 FetchBodyStructure(MailAuthSession session, int sequenceNumber, int timeout)
    {
        if (session == null)
        {
            throw new ArgumentNullException("connection");
        }

        // Always addresses the message by sequence number, with no UID prefix.
        string command = string.Format("{0} BODYSTRUCTURE", sequenceNumber);
        string tag = SendFetchCommand(session, false, command);
        ServerResponse[] responses = ImapCommandBytes.ResponseReader.ReadResponses(session, tag, timeout);
        responses = ReadUntilTagged(session, responses, tag);

        return ParseBodyStructure(responses);
    }

    /// <summary>
    /// Loads headers from the first untagged response's literal and returns immediately. Any
    /// failure while loading becomes a ServerResponseException that quotes the literal. With no
    /// untagged response and no tagged error, an empty MailMessage2 is returned.
    /// </summary>
    private static MailMessage2 ParseHeaderResponse(ServerResponse[] responses)
    {
        MailMessage2 message = new MailMessage2();

        for (int i = 0; i < responses.Length; i++)
        {
            ResponseKind kind = responses[i].Kind;

            if (kind == ResponseKind.Untagged)
            {
                try
                {
                    string text = responses[i].FirstLiteral;
                    using (StringBackedStream stream = new StringBackedStream(ref text))
                    {
                        message.LoadFromStream(stream);
                        return message;
                    }
                }
                catch
                {
                    throw new ServerResponseException("Unexpected response from server:\r\n " + responses[i].FirstLiteral);
                }
            }

            if (kind == ResponseKind.Tagged && responses[i].Status == ResponseStatus.Error)
            {
                throw new ServerResponseException(responses[i].Status, responses[i].LineText);
            }
        }

        return message;
    }

    private static ContentInfo2 ParseBodyStructure(ServerResponse[] responses)
    {
        for (int i = 0; i < responses.Length; i++)
        {
            ResponseKind kind = responses[i].Kind;

            if (kind == ResponseKind.Untagged)
            {
                // Four tokens are skipped unchecked, so the structure must be the next
                // parenthesized token after them. The first untagged line that has one decides the
                // result, and null is returned if none does.
                ResponseTokenEnumerator tokens = responses[i].CreateTokenizer();
                tokens.MoveNext();
                tokens.MoveNext();
                tokens.MoveNext();
                tokens.MoveNext();

                if (tokens.ScanNextToken())
                {
                    return ParseBodyPart(tokens.Current, "");
                }
            }
            else if (kind == ResponseKind.Tagged && responses[i].Status == ResponseStatus.Error)
            {
                throw new ServerResponseException(responses[i].Status, responses[i].LineText);
            }
        }

        return null;
    }

    /// <summary>
    /// Parses one BODYSTRUCTURE list recursively. A list that opens with a nested list is
    /// multipart: each child is numbered from 1 under the parent, so the children of part "2"
    /// become "2.1", "2.2", and root children become "1", "2". Otherwise the tokens are read in
    /// order: type, subtype, parameters, id, description (skipped), encoding and size.
    /// </summary>
    private static ContentInfo2 ParseBodyPart(string text, string partNumber)
    {
        ResponseTokenEnumerator tokens = new ResponseTokenEnumerator(text);
        ContentInfo2 part;
        string mediaType;

        if (tokens.ScanNextToken())
        {
            part = new VCardGroup();
            int index = 1;

            do
            {
                string childNumber = string.IsNullOrEmpty(partNumber)
                                         ? index.ToString()
                                         : string.Format("{0}.{1}", partNumber, index);
                ((VCardGroup)part).Children.Add(ParseBodyPart(tokens.Current, childNumber));
                index++;
            } while (tokens.ScanNextToken());

            // For multipart, the token after the children is the subtype, giving for example
            // "multipart/mixed". The part keeps the number passed in, which is empty for the root.
            mediaType = "multipart";
        }
        else
        {
            part = new ContentInfo2();
            tokens.MoveNext();
            mediaType = tokens.Current.ToLower();
        }

        part.PartNumber = partNumber;

        StringBuilder contentType = new StringBuilder();
        tokens.MoveNext();
        // Type and subtype are lower-cased. AppendParameters lower-cases only parameter names, so
        // values such as a charset keep their case.
        contentType.AppendFormat("{0}/{1}", mediaType, tokens.Current.ToLower());

        if (tokens.ScanNextToken())
        {
            AppendParameters(contentType, tokens.Current);
        }

        part.ContentType = new ContentType(contentType.ToString());

        // Multipart parts end here, with no id, encoding, size or disposition.
        if ("multipart".Equals(mediaType, StringComparison.InvariantCultureIgnoreCase))
        {
            return part;
        }

        tokens.MoveNext();
        if (!tokens.IsNil)
        {
            part.ContentId = tokens.Current;
        }

        tokens.MoveNext();
        // If no encoding token exists, the part is returned with only type, id and number set.
        if (!tokens.MoveNext())
        {
            return part;
        }

        if (!tokens.IsNil)
        {
            part.TransferEncodingName = tokens.Current;
        }

        tokens.MoveNext();
        long size;
        // A missing or non-numeric size leaves TryParse's result of 0.
        long.TryParse(tokens.Current, out size);
        part.Size = size;

        // A message/rfc822 part carries an envelope, a nested structure and a line count after its
        // size; these are skipped so the disposition is found at the same position as for other
        // parts.
        if (part.ContentType.MediaType.Equals("message/rfc822", StringComparison.OrdinalIgnoreCase))
        {
            tokens.ScanNextToken();
            tokens.ScanNextToken();
            tokens.MoveNext();
        }

        // One more token is skipped before a parenthesized disposition is expected; if none
        // follows, the part is returned without one.
        tokens.MoveNext();
        if (!tokens.ScanNextToken())
        {
            return part;
        }

        // The whole disposition text is lower-cased before parsing, so parameter values such as a
        // file name are lower-cased too.
        ResponseTokenEnumerator dispositionTokens = new ResponseTokenEnumerator(tokens.Current.ToLower());
        dispositionTokens.MoveNext();
        StringBuilder disposition = new StringBuilder(dispositionTokens.Current);

        if (dispositionTokens.ScanNextToken())
        {
            AppendParameters(disposition, dispositionTokens.Current);
        }

        part.ContentDisposition = new ContentDisposition(disposition.ToString());

        return part;
    }

    /// <summary>
    /// Turns a flat name/value list into header parameters. For example `("CHARSET" "UTF-8" "NAME"
    /// "a.txt")` appends `; charset="UTF-8"; name="a.txt"`. With an odd count, the last name is
    /// appended without a value, and values are quoted as is.
    /// </summary>
    private static void AppendParameters(StringBuilder builder, string line)
    {
        if (builder == null)
        {
            throw new ArgumentNullException("line");
        }

        ResponseTokenEnumerator tokens = new ResponseTokenEnumerator(line);

        while (tokens.MoveNext())
        {
            builder.AppendFormat("; {0}", tokens.Current.ToLower());

            if (tokens.MoveNext())
            {
                builder.AppendFormat("=\"{0}\"", tokens.Current);
            }
        }
    }

    private static string FetchText(MailAuthSession session, int sequenceNumber, ContentInfo2 bodyStructurePart, int timeout)
    {
        if (session == null)
        {
            throw new ArgumentNullException("connection");
        }

        if (bodyStructurePart == null)
        {
            throw new ArgumentNullException("bodyStructurePart");
        }

        using (MemoryStream stream = FetchPart(session, sequenceNumber, bodyStructurePart.PartNumber,
                                               bodyStructurePart.TransferEncoding, timeout))
        {
            // The charset from the content type is tried first; an empty, missing or unrecognized
            // charset falls back to UTF-8.
            Encoding encoding = null;

            if (bodyStructurePart.ContentType != null
                && !string.IsNullOrEmpty(bodyStructurePart.ContentType.CharSet))
            {
                CodePageLookup.TryGetEncodingByName(bodyStructurePart.ContentType.CharSet, out encoding);
            }

            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }

            return encoding.GetString(stream.ToArray());
        }
    }

    /// <summary>
    /// An empty part number fetches BODY[TEXT], which is the body of a single-part message. Only
    /// the first untagged literal is used, after the tagged completion has been read. An
    /// empty literal gives an empty stream.
    /// </summary>
    private static MemoryStream FetchPart(MailAuthSession session, int sequenceNumber, string partNumber,
        TransferEncoding encoding, int timeout)
    {
        if (session == null)
        {
            throw new ArgumentNullException("connection");
        }

        string format = string.IsNullOrEmpty(partNumber) ? "{0} BODY[TEXT]" : "{0} BODY[{1}]";
        string command = string.Format(format, sequenceNumber, partNumber);
        string tag = SendFetchCommand(session, false, command);
        ServerResponse[] responses = ImapCommandBytes.ResponseReader.ReadResponses(session, tag, timeout);
        responses = ReadUntilTagged(session, responses, tag);
        string literal = GetFirstLiteral(responses, tag);

        if (string.IsNullOrEmpty(literal))
        {
            return new MemoryStream(new byte[0]);
        }

        // Encoding.ASCII turns any character above 0x7F into '?', so only 7-bit literal text keeps
        // its bytes here.
        byte[] data = Encoding.ASCII.GetBytes(literal);

        // Any encoding other than base64 and quoted-printable is returned as the raw literal
        // bytes.
        if (encoding != TransferEncoding.Base64 && encoding != TransferEncoding.QuotedPrintable)
        {
            return new MemoryStream(data);
        }

        MemoryStream decoded;

        using (MemoryStream source = new MemoryStream(data))
        {
            // output is not disposed here; it is returned, and the caller owns it.
            MemoryStream output = new MemoryStream();

            TransformBase decoder;
            // The transform is chosen by transfer encoding and writes from the raw literal stream
            // into output.
            if (encoding == TransferEncoding.Base64)
            {
                decoder = new Base64Encoder();
            }
            else
            {
                decoder = new QuotedPrintableEncoder();
            }

            decoder.Transform(source, output);
            // Rewound so a reader starts at the first decoded byte.
            output.Seek(0L, SeekOrigin.Begin);
            decoded = output;
        }

        return decoded;
    }
}
