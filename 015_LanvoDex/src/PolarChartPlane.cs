/// <summary>
/// Maps chart values onto a circle. One axis value sets the angle and the other sets the distance
/// from the centre. LayoutAxes grows the left (pae), right (pag), top (pah) and bottom (pad)
/// margins from category label sizes. FitPlotArea then centres the circle when the labels leave
/// room. Center reads pae and pah, so the layout must run before points, spokes, ticks or series
/// are placed.
/// </summary>
internal class PolarChartPlane : ChartPlaneBase {
	internal PolarChartPlane(AxisGroup firstAxis, AxisGroup secondAxis, ChartPlaneModel model, System.Drawing.RectangleF bounds, bool option) : base(firstAxis, secondAxis, model, bounds) {
		ᜂ(option);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType() {
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float Radius() {
		if (ᜢ() > ᜤ()) {
			return ᜤ() / 2f;
		}
		return ᜢ() / 2f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float RadialStep() {
		return Radius() / (ozy.kjy().Length - 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int LabelInterval() {
		return GridMath.ᜀ(RadialStep(), ozy.kjw(), ozt);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float RadialScale() {
		return Radius() / ozy.kjz();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float AngleScale() {
		return 360f / ozr.kjz();
	}

	public override System.Drawing.PointF ToPoint(float x, float y) {
		// ozz decides which coordinate is the angle and which is the radius.
		float angleValue = ozz ? x : y;
		float radialValue = ozz ? y : x;
		return ToPolarPoint(angleValue, radialValue);
	}

	private System.Drawing.PointF ToPolarPoint(float angleValue, float radialValue) {
		// Both values are shifted by their axis offset before scaling.
		angleValue -= ozr.ᜋ();
		radialValue -= ozy.ᜋ();
		if (AngleMath.ᜀ((double) radialValue)) {
			return __n8e460346e8391531988bbcb9();
		}
		float angle = angleValue * AngleScale();
		float distance = radialValue * RadialScale();
		System.Drawing.PointF center = __n8e460346e8391531988bbcb9();
		// The circle has radius distance around the centre, and the arc starts at -90 degrees and
		// runs through angle. A distance of 50 and an angle of 90 give a quarter turn on a
		// 100-wide circle.
		System.Drawing.RectangleF circle = new System.Drawing.RectangleF(center.X - distance, center.Y - distance, distance * 2f, distance * 2f);
		ArcGeometry arc = new ArcGeometry(circle, -90.0, (double) angle);
		return arc.ᜀ();
	}

	public override System.Drawing.PointF Center() {
		return new System.Drawing.PointF(pae + ᜢ() / 2f, pah + ᜤ() / 2f);
	}

	protected override void DrawLabels() {
		System.Drawing.PointF center = __n8e460346e8391531988bbcb9();
		ChartItem[] items = ozr.kjy();
		for (int index = 0; index < items.Length; index++) {
			ChartItem item = items[index];
			// Draws one spoke per category, from the centre out to that category's angle at the
			// radial value ozy.kka().
			System.Drawing.PointF end = ToPolarPoint(item.ᜀ(), ozy.kka());
			ᜀ(center, end, ozy.ᜊ());
			ᜁ(item, false);
		}
	}

	protected override void DrawAxisTicks() {
		for (int index = 0; index < ozy.kjy().Length; index++) {
			// Labels only every LabelInterval-th radial item; an interval of 2 labels items 0, 2
			// and 4.
			if (index % LabelInterval() == 0) {
				ᜁ(ozy.kjy()[index], true);
			}
		}
	}

	protected override void DrawSeries(ChartItem item, bool forValueAxis) {
		AxisGroup axis = forValueAxis ? ozy : ozr;
		// Value labels sit along the fixed angle ozr.kka(), while category labels sit at the
		// radial value ozy.kka().
		float angleValue = forValueAxis ? ozr.kka() : item.ᜀ();
		float radialValue = forValueAxis ? item.ᜀ() : ozy.kka();
		System.Drawing.PointF point = ToPolarPoint(angleValue, radialValue);
		System.Drawing.PointF position = point;
		TextBlock label = item.ᜀ(ozt.ᜆ(), axis.kjw(), axis.ᜊ(), ozt);
		if (forValueAxis) {
			// Value labels go left of the point with an ozv gap and are centred vertically.
			position = new System.Drawing.PointF(point.X - (label.ᜁ().Width + ozv), point.Y - label.ᜁ().Height / 2f);
		} else {
			float angle = (item.ᜀ() - ozr.ᜋ()) * AngleScale();
			// Angle 0 puts the label above, 0 to 180 to the right, 180 below, and 180 to 360 to
			// the left. Any other angle leaves the label at the point.
			if (angle == 0f) {
				position = new System.Drawing.PointF(point.X - label.ᜁ().Width / 2f, point.Y - (label.ᜁ().Height + ozu));
			} else if (angle > 0f && angle < 180f) {
				position = new System.Drawing.PointF(point.X + ozu, point.Y - label.ᜁ().Height / 2f);
			} else if (angle == 180f) {
				position = new System.Drawing.PointF(point.X - label.ᜁ().Width / 2f, point.Y + ozu);
			} else if (angle > 180f && angle < 360f) {
				position = new System.Drawing.PointF(point.X - label.ᜁ().Width - ozu, point.Y - label.ᜁ().Height / 2f);
			}
		}
		label.ᜀ().ᜀ().ᜀ(position.X, position.Y);
		ozt.ᜄ().ᜁ((sprᾷ) label.ᜀ());
	}

	protected override void ClearLayout() {
	}

	protected override void DrawPlaneElements() {
		// Each pass needs the label set that DrawSeriesPoints reads for it: false uses ᜩ and true
		// uses kjr.
		if (ozy.ᜩ() != null) {
			DrawSeriesPoints(false);
		}
		if (ozy.kjr() != null) {
			DrawSeriesPoints(true);
		}
	}

	private void DrawSeriesPoints(bool useMainItems) {
		ChartItem[] items = useMainItems ? ozy.kjy() : ozy.ᜥ();
		ChartLabelSet labels = useMainItems ? ozy.kjr() : ozy.ᜩ();
		for (int index = 0; index < items.Length; index++) {
			ChartItem item = items[index];
			// Builds one vertex per category from that category's angle and the item's radial
			// value, giving a closed polygon for each item.
			System.Drawing.PointF[] points = new System.Drawing.PointF[ozr.kjy().Length];
			for (int pointIndex = 0; pointIndex < ozr.kjy().Length; pointIndex++) {
				ChartItem category = ozr.kjy()[pointIndex];
				points[pointIndex] = __n6235e2d6b703075f237d6e78(category.ᜀ(), item.ᜀ());
			}
			ᜁ(points, labels, useMainItems);
		}
	}

	protected override void LayoutAxes() {
		// The top margin is fixed first; the loop then grows the other margins by how far each
		// category label extends past the circle.
		float top = pac + ozu;
		pah = top;
		ChartItem[] items = ozr.kjy();
		for (int index = 0; index < items.Length; index++) {
			ChartItem item = items[index];
			float angle = (item.ᜀ() - ozr.ᜋ()) * AngleScale();
			double radians = AngleMath.ᜄ(angle);
			TextBlock label = item.ᜀ(ozt.ᜆ(), ozr.kjw(), ozr.ᜊ(), ozt);
			System.Drawing.RectangleF bounds = label.ᜁ();
			float width = bounds.Width + ozu;
			if (angle == 0f || angle == 180f) {
				// At 0 or 180 degrees the label is centred, so each side needs half its width
				// beyond the radius.
				pae = System.Math.Max(pae, width / 2f - Radius());
				pag = System.Math.Max(pag, width / 2f - Radius());
			}
			// The room beside the spoke end is radius - |sin|*radius. At 90 degrees it is 0, so
			// the overflow is the full label width.
			float overflow = width - (Radius() - (float) System.Math.Abs(System.Math.Sin(radians)) * Radius());
			if (angle > 0f && angle < 180f) {
				pag = System.Math.Max(pag, overflow);
			} else if (angle > 180f && angle < 360f) {
				pae = System.Math.Max(pae, overflow);
			}
			// With top 10, radius 100 and angle 0, this gives 10-200 = -190, which leaves pad
			// unchanged.
			float bottom = top - (Radius() + (float) System.Math.Cos(radians) * Radius());
			pad = System.Math.Max(pad, bottom);
		}
		FitPlotArea();
	}

	private void FitPlotArea() {
		System.Drawing.RectangleF area = pab;
		// This is the slack on each side when the circle is centred in pab. If both margins are
		// below it, both take it; otherwise the label-driven margins stay.
		float horizontal = (area.Width - Radius() * 2f) / 2f;
		System.Drawing.RectangleF bounds = pab;
		float vertical = (bounds.Height - Radius() * 2f) / 2f;
		if (pae < horizontal && pag < horizontal) {
			pae = horizontal;
			pag = horizontal;
		}
		if (pah < vertical && pad < vertical) {
			pah = vertical;
			pad = vertical;
		}
	}
}
