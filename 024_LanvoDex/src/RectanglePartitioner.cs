/*
 * Builds a search tree over rectangles and returns the stored payloads that overlap a query area.
 * BuildLayout sorts copies of the items by left edge and by top edge. Partition then fills each
 * node's four groups with the items lying furthest out on each side, and splits the rest by left
 * edge into up to two children. Both sorted lists hold the same LayoutItem objects, so when one
 * walk marks an item it takes, the other walk skips it. Later passes wrap each group as one item
 * and partition again, and CollectRegions walks groups and children, skipping any whose bounds
 * miss the area.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RectanglePartitioner
{
	/// <summary>
	/// One tree node: four groups of items, each with the union of its items' bounds, and up to two
	/// children holding the items the groups did not take. An empty group keeps RectangleF.Empty
	/// bounds.
	/// </summary>
	internal class LayoutNode
	{
		private ArrayList firstItems = new ArrayList();

		private RectangleF firstBounds;

		private ArrayList secondItems = new ArrayList();

		private RectangleF secondBounds;

		private ArrayList thirdItems = new ArrayList();

		private RectangleF thirdBounds;

		private ArrayList fourthItems = new ArrayList();

		private RectangleF fourthBounds;

		private LayoutNode firstChild;

		private LayoutNode secondChild;

		internal ArrayList FirstItems
		{
			get { return firstItems; }
			set { firstItems = value; }
		}

		internal ArrayList SecondItems
		{
			get { return secondItems; }
			set { secondItems = value; }
		}

		internal ArrayList ThirdItems
		{
			get { return thirdItems; }
			set { thirdItems = value; }
		}

		internal ArrayList FourthItems
		{
			get { return fourthItems; }
			set { fourthItems = value; }
		}

		internal LayoutNode FirstChild
		{
			get { return firstChild; }
			set { firstChild = value; }
		}

		internal LayoutNode SecondChild
		{
			get { return secondChild; }
			set { secondChild = value; }
		}

		public RectangleF FirstBounds
		{
			get { return firstBounds; }
			set { firstBounds = value; }
		}

		public RectangleF SecondBounds
		{
			get { return secondBounds; }
			set { secondBounds = value; }
		}

		public RectangleF ThirdBounds
		{
			get { return thirdBounds; }
			set { thirdBounds = value; }
		}

		public RectangleF FourthBounds
		{
			get { return fourthBounds; }
			set { fourthBounds = value; }
		}
	}

	/// <summary>
	/// Orders items by ascending left edge; sorts the first cursor.
	/// </summary>
	private class LeftComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			float left = ((LayoutItem)x).Bounds.Left;
			return left.CompareTo(((LayoutItem)y).Bounds.Left);
		}
	}

	private class TopComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			float top = ((LayoutItem)x).Bounds.Top;
			return top.CompareTo(((LayoutItem)y).Bounds.Top);
		}
	}

	/// <summary>
	/// Walks one sorted list from both ends: position moves forward from -1, end moves back from
	/// Count, and both steps skip marked items. Current is valid only after MoveNext returns true,
	/// and Last only after MovePrevious returns true.
	/// </summary>
	private class RectCursor
	{
		private ArrayList items;

		private int position = -1;

		private int end;

		internal RectCursor(ArrayList items, IComparer comparer)
		{
			this.items = items;
			this.items.Sort(comparer);
			end = items.Count;
		}

		/// <summary>
		/// Takes a list already in the wanted order, as the split lists Partition hands to children
		/// are.
		/// </summary>
		internal RectCursor(ArrayList items)
		{
			this.items = items;
			end = items.Count;
		}

		internal LayoutItem Current
		{
			get { return (LayoutItem)items[position]; }
		}

		internal LayoutItem Last
		{
			get { return (LayoutItem)items[end]; }
		}

		/// <summary>
		/// Counts every item, marked or not.
		/// </summary>
		internal int ItemCount
		{
			get { return items.Count; }
		}

		internal bool MoveNext()
		{
			while (position < items.Count - 1)
			{
				position++;
				if (!((LayoutItem)items[position]).IsMarked)
				{
					return true;
				}
			}
			return false;
		}

		internal bool MovePrevious()
		{
			while (end > 0)
			{
				end--;
				if (!((LayoutItem)items[end]).IsMarked)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Divides the unmarked items in this cursor's order into a left list and a rest list,
		/// tagging each item's Side for SplitRemaining.
		/// </summary>
		internal ArrayList SplitLeft(int limit)
		{
			ArrayList left = new ArrayList();
			ArrayList rest = new ArrayList();
			// Half of what four full groups leave: 30 items with a limit of 4 give (30 - 16) / 2 =
			// 7, so 7 items go left and 7 go to rest. With 17 items, integer division gives 0 and
			// the single leftover goes to rest.
			int remaining = (items.Count - 4 * limit) / 2;
			// Items outside this range were taken by this cursor's walks or skipped as marked, so
			// every unmarked item lies inside it.
			for (int i = position + 1; i < end; i++)
			{
				LayoutItem item = (LayoutItem)items[i];
				if (item.IsMarked)
				{
					continue;
				}
				if (remaining > 0)
				{
					item.Side = LayoutItem.TsEnum.Left;
					left.Add(items[i]);
					remaining--;
				}
				else
				{
					item.Side = LayoutItem.TsEnum.Rest;
					rest.Add(items[i]);
				}
			}
			ArrayList result = new ArrayList();
			result.Add(left);
			result.Add(rest);
			return result;
		}

		/// <summary>
		/// Splits the same unmarked items, in this cursor's own order, by the Side that SplitLeft
		/// set, so it must run after SplitLeft; each child then gets both orders without sorting
		/// again. Resetting Side leaves items untagged for the child's split.
		/// </summary>
		internal ArrayList SplitRemaining()
		{
			ArrayList left = new ArrayList();
			ArrayList rest = new ArrayList();
			for (int i = position + 1; i < end; i++)
			{
				LayoutItem item = (LayoutItem)items[i];
				if (item.IsMarked)
				{
					continue;
				}
				if (item.Side == LayoutItem.TsEnum.Left)
				{
					left.Add(items[i]);
				}
				else
				{
					rest.Add(items[i]);
				}
				item.Side = LayoutItem.TsEnum.None;
			}
			ArrayList result = new ArrayList();
			result.Add(left);
			result.Add(rest);
			return result;
		}

		/// <summary>
		/// Empties the cursor's list; groups and split lists are separate ArrayLists and keep their
		/// items.
		/// </summary>
		internal void ClearItems()
		{
			items.Clear();
		}
	}

	internal class LayoutItem
	{
		/// <summary>
		/// Side during a split: Left for the first child, Rest for the second, None otherwise.
		/// </summary>
		internal enum TsEnum
		{
			None,
			Left,
			Rest
		}

		private RectangleF bounds;

		private object payload;

		private bool isMarked;

		private TsEnum side;

		internal TsEnum Side
		{
			get { return side; }
			set { side = value; }
		}

		internal bool IsMarked
		{
			get { return isMarked; }
			set { isMarked = value; }
		}

		internal RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		internal object Payload
		{
			get { return payload; }
			set { payload = value; }
		}

		internal LayoutItem(RectangleF bounds, object payload)
		{
			this.bounds = bounds;
			this.payload = payload;
		}
	}

	private LayoutNode root;

	/// <summary>
	/// Maximum items per group; Partition also caps it at a quarter of the node's items, rounded
	/// up.
	/// </summary>
	private int splitLimit = 4;

	public int SplitLimit
	{
		get { return splitLimit; }
		set { splitLimit = value; }
	}

	/// <summary>
	/// Replaces any earlier tree. The payloads of the given items are what CollectRegions returns;
	/// wrapped groups from later passes hold earlier items in ArrayList payloads.
	/// </summary>
	internal void BuildLayout(ArrayList items)
	{
		root = new LayoutNode();
		// Sorting and clearing work in place, so each cursor gets its own copy of the caller's list.
		Partition(root, new RectCursor((ArrayList)items.Clone(), new LeftComparer()), new RectCursor((ArrayList)items.Clone(), new TopComparer()));
		int previousCount = items.Count;
		// Each pass wraps every non-empty group as a single item whose payload is that group's
		// list. Passes repeat until everything fits in the four groups of one root with no
		// children, or until a pass no longer reduces the count.
		while (root.FirstChild != null || root.SecondChild != null)
		{
			items = new ArrayList();
			Flatten(root, items);
			if (items.Count >= previousCount)
				break;
			// Read before Partition, because ClearItems empties this same items list during the
			// pass.
			previousCount = items.Count;
			root = new LayoutNode();
			Partition(root, new RectCursor(items, new LeftComparer()), new RectCursor((ArrayList)items.Clone(), new TopComparer()));
		}
	}

	/// <summary>
	/// Counts leaf payloads: ArrayList payloads from wrapped groups are counted through, LayoutNode
	/// payloads are walked as nodes, and anything else, null included, adds one.
	/// </summary>
	private void CountNodes(ArrayList items, ref int count)
	{
		foreach (LayoutItem item in items)
		{
			LayoutNode node = item.Payload as LayoutNode;
			if (node != null)
			{
				CountNodes(node, ref count);
				continue;
			}
			ArrayList list = item.Payload as ArrayList;
			if (list != null)
			{
				CountNodes(list, ref count);
			}
			else
			{
				count++;
			}
		}
	}

	/// <summary>
	/// Adds to count without resetting it, so the caller starts it at zero.
	/// </summary>
	internal void CountNodes(LayoutNode node, ref int count)
	{
		CountNodes(node.FirstItems, ref count);
		CountNodes(node.SecondItems, ref count);
		CountNodes(node.ThirdItems, ref count);
		CountNodes(node.FourthItems, ref count);
		if (node.FirstChild != null)
		{
			CountNodes(node.FirstChild, ref count);
		}
		if (node.SecondChild != null)
		{
			CountNodes(node.SecondChild, ref count);
		}
	}

	/// <summary>
	/// Appends matching payloads to result without clearing it. root is null until BuildLayout
	/// runs.
	/// </summary>
	internal void CollectRegions(RectangleF area, ArrayList result)
	{
		CollectRegions(root, area, result);
	}

	private void CollectFromItems(RectangleF area, ArrayList result, ArrayList items, RectangleF bounds)
	{
		// RectangleF.IsEmpty is true when width or height is not positive, so a group that only
		// touches the area along an edge, or whose bounds are a line or point, is skipped.
		RectangleF overlap = RectangleF.Intersect(bounds, area);
		if (overlap.IsEmpty)
		{
			return;
		}
		foreach (LayoutItem item in items)
		{
			RectangleF itemOverlap = RectangleF.Intersect(item.Bounds, area);
			if (itemOverlap.IsEmpty)
			{
				continue;
			}
			LayoutNode node = item.Payload as LayoutNode;
			if (node != null)
			{
				CollectRegions(node, area, result);
				continue;
			}
			ArrayList list = item.Payload as ArrayList;
			if (list != null)
			{
				// The wrapper's bounds are the union of that list's items, so they serve as the
				// list's group bounds.
				CollectFromItems(area, result, list, item.Bounds);
			}
			else
			{
				result.Add(item.Payload);
			}
		}
	}

	private void CollectRegions(LayoutNode node, RectangleF area, ArrayList result)
	{
		CollectFromItems(area, result, node.FirstItems, node.FirstBounds);
		CollectFromItems(area, result, node.SecondItems, node.SecondBounds);
		CollectFromItems(area, result, node.ThirdItems, node.ThirdBounds);
		CollectFromItems(area, result, node.FourthItems, node.FourthBounds);
		if (node.FirstChild != null)
		{
			CollectRegions(node.FirstChild, area, result);
		}
		if (node.SecondChild != null)
		{
			CollectRegions(node.SecondChild, area, result);
		}
	}

	/// <summary>
	/// Turns each non-empty group, node first and then children depth first, into one LayoutItem
	/// whose bounds are the group's bounds and whose payload is the group's own list.
	/// </summary>
	private static void Flatten(LayoutNode node, ArrayList result)
	{
		// Every group that holds items is carried into the next pass, even when its combined
		// bounds have zero width or height.
		if (node.FirstItems.Count > 0)
		{
			result.Add(new LayoutItem(node.FirstBounds, node.FirstItems));
		}
		if (node.SecondItems.Count > 0)
		{
			result.Add(new LayoutItem(node.SecondBounds, node.SecondItems));
		}
		if (node.ThirdItems.Count > 0)
		{
			result.Add(new LayoutItem(node.ThirdBounds, node.ThirdItems));
		}
		if (node.FourthItems.Count > 0)
		{
			result.Add(new LayoutItem(node.FourthBounds, node.FourthItems));
		}
		if (node.FirstChild != null)
		{
			Flatten(node.FirstChild, result);
		}
		if (node.SecondChild != null)
		{
			Flatten(node.SecondChild, result);
		}
	}

	/// <summary>
	/// Returns Empty for no items. Flatten skips unused groups by their item count.
	/// </summary>
	private static RectangleF GetBounds(ArrayList items)
	{
		if (items.Count == 0)
		{
			return RectangleF.Empty;
		}
		// Starts from the first item's edges: items at (0,0,2,2) and (5,1,1,4) give left 0, top 0,
		// right 6, bottom 5, a 6 by 5 rectangle.
		LayoutItem first = (LayoutItem)items[0];
		float left = first.Bounds.Left;
		float top = first.Bounds.Top;
		float right = first.Bounds.Right;
		float bottom = first.Bounds.Bottom;
		for (int i = 1; i < items.Count; i++)
		{
			LayoutItem item = (LayoutItem)items[i];
			left = Math.Min(left, item.Bounds.Left);
			top = Math.Min(top, item.Bounds.Top);
			right = Math.Max(right, item.Bounds.Right);
			bottom = Math.Max(bottom, item.Bounds.Bottom);
		}
		return RectangleF.FromLTRB(left, top, right, bottom);
	}

	/// <summary>
	/// Fills the groups in a fixed order: lowest left edges, highest top edges, highest left edges,
	/// lowest top edges, each walk skipping items an earlier walk marked. The leftovers are split
	/// by left edge, the top-ordered cursor is split to match, and each non-empty half becomes a
	/// child.
	/// </summary>
	private void Partition(LayoutNode node, RectCursor byLeft, RectCursor byTop)
	{
		// With 10 items and SplitLimit 4 this is min(4, ceil(2.5)) = 3, so the groups take 3, 3, 3
		// and 1 items and no children are made.
		int limit = Math.Min(splitLimit, (int)Math.Ceiling((double)(byLeft.ItemCount / 4f)));
		while (node.FirstItems.Count < limit && byLeft.MoveNext())
		{
			LayoutItem item = byLeft.Current;
			item.IsMarked = true;
			node.FirstItems.Add(item);
		}
		node.FirstBounds = GetBounds(node.FirstItems);
		while (node.SecondItems.Count < limit && byTop.MovePrevious())
		{
			// Last is the slot MovePrevious just stepped to, so the group takes the highest
			// remaining top edge.
			LayoutItem item = byTop.Last;
			item.IsMarked = true;
			node.SecondItems.Add(item);
		}
		node.SecondBounds = GetBounds(node.SecondItems);
		while (node.ThirdItems.Count < limit && byLeft.MovePrevious())
		{
			LayoutItem item = byLeft.Last;
			item.IsMarked = true;
			node.ThirdItems.Add(item);
		}
		node.ThirdBounds = GetBounds(node.ThirdItems);
		while (node.FourthItems.Count < limit && byTop.MoveNext())
		{
			LayoutItem item = byTop.Current;
			item.IsMarked = true;
			node.FourthItems.Add(item);
		}
		node.FourthBounds = GetBounds(node.FourthItems);
		ArrayList leftSplit = byLeft.SplitLeft(limit);
		ArrayList topSplit = byTop.SplitRemaining();
		byLeft.ClearItems();
		byTop.ClearItems();
		// Only unmarked items reach the split lists, so a child never gets an item already in a
		// group; when remaining was zero, only SecondChild is made.
		if (((ArrayList)leftSplit[0]).Count > 0)
		{
			node.FirstChild = new LayoutNode();
			Partition(node.FirstChild, new RectCursor((ArrayList)leftSplit[0]), new RectCursor((ArrayList)topSplit[0]));
		}
		if (((ArrayList)leftSplit[1]).Count > 0)
		{
			node.SecondChild = new LayoutNode();
			Partition(node.SecondChild, new RectCursor((ArrayList)leftSplit[1]), new RectCursor((ArrayList)topSplit[1]));
		}
	}
}
