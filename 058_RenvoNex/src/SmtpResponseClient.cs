/*
 * Writes an SMTP command line through session.gze() and reads the server's replies with
 * SmtpCommands.ConnectionIO, returning only the first reply. The synchronous and Begin/End paths
 * share the same PrepareCommand overloads and the FirstResponse check. The argument overloads
 * prefix the line with SmtpCommands.AuthCommand.
 */
using System;

/// <summary>
/// Sends a command line to an SMTP server and reads the first response.
/// </summary>
internal class SmtpResponseClient
{
    internal SmtpResponseClient()
    {
    }

    internal IAsyncResult BeginSendCommandWithArgument(MailSession session, string command, string argument, AsyncCallback callback, object state)
    {
        PrepareCommand(session, command, argument);
        return SmtpCommands.ConnectionIO.mvu(session, callback, state);
    }

    internal IAsyncResult BeginSendCommand(MailSession session, string command, AsyncCallback callback, object state)
    {
        PrepareCommand(session, command);
        return SmtpCommands.ConnectionIO.mvu(session, callback, state);
    }

    private SmtpResponse FirstResponse(SmtpResponse[] responses)
    {
        // A null or empty reply list throws a ProtocolException rather than returning null; when
        // several replies arrive, entries after the first are dropped.
        if (responses == null || responses.Length == 0)
        {
            throw new ProtocolException("The server returned an invalid response in the handshake.");
        }
        return responses[0];
    }

    internal SmtpResponse EndReceiveResponse(IAsyncResult result)
    {
        return FirstResponse(SmtpCommands.ConnectionIO.mvv(result));
    }

    private static void PrepareCommand(MailSession session, string command, string argument)
    {
        session.gze().xjt(SmtpCommands.AuthCommand);
        session.gze().xjt(command);
        // Byte 32 is the ASCII space between command and argument, so command "LOGIN" with
        // argument "dXNlcg==" writes the AuthCommand prefix, then "LOGIN dXNlcg==", then
        // SmtpCommands.CrLf.
        session.gze().xjt((byte)32);
        session.gze().xjt(argument);
        session.gze().xjt(SmtpCommands.CrLf);
    }

    private static void PrepareCommand(MailSession session, string command)
    {
        session.gze().xjt(command);
        session.gze().xjt(SmtpCommands.CrLf);
    }

    internal SmtpResponse SendCommandWithArgument(MailSession session, string command, string argument)
    {
        PrepareCommand(session, command, argument);
        return FirstResponse(SmtpCommands.ConnectionIO.mvu(session));
    }

    internal SmtpResponse SendCommand(MailSession session, string command)
    {
        PrepareCommand(session, command);
        return FirstResponse(SmtpCommands.ConnectionIO.mvu(session));
    }
}
