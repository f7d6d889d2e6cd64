namespace LanvoDex.Security
{
	/// <summary>
	/// Two signature info kinds: SignInformation is 0 and DigitalSigner is 1.
	/// </summary>
	public enum SignInfoType
	{
		SignInformation,
		DigitalSigner
	}
}
