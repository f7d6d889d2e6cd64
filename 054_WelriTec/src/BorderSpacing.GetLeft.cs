// Written from its callers: the side readers and writers the layouters and renderings call on the four-side spacing (margins, paddings) of the layout data.
internal partial class BorderSpacing
{
	internal double GetLeft()
	{
		return left;
	}

	internal double GetTop()
	{
		return top;
	}

	internal double GetRight()
	{
		return right;
	}

	internal double GetBottom()
	{
		return bottom;
	}

	// Names of the sides in the renderings that read them as fyu/fyv/fyw/fyx (FloatingLayoutChecker.9, BodyLayouter.3),
	// ucp/ucq/ucr/ucs (DocumentLayoutHelper.11, TableLayoutEngine), ude/udf/udg/udh (DocumentPainter.15, PictureLayouter) and qed/qeg/qei/qej (LayoutBox2, DocumentLayouter2).
	internal double fyu()
	{
		return left;
	}

	internal double fyv()
	{
		return right;
	}

	internal double fyw()
	{
		return top;
	}

	internal double fyx()
	{
		return bottom;
	}

	internal double ucp()
	{
		return left;
	}

	internal double ucq()
	{
		return right;
	}

	internal double ucr()
	{
		return top;
	}

	internal double ucs()
	{
		return bottom;
	}

	internal double qed()
	{
		return left;
	}

	internal double qeg()
	{
		return top;
	}

	internal double qei()
	{
		return right;
	}

	internal double qej()
	{
		return bottom;
	}

	internal double ude()
	{
		return left;
	}

	internal double udf()
	{
		return right;
	}

	internal double udg()
	{
		return top;
	}

	internal double udh()
	{
		return bottom;
	}

	internal double GetVerticalSpace()
	{
		return top + bottom;
	}

	// Setters in the order CellLayout.2 writes them: left, top, right, bottom.
	internal void ᜂ(double value)
	{
		left = value;
	}

	internal void ᜁ(double value)
	{
		top = value;
	}

	internal void ᜃ(double value)
	{
		right = value;
	}

	internal void ᜀ(double value)
	{
		bottom = value;
	}
}
