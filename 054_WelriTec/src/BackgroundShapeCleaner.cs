/*
 * Reads a run of elements from the context's stream reader and passes each one whose name matches
 * a fixed key to ShapeHelper.dhj. When two or more such elements were seen, it clears the
 * document's background shape and turns its display off.
 */
using WelriTec;
using WelriTec.Fields;

internal class BackgroundShapeCleaner
{
	private BackgroundShapeCleaner()
	{
	}

	internal static void ClearBackgroundShapes(DocumentContext4 context)
	{
		int count = 0;
		DocumentStreamReader reader = context.wwf();
		while (reader.jgy(BookmarkStart.b("", 2)))
		{
			// When StyleImporter2.TryApplyDirective returns true, the element counts as handled
			// and skips the name check.
			if (StyleImporter2.TryApplyDirective(context, true))
			{
				continue;
			}
			string text = reader.jgq();
			if (text != null && text == BookmarkStart.b("", 2))
			{
				ShapeHelper.dhj(context);
				count++;
			}
			else
			{
				reader.jgy();
			}
		}
		// A single matching element leaves the background shape as it is.
		if (count > 1)
		{
			context.wwd().bjp((ShapeObject)null);
			context.wwd().ViewSetup.DisplayBackgroundShape = false;
		}
		context.wwa(true, true);
	}
}
