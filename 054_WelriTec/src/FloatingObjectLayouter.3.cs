/*
 * Finds the Section under a document's layout item and measures paragraph bounds around floating
 * items by delegating to GetWrappedBounds.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class FloatingObjectLayouter : LayoutBase2
{
    private Section GetFirstSection(LayoutItem item, ref DocumentElement2 element)
	{
		// Only the first child is examined; no children or a non-Document owner falls through to
		// the wrapper checks.
		bool flag = item.Owner() is WelriTec.Document && item.Children().Count > 0 && item.Children().ivk(0).Owner() is Section;
		if (flag)
		{
			element = item.Children().ivk(0).Owner();
			return item.Children().ivk(0).Owner() as Section;
		}
		// The owner may instead be an ElementWrapper whose crh() result is a Document.
		ElementWrapper wrapper = item.Owner() as ElementWrapper;
		bool flag2 = wrapper != null && wrapper.crh() is WelriTec.Document && item.Children().Count > 0;
		if (flag2)
		{
			ElementWrapper childWrapper = item.Children().ivk(0).Owner() as ElementWrapper;
			bool flag3 = childWrapper != null && childWrapper.crh() is Section;
			if (flag3)
			{
				// element gets the wrapper, while the Section returned is the one taken from
				// crh(), so the two differ.
				element = item.Children().ivk(0).Owner();
				return childWrapper.crh() as Section;
			}
			bool flag4 = item.Children().ivk(0).Owner() is Section;
			if (flag4)
			{
				element = item.Children().ivk(0).Owner();
				return item.Children().ivk(0).Owner() as Section;
			}
		}
		// On a null return, element keeps its incoming value.
		return null;
	}
    internal RectangleF MeasureParagraphBounds(FloatingItem floatingItem, RectangleF bounds, RectangleF clientBounds, Paragraph paragraph, bool isInline, float offset)
	{
		// The last argument is always zero.
		return this.GetWrappedBounds(floatingItem, bounds, clientBounds, paragraph, isInline, offset, 0f);
	}
    private RectangleF MeasureParagraphBounds(FloatingItem floatingItem, RectangleF bounds, RectangleF clientBounds, float offset)
	{
		// No paragraph is passed, and isInline is false.
		return this.MeasureParagraphBounds(floatingItem, bounds, clientBounds, null, false, offset);
	}
}
