/// <summary>
/// Sends one fixed command under a fresh tag from the connection's response buffer, reads that
/// tag's responses through a shared reader and returns the first of them.
/// </summary>
internal class CommandRunner
{
    internal CommandRunner() { }
    /// <summary>
    /// Returns element zero, so an empty array throws IndexOutOfRangeException.
    /// </summary>
    static ImapResponse GoIntoLastNode(ImapResponse[] Cols) { return Cols[0]; }
    static string GetAndSendCommand(MailConnection Connection)
    {
        string Tag = Connection.GetResponseBuffer().NextTag();
        Connection.GetWriter().Write(Tag);
        Connection.GetWriter().Write(32);
        Connection.GetWriter().Write(ReservedWordTables.ReservedWordBytes25);
        Connection.GetWriter().Write(ReservedWordTables.LineEnding);
        return Tag;
    }
    internal ImapResponse ExecuteCommand(MailConnection Connection, int Timeout)
    {
        string Tag = GetAndSendCommand(Connection);
        return GoIntoLastNode(ReservedWordTables.SharedInstance14.ReadResponses(Connection, Tag, Timeout));
    }
}
