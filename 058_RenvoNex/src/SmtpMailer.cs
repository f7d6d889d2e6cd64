/*
 * Checks an email address in up to three stages and reports the outcome as an
 * EmailValidationException that carries an ErrorCode. Send first parses the address and raises
 * SendingMail, whose handler may supply the answer. The Syntax option stops there, and so does any
 * non-success result. Unless the option is Domain, the configured MailServers are then probed:
 * SendFailed is raised first, then TrySend holds an SMTP conversation with each server on port 25
 * to ask whether the recipient is accepted. BeginSend and EndSend run Send through an asynchronous
 * delegate call.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;

internal sealed class SmtpMailer
{
    /// <summary>
    /// This is the local host name sent in HELO. It is looked up once on first use and shared by
    /// all instances.
    /// </summary>
    private static string hostName;
    private string[] mailServers;
    /// <summary>
    /// Receive timeout in milliseconds for each socket; zero or less leaves the socket default in
    /// place.
    /// </summary>
    private int timeout;
    public event SendingMailHandler SendingMail;
    public event RuleEventHandler MailSent;
    public event ReminderEventHandler SendFailed;
    internal void RaiseSendingMail(ref MailEventArgs args)
    {
        if (SendingMail != null)
            SendingMail(this, args);
    }
    internal void RaiseMailSent(ref AddressedMailEventArgs args)
    {
        if (MailSent != null)
            MailSent(this, args);
    }
    internal void RaiseSendFailed(ref RecipientMailEventArgs args)
    {
        if (SendFailed != null)
            SendFailed(this, args);
    }
    public string[] MailServers
    {
        get { return mailServers; }
        set { mailServers = value; }
    }
    public int Timeout
    {
        get { return timeout; }
        set { timeout = value; }
    }
    /// <summary>
    /// A reply is positive when the whole text starts with 1, 2 or 3. In a multi-line reply only
    /// the first line's code is tested, so "250-..." passes and "550 ..." fails.
    /// </summary>
    private static bool IsPositiveReply(string reply)
    {
        return Regex.IsMatch(reply, "^(1|2|3)");
    }
    /// <summary>
    /// Falls back to DNS when the server is not an IP literal, taking the first IPv4 address, or the
    /// first address if there is none, on port 25. An empty address list throws, and TrySend
    /// records that as the error for this server.
    /// </summary>
    private IPEndPoint GetEndPoint(string server)
    {
        IPAddress address;
        try
        {
            address = IPAddress.Parse(server);
        }
        catch (FormatException)
        {
            IPHostEntry entry;
            entry = Dns.GetHostEntry(server);
            address = Array.Find(entry.AddressList, a => a.AddressFamily == AddressFamily.InterNetwork) ?? entry.AddressList[0];
        }
        return new IPEndPoint(address, 25);
    }
    /// <summary>
    /// Keeps receiving until the text ends in a newline and its last line is not a continuation,
    /// meaning its fourth character is not '-'. For "250-A\r\n250 B\r\n" the last line is "250 B",
    /// so reading stops. A closed connection (Receive returning zero) also ends the loop with
    /// whatever has arrived.
    /// </summary>
    private static string ReadReply(Socket socket, byte[] buffer)
    {
        StringBuilder reply = new StringBuilder();
        while (true)
        {
            int count = socket.Receive(buffer);
            if (count <= 0)
                break;
            reply.Append(Encoding.ASCII.GetString(buffer, 0, count));
            string text = reply.ToString();
            if (!text.EndsWith("\n"))
                continue;
            string[] lines = text.TrimEnd('\r', '\n').Split('\n');
            string last = lines[lines.Length - 1];
            if (last.Length <= 3 || last[3] != '-')
                break;
        }
        return reply.ToString();
    }
    internal bool TrySend(string address, string[] servers, out Exception error)
    {
        string response;
        Socket socket;
        bool result;
        result = false;
        error = null;
        byte[] buffer = new byte[1024];
        // An address containing CR or LF would add extra lines to the RCPT TO command, so it is
        // refused before any connection is made.
        if (address != null && address.IndexOfAny(new[] { '\r', '\n' }) >= 0)
            return false;
        // The next server is tried only when the previous one threw. The first conversation
        // without an exception decides the result, and a negative reply to HELO or MAIL FROM
        // returns false at once.
        foreach (var server in servers)
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                if (timeout > 0)
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, timeout);
                socket.Connect(GetEndPoint(server));
                // The greeting is read to consume the server's banner before HELO; its content is
                // not checked.
                response = ReadReply(socket, buffer);
                if (hostName == null)
                    hostName = Dns.GetHostName();
                socket.Send(Encoding.ASCII.GetBytes(string.Format("HELO {0}\r\n", hostName)));
                response = ReadReply(socket, buffer);
                if (!IsPositiveReply(response))
                    return false;
                socket.Send(Encoding.ASCII.GetBytes(string.Format("MAIL FROM:<{0}>\r\n", "sender@sender.example")));
                response = ReadReply(socket, buffer);
                if (!IsPositiveReply(response))
                    return false;
                socket.Send(Encoding.ASCII.GetBytes(string.Format("RCPT TO:<{0}>\r\n", address)));
                response = ReadReply(socket, buffer);
                // The recipient counts as accepted when RCPT TO gets a positive reply. QUIT is
                // sent, but its reply is not read.
                result = IsPositiveReply(response);
                socket.Send(Encoding.ASCII.GetBytes("QUIT\r\n"));
                error = null;
                return result;
            }
            catch (Exception ex)
            {
                // The latest exception is kept as the error. A later server that reaches the
                // recipient check resets it to null.
                error = ex;
            }
            finally
            {
                // Runs on every path, including the early returns inside try, so each socket is
                // closed before the next server or the return.
                socket.Close();
                socket = null;
            }
        }
        // Reached when no server finished a conversation without throwing; error then holds the
        // last exception, or null if servers was empty.
        return false;
    }
    /// <summary>
    /// Building MailAddress checks the syntax, and a FormatException from it or from MailEventArgs
    /// gives fail_255. Otherwise SendingMail handlers run; one that marks the args handled supplies
    /// the result, and if none does the result is success.
    /// </summary>
    private EmailValidationException ValidateAddress(string address, out RenvoNex.MailAddress mailAddress)
    {
        MailEventArgs args;
        mailAddress = null;
        try
        {
            args = new MailEventArgs(address);
            mailAddress = new RenvoNex.MailAddress(address);
            RaiseSendingMail(ref args);
            if (args.IsHandled())
                return args.Message();
            else
                return new EmailValidationException(ErrorCode.success);
        }
        catch (FormatException)
        {
            return new EmailValidationException(ErrorCode.fail_255);
        }
    }
    /// <summary>
    /// SendFailed is raised before any network work, and a handler that marks the args handled
    /// supplies the result. Any exception, including one thrown by a handler, becomes fail_other.
    /// </summary>
    private EmailValidationException VerifyOnServers(string address, RenvoNex.MailAddress mailAddress, string[] servers)
    {
        RecipientMailEventArgs args;
        Exception error;
        try
        {
            args = new RecipientMailEventArgs(address, mailAddress, servers);
            RaiseSendFailed(ref args);
            if (args.IsHandled())
                return args.Message();
            // A null or empty server list gives fail_other without connecting.
            if (servers == null || servers.Length <= 0)
                return new EmailValidationException(ErrorCode.fail_other, new Exception("No available mail servers. Please check your DNS server configure."));
            if (TrySend(address, servers, out error))
                return new EmailValidationException(ErrorCode.success);
            else
                return new EmailValidationException(ErrorCode.fail_other, error);
        }
        catch (Exception ex)
        {
            return new EmailValidationException(ErrorCode.fail_other, ex);
        }
    }
    public void Send(string address, ThreeStateOption option, out EmailValidationException result)
    {
        RenvoNex.MailAddress mailAddress;
        string[] servers;
        result = ValidateAddress(address, out mailAddress);
        if (option == ThreeStateOption.Syntax)
            return;
        if (result.GetStatus() != ErrorCode.success)
            return;
        // Domain returns here with the syntax result. Any other option, such as Mailbox from
        // SendDefault, goes on to probe the servers.
        servers = mailServers;
        if (option == ThreeStateOption.Domain)
            return;
        result = VerifyOnServers(address, mailAddress, servers);
    }
    public void SendDefault(string address, out EmailValidationException result)
    {
        Send(address, ThreeStateOption.Mailbox, out result);
    }
    public IAsyncResult BeginSend(string address, ThreeStateOption option, out EmailValidationException result, AsyncCallback callback, object state)
    {
        // Send runs on a thread-pool thread through the delegate, and the caller collects the
        // result through EndSend.
        SendHandler handler = new SendHandler(Send);
        return handler.BeginInvoke(address, option, out result, callback, state);
    }
    public void EndSend(out EmailValidationException result, IAsyncResult asyncResult)
    {
        // The delegate is recovered from the AsyncResult, so asyncResult must come from BeginSend
        // on this class.
        SendHandler handler = (SendHandler)((AsyncResult)asyncResult).AsyncDelegate;
        handler.EndInvoke(out result, asyncResult);
    }
    private delegate void SendHandler(string address, ThreeStateOption option, out EmailValidationException result);
}
