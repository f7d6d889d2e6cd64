/*
 * Turns an array of cells into a column chart drawn onto a caller-supplied bitmap through a
 * canvas. The constructor stores the sizes and calls LoadPoints, which reads each cell's numeric
 * value, sorts a copy, picks a mode, and builds one Rank per cell holding its horizontal centre
 * and a score measured from a mode-specific base. Render then lays out equal-width columns and
 * paints each in several colour layers chosen by flags on the sheet context. FillBar and
 * FillColumn do the rectangle fills, and Dispose releases the bitmap that Render returns.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartRenderer3 : IDisposable
{
	internal ChartRenderer3(SheetContext2 context, CellDescriptor[] cells, int width, int height, Bitmap bitmap, Canvas canvas)
	{
		this.context = context;
		// Subtracts the total gap width minus one side margin, the same 30% split that Render uses
		// for its layout.
		this.plotWidth = width - Convert.ToInt32(width * 0.3 - width * 0.3 / cells.Length * (cells.Length - 1));
		// Keeps 8 pixels of the height out of the value scale, matching the 4-pixel offsets used
		// when drawing.
		this.scaleHeight = height - 8;
		this.height = height;
		this.width = width;
		this.points = new ArrayList();
		this.values = new float[cells.Length];
		this.bitmap = bitmap;
		this.canvas = canvas;
		// Runs last because it reads width, values and points, which are set above.
		this.LoadPoints(cells);
	}

	private void LoadPoints(CellDescriptor[] cells)
	{
		int serCount = cells.Length;
		// The returned mode picks the branch below; for a mode none of the cases handle, points
		// stays empty and range stays 0.
		this.mode = SortHelpers.ClassifyRecords(cells);
		// Slot width for the Rank positions, e.g. width 300 with 3 cells gives 100 and centres 50,
		// 150 and 250.
		int nWidth = this.width / serCount;

		for (int index = 0; index < serCount; index++)
		{
			CellDescriptor thisCell = cells[index];
			// A cell whose text equals this literal contributes 0 to the sorted values instead of
			// being converted from its Tag.
			if (string.Equals(thisCell.ToString(), "0001-01-01", StringComparison.InvariantCultureIgnoreCase))
			{
				this.values[index] = 0f;
			}
			else
			{
				this.values[index] = Convert.ToSingle(thisCell.Tag);
			}
		}
		// The sorted copy supplies the extremes used for range, base and the highlight checks,
		// while scores still come from cells in their original order.
		SortHelpers.SortFloats(this.values);

		switch (this.mode)
		{
		case CalcMode3.Mixed:
			this.range = this.values[0] - this.values[this.values.Length - 1];
			for (int n = 1; n <= serCount; n++)
			{
				Rank point = new Rank();
				point.Position = Convert.ToSingle(nWidth * n - nWidth / 2);
				if (SortHelpers.IsKnownToken(cells[n - 1]))
				{
					point.Score = Convert.ToSingle(cells[n - 1].Tag);
				}
				else
				{
					// A cell that IsKnownToken rejects gets a fixed score of 1 rather than its
					// Tag.
					point.Score = 1f;
				}
				this.points.Add(point);
			}
			break;
		case CalcMode3.Positive:
			// The difference is rounded to an int before being stored, so range here is a whole
			// number.
			this.range = Convert.ToInt32(this.values[this.values.Length - 1] - this.values[0]);
			this.baseValue = this.values[0];
			for (int i = 1; i <= serCount; i++)
			{
				Rank point = new Rank();
				point.Position = Convert.ToSingle(nWidth * i - nWidth / 2);
				if (SortHelpers.IsKnownToken(cells[i - 1]))
				{
					// Scores are offsets from the first sorted value, so that value's cell scores
					// 0.
					point.Score = Convert.ToSingle(cells[i - 1].Tag) - this.values[0];
				}
				else
				{
					point.Score = 1f;
				}
				this.points.Add(point);
			}
			break;
		case CalcMode3.Negative:
			this.range = this.values[0] - this.values[serCount - 1];
			this.baseValue = this.values[serCount - 1];
			for (int e = 1; e <= serCount; e++)
			{
				Rank point = new Rank();
				point.Position = Convert.ToSingle(nWidth * e - nWidth / 2);
				if (SortHelpers.IsKnownToken(cells[e - 1]))
				{
					point.Score = Convert.ToSingle(cells[e - 1].Tag) - this.values[serCount - 1];
				}
				else
				{
					point.Score = 1f;
				}
				this.points.Add(point);
			}
			break;
		}
	}

	internal Bitmap Render()
	{
		float d = 0f;
		this.canvas.SetSmoothingMode(SmoothingMode.HighQuality);
		switch (this.mode)
		{
		case CalcMode3.Mixed:
		case CalcMode3.Negative:
			this.canvas.RotateTransform(180f);
			this.canvas.TranslateTransform(0f, 0f);
			this.canvas.ScaleTransform(-1f, 1f);
			this.canvas.TranslateTransform(0f, (-this.height));
			// Baseline from the last sorted value, e.g. scaleHeight 200, last value -50 and range
			// 200 give |200*-50/200| + 4 = 54.
			d = Math.Abs(this.scaleHeight * this.values[this.values.Length - 1] / this.range) + 4f;
			break;
		case CalcMode3.Positive:
			this.canvas.TranslateTransform(0f, 0f);
			d = Math.Abs(this.scaleHeight * this.values[this.values.Length - 1] / this.range) + 4f;
			break;
		}

		// Side margin: width 300 with 3 points gives (90 - 60) / 2 = 15, with columns 70 wide
		// (ntemp) and gaps 30, so columns start at 15, 115 and 215.
		float singleInt = Convert.ToSingle((this.width * 0.3 - this.width * 0.3 / this.points.Count * (this.points.Count - 1)) / 2.0);
		float ntemp = Convert.ToSingle(this.width * 0.7 / this.points.Count);
		float gapWidth = Convert.ToSingle(this.width * 0.3 / this.points.Count);
		int pointIndex = 0;
		foreach (Rank current in this.points)
		{
			float left = singleInt + (gapWidth + ntemp) * pointIndex;
			float barHeight;
			switch (this.mode)
			{
			case CalcMode3.Mixed:
				// Each later fill for the same point paints over the earlier ones, so the last
				// condition that matches decides the visible colour.
				barHeight = Math.Abs(this.scaleHeight * (current.Score / this.range));
				if (this.context.GetHasGradient())
				{
					this.FillBar(Color.FromArgb(255, this.context.GetTextColor().Color), current, left, ntemp, d, ref barHeight);
				}
				this.FillBar(Color.FromArgb(255, this.context.GetShadowColor().Color), current, left, ntemp, d, ref barHeight);
				if (this.context.GetHasBorder() && current.Equals(this.points[0]))
				{
					this.FillBar(Color.FromArgb(255, this.context.GetPatternColor().Color), current, left, ntemp, d, ref barHeight);
				}
				if (this.context.GetHasPattern() && current.Equals(this.points[this.points.Count - 1]))
				{
					this.FillBar(Color.FromArgb(255, this.context.GetGradientColor().Color), current, left, ntemp, d, ref barHeight);
				}
				// The score is rounded before comparing, so a score of 9.6 matches a first sorted
				// value of 10.
				if (this.context.GetIsLocked() && Convert.ToSingle(this.values[0]) == Convert.ToInt32(current.Score))
				{
					this.FillBar(Color.FromArgb(255, this.context.GetBackgroundColor().Color), current, left, ntemp, d, ref barHeight);
				}
				if (this.context.GetHasBackground() && Convert.ToSingle(this.values[this.values.Length - 1]) == Convert.ToInt32(current.Score))
				{
					this.FillBar(Color.FromArgb(255, this.context.GetFontColor().Color), current, left, ntemp, d, ref barHeight);
				}
				if (this.context.GetHasFontColor() && current.Score < 0f)
				{
					this.FillBar(Color.FromArgb(255, this.context.GetBorderColor().Color), current, left, ntemp, d, ref barHeight);
				}
				break;
			case CalcMode3.Positive:
				// The added 1 keeps a zero score visible as a 1-pixel column.
				barHeight = Math.Abs(this.scaleHeight * current.Score / this.range + 1f);
				if (this.context.GetHasGradient())
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetTextColor().Color), left, 4f, ntemp, barHeight);
				}
				this.FillColumn(Color.FromArgb(255, this.context.GetShadowColor().Color), left, 4f, ntemp, barHeight);
				if (this.context.GetHasFontColor() && current.Score < 0f)
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetBorderColor().Color), left, 4f, ntemp, barHeight);
				}
				if (this.context.GetHasBorder() && current.Equals(this.points[0]))
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetPatternColor().Color), left, 4f, ntemp, barHeight);
				}
				// values[0] minus baseValue is 0 in this mode, so this layer hits points whose
				// score rounds to 0.
				if (this.context.GetIsLocked() && Convert.ToInt32(this.values[0] - this.baseValue) == Convert.ToInt32(current.Score))
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetBackgroundColor().Color), left, 4f, ntemp, barHeight);
				}
				if (this.context.GetHasPattern() && current.Equals(this.points[this.points.Count - 1]))
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetGradientColor().Color), left, 4f, ntemp, barHeight);
				}
				if (this.context.GetHasBackground() && Convert.ToInt32(this.values[this.values.Length - 1] - this.baseValue) == Convert.ToInt32(current.Score))
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetFontColor().Color), left, 4f, ntemp, barHeight);
				}
				break;
			case CalcMode3.Negative:
				barHeight = Math.Abs(this.scaleHeight * current.Score / this.range + 1f);
				if (this.context.GetHasGradient())
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetTextColor().Color), left, 0f, ntemp, barHeight);
				}
				this.FillColumn(Color.FromArgb(255, this.context.GetShadowColor().Color), left, 4f, ntemp, barHeight);
				if (this.context.GetHasBorder() && current.Equals(this.points[0]))
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetPatternColor().Color), left, 4f, ntemp, barHeight);
				}
				if (this.context.GetHasPattern() && current.Equals(this.points[this.points.Count - 1]))
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetGradientColor().Color), left, 4f, ntemp, barHeight);
				}
				if (this.context.GetIsLocked() && Convert.ToInt32(this.values[0] - this.baseValue) == Convert.ToInt32(current.Score))
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetBackgroundColor().Color), left, 4f, ntemp, barHeight);
				}
				if (this.context.GetHasBackground() && Convert.ToInt32(this.values[this.values.Length - 1] - this.baseValue) == Convert.ToInt32(current.Score))
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetFontColor().Color), left, 4f, ntemp, barHeight);
				}
				if (this.context.GetHasFontColor() && current.Score < 0f)
				{
					this.FillColumn(Color.FromArgb(255, this.context.GetBorderColor().Color), left, 4f, ntemp, barHeight);
				}
				break;
			}
			pointIndex++;
		}

		// The baseline line is drawn only in Mixed mode, at the same d the bars grow from.
		if (this.context.GetHasLine() && this.mode == CalcMode3.Mixed)
		{
			Pen zeroPen = new Pen(Color.FromArgb(255, this.context.GetLineColor().Color), 0.5f);
			this.canvas.DrawLine(zeroPen, 0f, d, this.width, d);
			zeroPen.Dispose();
		}
		this.context.GetHasShadow();
		return this.bitmap;
	}

	/// <summary>
	/// A non-negative score fills downward from the baseline by barHeight; a negative one
	/// recomputes the height from the score and fills the span ending at the baseline. Writing
	/// barHeight back through ref passes that height to the caller's next fill for the same point.
	/// </summary>
	private void FillBar(Color color, Rank current, float left, float barWidth, float baseline, ref float barHeight)
	{
		if (current.Score >= 0f)
		{
			this.canvas.FillRectangle(new SolidBrush(color), left, baseline, barWidth, barHeight);
		}
		else
		{
			barHeight = Math.Abs(this.scaleHeight * current.Score / this.range);
			this.canvas.FillRectangle(new SolidBrush(color), left, baseline - barHeight, barWidth, Math.Abs(barHeight));
		}
	}

	/// <summary>
	/// Draws a plain rectangle at a fixed top offset, with no baseline or sign handling.
	/// </summary>
	private void FillColumn(Color color, float left, float top, float barWidth, float barHeight)
	{
		this.canvas.FillRectangle(new SolidBrush(color), left, top, barWidth, barHeight);
	}

	public void Dispose()
	{
		this.Dispose17(true);
		System.GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only an explicit Dispose reaches the managed cleanup; the finalizer path just sets the flag.
	/// The bitmap released here is the one Render returns, so callers must finish with it before
	/// disposing.
	/// </summary>
	protected virtual void Dispose17(bool disposing)
	{
		if (!this.disposed)
		{
			if (disposing)
			{
				this.bitmap.Dispose();
				this.canvas.Paint();
			}
			this.disposed = true;
		}
	}

	~ChartRenderer3()
	{
		this.Dispose17(false);
	}

	private SheetContext2 context;

	private Bitmap bitmap;

	private Canvas canvas;

	private int plotWidth;

	/// <summary>
	/// Pixel height that the full value range maps onto.
	/// </summary>
	private int scaleHeight;

	private int height;

	private int width;

	/// <summary>
	/// Rank entries in original cell order, one per cell.
	/// </summary>
	private ArrayList points;

	private float[] values;

	private bool disposed;

	private CalcMode3 mode;

	/// <summary>
	/// Spread between the sorted extremes used to scale scores into pixels.
	/// </summary>
	private float range;

	/// <summary>
	/// Value subtracted from each Tag in the Positive and Negative modes.
	/// </summary>
	private float baseValue;
}
