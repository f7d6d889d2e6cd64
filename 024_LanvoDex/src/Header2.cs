/// <summary>
/// Holds version, revision and flag bits, where FlagTwo and FlagTwoAlternate both equal 0x02.
/// </summary>
internal struct Header2
{
	public const int FlagTwo = 0x02;
	public const int FlagTwoAlternate = 0x02;
	public const int FlagFour = 0x04;
	public const int FlagEight = 0x08;

	public System.Int16 Version;
	public System.Int16 Revision;
	public System.UInt32 Flags;
}
