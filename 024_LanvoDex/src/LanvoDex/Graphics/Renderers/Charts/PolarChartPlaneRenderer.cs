/*
 * Maps chart values to polar coordinates and lays out a polar chart plane: category values become
 * angles around a centre, and value-axis values become distances from it. ValueToPoint, the axis
 * drawing, the label layout and the grid rings all go through ToPoint, which scales by AngleScale
 * and RadiusScale. Those scales come from the axis ranges and from Radius, half the smaller plot
 * side. CalculateMargins sizes the margins from each category label's box and angle, then
 * CenterPlotArea widens them to centre the circle in zoneBounds. GetCenter reads leftMargin and
 * topMargin, so every computed point depends on the margins being settled first.
 */
using System;
using System.Drawing;

using LanvoDex.Graphics.Renderers.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.Graphics;


namespace LanvoDex.Graphics.Renderers.Charts
{
	internal class PolarChartPlaneRenderer : ChartPlaneRenderer
	{
		#region Constructor

		internal PolarChartPlaneRenderer( ChartAxis chart, ChartAxis subChart, ChartRenderContext graphicsDisplayRenderers, RectangleF zoneSize, bool radarFilled )
			: base( chart, subChart, graphicsDisplayRenderers, zoneSize )
		{
			Initialize( radarFilled );
		}

		#endregion


		#region Properties

		public override DmlChartPlaneType PlaneType { get { return DmlChartPlaneType.Polar; } }

		/// <summary>
		/// Half the smaller plot side, so the circle fits: a 300x200 plot gives 100.
		/// </summary>
		internal float Radius { get { return ( PlotWidth > PlotHeight ) ? PlotHeight / 2f : PlotWidth / 2f; } }

		/// <summary>
		/// Radius divided by the number of gaps between value labels: radius 100 with 5 labels
		/// gives 25.
		/// </summary>
		float LabelSpacing { get { return Radius / ( valueAxis.Labels.Length - 1 ); } }

		int LabelInterval { get { return LabelLayoutHelper.GetLabelInterval( LabelSpacing, valueAxis.TextProperties, renderContext ); } }

		float RadiusScale { get { return Radius / valueAxis.Range; } }

		/// <summary>
		/// Degrees per category unit: a category range of 6 gives 60 degrees per unit.
		/// </summary>
		float AngleScale { get { return 360f / categoryAxis.Range; } }

		#endregion


		#region Methods

		//坐标转换
		public override PointF ValueToPoint( float x, float y )
		{
			float val, ang;
			// The category coordinate becomes val, which ToPoint turns into the angle; the other
			// coordinate becomes ang, which it turns into the distance.
			if ( isCategoryHorizontal )
			{
				val = x; ang = y;
			}
			else
			{
				val = y; ang = x;
			}

			return ToPoint( val, ang );
		}


		PointF ToPoint( float val, float ang )
		{
			// Despite the names, val is offset by the category minimum and scaled to degrees,
			// while ang is offset by the value minimum and scaled to a distance.
			val -= categoryAxis.Minimum;
			ang -= valueAxis.Minimum;

			//如果值为0,直接返回中心坐标
			if ( MathHelper.IsZero( ang ) == true )
			{
				// A zero distance is the centre whatever the angle, so no arc is built.
				return GetCenter();
			}

			val *= AngleScale;
			ang *= RadiusScale;

			//Angle
			PointF centre = GetCenter();
			// A square of half-side ang around the centre; the point is the end ArcInfo gives for
			// a start of -90 and a sweep of val degrees.
			RectangleF rc = new RectangleF( centre.X - ang, centre.Y - ang, ang * 2, ang * 2 );
			ArcInfo arcInfo = new ArcInfo( rc, -90, val );
			PointF pt = arcInfo.GetEndPoint();

			return pt;
		}


		public override PointF GetCenter()
		{
			return new PointF( leftMargin + PlotWidth / 2, topMargin + PlotHeight / 2 );
		}


		//Category Axis
		protected override void DrawCategoryAxis()
		{
			var center = GetCenter();
			var labels = categoryAxis.Labels;

			for ( int i = 0; i < labels.Length; i++ )
			{
				var label = labels[i];

				//计算标签所在的Point
				var pt = ToPoint( label.Value, valueAxis.Maximum );
				//绘制径向线
				DrawLine( center, pt, valueAxis.Format );

				//绘制单个标签相关的元素
				DrawAxisLabel( label, false );
			}
		}


		protected override void DrawValueAxis()
		{
			var labels = valueAxis.Labels;

			var j = LabelInterval;
			for ( int i = 0; i < labels.Length; i++ )
			{
				// Only every j-th value label is drawn; with j of 2, labels 0, 2 and 4 are drawn.
				if ( i % j != 0 ) continue;

				DrawAxisLabel( labels[i], true );
			}
		}


		protected override void LayoutAxisLabel( AxisLabel label, bool left )
		{
			ChartAxis axis = left ? valueAxis : categoryAxis;
			// Value labels sit along the spoke at the category maximum; category labels sit on the
			// outer ring.
			float val = left ? categoryAxis.Maximum : label.Value;
			float ang = left ? label.Value : valueAxis.Maximum;

			//标签所在的Point
			var anchor = ToPoint( val, ang );
			var textLocation = anchor;

			//Axis Label
			var labelRender = label.CreateRenderer( renderContext.Graphics, axis.TextProperties, axis.Format, renderContext );
			RectangleF rcLabel = labelRender.Bounds;

			if ( left )
			{
				textLocation = new PointF( anchor.X - ( rcLabel.Width + valueLabelOffset ), anchor.Y - rcLabel.Height / 2 );
			}
			else
			{
				var angle = ( label.Value - categoryAxis.Minimum ) * AngleScale;

				// Category labels go above at 0, right for 0–180, below at 180 and left for
				// 180–360; any other angle, such as 360, keeps the text at the anchor.
				if ( angle == 0 )
				{
					textLocation = new PointF( anchor.X - rcLabel.Width / 2, anchor.Y - ( rcLabel.Height + padding ) );
				}
				else if ( angle > 0 && angle < 180 )
				{
					textLocation = new PointF( anchor.X + padding, anchor.Y - rcLabel.Height / 2 );
				}
				else if ( angle == 180 )
				{
					textLocation = new PointF( anchor.X - rcLabel.Width / 2, anchor.Y + padding );
				}
				else if ( angle > 180 && angle < 360 )
				{
					textLocation = new PointF( anchor.X - rcLabel.Width - padding, anchor.Y - rcLabel.Height / 2 );
				}
			}

			labelRender.Shape.Frame.SetLocation( textLocation.X, textLocation.Y );

			renderContext.Shapes.Add( labelRender.Shape );
		}


		protected override void DrawAxisLines()
		{
		}


		//Value Axis
		private void DrawGridLineSet( bool major )
		{
			AxisLabel[] labels;
			LineFormat style; //Grid Line Style
			if ( major == true )
			{
				labels = valueAxis.Labels;
				style = valueAxis.MajorGridLines;
			}
			else
			{
				labels = valueAxis.MinorLabels;
				style = valueAxis.MinorGridLines;
			}

			for ( int j = 0; j < labels.Length; j++ )
			{
				var valueLabel = labels[j];
				PointF[] preLocation = new PointF[categoryAxis.Labels.Length];

				//计算所有Labels位置
				AxisLabel preLabel;
				PointF curPt;
				for ( int i = 0; i < categoryAxis.Labels.Length; i++ )
				{
					preLabel = categoryAxis.Labels[i];
					// One ring per value label: the point of every category at that label's
					// distance.
					curPt = ToPoint( preLabel.Value, valueLabel.Value );
					preLocation[i] = curPt;
				}

				if ( major == true )
				{
					DrawGridLine( preLocation, style, true );
				}
				else
				{
					DrawGridLine( preLocation, style, false );
				}
			}
		}


		protected override void DrawGridLines()
		{
			// The minor set is handled before the major one.
			if ( valueAxis.MinorGridLines != null )
			{
				DrawGridLineSet( false );
			}

			if ( valueAxis.MajorGridLines != null )
			{
				DrawGridLineSet( true );
			}
		}


		//计算标签所需的边距
		protected override void CalculateMargins()
		{
			float preMaxHeigt = headerHeight + padding;

			topMargin = preMaxHeigt;
			var allLabels = categoryAxis.Labels;

			for ( int i = 0; i < allLabels.Length; i++ )
			{
				var label = allLabels[i];

				//Get dispaly Angle
				float dispAng = ( label.Value - categoryAxis.Minimum ) * AngleScale;

				double dispAngRad = MathHelper.ToRadians( dispAng );

				var renderer = label.CreateRenderer( renderContext.Graphics, categoryAxis.TextProperties, categoryAxis.Format, renderContext );
				var rect = renderer.Bounds;
				var labelWidth = rect.Width + padding;

				if ( dispAng == 0 || dispAng == 180 )
				{
					// Labels at 0 or 180 straddle the centre line, so each side needs only half
					// their width beyond the radius.
					leftMargin = Math.Max( leftMargin, labelWidth / 2 - Radius );
					rightMargin = Math.Max( rightMargin, labelWidth / 2 - Radius );
				}

				// Width the label extends past the circle's side: at 90 degrees sin is 1 and f is
				// the full labelWidth.
				float f = labelWidth - ( Radius - (float)Math.Abs( Math.Sin( dispAngRad ) ) * Radius );

				if ( dispAng > 0 && dispAng < 180 )
				{
					rightMargin = Math.Max( rightMargin, f );
				}
				else if ( dispAng > 180 && dispAng < 360 )
				{
					leftMargin = Math.Max( leftMargin, f );
				}

				// At 180 degrees cos is -1 and h equals preMaxHeigt; at 0 it drops by twice the
				// radius.
				float h = preMaxHeigt - ( Radius + (float)Math.Cos( dispAngRad ) * Radius );
				bottomMargin = Math.Max( bottomMargin, h );
			}

			CenterPlotArea();
		}


		//根据区域大小调整边距
		private void CenterPlotArea()
		{
			float maxWidth = ( zoneBounds.Width - Radius * 2 ) / 2;
			float maxHeight = ( zoneBounds.Height - Radius * 2 ) / 2;

			// Both sides are raised to the same value only when both are under it: zone width 500
			// and radius 100 give 150 each.
			if ( leftMargin < maxWidth && rightMargin < maxWidth )
			{
				leftMargin = maxWidth;
				rightMargin = maxWidth;
			}

			if ( topMargin < maxHeight && bottomMargin < maxHeight )
			{
				topMargin = maxHeight;
				bottomMargin = maxHeight;
			}
		}


		#endregion
	}
}
