/*
 * Traces the filled pixels of an image into outline polygons placed in a target rectangle. If the
 * ImageLoader check passes, TraceIntoRect returns the rectangle itself as the only outline.
 * Otherwise it loads the image, traces it, and scales and moves each outline from image size to
 * the rectangle. TraceOutline records the first and last filled column of each row. Each vertical
 * band of non-empty rows becomes one outline: the right edge is walked upward, then the left edge
 * downward. If the grid check fails, the whole image frame is returned instead.
 */
using System.Drawing;

internal class PictureFactory
{
	private const int NoPixel = -1;

	private float imageWidth;

	private float imageHeight;

	internal static ChainResult TraceIntoRect(byte[] A_0, RectangleF A_1)
	{
		if (ImageLoader.__nd4735e3a265e16eee03f5971(A_0))
		{
			return new ChainResult(new PageContent(A_1));
		}
		PictureFactory factory = new PictureFactory();
		ChainResult result = factory.TraceImage(A_0);
		if (result.pge() == 0)
		{
			return new ChainResult();
		}
		// These sizes are only set once TraceImage has run.
		float num = factory.imageWidth;
		float num2 = factory.imageHeight;
		// Transforms only when the size or position differs and neither image side is zero, so there is no
		// division by zero. For example, a 100x50 image in a 200x100 rect is scaled by 2 on both
		// axes, then moved to (X, Y).
		if ((A_1.Width != num || A_1.Height != num2 || A_1.X != 0f || A_1.Y != 0f) && num != 0f && num2 != 0f && A_1 != RectangleF.Empty)
		{
			TransformMatrix matrix = new TransformMatrix();
			matrix.Scale(A_1.Width / num, A_1.Height / num2);
			matrix.Translate(A_1.X, A_1.Y);
			for (int i = 0; i < result.pge(); i++)
			{
				result.pge(i).rrf(matrix);
			}
		}
		return result;
	}

	private ChainResult TraceImage(byte[] A_0)
	{
		ChainResult result;
		using (ImageLoader2 loader = new ImageLoader2(A_0))
		{
			PixelGrid grid = loader.__nb17ef6d19c7a5b1ee83b907c();
			result = TraceOutline(grid, loader.__n4523540f1504cd17100c4835(), loader.__n4a44dc15364204a80fe80e90());
			// The size is read inside the using block, before the loader is disposed.
			imageWidth = loader.__n4523540f1504cd17100c4835();
			imageHeight = loader.__n4a44dc15364204a80fe80e90();
		}
		return result;
	}

	private static ChainResult TraceOutline(PixelGrid A_0, int A_1, int A_2)
	{
		if (!A_0.__n7902699be42c8a8e46fbbb45())
		{
			return new ChainResult(new PageContent(new PointF[4]
			{
				new PointF(0f, 0f),
				new PointF(A_1, 0f),
				new PointF(A_1, A_2),
				new PointF(0f, A_2)
			}));
		}
		// Both arrays are indexed by row, and -1 marks a row with no filled pixel.
		int[] leftEdges = new int[A_2];
		int[] rightEdges = new int[A_2];
		FindEdges(A_0, A_1, A_2, leftEdges, rightEdges);
		ChainResult result = new ChainResult();
		PageContent outline = new PageContent();
		int end = A_2;
		bool inside = false;
		// Example: rows 5 to 8 filled and row 4 empty. The right points go in at y = 8, 7, 6, 5.
		// Row 4 then closes the band: end is 9, and left points are added for rows 5 to 8, with
		// the empty row 4 skipped.
		for (int num = A_2 - 1; num >= 0; num--)
		{
			if (rightEdges[num] == -1)
			{
				if (!inside)
				{
					continue;
				}
				inside = false;
				AppendLeftEdge(outline, leftEdges, num, end);
				result.pge(outline);
				outline = new PageContent();
			}
			else
			{
				AddPoint(outline, new PointF(rightEdges[num], num));
				if (!inside)
				{
					end = num + 1;
				}
				inside = true;
				// Row 0 is the last row, so no empty row follows to close the band; its left edge
				// is added here.
				if (num == 0)
				{
					AppendLeftEdge(outline, leftEdges, num, end);
				}
			}
		}
		// Only an outline still open at row 0 is non-empty here, because outlines closed earlier
		// were already replaced.
		if (outline.rrh() > 0)
		{
			result.pge(outline);
		}
		return result;
	}

	private static void AppendLeftEdge(PageContent A_0, int[] A_1, int A_2, int A_3)
	{
		for (int i = A_2; i < A_3; i++)
		{
			if (A_1[i] != -1)
			{
				AddPoint(A_0, new PointF(A_1[i], i));
			}
		}
	}

	private static void FindEdges(PixelGrid A_0, int A_1, int A_2, int[] A_3, int[] A_4)
	{
		for (int i = 0; i < A_2; i++)
		{
			A_3[i] = FindFirstFilled(i, A_1, A_0);
			if (A_3[i] == -1)
			{
				A_4[i] = -1;
			}
			else
			{
				A_4[i] = FindLastFilled(i, A_1, A_0);
			}
		}
	}

	private static int FindFirstFilled(int A_0, int A_1, PixelGrid A_2)
	{
		for (int i = 0; i < A_1; i++)
		{
			// The grid is row-major, so the index is row * width + column; any non-zero value
			// counts as filled.
			if (A_2.__n2c624232cdd221771294dfbb()[A_0 * A_1 + i] != 0)
			{
				return i;
			}
		}
		return -1;
	}

	private static int FindLastFilled(int A_0, int A_1, PixelGrid A_2)
	{
		for (int num = A_1 - 1; num > -1; num--)
		{
			if (A_2.__n2c624232cdd221771294dfbb()[A_0 * A_1 + num] != 0)
			{
				return num;
			}
		}
		return -1;
	}

	private static void AddPoint(PageContent A_0, PointF A_1)
	{
		// Collapses straight vertical edges. If the last two points and the new one share X, the
		// last point is replaced. Example: (5,8), (5,7) plus (5,6) becomes (5,8), (5,6).
		int num = A_0.rrh();
		if (num >= 2)
		{
			PointF intersectionPoint = A_0.rrg(num - 2).ypm();
			PointF intersectionPoint2 = A_0.rrg(num - 1).ypm();
			if (intersectionPoint2.X == A_1.X && intersectionPoint.X == intersectionPoint2.X)
			{
				A_0.rrg(num - 1, new Vertex(A_1));
			}
			else
			{
				A_0.rrg(A_1);
			}
		}
		else
		{
			A_0.rrg(A_1);
		}
	}
}
