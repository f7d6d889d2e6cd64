using System;

/// <summary> 
/// Imap authentication type. <br/> Have next static field properties with
/// matching authentication types.
/// </summary>
internal sealed class AuthenticationType
{
    /// <summary>
    /// Guid of this type.
    /// </summary>
    private Guid id;
    private static AuthenticationType plain;
    private static AuthenticationType login;
    private static AuthenticationType cramMD5;
    private static AuthenticationType digestMD5;
    private static AuthenticationType noAuthentication;
    private static AuthenticationType clearText;
    /// <summary>
    /// Each instance is identified by a fixed Guid. Equality and hashing use only that Guid, so the
    /// static instances compare equal to nothing else.
    /// </summary>
    static AuthenticationType()
    {
        plain = new AuthenticationType(new Guid("{8AA85D9a-059B-4e9a-9AC9-53FDD5FD57E7}"));
        login = new AuthenticationType(new Guid("{8AA85D9b-059B-4e9a-9AC9-53FDD5FD57E7}"));
        cramMD5 = new AuthenticationType(new Guid("{8AA85D9c-059B-4e9a-9AC9-53FDD5FD57E7}"));
        digestMD5 = new AuthenticationType(new Guid("{8AA85D9d-059B-4e9a-9AC9-53FDD5FD57E7}"));
        clearText = new AuthenticationType(new Guid("{8AA85D9e-059B-4e9a-9AC9-53FDD5FD57E7}"));
        noAuthentication = new AuthenticationType(new Guid("{8AA85D9f-059B-4e9a-9AC9-53FDD5FD57E7}"));
    }
    private AuthenticationType(Guid id)
    {
        this.id = id;
    }
    /// <summary>
    /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
    /// </summary>
    /// <returns>
    /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
    /// </returns>
    /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.
    ///                 </param><filterpriority>2</filterpriority>
    public override bool Equals(object obj)
    {
        AuthenticationType type;
        type = obj as AuthenticationType;
        if (type == null)
        {
            return false;
        }
        return this.id == type.id;
    }
    /// <summary>
    /// Serves as a hash function for this type.
    /// </summary>
    /// <returns>
    /// A hash code for the current <see cref="T:System.Object"/>.
    /// </returns>
    /// <filterpriority>2</filterpriority>
    public override int GetHashCode()
    {
        return this.id.GetHashCode();
    }
    /// <summary>
    /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
    /// </returns>
    /// <filterpriority>2</filterpriority>
    public override string ToString()
    {
        // Reference checks work here because the only instances are the statics created in the
        // static constructor. noAuthentication has no name, so it falls through to the Guid form.
        if (this == cramMD5)
        {
            return "CramMD5";
        }
        if (this == plain)
        {
            return "Plain";
        }
        if (this == login)
        {
            return "Login";
        }
        if (this == digestMD5)
        {
            return "DigestMD5";
        }
        if (this == clearText)
        {
            return "ClearText";
        }
        // Fallback text for any instance without a name, for example noAuthentication.
        return "[ImapAthenticationType: " + this.id + "]";
    }
    
    #region Static properties.
    /// <summary>
    /// Gets the login.
    /// </summary>
    /// <value>The login.</value>
    public static AuthenticationType LoginAuth
    {
        get
        {
            return login;
        }
    }
    /// <summary>
    /// Gets the cram M D5.
    /// </summary>
    /// <value>The cram M D5.</value>
    public static AuthenticationType CramMd5Auth
    {
        get
        {
            return cramMD5;
        }
    }
    /// <summary>
    /// Gets the digest MD5.
    /// </summary>
    /// <value>The digest MD5.</value>
    public static AuthenticationType DigestMd5Auth
    {
        get
        {
            return digestMD5;
        }
    }
    /// <summary>
    /// Gets the plain.
    /// </summary>
    /// <value>The plain.</value>
    public static AuthenticationType PlainAuth
    {
        get
        {
            return plain;
        }
    }
    #endregion
}
