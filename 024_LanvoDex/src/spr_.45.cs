internal partial class sprᯧ 
	: sprᵡ
{
	internal sprᯧ(
		sprḖ firstAxis, 
		sprḖ secondAxis, 
		sprᦓ renderContext, 
		System.Drawing.RectangleF bounds, 
		bool swapAxes
	)
		: base(firstAxis, secondAxis, renderContext, bounds)
	{
		// nun and nuo cache the largest category-axis and value-axis label sizes. SizeF.Empty
		// means not yet measured, so the first call to GetMaxXLabelSize or GetMaxYLabelSize
		// measures the labels.
		this.nun = System.Drawing.SizeF.Empty;
		this.nuo = System.Drawing.SizeF.Empty;
		this.ᜂ(swapAxes);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType __n956e6de7a9f35b6174829277()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYScale()
	{
		// Scale factor for kzz. ToPlotPoint multiplies a value's distance from kzz.ᜋ() by it; for
		// example, ᜤ() of 200 over hct() of 50 gives 4.
		return (this.ᜤ() / this.kzz.hct());
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXScale()
	{
		return (this.ᜢ() / this.kzs.hct());
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYCrossingOffset()
	{
		// Distance in data units from the crossing value ᜆ() to the end that ToPlotPoint puts at
		// the bottom: ᜋ() when hcw() is false, hcu() when it is true.
		return System.Math.Abs(this.kzz.hcw() ? (this.kzz.hcu() - this.kzz.ᜆ()) : (this.kzz.ᜆ() - this.kzz.ᜋ()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYCrossingRemainder()
	{
		// The part of the range on the other side of the crossing, e.g. hct() 100 minus offset 30
		// gives 70.
		return (this.kzz.hct() - this.GetYCrossingOffset());
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXCrossingOffset()
	{
		// Same as the Y version, but measured toward the end that ToPlotPoint puts at the left.
		return System.Math.Abs(this.kzs.hcw() ? (this.kzs.hcu() - this.kzs.ᜆ()) : (this.kzs.ᜆ() - this.kzs.ᜋ()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXCrossingRemainder()
	{
		return (this.kzs.hct() - this.GetXCrossingOffset());
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool AreXLabelsRotated()
	{
		// Labels are rotated when the widest one exceeds the room for each shown label. For
		// example, a width of 60 against spacing 20 times interval 2 (40) turns rotation on.
		return (this.GetMaxXLabelWidth() > (this.GetXTickSpacing() * this.GetXLabelInterval()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetMaxYLabelWidth()
	{
		return this.GetMaxYLabelSize().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetMaxXLabelWidth()
	{
		return this.GetMaxXLabelSize().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXLabelBandHeight()
	{
		// Rotated labels take the height of their 45-degree bounding extent instead of their plain
		// height.
		return (!this.AreXLabelsRotated()) ? this.GetMaxXLabelSize().Height : GetRotatedExtent(this.GetMaxXLabelSize());
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYTickSpacing()
	{
		// Spacing between consecutive major values. With only one value the float division is by
		// zero and gives infinity rather than throwing.
		return (this.ᜤ() / (this.kzz.hcs().Length - 1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int GetYLabelInterval()
	{
		// The result is used as a modulus, so only every Nth major tick gets a label.
		return sprᤩ.ᜀ(this.GetYTickSpacing(), this.kzz.hcq(), this.kzu);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXTickSpacing()
	{
		return (this.ᜢ() / (this.kzs.hcs().Length - 1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int GetXLabelInterval()
	{
		return sprᤩ.ᜀ(this.GetXTickSpacing(), this.kzs.hcq(), this.kzu);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXCellOffset()
	{
		// When ᜪ() is true, points and labels shift by half a tick spacing into the cell, e.g.
		// spacing 40 gives 20.
		return (!this.kzs.ᜪ()) ? 0f : (this.GetXTickSpacing() / 2f);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYCellOffset()
	{
		return (!this.kzz.ᜪ()) ? 0f : (this.GetYTickSpacing() / 2f);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private System.Drawing.SizeF GetMaxXLabelSize()
	{
		// IsEmpty is also true for a measured size of 0×0, so in that case the labels are measured
		// again on each call.
		if (this.nun.IsEmpty)
		{
			this.nun = this.MeasureLabels(this.kzs.hcs(), this.kzs);
		}
		return this.nun;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private System.Drawing.SizeF GetMaxYLabelSize()
	{
		if (this.nuo.IsEmpty)
		{
			this.nuo = this.MeasureLabels(this.kzz.hcs(), this.kzz);
		}
		return this.nuo;
	}

	public override System.Drawing.PointF __n7e6de8310002e8a3b1672ab1()
	{
		// Plot position where both axes cross, taken from the two ᜆ() values.
		return this.ToPlotPoint(this.kzs.ᜆ(), this.kzz.ᜆ());
	}

	public override System.Drawing.PointF ᜇ(float first, float second)
	{
		// laa decides which argument is the kzs (x) value; the other one goes to kzz.
		float x = this.laa ? first : second;
		float y = this.laa ? second : first;
		System.Drawing.PointF baseTransform = this.ToPlotPoint(x, y);
		// The cell offset is subtracted from Y because Y grows downward in System.Drawing
		// coordinates.
		return new System.Drawing.PointF(baseTransform.X + this.GetXCellOffset(), baseTransform.Y - this.GetYCellOffset());
	}

	private System.Drawing.PointF ToPlotPoint(float x, float y)
	{
		// Example: with ᜋ() 0, scale 4 and no reversal, x 25 becomes 100 + laf, and y 25 on a
		// 200-high area becomes 200 − 100 + lai.
		x -= this.kzs.ᜋ();
		y -= this.kzz.ᜋ();
		// hcw() reverses the direction: the X values run from the right edge, and the Y values run
		// downward from the top instead of upward from the bottom.
		float plotX = this.kzs.hcw() ? (this.ᜢ() - x * this.GetXScale()) : (x * this.GetXScale());
		plotX += this.laf;
		float plotY = this.kzz.hcw() ? (y * this.GetYScale()) : (this.ᜤ() - y * this.GetYScale());
		plotY += this.lai;
		return new System.Drawing.PointF(plotX, plotY);
	}

	protected override void ᜃ()
	{
		// Vertical grid lines span kzz from ᜋ() to hcu(). The minor set is drawn before the major
		// set, so major lines are drawn over minor ones.
		System.Drawing.PointF start = this.ToPlotPoint(this.kzs.ᜆ(), this.kzz.ᜋ());
		System.Drawing.PointF end = this.ToPlotPoint(this.kzs.ᜆ(), this.kzz.hcu());
		if (this.kzs.ᜩ() != null)
		{
			this.DrawGridLines(this.kzs, start, end, true, false);
		}
		if (this.kzs.hcl() != null)
		{
			this.DrawGridLines(this.kzs, start, end, true, true);
		}
	}

	protected override void ᜁ()
	{
		System.Drawing.PointF start = this.ToPlotPoint(this.kzs.ᜋ(), this.kzz.ᜆ());
		System.Drawing.PointF end = this.ToPlotPoint(this.kzs.hcu(), this.kzz.ᜆ());
		if (this.kzz.ᜩ() != null)
		{
			this.DrawGridLines(this.kzz, start, end, false, false);
		}
		if (this.kzz.hcl() != null)
		{
			this.DrawGridLines(this.kzz, start, end, false, true);
		}
	}

	private void DrawGridLines(sprḖ axis, System.Drawing.PointF from, System.Drawing.PointF to, bool vertical, bool major)
	{
		// major selects hcs() values with the hcl() format; otherwise ᜥ() values with the ᜩ()
		// format are used.
		pn[] values = major ? axis.hcs() : axis.ᜥ();
		rv lineFormat = major ? axis.hcl() : axis.ᜩ();
		for (int i = 0; i < values.Length; i++)
		{
			pn value = values[i];
			// The value fills both coordinates; only X is used for vertical lines and only Y for
			// horizontal ones.
			System.Drawing.PointF point = this.ToPlotPoint(value.ᜀ(), value.ᜀ());
			System.Drawing.PointF lineStart = vertical ? new System.Drawing.PointF(point.X, from.Y) : new System.Drawing.PointF(from.X, point.Y);
			System.Drawing.PointF lineEnd = vertical ? new System.Drawing.PointF(point.X, to.Y) : new System.Drawing.PointF(to.X, point.Y);
			this.ᜀ(lineStart, lineEnd, lineFormat, major);
		}
	}

	protected override void ᜀ()
	{
		// The category axis line lies at the value-axis crossing kzz.ᜆ() and runs the full kzs
		// range.
		System.Drawing.PointF axisStart = this.ToPlotPoint(this.kzs.ᜋ(), this.kzz.ᜆ());
		System.Drawing.PointF axisEnd = this.ToPlotPoint(this.kzs.hcu(), this.kzz.ᜆ());
		this.ᜀ(axisStart, axisEnd, this.kzs.ᜊ());
		for (int i = 0; i < this.kzs.hcs().Length; i++)
		{
			pn value = this.kzs.hcs()[i];
			System.Drawing.PointF tickPoint = this.ToPlotPoint(value.ᜀ(), this.kzz.ᜆ());
			// Ticks of length kzt point up for AxisPosition.Top and down otherwise.
			if (this.kzs.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
			{
				float tickEndY = tickPoint.Y - this.kzt;
				System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickPoint.X, tickEndY);
				this.ᜀ(tickEnd, tickPoint, this.kzs.ᜊ());
			}
			else
			{
				float tickEndY = tickPoint.Y + this.kzt;
				System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickPoint.X, tickEndY);
				this.ᜀ(tickEnd, tickPoint, this.kzs.ᜊ());
			}
			// Index 0 is always labelled; after that, every GetXLabelInterval()-th tick gets a
			// label.
			if (i % this.GetXLabelInterval() == 0)
			{
				this.ᜁ(value, false);
			}
		}
	}

	protected override void ᜄ()
	{
		System.Drawing.PointF axisStart = this.ToPlotPoint(this.kzs.ᜆ(), this.kzz.ᜋ());
		System.Drawing.PointF axisEnd = this.ToPlotPoint(this.kzs.ᜆ(), this.kzz.hcu());
		this.ᜀ(axisStart, axisEnd, this.kzz.ᜊ());
		for (int i = 0; i < this.kzz.hcs().Length; i++)
		{
			pn value = this.kzz.hcs()[i];
			System.Drawing.PointF tickPoint = this.ToPlotPoint(this.kzs.ᜆ(), value.ᜀ());
			// Value-axis ticks of length lab point left for AxisPosition.Left and right otherwise.
			if (this.kzz.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
			{
				float tickEndX = tickPoint.X - this.lab;
				System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickEndX, tickPoint.Y);
				this.ᜀ(tickEnd, tickPoint, this.kzz.ᜊ());
			}
			else
			{
				float tickEndX = tickPoint.X + this.lab;
				System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickEndX, tickPoint.Y);
				this.ᜀ(tickEnd, tickPoint, this.kzz.ᜊ());
			}
			if (i % this.GetYLabelInterval() == 0)
			{
				this.ᜁ(value, true);
			}
		}
	}

	protected override void ᜀ(pn tickValue, bool isValueAxis)
	{
		// Value labels are anchored at x = kzs.ᜐ() and category labels at y = kzz.ᜐ(); the tick
		// supplies the other coordinate.
		float x = isValueAxis ? this.kzs.ᜐ() : tickValue.ᜀ();
		float y = isValueAxis ? tickValue.ᜀ() : this.kzz.ᜐ();
		sprḖ axis = isValueAxis ? this.kzz : this.kzs;
		System.Drawing.PointF anchor = this.ToPlotPoint(x, y);
		sprᶳ label = tickValue.ᜀ(this.kzu.ᜆ(), axis.hcq(), axis.ᜊ(), this.kzu);
		float top = anchor.Y;
		float left = anchor.X;
		if (isValueAxis)
		{
			// Centres the label vertically on its tick, including the cell offset.
			top += (-this.GetYCellOffset() - label.ᜁ().Height / 2f);
			// When ᜮ() is false the label sits kzw to the right of the anchor; when true it ends
			// kzw to the left.
			if (!axis.ᜮ())
			{
				left += this.kzw;
			}
			else
			{
				left -= (label.ᜁ().Width + this.kzw);
			}
		}
		else
		{
			// When ᜮ() is false category labels go above the anchor with a gap of kzv; when true
			// they go below.
			if (!axis.ᜮ())
			{
				top -= (label.ᜁ().Height + this.kzv);
			}
			else
			{
				top += this.kzv;
			}
			// Unrotated labels are centred on the tick. Rotated ones start at the tick when ᜮ() is
			// false and end at it when true.
			if (!this.AreXLabelsRotated())
			{
				left += (this.GetXCellOffset() - label.ᜁ().Width / 2f);
			}
			else if (!axis.ᜮ())
			{
				left += this.GetXCellOffset();
			}
			else
			{
				left += (this.GetXCellOffset() - label.ᜁ().Width);
			}
		}
		System.Drawing.PointF location = new System.Drawing.PointF(left, top);
		label.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		sprᯭ labelGroup = new sprᯭ();
		labelGroup.ᜁ((cl)label.ᜀ());
		// The pivot is the label corner that touches the tick: bottom-left when ᜮ() is false,
		// top-right when true.
		if (!isValueAxis && this.AreXLabelsRotated())
		{
			float pivotX;
			if (!axis.ᜮ())
			{
				pivotX = location.X;
			}
			else
			{
				pivotX = location.X + label.ᜁ().Width;
			}
			float pivotY;
			if (axis.ᜮ())
			{
				pivotY = location.Y;
			}
			else
			{
				pivotY = location.Y + label.ᜁ().Height;
			}
			labelGroup.ᜀ(new sprἜ());
			labelGroup.ᜀ().ᜀ(-45f, new System.Drawing.PointF(pivotX, pivotY));
		}
		// The label goes to kzu.ᜄ() inside a group, so the transform set above applies to it.
		this.kzu.ᜄ().ᜁ((cl)labelGroup);
	}

	internal float ᜀ(int whole, int hundredths)
	{
		// Divides the tick spacing of the axis chosen by laa by whole.hundredths; for example,
		// spacing 30 with 1 and 50 gives 30 / 1.5 = 20.
		return ((!this.laa) ? this.GetYTickSpacing() : this.GetXTickSpacing()) / (whole + hundredths / 100f);
	}

	protected override void ᜂ()
	{
		// Order matters. The value and category steps overwrite the margins, then the crossing
		// step adjusts them, and minimum margins are applied last.
		this.ReserveValueLabelSpace();
		this.ReserveCategoryLabelSpace();
		this.AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		// Only axes whose hcv() is true adjust the margin on the side where their labels were
		// reserved.
		if (this.kzs.hcv())
		{
			if (this.kzs.ᜮ())
			{
				this.lae = Fit(this.lae, this.lac.Height, this.GetYCrossingOffset(), this.kzz.hct(), this.kzy);
			}
			else
			{
				this.lai = Fit(this.lai, this.lac.Height, this.GetYCrossingRemainder(), this.kzz.hct(), this.kzy);
			}
		}
		if (this.kzz.hcv())
		{
			if (this.kzz.ᜮ())
			{
				this.laf = Fit(this.laf, this.lac.Width, this.GetXCrossingOffset(), this.kzs.hct(), this.GetLabelOverhang(true));
			}
			else
			{
				this.lah = Fit(this.lah, this.lac.Width, this.GetXCrossingRemainder(), this.kzs.hct(), this.GetLabelOverhang(false));
			}
		}
		// Runs last so no Fit result leaves a margin below kzx or kzy.
		this.EnsureMinimumMargins();
	}

	private void EnsureMinimumMargins()
	{
		this.laf = System.Math.Max(this.laf, this.kzx);
		this.lah = System.Math.Max(this.lah, this.kzx);
		this.lai = System.Math.Max(this.lai, this.kzy);
		this.lae = System.Math.Max(this.lae, this.kzy);
	}

	private static float Fit(float margin, float extent, float offset, float range, float fallback)
	{
		// Example: margin 60 of extent 400 (0.15) exceeds offset 10 of range 100 (0.1), giving 0.9
		// × 60 = 54. If the margin ratio is at most the offset ratio, the fallback is used. A NaN
		// ratio also takes the scaling branch.
		float marginRatio = margin / extent;
		float offsetRatio = offset / range;
		if (!(marginRatio <= offsetRatio))
		{
			return (1f - offsetRatio) * margin;
		}
		return fallback;
	}

	private void ReserveCategoryLabelSpace()
	{
		if (!this.kzs.hcj() && !this.kzs.ᜄ())
		{
			// The band is the label height, or its rotated extent, plus the kzv gap. It goes to
			// lai (above) when ᜮ() is false and to lae otherwise, matching where labels are drawn.
			float bandHeight = this.GetXLabelBandHeight() + this.kzv;
			this.lai = (this.kzs.ᜮ() ? this.kzy : bandHeight);
			this.lae = (this.kzs.ᜮ() ? bandHeight : this.kzy);
		}
	}

	private void ReserveValueLabelSpace()
	{
		if (!this.kzz.hcj() && !this.kzz.ᜄ())
		{
			// The widest value label plus kzw goes to the side where ᜮ() places the labels; the
			// other side gets kzx.
			float bandWidth = this.GetMaxYLabelWidth() + this.kzw;
			this.laf = (this.kzz.ᜮ() ? bandWidth : this.kzx);
			this.lah = (this.kzz.ᜮ() ? this.kzx : bandWidth);
		}
		// Overhangs are recomputed after each widening because they depend on the tick spacing and
		// the rotation test, which are derived from ᜢ(). The loop ends once neither margin is
		// below its overhang.
		float leftOverhang = this.GetLabelOverhang(true);
		float rightOverhang = this.GetLabelOverhang(false);
		while (this.laf < leftOverhang || this.lah < rightOverhang)
		{
			this.laf = System.Math.Max(this.laf, leftOverhang);
			this.lah = System.Math.Max(this.lah, rightOverhang);
			leftOverhang = this.GetLabelOverhang(true);
			rightOverhang = this.GetLabelOverhang(false);
		}
	}

	private float GetLabelOverhang(bool leftSide)
	{
		// No overhang when category labels are not reserved, the same condition that skips
		// ReserveCategoryLabelSpace.
		if (this.kzs.hcj() || this.kzs.ᜄ())
		{
			return 0f;
		}
		// The left edge shows the first value unless hcw() reverses the axis.
		bool fromStart = leftSide ? !this.kzs.hcw() : this.kzs.hcw();
		System.Drawing.SizeF size = this.GetEdgeLabelSize(fromStart);
		if (!this.AreXLabelsRotated())
		{
			// An unrotated edge label sticks out by half its width, except when cell offset
			// centres it inside the plot.
			return this.kzs.ᜪ() ? 0f : (size.Width / 2f);
		}
		float extent = GetRotatedExtent(size);
		// Rotated labels extend only to the side where ᜮ() equals leftSide. With a cell offset,
		// half a spacing is subtracted; for example, extent 50 and spacing 40 give 30.
		if (this.kzs.ᜮ() != leftSide)
		{
			return 0f;
		}
		return this.kzs.ᜪ() ? (extent - this.GetXTickSpacing() / 2f) : extent;
	}

	private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
	{
		// Finds the outermost value whose ᜈ() is non-zero. An empty hcs() makes this first read
		// throw.
		int index = fromStart ? 0 : (this.kzs.hcs().Length - 1);
		pn value = this.kzs.hcs()[index];
		if (fromStart)
		{
			// Because of the post-increment, the first pass reads the starting element again. If
			// every ᜈ() is 0, the search stops on the element at the far end without leaving the
			// array.
			while (value.ᜈ() == 0 && index < this.kzs.hcs().Length)
			{
				value = this.kzs.hcs()[index++];
			}
		}
		else
		{
			while (value.ᜈ() == 0 && index >= 0)
			{
				value = this.kzs.hcs()[index--];
			}
		}
		sprᶳ label = value.ᜀ(this.kzu.ᜆ(), this.kzs.hcq(), this.kzs.ᜊ(), this.kzu);
		System.Drawing.RectangleF labelBounds = label.ᜁ();
		return labelBounds.Size;
	}

	private System.Drawing.SizeF MeasureLabels(pn[] values, sprḖ axis)
	{
		// Width and height are maximised separately, so they may come from different labels. An
		// empty array gives 0×0.
		float maxWidth = 0f;
		float maxHeight = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			sprᶳ label = values[i].ᜀ(this.kzu.ᜆ(), axis.hcq(), axis.ᜊ(), this.kzu);
			maxWidth = System.Math.Max(maxWidth, label.ᜁ().Width);
			maxHeight = System.Math.Max(maxHeight, label.ᜁ().Height);
		}
		return new System.Drawing.SizeF(maxWidth, maxHeight);
	}

	private static float GetRotatedExtent(System.Drawing.SizeF size)
	{
		// At 45 degrees, √(w²/2) equals w·cos 45°, so the extent is (w + h)/√2. For example, w 60
		// and h 20 give about 56.57.
		float widthPart = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));
		float heightPart = (float)System.Math.Sqrt((double)(size.Height * size.Height / 2f));
		return widthPart + heightPart;
	}
}
