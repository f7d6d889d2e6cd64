/// <summary>
/// Has one method that ignores both of its arguments and does nothing.
/// </summary>
internal class NoOpHelper
{
	private NoOpHelper()
	{
	}

	internal static void NoOp(DocumentImporter importer, sprΎ context)
	{
	}
}
