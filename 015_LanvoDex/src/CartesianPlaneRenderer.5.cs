/*
 * Maps category and value axis coordinates onto a rectangular plot area, and draws grid lines,
 * axis lines, tick marks and tick labels for a two-axis chart. ToPlotPoint does the mapping: it
 * subtracts each axis's ᜋ(), scales the result, mirrors it when gof() is set, and adds the kjy and
 * kkb margins. TransformPoint, GetOrigin and every drawing method go through ToPlotPoint.
 * LayoutChart sets the four margin fields kjy, kka, kkb and kjx in a fixed order, and ToPlotPoint
 * reads them afterwards. Label sizes are measured once and cached in ncj and nck, where an empty
 * size means not yet measured.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

partial class CartesianPlaneRenderer : sprḶ
{
	#region Constructors

	internal CartesianPlaneRenderer(AxisModel category, AxisModel value, sprᤦ formatter, RectangleF rectangle, bool axField_)
		: base(category, value, formatter, rectangle)
	{
		// An empty size makes the first property read measure the labels. A measured size that is
		// itself empty is measured again on every read.
		this.ncj = SizeF.Empty;
		this.nck = SizeF.Empty;
		this.ᜂ(axField_);
	}

	#endregion

	#region Properties

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
	}

	private float VerticalScale
	{
		// ToPlotPoint multiplies axis-value distances by this factor. For example, ᜤ() of 200 over
		// a goc() of 50 gives 4 plot units per value unit.
		get { return this.ᜤ() / kjs.goc(); }
	}

	private float HorizontalScale
	{
		get { return this.ᜢ() / kjl.goc(); }
	}

	private float ValueCrossingSpan
	{
		get
		{
			float height;

			// Spans from the crossing point ᜆ() to the end chosen by gof(). For example, with ᜋ()
			// 0, god() 100, ᜆ() 20 and gof() false, the span is 20, and ValueRemainingSpan is
			// goc() minus 20.
			if (kjs.gof())
				height = kjs.god() - kjs.ᜆ();
			else
				height = kjs.ᜆ() - kjs.ᜋ();

			return Math.Abs(height);
		}
	}

	private float ValueRemainingSpan
	{
		get { return kjs.goc() - this.ValueCrossingSpan; }
	}

	private float CategoryCrossingSpan
	{
		get
		{
			float width;

			if (kjl.gof())
				width = kjl.god() - kjl.ᜆ();
			else
				width = kjl.ᜆ() - kjl.ᜋ();

			return Math.Abs(width);
		}
	}

	private float CategoryRemainingSpan
	{
		get { return kjl.goc() - this.CategoryCrossingSpan; }
	}

	private bool CategoryLabelsOverflow
	{
		// The labels overflow when they are wider than the space one label step covers. For
		// example, an interval of 30 with step 2 leaves 60, so a 70-wide label overflows.
		get { return this.CategoryLabelWidth > this.CategoryInterval * this.CategoryLabelStep; }
	}

	private float ValueLabelWidth
	{
		get { return this.ValueLabelSize.Width; }
	}

	private float CategoryLabelWidth
	{
		get { return this.CategoryLabelSize.Width; }
	}

	private float CategoryLabelHeight
	{
		get
		{
			if (!this.CategoryLabelsOverflow)
				return this.CategoryLabelSize.Height;

			// Overflowing category labels are drawn at -45 degrees, so their layout height is the
			// rotated extent.
			return GetRotatedExtent(this.CategoryLabelSize);
		}
	}

	/// <summary>
	/// Ticks split the axis length into Length - 1 intervals. Fewer than two ticks keep the divisor
	/// at one.
	/// </summary>
	private float ValueInterval
	{
		get { return this.ᜤ() / Math.Max(kjs.gob().Length - 1, 1); }
	}

	private int ValueLabelStep
	{
		get { return sprΏ.ᜀ(this.ValueInterval, kjs.gnz(), this.kjn); }
	}

	private float CategoryInterval
	{
		get { return this.ᜢ() / Math.Max(kjl.gob().Length - 1, 1); }
	}

	private int CategoryLabelStep
	{
		get { return sprΏ.ᜀ(this.CategoryInterval, kjl.gnz(), this.kjn); }
	}

	private float CategoryOffset
	{
		get
		{
			// When ᜪ() is set, points shift half an interval along the axis. For example, an
			// interval of 40 gives 20.
			if (!kjl.ᜪ())
				return 0f;

			return this.CategoryInterval / 2f;
		}
	}

	private float ValueOffset
	{
		get
		{
			if (!kjs.ᜪ())
				return 0f;

			return this.ValueInterval / 2f;
		}
	}

	private SizeF CategoryLabelSize
	{
		get
		{
			// Measures the widest and tallest category labels once and caches them in ncj.
			if (this.ncj.IsEmpty)
				this.ncj = this.MeasureLabels(kjl.gob(), kjl);

			return this.ncj;
		}
	}

	private SizeF ValueLabelSize
	{
		get
		{
			if (this.nck.IsEmpty)
				this.nck = this.MeasureLabels(kjs.gob(), kjs);

			return this.nck;
		}
	}

	#endregion

	#region Methods

	public override PointF GetOrigin()
	{
		return this.ToPlotPoint(kjl.ᜆ(), kjs.ᜆ());
	}

	public override PointF TransformPoint(float value, float relativeValue)
	{
		// kjt decides which argument is the category coordinate. When kjt is false the two roles
		// swap.
		float categoryValue = this.kjt ? value : relativeValue;
		float axisValue = this.kjt ? relativeValue : value;

		PointF relativePoint = this.ToPlotPoint(categoryValue, axisValue);
		// ValueOffset is subtracted because, when the axis is not mirrored, ToPlotPoint maps
		// larger values to smaller Y.
		return new PointF(relativePoint.X + this.CategoryOffset, relativePoint.Y - this.ValueOffset);
	}

	private PointF ToPlotPoint(float value, float relativeValue)
	{
		// Rebases both values so that each axis's ᜋ() maps to zero before scaling.
		value -= kjl.ᜋ();
		relativeValue -= kjs.ᜋ();

		float xCoord;
		// gof() mirrors the axis. For example, with ᜢ() 300, scale 3 and value 10, x is 270
		// instead of 30.
		if (kjl.gof())
		{
			xCoord = this.ᜢ() - value * this.HorizontalScale;
		}
		else
		{
			xCoord = value * this.HorizontalScale;
		}

		xCoord += this.kjy;

		float yCoord;
		if (kjs.gof())
		{
			yCoord = relativeValue * this.VerticalScale;
		}
		else
		{
			// When the axis is not mirrored, Y is measured back from ᜤ(), so a value of 0 lands at
			// ᜤ() and larger values move up.
			yCoord = this.ᜤ() - relativeValue * this.VerticalScale;
		}

		yCoord += this.kkb;

		return new PointF(xCoord, yCoord);
	}

	protected override void DrawPrimaryAxis()
	{
		// Both end points share the category crossing point. They only supply the Y range from ᜋ()
		// to god(), and each tick supplies its own X.
		PointF locationOfCategory_1 = this.ToPlotPoint(kjl.ᜆ(), kjs.ᜋ());
		PointF locationOfCategory_2 = this.ToPlotPoint(kjl.ᜆ(), kjs.god());

		// The ᜩ() pass runs before the gnu() pass, so gnu() lines are drawn over the ᜩ() lines.
		if (kjl.ᜩ() != null)
			this.DrawGridLines(kjl, locationOfCategory_1, locationOfCategory_2, true, false);

		if (kjl.gnu() != null)
			this.DrawGridLines(kjl, locationOfCategory_1, locationOfCategory_2, true, true);
	}

	protected override void DrawSecondaryAxis()
	{
		PointF locationOfCategory_1 = this.ToPlotPoint(kjl.ᜋ(), kjs.ᜆ());
		PointF locationOfCategory_2 = this.ToPlotPoint(kjl.god(), kjs.ᜆ());

		if (kjs.ᜩ() != null)
			this.DrawGridLines(kjs, locationOfCategory_1, locationOfCategory_2, false, false);

		if (kjs.gnu() != null)
			this.DrawGridLines(kjs, locationOfCategory_1, locationOfCategory_2, false, true);
	}

	private void DrawGridLines(AxisModel axFieldY, PointF point1, PointF point2, bool isBottomAxisField, bool isMajorGrid)
	{
		DataPoint[] tickLabels = isMajorGrid ? axFieldY.gob() : axFieldY.ᜥ();
		sprỶ lineFormat = isMajorGrid ? axFieldY.gnu() : axFieldY.ᜩ();

		for (int i = 0; i < tickLabels.Length; ++i)
		{
			DataPoint tickLabel = tickLabels[i];
			// The same value fills both coordinates. Only X is kept for the bottom axis and only Y
			// otherwise, so the other coordinate has no effect.
			PointF tickPoint = this.ToPlotPoint(tickLabel.ᜀ(), tickLabel.ᜀ());

			PointF startPoint = isBottomAxisField
				? new PointF(tickPoint.X, point1.Y)
				: new PointF(point1.X, tickPoint.Y);

			PointF endPoint = isBottomAxisField
				? new PointF(tickPoint.X, point2.Y)
				: new PointF(point2.X, tickPoint.Y);

			this.ᜀ(startPoint, endPoint, lineFormat, isMajorGrid);
		}
	}

	protected override void DrawPrimaryTicks()
	{
		var horizontalAxisPoint_1 = this.ToPlotPoint(kjl.ᜋ(), kjs.ᜆ());
		var horizontalAxisPoint_2 = this.ToPlotPoint(kjl.god(), kjs.ᜆ());
		this.ᜀ(horizontalAxisPoint_1, horizontalAxisPoint_2, kjl.ᜊ());

		for (int i = 0; i < kjl.gob().Length; ++i)
		{
			DataPoint tickValue = kjl.gob()[i];

			PointF verticalAxisPoint = this.ToPlotPoint(tickValue.ᜀ(), kjs.ᜆ());
			// The tick mark runs kjm units above the axis line when the position is Top, and kjm
			// units below it otherwise.
			float verticalPosition = kjl.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top
				? verticalAxisPoint.Y - this.kjm
				: verticalAxisPoint.Y + this.kjm;

			float xCoord = verticalAxisPoint.X;
			float yCoord = verticalPosition;
			PointF newPoint = new PointF(xCoord, yCoord);

			this.ᜀ(newPoint, verticalAxisPoint, kjl.ᜊ());

			// Only every CategoryLabelStep-th tick gets a label. For example, step 3 labels
			// indices 0, 3 and 6.
			if (i % this.CategoryLabelStep != 0)
				continue;

			this.ᜁ(tickValue, false);
		}

	}

	protected override void DrawSecondaryTicks()
	{
		var verticalAxisPoint_1 = this.ToPlotPoint(kjl.ᜆ(), kjs.ᜋ());
		var verticalAxisPoint_2 = this.ToPlotPoint(kjl.ᜆ(), kjs.god());
		this.ᜀ(verticalAxisPoint_1, verticalAxisPoint_2, kjs.ᜊ());

		for (int i = 0; i < kjs.gob().Length; ++i)
		{
			DataPoint tickValue = kjs.gob()[i];

			PointF horizontalAxis = this.ToPlotPoint(kjl.ᜆ(), tickValue.ᜀ());

			// The tick mark runs kju units left of the axis line when the position is Left, and
			// kju units right of it otherwise.
			float horizontalPosition = kjs.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left
				? horizontalAxis.X - this.kju
				: horizontalAxis.X + this.kju;

			float posY = horizontalAxis.Y;
			PointF newPoint = new PointF(horizontalPosition, posY);

			this.ᜀ(newPoint, horizontalAxis, kjs.ᜊ());

			if (i % this.ValueLabelStep != 0)
				continue;

			this.ᜁ(tickValue, true);
		}
	}

	protected override void DrawTickLabel(DataPoint tickValue, bool isOrdinate)
	{
		// Ordinate labels sit at the category coordinate kjl.ᜐ(). Category labels sit at the value
		// coordinate kjs.ᜐ().
		float categoryValue = isOrdinate ? kjl.ᜐ() : tickValue.ᜀ();
		float axisValue = isOrdinate ? tickValue.ᜀ() : kjs.ᜐ();
		AxisModel axField = isOrdinate ? kjs : kjl;

		PointF valuePoint = this.ToPlotPoint(categoryValue, axisValue);
		sprₒ tickLabelSpan = tickValue.ᜀ(kjn.ᜆ(), axField.gnz(), axField.ᜊ(), kjn);

		float posY = valuePoint.Y;
		float posX = valuePoint.X;

		if (isOrdinate)
		{
			RectangleF rect = tickLabelSpan.ᜁ();
			// Centres the label vertically on its tick after the half-interval ValueOffset shift.
			posY += -this.ValueOffset - rect.Height / 2f;

			// When ᜮ() is set, the label ends kjp before the point. Otherwise it starts kjp after
			// it.
			if (axField.ᜮ())
				posX += -(tickLabelSpan.ᜁ().Width + kjp);
			else
				posX += kjp;
		}
		else
		{
			// When ᜮ() is set, the label starts kjo below the point. Otherwise it ends kjo above
			// it.
			if (axField.ᜮ())
				posY += kjo;
			else
				posY += -(tickLabelSpan.ᜁ().Height + kjo);

			// Labels that fit are centred, so width 40 with offset 10 moves X by -10. Overflowing
			// labels are aligned by their right or left edge, which matches the rotation pivot
			// below.
			if (!this.CategoryLabelsOverflow)
			{
				RectangleF rect = tickLabelSpan.ᜁ();
				posX += this.CategoryOffset - rect.Width / 2f;
			}
			else if (axField.ᜮ())
			{
				posX += this.CategoryOffset - tickLabelSpan.ᜁ().Width;
			}
			else
			{
				posX += this.CategoryOffset;
			}
		}

		PointF labelTextPoint = new PointF(posX, posY);
		tickLabelSpan.ᜀ().ᜀ().ᜀ(labelTextPoint.X, labelTextPoint.Y);

		LayoutSettings span = new LayoutSettings();
		span.ᜁ((CanvasElement)tickLabelSpan.ᜀ());

		// Only overflowing category labels are rotated, and value labels are never rotated.
		if (!isOrdinate && this.CategoryLabelsOverflow)
		{
			float x = axField.ᜮ() ? labelTextPoint.X + tickLabelSpan.ᜁ().Width : labelTextPoint.X;
			float y = axField.ᜮ() ? labelTextPoint.Y : labelTextPoint.Y + tickLabelSpan.ᜁ().Height;
			span.ᜀ(new RotateTransform());
			// Rotation pivot: the top-right corner when ᜮ() is set, otherwise the bottom-left,
			// matching the anchoring above.
			span.ᜀ().ᜀ(-45f, new PointF(x, y));
		}
		
		this.kjn.ᜄ().ᜁ((CanvasElement)span);
	}

	/// <summary>
	/// Divides the interval of the axis that kjt selects by LeastSig plus MostSig hundredths. For
	/// example, an interval of 60 with 2 and 50 gives 60 / 2.5 = 24.
	/// </summary>
	internal float ComputeRatio(int LeastSig, int MostSig)
	{
		float mul = 0f;
		if (this.kjt)
			mul = this.CategoryInterval;
		else
			mul = this.ValueInterval;

		return mul / (LeastSig + MostSig / 100f);
	}

	protected override void LayoutChart()
	{
		// The order matters. The value step sets kjy and kka and widens them for category
		// overflow, the category step sets kkb and kjx, and the crossing step reads all four and
		// then applies the floors.
		this.LayoutValueAxisMargins();
		this.LayoutCategoryAxisMargins();
		this.AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		if (kjl.goe())
		{
			if (kjl.ᜮ())
			{
				// Fits the margin of the label band to the share of the axis on the crossing side,
				// so labels drawn at a crossing inside the plot do not reserve the full band.
				this.kjx = FitMargin(this.kjx, this.kjv.Height, this.ValueCrossingSpan, kjs.goc(), kjr);
			}
			else
			{
				this.kkb = FitMargin(this.kkb, this.kjv.Height, this.ValueRemainingSpan, kjs.goc(), kjr);
			}
		}

		if (kjs.goe())
		{
			if (kjs.ᜮ())
			{
				this.kjy = FitMargin(this.kjy, this.kjv.Width, this.CategoryCrossingSpan, kjl.goc(), this.GetCategoryLabelOverflow(true));
			}
			else
			{
				this.kka = FitMargin(this.kka, this.kjv.Width, this.CategoryRemainingSpan, kjl.goc(), this.GetCategoryLabelOverflow(false));
			}
		}

		this.EnsureMinimumMargins();
	}

	private void EnsureMinimumMargins()
	{
		// Floors each margin at kjq horizontally and kjr vertically, so FitMargin can never shrink
		// a margin below them.
		this.kjy = Math.Max(this.kjy, kjq);
		this.kka = Math.Max(this.kka, kjq);
		this.kkb = Math.Max(this.kkb, kjr);
		this.kjx = Math.Max(this.kjx, kjr);
	}

	/// <summary>
	/// Compares the margin's share of the plot with axisValueDiff's share of the axis. For example,
	/// a margin of 30 in 200 (0.15) against 0.1 returns 27, while against 0.2 it returns defMargin.
	/// </summary>
	private static float FitMargin(float smallerMargin, float widthOrHeight, float axisValueDiff, float totalAxisValueDiff, float defMargin)
	{
		float axisDiff = axisValueDiff / totalAxisValueDiff;
		float plotDiff = smallerMargin / widthOrHeight;

		if (plotDiff > axisDiff)
			return (1 - axisDiff) * smallerMargin;

		return defMargin;
	}

	private void LayoutCategoryAxisMargins()
	{
		float maxAxisTextSize;
		// When gns() or ᜄ() is set, kkb and kjx keep whatever values they already hold.
		if (!kjl.gns() && !kjl.ᜄ())
		{
			// The band is the label height, rotated when the labels overflow, plus the kjo gap.
			// ᜮ() puts the band in kjx and kjr in kkb, and the reverse otherwise.
			maxAxisTextSize = this.CategoryLabelHeight + kjo;
			if (kjl.ᜮ())
			{
				this.kkb = kjr;
				this.kjx = maxAxisTextSize;
			}
			else
			{
				this.kkb = maxAxisTextSize;
				this.kjx = kjr;
			}
		}
	}

	private void LayoutValueAxisMargins()
	{
		if (!kjs.gns() && !kjs.ᜄ())
		{
			// Value labels reserve their widest width plus the kjp gap, on the kjy side when ᜮ()
			// is set and on the kka side otherwise.
			float maxAxisTextSize = this.ValueLabelWidth + kjp;

			if (kjs.ᜮ())
			{
				this.kjy = maxAxisTextSize;
			}
			else
			{
				this.kjy = kjq;
			}

			if (kjs.ᜮ())
			{
				this.kka = kjq;
			}
			else
			{
				this.kka = maxAxisTextSize;
			}
		}

		float leftOverflow = this.GetCategoryLabelOverflow(true);
		float rightOverflow = this.GetCategoryLabelOverflow(false);

		// Repeats until kjy and kka each cover the overflow recomputed after the latest raise, so
		// a raise that changes the overflow is caught on the next pass.
		while (this.kjy < leftOverflow || this.kka < rightOverflow)
		{
			this.kjy = Math.Max(this.kjy, leftOverflow);
			this.kka = Math.Max(this.kka, rightOverflow);

			leftOverflow = this.GetCategoryLabelOverflow(true);
			rightOverflow = this.GetCategoryLabelOverflow(false);
		}
	}

	private float GetCategoryLabelOverflow(bool isLeft)
	{
		if (kjl.gns() || kjl.ᜄ())
		{
			return 0f;
		}

		// On a mirrored axis the left edge shows the last tick, so the end to measure swaps.
		bool fromStart = isLeft ? !kjl.gof() : kjl.gof();
		SizeF size = this.MeasureEdgeLabel(fromStart);

		if (!this.CategoryLabelsOverflow)
		{
			if (kjl.ᜪ())
			{
				return 0f;
			}

			// An unrotated edge label sticks out by half its width past the end tick, for example
			// 25 for a width of 50. With the ᜪ() half-interval shift it is counted as 0.
			return size.Width / 2f;
		}

		float width = GetRotatedExtent(size);

		// Rotated labels hang toward one side only, the side ᜮ() selects, so the other side gets
		// 0.
		if (kjl.ᜮ() != isLeft)
		{
			return 0f;
		}

		if (kjl.ᜪ())
		{
			// The half-interval shift of ᜪ() moves the label inward, so that much less sticks out.
			return width - this.CategoryInterval / 2f;
		}

		return width;
	}

	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		DataPoint labelVal;
		int index;

		if (fromStart)
		{
			index = 0;
			labelVal = kjl.gob()[index];

			// Walks inward past ticks whose ᜈ() truncates to 0. If every tick does, the last one
			// visited is measured.
			while ((int)labelVal.ᜈ() == 0 && index < kjl.gob().Length)
			{
				labelVal = kjl.gob()[index++];
			}
		}
		else
		{
			index = kjl.gob().Length - 1;
			labelVal = kjl.gob()[index];

			while ((int)labelVal.ᜈ() == 0 && index >= 0)
			{
				labelVal = kjl.gob()[index--];
			}
		}

		sprₒ lableTextSpan = labelVal.ᜀ(kjn.ᜆ(), kjl.gnz(), kjl.ᜊ(), kjn);
		return lableTextSpan.ᜁ().Size;
	}

	/// <summary>
	/// Width and height are maximised separately, so they may come from different labels. An empty
	/// array gives an empty size.
	/// </summary>
	private SizeF MeasureLabels(DataPoint[] tickValues, AxisModel axisField)
	{
		float maxWidth = 0;
		float maxHeight = 0;

		for (int i = 0; i < tickValues.Length; ++i)
		{
			sprₒ tickLableTextSpan = tickValues[i].ᜀ(kjn.ᜆ(), axisField.gnz(), axisField.ᜊ(), kjn);

			maxWidth = Math.Max(maxWidth, tickLableTextSpan.ᜁ().Width);
			maxHeight = Math.Max(maxHeight, tickLableTextSpan.ᜁ().Height);
		}

		return new SizeF(maxWidth, maxHeight);
	}

	private static float GetRotatedExtent(SizeF labelTextSize)
	{
		// Projects a box rotated 45 degrees: w/√2 + h/√2. For example, 40 by 10 gives 28.28 + 7.07
		// = 35.36.
		float cosTheata = (float)Math.Sqrt(labelTextSize.Width * labelTextSize.Width / 2); 
		float sinTheta = (float)Math.Sqrt(labelTextSize.Height * labelTextSize.Height / 2);

		return cosTheata + sinTheta;
	}

	#endregion
}
