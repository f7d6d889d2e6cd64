/*
 * Opens a mailbox over an IMAP session and builds an ImapFolder from the server's answer.
 * SelectFolder writes a tagged SELECT line through the virtual WriteCommandLine. It then passes
 * that tag and the timeout to ImapKeywords.FetchHandler.byv to collect the response lines, and
 * hands those lines to ParseResponses. Untagged OK lines are read for status codes, other untagged
 * lines for counts and flags, and a tagged line that is not OK raises ImapException.
 */
using System;
using System.Text;

using RenvoNex.IMap;
using RenvoNex.Implementation.Imap;

/// <summary>
///     Selects a mailbox on the IMAP server and reads the mailbox state
///     from the server's response.
/// </summary>
internal class ImapSelectCommand
{
    #region Internal Methods

    /// <summary>
    ///     Sends the command that opens a folder, waits for the server's
    ///     responses and resolves them into a folder object.
    /// </summary>
    /// <param name="client">corresponding session object</param>
    /// <param name="path">folder path</param>
    /// <param name="folderName">the folder name sent to the server</param>
    /// <param name="timeout">passed on to the response reader</param>
    /// <returns>the folder with the state reported by the server</returns>
    public ImapFolder SelectFolder(ImapSession2 client, string path, string folderName, int timeout)
    {
        // The command is written before reading because the tag it returns is what byv receives.
        string tag = WriteCommandLine(client, folderName);

        ImapResponseLine[] responses = ImapKeywords.FetchHandler.byv(client, tag, timeout);

        return ParseResponses(responses, path);
    }

    #endregion

    /// <summary>
    ///     Build and send the "SELECT" command line.
    /// </summary>
    /// <param name="client">The related session.</param>
    /// <param name="folderName">The folder name, sent as a quoted string.</param>
    /// <returns>The tag for the current command.</returns>
    protected virtual string WriteCommandLine(
        ImapSession2 client,
        string folderName)
    {
        // The tag from pfb starts the line and is also returned. With tag A1 and folder Inbox the
        // line is A1, space, the select keyword, space, "Inbox", then CRLF.
        string tag = client.GetCommandQueue().pfb();
        client.SendBuffer.sag(tag);
        client.SendBuffer.sag((byte)' ');
        client.SendBuffer.sag(ImapKeywords.SelectKeyword);
        client.SendBuffer.sag((byte)' ');
        // EscapeQuotedString returns null for a null name, and string.Format renders null as
        // nothing, so the server then gets an empty quoted string.
        client.SendBuffer.sag(string.Format("\"{0}\"", EscapeQuotedString(folderName)));
        client.SendBuffer.sag(ImapKeywords.CrlfBytes);

        return tag;
    }

    /// <summary>
    /// Drops carriage returns and line feeds so the name cannot split the command line, and puts a
    /// backslash before every backslash or double quote; a"b\c becomes a\"b\\c.
    /// </summary>
    private static string EscapeQuotedString(string value)
    {
        if (value == null)
        {
            return value;
        }

        StringBuilder builder = new StringBuilder(value.Length);

        foreach (char ch in value)
        {
            if (ch == '\r' || ch == '\n')
            {
                continue;
            }

            if (ch == '\\' || ch == '"')
            {
                builder.Append('\\');
            }

            builder.Append(ch);
        }

        return builder.ToString();
    }

    private static ImapFolder ParseResponses(ImapResponseLine[] responses, string path)
    {
        // Each response only overwrites the fields it reports, so anything the server does not
        // mention keeps what the new ImapFolder holds.
        ImapFolder folder = new ImapFolder(path);

        for (int index = 0; index < responses.Length; index++)
        {
            CommandTagType tagType = responses[index].TagType();

            if (tagType == CommandTagType.IdentifierTag)
            {
                // A tagged line that is not OK throws with the server's status and message,
                // discarding what earlier lines set; a tagged OK adds nothing.
                if (responses[index].Status() != ImapStatusCode.Ok)
                {
                    throw new ImapException(responses[index].Status(), responses[index].Message());
                }
            }
            else if (tagType == CommandTagType.StarTag)
            {
                ImapTokenReader enumerator = responses[index].BuildLine();
                // The first token is always skipped; on the OK branch a second token is skipped
                // too before ParseStatusCodes runs.
                enumerator.MoveNext();

                if (responses[index].Status() == ImapStatusCode.Ok)
                {
                    enumerator.MoveNext();
                    ParseStatusCodes(enumerator, folder);
                }
                else
                {
                    ParseCounts(enumerator, folder);
                }
            }
        }

        return folder;
    }

    // Resolves an untagged "OK" response such as "* OK [UIDNEXT 4392]".
    private static void ParseStatusCodes(ImapTokenReader enumerator, ImapFolder folder)
    {
        while (enumerator.MoveNext())
        {
            // A matched keyword consumes its own value token, so the loop resumes after the value
            // rather than testing it as a keyword.
            string text = enumerator.__n6b86b273ff34fce19d6b804e();

            if (text == null)
            {
                continue;
            }

            if (text == "UNSEEN")
            {
                if (enumerator.MoveNext())
                {
                    int unseen;

                    // If aug cannot parse the value, the field stays unchanged; UIDNEXT and
                    // UIDVALIDITY below behave alike.
                    if (ImapNumberParser.aug(enumerator.__n6b86b273ff34fce19d6b804e(), out unseen))
                    {
                        folder.wyx = unseen;
                    }
                }
            }
            else if (text == "PERMANENTFLAGS")
            {
                // The token is split with a new ImapTokenReader only when bvn holds and bvl does
                // not, and inner tokens where bvl is false are added.
                if (enumerator.bvn() && !enumerator.bvl())
                {
                    ImapTokenReader strings = new ImapTokenReader(enumerator.__n6b86b273ff34fce19d6b804e());

                    while (strings.MoveNext())
                    {
                        if (!strings.bvl())
                        {
                            folder.PermanentFlags.Add(strings.__n6b86b273ff34fce19d6b804e());
                        }
                    }
                }
            }
            else if (text == "UIDNEXT")
            {
                if (enumerator.MoveNext())
                {
                    uint uidNext;

                    if (ImapNumberParser.aug(enumerator.__n6b86b273ff34fce19d6b804e(), out uidNext))
                    {
                        folder.wyz = uidNext;
                    }
                }
            }
            else if (text == "UIDVALIDITY")
            {
                if (enumerator.MoveNext())
                {
                    uint validity;

                    if (ImapNumberParser.aug(enumerator.__n6b86b273ff34fce19d6b804e(), out validity))
                    {
                        folder.wzb = validity;
                    }
                }
            }
        }
    }

    // Resolves untagged data such as "* 172 EXISTS", "* 1 RECENT" or "* FLAGS (...)".
    private static void ParseCounts(ImapTokenReader enumerator, ImapFolder folder)
    {
        // Here the number precedes its keyword, so text holds the previous token: for * 172
        // EXISTS, text becomes 172, then EXISTS parses it into wyu.
        string text = string.Empty;

        while (enumerator.MoveNext())
        {
            string text1 = enumerator.__n6b86b273ff34fce19d6b804e();

            if (text1 != null)
            {
                if (text1 == "RECENT")
                {
                    int recent;

                    if (ImapNumberParser.aug(text, out recent))
                    {
                        folder.wyv = recent;
                    }
                }
                else if (text1 == "EXISTS")
                {
                    int exists;

                    if (ImapNumberParser.aug(text, out exists))
                    {
                        folder.wyu = exists;
                    }
                }
                else if (text1 == "FLAGS")
                {
                    if (enumerator.bvn() && !enumerator.bvl())
                    {
                        ImapTokenReader strings = new ImapTokenReader(enumerator.__n6b86b273ff34fce19d6b804e());

                        while (strings.MoveNext())
                        {
                            if (!strings.bvl())
                            {
                                folder.Flags.Add(strings.__n6b86b273ff34fce19d6b804e());
                            }
                        }
                    }
                }
            }

            // text is updated after every token, matched or not.
            text = enumerator.__n6b86b273ff34fce19d6b804e();
        }
    }
}
