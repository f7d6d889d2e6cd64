/*
 * Finds a square symbol around an edge anchor in an image and turns it into a square matrix of
 * cells. BuildBarLayout grows a square outward from the anchor until its border lies twice in
 * background of one colour. It then trims and shrinks that box to the marked area and either hands
 * the box to ComputeEdgeCost and BuildRuns or samples horizontal rows itself. Sampled rows are
 * filtered by how many other rows agree and deduplicated, then checked to form an odd-sized square
 * before being expanded into cells. The direct path writes the shared MinRunLength field, and the
 * helpers below do list searches and size arithmetic.
 */
using System;
using System.Drawing;
using GaldeVik.WebUI;

internal partial class BarcodeLayout
{
	#region layout of the symbol

	/// <summary>
	/// Returns null when the growing square passes 151 modules or leaves the image bounds, when the
	/// kept rows are even in number, or when any row's ᜅ() differs from the row count. layout
	/// receives the corners A top-left, B top-right, C bottom-right and D bottom-left.
	/// </summary>
	private static sprᤨ BuildBarLayout(Edge edge, sprᤠ image, bool tryDirect, out LayoutInfo layout)
	{
		layout = default(LayoutInfo);
		float fCost = MeasureCost(edge.GetAnchor(), image);
		int iModule = (int)fCost;
		// Rounds the measured cost to the nearest whole module: 4.6 truncates to 4, then (int)5.1
		// = 5 bumps it to 5, while 4.4 stays 4.
		if ((int)(fCost + 0.5) > iModule)
			iModule++;

		int iSameCount = 0;
		int iLastColor = -1;
		Point pAnchor = edge.GetAnchor();
		// The starting half-width is 6 modules from a Left edge and 8 otherwise, and iLimit caps
		// growth at 151 modules.
		int iRadius = edge.GetSide() == Edge.EdgeSide.Left ? iModule * 6 : iModule * 8;
		int iFound = iRadius;
		int iLimit = 151 * iModule;

		//grow the square until its border is clear twice with the same colour
		while (true)
		{
			Point pTopLeft = new Point(pAnchor.X - iRadius, pAnchor.Y - iRadius);
			Point pTopRight = new Point(pAnchor.X + iRadius, pAnchor.Y - iRadius);
			Point pBottomRight = new Point(pAnchor.X + iRadius, pAnchor.Y + iRadius);
			Point pBottomLeft = new Point(pAnchor.X - iRadius, pAnchor.Y + iRadius);
			Rectangle rtBounds = image.ᜋ();

			if (iRadius > iLimit)
			{
				iRadius = -1;
				break;
			}

			// A corner on row or column zero ends the search with the current radius instead of
			// failing.
			if (pTopLeft.X == 0 || pTopLeft.Y == 0 ||
				pTopRight.X == 0 || pTopRight.Y == 0 ||
				pBottomRight.X == 0 || pBottomRight.Y == 0 ||
				pBottomLeft.X == 0 || pBottomLeft.Y == 0)
			{
				iFound = iRadius;
				break;
			}

			if (!ContainsPoint(pTopLeft, rtBounds) || !ContainsPoint(pTopRight, rtBounds) ||
				!ContainsPoint(pBottomRight, rtBounds) || !ContainsPoint(pBottomLeft, rtBounds))
			{
				iRadius = -1;
				break;
			}

			sprᤸ top = TraceSegmentLimited(pTopLeft, pTopRight, 128, image);
			sprᤸ right = TraceSegmentLimited(pTopRight, pBottomRight, 128, image);
			sprᤸ bottom = TraceSegmentLimited(pBottomRight, pBottomLeft, 128, image);
			sprᤸ left = TraceSegmentLimited(pBottomLeft, pTopLeft, 128, image);
			// A side counts as clear when tracing it at threshold 128 yields at most three
			// entries.
			bool bTopClear = top.Count <= 3;
			bool bRightClear = right.Count <= 3;
			bool bBottomClear = bottom.Count <= 3;
			bool bLeftClear = left.Count <= 3;

			if (bTopClear && bRightClear && bBottomClear && bLeftClear)
			{
				int iColor = image.ᜀ(pTopLeft.X, pTopLeft.Y) < 128 ? 0 : 255;
				// iFound takes the radius of the first clear square of a new colour, and a border
				// that is not clear resets the count to zero.
				if (iLastColor == iColor)
				{
					iSameCount++;
				}
				else
				{
					iLastColor = iColor;
					iSameCount = 1;
					iFound = iRadius;
				}
			}
			else
			{
				iSameCount = 0;
			}

			// Two clear squares in a row of the same colour end the search, one radius inside the
			// first of them; clear at 20 and 21 gives 19.
			if (iSameCount == 2)
			{
				iFound--;
				break;
			}

			iRadius++;
		}

		if (iRadius == -1)
			return null;

		//trim the sides
		int iLeft = iFound;
		int iRight = iFound;
		int iTop = iFound;
		int iBottom = iFound;

		Point pLeft = StepToNeighbor(pAnchor, image, Corner.Slot0);
		Point pRight = StepToNeighbor(pAnchor, image, Corner.Slot2);
		// Only the side facing the nearer neighbour is tested, and it moves in by one when its
		// trace is a single entry.
		if (pRight.X - pAnchor.X > pAnchor.X - pLeft.X)
		{
			sprᤸ leftLine = TraceSegment(new Point(pAnchor.X - iLeft, pAnchor.Y - iTop), new Point(pAnchor.X - iLeft, pAnchor.Y + iBottom), image);
			if (leftLine.Count == 1)
				iLeft--;
		}
		else
		{
			sprᤸ rightLine = TraceSegment(new Point(pAnchor.X + iRight, pAnchor.Y - iTop), new Point(pAnchor.X + iRight, pAnchor.Y + iBottom), image);
			if (rightLine.Count == 1)
				iRight--;
		}

		Point pUp = StepToNeighbor(pAnchor, image, Corner.Slot1);
		Point pDown = StepToNeighbor(pAnchor, image, Corner.Slot3);
		if (pDown.Y - pAnchor.Y > pAnchor.Y - pUp.Y)
		{
			sprᤸ bottomLine = TraceSegment(new Point(pAnchor.X - iLeft, pAnchor.Y + iBottom), new Point(pAnchor.X + iRight, pAnchor.Y + iBottom), image);
			if (bottomLine.Count == 1)
				iBottom--;
		}
		else
		{
			sprᤸ topLine = TraceSegment(new Point(pAnchor.X - iLeft, pAnchor.Y - iTop), new Point(pAnchor.X + iRight, pAnchor.Y - iTop), image);
			if (topLine.Count == 1)
				iTop--;
		}

		layout.PointA = new Point(pAnchor.X - iLeft, pAnchor.Y - iTop);
		layout.PointD = new Point(pAnchor.X - iLeft, pAnchor.Y + iBottom);
		layout.PointB = new Point(pAnchor.X + iRight, pAnchor.Y - iTop);
		layout.PointC = new Point(pAnchor.X + iRight, pAnchor.Y + iBottom);

		//shrink to the first non-empty lines
		while (TraceSegmentLimited(layout.PointA, layout.PointD, 128, image).Count <= 3)
		{
			layout.PointA.X += 1;
			layout.PointD.X += 1;
		}
		while (TraceSegmentLimited(layout.PointB, layout.PointC, 128, image).Count <= 3)
		{
			layout.PointB.X -= 1;
			layout.PointC.X -= 1;
		}
		while (TraceSegmentLimited(layout.PointA, layout.PointB, 128, image).Count <= 3)
		{
			layout.PointA.Y += 1;
			layout.PointB.Y += 1;
		}
		while (TraceSegmentLimited(layout.PointD, layout.PointC, 128, image).Count <= 3)
		{
			layout.PointD.Y -= 1;
			layout.PointC.Y -= 1;
		}

		if (tryDirect)
		{
			try
			{
				// A MinRunLength that is zero, negative or even, a null result, or an exception
				// from either call all fall through to row sampling. MinRunLength keeps the value
				// just computed.
				MinRunLength = ComputeEdgeCost(image, layout.PointA, layout.PointC);
				if (MinRunLength <= 0)
					throw new Exception("");
				if (MinRunLength % 2 == 0)
					throw new Exception("");
				sprᤨ direct = BuildRuns(image, layout.PointA, layout.PointC);
				if (direct == null)
					throw new Exception("");
				return direct;
			}
			catch
			{
			}
		}

		//sample the rows
		PathList rows = new PathList();
		sprᤸ colors = new sprᤸ();
		Point pStart = layout.PointA;
		Point pEnd = layout.PointC;
		for (int iY = pStart.Y; iY <= pEnd.Y; iY += ScanDefaults.Offset)
		{
			sprᤸ line = TraceSegment(new Point(pStart.X, iY), new Point(pEnd.X, iY), image);
			int iColor = image.ᜀ(pStart.X, iY) < 128 ? 0 : 255;
			// iLastColor still holds the colour from the square search, so a single-entry row of
			// that colour is skipped.
			if (line.Count != 1 || iColor != iLastColor)
			{
				NormalizeRows(line, (float)iModule);
				rows.Add(line);
				colors.Add(iColor);
			}
		}

		//drop rows that too few others share
		for (int iIndex = 0; iIndex < rows.Count; iIndex++)
		{
			int iMatches = CountMatchingBars(rows, rows.ᜀ(iIndex));
			// The threshold is fCost/Offset minus 2, raised to at least Multiplier, and set to
			// Offset when fCost is no larger than Offset. iIndex steps back after a removal so the
			// row shifted into its slot is not skipped.
			int iMinMatches = (int)(fCost / ScanDefaults.Offset) - 2;
			if (iMinMatches < ScanDefaults.Multiplier)
				iMinMatches = ScanDefaults.Multiplier;
			if (fCost <= ScanDefaults.Offset)
				iMinMatches = ScanDefaults.Offset;
			if (iMatches < iMinMatches)
			{
				rows.RemoveAt(iIndex);
				colors.RemoveAt(iIndex);
				iIndex--;
			}
		}

		//drop duplicated rows
		int iFirstFull = -1;
		sprᤸ uniqueColors = new sprᤸ();
		PathList uniqueRows = new PathList();
		foreach (sprᤸ row in rows)
		{
			// iFirstFull is the position in uniqueRows of the first row whose ᜅ() equals its
			// Count.
			if (iFirstFull < 0 && row.ᜅ() == row.Count)
				iFirstFull = uniqueRows.Count;

			bool bDuplicate = false;
			foreach (sprᤸ existing in uniqueRows)
			{
				if (!row.ᜀ(existing))
					continue;
				// From a Right edge, a matching full row is still kept when the number of unique
				// rows so far is a multiple of 16 away from iFirstFull.
				if (edge.GetSide() == Edge.EdgeSide.Right &&
					Math.Abs(uniqueRows.Count - iFirstFull) % 16 == 0 &&
					row.ᜅ() == row.Count)
					continue;
				bDuplicate = true;
				break;
			}

			if (!bDuplicate)
			{
				uniqueRows.Add(row);
				uniqueColors.Add(colors.ᜀ(rows.IndexOf(row)));
			}
		}
		rows = uniqueRows;
		colors = uniqueColors;

		// The symbol must have an odd number of rows, and each row's ᜅ() must equal that number.
		if ((rows.Count & 1) == 0)
			return null;

		foreach (sprᤸ row in rows)
		{
			if (row.ᜅ() != rows.Count)
				return null;
		}

		//build the matrix
		sprᤨ matrix = new sprᤨ(rows.Count);
		int iRow = 0;
		int iColumn = 0;
		for (int iIndex = 0; iIndex <= rows.Count - 1; iIndex++)
		{
			for (int iBar = 0; iBar <= rows.ᜀ(iIndex).Count - 1; iBar++)
			{
				for (int iStep = 1; iStep <= rows.ᜀ(iIndex).ᜀ(iBar); iStep++)
				{
					// Each entry of a row fills as many columns as its value. With start colour 0,
					// even-indexed entries give odd parity and are passed to matrix.ᜀ. With 255,
					// the odd-indexed entries are.
					int iParity = colors.ᜀ(iIndex) == 0 ? iBar + 1 : iBar;
					if ((iParity & 1) == 1)
						matrix.ᜀ(iRow, iColumn);
					iColumn++;
				}
			}
			iColumn = 0;
			iRow++;
		}
		return matrix;
	}

	#endregion

	#region helpers

	/// <summary>
	/// Counts the paths in the list for which target.ᜀ returns true.
	/// </summary>
	private static int CountMatchingBars(PathList paths, sprᤸ target)
	{
		int iCount = 0;
		foreach (sprᤸ path in paths)
		{
			if (target.ᜀ(path))
				iCount++;
		}
		return iCount;
	}

	private static int ClassifyCode(int code)
	{
		// Maps code 1-2 to 6, 3-8 to 8, 9-22 to 10 and 23-32 to 12, so code 5 gives 8. Any other
		// code, zero and negatives included, throws sprᤩ.
		if (code == 1 || code == 2)
			return 6;
		if (code >= 3 && code <= 8)
			return 8;
		if (code >= 9 && code <= 22)
			return 10;
		if (code >= 23 && code <= 32)
			return 12;
		throw new sprᤩ(BarCodeHtmlHelper.DecodeString("", 17));
	}

	/// <summary>
	/// Linear scan that returns true at the first equal item and false for an empty list.
	/// </summary>
	private static bool ContainsValue(IntList2 list, int value)
	{
		foreach (int iItem in list)
		{
			if (value == iItem)
				return true;
		}
		return false;
	}

	private static int ComputeModuleWidth(Edge.EdgeSide side, int version)
	{
		// The base is 13 for a Left edge and 16 otherwise, plus 4 for each version above 1, so
		// version 3 on a Right edge gives 16 + 8 = 24.
		int iBase = side != Edge.EdgeSide.Left ? 16 : 13;
		return iBase + (version - 1) * 4;
	}

	#endregion
}
