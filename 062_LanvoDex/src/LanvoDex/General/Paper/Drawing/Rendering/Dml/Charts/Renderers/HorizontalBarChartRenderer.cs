/*
 * Lays out and draws a Cartesian bar chart: it maps axis values to pixel positions inside the plot
 * area, draws axis lines, tick marks, grid lines and tick labels, and sizes the gutters around the
 * plot. GetPoint is the single value-to-pixel mapping that every drawing method and ModifyPoint go
 * through. Label sizes are measured once and cached in two fields, and the X-axis label spacing
 * decides whether X labels are drawn rotated by 45 degrees. That choice feeds back into gutter
 * sizes, so CalculateGutters runs its three steps in a fixed order and ends by enforcing minimum
 * gutters.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Model;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
	class HorizontalBarChartRenderer : XYChartRenderer
	{
		/// <summary>
		/// Cached size of the widest and tallest X-axis label, or SizeF.Empty until measured.
		/// </summary>
		private SizeF _XAxisBarRectangleF;
		private SizeF _YAxisBarRectangleF;

		/// <summary>
		/// Both label-size caches start empty so the first read measures the labels.
		/// </summary>
		internal HorizontalBarChartRenderer(AxisModel xAxis, AxisModel yAxis, DmlChartRenderer renderer, RectangleF contentRect, bool isHorizontalChart)
			: base(xAxis, yAxis, renderer, contentRect)
		{
			_XAxisBarRectangleF = _YAxisBarRectangleF = SizeF.Empty;

			SetIsHorizontalChart(isHorizontalChart);
		}

		#region PROPERTIES

		public override DmlChartPlaneType DmlChartPlaneType
		{
			get { return DmlChartPlaneType.Cartesian; }
		}

		/// <summary>
		/// Pixels per axis unit; for example, a plot 200 wide over a range of 10 gives 20.
		/// </summary>
		private float XAxisUnitSize
		{
			get { return PlotAreaWidth / _XAxis.Range; }
		}

		private float YAxisUnitSize
		{
			get { return PlotAreaHeight / _YAxis.Range; }
		}
		/// <summary>
		/// Part of the Y range lying below the X axis (above it when Y is reversed), measured from
		/// the Y crossing value.
		/// </summary>
		private float XAxisMaxAndMinDifference
		{
			get { return Math.Abs(_YAxis.IsReversed ? _YAxis.Max - _YAxis.CrossingValue : _YAxis.CrossingValue - _YAxis.Min); }
		}
		/// <summary>
		/// The remaining part of the Y range on the other side of the X axis.
		/// </summary>
		private float XAxisMaxAndShiftDifference
		{
			get { return _YAxis.Range - XAxisMaxAndMinDifference; }
		}
		private float YAxisMaxAndMinDifference
		{
			get { return Math.Abs(_XAxis.IsReversed ? _XAxis.Max - _XAxis.CrossingValue : _XAxis.CrossingValue - _XAxis.Min); }
		}
		private float YAxisMaxAndShiftDifference
		{
			get { return _XAxis.Range - YAxisMaxAndMinDifference; }
		}
		/// <summary>
		/// True when the widest X label is wider than the space between two drawn labels, which
		/// switches X labels to a 45-degree rotation.
		/// </summary>
		private bool IsXAxisLabelsOverlapping
		{
			get { return XAxisMaxWidth > XAxisLabelSpacing * XAxisLabelInterval; }
		}
		private float YAxisMaxWidth
		{
			get { return NonEmptyYAxisBarRectangleF.Width; }
		}
		private float XAxisMaxWidth
		{
			get { return NonEmptyXAxisBarRectangleF.Width; }
		}
		/// <summary>
		/// Rotated labels need the height of their rotated bounding box rather than the plain text
		/// height.
		/// </summary>
		private float XAxisMaxHeight
		{
			get
			{
				if (!IsXAxisLabelsOverlapping)
					return NonEmptyXAxisBarRectangleF.Height;

				return GetRotatedLabelExtent(NonEmptyXAxisBarRectangleF);
			}
		}
		private float YAxisLabelSpacing
		{
			// Units.Length - 1 is the number of gaps between units. A single unit counts as one
			// gap spanning the whole plot.
			get { return PlotAreaHeight / Math.Max(1, _YAxis.Units.Length - 1); }
		}
		private int YAxisLabelInterval
		{
			get { return AxisLabelHelper.GetLabelInterval(YAxisLabelSpacing, _YAxis.TextProperties, Renderer); }
		}
		private float XAxisLabelSpacing
		{
			get { return PlotAreaWidth / Math.Max(1, _XAxis.Units.Length - 1); }
		}
		private int XAxisLabelInterval
		{
			get { return AxisLabelHelper.GetLabelInterval(XAxisLabelSpacing, _XAxis.TextProperties, Renderer); }
		}
		/// <summary>
		/// With cross-between, values sit in the middle of a category, half a spacing from the
		/// tick; otherwise they sit on the tick.
		/// </summary>
		private float HalfXAxisLabelSpacing
		{
			get
			{
				if (!_XAxis.IsCrossBetween)
					return 0f;

				return XAxisLabelSpacing / 2f;
			}
		}
		private float HalfYAxisLabelSpacing
		{
			get
			{
				if (!_YAxis.IsCrossBetween)
					return 0f;

				return YAxisLabelSpacing / 2f;
			}
		}

		/// <summary>
		/// A measured size of 0 by 0 equals SizeF.Empty, so in that case the labels are measured
		/// again on every read.
		/// </summary>
		private SizeF NonEmptyXAxisBarRectangleF
		{
			get
			{
				if (_XAxisBarRectangleF.IsEmpty)
					_XAxisBarRectangleF = GetSizeForAxisLabel(_XAxis.Units, _XAxis);

				return _XAxisBarRectangleF;
			}
		}
		private SizeF NonEmptyYAxisBarRectangleF
		{
			get
			{
				if (_YAxisBarRectangleF.IsEmpty)
					_YAxisBarRectangleF = GetSizeForAxisLabel(_YAxis.Units, _YAxis);

				return _YAxisBarRectangleF;
			}
		}

		public override PointF GetAxesCrossingPoint()
		{
			return GetPoint(_XAxis.CrossingValue, _YAxis.CrossingValue);
		}

		#endregion

		#region METHODS

		/// <summary>
		/// Values are swapped when the chart is not horizontal. The half-spacing shift moves right
		/// in X and up in Y, because screen Y grows downward.
		/// </summary>
		public override PointF ModifyPoint(float xValue, float yValue)
		{
			float xValueResult, yValueResult;
			PointF point;

			xValueResult = XYChartIsHorizontal ? xValue : yValue;
			yValueResult = XYChartIsHorizontal ? yValue : xValue;

			point = GetPoint(xValueResult, yValueResult);
			return new PointF(point.X + HalfXAxisLabelSpacing, point.Y - HalfYAxisLabelSpacing);
		}
		/// <summary>
		/// Offsets from the axis minimum are scaled by pixels per unit. Y is measured up from the
		/// plot bottom unless reversed. Example: min 0, unit size 20, value 3 gives x = 60 + left
		/// gutter, or PlotAreaWidth - 60 + left gutter when reversed.
		/// </summary>
		private PointF GetPoint(float xValue, float yValue)
		{
			float x, y;

			xValue -= _XAxis.Min;
			yValue -= _YAxis.Min;

			if (_XAxis.IsReversed)
				x = PlotAreaWidth - xValue * XAxisUnitSize;
			else
				x = xValue * XAxisUnitSize;

			x += _LeftGutter;

			if (_YAxis.IsReversed)
				y = yValue * YAxisUnitSize;
			else
				y = PlotAreaHeight - yValue * YAxisUnitSize;

			y += _TopGutter;

			return new PointF(x, y);
		}

		protected override void DrawXAxisGridLines()
		{
			// Only the Y coordinates of these points are used, as the top and bottom of each
			// vertical grid line.
			PointF start = GetPoint(_XAxis.CrossingValue, _YAxis.Min);
			PointF end = GetPoint(_XAxis.CrossingValue, _YAxis.Max);

			// Minor lines are drawn before major ones, so major lines end up on top.
			if (_XAxis.MinorGridLines != null)
				DrawGridLines(_XAxis, start, end, true, false);

			if (_XAxis.MajorGridLines != null)
				DrawGridLines(_XAxis, start, end, true, true);
		}
		protected override void DrawYAxisGridLines()
		{
			PointF start = GetPoint(_XAxis.Min, _YAxis.CrossingValue);
			PointF end = GetPoint(_XAxis.Max, _YAxis.CrossingValue);

			if (_YAxis.MinorGridLines != null)
				DrawGridLines(_YAxis, start, end, false, false);

			if (_YAxis.MajorGridLines != null)
				DrawGridLines(_YAxis, start, end, false, true);
		}

		private void DrawGridLines(AxisModel axis, PointF start, PointF end, bool isVertical, bool isMajor)
		{
			AxisUnit[] units = isMajor ? axis.Units : axis.MinorUnits;
			var lineFormat = isMajor ? axis.MajorGridLines : axis.MinorGridLines;

			for (int i = 0; i < units.Length; i++)
			{
				var unit = units[i];

				// Both coordinates come from the unit value. Only X is kept for vertical lines and
				// only Y for horizontal ones.
				PointF p = GetPoint(unit.Value, unit.Value);

				PointF p1 = isVertical ? new PointF(p.X, start.Y) : new PointF(start.X, p.Y);
				PointF p2 = isVertical ? new PointF(p.X, end.Y) : new PointF(end.X, p.Y);

				DrawLine(p1, p2, lineFormat, isMajor);
			}
		}

		protected override void DrawXAxis()
		{
			PointF start = GetPoint(_XAxis.Min, _YAxis.CrossingValue);
			PointF end = GetPoint(_XAxis.Max, _YAxis.CrossingValue);

			DrawLine(start, end, _XAxis.ShapeProperties);

			for (int i = 0; i < _XAxis.Units.Length; i++)
			{
				var unit = _XAxis.Units[i];
				PointF unitPoint = GetPoint(unit.Value, _YAxis.CrossingValue);

				// Tick marks point away from the plot: up for a top axis, down otherwise.
				float finalY = _XAxis.Position == AxisPosition.Top ? unitPoint.Y - XAxisTickMarkModifier : unitPoint.Y + XAxisTickMarkModifier;

				DrawLine(new PointF(unitPoint.X, finalY), unitPoint, _XAxis.ShapeProperties);

				// Every unit gets a tick, but only every XAxisLabelInterval-th unit, starting at
				// index 0, gets a label.
				if (i % XAxisLabelInterval == 0)
					DrawLabel(unit, false);
			}
		}
		protected override void DrawYAxis()
		{
			PointF start = GetPoint(_XAxis.CrossingValue, _YAxis.Min);
			PointF end = GetPoint(_XAxis.CrossingValue, _YAxis.Max);

			DrawLine(start, end, _YAxis.ShapeProperties);

			for (int i = 0; i < _YAxis.Units.Length; i++)
			{
				var unit = _YAxis.Units[i];
				PointF unitPoint = GetPoint(_XAxis.CrossingValue, unit.Value);

				// Ticks point left for a left axis and right otherwise.
				float finalX = _YAxis.Position == AxisPosition.Left ? unitPoint.X - YAxisTickMarkModifier : unitPoint.X + YAxisTickMarkModifier;

				DrawLine(new PointF(finalX, unitPoint.Y), unitPoint, _YAxis.ShapeProperties);

				if (i % YAxisLabelInterval == 0)
					DrawLabel(unit, true);
			}
		}

		protected override void DrawTextInformation(AxisUnit unit, bool isYAxis)
		{
			// A label is placed at its unit value on its own axis and at the other axis's
			// LabelBaseValue.
			float xValue = isYAxis ? _XAxis.LabelBaseValue : unit.Value;
			float yValue = isYAxis ? unit.Value : _YAxis.LabelBaseValue;
			AxisModel axis = isYAxis ? _YAxis : _XAxis;

			PointF unitPoint = GetPoint(xValue, yValue);

			var text = unit.CreateText(Renderer.Theme, axis.TextProperties, axis.ShapeProperties, Renderer);

			float y = unitPoint.Y;
			float x = unitPoint.X;

			if (isYAxis)
			{
				// Y labels are centred vertically on their point after the half-spacing shift.
				y += -HalfYAxisLabelSpacing - text.Bounds.Height / 2f;
				x += axis.LabelsOnLowSide ? -(text.Bounds.Width + YAxisLabelMargin) : YAxisLabelMargin;
			}
			else
			{
				y += axis.LabelsOnLowSide ? XAxisLabelMargin : -(text.Bounds.Height + XAxisLabelMargin);

				// Upright X labels are centred. Rotated ones end at the tick on the low side and
				// start there otherwise.
				if (!IsXAxisLabelsOverlapping)
					x += HalfXAxisLabelSpacing - text.Bounds.Width / 2f;
				else
					x += axis.LabelsOnLowSide ? HalfXAxisLabelSpacing - text.Bounds.Width : HalfXAxisLabelSpacing;
			}

			PointF location = new PointF(x, y);
			text.Element.Transform.Translate(location.X, location.Y);

			// The label is wrapped in a group so the rotation can go on the group without
			// disturbing the text's own translation.
			var group = new GroupElement();
			group.Add(text.Element);

			if (!isYAxis && IsXAxisLabelsOverlapping)
			{
				// Rotates about the label corner nearest the axis: the top-right corner for
				// low-side labels and the bottom-left corner otherwise.
				float rotationX = axis.LabelsOnLowSide ? location.X + text.Bounds.Width : location.X;
				float rotationY = axis.LabelsOnLowSide ? location.Y : location.Y + text.Bounds.Height;

				group.Transform = new TransformMatrix();
				group.Transform.RotateAt(-45f, new PointF(rotationX, rotationY));
			}

			Renderer.Canvas.Add(group);
		}

		/// <summary>
		/// Example: category width 60, two series, gap width 150 gives 60 / (2 + 1.5), about 17.1.
		/// </summary>
		internal float GetBarWidth(int seriesCount, int gapWidth)
		{
			float categoryWidth = XYChartIsHorizontal ? XAxisLabelSpacing : YAxisLabelSpacing;

			return categoryWidth / (seriesCount + gapWidth / 100f);
		}

		protected override void CalculateGutters()
		{
			// Left and right gutters are set first. The X label height read next depends on
			// IsXAxisLabelsOverlapping, which divides PlotAreaWidth.
			CalculateYAxisGutters();
			CalculateXAxisGutters();
			AdjustGuttersToCrossing();
		}

		/// <summary>
		/// When an axis crosses inside the plot, its labels can use plot space past the crossing,
		/// so the gutter on the label side shrinks.
		/// </summary>
		private void AdjustGuttersToCrossing()
		{
			if (_XAxis.CrossesInsidePlot)
			{
				if (_XAxis.LabelsOnLowSide)
					_BottomGutter = ReduceGutter(_BottomGutter, _ContentRect.Height, XAxisMaxAndMinDifference, _YAxis.Range, MinVerticalGutter);
				else
					_TopGutter = ReduceGutter(_TopGutter, _ContentRect.Height, XAxisMaxAndShiftDifference, _YAxis.Range, MinVerticalGutter);
			}

			if (_YAxis.CrossesInsidePlot)
			{
				if (_YAxis.LabelsOnLowSide)
					_LeftGutter = ReduceGutter(_LeftGutter, _ContentRect.Width, YAxisMaxAndMinDifference, _XAxis.Range, GetXAxisLabelOverhang(true));
				else
					_RightGutter = ReduceGutter(_RightGutter, _ContentRect.Width, YAxisMaxAndShiftDifference, _XAxis.Range, GetXAxisLabelOverhang(false));
			}

			ApplyMinimumGutters();
		}

		private void ApplyMinimumGutters()
		{
			_LeftGutter = Math.Max(_LeftGutter, MinHorizontalGutter);
			_RightGutter = Math.Max(_RightGutter, MinHorizontalGutter);
			_TopGutter = Math.Max(_TopGutter, MinVerticalGutter);
			_BottomGutter = Math.Max(_BottomGutter, MinVerticalGutter);
		}

		/// <summary>
		/// If the gutter's share of the total size fits in the share of the range past the
		/// crossing, only the minimum is kept. Otherwise the gutter is scaled down. Example: gutter
		/// 30 of 300 (0.1) with part 2 of range 10 (0.2) returns the minimum; part 0.5 (0.05)
		/// returns 0.95 × 30 = 28.5.
		/// </summary>
		private static float ReduceGutter(float gutter, float totalSize, float part, float range, float minimum)
		{
			float gutterRatio = gutter / totalSize;
			float partRatio = part / range;

			if (gutterRatio <= partRatio)
				return minimum;

			return (1f - partRatio) * gutter;
		}

		private void CalculateXAxisGutters()
		{
			// Gutters are left as they are when the X axis or its labels are not shown.
			if (_XAxis.IsDeleted || _XAxis.IsTickLabelsHidden)
				return;

			float labelSize = XAxisMaxHeight + XAxisLabelMargin;

			_TopGutter = _XAxis.LabelsOnLowSide ? MinVerticalGutter : labelSize;
			_BottomGutter = _XAxis.LabelsOnLowSide ? labelSize : MinVerticalGutter;
		}

		private void CalculateYAxisGutters()
		{
			if (!_YAxis.IsDeleted && !_YAxis.IsTickLabelsHidden)
			{
				float labelSize = YAxisMaxWidth + YAxisLabelMargin;

				_LeftGutter = _YAxis.LabelsOnLowSide ? labelSize : MinHorizontalGutter;
				_RightGutter = _YAxis.LabelsOnLowSide ? MinHorizontalGutter : labelSize;
			}

			float leftOverhang = GetXAxisLabelOverhang(true);
			float rightOverhang = GetXAxisLabelOverhang(false);

			// Widening a gutter can change the overhang through the label spacing, so overhangs
			// are measured again until both gutters cover them. Gutters only grow in this loop.
			while (_LeftGutter < leftOverhang || _RightGutter < rightOverhang)
			{
				_LeftGutter = Math.Max(_LeftGutter, leftOverhang);
				_RightGutter = Math.Max(_RightGutter, rightOverhang);

				leftOverhang = GetXAxisLabelOverhang(true);
				rightOverhang = GetXAxisLabelOverhang(false);
			}
		}

		private float GetXAxisLabelOverhang(bool isLeft)
		{
			if (_XAxis.IsDeleted || _XAxis.IsTickLabelsHidden)
				return 0f;

			// The leftmost label is the first unit unless the axis is reversed.
			SizeF labelSize = GetEdgeLabelSize(isLeft ? !_XAxis.IsReversed : _XAxis.IsReversed);

			if (IsXAxisLabelsOverlapping)
			{
				float extent = GetRotatedLabelExtent(labelSize);

				// Rotated low-side labels lean left and the others lean right, so only one side
				// gets an overhang.
				if (_XAxis.LabelsOnLowSide != isLeft)
					return 0f;

				return _XAxis.IsCrossBetween ? extent - XAxisLabelSpacing / 2f : extent;
			}

			// Upright cross-between labels are centred within the edge category, so they stay
			// inside the plot; otherwise half the edge label sticks out past the end tick.
			if (_XAxis.IsCrossBetween)
				return 0f;

			return labelSize.Width / 2f;
		}

		private SizeF GetEdgeLabelSize(bool fromStart)
		{
			int index = fromStart ? 0 : _XAxis.Units.Length - 1;
			var unit = _XAxis.Units[index];

			// Scans inward from the chosen end, past units whose label type is None, to find the
			// edge label that is actually drawn.
			if (fromStart)
			{
				while (unit.LabelType == AxisUnitLabelType.None && index < _XAxis.Units.Length)
					unit = _XAxis.Units[index++];
			}
			else
			{
				while (unit.LabelType == AxisUnitLabelType.None && index >= 0)
					unit = _XAxis.Units[index--];
			}

			var text = unit.CreateText(Renderer.Theme, _XAxis.TextProperties, _XAxis.ShapeProperties, Renderer);

			return text.Bounds.Size;
		}

		/// <summary>
		/// Width and height are maxima taken separately, so they may come from different labels. An
		/// empty array gives 0 by 0.
		/// </summary>
		private SizeF GetSizeForAxisLabel(AxisUnit[] units, AxisModel axis)
		{
			float maxWidth = 0f;
			float maxHeight = 0f;

			for (int i = 0; i < units.Length; i++)
			{
				var text = units[i].CreateText(Renderer.Theme, axis.TextProperties, axis.ShapeProperties, Renderer);

				maxWidth = Math.Max(maxWidth, text.Bounds.Width);
				maxHeight = Math.Max(maxHeight, text.Bounds.Height);
			}

			return new SizeF(maxWidth, maxHeight);
		}

		/// <summary>
		/// Each side is multiplied by cos 45°, so a box w by h turned 45 degrees spans (w + h)/√2.
		/// Example: 40 by 10 gives about 28.3 + 7.1 = 35.4.
		/// </summary>
		private static float GetRotatedLabelExtent(SizeF size)
		{
			float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
			float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);

			return widthPart + heightPart;
		}

		#endregion
	}
}
