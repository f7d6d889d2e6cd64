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

	FrameSpacing IPairAccessor.First()
	{
		return Paddings;
	}

	FrameSpacing IPairAccessor.Second()
	{
		return Margins;
	}
}
