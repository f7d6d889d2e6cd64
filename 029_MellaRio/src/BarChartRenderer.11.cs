/*
 * Renders a row of equal-width bars onto a supplied bitmap through a Canvas. The constructor lays
 * out bar widths, gaps and margin from the canvas width and point count, then LoadPoints gets a
 * TrendDirection from ArrayUtils.ComputeRank, fills a sorted values array and builds one
 * BarSegment per point. Render picks one of three drawing paths by that trend, paints each bar as
 * a stack of fills whose colours come from the theme, and returns the same bitmap. Disposing the
 * renderer disposes that bitmap, so Render's result must be used before then.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class BarChartRenderer : IDisposable
{
	private ChartTheme theme;

	private Bitmap bitmap;

	private Canvas context;

	private TrendDirection trend;

	private int effectiveWidth;

	private int drawHeight;

	private int height;

	private int width;

	private float gapWidth;

	private float margin;

	private float barWidth;

	private ArrayList bars;

	private float[] values;

	private bool disposed;

	private float minimumValue;

	/// <summary>
	/// Needs at least one point: with none, dividing by count yields an infinity that
	/// Convert.ToInt32 rejects with an OverflowException. Example with width 100 and 5 points:
	/// barWidth 14, gapWidth 6, margin (30 - 24) / 2 = 3, so bars start at x 3, 23, 43, 63 and 83,
	/// and the last ends at 97, leaving 3 px on each side.
	/// </summary>
	internal BarChartRenderer(ChartTheme theme, DataPoint2[] points, int width, int height, Bitmap bitmap, Canvas context)
	{
		int count = points.Length;
		this.theme = theme;
		effectiveWidth = width - Convert.ToInt32(width * 0.3 - width * 0.3 / count * (count - 1));
		// Leaves 4 px above and 4 px below the area that bars use.
		drawHeight = height - 8;
		this.height = height;
		this.width = width;
		bars = new ArrayList();
		values = new float[count];
		this.bitmap = bitmap;
		barWidth = this.width * 0.7f / count;
		gapWidth = this.width * 0.3f / count;
		margin = Convert.ToSingle((this.width * 0.3f - this.width * 0.3f / count * (count - 1)) / 2f);
		this.context = context;
		LoadPoints(points);
	}

	private void LoadPoints(DataPoint2[] points)
	{
		trend = ArrayUtils.ComputeRank(points);
		int count = points.Length;
		for (int i = 0; i < count; i++)
		{
			DataPoint2 point = points[i];
			// Points whose text matches this string count as zero in values; all others take their
			// ahgl value.
			if (string.Equals(point.ToString(), RecordTableEnumerator.b("⚶⛾➔⧲✂➒", 7), StringComparison.InvariantCultureIgnoreCase))
			{
				values[i] = 0f;
			}
			else
			{
				values[i] = Convert.ToSingle(point.ahgl);
			}
		}
		// After sorting, values[0] and the last element hold the extremes that the draw methods
		// compare each bar against.
		ArrayUtils.QuickSort(values);
		switch (trend)
		{
		case TrendDirection.Mixed:
			minimumValue = Convert.ToInt32(values[0]);
			AddBars(points);
			break;
		case TrendDirection.Positive:
		case TrendDirection.Negative:
			AddBars(points);
			break;
		}
	}

	private void AddBars(DataPoint2[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			BarSegment bar = new BarSegment();
			// aomm is the bar's left x, and aomn holds the point's value or 1 when
			// ArrayUtils.MatchesName rejects it.
			bar.aomm = margin + (gapWidth + barWidth) * i;
			if (ArrayUtils.MatchesName(points[i]))
			{
				bar.aomn = Convert.ToSingle(points[i].ahgl);
			}
			else
			{
				bar.aomn = 1f;
			}
			bars.Add(bar);
		}
	}

	internal Bitmap Render()
	{
		context.SetSmoothingMode(SmoothingMode.HighQuality);
		// The rotate by 180 degrees plus the horizontal mirror combine into a vertical flip, so
		// Mixed and Positive bars are drawn with y running upward, while Negative bars are drawn
		// without it.
		if (trend == TrendDirection.Mixed || trend == TrendDirection.Positive)
		{
			context.RotateTransform(180f);
			context.TranslateTransform(0f, 0f);
			context.ScaleTransform(-1f, 1f);
			context.TranslateTransform(0f, -height);
		}
		IEnumerator enumerator = bars.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				BarSegment bar = (BarSegment)enumerator.Current;
				float x = bar.aomm;
				// drawHeight / 2 is integer division: height 30 gives drawHeight 22 and half 11.
				float half = drawHeight / 2;
				switch (trend)
				{
				case TrendDirection.Mixed:
					DrawMixedBar(bar, x, half);
					break;
				case TrendDirection.Positive:
					DrawPositiveBar(bar, x, half);
					break;
				case TrendDirection.Negative:
					DrawNegativeBar(bar, x, half);
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (theme.xkm())
		{
			Pen pen = new Pen(Color.FromArgb(255, theme.xkk().Color), 0.5f);
			// The line sits at drawHeight / 2 + 4, which is mid-height (15 for height 30).
			context.DrawLine(pen, 0f, drawHeight / 2 + 4f, width, drawHeight / 2 + 4f);
			pen.Dispose();
		}
		theme.xka();
		return bitmap;
	}

	/// <summary>
	/// Each matching rule paints over the previous fill, so the last rule that applies sets the
	/// bar's colour; the base xkj fill is always drawn.
	/// </summary>
	private void DrawMixedBar(BarSegment bar, float x, float half)
	{
		// Example: half 11 gives baseline 15, so positive bars span y 15 to 26 and negative bars
		// span 4 to 15.
		float baseline = Math.Abs(half) + 4f;
		if (theme.xkh())
		{
			FillMixedBar(Color.FromArgb(255, theme.xki().Color), x, baseline, half, bar.aomn);
		}
		FillMixedBar(Color.FromArgb(255, theme.xkj().Color), x, baseline, half, bar.aomn);
		if (theme.xkd() && bar.Equals(bars[0]))
		{
			FillMixedBar(Color.FromArgb(255, theme.xkf().Color), x, baseline, half, bar.aomn);
		}
		if (theme.xkg() && bar.Equals(bars[bars.Count - 1]))
		{
			FillMixedBar(Color.FromArgb(255, theme.xke().Color), x, baseline, half, bar.aomn);
		}
		if (theme.xjv() && Convert.ToInt32(values[0]) == Convert.ToInt32(bar.aomn))
		{
			FillMixedBar(Color.FromArgb(255, theme.xjx().Color), x, baseline, half, bar.aomn);
		}
		if (theme.xjz() && Convert.ToInt32(values[values.Length - 1]) == Convert.ToInt32(bar.aomn))
		{
			FillMixedBar(Color.FromArgb(255, theme.xkb().Color), x, baseline, half, bar.aomn);
		}
		if (theme.xkc() && bar.aomn < 0f)
		{
			FillMixedBar(Color.FromArgb(255, theme.xjy().Color), x, baseline, half, bar.aomn);
		}
	}

	/// <summary>
	/// Every bar here is the same height, starting at y 5; the value only chooses the colour.
	/// Unlike the other two paths, the xkc rule comes before the first and last rules here, and xjv
	/// and xjz compare against the opposite ends of values.
	/// </summary>
	private void DrawPositiveBar(BarSegment bar, float x, float half)
	{
		if (theme.xkh())
		{
			FillBar(Color.FromArgb(255, theme.xki().Color), x, 5f, half);
		}
		FillBar(Color.FromArgb(255, theme.xkj().Color), x, 5f, half);
		if (theme.xkc() && bar.aomn < 0f)
		{
			FillBar(Color.FromArgb(255, theme.xjy().Color), x, 5f, half);
		}
		if (theme.xkd() && bar.Equals(bars[0]))
		{
			FillBar(Color.FromArgb(255, theme.xkf().Color), x, 5f, half);
		}
		if (theme.xkg() && bar.Equals(bars[bars.Count - 1]))
		{
			FillBar(Color.FromArgb(255, theme.xke().Color), x, 5f, half);
		}
		if (theme.xjv() && Convert.ToInt32(values[values.Length - 1]) == Convert.ToInt32(bar.aomn))
		{
			FillBar(Color.FromArgb(255, theme.xjx().Color), x, 5f, half);
		}
		if (theme.xjz() && Convert.ToInt32(values[0]) == Convert.ToInt32(bar.aomn))
		{
			FillBar(Color.FromArgb(255, theme.xkb().Color), x, 5f, half);
		}
	}

	private void DrawNegativeBar(BarSegment bar, float x, float half)
	{
		// Bars start at y 4.5; FillNegativeBar gives positive values height half and others a
		// height equal to the value itself.
		float top = 4.5f;
		if (theme.xkh())
		{
			FillNegativeBar(Color.FromArgb(255, theme.xki().Color), x, top, half, bar.aomn);
		}
		FillNegativeBar(Color.FromArgb(255, theme.xkj().Color), x, top, half, bar.aomn);
		if (theme.xkd() && bar.Equals(bars[0]))
		{
			FillNegativeBar(Color.FromArgb(255, theme.xkf().Color), x, top, half, bar.aomn);
		}
		if (theme.xkg() && bar.Equals(bars[bars.Count - 1]))
		{
			FillNegativeBar(Color.FromArgb(255, theme.xke().Color), x, top, half, bar.aomn);
		}
		if (theme.xjv() && Convert.ToInt32(values[0]) == Convert.ToInt32(bar.aomn))
		{
			FillNegativeBar(Color.FromArgb(255, theme.xjx().Color), x, top, half, bar.aomn);
		}
		if (theme.xjz() && Convert.ToInt32(values[values.Length - 1]) == Convert.ToInt32(bar.aomn))
		{
			FillNegativeBar(Color.FromArgb(255, theme.xkb().Color), x, top, half, bar.aomn);
		}
		if (theme.xkc() && bar.aomn < 0f)
		{
			FillNegativeBar(Color.FromArgb(255, theme.xjy().Color), x, top, half, bar.aomn);
		}
	}

	private void FillMixedBar(Color color, float x, float baseline, float half, float value)
	{
		if (value > 0f)
		{
			FillBar(color, x, baseline, half);
		}
		else if (value != 0f)
		{
			FillBar(color, x, baseline - half, half);
		}
		else
		{
			// A zero value gives a zero-height rectangle, so nothing is visible.
			FillBar(color, x, baseline, value);
		}
	}

	private void FillNegativeBar(Color color, float x, float top, float half, float value)
	{
		if (value > 0f)
		{
			FillBar(color, x, top, half);
		}
		else
		{
			FillBar(color, x, top, value);
		}
	}

	private void FillBar(Color color, float x, float y, float barHeight)
	{
		context.FillRectangle(new SolidBrush(color), x, y, barWidth, barHeight);
	}

	public void Dispose()
	{
		Dispose7(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only an explicit Dispose frees the bitmap and calls context.Paint; the finalizer path just
	/// sets the flag, and the flag makes repeat calls do nothing.
	/// </summary>
	protected virtual void Dispose7(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			bitmap.Dispose();
			context.Paint();
		}
		disposed = true;
	}

	~BarChartRenderer()
	{
		Dispose7(false);
	}
}
