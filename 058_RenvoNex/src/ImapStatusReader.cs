/// <summary>
/// Queries one mailbox's counters with an IMAP STATUS command and turns the reply into an
/// ImapFolder. GetFolderStatus quotes the folder name and has SendStatusCommand write the tagged
/// command into the session's send buffer. It then passes the returned tag and the timeout to
/// FetchHandler.byv to get the response lines, which ParseStatusResponse reads. The tag links the
/// written command to the lines read back.
/// </summary>
internal class ImapStatusReader {
    internal RenvoNex.IMap.ImapFolder GetFolderStatus(ImapSession2 session, string folderName, int timeout) {
        // For folder Inbox the arguments are "Inbox" (MESSAGES RECENT UNSEEN UIDNEXT UIDVALIDITY);
        // a null name formats as an empty quoted string.
        string tag = SendStatusCommand(session, string.Format("\"{0}\" (MESSAGES RECENT UNSEEN UIDNEXT UIDVALIDITY)", EscapeQuoted(folderName)));
        return ParseStatusResponse(ImapKeywords.FetchHandler.byv(session, tag, timeout), folderName);
    }

    /// <summary>
    /// CR and LF are dropped, then backslashes are doubled, then quotes get a backslash. Doubling
    /// first keeps the backslashes added for quotes from being doubled again; a"b\c becomes
    /// a\"b\\c.
    /// </summary>
    private static string EscapeQuoted(string value) {
        if (value == null) {
            return null;
        }
        return value.Replace("\r", "").Replace("\n", "").Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    private static RenvoNex.IMap.ImapFolder ParseStatusResponse(ImapResponseLine[] lines, string folderName) {
        RenvoNex.IMap.ImapFolder folder = null;
        // If several untagged lines arrive, the folder from the last one is returned; with none,
        // the result is null.
        for (int i = 0; i < lines.Length; i++) {
            switch (lines[i].TagType()) {
                case RenvoNex.Implementation.Imap.CommandTagType.StarTag:
                    ImapTokenReader line = lines[i].BuildLine();
                    line.MoveNext();
                    line.MoveNext();
                    line.MoveNext();
                    // Created before the list check, so an untagged line without an item list
                    // still returns a folder with no counters set.
                    folder = new RenvoNex.IMap.ImapFolder(folderName);
                    if (!line.bvn() || line.bvl()) {
                        break;
                    }
                    ImapTokenReader items = new ImapTokenReader(line.__n6b86b273ff34fce19d6b804e());
                    // A recognized key consumes the next token as its number; a value that fails
                    // to parse leaves that field unchanged, and other keys are passed over one
                    // token at a time.
                    while (items.MoveNext()) {
                        string key = items.__n6b86b273ff34fce19d6b804e();
                        if (key == "MESSAGES") {
                            int messages;
                            if (items.MoveNext() && ImapNumberParser.aug(items.__n6b86b273ff34fce19d6b804e(), out messages)) {
                                folder.wyu = messages;
                            }
                        } else if (key == "RECENT") {
                            int recent;
                            if (items.MoveNext() && ImapNumberParser.aug(items.__n6b86b273ff34fce19d6b804e(), out recent)) {
                                folder.wyv = recent;
                            }
                        } else if (key == "UIDNEXT") {
                            uint uidNext;
                            if (items.MoveNext() && ImapNumberParser.aug(items.__n6b86b273ff34fce19d6b804e(), out uidNext)) {
                                folder.wyz = uidNext;
                            }
                        } else if (key == "UIDVALIDITY") {
                            uint uidValidity;
                            if (items.MoveNext() && ImapNumberParser.aug(items.__n6b86b273ff34fce19d6b804e(), out uidValidity)) {
                                folder.wzb = uidValidity;
                            }
                        } else if (key == "UNSEEN") {
                            int unseen;
                            if (items.MoveNext() && ImapNumberParser.aug(items.__n6b86b273ff34fce19d6b804e(), out unseen)) {
                                folder.wzd = unseen;
                            }
                        }
                    }
                    break;
                case RenvoNex.Implementation.Imap.CommandTagType.IdentifierTag:
                    RenvoNex.Implementation.Imap.ImapStatusCode status = lines[i].Status();
                    // NO or BAD throws ImapException with the server's status and text; any other
                    // tagged status lets the folder built so far be returned.
                    if (status == RenvoNex.Implementation.Imap.ImapStatusCode.No || status == RenvoNex.Implementation.Imap.ImapStatusCode.Bad) {
                        throw new ImapException(lines[i].Status(), lines[i].Message());
                    }
                    break;
            }
        }
        return folder;
    }

    private static string SendStatusCommand(ImapSession2 session, string arguments) {
        // Writes tag, space, STATUS keyword, space, arguments and CRLF in that order.
        string tag = session.GetCommandQueue().pfb();
        session.SendBuffer.sag(tag);
        session.SendBuffer.sag((byte)0x20);
        session.SendBuffer.sag(ImapKeywords.StatusKeyword);
        session.SendBuffer.sag((byte)0x20);
        session.SendBuffer.sag(arguments);
        session.SendBuffer.sag(ImapKeywords.CrlfBytes);
        return tag;
    }

    public ImapStatusReader() {}
}
