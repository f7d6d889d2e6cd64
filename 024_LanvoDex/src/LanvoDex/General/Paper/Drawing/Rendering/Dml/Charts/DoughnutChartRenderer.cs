/*
 * Draws each value of the host's first series as one slice of a pie or ring and adds matching
 * legend entries. DrawElements shrinks the radius to leave room for exploded slices, then builds
 * outer and inner bounds and turns values into sweep angles. For each value it offsets the slice
 * outward, builds its closed outline, applies the point's format and records render info. The
 * inner bounds are empty unless the chart type is a doughnut, so pie slices close at the center as
 * wedges.
 */
using System;
using System.Drawing;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts{
	internal class DoughnutChartRenderer:ChartElementBase{
		public DoughnutChartRenderer(ChartHost host):base(host){
			// The host is also cast to ExplosionInfo in GetInnerBounds, so it must be of both
			// types or the casts throw InvalidCastException.
			ozz=(ChartModel)host;
		}

		private ChartSeries GetFirstSeries()
		{
			// Only the first series is ever drawn or given legend entries.
			return (ChartSeries)ozz.fnl()[0];
		}

		private bool IsDoughnutChart()
		{
			return ozz.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
		}

		internal override void DrawElements(ChartCanvas canvas, RenderState state){
			var obj = (PieSlice)canvas;
			var point = obj.__n9400f1b21cb527d7fa3d3eab();
			var num2 = GetRadius(obj);
			var outerArc = GetOuterBounds(point, num2);
			var innerArc = GetInnerBounds(point, num2);
			var values = GetValues(GetFirstSeries());
			var num = GetDegreesPerUnit(values);
			// GetExplosionOffset adds the 90 back, so slice angles there are measured from the
			// top, with x from sine and y from negative cosine.
			var startAngle = ozz.__n6b86b273ff34fce19d6b804e() - 90f;
			int index = 0;
			int length = values.Length;
			while (index < length)
			{
				// For example, values 1 and 3 total 4, giving 90 degrees per unit and sweeps of 90
				// and 270.
				float sweepAngle = values[index] * num;
				var sliceFormat = GetFirstSeries().abtc().kqq(index);
				// Both bounds get the same offset, so the exploded slice moves out as a whole
				// along its bisector.
				var chartPoint = GetExplosionOffset(startAngle, sweepAngle, num2, sliceFormat.pao(), obj);
				var outerArc1 = chartPoint.ybp(outerArc);
				var outerArc2 = chartPoint.ybp(innerArc);
				var panel = CreateSlicePanel(outerArc1, outerArc2, startAngle, sweepAngle);
				LayoutHelper.wka(panel, sliceFormat.pat(), (ChartPalette)state.vbj().iuk(), index);
				state.vbi().fhz((ChartElement)panel);
				var renderInfo = PointRenderInfo.abrs(index, GetFirstSeries(), (ChartHost)ozz, state, outerArc1, outerArc2, startAngle, sweepAngle);
				this.__n5feceb66ffc86f38d952786c(renderInfo);
				// Angles accumulate, so each slice starts where the previous one ended.
				startAngle += sweepAngle;
				index++;
			}
		}

		protected override void AddLegendEntries(SeriesLabelContext context, RenderState state)
		{
			var legendTexts = ChartElementBase.__n5feceb66ffc86f38d952786c((ChartHost)ozz, GetFirstSeries());
			int index = 0;
			// The loop follows the number of legend texts, and each entry takes the format of the
			// point at that index.
			while (index < legendTexts.Length)
			{
				var legendElement = LabelFactory.nkx(index, GetFirstSeries().abtc().kqq(index), context.abqt(), state);
				context.abrg((ChartElement)legendElement, legendTexts[index]);
				index++;
			}
		}

		private RectangleF GetOuterBounds(PointF center, float radius)
		{
			return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
		}

		private RectangleF GetInnerBounds(PointF center, float radius)
		{
			if (IsDoughnutChart())
			{
				// The inner radius is a percentage of the outer one: radius 100 at 50 gives 50.
				var num = radius * ((ExplosionInfo)ozz).tla() / 100f;
				var rectangle = new RectangleF(center.X - num, center.Y - num, num * 2f, num * 2f);
				return rectangle;
			}
			else
			{
				return RectangleF.Empty;
			}
		}

		private float GetRadius(PieSlice slice)
		{
			float num = slice.xxf();
			// Example: base radius 100 with explosion 25 gives 100 / 1.25 = 80, and the explosion
			// offset of 25% of 80 is 20, so the slice still reaches 100.
			if (GetFirstSeries().abtb().pao() >= 0)
			{
				num /= 1f + GetFirstSeries().abtb().pao() / 100f;
			}
			return num;
		}

		private static LabelLocation GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, PieSlice chart)
		{
			// A zero or negative explosion skips the offset math.
			if (explosion <= 0)
			{
				return new LabelLocation();
			}
			float num = startAngle + 90f;
			double angle = AngleConverter.wxb(num + sweepAngle / 2f);
			float num2 = radius * ((float)explosion / 100f);
			float value = num2 * (float)Math.Sin(angle);
			float y = -num2 * (float)Math.Cos(angle);
			SizeF sizeF = GetArcExtent(num, sweepAngle, radius);
			var bounds = chart.__n4fc82b26aecb47d2868c4efb();

			// Clamps the horizontal offset so the slice's extent stays within half the bounds,
			// then recomputes y from the tangent to keep the bisector direction.
			if (sizeF.Width + Math.Abs(value) > bounds.Width / 2f)
			{
				value = (bounds.Width / 2f - sizeF.Width) * ((value < 0f) ? -1 : 1);
				y = -value / (float)Math.Tan(angle);
			}

			if (sizeF.Height + Math.Abs(y) > bounds.Height / 2f)
			{
				y = (bounds.Height / 2f - sizeF.Height) * ((y < 0f) ? -1 : 1);
				value = -y * (float)Math.Tan(angle);
			}

			var location = new LabelLocation();
			location.ybp(value, y);
			return location;
		}

		/// <summary>
		/// Normalizes by whole turns of the midpoint, clamps the ends to the midpoint's quadrant
		/// and takes the larger sine and cosine. For example, start 30 and sweep 40 give a midpoint
		/// of 50, a width of 0.94r and a height of 0.87r.
		/// </summary>
		private static SizeF GetArcExtent(float startAngle, float sweepAngle, float radius)
		{
			float num = startAngle + sweepAngle;
			float num2 = startAngle + sweepAngle / 2f;
			// Floor handles negative angles: a midpoint of -10 subtracts -360, giving 350.
			float turns = (float)Math.Floor(num2 / 360f) * 360f;
			startAngle -= turns;
			num -= turns;
			num2 -= turns;
			if (num2 >= 0f && num2 <= 90f)
			{
				if (startAngle < 0f)
				{
					startAngle = 0f;
				}
				if (num > 90f)
				{
					num = 90f;
				}
			}
			else if (num2 > 90f && num2 <= 180f)
			{
				if (startAngle < 90f)
				{
					startAngle = 90f;
				}
				if (num > 180f)
				{
					num = 180f;
				}
			}
			else if (num2 > 180f && num2 <= 270f)
			{
				if (startAngle < 180f)
				{
					startAngle = 180f;
				}
				if (num > 270f)
				{
					num = 270f;
				}
			}
			else if (num2 > 270f && num2 <= 360f)
			{
				if (startAngle < 270f)
				{
					startAngle = 270f;
				}
				if (num > 360f)
				{
					num = 360f;
				}
			}
			double radians = AngleConverter.wxb(startAngle);
			double radians2 = AngleConverter.wxb(num);
			float width = GetMaxAbsolute(radius * (float)Math.Sin(radians), radius * (float)Math.Sin(radians2));
			float height = GetMaxAbsolute(radius * (float)Math.Cos(radians), radius * (float)Math.Cos(radians2));
			return new SizeF(width, height);
		}

		private static float GetMaxAbsolute(float value0, float value1)
		{
			return Math.Max(Math.Abs(value0), Math.Abs(value1));
		}

		private static Panel CreateSlicePanel(RectangleF outerBounds, RectangleF innerBounds, float startAngle, float sweepAngle)
		{
			var panel = new Panel();
			var path = new PathBuilder();
			ArcSegment arc = new ArcSegment(outerBounds, startAngle, sweepAngle);
			path.ijy(arc);
			// A ring outline runs the outer arc forward, the inner arc backward from the end
			// angle, and lines joining their ends.
			if (!innerBounds.IsEmpty)
			{
				ArcSegment innerArc = new ArcSegment(innerBounds, startAngle + sweepAngle, -sweepAngle);
				path.ijx(arc.zke(), innerArc.zkl());
				path.ijy(innerArc);
				path.ijx(innerArc.zke(), arc.zkl());
			}
			else
			{
				path.ika(new PointF[]
				{
					arc.zke(),
					arc.zkk(),
					arc.zkl()
				});
			}
			path.ijy(true);
			panel.fhz((ChartElement)path);
			return panel;
		}
		private static float[] GetValues(ChartSeries series)
		{
			float[] array = new float[series.absv()];
			for (int index = 0; index < series.absv(); index++)
			{
				// The explicit cast throws InvalidCastException for any non-numeric point value.
				array[index] = (float)((NumericValue)series.abst().adxf(index)).wkj();
			}
			return array;
		}

		private static float GetDegreesPerUnit(float[] values)
		{
			float num = 0f;
			for (int index = 0; index < values.Length; index++)
			{
				num += (values[index]);
			}
			// A zero total gives zero degrees per unit, so every sweep is 0 instead of a division
			// by zero.
			return (num == 0f) ? 0f : 360f / num;
		}
	}
}
