/*
 * Turns a row of cell records into a bar chart drawn on a supplied canvas, and returns the bitmap
 * passed in with that canvas. The constructor lays out bars evenly across the width, then
 * BuildRanks converts each record's Tag into a sorted value array and a list of positioned ranks
 * kept in record order. Render fills rectangles per rank, stacking opaque color layers chosen by
 * context flags and by the mode SortHelpers assigns, and may draw a baseline. Dispose releases
 * that bitmap, so the image from Render must be used first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BarChartRenderer2 : IDisposable
{
	private SheetContext2 context;
	private Bitmap bitmap;
	private Canvas canvas;
	private CalcMode3 mode;
	private int barAreaWidth;
	private int barHeight;
	private int height;
	private int width;
	/// <summary>
	/// Bars share 70% of the width and gaps 30%, split evenly per record; margin is what remains at
	/// each side after count−1 gaps.
	/// </summary>
	private float gap;
	private float margin;
	private float barWidth;
	private ArrayList ranks = new ArrayList();
	/// <summary>
	/// Sorted by SortHelpers.SortFloats; Render reads only its two ends to pick out extreme bars.
	/// </summary>
	private float[] values;
	private bool disposed;
	private float firstValue;

	/// <summary>
	/// Layout for width 100 and four records: barWidth 17.5, gap 7.5, margin (30 − 22.5)/2 = 3.75,
	/// so bars start at 3.75, 28.75, 53.75 and 78.75 and the last ends at 96.25, leaving 3.75 on
	/// the right too.
	/// </summary>
	internal BarChartRenderer2(SheetContext2 context, CellDescriptor[] records, int width, int height, Bitmap bitmap, Canvas canvas)
	{
		int count = records.Length;
		this.context = context;
		barAreaWidth = width - Convert.ToInt32((double)width * 0.3 - (double)width * 0.3 / (double)count * (double)(count - 1));
		barHeight = height - 8;
		this.height = height;
		this.width = width;
		values = new float[count];
		this.bitmap = bitmap;
		barWidth = (float)this.width * 0.7f / (float)count;
		gap = (float)this.width * 0.3f / (float)count;
		margin = Convert.ToSingle(((float)this.width * 0.3f - (float)this.width * 0.3f / (float)count * (float)(count - 1)) / 2f);
		this.canvas = canvas;
		BuildRanks(records);
	}

	/// <summary>
	/// Fills values from every record and sorts them, then builds one rank per record; for a mode
	/// outside the three handled ones ranks stays empty and Render draws no bars.
	/// </summary>
	private void BuildRanks(CellDescriptor[] records)
	{
		mode = SortHelpers.ClassifyRecords(records);
		int count = records.Length;
		CellDescriptor record = null;
		for (int i = 0; i < count; i++)
		{
			record = records[i];
			string str = "\0\0\0\0";
			// A record whose text equals the string built here from a fixed input counts as zero
			// instead of having its Tag converted.
			if (string.Equals(record.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(str, 3), StringComparison.InvariantCultureIgnoreCase))
			{
				values[i] = 0f;
			}
			else
			{
				values[i] = Convert.ToSingle(record.Tag);
			}
		}
		// Only values is sorted; ranks still follow record order, while values[0] and the last
		// entry give the extremes.
		SortHelpers.SortFloats(values);
		switch (mode)
		{
		case CalcMode3.Undefined:
			// Convert.ToInt32 rounds, so 2.5 becomes 2; with no records this index throws.
			firstValue = Convert.ToInt32(values[0]);
			break;
		case CalcMode3.Bottom:
		case CalcMode3.Top:
			break;
		default:
			return;
		}
		for (int j = 1; j <= count; j++)
		{
			Rank item = new Rank();
			item.Position = margin + (gap + barWidth) * (j - 1);
			// A different test from the one used for values: records SortHelpers does not
			// recognise get score 1 and so draw as positive bars.
			if (SortHelpers.IsKnownToken(records[j - 1]))
			{
				item.Score = Convert.ToSingle(records[j - 1].Tag);
			}
			else
			{
				item.Score = 1f;
			}
			ranks.Add(item);
		}
	}

	/// <summary>
	/// Every fill uses alpha 255 over the same rectangle as earlier fills for that rank, so when
	/// several conditions match, the last matching layer is the color that shows.
	/// </summary>
	internal Bitmap Render()
	{
		float offset = 0f;
		float half = 0f;
		float inset = 0f;
		canvas.SetSmoothingMode(SmoothingMode.HighQuality);
		// Undefined and Bottom modes rotate, mirror and shift the canvas by the height before
		// drawing; Top mode draws in the canvas's current coordinates.
		switch (mode)
		{
		case CalcMode3.Undefined:
		case CalcMode3.Bottom:
			canvas.RotateTransform(180f);
			canvas.TranslateTransform(0f, 0f);
			canvas.ScaleTransform(-1f, 1f);
			canvas.TranslateTransform(0f, (-height));
			break;
		}
		foreach (Rank item in ranks)
		{
			float x = item.Position;
			// Integer division: height 50 gives barHeight 42 and half 21.
			half = (barHeight / 2);
			switch (mode)
			{
			case CalcMode3.Undefined:
			{
				// Baseline at half plus 4, e.g. 25 for half 21. A positive score fills half below
				// the baseline, a negative one the half above it, and zero gives a zero-height
				// rectangle.
				offset = Math.Abs(half) + 4f;
				Color color;
				if (context.GetHasGradient())
				{
					color = Color.FromArgb(255, context.GetTextColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, half);
					}
					else if (item.Score != 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset - half, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, item.Score);
					}
				}
				color = Color.FromArgb(255, context.GetShadowColor().Color);
				if (item.Score > 0f)
				{
					canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, half);
				}
				else if (item.Score != 0f)
				{
					canvas.FillRectangle(new SolidBrush(color), x, offset - half, barWidth, half);
				}
				else
				{
					canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, item.Score);
				}
				if (context.GetHasBorder() && item.Equals(ranks[0]))
				{
					color = Color.FromArgb(255, context.GetPatternColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, half);
					}
					else if (item.Score != 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset - half, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, item.Score);
					}
				}
				if (context.GetHasPattern() && item.Equals(ranks[ranks.Count - 1]))
				{
					color = Color.FromArgb(255, context.GetGradientColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, half);
					}
					else if (item.Score != 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset - half, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, item.Score);
					}
				}
				// Scores match the sorted ends after rounding to integers, so a score of 2.4
				// matches an end of 1.6, both becoming 2, and several bars can match.
				if (context.GetIsLocked() && Convert.ToInt32(values[0]) == Convert.ToInt32(item.Score))
				{
					color = Color.FromArgb(255, context.GetBackgroundColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, half);
					}
					else if (item.Score != 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset - half, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, item.Score);
					}
				}
				if (context.GetHasBackground() && Convert.ToInt32(values[values.Length - 1]) == Convert.ToInt32(item.Score))
				{
					color = Color.FromArgb(255, context.GetFontColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, half);
					}
					else if (item.Score != 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset - half, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, item.Score);
					}
				}
				// Last layer in this mode, so with the flag set, negative bars show the border
				// color over every other layer.
				if (context.GetHasFontColor() && item.Score < 0f)
				{
					color = Color.FromArgb(255, context.GetBorderColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, half);
					}
					else if (item.Score != 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset - half, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, offset, barWidth, item.Score);
					}
				}
				break;
			}
			// Score does not size bars here: each is half tall from y 5, and only the color layers
			// vary.
			case CalcMode3.Bottom:
			{
				Color color;
				if (context.GetHasGradient())
				{
					color = Color.FromArgb(255, context.GetTextColor().Color);
					canvas.FillRectangle(new SolidBrush(color), x, 5f, barWidth, half);
				}
				color = Color.FromArgb(255, context.GetShadowColor().Color);
				canvas.FillRectangle(new SolidBrush(color), x, 5f, barWidth, half);
				// Here the negative-score layer comes before the first, last and extreme layers,
				// so those cover it.
				if (context.GetHasFontColor() && item.Score < 0f)
				{
					color = Color.FromArgb(255, context.GetBorderColor().Color);
					canvas.FillRectangle(new SolidBrush(color), x, 5f, barWidth, half);
				}
				if (context.GetHasBorder() && item.Equals(ranks[0]))
				{
					color = Color.FromArgb(255, context.GetPatternColor().Color);
					canvas.FillRectangle(new SolidBrush(color), x, 5f, barWidth, half);
				}
				if (context.GetHasPattern() && item.Equals(ranks[ranks.Count - 1]))
				{
					color = Color.FromArgb(255, context.GetGradientColor().Color);
					canvas.FillRectangle(new SolidBrush(color), x, 5f, barWidth, half);
				}
				// Unlike the other two modes, the locked and background layers here use the
				// opposite ends of the sorted values.
				if (context.GetIsLocked() && Convert.ToInt32(values[values.Length - 1]) == Convert.ToInt32(item.Score))
				{
					color = Color.FromArgb(255, context.GetBackgroundColor().Color);
					canvas.FillRectangle(new SolidBrush(color), x, 5f, barWidth, half);
				}
				if (context.GetHasBackground() && Convert.ToInt32(values[0]) == Convert.ToInt32(item.Score))
				{
					color = Color.FromArgb(255, context.GetFontColor().Color);
					canvas.FillRectangle(new SolidBrush(color), x, 5f, barWidth, half);
				}
				break;
			}
			case CalcMode3.Top:
			{
				// Any score that is not positive, zero included, is passed straight through as the
				// rectangle height.
				inset = 4.5f;
				Color color;
				if (context.GetHasGradient())
				{
					color = Color.FromArgb(255, context.GetTextColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, item.Score);
					}
				}
				color = Color.FromArgb(255, context.GetShadowColor().Color);
				if (item.Score > 0f)
				{
					canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, half);
				}
				else
				{
					canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, item.Score);
				}
				if (context.GetHasBorder() && item.Equals(ranks[0]))
				{
					color = Color.FromArgb(255, context.GetPatternColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, item.Score);
					}
				}
				if (context.GetHasPattern() && item.Equals(ranks[ranks.Count - 1]))
				{
					color = Color.FromArgb(255, context.GetGradientColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, item.Score);
					}
				}
				if (context.GetIsLocked() && Convert.ToInt32(values[0]) == Convert.ToInt32(item.Score))
				{
					color = Color.FromArgb(255, context.GetBackgroundColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, item.Score);
					}
				}
				if (context.GetHasBackground() && Convert.ToInt32(values[values.Length - 1]) == Convert.ToInt32(item.Score))
				{
					color = Color.FromArgb(255, context.GetFontColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, item.Score);
					}
				}
				if (context.GetHasFontColor() && item.Score < 0f)
				{
					color = Color.FromArgb(255, context.GetBorderColor().Color);
					if (item.Score > 0f)
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, half);
					}
					else
					{
						canvas.FillRectangle(new SolidBrush(color), x, inset, barWidth, item.Score);
					}
				}
				break;
			}
			}
		}
		// Drawn at the same y as the Undefined-mode baseline, across the full width.
		if (context.GetHasLine())
		{
			Pen pen = new Pen(Color.FromArgb(255, context.GetLineColor().Color), 0.5f);
			canvas.DrawLine(pen, 0f, (float)(barHeight / 2) + 4f, (float)width, (float)(barHeight / 2) + 4f);
			pen.Dispose();
		}
		context.GetHasShadow();
		// The constructor's bitmap, not a copy; disposing the renderer disposes this same object.
		return bitmap;
	}

	public void Dispose()
	{
		Dispose18(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Runs once; later calls return early. Only an explicit Dispose touches the bitmap and canvas,
	/// as a finalizer must not use other managed objects.
	/// </summary>
	protected virtual void Dispose18(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			bitmap.Dispose();
			canvas.Paint();
		}
		disposed = true;
	}

	~BarChartRenderer2()
	{
		Dispose18(false);
	}
}
