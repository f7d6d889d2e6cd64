/*
 * Searches a rectangle of an image for three adjacent runs, each about one module long, and
 * returns their center. Locate scans horizontal rows outward from the middle row. For each
 * matching triple it checks the middle column vertically with MeasureRuns. The first point passing
 * both tests is returned; otherwise the result is (-1, -1).
 */
using System;
using System.Drawing;

internal class EdgeLocator : object
{
	private sprᤠ image;

	private int left;

	private int top;

	private int width;

	private int height;

	private float moduleSize;

	internal EdgeLocator(sprᤠ image, int left, int top, int width, int height, float moduleSize)
	{
		this.image = image;
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		this.moduleSize = moduleSize;
	}

	internal PointF Locate()
	{
		int centerRow = top + (height >> 1);
		for (int attempt = 0; attempt < height; attempt++)
		{
			// Offsets alternate 0, -1, +1, -2, +2, so rows nearest the center are tried first.
			int offset = ((attempt & 1) == 0) ? (attempt + 1 >> 1) : -(attempt + 1 >> 1);
			int row = centerRow + offset;
			ShapeElement line = new ShapeElement(left, row, left + width, row, image, null, null);
			int threshold = line.GetValue();
			sprᤸ runs = line.ComputeRow(threshold);
			for (int index = 0; index < runs.Count - 2; index++)
			{
				float halfModule = moduleSize / 2f;
				// A run counts as one module when it lies within half a module of the module size.
				bool found = Math.Abs(runs.ᜀ(index) - moduleSize) < halfModule
					&& Math.Abs(runs.ᜀ(index + 1) - moduleSize) < halfModule
					&& Math.Abs(runs.ᜀ(index + 2) - moduleSize) < halfModule;
				// Runs on either side of the triple, when present, must each be longer than half a
				// module.
				if (found && index > 0)
				{
					found = runs.ᜀ(index - 1) > halfModule;
				}
				if (found && index < runs.Count - 3)
				{
					found = runs.ᜀ(index + 3) > halfModule;
				}
				if (!found)
				{
					continue;
				}
				int start = left;
				for (int i = 0; i < index; i++)
				{
					start += runs.ᜀ(i);
				}
				int end = start + runs.ᜀ(index) + runs.ᜀ(index + 1) + runs.ᜀ(index + 2);
				// The column is the triple's midpoint, rounded; for example, start 10 and end 19
				// give 15.
				int column = (int)((end + start) / 2f + 0.5f);
				int[] above = MeasureRuns(column, row, threshold, -1);
				int[] below = MeasureRuns(column, row, threshold, 1);
				// Both scans count the starting pixel in their first run, so the center run is
				// above[0] + below[0] - 1 long.
				bool verified = Math.Abs(above[1] - moduleSize) < halfModule
					&& Math.Abs(below[1] - moduleSize) < halfModule
					&& Math.Abs(above[0] + below[0] - 1 - moduleSize) < halfModule
					&& above[2] > halfModule
					&& below[2] > halfModule;
				if (verified)
				{
					int topEdge = row - above[0] - above[1];
					int bottomEdge = row + below[0] + below[1];
					int centerY = (int)((bottomEdge + topEdge) / 2f + 0.5f);
					return new PointF((float)column, (float)centerY);
				}
			}
		}
		return new PointF(-1f, -1f);
	}

	/// <summary>
	/// Returns the length of the run holding the start pixel and of the next two runs along the
	/// column. Scanning stops at the image's vertical edge, leaving unreached runs at 0.
	/// </summary>
	private int[] MeasureRuns(int x, int y, int threshold, int step)
	{
		bool current = IsDark(image, x, y, threshold);
		int[] runs = new int[3];
		int index = 0;
		runs[0] = 1;
		while (index < 3 && step != 0)
		{
			bool inside = (step < 0) ? (y > 0) : (y < image.ᜈ() - 1);
			if (!inside)
			{
				break;
			}
			y += step;
			bool next = IsDark(image, x, y, threshold);
			if (next != current)
			{
				index++;
				current = next;
				if (index < 3)
				{
					runs[index] = 1;
				}
			}
			else
			{
				runs[index]++;
			}
		}
		return runs;
	}

	private static bool IsDark(sprᤠ image, int x, int y, int threshold)
	{
		return image.ᜀ(x, y) < threshold;
	}
}
