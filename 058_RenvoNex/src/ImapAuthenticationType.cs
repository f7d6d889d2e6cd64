using System;

/// <summary>
/// Specified Login authentication type.
/// </summary>
sealed class ImapAuthenticationType
{

	#region Variable Declaration
	/// <summary>
	/// Identity lies only in this GUID; the shared instances differ only in its last digit of the
	/// first group.
	/// </summary>
	private Guid GuId;
	private static ImapAuthenticationType g_OAuth2;
	private static ImapAuthenticationType g_Plain;
	private static ImapAuthenticationType g_ClearText;
	private static ImapAuthenticationType g_Login;
	private static ImapAuthenticationType g_DigestMd5;
	private static ImapAuthenticationType g_CramMd5;

	/// <summary>
	/// The six instances are made once when the type is first used, so reference comparison against
	/// them is reliable.
	/// </summary>
	static ImapAuthenticationType()
	{
		g_Plain = new ImapAuthenticationType(new Guid("{8AA85D9a-059B-4e9a-9AC9-53FDD5FD57E7}"));
		g_Login = new ImapAuthenticationType(new Guid("{8AA85D9b-059B-4e9a-9AC9-53FDD5FD57E7}"));
		g_CramMd5 = new ImapAuthenticationType(new Guid("{8AA85D9c-059B-4e9a-9AC9-53FDD5FD57E7}"));
		g_DigestMd5 = new ImapAuthenticationType(new Guid("{8AA85D9d-059B-4e9a-9AC9-53FDD5FD57E7}"));
		g_ClearText = new ImapAuthenticationType(new Guid("{8AA85D9e-059B-4e9a-9AC9-53FDD5FD57E7}"));
		g_OAuth2 = new ImapAuthenticationType(new Guid("{8AA85D9f-059B-4e9a-9AC9-53FDD5FD57E7}"));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ImapAuthenticationType"/> class.
	/// </summary>
	/// <param name="id">The identifier of the type.</param>
	private ImapAuthenticationType(Guid id)
	{
		GuId = id;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Determines whether the specified object has the same identifier.
	/// </summary>
	public override bool Equals(object other)
	{
		// Compares by GUID, so two instances with the same identifier are equal even when they are
		// separate objects.
		if (other is ImapAuthenticationType)
		{
			return GuId == ((ImapAuthenticationType)other).GuId;
		}
		return false;
	}

	/// <summary>
	/// Returns a hash code for this instance.
	/// </summary>
	/// <returns>
	/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
	/// </returns>
	public override int GetHashCode()
	{
		return GuId.GetHashCode();
	}

	/// <summary>
	/// Returns a <see cref="T:System.String"/> that represents this instance.
	/// </summary>
	/// <returns>
	/// A <see cref="T:System.String"/> that represents this instance.
	/// </returns>
	public override string ToString()
	{
		// These checks use reference equality; an instance with none of these references, OAuth2
		// included, falls through to the generic text with its GUID.
		if (this == g_Login)
		{
			return "Login";
		}
		if (this == g_Plain)
		{
			return "Plain";
		}
		if (this == g_CramMd5)
		{
			return "CramMD5";
		}
		if (this == g_DigestMd5)
		{
			return "DigestMD5";
		}
		if (this == g_ClearText)
		{
			return "ClearText";
		}
		return "[ImapAthenticationType: " + GuId + "]";
	}
	#endregion

	#region Attribute
	/// <summary>
	/// Gets the type of the g_ login.
	/// </summary>
	/// <value>The type of the g_ login.</value>
	public static ImapAuthenticationType Login
	{
		get
		{
			return g_Login;
		}
	}

	/// <summary>
	/// Gets the type of the DigestMd5 login.
	/// </summary>
	public static ImapAuthenticationType GetDigestMd5()
	{
		return g_DigestMd5;
	}

	/// <summary>
	/// Gets the type of the g_ plain.
	/// </summary>
	public static ImapAuthenticationType GetPlain()
	{
		return g_Plain;
	}

	/// <summary>
	/// Gets the type of the g_ cram MD5.
	/// </summary>
	public static ImapAuthenticationType GetCramMd5()
	{
		return g_CramMd5;
	}
	#endregion
}
