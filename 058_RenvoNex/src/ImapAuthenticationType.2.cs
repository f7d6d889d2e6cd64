/*
 * Fixed set of authentication kinds, each a static instance identified by a Guid; the private
 * constructor keeps other instances from being created. Equals and GetHashCode compare only the
 * Guid, and the getters hand out the shared instances.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ImapAuthenticationType
{
    private Guid typeId;
    private static ImapAuthenticationType Unspecified = new ImapAuthenticationType(new Guid("{8AA85D9f-059B-4e9a-9AC9-53FDD5FD57E7}"));
    private static ImapAuthenticationType ClearText = new ImapAuthenticationType(new Guid("{8AA85D9e-059B-4e9a-9AC9-53FDD5FD57E7}"));
    private static ImapAuthenticationType Plain = new ImapAuthenticationType(new Guid("{8AA85D9a-059B-4e9a-9AC9-53FDD5FD57E7}"));
    private static ImapAuthenticationType Login = new ImapAuthenticationType(new Guid("{8AA85D9b-059B-4e9a-9AC9-53FDD5FD57E7}"));
    private static ImapAuthenticationType CramMD5 = new ImapAuthenticationType(new Guid("{8AA85D9c-059B-4e9a-9AC9-53FDD5FD57E7}"));
    private static ImapAuthenticationType DigestMD5 = new ImapAuthenticationType(new Guid("{8AA85D9d-059B-4e9a-9AC9-53FDD5FD57E7}"));

    private ImapAuthenticationType(Guid typeId)
    {
        this.typeId = typeId;
    }

    public override bool Equals(object obj)
    {
        ImapAuthenticationType type = obj as ImapAuthenticationType;
        if (type == null)
        {
            // Null or an object of another type is never equal.
            return false;
        }
        return this.typeId == type.typeId;
    }

    public override int GetHashCode()
    {
        return this.typeId.GetHashCode();
    }

    public override string ToString()
    {
        // Uses ==, which this class does not overload, so these are reference comparisons; they
        // work because callers only ever get the shared static instances.
        if (this == Login)
        {
            return "Login";
        }
        if (this == CramMD5)
        {
            return "CramMD5";
        }
        if (this == DigestMD5)
        {
            return "DigestMD5";
        }
        if (this == Plain)
        {
            return "Plain";
        }
        if (this == ClearText)
        {
            return "ClearText";
        }
        // Reached for Unspecified, which has no name branch, so its text shows the Guid.
        return ("[ImapAthenticationType: " + this.typeId + "]");
    }

    [SpecialName]
    public static ImapAuthenticationType GetLogin()
    {
        return Login;
    }

    [SpecialName]
    public static ImapAuthenticationType GetPlain()
    {
        return Plain;
    }

    [SpecialName]
    public static ImapAuthenticationType GetCramMd5()
    {
        return CramMD5;
    }

    [SpecialName]
    public static ImapAuthenticationType GetDigestMd5()
    {
        return DigestMD5;
    }
}
