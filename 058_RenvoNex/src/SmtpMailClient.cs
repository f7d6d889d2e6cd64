internal sealed partial class SmtpMailClient : TransportClient, IChainable {
    private const int DefaultSmtpPort = 25;
    private static System.AsyncCallback sendCallback;
    /// <summary>
    /// Set by ResetConnection. OnConnected and OnDataStarted check it and stop the chain early.
    /// CompleteSend then drops any exception, unless timedOut is also set.
    /// </summary>
    private bool cancelled;
    /// <summary>
    /// Set by OnTimeout. When it is set, CompleteSend reports a timeout ProtocolException whatever
    /// else happened.
    /// </summary>
    private bool timedOut;
    /// <summary>
    /// A one-shot timer used only by SendAsync. It is disposed before each new SendAsync and again
    /// in CompleteSend, so at most one such timer is pending.
    /// </summary>
    private System.Threading.Timer timeoutTimer;
    private InverseFlag clientCertificate;
    private DeliveryMethod deliveryMethod;
    private string pickupDirectory;
    private ConnectionSettings smtpTransport;
    /// <summary>
    /// Holds the message being sent. SendAsync sets it once; SendMessages overwrites it for each
    /// item it writes. The async callbacks read it instead of receiving the message as an argument.
    /// </summary>
    private MailMessage2 currentMessage;
    /// <summary>
    /// Rebuilt on every SendAsync from the Cc, Bcc and third address lists, then handed to the
    /// transport in OnConnected.
    /// </summary>
    private RenvoNex.MailAddressCollection recipients;
    /// <summary>
    /// Created in Initialize. AsyncOperation.PostOperationCompleted runs it on the context captured
    /// by AsyncOperationManager, so SendCompleted is raised there rather than on a pool or I/O
    /// thread.
    /// </summary>
    private System.Threading.SendOrPostCallback completedPostCallback;
    private AsyncRequest asyncRequest;
    private System.ComponentModel.AsyncOperation asyncOperation;
    /// <summary>
    /// Milliseconds, because it is used as a Timer due time. Zero means no timer is created, so a
    /// send can wait indefinitely.
    /// </summary>
    private int timeout;
    private string clientDomain;
    private string localHostName;
    private bool useSsl;

    public event SendCompletedHandler SendCompleted;

    static SmtpMailClient() {
        // One delegate is shared by every instance. It finds its client through the request's
        // AsyncState, which SendAsync sets to this.
        sendCallback = new System.AsyncCallback(OnSendCallbackCompleted);
    }

    private SmtpCredentials credentials = SmtpCredentials.jzo();
    private System.Text.Encoding encoding = System.Text.Encoding.ASCII;

    public SmtpMailClient() {
    }

    public SmtpMailClient(string host) : base(host) {
    }

    public SmtpMailClient(string host, int port) : base(host, port) {
    }

    public SmtpMailClient(string host, string userName, string password) : base(host, userName, password) {
        // ConfigureAuthentication dereferences smtpTransport, which only Initialize assigns.
        ConfigureAuthentication();
    }

    public SmtpMailClient(string host, string userName, string password, bool useSsl) : base(host, userName, password, useSsl) {
        // SSL must be set before ConfigureAuthentication, because that method picks the password
        // credential only when SSL is off.
        SetUseSsl(useSsl);
        ConfigureAuthentication();
    }

    public SmtpMailClient(string host, int port, string userName, string password) : base(host, port, userName, password) {
        ConfigureAuthentication();
    }

    public SmtpMailClient(string host, int port, string userName, string password, bool useSsl) : base(host, port, userName, password, useSsl) {
        SetUseSsl(useSsl);
        ConfigureAuthentication();
    }

    /// <summary>
    /// Falls back to the name Initialize built from the machine's host and domain names when no
    /// domain was set, or when it was set to an empty string.
    /// </summary>
    public string GetClientDomain() {
        if (!string.IsNullOrEmpty(clientDomain)) {
            return clientDomain;
        }
        return localHostName;
    }

    public void SetClientDomain(string value) {
        clientDomain = value;
    }

    /// <summary>
    /// Installs at most one credential object. With SSL off and both user name and password set,
    /// the password form is used. Otherwise it needs a user name and a token. With neither, for
    /// example SSL on and token null, nothing is installed.
    /// </summary>
    private void ConfigureAuthentication() {
        if (!GetUseSsl() && userName2 != null && password2 != null) {
            ((ISmtpTransport)smtpTransport).__n5feceb66ffc86f38d952786c(new MatchableCredential(userName2, password2));
            return;
        }
        if (userName2 != null && token != null) {
            ((ISmtpTransport)smtpTransport).__n5feceb66ffc86f38d952786c(new ConnectionSettingsB(userName2, token));
        }
    }

    internal override void Initialize() {
        smtpTransport = new ConnectionSettings(this);
        completedPostCallback = new System.Threading.SendOrPostCallback(OnSendCompletedPosted);
        // Leading and trailing spaces are trimmed here once; later hosts are trimmed by SetHost
        // instead.
        if (host2 != null && host2.Length != 0) {
            host2 = host2.Trim();
        }
        // Only an unset port of zero becomes 25 here. SetPort(0) after Initialize is accepted and
        // stays zero.
        if (port2 == 0) {
            port2 = DefaultSmtpPort;
        }
        System.Net.NetworkInformation.IPGlobalProperties properties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
        // For host "mail" and domain "example.org" the format gives "mail.example.org"; with no
        // domain it gives just "mail".
        string format = string.IsNullOrEmpty(properties.DomainName) ? "{0}" : "{0}.{1}";
        localHostName = string.Format(format, properties.HostName, properties.DomainName);
        smtpTransport.__n4b227777d4dd1fc61c6f884f(int.MaxValue);
    }

    public override string Host() {
        return host2;
    }

    public override void SetHost(string value) {
        // Connection settings cannot change mid-send, because the worker and callbacks read host2,
        // port2 and the credentials while a send runs.
        if (IsBusy()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        }
        if (value == null) {
            throw new System.ArgumentNullException("value");
        }
        if (value.Length == 0) {
            throw new System.ArgumentException("This property can not be an empty string.", "value");
        }
        host2 = value.Trim();
    }

    public override int Port() {
        return port2;
    }

    public override void SetPort(int value) {
        if (IsBusy()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        }
        if (value < 0 || value > 65535) {
            throw new System.ArgumentOutOfRangeException("port");
        }
        port2 = value;
    }

    public bool GetUseSsl() {
        return useSsl;
    }

    public void SetUseSsl(bool value) {
        useSsl = value;
    }

    public override string Password() {
        return password2;
    }

    public override void SetPassword(string value) {
        if (IsBusy()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        }
        if (value == null) {
            throw new System.ArgumentNullException("value");
        }
        if (value.Length == 0) {
            throw new System.ArgumentException("This property can not be an empty string.", "value");
        }
        // Handing the transport a null CommandContext resets its authenticator. SendAsync and the
        // sync worker call ConfigureAuthentication again when the transport's authenticator getter
        // returns null, so the new password takes effect on the next send.
        password2 = value;
        ((ISmtpTransport)smtpTransport).__n5feceb66ffc86f38d952786c((CommandContext)null);
    }

    public override string UserName() {
        return userName2;
    }

    public override void SetUserName(string value) {
        if (IsBusy()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        }
        if (value == null) {
            throw new System.ArgumentNullException("value");
        }
        if (value.Length == 0) {
            throw new System.ArgumentException("This property can not be an empty string.", "value");
        }
        // As with the password, the authenticator is reset so the next send rebuilds it from the
        // new user name.
        userName2 = value;
        ((ISmtpTransport)smtpTransport).__n5feceb66ffc86f38d952786c((CommandContext)null);
    }

    private CommandContext GetAuthenticator() {
        return smtpTransport.__n4523540f1504cd17100c4835();
    }

    private void SetAuthenticator(CommandContext value) {
        if (IsBusy()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        }
        ((ISmtpTransport)smtpTransport).__n5feceb66ffc86f38d952786c(value);
    }

    public int GetTimeout() {
        return timeout;
    }

    public void SetTimeout(int value) {
        if (IsBusy()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        }
        // Zero is allowed and disables the timeout in both Send and SendAsync.
        if (value < 0) {
            throw new System.ArgumentOutOfRangeException("value");
        }
        timeout = value;
    }

    public DeliveryMethod GetDeliveryMethod() {
        return deliveryMethod;
    }

    public void SetDeliveryMethod(DeliveryMethod value) {
        deliveryMethod = value;
    }

    public string GetPickupDirectory() {
        return pickupDirectory;
    }

    public void SetPickupDirectory(string value) {
        pickupDirectory = value;
    }

    public InverseFlag GetClientCertificate() {
        return clientCertificate;
    }

    public void SetClientCertificate(InverseFlag value) {
        clientCertificate = value;
    }

    public bool IsConnected() {
        return smtpTransport.__nb17ef6d19c7a5b1ee83b907c();
    }

    public void SetConnectionOption(bool value) {
        smtpTransport.__n5feceb66ffc86f38d952786c(value);
    }

    private System.Security.Cryptography.X509Certificates.X509CertificateCollection GetClientCertificates() {
        return smtpTransport.__ne629fa6598d732768f7c726b();
    }

    public SmtpCredentials GetCredentials() {
        return credentials;
    }

    public void SetCredentials(SmtpCredentials value) {
        credentials = value;
    }

    public System.Text.Encoding GetEncoding() {
        return encoding;
    }

    public void SetEncoding(System.Text.Encoding value) {
        encoding = value;
    }

    internal MimeWriter CreatePickupFile(string directory) {
        // A relative path is refused rather than resolved against the current directory.
        if (!System.IO.Path.IsPathRooted(directory)) {
            throw new ProtocolException("Need absolute directories for pickup directory.");
        }
        string path;
        // A fresh GUID name is drawn until no file of that name exists, for example directory plus
        // a new GUID with ".eml" appended.
        do {
            string fileName = System.Guid.NewGuid().ToString() + ".eml";
            path = System.IO.Path.Combine(directory, fileName);
        } while (System.IO.File.Exists(path));
        // CreateNew throws if a file with this name appears between the existence check and this
        // open, so an existing file is never overwritten.
        System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.CreateNew);
        return new MimeWriter(stream);
    }

    internal void OnSendCompleted(System.ComponentModel.AsyncCompletedEventArgs e) {
        // The delegate is copied to a local, so a handler removed on another thread between the
        // null check and the call cannot cause a null dereference.
        SendCompletedHandler handler = SendCompleted;
        if (handler != null) {
            handler(this, e);
        }
    }

    private void OnSendCompletedPosted(object state) {
        // The state is always the AsyncCompletedEventArgs passed to PostOperationCompleted.
        OnSendCompleted((System.ComponentModel.AsyncCompletedEventArgs)state);
    }

    public void Send(string from, string to, string subject, string body) {
        MailMessage2 message = new MailMessage2(from, to, subject, body);
        Send(message);
    }

    public void Send(MailMessage2 message) {
        // Cc, Bcc and the third list are checked, as in SendAsync, so a message is rejected here
        // only when all of them are empty.
        if ((message.Cc() == null || message.Cc().Count == 0)
            && (message.Bcc() == null || message.Bcc().Count == 0)
            && (message.__nef2d127de37b942baad06145() == null || message.__nef2d127de37b942baad06145().Count == 0)) {
            throw new ProtocolException("Not found recipient.");
        }
        Send(message.GetEnumerator());
    }

    public void Send(RenvoNex.MailMessage message) {
        // Only the To list is checked here, unlike the MailMessage2 overload, which checks Cc, Bcc
        // and the third list.
        if (message.To.Count == 0) {
            throw new ProtocolException("Not found recipient.");
        }
        Send(message.um().GetEnumerator());
    }

    public void Send(MessageCollection messages) {
        Send((System.Collections.IEnumerator)messages.GetEnumerator());
    }

    public void Send(System.Collections.Generic.List<RenvoNex.MailMessage> messages) {
        // Every item from every message is gathered into one list, so the whole batch goes through
        // a single Send call, one busy period and one timeout.
        System.Collections.ArrayList converted = new System.Collections.ArrayList();
        foreach (RenvoNex.MailMessage message in messages) {
            foreach (object item in message.um()) {
                converted.Add(item);
            }
        }
        Send((System.Collections.IEnumerator)converted.GetEnumerator());
    }

    /// <summary>
    /// Runs the send on a pool thread while the caller blocks on an event. Either the worker
    /// finishing or the timer firing sets that event. For example, with a timeout of 5000 and a
    /// send needing 8 seconds, the timer wakes the caller at 5 seconds. A cleanup is queued and a
    /// timeout is thrown, and busy stays set until the worker ends.
    /// </summary>
    public void Send(System.Collections.IEnumerator messages) {
        SendState state = new SendState();
        state.messages = messages;
        state.owner = this;
        // Both argument and busy checks run before SetBusy(true), so a rejected call leaves the
        // client free.
        if (state.messages == null) {
            throw new System.ArgumentException("messagesImpl");
        }
        if (IsBusy()) {
            throw new System.InvalidOperationException("An asynchronous call is already in progress.");
        }
        state.transport = null;
        SetBusy(true);
        System.Threading.Timer timer = null;
        bool cleanupQueued = false;
        state.timedOut = false;
        state.exception = null;
        try {
            SendWorker worker = new SendWorker();
            worker.state = state;
            worker.timeoutEvent = new System.Threading.AutoResetEvent(false);
            System.Threading.TimerCallback timerCallback = new System.Threading.TimerCallback(worker.OnTimerElapsed);
            System.Threading.WaitCallback workCallback = new System.Threading.WaitCallback(worker.RunSendWorker);
            if (GetTimeout() > 0) {
                // A period of -1 makes the timer fire once.
                timer = new System.Threading.Timer(timerCallback, null, GetTimeout(), -1);
            }
            System.Threading.ThreadPool.QueueUserWorkItem(workCallback);
            // An AutoResetEvent, set by either the timer or the worker, whichever comes first.
            worker.timeoutEvent.WaitOne();
            if (!state.timedOut && state.exception == null) {
                // A clean finish still passes through finally, which clears busy and disposes the
                // timer.
                return;
            }
            // Only a timeout or an error reaches here. The send worker may still be using the
            // transport after a timeout, so the transport is closed on a pool thread and this
            // throw does not wait for it. After an error the worker has ended, and the transport
            // is closed here.
            if (state.timedOut) {
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(state.RunTransportCleanup));
                cleanupQueued = true;
                throw new ProtocolException("The operation has timed out.");
            }
            // Here the worker has already set workerDone, so the wait inside the cleanup returns
            // at once.
            state.RunTransportCleanup(null);
            // A status exception whose mvo is false is rethrown unchanged; one with mvo true falls
            // through and is wrapped below.
            if (state.exception is SmtpStatusException && !((SmtpStatusException)state.exception).mvo) {
                throw state.exception;
            }
            // Security, authentication and protocol exceptions reach the caller as they are; any
            // other failure is wrapped in a ProtocolException.
            if (state.exception is System.Security.SecurityException
                || state.exception is System.Security.Authentication.AuthenticationException
                || state.exception is ProtocolException) {
                throw state.exception;
            }
            throw new ProtocolException("Failed to send mail.", state.exception);
        } finally {
            // When a cleanup was queued, it clears busy once the transport is closed and the
            // worker has ended, so a new Send cannot start before then.
            if (!cleanupQueued) {
                SetBusy(false);
            }
            if (timer != null) {
                // The timer is disposed on every exit path, including timeout and error.
                timer.Dispose();
            }
        }
    }

    /// <summary>
    /// Runs on the worker thread. For each item it gets a writer from the transport and writes the
    /// message. After the loop the transport is told once that the batch is done. Only the last
    /// writer's ogv() error is thrown; with an empty enumerator there is no writer and no error
    /// check.
    /// </summary>
    private void SendMessages(System.Collections.IEnumerator messages, ConnectionSettings transport) {
        MimeWriter writer = null;
        while (messages.MoveNext()) {
            // A non-MailMessage2 item becomes null through the as cast.
            MailMessage2 message = messages.Current as MailMessage2;
            writer = transport.__n5feceb66ffc86f38d952786c(message);
            currentMessage = message;
            currentMessage.Write(writer, transport.__n5feceb66ffc86f38d952786c());
            writer.__n6b86b273ff34fce19d6b804e();
        }
        transport.__n19581e27de7ced00ff1ce50b();
        System.Exception error = writer != null ? writer.ogv() : null;
        if (error != null) {
            throw error;
        }
    }

    public void SendAsync(string from, string to, string subject, string body, object userToken) {
        SendAsync(new MailMessage2(from, to, subject, body), userToken);
    }

    /// <summary>
    /// All validation happens before busy is set: busy state, null message, the authenticator, the
    /// host and port (for network delivery), From, and a non-empty recipient set. A failing call
    /// leaves the client idle.
    /// </summary>
    public void SendAsync(MailMessage2 message, object userToken) {
        if (IsBusy()) {
            throw new System.InvalidOperationException("An asynchronous call is already in progress.");
        }
        if (message == null) {
            throw new System.ArgumentNullException("messageImpl");
        }
        // Rebuilds the credential when an earlier SetUserName or SetPassword reset it.
        if (smtpTransport.__n4523540f1504cd17100c4835() == null) {
            ConfigureAuthentication();
        }
        if (GetDeliveryMethod() == DeliveryMethod.Network) {
            TransportClient.__n5feceb66ffc86f38d952786c(host2, port2);
        }
        // To is not added. Only Cc, Bcc and the third list become envelope recipients here.
        recipients = new RenvoNex.MailAddressCollection();
        if (message.From() == null) {
            throw new System.InvalidOperationException("Not found from address.");
        }
        if (message.Cc() != null) {
            foreach (RenvoNex.MailAddress address in message.Cc()) {
                recipients.Add(address);
            }
        }
        if (message.Bcc() != null) {
            foreach (RenvoNex.MailAddress address in message.Bcc()) {
                recipients.Add(address);
            }
        }
        if (message.__nef2d127de37b942baad06145() != null) {
            foreach (RenvoNex.MailAddress address in message.__nef2d127de37b942baad06145()) {
                recipients.Add(address);
            }
        }
        // An empty recipient set gives InvalidOperationException here, where the sync Send throws
        // ProtocolException.
        if (recipients.Count == 0) {
            throw new System.InvalidOperationException("Not found recipient.");
        }
        if (timeoutTimer != null) {
            timeoutTimer.Dispose();
        }
        timeoutTimer = null;
        try {
            SetBusy(true);
            timedOut = false;
            cancelled = false;
            currentMessage = message;
            // The captured AsyncOperation carries userToken into the completion args and decides
            // which thread raises SendCompleted.
            asyncOperation = System.ComponentModel.AsyncOperationManager.CreateOperation(userToken);
            DeliveryMethod method = GetDeliveryMethod();
            // Pickup delivery finishes synchronously inside this call. SendCompleted is still
            // posted, not raised inline.
            if (method == DeliveryMethod.SpecifiedPickupDirectory || method == DeliveryMethod.PickupDirectoryFromIis) {
                string directory = method == DeliveryMethod.SpecifiedPickupDirectory ? GetPickupDirectory() : PickupPathProvider.ipv();
                // Kept in sms so the catch block below can close the file if writing fails.
                sms = CreatePickupFile(directory);
                // Inside this branch the second argument is true, since the method is a pickup
                // method and not Network.
                message.Write(sms, GetDeliveryMethod() != DeliveryMethod.Network);
                if (sms != null) {
                    sms.__n6b86b273ff34fce19d6b804e();
                }
                smtpTransport.__n19581e27de7ced00ff1ce50b();
                System.ComponentModel.AsyncCompletedEventArgs args = new System.ComponentModel.AsyncCompletedEventArgs(null, false, asyncOperation.UserSuppliedState);
                // Busy is cleared before posting, so a SendCompleted handler may start another
                // send at once.
                SetBusy(false);
                asyncOperation.PostOperationCompleted(completedPostCallback, args);
                return;
            }
            if (GetTimeout() > 0) {
                timeoutTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimeout), null, GetTimeout(), -1);
            }
            // Passes this as state and the static sendCallback. When the request completes,
            // OnSendCallbackCompleted uses that state to find the client.
            asyncRequest = new AsyncRequest(smtpTransport.__n8527a891e224136950ff32ca(), true, null, this, sendCallback);
            lock (asyncRequest.jxe()) {
                // Starts the async chain OnConnected, OnDataStarted, OnMessageWritten, then
                // CompleteSend, which finishes the request. The request itself is the state passed
                // along each step.
                smtpTransport.__n5feceb66ffc86f38d952786c(host2, port2, asyncRequest, new System.AsyncCallback(OnConnected), asyncRequest);
                asyncRequest.jxf();
            }
        } catch (System.Exception ex) {
            // Failure during setup: busy is cleared, and for network delivery the transport is
            // closed, for pickup the file. Errors from that cleanup are swallowed so the original
            // exception is the one reported.
            SetBusy(false);
            DeliveryMethod method = GetDeliveryMethod();
            if (method != DeliveryMethod.SpecifiedPickupDirectory && method != DeliveryMethod.PickupDirectoryFromIis) {
                try {
                    smtpTransport.__n4a44dc15364204a80fe80e90();
                } catch {
                }
            } else if (sms != null) {
                try {
                    sms.__n6b86b273ff34fce19d6b804e();
                } catch {
                }
            }
            if (ex is SmtpStatusException && !((SmtpStatusException)ex).mvo) {
                throw;
            }
            if (ex is System.Security.SecurityException
                || ex is System.Security.Authentication.AuthenticationException
                || ex is ProtocolException) {
                throw;
            }
            throw new ProtocolException("Failed to send mail.", ex);
        }
    }

    /// <summary>
    /// Does nothing when idle or when already cancelled, so repeated calls close the transport at
    /// most once per send. For pickup delivery only the flag is set.
    /// </summary>
    public void ResetConnection() {
        if (!IsBusy()) {
            return;
        }
        if (cancelled) {
            return;
        }
        cancelled = true;
        DeliveryMethod method = GetDeliveryMethod();
        if (method == DeliveryMethod.SpecifiedPickupDirectory || method == DeliveryMethod.PickupDirectoryFromIis) {
            return;
        }
        try {
            smtpTransport.__n4a44dc15364204a80fe80e90();
        } catch {
        }
    }

    /// <summary>
    /// The single end point of the async chain. It disposes the timer and normalizes the exception,
    /// closes the file or transport, and always finishes the request in finally, even if cleanup
    /// throws.
    /// </summary>
    private void CompleteSend(System.Exception exception, System.IAsyncResult result) {
        if (timeoutTimer != null) {
            timeoutTimer.Dispose();
        }
        timeoutTimer = null;
        AsyncRequest request = (AsyncRequest)result.AsyncState;
        try {
            // A status exception with mvo false skips the transport close and wrapping; every
            // other error closes the connection and becomes a ProtocolException.
            if (exception != null && !(exception is SmtpStatusException && !((SmtpStatusException)exception).mvo)) {
                DeliveryMethod method = GetDeliveryMethod();
                if (method != DeliveryMethod.SpecifiedPickupDirectory && method != DeliveryMethod.PickupDirectoryFromIis) {
                    try {
                        smtpTransport.__n4a44dc15364204a80fe80e90();
                    } catch {
                    }
                }
                if (!(exception is ProtocolException)) {
                    exception = new ProtocolException("Failed to send mail.", exception);
                }
            }
            // A timeout sets both timedOut and, through ResetConnection, cancelled. This branch
            // wins and clears cancelled, so the completion args report a timeout error, not a
            // cancellation.
            if (timedOut) {
                exception = new ProtocolException("The operation has timed out.");
                cancelled = false;
            } else if (cancelled) {
                // A user cancellation is reported with no error; the cancelled flag itself goes
                // into the completion args.
                exception = null;
            }
            if (sms != null) {
                sms.__n6b86b273ff34fce19d6b804e();
            }
            smtpTransport.__n19581e27de7ced00ff1ce50b();
        } finally {
            request.aqh(exception);
        }
    }

    private static void OnSendCallbackCompleted(System.IAsyncResult result) {
        AsyncRequest request = (AsyncRequest)result;
        SmtpMailClient client = (SmtpMailClient)result.AsyncState;
        // Takes the error stored by CompleteSend through request.aqh. If aqd() returns something
        // other than an Exception, it becomes null.
        System.Exception error = request.aqd() as System.Exception;
        System.ComponentModel.AsyncOperation operation = client.asyncOperation;
        System.ComponentModel.AsyncCompletedEventArgs args = new System.ComponentModel.AsyncCompletedEventArgs(error, client.cancelled, operation.UserSuppliedState);
        // Busy is cleared before the post, as in the pickup path of SendAsync.
        client.SetBusy(false);
        operation.PostOperationCompleted(client.completedPostCallback, args);
    }

    private void OnMessageWritten(System.IAsyncResult result) {
        try {
            // Errors from ending the write are routed to CompleteSend rather than thrown on the
            // callback thread.
            currentMessage.EndWrite(result);
            CompleteSend(null, result);
        } catch (System.Exception ex) {
            CompleteSend(ex, result);
        }
    }

    private void OnDataStarted(System.IAsyncResult result) {
        try {
            sms = smtpTransport.__n6b86b273ff34fce19d6b804e(result);
        } catch (System.Exception ex) {
            // A status exception whose mvo is false is not reported here; execution continues to
            // the write step with sms as it stands.
            if (!(ex is SmtpStatusException) || ((SmtpStatusException)ex).mvo) {
                CompleteSend(ex, result);
                return;
            }
        } catch {
            CompleteSend(new System.Exception("A non-CLS Compliant Exception."), result);
            return;
        }
        try {
            if (cancelled) {
                CompleteSend(null, result);
            } else {
                // Passes the request on as async state, so OnMessageWritten and CompleteSend can
                // reach it.
                currentMessage.BeginWrite(sms, GetDeliveryMethod() != DeliveryMethod.Network, new System.AsyncCallback(OnMessageWritten), result.AsyncState);
            }
        } catch (System.Exception ex) {
            CompleteSend(ex, result);
        }
    }

    private void OnConnected(System.IAsyncResult result) {
        try {
            ((ISmtpTransport)smtpTransport).__n5feceb66ffc86f38d952786c(result);
            // Checked after the connect completes, so a ResetConnection during connect ends the
            // send without an error.
            if (cancelled) {
                CompleteSend(null, result);
                return;
            }
            RenvoNex.MailAddress from;
            // The first address passed to the transport is From, whether or not a Reply-To is
            // set. The sender falls back to that same address when the message has none.
            if (currentMessage.ReplyTo() != null) {
                from = currentMessage.From();
            } else {
                from = currentMessage.From();
            }
            // Falls back to the envelope from address when the message supplies no such address.
            RenvoNex.MailAddress sender = currentMessage.__n31489056e0916d59fe3add79();
            if (sender == null) {
                sender = from;
            }
            smtpTransport.__n5feceb66ffc86f38d952786c(from, sender, recipients, currentMessage.BuildNotifyParameter(), new System.AsyncCallback(OnDataStarted), result.AsyncState);
        } catch (System.Exception ex) {
            CompleteSend(ex, result);
        }
    }

    private void EnsureConnected() {
        // Connects only when the transport check returns false.
        if (!smtpTransport.__n4ec9599fc203d176a301536c()) {
            smtpTransport.__n5feceb66ffc86f38d952786c(host2, port2);
        }
    }

    IChainable IChainable.__n5feceb66ffc86f38d952786c() {
        // The chain interface gets a new client built from this one's settings.
        return CloneSession();
    }

    /// <summary>
    /// Copies host, port, user name, password, credentials, certificate flag, lxp and delivery
    /// method. Timeout, SSL, pickup directory, client domain and encoding keep their defaults on
    /// the clone.
    /// </summary>
    internal SmtpMailClient CloneSession() {
        SmtpMailClient clone = new SmtpMailClient(host2, port2, userName2, password2);
        clone.credentials = credentials;
        clone.clientCertificate = clientCertificate;
        clone.smtpTransport.lxp = smtpTransport.lxp;
        clone.deliveryMethod = deliveryMethod;
        return clone;
    }

    /// <summary>
    /// Runs on a timer thread. timedOut is set before ResetConnection so that CompleteSend sees it
    /// when the closed connection ends the chain.
    /// </summary>
    private void OnTimeout(object state) {
        timedOut = true;
        ResetConnection();
    }

    private class SendContext {
        internal SmtpMailClient client;
        internal MailMessage2 message;
        internal AsyncRequest request;

        internal SendContext(SmtpMailClient client, MailMessage2 message, AsyncRequest request) {
            this.client = client;
            this.message = message;
            this.request = request;
        }
    }

    /// <summary>
    /// Per-call state shared by the blocked caller, the worker and the timeout cleanup, so a late
    /// worker never touches a newer call's data.
    /// </summary>
    private sealed class SendState {
        public ConnectionSettings transport;
        public bool timedOut;
        public System.Exception exception;
        public SmtpMailClient owner;
        public System.Collections.IEnumerator messages;
        /// <summary>
        /// Manual reset, so every later wait returns once the worker has ended.
        /// </summary>
        public System.Threading.ManualResetEvent workerDone = new System.Threading.ManualResetEvent(false);

        public SendState() {
        }

        /// <summary>
        /// Closes the transport, swallowing any error. It then waits for the worker to end and only
        /// then clears busy, so a new Send cannot share the transport with a late worker.
        /// </summary>
        public void RunTransportCleanup(object state) {
            try {
                transport.__n4a44dc15364204a80fe80e90();
            } catch {
            }
            workerDone.WaitOne();
            owner.SetBusy(false);
        }
    }

    private sealed class SendWorker {
        public SmtpMailClient.SendState state;
        public System.Threading.AutoResetEvent timeoutEvent;

        public SendWorker() {
        }

        public void OnTimerElapsed(object arg) {
            // The flag is set before the event, so the woken caller sees it.
            state.timedOut = true;
            timeoutEvent.Set();
        }

        /// <summary>
        /// Chooses the transport by delivery method. Pickup uses a new PickupTransport per call;
        /// network uses the client's own transport, authenticated and connected as needed.
        /// </summary>
        public void RunSendWorker(object arg) {
            try {
                try {
                    switch (state.owner.GetDeliveryMethod()) {
                    case DeliveryMethod.SpecifiedPickupDirectory:
                        state.transport = new PickupTransport(state.owner.GetPickupDirectory());
                        break;
                    case DeliveryMethod.PickupDirectoryFromIis:
                        state.transport = new PickupTransport(PickupPathProvider.ipv());
                        break;
                    default:
                        state.transport = state.owner.smtpTransport;
                        TransportClient.__n5feceb66ffc86f38d952786c(state.owner.host2, state.owner.port2);
                        if (state.transport.__n4523540f1504cd17100c4835() == null) {
                            state.owner.ConfigureAuthentication();
                        }
                        ((ISmtpTransport)state.transport).__n6b86b273ff34fce19d6b804e(false);
                        if (!state.transport.__n4ec9599fc203d176a301536c()) {
                            state.transport.__n5feceb66ffc86f38d952786c(state.owner.host2, state.owner.port2);
                        }
                        break;
                    }
                    // Any exception is stored rather than thrown, because the caller thread
                    // decides how to report it.
                    state.owner.SendMessages(state.messages, state.transport);
                } catch (System.Exception ex) {
                    state.exception = ex;
                }
            } finally {
                // workerDone is set before timeoutEvent, so on the error path the caller's own
                // cleanup never waits.
                state.workerDone.Set();
                timeoutEvent.Set();
            }
        }
    }
}
