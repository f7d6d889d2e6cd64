/*
 * Sorts the actions, runs each against an ImageEditor built on the target brush together with the
 * detected image format and the context's axis, and then flushes. The resulting PNG bytes go to
 * target.rwk. When there are no actions, target.rwk is called with no argument.
 */
using System.Collections;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class ImageExporter : IElementVisitor
{
	public void __n5feceb66ffc86f38d952786c(TextureBrush2 target, StyleContext context, ArrayList actions)
	{
		ICollection collection = SortedListBuilder.BuildSortedValues(actions);
		if (collection.Count == 0)
		{
			target.rwk();
			return;
		}
		FileFormat fileFormat = ImageFormatHelper.DetectFormat(target.rwj());
		ChartAxis2 axis = context.alab();
		ImageEditor editor = new ImageEditor(target);
		try
		{
			foreach (ActionResult current in collection)
			{
				current.__n6b86b273ff34fce19d6b804e(editor, fileFormat, axis);
			}
			// Without this Flush, any adjustment an action left in RenderState would be missing
			// from the PNG.
			editor.Flush();
			target.rwk(editor.ToPngBytes());
		}
		finally
		{
			if (editor != null)
			{
				editor.Dispose();
			}
		}
	}
}
