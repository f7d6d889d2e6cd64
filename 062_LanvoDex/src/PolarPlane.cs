/*
 * Places chart values on a circular plane, with one axis value turned into an angle and the other
 * into a distance from the centre. MapPoint and the drawing passes all go through PolarToPoint.
 * LayoutChart grows the margin fields kqf, kqh, kqi and kqd so that the angular tick labels fit
 * around the circle, then ApplyMinimumMargins evens them out. Center and Radius both read those
 * margins, so layout has to run before any point is mapped.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarPlane : sprὸ
	{
		internal PolarPlane(sprṌ tickOptions, sprṌ labelOptions, ChartContext plotParent, RectangleF bounds, bool labelsOnTicks)
			: base(tickOptions, labelOptions, plotParent, bounds)
		{
			ᜂ(labelsOnTicks);
		}

		public override DmlChartPlaneType PlaneType()
		{
			return DmlChartPlaneType.Polar;
		}

		/// <summary>
		/// Half the smaller of ᜢ() and ᜤ(), so the circle fits both ways; for example, 300 and 200
		/// give 100.
		/// </summary>
		internal float Radius()
		{
			return (ᜢ() > ᜤ())
				? ᜤ() / 2
				: ᜢ() / 2;
		}

		private float RadialTickSpacing()
		{
			return Radius() / (kpy.grd().Length - 1);
		}

		private int RadialLabelStep()
		{
			return sprᾫ.ᜀ(RadialTickSpacing(), kpy.grb(), kpt);
		}

		private float RadialScale()
		{
			return Radius() / kpy.gre();
		}

		/// <summary>
		/// For example, a kpr.gre() of 12 gives 30 degrees for each unit of the angular axis.
		/// </summary>
		private float DegreesPerUnit()
		{
			return 360.0f / kpr.gre();
		}

		public override PointF MapPoint(float x, float y)
		{
			// When kpz is set, x is the angle and y the radius; otherwise the two are swapped.
			return kpz ? PolarToPoint(x, y) : PolarToPoint(y, x);
		}

		private PointF PolarToPoint(float x, float y)
		{
			// Offset points with origin.
			x -= kpr.ᜋ();
			y -= kpy.ᜋ();

			// When MathUtil.ᜀ accepts the radial offset, the centre is returned directly and no
			// zero-size arc is built.
			if (MathUtil.ᜀ(y))
			{
				return Center();
			}
			else
			{
				float angle = x*DegreesPerUnit();
				float length = y*RadialScale();
				PointF v = Center();
				RectangleF bounds = new RectangleF(v.X - length, v.Y - length, length*2, length*2);
				// The end point of an arc that starts at -90 degrees and sweeps by angle on a
				// circle of radius length gives the mapped point.
				return new ArcPath(bounds, -90, angle).ᜀ();
			}
		}

		public override PointF Center()
		{
			return new PointF(kqf + ᜢ()/2, kqi+ᜤ()/2);
		}

		protected override void DrawLabels()
		{
			PointF origin = Center();
			ChartItem[] ticks = kpr.grd();
			for (int i = 0; i < ticks.Length; i++)
			{
				ChartItem tick = ticks[i];
				PointF bottom = PolarToPoint(tick.ᜀ(), kpy.grf());
				ᜀ(origin, bottom, kpy.ᜊ());
				ᜁ(tick, false);
			}
		}


		protected override void DrawItems()
		{
			for (int i = 0; i < kpy.grd().Length; i++)
			{
				// for polar we only want lables that are nested inside one another
				if ((i % RadialLabelStep()) != 0)
				{
					continue;
				}

				ᜁ(kpy.grd()[i], true);
			}
		}

		protected override void DrawLabel(ChartItem labelWithTi, bool doingYAxis)
		{
			sprṌ axis = (doingYAxis) ? kpy : kpr;
			float val = (doingYAxis) ? kpr.grf() : labelWithTi.ᜀ();
			float val1 = (doingYAxis) ? labelWithTi.ᜀ() : kpy.grf();
			PointF labelLoc = PolarToPoint(val, val1);
			PointF ltiTi = labelLoc;
			TextBlock tiTi = labelWithTi.ᜀ(kpt.ᜆ(), axis.grb(), axis.ᜊ(), kpt);
			var renderSizeF = tiTi.ᜁ();
			// now set our labelLoc appropriately.

			if (doingYAxis)
			{
				labelLoc = new PointF(ltiTi.X - (renderSizeF.Width + kpv), ltiTi.Y - renderSizeF.Height/2);
			}
			// angular
			else
			{
				float angle = (labelWithTi.ᜀ() - kpr.ᜋ())*DegreesPerUnit();
				// The label goes above the point at 0 degrees, to the right between 0 and 180,
				// below at 180, and to the left between 180 and 360.
				if (angle == 0)
				{
					labelLoc = new PointF(ltiTi.X - renderSizeF.Width/2, ltiTi.Y - (renderSizeF.Height + kpu));
				}
				else if (angle > 0 && angle < 180)
				{
					labelLoc = new PointF(ltiTi.X + kpu, ltiTi.Y - renderSizeF.Height/2);
				}
				else if (angle == 180)
				{
					labelLoc = new PointF(ltiTi.X - renderSizeF.Width/2, ltiTi.Y + kpu);
				}
				else if (angle > 180 && angle < 360)
				{
					labelLoc = new PointF(ltiTi.X - renderSizeF.Width - kpu, ltiTi.Y - renderSizeF.Height/2);
				}
			}
			var fo = tiTi.ᜀ();
			fo.ᜀ().ᜀ(labelLoc.X, labelLoc.Y);
			kpt.ᜄ().ᜁ(fo);
		}

		protected override void Initialize()
		{
		}

		protected override void DrawAxes()
		{
			if (kpy.ᜩ() != null)
			{
				DrawGridLines(false);
			}
			if (kpy.gqw() != null)
			{
				DrawGridLines(true);
			}
		}

		private void DrawGridLines(bool forYAxis)
		{
			ChartItem[] labels = (forYAxis) ? kpy.grd() : kpy.ᜥ();
			ItemList providedOptions = (forYAxis) ? kpy.gqw() : kpy.ᜩ();

			// Each label value becomes one closed ring, built from the point at that radius under
			// every angular tick.
			foreach (ChartItem label in labels)
			{
				PointF[] pPoints = new PointF[kpr.grd().Length];
				for(int i = 0; i < kpr.grd().Length; i++)
				{
					ChartItem tick = kpr.grd()[i];
					PointF unitSpace = PolarToPoint(tick.ᜀ(), label.ᜀ());
					pPoints[i] = unitSpace;
				}
				ᜁ(pPoints, providedOptions, forYAxis);
			}
		}

		protected override void LayoutChart()
		{
			float x = kqc + kpu; // offset by our origin
			kqi = x;
			foreach (ChartItem tick in kpr.grd())  // loop through our ticks because they are in the category plane
			{
				float angle = (tick.ᜀ() - kpr.ᜋ())*DegreesPerUnit();
				double radAngle = MathUtil.ᜄ(angle);
				TextBlock tt = tick.ᜀ(kpt.ᜆ(), kpr.grb(), kpr.ᜊ(), kpt);
				// Text width plus the gap kpu.
				float tw = tt.ᜁ().Width + kpu;

				if (angle == 0 || angle == 180)
				{
					kqf = Math.Max(kqf, tw/2 - Radius());
					kqh = Math.Max(kqh, tw/2 - Radius());
				}

				// At 90 degrees the sine is 1, so val equals tw and the whole label sits outside
				// the circle; nearer 0 or 180 the circle's width takes up more of it.
				float val = tw - (Radius() - ((float)Math.Abs(Math.Sin(radAngle)) * Radius()));
				if (angle > 0 && angle < 180)
				{
					kqh = Math.Max(kqh, val);
				}
				else if (angle > 180 && angle < 360)
				{
					kqf = Math.Max(kqf, val);
				}

				// At 0 degrees the cosine is 1, so btm is x - 2R; at 180 degrees btm is x.
				float btm = x - (Radius() + ((float)Math.Cos(radAngle) * Radius()));
				kqd = Math.Max(kqd, btm);
			}
			ApplyMinimumMargins();
		}

		private void ApplyMinimumMargins()
		{
			RectangleF bounds = kqb;
			float fw = (bounds.Width - (Radius()*2))/2;
			bounds = kqb;
			float fh = (bounds.Height - (Radius()*2))/2;
			// For example, a width of 400 and a radius of 100 give fw = 100. Both side margins
			// rise to fw only when both are smaller than it, which keeps the circle centred.
			if (kqf < fw && kqh < fw)
			{
				kqf = fw;
				kqh = fw;
			}
			if (kqi < fh && kqd < fh)
			{
				kqi = fh;
				kqd = fh;
			}
		}
	}
