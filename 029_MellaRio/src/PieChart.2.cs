/*
 * Builds a pie chart with depth from an array of values: each value becomes a PieSlice whose sweep
 * is its share of 360 degrees, sized to fit the plot rectangle together with its explode offset
 * and depth. The property setters only store settings. UpdateSlices, reached here through
 * LoadFromModel, turns them into SliceArray and the parallel SliceIndexes list, so it must run
 * before Render, PaintChart or HitTestSlice. Render paints the slices in three passes. PaintChart
 * then measures and places each data label, records its frame so later labels can avoid it, and
 * draws leader lines that avoid the pie. HitTestSlice maps a point back to a value index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PieChart : IDisposable
{
	protected float PlotX;

	protected float PlotY;

	protected float PlotWidth;

	protected float PlotHeight;

	protected float DepthFactor;

	protected float RotationAngle;

	protected PieSlice[] SliceArray;

	protected PointCollection DataSeries;

	/// <summary>
	/// Parallel to SliceArray: entry i holds the index into ValueArray of the slice at position i.
	/// The two differ because UpdateSlices reorders slices for drawing, so hit-test results must be
	/// mapped back through this list.
	/// </summary>
	protected ArrayList SliceIndexes = new ArrayList();

	/// <summary>
	/// Every element is divided by the sum of all elements in UpdateSlices. A zero sum gives NaN or
	/// infinite sweeps, because double division does not throw.
	/// </summary>
	protected double[] ValueArray = new double[0];

	protected string[] LabelTexts;

	protected Font TextFont;

	/// <summary>
	/// Slices take colours in order and wrap back to the first entry once the palette is used up,
	/// so 14 values reuse the first two colours. An empty palette makes UpdateSlices throw on its
	/// first slice.
	/// </summary>
	protected Color[] ColorPalette = new Color[12]
	{
		Color.Red,
		Color.Green,
		Color.Blue,
		Color.Yellow,
		Color.Purple,
		Color.Olive,
		Color.Navy,
		Color.Aqua,
		Color.Lime,
		Color.Maroon,
		Color.Teal,
		Color.Fuchsia
	};

	protected Color LabelColor = SystemColors.WindowText;

	/// <summary>
	/// Per-slice explode fractions. UpdateSlices stops advancing at the last entry, so a
	/// one-element array applies its value to every slice. The default single zero leaves all
	/// slices unexploded.
	/// </summary>
	protected float[] ExplodeArray = new float[1];

	protected ShadeKind ShadowStyle = ShadeKind.Normal;

	protected float ShadowFactor = 1f;

	protected SliceBorderStyle BorderStyle;

	private bool disposed;

	protected bool ShowLabels = true;

	/// <summary>
	/// Value index whose slice is built through CreateDefaultColorSlice, without a DataPoint. -1
	/// matches no index.
	/// </summary>
	protected int HighlightIndex = -1;

	protected PieChart()
	{
	}

	/// <summary>
	/// The other public constructors chain down to this one and then overwrite depth, palette,
	/// labels or series. Nothing is built yet; the slices exist only after UpdateSlices.
	/// </summary>
	public PieChart(float x, float y, float width, float height, double[] values)
		: this()
	{
		PlotX = x;
		PlotY = y;
		PlotWidth = width;
		PlotHeight = height;
		Values = values;
	}

	public PieChart(float x, float y, float width, float height, double[] values, float depth)
		: this(x, y, width, height, values)
	{
		DepthFactor = depth;
	}

	public PieChart(RectangleF bounds, double[] values, float depth)
		: this(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, depth)
	{
	}

	public PieChart(float x, float y, float width, float height, double[] values, Color[] colors, float depth)
		: this(x, y, width, height, values, depth)
	{
		ColorPalette = colors;
	}

	public PieChart(RectangleF bounds, double[] values, Color[] colors, float depth)
		: this(bounds, values, depth)
	{
		ColorPalette = colors;
	}

	public PieChart(float x, float y, float width, float height, double[] values, Color[] colors, float depth, string[] labels)
		: this(x, y, width, height, values, colors, depth)
	{
		LabelTexts = labels;
	}

	public PieChart(float x, float y, float width, float height, double[] values, Color[] colors, float depth, string[] labels, PointCollection series)
		: this(x, y, width, height, values, colors, depth, labels)
	{
		DataSeries = series;
	}

	public PieChart(float x, float y, float width, float height, double[] values, float depth, string[] labels)
		: this(x, y, width, height, values, depth)
	{
		LabelTexts = labels;
	}

	~PieChart()
	{
		ReleaseResources(false);
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	public void DisposeNow()
	{
		Dispose();
	}

	/// <summary>
	/// Disposes the slices only when called from Dispose. When the finalizer calls it, the slices
	/// are left alone. The disposed flag turns later calls into no-ops, so Dispose may be called
	/// more than once.
	/// </summary>
	protected virtual void ReleaseResources(bool disposing)
	{
		if (!disposed)
		{
			if (disposing && SliceArray != null)
			{
				PieSlice[] array = SliceArray;
				for (int i = 0; i < array.Length; i++)
				{
					PieSlice slice = array[i];
					slice.Dispose();
				}
			}
			disposed = true;
		}
	}

	internal PieSlice[] Slices
	{
		get
		{
			return SliceArray;
		}
	}

	public double[] Values
	{
		get
		{
			return ValueArray;
		}
		set
		{
			ValueArray = value;
		}
	}

	public PointCollection Series
	{
		get
		{
			return DataSeries;
		}
		set
		{
			DataSeries = value;
		}
	}

	public Color[] Palette
	{
		set
		{
			ColorPalette = value;
		}
	}

	public string[] Labels
	{
		set
		{
			LabelTexts = value;
		}
	}

	public Font LabelFont
	{
		get
		{
			return TextFont;
		}
		set
		{
			TextFont = value;
		}
	}

	public Color TextColor
	{
		get
		{
			return LabelColor;
		}
		set
		{
			LabelColor = value;
		}
	}

	public ShadeKind ShadowType
	{
		set
		{
			ShadowStyle = value;
		}
	}

	public float ShadowScale
	{
		set
		{
			ShadowFactor = value;
		}
	}

	public float DepthRatio
	{
		set
		{
			DepthFactor = value;
		}
	}

	/// <summary>
	/// Stores a one-element array, which UpdateSlices then applies to every slice.
	/// </summary>
	public float ExplodeOffset
	{
		set
		{
			ExplodeArray = new float[1]
			{
				value
			};
		}
	}

	public float[] ExplodeOffsets
	{
		set
		{
			ExplodeArray = value;
		}
	}

	public SizeF Size
	{
		set
		{
			PlotWidth = value.Width;
			PlotHeight = value.Height;
		}
	}

	public float Width
	{
		get
		{
			return PlotWidth;
		}
		set
		{
			PlotWidth = value;
		}
	}

	public float Height
	{
		get
		{
			return PlotHeight;
		}
		set
		{
			PlotHeight = value;
		}
	}

	public float Top
	{
		get
		{
			return PlotY;
		}
		set
		{
			PlotY = value;
		}
	}

	public float Bottom
	{
		get
		{
			return PlotY + PlotHeight;
		}
	}

	public float Left
	{
		get
		{
			return PlotX;
		}
		set
		{
			PlotX = value;
		}
	}

	public float Right
	{
		get
		{
			return PlotX + PlotWidth;
		}
	}

	public float LeftEdge
	{
		get
		{
			return PlotX;
		}
	}

	public float TopEdge
	{
		get
		{
			return PlotY;
		}
	}

	public SliceBorderStyle SliceBorder
	{
		set
		{
			BorderStyle = value;
		}
	}

	public bool LabelsVisible
	{
		set
		{
			ShowLabels = value;
		}
	}

	/// <summary>
	/// Normalises the angle into [0, 360). The % operator keeps the sign, so -30 gives -30 and the
	/// correction then makes it 330, while 450 gives 90.
	/// </summary>
	public float StartAngle
	{
		set
		{
			RotationAngle = value % 360f;
			if (RotationAngle < 0f)
			{
				RotationAngle += 360f;
			}
		}
	}

	public int SelectedIndex
	{
		set
		{
			HighlightIndex = value;
		}
	}

	internal void LoadFromModel(DataSeries2 model)
	{
		PointCollection points = model.Points();
		int firstAngle = model.Format().FirstSliceAngle();
		// The model's first-slice angle is shifted by -90 before normalising, so a model angle of
		// 0 becomes 270 here.
		StartAngle = firstAngle - 90;
		float[] array = new float[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			// The model's explosion is divided by 100, so 25 becomes a fraction of 0.25.
			array[i] = points[i].Explosion() / 100f;
		}
		ExplodeOffsets = array;
		LabelElement labels = model.DataLabels();
		TextFont = labels.TextBox().TextFont();
		TextColor = labels.TextBox().TextColor();
		// The slices must exist before UnionBounds reads SliceArray[0]. Rescaling to the union
		// happens only when labels are shown.
		UpdateSlices();
		if (ShowLabels)
		{
			ApplyBounds(UnionBounds());
		}
	}

	/// <summary>
	/// Pass order matters because each pass paints over the previous one. DrawShadow runs on every
	/// slice, DrawSides runs only when there is depth, and DrawTop comes last so the top faces
	/// cover the rest.
	/// </summary>
	public void Render(Canvas context)
	{
		ShiftSlices(context);
		if (DepthFactor > 0f)
		{
			AdjustSliceAngles(context);
		}
		TransformSlices(context);
	}

	/// <summary>
	/// Needs DataSeries, SliceArray and the label frames of the points. Labels are handled in
	/// SliceArray order, and each one's frame is recorded before the next slice is placed.
	/// AvoidOverlap reads those frames, so earlier labels act as obstacles for later ones.
	/// </summary>
	public virtual void PaintChart(Canvas context)
	{
		PageRenderer2 renderer = DataSeries.Renderer();
		double total = 0d;
		double[] values = ValueArray;
		for (int i = 0; i < values.Length; i++)
		{
			total += values[i];
		}
		// The union of every slice's top face and its copy shifted down by depth. Only its bounds
		// are kept, as the pie centre used by DrawLeaderLine.
		GraphicsPath outline = BuildOutline();
		RectangleF outlineBounds = ImageUtil.GetBounds(outline);
		outline.Dispose();
		PieSlice[] array = SliceArray;
		foreach (PieSlice slice in array)
		{
			if (slice == null || slice.LabelLines().Length < 1)
			{
				continue;
			}
			DataPoint point = slice.DataPoint();
			DataSeries2 series = point.Owner().Series();
			LabelElement label = point.Label();
			if (!label.IsVisible())
			{
				continue;
			}
			// The share passed to the text formatter. With total 40 and a value of -10 it is 0.25.
			// A zero total falls back to 0.01 instead of dividing by zero.
			double ratio = (total != 0d) ? (Math.Abs(point.Value()) / total) : 0.01;
			// A label whose frame has a border may take 17.5% of the content width instead of 20%.
			float maxWidth = label.TextBox().Frame().HasBorder() ? (renderer.ContentWidth() * 0.175f) : (renderer.ContentWidth() * 0.2f);
			float maxHeight = renderer.ContentHeight();
			SizeF textSize = AngleSectorFinder.MeasureFormattedText(context, renderer.Sheets(), series.NumberFormatId(), point.ValueFormatId(), ratio, maxWidth, maxHeight, 0d);
			PointF location;
			float angle;
			LabelPosition4 position = label.Position();
			switch (position)
			{
			// The point at fraction 0.25 of the slice, with the label centred on it.
			case LabelPosition4.Center:
				location = slice.GetPointAt(0.25f, out angle);
				location.X -= textSize.Width / 2f;
				location.Y -= textSize.Height / 2f;
				break;
			case LabelPosition4.InsideBase:
				location = slice.GetPointAt(0.485f, out angle);
				AlignLabel(slice, ref location, angle, textSize);
				break;
			case LabelPosition4.OutsideEnd:
				location = slice.GetPointAt(0.5f, out angle);
				PositionLabel(slice, ref location, angle, textSize, label.Position());
				break;
			// The label is placed outside, snapped, clamped to the page and written into the
			// label's text box. The location is then read back from the text box after
			// UpdateLayout, so the box's own layout decides the final position.
			case LabelPosition4.BestFit:
			{
				location = slice.GetPointAt(0.5f, out angle);
				PlaceOutside(slice, ref location, angle, textSize);
				RectangleF fitted = new RectangleF((float)GeometryHelper2.Snap(location.X), (float)GeometryHelper2.Snap(location.Y), (float)GeometryHelper2.Snap(textSize.Width), (float)GeometryHelper2.Snap(textSize.Height));
				renderer.ClampToPage(ref fitted);
				label.TextBox().Bounds = GeometryHelper2.ToBounds(Rectangle.Round(fitted));
				label.TextBox().UpdateLayout();
				location = new PointF((float)label.TextBox().Location.X, (float)label.TextBox().Location.Y);
				break;
			}
			// Any other position, Auto included, starts just inside the rim at fraction 0.47. If
			// that rectangle does not fit, the label moves to the middle of the best run found by
			// FindBestFit. If there is none, it goes outside the rim.
			default:
				location = slice.GetPointAt(0.47f, out angle);
				AlignLabel(slice, ref location, angle, textSize);
				if (!FitsLabel(context, slice, new RectangleF(location, textSize)))
				{
					PointF bestFit = FindBestFit(context, slice, textSize, angle);
					// A best fit found exactly at (0,0) also counts as empty and leads to the
					// outside placement.
					if (!bestFit.IsEmpty)
					{
						location = bestFit;
					}
					else
					{
						// Changing only the local copy makes the leader-line test below treat this
						// label as outside-end, while the label's configured position is left as
						// it was.
						position = LabelPosition4.OutsideEnd;
						location = slice.GetPointAt(0.5f, out angle);
						PositionLabel(slice, ref location, angle, textSize, label.Position());
					}
				}
				break;
			}
			RectangleF textRect = new RectangleF(location, textSize);
			// The frame is recorded, with coordinates truncated to int, before clamping. Later
			// calls to AvoidOverlap therefore see the unclamped rectangle.
			point.LabelLayout().Frame().SetBounds(new Rectangle((int)textRect.X, (int)textRect.Y, (int)textRect.Width, (int)textRect.Height));
			renderer.ClampToPage(ref textRect);
			AngleSectorFinder.DrawWrappedCellText(context, renderer, series.NumberFormatId(), point.ValueFormatId(), ratio, textRect, 0d);
			// Leader lines go to outside-end labels, including the fallback above, and to labels
			// configured as BestFit.
			if (series.ShowLeaderLines() && (position == LabelPosition4.OutsideEnd || label.Position() == LabelPosition4.BestFit))
			{
				PointF anchor = slice.GetPointAt(0.5f, out angle);
				// For angles from 0 to 180 the anchor moves down by the slice depth, matching the
				// vertical shift PositionLabel gives labels at those angles.
				if (angle >= 0f && angle <= 180f)
				{
					anchor.Y += slice.Depth();
				}
				DrawLeaderLine(context, outlineBounds, slice, series.LeaderLineSurface(), textRect, anchor);
			}
		}
	}

	/// <summary>
	/// Passing OutsideEnd rather than the label's position means PositionLabel's extra Auto shifts
	/// never apply on this path.
	/// </summary>
	private void PlaceOutside(PieSlice slice, ref PointF location, float angle, SizeF size)
	{
		PositionLabel(slice, ref location, angle, size, LabelPosition4.OutsideEnd);
	}

	/// <summary>
	/// Shifts a label's location until it no longer collides with any recorded label frame. Frames
	/// with zero or negative size are ignored. Every move is followed by a recursive recheck, so
	/// one call may shift the label several times. Needs the Series renderer for the content
	/// bounds.
	/// </summary>
	private void AvoidOverlap(ref PointF location, bool vertical, SizeF size)
	{
		for (int index = 0; index < SliceArray.Length; index++)
		{
			PieSlice slice = SliceArray[index];
			int left = slice.DataPoint().LabelLayout().Frame().X();
			int top = slice.DataPoint().LabelLayout().Frame().Y();
			int width = slice.DataPoint().LabelLayout().Frame().Width();
			int height = slice.DataPoint().LabelLayout().Frame().Height();
			if (height <= 0 || width <= 0)
			{
				continue;
			}
			// Two rectangles of this size overlap when their top-left corners differ by less than
			// the width in X and less than the height in Y. The four cases cover the four
			// quadrants around the location. The inequalities are strict, so a frame whose corner
			// shares exactly the same X or Y is treated as clear.
			bool overlaps = (location.X < left && left < location.X + size.Width && location.Y < top && top < location.Y + size.Height)
				|| (location.X > left && left > location.X - size.Width && location.Y > top && top > location.Y - size.Height)
				|| (location.X < left && left < location.X + size.Width && location.Y > top && top > location.Y - size.Height)
				|| (location.X > left && left > location.X - size.Width && location.Y < top && top < location.Y + size.Height);
			if (!overlaps)
			{
				continue;
			}
			PageRenderer2 renderer = Series.Renderer();
			// When the flag is true, the label tries to move left, then up, then right, then down,
			// each by the other frame's width or height, taking the first move that stays inside
			// the content area. When it is false, the vertical moves are tried first.
			if (vertical)
			{
				if (location.X - width > 0f)
				{
					location.X -= width;
				}
				else if (location.Y - height > 0f)
				{
					location.Y -= height;
				}
				else if (location.X + width < renderer.ContentWidth())
				{
					location.X += width;
				}
				else if (location.Y + height < renderer.ContentHeight())
				{
					location.Y += height;
				}
				else
				{
					// With no room in any direction, the label jumps to the right content edge and
					// is rechecked with the other preference.
					location.X = (float)renderer.ContentWidth();
					AvoidOverlap(ref location, false, size);
				}
				AvoidOverlap(ref location, true, size);
			}
			else
			{
				if (location.Y - height > 0f)
				{
					location.Y -= height;
				}
				else if (location.X - width > 0f)
				{
					location.X -= width;
				}
				else if (location.Y + height < renderer.ContentHeight())
				{
					location.Y += height;
				}
				else if (location.X + width < renderer.ContentWidth())
				{
					location.X += width;
				}
				else
				{
					location.Y = (float)renderer.ContentHeight();
					AvoidOverlap(ref location, true, size);
				}
				AvoidOverlap(ref location, false, size);
			}
		}
	}

	/// <summary>
	/// Puts the label's rectangle outside the rim point, depending on the point's angle, then
	/// resolves collisions. The horizontal shift blends smoothly between sectors. For example, at
	/// 90 degrees the label is moved left by half its width, so it is centred under the point, and
	/// it moves fully left from 112.5 to 247.5.
	/// </summary>
	private void PositionLabel(PieSlice slice, ref PointF location, float angle, SizeF size, LabelPosition4 position)
	{
		float dx = slice.StartPoint.X - slice.EndPoint.X;
		float dy = slice.StartPoint.Y - slice.EndPoint.Y;
		// Half the distance between the slice's start and end points.
		float radius = (float)Math.Sqrt(dx * dx + dy * dy) / 2f;
		// Tan receives SweepAngle/360 as radians. For a sweep of 90 with radius 50 this gives
		// tan(0.25) ≈ 0.255, so the inset is about 50 − 12.8 = 37.2.
		float inset = radius - radius * (float)Math.Tan(slice.SweepAngle() / 360f);
		if (angle > 67.5 && angle < 112.5)
		{
			location.X = (float)(location.X - (angle - 67.5) * size.Width / 45d);
		}
		else if (angle >= 112.5 && angle <= 247.5)
		{
			location.X = location.X - size.Width;
			// Only Auto labels get the extra shift: half a width further left if that stays on the
			// page, otherwise the inset when the chord's vertical extent dy exceeds the label
			// height.
			if (position == LabelPosition4.Auto)
			{
				if (location.X - size.Width / 2f > 0f)
				{
					location.X -= size.Width / 2f;
				}
				else if (location.X - inset > 0f && dy > size.Height)
				{
					location.X -= inset;
				}
			}
		}
		else if (angle > 247.5 && angle < 292.5)
		{
			// Between 247.5 and 292.5 the left shift shrinks from a full width to none, so at 270
			// the label is centred on the point.
			location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45d);
		}
		if (angle >= 0f && angle <= 180f)
		{
			location.Y += slice.Depth();
			// An Auto label drops by a second depth when that stays above the content height, and
			// by the inset otherwise.
			if (position == LabelPosition4.Auto)
			{
				float limit = slice.DataPoint().Renderer().ContentHeight();
				if (location.Y + slice.Depth() < limit)
				{
					location.Y += slice.Depth();
				}
				else if (location.Y + inset < limit)
				{
					location.Y += inset;
				}
			}
		}
		else if (angle < 225f && angle > 180f)
		{
			// From 180 to 225 the label rises from half to a full height. At 200 the rise is
			// (200−135)/90 ≈ 0.72 of the height.
			location.Y = (float)(location.Y - (angle - 135f) * size.Height / 90f);
		}
		else if (angle >= 225f && angle <= 315f)
		{
			location.Y -= size.Height;
		}
		else if (angle > 315f && angle <= 360f)
		{
			// From 315 to 360 the rise falls from a full height back to half a height. Angles
			// outside 0 to 360 get no vertical shift.
			location.Y = (float)(location.Y - size.Height + (angle - 315f) * size.Height / 90f);
		}
		// Passing false means vertical moves are tried first when this label collides with an
		// earlier one.
		AvoidOverlap(ref location, false, size);
	}

	/// <summary>
	/// The inside counterpart of PositionLabel: it shifts the rectangle so it extends from the
	/// point toward the pie centre. For example, at 180 degrees X is unchanged and Y rises by half
	/// the height, so the label starts at the point and runs rightward, centred on it vertically.
	/// </summary>
	private void AlignLabel(PieSlice slice, ref PointF location, float angle, SizeF size)
	{
		// From 67.5 to 112.5 the left shift falls from a full width to none. Angles up to 67.5 or
		// from 292.5 take a full width, and angles from 112.5 to 247.5 take none.
		if (angle > 67.5 && angle < 112.5)
		{
			location.X = (float)(location.X - (112.5 - angle) * size.Width / 45d);
		}
		else if (angle > 247.5 && angle < 292.5)
		{
			location.X = (float)(location.X - (angle - 247.5) * size.Width / 45d);
		}
		else if (angle <= 67.5 || angle >= 292.5)
		{
			location.X = location.X - size.Width;
		}
		// Near 0 the rise grows from half the height at 0 to a full height at 22.5.
		if (angle < 22.5)
		{
			location.Y = (float)(location.Y - size.Height / 2f - angle * size.Height / 45f);
		}
		else if (angle > 337.5)
		{
			// Near 360 from below, the rise shrinks from half the height at 360 to nothing at
			// 337.5. Angles from 202.5 to 337.5 keep Y unchanged.
			location.Y = (float)(location.Y - size.Height / 2f + (360f - angle) * size.Height / 45f);
		}
		else if (angle > 157.5 && angle < 202.5)
		{
			location.Y = (float)(location.Y - (202.5 - angle) * size.Height / 45d);
		}
		else if (angle >= 22.5 && angle <= 157.5)
		{
			location.Y = location.Y - size.Height;
		}
	}

	/// <summary>
	/// Draws an elbowed line from a side of the label rectangle to the anchor, chosen by where the
	/// anchor lies relative to the label. Each route is widened and must clear every slice's top
	/// and bottom faces. Diagonal regions try a second side when the first route fails, and if no
	/// route is clear, nothing is drawn.
	/// </summary>
	private void DrawLeaderLine(Canvas context, RectangleF pieBounds, PieSlice slice, CanvasSurface surface, RectangleF labelRect, PointF anchor)
	{
		RectangleF sliceBounds = slice.Bounds();
		// The elbow is 5% of the slice radius, so a slice 200 wide gives an elbow of 5.
		float elbowLength = sliceBounds.Width / 2f * 0.05f;
		PointF center = new PointF(pieBounds.X + pieBounds.Width / 2f, pieBounds.Y + pieBounds.Height / 2f);
		// The anchor nudged one unit away from the pie centre on each axis. It is used only for
		// the clearance test, while the drawn line ends at the anchor itself.
		PointF target = anchor;
		if (anchor.X < center.X)
		{
			target.X -= 1f;
		}
		else
		{
			target.X += 1f;
		}
		if (anchor.Y < center.Y)
		{
			target.Y -= 1f;
		}
		else
		{
			target.Y += 1f;
		}
		// The connection points sit a third of the way along the label's left, top, right and
		// bottom edges.
		PointF leftPoint = new PointF(labelRect.Left, labelRect.Top + labelRect.Height / 3f);
		PointF topPoint = new PointF(labelRect.Left + labelRect.Width / 3f, labelRect.Top);
		PointF rightPoint = new PointF(labelRect.Right, labelRect.Top + labelRect.Height / 3f);
		PointF bottomPoint = new PointF(labelRect.Left + labelRect.Width / 3f, labelRect.Bottom);
		int region = GetRegionCode(anchor, labelRect);
		Pen pen = null;
		GraphicsPath path = new GraphicsPath();
		PointF elbow;
		// An anchor inside the label's horizontal span on a slice facing 225 to 315 degrees is
		// redirected to the vertical-line case when it lies above the midpoint of the slice's
		// start and end points. Otherwise region 0 draws nothing.
		if (region == 0 && slice.DisplayAngle() > 225f && slice.DisplayAngle() < 315f)
		{
			float middleY = (slice.StartPoint.Y + slice.EndPoint.Y) / 2f;
			if (anchor.Y < middleY)
			{
				region = 9;
			}
		}
		switch (region)
		{
		case 1:
			elbow = new PointF(rightPoint.X + elbowLength, rightPoint.Y);
			path.AddLine(rightPoint, elbow);
			path.AddLine(elbow, target);
			pen = surface.CreatePen(path);
			// Widen turns the path into its outline in place, which is why a fresh path is built
			// for the actual drawing.
			path.Widen(pen);
			// The second condition keeps the elbow from overshooting the anchor, which would make
			// the line double back.
			if (IsLineClear(context, path) && elbow.X <= anchor.X)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(rightPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
			}
			break;
		case 2:
			elbow = new PointF(rightPoint.X + elbowLength, rightPoint.Y);
			path.AddLine(rightPoint, elbow);
			path.AddLine(elbow, target);
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.X <= anchor.X)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(rightPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
				break;
			}
			// The first route was blocked, so the old path and pen are replaced before the bottom
			// route is tried.
			path.Dispose();
			path = new GraphicsPath();
			elbow = new PointF(bottomPoint.X, bottomPoint.Y + elbowLength);
			path.AddLine(bottomPoint, elbow);
			path.AddLine(elbow, target);
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.Y <= anchor.Y)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(bottomPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
			}
			break;
		case 3:
			elbow = new PointF(bottomPoint.X, bottomPoint.Y + elbowLength);
			path.AddLine(bottomPoint, elbow);
			path.AddLine(elbow, target);
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.Y <= anchor.Y)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(bottomPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
			}
			break;
		case 4:
			elbow = new PointF(leftPoint.X - elbowLength, leftPoint.Y);
			path.AddLine(leftPoint, elbow);
			path.AddLine(elbow, target);
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.X >= anchor.X)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(leftPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
				break;
			}
			path.Dispose();
			path = new GraphicsPath();
			elbow = new PointF(bottomPoint.X, bottomPoint.Y + elbowLength);
			path.AddLine(bottomPoint, elbow);
			path.AddLine(elbow, target);
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.Y <= anchor.Y)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(bottomPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
			}
			break;
		case 5:
			elbow = new PointF(leftPoint.X - elbowLength, leftPoint.Y);
			path.AddLine(leftPoint, elbow);
			path.AddLine(elbow, target);
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.X >= anchor.X)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(leftPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
			}
			break;
		case 6:
			elbow = new PointF(leftPoint.X - elbowLength, leftPoint.Y);
			path.AddLine(leftPoint, elbow);
			path.AddLine(elbow, target);
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.X >= anchor.X)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(leftPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
				break;
			}
			path.Dispose();
			path = new GraphicsPath();
			elbow = new PointF(topPoint.X, topPoint.Y - elbowLength);
			path.AddLine(topPoint, elbow);
			path.AddLine(elbow, target);
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.Y >= anchor.Y)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(topPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
			}
			break;
		case 7:
			elbow = new PointF(topPoint.X, topPoint.Y - elbowLength);
			path.AddLine(topPoint, elbow);
			path.AddLine(elbow, target);
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.Y >= anchor.Y)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(topPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
			}
			break;
		case 8:
			elbow = new PointF(rightPoint.X + elbowLength, rightPoint.Y);
			path.AddLine(rightPoint, elbow);
			path.AddLine(elbow, target);
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.X <= anchor.X)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(rightPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
				break;
			}
			path.Dispose();
			path = new GraphicsPath();
			elbow = new PointF(topPoint.X, topPoint.Y - elbowLength);
			path.AddLine(topPoint, elbow);
			path.AddLine(elbow, target);
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = surface.CreatePen(path);
			path.Widen(pen);
			if (IsLineClear(context, path) && elbow.Y >= anchor.Y)
			{
				using (GraphicsPath line = new GraphicsPath())
				{
					line.AddLine(topPoint, elbow);
					line.AddLine(elbow, anchor);
					context.DrawPath(pen, line);
				}
			}
			break;
		// Draws a vertical line up from one unit above the chord midpoint, ending one chord height
		// above the anchor's Y. No clearance test is made here.
		case 9:
		{
			float middleX = (slice.StartPoint.X + slice.EndPoint.X) / 2f;
			float middleY = (slice.StartPoint.Y + slice.EndPoint.Y) / 2f;
			float span = Math.Abs(slice.StartPoint.Y - slice.EndPoint.Y);
			Point from = new Point((int)middleX, (int)(middleY - 1f));
			Point to = new Point(from.X, (int)(anchor.Y - span));
			GraphicsPath vertical = new GraphicsPath();
			pen = surface.CreatePen(vertical);
			vertical.AddLine(from, to);
			context.DrawPath(pen, vertical);
			vertical.Dispose();
			break;
		}
		}
		// Releases the test path and whichever pen the chosen case created last.
		path.Dispose();
		if (pen != null)
		{
			pen.Dispose();
		}
	}

	/// <summary>
	/// Returns false when the widened line intersects any slice's top face or its copy shifted down
	/// by depth. The slice being labelled counts too, and an empty slice array gives true.
	/// </summary>
	private bool IsLineClear(Canvas context, GraphicsPath line)
	{
		PieSlice[] array = SliceArray;
		foreach (PieSlice slice in array)
		{
			RectangleF bounds = slice.Bounds();
			GraphicsPath top = new GraphicsPath();
			top.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, slice.StartAngle(), slice.SweepAngle());
			using (Region region = new Region(line))
			{
				region.Intersect(top);
				top.Dispose();
				if (!context.Canvas().IsEmpty(region))
				{
					return false;
				}
			}
			GraphicsPath bottom = new GraphicsPath();
			bottom.AddPie(bounds.X, bounds.Y + slice.Depth(), bounds.Width, bounds.Height, slice.StartAngle(), slice.SweepAngle());
			using (Region region = new Region(line))
			{
				region.Intersect(bottom);
				bottom.Dispose();
				if (!context.Canvas().IsEmpty(region))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Classifies the point against the rectangle. Right of it: 2 below, 8 above, 1 level. Left of
	/// it: 4 below, 6 above, 5 level. Within its horizontal span: 3 below, 7 above, 0 inside. The
	/// comparisons are strict, so a point exactly on an edge counts as inside that span.
	/// </summary>
	private int GetRegionCode(PointF point, RectangleF rect)
	{
		if (rect.Right < point.X)
		{
			if (rect.Bottom < point.Y)
			{
				return 2;
			}
			return (rect.Top > point.Y) ? 8 : 1;
		}
		if (rect.Left > point.X)
		{
			if (rect.Bottom < point.Y)
			{
				return 4;
			}
			return (rect.Top > point.Y) ? 6 : 5;
		}
		if (rect.Bottom < point.Y)
		{
			return 3;
		}
		return (rect.Top > point.Y) ? 7 : 0;
	}

	/// <summary>
	/// Both faces of every slice are added as separate figures in one path, and the caller uses
	/// only its bounds.
	/// </summary>
	private GraphicsPath BuildOutline()
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PieSlice[] array = SliceArray;
		for (int i = 0; i < array.Length; i++)
		{
			PieSlice slice = array[i];
			graphicsPath.AddPie(slice.Bounds().X, slice.Bounds().Y, slice.Bounds().Width, slice.Bounds().Height, slice.StartAngle(), slice.SweepAngle());
			graphicsPath.AddPie(slice.Bounds().X, slice.Bounds().Y + slice.Depth(), slice.Bounds().Width, slice.Bounds().Height, slice.StartAngle(), slice.SweepAngle());
		}
		return graphicsPath;
	}

	/// <summary>
	/// The plot rectangle XOR the slice's top face is the set of points lying in exactly one of the
	/// two shapes. The label fits when its rectangle touches none of them, which for a slice inside
	/// the plot area means the label lies within the slice.
	/// </summary>
	private bool FitsLabel(Canvas context, PieSlice slice, RectangleF labelRect)
	{
		using (GraphicsPath area = new GraphicsPath())
		{
			area.AddRectangle(new RectangleF(PlotX, PlotY, PlotWidth, PlotHeight));
			GraphicsPath pie = new GraphicsPath();
			RectangleF bounds = slice.Bounds();
			pie.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, slice.StartAngle(), slice.SweepAngle());
			using (Region region = new Region(area))
			{
				region.Xor(pie);
				pie.Dispose();
				Color fillColor = Color.Empty;
				if (slice.DataPoint().Label().TextBox().Frame().FillKind() != 0)
				{
					fillColor = slice.DataPoint().Label().TextBox().Frame().FillColor();
				}
				// A label without fill is shrunk by the cell padding first, so its padding may
				// spill over the slice edge.
				if (fillColor.IsEmpty)
				{
					labelRect.Inflate(-CellTextRenderer.Padding, -CellTextRenderer.Padding);
				}
				region.Intersect(labelRect);
				return context.Canvas().IsEmpty(region);
			}
		}
	}

	/// <summary>
	/// Rotates probe copies of the slice in 0.5 degree steps, up to half its arc span each way, and
	/// tests the label rectangle at each step against the original slice. When a run of fitting
	/// steps ends, it returns the position at offset − span/2. For example, fits at 2.0 through 3.5
	/// and a miss at 4.0 give span 2.0 and a rotation of 3.0. A run that lasts to the end of a
	/// sweep returns nothing, and PointF.Empty means no run ended.
	/// </summary>
	private PointF FindBestFit(Canvas context, PieSlice slice, SizeF size, float angle)
	{
		float offset = 0f;
		float span = 0f;
		float step = 0.5f;
		bool found = false;
		PieSlice probe;
		// Below 90, or from 180 to below 270, the search goes toward larger angles first. Other
		// angles search toward smaller angles first.
		if (angle < 90f || (angle >= 180f && angle < 270f))
		{
			probe = RotateSlice(slice, 0f);
			while (probe.CentralAngle() < slice.CentralAngle() + slice.ArcSpan() / 2f)
			{
				probe = RotateSlice(probe, step);
				RectangleF candidate = GetLabelRect(probe, size);
				offset += step;
				if (FitsLabel(context, slice, candidate))
				{
					span += step;
					found = true;
				}
				else if (found)
				{
					probe = RotateSlice(RotateSlice(slice, 0f), offset - span / 2f);
					return GetLabelRect(probe, size).Location;
				}
			}
			probe = RotateSlice(slice, 0f);
			found = false;
			offset = 0f;
			span = 0f;
			while (probe.CentralAngle() > slice.CentralAngle() - slice.ArcSpan() / 2f)
			{
				probe = RotateSlice(probe, -step);
				RectangleF candidate = GetLabelRect(probe, size);
				offset -= step;
				if (FitsLabel(context, slice, candidate))
				{
					// Span grows negative in this direction, so offset − span/2 moves back toward
					// the run. Fits at −2.0 through −3.5 and a miss at −4.0 give −4.0 + 1.0 =
					// −3.0.
					span -= step;
					found = true;
				}
				else if (found)
				{
					probe = RotateSlice(RotateSlice(slice, 0f), offset - span / 2f);
					return GetLabelRect(probe, size).Location;
				}
			}
		}
		else
		{
			probe = RotateSlice(slice, 0f);
			while (probe.CentralAngle() > slice.CentralAngle() - slice.ArcSpan() / 2f)
			{
				probe = RotateSlice(probe, -step);
				RectangleF candidate = GetLabelRect(probe, size);
				offset -= step;
				if (FitsLabel(context, slice, candidate))
				{
					span -= step;
					found = true;
				}
				else if (found)
				{
					probe = RotateSlice(RotateSlice(slice, 0f), offset - span / 2f);
					return GetLabelRect(probe, size).Location;
				}
			}
			probe = RotateSlice(slice, 0f);
			found = false;
			offset = 0f;
			span = 0f;
			while (probe.CentralAngle() < slice.CentralAngle() + slice.ArcSpan() / 2f)
			{
				probe = RotateSlice(probe, step);
				RectangleF candidate = GetLabelRect(probe, size);
				offset += step;
				if (FitsLabel(context, slice, candidate))
				{
					span += step;
					found = true;
				}
				else if (found)
				{
					probe = RotateSlice(RotateSlice(slice, 0f), offset - span / 2f);
					return GetLabelRect(probe, size).Location;
				}
			}
		}
		return PointF.Empty;
	}

	private PieSlice RotateSlice(PieSlice slice, float angle)
	{
		return slice.Rotate(angle);
	}

	/// <summary>
	/// Takes the point at fraction 0.485 and places the label toward the centre: left of the point
	/// when the angle is at most 90 or at least 270, and above it when the angle is between 0 and
	/// 180. At 45 degrees both apply, so the label's bottom-right corner sits at the point.
	/// </summary>
	private RectangleF GetLabelRect(PieSlice slice, SizeF size)
	{
		float angle;
		PointF location = slice.GetPointAt(0.485f, out angle);
		if (angle <= 90f || angle >= 270f)
		{
			location.X -= size.Width;
		}
		if (angle >= 0f && angle <= 180f)
		{
			location.Y -= size.Height;
		}
		return new RectangleF(location, size);
	}

	/// <summary>
	/// Returns the value index under the point, or -1. It tries Contains first, then the top faces
	/// in drawing order, then the bottom faces and edges, and finally the sides. Requires at least
	/// one slice.
	/// </summary>
	public int HitTestSlice(PointF point)
	{
		for (int index = 0; index < SliceArray.Length; index++)
		{
			if (SliceArray[index].Contains(point))
			{
				return (int)SliceIndexes[index];
			}
		}
		ArrayList parts = new ArrayList();
		parts.AddRange(SliceArray);
		// The first slice is split at 270. Its second part takes its place and a non-empty first
		// part is appended at the end, so the list index equal to SliceIndexes.Count refers back
		// to slice 0.
		PieSlice[] split = SliceArray[0].SplitAt(270f);
		if (split.Length > 1)
		{
			parts[0] = split[1];
			if (split[0].SweepAngle() > 0f)
			{
				parts.Add(split[0]);
			}
		}
		PieSlice[] ordered = (PieSlice[])parts.ToArray(typeof(PieSlice));
		int found = -1;
		int front = 0;
		int back = ordered.Length - 1;
		// Walks inward from both ends, each time taking the side whose angle comes first. Every
		// hit overwrites found, so the slice tested last wins where faces overlap.
		while (front <= back)
		{
			PieSlice last = ordered[back];
			float limit = 270f - last.StartAngle();
			PieSlice first = ordered[front];
			float firstAngle = (first.DisplayAngle() + 90f) % 360f;
			if (firstAngle < limit)
			{
				if (first.HitTestTop(point))
				{
					found = front;
				}
				front++;
			}
			else
			{
				if (last.HitTestTop(point))
				{
					found = back;
				}
				back--;
			}
		}
		// Bottom faces are searched forward from the slice that covers 90 degrees. Edges are then
		// searched backward from the same slice.
		if (found < 0)
		{
			int start = FindWrappingSlice(ordered);
			for (int index = start; index < ordered.Length; index++)
			{
				if (ordered[index].HitTestBottom(point))
				{
					found = index;
					break;
				}
			}
			if (found < 0)
			{
				for (int index = start; index >= 0; index--)
				{
					if (ordered[index].HitTestEdge(point))
					{
						found = index;
						break;
					}
				}
			}
		}
		// The side test uses SliceArray directly, so its result is mapped without the modulo
		// below.
		if (found < 0)
		{
			for (int index = 0; index < SliceArray.Length; index++)
			{
				if (SliceArray[index].HitTestSide(point))
				{
					return (int)SliceIndexes[index];
				}
			}
		}
		if (found <= -1)
		{
			return -1;
		}
		// Folds the appended split part, at index Count, back to 0. For example, with 4 slices,
		// found 4 becomes 0.
		found %= SliceIndexes.Count;
		return (int)SliceIndexes[found];
	}

	/// <summary>
	/// Returns the first slice whose range covers 90 degrees, either directly or after wrapping
	/// past 360. For example, start 300 with sweep 200 ends at 500 and covers 450. Returns -1 when
	/// no slice covers it.
	/// </summary>
	private int FindWrappingSlice(PieSlice[] slices)
	{
		for (int index = 0; index < slices.Length; index++)
		{
			PieSlice slice = slices[index];
			if (slice.StartAngle() <= 90f && slice.StartAngle() + slice.SweepAngle() >= 90f)
			{
				return index;
			}
			if (slice.StartAngle() + slice.SweepAngle() > 360f && slice.StartAngle() <= 450f && slice.StartAngle() + slice.SweepAngle() >= 450f)
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Union of the full bounds of all slices. An empty SliceArray throws.
	/// </summary>
	protected RectangleF UnionBounds()
	{
		RectangleF result = SliceArray[0].FullBounds();
		for (int i = 1; i < SliceArray.Length; i++)
		{
			result = RectangleF.Union(result, SliceArray[i].FullBounds());
		}
		return result;
	}

	/// <summary>
	/// Translates every slice so the union's top-left lands on (PlotX, PlotY), and multiplies each
	/// slice's width by PlotWidth/union width and its height and depth by PlotHeight/union height.
	/// A zero-size union gives infinite scales, because float division does not throw.
	/// </summary>
	protected void ApplyBounds(RectangleF bounds)
	{
		float scaleX = PlotWidth / bounds.Width;
		float scaleY = PlotHeight / bounds.Height;
		float shiftX = bounds.X - PlotX;
		float shiftY = bounds.Y - PlotY;
		PieSlice[] array = SliceArray;
		for (int i = 0; i < array.Length; i++)
		{
			PieSlice slice = array[i];
			float x = slice.Bounds().X - shiftX;
			float y = slice.Bounds().Y - shiftY;
			float width = slice.Bounds().Width * scaleX;
			float height = slice.Bounds().Height * scaleY;
			slice.SetBounds(x, y, width, height, slice.Depth() * scaleY);
		}
	}

	/// <summary>
	/// The largest explode fraction among the entries that have a matching value. Returns 0 when
	/// none is positive.
	/// </summary>
	protected float MaxExplodeOffset
	{
		get
		{
			float result = 0f;
			for (int i = 0; i < ExplodeArray.Length && i < ValueArray.Length; i++)
			{
				if (ExplodeArray[i] > result)
				{
					result = ExplodeArray[i];
				}
			}
			return result;
		}
	}

	/// <summary>
	/// The base size leaves room for the largest explosion and, vertically, for depth. With width
	/// 200, height 100, explode 0.25 and depth 0.2 it gives 160 by 80 × 0.8 = 64.
	/// </summary>
	protected SizeF PlotSize
	{
		get
		{
			float num = 1f + MaxExplodeOffset;
			float width = PlotWidth / num;
			float height = PlotHeight / num * (1f - DepthFactor);
			return new SizeF(width, height);
		}
	}

	/// <summary>
	/// The room reserved for explosion. The example above gives 40 by 16, half of which is added to
	/// each slice's origin.
	/// </summary>
	protected SizeF ScaledSize
	{
		get
		{
			float num = MaxExplodeOffset;
			SizeF sizeF = PlotSize;
			float width = sizeF.Width * num;
			float height = sizeF.Height * num;
			return new SizeF(width, height);
		}
	}

	/// <summary>
	/// The example above gives 100 / 1.25 × 0.2 = 16. Together with the 64 height and the origin
	/// offset of at most 16, the lowest point is 96, within the plot height of 100.
	/// </summary>
	protected float ProjectedDepth
	{
		get
		{
			return PlotHeight / (1f + MaxExplodeOffset) * DepthFactor;
		}
	}

	/// <summary>
	/// Rebuilds SliceArray and SliceIndexes from the current settings. LabelTexts must hold at
	/// least one entry per value, and ExplodeArray and ColorPalette must not be empty.
	/// </summary>
	protected virtual void UpdateSlices()
	{
		double total = 0d;
		double[] values = ValueArray;
		for (int i = 0; i < values.Length; i++)
		{
			total += values[i];
		}
		SizeF sliceSize = PlotSize;
		SizeF offsetSize = ScaledSize;
		int lastExplode = ExplodeArray.Length - 1;
		ArrayList arrayList = new ArrayList();
		SliceIndexes.Clear();
		int colorIndex = 0;
		int insertIndex = -1;
		int explodeIndex = 0;
		double angle = RotationAngle;
		for (int index = 0; index < ValueArray.Length; index++)
		{
			// Each slice's sweep is its share of 360, so values {1, 3} give 90 and 270.
			double sweep = ValueArray[index] / total * 360d;
			float offsetX = ExplodeArray[explodeIndex];
			float offsetY = ExplodeArray[explodeIndex];
			// A positive explosion is turned into an x/y offset along the slice's mid-angle. For a
			// zero fraction the raw value, zero, is used as the offset.
			if (offsetX > 0f)
			{
				SizeF offset = ComputeExplodeOffset((float)(angle + sweep / 2d), ExplodeArray[explodeIndex]);
				offsetX = offset.Width;
				offsetY = offset.Height;
			}
			// Adding half of ScaledSize makes room for an offset of up to ±half that size in every
			// direction. With the figures above, the largest X offset is 0.25 × 160 / 2 = 20, so
			// slices stay within the plot.
			float x = PlotX + offsetSize.Width / 2f + offsetX;
			float y = PlotY + offsetSize.Height / 2f + offsetY;
			PieSlice slice;
			if (index == HighlightIndex)
			{
				slice = CreateDefaultColorSlice(x, y, sliceSize.Width, sliceSize.Height, ProjectedDepth, (float)(angle % 360d), (float)sweep, ColorPalette[colorIndex], BorderStyle, ShadowStyle, ShadowFactor);
			}
			else
			{
				DataPoint point = (DataSeries != null && index < DataSeries.Count) ? DataSeries.GetPoint(index) : null;
				slice = CreateSlice(x, y, sliceSize.Width, sliceSize.Height, ProjectedDepth, (float)(angle % 360d), (float)sweep, ColorPalette[colorIndex], BorderStyle, ShadowStyle, ShadowFactor, point);
			}
			// The slice's text comes from LabelTexts at the value index, not the draw position.
			slice.SetText(LabelTexts[index]);
			// The first slice that crosses 270 goes to the front of the list, and every later
			// slice is inserted after it, ahead of the earlier ones. Four values of 1 at rotation
			// 0 give the order 3, 0, 1, 2.
			if (insertIndex > -1 || (angle <= 270d && angle + sweep > 270d) || (angle >= 270d && angle + sweep > 630d))
			{
				insertIndex++;
				arrayList.Insert(insertIndex, slice);
				SliceIndexes.Insert(insertIndex, index);
			}
			else
			{
				arrayList.Add(slice);
				SliceIndexes.Add(index);
			}
			// The explode index stops at the last entry, which then repeats for all remaining
			// slices.
			if (explodeIndex < lastExplode)
			{
				explodeIndex++;
			}
			colorIndex++;
			if (colorIndex >= ColorPalette.Length)
			{
				colorIndex = 0;
			}
			// Only angles above 360 are wrapped, so an angle of exactly 360 is carried forward as
			// 360.
			angle += sweep;
			if (angle > 360d)
			{
				angle -= 360d;
			}
		}
		SliceArray = (PieSlice[])arrayList.ToArray(typeof(PieSlice));
	}

	/// <summary>
	/// Overridable factory for ordinary slices, which receive their DataPoint. A null point is
	/// passed when there is no series or too few points.
	/// </summary>
	protected virtual PieSlice CreateSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, SliceBorderStyle border, ShadeKind shade, float shadowScale, DataPoint point)
	{
		return new PieSlice(x, y, width, height, depth, startAngle % 360f, sweepAngle, color, border, shade, shadowScale, point);
	}

	/// <summary>
	/// Used for the highlighted slice: its palette colour goes through
	/// ColorBrightness2.AdjustBrightness, and it is given no DataPoint.
	/// </summary>
	protected virtual PieSlice CreateDefaultColorSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, SliceBorderStyle border, ShadeKind shade, float shadowScale)
	{
		Color adjusted = ColorBrightness2.AdjustBrightness(color, ColorBrightness2.DefaultTintFactor);
		return new PieSlice(x, y, width, height, depth, startAngle % 360f, sweepAngle, adjusted, border, shade, shadowScale);
	}

	/// <summary>
	/// The horizontal offset is half the exploded share of the base width times the cosine of the
	/// angle, and the vertical offset uses the base height and the sine. With the example above, a
	/// fraction of 0.25 at angle 0 gives (20, 0), and at 90 it gives about (0, 8).
	/// </summary>
	protected SizeF ComputeExplodeOffset(float angle, float offset)
	{
		if (offset == 0f)
		{
			return SizeF.Empty;
		}
		SizeF sizeF = PlotSize;
		float width = (float)(sizeF.Width * offset / 2f * Math.Cos(angle * Math.PI / 180d));
		float height = (float)(PlotSize.Height * offset / 2f * Math.Sin(angle * Math.PI / 180d));
		return new SizeF(width, height);
	}

	/// <summary>
	/// Calls DrawSides on every slice, walking inward from both ends of the draw order, with the
	/// first slice split when its range crosses the boundaries tested below. Render calls it only
	/// when there is depth.
	/// </summary>
	protected void AdjustSliceAngles(Canvas context)
	{
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange(SliceArray);
		float start = SliceArray[0].StartAngle();
		float end = SliceArray[0].StartAngle() + SliceArray[0].SweepAngle();
		// A first slice that starts between 90 and 270 and ends beyond 450 is split at 0. Its
		// first part stays in front, and a non-empty second part goes second.
		if (start > 90f && start <= 270f && end > 450f)
		{
			PieSlice[] parts = ((PieSlice)arrayList[0]).SplitAt(0f);
			arrayList[0] = parts[0];
			if (parts[1].SweepAngle() > 0f)
			{
				arrayList.Insert(1, parts[1]);
			}
		}
		else if ((start > 270f && end > 450f) || (start < 90f && end > 270f))
		{
			// Here the split is at 180. The second part goes in front, and a non-empty first part
			// is appended last.
			PieSlice[] parts = ((PieSlice)arrayList[0]).SplitAt(180f);
			arrayList[0] = parts[1];
			if (parts[0].SweepAngle() > 0f)
			{
				arrayList.Add(parts[0]);
			}
		}
		((PieSlice)arrayList[0]).DrawSides(context);
		// After the front slice is drawn, the remaining slices are walked inward from both ends,
		// each time drawing whichever side has the larger angle in the 0 to 180 range. Angles
		// outside that range count as 0.
		int front = 1;
		int back = arrayList.Count - 1;
		while (front < back)
		{
			PieSlice backSlice = (PieSlice)arrayList[back];
			float backAngle = backSlice.StartAngle() - 90f;
			if (backAngle > 180f || backAngle < 0f)
			{
				backAngle = 0f;
			}
			PieSlice frontSlice = (PieSlice)arrayList[front];
			float frontAngle = (450f - frontSlice.DisplayAngle()) % 360f;
			if (frontAngle > 180f || frontAngle < 0f)
			{
				frontAngle = 0f;
			}
			// Ties draw the front slice. The loop ends when the pointers meet, and the slice at
			// back is drawn last.
			if (frontAngle >= backAngle)
			{
				frontSlice.DrawSides(context);
				front++;
			}
			else
			{
				backSlice.DrawSides(context);
				back--;
			}
		}
		((PieSlice)arrayList[back]).DrawSides(context);
	}

	/// <summary>
	/// The first render pass: DrawShadow on every slice in SliceArray order.
	/// </summary>
	protected void ShiftSlices(Canvas context)
	{
		PieSlice[] array = SliceArray;
		foreach (PieSlice slice in array)
		{
			slice.DrawShadow(context);
		}
	}

	/// <summary>
	/// The last render pass: DrawTop on every slice, painted over the shadows and sides.
	/// </summary>
	protected void TransformSlices(Canvas context)
	{
		PieSlice[] array = SliceArray;
		foreach (PieSlice slice in array)
		{
			slice.DrawTop(context);
		}
	}
}
