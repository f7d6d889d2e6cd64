/// <summary>
/// Names the integers 0, 1 and 2 as writable static fields.
/// </summary>
internal class SmallIndexes
{
	internal static int Zero = 0;

	internal static int One = 1;

	internal static int Two = 2;
}
