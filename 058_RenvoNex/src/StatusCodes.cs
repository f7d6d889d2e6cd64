/// <summary>
/// StatusCodes holds 137 ushort constants, and each one equals the number in its name. Together
/// they cover every value from 0 to 136 exactly once, so no two constants share a value. They are
/// declared in no numeric order, so neither the declaration position nor a neighbouring constant
/// tells you anything about a value. Because the values are distinct, any set of them can serve
/// together as switch case labels.
/// </summary>
internal class StatusCodes
{
	internal const ushort Code29 = 29;

	internal const ushort Code100 = 100;

	internal const ushort Code54 = 54;

	internal const ushort Code7 = 7;

	internal const ushort Code46 = 46;

	internal const ushort Code31 = 31;

	internal const ushort Code58 = 58;

	internal const ushort Code107 = 107;

	internal const ushort Code43 = 43;

	internal const ushort Code38 = 38;

	internal const ushort Code82 = 82;

	internal const ushort Code93 = 93;

	internal const ushort Code41 = 41;

	internal const ushort Code113 = 113;

	internal const ushort Code69 = 69;

	internal const ushort Code39 = 39;

	internal const ushort Code124 = 124;

	internal const ushort Code73 = 73;

	internal const ushort Code5 = 5;

	internal const ushort Code79 = 79;

	internal const ushort Code22 = 22;

	internal const ushort Code88 = 88;

	internal const ushort Code84 = 84;

	internal const ushort Code8 = 8;

	internal const ushort Code115 = 115;

	internal const ushort Code15 = 15;

	internal const ushort Code112 = 112;

	internal const ushort Code21 = 21;

	internal const ushort Code62 = 62;

	internal const ushort Code56 = 56;

	internal const ushort Code61 = 61;

	internal const ushort Code98 = 98;

	internal const ushort Code55 = 55;

	internal const ushort Code106 = 106;

	internal const ushort Code26 = 26;

	internal const ushort Code64 = 64;

	internal const ushort Code13 = 13;

	internal const ushort Code118 = 118;

	internal const ushort Code2 = 2;

	internal const ushort Code65 = 65;

	internal const ushort Code128 = 128;

	internal const ushort Code47 = 47;

	internal const ushort Code30 = 30;

	internal const ushort Code34 = 34;

	internal const ushort Code45 = 45;

	internal const ushort Code51 = 51;

	internal const ushort Code120 = 120;

	internal const ushort Code68 = 68;

	internal const ushort Code125 = 125;

	internal const ushort Code77 = 77;

	internal const ushort Code90 = 90;

	internal const ushort Code131 = 131;

	internal const ushort Code11 = 11;

	internal const ushort Code127 = 127;

	internal const ushort Code85 = 85;

	internal const ushort Code66 = 66;

	internal const ushort Code9 = 9;

	internal const ushort Code135 = 135;

	internal const ushort Code101 = 101;

	internal const ushort Code89 = 89;

	internal const ushort Code122 = 122;

	internal const ushort Code33 = 33;

	internal const ushort Code10 = 10;

	internal const ushort Code116 = 116;

	internal const ushort Code71 = 71;

	internal const ushort Code67 = 67;

	internal const ushort Code60 = 60;

	internal const ushort Code136 = 136;

	internal const ushort Code86 = 86;

	internal const ushort Code130 = 130;

	internal const ushort Code74 = 74;

	internal const ushort Code114 = 114;

	internal const ushort Code49 = 49;

	internal const ushort Code91 = 91;

	internal const ushort Code75 = 75;

	internal const ushort Code3 = 3;

	internal const ushort Code99 = 99;

	internal const ushort Code111 = 111;

	internal const ushort Code72 = 72;

	internal const ushort Code70 = 70;

	internal const ushort Code81 = 81;

	internal const ushort Code59 = 59;

	internal const ushort Code110 = 110;

	internal const ushort Code44 = 44;

	internal const ushort Code108 = 108;

	internal const ushort Code132 = 132;

	internal const ushort Code57 = 57;

	internal const ushort Code133 = 133;

	internal const ushort Code78 = 78;

	internal const ushort Code25 = 25;

	internal const ushort Code16 = 16;

	internal const ushort Code50 = 50;

	internal const ushort Code63 = 63;

	internal const ushort Code80 = 80;

	internal const ushort Code24 = 24;

	internal const ushort Code126 = 126;

	internal const ushort Code27 = 27;

	internal const ushort Code134 = 134;

	internal const ushort Code12 = 12;

	internal const ushort Code32 = 32;

	internal const ushort Code117 = 117;

	internal const ushort Code6 = 6;

	internal const ushort Code123 = 123;

	internal const ushort Code104 = 104;

	internal const ushort Code103 = 103;

	internal const ushort Code53 = 53;

	internal const ushort Code1 = 1;

	internal const ushort Code97 = 97;

	internal const ushort Code19 = 19;

	internal const ushort Code18 = 18;

	internal const ushort Code92 = 92;

	internal const ushort Code42 = 42;

	internal const ushort Code37 = 37;

	internal const ushort Code102 = 102;

	internal const ushort Code94 = 94;

	internal const ushort Code14 = 14;

	internal const ushort Code119 = 119;

	internal const ushort Code95 = 95;

	internal const ushort Code121 = 121;

	internal const ushort Code4 = 4;

	internal const ushort Code105 = 105;

	internal const ushort Code20 = 20;

	internal const ushort Code87 = 87;

	internal const ushort Code0 = 0;

	internal const ushort Code52 = 52;

	internal const ushort Code96 = 96;

	internal const ushort Code28 = 28;

	internal const ushort Code35 = 35;

	internal const ushort Code48 = 48;

	internal const ushort Code40 = 40;

	internal const ushort Code23 = 23;

	internal const ushort Code83 = 83;

	internal const ushort Code76 = 76;

	internal const ushort Code129 = 129;

	internal const ushort Code17 = 17;

	internal const ushort Code109 = 109;

	internal const ushort Code36 = 36;
}
