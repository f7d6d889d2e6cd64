/*
 * Keeps elements in rows held by hcd and offers three kinds of work on them: adding and flattening
 * them, searching them by rectangle or by nearness to a given element, and giving aggregate values
 * for the whole group. Every add goes through the invalidation override, which sets hbw. Each
 * aggregate getter checks hbw and, when it is set, runs Recalculate once before returning its
 * cached field. The group is its own enumerator, with the cursor kept in hcd. Searches and
 * recalculation wrap their enumeration in hcd.ᜊ and hcd.ᜂ calls.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Text;
using System;
using System.Collections.Generic;
using System.Reflection;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

[DefaultMember("Item")]
internal partial class sprᷛ : hu, sprṇ, IEnumerator, IEnumerable
{
	internal sprᷛ()
	{
		hbw = true;
		hcd = new boh();
	}

	/// <summary>
	/// Adds the elements one at a time through ᜀ(hu), so the group is marked for recalculation once
	/// per element.
	/// </summary>
	internal sprᷛ(ArrayList elements)
	{
		hbw = true;
		hcd = new boh();
		foreach (hu element in elements)
		{
			this.ᜀ(element);
		}
	}

	/// <summary>
	/// Stores the element, makes this group its parent through ᜅ, then marks the cached aggregates
	/// stale. Always returns true.
	/// </summary>
	internal virtual bool ᜀ(hu element)
	{
		this.hcd.ᜇ(element);
		element.ᜅ(this);
		__n8e460346e8391531988bbcb9();
		return true;
	}

	internal void ᜀ(sprᷛ group)
	{
		foreach (sprᬹ item in group)
		{
			this.ᜀ(item.ᜇ());
		}
	}

	/// <summary>
	/// Flattens the rows into one list in row order, then column order.
	/// </summary>
	internal ArrayList hcg()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.hcd.ᜋ(); i++)
		{
			for (int j = 0; j < this.hcd.ᜀ(i).Count; j++)
			{
				arrayList.Add(this.hcd.ᜀ(i)[j]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Resets the cached font style and sets hbw, so the next aggregate getter runs Recalculate.
	/// </summary>
	internal override void __n8e460346e8391531988bbcb9()
	{
		hbx = FontStyle.Undefined;
		hbw = true;
		base.__n8e460346e8391531988bbcb9();
	}

	/// <summary>
	/// Emits a marker from the origin ᜂ() to a point 2 units to its right, then lets each element
	/// emit itself into the same target.
	/// </summary>
	internal override void ᜀ(sprὦ target)
	{
		PointF end = new PointF(ᜂ().X + 2f, ᜂ().Y);
		sprᲽ marker = sprᲽ.ᜁ(ᜂ(), end);
		marker.ᜀ(new spr᜕(ajf.ᜡ));
		target.ᜁ(marker);
		foreach (sprᬹ item in this)
		{
			item.ᜇ().ᜀ(target);
		}
	}

	/// <summary>
	/// Reuses the cached hcc, so each call refills and returns the same instance and replaces the
	/// previous result. It adds one position per element and sorts by the given dimension.
	/// </summary>
	internal sprᩩ ᜀ(PageElementSortDimensionEnum dimension, bool sortFlag)
	{
		if (hcc == null)
		{
			hcc = new sprᩩ(dimension, sortFlag);
		}
		else
		{
			hcc.ᜅ();
			hcc.ᜀ(dimension, sortFlag);
		}
		for (int k = 0; k < this.hcl(); k++)
		{
			for (int l = 0; l < hcd.ᜀ(k).Count; l++)
			{
				hcc.ᜄ(new sprᬹ(k, l, hcd));
			}
		}
		hcc.ᜀ(dimension, sortFlag);
		return hcc;
	}

	/// <summary>
	/// Adds the whole list in one call and marks the group stale once, not once per element.
	/// </summary>
	internal virtual void ᜀ(ArrayList elements)
	{
		hcd.ᜁ(elements);
		foreach (hu element in elements)
		{
			element.ᜅ(this);
		}
		__n8e460346e8391531988bbcb9();
	}

	internal bool ᜥ()
	{
		bool result = false;
		foreach (sprᬹ item in this)
		{
			if (item.ᜇ() is agx)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void ᜃ(hu element)
	{
		hcd.ᜅ(element);
		__n8e460346e8391531988bbcb9();
	}

	void sprṇ.ᜀ()
	{
		hcd.ᜅ();
	}

	public override void __n844e20388dd97f9e974f1348()
	{
		hcd.ᜅ();
	}

	bool sprṇ.ᜁ()
	{
		return hcd.ᜁ();
	}

	bool sprṇ.ᜂ()
	{
		return hcd.ᜄ();
	}

	/// <summary>
	/// Retries hcd.ᜄ after each successful hcd.ᜁ until one call yields true or hcd.ᜁ returns false.
	/// </summary>
	public override bool __n72e339a6c48df2d7f70e5ceb()
	{
		bool flag = hcd.ᜄ();
		while (!flag && hcd.ᜁ())
		{
			flag = hcd.ᜄ();
		}
		return flag;
	}

	internal sprṇ hch()
	{
		sprṇ sprṇ = this;
		sprṇ.ᜀ();
		return sprṇ;
	}

	/// <summary>
	/// Returns the group itself after a reset, so the enumeration state is shared and only one
	/// foreach over a group can run at a time.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((hu)this).GetEnumerator();
	}

	internal bool hci()
	{
		return hcd.ᜃ();
	}

	internal sprᩩ ᜃ(RectangleF area)
	{
		return this.ᜁ(area, true);
	}

	/// <summary>
	/// With ratio 2 and no overlap test, an element counts only when its intersection with the area
	/// is wider and taller than 2. For example, a 3 by 1.5 intersection is skipped. Matches are
	/// copied into a new group and removed here through item.ᜆ, and ᜤ then prunes nested groups
	/// that were left empty.
	/// </summary>
	internal sprᝤ ᜂ(RectangleF area)
	{
		sprᩩ found = this.ᜀ(area, 2f, false);
		sprᝤ extracted = new sprᝤ();
		foreach (sprᬹ item in found)
		{
			((sprᷛ)extracted).ᜀ(item.ᜇ());
			item.ᜆ();
		}
		ᜤ();
		return extracted;
	}

	/// <summary>
	/// Returns null for an empty area. Elements whose bounds miss the area are skipped, and strict
	/// mode also requires spr៏.ᜅ to accept the bounds against the area.
	/// </summary>
	internal sprᩩ ᜁ(RectangleF area, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		sprᩩ result = new sprᩩ();
		hcd.ᜊ();
		foreach (sprᬹ item in this)
		{
			RectangleF intersection = RectangleF.Intersect(item.ᜇ().ᜇ(), area);
			if (intersection.IsEmpty)
			{
				continue;
			}
			if (!strict || spr៏.ᜅ(item.ᜇ().ᜇ(), area))
			{
				result.ᜄ(item);
			}
		}
		hcd.ᜂ();
		return result;
	}

	internal sprᩩ ᜀ(RectangleF area, float ratio)
	{
		return this.ᜀ(area, ratio, true);
	}

	/// <summary>
	/// Recurses into nested groups, so their matching leaves are returned instead of the group
	/// entry itself.
	/// </summary>
	internal sprᩩ ᜁ(RectangleF area, float ratio)
	{
		sprᩩ result = new sprᩩ();
		sprᩩ found = this.ᜀ(area, ratio);
		foreach (sprᬹ item in found)
		{
			if (item.ᜇ() is sprᷛ)
			{
				result.ᜀ(((sprᷛ)item.ᜇ()).ᜁ(area, ratio));
			}
			else
			{
				result.ᜄ(item);
			}
		}
		return result;
	}

	/// <summary>
	/// byOverlap chooses between the ratio tests in IsOverlapSignificant and the fixed-size test in
	/// IsLargerThan, both applied to the intersection.
	/// </summary>
	internal sprᩩ ᜀ(RectangleF area, float ratio, bool byOverlap)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		sprᩩ result = new sprᩩ();
		hcd.ᜊ();
		foreach (sprᬹ item in this)
		{
			RectangleF intersection = RectangleF.Intersect(item.ᜇ().ᜇ(), area);
			if (intersection.IsEmpty)
			{
				continue;
			}
			if (byOverlap ? IsOverlapSignificant(item, ratio, intersection, area) : IsLargerThan(ratio, intersection))
			{
				result.ᜄ(item);
			}
		}
		hcd.ᜂ();
		return result;
	}

	/// <summary>
	/// Accepts on the first test that passes: the intersection-to-area ratio, then each of the two
	/// containment directions measured with spr៏.ᜆ and spr៏.ᜇ.
	/// </summary>
	private static bool IsOverlapSignificant(sprᬹ item, float ratio, RectangleF intersection, RectangleF area)
	{
		if (spr៏.ᜀ(intersection) / spr៏.ᜀ(area) > ratio)
		{
			return true;
		}
		if (spr៏.ᜆ(item.ᜇ().ᜇ(), area) == 1f && spr៏.ᜇ(item.ᜇ().ᜇ(), area) > ratio)
		{
			return true;
		}
		if (spr៏.ᜆ(area, item.ᜇ().ᜇ()) != 1f)
		{
			return false;
		}
		return spr៏.ᜇ(area, item.ᜇ().ᜇ()) > ratio;
	}

	private static bool IsLargerThan(float size, RectangleF rectangle)
	{
		if (rectangle.Width > size)
		{
			return rectangle.Height > size;
		}
		return false;
	}

	/// <summary>
	/// Backward search that stops at the first row with matches. Rows failing the spr៏.szd test are
	/// skipped, not ended on, because stopOnGap is false.
	/// </summary>
	internal sprᩩ ᜂ(sprᬹ item, float limit, float alternateLimit)
	{
		bool forward = false;
		bool firstOnly = true;
		sprᩩ result = this.FindInAdjacentRows(item.ᜀ(), item.ᜈ(), limit, alternateLimit, forward, firstOnly);
		return result;
	}

	internal sprᩩ ᜁ(sprᬹ item, float limit, float alternateLimit)
	{
		bool forward = false;
		bool firstOnly = true;
		bool stopOnGap = true;
		sprᩩ result = this.FindInAdjacentRows(item.ᜀ(), item.ᜈ(), limit, alternateLimit, forward, firstOnly, stopOnGap);
		return result;
	}

	internal sprᩩ ᜇ(sprᬹ item, float limit, float alternateLimit)
	{
		bool forward = true;
		bool firstOnly = true;
		bool stopOnGap = true;
		sprᩩ result = this.FindInAdjacentRows(item.ᜀ(), item.ᜈ(), limit, alternateLimit, forward, firstOnly, stopOnGap);
		return result;
	}

	internal sprᩩ ᜄ(sprᬹ item, float limit, float alternateLimit)
	{
		bool forward = true;
		bool firstOnly = true;
		sprᩩ result = this.FindInAdjacentRows(item.ᜀ(), item.ᜈ(), limit, alternateLimit, forward, firstOnly);
		return result;
	}

	/// <summary>
	/// Searches every later row, then adds matches from the element's own row through result.ᜃ,
	/// skipping the element's own column.
	/// </summary>
	internal sprᩩ ᜅ(sprᬹ item, float limit, float alternateLimit)
	{
		bool forward = true;
		bool firstOnly = false;
		sprᩩ result = this.FindInAdjacentRows(item.ᜀ(), item.ᜈ(), limit, alternateLimit, forward, firstOnly);
		ArrayList indices = FindNearIndices(item.ᜇ(), ᜀ(item.ᜀ()), alternateLimit, limit);
		foreach (int index in indices)
		{
			if (index == item.ᜈ())
			{
				continue;
			}
			result.ᜃ(new sprᬹ(item.ᜀ(), index, hcd));
		}
		return result;
	}

	internal sprᩩ ᜀ(sprᬹ item, float limit, float alternateLimit)
	{
		bool forward = false;
		bool firstOnly = false;
		sprᩩ result = this.FindInAdjacentRows(item.ᜀ(), item.ᜈ(), limit, alternateLimit, forward, firstOnly);
		ArrayList indices = FindNearIndices(item.ᜇ(), ᜀ(item.ᜀ()), alternateLimit, limit);
		foreach (int index in indices)
		{
			if (index != item.ᜈ())
			{
				result.ᜃ(new sprᬹ(item.ᜀ(), index, hcd));
			}
		}
		return result;
	}

	/// <summary>
	/// limitRight makes the row scan stop once a candidate's right edge passes the reference's
	/// right edge.
	/// </summary>
	internal sprᩩ ᜃ(sprᬹ item, float limit, float alternateLimit)
	{
		bool limitRight = true;
		bool firstOnly = false;
		sprᩩ result = this.FindInRows(item.ᜀ(), item.ᜈ(), limit, alternateLimit, limitRight, firstOnly);
		return result;
	}

	internal sprᩩ ᜆ(sprᬹ item, float limit, float alternateLimit)
	{
		bool limitRight = false;
		bool firstOnly = false;
		sprᩩ result = this.FindInRows(item.ᜀ(), item.ᜈ(), limit, alternateLimit, limitRight, firstOnly);
		return result;
	}

	/// <summary>
	/// Prunes depth first: removes each nested group left with zero elements. It calls the base
	/// invalidation directly, so this class's own step of clearing hbx and setting hbw is not run
	/// here.
	/// </summary>
	internal virtual bool ᜤ()
	{
		foreach (sprᬹ item in this)
		{
			if (item.ᜇ() is sprᷛ)
			{
				sprᷛ group = (sprᷛ)item.ᜇ();
				group.ᜤ();
				if (group.ᜟ() == 0)
				{
					item.ᜆ();
				}
			}
		}
		base.__n8e460346e8391531988bbcb9();
		return hcd.ᜍ();
	}

	internal sprᬹ ᜁ(int row, int column)
	{
		return new sprᬹ(row, column, hcd);
	}

	internal void hcj()
	{
		hcd.ᜈ();
	}

	/// <summary>
	/// True when every row reports mmc of 0, and also when there are no rows.
	/// </summary>
	internal bool ᜡ()
	{
		bool result = true;
		for (int i = 0; i < hcd.ᜋ(); i++)
		{
			if (this.ᜀ(i).mmc() != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void ᜄ(hu element)
	{
		hcd.ᜆ(element);
	}

	/// <summary>
	/// Refreshes hcd, then passes this group to its parent's ᜄ.
	/// </summary>
	private void NotifyParent()
	{
		hcd.ᜉ();
		if (ᜧ() != null)
		{
			((sprᷛ)ᜧ()).ᜄ(this);
		}
	}

	/// <summary>
	/// Takes the first element's style and returns Mixed at the first element that differs. Gives
	/// Undefined when there are no items.
	/// </summary>
	internal static FontStyle ᜂ(IEnumerable items)
	{
		FontStyle fontStyle = FontStyle.Undefined;
		bool first = true;
		foreach (sprᬹ item in items)
		{
			if (first)
			{
				fontStyle = item.ᜇ().ᜊ();
				first = false;
			}
			else if (fontStyle != item.ᜇ().ᜊ())
			{
				return FontStyle.Mixed;
			}
		}
		return fontStyle;
	}

	/// <summary>
	/// Averages the element centers. For example, (0,0) and (4,2) give (2,1).
	/// </summary>
	internal static PointF ᜁ(IEnumerable items)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		foreach (sprᬹ item in items)
		{
			hu element = item.ᜇ();
			num += element.__n01485efd6a05ab365aec7ee8().X;
			num2 += element.__n01485efd6a05ab365aec7ee8().Y;
			num3 += 1f;
		}
		return new PointF(num / num3, num2 / num3);
	}

	internal static float ᜀ(IEnumerable items)
	{
		float num = 0f;
		int num2 = 0;
		foreach (sprᬹ item in items)
		{
			hu element = item.ᜇ();
			num += element.ᜎ();
			num2++;
		}
		return num / num2;
	}

	/// <summary>
	/// bjh elements add their full width times height, and others weight that by ᜑ. For example, a
	/// bjh of 10x5 (50) plus another element with ᜑ 0.5 at 4x4 (8), in a 20x10 group, gives 58/200
	/// = 0.29. Returns 0 when the group size is zero.
	/// </summary>
	internal static float ᜀ(IEnumerable items, float width, float height)
	{
		float num = 0f;
		foreach (sprᬹ item in items)
		{
			hu element = item.ᜇ();
			if (element is bjh)
			{
				num += element.ᜇ().Width * element.ᜇ().Height;
			}
			else
			{
				num += element.ᜑ() * element.ᜇ().Width * element.ᜇ().Height;
			}
		}
		if (width * height != 0f)
		{
			return num / (width * height);
		}
		return 0f;
	}

	/// <summary>
	/// Scans every row, skipping the reference and any asq. Without limitRight, a candidate must
	/// start at or right of the reference's left edge. A match must also pass spr៏.szc.
	/// </summary>
	private sprᩩ FindInRows(int rowIndex, int columnIndex, float limit, float alternateLimit, bool limitRight, bool firstOnly)
	{
		sprᩩ result = new sprᩩ();
		hu reference = this.ᜀ(rowIndex).ᜀ(columnIndex);
		for (int row = 0; row < hcl(); row++)
		{
			bool more = hcd.ᜀ(row).Count != 0;
			int column = 0;
			while (more)
			{
				if (row != rowIndex || column != columnIndex)
				{
					hu candidate = this.ᜀ(row).ᜀ(column);
					if (!(candidate is asq))
					{
						more = !limitRight || candidate.ᜇ().Right <= reference.ᜇ().Right;
						if (more && spr៏.szc(reference, candidate) && (limitRight || candidate.ᜇ().Left >= reference.ᜇ().Left))
						{
							result.ᜄ(new sprᬹ(row, column, hcd));
							if (firstOnly)
							{
								return result;
							}
						}
					}
				}
				more = more && column + 1 < hcd.ᜀ(row).Count;
				column++;
			}
		}
		return result;
	}

	private sprᩩ FindInAdjacentRows(int rowIndex, int columnIndex, float limit, float alternateLimit, bool forward, bool firstOnly)
	{
		return this.FindInAdjacentRows(rowIndex, columnIndex, limit, alternateLimit, forward, firstOnly, false);
	}

	/// <summary>
	/// Steps one row at a time from rowIndex. For example, going backward from row 3 visits rows 2,
	/// 1 and 0, then stops below 0. Rows with no elements or empty bounds are passed over. A row
	/// failing spr៏.szd ends a forward search, or a backward one when stopOnGap is set; otherwise
	/// it is skipped. firstOnly stops after the first row that yields indices.
	/// </summary>
	private sprᩩ FindInAdjacentRows(int rowIndex, int columnIndex, float limit, float alternateLimit, bool forward, bool firstOnly, bool stopOnGap)
	{
		sprᩩ result = new sprᩩ();
		hu reference = this.ᜀ(rowIndex).ᜀ(columnIndex);
		adl referenceRow = this.ᜀ(rowIndex);
		int current = rowIndex;
		while (true)
		{
			current = forward ? current + 1 : current - 1;
			if (forward ? current >= hcl() : current < 0)
			{
				break;
			}
			adl row = this.ᜀ(current);
			if (row.mmc() == 0)
			{
				continue;
			}
			RectangleF bounds = row.ᜇ();
			if (bounds.IsEmpty)
			{
				continue;
			}
			if (!spr៏.szd(referenceRow, row))
			{
				if (forward || stopOnGap)
				{
					break;
				}
				continue;
			}
			ArrayList indices = FindNearIndices(reference, row, alternateLimit, limit);
			if (indices.Count == 0)
			{
				continue;
			}
			foreach (int index in indices)
			{
				result.ᜄ(new sprᬹ(current, index, hcd));
			}
			if (firstOnly)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Skips asq. A candidate needs spr៏.szb below limit, then either spr៏.ᜆ true or spr៏.sza below
	/// alternateLimit.
	/// </summary>
	private ArrayList FindNearIndices(hu reference, adl row, float alternateLimit, float limit)
	{
		ArrayList indices = new ArrayList();
		for (int i = 0; i < row.mmc(); i++)
		{
			hu candidate = row.ᜀ(i);
			if (candidate is asq)
			{
				continue;
			}
			if (!(spr៏.szb(reference, candidate) < limit))
			{
				continue;
			}
			if (spr៏.ᜆ(reference, candidate) || spr៏.sza(reference, candidate) < alternateLimit)
			{
				indices.Add(i);
			}
		}
		return indices;
	}

	/// <summary>
	/// Clears hbw first, because UpdateCoverage calls ᜇ(), which would otherwise run Recalculate
	/// again without end. When every row is empty, it resets the cached values to their defaults
	/// instead.
	/// </summary>
	private void Recalculate()
	{
		hbw = false;
		if (!ᜡ())
		{
			hcd.ᜊ();
			NotifyParent();
			UpdateCenter();
			UpdateAverage();
			UpdateOrigin();
			UpdateCoverage();
			UpdateFontStyle();
			hcd.ᜂ();
			return;
		}
		hby = default(PointF);
		hbz = 0f;
		hca = default(PointF);
		hcb = 0f;
		hbx = FontStyle.Undefined;
	}

	private void UpdateCenter()
	{
		hby = ᜁ((IEnumerable)this);
	}

	private void UpdateAverage()
	{
		hbz = ᜀ((IEnumerable)this);
	}

	/// <summary>
	/// Throws when row 0 is empty. A group whose first row is empty while a later row is not fails
	/// here.
	/// </summary>
	private void UpdateOrigin()
	{
		if (hcd.ᜋ() == 0 || hcd.ᜀ(0).Count == 0)
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		hca = ((hu)hcd.ᜀ(0)[0]).ᜂ();
	}

	private void UpdateCoverage()
	{
		hcb = ᜀ((IEnumerable)this, ᜇ().Width, ᜇ().Height);
	}

	private void UpdateFontStyle()
	{
		hbx = ᜂ((IEnumerable)this);
	}

	internal int hcl()
	{
		return hcd.ᜋ();
	}

	internal adl ᜀ(int index)
	{
		return new adl(hcd.ᜀ(index));
	}

	internal void ᜀ(int index, adl row)
	{
		hcd.ᜀ(index, row.hcg());
	}

	/// <summary>
	/// Returns hcd.ᜌ after making sure the cached aggregates are current.
	/// </summary>
	internal override RectangleF ᜇ()
	{
		if (hbw)
		{
			Recalculate();
		}
		return hcd.ᜌ();
	}

	/// <summary>
	/// Appends each row's element texts, followed by a separator after each row.
	/// </summary>
	internal override string ᜍ()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < hcd.ᜋ(); i++)
		{
			ArrayList arrayList = hcd.ᜀ(i);
			foreach (hu element in arrayList)
			{
				stringBuilder.Append(element.ᜍ());
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Needs at least one element in row 0.
	/// </summary>
	internal override RectangleF ᜃ()
	{
		ArrayList arrayList = hcd.ᜀ(0);
		return (arrayList[0] as hu).ᜃ();
	}

	internal override void ᜀ(RectangleF value)
	{
	}

	internal override PointF __n01485efd6a05ab365aec7ee8()
	{
		if (hbw)
		{
			Recalculate();
		}
		return hby;
	}

	internal override float ᜎ()
	{
		if (hbw)
		{
			Recalculate();
		}
		return hbz;
	}

	internal override PointF ᜂ()
	{
		if (hbw)
		{
			Recalculate();
		}
		return hca;
	}

	internal override void ᜀ(PointF value)
	{
		hca = value;
	}

	internal override float ᜑ()
	{
		if (hbw)
		{
			Recalculate();
		}
		return hcb;
	}

	internal override FontStyle ᜊ()
	{
		if (hbw)
		{
			Recalculate();
		}
		return hbx;
	}

	internal double hcm()
	{
		return hcd.ᜆ();
	}

	sprᬹ sprṇ.ᜃ()
	{
		return hcd.ᜇ();
	}

	public override object __n31947bfb9e0da96472aaac41()
	{
		return hcd.ᜇ();
	}

	internal int ᜟ()
	{
		int num = 0;
		for (int i = 0; i < hcd.ᜋ(); i++)
		{
			num += hcd.ᜀ(i).Count;
		}
		return num;
	}

	internal override bool ᜏ()
	{
		return true;
	}

	/// <summary>
	/// Gives 0 when there are no rows.
	/// </summary>
	internal override float ᜋ()
	{
		float result = float.NegativeInfinity;
		for (int i = 0; i < hcl(); i++)
		{
			if (result < System.Math.Abs(this.ᜀ(i).ᜋ()))
			{
				result = this.ᜀ(i).ᜋ();
			}
		}
		if (result == float.NegativeInfinity)
		{
			return 0f;
		}
		return result;
	}

	/// <summary>
	/// Returns the shared ᜐ value of all elements, a fixed marker string when any element differs,
	/// or an empty string when every row is empty.
	/// </summary>
	internal override string ᜐ()
	{
		string text = "";
		if (!ᜡ())
		{
			text = this.ᜀ(0).ᜀ(0).ᜐ();
			foreach (sprᬹ item in this)
			{
				if (text != item.ᜇ().ᜐ())
				{
					text = LanvoDex.Actions.PdfNamedAction.b("", 15);
					break;
				}
			}
		}
		return text;
	}

	/// <summary>
	/// Averages the row values. The emptiness check also covers the case of no rows, so the
	/// division never runs with zero rows.
	/// </summary>
	internal override float ᜆ()
	{
		if (ᜡ())
		{
			return 0f;
		}
		float num = 0f;
		for (int i = 0; i < hcl(); i++)
		{
			num += this.ᜀ(i).ᜆ();
		}
		return num / hcl();
	}

	internal override bool ᜌ()
	{
		return true;
	}

	static sprᷛ()
	{
		hce = -1;
		hcf = float.PositiveInfinity;
	}
}
