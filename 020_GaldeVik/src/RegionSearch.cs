/*
 * Looks for a small pattern of three module-sized runs inside a window. Locate scans horizontal
 * lines outward from the window's middle row. Each candidate is confirmed by a vertical Scan up
 * and down, which yields a centre point or (−1,−1).
 */
using System.Drawing;

internal class RegionSearch
{
	private LuminanceImage image;

	private int left;

	private int top;

	private int width;

	private int height;

	private float moduleSize;

	internal RegionSearch(LuminanceImage image, int left, int top, int width, int height, float moduleSize)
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
		int startX = left;
		int rows = height;
		int centerY = top + (rows >> 1);
		for (int attempt = 0; attempt < rows; attempt++)
		{
			// The offsets run 0, −1, 1, −2, 2 and so on, so rows nearest the centre are tried
			// first.
			int offset = ((attempt & 1) == 0) ? (attempt + 1 >> 1) : (-(attempt + 1 >> 1));
			int y = centerY + offset;
			ShapeElement element = new ShapeElement(startX, y, startX + width, y, image, (ScanOptions2)null, (Border)null);
			int threshold = element.GetValue();
			RunList runs = element.ComputeRow(threshold);
			for (int i = 0; i < runs.Count - 2; i++)
			{
				float tolerance = moduleSize / 2f;
				// Three consecutive runs each within moduleSize/2 of moduleSize qualify, provided
				// any neighbouring runs are longer than the tolerance. Example: with moduleSize 4,
				// the runs [10,4,5,3,9] match at i = 1.
				bool candidate = System.Math.Abs(runs.GetItem(i) - moduleSize) < tolerance && System.Math.Abs(runs.GetItem(i + 1) - moduleSize) < tolerance && System.Math.Abs(runs.GetItem(i + 2) - moduleSize) < tolerance;
				if (candidate && i > 0)
				{
					candidate = runs.GetItem(i - 1) > tolerance;
				}
				if (candidate && i < runs.Count - 3)
				{
					candidate = runs.GetItem(i + 3) > tolerance;
				}
				if (!candidate)
				{
					continue;
				}
				// The start sits at the window's left edge plus all earlier runs. In the example
				// that is left+10, so x is left+16.
				int start = startX;
				for (int k = 0; k < i; k++)
				{
					start += runs.GetItem(k);
				}
				int end = start + runs.GetItem(i) + runs.GetItem(i + 1) + runs.GetItem(i + 2);
				int x = (int)((end + start) / 2f + 0.5f);
				int[] above = Scan(x, y, threshold, -1);
				int[] below = Scan(x, y, threshold, 1);
				bool matches = System.Math.Abs(above[1] - moduleSize) < tolerance && System.Math.Abs(below[1] - moduleSize) < tolerance;
				// Both vertical scans count the pixel at y, so 1 is subtracted from the combined
				// central run.
				matches = matches && System.Math.Abs(above[0] + below[0] - 1 - moduleSize) < tolerance;
				matches = matches && above[2] > tolerance && below[2] > tolerance;
				if (matches)
				{
					int upperEdge = y - above[0] - above[1];
					int lowerEdge = y + below[0] + below[1];
					int centerRow = (int)((lowerEdge + upperEdge) / 2f + 0.5f);
					return new PointF(x, centerRow);
				}
			}
		}
		return new PointF(-1f, -1f);
	}

	private int[] Scan(int x, int y, int threshold, int step)
	{
		bool current = IsDark(image, x, y, threshold);
		int[] runs = new int[3];
		int index = 0;
		// The starting pixel counts as the first pixel of run 0. Runs that are never reached stay
		// 0, which fails the later "greater than tolerance" test.
		runs[0] = 1;
		// Stops at the first or last row, so a scan reaching the image edge returns short runs.
		while ((step < 0 ? y > 0 : y < image.Height() - 1) && index < 3)
		{
			y += step;
			bool dark = IsDark(image, x, y, threshold);
			if (dark != current)
			{
				index++;
				current = dark;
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

	private static bool IsDark(LuminanceImage image, int x, int y, int threshold)
	{
		byte value = image.GetPixel(x, y);
		// A pixel darker than the threshold counts as dark, and one equal to it counts as light.
		return value < threshold;
	}
}
