/// <summary>
/// Names the integers 0 through 11 as static fields, Index0 to Index11, each equal to its suffix;
/// they are writable, not constants.
/// </summary>
internal class OrdinalIndexes
{
	internal static int Index0 = 0;

	internal static int Index1 = 1;

	internal static int Index2 = 2;

	internal static int Index3 = 3;

	internal static int Index4 = 4;

	internal static int Index5 = 5;

	internal static int Index6 = 6;

	internal static int Index7 = 7;

	internal static int Index8 = 8;

	internal static int Index9 = 9;

	internal static int Index10 = 10;

	internal static int Index11 = 11;
}
