/*
 * Lays out and draws a polar chart plane: uun's values are spread evenly around a full circle, and
 * uuo's values set the distance from the center. GetRelativePosition turns an angle value and a
 * radial value into a point. It subtracts each axis's rue(), scales by AngleStep and RadialStep,
 * and takes the anbx point of an arc starting at -90 degrees. ComputeLayoutBounds sets the margins
 * uuj, uuk, uul and uum from label sizes, and CenterPlotArea then widens them to center the
 * circle. Spokes and labels are placed through GetRelativePosition, and GetCenter reads uuj and
 * uul.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
	internal class PolarChartRenderer : ChartPlaneBase
	{
		internal PolarChartRenderer(spr6075 chart, RenderContext3 context, System.Drawing.RectangleF bounds, bool isEmbedded) : base(chart.__nd4735e3a265e16eee03f5971(), chart.__n4e07408562bedb8b60ce05c1(), context, bounds, isEmbedded)
		{
			uuv();
		}

		/// <summary>
		/// Takes the first value as the angle when uup is set, and as the radial value otherwise.
		/// </summary>
		public override PointF __n4e07408562bedb8b60ce05c1(float first, float second)
		{
			float angleValue = uup ? first : second;
			float radialValue = uup ? second : first;

			return this.GetRelativePosition(angleValue, radialValue);
		}

		/// <summary>
		/// Example: a uun ruc() of 4 gives a 90-degree step, so a shifted value of 1 sweeps 90
		/// degrees. A radius of 100 with a uuo ruc() of 5 gives a step of 20, so a shifted theta of
		/// 3 gives an arc radius of 60.
		/// </summary>
		private PointF GetRelativePosition(float value, float theta)
		{
			value = value - uun.TextStyle().rue();
			theta = theta - uuo.TextStyle().rue();
			// When AngleMath.ajsi holds for the shifted theta, the center is returned and no arc
			// is built.
			if (AngleMath.ajsi((double) theta))
			{
				return __n71ee45a3c0db9a9865f7313d();
			}
			float sweepAngle = value * AngleStep();
			float radius = theta * RadialStep();
			var center = __n71ee45a3c0db9a9865f7313d();
			var rec = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
			var arcSpira = new ArcGeometry(rec, -90, sweepAngle);
			return arcSpira.anbx();
		}

		public override PointF GetCenter()
		{
			// The center sits half of uuw and half of uux past the margins uuj and uul.
			return new PointF(uuj + uuw() / 2.0f, uul + uux() / 2.0f);
		}

		protected override PdfAnnotation BuildPlotElements()
		{
			var center = __n71ee45a3c0db9a9865f7313d();
			var spiraPath = new PdfAnnotation();
			uuq.ahna(spiraPath);

			var values = uun.TextStyle().rua();
			// Draws one spoke from the center to each angular value at radial position rud(), then
			// labels that value as a data label.
			for (var I = 0; I < values.Length; I++)
			{
				var Value = values[I];
				var pos = this.GetRelativePosition(Value.__n6b86b273ff34fce19d6b804e(), uuo.TextStyle().rud());
				__nd4735e3a265e16eee03f5971(center, pos, uuo.DefaultLine());

				__n4e07408562bedb8b60ce05c1(Value, false);
			}

			uuq.ahnk();
			return spiraPath;
		}

		protected override PdfAnnotation BuildLabels()
		{
			PdfAnnotation spiraPath;

			spiraPath = new PdfAnnotation();
			uuq.ahna(spiraPath);
			for (var I = 0; I < uuo.TextStyle().rua().Length; I++)
			{
				// Labels only every GetLabelStep-th radial value, starting with the first.
				if (I % this.GetLabelStep() != 0)
					continue;

				__n4e07408562bedb8b60ce05c1(uuo.TextStyle().rua()[I], true);
			}

			uuq.ahnk();
			return spiraPath;
		}

		protected override void DrawDataLabel(DataPoint dataPoint, bool isAxisLabel)
		{
			PointF labelPos;
			var labelStyle = isAxisLabel ? uuo : uun;

			float angleValue = isAxisLabel ? uun.TextStyle().rud() : dataPoint.__n6b86b273ff34fce19d6b804e();
			float radialValue = isAxisLabel ? dataPoint.__n6b86b273ff34fce19d6b804e() : uuo.TextStyle().rud();

			var anchor = this.GetRelativePosition(angleValue, radialValue);
			labelPos = anchor;

			var myLabel = dataPoint.wum(uuq.ahni(), labelStyle.TextMeasure(), labelStyle.DefaultLine(), uuq);

			// Radial axis labels sit left of the anchor by their width plus padding, and are
			// centered vertically.
			if (isAxisLabel)
			{
				labelPos = new PointF(
					anchor.X - (myLabel.Extent().Width + uuo.LabelPadding()),
					anchor.Y - myLabel.Extent().Height/2);
			}
			else
			{
				var angle = (dataPoint.__n6b86b273ff34fce19d6b804e() - uun.TextStyle().rue())*AngleStep();

				// Angular labels are placed by angle: at 0 above the anchor, between 0 and 180 to
				// its right, at 180 below, and between 180 and 360 to its left. Any other angle,
				// such as 360 or a negative one, leaves the label at the anchor.
				if (angle == 0)
				{
					labelPos = new PointF(
						anchor.X - myLabel.Extent().Width/2,
						anchor.Y - (myLabel.Extent().Height + uun.LabelPadding()));
				}
				else if (angle > 0 && angle < 180)
				{
					labelPos = new PointF(
						anchor.X + uun.LabelPadding(),
						anchor.Y - myLabel.Extent().Height/2);
				}
				else if (angle == 180)
				{
					labelPos = new PointF(
						anchor.X - myLabel.Extent().Width/2,
						anchor.Y + uun.LabelPadding());
				}
				else if (angle > 180 && angle < 360)
				{
					labelPos = new PointF(
						anchor.X - myLabel.Extent().Width - uun.LabelPadding(),
						anchor.Y - myLabel.Extent().Height/2);
				}
			}

			myLabel.Graphic().Root().aliq(labelPos.X, labelPos.Y);

			uuq.ahnb().__n454f63ac30c8322997ef025e((PdfElement2)myLabel.Graphic());
		}

		protected override void PrepareLayout()
		{
		}

		protected override void DrawAxes()
		{
			// Minor gridlines are drawn before major ones.
			if (uuo.MinorGridlines() != null)
			{
				this.DrawGridlines(false);
			}
			if (uuo.MajorGridlines() != null)
			{
				this.DrawGridlines(true);
			}
		}

		private void DrawGridlines(bool isMajor)
		{
			DataPoint[] AllValuesToRender;
			ShapeProperties labelStyle;
			PointF[] tempValues;

			if (isMajor)
			{
				AllValuesToRender = uuo.TextStyle().rua();
				labelStyle = uuo.MajorGridlines();
			}
			else
			{
				AllValuesToRender = uuo.TextStyle().rub();
				labelStyle = uuo.MinorGridlines();
			}

			// Each radial value gives one ring: a point for every angular value, passed together
			// with the style and the major flag.
			for (var j = 0; j < AllValuesToRender.Length; j++)
			{
				var value = AllValuesToRender[j];
				tempValues = new PointF[uun.TextStyle().rua().Length];
				for (var i = 0; i < uun.TextStyle().rua().Length; i++)
				{
					var title = uun.TextStyle().rua()[i];
					var itemPos = this.__n44cb730c420480a0477b505a(title.__n6b86b273ff34fce19d6b804e(),
					                                 value.__n6b86b273ff34fce19d6b804e());
					tempValues[i] = itemPos;
				}

				__n4e07408562bedb8b60ce05c1(tempValues, labelStyle, isMajor);
			}
		}

		protected override void ComputeLayoutBounds()
		{
			// uul starts at uun's measured width plus padding, and the same amount serves as the
			// label height in the bottom check.
			var labelHeight = uun.MeasuredWidth() + uun.LabelPadding();
			uul = labelHeight;
			var zeroTitle = uun.TextStyle().rua();

			for (var I = 0; I < zeroTitle.Length; I++)
			{
				var title = zeroTitle[I];

				var startAngle = (title.__n6b86b273ff34fce19d6b804e() - uun.TextStyle().rue())*AngleStep();
				var radian = AngleMath.ajsj(startAngle);

				var myLabel = title.wum(uuq.ahni(), uun.TextMeasure(), uun.DefaultLine(), uuq);
				float myLabelWidth = myLabel.Extent().Width + uun.LabelPadding();

				// Labels at 0 or 180 degrees overhang both sides by half their width beyond the
				// radius. Labels on one side push only that side's margin, by how far they reach
				// past the circle's edge at that angle.
				if (startAngle == 0 || startAngle == 180)
				{
					uuj = Math.Max(uuj, myLabelWidth/2 - this.GetRadius());
					uuk = Math.Max(uuk, myLabelWidth/2 - this.GetRadius());
				}

				float tempWidth = myLabelWidth - (this.GetRadius() - (float)Math.Abs(Math.Sin(radian))*this.GetRadius());
				if (startAngle > 0 && startAngle < 180)
				{
					uuk = Math.Max(uuk, tempWidth);
				}
				else if (startAngle > 180 && startAngle < 360)
				{
					uuj = Math.Max(uuj, tempWidth);
				}

				// Example: at 180 degrees cos is -1, so bottom equals the full label height; at 0
				// degrees it is that height minus the diameter.
				float bottom = labelHeight - (this.GetRadius() + (float)Math.Cos(radian)*this.GetRadius());
				uum = Math.Max(uum, bottom);
			}

			CenterPlotArea();
		}

		private void CenterPlotArea()
		{
			// A negative radius resets all four margins to zero before centering.
			if (this.GetRadius() < 0)
			{
				uuj = 0;
				uuk = 0;
				uul = 0;
				uum = 0;
			}

			var horizontalMargin = (uur.Width - this.GetRadius()*2)/2;
			var verticalMargin = (uur.Height - this.GetRadius()*2)/2;

			// Both margins of a pair are raised to the centering margin only when neither already
			// reaches it, so wide labels on one side keep the circle off center.
			if (uuj < horizontalMargin && uuk < horizontalMargin)
			{
				uuj = horizontalMargin;
				uuk = horizontalMargin;
			}
			if (uul < verticalMargin && uum < verticalMargin)
			{
				uul = verticalMargin;
				uum = verticalMargin;
			}
		}

		public override DmlChartPlaneType PlaneType
		{
			get { return DmlChartPlaneType.Polar; }
		}

		internal float GetRadius()
		{
			// The radius is half the smaller of uuw and uux, so the circle fits both.
			if (uuw() > uux())
			{
				return uux()/2;
			}
			return uuw()/2;
		}

		private float GetLabelSpacing()
		{
			// With one radial value the divisor is zero, and the float division gives infinity
			// instead of throwing.
			return this.GetRadius()/(this.uuo.TextStyle().rua().Length - 1);
		}

		private int GetLabelStep()
		{
			return ChartDrawing.aizy(this.GetLabelSpacing(), this.uuo.TextMeasure(), uuq);
		}

		private float RadialStep()
		{
			return this.GetRadius()/this.uuo.TextStyle().ruc();
		}

		private float AngleStep()
		{
			// Example: eight angular values give 45 degrees between neighbours.
			return 360f/this.uun.TextStyle().ruc();
		}
	}
}
