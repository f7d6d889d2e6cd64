/*
 * Places chart values on a flat two-axis plot area and draws its grid lines, axis lines, ticks and
 * tick labels. ValueToPoint is the shared mapping: krc drives the horizontal coordinate and krj
 * the vertical one, and every drawing method goes through it. LayoutPlane sizes the four margins
 * from the label sizes, and ValueToPoint shifts by krp and krs, so layout has to run before any
 * drawing. The widest and tallest label sizes are measured once and cached in the two size fields.
 */
using LanvoDex.General.Paper.Drawing.PdfObject.NDPdfObjects.Shape;
using LanvoDex.General.Paper.Drawing.PdfObject.NDPdfObjects.Shape.Text;
using LanvoDex.General.Paper.Drawing.PdfObject.NDPdfObjects.Structure;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Model;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Drawing;

internal class CartesianPlaneRenderer : PlaneRendererBase
{
	/// <summary>
	/// Cached by GetXLabelsSize; SizeF.Empty means not yet measured, so if every label measures 0
	/// by 0 it is measured again on each call.
	/// </summary>
	private SizeF xLabelsSize = SizeF.Empty;

	private SizeF yLabelsSize = SizeF.Empty;

	internal CartesianPlaneRenderer(sprὑ A_0, sprὑ A_1, ChartLayout A_2, RectangleF A_3, bool A_4)
		: base(A_0, A_1, A_2, A_3)
	{
		ᜂ(A_4);
	}

	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Length of one value unit, found by dividing ᜤ() by krj.gsq(); for example 200 over 10 gives
	/// 20 per unit.
	/// </summary>
	private float GetYUnitLength()
	{
		return ᜤ() / krj.gsq();
	}

	private float GetXUnitLength()
	{
		return ᜢ() / krc.gsq();
	}

	/// <summary>
	/// Distance in values from krj.ᜆ() to the end that gst() selects, either gsr() or ᜋ(); Math.Abs
	/// keeps it non-negative.
	/// </summary>
	private float GetYCrossExtent()
	{
		return Math.Abs(krj.gst() ? (krj.gsr() - krj.ᜆ()) : (krj.ᜆ() - krj.ᜋ()));
	}

	private float GetYRemainingExtent()
	{
		return krj.gsq() - GetYCrossExtent();
	}

	private float GetXCrossExtent()
	{
		return Math.Abs(krc.gst() ? (krc.gsr() - krc.ᜆ()) : (krc.ᜆ() - krc.ᜋ()));
	}

	private float GetXRemainingExtent()
	{
		return krc.gsq() - GetXCrossExtent();
	}

	/// <summary>
	/// Labels are turned when the widest label is wider than the space between two labelled ticks;
	/// for example width 60 against spacing 40 times interval 1 gives true.
	/// </summary>
	private bool AreXLabelsRotated()
	{
		return GetXLabelsWidth() > GetXTickSpacing() * GetXLabelInterval();
	}

	private float GetYLabelsWidth()
	{
		return GetYLabelsSize().Width;
	}

	private float GetXLabelsWidth()
	{
		return GetXLabelsSize().Width;
	}

	private float GetXLabelsHeight()
	{
		return AreXLabelsRotated() ? GetRotatedExtent(GetXLabelsSize()) : GetXLabelsSize().Height;
	}

	private float GetYTickSpacing()
	{
		// Spacing between ticks along the plot height; fewer than two ticks keep the divisor at
		// one.
		return ᜤ() / Math.Max(krj.gsp().Length - 1, 1);
	}

	private int GetYLabelInterval()
	{
		// Number of ticks per drawn label, from spr៊.ᜀ; the tick loops take the index modulo this
		// value.
		return spr៊.ᜀ(GetYTickSpacing(), krj.gsn(), kre);
	}

	private float GetXTickSpacing()
	{
		return ᜢ() / Math.Max(krc.gsp().Length - 1, 1);
	}

	private int GetXLabelInterval()
	{
		return spr៊.ᜀ(GetXTickSpacing(), krc.gsn(), kre);
	}

	/// <summary>
	/// Half a tick step when krc.ᜪ() holds, which moves points and labels between ticks instead of
	/// onto them.
	/// </summary>
	private float GetXCenterOffset()
	{
		return krc.ᜪ() ? (GetXTickSpacing() / 2f) : 0f;
	}

	private float GetYCenterOffset()
	{
		return krj.ᜪ() ? (GetYTickSpacing() / 2f) : 0f;
	}

	private SizeF GetXLabelsSize()
	{
		if (xLabelsSize.IsEmpty)
		{
			xLabelsSize = GetMaxLabelSize(krc.gsp(), krc);
		}
		return xLabelsSize;
	}

	private SizeF GetYLabelsSize()
	{
		if (yLabelsSize.IsEmpty)
		{
			yLabelsSize = GetMaxLabelSize(krj.gsp(), krj);
		}
		return yLabelsSize;
	}

	public override PointF GetOrigin()
	{
		return ValueToPoint(krc.ᜆ(), krj.ᜆ());
	}

	/// <summary>
	/// When krk is false the two inputs are swapped before mapping, and the result then gets the
	/// half-step offsets on each axis.
	/// </summary>
	public override PointF TransformPoint(float A_0, float A_1)
	{
		float num = (krk ? A_0 : A_1);
		float num2 = (krk ? A_1 : A_0);
		PointF pointF = ValueToPoint(num, num2);
		return new PointF(pointF.X + GetXCenterOffset(), pointF.Y - GetYCenterOffset());
	}

	private PointF ValueToPoint(float A_0, float A_1)
	{
		// Values are made relative to each axis's ᜋ() first; for example ᜋ() 0, value 5 and 10 per
		// unit give x 50 before krp is added.
		A_0 -= krc.ᜋ();
		A_1 -= krj.ᜋ();
		float num = A_0 * GetXUnitLength();
		if (krc.gst())
		{
			num = ᜢ() - A_0 * GetXUnitLength();
		}
		num += krp;
		// Y grows downward, so a value is measured from ᜤ() back toward 0; gst() flips that and
		// also flips x above.
		float num2 = ᜤ() - A_1 * GetYUnitLength();
		if (krj.gst())
		{
			num2 = A_1 * GetYUnitLength();
		}
		num2 += krs;
		return new PointF(num, num2);
	}

	protected override void DrawXGridLines()
	{
		PointF startPoint = ValueToPoint(krc.ᜆ(), krj.ᜋ());
		PointF endPoint = ValueToPoint(krc.ᜆ(), krj.gsr());
		if (krc.ᜩ() != null)
		{
			DrawGridLines(krc, startPoint, endPoint, true, false);
		}
		if (krc.gsi() != null)
		{
			DrawGridLines(krc, startPoint, endPoint, true, true);
		}
	}

	protected override void DrawYGridLines()
	{
		PointF startPoint = ValueToPoint(krc.ᜋ(), krj.ᜆ());
		PointF endPoint = ValueToPoint(krc.gsr(), krj.ᜆ());
		if (krj.ᜩ() != null)
		{
			DrawGridLines(krj, startPoint, endPoint, false, false);
		}
		if (krj.gsi() != null)
		{
			DrawGridLines(krj, startPoint, endPoint, false, true);
		}
	}

	private void DrawGridLines(sprὑ A_0, PointF A_1, PointF A_2, bool A_3, bool A_4)
	{
		// A_4 selects the gsp() ticks and the gsi() format, otherwise the ᜥ() ticks and the ᜩ()
		// format.
		sprṞ[] ticks = (A_4 ? A_0.gsp() : A_0.ᜥ());
		sprṤ lineFormat = (A_4 ? A_0.gsi() : A_0.ᜩ());
		foreach (sprṞ item in ticks)
		{
			// Both arguments are the tick value, but only the X or Y of the result is used, as A_3
			// selects.
			PointF pointF = ValueToPoint(item.ᜀ(), item.ᜀ());
			PointF startPoint = (A_3 ? new PointF(pointF.X, A_1.Y) : new PointF(A_1.X, pointF.Y));
			PointF endPoint = (A_3 ? new PointF(pointF.X, A_2.Y) : new PointF(A_2.X, pointF.Y));
			this.ᜀ(startPoint, endPoint, lineFormat, A_4);
		}
	}

	protected override void DrawXAxisTicks()
	{
		PointF pt = ValueToPoint(krc.ᜋ(), krj.ᜆ());
		PointF pt2 = ValueToPoint(krc.gsr(), krj.ᜆ());
		this.ᜀ(pt, pt2, krc.ᜊ());
		for (int i = 0; i < krc.gsp().Length; i++)
		{
			sprṞ item = krc.gsp()[i];
			PointF pointF = ValueToPoint(item.ᜀ(), krj.ᜆ());
			PointF point = ((krc.ᜬ() == AxisPosition.Top) ? new PointF(pointF.X, pointF.Y - krd) : new PointF(pointF.X, pointF.Y + krd));
			this.ᜀ(point, pointF, krc.ᜊ());
			// The first tick always gets a label, then every interval-th tick after it.
			if (i % GetXLabelInterval() == 0)
			{
				ᜁ(item, false);
			}
		}
	}

	protected override void DrawYAxisTicks()
	{
		PointF pt = ValueToPoint(krc.ᜆ(), krj.ᜋ());
		PointF pt2 = ValueToPoint(krc.ᜆ(), krj.gsr());
		this.ᜀ(pt, pt2, krj.ᜊ());
		for (int i = 0; i < krj.gsp().Length; i++)
		{
			sprṞ item = krj.gsp()[i];
			PointF pointF = ValueToPoint(krc.ᜆ(), item.ᜀ());
			PointF point = ((krj.ᜬ() == AxisPosition.Left) ? new PointF(pointF.X - krl, pointF.Y) : new PointF(pointF.X + krl, pointF.Y));
			this.ᜀ(point, pointF, krj.ᜊ());
			if (i % GetYLabelInterval() == 0)
			{
				ᜁ(item, true);
			}
		}
	}

	protected override void DrawAxisLabel(sprṞ A_0, bool A_1)
	{
		// A Y label sits at krc.ᜐ() across and at its tick value up; an X label uses the reverse.
		float num = (A_1 ? krc.ᜐ() : A_0.ᜀ());
		float a_ = (A_1 ? A_0.ᜀ() : krj.ᜐ());
		sprὑ obj = (A_1 ? krj : krc);
		PointF pointF = ValueToPoint(num, a_);
		TextBox textBox = A_0.ᜀ(kre.ᜆ(), obj.gsn(), obj.ᜊ(), kre);
		float num2 = pointF.Y;
		float num3 = pointF.X;
		if (A_1)
		{
			// Centers the label on its tick; subtracting the offset mirrors TransformPoint, which
			// moves y up.
			num2 += 0f - GetYCenterOffset() - textBox.ᜁ().Height / 2f;
			num3 += ((!obj.ᜮ()) ? krg : (0f - (textBox.ᜁ().Width + krg)));
		}
		else
		{
			// ᜮ() puts X labels below the axis by krf, otherwise above by the label height plus
			// krf.
			num2 += ((!obj.ᜮ()) ? (0f - (textBox.ᜁ().Height + krf)) : krf);
			if (AreXLabelsRotated())
			{
				num3 += ((!obj.ᜮ()) ? GetXCenterOffset() : (GetXCenterOffset() - textBox.ᜁ().Width));
			}
			else
			{
				num3 += GetXCenterOffset() - textBox.ᜁ().Width / 2f;
			}
		}
		PointF location = new PointF(num3, num2);
		textBox.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		spr᪼ group = new spr᪼();
		group.ᜁ(textBox.ᜀ());
		if (!A_1 && AreXLabelsRotated())
		{
			// The turning point is the top-right corner when ᜮ() holds, else the bottom-left, so
			// the turned text stays on its side of the axis.
			float x = (obj.ᜮ() ? (location.X + textBox.ᜁ().Width) : location.X);
			float y = (obj.ᜮ() ? location.Y : (location.Y + textBox.ᜁ().Height));
			group.ᜀ(new ColorModel());
			group.ᜀ().ᜀ(-45f, new PointF(x, y));
		}
		kre.ᜄ().ᜁ(group);
	}

	/// <summary>
	/// Divides the tick step on krk's axis by A_0 plus A_1 hundredths; spacing 50 with 2 and 50
	/// gives 50 / 2.5 = 20.
	/// </summary>
	internal float ComputeScaledValue(int A_0, int A_1)
	{
		float num = (krk ? GetXTickSpacing() : GetYTickSpacing());
		return num / (A_0 + A_1 / 100f);
	}

	protected override void LayoutPlane()
	{
		// Left and right margins are set first, then top and bottom, then FitCrossingMargins
		// adjusts them and applies the minimums last.
		LayoutYAxisMargins();
		LayoutXAxisMargins();
		FitCrossingMargins();
	}

	private void FitCrossingMargins()
	{
		if (krc.gss())
		{
			if (krc.ᜮ())
			{
				// Only the margin on the side ᜮ() selects is refitted, using the part of the range
				// on that side of the crossing value.
				kro = FitMargin(kro, krm.Height, GetYCrossExtent(), krj.gsq(), kri);
			}
			else
			{
				krs = FitMargin(krs, krm.Height, GetYRemainingExtent(), krj.gsq(), kri);
			}
		}
		if (krj.gss())
		{
			if (krj.ᜮ())
			{
				krp = FitMargin(krp, krm.Width, GetXCrossExtent(), krc.gsq(), GetLabelOverhang(true));
			}
			else
			{
				krr = FitMargin(krr, krm.Width, GetXRemainingExtent(), krc.gsq(), GetLabelOverhang(false));
			}
		}
		EnsureMinimumMargins();
	}

	private void EnsureMinimumMargins()
	{
		// krh is the floor for krp and krr, and kri for krs and kro, whatever the fitting above
		// produced.
		krp = Math.Max(krp, krh);
		krr = Math.Max(krr, krh);
		krs = Math.Max(krs, kri);
		kro = Math.Max(kro, kri);
	}

	/// <summary>
	/// Returns A_4 while the margin's share of A_1 is no bigger than A_2's share of A_3; for
	/// example 40/400 = 0.1 against 2/10 = 0.2 gives A_4, while 100/400 = 0.25 gives (1 - 0.2) *
	/// 100 = 80.
	/// </summary>
	private static float FitMargin(float A_0, float A_1, float A_2, float A_3, float A_4)
	{
		float num = A_0 / A_1;
		float num2 = A_2 / A_3;
		return (num <= num2) ? A_4 : ((1f - num2) * A_0);
	}

	private void LayoutXAxisMargins()
	{
		// When krc.gsg() or krc.ᜄ() holds, krs and kro keep their earlier values here.
		if (krc.gsg() || krc.ᜄ())
		{
			return;
		}
		float num = GetXLabelsHeight() + krf;
		krs = (krc.ᜮ() ? kri : num);
		kro = (krc.ᜮ() ? num : kri);
	}

	private void LayoutYAxisMargins()
	{
		if (!krj.gsg() && !krj.ᜄ())
		{
			float num = GetYLabelsWidth() + krg;
			krp = (krj.ᜮ() ? num : krh);
			krr = (krj.ᜮ() ? krh : num);
		}
		float num2 = GetLabelOverhang(true);
		float num3 = GetLabelOverhang(false);
		// Overhang is read again after each widening, and the loop ends once krp and krr are both
		// at least the latest values.
		while (krp < num2 || krr < num3)
		{
			krp = Math.Max(krp, num2);
			krr = Math.Max(krr, num3);
			num2 = GetLabelOverhang(true);
			num3 = GetLabelOverhang(false);
		}
	}

	private float GetLabelOverhang(bool A_0)
	{
		if (krc.gsg() || krc.ᜄ())
		{
			return 0f;
		}
		// A_0 true picks the first tick unless krc.gst() holds; false picks the last one.
		bool flag = (A_0 ? (!krc.gst()) : krc.gst());
		SizeF sizeF = GetEdgeLabelSize(flag);
		if (AreXLabelsRotated())
		{
			float num = GetRotatedExtent(sizeF);
			// A turned label only reaches past the side that matches ᜮ(); the other side gets 0.
			if (krc.ᜮ() != A_0)
			{
				return 0f;
			}
			return krc.ᜪ() ? (num - GetXTickSpacing() / 2f) : num;
		}
		// Level labels reach half their width past the end tick, or nothing when ᜪ() places them
		// between ticks.
		return krc.ᜪ() ? 0f : (sizeF.Width / 2f);
	}

	private SizeF GetEdgeLabelSize(bool A_0)
	{
		// Starts at the first or last tick and moves inward past ticks whose ᜈ() is 0.
		int num = (A_0 ? 0 : (krc.gsp().Length - 1));
		sprṞ sprṞ = krc.gsp()[num];
		if (A_0)
		{
			while ((int)sprṞ.ᜈ() == 0 && num < krc.gsp().Length)
			{
				sprṞ = krc.gsp()[num++];
			}
		}
		else
		{
			while ((int)sprṞ.ᜈ() == 0 && num >= 0)
			{
				sprṞ = krc.gsp()[num--];
			}
		}
		TextBox textBox = sprṞ.ᜀ(kre.ᜆ(), krc.gsn(), krc.ᜊ(), kre);
		return textBox.ᜁ().Size;
	}

	/// <summary>
	/// Width and height are each the largest found over all labels, so they may come from different
	/// labels.
	/// </summary>
	private SizeF GetMaxLabelSize(sprṞ[] A_0, sprὑ A_1)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < A_0.Length; i++)
		{
			TextBox textBox = A_0[i].ᜀ(kre.ᜆ(), A_1.gsn(), A_1.ᜊ(), kre);
			num = Math.Max(num, textBox.ᜁ().Width);
			num2 = Math.Max(num2, textBox.ᜁ().Height);
		}
		return new SizeF(num, num2);
	}

	/// <summary>
	/// Width and height each shrink by the square root of 2 at 45 degrees; width 10 and height 4
	/// give 7.07 + 2.83 = 9.90.
	/// </summary>
	private static float GetRotatedExtent(SizeF A_0)
	{
		float num = (float)Math.Sqrt(A_0.Width * A_0.Width / 2f);
		float num2 = (float)Math.Sqrt(A_0.Height * A_0.Height / 2f);
		return num + num2;
	}
}
