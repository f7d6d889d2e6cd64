/// <summary>
/// Named byte constants. Each name repeats its own value, so a name says nothing about the value's
/// use; check the callers before reordering or changing any.
/// </summary>
internal class ProtocolCodes
{
	internal const byte Code6 = 6;

	internal const byte Code4 = 4;

	internal const byte Code2 = 2;

	internal const byte Code3 = 3;

	internal const byte Code5 = 5;

	internal const byte Code120 = 120;

	internal const byte Code118 = 118;

	internal const byte Code0 = 0;

	internal const byte Code117 = 117;

	internal const byte Code1 = 1;

	internal const byte Code119 = 119;

	internal const byte Code8 = 8;

	internal const byte Code9 = 9;

	internal const byte Code10 = 10;

	internal const byte Code11 = 11;

	internal const byte Code12 = 12;

	internal const byte Code13 = 13;

	internal const byte Code14 = 14;

	internal const byte Code15 = 15;

	internal const byte Code16 = 16;

	internal const byte Code17 = 17;

	internal const byte Code18 = 18;

	internal const byte Code19 = 19;

	internal const byte Code20 = 20;

	internal const byte Code21 = 21;

	internal const byte Code22 = 22;

	internal const byte Code23 = 23;

	internal const byte Code24 = 24;

	internal const byte Code25 = 25;

	internal const byte Code26 = 26;

	internal const byte Code27 = 27;

	internal const byte Code28 = 28;

	internal const byte Code29 = 29;

	internal const byte Code30 = 30;

	internal const byte Code31 = 31;

	internal const byte Code32 = 32;

	internal const byte Code33 = 33;

	internal const byte Code34 = 34;

	internal const byte Code35 = 35;

	internal const byte Code36 = 36;

	internal const byte Code37 = 37;

	internal const byte Code38 = 38;

	internal const byte Code39 = 39;

	internal const byte Code40 = 40;

	internal const byte Code41 = 41;

	internal const byte Code42 = 42;

	internal const byte Code43 = 43;

	internal const byte Code44 = 44;

	internal const byte Code45 = 45;

	internal const byte Code46 = 46;

	internal const byte Code47 = 47;

	internal const byte Code48 = 48;

	internal const byte Code49 = 49;

	internal const byte Code50 = 50;

	internal const byte Code51 = 51;

	internal const byte Code52 = 52;

	internal const byte Code53 = 53;

	internal const byte Code54 = 54;

	internal const byte Code55 = 55;

	internal const byte Code56 = 56;

	internal const byte Code57 = 57;

	internal const byte Code58 = 58;

	internal const byte Code59 = 59;

	internal const byte Code60 = 60;

	internal const byte Code61 = 61;

	internal const byte Code62 = 62;

	internal const byte Code63 = 63;

	internal const byte Code64 = 64;

	internal const byte Code65 = 65;

	internal const byte Code66 = 66;

	internal const byte Code67 = 67;

	internal const byte Code68 = 68;

	internal const byte Code69 = 69;

	internal const byte Code70 = 70;

	internal const byte Code71 = 71;

	internal const byte Code72 = 72;

	internal const byte Code73 = 73;

	internal const byte Code74 = 74;

	internal const byte Code75 = 75;

	internal const byte Code76 = 76;

	internal const byte Code77 = 77;

	internal const byte Code78 = 78;

	internal const byte Code79 = 79;

	internal const byte Code80 = 80;

	internal const byte Code81 = 81;

	internal const byte Code82 = 82;

	internal const byte Code83 = 83;

	internal const byte Code84 = 84;

	internal const byte Code85 = 85;

	internal const byte Code86 = 86;

	internal const byte Code87 = 87;

	internal const byte Code88 = 88;

	internal const byte Code89 = 89;

	internal const byte Code90 = 90;

	internal const byte Code91 = 91;

	internal const byte Code92 = 92;

	internal const byte Code93 = 93;

	internal const byte Code94 = 94;

	internal const byte Code95 = 95;

	internal const byte Code96 = 96;

	internal const byte Code97 = 97;

	internal const byte Code98 = 98;

	internal const byte Code99 = 99;

	internal const byte Code100 = 100;

	internal const byte Code101 = 101;

	internal const byte Code102 = 102;

	internal const byte Code103 = 103;

	internal const byte Code104 = 104;

	internal const byte Code105 = 105;

	internal const byte Code106 = 106;

	internal const byte Code107 = 107;

	internal const byte Code108 = 108;

	internal const byte Code109 = 109;

	internal const byte Code110 = 110;

	internal const byte Code111 = 111;

	internal const byte Code112 = 112;

	internal const byte Code7 = 7;

	internal const byte Code113 = 113;

	internal const byte Code114 = 114;

	internal const byte Code116 = 116;

	internal const byte Code115 = 115;
}
