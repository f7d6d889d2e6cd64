/// <summary>
/// Converts values on two chart axes into page coordinates and draws a Cartesian plane's gridlines,
/// axis lines, tick marks, tick labels and axis title into the renderer held in ubt. The ChartAxis2
/// in ubq sets horizontal positions and the one in ubr sets vertical positions, and the ubs flag
/// swaps which incoming value goes to which axis. UpdateLayout sets the four margins ubm, ubn, ubo
/// and ubp, and ToScreenPoint adds ubm and ubo to every point. The label width uce chosen during
/// layout, and the secondary label size cached in ucd, are reused later when labels are drawn.
/// </summary>
internal class ChartPlaneRenderer : ChartPlane {

	/// <summary>
	/// The axes cross where each axis has its rbe() value; the axis lines and tick marks below are
	/// anchored at the same values.
	/// </summary>
	public override System.Drawing.PointF ComputeOrigin() {
		return this.ToScreenPoint(this.ubq.ShapeProperties().rbe(), this.ubr.ShapeProperties().rbe());
	}

	/// <summary>
	/// With ubs set, first belongs to ubq and second to ubr; otherwise the two are swapped. The
	/// point then moves right by half a point spacing when ubq is a date axis, and up by half a
	/// spacing when ubr is one.
	/// </summary>
	public override System.Drawing.PointF __n4e07408562bedb8b60ce05c1(float first, float second) {
		float x = this.ubs ? first : second;
		float y = this.ubs ? second : first;
		System.Drawing.PointF pF = this.ToScreenPoint(x, y);
		return new System.Drawing.PointF(pF.X + this.GetPrimaryOffset(), pF.Y - this.GetSecondaryOffset());
	}

	/// <summary>
	/// Example: with rbb() 0, raz() 10 and ubz() 200, the scale is 20, so x 4 maps to 80, or to 200
	/// - 80 = 120 on a reversed axis, before ubm is added.
	/// </summary>
	protected System.Drawing.PointF ToScreenPoint(float x, float y) {
		x -= this.ubq.ShapeProperties().rbb();
		y -= this.ubr.ShapeProperties().rbb();
		float screenX = this.ubq.IsReversedOrientation() ? this.ubz() - x * this.GetHorizontalScale() : x * this.GetHorizontalScale();
		screenX += this.ubm;
		// Screen Y grows downward, so a normal vertical axis counts down from uca() and a reversed
		// one counts from the top.
		float screenY = this.ubr.IsReversedOrientation() ? y * this.GetVerticalScale() : this.uca() - y * this.GetVerticalScale();
		screenY += this.ubo;
		return new System.Drawing.PointF(screenX, screenY);
	}

	/// <summary>
	/// Vertical lines run between ubr's rbb() and rba() ends. Major lines are drawn after minor
	/// ones.
	/// </summary>
	protected override void DrawPrimaryGridlines() {
		System.Drawing.PointF pF = this.ToScreenPoint(this.ubq.ShapeProperties().rbe(), this.ubr.ShapeProperties().rbb());
		System.Drawing.PointF pF2 = this.ToScreenPoint(this.ubq.ShapeProperties().rbe(), this.ubr.ShapeProperties().rba());
		if (this.ubq.MinorGridlines() != null) {
			this.DrawGridLines(this.ubq, pF, pF2, true, false);
		}
		if (this.ubq.MajorGridlines() != null) {
			this.DrawGridLines(this.ubq, pF, pF2, true, true);
		}
	}

	protected override void DrawSecondaryGridlines() {
		System.Drawing.PointF pF = this.ToScreenPoint(this.ubq.ShapeProperties().rbb(), this.ubr.ShapeProperties().rbe());
		System.Drawing.PointF pF2 = this.ToScreenPoint(this.ubq.ShapeProperties().rba(), this.ubr.ShapeProperties().rbe());
		if (this.ubr.MinorGridlines() != null) {
			this.DrawGridLines(this.ubr, pF, pF2, false, false);
		}
		if (this.ubr.MajorGridlines() != null) {
			this.DrawGridLines(this.ubr, pF, pF2, false, true);
		}
	}

	/// <summary>
	/// Major lines use the rax() points and minor lines use the ray() points.
	/// </summary>
	protected virtual void DrawGridLines(ChartAxis2 axis, System.Drawing.PointF start, System.Drawing.PointF end, bool vertical, bool major) {
		DataPoint[] points = major ? axis.ShapeProperties().rax() : axis.ShapeProperties().ray();
		AxisLine line = major ? axis.MajorGridlines() : axis.MinorGridlines();
		for (int i = 0; i < points.Length; i++) {
			DataPoint point = points[i];
			// Both coordinates take wbs() because a vertical line reads only position.X and a
			// horizontal line only position.Y; the other coordinate comes from start and end.
			System.Drawing.PointF position = this.ToScreenPoint(point.wbs(), point.wbs());
			System.Drawing.PointF from = vertical ? new System.Drawing.PointF(position.X, start.Y) : new System.Drawing.PointF(start.X, position.Y);
			System.Drawing.PointF to = vertical ? new System.Drawing.PointF(position.X, end.Y) : new System.Drawing.PointF(end.X, position.Y);
			this.__nd4735e3a265e16eee03f5971(from, to, line, major);
		}
	}

	/// <summary>
	/// Everything drawn between the agtu call and the ague call belongs to the returned PageObject.
	/// It holds the axis line at ubr's rbe(), one tick per eligible rax() point and the selected
	/// labels.
	/// </summary>
	protected override PageObject BuildPrimaryTickMarks() {
		System.Drawing.PointF pointF = this.ToScreenPoint(this.ubq.ShapeProperties().rbb(), this.ubr.ShapeProperties().rbe());
		System.Drawing.PointF pointF2 = this.ToScreenPoint(this.ubq.ShapeProperties().rba(), this.ubr.ShapeProperties().rbe());
		PageObject val = new PageObject();
		this.ubt.agtu(val);
		this.__nd4735e3a265e16eee03f5971(pointF, pointF2, this.ubq.AxisLine());
		for (int j = 0; j < this.ubq.ShapeProperties().rax().Length; j++) {
			DataPoint val2 = this.ubq.ShapeProperties().rax()[j];
			if (!val2.__nef2d127de37b942baad06145()) {
				continue;
			}
			System.Drawing.PointF pointF3 = this.ToScreenPoint(val2.wbs(), this.ubr.ShapeProperties().rbe());
			if (this.ubq.MajorTickMark() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None) {
				// Both tick ends start on the axis. Example: Y 300 with QuarterLength 4 gives 304
				// and 296 for Cross, while Inside and Outside move only the first end.
				float num = pointF3.Y;
				float num2 = pointF3.Y;
				switch (this.ubq.MajorTickMark()) {
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
						num += this.ubq.QuarterLength();
						num2 -= this.ubq.QuarterLength();
						break;
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
						num += (this.ubq.ResolvePosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top) ? this.ubq.QuarterLength() : -this.ubq.QuarterLength();
						break;
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
						num += (this.ubq.ResolvePosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom) ? this.ubq.QuarterLength() : -this.ubq.QuarterLength();
						break;
				}
				// TickMarkSkip() 0 is tested before the modulo, so it never divides by zero and
				// means every tick is drawn. A skip of 3 draws ticks at j 0, 3 and 6.
				if (j == 0 || this.ubq.TickMarkSkip() == 0 || j % this.ubq.TickMarkSkip() == 0) {
					this.__nd4735e3a265e16eee03f5971(new System.Drawing.PointF(pointF3.X, num), new System.Drawing.PointF(pointF3.X, num2), this.ubq.AxisLine());
				}
			}
			// Labels use their own skip, not the tick skip. They are left out when a title label
			// exists and ubs is set.
			if ((this.uch == null || !this.ubs) && j % this.GetPrimaryLabelSkip() == 0) {
				this.__n4e07408562bedb8b60ce05c1(val2, false);
			}
		}
		this.ubt.ague();
		return val;
	}

	/// <summary>
	/// This mirrors the primary method along the vertical axis, with the axis line at ubq's rbe().
	/// Ticks are horizontal and have no skip, so each eligible point gets one.
	/// </summary>
	protected override PageObject BuildSecondaryTickMarks() {
		System.Drawing.PointF pointF = this.ToScreenPoint(this.ubq.ShapeProperties().rbe(), this.ubr.ShapeProperties().rbb());
		System.Drawing.PointF pointF2 = this.ToScreenPoint(this.ubq.ShapeProperties().rbe(), this.ubr.ShapeProperties().rba());
		PageObject val = new PageObject();
		this.ubt.agtu(val);
		this.__nd4735e3a265e16eee03f5971(pointF, pointF2, this.ubr.AxisLine());
		for (int j = 0; j < this.ubr.ShapeProperties().rax().Length; j++) {
			DataPoint val2 = this.ubr.ShapeProperties().rax()[j];
			if (!val2.__nef2d127de37b942baad06145()) {
				continue;
			}
			System.Drawing.PointF pointF3 = this.ToScreenPoint(this.ubq.ShapeProperties().rbe(), val2.wbs());
			if (this.ubr.MajorTickMark() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None) {
				float num = pointF3.X;
				float num2 = pointF3.X;
				switch (this.ubr.MajorTickMark()) {
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
						num += this.ubr.QuarterLength();
						num2 -= this.ubr.QuarterLength();
						break;
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
						// Inside ticks extend right only when the axis sits on the Left, and
						// Outside ticks extend right only when it sits on the Right.
						num += (this.ubr.ResolvePosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left) ? this.ubr.QuarterLength() : -this.ubr.QuarterLength();
						break;
					case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
						num += (this.ubr.ResolvePosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right) ? this.ubr.QuarterLength() : -this.ubr.QuarterLength();
						break;
				}
				this.__nd4735e3a265e16eee03f5971(new System.Drawing.PointF(num, pointF3.Y), new System.Drawing.PointF(num2, pointF3.Y), this.ubr.AxisLine());
			}
			if (j % this.GetSecondaryLabelSkip() == 0) {
				this.__n4e07408562bedb8b60ce05c1(val2, true);
			}
		}
		this.ubt.ague();
		return val;
	}

	/// <summary>
	/// Primary labels are anchored at ubr's rbf() and wrapped to uce, the width chosen in
	/// FitPrimaryLabels. Secondary labels are anchored at ubq's rbf(). The rendered layer is moved
	/// with akpo and then added through agtv().
	/// </summary>
	protected override void DrawDataLabel(DataPoint point, bool secondary) {
		float x = secondary ? this.ubq.ShapeProperties().rbf() : point.wbs();
		float y = secondary ? point.wbs() : this.ubr.ShapeProperties().rbf();
		ChartAxis2 axis = secondary ? this.ubr : this.ubq;
		System.Drawing.PointF anchor = this.ToScreenPoint(x, y);
		float width = secondary ? this.GetSecondaryLabelWidth() : this.uce;
		RenderResult result = point.wbs(width, axis.Measure(), axis.AxisLine(), this.ubt);
		System.Drawing.PointF position = secondary ? this.PlaceSecondaryLabel(axis, result, anchor) : this.PlacePrimaryLabel(axis, result, anchor);
		result.Layer().GetTarget().akpo(position.X, position.Y);
		this.ubt.agtv().iho((IElement)result.Layer());
	}

	/// <summary>
	/// uch exists only if CreateTitleLabel built it. top is measured up from the height of ubu, by
	/// ubp or by the title's odb(). left is forced to 0 when neither ubv nor ubs is set.
	/// </summary>
	protected override void DrawAxisTitle() {
		if (this.uch == null) {
			return;
		}
		float x = this.ubs ? this.ubm : 0f;
		float y = this.ubs ? this.ubn : 0f;
		PageObject title = this.uch.ocy(x, y);
		System.Drawing.RectangleF rectangleF = this.ubu;
		float top = this.ubv ? rectangleF.Height - this.ubp : rectangleF.Height - this.uch.odb();
		float left = this.ubm - this.uch.oda();
		if (!this.ubv && !this.ubs) {
			left = 0f;
		}
		title.SetTarget(new TransformMatrix());
		title.GetTarget().akpo(left, top);
		this.ubt.agtv().iho((IElement)title);
	}

	/// <summary>
	/// The label is centred vertically on its tick. An outside label ends OffsetLength left of the
	/// anchor: anchor X 50, width 30 and offset 5 give 15. An inside label starts OffsetLength to
	/// the right.
	/// </summary>
	private System.Drawing.PointF PlaceSecondaryLabel(ChartAxis2 axis, RenderResult label, System.Drawing.PointF anchor) {
		float x = anchor.X;
		float y = anchor.Y;
		y += -this.GetSecondaryOffset() - label.Bounds().Height / 2f;
		x += axis.IsTickLabelOutside() ? -(label.Bounds().Width + this.ubr.OffsetLength()) : this.ubr.OffsetLength();
		return new System.Drawing.PointF(x, y);
	}

	/// <summary>
	/// An outside label hangs OffsetLength below the tick, and an inside label sits above it by its
	/// height plus the offset.
	/// </summary>
	private System.Drawing.PointF PlacePrimaryLabel(ChartAxis2 axis, RenderResult label, System.Drawing.PointF anchor) {
		float x = anchor.X;
		float y = anchor.Y;
		y += axis.IsTickLabelOutside() ? this.ubq.OffsetLength() : -(label.Bounds().Height + this.ubq.OffsetLength());
		double angle = this.ubq.Measure().apvx().acxh().aods();
		double rotation = this.ubq.Measure().apvx().acxh().aodr();
		float height = FormatHelper.MeasureLengthValue(this.ubq.Measure(), this.ubt, false);
		// The shift is half the measured height times the sine of aodr().
		float shift = (float)(height / 2f * System.Math.Sin(rotation));
		// An angle between 0 and 90 puts the label's left edge at the tick when outside and its
		// right edge there when inside. Negative angles reverse this, and any other angle centres
		// the label.
		if (angle > 0d && angle < 90d) {
			x += axis.IsTickLabelOutside() ? this.GetPrimaryOffset() + shift : this.GetPrimaryOffset() - label.Bounds().Width + shift;
		}
		else if (angle < 0d && angle > -90d) {
			x += axis.IsTickLabelOutside() ? this.GetPrimaryOffset() - label.Bounds().Width + shift : this.GetPrimaryOffset() + shift;
		}
		else {
			x += this.GetPrimaryOffset() - label.Bounds().Width / 2f;
		}
		return new System.Drawing.PointF(x, y);
	}

	/// <summary>
	/// gapWidth and overlap are percentages. Example: count 3, gap 150 and overlap 0 divide spacing
	/// by 4.5; with overlap 50 the divisor is 3 + 1.5 - 0.5 * 2 = 3.5.
	/// </summary>
	internal float ComputeScaleFactor(int count, int gapWidth, int overlap) {
		float spacing = this.ubs ? this.GetSeriesSpacing() : this.GetSecondaryPointSpacing();
		return spacing / (count + gapWidth / 100f - overlap / 100f * (count - 1));
	}

	/// <summary>
	/// Horizontal margins come from the secondary labels and vertical margins from the primary
	/// ones. The title then adds to them, the label-next-to rule reshapes them, and the ucc()/ucb()
	/// floors come last so no step can leave a margin below them.
	/// </summary>
	protected override void UpdateLayout() {
		this.LayoutPrimaryAxis();
		this.LayoutSecondaryAxis();
		this.CreateTitleLabel();
		this.ApplyLabelNextToMargins();
		this.EnsureMinimumMargins();
	}

	/// <summary>
	/// For an axis with IsLabelNextTo, the margin on the label side is refitted from how much of
	/// the other axis range lies on that side of the crossing value.
	/// </summary>
	private void ApplyLabelNextToMargins() {
		if (this.ubq.IsLabelNextTo()) {
			if (this.ubq.IsTickLabelOutside()) {
				this.ubp = FitMargin(this.ubp, this.ubu.Height, this.GetSecondaryVisibleSpan(), this.ubr.ShapeProperties().raz(), this.ucb());
			}
			else {
				this.ubo = FitMargin(this.ubo, this.ubu.Height, this.GetSecondaryHiddenSpan(), this.ubr.ShapeProperties().raz(), this.ucb());
			}
		}
		if (this.ubr.IsLabelNextTo()) {
			if (this.ubr.IsTickLabelOutside()) {
				this.ubm = FitMargin(this.ubm, this.ubu.Width, this.GetPrimaryVisibleSpan(), this.ubq.ShapeProperties().raz(), this.GetLabelOverhang(true));
			}
			else {
				this.ubn = FitMargin(this.ubn, this.ubu.Width, this.GetPrimaryHiddenSpan(), this.ubq.ShapeProperties().raz(), this.GetLabelOverhang(false));
			}
		}
	}

	private void EnsureMinimumMargins() {
		this.EnsureHorizontalMargins();
		this.EnsureVerticalMargins();
	}

	private void EnsureHorizontalMargins() {
		this.ubm = System.Math.Max(this.ubm, this.ucc());
		this.ubn = System.Math.Max(this.ubn, this.ucc());
	}

	private void EnsureVerticalMargins() {
		this.ubo = System.Math.Max(this.ubo, this.ucb());
		this.ubp = System.Math.Max(this.ubp, this.ucb());
	}

	/// <summary>
	/// Example: margin 40 in size 200 gives 0.2, and visible 3 of total 10 gives 0.3; since 0.2
	/// &lt;= 0.3 the result is minimum. With visible 1 it is (1 - 0.1) * 40 = 36. The negated test
	/// also takes the scaling branch when a ratio is NaN.
	/// </summary>
	private static float FitMargin(float margin, float size, float visible, float total, float minimum) {
		float ratio = margin / size;
		float share = visible / total;
		if (!(ratio <= share)) {
			return (1f - share) * margin;
		}
		return minimum;
	}

	/// <summary>
	/// The side holding ubr's labels gets the widest label plus OffsetLength, and the other side
	/// gets ucc(). Margins set earlier stay when that axis has no labels.
	/// </summary>
	protected virtual void LayoutPrimaryAxis() {
		if (!this.ubr.IsReversed() && !this.ubr.HasNoTickLabels()) {
			float num = this.GetSecondaryLabelsWidth() + this.ubr.OffsetLength();
			this.ubm = (this.ubr.IsTickLabelOutside() ? num : this.ucc());
			this.ubn = (this.ubr.IsTickLabelOutside() ? this.ucc() : num);
		}
		this.EnsureHorizontalMargins();
	}

	/// <summary>
	/// This runs after LayoutPrimaryAxis because FitPrimaryLabels may widen ubm and ubn for
	/// overhang and may rotate the labels before their height is measured.
	/// </summary>
	protected virtual void LayoutSecondaryAxis() {
		if (this.ubq.IsReversed() || this.ubq.HasNoTickLabels()) {
			return;
		}
		this.FitPrimaryLabels();
		System.Drawing.SizeF sizeF = this.MeasurePrimaryLabels(this.uce);
		float height = sizeF.Height + this.ubq.OffsetLength();
		this.ubo = (this.ubq.IsTickLabelOutside() ? this.ucb() : height);
		this.ubp = (this.ubq.IsTickLabelOutside() ? height : this.ucb());
	}

	/// <summary>
	/// With ubs set, ubo and ubp are overwritten rather than added to, replacing the values from
	/// LayoutSecondaryAxis. Otherwise the title height and offset are added on top of ubp.
	/// </summary>
	private void CreateTitleLabel() {
		if (this.ucg.agvb().apvp() == null) {
			return;
		}
		ChartAxis2 axis = this.ubs ? this.ubq : this.ubr;
		this.uch = new ChartLabel(this.ucg.agvb(), axis, this.ubt, this.ubu, this.ubv);
		if (this.ubs) {
			this.ubm = System.Math.Max(this.ubm, this.uch.oda());
		}
		float x = this.ubs ? this.ubm : 0f;
		float y = this.ubs ? this.ubn : 0f;
		this.uch.ocx(x, y);
		if (this.ubs) {
			this.ubo = this.ucb();
			this.ubp = this.uch.odb();
			return;
		}
		this.ubp += this.uch.odb() + this.ubq.OffsetLength();
	}

	/// <summary>
	/// First tries full width, then wrapping to one label slot. If the labels still do not fit, it
	/// rotates them to -45 and then to -90 if their height fills the slot. Angles that fail aiza
	/// skip all of this. With ubv, rotation is abandoned when the room outside ubu is below the
	/// rotated diagonal w / √2, e.g. about 70.7 for width 100.
	/// </summary>
	private void FitPrimaryLabels() {
		this.uce = this.ubz();
		if (!MathHelper2.aiza(this.ubq.Measure().apvx().acxh().aods())) {
			this.uce = System.Math.Min(this.ubz(), this.uca());
			return;
		}
		float slot = this.GetLabelSlotWidth();
		System.Drawing.SizeF size = this.MeasurePrimaryLabels(this.uce);
		if (size.Width <= slot) {
			this.ExpandForLabelOverhang();
			return;
		}
		this.uce = slot;
		System.Drawing.SizeF wrapped = this.MeasurePrimaryLabels(this.uce);
		if (wrapped.Width <= slot) {
			this.ExpandForLabelOverhang();
			return;
		}
		this.uce = this.ubz();
		if (this.ubv) {
			float room = this.ubq.IsTickLabelOutside() ? this.ubt.agtz().Height - this.ubu.Bottom : this.ubu.Top;
			float diagonal = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));
			if (room < diagonal) {
				return;
			}
		}
		if (size.Width >= slot) {
			this.ubq.Measure().apvx().acwx(new NumberValue(UnitConverter.alfb(-45d)));
		}
		// The margins before the -45 overhang expansion are saved so the -90 case can restore
		// them.
		float left = this.ubm;
		float right = this.ubn;
		this.ExpandForLabelOverhang();
		slot = this.GetLabelSlotWidth();
		float height = FormatHelper.MeasureLengthValue(this.ubq.Measure(), this.ubt, false);
		if (height >= slot) {
			this.ubq.Measure().apvx().acwx(new NumberValue(UnitConverter.alfb(-90d)));
			this.ubm = left;
			this.ubn = right;
		}
	}

	/// <summary>
	/// The overhang is measured again after each widening and may change with it. The loop ends
	/// once both margins cover it, and margins only grow.
	/// </summary>
	private void ExpandForLabelOverhang() {
		float num = this.GetLabelOverhang(true);
		float num2 = this.GetLabelOverhang(false);
		while (this.ubm < num || this.ubn < num2) {
			this.ubm = System.Math.Max(this.ubm, num);
			this.ubn = System.Math.Max(this.ubn, num2);
			num = this.GetLabelOverhang(true);
			num2 = this.GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// Slots are rbd() divided by the label skip, rounded, or rbd() - 1 with no skip. rbd() 11
	/// gives 10 slots; with skip 2, Math.Round(5.5) gives 6.
	/// </summary>
	private float GetLabelSlotWidth() {
		int num;
		if (this.GetPrimaryLabelSkip() > 1) {
			num = (int)System.Math.Round((double)this.ubq.ShapeProperties().rbd() / (double)this.GetPrimaryLabelSkip());
		}
		else {
			num = this.ubq.ShapeProperties().rbd() - 1;
		}
		if (this.ubv) {
			System.Drawing.RectangleF rectangleF = this.ubu;
			return rectangleF.Width / num;
		}
		return this.ubz() / num;
	}

	/// <summary>
	/// Width and height are maxima taken independently, so they may come from different labels; no
	/// points gives 0 by 0.
	/// </summary>
	private System.Drawing.SizeF MeasurePrimaryLabels(float width) {
		float val = 0f;
		float val2 = 0f;
		DataPoint[] array = this.ubq.ShapeProperties().rax();
		for (int num = 0; num < array.Length; num++) {
			RenderResult val4 = array[num].wbs(width, this.ubq.Measure(), this.ubq.AxisLine(), this.ubt);
			val = System.Math.Max(val4.Bounds().Width, val);
			val2 = System.Math.Max(val4.Bounds().Height, val2);
		}
		return new System.Drawing.SizeF(val, val2);
	}

	/// <summary>
	/// The leading side is the start of the axis unless its orientation is reversed. Angled labels
	/// overhang only on the side picked by outside placement and the sign of the angle, and flat
	/// labels overhang by half their width. Date axes subtract half a series spacing because labels
	/// are offset by that much.
	/// </summary>
	private float GetLabelOverhang(bool leading) {
		if (this.ubq.IsReversed() || this.ubq.HasNoTickLabels()) {
			return 0f;
		}
		bool fromStart = leading ? !this.ubq.IsReversedOrientation() : this.ubq.IsReversedOrientation();
		System.Drawing.SizeF size = this.MeasureEdgeLabel(fromStart);
		double angle = this.ubq.Measure().apvx().acxh().aods();
		if (angle > 0d && angle < 90d) {
			if (this.ubq.IsTickLabelOutside() == leading) {
				return 0f;
			}
			return this.ubq.IsDateAxis() ? size.Width - this.GetSeriesSpacing() / 2f : size.Width;
		}
		if (angle < 0d && angle > -90d) {
			if (this.ubq.IsTickLabelOutside() != leading) {
				return 0f;
			}
			return this.ubq.IsDateAxis() ? size.Width - this.GetSeriesSpacing() / 2f : size.Width;
		}
		return this.ubq.IsDateAxis() ? 0f : size.Width / 2f;
	}

	/// <summary>
	/// Walks inward from the chosen end past points whose wbq() is 0.
	/// </summary>
	private System.Drawing.SizeF MeasureEdgeLabel(bool fromStart) {
		int index = fromStart ? 0 : this.ubq.ShapeProperties().rax().Length - 1;
		DataPoint point = this.ubq.ShapeProperties().rax()[index];
		if (fromStart) {
			while ((int)point.wbq() == 0 && index < this.ubq.ShapeProperties().rax().Length) {
				point = this.ubq.ShapeProperties().rax()[index++];
			}
		}
		else {
			while ((int)point.wbq() == 0 && index >= 0) {
				point = this.ubq.ShapeProperties().rax()[index--];
			}
		}
		RenderResult result = point.wbs(this.uce, this.ubq.Measure(), this.ubq.AxisLine(), this.ubt);
		return result.Bounds().Size;
	}

	private System.Drawing.SizeF MeasureLabels(DataPoint[] points, ChartAxis2 axis) {
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < points.Length; i++) {
			RenderResult result = points[i].wbs(this.GetSecondaryLabelWidth(), axis.Measure(), axis.AxisLine(), this.ubt);
			num = System.Math.Max(num, result.Bounds().Width);
			num2 = System.Math.Max(num2, result.Bounds().Height);
		}
		return new System.Drawing.SizeF(num, num2);
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType __n0e17daca5f3e175f448bacac() {
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// With ubv, outside labels get the room left of ubu plus ucc(), and inside labels get the room
	/// from ubu's right edge to agtz()'s width.
	/// </summary>
	private float GetSecondaryLabelWidth() {
		if (!this.ubv) {
			return this.ubt.aguc();
		}
		if (this.ubr.IsTickLabelOutside()) {
			return this.ubu.Left + this.ucc();
		}
		return this.ubt.agtz().Width - this.ubu.Right;
	}

	private float GetVerticalScale() {
		// Example: uca() 300 over raz() 6 gives 50 per unit.
		return this.uca() / this.ubr.ShapeProperties().raz();
	}

	private float GetHorizontalScale() {
		return this.ubz() / this.ubq.ShapeProperties().raz();
	}

	/// <summary>
	/// Example: rbb() 0, rba() 10 and rbe() 3 give 3, or 7 when the orientation is reversed.
	/// </summary>
	private float GetSecondaryVisibleSpan() {
		float result;
		if (!this.ubr.IsReversedOrientation()) {
			result = this.ubr.ShapeProperties().rbe() - this.ubr.ShapeProperties().rbb();
		}
		else {
			result = this.ubr.ShapeProperties().rba() - this.ubr.ShapeProperties().rbe();
		}
		return System.Math.Abs(result);
	}

	private float GetSecondaryHiddenSpan() {
		return this.ubr.ShapeProperties().raz() - this.GetSecondaryVisibleSpan();
	}

	private float GetPrimaryVisibleSpan() {
		float result;
		if (!this.ubq.IsReversedOrientation()) {
			result = this.ubq.ShapeProperties().rbe() - this.ubq.ShapeProperties().rbb();
		}
		else {
			result = this.ubq.ShapeProperties().rba() - this.ubq.ShapeProperties().rbe();
		}
		return System.Math.Abs(result);
	}

	private float GetPrimaryHiddenSpan() {
		return this.ubq.ShapeProperties().raz() - this.GetPrimaryVisibleSpan();
	}

	private float GetSecondaryLabelsWidth() {
		return this.GetSecondaryLabelsSize().Width;
	}

	private float GetSecondaryPointSpacing() {
		// A single point counts as one gap, so the spacing stays finite.
		return this.uca() / System.Math.Max(this.ubr.ShapeProperties().rax().Length - 1, 1);
	}

	private float GetSecondaryMajorSpacing() {
		// rbd() marks have rbd() - 1 gaps between them.
		return this.uca() / (this.ubr.ShapeProperties().rbd() - 1);
	}

	private int GetSecondaryLabelSkip() {
		return FormatHelper.CountSteps(this.GetSecondaryMajorSpacing(), this.ubr.Measure(), this.ubt);
	}

	protected float GetSeriesSpacing() {
		return this.ubz() / System.Math.Max(this.ubq.ShapeProperties().rax().Length - 1, 1);
	}

	private float GetPrimaryMajorSpacing() {
		return this.ubz() / (this.ubq.ShapeProperties().rbd() - 1);
	}

	/// <summary>
	/// A positive TickLabelSkip overrides the skip computed from the major spacing.
	/// </summary>
	private int GetPrimaryLabelSkip() {
		if (this.ubq.TickLabelSkip() <= 0) {
			return FormatHelper.CountSteps(this.GetPrimaryMajorSpacing(), this.ubq.Measure(), this.ubt);
		}
		return this.ubq.TickLabelSkip();
	}

	private float GetPrimaryOffset() {
		if (this.ubq.IsDateAxis()) {
			return this.GetSeriesSpacing() / 2f;
		}
		return 0f;
	}

	private float GetSecondaryOffset() {
		if (!this.ubr.IsDateAxis()) {
			return 0f;
		}
		return this.GetSecondaryPointSpacing() / 2f;
	}

	private System.Drawing.SizeF GetSecondaryLabelsSize() {
		// The size is measured once and cached in ucd. A 0 by 0 result counts as empty, so it is
		// measured again on each call.
		if (this.ucd.IsEmpty) {
			this.ucd = this.MeasureLabels(this.ubr.ShapeProperties().rax(), this.ubr);
		}
		return this.ucd;
	}
}
