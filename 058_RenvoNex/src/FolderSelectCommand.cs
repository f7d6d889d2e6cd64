/*
 * Opens a mailbox on the server and turns the replies into an ImapFolder. SelectFolder writes a
 * tagged command through the overridable WriteMailboxCommand, hands the tag to the shared reply
 * parser to collect the responses up to that tag, and then GetMimeFolder walks them in order.
 * Untagged replies fill counts, UID values and flag lists on the folder, while a tagged reply that
 * is not OK aborts with an ImapException. Subclasses change only the bytes sent; parsing stays the
 * same.
 */
using System;
using RenvoNex.IMap;

/// <summary>
/// Opens a mailbox folder and reads its state.
/// </summary>
internal class FolderSelectCommand
{
    #region Methods

    /// <summary>
    /// Open the folder and read its state.
    /// </summary>
    /// <param name="session">The mail connection.</param>
    /// <param name="name">The folder name.</param>
    /// <param name="bodyName">The mailbox name sent to the server.</param>
    /// <param name="items">The reply items.</param>
    /// <returns>The imap folder.</returns>
    public ImapFolder SelectFolder(MailConnection session, string name, string bodyName, int items)
    {
        // The tag returned here is what the reply parser waits for, so the command must be written
        // before parsing starts.
        string tag = WriteMailboxCommand(session, bodyName);
        ImapResponse[] responses = ReservedWordTables.SharedInstance14.ParseReply(session, tag, items);
        return GetMimeFolder(responses, name);           
    }

    /// <summary>
    /// Writes the tag, a space, the keyword, a space, the quoted name and the line ending, then
    /// returns the tag; a CR or LF in the name is rejected first because it would end the command
    /// line early.
    /// </summary>
    protected virtual string WriteMailboxCommand(MailConnection session, string boddyName)
    {
        if (boddyName != null && boddyName.IndexOfAny(new char[] { '\r', '\n' }) >= 0)
        {
            throw new ArgumentException("The mailbox name must not contain line breaks.", "boddyName");
        }
        string tag = session.GetResponseBuffer().GetNextTag();
        session.GetWriteBuffer().Send(tag);
        session.GetWriteBuffer().Send((byte)' ');
        session.GetWriteBuffer().Send(ReservedWordTables.ReservedWordBytes22);
        session.GetWriteBuffer().Send((byte)' ');
        // The name goes out wrapped in double quotes, so a name such as My Folder is sent as "My
        // Folder".
        session.GetWriteBuffer().Send(String.Format("\"{0}\"", boddyName));
        session.GetWriteBuffer().Send(ReservedWordTables.ReservedWordBytes21);
        return tag;
    }

    /// <summary>
    /// Replies are handled in array order, so a later reply carrying the same field overwrites an
    /// earlier value; replies whose origin is neither untagged nor tagged are skipped.
    /// </summary>
    private static ImapFolder GetMimeFolder(ImapResponse[] tokens, string name)
    {
        ImapFolder folder = new ImapFolder(name);
        int index = 0;

        for (; index < tokens.Length; index++)
        {
            switch (tokens[index].Origin())
            {
                case LoadStage.Untagged:
                    {
                        TokenEnumerator m = tokens[index].Tokenize();
                        // Skips the first token of the untagged reply before any keyword is
                        // inspected.
                        m.MoveNext();

                        if (tokens[index].Kind() == ServiceOperation.Ok)
                        {
                            /*Process the response codes.*/
                            m.MoveNext();
                            // For OK replies one more token was skipped above, and each remaining
                            // token is tried as a response code; tokens of unknown codes,
                            // including their arguments, are passed over one at a time.
                            while (m.MoveNext())
                            {
                                string code = m.GetCurrent();
                                if (code == null)
                                {
                                    continue;
                                }

                                switch (code)
                                {
                                    case "UNSEEN":
                                        {
                                            // The code's argument is the next token; if none is
                                            // left the code is ignored, and a value that fails to
                                            // parse leaves the folder field unchanged.
                                            if (!m.MoveNext())
                                            {
                                                break;
                                            }
                                            int unseen = 0;
                                            if (NumberParser.TryParse(m.GetCurrent(), out unseen))
                                            {
                                                folder.rawStatus = unseen;
                                            }
                                            break;
                                        }
                                    case "PERMANENTFLAGS":
                                        {
                                            // ScanToken moves to the flag list as a whole; an
                                            // absent or NIL list leaves PermanentFlags as it is,
                                            // otherwise the list is split again and every non-NIL
                                            // entry is added.
                                            if (!m.ScanToken() || m.IsNil())
                                            {
                                                break;
                                            }
                                            TokenEnumerator flags = new TokenEnumerator(m.GetCurrent());
                                            while (flags.MoveNext())
                                            {
                                                if (!flags.IsNil())
                                                {
                                                    folder.PermanentFlags.Add(flags.GetCurrent());
                                                }
                                            }
                                            break;
                                        }
                                    case "UIDNEXT":
                                        {
                                            if (!m.MoveNext())
                                            {
                                                break;
                                            }
                                            uint number = 0u;
                                            if (NumberParser.TryParse(m.GetCurrent(), out number))
                                            {
                                                folder.uidNext = number;
                                            }
                                            break;
                                        }
                                    case "UIDVALIDITY":
                                        {
                                            if (!m.MoveNext())
                                            {
                                                break;
                                            }
                                            uint number = 0u;
                                            if (NumberParser.TryParse(m.GetCurrent(), out number))
                                            {
                                                folder.uidValidity = number;
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                        else
                        {
                            /*Process the mailbox data.*/
                            String value = String.Empty;
                            // Mailbox data puts the number before the keyword, as in 5 EXISTS, so
                            // value holds the token seen on the previous pass: when EXISTS is
                            // reached, value is 5 and messageCount becomes 5.
                            while (m.MoveNext())
                            {
                                string keyword = m.GetCurrent();
                                if (keyword != null)
                                {
                                    switch (keyword)
                                    {
                                        case "RECENT":
                                            {
                                                int recent;
                                                // value starts empty, so a keyword with nothing
                                                // before it tries to parse the empty string.
                                                if (NumberParser.TryParse(value, out recent))
                                                {
                                                    folder.recentCount = recent;
                                                }
                                                break;
                                            }
                                        case "EXISTS":
                                            {
                                                int exists;
                                                if (NumberParser.TryParse(value, out exists))
                                                {
                                                    folder.messageCount = exists;
                                                }
                                                break;
                                            }
                                        case "FLAGS":
                                            {
                                                // FLAGS takes its list from the following token;
                                                // after the list is read, value below becomes that
                                                // list token rather than a number.
                                                if (!m.ScanToken() || m.IsNil())
                                                {
                                                    break;
                                                }
                                                TokenEnumerator flags = new TokenEnumerator(m.GetCurrent());
                                                while (flags.MoveNext())
                                                {
                                                    if (!flags.IsNil())
                                                    {
                                                        folder.Flags.Add(flags.GetCurrent());
                                                    }
                                                }
                                                break;
                                            }
                                    }
                                }
                                // Updated after every token, even null ones, so it always tracks
                                // the immediately preceding token for the next keyword.
                                value = m.GetCurrent();
                            }
                        }
                        break;
                    }
                case LoadStage.Tagged:
                    // A non-OK tagged completion discards the folder built so far by throwing with
                    // the reply's kind and keyword; an OK one just ends that reply's handling.
                    if (tokens[index].Kind() != ServiceOperation.Ok)
                    {
                        throw new ImapException(tokens[index].Kind(), tokens[index].Keyword());
                    }
                    break;
            }
        }
        return folder;
    }
    #endregion
}
