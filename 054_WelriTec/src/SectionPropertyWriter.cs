/// <summary>
/// doc
/// </summary>
internal class SectionPropertyWriter
{
	/// <summary>
	/// The private constructor keeps the class from being instantiated.
	/// </summary>
	private SectionPropertyWriter()
	{
	}

	internal static void ApplySectionProperties(DocumentContext3 context, ParagraphElement paragraph)
	{
	}
}
