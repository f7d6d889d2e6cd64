/// <summary>
/// Adds nothing to Mod103Checksum and passes the data through unchanged.
/// </summary>
internal class Mod103ChecksumAlternate : Mod103Checksum
{
	public Mod103ChecksumAlternate(string data)
		: base(data)
	{
	}
}
