/// <summary>
/// Takes a string and ignores it, so calling it has no effect.
/// </summary>
internal class NoOpHelper
{
	public static void DoNothing(string A_0)
	{
	}
}
