/*
 * Holds the host, port, user name, password or token, and SSL flag for a mail connection in an
 * abstract, disposable base class. The constructors that take a host check it, and the port where
 * one is given. They write straight into the internal fields and call Initialize last, so the
 * values are stored before it runs. When useDefaultCredential is true, the password argument is
 * stored as the token instead. The public setters refuse any change while EnableSsl is true and
 * reject null or empty values. Dispose and the finalizer both go through Dispose8.
 */
#region Using directives

using System;


#endregion

internal abstract partial class MailTransport2 : IDisposable
{
    /// <summary>
    /// Constructors write these internal fields directly, bypassing the setter checks, so they can
    /// hold null or untrimmed values.
    /// </summary>
    internal string HostValue;
    /// <summary>
    /// Stays 0 when a constructor without a port argument is used.
    /// </summary>
    internal int PortValue;
    internal String PasswordValue;
    internal String UserNameValue;
    internal bool EnableSslValue;
    internal String TokenValue;

    /// <summary>
    /// Leaves every field at its default (null host, port 0, SSL off) before Initialize runs.
    /// </summary>
    public MailTransport2()
    {
        Initialize();
    }

    public MailTransport2(String host)
    {
        // Only null and zero length are rejected, so a host of " " passes and is stored untrimmed,
        // unlike through the Host setter.
        if (host == null || host.Length == 0)
            throw new ArgumentException("host");
        this.HostValue = host;
        Initialize();
    }

    public MailTransport2(String host, int port)
    {
        if (host == null || host.Length == 0)
            throw new ArgumentException("host");
        // Accepts 0 through IPEndPoint.MaxPort (65535) inclusive; for example, 70000 throws.
        if (port < 0 || port > System.Net.IPEndPoint.MaxPort)
            throw new ArgumentOutOfRangeException("port");
        this.HostValue = host;
        this.PortValue = port;
        Initialize();
    }

    /// <summary>
    /// Chains with useDefaultCredential false, so the password lands in PasswordValue.
    /// </summary>
    public MailTransport2(
        String host,
        String userName,
        String password) :
        this(host, userName, password, false)
    {
    }

    public MailTransport2(
        String host,
        String userName,
        String password,
        bool useDefaultCredential)
    {
        if (host == null || host.Length == 0)
            throw new ArgumentException("host");
        this.HostValue = host;
        this.UserNameValue = userName;
        // Exactly one of TokenValue and PasswordValue is set and the other stays null; a null
        // password is accepted here, unlike through the setters.
        if (useDefaultCredential)
            this.TokenValue = password;
        else
            this.PasswordValue = password;

        Initialize();
    }

    public MailTransport2(
        String host,
        int port,
        String userName,
        String password) :
        this(host, port, userName, password, false)
    {
    }

    public MailTransport2(String host,
        int port,
        String userName,
        String password,
        bool useDefaultCredential)
    {
        if (host == null || host.Length == 0)
            throw new ArgumentException("host");
        if (port < 0 || port > System.Net.IPEndPoint.MaxPort)
            throw new ArgumentOutOfRangeException("port");
        this.HostValue = host;
        this.UserNameValue = userName;
        if (useDefaultCredential)
            this.TokenValue = password;
        else
            this.PasswordValue = password;
        // All fields are assigned before Initialize, which always runs last in each constructor.
        this.PortValue = port;

        Initialize();
    }

    public virtual String Host
    {
        get
        {
            return HostValue;
        }

        set
        {
            // While EnableSsl is true, every public setter throws, so configuration has to happen
            // while it is false.
            if (EnableSsl)
                throw new InvalidOperationException("Invalid operation while a message is being sent.");
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Length == 0)
                throw new ArgumentException("This property can not be an empty string.", "value");

            // Only this setter trims: " smtp " is stored as "smtp", while the constructors keep
            // the host as given.
            HostValue = value.Trim();
        }
    }

    public virtual int Port
    {
        get
        {
            return PortValue;
        }

        set
        {
            if (EnableSsl)
                throw new InvalidOperationException("Invalid operation while a message is being sent.");
            if (value < 0 || value > System.Net.IPEndPoint.MaxPort)
                throw new ArgumentOutOfRangeException("port");

            PortValue = value;
        }
    }

    public virtual string Password
    {
        get
        {
            return PasswordValue;
        }

        set
        {
            if (EnableSsl)
                throw new InvalidOperationException("Invalid operation while a message is being sent.");
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Length == 0)
                throw new ArgumentException("This property can not be an empty string.", "value");

            PasswordValue = value;
        }
    }

    public virtual string Token
    {
        get
        {
            return TokenValue;
        }

        set
        {
            if (EnableSsl)
                throw new InvalidOperationException("Invalid operation while a message is being sent.");
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Length == 0)
                throw new ArgumentException("This property can not be an empty string.", "value");

            TokenValue = value;
        }
    }

    public virtual string UserName
    {
        get
        {
            return UserNameValue;
        }

        set
        {
            if (EnableSsl)
                throw new InvalidOperationException("Invalid operation while a message is being sent.");
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Length == 0)
                throw new ArgumentException("This property can not be an empty string.", "value");

            UserNameValue = value;
        }
    }

    /// <summary>
    /// Internal and unchecked, unlike the public setters; its value is what locks or unlocks them.
    /// </summary>
    internal virtual bool EnableSsl
    {
        get
        {
            return EnableSslValue;
        }

        set
        {
            EnableSslValue = value;
        }
    }

    /// <summary>
    /// Static check that throws ArgumentNullException for both a null and an empty host, and
    /// ArgumentOutOfRangeException for a port outside 0 to 65535.
    /// </summary>
    internal static void ValidateHostPort(string host, int port)
    {
        if (host == null)
            throw new ArgumentNullException("host");
        if (host.Length == 0)
            throw new ArgumentNullException("host");
        if (port < 0 || port > System.Net.IPEndPoint.MaxPort)
            throw new ArgumentOutOfRangeException("port");
    }

    /// <summary>
    /// The base version does nothing; overrides receive true from Dispose and false from the
    /// finalizer.
    /// </summary>
    protected virtual void Dispose8(bool disposing)
    {

    }

    public void Dispose()
    {
#pragma warning disable 618
    Dispose8(true);
#pragma warning restore 618
        // Stops the finalizer from later calling Dispose8(false) on an object already disposed.
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs only when Dispose was never called, passing false to signal finalizer context.
    /// </summary>
    ~MailTransport2()
    {
#pragma warning disable 618
        Dispose8(false);
#pragma warning restore 618
    }
}
