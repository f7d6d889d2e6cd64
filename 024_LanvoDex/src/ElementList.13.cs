/*
 * Keeps child elements in numbered slots, each slot being a list, and treats the whole group as
 * one layout element. Its bounds, center, average width, position, fill ratio and font style are
 * all derived from those children. AddElement, AddElements and RemoveElement call OnChanged, which
 * sets isDirty, so the next read of Bounds, Center, Position or another cached property runs
 * Recalculate first. The class is its own enumerator: GetEnumerator resets and returns this same
 * object, so all walks over one instance share a single position. The query methods walk the slots
 * and return collections of ElementNode entries that either match a rectangle or lie near a given
 * node.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

[System.Reflection.DefaultMemberAttribute("Item")]
internal partial class ElementList : Element, IElementCollection, IEnumerator, IEnumerable
{
	/// <summary>
	/// The list starts dirty, so the first read of a cached property runs Recalculate instead of
	/// returning default field values.
	/// </summary>
	internal ElementList()
	{
		isDirty = true;
		children = new sprồ();
	}

	/// <summary>
	/// Each element goes through AddElement, so each one is attached to this list and OnChanged
	/// runs once per element. An empty ArrayList gives an empty list that is still dirty.
	/// </summary>
	internal ElementList(ArrayList elements)
	{
		isDirty = true;
		children = new sprồ();

		foreach (Element element in elements)
		{
			this.AddElement(element);
		}
	}

	/// <summary>
	/// Returns true unconditionally here. The element is stored first, then handed this list, then
	/// the cached values are marked stale.
	/// </summary>
	internal virtual bool AddElement(Element element)
	{
		children.ᜇ(element);
		element.ᜅ(this);
		this.OnChanged();
		return true;
	}

	/// <summary>
	/// Walks the other list through its shared enumerator, so any walk already under way over that
	/// list is reset.
	/// </summary>
	internal void AddElementList(ElementList list)
	{
		foreach (ElementNode node in list)
		{
			this.AddElement(node.ᜇ());
		}
	}

	/// <summary>
	/// Gathers references from every slot, in slot order and then index order, into one new
	/// ArrayList.
	/// </summary>
	internal ArrayList CopyItems()
	{
		ArrayList result = new ArrayList();
		for (int slot = 0; slot < children.ᜋ(); slot++)
		{
			for (int index = 0; index < children.ᜀ(slot).Count; index++)
			{
				result.Add(children.ᜀ(slot)[index]);
			}
		}
		return result;
	}

	/// <summary>
	/// Resets fontStyle to Undefined as well as setting isDirty, then lets the base class react.
	/// </summary>
	internal override void OnChanged()
	{
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		isDirty = true;
		base.OnChanged();
	}

	/// <summary>
	/// Emits a marker two units wide to the right of Position before visiting each child, so the
	/// visitor sees this list's mark first. Reading Position here may run Recalculate.
	/// </summary>
	internal override void Accept(IElementVisitor visitor)
	{
		PointF end = PointF.Add(this.Position, new Size(0x2, 0x0));
		spr᫃ marker = spr᫃.ᜁ(this.Position, end);
		marker.ᜀ(new ShapeStyle(sprṹ.ᜡ));
		visitor.ᜁ(marker);

		foreach (ElementNode node in this)
		{
			node.ᜇ().Accept(visitor);
		}
	}

	/// <summary>
	/// One pendingLayout object is reused across calls: the first call creates it, and later calls
	/// invoke ᜅ and pass the sort settings again before refilling it. Every element in every slot
	/// is added as a node addressed by slot and index. The settings are applied once more after
	/// filling. The same object is returned each time, so every caller shares it with later calls.
	/// </summary>
	internal sprᤦ LayoutSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (this.pendingLayout == null)
		{
			this.pendingLayout = new sprᤦ(dimension, ascending);
		}
		else
		{
			this.pendingLayout.ᜅ();
			this.pendingLayout.ᜀ(dimension, ascending);
		}

		for (int slot = 0; slot < ChildCount; slot++)
		{
			for (int index = 0; index < children.ᜀ(slot).Count; index++)
			{
				this.pendingLayout.ᜄ(new ElementNode(slot, index, this.children));
			}
		}

		this.pendingLayout.ᜀ(dimension, ascending);
		return pendingLayout;
	}

	/// <summary>
	/// Passes the whole list to the child store in one call, attaches each element, and calls
	/// OnChanged once instead of once per element.
	/// </summary>
	internal virtual void AddElements(ArrayList elements)
	{
		this.children.ᜁ(elements);
		foreach (Element element in elements)
		{
			element.ᜅ(this);
		}
		OnChanged();
	}

	/// <summary>
	/// Stops at the first child of type sprἚ, which leaves the shared enumerator where the match
	/// was found.
	/// </summary>
	internal bool HasBreakElement()
	{
		bool result = false;
		foreach (ElementNode node in this)
		{
			if (node.ᜇ() is sprἚ)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Calls nothing on the removed element; it only takes it out of the store and marks the list
	/// dirty.
	/// </summary>
	internal void RemoveElement(Element element)
	{
		children.ᜅ(element);
		OnChanged();
	}

	void IElementCollection.ᜀ()
	{
		children.ᜅ();
	}

	/// <summary>
	/// Unlike RemoveElement, this does not call OnChanged, so cached values stay as they are until
	/// some other change sets isDirty.
	/// </summary>
	public override void ClearElements()
	{
		children.ᜅ();
	}

	bool IElementCollection.ᜁ()
	{
		return children.ᜁ();
	}

	bool IElementCollection.ᜂ()
	{
		return children.ᜄ();
	}

	/// <summary>
	/// Keeps calling children.ᜄ while it returns false and children.ᜁ returns true. It returns the
	/// result of the last ᜄ call.
	/// </summary>
	public override bool Advance()
	{
		bool moved = children.ᜄ();
		while (!moved && children.ᜁ())
		{
			moved = children.ᜄ();
		}
		return moved;
	}

	/// <summary>
	/// Resets through the interface member and returns this same instance, typed as the collection.
	/// </summary>
	internal IElementCollection Rewind()
	{
		IElementCollection collection = this;
		collection.ᜀ();
		return collection;
	}

	#region Enumerator

	/// <summary>
	/// Returns this object after Reset rather than a new enumerator, so only one walk over a given
	/// list can be active at a time.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((Element)this).GetEnumerator();
	}

	internal bool HasChildren()
	{
		return children.ᜃ();
	}
	#endregion

	internal sprᤦ LayoutWithin(RectangleF area)
	{
		return this.LayoutClipped(area, true);
	}

	/// <summary>
	/// Uses non-strict LayoutCore with a ratio of 2, so it keeps children whose overlap with area
	/// is both wider and taller than 2 units. Each kept child moves into a new ElementBox and ᜆ is
	/// called on its node. ExpandNested then deals with nested lists.
	/// </summary>
	internal ElementBox BuildBlock(RectangleF area)
	{
		sprᤦ layout = LayoutCore(area, 2f, false);
		ElementBox box = new ElementBox();
		foreach (ElementNode node in layout)
		{
			box.AddElement(node.ᜇ());
			node.ᜆ();
		}
		ExpandNested();
		return box;
	}

	/// <summary>
	/// An empty area returns null, not an empty result. Children that do not intersect area are
	/// skipped. With strict set, an intersecting child is kept only if FloatTolerance.ᜅ accepts its
	/// bounds against area. The walk is bracketed by children.ᜊ before it and children.ᜂ after it.
	/// </summary>
	internal sprᤦ LayoutClipped(RectangleF area, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}

		sprᤦ result = new sprᤦ();
		this.children.ᜊ();
		foreach (ElementNode node in this)
		{
			RectangleF overlap = RectangleF.Intersect(node.ᜇ().Bounds, area);
			if (overlap.IsEmpty)
			{
				continue;
			}
			if (!strict || FloatTolerance.ᜅ(node.ᜇ().Bounds, area))
			{
				result.ᜄ(node);
			}
		}
		children.ᜂ();
		return result;
	}

	internal sprᤦ LayoutWithGap(RectangleF area, float ratio)
	{
		return this.LayoutCore(area, ratio, true);
	}

	/// <summary>
	/// A nested ElementList that passes the test is replaced by its own flattened layout, using the
	/// same area and ratio, so list nodes never appear in the result themselves.
	/// </summary>
	internal sprᤦ LayoutFlattened(RectangleF area, float ratio)
	{
		sprᤦ result = new sprᤦ();
		sprᤦ layout = this.LayoutWithGap(area, ratio);
		foreach (ElementNode node in layout)
		{
			if (node.ᜇ() is ElementList)
			{
				result.ᜀ(((ElementList)node.ᜇ()).LayoutFlattened(area, ratio));
			}
			else
			{
				result.ᜄ(node);
			}
		}
		return result;
	}

	/// <summary>
	/// Shared by BuildBlock (non-strict) and LayoutWithGap (strict). Non-strict mode treats ratio
	/// as an absolute size that the intersection must exceed in both width and height. Strict mode
	/// defers to IsSignificantOverlap, where ratio is compared with FloatTolerance measures.
	/// </summary>
	internal sprᤦ LayoutCore(RectangleF area, float ratio, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}

		sprᤦ result = new sprᤦ();
		this.children.ᜊ();
		foreach (ElementNode node in this)
		{
			RectangleF overlap = RectangleF.Intersect(node.ᜇ().Bounds, area);
			if (overlap.IsEmpty)
			{
				continue;
			}
			if (strict)
			{
				if (IsSignificantOverlap(node, ratio, overlap, area))
				{
					result.ᜄ(node);
				}
			}
			else if (ExceedsSize(ratio, overlap))
			{
				result.ᜄ(node);
			}
		}
		this.children.ᜂ();
		return result;
	}

	/// <summary>
	/// Three tests are tried in order. The first passes when the overlap measure divided by the
	/// area measure exceeds ratio. The second passes when ᜆ(bounds, area) is exactly 1 and
	/// ᜇ(bounds, area) exceeds ratio. The third is the second with bounds and area swapped. For
	/// example, with ratio 0.5, an overlap value of 30 against an area value of 50 gives 0.6 and
	/// passes the first test.
	/// </summary>
	private static bool IsSignificantOverlap(ElementNode node, float ratio, RectangleF overlap, RectangleF area)
	{
		RectangleF bounds = node.ᜇ().Bounds;
		if (FloatTolerance.ᜀ(overlap) / FloatTolerance.ᜀ(area) > ratio)
		{
			return true;
		}
		if (FloatTolerance.ᜆ(bounds, area) == 1f && FloatTolerance.ᜇ(bounds, area) > ratio)
		{
			return true;
		}
		if (FloatTolerance.ᜆ(area, bounds) != 1f)
		{
			return false;
		}
		return FloatTolerance.ᜇ(area, bounds) > ratio;
	}

	/// <summary>
	/// Both sides must be strictly greater than size. A 3 by 2 rectangle fails with size 2 because
	/// its height only equals the limit.
	/// </summary>
	private static bool ExceedsSize(float size, RectangleF rect)
	{
		if (rect.Width > size)
		{
			return rect.Height > size;
		}
		return false;
	}

	/// <summary>
	/// The direction methods differ only in the flags they pass on. forward picks whether
	/// LocateRange walks to higher or lower slots, firstOnly stops after the first slot with hits,
	/// and the seven-argument overload adds stopAtGap.
	/// </summary>
	internal sprᤦ LayoutLeft(ElementNode node, float width, float height)
	{
		bool forward = false;
		bool firstOnly = true;
		return this.LocateRange(node.ᜀ(), node.ᜈ(), width, height, forward, firstOnly);
	}

	internal sprᤦ LayoutRight(ElementNode node, float width, float height)
	{
		bool forward = false;
		bool firstOnly = true;
		return this.LocateRange(node.ᜀ(), node.ᜈ(), width, height, forward, firstOnly, true);
	}

	internal sprᤦ LayoutCenter(ElementNode node, float width, float height)
	{
		bool forward = true;
		bool firstOnly = true;
		return this.LocateRange(node.ᜀ(), node.ᜈ(), width, height, forward, firstOnly, true);
	}

	internal sprᤦ LayoutJustify(ElementNode node, float width, float height)
	{
		bool forward = true;
		bool firstOnly = true;
		return this.LocateRange(node.ᜀ(), node.ᜈ(), width, height, forward, firstOnly);
	}

	/// <summary>
	/// Collects hits from every later slot that passes the slot test, then adds neighbours from the
	/// node's own slot through ᜃ, skipping the node itself.
	/// </summary>
	internal sprᤦ LayoutLines(ElementNode node, float width, float height)
	{
		bool forward = true;
		bool firstOnly = false;
		sprᤦ result = this.LocateRange(node.ᜀ(), node.ᜈ(), width, height, forward, firstOnly);
		ArrayList neighbours = this.FindNeighbours(node.ᜇ(), this.GetSlot(node.ᜀ()), height, width);
		foreach (int index in neighbours)
		{
			if (index == node.ᜈ())
			{
				continue;
			}
			result.ᜃ(new ElementNode(node.ᜀ(), index, this.children));
		}
		return result;
	}

	/// <summary>
	/// Same as LayoutLines, but the walk goes backward through earlier slots.
	/// </summary>
	internal sprᤦ LayoutSpan(ElementNode node, float width, float height)
	{
		bool forward = false;
		bool firstOnly = false;
		sprᤦ result = this.LocateRange(node.ᜀ(), node.ᜈ(), width, height, forward, firstOnly);
		ArrayList neighbours = this.FindNeighbours(node.ᜇ(), this.GetSlot(node.ᜀ()), height, width);
		foreach (int index in neighbours)
		{
			if (index == node.ᜈ())
			{
				continue;
			}
			result.ᜃ(new ElementNode(node.ᜀ(), index, this.children));
		}
		return result;
	}

	/// <summary>
	/// Searches all slots through LocateInSlot rather than only the adjacent ones.
	/// </summary>
	internal sprᤦ LayoutOutside(ElementNode node, float width, float height)
	{
		bool forward = true;
		bool firstOnly = false;
		sprᤦ result = this.LocateInSlot(node.ᜀ(), node.ᜈ(), width, height, forward, firstOnly);
		return result;
	}

	internal sprᤦ LayoutFloat(ElementNode node, float width, float height)
	{
		bool forward = false;
		bool firstOnly = false;
		sprᤦ result = this.LocateInSlot(node.ᜀ(), node.ᜈ(), width, height, forward, firstOnly);
		return result;
	}

	/// <summary>
	/// Works depth first: each nested list is expanded before its count is checked, so a list left
	/// empty by its own pass has ᜆ called on its node here. It calls base.OnChanged directly,
	/// skipping this class's override, so isDirty and fontStyle are not reset by this step.
	/// </summary>
	internal virtual bool ExpandNested()
	{
		foreach (ElementNode node in this)
		{
			if (!(node.ᜇ() is ElementList))
			{
				continue;
			}
			ElementList nested = (ElementList)node.ᜇ();
			nested.ExpandNested();
			if (nested.TotalChildCount == 0)
			{
				node.ᜆ();
			}
		}
		base.OnChanged();
		return children.ᜍ();
	}

	internal ElementNode CreateSlot(int slot, int index)
	{
		return new ElementNode(slot, index, this.children);
	}

	internal void TrimElements()
	{
		this.children.ᜈ();
	}

	/// <summary>
	/// Returns true only when every slot's ᜍ value is 0, and also when there are no slots.
	/// Recalculate, FirstText and AverageHeight treat this result as the empty case.
	/// </summary>
	internal bool AllSized()
	{
		bool result = true;
		for (int slot = 0; slot < children.ᜋ(); slot++)
		{
			if (this.GetSlot(slot).ᜍ() != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void DetachElement(Element element)
	{
		children.ᜆ(element);
	}

	/// <summary>
	/// If ᜧ returns something other than null, it is cast to ElementList and this list is passed to
	/// its DetachElement. The cast throws if it is some other kind of Element.
	/// </summary>
	private void DetachFromParent()
	{
		this.children.ᜉ();
		if (ᜧ() != null)
		{
			((ElementList)ᜧ()).DetachElement(this);
		}
	}

	/// <summary>
	/// Takes the first child's style and returns Mixed at the first child that differs; an empty
	/// sequence gives Undefined. For styles A, A, B the result becomes Mixed at the third node.
	/// </summary>
	internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle CombineFontStyle(IEnumerable items)
	{
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle result = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		bool first = true;
		foreach (ElementNode node in items)
		{
			if (first)
			{
				result = node.ᜇ().FontStyleValue;
				first = false;
			}
			else if (result != node.ᜇ().FontStyleValue)
			{
				result = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Averages the Center of the elements, so centers (0,0) and (4,2) give (2,1). With no items
	/// both coordinates are 0/0, which is NaN.
	/// </summary>
	internal static PointF AddChild(IEnumerable items)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;

		foreach (ElementNode node in items)
		{
			Element element = node.ᜇ();
			sumX += element.Center.X;
			sumY += element.Center.Y;
			count++;
		}

		return new PointF(sumX / count, sumY / count);
	}

	/// <summary>
	/// The count is an integer but the division happens in float, so widths 2 and 4 give 3 and an
	/// empty sequence gives NaN.
	/// </summary>
	internal static float AverageWidth(IEnumerable items)
	{
		float sum = 0f;
		int count = 0;
		foreach (ElementNode node in items)
		{
			Element element = node.ᜇ();
			sum += element.AverageWidthValue;
			count++;
		}
		return sum / count;
	}

	/// <summary>
	/// sprỉ elements count their full bounds area, while the others are weighted by their own
	/// FillAreaValue. For example, a 10 by 10 sprỉ plus a 10 by 10 element with fill 0.5, over 20
	/// by 10, gives (100 + 50) / 200 = 0.75. A zero width times height returns 0 instead of
	/// dividing.
	/// </summary>
	internal static float FillRatio(IEnumerable items, float width, float height)
	{
		float result = 0f;
		foreach (ElementNode node in items)
		{
			Element element = node.ᜇ();
			if (element is sprỉ)
			{
				result += element.Bounds.Width * element.Bounds.Height;
			}
			else
			{
				result += element.FillAreaValue * element.Bounds.Width * element.Bounds.Height;
			}
		}

		if (width * height != 0f)
		{
			return result / (width * height);
		}
		return 0f;
	}

	/// <summary>
	/// Scans every slot from the first one, skipping the origin position and TextElement
	/// candidates. With forward set, a slot's scan ends at the first non-text candidate whose right
	/// edge passes the origin's right edge. Without forward, a candidate is kept only if its left
	/// edge is not left of the origin's left edge. Kept candidates must also pass
	/// FloatTolerance.mza, and firstOnly returns right after the first one.
	/// </summary>
	private sprᤦ LocateInSlot(int slotIndex, int itemIndex, float width, float height, bool forward, bool firstOnly)
	{
		sprᤦ result = new sprᤦ();
		Element origin = this.GetSlot(slotIndex).ᜀ(itemIndex);

		for (int slot = 0; slot < ChildCount; slot++)
		{
			// more turns false at the end of the slot or when a forward scan overshoots; at the
			// origin's own index the scan simply advances.
			bool more = children.ᜀ(slot).Count != 0;
			int index = 0;
			while (more)
			{
				if (slotIndex == slot && itemIndex == index)
				{
					more = index + 1 < children.ᜀ(slot).Count;
				}
				else
				{
					Element candidate = this.GetSlot(slot).ᜀ(index);
					if (!(candidate is TextElement))
					{
						more = forward ? candidate.Bounds.Right <= origin.Bounds.Right : true;
						if (more)
						{
							bool near = FloatTolerance.mza(origin, candidate);
							bool aligned = forward ? true : candidate.Bounds.Left >= origin.Bounds.Left;
							if (near && aligned)
							{
								result.ᜄ(new ElementNode(slot, index, children));
								if (firstOnly)
								{
									return result;
								}
							}
						}
					}
					more = more && index + 1 < children.ᜀ(slot).Count;
				}
				index++;
			}
		}
		return result;
	}

	private sprᤦ LocateRange(int slotIndex, int itemIndex, float width, float height, bool forward, bool firstOnly)
	{
		return this.LocateRange(slotIndex, itemIndex, width, height, forward, firstOnly, false);
	}

	/// <summary>
	/// Steps one slot at a time from slotIndex in the chosen direction until it runs past either
	/// end. Slots whose ᜍ is 0 or whose ᜇ rectangle is empty are passed over. A slot that
	/// FloatTolerance.mzb accepts against the origin's slot contributes every index FindNeighbours
	/// finds, and firstOnly ends the walk after the first slot with hits. A rejected slot ends a
	/// forward walk, and ends a backward walk only when stopAtGap is set.
	/// </summary>
	private sprᤦ LocateRange(int slotIndex, int itemIndex, float width, float height, bool forward, bool firstOnly, bool stopAtGap)
	{
		sprᤦ result = new sprᤦ();
		Element origin = this.GetSlot(slotIndex).ᜀ(itemIndex);
		int slot = slotIndex;
		sprḾ originSlot = this.GetSlot(slotIndex);

		while (true)
		{
			if (forward)
			{
				slot++;
			}
			else
			{
				slot--;
			}

			if (forward ? slot >= ChildCount : slot < 0)
			{
				break;
			}

			sprḾ current = this.GetSlot(slot);
			if (current.ᜍ() == 0)
			{
				continue;
			}

			RectangleF bounds = current.ᜇ();
			if (bounds.IsEmpty)
			{
				continue;
			}

			if (FloatTolerance.mzb(originSlot, current))
			{
				ArrayList hits = this.FindNeighbours(origin, current, height, width);
				if (hits.Count == 0)
				{
					continue;
				}
				foreach (int index in hits)
				{
					result.ᜄ(new ElementNode(slot, index, this.children));
				}
				if (firstOnly)
				{
					break;
				}
			}
			else if (forward || stopAtGap)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps non-text candidates whose myz measure from origin is below verticalLimit and that
	/// either pass FloatTolerance.ᜆ or have a myy measure below horizontalLimit. It returns indices
	/// within the slot, not elements.
	/// </summary>
	private ArrayList FindNeighbours(Element origin, sprḾ slot, float horizontalLimit, float verticalLimit)
	{
		ArrayList result = new ArrayList();
		for (int index = 0; index < slot.ᜍ(); index++)
		{
			Element candidate = slot.ᜀ(index);
			if (candidate is TextElement)
			{
				continue;
			}
			if (!(FloatTolerance.myz(origin, candidate) < verticalLimit))
			{
				continue;
			}
			if (FloatTolerance.ᜆ(origin, candidate) || FloatTolerance.myy(origin, candidate) < horizontalLimit)
			{
				result.Add(index);
			}
		}
		return result;
	}

	/// <summary>
	/// isDirty is cleared first so that UpdateFillArea, which reads Bounds, does not re-enter this
	/// method. When AllSized is false, the values are recomputed between children.ᜊ and children.ᜂ.
	/// Otherwise every cached field is reset to its default.
	/// </summary>
	private void Recalculate()
	{
		this.isDirty = false;

		if (!this.AllSized())
		{
			this.children.ᜊ();

			this.DetachFromParent();
			this.UpdateCenter();
			this.UpdateAverageWidth();
			this.UpdatePosition();
			this.UpdateFillArea();
			this.UpdateFontStyle();

			this.children.ᜂ();
			return;
		}

		this.centerPoint = default(PointF);
		this.averageWidth = 0f;
		this.position = default(PointF);
		this.fillArea = 0f;
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	private void UpdateCenter()
	{
		centerPoint = AddChild(this);
	}

	private void UpdateAverageWidth()
	{
		averageWidth = AverageWidth(this);
	}

	/// <summary>
	/// Takes its value from the first element of slot 0. If there are no slots or slot 0 is empty,
	/// it throws InvalidOperationException.
	/// </summary>
	private void UpdatePosition()
	{
		if (this.children.ᜋ() != 0 && this.children.ᜀ(0).Count != 0)
		{
			position = ((Element)this.children.ᜀ(0)[0]).Position;
			return;
		}
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
	}

	private void UpdateFillArea()
	{
		fillArea = FillRatio(this, this.Bounds.Width, this.Bounds.Height);
	}

	private void UpdateFontStyle()
	{
		fontStyle = CombineFontStyle(this);
	}

	#region Properties

	internal int ChildCount
	{
		get { return this.children.ᜋ(); }
	}

	/// <summary>
	/// Builds a new sprḾ wrapper around the slot's list on every call.
	/// </summary>
	internal sprḾ GetSlot(int index)
	{
		return new sprḾ(children.ᜀ(index));
	}

	internal void SetSlot(int index, sprḾ slot)
	{
		this.children.ᜀ(index, slot.dzr());
	}

	/// <summary>
	/// Runs Recalculate when dirty, but returns the rectangle from children.ᜌ rather than a cached
	/// field. The setter ignores the value.
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return children.ᜌ();
		}
		set
		{
		}
	}

	/// <summary>
	/// Appends a separator string after every slot, including the last one.
	/// </summary>
	internal override string CollectText
	{
		get
		{
			StringBuilder builder = new StringBuilder();
			for (int slot = 0; slot < children.ᜋ(); slot++)
			{
				foreach (Element element in children.ᜀ(slot))
				{
					builder.Append(element.CollectText);
				}
				builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 4));
			}
			return builder.ToString();
		}
	}

	/// <summary>
	/// Assumes slot 0 exists and holds at least one element.
	/// </summary>
	internal override RectangleF FirstBounds
	{
		get
		{
			ArrayList first = children.ᜀ(0);
			return (first[0] as Element).FirstBounds;
		}
	}

	internal override PointF Center
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return centerPoint;
		}
	}

	internal override float AverageWidthValue
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return averageWidth;
		}
	}

	internal override PointF Position
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return position;
		}
		set
		{
			position = value;
		}
	}

	internal override float FillAreaValue
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return fillArea;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyleValue
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return fontStyle;
		}
	}

	internal double TotalWeight
	{
		get { return children.ᜆ(); }
	}

	ElementNode IElementCollection.ᜃ
	{
		get { return children.ᜇ(); }
	}

	public override object CurrentItem
	{
		get { return children.ᜇ(); }
	}

	/// <summary>
	/// Adds up the raw list sizes of all slots.
	/// </summary>
	internal int TotalChildCount
	{
		get
		{
			int total = 0;
			for (int slot = 0; slot < children.ᜋ(); slot++)
			{
				total += children.ᜀ(slot).Count;
			}
			return total;
		}
	}

	internal override bool IsContainer
	{
		get { return true; }
	}

	/// <summary>
	/// Compares against the absolute value of each slot's ᜊ but stores the signed value. For ᜊ
	/// values -5 then 3, it first takes -5 and then 3. With no slots it returns 0 in place of
	/// negative infinity.
	/// </summary>
	internal override float MaxWidth
	{
		get
		{
			float result = float.NegativeInfinity;
			for (int slot = 0; slot < ChildCount; slot++)
			{
				if (result < Math.Abs(this.GetSlot(slot).ᜊ()))
				{
					result = this.GetSlot(slot).ᜊ();
				}
			}
			if (result == float.NegativeInfinity)
			{
				return 0f;
			}
			return result;
		}
	}

	/// <summary>
	/// Returns an empty string when AllSized is true. Otherwise it starts from slot 0's first
	/// element and switches to another string from PdfNamedAction.b at the first child whose
	/// FirstText differs.
	/// </summary>
	internal override string FirstText
	{
		get
		{
			string result = "";
			if (AllSized())
			{
				return result;
			}
			result = this.GetSlot(0).ᜀ(0).FirstText;
			foreach (ElementNode node in this)
			{
				string text = node.ᜇ().FirstText;
				if (result != text)
				{
					result = LanvoDex.Actions.PdfNamedAction.b("", 2);
					break;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Averages the ᜆ values of the slots. The AllSized check returns 0 and so avoids dividing by a
	/// ChildCount of zero.
	/// </summary>
	internal override float AverageHeight
	{
		get
		{
			float sum = 0f;
			for (int slot = 0; slot < ChildCount; slot++)
			{
				sum += this.GetSlot(slot).ᜆ();
			}
			if (AllSized())
			{
				return 0f;
			}
			return sum / ChildCount;
		}
	}

	internal override bool SupportsSplit
	{
		get { return true; }
	}
	#endregion

	static ElementList()
	{
		unsetIndex = -1;
		infinity = float.PositiveInfinity;
	}
}
