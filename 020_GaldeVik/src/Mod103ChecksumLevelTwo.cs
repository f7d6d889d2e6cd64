/// <summary>
/// Adds nothing to Mod103ChecksumLevelOne and only forwards the data to it.
/// </summary>
internal class Mod103ChecksumLevelTwo : Mod103ChecksumLevelOne
{
	public Mod103ChecksumLevelTwo(string data)
		: base(data)
	{
	}
}
