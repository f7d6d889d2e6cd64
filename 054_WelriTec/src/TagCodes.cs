/// <summary>
/// Groups nineteen integer constants, TagSlot1 through TagSlot19, each equal to its own suffix
/// number; the private constructor blocks instances, so the values serve only as compile-time
/// constants.
/// </summary>
internal class TagCodes
{
	public const int TagSlot1 = 1;

	public const int TagSlot2 = 2;

	public const int TagSlot3 = 3;

	public const int TagSlot4 = 4;

	public const int TagSlot5 = 5;

	public const int TagSlot6 = 6;

	public const int TagSlot7 = 7;

	public const int TagSlot8 = 8;

	public const int TagSlot9 = 9;

	public const int TagSlot10 = 10;

	public const int TagSlot11 = 11;

	public const int TagSlot12 = 12;

	public const int TagSlot13 = 13;

	public const int TagSlot14 = 14;

	public const int TagSlot15 = 15;

	public const int TagSlot16 = 16;

	public const int TagSlot17 = 17;

	public const int TagSlot18 = 18;

	public const int TagSlot19 = 19;

	private TagCodes()
	{
	}
}
