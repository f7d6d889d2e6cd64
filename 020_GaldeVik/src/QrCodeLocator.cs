/*
 * Builds a symbol's geometry from three finder edges. The constructor reorders the shared EdgeList
 * in place, then derives module size, dimension and version in that order, because each step needs
 * the one before it. FindAlignment projects an expected alignment point and widens a RegionSearch
 * around it. SetCorners stores integer corners for later reads.
 */
using System.Drawing;

internal class QrCodeLocator
{
	private Edge firstFinder;

	private Edge secondFinder;

	private Edge thirdFinder;

	private int moduleSize;

	private int dimension;

	private int version;

	private LuminanceImage image;

	private bool skewed;

	private Point[] corners;

	internal int ModuleSize
	{
		get
		{
			return moduleSize;
		}
	}

	internal Edge SecondFinder
	{
		get
		{
			return secondFinder;
		}
	}

	internal Edge ThirdFinder
	{
		get
		{
			return thirdFinder;
		}
	}

	internal Edge FirstFinder
	{
		get
		{
			return firstFinder;
		}
	}

	internal bool IsSkewed
	{
		get
		{
			return skewed;
		}
	}

	internal QrCodeLocator(EdgeList finders, LuminanceImage image)
	{
		// Set before ComputeDimension runs; once the dimension is known it is overwritten.
		version = -1;
		this.image = image;
		EdgeList edgeList = finders;
		// Mutates the caller's list: afterwards item 1 is the corner finder and items 0 and 2 are
		// its neighbours.
		OrderFinders(edgeList);
		firstFinder = edgeList.GetItem(0);
		secondFinder = edgeList.GetItem(1);
		thirdFinder = edgeList.GetItem(2);
		moduleSize = this.ComputeModuleSize();
		dimension = this.ComputeDimension();
		// Example: a dimension of 25 gives (25−17)>>2 = 2. A dimension of −1 gives (−18)>>2 = −5,
		// because the shift is arithmetic.
		version = dimension - 17 >> 2;
		int secondThirdSquared = SquaredDistance(secondFinder, thirdFinder);
		int secondFirstSquared = SquaredDistance(secondFinder, firstFinder);
		int thirdFirstSquared = SquaredDistance(thirdFinder, firstFinder);
		double secondThird = System.Math.Sqrt(secondThirdSquared);
		double secondFirst = System.Math.Sqrt(secondFirstSquared);
		double thirdFirst = System.Math.Sqrt(thirdFirstSquared);
		// The integer ModuleSize is halved, with a floor of 1.5; a module size of 2 gives 1.0,
		// which is raised to 1.5.
		double tolerance = ModuleSize / 2.0;
		if (tolerance < 1.5)
		{
			tolerance = 1.5;
		}
		// Sets skewed when both legs from secondFinder agree within tolerance and the first–third
		// distance matches sqrt of the summed squared legs.
		if (System.Math.Abs(secondThird - secondFirst) < tolerance && System.Math.Abs(thirdFirst - System.Math.Sqrt(secondFirstSquared + secondThirdSquared)) < tolerance)
		{
			skewed = true;
		}
	}

	private int ComputeModuleSize()
	{
		ShapeElement firstElement = new RegionTracer(SecondFinder.RoundedY, SecondFinder.RoundedX, ThirdFinder.RoundedY, ThirdFinder.RoundedX, image, (ScanOptions2)null, (Border)null);
		RunList firstRuns = firstElement.ComputeRow(firstElement.GetValue());
		ShapeElement secondElement = new RegionTracer(ThirdFinder.RoundedY, ThirdFinder.RoundedX, SecondFinder.RoundedY, SecondFinder.RoundedX, image, (ScanOptions2)null, (Border)null);
		RunList secondRuns = secondElement.ComputeRow(secondElement.GetValue());
		ShapeElement thirdElement = new RegionTracer(SecondFinder.RoundedY, SecondFinder.RoundedX, FirstFinder.RoundedY, FirstFinder.RoundedX, image, (ScanOptions2)null, (Border)null);
		RunList thirdRuns = thirdElement.ComputeRow(thirdElement.GetValue());
		// Adds the first three runs of each of the three traced lines. Example: a total of 84
		// gives 84/10.5 + 0.5 = 8.5, which truncates to 8.
		int total = firstRuns.GetItem(0) + firstRuns.GetItem(1) + firstRuns.GetItem(2) + secondRuns.GetItem(0) + secondRuns.GetItem(1) + secondRuns.GetItem(2) + thirdRuns.GetItem(0) + thirdRuns.GetItem(1) + thirdRuns.GetItem(2);
		return (int)(total / 10.5f + 0.5);
	}

	internal PointF FindAlignment(LuminanceImage target)
	{
		int span = dimension - 7;
		PointF result = new PointF(-1f, -1f);
		if (version <= 1)
		{
			return result;
		}
		// Completes the parallelogram opposite secondFinder, in (RoundedY, RoundedX) order.
		float farColumn = thirdFinder.RoundedY - secondFinder.RoundedY + firstFinder.RoundedY;
		float farRow = thirdFinder.RoundedX - secondFinder.RoundedX + firstFinder.RoundedX;
		// Example: dimension 25 gives span 18 and ratio 1 − 3/18 ≈ 0.833 along the diagonal from
		// secondFinder.
		float ratio = 1f - 3f / span;
		int column = (int)(secondFinder.RoundedY + ratio * (farColumn - secondFinder.RoundedY));
		int row = (int)(secondFinder.RoundedX + ratio * (farRow - secondFinder.RoundedX));
		// Tries radii of 4, 8 and 16. Only the (−2,−2) narrow-window result moves on to a larger
		// radius; a (−1,−1) from Locate is returned at once.
		for (int radius = 4; radius <= 16; radius <<= 1)
		{
			result = this.SearchAlignment(moduleSize, column, row, radius, target);
			if (result.X != -2f && result.Y != -2f)
			{
				return result;
			}
		}
		return result;
	}

	private PointF SearchAlignment(float size, int column, int row, float radius, LuminanceImage target)
	{
		// The window reaches radius·size pixels on each side and is clamped to the image bounds.
		// Only its width is checked against three modules.
		int reach = (int)(radius * size);
		int left = System.Math.Max(0, column - reach);
		Rectangle bounds = target.GetBounds();
		int right = System.Math.Min(bounds.Width - 1, column + reach);
		if ((right - left) < size * 3f)
		{
			return new PointF(-2f, -2f);
		}
		int top = System.Math.Max(0, row - reach);
		int bottom = System.Math.Min(target.GetBounds().Height - 1, row + reach);
		RegionSearch regionSearch = new RegionSearch(target, left, top, right - left, bottom - top, size);
		return regionSearch.Locate();
	}

	internal int Dimension()
	{
		return dimension;
	}

	public int Version()
	{
		return version;
	}

	private int ComputeDimension()
	{
		int modulesAcross = (int)(Distance(secondFinder, thirdFinder) / moduleSize + 0.5);
		int modulesDown = (int)(Distance(secondFinder, firstFinder) / moduleSize + 0.5);
		// Averages the two module counts and adds 7, then snaps the result to 1 mod 4. A remainder
		// of 0 goes up, 2 goes down, and 3 gives −1. Example: 18 and 19 give 18 + 7 = 25, which is
		// kept.
		int result = (modulesAcross + modulesDown >> 1) + 7;
		switch (result & 3)
		{
		case 0:
			result++;
			break;
		case 2:
			result--;
			break;
		case 3:
			result = -1;
			break;
		}
		return result;
	}

	private static void OrderFinders(EdgeList finders)
	{
		Edge first;
		Edge corner;
		Edge third;
		int distance01 = SquaredDistance(finders.GetItem(0), finders.GetItem(1));
		int distance12 = SquaredDistance(finders.GetItem(1), finders.GetItem(2));
		int distance02 = SquaredDistance(finders.GetItem(0), finders.GetItem(2));
		// The corner is the finder opposite the longest side, and ties favour the earlier branch.
		// Example: d01 = 100, d12 = 200, d02 = 100 picks item 0.
		if (distance12 >= distance01 && distance12 >= distance02)
		{
			corner = finders.GetItem(0);
			first = finders.GetItem(1);
			third = finders.GetItem(2);
		}
		else if (distance02 >= distance12 && distance02 >= distance01)
		{
			corner = finders.GetItem(1);
			first = finders.GetItem(0);
			third = finders.GetItem(2);
		}
		else
		{
			corner = finders.GetItem(2);
			first = finders.GetItem(0);
			third = finders.GetItem(1);
		}
		// Swaps first and third so the cross product is non-negative. Example: corner (0,0), first
		// (Y10,X0) and third (Y0,X10) give −100, so they swap.
		if (CrossProduct(first, corner, third) < 0f)
		{
			Edge swap = first;
			first = third;
			third = swap;
		}
		finders.SetItem(0, first);
		finders.SetItem(1, corner);
		finders.SetItem(2, third);
	}

	internal static int SquaredDistance(Edge first, Edge second)
	{
		int deltaA = first.RoundedY - second.RoundedY;
		int deltaB = first.RoundedX - second.RoundedX;
		return deltaA * deltaA + deltaB * deltaB;
	}

	internal static double Distance(Edge first, Edge second)
	{
		return System.Math.Sqrt(SquaredDistance(first, second));
	}

	private static float CrossProduct(Edge first, Edge corner, Edge third)
	{
		float cornerY = corner.RoundedY;
		float cornerX = corner.RoundedX;
		return (third.RoundedY - cornerY) * (first.RoundedX - cornerX) - (third.RoundedX - cornerX) * (first.RoundedY - cornerY);
	}

	internal void SetCorners(PointF topLeft, PointF topRight, PointF bottomRight, PointF bottomLeft)
	{
		// The array is reused across calls, and Corners returns null until this method has run.
		if (corners == null || corners.Length != 4)
		{
			corners = new Point[4];
		}
		corners[0] = new Point((int)topLeft.X, (int)topLeft.Y);
		corners[1] = new Point((int)topRight.X, (int)topRight.Y);
		corners[2] = new Point((int)bottomRight.X, (int)bottomRight.Y);
		corners[3] = new Point((int)bottomLeft.X, (int)bottomLeft.Y);
	}

	internal Point[] Corners()
	{
		return corners;
	}
}
