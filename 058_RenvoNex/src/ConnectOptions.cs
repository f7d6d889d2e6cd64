/*
 * Provides a fixed set of seven shared connection option instances, built once in the static
 * constructor, each with its own Guid and an Authenticator that callers get through
 * CredentialStore. Equality and hashing use only the Guid. ToString names an instance by comparing
 * references against the static fields, so only the shared instances get a readable name and any
 * other prints its id in brackets.
 */
using System;
using System.Runtime.CompilerServices;
internal sealed class ConnectOptions
{

    private Guid id;

    /// <summary>
    /// Each instance has its own authenticator. The login option uses LoginAuthenticator2, and the
    /// clear-text option and every one-argument construction create a new LoginFilter, so no two
    /// instances share one object.
    /// </summary>
    private Authenticator authenticator;

    private static ConnectOptions plain;

    private static ConnectOptions defaultOption;

    private static ConnectOptions login;

    private static ConnectOptions digestMd5;

    private static ConnectOptions cramMd5;

    private static ConnectOptions clearText;

    private static ConnectOptions apop;

    /// <summary>
    /// The seven ids are all distinct, so Equals and GetHashCode tell every shared instance apart
    /// from the others.
    /// </summary>
    static ConnectOptions()
    {
        plain = new ConnectOptions(new Guid("{D549283a-8C74-4803-91FB-EB787E9967C4}"));
        login = new ConnectOptions(new Guid("{D549283b-8C74-4803-91FB-EB787E9967C4}"), new LoginAuthenticator2());
        cramMd5 = new ConnectOptions(new Guid("{D549283c-8C74-4803-91FB-EB787E9967C4}"));
        digestMd5 = new ConnectOptions(new Guid("{D549283d-8C74-4803-91FB-EB787E9967C4}"));
        apop = new ConnectOptions(new Guid("{D549283e-8C74-4803-91FB-EB787E9967C4}"));
        clearText = new ConnectOptions(new Guid("{D549283f-8C74-4803-91FB-EB787E9967C4}"), new LoginFilter());
        defaultOption = new ConnectOptions(new Guid("{D5492840-8C74-4803-91FB-EB787E9967C4}"));
    }

    /// <summary>
    /// Defaults the authenticator to a new LoginFilter, so the plain, CRAM-MD5, DIGEST-MD5, APOP
    /// and default options all report the ClearText mechanism through CredentialStore.
    /// </summary>
    private ConnectOptions(Guid id)
    {
        this.id = id;
        authenticator = new LoginFilter();
    }

    private ConnectOptions(Guid id, Authenticator authenticator)
    {
        this.id = id;
        this.authenticator = authenticator;
    }

    public override bool Equals(object obj)
    {
        ConnectOptions other = obj as ConnectOptions;
        if (other == null)
        {
            return false;
        }
        return id == other.id;
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    public override string ToString()
    {
        // The class defines no == operator, so these are reference comparisons. The default option
        // has no branch here and always prints the bracketed form with its id.
        if (this == cramMd5)
        {
            return "CramMD5";
        }
        if (this == digestMd5)
        {
            return "DigestMD5";
        }
        if (this == plain)
        {
            return "Plain";
        }
        if (this == login)
        {
            return "Login";
        }
        if (this == clearText)
        {
            return "ClearText";
        }
        if (this == apop)
        {
            return "APop";
        }
        return "[Pop3Athentication: " + id + "]";
    }

    [SpecialName]
    public static ConnectOptions CramMd5()
    {
        return cramMd5;
    }

    [SpecialName]
    public static ConnectOptions DigestMd5()
    {
        return digestMd5;
    }

    [SpecialName]
    public static ConnectOptions Plain()
    {
        return plain;
    }

    [SpecialName]
    public static ConnectOptions Login()
    {
        return login;
    }

    [SpecialName]
    internal static ConnectOptions ClearText()
    {
        return clearText;
    }

    [SpecialName]
    internal static ConnectOptions Apop()
    {
        return apop;
    }

    [SpecialName]
    public static ConnectOptions Default()
    {
        return defaultOption;
    }

    [SpecialName]
    internal Authenticator CredentialStore()
    {
        return authenticator;
    }
}
