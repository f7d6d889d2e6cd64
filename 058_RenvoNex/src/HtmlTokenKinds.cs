/// <summary>
/// Holds 54 ushort constants whose values span 0 to 51. Each value appears once except 1 and 16,
/// which each belong to two names, so comparing a kind against these constants cannot tell those
/// pairs apart.
/// </summary>
internal class HtmlTokenKinds
{
	internal const ushort Kind19 = 19;

	internal const ushort Kind25 = 25;

	internal const ushort Kind2 = 2;

	internal const ushort Kind40 = 40;

	internal const ushort Kind38 = 38;

	internal const ushort Kind39 = 39;

	internal const ushort Kind31 = 31;

	internal const ushort Kind35 = 35;

	internal const ushort Kind9 = 9;

	internal const ushort Kind1 = 1;

	internal const ushort Kind24 = 24;

	/// <summary>
	/// Kind1Alt equals Kind1, so a switch using both as case labels would not compile, and equality
	/// tests treat them as one kind.
	/// </summary>
	internal const ushort Kind1Alt = 1;

	internal const ushort Kind10 = 10;

	internal const ushort Kind14 = 14;

	internal const ushort Kind15 = 15;

	internal const ushort Kind18 = 18;

	internal const ushort Kind20 = 20;

	internal const ushort Kind22 = 22;

	internal const ushort Kind21 = 21;

	internal const ushort Kind37 = 37;

	internal const ushort Kind48 = 48;

	internal const ushort Kind47 = 47;

	internal const ushort Kind46 = 46;

	internal const ushort Kind49 = 49;

	internal const ushort Kind3 = 3;

	internal const ushort Kind17 = 17;

	internal const ushort Kind16 = 16;

	internal const ushort Kind28 = 28;

	internal const ushort Kind32 = 32;

	internal const ushort Kind41 = 41;

	internal const ushort Kind43 = 43;

	internal const ushort Kind42 = 42;

	internal const ushort Kind51 = 51;

	/// <summary>
	/// Kind16Alt equals Kind16 in the same way. Renumbering either one separates them but changes
	/// every comparison compiled against it.
	/// </summary>
	internal const ushort Kind16Alt = 16;

	internal const ushort Kind13 = 13;

	internal const ushort Kind0 = 0;

	internal const ushort Kind44 = 44;

	internal const ushort Kind45 = 45;

	internal const ushort Kind12 = 12;

	internal const ushort Kind27 = 27;

	internal const ushort Kind29 = 29;

	internal const ushort Kind33 = 33;

	internal const ushort Kind11 = 11;

	internal const ushort Kind8 = 8;

	internal const ushort Kind7 = 7;

	internal const ushort Kind5 = 5;

	internal const ushort Kind6 = 6;

	internal const ushort Kind50 = 50;

	internal const ushort Kind23 = 23;

	internal const ushort Kind30 = 30;

	internal const ushort Kind34 = 34;

	internal const ushort Kind4 = 4;

	internal const ushort Kind26 = 26;

	internal const ushort Kind36 = 36;
}
