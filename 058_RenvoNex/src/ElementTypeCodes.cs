/// <summary>
/// Holds thirteen byte constants, Tag0 through Tag12, each equal to the number in its name.
/// </summary>
internal class ElementTypeCodes
{
	internal const byte Tag12 = 12;
	internal const byte Tag11 = 11;
	internal const byte Tag10 = 10;
	internal const byte Tag9 = 9;
	internal const byte Tag8 = 8;
	internal const byte Tag7 = 7;
	internal const byte Tag6 = 6;
	internal const byte Tag5 = 5;
	internal const byte Tag4 = 4;
	internal const byte Tag3 = 3;
	internal const byte Tag2 = 2;
	internal const byte Tag0 = 0;
	internal const byte Tag1 = 1;
}
