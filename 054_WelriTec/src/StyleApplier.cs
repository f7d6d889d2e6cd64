/*
 * A static-only class; its private constructor prevents instances, leaving only Apply.
 */
using WelriTec.Documents;

internal class StyleApplier
{
	private StyleApplier()
	{
	}

	internal static void Apply(RtfDocumentReader reader, CommentNode node)
	{
	}
}
