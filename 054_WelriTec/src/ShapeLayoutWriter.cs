/*
 * Reads a shape's layout children and keeps one converted number as an offset. It then wraps the
 * shape with bookmarks through SectionLayoutHelper and passes the owner and shape to the context's
 * wwa. ApplyShapeLayout runs these steps in that order and returns the offset.
 */
using WelriTec;
using WelriTec.Fields;

internal class ShapeLayoutWriter
{
	private ShapeLayoutWriter()
	{
	}

	internal static double ApplyShapeLayout(DocumentContext4 context, DocumentObject owner, ShapeObject shape)
	{
		context.wwc((string)null);
		double result = ReadShapeOffset(context, shape);
		ApplyShapeAnchor(context, shape);
		context.wwa(owner, shape);
		return result;
	}

	private static double ReadShapeOffset(DocumentContext4 context, ShapeObject shape)
	{
		DocumentStreamReader reader = context.wwf();
		// NaN is returned when the offset element never appears. If the offset element repeats,
		// the last value wins.
		double result = double.NaN;
		while (reader.jhb())
		{
			string text = reader.jgq();
			if (text == null)
			{
				continue;
			}
			// Two other element names are skipped explicitly.
			if (text == BookmarkStart.b("", 2) || text == BookmarkStart.b("", 2))
			{
				continue;
			}
			if (text == BookmarkStart.b("", 2))
			{
				result = UnitConverter4.nts(reader.jgs());
			}
		}
		return result;
	}

	internal static void ApplyShapeAnchor(DocumentContext4 context, ShapeObject shape)
	{
		SectionLayoutHelper.WrapWithBookmarks(context, BookmarkStart.b("", 15), shape);
	}
}
