internal partial class ContentParser
{
	private static int bufferLength;

	/// <summary>
	/// Runs once before the class is first used, setting the shared buffer length to 50.
	/// </summary>
	static ContentParser()
	{
		bufferLength = 50;
	}

}
