/*
 * Models eight SMTP authentication kinds as singleton objects, each carrying its own Guid. The
 * static constructor builds all of them before any getter can return one, and the private
 * constructor stops outside code from making more. Equals and GetHashCode work on the Guid, while
 * ToString compares references against the stored singletons to choose a display name.
 */
using System;

internal sealed class SmtpAuthenticationType
{
    /// <summary>
    /// Identity of the instance; Equals and GetHashCode depend on this value alone.
    /// </summary>
    private Guid value;

    private static SmtpAuthenticationType none;

    private static SmtpAuthenticationType plain;

    private static SmtpAuthenticationType login;

    private static SmtpAuthenticationType digestMd5;

    private static SmtpAuthenticationType cramMd5;

    private static SmtpAuthenticationType ntlm;

    private static SmtpAuthenticationType auto;

    private static SmtpAuthenticationType xoauth2;

    /// <summary>
    /// Runs once, before the first use of any static member, so every getter returns an instance
    /// that already exists.
    /// </summary>
    static SmtpAuthenticationType()
    {
        SmtpAuthenticationType.plain = new SmtpAuthenticationType(new Guid("{3FCCFABA-90DC-4A67-BE34-F7C805936573}"));
        SmtpAuthenticationType.login = new SmtpAuthenticationType(new Guid("{3FCCFABB-90DC-4A67-BE34-F7C805936573}"));
        SmtpAuthenticationType.cramMd5 = new SmtpAuthenticationType(new Guid("{3FCCFABC-90DC-4A67-BE34-F7C805936573}"));
        SmtpAuthenticationType.digestMd5 = new SmtpAuthenticationType(new Guid("{3FCCFABD-90DC-4A67-BE34-F7C805936573}"));
        SmtpAuthenticationType.none = new SmtpAuthenticationType(new Guid("{3FCCFABE-90DC-4A67-BE34-F7C805936573}"));
        SmtpAuthenticationType.ntlm = new SmtpAuthenticationType(new Guid("{3FCCFABF-90DC-4A67-BE34-F7C805936573}"));
        SmtpAuthenticationType.auto = new SmtpAuthenticationType(new Guid("{3FCCFAC0-90DC-4A67-BE34-F7C805936573}"));
        SmtpAuthenticationType.xoauth2 = new SmtpAuthenticationType(new Guid("{3FCCFAC1-90DC-4A67-BE34-F7C805936573}"));
    }

    /// <summary>
    /// Private, so the only instances are the ones the static constructor creates.
    /// </summary>
    private SmtpAuthenticationType(Guid value)
    {
        this.value = value;
    }

    /// <summary>
    /// Null or an object of another type yields false, because the as-cast gives null instead of
    /// throwing.
    /// </summary>
    public override bool Equals(object obj)
    {
        SmtpAuthenticationType other = obj as SmtpAuthenticationType;
        if (other != null)
        {
            return this.value.Equals(other.value);
        }
        return false;
    }

    /// <summary>
    /// Agrees with Equals: two instances with the same Guid give the same hash, so they work as
    /// dictionary or set keys.
    /// </summary>
    public override int GetHashCode()
    {
        return this.value.GetHashCode();
    }

    /// <summary>
    /// The class defines no == operator, so == here compares references, and only the stored
    /// singletons themselves get one of these names.
    /// </summary>
    public override string ToString()
    {
        if (this == SmtpAuthenticationType.cramMd5)
        {
            return "CramMD5";
        }
        if (this == SmtpAuthenticationType.digestMd5)
        {
            return "DigestMD5";
        }
        if (this == SmtpAuthenticationType.plain)
        {
            return "Plain";
        }
        if (this == SmtpAuthenticationType.login)
        {
            return "Login";
        }
        if (this == SmtpAuthenticationType.none)
        {
            return "None";
        }
        if (this == SmtpAuthenticationType.ntlm)
        {
            return "Ntlm";
        }
        if (this == SmtpAuthenticationType.auto)
        {
            return "Auto";
        }
        // Any instance that is not one of the eight singletons falls through to text built from
        // its Guid.
        if (!(this == SmtpAuthenticationType.xoauth2))
        {
            return string.Concat("[SmtpAthenticationType: ", this.value, "]");
        }
        return "XOAUTH2";
    }

    /// <summary>
    /// Each getter returns the same shared instance on every call, so callers can compare results
    /// with == or Equals.
    /// </summary>
    public static SmtpAuthenticationType GetCramMd5()
    {
        return SmtpAuthenticationType.cramMd5;
    }

    public static SmtpAuthenticationType GetDigestMd5()
    {
        return SmtpAuthenticationType.digestMd5;
    }

    public static SmtpAuthenticationType GetPlain()
    {
        return SmtpAuthenticationType.plain;
    }

    public static SmtpAuthenticationType GetLogin()
    {
        return SmtpAuthenticationType.login;
    }

    public static SmtpAuthenticationType GetNone()
    {
        return SmtpAuthenticationType.none;
    }

    public static SmtpAuthenticationType GetNtlm()
    {
        return SmtpAuthenticationType.ntlm;
    }

    public static SmtpAuthenticationType GetAuto()
    {
        return SmtpAuthenticationType.auto;
    }

    public static SmtpAuthenticationType GetXOAuth2()
    {
        return SmtpAuthenticationType.xoauth2;
    }
}
