/*
 * Collects outlines by appending split strokes to the list and, when isMerged is set, passing only
 * the newly added entries through ClosePathFixer.smethod_0.
 */
using System.Collections;

internal class PathConverter : PathEntry
{
	internal PathConverter(spr䟞 path, PathElementFactoryContext context) : base(path, context)
	{
	}

	protected override void CollectOutline(ArrayList outlines, spr䟞 inputGeom)
	{
		int count = outlines.Count;
		DashedStrokeSplitter.AddSplitStroke(outlines, inputGeom);
		if (isMerged)
		{
			for (int i = count; i < outlines.Count; i++)
			{
				outlines[i] = ClosePathFixer.smethod_0((spr䟞)outlines[i]);
			}
		}
	}
}
