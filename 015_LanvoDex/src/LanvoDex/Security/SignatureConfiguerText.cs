namespace LanvoDex.Security
{
	/// <summary>
	/// Signature text items; each is a distinct power of two, so they can be OR-combined.
	/// </summary>
	public enum SignatureConfiguerText
	{
		Name = 1,
		Location = 2,
		DistinguishedName = 4,
		Logo = 8,
		Date = 0x10,
		Reason = 0x20,
		ContactInfo = 0x40,
		Labels = 0x80
	}
}
