namespace SpreadsheetGear
{
	using System;
	using System.Drawing;

	using LanvoDex.General.Paper.Drawing.Rendering;
	using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
	using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// CategoryAxisRenderer lays out and renders the horizontal and vertical axes of a cartesian category chart.
	/// </summary>
	internal class CategoryAxisRenderer : AxisRenderer
	{
		#region Constructor

		internal CategoryAxisRenderer(
			ChartAxis firstAxis, 
			ChartAxis secondAxis, 
			ChartRenderContext context,
			RectangleF plotBounds,
			bool renderDataLabelsInMemory)
			: base(firstAxis, secondAxis, context, plotBounds)
		{
			_horizontalAxisLabelBounds = SizeF.Empty;
			_verticalAxisLabelBounds = SizeF.Empty;
			SetRenderDataLabelsInMemory(renderDataLabelsInMemory);
		}
		#endregion

		#region Methods

		/// <summary>
		/// Returns the LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType utilized to render the axis.
		/// </summary>
		public override DmlChartPlaneType ChartPlaneType
		{
			get { return DmlChartPlaneType.Cartesian; }
		}

		#region Help Functions

		/// <summary>
		/// The number of points consumed by one unit on the vertical axis.
		/// </summary>
		private float PointsPerYUnit
		{
			get { return GetPlotHeight() / yAxis.GetRange(); }
		}

		/// <summary>
		/// The number of points consumed by one unit on the horizontal axis.
		/// </summary>
		private float PointsPerXUnit
		{
			get { return GetPlotWidth() / xAxis.GetRange(); }
		}

		/// <summary>
		/// The distance between the start of the vertical axis and the point where it is crossed.
		/// </summary>
		private float YCrossDistanceFromStart
		{
			get
			{	
				float result;
				if (yAxis.IsReversed())
				{
					result = yAxis.GetMaximum() - yAxis.GetCrossValue();
				}
				else
				{
					result = yAxis.GetCrossValue() - yAxis.GetMinimum();
				}
				return Math.Abs(result);
			}
		}
			
		/// <summary>
		/// The distance between the point where the vertical axis is crossed and its end.
		/// </summary>
		private float YCrossDistanceFromEnd
		{
			get { return yAxis.GetRange() - YCrossDistanceFromStart; }
		}

		/// <summary>
		/// The distance between the start of the horizontal axis and the point where it is crossed.
		/// </summary>
		private float XCrossDistanceFromStart
		{
			get
			{	
				float result;
				if (xAxis.IsReversed())
				{
					result = xAxis.GetMaximum() - xAxis.GetCrossValue();
				}
				else
				{
					result = xAxis.GetCrossValue() - xAxis.GetMinimum();
				}
				return Math.Abs(result);
			}
		}
			
		/// <summary>
		/// The distance between the point where the horizontal axis is crossed and its end.
		/// </summary>
		private float XCrossDistanceFromEnd
		{
			get { return xAxis.GetRange() - XCrossDistanceFromStart; }
		}

		/// <summary>
		/// True if the horizontal axis labels are wider than the space available to them and are drawn rotated.
		/// </summary>
		private bool AreXLabelsRotated
		{
			get { return MaxXLabelWidth > XLabelSpacing * XLabelInterval; }
		}

		/// <summary>
		/// The maximum width of a vertical axis label.
		/// </summary>
		private float MaxYLabelWidth
		{
			get { return MaxYLabelSize.Width; }
		}

		/// <summary>
		/// The maximum width of a horizontal axis label.
		/// </summary>
		private float MaxXLabelWidth
		{
			get { return MaxXLabelSize.Width; }
		}

		/// <summary>
		/// The height consumed by the horizontal axis labels, taking rotation into account.
		/// </summary>
		private float XLabelsHeight
		{
			get
			{
				if (AreXLabelsRotated)
				{
					return GetRotatedHeight(MaxXLabelSize);
				}
				return MaxXLabelSize.Height;
			}
		}

		/// <summary>
		/// The space between two neighbouring labels on the vertical axis.
		/// </summary>
		private float YLabelSpacing
		{
			get { return GetPlotHeight() / Math.Max(yAxis.GetLabels().Length - 1, 1); }
		}

		/// <summary>
		/// The label interval for the vertical axis; determines how many labels to skip when rendering.
		/// </summary>
		private int YLabelInterval
		{
			get { return AxisLabelHelper.GetLabelInterval(YLabelSpacing, yAxis.GetTextProperties(), renderContext); }
		}

		/// <summary>
		/// The space between two neighbouring labels on the horizontal axis.
		/// </summary>
		private float XLabelSpacing
		{
			get { return GetPlotWidth() / Math.Max(xAxis.GetLabels().Length - 1, 1); }
		}

		/// <summary>
		/// The label interval for the horizontal axis; determines how many labels to skip when rendering.
		/// </summary>
		private int XLabelInterval
		{
			get { return AxisLabelHelper.GetLabelInterval(XLabelSpacing, xAxis.GetTextProperties(), renderContext); }
		}

		/// <summary>
		/// Half of the horizontal label spacing when the axis is crossed between categories; otherwise zero.
		/// </summary>
		private float HalfXLabelSpacing
		{
			get
			{
				if (xAxis.IsBetweenTickMarks())
				{
					return XLabelSpacing / 2f;
				}
				return 0f;
			}
		}

		/// <summary>
		/// Half of the vertical label spacing when the axis is crossed between categories; otherwise zero.
		/// </summary>
		private float HalfYLabelSpacing
		{
			get
			{
				if (!yAxis.IsBetweenTickMarks())
				{
					return 0f;
				}
				return YLabelSpacing / 2f;
			}
		}

		/// <summary>
		/// The maximum size of the horizontal axis labels; calculated once.
		/// </summary>
		private SizeF MaxXLabelSize
		{
			get
			{
				if (_horizontalAxisLabelBounds.IsEmpty)
				{
					_horizontalAxisLabelBounds = GetMaximumTextSize(xAxis.GetLabels(), xAxis);
				}
				return _horizontalAxisLabelBounds;
			}
		}

		/// <summary>
		/// The maximum size of the vertical axis labels; calculated once.
		/// </summary>
		private SizeF MaxYLabelSize
		{
			get
			{
				if (_verticalAxisLabelBounds.IsEmpty)
				{
					_verticalAxisLabelBounds = GetMaximumTextSize(yAxis.GetLabels(), yAxis);
				}
				return _verticalAxisLabelBounds;
			}
		}

		/// <summary>
		/// Returns the size of the first or last horizontal axis label that is not empty.
		/// </summary>
		private SizeF GetEdgeXLabelSize(bool fromStart)
		{
			AxisLabel[] labels = xAxis.GetLabels();
			int index = fromStart ? 0 : labels.Length - 1;
			AxisLabel label = labels[index];

			if (fromStart)
			{
				while (label.GetLabelType() == AxisLabel.LabelType.None && index < labels.Length)
				{
					label = labels[index++];
				}
			}
			else
			{
				while (label.GetLabelType() == AxisLabel.LabelType.None && index >= 0)
				{
					label = labels[index--];
				}
			}

			ChartTextFrame textFrame = label.CreateTextFrame(renderContext.GetGraphics(), xAxis.GetTextProperties(), xAxis.GetShapeProperties(), renderContext);
			return textFrame.GetBounds().Size;
		}

		/// <summary>
		/// Returns the maximum width and height of the texts of an array of axis labels.
		/// </summary>
		private SizeF GetMaximumTextSize(AxisLabel[] labels, ChartAxis axis)
		{
			ChartTextFrame textFrame;
			float maxWidth = 0;
			float maxHeight = 0;	
			for (int idx = 0; idx < labels.Length; ++idx)
			{
				textFrame = labels[idx].CreateTextFrame(renderContext.GetGraphics(), axis.GetTextProperties(), axis.GetShapeProperties(), renderContext);
				maxWidth = Math.Max(maxWidth, textFrame.GetBounds().Width);
				maxHeight = Math.Max(maxHeight, textFrame.GetBounds().Height);
			}
			return new SizeF(maxWidth, maxHeight);	
		}

		/// <summary>
		/// Returns the height consumed by a text of the given size when it is rotated by 45 degrees.
		/// </summary>
		private static float GetRotatedHeight(SizeF size)
		{
			float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
			float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
			return widthPart + heightPart;
		}
		
		#endregion

		#region Layout

		/// <summary>
		/// Returns the width of one bar for the given number of bars per category and gap width in percent.
		/// </summary>
		internal float GetBarWidth(int barCount, int gapWidth)
		{
			float categorySpace = categoriesOnXAxis ? XLabelSpacing : YLabelSpacing;
			return categorySpace / (barCount + gapWidth / 100f);
		}

		/// <summary>
		/// Calculates the margins around the plot area.
		/// </summary>
		protected override void CalculateMargins()
		{
			CalculateYLabelMargins();
			CalculateXLabelMargins();
			AdjustMarginsToAxisCross();
		}

		/// <summary>
		/// Reduces the margins for labels drawn next to an axis that crosses inside the plot area.
		/// </summary>
		private void AdjustMarginsToAxisCross()
		{
			if (xAxis.HasLabelsNextToAxis())
			{
				if (xAxis.HasLowLabelPosition())
				{
					bottomMargin = AdjustMargin(bottomMargin, bounds.Height, YCrossDistanceFromStart, yAxis.GetRange(), minimumVerticalMargin);
				}
				else
				{
					topMargin = AdjustMargin(topMargin, bounds.Height, YCrossDistanceFromEnd, yAxis.GetRange(), minimumVerticalMargin);
				}
			}
			if (yAxis.HasLabelsNextToAxis())
			{
				if (yAxis.HasLowLabelPosition())
				{
					leftMargin = AdjustMargin(leftMargin, bounds.Width, XCrossDistanceFromStart, xAxis.GetRange(), GetXLabelOverhang(true));
				}
				else
				{
					rightMargin = AdjustMargin(rightMargin, bounds.Width, XCrossDistanceFromEnd, xAxis.GetRange(), GetXLabelOverhang(false));
				}
			}
			ApplyMinimumMargins();
		}

		/// <summary>
		/// Makes sure none of the margins is smaller than its minimum.
		/// </summary>
		private void ApplyMinimumMargins()
		{
			leftMargin = Math.Max(leftMargin, minimumHorizontalMargin);
			rightMargin = Math.Max(rightMargin, minimumHorizontalMargin);
			topMargin = Math.Max(topMargin, minimumVerticalMargin);
			bottomMargin = Math.Max(bottomMargin, minimumVerticalMargin);
		}

		/// <summary>
		/// Returns the margin left over when the labels sit at the axis cross instead of the edge of the plot area.
		/// </summary>
		private static float AdjustMargin(float margin, float totalSize, float crossDistance, float range, float minimumMargin)
		{
			float marginRatio = margin / totalSize;
			float crossRatio = crossDistance / range;
			if (marginRatio <= crossRatio)
			{
				return minimumMargin;
			}
			return (1f - crossRatio) * margin;
		}

		/// <summary>
		/// Calculates the top and bottom margins needed by the horizontal axis labels.
		/// </summary>
		private void CalculateXLabelMargins()
		{
			if (xAxis.IsDeleted() || xAxis.HasNoTickLabels())
			{
				return;
			}
			float labelSpace = XLabelsHeight + xLabelDistance;
			topMargin = xAxis.HasLowLabelPosition() ? minimumVerticalMargin : labelSpace;
			bottomMargin = xAxis.HasLowLabelPosition() ? labelSpace : minimumVerticalMargin;
		}

		/// <summary>
		/// Calculates the left and right margins needed by the vertical axis labels and the overhang of the horizontal axis labels.
		/// </summary>
		private void CalculateYLabelMargins()
		{
			if (!yAxis.IsDeleted() && !yAxis.HasNoTickLabels())
			{
				float labelSpace = MaxYLabelWidth + yLabelDistance;
				leftMargin = yAxis.HasLowLabelPosition() ? labelSpace : minimumHorizontalMargin;
				rightMargin = yAxis.HasLowLabelPosition() ? minimumHorizontalMargin : labelSpace;
			}

			float leftOverhang = GetXLabelOverhang(true);
			float rightOverhang = GetXLabelOverhang(false);
			while (leftMargin < leftOverhang || rightMargin < rightOverhang)
			{
				leftMargin = Math.Max(leftMargin, leftOverhang);
				rightMargin = Math.Max(rightMargin, rightOverhang);
				leftOverhang = GetXLabelOverhang(true);
				rightOverhang = GetXLabelOverhang(false);
			}
		}

		/// <summary>
		/// Returns how far the outermost horizontal axis label reaches beyond the left or right edge of the plot area.
		/// </summary>
		private float GetXLabelOverhang(bool leftSide)
		{
			if (xAxis.IsDeleted() || xAxis.HasNoTickLabels())
			{
				return 0f;
			}
			bool fromStart = leftSide ? !xAxis.IsReversed() : xAxis.IsReversed();
			SizeF labelSize = GetEdgeXLabelSize(fromStart);
			if (!AreXLabelsRotated)
			{
				if (xAxis.IsBetweenTickMarks())
				{
					return 0f;
				}
				return labelSize.Width / 2f;
			}
			float rotatedExtent = GetRotatedHeight(labelSize);
			if (xAxis.HasLowLabelPosition() != leftSide)
			{
				return 0f;
			}
			if (xAxis.IsBetweenTickMarks())
			{
				return rotatedExtent - XLabelSpacing / 2f;
			}
			return rotatedExtent;
		}

		#endregion

		#region AxisRenderer Members

		/// <summary>
		/// Returns the position where the axes cross, in points.
		/// </summary>
		public override PointF GetPositionOfAxisCross()
		{
			return GetPosition(xAxis.GetCrossValue(), yAxis.GetCrossValue());
		}
			
		/// <summary>
		/// Returns the position of a data point given by its category and its value, in points.
		/// </summary>
		public override PointF GetDataPointPosition(float categoryValue, float value)
		{
			float xValue = categoriesOnXAxis ? categoryValue : value;
			float yValue = categoriesOnXAxis ? value : categoryValue;
			PointF p = GetPosition(xValue, yValue);
			return new PointF(p.X + HalfXLabelSpacing, p.Y - HalfYLabelSpacing);
		}

		/// <summary>
		/// Returns the position of the given x value and y value, in points.
		/// </summary>
		private PointF GetPosition(float xValue, float yValue)
		{
			xValue -= xAxis.GetMinimum();
			yValue -= yAxis.GetMinimum();

			float x;
			if (xAxis.IsReversed())
			{
				x = GetPlotWidth() - xValue * PointsPerXUnit;
			}
			else
			{
				x = xValue * PointsPerXUnit;
			}
			x += leftMargin;

			float y;
			if (yAxis.IsReversed())
			{
				y = yValue * PointsPerYUnit;
			}
			else
			{
				y = GetPlotHeight() - yValue * PointsPerYUnit;
			}
			y += topMargin;

			return new PointF(x, y);
		}

		/// <summary>
		/// Renders the gridlines of the horizontal axis.
		/// </summary>
		protected override void DrawXAxisGridlines()
		{
			PointF startPoint = GetPosition(xAxis.GetCrossValue(), yAxis.GetMinimum());
			PointF endPoint = GetPosition(xAxis.GetCrossValue(), yAxis.GetMaximum());
			if (xAxis.GetMajorGridlines() != null)
			{
				DrawGridlines(xAxis, startPoint, endPoint, true, false);
			}
			if (xAxis.GetMinorGridlines() != null)
			{
				DrawGridlines(xAxis, startPoint, endPoint, true, true);
			}
		}

		/// <summary>
		/// Renders the gridlines of the vertical axis.
		/// </summary>
		protected override void DrawYAxisGridlines()
		{
			PointF startPoint = GetPosition(xAxis.GetMinimum(), yAxis.GetCrossValue());
			PointF endPoint = GetPosition(xAxis.GetMaximum(), yAxis.GetCrossValue());
			if (yAxis.GetMajorGridlines() != null)
			{
				DrawGridlines(yAxis, startPoint, endPoint, false, false);
			}
			if (yAxis.GetMinorGridlines() != null)
			{
				DrawGridlines(yAxis, startPoint, endPoint, false, true);
			}
		}

		/// <summary>
		/// Renders the major or minor gridlines of an axis, spanning from the start point to the end point.
		/// </summary>
		private void DrawGridlines(ChartAxis axis, PointF startPoint, PointF endPoint, bool isX_Axis, bool isMinor)
		{
			AxisLabel[] ticks = isMinor ? axis.GetMinorTicks() : axis.GetLabels();
			ChartGridlines gridlines = isMinor ? axis.GetMinorGridlines() : axis.GetMajorGridlines();
			foreach (AxisLabel tick in ticks)
			{
				PointF position = GetPosition(tick.GetValue(), tick.GetValue());
				PointF lineStart = isX_Axis ? new PointF(position.X, startPoint.Y) : new PointF(startPoint.X, position.Y);
				PointF lineEnd = isX_Axis ? new PointF(position.X, endPoint.Y) : new PointF(endPoint.X, position.Y);
				DrawGridline(lineStart, lineEnd, gridlines, isMinor);
			}
		}

		/// <summary>
		/// Renders the horizontal axis line, its tick marks and its labels.
		/// </summary>
		protected override void DrawXAxis()
		{
			PointF startPoint = GetPosition(xAxis.GetMinimum(), yAxis.GetCrossValue());
			PointF endPoint = GetPosition(xAxis.GetMaximum(), yAxis.GetCrossValue());
			DrawLine(startPoint, endPoint, xAxis.GetShapeProperties());

			for (int index = 0; index < xAxis.GetLabels().Length; index++)
			{
				AxisLabel label = xAxis.GetLabels()[index];
				PointF tickEnd = GetPosition(label.GetValue(), yAxis.GetCrossValue());
				float tickStartY;
				if (xAxis.GetAxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
				{
					tickStartY = tickEnd.Y - xTickLength;
				}
				else
				{
					tickStartY = tickEnd.Y + xTickLength;
				}
				DrawLine(new PointF(tickEnd.X, tickStartY), tickEnd, xAxis.GetShapeProperties());
				if (index % XLabelInterval == 0)
				{
					RenderAxisLabel(label, false);
				}
			}
		}

		/// <summary>
		/// Renders the vertical axis line, its tick marks and its labels.
		/// </summary>
		protected override void DrawYAxis()
		{
			PointF startPoint = GetPosition(xAxis.GetCrossValue(), yAxis.GetMinimum());
			PointF endPoint = GetPosition(xAxis.GetCrossValue(), yAxis.GetMaximum());
			DrawLine(startPoint, endPoint, yAxis.GetShapeProperties());

			for (int index = 0; index < yAxis.GetLabels().Length; index++)
			{
				AxisLabel label = yAxis.GetLabels()[index];
				PointF tickEnd = GetPosition(xAxis.GetCrossValue(), label.GetValue());
				float tickStartX;
				if (yAxis.GetAxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
				{
					tickStartX = tickEnd.X - yTickLength;
				}
				else
				{
					tickStartX = tickEnd.X + yTickLength;
				}
				DrawLine(new PointF(tickStartX, tickEnd.Y), tickEnd, yAxis.GetShapeProperties());
				if (index % YLabelInterval == 0)
				{
					RenderAxisLabel(label, true);
				}
			}
		}

		/// <summary>
		/// Renders one axis label; horizontal axis labels that don't fit are rotated by 45 degrees.
		/// </summary>
		protected override void DrawAxisLabel(AxisLabel label, bool isY_Axis)
		{
			float xValue = isY_Axis ? xAxis.GetLabelAnchorValue() : label.GetValue();
			float yValue = isY_Axis ? label.GetValue() : yAxis.GetLabelAnchorValue();
			ChartAxis axis = isY_Axis ? yAxis : xAxis;

			PointF anchor = GetPosition(xValue, yValue);
			ChartTextFrame textFrame = label.CreateTextFrame(renderContext.GetGraphics(), axis.GetTextProperties(), axis.GetShapeProperties(), renderContext);
			float top = anchor.Y;
			float left = anchor.X;

			if (isY_Axis)
			{
				top += -HalfYLabelSpacing - textFrame.GetBounds().Height / 2f;
				left += axis.HasLowLabelPosition() ? -(textFrame.GetBounds().Width + yLabelDistance) : yLabelDistance;
			}
			else
			{
				top += axis.HasLowLabelPosition() ? xLabelDistance : -(textFrame.GetBounds().Height + xLabelDistance);
				if (AreXLabelsRotated)
				{
					left += axis.HasLowLabelPosition() ? HalfXLabelSpacing - textFrame.GetBounds().Width : HalfXLabelSpacing;
				}
				else
				{
					left += HalfXLabelSpacing - textFrame.GetBounds().Width / 2f;
				}
			}

			PointF location = new PointF(left, top);
			textFrame.GetTextShape().GetTransform().Translate(location.X, location.Y);
			GroupShape group = new GroupShape();
			group.AddChild(textFrame.GetTextShape());

			if (!isY_Axis && AreXLabelsRotated)
			{
				float pivotX = axis.HasLowLabelPosition() ? location.X + textFrame.GetBounds().Width : location.X;
				float pivotY = axis.HasLowLabelPosition() ? location.Y : location.Y + textFrame.GetBounds().Height;
				group.SetTransform(new ShapeTransform());
				group.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
			}

			renderContext.GetShapes().Add(group);
		}

		#endregion
		#endregion

		#region Fields

		/// <summary>
		/// The maximum size of the labels on the horizontal axis; empty until calculated.
		/// </summary>
		private SizeF _horizontalAxisLabelBounds;

		/// <summary>
		/// The maximum size of the labels on the vertical axis; empty until calculated.
		/// </summary>
		private SizeF _verticalAxisLabelBounds;

		
		#endregion
	}
}
