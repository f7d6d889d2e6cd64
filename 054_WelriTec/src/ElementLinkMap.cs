/*
 * Links the elements of two PolygonPath graphs, a left one and a right one. For each element index
 * it keeps lists of children and parents, one set per side. Alongside these it holds start, end
 * and anchor points, indexes, depth, rank and a swap flag, which callers set and read.
 */
using System.Collections;
using System.Drawing;

internal class ElementLinkMap
{

	private readonly PolygonPath leftGraph;
	private readonly PolygonPath rightGraph;
	/// <summary>
	/// Each of these four arrays is sized to its graph's Count when constructed, and its slots stay
	/// null until first requested.
	/// </summary>
	private readonly ArrayList[] leftChildren;
	private readonly ArrayList[] rightChildren;
	private readonly ArrayList[] leftParents;
	private readonly ArrayList[] rightParents;
	private PointF startPoint;
	private PointF endPoint;
	private int startIndex;
	private int endIndex;
	private int depth;
	private int rank;
	private PointF anchorPoint;
	/// <summary>
	/// Stored only; nothing in this class reads it to swap the left and right graphs.
	/// </summary>
	private bool isSwapped;
	internal ElementLinkMap(PolygonPath left, PolygonPath right)
	{
		this.leftGraph = left;
		this.rightGraph = right;
		this.leftChildren = new ArrayList[left.Count];
		this.rightChildren = new ArrayList[right.Count];
		this.leftParents = new ArrayList[left.Count];
		this.rightParents = new ArrayList[right.Count];
	}
	internal PolygonPath LeftGraph
	{
		get
		{
			return leftGraph;
		}
	}
	internal PolygonPath RightGraph
	{
		get
		{
			return rightGraph;
		}
	}
	internal System.Drawing.PointF StartPoint
	{
		get
		{
			return startPoint;
		}
		set
		{
			startPoint = value;
		}
	}
	internal PointF EndPoint
	{
		get
		{
			return endPoint;
		}
		set
		{
			this.endPoint = value;
		}
	}
	internal PointF AnchorPoint
	{
		get
		{
			return anchorPoint;
		}
		set
		{
			anchorPoint = value;
		}
	}
	internal bool IsSwapped
	{
		get
		{
			return isSwapped;
		}
		set
		{
			isSwapped = value;
		}
	}
	internal int StartIndex
	{
		get
		{
			return startIndex;
		}
		set
		{
			this.startIndex = value;
		}
	}
	internal int EndIndex
	{
		get
		{
			return endIndex;
		}
		set
		{
			endIndex = value;
		}
	}
	internal int Depth
	{
		get
		{
			return depth;
		}
		set
		{
			this.depth = value;
		}
	}
	internal int Rank
	{
		get
		{
			return rank;
		}
		set
		{
			this.rank = value;
		}
	}
	/// <summary>
	/// Creates the list on first request and then keeps it, so every call for the same index
	/// returns the same list for callers to add to. The index must lie in 0..Count-1 of the left
	/// graph, or the array access throws.
	/// </summary>
	internal System.Collections.ArrayList GetLeftChildren(int index)
	{
		if (leftChildren[index] == null)
		{
			leftChildren[index] = new System.Collections.ArrayList();
		}
		return leftChildren[index];
	}
	internal System.Collections.ArrayList GetRightChildren(int index)
	{
		if (rightChildren[index] == null)
		{
			rightChildren[index] = new System.Collections.ArrayList();
		}
		return rightChildren[index];
	}
	internal System.Collections.ArrayList GetLeftParents(int index)
	{
		if (leftParents[index] == null)
		{
			leftParents[index] = new System.Collections.ArrayList();
		}
		return leftParents[index];
	}
	internal System.Collections.ArrayList GetRightParents(int index)
	{
		if (rightParents[index] == null)
		{
			rightParents[index] = new System.Collections.ArrayList();
		}
		return rightParents[index];
	}
}
