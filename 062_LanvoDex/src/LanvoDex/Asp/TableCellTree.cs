using System;
using System.Collections;

namespace LanvoDex.Asp
{
	internal class TableCellTree
	{
		/// <summary>
		/// One flag per horizontal line, indexed like grid.HorizontalLines(); set when a cell built
		/// in the tree uses that line as a border.
		/// </summary>
		private bool[] usedHorizontal;

		private bool[] usedVertical;

		/// <summary>
		/// Stays null when the grid has fewer than two lines in either direction or when no pass
		/// finds a cell.
		/// </summary>
		private TableCell root;

		private readonly TableLines grid;

		internal TableCell Root
		{
			get
			{
				return root;
			}
		}

		internal bool[] UsedHorizontal
		{
			get
			{
				return usedHorizontal;
			}
		}

		internal bool[] UsedVertical
		{
			get
			{
				return usedVertical;
			}
		}

		internal TableLines Grid
		{
			get
			{
				return grid;
			}
		}

		internal TableCellTree(TableLines lines)
		{
			grid = lines;
			// With fewer than two vertical or horizontal lines no cell can be bounded, so the
			// usage arrays stay null as well as the root.
			if (grid.VerticalLines().Count() > 1 && grid.HorizontalLines().Count() > 1)
			{
				grid.VerticalLines().ResolveHorizontal();
				grid.HorizontalLines().ResolveVertical();
				usedHorizontal = new bool[grid.HorizontalLines().Count()];
				usedVertical = new bool[grid.VerticalLines().Count()];
				this.Build();
			}
		}

		private void Build()
		{
			// The first pass takes horizontal lines as the bounding pair and vertical lines as
			// crossings; the second pass swaps the roles.
			this.BuildTree(false, 0, grid.VerticalLines().Count() - 1, 0, grid.HorizontalLines().Count() - 1, ref root);
			TableCell firstRoot = root;
			// The usage flags are copied so the first pass's result can be restored if the second
			// pass does no better.
			bool[] firstVertical = (bool[])usedVertical.Clone();
			bool[] firstHorizontal = (bool[])usedHorizontal.Clone();
			if (root == null || root.ChildCount() == 0)
			{
				this.ClearUsage();
				root = null;
				this.BuildTree(true, 0, grid.VerticalLines().Count() - 1, 0, grid.HorizontalLines().Count() - 1, ref root);
			}
			// The second pass is kept only if it found a root where the first did not, or its root
			// has more children; on a tie the first pass wins, e.g. 3 children against 3 keeps the
			// first tree.
			if (root == null || (firstRoot != null && root.ChildCount() <= firstRoot.ChildCount()))
			{
				root = firstRoot;
				usedVertical = firstVertical;
				usedHorizontal = firstHorizontal;
			}
		}

		private void ClearUsage()
		{
			GeometryHelper.FillArray(usedVertical, false);
			GeometryHelper.FillArray(usedHorizontal, false);
		}

		private void BuildTree(bool primary, int from1, int to1, int from2, int to2, ref TableCell parent)
		{
			// from1 and to1 always index vertical lines and from2 and to2 horizontal ones; Arrange
			// picks which pair is the bounding lines for this orientation.
			Arrange(primary, from1, to1, to2, from2, out int lineFrom, out int lineTo, out int crossFrom, out int crossTo);
			ArrayList crossings = this.FindCrossings(!primary, crossFrom, crossTo, this.GetLine(primary, lineFrom), this.GetLine(primary, lineTo));
			// Two crossing lines are needed to close a rectangle between the bounding pair.
			if (crossings.Count > 1)
			{
				TableCell cell = this.CreateCell(primary, crossings, lineFrom, lineTo, 0, crossings.Count - 1);
				if (cell == null)
				{
					return;
				}
				if (parent != null)
				{
					parent.AddChild(cell);
				}
				else
				{
					parent = cell;
				}
				// With exactly two crossings the cell has no inner dividers, so the recursion
				// stops.
				if (crossings.Count <= 2)
				{
					return;
				}
				int num = 0;
				// Each band between neighbouring crossings is split again with the roles swapped,
				// e.g. crossings [1, 3, 4] give bands 1 to 3 and 3 to 4.
				while (num < crossings.Count - 1)
				{
					if (primary)
					{
						this.BuildTree(!primary, lineFrom, lineTo, (int)crossings[num], (int)crossings[num + 1], ref cell);
					}
					else
					{
						this.BuildTree(!primary, (int)crossings[num], (int)crossings[num + 1], lineFrom, lineTo, ref cell);
					}
					num++;
				}
			}
			else if (lineFrom + 1 < lineTo)
			{
				if (primary)
				{
					this.BuildTree(primary, lineFrom + 1, lineTo, crossFrom, crossTo, ref parent);
				}
				else
				{
					this.BuildTree(primary, crossFrom, crossTo, lineFrom + 1, lineTo, ref parent);
				}
			}
		}

		private static void Arrange(bool primary, int from1, int to1, int to2, int from2, out int lineFrom, out int lineTo, out int crossFrom, out int crossTo)
		{
			if (primary)
			{
				lineFrom = from1;
				lineTo = to1;
				crossFrom = from2;
				crossTo = to2;
			}
			else
			{
				lineFrom = from2;
				lineTo = to2;
				crossFrom = from1;
				crossTo = to1;
			}
		}

		private LineSegment GetLine(bool primary, int index)
		{
			if (!primary)
			{
				return grid.HorizontalLines().GetLine(index);
			}
			return grid.VerticalLines().GetLine(index);
		}

		/// <summary>
		/// Returns, in ascending order, the indices from..to whose line intersects both bounding
		/// segments.
		/// </summary>
		private ArrayList FindCrossings(bool vertical, int from, int to, LineSegment first, LineSegment second)
		{
			ArrayList arrayList = new ArrayList();
			LineSegmentCollection lines = vertical ? grid.VerticalLines() : grid.HorizontalLines();
			int num = from;
			while (num <= to)
			{
				LineSegment line = lines.GetLine(num);
				if (line.Intersects(first) && line.Intersects(second))
				{
					arrayList.Add(num);
				}
				num++;
			}
			return arrayList;
		}

		/// <summary>
		/// first and last index into crossings, not into the grid; the cell spans from the
		/// outermost to the innermost crossing.
		/// </summary>
		private TableCell CreateCell(bool primary, ArrayList crossings, int lineFrom, int lineTo, int first, int last)
		{
			TableCell cell;
			if (primary)
			{
				cell = new TableCell(grid.HorizontalLines().GetLine((int)crossings[first]), grid.VerticalLines().GetLine(lineFrom), grid.HorizontalLines().GetLine((int)crossings[last]), grid.VerticalLines().GetLine(lineTo), !primary);
				usedVertical[lineFrom] = true;
				usedVertical[lineTo] = true;
				usedHorizontal[(int)crossings[first]] = true;
				usedHorizontal[(int)crossings[last]] = true;
			}
			else
			{
				cell = new TableCell(grid.HorizontalLines().GetLine(lineFrom), grid.VerticalLines().GetLine((int)crossings[first]), grid.HorizontalLines().GetLine(lineTo), grid.VerticalLines().GetLine((int)crossings[last]), !primary);
				usedVertical[(int)crossings[first]] = true;
				usedVertical[(int)crossings[last]] = true;
				usedHorizontal[lineFrom] = true;
				usedHorizontal[lineTo] = true;
			}
			// The usage flags are already set here, so a cell rejected for zero or negative size
			// still marks its four lines as used.
			if (cell.Bounds().Width <= 0f)
			{
				return null;
			}
			if (cell.Bounds().Height <= 0f)
			{
				return null;
			}
			return cell;
		}

		/// <summary>
		/// The returned lines and indices are parallel and in ascending index order; both are empty
		/// when every line was used.
		/// </summary>
		internal LineSegmentCollection CollectUnusedHorizontal(out ArrayList indices)
		{
			indices = new ArrayList();
			LineSegmentCollection lines = new LineSegmentCollection();
			for (int i = 0; i < usedHorizontal.Length; i++)
			{
				if (!usedHorizontal[i])
				{
					lines.Add(grid.HorizontalLines().GetLine(i));
					indices.Add(i);
				}
			}
			return lines;
		}

		/// <summary>
		/// Same as CollectUnusedHorizontal, for the vertical flags.
		/// </summary>
		internal LineSegmentCollection CollectUnusedVertical(out ArrayList indices)
		{
			indices = new ArrayList();
			LineSegmentCollection lines = new LineSegmentCollection();
			for (int i = 0; i < usedVertical.Length; i++)
			{
				if (!usedVertical[i])
				{
					lines.Add(grid.VerticalLines().GetLine(i));
					indices.Add(i);
				}
			}
			return lines;
		}
	}
}
