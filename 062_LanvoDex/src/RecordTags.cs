/// <summary>
/// Holds integer constants for record tags and character codes; each TagN equals its own suffix,
/// and there are no constants for 11 to 14 and other gaps.
/// </summary>
internal static class RecordTags
{
	/// <summary>
	/// Header is an int rather than a short, though it has the same value 4 as Tag4.
	/// </summary>
	internal const int Header = 4;
	internal const short Tag1 = 1;
	internal const short Tag2 = 2;
	internal const short Tag3 = 3;
	internal const short Tag4 = 4;
	internal const short Tag5 = 5;
	internal const short Tag6 = 6;
	internal const short Tag7 = 7;
	internal const short Tag8 = 8;
	internal const short Tag9 = 9;
	internal const short Tag10 = 10;
	internal const short Tag15 = 15;
	internal const short Tag16 = 16;
	internal const short Tag17 = 17;
	internal const short Tag18 = 18;
	internal const short Tag19 = 19;
	internal const short Tag20 = 20;
	internal const short Tag22 = 22;
	internal const short Tag23 = 23;
	internal const short Tag24 = 24;
	internal const short Tag25 = 25;
	internal const short Tag26 = 26;
	internal const short Tag31 = 31;
	internal const short Tag32 = 32;
	internal const short Tag33 = 33;
	internal const short Tag34 = 34;
	internal const short Tag35 = 35;
	internal const short Tag36 = 36;
	internal const short Tag37 = 37;
	internal const short Tag39 = 39;
	internal const short Tag40 = 40;
	internal const short Tag41 = 41;
	internal const short Tag44 = 44;
	internal const short Tag46 = 46;
	internal const short Tag49 = 49;
	/// <summary>
	/// Zero and ZeroAlt are both 0, so one switch cannot use them as separate case labels.
	/// </summary>
	public const short Zero = 0;
	public const short ZeroAlt = 0;
	public const short CodeA = 65;
	public const short CodeB = 66;
	public const short CodeMax = 127;
}
