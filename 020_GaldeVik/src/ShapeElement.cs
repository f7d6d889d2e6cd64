/// <summary>
/// Samples pixel values along a line of an ImageProjection and turns them into a run-length row for
/// a threshold. ComputeRegion reads and caches the samples, ComputeRow splits them into runs on
/// either side of the threshold and caches the row for that threshold, and GetValue supplies a
/// threshold estimated from the same samples unless SetResolved overrides it. Render maps an item's
/// run span back to line coordinates, passes the item to the scan options and records it in the
/// builders list. Equal X means a vertical line, equal Y a horizontal one, and any other line is
/// sampled point by point.
/// </summary>
internal class ShapeElement : Document2
{
	protected internal RunArray CurrentRow;

	protected internal ByteSource ResultRegion;

	private PathBuilderList builders;

	protected internal ImageProjection Projection;

	protected internal PointEnumerator Enumerator;

	protected int StartX;

	protected int StartY;

	protected int EndX;

	protected int EndY;

	private ScanOptions2 scanOptions;

	private Border border;

	/// <summary>
	/// int.MinValue means no row has been computed yet; ComputeRow compares this with the requested
	/// threshold to reuse CurrentRow.
	/// </summary>
	private int filter = int.MinValue;

	/// <summary>
	/// Both values use int.MinValue as not set: computedValue caches the estimate and resolvedValue
	/// is what GetValue returns.
	/// </summary>
	private int computedValue = int.MinValue;

	private int resolvedValue = int.MinValue;

	private ShapeList2 shapes;

	internal Border Palette
	{
		get
		{
			return border;
		}
	}

	internal ShapeElement(int startX, int startY, int endX, int endY, ImageProjection projection, ScanOptions2 options, Border border)
	{
		Projection = projection;
		StartX = startX;
		StartY = startY;
		EndX = endX;
		EndY = endY;
		Enumerator = new PointEnumerator(new LinePoints(startX, startY, endX, endY), projection);
		// The border is stored whether or not options are given, but scanOptions only when
		// non-null, which decides whether Render does anything.
		if (options != null)
		{
			this.border = border;
			scanOptions = options;
		}
		else if (border != null)
		{
			this.border = border;
		}
		builders = new PathBuilderList();
	}

	internal override void Render(BarcodeItem item)
	{
		if (scanOptions != null)
		{
			BuildPath(item);
			scanOptions.MergeEntry(item);
			builders.Add(item);
		}
	}

	/// <summary>
	/// Offset and Span are inclusive run indices into CurrentRow. Example: runs [3,2,4], Offset 1,
	/// Span 2 on a horizontal line with StartX 10 give start 13 and length 2+4−1=5, so points
	/// (13,y), (18,y), (18,y), (13,y). A line that is neither vertical nor horizontal leaves the
	/// item's points unchanged.
	/// </summary>
	protected virtual void BuildPath(BarcodeItem item)
	{
		int start = 0;
		int length = 0;
		for (int i = 0; i < item.Offset; i++)
		{
			start += CurrentRow.GetAt(i);
		}
		// The scan starts at StartY on a vertical line and at StartX otherwise, so the run offset
		// is added to that start.
		start += StartX == EndX ? StartY : StartX;
		for (int j = item.Offset; j <= item.Span; j++)
		{
			length += CurrentRow.GetAt(j);
		}
		length--;
		if (StartX == EndX)
		{
			System.Drawing.Point point = new System.Drawing.Point(StartX, start);
			System.Drawing.Point point2 = new System.Drawing.Point(StartX, start + length);
			System.Drawing.Point point3 = new System.Drawing.Point(point2.X, point2.Y);
			System.Drawing.Point point4 = new System.Drawing.Point(point.X, point.Y);
			item.Points().Clear();
			item.Points().Add(point);
			item.Points().Add(point2);
			item.Points().Add(point3);
			item.Points().Add(point4);
		}
		else if (StartY == EndY)
		{
			System.Drawing.Point point5 = new System.Drawing.Point(start, StartY);
			System.Drawing.Point point6 = new System.Drawing.Point(start + length, StartY);
			System.Drawing.Point point7 = new System.Drawing.Point(point6.X, point6.Y);
			System.Drawing.Point point8 = new System.Drawing.Point(point5.X, point5.Y);
			item.Points().Clear();
			item.Points().Add(point5);
			item.Points().Add(point6);
			item.Points().Add(point7);
			item.Points().Add(point8);
		}
	}

	/// <summary>
	/// Coordinates stay zero, and border, scanOptions and the builders list stay null.
	/// </summary>
	internal ShapeElement(IPointEnumerator points, ImageProjection projection)
	{
		Projection = projection;
		Enumerator = new PointEnumerator(points, projection);
	}

	internal override PointSequence Sequence
	{
		get
		{
			return Enumerator;
		}
	}

	internal override PathBuilderList Builders
	{
		get
		{
			return builders;
		}
	}

	internal virtual ByteSource ComputeRegion()
	{
		if (ResultRegion != null)
		{
			return ResultRegion;
		}
		if (StartX == EndX)
		{
			// The projection's full width and height are passed, with StartX or StartY selecting
			// the line.
			ResultRegion = new RowByteSource(Projection.PixelSource, StartX, Projection.GetBounds().Width, Projection.GetBounds().Height);
		}
		else if (StartY == EndY)
		{
			ResultRegion = new ColumnByteSource(Projection.PixelSource, StartY, Projection.GetBounds().Width, Projection.GetBounds().Height);
		}
		else
		{
			SimpleByteList values = new SimpleByteList();
			// The reset makes sampling start at the first point even if the enumerator was used
			// before.
			Enumerator.Reset();
			while (Enumerator.MoveNext())
			{
				System.Drawing.Point point = Enumerator.CurrentPoint();
				values.Add(Projection.GetPixel(point.X, point.Y));
			}
			ResultRegion = new ArrayByteSource(values.ToByteArray());
		}
		return ResultRegion;
	}

	internal int Filter
	{
		get
		{
			return filter;
		}
		set
		{
			filter = value;
		}
	}

	internal override RunArray ComputeRow(int threshold)
	{
		if (CurrentRow != null && filter == threshold)
		{
			return CurrentRow;
		}
		// Raw samples go to the border only on the first computation, while filter still holds
		// int.MinValue.
		bool feedBorder = filter == int.MinValue && border != null;
		filter = threshold;
		RunArray runs = new RunArray(System.Math.Max(Projection.GetBounds().Height, Projection.GetBounds().Width));
		runs.SetAt(0, 0);
		int index = 0;
		bool dark = true;
		ByteSource source = ComputeRegion();
		int from = 0;
		int to = source.Count();
		int length = to;
		if (StartX == EndX)
		{
			from = StartY;
			to = EndY;
			length = System.Math.Abs(StartY - EndY);
		}
		else if (StartY == EndY)
		{
			from = StartX;
			to = EndX;
			length = System.Math.Abs(StartX - EndX);
		}
		if (source.Count() > from)
		{
			dark = source.GetAt(from) >= threshold;
		}
		int position = from;
		// The walk covers length + 1 positions, both ends included, stepping toward to and
		// skipping positions outside the source. Example: threshold 128 and samples 200, 210, 50,
		// 60, 220 give runs [2,2,1].
		for (int step = 0; position < source.Count() && step <= length; step++)
		{
			position = from < to ? from + step : from - step;
			if (position < 0 || position >= source.Count())
			{
				continue;
			}
			int value = source.GetAt(position);
			if (feedBorder)
			{
				border.Add(value);
			}
			if ((value >= threshold) != dark)
			{
				dark = !dark;
				runs.SetAt(++index, 0);
			}
			runs.SetAt(index, runs.GetAt(index) + 1);
		}
		CurrentRow = runs;
		return CurrentRow;
	}

	private int ComputeValue()
	{
		// If SetResolved stores int.MinValue, GetValue falls back to the cached estimate.
		if (resolvedValue == int.MinValue)
		{
			if (computedValue == int.MinValue)
			{
				computedValue = Projection.EstimateThreshold(ComputeRegion());
			}
			resolvedValue = computedValue;
		}
		return resolvedValue;
	}

	internal override void SetResolved(int value)
	{
		resolvedValue = value;
	}

	internal override int GetValue()
	{
		return ComputeValue();
	}

	internal override System.Drawing.Point Start
	{
		get
		{
			return new System.Drawing.Point(StartX, StartY);
		}
	}

	internal override ShapeList2 Shapes
	{
		get
		{
			return shapes;
		}
		set
		{
			shapes = value;
		}
	}

	internal override System.Drawing.Point End
	{
		get
		{
			return new System.Drawing.Point(EndX, EndY);
		}
	}
}
