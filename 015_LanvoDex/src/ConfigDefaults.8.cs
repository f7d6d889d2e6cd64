/// <summary>
/// Holds a static buffer size that the static constructor sets to 50.
/// </summary>
internal class ConfigDefaults
{
	private static int bufferSize;

	static ConfigDefaults()
	{
		bufferSize = 50;
	}
}
