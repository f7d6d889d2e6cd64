/// <summary>
/// TokenCodes2 holds 54 ushort constants covering every value from 0 to 51. Code1Alt repeats
/// Code1's value of 1, and Code16Alt repeats Code16's value of 16; every other constant has a value
/// of its own equal to the number in its name. Because of those two pairs, a switch cannot use both
/// members of a pair as case labels, since C# rejects duplicate case values. Likewise, comparing
/// against either name of a pair matches the same value.
/// </summary>
internal class TokenCodes2
{
	internal const ushort Code19 = 19;

	internal const ushort Code25 = 25;

	internal const ushort Code2 = 2;

	internal const ushort Code40 = 40;

	internal const ushort Code38 = 38;

	internal const ushort Code39 = 39;

	internal const ushort Code31 = 31;

	internal const ushort Code35 = 35;

	internal const ushort Code9 = 9;

	internal const ushort Code1 = 1;

	internal const ushort Code24 = 24;

	internal const ushort Code1Alt = 1;

	internal const ushort Code10 = 10;

	internal const ushort Code14 = 14;

	internal const ushort Code15 = 15;

	internal const ushort Code18 = 18;

	internal const ushort Code20 = 20;

	internal const ushort Code22 = 22;

	internal const ushort Code21 = 21;

	internal const ushort Code37 = 37;

	internal const ushort Code48 = 48;

	internal const ushort Code47 = 47;

	internal const ushort Code46 = 46;

	internal const ushort Code49 = 49;

	internal const ushort Code3 = 3;

	internal const ushort Code17 = 17;

	internal const ushort Code16 = 16;

	internal const ushort Code28 = 28;

	internal const ushort Code32 = 32;

	internal const ushort Code41 = 41;

	internal const ushort Code43 = 43;

	internal const ushort Code42 = 42;

	internal const ushort Code51 = 51;

	internal const ushort Code16Alt = 16;

	internal const ushort Code13 = 13;

	internal const ushort Code0 = 0;

	internal const ushort Code44 = 44;

	internal const ushort Code45 = 45;

	internal const ushort Code12 = 12;

	internal const ushort Code27 = 27;

	internal const ushort Code29 = 29;

	internal const ushort Code33 = 33;

	internal const ushort Code11 = 11;

	internal const ushort Code8 = 8;

	internal const ushort Code7 = 7;

	internal const ushort Code5 = 5;

	internal const ushort Code6 = 6;

	internal const ushort Code50 = 50;

	internal const ushort Code23 = 23;

	internal const ushort Code30 = 30;

	internal const ushort Code34 = 34;

	internal const ushort Code4 = 4;

	internal const ushort Code26 = 26;

	internal const ushort Code36 = 36;
}
