/*
 * Builds a layered spatial index over rectangles and answers overlap queries against it. Arrange
 * sorts the items twice, by left edge and by top edge, and TsBuildBspTree fills each node's four
 * strips from both ends of both orders, then splits the leftover items between two child nodes.
 * Both sorted lists hold the same LayoutItem objects, so an IsMarked flag set through one order is
 * seen by the other. Arrange then wraps the non-empty strips as new items and rebuilds, so that
 * upper layers hold lists of lower ones. LayoutInto walks the final root, descends only into
 * strips and groups whose bounds overlap the query, and appends the payloads of matching leaf
 * items.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Spatial index over rectangles, built from bounded strips of items and split recursively.
/// </summary>
internal class SliceLayout 
{
	/// <summary>
	/// Null until Arrange runs, and LayoutInto reads it without a null check, so Arrange has to be
	/// called first.
	/// </summary>
	private LayoutNode rootNode;
	/// <summary>
	/// Upper bound on items per strip. A node's actual strip size is the smaller of this value and
	/// a quarter of its items rounded up. It is read only while building, so a change takes effect
	/// at the next Arrange.
	/// </summary>
	private int tsHeight = 4;

	public int StripLimit 
	{
		get { return tsHeight; }
		set { tsHeight = value; }
	}

	/// <summary>
	/// One level of the index: four strips, each a list of items plus the union of their bounds,
	/// and up to two children built from the items no strip took. An empty strip keeps
	/// RectangleF.Empty bounds.
	/// </summary>
	internal class LayoutNode 
	{
		private RectangleF leftBounds;
		private RectangleF rightBounds;
		private RectangleF topBounds;
		private RectangleF bottomBounds;

		private LayoutNode firstChild;
		private LayoutNode secondChild;

		private ArrayList leftItems = new ArrayList();
		private ArrayList rightItems = new ArrayList();
		private ArrayList topItems = new ArrayList();
		private ArrayList bottomItems = new ArrayList();

		internal ArrayList LeftItems 
		{
			get {	return leftItems;	}
			set {	leftItems = value;	}
		}

		internal ArrayList RightItems 
		{
			get {	return rightItems;	}
			set {	rightItems = value;	}
		}

		internal ArrayList TopItems 
		{
			get {	return topItems;	}
			set {	topItems = value;	}
		}

		internal ArrayList BottomItems 
		{
			get {	return bottomItems;	}
			set {	bottomItems = value;	}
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

		public RectangleF LeftBounds 
		{
			get { return leftBounds; }
			set { leftBounds = value; }
		}

		public RectangleF RightBounds 
		{
			get { return rightBounds; }
			set { rightBounds = value; }
		}

		public RectangleF TopBounds 
		{
			get { return topBounds; }
			set { topBounds = value; }
		}

		public RectangleF BottomBounds 
		{
			get { return bottomBounds; }
			set { bottomBounds = value; }
		}
	}

	/// <summary>
	/// The payload is a caller object, a list of LayoutItem made by CollectGroups, or a LayoutNode,
	/// and the query and numbering walks branch on which of these it is.
	/// </summary>
	internal class LayoutItem 
	{
		private RectangleF rect;
		private object payload;
		/// <summary>
		/// Set once the item is taken into a strip; both sequences of a build share the item, so
		/// the other sequence then skips it.
		/// </summary>
		private bool isMarked = false;
		/// <summary>
		/// Set by TakeStrip on the left-sorted sequence and read by TakeRemainder on the top-sorted
		/// one, which resets it to None; this lets both sequences split the leftovers into the same
		/// two halves.
		/// </summary>
		private TsEnum placement = TsEnum.None;

		internal enum TsEnum
		{
			None = 0, Left = 1, Rest = 2
		}

		internal TsEnum Placement	
		{
			get 
			{
				return placement;
			}
			set 
			{
				placement = value;
			}
		}
		
		internal bool IsMarked 
		{
			get 
			{
				return isMarked;
			}
			set 
			{
				isMarked = value;
			}
		}

		internal RectangleF Bounds 
		{
			get 
			{
				return rect;
			}
			set 
			{
				rect = value;
			}
		}

		internal object Payload 
		{
			get 
			{
				return payload;
			}
			set 
			{
				payload = value;
			}
		}

		///<summary>
		///Constructor.
		///</summary>
		///<param name="r">The rectangle.</param>
		///<param name="o">The object.</param>
		internal LayoutItem(RectangleF r, object o) 
		{
			rect = r;
			payload = o;
		}
	}

	/// <summary>
	/// Sort by the left wall of a rect.
	/// </summary>
	private class LeftComparer : IComparer 
	{
		/// <summary>
		/// Orders ascending by left edge; every element must be a LayoutItem or the cast throws.
		/// </summary>
		public int Compare(object x, object y)
		{
			return ((LayoutItem)x).Bounds.Left.CompareTo( ((LayoutItem)y).Bounds.Left );
		}
	}

	/// <summary>
	/// Sort by the top wall of a rect.
	/// </summary>
	private class TopComparer : IComparer 
	{
		/// <summary>
		/// Orders ascending by top edge and feeds the Right and Bottom strips.
		/// </summary>
		public int Compare(object x, object y)
		{
			return ((LayoutItem)x).Bounds.Top.CompareTo( ((LayoutItem)y).Bounds.Top );
		}
	}

	/// <summary>
	/// Helper class for simplifying the stepping through rects from both ends.
	/// </summary>
	private class ItemSequence 
	{
		private ArrayList container;
		private int count;
		/// <summary>
		/// Front position, moved forward by AdvanceFront, while count is the back position, moved
		/// down by AdvanceBack; the unmarked items left over always lie strictly between the two.
		/// </summary>
		private int cursor = -1;

		internal ItemSequence(ArrayList container, IComparer comparer) 
		{
			this.container = container;
			this.container.Sort(comparer);
			count = container.Count;
		}

		/// <summary>
		/// The child lists from TakeStrip and TakeRemainder keep their parent's order, so they are
		/// used unsorted.
		/// </summary>
		internal ItemSequence(ArrayList container) 
		{
			this.container = container;
			count = container.Count;
		}

		/// <summary>
		/// Moves to the next unmarked item and returns true, or returns false with the position on
		/// the last index; FrontItem is valid only after a true result.
		/// </summary>
		internal bool AdvanceFront() 
		{
			bool bMove = false;

			while(cursor < container.Count - 1) 
			{
				cursor++;
				if(!((LayoutItem)container[cursor]).IsMarked) 
				{
					bMove = true;
					break;
				}
			}

			return bMove;
		}

		internal LayoutItem FrontItem() 
		{
			return (LayoutItem)container[cursor];
		}

		/// <summary>
		/// Moves down to the previous unmarked item; returns false once the position reaches zero
		/// without finding one.
		/// </summary>
		internal bool AdvanceBack() 
		{
			bool bMove = false;

			while(count > 0) 
			{
				count--;
				if(!((LayoutItem)container[count]).IsMarked) 
				{
					bMove = true;
					break;
				}
			}

			return bMove;
		}

		internal LayoutItem BackItem() 
		{
			return (LayoutItem)container[count];
		}

		/// <summary>
		/// Splits the unmarked items between the two positions into list 0 (tagged Left) and list 1
		/// (tagged Rest). List 0 takes up to (Count - 4 * stripSize) / 2 items, where Count is the
		/// whole sequence. Example: with 20 items and stripSize 4, the strips leave 4 items, so
		/// maxLength is (20 - 16) / 2 = 2 and each list gets two.
		/// </summary>
		internal ArrayList TakeStrip(int stripSize) 
		{
			LayoutItem someRect;
			ArrayList temp = new ArrayList();
			ArrayList temp1 = new ArrayList();
			int maxLength = (container.Count - 4 * stripSize) / 2;

			int i = cursor + 1;

			while(i < count) 
			{
				someRect = (LayoutItem)container[i];
				if(!someRect.IsMarked) 
				{
					if(maxLength > 0) 
					{
						someRect.Placement = LayoutItem.TsEnum.Left;
						temp.Add(container[i]);
						maxLength--;
					}
					else 
					{
						someRect.Placement = LayoutItem.TsEnum.Rest;
						temp1.Add(container[i]);
					}
				}

				i++;
			}

			ArrayList permanent = new ArrayList();
			permanent.Add(temp);
			permanent.Add(temp1);

			return permanent;
		}

		/// <summary>
		/// Has to run after TakeStrip on the other sequence of the same node, because it splits by
		/// the Placement tags set there. List 0 gets the same items as TakeStrip's list 0, in this
		/// sequence's order.
		/// </summary>
		internal ArrayList TakeRemainder() 
		{
			LayoutItem someRect;
			ArrayList temp = new ArrayList();
			ArrayList temp1 = new ArrayList();

			int i = cursor + 1;

			while(i < count)
			{       
				someRect = (LayoutItem)container[i];
				if(!someRect.IsMarked) 
				{
					if(someRect.Placement != LayoutItem.TsEnum.Left) 
					{
						temp1.Add(container[i]);
					}
					else 
					{
						temp.Add(container[i]);
					}
					someRect.Placement = LayoutItem.TsEnum.None;
				}

				i++;
			}

			ArrayList permanent = new ArrayList();
			permanent.Add(temp);
			permanent.Add(temp1);

			return permanent;
		}

		internal void Clear() 
		{
			container.Clear();
		}

		/// <summary>
		/// Gives the full list size, not the number of unmarked items.
		/// </summary>
		internal int Count()
		{
			return container.Count;
		}
	}

	/// <summary>
	/// Main method for building the index.
	/// </summary>
	/// <param name="items">List of LayoutItems.</param>
	internal void Arrange(ArrayList items) 
	{
		// Sorting happens in place, and the root build clears its lists at the end, so the list
		// passed in is left sorted and then emptied.
		int lastCount = items.Count;
		rootNode = new LayoutNode();
		TsBuildBspTree(rootNode, new ItemSequence(items, new LeftComparer()), new ItemSequence((ArrayList)items.Clone(), new TopComparer()));

		// Each pass wraps every non-empty strip as one item and indexes those items again. The
		// loop ends once all groups fit into the root's four strips, with no children left, or
		// when a pass no longer reduces the number of groups.
		while(rootNode.FirstChild != null || rootNode.SecondChild != null) 
		{
			// Example with StripLimit 4: 100 items give 28 non-empty strips and rebuilding those
			// gives 10. The 10 then fit in the root's strips as 3, 3, 3 and 1, and the loop ends.
			items = new ArrayList();
			CollectGroups(rootNode, items);
			// A pass that does not shrink the count keeps the previous tree and drops these
			// groups.
			if(items.Count >= lastCount) 
				break;
			lastCount = items.Count;
			rootNode = new LayoutNode();
			TsBuildBspTree(rootNode, new ItemSequence(items, new LeftComparer()), new ItemSequence((ArrayList)items.Clone(), new TopComparer()));
		}
	}

	/// <summary>
	/// Adds one to depth for each leaf item, descending into nested lists and nodes in stored
	/// order.
	/// </summary>
	private void NumberItems(ArrayList sortedRect, ref int depth) 
	{
		foreach(LayoutItem frag in sortedRect) 
		{
			LayoutNode childNode = frag.Payload as LayoutNode;
			if(childNode != null) 
			{
				NumberNode(childNode, ref depth);
			}
			else 
			{
				ArrayList childList = frag.Payload as ArrayList;
				if(childList != null) 
				{
					NumberItems(childList, ref depth);
				}
				else 
				{
					depth++;
				}
			}
		}
	}

	/// <summary>
	/// Counts every leaf under node, strips in left, right, top, bottom order and then both
	/// children; depth is only incremented, so it counts up from the caller's value.
	/// </summary>
	internal void NumberNode(LayoutNode node, ref int depth) 
	{
		NumberItems(node.LeftItems, ref depth);
		NumberItems(node.RightItems, ref depth);
		NumberItems(node.TopItems, ref depth);
		NumberItems(node.BottomItems, ref depth);

		if(node.FirstChild != null) 
		{
			NumberNode(node.FirstChild, ref depth);
		}
		if(node.SecondChild != null) 
		{
			NumberNode(node.SecondChild, ref depth);
		}
	}

	/// <summary>
	/// Query the index for all the objects whose rects overlap the queryRect.
	/// </summary>
	/// <param name="queryRect">Overlapping rect</param>
	/// <param name="containers">List that receives the objects the query overlaps.</param>
	internal void LayoutInto(RectangleF queryRect, ArrayList containers) 
	{
		TsQuery(rootNode, queryRect, containers);
	}

	/// <summary>
	/// Skips the whole list when its bounds miss the query. RectangleF.IsEmpty is true for zero
	/// width or height, so edge-only contact and a zero-size query count as no overlap. A matching
	/// item recurses into a nested node or list, or else adds its payload, even a null one.
	/// </summary>
	private void TsQuery(RectangleF queryRect, ArrayList containers, ArrayList items, RectangleF boundingRect) 
	{
		RectangleF interesectRect = RectangleF.Intersect(boundingRect, queryRect);
		if(interesectRect.IsEmpty) 
			return;

		foreach(LayoutItem frag in items) 
		{
			RectangleF fragRect = RectangleF.Intersect(frag.Bounds, queryRect);
			if(fragRect.IsEmpty) 
				continue;

			LayoutNode childNode = frag.Payload as LayoutNode;
			if(childNode != null) 
			{
				TsQuery(childNode, queryRect, containers);
			}
			else 
			{
				ArrayList childList = frag.Payload as ArrayList;
				if(childList != null) 
				{
					TsQuery(queryRect, containers, childList, frag.Bounds);
				}
				else 
				{
					containers.Add(frag.Payload);
				}
			}
		}
	}

	/// <summary>
	/// Visits all four strips and both children unconditionally; pruning happens only in the bounds
	/// checks of the list overload.
	/// </summary>
	private void TsQuery(LayoutNode node, RectangleF queryRect, ArrayList containers) 
	{
		TsQuery(queryRect, containers, node.LeftItems, node.LeftBounds);
		TsQuery(queryRect, containers, node.RightItems, node.RightBounds);
		TsQuery(queryRect, containers, node.TopItems, node.TopBounds);
		TsQuery(queryRect, containers, node.BottomItems, node.BottomBounds);

		if(node.FirstChild != null) 
		{
			TsQuery(node.FirstChild, queryRect, containers);
		}
		if(node.SecondChild != null) 
		{
			TsQuery(node.SecondChild, queryRect, containers);
		}
	}

	/// <summary>
	/// Collects every non-empty strip of the tree as a new item holding the strip's list.
	/// </summary>
	private static void CollectGroups(LayoutNode node, ArrayList groups) 
	{
		// Every strip that holds items is wrapped, even when its bounds have zero width or height.
		if(node.LeftItems.Count > 0) 
		{
			// The payload is the strip's own list, not a copy, so queries on the next layer reach
			// the same items.
			groups.Add(new LayoutItem(node.LeftBounds, node.LeftItems));
		}
		if(node.RightItems.Count > 0) 
		{
			groups.Add(new LayoutItem(node.RightBounds, node.RightItems));
		}
		if(node.TopItems.Count > 0) 
		{
			groups.Add(new LayoutItem(node.TopBounds, node.TopItems));
		}
		if(node.BottomItems.Count > 0) 
		{
			groups.Add(new LayoutItem(node.BottomBounds, node.BottomItems));
		}

		if(node.FirstChild != null) 
		{
			CollectGroups(node.FirstChild, groups);
		}
		if(node.SecondChild != null) 
		{
			CollectGroups(node.SecondChild, groups);
		}
	}

	/// <summary>
	/// Takes a list of LayoutItems and returns the Bounding Rectangle of all its contents.
	/// </summary>
	/// <param name="containers">List of LayoutItems</param>
	/// <returns>Bounding Rect</returns>
	private static RectangleF TsBoundingRect(ArrayList containers) 
	{
		// Starts from the first item's edges and widens them over the rest: rects (0,0,2,2) and
		// (1,3,2,2) give left 0, top 0, right 3, bottom 5. An empty list gives RectangleF.Empty,
		// which no query overlaps.
		float minX, minY, maxX, maxY;

		if(containers.Count > 0) 
		{
			LayoutItem fragment = (LayoutItem)containers[0];

			minX = fragment.Bounds.Left;
			minY = fragment.Bounds.Top;
			maxX = fragment.Bounds.Right;
			maxY = fragment.Bounds.Bottom;

			for(int i = 1; i <  containers.Count; i++) 
			{
				fragment = (LayoutItem)containers[i];
				minX = Math.Min(minX, fragment.Bounds.Left);
				minY = Math.Min(minY, fragment.Bounds.Top);
				maxX = Math.Max(maxX, fragment.Bounds.Right);
				maxY = Math.Max(maxY, fragment.Bounds.Bottom);
			}
		}
		else 
		{
			return RectangleF.Empty;
		}

		return RectangleF.FromLTRB(minX, minY, maxX, maxY);
	}

	/// <summary>
	/// Fills the four strips of the node from both ends of the sorted sequences
	/// and divides the remaining items between two child nodes.
	/// </summary>
	/// <param name="node">The node this recursion is operating on.</param>
	/// <param name="byLeft">Items sorted by left.</param>
	/// <param name="byTop">Items sorted by top.</param>
	private void TsBuildBspTree(LayoutNode node, ItemSequence byLeft, ItemSequence byTop) 
	{
		// Example: 10 items with StripLimit 4 give min(4, ceil(2.5)) = 3, so the strips hold 3, 3,
		// 3 and 1 items and no children are made.
		int stripSize = Math.Min(tsHeight, (int)Math.Ceiling(byLeft.Count() / 4f));

		// Left takes the smallest left edges, Right the largest tops, Top the largest left edges
		// and Bottom the smallest tops. Marking each taken item stops later loops, which may reach
		// it through the other order, from taking it twice.
		while(node.LeftItems.Count < stripSize && byLeft.AdvanceFront()) 
		{
			LayoutItem item = byLeft.FrontItem();
			item.IsMarked = true;
			node.LeftItems.Add(item);
		}
		node.LeftBounds = TsBoundingRect(node.LeftItems);

		while(node.RightItems.Count < stripSize && byTop.AdvanceBack()) 
		{
			LayoutItem item = byTop.BackItem();
			item.IsMarked = true;
			node.RightItems.Add(item);
		}
		node.RightBounds = TsBoundingRect(node.RightItems);

		while(node.TopItems.Count < stripSize && byLeft.AdvanceBack()) 
		{
			LayoutItem item = byLeft.BackItem();
			item.IsMarked = true;
			node.TopItems.Add(item);
		}
		node.TopBounds = TsBoundingRect(node.TopItems);

		while(node.BottomItems.Count < stripSize && byTop.AdvanceFront()) 
		{
			LayoutItem item = byTop.FrontItem();
			item.IsMarked = true;
			node.BottomItems.Add(item);
		}
		node.BottomBounds = TsBoundingRect(node.BottomItems);

		// TakeStrip must come before TakeRemainder, which splits by the tags TakeStrip sets.
		ArrayList sortByLeftWall = byLeft.TakeStrip(stripSize);
		ArrayList sortByTopWall = byTop.TakeRemainder();
		// The leftovers are already copied into new lists, so the current lists can be emptied.
		byLeft.Clear();
		byTop.Clear();

		// A child is built only for a non-empty half, and it receives the same items in both
		// orders.
		if(((ArrayList)sortByLeftWall[0]).Count > 0) 
		{
			node.FirstChild = new LayoutNode();
			TsBuildBspTree(node.FirstChild, new ItemSequence((ArrayList)sortByLeftWall[0]), new ItemSequence((ArrayList)sortByTopWall[0]));
		}

		if(((ArrayList)sortByLeftWall[1]).Count > 0) 
		{
			node.SecondChild = new LayoutNode();
			TsBuildBspTree(node.SecondChild, new ItemSequence((ArrayList)sortByLeftWall[1]), new ItemSequence((ArrayList)sortByTopWall[1]));
		}
	}
}
