/// <summary>
/// Holds eleven unsigned words, all set to zero by the constructor, and an array of HashBlock that
/// the constructor leaves null.
/// </summary>
internal class HashState
{
	public uint Word0;

	public uint Word1;

	public uint Word2;

	public uint Word3;

	public uint Word4;

	public uint Word5;

	public uint Word6;

	public uint Word7;

	public uint Word8;

	public uint Word9;

	public uint Word10;

	public HashBlock[] Blocks;

	public HashState()
	{
		Word0 = (Word1 = 0u);
		Word2 = (Word3 = 0u);
		Word4 = (Word5 = 0u);
		Word6 = (Word7 = 0u);
		Word8 = 0u;
		Word9 = 0u;
		Word10 = 0u;
	}
}
