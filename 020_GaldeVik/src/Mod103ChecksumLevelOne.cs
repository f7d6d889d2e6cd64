/// <summary>
/// Adds nothing to Mod103Checksum and passes the data through unchanged.
/// </summary>
internal class Mod103ChecksumLevelOne : Mod103Checksum
{
	public Mod103ChecksumLevelOne(string data)
		: base(data)
	{
	}
}
