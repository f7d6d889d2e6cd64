/// <summary>
/// Three logging methods that accept any arguments and do nothing.
/// </summary>
internal class Diagnostics
{
	internal static void Trace(params object[] A_0)
	{
	}

	internal static void Debug(params object[] A_0)
	{
	}

	internal static void Info(params object[] A_0)
	{
	}
}
