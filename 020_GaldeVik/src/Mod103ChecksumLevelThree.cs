/// <summary>
/// Adds nothing to Mod103ChecksumLevelTwo and only forwards the data to it.
/// </summary>
internal class Mod103ChecksumLevelThree : Mod103ChecksumLevelTwo
{
	public Mod103ChecksumLevelThree(string data)
		: base(data)
	{
	}
}
