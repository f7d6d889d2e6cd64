/// <summary>
/// Draws the depth dimension of a chart: a per-series step vector (scaleX, -scaleY) comes from a
/// depth value and the sines of EndAngle and StartAngle, and DepthTransform applies DepthCount such
/// steps at once to give each plane point its shifted copy. The extent overrides recompute that
/// scale through LayoutAxisLabels and then grow or shrink the four bounds by the depth span and the
/// widest series-name label, so the scale must be set before the bounds are adjusted. The drawing
/// overrides reuse the same step to place the wall planes, the tick marks and series names along
/// the depth, and grid lines that run from each plane point to its shifted copy. Axis, the angles
/// and ShowsSeriesNames are read again on every access, while DepthTransform and MaxLabelWidth are
/// computed once and then cached.
/// </summary>
internal class ChartAxisRenderer : CartesianPlaneRenderer
{
	internal ChartAxisRenderer(ChartContext2 A_0, ChartDataSet A_1, ChartStyle A_2, System.Drawing.RectangleF A_3, bool A_4)
		: base(A_0, A_1, A_2, A_3, A_4)
	{
		// The bounds are raised to the margin properties, which depend on the current sign of
		// scaleX and scaleY.
		ChartSettingsSource.aadz();
		EnsureMinimumBounds();
	}

	public override void LayoutDataPointLabels()
	{
		// The four corners pair the qzu and qzt values of both axis contexts; each is then shifted
		// by the full depth to get the matching corner of the shifted plane.
		System.Drawing.PointF frontBottomLeft = ScaleToPoint(ChartPlotContext.ugp().qzu(), ChartSecondaryContext.ugp().qzu());
		System.Drawing.PointF frontBottomRight = ScaleToPoint(ChartPlotContext.ugp().qzt(), ChartSecondaryContext.ugp().qzu());
		System.Drawing.PointF frontTopLeft = ScaleToPoint(ChartPlotContext.ugp().qzu(), ChartSecondaryContext.ugp().qzt());
		System.Drawing.PointF frontTopRight = ScaleToPoint(ChartPlotContext.ugp().qzt(), ChartSecondaryContext.ugp().qzt());
		System.Drawing.PointF backBottomLeft = DepthTransform.akop(frontBottomLeft);
		System.Drawing.PointF backBottomRight = DepthTransform.akop(frontBottomRight);
		System.Drawing.PointF backTopLeft = DepthTransform.akop(frontTopLeft);
		System.Drawing.PointF backTopRight = DepthTransform.akop(frontTopRight);
		if (BackWall != null)
		{
			// For each plane, the value read through ihb is passed with a different constant (100,
			// 50, 75) through ShapeMath.aodx and stored back through iha.
			Canvas2 backPlane = CreatePlane(backBottomLeft, backBottomRight, backTopRight, backTopLeft, BackWall.akkr(), BackWall.akkq(), true);
			backPlane.iha(ShapeMath.aodx(backPlane.ihb(), 100f));
		}
		if (Floor != null)
		{
			// This quad joins the edge from frontBottomLeft to frontTopLeft to its depth-shifted
			// copy.
			Canvas2 floorPlane = CreatePlane(frontBottomLeft, frontTopLeft, backTopLeft, backBottomLeft, Floor.akkr(), Floor.akkq(), true);
			floorPlane.iha(ShapeMath.aodx(floorPlane.ihb(), 50f));
		}
		// The isReversed field decides which axis context keeps the fixed qzx value for this
		// quad's front edge.
		System.Drawing.PointF sideStart = isReversed
			? ScaleToPoint(ChartPlotContext.ugp().qzu(), ChartSecondaryContext.ugp().qzx())
			: ScaleToPoint(ChartPlotContext.ugp().qzx(), ChartSecondaryContext.ugp().qzu());
		System.Drawing.PointF sideEnd = isReversed
			? ScaleToPoint(ChartPlotContext.ugp().qzt(), ChartSecondaryContext.ugp().qzx())
			: ScaleToPoint(ChartPlotContext.ugp().qzx(), ChartSecondaryContext.ugp().qzt());
		System.Drawing.PointF sideStartBack = DepthTransform.akop(sideStart);
		System.Drawing.PointF sideEndBack = DepthTransform.akop(sideEnd);
		if (SideWall != null)
		{
			Canvas2 sidePlane = CreatePlane(sideStart, sideEnd, sideEndBack, sideStartBack, SideWall.akkr(), SideWall.akkq(), true);
			sidePlane.iha(ShapeMath.aodx(sidePlane.ihb(), 75f));
		}
	}

	public override System.Drawing.RectangleF ComputeLabelBounds()
	{
		// The rectangle grows by the whole depth span, and its origin moves only when the span
		// extends left or up: with scaleX -5, DepthCount 4 and leftBound 100, x is 80 and the
		// width gains 20.
		float x = (scaleX < 0f) ? (leftBound + scaleX * DepthCount) : leftBound;
		float y = (scaleY > 0f) ? (rightBound - scaleY * DepthCount) : rightBound;
		float width = uat() + System.Math.Abs(scaleX) * DepthCount;
		float height = uau() + System.Math.Abs(scaleY) * DepthCount;
		return new System.Drawing.RectangleF(x, y, width, height);
	}

	internal TransformMatrix GetSeriesOffset(int seriesIndex, int gapDepth)
	{
		// gapDepth / 100f keeps the fraction, so gapDepth 150 gives a divisor of 2.5; with scaleX 10
		// the offset is 10 / 2.5 * 0.75 = 3 plus 10 per series index.
		float offsetX = scaleX / (1 + gapDepth / 100f) * (gapDepth / 200f) + scaleX * seriesIndex;
		float offsetY = scaleY / (1 + gapDepth / 100f) * (gapDepth / 200f) + scaleY * seriesIndex;
		TransformMatrix matrix = new TransformMatrix();
		matrix.akop(offsetX, -offsetY);
		return matrix;
	}

	internal TransformMatrix GetDepthStep(int gapDepth)
	{
		// Same divisor as GetSeriesOffset; with scaleX 12 and gapDepth 200 the step is 12 / 3 = 4.
		float stepX = scaleX / (1 + gapDepth / 100f);
		float stepY = scaleY / (1 + gapDepth / 100f);
		TransformMatrix matrix = new TransformMatrix();
		matrix.akop(stepX, -stepY);
		return matrix;
	}

	protected override void ComputeHorizontalExtent()
	{
		// LayoutAxisLabels must run before AdjustHorizontalBounds, because the bounds are widened
		// by scaleX * DepthCount.
		base.ComputeHorizontalExtent();
		LayoutAxisLabels();
		AdjustHorizontalBounds();
	}

	protected override void ComputeVerticalExtent()
	{
		base.ComputeVerticalExtent();
		// AdjustVerticalBounds undoes exactly what AdjustHorizontalBounds added for the same
		// scaleX and label width; the scale is then recomputed and the bounds re-added, and the
		// depth span on the other axis follows last.
		AdjustVerticalBounds();
		LayoutAxisLabels();
		AdjustHorizontalBounds();
		AdjustDepthBounds();
	}

	protected override ChartElement BuildPrimaryTickMarks()
	{
		ChartElement marks = base.BuildPrimaryTickMarks();
		// The element is passed through igs only when StartAngle is negative and the plot axis is
		// at the Bottom position.
		if (StartAngle < 0 && ChartPlotContext.ufo() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom)
		{
			marks.igs();
		}
		if (ChartPlotContext.ufo() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
		{
			// At the Top position the element gets a fresh matrix and DepthTransform is passed to
			// it through akor, moving the marks by the full depth offset.
			marks.ahyb(new TransformMatrix());
			marks.__nd4735e3a265e16eee03f5971().akor(DepthTransform);
		}
		return marks;
	}

	protected override ChartElement BuildSecondaryTickMarks()
	{
		ChartElement marks = base.BuildSecondaryTickMarks();
		// Which side counts as shifted flips with the angle: Right below an EndAngle of 180, Left
		// at 180 or more.
		bool shifted = (EndAngle < 180)
			? ChartSecondaryContext.ufo() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right
			: ChartSecondaryContext.ufo() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left;
		if (shifted)
		{
			marks.ahyb(new TransformMatrix());
			marks.__nd4735e3a265e16eee03f5971().akor(DepthTransform);
		}
		return marks;
	}

	protected override void DrawGridLines(ChartAxis A_0, System.Drawing.PointF A_1, System.Drawing.PointF A_2, bool A_3, bool A_4)
	{
		// A_4 picks the point list and the style together: qzq with ufz, or qzr with ugc.
		ChartPoint[] points = A_4 ? A_0.ugp().qzq() : A_0.ugp().qzr();
		AxisLabelStyle style = A_4 ? A_0.ufz() : A_0.ugc();
		for (int index = 0; index < points.Length; index++)
		{
			ChartPoint point = points[index];
			// Only one coordinate of the scaled point is used, so the same value goes in for both;
			// A_3 picks X for lines that span A_1.Y to A_2.Y, otherwise Y for lines spanning A_1.X
			// to A_2.X.
			System.Drawing.PointF scaled = ScaleToPoint(point.wan(), point.wan());
			System.Drawing.PointF start = A_3 ? new System.Drawing.PointF(scaled.X, A_1.Y) : new System.Drawing.PointF(A_1.X, scaled.Y);
			System.Drawing.PointF end = A_3 ? new System.Drawing.PointF(scaled.X, A_2.Y) : new System.Drawing.PointF(A_2.X, scaled.Y);
			System.Drawing.PointF startBack = DepthTransform.akop(start);
			System.Drawing.PointF endBack = DepthTransform.akop(end);
			// For a reversed axis with EndAngle of 180 or more the polyline runs along the back and
			// returns to the front end, so the segment sits on the wall nearer the viewer.
			if (A_0.ugr() && EndAngle >= 180)
			{
				__n4e07408562bedb8b60ce05c1(new System.Drawing.PointF[3] { startBack, endBack, end }, style, A_4);
			}
			else
			{
				// Each grid line is a three-point polyline: along the depth from the front start,
				// then across the shifted plane.
				__n4e07408562bedb8b60ce05c1(new System.Drawing.PointF[3] { start, startBack, endBack }, style, A_4);
			}
		}
	}

	protected override void DrawTickMarks()
	{
		// A negative StartAngle, a missing axis or ufv suppresses both the ticks and the series
		// names.
		if (StartAngle < 0)
		{
			return;
		}
		if (Axis == null || Axis.ufv())
		{
			return;
		}
		System.Drawing.PointF first = ScaleToPoint(ChartPlotContext.ugp().qzu(), ChartSecondaryContext.ugp().qzx());
		System.Drawing.PointF second = ScaleToPoint(ChartPlotContext.ugp().qzt(), ChartSecondaryContext.ugp().qzx());
		System.Drawing.PointF leftmost = (first.X < second.X) ? first : second;
		System.Drawing.PointF rightmost = (first.X > second.X) ? first : second;
		// The walk starts at whichever end has the larger X when IsDepthLeftward holds, and at the
		// smaller X otherwise.
		System.Drawing.PointF current = IsDepthLeftward ? rightmost : leftmost;
		TransformMatrix step = new TransformMatrix();
		step.akop(scaleX, -scaleY);
		// The loop runs DepthCount + 1 times so a tick sits at both the front and the back of the
		// depth.
		for (int index = 0; index <= DepthCount; index++)
		{
			if (Axis.ugb() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None)
			{
				float tickStart = current.X;
				float tickEnd = current.X;
				switch (Axis.ugb())
				{
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
					tickStart += ChartSecondaryContext.uhc();
					tickEnd -= ChartSecondaryContext.uhc();
					break;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
					// Inside and Outside extend the tick by uhc on one side only, and
					// IsDepthLeftward mirrors that side.
					tickStart += IsDepthLeftward ? (0f - ChartSecondaryContext.uhc()) : ChartSecondaryContext.uhc();
					break;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
					tickStart += IsDepthLeftward ? ChartSecondaryContext.uhc() : (0f - ChartSecondaryContext.uhc());
					break;
				}
				__nd4735e3a265e16eee03f5971(new System.Drawing.PointF(tickStart, current.Y), new System.Drawing.PointF(tickEnd, current.Y), ChartSecondaryContext.ugi());
			}
			System.Drawing.PointF previous = current;
			current = step.akop(current);
			if (index % LabelInterval == 0)
			{
				// When ugk().agve() is 0, series are numbered from the back: with 3 series, index
				// 0 names series 2. On the last pass the index is -1 or 3, which DrawSeriesName
				// rejects.
				int seriesIndex = (Axis.ugk().agve() == 0) ? (ChartSeriesCollection.ina().Count - (index + 1)) : index;
				// The label gets the segment just walked, from previous to current.
				DrawSeriesName(seriesIndex, previous, current);
			}
		}
	}

	protected override void __nd59eced1ded07f84c145592f()
	{
		if (Axis == null || Axis.ufv())
		{
			return;
		}
		// A NaN major unit falls back to 1, and a NaN minor unit to half the major unit, so 0.5 by
		// default.
		double majorUnit = double.IsNaN(Axis.ugf()) ? 1d : Axis.ugf();
		double minorUnit = double.IsNaN(Axis.ugg()) ? (majorUnit / 2d) : Axis.ugg();
		if (Axis.ugc() != null)
		{
			// Minor lines are added before the major ones.
			DrawDepthGridLines(Axis.ugc(), minorUnit, false);
		}
		if (Axis.ufz() != null)
		{
			DrawDepthGridLines(Axis.ufz(), majorUnit, true);
		}
		base.__nd59eced1ded07f84c145592f();
	}

	private void DrawDepthGridLines(AxisLabelStyle A_0, double A_1, bool A_2)
	{
		if (A_0 == null)
		{
			return;
		}
		TransformMatrix step = new TransformMatrix();
		// Each step moves the lines by A_1 series depths instead of one.
		step.akop(scaleX * (float)A_1, -scaleY * (float)A_1);
		System.Drawing.PointF floorStart = ScaleToPoint(ChartPlotContext.ugp().qzu(), ChartSecondaryContext.ugp().qzx());
		System.Drawing.PointF floorEnd = ScaleToPoint(ChartPlotContext.ugp().qzt(), ChartSecondaryContext.ugp().qzx());
		System.Drawing.PointF wallStart = ScaleToPoint(ChartPlotContext.ugp().qzx(), ChartSecondaryContext.ugp().qzu());
		System.Drawing.PointF wallEnd = ScaleToPoint(ChartPlotContext.ugp().qzx(), ChartSecondaryContext.ugp().qzt());
		// The count truncates: DepthCount 3 with unit 0.5 gives 6, so 7 line pairs reach the back;
		// unit 2 gives 1, so lines sit only at depths 0 and 2.
		int lineCount = (int)(DepthCount / A_1);
		for (int index = 0; index <= lineCount; index++)
		{
			// One line runs across at the secondary axis qzx value, the other across at the plot
			// axis qzx value.
			__nd4735e3a265e16eee03f5971(floorStart, floorEnd, A_0, A_2);
			__nd4735e3a265e16eee03f5971(wallStart, wallEnd, A_0, A_2);
			floorStart = step.akop(floorStart);
			floorEnd = step.akop(floorEnd);
			wallStart = step.akop(wallStart);
			wallEnd = step.akop(wallEnd);
		}
	}

	protected virtual void LayoutAxisLabels()
	{
		// The extent is split evenly by the inj() count, and ChartCalculator.aifm turns that share
		// into the depth passed to SetDepthScale.
		float extent = isReversed ? uat() : uau();
		float perSeries = extent / ChartSeriesCollection.inj();
		float depth = ChartCalculator.aifm(ChartSeriesCollection, perSeries, ChartSettingsSource.aadv());
		SetDepthScale(depth);
	}

	protected void SetDepthScale(float A_0)
	{
		scaleX = A_0 * (float)System.Math.Sin(MathUtil.aixx(EndAngle));
		scaleY = A_0 * (float)System.Math.Sin(MathUtil.aixx(StartAngle));
		// When |scaleY| exceeds MaxDepthOffset, both scales shrink by the same ratio so their
		// proportion is kept: scaleY -20 with MaxDepthOffset 10 gives ratio 0.5, so scaleY becomes
		// -10 and scaleX is halved.
		if (System.Math.Abs(MaxDepthOffset) < System.Math.Abs(scaleY))
		{
			float ratio = MaxDepthOffset / System.Math.Abs(scaleY);
			scaleY *= ratio;
			scaleX *= ratio;
		}
	}

	private void AdjustHorizontalBounds()
	{
		// The label width goes on the left bound unless the depth runs leftward, where it goes on
		// the top bound instead.
		float labelWidth = ShowsSeriesNames ? MaxLabelWidth : 0f;
		if (!IsDepthLeftward)
		{
			leftBound += labelWidth;
		}
		else
		{
			topBound += labelWidth;
		}
		// A positive scaleX adds its span to topBound; a negative one adds |scaleX| * DepthCount
		// to leftBound.
		if (scaleX > 0f)
		{
			topBound += scaleX * DepthCount;
			return;
		}
		leftBound -= scaleX * DepthCount;
	}

	private void AdjustVerticalBounds()
	{
		float labelWidth = ShowsSeriesNames ? MaxLabelWidth : 0f;
		if (!IsDepthLeftward)
		{
			leftBound -= labelWidth;
		}
		else
		{
			topBound -= labelWidth;
		}
		if (scaleX > 0f)
		{
			topBound -= scaleX * DepthCount;
			return;
		}
		leftBound += scaleX * DepthCount;
	}

	private void AdjustDepthBounds()
	{
		// A positive scaleY adds its span to rightBound; a negative one adds |scaleY| * DepthCount
		// to bottomBound.
		if (scaleY > 0f)
		{
			rightBound += scaleY * DepthCount;
			return;
		}
		bottomBound -= scaleY * DepthCount;
	}

	private void EnsureMinimumBounds()
	{
		leftBound = System.Math.Max(leftBound, LeftMargin);
		topBound = System.Math.Max(topBound, TopMargin);
		rightBound = System.Math.Max(rightBound, RightMargin);
		bottomBound = System.Math.Max(bottomBound, BottomMargin);
	}

	private Canvas2 CreatePlane(System.Drawing.PointF A_0, System.Drawing.PointF A_1, System.Drawing.PointF A_2, System.Drawing.PointF A_3, AxisLabelStyle A_4, ChartLabelStyle A_5, bool A_6)
	{
		Canvas2 plane = Canvas2.iha(new System.Drawing.PointF[4] { A_0, A_1, A_2, A_3 }, true);
		if (A_6)
		{
			// A_6 only picks which font settings, oey or ofk, are used to style the plane.
			ChartCalculator.aifm(plane, A_4, A_5, (ChartFontSettings)uan.agss().oey(), 0);
		}
		else
		{
			ChartCalculator.aifm(plane, A_4, A_5, (ChartFontSettings)uan.agss().ofk(), 0);
		}
		// The plane is added through uan.agsr().igr before it is returned, so callers change an
		// element that is already added.
		uan.agsr().igr((IDrawable)plane);
		return plane;
	}

	private void DrawSeriesName(int A_0, System.Drawing.PointF A_1, System.Drawing.PointF A_2)
	{
		if (!ShowsSeriesNames)
		{
			return;
		}
		// Indexes outside the series list are ignored, which covers the extra last step in
		// DrawTickMarks.
		if (A_0 < 0 || A_0 >= ChartSeriesCollection.ina().Count)
		{
			return;
		}
		TextLabel label = CreateSeriesLabel((ChartSeries)ChartSeriesCollection.ina()[A_0]);
		float offset;
		// When the depth runs leftward the label starts uhd to the right of the point; otherwise
		// its right edge ends uhd to the left.
		if (IsDepthLeftward)
		{
			offset = Axis.uhd();
		}
		else
		{
			System.Drawing.RectangleF labelBounds = label.amos();
			offset = -(labelBounds.Width + Axis.uhd());
		}
		// IsReversed anchors the label at the step start; otherwise it sits at the segment
		// midpoint. With previous (100,50), current (110,40), width 30 and uhd 4, not leftward, x
		// is 105 - 34 = 71 at y 45.
		System.Drawing.PointF position = IsReversed
			? new System.Drawing.PointF(A_1.X + offset, A_1.Y)
			: new System.Drawing.PointF((A_1.X + A_2.X) / 2f + offset, (A_1.Y + A_2.Y) / 2f);
		TransformMatrix matrix = label.amor().__nd4735e3a265e16eee03f5971();
		System.Drawing.RectangleF bounds = label.amos();
		// Subtracting half the height centres the label vertically on the position.
		matrix.akop(position.X, position.Y - bounds.Height / 2f);
		uan.agsr().igr((IDrawable)label.amor());
	}

	private float ComputeMaxLabelWidth()
	{
		float result = 0f;
		// With no series the width is 0.
		foreach (ChartSeries series in ChartSeriesCollection.ina())
		{
			TextLabel label = CreateSeriesLabel(series);
			result = System.Math.Max(result, label.amos().Width);
		}
		return result;
	}

	private TextLabel CreateSeriesLabel(ChartSeries A_0)
	{
		ChartFormat txBody = ChartCalculator.aifs(A_0.apuk());
		return TextLabel.amop(txBody, Axis.ugn(), Axis.ugi(), uan.agss().oeo().odl(), uan.agss().oeo().odo(), uan.agsy(), uan, (ChartFontSettings)uan.agss().oes(), false);
	}

	internal float ScaleX
	{
		get
		{
			return scaleX;
		}
	}

	internal float ScaleY
	{
		get
		{
			return scaleY;
		}
	}

	internal ChartAxis Axis
	{
		get
		{
			return ChartRegistry.agtx().aput((int)ChartSeriesCollection.inh().ampi(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
		}
	}

	private TransformMatrix DepthTransform
	{
		get
		{
			// The matrix is built once from the scale and DepthCount at first use; later
			// SetDepthScale calls do not change it.
			if (TransformMatrix.akor(transform, (TransformMatrix)null))
			{
				transform = new TransformMatrix();
				transform.akop(scaleX * DepthCount, -scaleY * DepthCount);
			}
			return transform;
		}
	}

	protected virtual int DepthCount
	{
		get
		{
			// With no axis the depth counts as a single step.
			if (Axis != null)
			{
				return ChartSeriesCollection.ina().Count;
			}
			return 1;
		}
	}

	protected virtual bool IsReversed
	{
		get
		{
			return false;
		}
	}

	protected virtual int StartAngle
	{
		get
		{
			return ChartSettingsSource.aadx();
		}
	}

	protected virtual int EndAngle
	{
		get
		{
			return ChartSettingsSource.aaea();
		}
	}

	protected ChartSettings ChartSettingsSource
	{
		get
		{
			return ChartRegistry.agty();
		}
	}

	private float MaxDepthOffset
	{
		get
		{
			// Three quarters of uau() shared over the depth steps: uau 120 with DepthCount 3 gives
			// 30.
			return uau() * 3f / 4f / DepthCount;
		}
	}

	private float LeftMargin
	{
		get
		{
			// LeftMargin and TopMargin take opposite cases, so uaw() goes to only one of them, and
			// a zero scaleX gives 0 to both; the right and bottom margins work the same way with
			// uav() and scaleY.
			if (scaleX > 0f)
			{
				return uaw();
			}
			return System.Math.Abs(scaleX * DepthCount);
		}
	}

	private float TopMargin
	{
		get
		{
			if (scaleX < 0f)
			{
				return uaw();
			}
			return System.Math.Abs(scaleX * DepthCount);
		}
	}

	private float RightMargin
	{
		get
		{
			if (scaleY < 0f)
			{
				return uav();
			}
			return System.Math.Abs(scaleY * DepthCount);
		}
	}

	private float BottomMargin
	{
		get
		{
			if (scaleY > 0f)
			{
				return uav();
			}
			return System.Math.Abs(scaleY * DepthCount);
		}
	}

	private ChartTextStyle SideWall
	{
		get
		{
			return ChartRegistry.agtu();
		}
	}

	private ChartTextStyle BackWall
	{
		get
		{
			return ChartRegistry.agtt();
		}
	}

	private ChartTextStyle Floor
	{
		get
		{
			return ChartRegistry.agtv();
		}
	}

	private bool IsDepthLeftward
	{
		get
		{
			return EndAngle < 180;
		}
	}

	private float MaxLabelWidth
	{
		get
		{
			// The width is measured once; later changes to the series or labels are not picked up.
			if (!hasCachedMaxWidth)
			{
				cachedMaxWidth = ComputeMaxLabelWidth();
				hasCachedMaxWidth = true;
			}
			return cachedMaxWidth;
		}
	}

	private bool ShowsSeriesNames
	{
		get
		{
			// Names are hidden for a negative StartAngle, a missing axis, or when either ufl or
			// ufv is set.
			if (StartAngle < 0)
			{
				return false;
			}
			if (Axis == null)
			{
				return false;
			}
			if (Axis.ufl())
			{
				return false;
			}
			return !Axis.ufv();
		}
	}

	private int LabelInterval
	{
		get
		{
			return ChartCalculator.aifm(scaleY, Axis.ugn(), uan);
		}
	}
}
