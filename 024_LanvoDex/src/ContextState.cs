/// <summary>
/// Holds six 32-bit words, four three-element working arrays and an array of spr8653 entries; the
/// constructor zeroes the words and leaves Entries null.
/// </summary>
internal class ContextState
{
	public uint FirstWord;

	public uint SecondWord;

	public uint ThirdWord;

	public uint FourthWord;

	public uint FifthWord;

	public uint SixthWord;

	public uint[] WorkingA = new uint[3];

	public uint[] WorkingB = new uint[3];

	public uint[] WorkingC = new uint[3];

	public uint[] WorkingD = new uint[3];

	public spr8653[] Entries;

	public ContextState()
	{
		FirstWord = 0u;
		SecondWord = 0u;
		ThirdWord = FourthWord = FifthWord = SixthWord = 0u;
		Entries = null;
	}
}
