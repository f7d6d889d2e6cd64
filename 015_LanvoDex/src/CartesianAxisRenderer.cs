/*
 * Lays out and draws a chart plane where the axis held in ole runs horizontally and the axis held
 * in oll runs vertically. MapPoint turns a pair of axis values into plot coordinates, and the
 * tick, gridline, label and point-transform methods all go through it. LayoutAxes sets the margin
 * fields in a fixed order: category label width, then value label extent, then corrections for the
 * axis crossing point. MapPoint adds olt and olw to every point, so points mapped before layout
 * have no margin offset. Label sizes are measured lazily and cached, and value labels turn by 45°
 * once the widest one no longer fits the space between drawn labels; that choice affects both the
 * margins and where labels are placed.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianAxisRenderer : sprỲ
{
	/// <summary>
	/// Cached size of the widest and tallest value label. SizeF.Empty means the labels have not
	/// been measured yet.
	/// </summary>
	private SizeF valueLabelSize;

	private SizeF categoryLabelSize;

	/// <summary>
	/// Pixels per category unit: the vertical extent ᜤ() divided by oll.jvl().
	/// </summary>
	private float CategoryScale
	{
		get
		{
			return this.ᜤ() / this.oll.jvl();
		}
	}

	private float ValueScale
	{
		get
		{
			return this.ᜢ() / this.ole.jvl();
		}
	}

	/// <summary>
	/// Distance in axis units from the crossing value ᜆ() to ᜋ(). When jvo() is true it is measured
	/// from jvm() instead. For example, ᜋ()=0, jvm()=10 and ᜆ()=3 give 3, or 7 when jvo() is true.
	/// </summary>
	private float CategoryOriginDistance
	{
		get
		{
			float result;
			if (!this.oll.jvo())
			{
				result = Math.Abs(this.oll.ᜆ() - this.oll.ᜋ());
			}
			else
			{
				result = Math.Abs(this.oll.jvm() - this.oll.ᜆ());
			}
			return result;
		}
	}

	/// <summary>
	/// The rest of the axis span beyond the crossing point; with the numbers above, 10 - 3 = 7.
	/// </summary>
	private float CategoryRemainder
	{
		get
		{
			return this.oll.jvl() - this.CategoryOriginDistance;
		}
	}

	private float ValueOriginDistance
	{
		get
		{
			float result;
			if (!this.ole.jvo())
			{
				result = Math.Abs(this.ole.ᜆ() - this.ole.ᜋ());
			}
			else
			{
				result = Math.Abs(this.ole.jvm() - this.ole.ᜆ());
			}
			return result;
		}
	}

	private float ValueRemainder
	{
		get
		{
			return this.ole.jvl() - this.ValueOriginDistance;
		}
	}

	/// <summary>
	/// Rotation is needed when the widest value label is wider than the distance between drawn
	/// labels. For example, a 50px label with a 20px spacing and a step of 2 gives 50 &gt; 40, so
	/// the labels rotate.
	/// </summary>
	private bool RotateValueLabels
	{
		get
		{
			return this.MaxValueLabelWidth > this.ValueSpacing * (float)this.ValueLabelStep;
		}
	}

	private float MaxCategoryLabelWidth
	{
		get
		{
			return this.CategoryLabelSize.Width;
		}
	}

	private float MaxValueLabelWidth
	{
		get
		{
			return this.ValueLabelSize.Width;
		}
	}

	/// <summary>
	/// Vertical room the value labels need: their height when upright, or the height of the 45°
	/// projection when rotated.
	/// </summary>
	private float ValueLabelExtent
	{
		get
		{
			float result;
			if (!this.RotateValueLabels)
			{
				result = this.ValueLabelSize.Height;
			}
			else
			{
				result = CartesianAxisRenderer.RotatedExtent(this.ValueLabelSize);
			}
			return result;
		}
	}

	private float CategorySpacing
	{
		get
		{
			// Ticks are counted as intervals, so there is one fewer interval than labels; with one
			// label the count is held at one so the spacing stays finite.
			return this.ᜤ() / (float)Math.Max(this.oll.jvk().Length - 1, 1);
		}
	}

	private int CategoryLabelStep
	{
		get
		{
			return StepCalculator.ᜀ(this.CategorySpacing, this.oll.jvi(), this.olg);
		}
	}

	/// <summary>
	/// Uses the same interval rule as CategorySpacing, applied to the horizontal extent ᜢ().
	/// </summary>
	private float ValueSpacing
	{
		get
		{
			return this.ᜢ() / (float)Math.Max(this.ole.jvk().Length - 1, 1);
		}
	}

	private int ValueLabelStep
	{
		get
		{
			return StepCalculator.ᜀ(this.ValueSpacing, this.ole.jvi(), this.olg);
		}
	}

	/// <summary>
	/// When ᜪ() is true, points move half a tick interval so they sit between ticks instead of on
	/// them.
	/// </summary>
	private float ValueShift
	{
		get
		{
			float result;
			if (!this.ole.ᜪ())
			{
				result = 0f;
			}
			else
			{
				result = this.ValueSpacing / 2f;
			}
			return result;
		}
	}

	private float CategoryShift
	{
		get
		{
			float result;
			if (!this.oll.ᜪ())
			{
				result = 0f;
			}
			else
			{
				result = this.CategorySpacing / 2f;
			}
			return result;
		}
	}

	/// <summary>
	/// A measurement that comes out empty, for example when there are no labels, is not kept and is
	/// measured again on the next read.
	/// </summary>
	private SizeF ValueLabelSize
	{
		get
		{
			if (this.valueLabelSize.IsEmpty)
			{
				this.valueLabelSize = this.MeasureLabels(this.ole.jvk(), this.ole);
			}
			return this.valueLabelSize;
		}
	}

	private SizeF CategoryLabelSize
	{
		get
		{
			if (this.categoryLabelSize.IsEmpty)
			{
				this.categoryLabelSize = this.MeasureLabels(this.oll.jvk(), this.oll);
			}
			return this.categoryLabelSize;
		}
	}

	/// <summary>
	/// Both size caches start empty so the first read measures the labels.
	/// </summary>
	internal CartesianAxisRenderer(AxisInfo firstAxis, AxisInfo secondAxis, sprᤢ context, RectangleF bounds, bool option) : base(firstAxis, secondAxis, context, bounds)
	{
		this.valueLabelSize = SizeF.Empty;
		this.categoryLabelSize = SizeF.Empty;
		this.ᜂ(option);
	}

	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Cartesian;
		}
	}

	public override PointF Origin()
	{
		return this.MapPoint(this.ole.ᜆ(), this.oll.ᜆ());
	}

	/// <summary>
	/// olm picks which argument is horizontal: when olm is set, first goes to the value axis and
	/// second to the category axis, and when it is not they swap. The half-interval shifts are then
	/// added to X and taken from Y.
	/// </summary>
	public override PointF TransformPoint(float first, float second)
	{
		float num;
		if (this.olm)
		{
			num = first;
		}
		else
		{
			num = second;
		}
		float num2 = num;
		float num3;
		if (this.olm)
		{
			num3 = second;
		}
		else
		{
			num3 = first;
		}
		float num4 = num3;
		PointF pointF = this.MapPoint(num2, num4);
		return new PointF(pointF.X + this.ValueShift, pointF.Y - this.CategoryShift);
	}

	/// <summary>
	/// Both values are offset by their axis minimum ᜋ() and then scaled. When oll.jvo() is false, Y
	/// is flipped so that larger values move up. For example, with ᜤ()=200, a range of 10 and a
	/// value of 5, Y = 200 - 5·20 = 100, before olw is added. When ole.jvo() is true, X is flipped
	/// from the right edge ᜢ().
	/// </summary>
	private PointF MapPoint(float horizontal, float vertical)
	{
		horizontal -= this.ole.ᜋ();
		vertical -= this.oll.ᜋ();
		float num;
		float num2;
		if (!this.oll.jvo())
		{
			if (!this.ole.jvo())
			{
				num = (this.ᜤ() - vertical * this.CategoryScale);
				num2 = horizontal * this.ValueScale;
			}
			else
			{
				num = (this.ᜤ() - vertical * this.CategoryScale);
				num2 = (this.ᜢ() - horizontal * this.ValueScale);
			}
		}
		else if (!this.ole.jvo())
		{
			num = vertical * this.CategoryScale;
			num2 = horizontal * this.ValueScale;
		}
		else
		{
			num = vertical * this.CategoryScale;
			num2 = (this.ᜢ() - horizontal * this.ValueScale);
		}
		float x = num2;
		x += this.olt;
		float num3 = num;
		num3 += this.olw;
		return new PointF(x, num3);
	}

	protected override void DrawValueAxisLines()
	{
		// The gridlines span the full category range at the value crossing point. Only the Y
		// values of these two points are used as line ends.
		PointF startPt = this.MapPoint(this.ole.ᜆ(), this.oll.ᜋ());
		PointF endPt = this.MapPoint(this.ole.ᜆ(), this.oll.jvm());
		if (this.ole.ᜩ() != null)
		{
			this.DrawGridLines(this.ole, startPt, endPt, true, false);
		}
		if (this.ole.jvd() != null)
		{
			this.DrawGridLines(this.ole, startPt, endPt, true, true);
		}
	}

	protected override void DrawCategoryAxisLines()
	{
		PointF startPt = this.MapPoint(this.ole.ᜋ(), this.oll.ᜆ());
		PointF endPt = this.MapPoint(this.ole.jvm(), this.oll.ᜆ());
		if (this.oll.ᜩ() != null)
		{
			this.DrawGridLines(this.oll, startPt, endPt, false, false);
		}
		if (this.oll.jvd() != null)
		{
			this.DrawGridLines(this.oll, startPt, endPt, false, true);
		}
	}

	/// <summary>
	/// Passing the label value as both coordinates works because only the X (vertical lines) or the
	/// Y (horizontal lines) of the mapped point is used. Minor lines use ᜥ() with format ᜩ(); major
	/// lines use jvk() with format jvd().
	/// </summary>
	private void DrawGridLines(AxisInfo axis, PointF start, PointF end, bool vertical, bool major)
	{
		DataLabel[] tickLabels;
		if (major)
		{
			tickLabels = axis.jvk();
		}
		else
		{
			tickLabels = axis.ᜥ();
		}
		sprῈ lineFormat;
		if (major)
		{
			lineFormat = axis.jvd();
		}
		else
		{
			lineFormat = axis.ᜩ();
		}
		foreach (DataLabel current in tickLabels)
		{
			PointF pointF = this.MapPoint(current.ᜀ(), current.ᜀ());
			PointF lineStart;
			if (vertical)
			{
				lineStart = new PointF(pointF.X, start.Y);
			}
			else
			{
				lineStart = new PointF(start.X, pointF.Y);
			}
			PointF lineEnd;
			if (vertical)
			{
				lineEnd = new PointF(pointF.X, end.Y);
			}
			else
			{
				lineEnd = new PointF(end.X, pointF.Y);
			}
			this.ᜀ(lineStart, lineEnd, lineFormat, major);
		}
	}

	/// <summary>
	/// Draws the axis line along the full value range at the category crossing point. Each tick is
	/// olf long, pointing up when the axis position is Top and down otherwise.
	/// </summary>
	protected override void DrawValueTicks()
	{
		PointF pointF = this.MapPoint(this.ole.ᜋ(), this.oll.ᜆ());
		PointF pointF2 = this.MapPoint(this.ole.jvm(), this.oll.ᜆ());
		this.ᜀ(pointF, pointF2, this.ole.ᜊ());
		int num = 0;
		foreach (DataLabel label in this.ole.jvk())
		{
			PointF pointF3 = this.MapPoint(label.ᜀ(), this.oll.ᜆ());
			float num2;
			if (this.ole.ᜬ() == AxisPosition.Top)
			{
				num2 = pointF3.Y - this.olf;
			}
			else
			{
				num2 = pointF3.Y + this.olf;
			}
			float y = num2;
			PointF startPt = new PointF(pointF3.X, y);
			this.ᜀ(startPt, pointF3, this.ole.ᜊ());
			// Labels are drawn on the first tick and then on every ValueLabelStep-th tick after
			// it.
			if (num % this.ValueLabelStep == 0)
			{
				this.ᜁ(label, false);
			}
			num++;
		}
	}

	protected override void DrawCategoryTicks()
	{
		PointF pointF = this.MapPoint(this.ole.ᜆ(), this.oll.ᜋ());
		PointF pointF2 = this.MapPoint(this.ole.ᜆ(), this.oll.jvm());
		this.ᜀ(pointF, pointF2, this.oll.ᜊ());
		int num = 0;
		foreach (DataLabel label in this.oll.jvk())
		{
			PointF pointF3 = this.MapPoint(this.ole.ᜆ(), label.ᜀ());
			float num2;
			if (this.oll.ᜬ() == AxisPosition.Left)
			{
				num2 = pointF3.X - this.oln;
			}
			else
			{
				num2 = pointF3.X + this.oln;
			}
			float x = num2;
			PointF startPt = new PointF(x, pointF3.Y);
			this.ᜀ(startPt, pointF3, this.oll.ᜊ());
			// Same thinning rule as for value labels, using CategoryLabelStep.
			if (num % this.CategoryLabelStep == 0)
			{
				this.ᜁ(label, true);
			}
			num++;
		}
	}

	/// <summary>
	/// A category label sits at the value ᜐ() and its own position on the vertical axis. A value
	/// label sits at its own position and the category ᜐ(). The label box is placed by its top-left
	/// corner.
	/// </summary>
	protected override void DrawLabel(DataLabel label, bool isCategory)
	{
		float forRenderingX;
		if (!isCategory)
		{
			forRenderingX = label.ᜀ();
		}
		else
		{
			forRenderingX = this.ole.ᜐ();
		}
		float forRenderingY;
		if (isCategory)
		{
			forRenderingY = label.ᜀ();
		}
		else
		{
			forRenderingY = this.oll.ᜐ();
		}
		AxisInfo axis;
		if (isCategory)
		{
			axis = this.oll;
		}
		else
		{
			axis = this.ole;
		}
		PointF pointF = this.MapPoint(forRenderingX, forRenderingY);
		LabelLayout layout = label.ᜀ(this.olg.ᜆ(), axis.jvi(), axis.ᜊ(), this.olg);
		float a = pointF.Y;
		float num3 = pointF.X;
		if (isCategory)
		{
			// Centres the label on its tick, with the same half-interval shift as TransformPoint.
			a += (-this.CategoryShift - layout.ᜁ().Height / 2f);
			if (!axis.ᜮ())
			{
				num3 += this.oli;
			}
			else
			{
				num3 -= (layout.ᜁ().Width + this.oli);
			}
		}
		else
		{
			if (!axis.ᜮ())
			{
				a -= (layout.ᜁ().Height + this.olh);
			}
			else
			{
				a += this.olh;
			}
			// Upright labels are centred on the tick. Rotated labels start at the tick, or end at
			// it when ᜮ() is true, so that the pivot sits on the tick.
			if (!this.RotateValueLabels)
			{
				num3 += (this.ValueShift - layout.ᜁ().Width / 2f);
			}
			else if (!axis.ᜮ())
			{
				num3 += this.ValueShift;
			}
			else
			{
				num3 += (this.ValueShift - layout.ᜁ().Width);
			}
		}
		PointF location = new PointF(num3, a);
		layout.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		DrawingGroup group = new DrawingGroup();
		group.ᜁ((IDrawCommand)layout.ᜀ());
		// The rotation pivot is the box corner that touches the tick: the top-left corner when ᜮ()
		// is false, and the bottom-right corner when it is true.
		if (!isCategory && this.RotateValueLabels)
		{
			float left;
			if (axis.ᜮ())
			{
				left = location.X + layout.ᜁ().Width;
			}
			else
			{
				left = location.X;
			}
			float top;
			if (axis.ᜮ())
			{
				top = location.Y + layout.ᜁ().Height;
			}
			else
			{
				top = location.Y;
			}
			float y = top;
			float x = left;
			group.ᜀ(new sprẈ());
			sprẈ transform = group.ᜀ();
			float angle = -45f;
			PointF point = new PointF(x, y);
			transform.ᜀ(angle, point);
		}
		this.olg.ᜄ().ᜁ((IDrawCommand)group);
	}

	/// <summary>
	/// Divides one tick interval into whole + percent/100 parts. For example, a spacing of 60 with
	/// whole 1 and percent 50 gives 60 / 1.5 = 40. The horizontal spacing is used when olm is set,
	/// and the vertical spacing otherwise.
	/// </summary>
	internal float ComputeScale(int whole, int percent)
	{
		float num;
		if (!this.olm)
		{
			num = this.CategorySpacing;
		}
		else
		{
			num = this.ValueSpacing;
		}
		return num / ((float)whole + (float)percent / 100f);
	}

	/// <summary>
	/// The order matters: origin adjustment reads margins set by the two earlier steps, and the
	/// minimum margins are applied last.
	/// </summary>
	protected override void LayoutAxes()
	{
		this.LayoutCategoryAxisMargins();
		this.LayoutValueAxisMargins();
		this.AdjustMarginsForOrigin();
	}

	/// <summary>
	/// When jvn() is true, the margin on the side the labels face is recomputed from how far the
	/// crossing point is from that edge, in proportion to the axis range.
	/// </summary>
	private void AdjustMarginsForOrigin()
	{
		if (this.ole.jvn())
		{
			if (this.ole.ᜮ())
			{
				this.olr = CartesianAxisRenderer.ComputeMargin(this.olr, this.olo.Height, this.CategoryOriginDistance, this.oll.jvl(), this.olk);
			}
			else
			{
				this.olw = CartesianAxisRenderer.ComputeMargin(this.olw, this.olo.Height, this.CategoryRemainder, this.oll.jvl(), this.olk);
			}
		}
		if (this.oll.jvn())
		{
			if (this.oll.ᜮ())
			{
				this.olt = CartesianAxisRenderer.ComputeMargin(this.olt, this.olo.Width, this.ValueOriginDistance, this.ole.jvl(), this.GetLabelOverhang(true));
			}
			else
			{
				this.olv = CartesianAxisRenderer.ComputeMargin(this.olv, this.olo.Width, this.ValueRemainder, this.ole.jvl(), this.GetLabelOverhang(false));
			}
		}
		this.EnsureMinimumMargins();
	}

	private void EnsureMinimumMargins()
	{
		this.olt = Math.Max(this.olt, (float)this.olj);
		this.olv = Math.Max(this.olv, (float)this.olj);
		this.olw = Math.Max(this.olw, (float)this.olk);
		this.olr = Math.Max(this.olr, (float)this.olk);
	}

	/// <summary>
	/// Keeps a reduced margin only when it takes a larger share of the total than part/range does.
	/// For example, margin 40 of 400 is 0.1. Against 1/20 = 0.05 it becomes 0.95·40 = 38; against
	/// 2/10 = 0.2 the fallback is returned.
	/// </summary>
	private static float ComputeMargin(float margin, float total, float part, float range, float fallback)
	{
		float ratio = margin / total;
		float limit = part / range;
		float result;
		if (!(ratio <= limit))
		{
			result = (1f - limit) * margin;
		}
		else
		{
			result = fallback;
		}
		return result;
	}

	/// <summary>
	/// Skipped when jvb() or ᜄ() is true. Otherwise the label extent plus the olh gap goes on the
	/// side selected by ᜮ(), and the other side gets olk.
	/// </summary>
	private void LayoutValueAxisMargins()
	{
		if (!this.ole.jvb() && !this.ole.ᜄ())
		{
			float num = this.ValueLabelExtent + this.olh;
			this.olw = ((!this.ole.ᜮ()) ? num : this.olk);
			this.olr = ((!this.ole.ᜮ()) ? this.olk : num);
		}
	}

	private void LayoutCategoryAxisMargins()
	{
		if (!this.oll.jvb() && !this.oll.ᜄ())
		{
			float num = this.MaxCategoryLabelWidth + this.oli;
			this.olt = ((!this.oll.ᜮ()) ? ((float)olj) : num);
			this.olv = ((!this.oll.ᜮ()) ? num : ((float)olj));
		}
		// Overhang is measured again after each raise, and margins only grow through Math.Max, so
		// the loop ends once neither overhang exceeds its margin.
		float num2 = this.GetLabelOverhang(true);
		float num3 = this.GetLabelOverhang(false);
		while (this.olt < num2 || this.olv < num3)
		{
			this.olt = System.Math.Max(this.olt, num2);
			this.olv = System.Math.Max(this.olv, num3);
			num2 = this.GetLabelOverhang(true);
			num3 = this.GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// How far the first or last value label reaches past the plot edge. Upright labels reach out
	/// by half their width, or not at all when ᜪ() centres them between ticks. Rotated labels reach
	/// out only on the side matching ᜮ(), by their projected extent, less half an interval when ᜪ()
	/// is true.
	/// </summary>
	private float GetLabelOverhang(bool atStart)
	{
		float result;
		if (this.ole.jvb() || this.ole.ᜄ())
		{
			result = 0f;
		}
		else
		{
			bool fromStart;
			if (atStart)
			{
				fromStart = !this.ole.jvo();
			}
			else
			{
				fromStart = this.ole.jvo();
			}
			SizeF size = this.GetEdgeLabelSize(fromStart);
			if (!this.RotateValueLabels)
			{
				if (this.ole.ᜪ())
				{
					result = 0f;
				}
				else
				{
					result = size.Width / 2f;
				}
			}
			else
			{
				float extent = CartesianAxisRenderer.RotatedExtent(size);
				if (this.ole.ᜮ() != atStart)
				{
					result = 0f;
				}
				else if (this.ole.ᜪ())
				{
					result = extent - this.ValueSpacing / 2f;
				}
				else
				{
					result = extent;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Starts at the first or last label and walks inward past labels whose ᜈ() is zero.
	/// </summary>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		int num;
		if (fromStart)
		{
			num = 0;
		}
		else
		{
			num = this.ole.jvk().Length - 1;
		}
		int num2 = num;
		DataLabel label = this.ole.jvk()[num2];
		while (fromStart && (int)label.ᜈ() == 0 && num2 < this.ole.jvk().Length)
		{
			label = this.ole.jvk()[num2++];
		}
		while (!fromStart && (int)label.ᜈ() == 0 && num2 >= 0)
		{
			label = this.ole.jvk()[num2--];
		}
		LabelLayout layout = label.ᜀ(this.olg.ᜆ(), this.ole.jvi(), this.ole.ᜊ(), this.olg);
		RectangleF rectangleF = layout.ᜁ();
		return rectangleF.Size;
	}

	/// <summary>
	/// Width and height are maxima taken separately, so they may come from different labels. An
	/// empty array gives (0, 0).
	/// </summary>
	private SizeF MeasureLabels(DataLabel[] labels, AxisInfo axis)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < labels.Length; i++)
		{
			LabelLayout layout = labels[i].ᜀ(this.olg.ᜆ(), axis.jvi(), axis.ᜊ(), this.olg);
			RectangleF rectangleF = layout.ᜁ();
			num = Math.Max(num, rectangleF.Width);
			RectangleF rectangleF2 = layout.ᜁ();
			num2 = Math.Max(num2, rectangleF2.Height);
		}
		return new SizeF(num, num2);
	}

	/// <summary>
	/// Size of a box turned by 45°: w/√2 + h/√2. For example, a 10×10 box gives about 7.07 + 7.07 =
	/// 14.14.
	/// </summary>
	private static float RotatedExtent(SizeF size)
	{
		return (float)Math.Sqrt((double)(size.Width * size.Width / 2f)) + (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
	}
}
