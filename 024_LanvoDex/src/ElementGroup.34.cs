/*
 * Groups page elements into ordered segments, each segment a list of children, and answers layout
 * and geometry questions over them. Add and AddRange register children and invalidate cached
 * layout, and the bounds, location, average and font-style getters recompute those caches lazily
 * through Recalculate. The area queries and the Layout variants pick children by how they overlap
 * a rectangle or by how near they lie to an anchor in neighbouring segments. The group is its own
 * enumerator, so iterating it, or calling any method that iterates it, moves one shared cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ElementGroup : PageElement2, IElementCursor, IEnumerator, IEnumerable
{
	static ElementGroup()
	{
		eoa = -1;
		eob = float.PositiveInfinity;
	}

	/// <summary>
	/// Starts with the layout-dirty flag set, so the first cached getter triggers a full
	/// Recalculate.
	/// </summary>
	internal ElementGroup()
	{
		ens = true;
		enz = new ElementList();
	}

	internal ElementGroup(ArrayList elements)
	{
		ens = true;
		enz = new ElementList();
		foreach (PageElement2 current in elements)
		{
			Add(current);
		}
	}

	/// <summary>
	/// Each child is stored, then linked back to this group, and the cache is invalidated
	/// afterwards so the next getter sees the new child.
	/// </summary>
	internal virtual bool Add(PageElement2 element)
	{
		enz.ᜇ(element);
		element.ᜅ(this);
		InvalidateLayout();
		return true;
	}

	/// <summary>
	/// Walks the other group and re-adds each of its elements one by one through Add, so each is
	/// linked to this group and invalidates it.
	/// </summary>
	internal void AddGroup(ElementGroup group)
	{
		foreach (spr᫂ current in group)
		{
			Add(current.ᜇ());
		}
	}

	/// <summary>
	/// Copies every child, segment by segment, into one flat list in the stored order; an empty
	/// group gives an empty list.
	/// </summary>
	internal ArrayList FlattenElements()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < enz.ᜋ(); i++)
		{
			for (int j = 0; j < enz.ᜀ(i).Count; j++)
			{
				arrayList.Add(enz.ᜀ(i)[j]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Resets the cached font style and sets the dirty flag, so every cached getter recomputes on
	/// its next call.
	/// </summary>
	internal override void InvalidateLayout()
	{
		ent = PageFontStyle.Undefined;
		ens = true;
		base.InvalidateLayout();
	}

	/// <summary>
	/// A 2-unit horizontal line from the group's location goes to the target first, then each child
	/// renders itself in enumeration order.
	/// </summary>
	internal override void Render(sprṨ target)
	{
		PointF pointF = Location();
		PointF pointF2 = new PointF(pointF.X + 2f, Location().Y);
		TextLine textLine = TextLine.ᜁ(Location(), pointF2);
		textLine.ᜀ(new ss(ArgbColor.ᜡ));
		target.ᜁ((ElementTarget)textLine);
		foreach (spr᫂ current in this)
		{
			current.ᜇ().Render(target);
		}
	}

	/// <summary>
	/// The returned collection is one cached instance reused on every call, so a later call refills
	/// the object an earlier caller still holds.
	/// </summary>
	internal ElementCollection GetSortedElements(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (eny == null)
		{
			eny = new ElementCollection(dimension, ascending);
		}
		else
		{
			eny.ᜅ();
			eny.ᜀ(dimension, ascending);
		}
		// Every child in every segment is added as a segment/element position pair before the
		// final sort runs.
		for (int i = 0; i < ChildCount(); i++)
		{
			for (int j = 0; j < enz.ᜀ(i).Count; j++)
			{
				eny.ᜄ(new spr᫂(i, j, enz));
			}
		}
		eny.ᜀ(dimension, ascending);
		return eny;
	}

	/// <summary>
	/// Unlike Add, the whole list is stored first and the layout is invalidated once after all
	/// children are linked.
	/// </summary>
	internal virtual void AddRange(ArrayList elements)
	{
		enz.ᜁ(elements);
		foreach (PageElement2 current in elements)
		{
			current.ᜅ(this);
		}
		InvalidateLayout();
	}

	/// <summary>
	/// Stops at the first TextBlock child; a group with only nested groups returns false even if
	/// those hold text.
	/// </summary>
	internal bool ContainsText()
	{
		bool result = false;
		foreach (spr᫂ current in this)
		{
			if (current.ᜇ() is TextBlock)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void Remove(PageElement2 element)
	{
		enz.ᜅ(element);
		InvalidateLayout();
	}

	void IElementCursor.ᜀ()
	{
		enz.ᜅ();
	}

	public override void ClearElements()
	{
		enz.ᜅ();
	}

	bool IElementCursor.ᜁ()
	{
		return enz.ᜁ();
	}

	bool IElementCursor.ᜂ()
	{
		return enz.ᜄ();
	}

	public override bool IsLayoutComplete()
	{
		bool result = enz.ᜄ();
		while (!result && enz.ᜁ())
		{
			result = enz.ᜄ();
		}
		return result;
	}

	internal IElementCursor ClearAndSelf()
	{
		IElementCursor cursor = this;
		cursor.ᜀ();
		return cursor;
	}

	/// <summary>
	/// No separate enumerator object is made: the group resets its own position and returns itself,
	/// so two loops over the same group cannot run at once.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((PageElement2)this).GetEnumerator();
	}

	internal bool IsEmpty()
	{
		return enz.ᜃ();
	}

	internal ElementCollection LayoutArea(RectangleF area)
	{
		return LayoutWithin(area, true);
	}

	/// <summary>
	/// Uses the non-strict test with size 2, so a child is taken only when its overlap with the
	/// area is wider and taller than 2 units.
	/// </summary>
	internal ElementGroup2 GetElementsIn(RectangleF area)
	{
		ElementCollection found = LayoutAreaWithin(area, 2f, false);
		ElementGroup2 group = new ElementGroup2();
		foreach (spr᫂ current in found)
		{
			((ElementGroup)group).Add(current.ᜇ());
			current.ᜆ();
		}
		// Nested groups left with no children after the loop are handled by RemoveEmptyGroups
		// before the new group is returned.
		RemoveEmptyGroups();
		return group;
	}

	/// <summary>
	/// An empty area returns null rather than an empty collection. With containedOnly set, a child
	/// that only partly overlaps is also tested against the area before it is kept.
	/// </summary>
	internal ElementCollection LayoutWithin(RectangleF area, bool containedOnly)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementCollection result = new ElementCollection();
		enz.ᜊ();
		foreach (spr᫂ current in this)
		{
			RectangleF rectangleF = RectangleF.Intersect(current.ᜇ().Bounds(), area);
			if (rectangleF.IsEmpty)
			{
				continue;
			}
			if (containedOnly && !sprិ.ᜅ(current.ᜇ().Bounds(), area))
			{
				continue;
			}
			result.ᜄ(current);
		}
		enz.ᜂ();
		return result;
	}

	internal ElementCollection LayoutWithMargin(RectangleF area, float threshold)
	{
		return LayoutAreaWithin(area, threshold, true);
	}

	/// <summary>
	/// Recurses into nested groups with the same area and threshold, so the result holds leaf
	/// positions and never a nested group itself.
	/// </summary>
	internal ElementCollection LayoutWithPadding(RectangleF area, float threshold)
	{
		ElementCollection result = new ElementCollection();
		ElementCollection found = LayoutWithMargin(area, threshold);
		foreach (spr᫂ current in found)
		{
			if (current.ᜇ() is ElementGroup)
			{
				result.ᜀ(((ElementGroup)current.ᜇ()).LayoutWithPadding(area, threshold));
			}
			else
			{
				result.ᜄ(current);
			}
		}
		return result;
	}

	/// <summary>
	/// Strict mode applies the proportional overlap test; otherwise both sides of the intersection
	/// must exceed threshold. Returns null for an empty area.
	/// </summary>
	internal ElementCollection LayoutAreaWithin(RectangleF area, float threshold, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementCollection result = new ElementCollection();
		enz.ᜊ();
		foreach (spr᫂ current in this)
		{
			RectangleF rectangleF = RectangleF.Intersect(current.ᜇ().Bounds(), area);
			if (rectangleF.IsEmpty)
			{
				continue;
			}
			if (strict)
			{
				if (IsSignificantOverlap(current, threshold, rectangleF, area))
				{
					result.ᜄ(current);
				}
			}
			else if (ExceedsSize(threshold, rectangleF))
			{
				result.ᜄ(current);
			}
		}
		enz.ᜂ();
		return result;
	}

	/// <summary>
	/// Three chances to pass, in order: the intersection measured against the area, then the
	/// element measured against the area, then the area measured against the element; each must
	/// exceed threshold.
	/// </summary>
	private static bool IsSignificantOverlap(spr᫂ element, float threshold, RectangleF intersection, RectangleF area)
	{
		if (sprិ.ᜀ(intersection) / sprិ.ᜀ(area) > threshold)
		{
			return true;
		}
		if (sprិ.ᜆ(element.ᜇ().Bounds(), area) == 1f && sprិ.ᜇ(element.ᜇ().Bounds(), area) > threshold)
		{
			return true;
		}
		if (sprិ.ᜆ(area, element.ᜇ().Bounds()) != 1f)
		{
			return false;
		}
		return sprិ.ᜇ(area, element.ᜇ().Bounds()) > threshold;
	}

	/// <summary>
	/// Both sides must exceed size: with size 2, a 3 by 1.5 intersection fails while a 3 by 2.5 one
	/// passes.
	/// </summary>
	private static bool ExceedsSize(float size, RectangleF rectangle)
	{
		if (rectangle.Width > size)
		{
			return rectangle.Height > size;
		}
		return false;
	}

	/// <summary>
	/// Walks backwards through earlier segments and stops after the first segment that yields
	/// nearby elements.
	/// </summary>
	internal ElementCollection LayoutBlock(spr᫂ anchor, float firstLimit, float secondLimit)
	{
		bool forward = false;
		bool firstOnly = true;
		return CollectFromNeighbourSegments(anchor.ᜀ(), anchor.ᜈ(), firstLimit, secondLimit, forward, firstOnly);
	}

	/// <summary>
	/// As LayoutBlock, but a misaligned segment ends the walk instead of being skipped.
	/// </summary>
	internal ElementCollection LayoutInline(spr᫂ anchor, float firstLimit, float secondLimit)
	{
		bool forward = false;
		bool firstOnly = true;
		return CollectFromNeighbourSegments(anchor.ᜀ(), anchor.ᜈ(), firstLimit, secondLimit, forward, firstOnly, true);
	}

	internal ElementCollection LayoutFloat(spr᫂ anchor, float firstLimit, float secondLimit)
	{
		bool forward = true;
		bool firstOnly = true;
		return CollectFromNeighbourSegments(anchor.ᜀ(), anchor.ᜈ(), firstLimit, secondLimit, forward, firstOnly, true);
	}

	/// <summary>
	/// Same result as LayoutFloat, since a forward walk stops at a misaligned segment whatever the
	/// last flag is.
	/// </summary>
	internal ElementCollection LayoutFloatLeft(spr᫂ anchor, float firstLimit, float secondLimit)
	{
		bool forward = true;
		bool firstOnly = true;
		return CollectFromNeighbourSegments(anchor.ᜀ(), anchor.ᜈ(), firstLimit, secondLimit, forward, firstOnly);
	}

	/// <summary>
	/// Collects from every later segment, then adds near elements from the anchor's own segment,
	/// leaving out the anchor position itself.
	/// </summary>
	internal ElementCollection LayoutDistributed(spr᫂ anchor, float firstLimit, float secondLimit)
	{
		bool forward = true;
		bool firstOnly = false;
		ElementCollection result = CollectFromNeighbourSegments(anchor.ᜀ(), anchor.ᜈ(), firstLimit, secondLimit, forward, firstOnly);
		ArrayList indices = FindNearbyIndices(anchor.ᜇ(), GetElement(anchor.ᜀ()), secondLimit, firstLimit);
		foreach (int index in indices)
		{
			if (index != anchor.ᜈ())
			{
				result.ᜃ(new spr᫂(anchor.ᜀ(), index, enz));
			}
		}
		return result;
	}

	/// <summary>
	/// Mirrors LayoutDistributed but walks backwards through earlier segments.
	/// </summary>
	internal ElementCollection LayoutCentered(spr᫂ anchor, float firstLimit, float secondLimit)
	{
		bool forward = false;
		bool firstOnly = false;
		ElementCollection result = CollectFromNeighbourSegments(anchor.ᜀ(), anchor.ᜈ(), firstLimit, secondLimit, forward, firstOnly);
		ArrayList indices = FindNearbyIndices(anchor.ᜇ(), GetElement(anchor.ᜀ()), secondLimit, firstLimit);
		foreach (int index in indices)
		{
			if (index != anchor.ᜈ())
			{
				result.ᜃ(new spr᫂(anchor.ᜀ(), index, enz));
			}
		}
		return result;
	}

	/// <summary>
	/// Scans all segments from the start with the right-edge limit on, returning every related
	/// match rather than the first.
	/// </summary>
	internal ElementCollection LayoutOverlay(spr᫂ anchor, float firstLimit, float secondLimit)
	{
		bool alignRight = true;
		bool firstOnly = false;
		return CollectFromSegments(anchor.ᜀ(), anchor.ᜈ(), firstLimit, secondLimit, alignRight, firstOnly);
	}

	internal ElementCollection LayoutStacked(spr᫂ anchor, float firstLimit, float secondLimit)
	{
		bool alignRight = false;
		bool firstOnly = false;
		return CollectFromSegments(anchor.ᜀ(), anchor.ᜈ(), firstLimit, secondLimit, alignRight, firstOnly);
	}

	/// <summary>
	/// Nested groups are cleaned depth-first, and a nested group is handled once its own TotalCount
	/// reaches zero. Only the base invalidation runs here, so this group's own dirty flag is left
	/// as it was.
	/// </summary>
	internal virtual bool RemoveEmptyGroups()
	{
		foreach (spr᫂ current in this)
		{
			if (current.ᜇ() is ElementGroup)
			{
				ElementGroup group = (ElementGroup)current.ᜇ();
				group.RemoveEmptyGroups();
				if (group.TotalCount() == 0)
				{
					current.ᜆ();
				}
			}
		}
		base.InvalidateLayout();
		return enz.ᜍ();
	}

	internal spr᫂ CreateElement(int segmentIndex, int elementIndex)
	{
		return new spr᫂(segmentIndex, elementIndex, enz);
	}

	internal void Normalize()
	{
		enz.ᜈ();
	}

	/// <summary>
	/// Returns true only when every segment's PathSequence reports zero, and also when there are no
	/// segments at all; Recalculate and Name treat true as having nothing to measure.
	/// </summary>
	internal bool AllElementsNonEmpty()
	{
		bool result = true;
		for (int i = 0; i < enz.ᜋ(); i++)
		{
			if (GetElement(i).SegmentCount() != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void Append(PageElement2 element)
	{
		enz.ᜆ(element);
	}

	/// <summary>
	/// The value checked for null is cast to ElementGroup, so a non-null value of another type
	/// throws InvalidCastException.
	/// </summary>
	private void UpdateParent()
	{
		enz.ᜉ();
		if (ᜧ() != null)
		{
			((ElementGroup)ᜧ()).Append(this);
		}
	}

	/// <summary>
	/// Takes the first element's style and returns Mixed at the first difference; with no elements
	/// the result stays Undefined.
	/// </summary>
	internal static PageFontStyle GetCommonFontStyle(IEnumerable elements)
	{
		PageFontStyle fontStyle = PageFontStyle.Undefined;
		bool first = true;
		foreach (spr᫂ current in elements)
		{
			if (first)
			{
				fontStyle = current.ᜇ().FontStyle();
				first = false;
			}
			if (fontStyle != current.ᜇ().FontStyle())
			{
				fontStyle = PageFontStyle.Mixed;
				break;
			}
		}
		return fontStyle;
	}

	/// <summary>
	/// With no elements the count stays 0 and float division gives NaN for both coordinates.
	/// </summary>
	internal static PointF GetAverageLocation(IEnumerable elements)
	{
		float x = 0f;
		float y = 0f;
		float count = 0f;
		foreach (spr᫂ current in elements)
		{
			PageElement2 element = current.ᜇ();
			x += element.AverageLocation().X;
			y += element.AverageLocation().Y;
			count++;
		}
		return new PointF(x / count, y / count);
	}

	/// <summary>
	/// Divides a float total by an int count, so an empty input gives NaN, not an exception.
	/// </summary>
	internal static float GetAverageHeight(IEnumerable elements)
	{
		float total = 0f;
		int count = 0;
		foreach (spr᫂ current in elements)
		{
			PageElement2 element = current.ᜇ();
			total += element.AverageHeight();
			count++;
		}
		return total / count;
	}

	/// <summary>
	/// Text elements count their full bounds area, others are weighted by their own fill ratio: a
	/// 10 by 2 text plus a 4 by 4 element at 0.5 gives 28, and in a 10 by 10 box returns 0.28. A
	/// zero-size box returns 0.
	/// </summary>
	internal static float GetFillRatio(IEnumerable elements, float width, float height)
	{
		float total = 0f;
		foreach (spr᫂ current in elements)
		{
			PageElement2 element = current.ᜇ();
			if (element is TextElement)
			{
				total += element.Bounds().Width * element.Bounds().Height;
			}
			else
			{
				total += element.FillRatio() * element.Bounds().Width * element.Bounds().Height;
			}
		}
		if (width * height != 0f)
		{
			return total / (width * height);
		}
		return 0f;
	}

	/// <summary>
	/// Scans all segments from the start, skipping the reference position. Image children are
	/// passed over without ending the scan; with alignRight, the first non-image child whose right
	/// edge passes the reference's right edge ends the scan of its segment.
	/// </summary>
	private ElementCollection CollectFromSegments(int segmentIndex, int elementIndex, float firstLimit, float secondLimit, bool alignRight, bool firstOnly)
	{
		ElementCollection result = new ElementCollection();
		PageElement2 reference = GetElement(segmentIndex).GetElement(elementIndex);
		for (int segment = 0; segment < ChildCount(); segment++)
		{
			bool more = enz.ᜀ(segment).Count != 0;
			int index = 0;
			while (more)
			{
				if (segment == segmentIndex && index == elementIndex)
				{
					more = index + 1 < enz.ᜀ(segment).Count;
					index++;
					continue;
				}
				PageElement2 candidate = GetElement(segment).GetElement(index);
				if (!(candidate is ImageElement))
				{
					if (alignRight)
					{
						more = candidate.Bounds().Right <= reference.Bounds().Right;
					}
					else
					{
						more = true;
					}
					if (more)
					{
						bool related = sprិ.nnh(reference, candidate);
						// Without alignRight, a candidate must also start at or right of the
						// reference's left edge to be taken.
						bool aligned = alignRight || candidate.Bounds().Left >= reference.Bounds().Left;
						if (related && aligned)
						{
							result.ᜄ(new spr᫂(segment, index, enz));
							if (firstOnly)
							{
								return result;
							}
						}
					}
				}
				more = more && index + 1 < enz.ᜀ(segment).Count;
				index++;
			}
		}
		return result;
	}

	private ElementCollection CollectFromNeighbourSegments(int segmentIndex, int elementIndex, float firstLimit, float secondLimit, bool forward, bool firstOnly)
	{
		return CollectFromNeighbourSegments(segmentIndex, elementIndex, firstLimit, secondLimit, forward, firstOnly, false);
	}

	/// <summary>
	/// Steps one segment at a time away from the start, skipping segments with no elements or empty
	/// bounds.
	/// </summary>
	private ElementCollection CollectFromNeighbourSegments(int segmentIndex, int elementIndex, float firstLimit, float secondLimit, bool forward, bool firstOnly, bool stopAtMisaligned)
	{
		ElementCollection result = new ElementCollection();
		PageElement2 reference = GetElement(segmentIndex).GetElement(elementIndex);
		int segment = segmentIndex;
		PathSequence origin = GetElement(segmentIndex);
		while (true)
		{
			if (forward)
			{
				segment++;
			}
			else
			{
				segment--;
			}
			if (forward)
			{
				if (segment >= ChildCount())
				{
					break;
				}
			}
			else if (segment < 0)
			{
				break;
			}
			PathSequence candidate = GetElement(segment);
			if (candidate.SegmentCount() == 0)
			{
				continue;
			}
			RectangleF bounds = candidate.Bounds();
			if (bounds.IsEmpty)
			{
				continue;
			}
			// A misaligned segment ends a forward walk, or any walk when stopAtMisaligned is set;
			// otherwise the backward walk skips it and goes on.
			if (!sprិ.nni(origin, candidate))
			{
				if (forward || stopAtMisaligned)
				{
					break;
				}
				continue;
			}
			// The limits are passed swapped: secondLimit becomes the primary limit and firstLimit
			// the secondary one.
			ArrayList indices = FindNearbyIndices(reference, candidate, secondLimit, firstLimit);
			if (indices.Count == 0)
			{
				continue;
			}
			foreach (int index in indices)
			{
				result.ᜄ(new spr᫂(segment, index, enz));
			}
			// Segments that gave no indices do not count, so firstOnly stops only after the first
			// segment that contributes.
			if (firstOnly)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Images are never returned; a candidate must pass the secondary-limit check and then either
	/// the first test or the primary-limit check.
	/// </summary>
	private ArrayList FindNearbyIndices(PageElement2 reference, PathSequence sequence, float primaryLimit, float secondaryLimit)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < sequence.SegmentCount(); i++)
		{
			PageElement2 candidate = sequence.GetElement(i);
			if (candidate is ImageElement)
			{
				continue;
			}
			if (!(sprិ.nng(reference, candidate) < secondaryLimit))
			{
				continue;
			}
			if (sprិ.ᜆ(reference, candidate) || sprិ.nnf(reference, candidate) < primaryLimit)
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// The flag is cleared first, so Bounds called inside UpdateFillRatio does not start
	/// Recalculate again. When AllElementsNonEmpty holds, every cache is zeroed and the font style
	/// is Undefined.
	/// </summary>
	private void Recalculate()
	{
		ens = false;
		if (!AllElementsNonEmpty())
		{
			enz.ᜊ();
			UpdateParent();
			UpdateAverageLocation();
			UpdateAverageHeight();
			UpdateLocation();
			UpdateFillRatio();
			UpdateFontStyle();
			enz.ᜂ();
			return;
		}
		enu = default(PointF);
		env = 0f;
		enw = default(PointF);
		enx = 0f;
		ent = PageFontStyle.Undefined;
	}

	private void UpdateAverageLocation()
	{
		enu = GetAverageLocation((IEnumerable)this);
	}

	private void UpdateAverageHeight()
	{
		env = GetAverageHeight((IEnumerable)this);
	}

	/// <summary>
	/// Throws when there is no segment or the first segment has no element; the group's location is
	/// that first element's location.
	/// </summary>
	private void UpdateLocation()
	{
		if (enz.ᜋ() == 0 || enz.ᜀ(0).Count == 0)
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("qitzro7gsad4n", 1));
		}
		enw = ((PageElement2)enz.ᜀ(0)[0]).Location();
	}

	private void UpdateFillRatio()
	{
		enx = GetFillRatio((IEnumerable)this, Bounds().Width, Bounds().Height);
	}

	private void UpdateFontStyle()
	{
		ent = GetCommonFontStyle((IEnumerable)this);
	}

	[SpecialName]
	internal int ChildCount()
	{
		return enz.ᜋ();
	}

	[SpecialName]
	internal PathSequence GetElement(int index)
	{
		return new PathSequence(enz.ᜀ(index));
	}

	[SpecialName]
	internal void SetElement(int index, PathSequence sequence)
	{
		enz.ᜀ(index, sequence.eoc());
	}

	[SpecialName]
	internal override RectangleF Bounds()
	{
		if (ens)
		{
			Recalculate();
		}
		return enz.ᜌ();
	}

	/// <summary>
	/// Each segment's element texts are joined in order and followed by one separator string from
	/// the string table.
	/// </summary>
	[SpecialName]
	internal override string Text()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < enz.ᜋ(); i++)
		{
			ArrayList segment = enz.ᜀ(i);
			foreach (PageElement2 element in segment)
			{
				stringBuilder.Append(element.Text());
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reads the first element of the first segment directly, so it fails on a group with no
	/// elements.
	/// </summary>
	[SpecialName]
	internal override RectangleF ContentBounds()
	{
		ArrayList arrayList = enz.ᜀ(0);
		return (arrayList[0] as PageElement2).ContentBounds();
	}

	[SpecialName]
	internal override void Bounds(RectangleF bounds)
	{
	}

	[SpecialName]
	internal override PointF AverageLocation()
	{
		if (ens)
		{
			Recalculate();
		}
		return enu;
	}

	[SpecialName]
	internal override float AverageHeight()
	{
		if (ens)
		{
			Recalculate();
		}
		return env;
	}

	[SpecialName]
	internal override PointF Location()
	{
		if (ens)
		{
			Recalculate();
		}
		return enw;
	}

	[SpecialName]
	internal override void SetLocation(PointF location)
	{
		enw = location;
	}

	[SpecialName]
	internal override float FillRatio()
	{
		if (ens)
		{
			Recalculate();
		}
		return enx;
	}

	[SpecialName]
	internal override PageFontStyle FontStyle()
	{
		if (ens)
		{
			Recalculate();
		}
		return ent;
	}

	[SpecialName]
	internal double AreaSum()
	{
		return enz.ᜆ();
	}

	[SpecialName]
	spr᫂ IElementCursor.ᜃ()
	{
		return enz.ᜇ();
	}

	[SpecialName]
	public override object CurrentElement()
	{
		return enz.ᜇ();
	}

	/// <summary>
	/// Sums the child counts of all segments, so an element in any segment counts once.
	/// </summary>
	[SpecialName]
	internal int TotalCount()
	{
		int num = 0;
		for (int i = 0; i < enz.ᜋ(); i++)
		{
			num += enz.ᜀ(i).Count;
		}
		return num;
	}

	[SpecialName]
	internal override bool IsGroup()
	{
		return true;
	}

	/// <summary>
	/// Starts at negative infinity, so a group with no segments reports 0.
	/// </summary>
	[SpecialName]
	internal override float MaxChildHeight()
	{
		float result = float.NegativeInfinity;
		for (int i = 0; i < ChildCount(); i++)
		{
			if (result < Math.Abs(GetElement(i).MaxChildHeight()))
			{
				result = GetElement(i).MaxChildHeight();
			}
		}
		if (result == float.NegativeInfinity)
		{
			return 0f;
		}
		return result;
	}

	/// <summary>
	/// Empty text when AllElementsNonEmpty holds; otherwise the first element's name, replaced by a
	/// fixed string from the string table once any child's name differs.
	/// </summary>
	[SpecialName]
	internal override string Name()
	{
		string text = "";
		if (AllElementsNonEmpty())
		{
			return text;
		}
		text = GetElement(0).GetElement(0).Name();
		foreach (spr᫂ current in this)
		{
			if (text != current.ᜇ().Name())
			{
				text = LanvoDex.Actions.PdfNamedAction.b("qitzro7gsad4n", 16);
				break;
			}
		}
		return text;
	}

	/// <summary>
	/// Averages the per-segment values over the segment count, returning 0 before dividing when
	/// AllElementsNonEmpty holds.
	/// </summary>
	[SpecialName]
	internal override float AverageChildHeight()
	{
		float total = 0f;
		for (int i = 0; i < ChildCount(); i++)
		{
			total += GetElement(i).AverageChildHeight();
		}
		if (AllElementsNonEmpty())
		{
			return 0f;
		}
		return total / ChildCount();
	}

	[SpecialName]
	internal override bool IsContainer()
	{
		return true;
	}
}
