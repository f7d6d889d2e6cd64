/// <summary>
/// Holds a fixed run row built from an int array at construction rather than measured from pixels,
/// plus four corner points and a scale value set from outside. ComputeRow returns that same row for
/// any threshold, and BuildPath writes the corners into an item instead of deriving points from
/// runs.
/// </summary>
internal class BoundsShape : ShapeElement
{
	protected System.Drawing.Point TopLeftCorner;

	protected System.Drawing.Point TopRightCorner;

	protected System.Drawing.Point BottomRightCorner;

	protected System.Drawing.Point BottomLeftCorner;

	/// <summary>
	/// Stays -1 until the Scale setter assigns it.
	/// </summary>
	protected int ScaleValue = -1;

	internal BoundsShape(int startX, int startY, int endX, int endY, ImageProjection projection, ScanOptions2 options, Border border, int[] values)
		: base(startX, startY, endX, endY, projection, options, border)
	{
		CurrentRow = BuildRuns(values);
	}

	/// <summary>
	/// Each run counts consecutive equal values. If the first value is below GetValue's 127 and the
	/// values change at least once, a placeholder run goes first and is later set to five times the
	/// widest following run. Example: {0,0,255,255,255,0} gives [1,2,3,1]; the head becomes 5×3=15,
	/// and since the count 4 is even the tail becomes 5×max(15,2,3)=75, giving [15,2,3,75].
	/// </summary>
	private RunArray BuildRuns(int[] values)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		int runStart = 0;
		bool changed = false;
		bool padded = false;
		for (int i = 1; i < values.Length; i++)
		{
			if (values[i] != values[i - 1])
			{
				if (!changed && values[0] < GetValue())
				{
					arrayList.Add(1);
					padded = true;
				}
				changed = true;
				arrayList.Add(i - runStart);
				runStart = i;
			}
		}
		arrayList.Add(values.Length - runStart);
		if (padded)
		{
			int widest = int.MinValue;
			int limit = arrayList.Count >= 6 ? 5 : arrayList.Count;
			for (int j = 1; j < limit; j++)
			{
				if (widest < (int)arrayList[j])
				{
					widest = (int)arrayList[j];
				}
			}
			arrayList[0] = widest * 5;
		}
		if (arrayList.Count % 2 == 0)
		{
			int widest = int.MinValue;
			// The scan covers the window − 1 entries before the last, so on short lists it
			// includes the already widened first entry.
			int window = arrayList.Count >= 6 ? 5 : arrayList.Count;
			for (int k = arrayList.Count - window; k < arrayList.Count - 1; k++)
			{
				if (widest < (int)arrayList[k])
				{
					widest = (int)arrayList[k];
				}
			}
			arrayList[arrayList.Count - 1] = widest * 5;
		}
		RunArray runs = new RunArray(arrayList.Count);
		for (int l = 0; l < arrayList.Count; l++)
		{
			runs.SetAt(l, (int)arrayList[l]);
		}
		return runs;
	}

	internal override int GetValue()
	{
		return 127;
	}

	internal override RunArray ComputeRow(int threshold)
	{
		return CurrentRow;
	}

	public System.Drawing.Point TopLeft
	{
		get
		{
			return TopLeftCorner;
		}
		set
		{
			TopLeftCorner = value;
		}
	}

	public System.Drawing.Point TopRight
	{
		get
		{
			return TopRightCorner;
		}
		set
		{
			TopRightCorner = value;
		}
	}

	public System.Drawing.Point BottomRight
	{
		get
		{
			return BottomRightCorner;
		}
		set
		{
			BottomRightCorner = value;
		}
	}

	public System.Drawing.Point BottomLeft
	{
		get
		{
			return BottomLeftCorner;
		}
		set
		{
			BottomLeftCorner = value;
		}
	}

	public int Scale
	{
		get
		{
			return ScaleValue;
		}
		set
		{
			ScaleValue = value;
		}
	}

	protected override void BuildPath(BarcodeItem item)
	{
		// Corners go in the order top-left, top-right, bottom-left, bottom-right; any corner never
		// set is (0,0).
		item.Points().Clear();
		item.Points().Add(TopLeft);
		item.Points().Add(TopRight);
		item.Points().Add(BottomLeft);
		item.Points().Add(BottomRight);
	}
}
