/// <summary>
/// Builds tagged command lines in the connection's SendBuffer and waits for the reply. Each tagged
/// sender takes a fresh tag from the command queue's pfb() and writes the tag, a space, a keyword
/// or the command text, and CRLF. It then passes that tag and the timeout to
/// ImapKeywords.FetchHandler.byv and keeps only the last line returned. SendDirect writes no tag
/// and waits with a null handle instead.
/// </summary>
internal class CommandSender
{
    private const byte SP = 32;

    internal CommandSender()
    {
    }

    /// <summary>
    /// Returns the final element and ignores the handle argument; an empty array gives index -1 and
    /// throws IndexOutOfRangeException.
    /// </summary>
    private static ImapResponseLine GetLastLine(ImapResponseLine[] lines, string handle)
    {
        return lines[lines.Length - 1];
    }

    private static string WriteCommand(ImapSession2 connection, string command)
    {
        // The tag is written first on the line and returned so the caller can hand the same value
        // to byv.
        string handle = connection.GetCommandQueue().pfb();
        connection.SendBuffer.sag(handle);
        connection.SendBuffer.sag(SP);
        connection.SendBuffer.sag(command);
        connection.SendBuffer.sag(ImapKeywords.CrlfBytes);
        return handle;
    }

    internal static ImapResponseLine SendFetch(ImapSession2 connection, string args, int timeout)
    {
        string handle = connection.GetCommandQueue().pfb();
        connection.SendBuffer.sag(handle);
        connection.SendBuffer.sag(SP);
        // SendFetch and SendOptionalArgCommand both write the keyword held in
        // ImapKeywords.AuthenticateKeyword, while SendCountCommand writes
        // ImapKeywords.LoginKeyword.
        connection.SendBuffer.sag(ImapKeywords.AuthenticateKeyword);
        connection.SendBuffer.sag(SP);
        connection.SendBuffer.sag(args);
        connection.SendBuffer.sag(ImapKeywords.CrlfBytes);
        return GetLastLine(ImapKeywords.FetchHandler.byv(connection, handle, timeout), handle);
    }

    internal static ImapResponseLine SendOptionalArgCommand(ImapSession2 connection, string args, string optionalArgs, int timeout)
    {
        string handle = connection.GetCommandQueue().pfb();
        connection.SendBuffer.sag(handle);
        connection.SendBuffer.sag(SP);
        connection.SendBuffer.sag(ImapKeywords.AuthenticateKeyword);
        connection.SendBuffer.sag(SP);
        connection.SendBuffer.sag(args);
        // A null optionalArgs leaves out both the separating space and the text, so the line ends
        // right after args.
        if (optionalArgs != null)
        {
            connection.SendBuffer.sag(SP);
            connection.SendBuffer.sag(optionalArgs);
        }
        connection.SendBuffer.sag(ImapKeywords.CrlfBytes);
        return GetLastLine(ImapKeywords.FetchHandler.byv(connection, handle, timeout), handle);
    }

    internal static ImapResponseLine SendCountCommand(ImapSession2 connection, string args, int timeout)
    {
        string handle = connection.GetCommandQueue().pfb();
        connection.SendBuffer.sag(handle);
        connection.SendBuffer.sag(SP);
        connection.SendBuffer.sag(ImapKeywords.LoginKeyword);
        connection.SendBuffer.sag(SP);
        connection.SendBuffer.sag(args);
        connection.SendBuffer.sag(ImapKeywords.CrlfBytes);
        return GetLastLine(ImapKeywords.FetchHandler.byv(connection, handle, timeout), handle);
    }

    internal ImapResponseLine SendRequest(ImapSession2 connection, string command, int timeout)
    {
        string handle = WriteCommand(connection, command);

        return GetLastLine(ImapKeywords.FetchHandler.byv(connection, handle, timeout), handle);
    }

    internal ImapResponseLine SendDirect(ImapSession2 connection, string line, int timeout)
    {
        // The line is sent as given with only CRLF appended; no tag is taken from the queue, so
        // null goes to byv and GetLastLine.
        connection.SendBuffer.sag(line);
        connection.SendBuffer.sag(ImapKeywords.CrlfBytes);
        return GetLastLine(ImapKeywords.FetchHandler.byv(connection, null, timeout), null);
    }
}
