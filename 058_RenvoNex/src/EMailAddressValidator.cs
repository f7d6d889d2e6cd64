/*
 * Checks an email address in stages: syntax first, then optionally a live SMTP dialogue with
 * configured mail servers to see whether they accept the recipient. Validate runs CheckSyntax and,
 * depending on the validation type, CheckMailServer, which calls TryVerifyRecipient; that connects
 * on port 25, sends HELO, MAIL FROM and RCPT TO, and reads each reply through ReadReply.
 * Subscribers to the syntax and mail-server events can supply a result that replaces the built-in
 * check. The server list and receive timeout are instance settings read on each check, and
 * BeginValidate/EndValidate run Validate asynchronously through a delegate.
 */
using RenvoNex;
using RenvoNex.Implementation.Validator;
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

internal sealed class EmailAddressValidator
{
    /// <summary>
    /// Shared by all instances; filled from the local host name on the first SMTP check and reused
    /// in every later HELO.
    /// </summary>
    private static string heloDomain;
    /// <summary>
    /// Hosts or literal IP addresses, tried in order by the mail-server check; null or empty makes
    /// that check report an error unless a handler supplies a result.
    /// </summary>
    private string[] mailServers;
    private SyntaxCheckedEventHandler syntaxChecked;
    private DomainCheckedEventHandler domainChecked;
    private MailServerCheckedEventHandler mailServerChecked;
    /// <summary>
    /// Receive timeout in milliseconds applied to each SMTP socket; zero or less leaves the
    /// socket's default in place.
    /// </summary>
    private int timeout;

    public EmailAddressValidator()
    {
    }

    [SpecialName]
    public void AddSyntaxChecked(SyntaxCheckedEventHandler handler)
    {
        // Lock-free subscribe: combine with the snapshot and publish only if the field still holds
        // that snapshot; if another thread changed it meanwhile, CompareExchange returns the newer
        // value and the loop retries with it, so no concurrent subscription is lost.
        SyntaxCheckedEventHandler current = this.syntaxChecked;
        SyntaxCheckedEventHandler previous;
        do
        {
            previous = current;
            SyntaxCheckedEventHandler combined = (SyntaxCheckedEventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<SyntaxCheckedEventHandler>(ref this.syntaxChecked, combined, previous);
        }
        while (current != previous);
    }

    [SpecialName]
    public void RemoveSyntaxChecked(SyntaxCheckedEventHandler handler)
    {
        // Same retry loop as AddSyntaxChecked, removing from the snapshot instead of combining;
        // the other add and remove pairs below follow the same pattern.
        SyntaxCheckedEventHandler current = this.syntaxChecked;
        SyntaxCheckedEventHandler previous;
        do
        {
            previous = current;
            SyntaxCheckedEventHandler remaining = (SyntaxCheckedEventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<SyntaxCheckedEventHandler>(ref this.syntaxChecked, remaining, previous);
        }
        while (current != previous);
    }

    [SpecialName]
    public void AddDomainChecked(DomainCheckedEventHandler handler)
    {
        DomainCheckedEventHandler current = this.domainChecked;
        DomainCheckedEventHandler previous;
        do
        {
            previous = current;
            DomainCheckedEventHandler combined = (DomainCheckedEventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<DomainCheckedEventHandler>(ref this.domainChecked, combined, previous);
        }
        while (current != previous);
    }

    [SpecialName]
    public void RemoveDomainChecked(DomainCheckedEventHandler handler)
    {
        DomainCheckedEventHandler current = this.domainChecked;
        DomainCheckedEventHandler previous;
        do
        {
            previous = current;
            DomainCheckedEventHandler remaining = (DomainCheckedEventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<DomainCheckedEventHandler>(ref this.domainChecked, remaining, previous);
        }
        while (current != previous);
    }

    [SpecialName]
    public void AddMailServerChecked(MailServerCheckedEventHandler handler)
    {
        MailServerCheckedEventHandler current = this.mailServerChecked;
        MailServerCheckedEventHandler previous;
        do
        {
            previous = current;
            MailServerCheckedEventHandler combined = (MailServerCheckedEventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<MailServerCheckedEventHandler>(ref this.mailServerChecked, combined, previous);
        }
        while (current != previous);
    }

    [SpecialName]
    public void RemoveMailServerChecked(MailServerCheckedEventHandler handler)
    {
        MailServerCheckedEventHandler current = this.mailServerChecked;
        MailServerCheckedEventHandler previous;
        do
        {
            previous = current;
            MailServerCheckedEventHandler remaining = (MailServerCheckedEventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<MailServerCheckedEventHandler>(ref this.mailServerChecked, remaining, previous);
        }
        while (current != previous);
    }

    internal void RaiseSyntaxChecked(ref SyntaxCheckedEventArgs args)
    {
        // Reads the field once, so a concurrent unsubscribe between the null check and the call
        // cannot leave a null delegate to invoke.
        SyntaxCheckedEventHandler handler = this.syntaxChecked;
        if (handler != null)
        {
            handler(this, args);
        }
    }

    internal void RaiseDomainChecked(ref DomainCheckedEventArgs args)
    {
        DomainCheckedEventHandler handler = this.domainChecked;
        if (handler != null)
        {
            handler(this, args);
        }
    }

    internal void RaiseMailServerChecked(ref MailServerCheckedEventArgs args)
    {
        MailServerCheckedEventHandler handler = this.mailServerChecked;
        if (handler != null)
        {
            handler(this, args);
        }
    }

    [SpecialName]
    public string[] GetMailServers()
    {
        return this.mailServers;
    }

    [SpecialName]
    public void SetMailServers(string[] servers)
    {
        this.mailServers = servers;
    }

    [SpecialName]
    public int GetReceiveTimeout()
    {
        return this.timeout;
    }

    [SpecialName]
    public void SetReceiveTimeout(int value)
    {
        this.timeout = value;
    }

    private static bool IsPositiveReply(string reply)
    {
        // Without RegexOptions.Multiline the anchor matches only at the start, so a multi-line
        // reply is judged by its first digit: "250 OK" passes, "550 No such user" fails, and any
        // 4xx or 5xx code fails.
        return Regex.IsMatch(reply, "^(1|2|3)");
    }

    /// <summary>
    /// Parses the host as a literal IP address first and falls back to DNS, taking the first IPv4
    /// address returned, or the first address if there is none. Port 0x19 is 25, the SMTP port.
    /// </summary>
    private IPEndPoint GetEndPoint(string host)
    {
        IPAddress address;
        try
        {
            address = IPAddress.Parse(host);
        }
        catch (FormatException)
        {
            IPAddress[] list = Dns.GetHostEntry(host).AddressList;
            address = Array.Find(list, a => a.AddressFamily == AddressFamily.InterNetwork) ?? list[0];
        }
        return new IPEndPoint(address, 0x19);
    }

    private static string ReadReply(Socket socket, byte[] data)
    {
        // Accumulates chunks until the buffered text ends in a newline and its last line is a
        // final line; SMTP marks continuation lines with a hyphen right after the three-digit
        // code.
        StringBuilder reply = new StringBuilder();
        while (true)
        {
            int count = socket.Receive(data);
            // Zero bytes means the peer closed the connection; whatever was read so far is
            // returned.
            if (count <= 0)
            {
                break;
            }
            reply.Append(Encoding.ASCII.GetString(data, 0, count));
            string text = reply.ToString();
            if (!text.EndsWith("\n"))
            {
                continue;
            }
            string[] lines = text.TrimEnd('\r', '\n').Split('\n');
            string last = lines[lines.Length - 1];
            // For "250-first\r\n250 OK\r\n" the last line is "250 OK"; its fourth character is a
            // space, so reading stops. A last line such as "250-more" keeps reading, and a last
            // line of three characters or fewer also ends the read.
            if (last.Length <= 3 || last[3] != '-')
            {
                break;
            }
        }
        return reply.ToString();
    }

    internal bool TryVerifyRecipient(string recipient, string[] servers, out Exception error)
    {
        bool accepted = false;
        error = null;
        // A 1024-byte receive buffer reused for every read across all servers.
        byte[] data = new byte[0x400];
        // Servers are tried in order; an exception on one is recorded in error and the loop moves
        // on, while any server that completes the dialogue returns at once.
        foreach (string str in servers)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                // With no positive timeout a silent server can block Receive indefinitely; with
                // one, an expired read throws and the next server is tried.
                if (this.timeout > 0)
                {
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, this.timeout);
                }
                socket.Connect(this.GetEndPoint(str));
                // Reads the server greeting only so that it is consumed before HELO; its content
                // is not checked. Each reply is read up to its last line.
                string s = ReadReply(socket, data);
                if (heloDomain == null)
                {
                    heloDomain = Dns.GetHostName();
                }
                byte[] buffer2 = Encoding.ASCII.GetBytes(string.Format("HELO {0}\r\n", heloDomain));
                socket.Send(buffer2);
                s = ReadReply(socket, data);
                // A negative HELO or MAIL FROM reply returns false straight away with error still
                // null, without trying the remaining servers.
                if (!IsPositiveReply(s))
                {
                    return false;
                }
                byte[] buffer3 = Encoding.ASCII.GetBytes(string.Format("MAIL FROM:<{0}>\r\n", "sender@validator.example"));
                socket.Send(buffer3);
                s = ReadReply(socket, data);
                if (!IsPositiveReply(s))
                {
                    return false;
                }
                byte[] buffer4 = Encoding.ASCII.GetBytes(string.Format("RCPT TO:<{0}>\r\n", recipient));
                socket.Send(buffer4);
                s = ReadReply(socket, data);
                // The RCPT TO reply alone decides the outcome; QUIT is sent but its reply is not
                // read, and the finally block closes the socket on every path.
                accepted = IsPositiveReply(s);
                byte[] buffer5 = Encoding.ASCII.GetBytes("QUIT\r\n");
                socket.Send(buffer5);
                error = null;
                return accepted;
            }
            catch (Exception exception)
            {
                error = exception;
            }
            finally
            {
                socket.Close();
                socket = null;
            }
        }
        // Reached only when every server threw; error then holds the last exception.
        return false;
    }

    private ValidationResult CheckSyntax(string address, out MailAddress mailAddress)
    {
        ValidationResult result;
        mailAddress = null;
        try
        {
            SyntaxCheckedEventArgs args = new SyntaxCheckedEventArgs(address);
            // Building the address object is the syntax test; a FormatException from it skips the
            // event and yields SyntaxValidationFailed, while other exception types reach the
            // caller.
            mailAddress = new MailAddress(address);
            this.RaiseSyntaxChecked(ref args);
            // A handler may supply its own result, which replaces the default success.
            if (args.HasResult())
            {
                return args.GetResult();
            }
            result = new ValidationResult(ValidationResponseCode.ValidationSuccess);
        }
        catch (FormatException)
        {
            result = new ValidationResult(ValidationResponseCode.SyntaxValidationFailed);
        }
        return result;
    }

    private ValidationResult CheckMailServer(string address, MailAddress mailAddress, string[] servers)
    {
        ValidationResult result;
        try
        {
            Exception exception;
            MailServerCheckedEventArgs args = new MailServerCheckedEventArgs(address, mailAddress, servers);
            // Handlers run before the server list is checked, so they can answer even when no
            // servers are configured.
            this.RaiseMailServerChecked(ref args);
            if (args.HasResult())
            {
                return args.GetResult();
            }
            if (servers == null || servers.Length <= 0)
            {
                return new ValidationResult(ValidationResponseCode.MailServerValidationError, new Exception("No available mail servers. Please check your DNS server configure."));
            }
            if (!this.TryVerifyRecipient(address, servers, out exception))
            {
                // When a server answered negatively rather than throwing, the exception passed
                // here is null.
                return new ValidationResult(ValidationResponseCode.MailServerValidationError, exception);
            }
            result = new ValidationResult(ValidationResponseCode.ValidationSuccess);
        }
        catch (Exception exception3)
        {
            // Exceptions from handlers or from building the arguments are folded into
            // MailServerValidationError instead of being thrown.
            result = new ValidationResult(ValidationResponseCode.MailServerValidationError, exception3);
        }
        return result;
    }

    public void Validate(string address, EMailAddressValidationType validationType, out ValidationResult result)
    {
        MailAddress mailAddress;
        result = this.CheckSyntax(address, out mailAddress);
        // SyntaxOnly returns the syntax result whether it passed or failed.
        if (validationType == EMailAddressValidationType.SyntaxOnly)
        {
            return;
        }
        if (result.ValidationCode() == ValidationResponseCode.ValidationSuccess)
        {
            // For SyntaxAndDomain the result stays the syntax success; every other type goes on to
            // the SMTP check.
            if (EMailAddressValidationType.SyntaxAndDomain != validationType)
            {
                // Passes the configured servers; with none set, unless a handler supplies a result
                // this yields the "No available mail servers" error.
                result = this.CheckMailServer(address, mailAddress, this.mailServers);
            }
        }
    }

    public void Validate(string address, out ValidationResult result)
    {
        // Defaults to the full mail-server check.
        this.Validate(address, EMailAddressValidationType.MailServer, out result);
    }

    public IAsyncResult BeginValidate(string address, EMailAddressValidationType validationType, out ValidationResult result, AsyncCallback callback, object state)
    {
        // BeginInvoke runs Validate on a thread-pool thread; the real outcome must be taken from
        // EndValidate, not from the out value given here.
        ValidateHandler handler = new ValidateHandler(this.Validate);
        return handler.BeginInvoke(address, validationType, out result, callback, state);
    }

    public void EndValidate(out ValidationResult result, IAsyncResult asyncResult)
    {
        // Needs the IAsyncResult returned by BeginValidate, because the cast to AsyncResult
        // recovers the delegate that started the call; EndInvoke blocks until Validate finishes.
        ValidateHandler handler = (ValidateHandler)((AsyncResult)asyncResult).AsyncDelegate;
        handler.EndInvoke(out result, asyncResult);
    }

    private delegate void ValidateHandler(string address, EMailAddressValidationType validationType, out ValidationResult result);
}
