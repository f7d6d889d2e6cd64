/// <summary>
/// Maps pairs of axis values to points in a plot area and draws the gridlines, tick marks and
/// labels for both axes of a Cartesian chart. ValueToPoint does the mapping: it subtracts each
/// axis's ᜋ value, multiplies by the extent-to-ght scale, flips direction by ghw, and adds the jsu
/// and jsx offsets. LayoutElements sets the margins in a fixed order, because each later step reads
/// margins that earlier steps wrote. Label sizes are measured once and cached in two fields.
/// LabelsOverlap decides whether primary labels are rotated by -45 degrees, which changes their
/// height, their placement and how far they overhang the plot edges.
/// </summary>
internal class CartesianAxisLayout : ChartRendererBase
{
	/// <summary>
	/// Cached widest and tallest primary label. Empty means not measured yet, so a measured size of
	/// zero is measured again on every call.
	/// </summary>
	private System.Drawing.SizeF primaryLabelsSize;

	private System.Drawing.SizeF secondaryLabelsSize;

	internal CartesianAxisLayout(ṋ firstAxis, ṋ secondAxis, ChartLayout layout, System.Drawing.RectangleF bounds, bool swapAxes)
		: base(firstAxis, secondAxis, layout, bounds)
	{
		primaryLabelsSize = System.Drawing.SizeF.Empty;
		secondaryLabelsSize = System.Drawing.SizeF.Empty;

		ᜂ(swapAxes);
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Drawing units per secondary-axis unit. For example, an extent of 200 over a ght of 10 gives
	/// 20.
	/// </summary>
	private float GetSecondaryScale()
	{
		return ᜤ() / jso.ght();
	}

	private float GetPrimaryScale()
	{
		return ᜢ() / jsh.ght();
	}

	/// <summary>
	/// Distance from ᜆ to the edge that ValueToPoint starts from: ghu when ghw is set, ᜋ otherwise.
	/// With ᜋ=0, ghu=10 and ᜆ=2, this gives 2, or 8 when ghw is set.
	/// </summary>
	private float GetSecondaryOriginOffset()
	{
		float offset;
		if (jso.ghw())
		{
			offset = jso.ghu() - jso.ᜆ();
		}
		else
		{
			offset = jso.ᜆ() - jso.ᜋ();
		}
		return System.Math.Abs(offset);
	}

	/// <summary>
	/// The part of ght beyond the origin offset. A range of 10 with an offset of 2 leaves 8.
	/// </summary>
	private float GetSecondaryRemainder()
	{
		return jso.ght() - GetSecondaryOriginOffset();
	}

	private float GetPrimaryOriginOffset()
	{
		float offset;
		if (jsh.ghw())
		{
			offset = jsh.ghu() - jsh.ᜆ();
		}
		else
		{
			offset = jsh.ᜆ() - jsh.ᜋ();
		}
		return System.Math.Abs(offset);
	}

	private float GetPrimaryRemainder()
	{
		return jsh.ght() - GetPrimaryOriginOffset();
	}

	/// <summary>
	/// Primary labels count as crowded when the widest one is wider than the gap between the labels
	/// actually drawn. A width of 50, a spacing of 20 and a step of 2 gives 50 &gt; 40, so they are
	/// crowded.
	/// </summary>
	private bool LabelsOverlap()
	{
		return GetPrimaryLabelWidth() > GetPrimaryTickSpacing() * GetPrimaryLabelStep();
	}

	private float GetSecondaryLabelWidth()
	{
		return GetSecondaryLabelsSize().Width;
	}

	private float GetPrimaryLabelWidth()
	{
		return GetPrimaryLabelsSize().Width;
	}

	/// <summary>
	/// Rotated labels take up their 45-degree extent vertically rather than their plain height.
	/// </summary>
	private float GetPrimaryLabelHeight()
	{
		if (LabelsOverlap())
		{
			return GetRotatedExtent(GetPrimaryLabelsSize());
		}
		return GetPrimaryLabelsSize().Height;
	}

	/// <summary>
	/// Divides the extent into length-minus-one intervals. For example, 300 over 4 ticks gives 100.
	/// </summary>
	private float GetSecondaryTickSpacing()
	{
		return ᜤ() / (jso.ghs().Length - 1);
	}

	/// <summary>
	/// DrawLeftTicks uses this value as the modulus that picks which ticks get a label.
	/// </summary>
	private int GetSecondaryLabelStep()
	{
		return ChartMath.ᜀ(GetSecondaryTickSpacing(), jso.ghq(), jsj);
	}

	private float GetPrimaryTickSpacing()
	{
		return ᜢ() / (jsh.ghs().Length - 1);
	}

	private int GetPrimaryLabelStep()
	{
		return ChartMath.ᜀ(GetPrimaryTickSpacing(), jsh.ghq(), jsj);
	}

	/// <summary>
	/// When ᜪ is set, points and labels move by half a tick spacing so they sit between ticks
	/// rather than on them.
	/// </summary>
	private float GetPrimaryHalfSpacing()
	{
		if (jsh.ᜪ())
		{
			return GetPrimaryTickSpacing() / 2f;
		}
		return 0f;
	}

	private float GetSecondaryHalfSpacing()
	{
		if (jso.ᜪ())
		{
			return GetSecondaryTickSpacing() / 2f;
		}
		return 0f;
	}

	/// <summary>
	/// Measures lazily on first use, so layout and drawing share one measurement.
	/// </summary>
	private System.Drawing.SizeF GetPrimaryLabelsSize()
	{
		if (primaryLabelsSize.IsEmpty)
		{
			primaryLabelsSize = MeasureLabels(jsh.ghs(), jsh);
		}
		return primaryLabelsSize;
	}

	private System.Drawing.SizeF GetSecondaryLabelsSize()
	{
		if (secondaryLabelsSize.IsEmpty)
		{
			secondaryLabelsSize = MeasureLabels(jso.ghs(), jso);
		}
		return secondaryLabelsSize;
	}

	/// <summary>
	/// The point where both axes are at their ᜆ values. The axis lines and gridlines are drawn
	/// through this same crossing.
	/// </summary>
	public override System.Drawing.PointF ChartOrigin()
	{
		return ValueToPoint(jsh.ᜆ(), jso.ᜆ());
	}

	/// <summary>
	/// jsp decides which argument belongs to the primary axis. The result is then shifted right by
	/// the primary half-spacing and toward smaller Y by the secondary half-spacing.
	/// </summary>
	public override System.Drawing.PointF TransformPoint(float firstValue, float secondValue)
	{
		float primaryValue = jsp ? firstValue : secondValue;
		float secondaryValue = jsp ? secondValue : firstValue;
		System.Drawing.PointF point = ValueToPoint(primaryValue, secondaryValue);
		return new System.Drawing.PointF(point.X + GetPrimaryHalfSpacing(), point.Y - GetSecondaryHalfSpacing());
	}

	/// <summary>
	/// With ᜋ=0, ght=10, ᜢ=200, jsu=40 and a primary value of 2, x is 2*20+40=80, or 200-40+40=200
	/// when ghw is set. Y is inverted by default, so larger values get smaller Y.
	/// </summary>
	private System.Drawing.PointF ValueToPoint(float primaryValue, float secondaryValue)
	{
		primaryValue -= jsh.ᜋ();
		secondaryValue -= jso.ᜋ();

		float x;
		if (jsh.ghw())
		{
			x = ᜢ() - primaryValue * GetPrimaryScale();
		}
		else
		{
			x = primaryValue * GetPrimaryScale();
		}
		x += jsu;

		float y;
		if (jso.ghw())
		{
			y = secondaryValue * GetSecondaryScale();
		}
		else
		{
			y = ᜤ() - secondaryValue * GetSecondaryScale();
		}
		y += jsx;

		return new System.Drawing.PointF(x, y);
	}

	/// <summary>
	/// Lines for primary values run vertically across the full secondary range. The ᜩ set is drawn
	/// first and the ghl set on top of it.
	/// </summary>
	protected override void DrawPrimaryAxis()
	{
		System.Drawing.PointF start = ValueToPoint(jsh.ᜆ(), jso.ᜋ());
		System.Drawing.PointF end = ValueToPoint(jsh.ᜆ(), jso.ghu());
		if (jsh.ᜩ() != null)
		{
			DrawGridLines(jsh, start, end, true, false);
		}
		if (jsh.ghl() != null)
		{
			DrawGridLines(jsh, start, end, true, true);
		}
	}

	protected override void DrawSecondaryAxis()
	{
		System.Drawing.PointF start = ValueToPoint(jsh.ᜋ(), jso.ᜆ());
		System.Drawing.PointF end = ValueToPoint(jsh.ghu(), jso.ᜆ());
		if (jso.ᜩ() != null)
		{
			DrawGridLines(jso, start, end, false, false);
		}
		if (jso.ghl() != null)
		{
			DrawGridLines(jso, start, end, false, true);
		}
	}

	/// <summary>
	/// The minorGridlines flag selects the ghs values with the ghl format; otherwise it selects the
	/// ᜥ values with the ᜩ format. Each value is mapped onto both axes, but only X is used for
	/// vertical lines and only Y for horizontal ones.
	/// </summary>
	private void DrawGridLines(ṋ axis, System.Drawing.PointF start, System.Drawing.PointF end, bool vertical, bool minorGridlines)
	{
		ᵳ[] values = minorGridlines ? axis.ghs() : axis.ᜥ();
		ᵷ lineFormat = minorGridlines ? axis.ghl() : axis.ᜩ();

		for (int index = 0; index < values.Length; index++)
		{
			ᵳ value = values[index];
			System.Drawing.PointF point = ValueToPoint(value.ᜀ(), value.ᜀ());

			System.Drawing.PointF lineStart;
			System.Drawing.PointF lineEnd;
			if (vertical)
			{
				lineStart = new System.Drawing.PointF(point.X, start.Y);
				lineEnd = new System.Drawing.PointF(point.X, end.Y);
			}
			else
			{
				lineStart = new System.Drawing.PointF(start.X, point.Y);
				lineEnd = new System.Drawing.PointF(end.X, point.Y);
			}
			ᜀ(lineStart, lineEnd, lineFormat, minorGridlines);
		}
	}

	/// <summary>
	/// Draws the axis line at the secondary ᜆ value, then a tick of length jsi at each ghs value.
	/// The tick points up when the axis position is Top and down otherwise.
	/// </summary>
	protected override void DrawTopTicks()
	{
		System.Drawing.PointF axisStart = ValueToPoint(jsh.ᜋ(), jso.ᜆ());
		System.Drawing.PointF axisEnd = ValueToPoint(jsh.ghu(), jso.ᜆ());
		ᜀ(axisStart, axisEnd, jsh.ᜊ());

		for (int index = 0; index < jsh.ghs().Length; index++)
		{
			ᵳ value = jsh.ghs()[index];
			System.Drawing.PointF tickBase = ValueToPoint(value.ᜀ(), jso.ᜆ());

			float tickEnd;
			if (jsh.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
			{
				tickEnd = tickBase.Y - jsi;
			}
			else
			{
				tickEnd = tickBase.Y + jsi;
			}
			ᜀ(new System.Drawing.PointF(tickBase.X, tickEnd), tickBase, jsh.ᜊ());

			// Labels start at index 0 and repeat every step. A step of 3 labels indexes 0, 3, 6
			// and so on.
			if (index % GetPrimaryLabelStep() == 0)
			{
				ᜁ(value, false);
			}
		}
	}

	/// <summary>
	/// Mirrors DrawTopTicks for the secondary axis, with tick length jsq pointing left when the
	/// position is Left.
	/// </summary>
	protected override void DrawLeftTicks()
	{
		System.Drawing.PointF axisStart = ValueToPoint(jsh.ᜆ(), jso.ᜋ());
		System.Drawing.PointF axisEnd = ValueToPoint(jsh.ᜆ(), jso.ghu());
		ᜀ(axisStart, axisEnd, jso.ᜊ());

		for (int index = 0; index < jso.ghs().Length; index++)
		{
			ᵳ value = jso.ghs()[index];
			System.Drawing.PointF tickBase = ValueToPoint(jsh.ᜆ(), value.ᜀ());

			float tickEnd;
			if (jso.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
			{
				tickEnd = tickBase.X - jsq;
			}
			else
			{
				tickEnd = tickBase.X + jsq;
			}
			ᜀ(new System.Drawing.PointF(tickEnd, tickBase.Y), tickBase, jso.ᜊ());

			if (index % GetSecondaryLabelStep() == 0)
			{
				ᜁ(value, true);
			}
		}
	}

	/// <summary>
	/// The label is anchored at the other axis's ᜐ value.
	/// </summary>
	protected override void DrawLabel(ᵳ value, bool secondary)
	{
		float primaryValue = secondary ? jsh.ᜐ() : value.ᜀ();
		float secondaryValue = secondary ? value.ᜀ() : jso.ᜐ();
		ṋ axis = secondary ? jso : jsh;

		System.Drawing.PointF anchor = ValueToPoint(primaryValue, secondaryValue);
		LabelRenderer label = value.ᜀ(jsj.ᜆ(), axis.ghq(), axis.ᜊ(), jsj);
		float top = anchor.Y;
		float left = anchor.X;

		if (secondary)
		{
			// Secondary labels are centred vertically on their tick and sit jsl to the left when ᜮ
			// is set, otherwise jsl to the right.
			top += -GetSecondaryHalfSpacing() - label.ᜁ().Height / 2f;
			left += axis.ᜮ() ? -(label.ᜁ().Width + jsl) : jsl;
		}
		else
		{
			// Primary labels go jsk below the anchor when ᜮ is set, otherwise above it by their
			// height plus jsk.
			top += axis.ᜮ() ? jsk : -(label.ᜁ().Height + jsk);
			if (LabelsOverlap())
			{
				// A rotated label has its right edge (when ᜮ is set) or its left edge at the tick,
				// so the rotation pivot stays at the tick. Upright labels are centred on it
				// instead.
				left += axis.ᜮ() ? GetPrimaryHalfSpacing() - label.ᜁ().Width : GetPrimaryHalfSpacing();
			}
			else
			{
				left += GetPrimaryHalfSpacing() - label.ᜁ().Width / 2f;
			}
		}

		System.Drawing.PointF position = new System.Drawing.PointF(left, top);
		label.ᜀ().ᜀ().ᜀ(position.X, position.Y);
		ᴍ group = new ᴍ();
		group.ᜁ((DrawingElement)label.ᜀ());

		if (!secondary && LabelsOverlap())
		{
			// The pivot is the label's top-right corner when ᜮ is set, otherwise its bottom-left
			// corner, which is the corner nearest the tick.
			float pivotX = axis.ᜮ() ? position.X + label.ᜁ().Width : position.X;
			float pivotY = axis.ᜮ() ? position.Y : position.Y + label.ᜁ().Height;
			group.ᜀ(new ẻ());
			group.ᜀ().ᜀ(-45f, new System.Drawing.PointF(pivotX, pivotY));
		}

		jsj.ᜄ().ᜁ((DrawingElement)group);
	}

	/// <summary>
	/// Divides the tick spacing by the count plus the gap as a fraction. A spacing of 90, a count
	/// of 2 and a gap of 150 gives 90/3.5, about 25.7.
	/// </summary>
	internal float ComputeRatio(int count, int gapPercent)
	{
		float spacing = jsp ? GetPrimaryTickSpacing() : GetSecondaryTickSpacing();
		return spacing / (count + gapPercent / 100f);
	}

	/// <summary>
	/// The secondary margins (jsu, jsw) must be set before AdjustMarginsForOrigin reads them, and
	/// the primary margins (jsx, jst) likewise.
	/// </summary>
	protected override void LayoutElements()
	{
		LayoutSecondaryMargins();
		LayoutPrimaryMargins();
		AdjustMarginsForOrigin();
	}

	/// <summary>
	/// When ghv is set on an axis, only the margin on the side chosen by ᜮ is recomputed, scaled by
	/// where ᜆ falls within the other axis's range.
	/// </summary>
	private void AdjustMarginsForOrigin()
	{
		if (jsh.ghv())
		{
			if (jsh.ᜮ())
			{
				jst = ComputeMargin(jst, jsr.Height, GetSecondaryOriginOffset(), jso.ght(), jsn);
			}
			else
			{
				jsx = ComputeMargin(jsx, jsr.Height, GetSecondaryRemainder(), jso.ght(), jsn);
			}
		}

		if (jso.ghv())
		{
			if (jso.ᜮ())
			{
				jsu = ComputeMargin(jsu, jsr.Width, GetPrimaryOriginOffset(), jsh.ght(), GetLabelOverhang(true));
			}
			else
			{
				jsw = ComputeMargin(jsw, jsr.Width, GetPrimaryRemainder(), jsh.ght(), GetLabelOverhang(false));
			}
		}

		// Minimums are applied last so that no adjustment can push a margin below its floor.
		ApplyMinimumMargins();
	}

	/// <summary>
	/// jsm is the floor for the x-direction margins and jsn for the y-direction margins.
	/// </summary>
	private void ApplyMinimumMargins()
	{
		jsu = System.Math.Max(jsu, jsm);
		jsw = System.Math.Max(jsw, jsm);
		jsx = System.Math.Max(jsx, jsn);
		jst = System.Math.Max(jst, jsn);
	}

	/// <summary>
	/// Returns the fallback when the margin's share of the size is no larger than the offset's
	/// share of the range. For example, 30/300=0.1 against 2/10=0.2 returns the fallback. An offset
	/// of 0.5 gives 0.05, so the result is 0.95*30=28.5.
	/// </summary>
	private static float ComputeMargin(float margin, float size, float offset, float range, float fallback)
	{
		float marginRatio = margin / size;
		float offsetRatio = offset / range;
		if (marginRatio <= offsetRatio)
		{
			return fallback;
		}
		return (1f - offsetRatio) * margin;
	}

	/// <summary>
	/// Skipped when ghj or ᜄ is set. The label height plus the jsk gap goes on the side chosen by
	/// ᜮ, and jsn on the other side.
	/// </summary>
	private void LayoutPrimaryMargins()
	{
		if (jsh.ghj() || jsh.ᜄ())
		{
			return;
		}
		float labelHeight = GetPrimaryLabelHeight() + jsk;
		jsx = jsh.ᜮ() ? jsn : labelHeight;
		jst = jsh.ᜮ() ? labelHeight : jsn;
	}

	private void LayoutSecondaryMargins()
	{
		if (!jso.ghj() && !jso.ᜄ())
		{
			float labelWidth = GetSecondaryLabelWidth() + jsl;
			jsu = jso.ᜮ() ? labelWidth : jsm;
			jsw = jso.ᜮ() ? jsm : labelWidth;
		}

		float leadingOverhang = GetLabelOverhang(true);
		float trailingOverhang = GetLabelOverhang(false);
		// The loop repeats because the overhangs are recomputed after each raise. Margins only
		// grow here, and the loop ends once both margins cover their overhang.
		while (jsu < leadingOverhang || jsw < trailingOverhang)
		{
			jsu = System.Math.Max(jsu, leadingOverhang);
			jsw = System.Math.Max(jsw, trailingOverhang);
			leadingOverhang = GetLabelOverhang(true);
			trailingOverhang = GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// How far the first or last primary label reaches past the plot edge. ghw swaps which end
	/// counts as the start.
	/// </summary>
	private float GetLabelOverhang(bool leadingEdge)
	{
		if (jsh.ghj() || jsh.ᜄ())
		{
			return 0f;
		}

		bool fromStart = leadingEdge ? !jsh.ghw() : jsh.ghw();
		System.Drawing.SizeF labelSize = GetEdgeLabelSize(fromStart);

		// An upright label centred on an edge tick sticks out by half its width, unless ᜪ moves it
		// inward by half a spacing.
		if (!LabelsOverlap())
		{
			if (jsh.ᜪ())
			{
				return 0f;
			}
			return labelSize.Width / 2f;
		}

		float extent = GetRotatedExtent(labelSize);
		// A rotated label extends only toward the side chosen by ᜮ. Half a spacing is subtracted
		// when ᜪ has already moved it inward.
		if (leadingEdge != jsh.ᜮ())
		{
			return 0f;
		}
		if (jsh.ᜪ())
		{
			return extent - GetPrimaryTickSpacing() / 2f;
		}
		return extent;
	}

	private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
	{
		int index = fromStart ? 0 : jsh.ghs().Length - 1;
		ᵳ value = jsh.ghs()[index];

		// Walks inward from the chosen end past values whose ᜈ() is 0.
		if (fromStart)
		{
			while (value.ᜈ() == 0 && index < jsh.ghs().Length)
			{
				value = jsh.ghs()[index++];
			}
		}
		else
		{
			while (value.ᜈ() == 0 && index >= 0)
			{
				value = jsh.ghs()[index--];
			}
		}

		LabelRenderer label = value.ᜀ(jsj.ᜆ(), jsh.ghq(), jsh.ᜊ(), jsj);
		return label.ᜁ().Size;
	}

	/// <summary>
	/// Width and height are maxima taken separately, so they can come from different labels. An
	/// empty array gives zero, which leaves the cache empty.
	/// </summary>
	private System.Drawing.SizeF MeasureLabels(ᵳ[] values, ṋ axis)
	{
		float width = 0f;
		float height = 0f;
		for (int index = 0; index < values.Length; index++)
		{
			LabelRenderer label = values[index].ᜀ(jsj.ᜆ(), axis.ghq(), axis.ᜊ(), jsj);
			width = System.Math.Max(width, label.ᜁ().Width);
			height = System.Math.Max(height, label.ᜁ().Height);
		}
		return new System.Drawing.SizeF(width, height);
	}

	/// <summary>
	/// Each side contributes its length times cos 45 degrees. A 40-by-10 label gives 28.28 + 7.07 =
	/// 35.36.
	/// </summary>
	private static float GetRotatedExtent(System.Drawing.SizeF size)
	{
		var widthPart = (float)System.Math.Sqrt(size.Width * size.Width / 2f);
		var heightPart = (float)System.Math.Sqrt(size.Height * size.Height / 2f);
		return widthPart + heightPart;
	}
}
