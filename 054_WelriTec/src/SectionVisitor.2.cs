/*
 * Fetches the section entry at the index and, when its acdl value is present, passes it with acdn
 * through context.xmj().
 */
using WelriTec;

internal class SectionVisitor: NodeVisitor
{
	protected override void Visit(DocumentContext5 context, int index)
	{
		int key = 9;
		PageLayoutGroup group = context.tgg();
		SectionEntry entry = (SectionEntry)group.acdv().dme(index);
		if (entry.acdl() == null)
		{
			return;
		}
		// A particular acdl value also sets a flag on the context through xmd.
		if (entry.acdl() == BookmarkStart.b("", key))
		{
			context.xmd(true);
		}
		context.xmj().__n5feceb66ffc86f38d952786c(entry.acdl(), entry.acdn());
	}
}
