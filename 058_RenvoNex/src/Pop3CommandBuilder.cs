/// <summary>
/// Builds tagged command lines in the connection's write buffer and reads the replies through
/// ReservedWordTables.SharedInstance14.ReadResponses, passing the same tag. Each line is the tag, a
/// space, a reserved word or caller text, optional space-separated arguments and the terminator
/// bytes ReservedWordBytes21. The static senders differ only in the reserved word and arguments
/// they write. Every path returns the last response read, whatever its status.
/// </summary>
internal class Pop3CommandBuilder
{
    /// <summary>
    /// The tag is not consulted: the last element is returned, and an empty array would throw
    /// IndexOutOfRangeException.
    /// </summary>
    private static ImapResponse GetLastResponse(ImapResponse[] lines, string tag)
    {
        return lines[lines.Length - 1];
    }

    private static string WriteTaggedCommand(MailConnection connection, string command)
    {
        // The tag is taken before anything is written and returned so the caller can hand the same
        // value to the reader to match the completion line.
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(tag);
        // 0x20 is the ASCII space between the tag and the command.
        connection.GetWriteBuffer().Write(0x20);
        connection.GetWriteBuffer().Write(command);
        // The terminator closes the line, and nothing else is appended after it.
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return tag;
    }

    internal static ImapResponse SendParamCommand(MailConnection connection, string argument, int timeout)
    {
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(tag);
        connection.GetWriteBuffer().Write(0x20);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes20);
        connection.GetWriteBuffer().Write(0x20);
        connection.GetWriteBuffer().Write(argument);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return GetLastResponse(ReservedWordTables.SharedInstance14.ReadResponses(connection, tag, timeout), tag);
    }

    internal static ImapResponse SendOptionalCommand(MailConnection connection, string argument, string optionalArgument, int timeout)
    {
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(tag);
        connection.GetWriteBuffer().Write(0x20);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes20);
        connection.GetWriteBuffer().Write(0x20);
        connection.GetWriteBuffer().Write(argument);
        // A null optional argument omits both the space and the value: "tag word a" versus "tag
        // word a b" when "b" is given.
        if (optionalArgument != null)
        {
            connection.GetWriteBuffer().Write(0x20);
            connection.GetWriteBuffer().Write(optionalArgument);
        }
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return GetLastResponse(ReservedWordTables.SharedInstance14.ReadResponses(connection, tag, timeout), tag);
    }

    internal static ImapResponse SendNumberedCommand(MailConnection connection, string argument, int timeout)
    {
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(tag);
        connection.GetWriteBuffer().Write(0x20);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes01);
        connection.GetWriteBuffer().Write(0x20);
        connection.GetWriteBuffer().Write(argument);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return GetLastResponse(ReservedWordTables.SharedInstance14.ReadResponses(connection, tag, timeout), tag);
    }

    /// <summary>
    /// Unlike the static senders, the command text comes from the caller rather than a reserved
    /// word.
    /// </summary>
    internal ImapResponse ExecuteNumberedCommand(MailConnection connection, string command, int timeout)
    {
        string tag = WriteTaggedCommand(connection, command);
        return GetLastResponse(ReservedWordTables.SharedInstance14.ReadResponses(connection, tag, timeout), tag);
    }

    /// <summary>
    /// No tag is written, so the reader gets a null tag and the last line read is returned.
    /// </summary>
    internal ImapResponse SendRawCommand(MailConnection connection, string command, int timeout)
    {
        connection.GetWriteBuffer().Write(command);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return GetLastResponse(ReservedWordTables.SharedInstance14.ReadResponses(connection, null, timeout), null);
    }
}
