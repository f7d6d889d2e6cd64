/*
 * Builds a status request for one folder, sends it on a connection and turns the replies into an
 * ImapFolder holding message, recent and unseen counts plus the next UID and UID validity.
 * GetFolderStatus quotes the name. WriteStatusCommand puts tag, keyword and arguments into the
 * connection's write buffer and returns the tag. The shared fetcher then gathers the replies for
 * that tag within the timeout, and ParseStatus reads them. The tag comes from the connection's
 * response buffer, so each call draws a new one from the shared counter.
 */
using System;
using RenvoNex.IMap;

internal class FolderStatusReader
{
    internal ImapFolder GetFolderStatus(MailConnection connection, string folderName, int timeout)
    {
        // The folder name is wrapped in double quotes with quotes and backslashes escaped; a name
        // holding a line break is refused.
        string tag = WriteStatusCommand(connection, string.Format("\"{0}\" (MESSAGES RECENT UNSEEN UIDNEXT UIDVALIDITY)", QuoteFolderName(folderName)));
        return ParseStatus(ReservedWordTables.SharedInstance14.FetchResponsesWithTimeout(connection, tag, timeout), folderName);
    }

    /// <summary>
    /// Returns null when no untagged reply arrives. A tagged BAD or NO reply throws, and any other
    /// tagged reply is skipped. Every untagged reply creates a fresh ImapFolder, so the last one
    /// decides the result.
    /// </summary>
    private static ImapFolder ParseStatus(ImapResponse[] responses, string folderName)
    {
        ImapFolder folder = null;
        for (int i = 0; i < responses.Length; i++)
        {
            LoadStage origin = responses[i].Origin();
            if (origin == LoadStage.Tagged)
            {
                if (responses[i].Kind() == ServiceOperation.Bad || responses[i].Kind() == ServiceOperation.No)
                {
                    throw new ImapException(responses[i].Kind(), responses[i].Keyword());
                }
                continue;
            }
            if (origin != LoadStage.Untagged)
            {
                continue;
            }

            // The first three tokens are stepped over. The next token must be a non-NIL item list,
            // otherwise the folder keeps only its name.
            TokenEnumerator tokens = responses[i].Tokenize();
            tokens.MoveNext();
            tokens.MoveNext();
            tokens.MoveNext();
            folder = new ImapFolder(folderName);
            if (!tokens.ScanToken() || tokens.IsNil())
            {
                continue;
            }

            // Items come as name/value pairs: (MESSAGES 12 UNSEEN 3) sets messageCount to 12 and
            // unseenCount to 3 and leaves the other fields untouched. An unknown name does not
            // consume its value, which is then read as a name on the next pass and matches
            // nothing.
            TokenEnumerator items = new TokenEnumerator(tokens.__n6b86b273ff34fce19d6b804e());
            while (items.MoveNext())
            {
                string name = items.__n6b86b273ff34fce19d6b804e();
                if (name == null)
                {
                    continue;
                }
                if (name == "MESSAGES")
                {
                    if (!items.MoveNext())
                    {
                        continue;
                    }
                    int messages = 0;
                    // A value that fails to parse leaves the field unset on this folder.
                    if (NumberParser.bhr(items.__n6b86b273ff34fce19d6b804e(), out messages))
                    {
                        folder.messageCount = messages;
                    }
                }
                else if (name == "RECENT")
                {
                    if (!items.MoveNext())
                    {
                        continue;
                    }
                    int recent = 0;
                    if (NumberParser.bhr(items.__n6b86b273ff34fce19d6b804e(), out recent))
                    {
                        folder.recentCount = recent;
                    }
                }
                else if (name == "UIDNEXT")
                {
                    if (!items.MoveNext())
                    {
                        continue;
                    }
                    // UIDNEXT and UIDVALIDITY are read into uint fields, unlike the int counts.
                    uint uidNext = 0u;
                    if (NumberParser.bhr(items.__n6b86b273ff34fce19d6b804e(), out uidNext))
                    {
                        folder.uidNext = uidNext;
                    }
                }
                else if (name == "UIDVALIDITY")
                {
                    if (!items.MoveNext())
                    {
                        continue;
                    }
                    uint uidValidity = 0u;
                    if (NumberParser.bhr(items.__n6b86b273ff34fce19d6b804e(), out uidValidity))
                    {
                        folder.uidValidity = uidValidity;
                    }
                }
                else if (name == "UNSEEN")
                {
                    if (!items.MoveNext())
                    {
                        continue;
                    }
                    int unseen = 0;
                    if (NumberParser.bhr(items.__n6b86b273ff34fce19d6b804e(), out unseen))
                    {
                        folder.unseenCount = unseen;
                    }
                }
            }
        }
        return folder;
    }

    /// <summary>
    /// Backslashes are doubled before quotes are escaped, so the backslash added for a quote is not
    /// doubled again: a\b"c becomes a\\b\"c. A null name is returned unchanged.
    /// </summary>
    private static string QuoteFolderName(string folderName)
    {
        if (folderName == null)
        {
            return folderName;
        }
        if (folderName.IndexOf('\r') >= 0 || folderName.IndexOf('\n') >= 0)
        {
            throw new ArgumentException("Folder name cannot contain line breaks.", "folderName");
        }
        return folderName.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    private static string WriteStatusCommand(MailConnection connection, string arguments)
    {
        // Writes tag, a space (byte 32), the command keyword, a space, the arguments and the
        // closing bytes. The tag is returned so replies can be matched to this command.
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().xiz(tag);
        connection.GetWriteBuffer().xiz(32);
        connection.GetWriteBuffer().xiz(ReservedWordTables.ReservedWordBytes06);
        connection.GetWriteBuffer().xiz(32);
        connection.GetWriteBuffer().xiz(arguments);
        connection.GetWriteBuffer().xiz(ReservedWordTables.ReservedWordBytes21);
        return tag;
    }
}
