/// <summary>
/// Builds a tree of CellView regions from two sets of line segments, the top-panel boxes and the
/// left-panel boxes. The constructor sorts both panels and runs Build, which first splits with
/// vertical set to false and, if that yields no children, retries with it set to true, keeping
/// whichever root has more children. Split finds cross segments meeting both segments of a bounding
/// pair, makes a cell from them, then recurses between consecutive crossings with the orientation
/// flipped. Every segment that bounds a cell is flagged, and the CollectUnused methods return the
/// segments left unflagged, with their indices.
/// </summary>
internal class TreeBuilder
{
	private bool[] leftUsed;

	private bool[] topUsed;

	private CellView root;

	private readonly LayoutPanel panel;

	internal TreeBuilder(LayoutPanel layoutPanel)
	{
		panel = layoutPanel;
		// With at most one box on either side no cell can be bounded, so Root and both flag arrays
		// stay null and the CollectUnused methods cannot be used.
		if (panel.TopPanel().BoxCount() <= 1 || panel.LeftPanel().BoxCount() <= 1)
		{
			return;
		}
		// Sorting comes before the flag arrays and Build because flags and crossings record
		// indices into the sorted order.
		panel.TopPanel().SortBoxesVertically();
		panel.LeftPanel().SortBoxes();
		leftUsed = new bool[panel.LeftPanel().BoxCount()];
		topUsed = new bool[panel.TopPanel().BoxCount()];
		Build();
	}

	internal CellView Root
	{
		get { return root; }
	}

	internal bool[] UsedB
	{
		get { return leftUsed; }
	}

	internal bool[] UsedA
	{
		get { return topUsed; }
	}

	internal LayoutPanel Dataset
	{
		get { return panel; }
	}

	private void Build()
	{
		Split(false, 0, panel.TopPanel().BoxCount() - 1, 0, panel.LeftPanel().BoxCount() - 1, ref root);
		CellView first = root;
		// The flags are copied after the first pass so they can be restored together with its root
		// if the retry is not better.
		bool[] topBackup = (bool[])topUsed.Clone();
		bool[] leftBackup = (bool[])leftUsed.Clone();
		if (root == null || root.ChildCount() == 0)
		{
			Reset();
			root = null;
			Split(true, 0, panel.TopPanel().BoxCount() - 1, 0, panel.LeftPanel().BoxCount() - 1, ref root);
		}
		// The retry is kept only with strictly more children: a first root with 0 children and a
		// retry with 2 keeps the retry, while 2 against 2 restores the first.
		if (root == null || (first != null && root.ChildCount() <= first.ChildCount()))
		{
			root = first;
			topUsed = topBackup;
			leftUsed = leftBackup;
		}
	}

	private void Reset()
	{
		Utilities.FillBoolArray(topUsed, false);
		Utilities.FillBoolArray(leftUsed, false);
	}

	private void Split(bool vertical, int topStart, int topEnd, int leftStart, int leftEnd, ref CellView parent)
	{
		int first;
		int last;
		int crossStart;
		int crossEnd;
		// Orient chooses, from vertical, which panel gives the bounding pair and which range is
		// scanned for crossings.
		Orient(vertical, topStart, topEnd, leftEnd, leftStart, out first, out last, out crossStart, out crossEnd);
		// Crossings are indices in the other panel whose segments meet both the first and the last
		// bounding segment.
		System.Collections.ArrayList crossings = FindCrossings(!vertical, crossStart, crossEnd, GetSegment(vertical, first), GetSegment(vertical, last));
		// Fewer than two crossings cannot enclose a cell, so the bounding range shrinks by one and
		// is searched again until its two ends are adjacent.
		if (crossings.Count <= 1)
		{
			if (first + 1 < last)
			{
				if (!vertical)
				{
					Split(vertical, crossStart, crossEnd, first + 1, last, ref parent);
				}
				else
				{
					Split(vertical, first + 1, last, crossStart, crossEnd, ref parent);
				}
			}
			else if (first < last - 1)
			{
				if (!vertical)
				{
					Split(vertical, crossStart, crossEnd, first, last - 1, ref parent);
				}
				else
				{
					Split(vertical, first, last - 1, crossStart, crossEnd, ref parent);
				}
			}
			return;
		}
		// The cell spans the outermost crossings; crossings [1, 3, 4] give a cell bounded by
		// crossings 1 and 4.
		CellView cell = CreateCell(vertical, crossings, first, last, 0, crossings.Count - 1);
		if (cell == null)
		{
			return;
		}
		// The first cell of a pass becomes the root through the ref parameter; later cells become
		// children.
		if (parent != null)
		{
			parent.AddChild(cell);
		}
		else
		{
			parent = cell;
		}
		// Exactly two crossings leave no inner crossing to split at.
		if (crossings.Count <= 2)
		{
			return;
		}
		// Each gap between consecutive crossings is split with this cell as parent; for [1, 3, 4]
		// these are 1 to 3 and 3 to 4.
		for (int i = 0; i < crossings.Count - 1; i++)
		{
			if (!vertical)
			{
				Split(!vertical, (int)crossings[i], (int)crossings[i + 1], first, last, ref cell);
			}
			else
			{
				Split(!vertical, first, last, (int)crossings[i], (int)crossings[i + 1], ref cell);
			}
		}
	}

	private static void Orient(bool vertical, int topStart, int topEnd, int leftEnd, int leftStart, out int first, out int last, out int crossStart, out int crossEnd)
	{
		if (vertical)
		{
			first = topStart;
			last = topEnd;
			crossStart = leftStart;
			crossEnd = leftEnd;
			return;
		}
		first = leftStart;
		last = leftEnd;
		crossStart = topStart;
		crossEnd = topEnd;
	}

	private LineSegment GetSegment(bool vertical, int index)
	{
		if (!vertical)
		{
			return panel.LeftPanel().GetBox(index);
		}
		return panel.TopPanel().GetBox(index);
	}

	private System.Collections.ArrayList FindCrossings(bool useTop, int start, int end, LineSegment firstSegment, LineSegment lastSegment)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		BoxLayout layout = useTop ? panel.TopPanel() : panel.LeftPanel();
		for (int index = start; index <= end; index++)
		{
			LineSegment segment = layout.GetBox(index);
			if (segment.Intersects(firstSegment) && segment.Intersects(lastSegment))
			{
				result.Add(index);
			}
		}
		return result;
	}

	private CellView CreateCell(bool vertical, System.Collections.ArrayList crossings, int first, int last, int startIndex, int endIndex)
	{
		CellView result;
		if (vertical)
		{
			result = new CellView(panel.LeftPanel().GetBox((int)crossings[startIndex]), panel.TopPanel().GetBox(first), panel.LeftPanel().GetBox((int)crossings[endIndex]), panel.TopPanel().GetBox(last), !vertical);
			// Flags are set before the size check, so a rejected zero-size cell still marks its
			// boundaries used.
			topUsed[first] = true;
			topUsed[last] = true;
			leftUsed[(int)crossings[startIndex]] = true;
			leftUsed[(int)crossings[endIndex]] = true;
		}
		else
		{
			result = new CellView(panel.LeftPanel().GetBox(first), panel.TopPanel().GetBox((int)crossings[startIndex]), panel.LeftPanel().GetBox(last), panel.TopPanel().GetBox((int)crossings[endIndex]), !vertical);
			topUsed[(int)crossings[startIndex]] = true;
			topUsed[(int)crossings[endIndex]] = true;
			leftUsed[first] = true;
			leftUsed[last] = true;
		}
		System.Drawing.RectangleF bounds = result.GetBounds();
		if (bounds.Width <= 0f)
		{
			return null;
		}
		System.Drawing.RectangleF heightBounds = result.GetBounds();
		if (heightBounds.Height <= 0f)
		{
			return null;
		}
		return result;
	}

	/// <summary>
	/// Returns left-panel boxes that bounded no cell as a new layout, with their sorted-panel
	/// indices in the parallel list.
	/// </summary>
	internal BoxLayout CollectUnusedB(out System.Collections.ArrayList indices)
	{
		indices = new System.Collections.ArrayList();
		BoxLayout result = new BoxLayout();
		for (int i = 0; i < leftUsed.Length; i++)
		{
			if (!leftUsed[i])
			{
				result.AddBox(panel.LeftPanel().GetBox(i));
				indices.Add(i);
			}
		}
		return result;
	}

	internal BoxLayout CollectUnusedA(out System.Collections.ArrayList indices)
	{
		indices = new System.Collections.ArrayList();
		BoxLayout result = new BoxLayout();
		for (int i = 0; i < topUsed.Length; i++)
		{
			if (!topUsed[i])
			{
				result.AddBox(panel.TopPanel().GetBox(i));
				indices.Add(i);
			}
		}
		return result;
	}
}
