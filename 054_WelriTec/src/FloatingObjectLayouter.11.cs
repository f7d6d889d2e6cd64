/*
 * Tells whether a picture or shape floats in front of or behind text, and measures a layout item's
 * line height while flagging exact line spacing.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FloatingObjectLayouter : LayoutBase2
{
	private bool IsFloatingOverText(DocumentElement2 element)
	{
		DocPicture picture = element as DocPicture;
		if (picture != null)
		{
			// A picture with any other wrapping style still falls through to the shape test below.
			if (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText || picture.TextWrappingStyle == TextWrappingStyle.Behind)
			{
				return true;
			}
		}
		ShapeObject shape = element as ShapeObject;
		if (shape == null)
		{
			return false;
		}
		if (shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
		{
			return true;
		}
		return shape.TextWrappingStyle == TextWrappingStyle.Behind;
	}

	private float GetLineSpacingHeight(LayoutItem item, ref bool isExactSpacing)
	{
		float height = 0f;
		// Both values go to MeasureLineHeight by reference and may be replaced there.
		float spacing = -1f;
		LineSpacingRule lineSpacingRule = LineSpacingRule.Multiple;
		height = MeasureLineHeight(item, ref lineSpacingRule, ref spacing);
		// The flag is only ever set to true here, so otherwise the caller's value stays.
		if (lineSpacingRule == LineSpacingRule.Exactly)
		{
			isExactSpacing = true;
		}
		return height;
	}
}
