/// <summary>
/// Holds 137 ushort constants named Kind0 to Kind136, where each name's number equals its value, so
/// together they cover every integer from 0 to 136 exactly once with no gaps or repeats. They are
/// listed out of numeric order, so a value is found by its name rather than by its position. Being
/// const, each value is copied into the code that uses it when that code is compiled.
/// </summary>
internal class CssTokenKinds
{
	/// <summary>
	/// Declaration order has no effect on the values, so moving or sorting these lines changes
	/// nothing. Editing a value changes every comparison compiled against it, and any new value
	/// from 0 to 136 would duplicate an existing member.
	/// </summary>
	internal const ushort Kind29 = 29;

	internal const ushort Kind100 = 100;

	internal const ushort Kind54 = 54;

	internal const ushort Kind7 = 7;

	internal const ushort Kind46 = 46;

	internal const ushort Kind31 = 31;

	internal const ushort Kind58 = 58;

	internal const ushort Kind107 = 107;

	internal const ushort Kind43 = 43;

	internal const ushort Kind38 = 38;

	internal const ushort Kind82 = 82;

	internal const ushort Kind93 = 93;

	internal const ushort Kind41 = 41;

	internal const ushort Kind113 = 113;

	internal const ushort Kind69 = 69;

	internal const ushort Kind39 = 39;

	internal const ushort Kind124 = 124;

	internal const ushort Kind73 = 73;

	internal const ushort Kind5 = 5;

	internal const ushort Kind79 = 79;

	internal const ushort Kind22 = 22;

	internal const ushort Kind88 = 88;

	internal const ushort Kind84 = 84;

	internal const ushort Kind8 = 8;

	internal const ushort Kind115 = 115;

	internal const ushort Kind15 = 15;

	internal const ushort Kind112 = 112;

	internal const ushort Kind21 = 21;

	internal const ushort Kind62 = 62;

	internal const ushort Kind56 = 56;

	internal const ushort Kind61 = 61;

	internal const ushort Kind98 = 98;

	internal const ushort Kind55 = 55;

	internal const ushort Kind106 = 106;

	internal const ushort Kind26 = 26;

	internal const ushort Kind64 = 64;

	internal const ushort Kind13 = 13;

	internal const ushort Kind118 = 118;

	internal const ushort Kind2 = 2;

	internal const ushort Kind65 = 65;

	/// <summary>
	/// Kind128 is the first member above 127, so from here up the values no longer fit in a signed
	/// byte, though they stay well inside ushort.
	/// </summary>
	internal const ushort Kind128 = 128;

	internal const ushort Kind47 = 47;

	internal const ushort Kind30 = 30;

	internal const ushort Kind34 = 34;

	internal const ushort Kind45 = 45;

	internal const ushort Kind51 = 51;

	internal const ushort Kind120 = 120;

	internal const ushort Kind68 = 68;

	internal const ushort Kind125 = 125;

	internal const ushort Kind77 = 77;

	internal const ushort Kind90 = 90;

	internal const ushort Kind131 = 131;

	internal const ushort Kind11 = 11;

	internal const ushort Kind127 = 127;

	internal const ushort Kind85 = 85;

	internal const ushort Kind66 = 66;

	internal const ushort Kind9 = 9;

	internal const ushort Kind135 = 135;

	internal const ushort Kind101 = 101;

	internal const ushort Kind89 = 89;

	internal const ushort Kind122 = 122;

	internal const ushort Kind33 = 33;

	internal const ushort Kind10 = 10;

	internal const ushort Kind116 = 116;

	internal const ushort Kind71 = 71;

	internal const ushort Kind67 = 67;

	internal const ushort Kind60 = 60;

	/// <summary>
	/// Kind136 is the highest member. Because ushort reaches 65535, new kinds can continue from 137
	/// upward without changing the type while keeping every value unique.
	/// </summary>
	internal const ushort Kind136 = 136;

	internal const ushort Kind86 = 86;

	internal const ushort Kind130 = 130;

	internal const ushort Kind74 = 74;

	internal const ushort Kind114 = 114;

	internal const ushort Kind49 = 49;

	internal const ushort Kind91 = 91;

	internal const ushort Kind75 = 75;

	internal const ushort Kind3 = 3;

	internal const ushort Kind99 = 99;

	internal const ushort Kind111 = 111;

	internal const ushort Kind72 = 72;

	internal const ushort Kind70 = 70;

	internal const ushort Kind81 = 81;

	internal const ushort Kind59 = 59;

	internal const ushort Kind110 = 110;

	internal const ushort Kind44 = 44;

	internal const ushort Kind108 = 108;

	internal const ushort Kind132 = 132;

	internal const ushort Kind57 = 57;

	internal const ushort Kind133 = 133;

	internal const ushort Kind78 = 78;

	internal const ushort Kind25 = 25;

	internal const ushort Kind16 = 16;

	internal const ushort Kind50 = 50;

	internal const ushort Kind63 = 63;

	internal const ushort Kind80 = 80;

	internal const ushort Kind24 = 24;

	internal const ushort Kind126 = 126;

	internal const ushort Kind27 = 27;

	internal const ushort Kind134 = 134;

	internal const ushort Kind12 = 12;

	internal const ushort Kind32 = 32;

	internal const ushort Kind117 = 117;

	internal const ushort Kind6 = 6;

	internal const ushort Kind123 = 123;

	internal const ushort Kind104 = 104;

	internal const ushort Kind103 = 103;

	internal const ushort Kind53 = 53;

	/// <summary>
	/// Kind1 is next to Kind0 in value but far from it in the listing; throughout this table,
	/// neighbours by value are scattered.
	/// </summary>
	internal const ushort Kind1 = 1;

	internal const ushort Kind97 = 97;

	internal const ushort Kind19 = 19;

	internal const ushort Kind18 = 18;

	internal const ushort Kind92 = 92;

	internal const ushort Kind42 = 42;

	internal const ushort Kind37 = 37;

	internal const ushort Kind102 = 102;

	internal const ushort Kind94 = 94;

	internal const ushort Kind14 = 14;

	internal const ushort Kind119 = 119;

	internal const ushort Kind95 = 95;

	internal const ushort Kind121 = 121;

	internal const ushort Kind4 = 4;

	internal const ushort Kind105 = 105;

	internal const ushort Kind20 = 20;

	internal const ushort Kind87 = 87;

	/// <summary>
	/// Kind0 is the lowest value. With Kind136 as the highest, a table indexed directly by these
	/// values needs 137 slots, indexes 0 through 136.
	/// </summary>
	internal const ushort Kind0 = 0;

	internal const ushort Kind52 = 52;

	internal const ushort Kind96 = 96;

	internal const ushort Kind28 = 28;

	internal const ushort Kind35 = 35;

	internal const ushort Kind48 = 48;

	internal const ushort Kind40 = 40;

	internal const ushort Kind23 = 23;

	internal const ushort Kind83 = 83;

	internal const ushort Kind76 = 76;

	internal const ushort Kind129 = 129;

	internal const ushort Kind17 = 17;

	internal const ushort Kind109 = 109;

	internal const ushort Kind36 = 36;
}
