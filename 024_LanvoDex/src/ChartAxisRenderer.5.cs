/*
 * Draws a chart's third (depth) axis by shifting every element along a per-category step (ubx,
 * uby), scaled by the count of category entries. The layout overrides first reserve margin space
 * for that shift and for the label column, then size the step from the plot height or width.
 * Walls, floor, axis lines, grid lines, ticks and labels all reuse the same step or its cached
 * full-depth total from DepthOffset. Screen y runs downward, so the step is always applied with
 * its y negated.
 */
using System;
using System.Drawing;

internal partial class ChartAxisRenderer : CartesianChartRenderer
{
	internal ChartAxisRenderer(ChartAxisOwner A_0, ChartAxisStyle A_1, RenderOptions A_2, RectangleF A_3, bool A_4)
		: base(A_0, A_1, A_2, A_3, A_4)
	{
		LayoutManager().aadu();
		EnsureMinimumMargins();
	}

	public override void LayoutCornerShapes()
	{
		// a to d are the four front corners of the plot at each min/max pair of the two axes; e to
		// h are the same corners pushed back by the full depth offset.
		PointF a = ToPlotPoint(uaf.ugk().qzp(), uag.ugk().qzp());
		PointF b = ToPlotPoint(uaf.ugk().qzo(), uag.ugk().qzp());
		PointF c = ToPlotPoint(uaf.ugk().qzp(), uag.ugk().qzo());
		PointF d = ToPlotPoint(uaf.ugk().qzo(), uag.ugk().qzo());
		PointF e = DepthOffset().akoj(a);
		PointF f = DepthOffset().akoj(b);
		PointF g = DepthOffset().akoj(c);
		PointF h = DepthOffset().akoj(d);
		if (BackWallFormat() != null)
		{
			AxisShapeGroup backWall = CreateWallShape(e, f, h, g, BackWallFormat().akkl(), BackWallFormat().akkk(), true);
			backWall.igz(CurveBuilder2.aodn(backWall.iha(), 100f));
		}
		if (SideWallFormat() != null)
		{
			AxisShapeGroup sideWall = CreateWallShape(a, c, g, e, SideWallFormat().akkl(), SideWallFormat().akkk(), true);
			sideWall.igz(CurveBuilder2.aodn(sideWall.iha(), 50f));
		}
		// The floor lies at the qzs position of the value axis, or of the category axis when uah
		// is set, and spans the other axis.
		PointF floorStart = ((!uah) ? ToPlotPoint(uaf.ugk().qzs(), uag.ugk().qzp()) : ToPlotPoint(uaf.ugk().qzp(), uag.ugk().qzs()));
		PointF floorEnd = ((!uah) ? ToPlotPoint(uaf.ugk().qzs(), uag.ugk().qzo()) : ToPlotPoint(uaf.ugk().qzo(), uag.ugk().qzs()));
		PointF shiftedStart = DepthOffset().akoj(floorStart);
		PointF shiftedEnd = DepthOffset().akoj(floorEnd);
		if (FloorFormat() != null)
		{
			AxisShapeGroup floor = CreateWallShape(floorStart, floorEnd, shiftedEnd, shiftedStart, FloorFormat().akkl(), FloorFormat().akkk(), true);
			floor.igz(CurveBuilder2.aodn(floor.iha(), 75f));
		}
	}

	public override RectangleF ComputeBounds()
	{
		// The box grows toward the side the step points to. Example: uab 50, ubx -10 and 3
		// categories give left 20 and 30 extra width.
		float a = ((ubx >= 0f) ? uab : (uab + ubx * GetDepthCount()));
		float top = ((uby <= 0f) ? uad : (uad - uby * GetDepthCount()));
		float e = uao() + Math.Abs(ubx) * GetDepthCount();
		return new RectangleF(a, top, e, uap() + Math.Abs(uby) * GetDepthCount());
	}

	internal ElementGroup CreateScaledOffsetVector(int A_0, int A_1)
	{
		// A_1 / 100f keeps the fraction, so A_1 50 gives a divisor of 1.5. Example: ubx 10, A_0 2,
		// A_1 50 gives 10/1.5*0.25 + 20, about 21.67.
		float offsetX = ubx / (1 + A_1 / 100f) * (A_1 / 200f) + ubx * A_0;
		float offsetY = uby / (1 + A_1 / 100f) * (A_1 / 200f) + uby * A_0;
		ElementGroup vector = new ElementGroup();
		vector.akoj(offsetX, -offsetY);
		return vector;
	}

	internal ElementGroup CreateOffsetVector(int A_0)
	{
		// The divisor is 1 + A_0 / 100f: A_0 0 keeps the full step, 100 halves it.
		float offsetX = ubx / (1 + A_0 / 100f);
		float offsetY = uby / (1 + A_0 / 100f);
		ElementGroup vector = new ElementGroup();
		vector.akoj(offsetX, -offsetY);
		return vector;
	}

	protected override void ResolveHorizontalExtents()
	{
		base.ResolveHorizontalExtents();
		ApplyScaleFactor();
		ReserveHorizontalSpace();
	}

	protected override void ResolveVerticalExtents()
	{
		base.ResolveVerticalExtents();
		// Releasing must come before ApplyScaleFactor, because it subtracts the space that the old
		// ubx reserved; once the step is rescaled it can no longer undo the earlier reservation
		// exactly.
		ReleaseHorizontalSpace();
		ApplyScaleFactor();
		ReserveHorizontalSpace();
		ReserveVerticalSpace();
	}

	protected override VisualElement BuildPrimaryTickMarks()
	{
		VisualElement obj = base.BuildPrimaryTickMarks();
		if (GetPlotMinimum() < 0 && uaf.ufj() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom)
		{
			obj.igr();
		}
		// Top-axis ticks get a new parent group moved by the full depth offset, so they sit at the
		// back edge.
		if (uaf.ufj() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
		{
			obj.Parent(new ElementGroup());
			obj.Parent().akol(DepthOffset());
		}
		return obj;
	}

	protected override VisualElement BuildSecondaryTickMarks()
	{
		VisualElement obj = base.BuildSecondaryTickMarks();
		if ((GetRotationAngle() >= 180 && uag.ufj() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left) || (GetRotationAngle() < 180 && uag.ufj() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right))
		{
			obj.Parent(new ElementGroup());
			obj.Parent().akol(DepthOffset());
		}
		return obj;
	}

	protected override void DrawAxisSegment(AxisModel A_0, PointF A_1, PointF A_2, bool A_3, bool A_4)
	{
		DataPoint[] array;
		AxisLine axisLine;
		// A_4 picks the major data points and line style; otherwise the minor ones are used.
		if (A_4)
		{
			array = A_0.ugk().qzl();
			axisLine = A_0.ufu();
		}
		else
		{
			array = A_0.ugk().qzm();
			axisLine = A_0.ufx();
		}
		for (int i = 0; i < array.Length; i++)
		{
			DataPoint dataPoint = array[i];
			PointF position = ToPlotPoint(dataPoint.wai(), dataPoint.wai());
			// A_3 set gives vertical lines at each point's X, spanning A_1.Y to A_2.Y; otherwise
			// horizontal lines at each point's Y.
			PointF start = ((!A_3) ? new PointF(A_1.X, position.Y) : new PointF(position.X, A_1.Y));
			PointF end = ((!A_3) ? new PointF(A_2.X, position.Y) : new PointF(position.X, A_2.Y));
			PointF shiftedStart = DepthOffset().akoj(start);
			PointF shiftedEnd = DepthOffset().akoj(end);
			// When rotated to 180 or more the line is drawn from the back edge toward the front instead
			// of front to back.
			if (A_0.ugm() && GetRotationAngle() >= 180)
			{
				__n4e07408562bedb8b60ce05c1(new PointF[3] { shiftedStart, shiftedEnd, end }, axisLine, A_4);
			}
			else
			{
				// Each line is a three-point path: along the front edge, then back across the full
				// depth.
				__n4e07408562bedb8b60ce05c1(new PointF[3] { start, shiftedStart, shiftedEnd }, axisLine, A_4);
			}
		}
	}

	/// <summary>
	/// Draws the ticks.
	/// </summary>
	protected override void DrawTickMarks()
	{
		if (GetPlotMinimum() >= 0 && AxisInfo() != null && !AxisInfo().ufq())
		{
			PointF a = ToPlotPoint(uaf.ugk().qzp(), uag.ugk().qzs());
			PointF b = ToPlotPoint(uaf.ugk().qzo(), uag.ugk().qzs());
			// The tick column starts at the rightmost floor corner when the rotation is below 180,
			// otherwise at the leftmost, and moves by one step per category.
			PointF leftPoint = ((a.X < b.X) ? a : b);
			PointF rightPoint = ((!(a.X > b.X)) ? b : a);
			PointF startPoint = ((!IsRotationBelowHalfTurn()) ? leftPoint : rightPoint);
			ElementGroup step = new ElementGroup();
			step.akoj(ubx, -uby);
			PointF current = startPoint;
			int index = 0;
			// Runs depth count plus one times, so there is a tick at both ends of every category
			// band. Example: 3 categories give ticks at indices 0 to 3.
			while (index <= GetDepthCount())
			{
				if (AxisInfo().ufw() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None)
				{
					float startX = current.X;
					float endX = current.X;
					LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark tickMark = AxisInfo().ufw();
					switch (tickMark)
					{
					// Cross extends both ways by uag.ugx(); Inside and Outside extend one way, and
					// which way flips with the rotation side.
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
						startX += uag.ugx();
						endX -= uag.ugx();
						break;
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
						startX += (IsRotationBelowHalfTurn() ? (-uag.ugx()) : uag.ugx());
						break;
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
						startX += (IsRotationBelowHalfTurn() ? uag.ugx() : (-uag.ugx()));
						break;
					}
					__nd4735e3a265e16eee03f5971(new PointF(startX, current.Y), new PointF(endX, current.Y), uag.ugd());
				}
				PointF previous = current;
				current = step.akoj(current);
				if (index % GetLabelInterval() == 0)
				{
					// With agvd() at 0 the labels run in reverse. Example: 3 categories give index
					// 0 → 2 and index 3 → -1, which DrawCategoryLabel skips.
					int labelIndex = ((AxisInfo().ugf().agvd() == 0) ? (uau.imz().Count - (index + 1)) : index);
					DrawCategoryLabel(labelIndex, previous, current);
				}
				index++;
			}
		}
	}

	protected override void DrawGridLines()
	{
		if (AxisInfo() == null || AxisInfo().ufq())
		{
			return;
		}
		// A NaN major unit falls back to one step per category, and a NaN minor unit falls back to
		// half the major unit.
		double majorUnit = (double.IsNaN(AxisInfo().uga()) ? 1.0 : AxisInfo().uga());
		double minorUnit = (double.IsNaN(AxisInfo().ugb()) ? (majorUnit / 2.0) : AxisInfo().ugb());
		if (AxisInfo().ufx() != null)
		{
			// Minor lines are drawn before major ones.
			DrawGridLineSet(AxisInfo().ufx(), minorUnit, false);
		}
		if (AxisInfo().ufu() != null)
		{
			DrawGridLineSet(AxisInfo().ufu(), majorUnit, true);
		}
		base.DrawGridLines();
	}

	private void DrawGridLineSet(AxisLine A_0, double A_1, bool A_2)
	{
		if (A_0 != null)
		{
			ElementGroup step = new ElementGroup();
			step.akoj(ubx * (float)A_1, -uby * (float)A_1);
			PointF horizontalStart = ToPlotPoint(uaf.ugk().qzp(), uag.ugk().qzs());
			PointF horizontalEnd = ToPlotPoint(uaf.ugk().qzo(), uag.ugk().qzs());
			PointF verticalStart = ToPlotPoint(uaf.ugk().qzs(), uag.ugk().qzp());
			PointF verticalEnd = ToPlotPoint(uaf.ugk().qzs(), uag.ugk().qzo());
			// Lines are drawn at offsets 0 to count units. Example: 3 categories and unit 0.5 give
			// count 6 and 7 lines, the last at the full depth.
			int count = (int)(GetDepthCount() / A_1);
			for (int i = 0; i <= count; i++)
			{
				__nd4735e3a265e16eee03f5971(horizontalStart, horizontalEnd, A_0, A_2);
				__nd4735e3a265e16eee03f5971(verticalStart, verticalEnd, A_0, A_2);
				horizontalStart = step.akoj(horizontalStart);
				horizontalEnd = step.akoj(horizontalEnd);
				verticalStart = step.akoj(verticalStart);
				verticalEnd = step.akoj(verticalEnd);
			}
		}
	}

	protected virtual void ApplyScaleFactor()
	{
		// The per-category share of the plot width (or height when uah is unset) is passed through
		// ChartMath.aifl to get the step length.
		float value = (uah ? uao() : uap()) / (float)uau.ini();
		float extent = ChartMath.aifl(uau, value, LayoutManager().aadq());
		ScaleAxisExtent(extent);
	}

	protected void ScaleAxisExtent(float A_0)
	{
		// Both angles go through ByteConverter.aixw before the sine, so the step's x follows the
		// rotation and its y follows GetPlotMinimum.
		ubx = A_0 * (float)Math.Sin(ByteConverter.aixw(GetRotationAngle()));
		uby = A_0 * (float)Math.Sin(ByteConverter.aixw(GetPlotMinimum()));
		// Caps the vertical step at three quarters of the plot height spread over the categories,
		// and scales x by the same factor to keep the direction. Example: uap 400 and 3 categories
		// cap at 100, so uby 150 becomes 100 and ubx shrinks by 2/3.
		if (Math.Abs(GetMaxDepthStep()) < Math.Abs(uby))
		{
			float factor = GetMaxDepthStep() / Math.Abs(uby);
			uby *= factor;
			ubx *= factor;
		}
	}

	private void ReserveHorizontalSpace()
	{
		// The label column goes on the right when the rotation is below 180, otherwise on the
		// left. The depth extent is added on the side the step points to; a negative ubx makes the
		// subtraction grow uab.
		float labelWidth = (ShowsCategoryLabels() ? GetCachedLabelWidth() : 0f);
		if (IsRotationBelowHalfTurn())
		{
			uac += labelWidth;
		}
		else
		{
			uab += labelWidth;
		}
		if (ubx > 0f)
		{
			uac += ubx * GetDepthCount();
		}
		else
		{
			uab -= ubx * GetDepthCount();
		}
	}

	private void ReleaseHorizontalSpace()
	{
		// Exact inverse of ReserveHorizontalSpace; it only cancels it while ubx and the cached
		// label width still match the values used to reserve.
		float labelWidth = (ShowsCategoryLabels() ? GetCachedLabelWidth() : 0f);
		if (IsRotationBelowHalfTurn())
		{
			uac -= labelWidth;
		}
		else
		{
			uab -= labelWidth;
		}
		if (ubx > 0f)
		{
			uac -= ubx * GetDepthCount();
		}
		else
		{
			uab += ubx * GetDepthCount();
		}
	}

	private void ReserveVerticalSpace()
	{
		// A positive uby pushes the back of the plot up, so top margin grows; otherwise the bottom
		// margin does.
		if (uby > 0f)
		{
			uad += uby * GetDepthCount();
		}
		else
		{
			uae -= uby * GetDepthCount();
		}
	}

	private void EnsureMinimumMargins()
	{
		// Margins only grow: each becomes at least the depth extent on the side the step points
		// to, or uar()/uaq() on the other side.
		uab = Math.Max(uab, GetMinLeftMargin());
		uac = Math.Max(uac, GetMinRightMargin());
		uad = Math.Max(uad, GetMinTopMargin());
		uae = Math.Max(uae, GetMinBottomMargin());
	}

	private AxisShapeGroup CreateWallShape(PointF A_0, PointF A_1, PointF A_2, PointF A_3, AxisLine A_4, ShapeStyle2 A_5, bool A_6)
	{
		AxisShapeGroup shape = AxisShapeGroup.igz(new PointF[4] { A_0, A_1, A_2, A_3 }, true);
		// A_6 chooses between two style sources; all three calls in this class pass true.
		if (A_6)
		{
			ChartMath.aifl(shape, A_4, A_5, (ChartElementBase)uai.agsr().oeu(), 0);
		}
		else
		{
			ChartMath.aifl(shape, A_4, A_5, (ChartElementBase)uai.agsr().ofg(), 0);
		}
		uai.agsq().igq((ChildElement)shape);
		return shape;
	}

	private void DrawCategoryLabel(int A_0, PointF A_1, PointF A_2)
	{
		if (!ShowsCategoryLabels())
		{
			return;
		}
		// Indices outside the category list, which the reversed ordering can produce, draw nothing.
		if (A_0 < 0 || A_0 >= uau.imz().Count)
		{
			return;
		}
		AxisLabel label = CreateLabel((ChartAttributeReader)uau.imz()[A_0]);
		float offset;
		// Below 180 the label starts ugy() to the right of the point; otherwise its right edge
		// ends ugy() to the left.
		if (IsRotationBelowHalfTurn())
		{
			offset = AxisInfo().ugy();
		}
		else
		{
			offset = -(label.amoh().Width + AxisInfo().ugy());
		}
		PointF position;
		// Unless IsReversed is overridden, labels are centred in their band between the two step
		// points; the label is also centred vertically on that position.
		if (IsReversed())
		{
			position = new PointF(A_1.X + offset, A_1.Y);
		}
		else
		{
			position = new PointF((A_1.X + A_2.X) / 2f + offset, (A_1.Y + A_2.Y) / 2f);
		}
		label.amog().Parent().akoj(position.X, position.Y - label.amoh().Height / 2f);
		uai.agsq().igq((ChildElement)label.amog());
	}

	private float GetMaxLabelWidth()
	{
		float maxWidth = 0f;
		// Builds every category label just to measure it, so GetCachedLabelWidth keeps the result.
		foreach (ChartAttributeReader item in uau.imz())
		{
			AxisLabel label = CreateLabel(item);
			maxWidth = Math.Max(maxWidth, label.amoh().Width);
		}
		return maxWidth;
	}

	private AxisLabel CreateLabel(ChartAttributeReader A_0)
	{
		TextFont font = ChartMath.aifr(A_0.apua());
		return AxisLabel.amoe(font, AxisInfo().ugi(), AxisInfo().ugd(), uai.agsr().oek().odh(), uai.agsr().oek().odk(), uai.agsx(), uai, (ChartElementBase)uai.agsr().oeo(), false);
	}

	internal float DirectionX()
	{
		return ubx;
	}

	internal float DirectionY()
	{
		return uby;
	}

	internal AxisModel AxisInfo()
	{
		// Looks up the axis whose id is stored in the AxIdZ attribute.
		return uav.agtw().apuj((int)uau.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
	}

	private ElementGroup DepthOffset()
	{
		// Built from the step on the first call and then reused, so later changes to ubx or uby do
		// not reach it.
		if (ElementGroup.akol(ubw, (ElementGroup)null))
		{
			ubw = new ElementGroup();
			ubw.akoj(ubx * GetDepthCount(), -uby * GetDepthCount());
		}
		return ubw;
	}

	protected virtual int GetDepthCount()
	{
		// Falls back to a single step when there is no axis.
		if (AxisInfo() != null)
		{
			return uau.imz().Count;
		}
		return 1;
	}

	protected virtual bool IsReversed()
	{
		return false;
	}

	protected virtual int GetPlotMinimum()
	{
		return LayoutManager().aads();
	}

	protected virtual int GetRotationAngle()
	{
		return LayoutManager().aadv();
	}

	protected ChartLayoutContext LayoutManager()
	{
		return uav.agtx();
	}

	private float GetMaxDepthStep()
	{
		return uap() * 3f / 4f / GetDepthCount();
	}

	private float GetMinLeftMargin()
	{
		// A step that does not point right puts the whole depth extent on the left; otherwise the
		// minimum is uar().
		if (!(ubx > 0f))
		{
			return Math.Abs(ubx * GetDepthCount());
		}
		return uar();
	}

	private float GetMinRightMargin()
	{
		if (!(ubx < 0f))
		{
			return Math.Abs(ubx * GetDepthCount());
		}
		return uar();
	}

	private float GetMinTopMargin()
	{
		// The top margin takes the depth extent unless uby is negative; the bottom margin mirrors
		// this.
		if (!(uby < 0f))
		{
			return Math.Abs(uby * GetDepthCount());
		}
		return uaq();
	}

	private float GetMinBottomMargin()
	{
		if (!(uby > 0f))
		{
			return Math.Abs(uby * GetDepthCount());
		}
		return uaq();
	}

	private LabelFormat FloorFormat()
	{
		return uav.agtt();
	}

	private LabelFormat BackWallFormat()
	{
		return uav.agts();
	}

	private LabelFormat SideWallFormat()
	{
		return uav.agtu();
	}

	private bool IsRotationBelowHalfTurn()
	{
		return GetRotationAngle() < 180;
	}

	private float GetCachedLabelWidth()
	{
		// The width is measured once per instance, guarded by uca.
		if (!uca)
		{
			ubz = GetMaxLabelWidth();
			uca = true;
		}
		return ubz;
	}

	private bool ShowsCategoryLabels()
	{
		// Labels are hidden when the plot minimum is negative, when there is no axis, or when
		// ufg() or ufq() is set.
		if (GetPlotMinimum() < 0)
		{
			return false;
		}
		if (AxisInfo() == null)
		{
			return false;
		}
		if (AxisInfo().ufg())
		{
			return false;
		}
		return !AxisInfo().ufq();
	}

	private int GetLabelInterval()
	{
		// Derived from the vertical step, so a steeper step can change the label interval.
		return ChartMath.aifl(uby, AxisInfo().ugi(), uai);
	}
}
