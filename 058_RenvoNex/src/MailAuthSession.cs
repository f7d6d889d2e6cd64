/*
 * An IMAP client session that takes a pooled connection, can wrap it in TLS, reads the server
 * greeting and turns the capability lines into flags that decide which authentication mechanisms
 * are tried. Connect must run first, because it sets the endpoint, connection, reader and
 * authFlags that Authenticate and IsSupported read. Authenticate tries mechanisms from index 1
 * upward and then always hands off to AuthenticateWithDefault, which uses mechanisms[0], may send
 * it a second time, and throws if the server rejects it. A second class writes property records to
 * a memory stream as fixed-width entries after an 8-byte zero header.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
internal class MailAuthSession:ClientBase
{
    private ImapClient client;
    private ImapServerSettings settings;
    /// <summary>
    /// Set by a tagged OK reply to an authentication command or by a PREAUTH greeting; once true,
    /// both authentication paths return at once.
    /// </summary>
    private bool authenticated = false;
    private ServerResponseReader reader;
    /// <summary>
    /// Filled only by ParseCapabilities; IsSupported reads it to filter the mechanisms.
    /// </summary>
    private AuthFlags authFlags;
    private TicketQueue readBuffer;
    private string[] capabilities;
    private ServerEndpoint endpoint;
    private Connection connection;
    /// <summary>
    /// Returns without sending anything when already authenticated or when no credentials are set.
    /// That early null check also keeps AuthenticateWithDefault from dereferencing null credentials
    /// when it is reached from here.
    /// </summary>
    internal void Authenticate(ServerEndpoint endpoint,Connection connection)
    {
        bool attempted=false;
        if(authenticated)
        {
            return;
        }
        if(credentials == null)
        {
            return;
        }
        // Index 0 is left out here because AuthenticateWithDefault sends it over a different
        // command.
        for(int i=1;i < mechanisms.Length;i++)
        {
            if(!IsSupported(mechanisms[i]))
            {
                continue;
            }
            NetworkCredential credential=credentials.GetCredential(endpoint.GetHost(),endpoint.GetPort(),mechanisms[i].GetName());
            if(credential == null)
            {
                continue;
            }
            EncodedCredential token=CreateToken(mechanisms[i],credential,null);
            if(token == null || token.Value() == null)
            {
                continue;
            }
            ServerResponse response;
            // A base64 token goes inline with the AUTHENTICATE command. Otherwise the command is
            // sent bare, and the token follows only if the server answers with a continuation.
            if(token.IsBase64())
            {
                response=CommandFactory.Authenticate(this,mechanisms[i].GetName(),token.Value(),context);
            }
            else
            {
                response=CommandFactory.Authenticate(this,mechanisms[i].GetName(),null,context);
                if(response.Kind() == ResponseKind.Continuation)
                {
                    response=ImapCommandBytes.SharedServiceTwo.SendContinuation(this,token.Value(),context);
                }
            }
            // Only a tagged OK counts as success. Any other reply moves on to the next mechanism.
            if(response.Kind() == ResponseKind.Tagged && response.Status() == ResponseStatus.Ok)
            {
                authenticated=true;
                break;
            }
            // Set only after a command was actually sent and not accepted. Skipped mechanisms
            // leave it false.
            attempted=true;
        }
        AuthenticateWithDefault(endpoint,attempted);
    }
    /// <summary>
    /// With retry true, a failed reply leads to one more attempt with retry false, and that attempt
    /// throws if it fails too. So after a failed mechanism in the loop, the default path is sent at
    /// most twice.
    /// </summary>
    private void AuthenticateWithDefault(ServerEndpoint endpoint,bool retry)
    {
        if(authenticated)
        {
            return;
        }
        NetworkCredential credential=credentials.GetCredential(endpoint.GetHost(),endpoint.GetPort(),mechanisms[0].GetName());
        if(credential == null)
        {
            return;
        }
        EncodedCredential token=CreateToken(mechanisms[0],credential,null);
        if(token == null || token.Value() == null)
        {
            return;
        }
        ServerResponse response=ImapCommandBytes.SharedServiceTwelve.Send(this,token.Value(),context);
        if(response.Kind() == ResponseKind.Tagged && response.Status() == ResponseStatus.Ok)
        {
            authenticated=true;
            return;
        }
        // An OK status without a tagged reply ends the attempt quietly: it neither marks the
        // session authenticated nor throws.
        if(response.Status() == ResponseStatus.Ok)
        {
            return;
        }
        if(retry)
        {
            AuthenticateWithDefault(endpoint,false);
            return;
        }
        throw new ServerResponseException(response.Status(),response.LineText());
    }
    /// <summary>
    /// The request argument is not passed on; the mechanism builds its response from the credential
    /// and this session.
    /// </summary>
    private EncodedCredential CreateToken(AuthMechanism3 mechanism,NetworkCredential credential,AsyncRequest request)
    {
        return mechanism.CreateResponse(null,credential,this);
    }
    internal override void ProcessState(object state)
    {
        // Throws InvalidCastException if the state is not a ConnectState.
        ClientBase.ConnectState connectState=(ClientBase.ConnectState)state;
        connectState.Target.Run(null,connectState.Argument,connectState.Result);
    }
    internal override void Disconnect()
    {
        // The double check around the lock lets only one caller close currentConnection.
        // isConnected is cleared either way, and any exception from closing is swallowed.
        try {
            if(!isClosed)
            {
                lock(this)
                {
                    if(!isClosed)
                    {
                        if(currentConnection != null)
                        {
                            currentConnection.Close();
                            currentConnection=null;
                        }
                        isClosed=true;
                    }
                }
            }
            isConnected=false;
        }
        catch
        {}
    }
    internal override Connection CreateConnection(CacheItem item)
    {
        // Used as the factory for the shared pool; each pooled session gets a TimeSpan.MaxValue
        // timeout.
        return new TimedSession2(item,System.TimeSpan.MaxValue,false);
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal ServerResponseReader ActiveConnection()
    {
        return reader;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal bool IsAuthenticated()
    {
        return authenticated;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal TicketQueue ReadBuffer()
    {
        return readBuffer;
    }
    internal override void Connect(string host,int port)
    {
        // Only one connect is allowed until Disconnect clears isConnected.
        if(isConnected)
        {
            throw new InvalidOperationException("Already connected.");
        }
        ServerEndpoint endpoint=new ServerEndpoint(host,port);
        connectionPool=SharedCache.GetOrCreate(endpoint,"",new ItemConverter(CreateConnection));
        Connection connection=connectionPool.Acquire(this,null,GetTimeout());
        MatchableCredential pooledCredentials=((TimedSession2)connection).Credentials as MatchableCredential;
        // Pooled connections whose stored credentials differ from this session's are closed and
        // replaced. A connection with no stored MatchableCredential is accepted as it is.
        while(pooledCredentials != null && !pooledCredentials.Equals(credentials))
        {
            connection.Close();
            connection=connectionPool.Acquire(this,null,GetTimeout());
            pooledCredentials=((TimedSession2)connection).Credentials as MatchableCredential;
        }
        // Assigned under the same lock that Disconnect takes, so a concurrent Disconnect closes
        // this connection.
        lock(this)
        {
            currentConnection=connection;
        }
        ((TimedSession2)connection).Credentials=credentials;
        // This reader is on the plain stream; it is rebuilt on the TLS stream once TLS is set up.
        reader=new ServerResponseReader(connection.GetStream());
        connection.Activate();
        this.endpoint=endpoint;
        this.connection=connection;
        bool readGreeting=true;
        // With implicit TLS the greeting is read after wrapping. With STARTTLS the command runs on
        // the plain stream first, and no greeting is read after wrapping.
        if(useSsl)
        {
            switch(client.Handler())
            {
                case ResponseHandler.Implicit:
                    readGreeting=true;
                    break;
                case ResponseHandler.StartTls:
                    ImapCommandBytes.SharedServiceNineteen.Execute(this,context);
                    readGreeting=false;
                    break;
                default:
                    readGreeting=true;
                    break;
            }
            SslStream secureStream=new SecureStream(endpoint.GetHost(),connection.GetStream(),clientCertificates,endpoint,settings,null,client.Protocols);
            connection.SetStream(secureStream);
            // Rebuilt so that all later reads go through the TLS stream and not the raw socket
            // stream.
            reader=new ServerResponseReader(connection.GetStream());
        }
        if(readGreeting)
        {
            ServerResponse greeting=reader.CreateCommand(null).GetResponse();
            // A non-OK greeting that contains PREAUTH past its first character counts as already
            // authenticated. Failed throws, and any other non-OK status is let through.
            if(greeting.Status() != ResponseStatus.Ok)
            {
                if(greeting.LineText() != null && greeting.LineText().IndexOf("PREAUTH") > 0)
                {
                    authenticated=true;
                }
                else if(greeting.Status() == ResponseStatus.Failed)
                {
                    throw new ServerResponseException("Connection failed");
                }
            }
        }
        // If this returns null, authFlags keeps whatever value it had before.
        capabilities=ImapCommandBytes.SharedServiceThree.GetCapabilities(this,context);
        if(capabilities != null)
        {
            ParseCapabilities(capabilities);
        }
        isConnected=true;
    }
    /// <summary>
    /// Matches each mechanism type to one capability flag. NegotiateMechanism is checked against
    /// the XOAuth2 flag. The Gssapi and Ntlm bits are not read here, so any other mechanism type
    /// gives false.
    /// </summary>
    internal bool IsSupported(AuthMechanism3 mechanism)
    {
        if(mechanism is LoginAuthenticator && (authFlags & AuthFlags.Login) != 0)
        {
            return true;
        }
        if(mechanism is LoginAuthenticator2 && (authFlags & AuthFlags.LoginCommand) != 0)
        {
            return true;
        }
        if(mechanism is PlainAuthentication && (authFlags & AuthFlags.Plain) != 0)
        {
            return true;
        }
        if(mechanism is NegotiateMechanism && (authFlags & AuthFlags.XOAuth2) != 0)
        {
            return true;
        }
        return false;
    }
    internal void ResumeAuthentication()
    {
        // Reuses the endpoint saved by Connect, so Connect must have run first.
        Authenticate(endpoint,connection);
    }
    internal void ParseCapabilities(string[] capabilityLines)
    {
        // Resets the flags on each call, so capabilities from an earlier call do not carry over;
        // LoginCommand is always on.
        authFlags=AuthFlags.LoginCommand;
        string prefix="AUTH=";
        for(int i=0;i < capabilityLines.Length;i++)
        {
            string line=capabilityLines[i];
            int start=0;
            int end=0;
            do
            {
                // Finds every AUTH= on each line, ignoring case. Example: in "IMAP4rev1 AUTH=PLAIN
                // AUTH=XOAUTH2" the first match is at 10 and gives PLAIN up to the space at 20.
                // The next match is at 21 and gives XOAUTH2 up to the end at 33.
                start=line.IndexOf(prefix,start,StringComparison.InvariantCultureIgnoreCase);
                if(start <= -1)
                {
                    break;
                }
                end=line.IndexOf(' ',start+prefix.Length);
                if(end == -1)
                {
                    end=line.Length;
                }
                string mechanismName=line.Substring(start+prefix.Length,end-start-prefix.Length);
                // The name must match exactly in all capitals or all lowercase, so mixed case such
                // as "Plain" sets nothing. XOAUTH2 is matched only in capitals.
                switch(mechanismName)
                {
                    case "LOGIN":
                    case "login":
                        authFlags|=AuthFlags.Login;
                        break;
                    case "gssapi":
                    case "GSSAPI":
                        authFlags|=AuthFlags.Gssapi;
                        break;
                    case "PLAIN":
                    case "plain":
                        authFlags|=AuthFlags.Plain;
                        break;
                    case "NTLM":
                    case "ntlm":
                        authFlags|=AuthFlags.Ntlm;
                        break;
                    case "XOAUTH2":
                        authFlags|=AuthFlags.XOAuth2;
                        break;
                }
                // The scan restarts at the end of the last name and stops once fewer than five
                // characters remain after it; in the example above, 33 is not below 28.
                start=end;
            }
            while(start < line.Length - prefix.Length);
        }
    }
    internal class SessionAsyncResult:ClientBase.AsyncOperationBase
    {
        internal SessionAsyncResult(ClientBase owner,string host,int port,AsyncRequest request,System.AsyncCallback callback,object state) : base(owner,host,port,request,callback,state)
        {}
        /// <summary>
        /// Does nothing when the operation completes.
        /// </summary>
        internal override void OnCompleted(bool completedSynchronously)
        {
        }
    }
    internal override ClientBase.AsyncOperationBase CreateOperation(ClientBase owner,string host,int port,AsyncRequest request,System.AsyncCallback callback,object state)
    {
        return new MailAuthSession.SessionAsyncResult(owner,host,port,request,callback,state);
    }
    /// <summary>
    /// readBuffer is created here, so ReadBuffer never returns null.
    /// </summary>
    internal MailAuthSession(ImapClient client,ImapServerSettings settings,CommandContext context,AuthMechanism3[] mechanisms) : base(context,mechanisms){
        this.settings=settings;
        this.client=client;
        readBuffer=new TicketQueue();
    }
}
internal class BinaryPayloadWriter:PropertyBag
{
    /// <summary>
    /// Writes 8 zero bytes, then one entry per record id: the first four bytes of the id, type byte
    /// 6 or 2, three zero bytes, and the item bytes padded with leading zeros to 8. A 4-byte item
    /// therefore gives a 16-byte entry, while an item longer than 8 bytes is written whole with no
    /// padding. The stream is returned with its position at the end.
    /// </summary>
    protected override MemoryStream BuildPayload()
    {
        MemoryStream stream=new MemoryStream();
        stream.Write(new byte[8],0,8);
        foreach(object key in GetRecords().GetIds())
        {
            // Throws InvalidCastException if the record ids are not boxed longs.
            long id=(long)key;
            stream.Write(PropertyBag.ToLittleEndianBytes(id),0,4);
            PropertyItem item=GetRecords().GetItem(id);
            if(item.HasDefaultTypeCode())
            {
                stream.WriteByte(6);
            }
            else
            {
                stream.WriteByte(2);
            }
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(0);
            int padding=8-item.Bytes().Length;
            while(padding > 0)
            {
                stream.WriteByte(0);
                padding--;
            }
            stream.Write(item.Bytes(),0,item.Bytes().Length);
        }
        return stream;
    }
}
