/// <summary>
/// RunPass has an empty body and does nothing with its arguments.
/// </summary>
internal class ParagraphPassRunner
{
	private ParagraphPassRunner()
	{
	}

	internal static void RunPass(RtfDocumentReader reader, FieldNode2 field)
	{
	}
}
