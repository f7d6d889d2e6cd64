/*
 * Builds a tree of Edge regions over a graph's row and column line collections by recursive
 * splitting that changes direction at each level. Two flag arrays record which lines any created
 * edge touched. The constructor runs the whole build: it tries a row-first split, and it tries a
 * column-first split only if the first gives no tree or a tree whose vge() is zero. The second
 * result is kept only when its vge() is larger. Callers then read the root through BestTree and
 * the untouched lines through GetUnusedRows and GetUnusedColumns.
 */
using System.Collections;
using System.Drawing;

namespace LanvoDex
{


	internal class PathTreeBuilder
	{
		private bool[] rowFlags;

		private bool[] columnFlags;

		private Edge bestTree;

		private readonly Graph grid;

		internal PathTreeBuilder(Graph graph)
		{
			grid = graph;
			// If either collection has fewer than two lines, no tree is built, and bestTree and
			// both flag arrays stay null.
			if (grid.__n5feceb66ffc86f38d952786c().afuq() > 1 && grid.ndz().afuq() > 1)
			{
				grid.__n5feceb66ffc86f38d952786c().afur();
				grid.ndz().afup();
				rowFlags = new bool[grid.ndz().afuq()];
				columnFlags = new bool[grid.__n5feceb66ffc86f38d952786c().afuq()];
				BuildTree();
			}
		}

		private void BuildTree()
		{
			Split(false, 0, grid.__n5feceb66ffc86f38d952786c().afuq() - 1, 0, grid.ndz().afuq() - 1, ref bestTree);
			Edge firstTree = bestTree;
			// These snapshots let the first pass's tree and flags be restored if the second pass
			// does not beat it.
			bool[] firstColumnFlags = (bool[])columnFlags.Clone();
			bool[] firstRowFlags = (bool[])rowFlags.Clone();
			if (bestTree == null || bestTree.vge() == 0)
			{
				ResetFlags();
				bestTree = null;
				Split(true, 0, grid.__n5feceb66ffc86f38d952786c().afuq() - 1, 0, grid.ndz().afuq() - 1, ref bestTree);
			}
			// Ties go to the first pass. The condition also holds when the second pass never ran,
			// which simply restores the same values.
			if (bestTree == null || (firstTree != null && bestTree.vge() <= firstTree.vge()))
			{
				bestTree = firstTree;
				columnFlags = firstColumnFlags;
				rowFlags = firstRowFlags;
			}
		}

		private void ResetFlags()
		{
			ArrayUtil.hrr(columnFlags, false);
			ArrayUtil.hrr(rowFlags, false);
		}

		private void Split(bool byColumns, int first, int last, int crossFirst, int crossLast, ref Edge parent)
		{
			// Split always receives a column range (first..last) and a row range
			// (crossFirst..crossLast). Orient turns these into start..end along the split
			// direction and otherStart..otherEnd across it.
			Orient(byColumns, first, last, crossLast, crossFirst, out var start, out var end, out var otherStart, out var otherEnd);
			ArrayList crossings = FindCrossings(!byColumns, otherStart, otherEnd, GetLine(byColumns, start), GetLine(byColumns, end));
			// With at most one crossing line no edge can be formed. The range is then narrowed by
			// dropping its first line and retried, until start and end are adjacent.
			if (crossings.Count <= 1)
			{
				if (start + 1 >= end)
				{
					return;
				}
				if (byColumns)
				{
					Split(byColumns, start + 1, end, otherStart, otherEnd, ref parent);
				}
				else
				{
					Split(byColumns, otherStart, otherEnd, start + 1, end, ref parent);
				}
				return;
			}
			Edge edge = CreateEdge(byColumns, crossings, start, end, 0, crossings.Count - 1);
			if (edge == null)
			{
				return;
			}
			if (parent != null)
			{
				parent.vgd(edge);
			}
			else
			{
				parent = edge;
			}
			// Two crossings bound the edge with no interior lines. With more crossings, each
			// consecutive pair is split the other way as a child of this edge; for example,
			// crossings 1, 4, 6 give children for 1..4 and 4..6.
			if (crossings.Count <= 2)
			{
				return;
			}
			for (int i = 0; i < crossings.Count - 1; i++)
			{
				if (byColumns)
				{
					Split(!byColumns, start, end, (int)crossings[i], (int)crossings[i + 1], ref edge);
				}
				else
				{
					Split(!byColumns, (int)crossings[i], (int)crossings[i + 1], start, end, ref edge);
				}
			}
		}

		private static void Orient(bool byColumns, int first, int last, int crossLast, int crossFirst, out int start, out int end, out int otherStart, out int otherEnd)
		{
			if (byColumns)
			{
				start = first;
				end = last;
				otherStart = crossFirst;
				otherEnd = crossLast;
				return;
			}
			start = crossFirst;
			end = crossLast;
			otherStart = first;
			otherEnd = last;
		}

		private LineSegment2 GetLine(bool byColumns, int index)
		{
			return (!byColumns) ? grid.ndz().afup(index) : grid.__n5feceb66ffc86f38d952786c().afup(index);
		}

		private ArrayList FindCrossings(bool byColumns, int first, int last, LineSegment2 startLine, LineSegment2 endLine)
		{
			ArrayList result = new ArrayList();
			NodePath lines = byColumns ? grid.__n5feceb66ffc86f38d952786c() : grid.ndz();
			for (int i = first; i <= last; i++)
			{
				LineSegment2 line = lines.afup(i);
				if (line.__n5feceb66ffc86f38d952786c(startLine) && line.__n5feceb66ffc86f38d952786c(endLine))
				{
					result.Add(i);
				}
			}
			return result;
		}

		private Edge CreateEdge(bool byColumns, ArrayList crossings, int start, int end, int firstCrossing, int lastCrossing)
		{
			Edge result;
			if (byColumns)
			{
				result = new Edge(grid.ndz().afup((int)crossings[firstCrossing]), grid.__n5feceb66ffc86f38d952786c().afup(start), grid.ndz().afup((int)crossings[lastCrossing]), grid.__n5feceb66ffc86f38d952786c().afup(end), !byColumns);
				// Flags are set before the size check, so the lines of an edge later rejected for
				// zero size still count as used.
				columnFlags[start] = true;
				columnFlags[end] = true;
				rowFlags[(int)crossings[firstCrossing]] = true;
				rowFlags[(int)crossings[lastCrossing]] = true;
			}
			else
			{
				result = new Edge(grid.ndz().afup(start), grid.__n5feceb66ffc86f38d952786c().afup((int)crossings[firstCrossing]), grid.ndz().afup(end), grid.__n5feceb66ffc86f38d952786c().afup((int)crossings[lastCrossing]), !byColumns);
				columnFlags[(int)crossings[firstCrossing]] = true;
				columnFlags[(int)crossings[lastCrossing]] = true;
				rowFlags[start] = true;
				rowFlags[end] = true;
			}
			RectangleF bounds = result.vgk();
			// An edge with zero width or height is dropped, and Split ends that branch.
			if (bounds.Width <= 0f)
			{
				return null;
			}
			bounds = result.vgk();
			if (bounds.Height <= 0f)
			{
				return null;
			}
			return result;
		}

		internal Edge BestTree()
		{
			return bestTree;
		}

		internal NodePath GetUnusedRows(out ArrayList indices)
		{
			// indices holds the graph row position of each line in the returned path, in ascending
			// order.
			indices = new ArrayList();
			NodePath path = new NodePath();
			for (int i = 0; i < rowFlags.Length; i++)
			{
				if (!rowFlags[i])
				{
					path.afur(grid.ndz().afup(i));
					indices.Add(i);
				}
			}
			return path;
		}

		internal NodePath GetUnusedColumns(out ArrayList indices)
		{
			indices = new ArrayList();
			NodePath path = new NodePath();
			for (int i = 0; i < columnFlags.Length; i++)
			{
				if (!columnFlags[i])
				{
					path.afur(grid.__n5feceb66ffc86f38d952786c().afup(i));
					indices.Add(i);
				}
			}
			return path;
		}

		internal bool[] RowFlags()
		{
			return rowFlags;
		}

		internal bool[] ColumnFlags()
		{
			return columnFlags;
		}

		internal Graph Grid()
		{
			return grid;
		}
	}
}
