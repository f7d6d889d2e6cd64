/// <summary>
/// Its static constructor only runs when initialized is first read.
/// </summary>
internal static class Startup
{
	static Startup()
	{
	}

	internal static bool initialized = true;
}
