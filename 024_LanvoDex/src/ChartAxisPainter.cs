/*
 * Paints a Cartesian chart plane that has a depth dimension. Each depth step shifts a point by
 * (ugj, -ugk), and GetDepthOffset adds up that shift over all GetDepthCount steps. The inset
 * passes call SetRotationLength (through ApplyScaling) to set ugj and ugk first. They then widen
 * the plot insets by that depth extent and by the widest depth label, and ComputeAxisInsets first
 * removes the horizontal part an earlier pass added. LayoutAxisLabels builds the back wall, side
 * wall and floor from the plot corners and their depth-shifted copies. The tick, label and
 * gridline methods walk along the depth axis one step at a time.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class ChartAxisPainter : CartesianPlane
{
	internal ChartAxisPainter(spr3735 A_0, spr4950 A_1, ChartStyle A_2, RectangleF A_3, bool A_4)
		: base(A_0, A_1, A_2, A_3, A_4)
	{
		GetChartOptions().aakh();
		// Raises each inset to at least the room the depth shift needs on that side; see the
		// GetMin*Inset getters.
		ClampInsets();
	}

	public override void LayoutAxisLabels()
	{
		// a to d are the four plot corners built from the ree and rec ends of both axis scales; e
		// to h are the same corners moved by the full depth offset.
		PointF a = ToScreenPoint(ues.ukw().ree(), uet.ukw().ree());
		PointF b = ToScreenPoint(ues.ukw().rec(), uet.ukw().ree());
		PointF c = ToScreenPoint(ues.ukw().ree(), uet.ukw().rec());
		PointF d = ToScreenPoint(ues.ukw().rec(), uet.ukw().rec());
		PointF e = GetDepthOffset().akus(a);
		PointF f = GetDepthOffset().akus(b);
		PointF g = GetDepthOffset().akus(c);
		PointF h = GetDepthOffset().akus(d);
		if (GetBackWall() != null)
		{
			// The back wall is the whole depth-shifted rectangle.
			BrushContext backWall = AddWallShape(e, f, h, g, GetBackWall().akqu(), GetBackWall().akqt(), true);
			backWall.ilf(spr601.aojx(backWall.ilg(), 100f));
		}
		if (GetSideWall() != null)
		{
			// The side wall joins the front edge a–c to its shifted copy g–e.
			BrushContext sideWall = AddWallShape(a, c, g, e, GetSideWall().akqu(), GetSideWall().akqt(), true);
			sideWall.ilf(spr601.aojx(sideWall.ilg(), 50f));
		}
		// ueu picks which axis the floor lies along: with ueu set it spans the first axis at the
		// second axis's rei value, otherwise the roles swap.
		PointF pointF = (ueu ? ToScreenPoint(ues.ukw().ree(), uet.ukw().rei()) : ToScreenPoint(ues.ukw().rei(), uet.ukw().ree()));
		PointF pointF2 = (ueu ? ToScreenPoint(ues.ukw().rec(), uet.ukw().rei()) : ToScreenPoint(ues.ukw().rei(), uet.ukw().rec()));
		PointF pointF3 = GetDepthOffset().akus(pointF);
		PointF pointF4 = GetDepthOffset().akus(pointF2);
		if (GetFloor() != null)
		{
			BrushContext floor = AddWallShape(pointF, pointF2, pointF4, pointF3, GetFloor().akqu(), GetFloor().akqt(), true);
			floor.ilf(spr601.aojx(floor.ilg(), 75f));
		}
	}

	public override RectangleF GetBounds()
	{
		// The box grows toward whichever side the shift points to, e.g. ueo 40, ugj -5, depth 4
		// gives left 20 and width ufb() + 20.
		float num = ((ugj < 0f) ? (ueo + ugj * GetDepthCount()) : ueo);
		float num2 = ((ugk > 0f) ? (ueq - ugk * GetDepthCount()) : ueq);
		float width = ufb() + Math.Abs(ugj) * GetDepthCount();
		float height = ufc() + Math.Abs(ugk) * GetDepthCount();
		return new RectangleF(num, num2, width, height);
	}

	internal NodeLink BuildScaleTransform(int A_0, int A_1)
	{
		// A_1 / 100f keeps the fraction, so A_1 150 gives a divisor of 2.5.
		// Example: ugj = 10, A_1 = 150, A_0 = 2 gives 10/2.5*0.75 + 20 = 23.
		float num = ugj / (float)(1 + A_1 / 100f) * ((float)A_1 / 200f) + ugj * (float)A_0;
		float num2 = ugk / (float)(1 + A_1 / 100f) * ((float)A_1 / 200f) + ugk * (float)A_0;
		NodeLink transform = new NodeLink();
		// Y is negated so a positive ugk moves points upward, matching GetBounds, which extends
		// the top when ugk > 0.
		transform.akus(num, 0f - num2);
		return transform;
	}

	internal NodeLink BuildRotationTransform(int A_0)
	{
		// The divisor is 1 + A_0 / 100f, so the step is the full ugj, ugk at 0 and halved at 100.
		float num = ugj / (float)(1 + A_0 / 100f);
		float num2 = ugk / (float)(1 + A_0 / 100f);
		NodeLink transform = new NodeLink();
		transform.akus(num, 0f - num2);
		return transform;
	}

	/// <summary>
	/// ApplyScaling must run before the expansion, because ExpandHorizontalInsets reads ugj.
	/// </summary>
	protected override void ComputeInitialInsets()
	{
		base.ComputeInitialInsets();
		ApplyScaling();
		ExpandHorizontalInsets();
	}

	protected override void ComputeAxisInsets()
	{
		base.ComputeAxisInsets();
		// Removes the horizontal growth with the old ugj before ApplyScaling replaces it; without
		// this the growth would pile up on every pass.
		ReleaseHorizontalInsets();
		ApplyScaling();
		ExpandHorizontalInsets();
		ExpandVerticalInsets();
	}

	protected override ElementNode BuildXAxisShapes()
	{
		ElementNode node = base.BuildXAxisShapes();
		if (GetStartAngle() < 0 && (int)ues.ujv() == 0)
		{
			node.ikx();
		}
		// An X axis placed at the top gets a new NodeLink that akuu loads with the depth offset.
		if (ues.ujv() == AxisPosition.Top)
		{
			node.Sibling(new NodeLink());
			node.Sibling().akuu(GetDepthOffset());
		}
		return node;
	}

	protected override ElementNode BuildYAxisShapes()
	{
		ElementNode node = base.BuildYAxisShapes();
		// The Y axis gets the depth offset when it is on the left from 180 degrees on, or on the
		// right below 180.
		if ((GetEndAngle() >= 180 && uet.ujv() == AxisPosition.Left) || (GetEndAngle() < 180 && uet.ujv() == AxisPosition.Right))
		{
			node.Sibling(new NodeLink());
			node.Sibling().akuu(GetDepthOffset());
		}
		return node;
	}

	protected override void DrawGridSegments(ChartAxis A_0, PointF A_1, PointF A_2, bool A_3, bool A_4)
	{
		// A_4 picks the rdz labels with the ukg line, otherwise rea with ukj; DrawDepthGridlines
		// pairs ukg with the whole step.
		CategoryLabel[] array = (A_4 ? A_0.ukw().rdz() : A_0.ukw().rea());
		AxisLine axisLine = (A_4 ? A_0.ukg() : A_0.ukj());
		foreach (CategoryLabel label in array)
		{
			// The label value weu fills both coordinates, and A_3 decides which one is kept: with
			// A_3 the gridline is vertical at the label's X, otherwise horizontal at its Y.
			PointF pointF = ToScreenPoint(label.weu(), label.weu());
			PointF pointF2 = (A_3 ? new PointF(pointF.X, A_1.Y) : new PointF(A_1.X, pointF.Y));
			PointF pointF3 = (A_3 ? new PointF(pointF.X, A_2.Y) : new PointF(A_2.X, pointF.Y));
			PointF pointF4 = GetDepthOffset().akus(pointF2);
			PointF pointF5 = GetDepthOffset().akus(pointF3);
			// From 180 degrees on the front edge is drawn after the back segment, so the gridline
			// follows the visible wall.
			if (A_0.uky() && GetEndAngle() >= 180)
			{
				__n4e07408562bedb8b60ce05c1(new PointF[3] { pointF4, pointF5, pointF3 }, axisLine, A_4);
			}
			else
			{
				__n4e07408562bedb8b60ce05c1(new PointF[3] { pointF2, pointF4, pointF5 }, axisLine, A_4);
			}
		}
	}

	protected override void DrawTickMarks()
	{
		// Nothing is drawn for a negative start angle, a missing axis or when ukc is set.
		if (GetStartAngle() < 0 || GetAxisModel() == null || GetAxisModel().ukc())
		{
			return;
		}
		PointF a = ToScreenPoint(ues.ukw().ree(), uet.ukw().rei());
		PointF b = ToScreenPoint(ues.ukw().rec(), uet.ukw().rei());
		PointF c = ((a.X < b.X) ? a : b);
		PointF d = ((a.X > b.X) ? a : b);
		// Ticks run along the rightmost of the two rei points below 180 degrees and along the
		// leftmost otherwise.
		PointF pointF = (IsRotationUnder180() ? d : c);
		NodeLink step = new NodeLink();
		step.akus(ugj, 0f - ugk);
		// The loop is inclusive, so N depth items give N + 1 ticks, with each label placed between
		// two neighbouring ticks.
		for (int num = 0; num <= GetDepthCount(); num++)
		{
			if (GetAxisModel().uki() != TickMark.None)
			{
				float x = pointF.X;
				float x2 = pointF.X;
				switch (GetAxisModel().uki())
				{
				// Cross reaches ulj to both sides; Inside and Outside reach to one side, and the
				// rotation flips which side.
				case TickMark.Cross:
					x += uet.ulj();
					x2 -= uet.ulj();
					break;
				case TickMark.Inside:
					x += (IsRotationUnder180() ? (0f - uet.ulj()) : uet.ulj());
					break;
				case TickMark.Outside:
					x += (IsRotationUnder180() ? uet.ulj() : (0f - uet.ulj()));
					break;
				}
				__nd4735e3a265e16eee03f5971(new PointF(x, pointF.Y), new PointF(x2, pointF.Y), uet.ukp());
			}
			PointF previous = pointF;
			pointF = step.akus(pointF);
			if (num % GetLabelInterval() == 0)
			{
				// When ahbu() is 0 the order is reversed, e.g. count 3 and num 0 give index 2. On
				// the last pass the index is -1 or count, and DrawDepthLabel rejects both.
				int index = (((int)GetAxisModel().ukr().ahbu() == 0) ? (ufh.irj().Count - (num + 1)) : num);
				DrawDepthLabel(index, previous, pointF);
			}
		}
	}

	protected override void DrawDepthGridlines()
	{
		if (GetAxisModel() == null || GetAxisModel().ukc())
		{
			return;
		}
		// NaN values fall back to defaults: ukm becomes 1.0 and ukn becomes half of it, e.g. 0.5.
		double val = (double.IsNaN(GetAxisModel().ukm()) ? 1.0 : GetAxisModel().ukm());
		double val2 = (double.IsNaN(GetAxisModel().ukn()) ? (val / 2.0) : GetAxisModel().ukn());
		if (GetAxisModel().ukj() != null)
		{
			DrawDepthGridline(GetAxisModel().ukj(), val2, false);
		}
		if (GetAxisModel().ukg() != null)
		{
			DrawDepthGridline(GetAxisModel().ukg(), val, true);
		}
		base.DrawDepthGridlines();
	}

	private void DrawDepthGridline(AxisLine A_0, double A_1, bool A_2)
	{
		if (A_0 == null)
		{
			return;
		}
		NodeLink step = new NodeLink();
		// Scales the single depth step by A_1, so 0.5 draws a line every half step.
		step.akus((float)(ugj * (float)A_1), (float)(0f - ugk) * (float)A_1);
		PointF pointF = ToScreenPoint(ues.ukw().ree(), uet.ukw().rei());
		PointF pointF2 = ToScreenPoint(ues.ukw().rec(), uet.ukw().rei());
		PointF pointF3 = ToScreenPoint(ues.ukw().rei(), uet.ukw().ree());
		PointF pointF4 = ToScreenPoint(ues.ukw().rei(), uet.ukw().rec());
		// Truncates, e.g. depth 4 and A_1 0.5 give 8, and the inclusive loop then draws 9 line
		// pairs.
		int num = (int)(GetDepthCount() / A_1);
		for (int i = 0; i <= num; i++)
		{
			// Each pass draws one line across each axis at its rei value, then moves all four ends
			// one step.
			__nd4735e3a265e16eee03f5971(pointF, pointF2, A_0, A_2);
			__nd4735e3a265e16eee03f5971(pointF3, pointF4, A_0, A_2);
			pointF = step.akus(pointF);
			pointF2 = step.akus(pointF2);
			pointF3 = step.akus(pointF3);
			pointF4 = step.akus(pointF4);
		}
	}

	protected virtual void ApplyScaling()
	{
		// Divides the plot extent (ufc() when ueu is false, otherwise ufb()) by ufh.irp() and
		// hands it with aakd to LayoutHelper.aima; the result is the base length for
		// SetRotationLength.
		float num = LayoutHelper.aima(ufh, ((!ueu) ? ufc() : ufb()) / (float)ufh.irp(), GetChartOptions().aakd());
		SetRotationLength(num);
	}

	protected void SetRotationLength(float A_0)
	{
		// The X shift follows the sine of the end angle and the Y shift the sine of the start
		// angle.
		ugj = A_0 * (float)Math.Sin(FloatConverter.ajel(GetEndAngle()));
		ugk = A_0 * (float)Math.Sin(FloatConverter.ajel(GetStartAngle()));
		// Scales both shifts by one factor so their ratio and signs stay the same, e.g. ufc 200,
		// depth 5 gives a cap of 30; ugk 60, ugj 40 become 30 and 20.
		if (Math.Abs(GetMaxDepthShift()) < Math.Abs(ugk))
		{
			float num = GetMaxDepthShift() / Math.Abs(ugk);
			ugk *= num;
			ugj *= num;
		}
	}

	private void ExpandHorizontalInsets()
	{
		// Labels go on the right below 180 degrees, otherwise on the left; ReleaseHorizontalInsets
		// must stay its exact mirror.
		float a = (HasDepthLabels() ? GetLabelWidth() : 0f);
		if (IsRotationUnder180())
		{
			uep += a;
		}
		else
		{
			ueo += a;
		}
		if (ugj > 0f)
		{
			uep += ugj * GetDepthCount();
		}
		else
		{
			// ugj is negative here, so subtracting widens the left inset.
			ueo -= ugj * GetDepthCount();
		}
	}

	private void ReleaseHorizontalInsets()
	{
		float a = (HasDepthLabels() ? GetLabelWidth() : 0f);
		if (IsRotationUnder180())
		{
			uep -= a;
		}
		else
		{
			ueo -= a;
		}
		if (ugj > 0f)
		{
			uep -= ugj * GetDepthCount();
		}
		else
		{
			ueo += ugj * GetDepthCount();
		}
	}

	private void ExpandVerticalInsets()
	{
		// A positive ugk takes room at the top, as GetBounds expects; a negative one takes room at
		// the bottom.
		if (ugk > 0f)
		{
			ueq += ugk * GetDepthCount();
		}
		else
		{
			uer -= ugk * GetDepthCount();
		}
	}

	private void ClampInsets()
	{
		ueo = Math.Max(ueo, GetMinLeftInset());
		uep = Math.Max(uep, GetMinRightInset());
		ueq = Math.Max(ueq, GetMinTopInset());
		uer = Math.Max(uer, GetMinBottomInset());
	}

	private BrushContext AddWallShape(PointF A_0, PointF A_1, PointF A_2, PointF A_3, AxisLine A_4, spr910 A_5, bool A_6)
	{
		// Every caller passes true for A_6, so the ojf style is the one used.
		BrushContext wall = BrushContext.ilf(new PointF[4] { A_0, A_1, A_2, A_3 }, true);
		LayoutHelper.aima(wall, A_4, A_5, A_6 ? ((spr4255)uev.agzi().ojf()) : ((spr4255)uev.agzi().ojq()), 0);
		// The wall is added to uev.agzh(), beside the other plane shapes.
		uev.agzh().ikw(wall);
		return wall;
	}

	private void DrawDepthLabel(int A_0, PointF A_1, PointF A_2)
	{
		if (!HasDepthLabels())
		{
			return;
		}
		if (A_0 < 0 || A_0 >= ufh.irj().Count)
		{
			return;
		}
		AxisLabel label = CreateLabel((AxisItem)ufh.irj()[A_0]);
		// Below 180 degrees the label starts ulk to the right of the point; otherwise its right
		// edge ends ulk to the left.
		float offset = (IsRotationUnder180() ? GetAxisModel().ulk() : (0f - (label.amuw().Width + GetAxisModel().ulk())));
		// Stacked charts anchor at the step's start point; the rest anchor at the midpoint of the
		// step, centred vertically by the half-height shift below.
		PointF position = (IsStacked() ? new PointF(A_1.X + offset, A_1.Y) : new PointF((A_1.X + A_2.X) / 2f + offset, (A_1.Y + A_2.Y) / 2f));
		NodeLink link = label.amuv().Sibling();
		link.akus(position.X, position.Y - label.amuw().Height / 2f);
		uev.agzh().ikw((ChartShape)label.amuv());
	}

	private float GetMaxLabelWidth()
	{
		float num = 0f;
		// Builds every label only to measure it; returns 0 when there are no items.
		foreach (AxisItem item in ufh.irj())
		{
			AxisLabel label = CreateLabel(item);
			num = Math.Max(num, label.amuw().Width);
		}
		return num;
	}

	private AxisLabel CreateLabel(AxisItem A_0)
	{
		spr3472 scalingInfo = LayoutHelper.aimg(A_0.aqak());
		return AxisLabel.amut(scalingInfo, GetAxisModel().uku(), GetAxisModel().ukp(), uev.agzi().oiv().ohs(), uev.agzi().oiv().ohv(), uev.agzo(), uev, (spr4255)uev.agzi().oiz(), false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float GetDeltaX()
	{
		return ugj;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float GetDeltaY()
	{
		return ugk;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartAxis GetAxisModel()
	{
		// The depth axis is looked up again by its AxIdZ attribute on each call.
		return ufi.ahan().aqat((int)ufh.irn().amvm(DmlChartAttrs.AxIdZ));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private NodeLink GetDepthOffset()
	{
		if (ugi == null)
		{
			// The offset is built once from the current ugj and ugk and then reused from ugi.
			ugi = new NodeLink();
			ugi.akus(ugj * GetDepthCount(), (0f - ugk) * GetDepthCount());
		}
		return ugi;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected virtual int GetDepthCount()
	{
		// Without an axis model the depth is one step, so walls and offsets still get drawn.
		return (GetAxisModel() == null) ? 1 : ufh.irj().Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected virtual bool IsStacked()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected virtual int GetStartAngle()
	{
		return GetChartOptions().aakf();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected virtual int GetEndAngle()
	{
		return GetChartOptions().aaki();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected spr3116 GetChartOptions()
	{
		return ufi.ahao();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetMaxDepthShift()
	{
		// Each depth step may move at most three quarters of ufc() shared across all steps.
		return ufc() * 3f / 4f / (float)GetDepthCount();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetMinLeftInset()
	{
		// Depth that extends left (ugj ≤ 0) needs its full extent as inset; otherwise ufe() is
		// enough. The other three getters follow the same rule.
		if (!(ugj > 0f))
		{
			return Math.Abs(ugj * GetDepthCount());
		}
		return ufe();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetMinRightInset()
	{
		if (!(ugj < 0f))
		{
			return Math.Abs(ugj * GetDepthCount());
		}
		return ufe();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetMinTopInset()
	{
		if (!(ugk < 0f))
		{
			return Math.Abs(ugk * GetDepthCount());
		}
		return ufd();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetMinBottomInset()
	{
		if (!(ugk > 0f))
		{
			return Math.Abs(ugk * GetDepthCount());
		}
		return ufd();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private spr1955 GetFloor()
	{
		return ufi.ahak();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private spr1955 GetBackWall()
	{
		return ufi.ahaj();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private spr1955 GetSideWall()
	{
		return ufi.ahal();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsRotationUnder180()
	{
		return GetEndAngle() < 180;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetLabelWidth()
	{
		// The ugm flag makes a measured width of 0 cache too.
		if (!ugm)
		{
			ugl = GetMaxLabelWidth();
			ugm = true;
		}
		return ugl;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool HasDepthLabels()
	{
		// Labels are off for a negative start angle, a missing axis, or when ujs or ukc is set.
		if (GetStartAngle() < 0)
		{
			return false;
		}
		if (GetAxisModel() == null)
		{
			return false;
		}
		if (GetAxisModel().ujs())
		{
			return false;
		}
		return !GetAxisModel().ukc();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int GetLabelInterval()
	{
		return LayoutHelper.aima(ugk, GetAxisModel().uku(), uev);
	}
}
