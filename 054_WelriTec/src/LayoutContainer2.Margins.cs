// Written from its callers: the margins and paddings of the layout data (LayoutContainer2), read through IPairAccessor by LayoutBox2.
internal partial class LayoutContainer2
{
	private BorderSpacing margins;

	private BorderSpacing paddings;

	internal BorderSpacing Margins
	{
		get
		{
			if (margins == null)
			{
				margins = new BorderSpacing();
			}
			return margins;
		}
	}

	internal BorderSpacing Paddings
	{
		get
		{
			if (paddings == null)
			{
				paddings = new BorderSpacing();
			}
			return paddings;
		}
	}

	internal BorderSpacing GetMargins()
	{
		return Margins;
	}

	internal BorderSpacing GetPaddings()
	{
		return Paddings;
	}

	internal BorderSpacing GetPadding()
	{
		return Paddings;
	}

	// The pair under the names of the other renderings, matched through their twins: paddings 10/22/ᜤ, margins
	// 11/23/ᝪ (FloatingLayoutChecker.9:15 = DocumentLayoutHelper.10:37 = FloatingLayoutChecker.10:62 GetPadding;
	// DocumentPainter.15:170 margin minus cell spacing = the border, as CellLayout.2/.4 set margins; BodyLayouter.3:58 =
	// DocumentLayouter2.3:59, PictureLayouter.SplitRunToFit:141 = FloatingPictureLayout.7.2:90). The out FloatingLayoutChecker.9/.10
	// number them 0/1; in the built layouters' numbering 0 and 1 are the flags HasFixedHeight and IsSkipped.
	internal BorderSpacing __n4fc82b26aecb47d2868c4efb()
	{
		return Margins;
	}

	internal BorderSpacing __n4a44dc15364204a80fe80e90()
	{
		return Paddings;
	}

	internal BorderSpacing __n785f3ec7eb32f30b90cd0fcf()
	{
		return Paddings;
	}

	internal BorderSpacing __n535fa30d7e25dd8a49f15367()
	{
		return Margins;
	}

	internal BorderSpacing ᝪ()
	{
		return Margins;
	}

	internal BorderSpacing ᜤ()
	{
		return Paddings;
	}

	FrameSpacing IPairAccessor.First()
	{
		return Paddings;
	}

	FrameSpacing IPairAccessor.Second()
	{
		return Margins;
	}
}
