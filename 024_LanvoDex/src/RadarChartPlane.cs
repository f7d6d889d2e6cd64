/*
 * Lays out a radar chart, mapping category values to angles around a circle and value-axis values
 * to distance from its centre. GetPoint and the drawing and label methods all turn value pairs
 * into screen points through GetPolarPoint, using the radius and per-unit scales derived from the
 * plot size and axis ranges. MeasureLayout widens the margins so category labels fit, then
 * CenterPlot balances the margins around the circle.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

		internal class RadarChartPlane : ChartPlane
		{
			internal RadarChartPlane(ChartElement primaryAxis, ChartElement secondaryAxis, ChartGroup group, RectangleF bounds, bool swapped) : base(primaryAxis, secondaryAxis, group, bounds)
			{
				SetOrientation(swapped);
			}

			public override DmlChartPlaneType PlaneType
			{
				get
				{
					return DmlChartPlaneType.Polar;
				}
			}

			/// <summary>
			/// Half the smaller plot dimension, so the circle fits both ways; a 300 by 200 plot
			/// gives 100.
			/// </summary>
			internal float Radius
			{
				get
				{
					return ((GetPlotWidth() > GetPlotHeight()) ? (GetPlotHeight() / 2f) : (GetPlotWidth() / 2f));
				}
			}

			/// <summary>
			/// Gap between consecutive major value points along the radius; radius 100 with 5 major
			/// points gives 25.
			/// </summary>
			private float TickSpacing
			{
				get
				{
					return Radius / (float)(valueAxis.GetMajorPoints().Length - 1);
				}
			}

			private int LabelInterval
			{
				get
				{
					return LabelHelper.GetLabelInterval(TickSpacing, valueAxis.GetTextStyle(), context);
				}
			}

			private float RadiusPerUnit
			{
				get
				{
					return Radius / valueAxis.GetRange();
				}
			}

			/// <summary>
			/// The whole category range spans one turn; a range of 4 gives 90 degrees per unit.
			/// </summary>
			private float DegreesPerUnit
			{
				get
				{
					return 360f / categoryAxis.GetRange();
				}
			}

			/// <summary>
			/// When swapped, the first value is the angle (category) value and the second the
			/// radius value; otherwise they are reversed.
			/// </summary>
			public override PointF GetPoint(float first, float second)
			{
				float num = (isSwapped ? first : second);
				float num2 = (isSwapped ? second : first);
				return GetPolarPoint(num, num2);
			}

			/// <summary>
			/// Both values are offset by their axis minimums first, so each axis minimum sits at
			/// the top angle and at the centre respectively.
			/// </summary>
			private PointF GetPolarPoint(float angleValue, float radiusValue)
			{
				angleValue -= categoryAxis.GetMinimum();
				radiusValue -= valueAxis.GetMinimum();
				// A zero radius returns the centre directly instead of building a zero-size
				// square.
				if (MathHelper.IsZero((double)radiusValue))
				{
					return GetCenter();
				}
				float num = angleValue * DegreesPerUnit;
				float num2 = radiusValue * RadiusPerUnit;
				PointF pointF = GetCenter();
				RectangleF rect = new RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
				// The arc starts at -90 degrees, so angles are measured from the top of a square
				// of side 2r around the centre, and its end point is the wanted position.
				return new ArcGeometry(rect, -90.0, num).GetEndPoint();
			}

			public override PointF GetCenter()
			{
				return new PointF(leftMargin + GetPlotWidth() / 2f, topMargin + GetPlotHeight() / 2f);
			}

			/// <summary>
			/// Draws one spoke per major category point, from the centre out to the value-axis
			/// maximum, then labels it.
			/// </summary>
			protected override void DrawCategoryAxis()
			{
				PointF pointF = GetCenter();
				DataPoint[] array = categoryAxis.GetMajorPoints();
				for (int num = 0; num < array.Length; num++)
				{
					DataPoint dataPoint = array[num];
					PointF to = GetPolarPoint(dataPoint.GetValue(), valueAxis.GetMaximum());
					DrawLine(pointF, to, valueAxis.GetFormat());
					DrawAxisLabel(dataPoint, false);
				}
			}

			protected override void DrawValueAxis()
			{
				// Only every LabelInterval-th major value point gets a label, starting at index 0.
				for (int i = 0; i < valueAxis.GetMajorPoints().Length; i++)
				{
					if (i % LabelInterval == 0)
					{
						DrawAxisLabel(valueAxis.GetMajorPoints()[i], true);
					}
				}
			}

			protected override void PlaceLabel(DataPoint point, bool isValueLabel)
			{
				ChartElement axis = (isValueLabel ? valueAxis : categoryAxis);
				// Value labels sit on the spoke at the category maximum; category labels sit on
				// the rim at the value maximum.
				float angleValue = (isValueLabel ? categoryAxis.GetMaximum() : point.GetValue());
				float radiusValue = (isValueLabel ? point.GetValue() : valueAxis.GetMaximum());
				PointF anchor = GetPolarPoint(angleValue, radiusValue);
				PointF location = anchor;
				TextLabel label = point.CreateLabel(context.GetGraphics(), axis.GetTextStyle(), axis.GetFormat(), context);
				RectangleF bounds = label.GetBounds();
				if (isValueLabel)
				{
					// Value labels go left of their anchor, vertically centred.
					location = new PointF(anchor.X - (bounds.Width + valueLabelGap), anchor.Y - bounds.Height / 2f);
				}
				else
				{
					float degrees = (point.GetValue() - categoryAxis.GetMinimum()) * DegreesPerUnit;
					// Category labels go above at 0, right between 0 and 180, below at 180, and
					// left beyond 180. Exactly 360 matches no branch and keeps the anchor.
					if (degrees == 0f)
					{
						location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + labelGap));
					}
					else if (degrees > 0f && degrees < 180f)
					{
						location = new PointF(anchor.X + labelGap, anchor.Y - bounds.Height / 2f);
					}
					else if (degrees == 180f)
					{
						location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + labelGap);
					}
					else if (degrees > 180f && degrees < 360f)
					{
						location = new PointF(anchor.X - bounds.Width - labelGap, anchor.Y - bounds.Height / 2f);
					}
				}
				label.GetShape().GetTransform().Translate(location.X, location.Y);
				context.GetShapes().Add((ShapeElement)label.GetShape());
			}

			protected override void DrawTickMarks()
			{
				return;
			}

			/// <summary>
			/// Minor lines are drawn first so major lines end up on top.
			/// </summary>
			protected override void DrawGridLines()
			{
				if (valueAxis.GetMinorGridLines() != null)
				{
					DrawGridLines(false);
				}
				if (valueAxis.GetMajorGridLines() != null)
				{
					DrawGridLines(true);
				}
			}

			private void DrawGridLines(bool major)
			{
				DataPoint[] array = (major ? valueAxis.GetMajorPoints() : valueAxis.GetMinorPoints());
				LabelSet labelSet = (major ? valueAxis.GetMajorGridLines() : valueAxis.GetMinorGridLines());
				for (int i = 0; i < array.Length; i++)
				{
					DataPoint dataPoint = array[i];
					// Each value point yields one ring, with one vertex where it crosses each
					// category spoke.
					PointF[] array3 = new PointF[categoryAxis.GetMajorPoints().Length];
					for (int num = 0; num < categoryAxis.GetMajorPoints().Length; num++)
					{
						DataPoint categoryPoint = categoryAxis.GetMajorPoints()[num];
						PointF pointF = GetPolarPoint(categoryPoint.GetValue(), dataPoint.GetValue());
						array3[num] = pointF;
					}
					DrawGridLine(array3, labelSet, major);
				}
			}

			protected override void MeasureLayout()
			{
				// The top margin is reset to the header plus the gap; the other margins only grow.
				float top = headerHeight + labelGap;
				topMargin = top;
				DataPoint[] array = categoryAxis.GetMajorPoints();
				for (int i = 0; i < array.Length; i++)
				{
					DataPoint dataPoint = array[i];
					float degrees = (dataPoint.GetValue() - categoryAxis.GetMinimum()) * DegreesPerUnit;
					double radian = MathHelper.DegreesToRadians(degrees);
					TextLabel label = dataPoint.CreateLabel(context.GetGraphics(), categoryAxis.GetTextStyle(), categoryAxis.GetFormat(), context);
					float width = label.GetBounds().Width + labelGap;
					if (degrees == 0f || degrees == 180f)
					{
						leftMargin = Math.Max(leftMargin, width / 2f - Radius);
						rightMargin = Math.Max(rightMargin, width / 2f - Radius);
					}
					// Label width minus the horizontal room between the anchor and the circle's
					// side. With radius 100 at 30 degrees the room is 50, so a 60-wide label
					// overflows by 10.
					float overflow = width - (Radius - (float)Math.Abs(Math.Sin(radian)) * Radius);
					if (degrees > 0f && degrees < 180f)
					{
						rightMargin = Math.Max(rightMargin, overflow);
					}
					else if (degrees > 180f && degrees < 360f)
					{
						leftMargin = Math.Max(leftMargin, overflow);
					}
					float bottom = top - (Radius + (float)Math.Cos(radian) * Radius);
					bottomMargin = Math.Max(bottomMargin, bottom);
				}
				CenterPlot();
			}

			/// <summary>
			/// If both margins on an axis are smaller than half the spare space around the circle,
			/// both are set to that half. A 300-wide plot with radius 100 gives 50 on each side.
			/// </summary>
			private void CenterPlot()
			{
				SizeF size = plotBounds.Size;
				float num = (size.Width - Radius * 2f) / 2f;
				SizeF size2 = plotBounds.Size;
				float num2 = (size2.Height - Radius * 2f) / 2f;
				if (leftMargin < num && rightMargin < num)
				{
					leftMargin = num;
					rightMargin = num;
				}
				if (topMargin < num2 && bottomMargin < num2)
				{
					topMargin = num2;
					bottomMargin = num2;
				}
			}
		}
