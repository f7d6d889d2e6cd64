/*
 * Groups child elements into rows of a store held in hfi and treats the group itself as one
 * element whose bounds, mean position, mean size, start point, coverage and font style are derived
 * from its children. These derived values are cached and guarded by the hfb flag: adding children
 * or invalidating sets the flag, and the next getter runs Recalculate. The group is its own
 * enumerator over the store's shared cursor, and every child is addressed as a sprᬷ (row, column,
 * store) reference. On top of this it answers spatial queries: selection by rectangle, search in
 * neighbouring rows, and search across all rows.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

namespace LanvoDex.Common.html.WordReader.PageElement
{
	[DefaultMember("Item")]
	internal partial class sprᷝ : hv, sprṈ, IEnumerator, IEnumerable
	{
		/// <summary>
		/// The group starts dirty with an empty store, so the first read of any cached value runs
		/// Recalculate.
		/// </summary>
		internal sprᷝ()
		{
			this.hfb = true;
			this.hfi = new bog();
		}

		/// <summary>
		/// Every element goes through the single-element overload, so each one is stored, handed
		/// this group and triggers an invalidation.
		/// </summary>
		internal sprᷝ(ArrayList elements)
		{
			this.hfb = true;
			this.hfi = new bog();
			foreach (hv element in elements)
			{
				this.ᜀ(element);
			}
		}

		/// <summary>
		/// The element is stored first and then given this group through ᜅ. The cached values are
		/// invalidated afterwards. The result is always true.
		/// </summary>
		internal virtual bool ᜀ(hv element)
		{
			bool result;
			this.hfi.ᜇ(element);
			element.ᜅ(this);
			this.__n8e460346e8391531988bbcb9();
			result = true;
			return result;
		}

		/// <summary>
		/// This enumerates other through its shared cursor, so it restarts any enumeration already
		/// running on other.
		/// </summary>
		internal void ᜀ(sprᷝ other)
		{
			foreach (sprᬷ current in other)
			{
				this.ᜀ(current.ᜇ());
			}
		}

		/// <summary>
		/// The store is flattened row by row in column order. For example, rows [a, b] and [c] give
		/// [a, b, c].
		/// </summary>
		internal ArrayList hfl()
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < this.hfi.ᜋ(); i++)
			{
				for (int j = 0; j < this.hfi.ᜀ(i).Count; j++)
				{
					arrayList.Add(this.hfi.ᜀ(i)[j]);
				}
			}
			return arrayList;
		}

		/// <summary>
		/// This invalidates the cache by clearing the cached font style and setting hfb. The base
		/// class is then told as well, so the next getter call runs Recalculate.
		/// </summary>
		internal override void __n8e460346e8391531988bbcb9()
		{
			this.hfc = FontStyle.Undefined;
			this.hfb = true;
			base.__n8e460346e8391531988bbcb9();
		}

		/// <summary>
		/// A marker spanning from the start point to a point 2 units to its right is added first.
		/// Each child is then forwarded to target in enumeration order.
		/// </summary>
		internal override void ᜀ(sprὧ target)
		{
			PointF location = new PointF(this.ᜂ().X + 2f, this.ᜂ().Y);
			sprᲾ marker = sprᲾ.ᜁ(this.ᜂ(), location);
			marker.ᜀ(new spr᜕(ajd.ᜡ));
			target.ᜁ(marker);
			foreach (sprᬷ current in this)
			{
				current.ᜇ().ᜀ(target);
			}
		}

		/// <summary>
		/// The sorter in hfh is created once and then reset and reused, so each call refills the
		/// same object that an earlier caller may still hold. Every element is added as a reference
		/// before the final ᜀ(dimension, ascending) call runs on the filled sorter.
		/// </summary>
		internal sprᩨ ᜀ(PageElementSortDimensionEnum dimension, bool ascending)
		{
			if (this.hfh == null)
			{
				this.hfh = new sprᩨ(dimension, ascending);
			}
			else
			{
				this.hfh.ᜅ();
				this.hfh.ᜀ(dimension, ascending);
			}
			for (int i = 0; i < this.hfq(); i++)
			{
				for (int j = 0; j < this.hfi.ᜀ(i).Count; j++)
				{
					this.hfh.ᜄ(new sprᬷ(i, j, this.hfi));
				}
			}
			this.hfh.ᜀ(dimension, ascending);
			return this.hfh;
		}

		/// <summary>
		/// This adds the whole list to the store in one call and hands this group to each element.
		/// It invalidates the cache only once, at the end.
		/// </summary>
		internal virtual void ᜀ(ArrayList elements)
		{
			this.hfi.ᜁ(elements);
			foreach (hv current in elements)
			{
				current.ᜅ(this);
			}
			this.__n8e460346e8391531988bbcb9();
		}

		/// <summary>
		/// The scan stops at the first child whose runtime type is agt.
		/// </summary>
		internal bool ᜥ()
		{
			bool result = false;
			foreach (sprᬷ current in this)
			{
				if (current.ᜇ() is agt)
				{
					result = true;
					break;
				}
			}
			return result;
		}

		internal void ᜃ(hv element)
		{
			this.hfi.ᜅ(element);
			this.__n8e460346e8391531988bbcb9();
		}

		void sprṈ.ᜀ()
		{
			this.hfi.ᜅ();
		}

		public override void __n844e20388dd97f9e974f1348()
		{
			this.hfi.ᜅ();
		}

		bool sprṈ.ᜁ()
		{
			return this.hfi.ᜁ();
		}

		bool sprṈ.ᜂ()
		{
			return this.hfi.ᜄ();
		}

		/// <summary>
		/// This keeps calling hfi.ᜄ and advances with hfi.ᜁ between attempts, until ᜄ succeeds or ᜁ
		/// returns false.
		/// </summary>
		public override bool __n72e339a6c48df2d7f70e5ceb()
		{
			bool result = this.hfi.ᜄ();
			while (!result && this.hfi.ᜁ())
			{
				result = this.hfi.ᜄ();
			}
			return result;
		}

		internal sprṈ hfm()
		{
			sprṈ result = this;
			result.ᜀ();
			return result;
		}

		/// <summary>
		/// This returns the group itself after Reset, so every enumeration shares one cursor. A
		/// nested foreach over the same group, or any helper that enumerates it, restarts the outer
		/// loop.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			IEnumerator result = this;
			result.Reset();
			return result;
		}

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		internal bool hfn()
		{
			return this.hfi.ᜃ();
		}

		internal sprᩨ ᜃ(RectangleF area)
		{
			return this.ᜁ(area, true);
		}

		/// <summary>
		/// The non-overlap mode keeps elements whose intersection with area is wider and taller
		/// than 2. Each match is added to a new group and ᜆ is called on its reference. ᜤ then runs
		/// on this group.
		/// </summary>
		internal sprᝤ ᜂ(RectangleF area)
		{
			sprᩨ selection = this.ᜀ(area, 2f, false);
			sprᝤ group = new sprᝤ();
			IEnumerator enumerator = selection.GetEnumerator();
			{
				while (enumerator.MoveNext())
				{
					sprᬷ item = (sprᬷ)enumerator.Current;
					group.ᜀ(item.ᜇ());
					item.ᜆ();
				}
			}
			this.ᜤ();
			return group;
		}

		/// <summary>
		/// An empty area returns null rather than an empty selection. In strict mode a child must
		/// also pass spr៏.ᜅ with its bounds and area. The enumeration sits between hfi.ᜊ and hfi.ᜂ,
		/// the same pair Recalculate uses.
		/// </summary>
		internal sprᩨ ᜁ(RectangleF area, bool strict)
		{
			sprᩨ result;
			if (area.IsEmpty)
			{
				result = null;
			}
			else
			{
				sprᩨ selection = new sprᩨ();
				this.hfi.ᜊ();
				foreach (sprᬷ item in this)
				{
					RectangleF intersection = RectangleF.Intersect(item.ᜇ().ᜇ(), area);
					if (!intersection.IsEmpty && (!strict || spr៏.ᜅ(item.ᜇ().ᜇ(), area)))
					{
						selection.ᜄ(item);
					}
				}
				this.hfi.ᜂ();
				result = selection;
			}
			return result;
		}

		internal sprᩨ ᜀ(RectangleF area, float threshold)
		{
			return this.ᜀ(area, threshold, true);
		}

		/// <summary>
		/// Nested sprᷝ children are not added themselves. The query runs again inside them, so only
		/// their matching descendants are added.
		/// </summary>
		internal sprᩨ ᜁ(RectangleF area, float threshold)
		{
			sprᩨ selection = new sprᩨ();
			sprᩨ candidates = this.ᜀ(area, threshold);
			foreach (sprᬷ item in candidates)
			{
				if (item.ᜇ() is sprᷝ)
				{
					selection.ᜀ(((sprᷝ)item.ᜇ()).ᜁ(area, threshold));
				}
				else
				{
					selection.ᜄ(item);
				}
			}
			return selection;
		}

		/// <summary>
		/// With byOverlap the match test is HasSufficientOverlap. Otherwise it is IsLargerThan
		/// applied to the intersection. An empty area returns null.
		/// </summary>
		internal sprᩨ ᜀ(RectangleF area, float threshold, bool byOverlap)
		{
			sprᩨ result;
			if (area.IsEmpty)
			{
				result = null;
			}
			else
			{
				sprᩨ selection = new sprᩨ();
				this.hfi.ᜊ();
				foreach (sprᬷ item in this)
				{
					RectangleF intersection = RectangleF.Intersect(item.ᜇ().ᜇ(), area);
					if (!intersection.IsEmpty && (byOverlap ? sprᷝ.HasSufficientOverlap(item, threshold, intersection, area) : sprᷝ.IsLargerThan(threshold, intersection)))
					{
						selection.ᜄ(item);
					}
				}
				this.hfi.ᜂ();
				result = selection;
			}
			return result;
		}

		/// <summary>
		/// There are three tests in order. The first compares the spr៏.ᜀ ratio of intersection to
		/// area with threshold. The second, used when spr៏.ᜆ(bounds, area) is exactly 1, compares
		/// spr៏.ᜇ(bounds, area) with threshold. The third is the same check with the arguments
		/// swapped. For example, with threshold 0.5 a ratio of 0.4 falls through to the other two
		/// tests.
		/// </summary>
		private static bool HasSufficientOverlap(sprᬷ item, float threshold, RectangleF intersection, RectangleF area)
		{
			if (spr៏.ᜀ(intersection) / spr៏.ᜀ(area) > threshold)
			{
				return true;
			}
			if (spr៏.ᜆ(item.ᜇ().ᜇ(), area) == 1f && spr៏.ᜇ(item.ᜇ().ᜇ(), area) > threshold)
			{
				return true;
			}
			if (spr៏.ᜆ(area, item.ᜇ().ᜇ()) != 1f)
			{
				return false;
			}
			return spr៏.ᜇ(area, item.ᜇ().ᜇ()) > threshold;
		}

		/// <summary>
		/// Both sides must be strictly greater. With size 2, a 3 by 2 rectangle fails because its
		/// height is not greater than 2.
		/// </summary>
		private static bool IsLargerThan(float size, RectangleF rectangle)
		{
			return rectangle.Width > size && rectangle.Height > size;
		}

		/// <summary>
		/// ᜂ and ᜁ search backwards while ᜇ and ᜄ search forwards. All four stop at the first row
		/// with matches, and ᜁ and ᜇ also stop at the first row that fails spr៏.ted.
		/// </summary>
		internal sprᩨ ᜂ(sprᬷ item, float secondaryLimit, float primaryLimit)
		{
			bool forward = false;
			bool stopAtFirstMatch = true;
			return this.FindInNeighbourLines(item.ᜀ(), item.ᜈ(), secondaryLimit, primaryLimit, forward, stopAtFirstMatch);
		}

		internal sprᩨ ᜁ(sprᬷ item, float secondaryLimit, float primaryLimit)
		{
			bool forward = false;
			bool stopAtFirstMatch = true;
			return this.FindInNeighbourLines(item.ᜀ(), item.ᜈ(), secondaryLimit, primaryLimit, forward, stopAtFirstMatch, true);
		}

		internal sprᩨ ᜇ(sprᬷ item, float secondaryLimit, float primaryLimit)
		{
			bool forward = true;
			bool stopAtFirstMatch = true;
			return this.FindInNeighbourLines(item.ᜀ(), item.ᜈ(), secondaryLimit, primaryLimit, forward, stopAtFirstMatch, true);
		}

		internal sprᩨ ᜄ(sprᬷ item, float secondaryLimit, float primaryLimit)
		{
			bool forward = true;
			bool stopAtFirstMatch = true;
			return this.FindInNeighbourLines(item.ᜀ(), item.ᜈ(), secondaryLimit, primaryLimit, forward, stopAtFirstMatch);
		}

		/// <summary>
		/// This collects matches from all later rows, then adds close elements from the item's own
		/// row through ᜃ, leaving out the item's own column.
		/// </summary>
		internal sprᩨ ᜅ(sprᬷ item, float secondaryLimit, float primaryLimit)
		{
			bool forward = true;
			bool stopAtFirstMatch = false;
			sprᩨ result = this.FindInNeighbourLines(item.ᜀ(), item.ᜈ(), secondaryLimit, primaryLimit, forward, stopAtFirstMatch);
			ArrayList arrayList = this.FindCloseElements(item.ᜇ(), this.ᜀ(item.ᜀ()), primaryLimit, secondaryLimit);
			IEnumerator enumerator = arrayList.GetEnumerator();
			{
				while (enumerator.MoveNext())
				{
					int num = (int)enumerator.Current;
					if (num != item.ᜈ())
					{
						result.ᜃ(new sprᬷ(item.ᜀ(), num, this.hfi));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// This is the backward counterpart of ᜅ. It collects all earlier rows and then the same
		/// row, excluding the item itself.
		/// </summary>
		internal sprᩨ ᜀ(sprᬷ item, float secondaryLimit, float primaryLimit)
		{
			bool forward = false;
			bool stopAtFirstMatch = false;
			sprᩨ result = this.FindInNeighbourLines(item.ᜀ(), item.ᜈ(), secondaryLimit, primaryLimit, forward, stopAtFirstMatch);
			ArrayList arrayList = this.FindCloseElements(item.ᜇ(), this.ᜀ(item.ᜀ()), primaryLimit, secondaryLimit);
			IEnumerator enumerator = arrayList.GetEnumerator();
			{
				while (enumerator.MoveNext())
				{
					int num = (int)enumerator.Current;
					if (num != item.ᜈ())
					{
						result.ᜃ(new sprᬷ(item.ᜀ(), num, this.hfi));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// ᜃ scans in the towardsLeft mode and ᜆ in the other mode. Both return every match from
		/// every row.
		/// </summary>
		internal sprᩨ ᜃ(sprᬷ item, float secondaryLimit, float primaryLimit)
		{
			bool towardsLeft = true;
			bool stopAtFirstMatch = false;
			return this.FindAdjacentInAllLines(item.ᜀ(), item.ᜈ(), secondaryLimit, primaryLimit, towardsLeft, stopAtFirstMatch);
		}

		internal sprᩨ ᜆ(sprᬷ item, float secondaryLimit, float primaryLimit)
		{
			bool towardsLeft = false;
			bool stopAtFirstMatch = false;
			return this.FindAdjacentInAllLines(item.ᜀ(), item.ᜈ(), secondaryLimit, primaryLimit, towardsLeft, stopAtFirstMatch);
		}

		/// <summary>
		/// Nested groups are pruned depth first. Any nested group left with a ᜟ count of 0 has ᜆ
		/// called on its reference. Only the base invalidation runs here, so hfb and hfc are not
		/// reset by this method.
		/// </summary>
		internal virtual bool ᜤ()
		{
			foreach (sprᬷ item in this)
			{
				if (item.ᜇ() is sprᷝ)
				{
					sprᷝ group = (sprᷝ)item.ᜇ();
					group.ᜤ();
					if (group.ᜟ() == 0)
					{
						item.ᜆ();
					}
				}
			}
			base.__n8e460346e8391531988bbcb9();
			return this.hfi.ᜍ();
		}

		internal sprᬷ ᜁ(int row, int column)
		{
			return new sprᬷ(row, column, this.hfi);
		}

		internal void hfo()
		{
			this.hfi.ᜈ();
		}

		/// <summary>
		/// This is true when every row's mpw() is 0, and also when there are no rows.
		/// </summary>
		internal bool ᜡ()
		{
			bool result = true;
			for (int i = 0; i < this.hfi.ᜋ(); i++)
			{
				if (this.ᜀ(i).mpw() != 0)
				{
					result = false;
					break;
				}
			}
			return result;
		}

		internal void ᜄ(hv element)
		{
			this.hfi.ᜆ(element);
		}

		/// <summary>
		/// The cast assumes ᜧ() returns a sprᷝ whenever it is non-null. Any other type throws
		/// InvalidCastException.
		/// </summary>
		private void UpdateParent()
		{
			this.hfi.ᜉ();
			if (this.ᜧ() != null)
			{
				((sprᷝ)this.ᜧ()).ᜄ(this);
			}
		}

		/// <summary>
		/// An empty input gives Undefined. Otherwise the first child's style is taken, and the
		/// first child that differs returns Mixed at once. For example, styles A, A, B return Mixed
		/// at the third item.
		/// </summary>
		internal static FontStyle ᜂ(IEnumerable items)
		{
			FontStyle result = FontStyle.Undefined;
			bool flag = true;
			foreach (sprᬷ item in items)
			{
				if (flag)
				{
					flag = false;
					result = item.ᜇ().ᜊ();
				}
				else
				{
					if (result != item.ᜇ().ᜊ())
					{
						return FontStyle.Mixed;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Each coordinate is the plain mean over the items. For example, positions (0,0) and (4,2)
		/// give (2,1).
		/// </summary>
		internal static PointF ᜁ(IEnumerable items)
		{
			float num = 0f;
			float num2 = 0f;
			float num3 = 0f;
			foreach (sprᬷ item in items)
			{
				hv element = item.ᜇ();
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
			foreach (sprᬷ item in items)
			{
				hv element = item.ᜇ();
				num += element.ᜎ();
				num2++;
			}
			return num / (float)num2;
		}

		/// <summary>
		/// Each element adds its bounds area weighted by its ᜑ value, while bje elements add their
		/// area unweighted. The sum is divided by width*height, or 0 is returned when that product
		/// is 0. For example, two 10 by 10 children, one with ᜑ 0.5 and one bje, inside 20 by 20
		/// give (50+100)/400 = 0.375.
		/// </summary>
		internal static float ᜀ(IEnumerable items, float width, float height)
		{
			float num = 0f;
			foreach (sprᬷ item in items)
			{
				hv element = item.ᜇ();
				if (!(element is bje))
				{
					num += element.ᜑ() * element.ᜇ().Width * element.ᜇ().Height;
				}
				else
				{
					num += element.ᜇ().Width * element.ᜇ().Height;
				}
			}
			float result;
			if (width * height != 0f)
			{
				result = num / (width * height);
			}
			else
			{
				result = 0f;
			}
			return result;
		}

		/// <summary>
		/// Every row is scanned, skipping the origin and any asm element. In towardsLeft mode, the
		/// first candidate whose Right passes the origin's Right ends the scan of that row. In the
		/// other mode, a candidate must also start at or after the origin's Left. Adjacency itself
		/// is decided by spr៏.tec.
		/// </summary>
		private sprᩨ FindAdjacentInAllLines(int row, int column, float secondaryLimit, float primaryLimit, bool towardsLeft, bool stopAtFirstMatch)
		{
			sprᩨ result = new sprᩨ();
			hv origin = this.ᜀ(row).ᜀ(column);
			for (int i = 0; i < this.hfq(); i++)
			{
				bool hasMore = this.hfi.ᜀ(i).Count != 0;
				int j = 0;
				while (hasMore)
				{
					if (i != row || j != column)
					{
						hv candidate = this.ᜀ(i).ᜀ(j);
						if (!(candidate is asm))
						{
							hasMore = !towardsLeft || candidate.ᜇ().Right <= origin.ᜇ().Right;
							if (hasMore)
							{
								bool adjacent = spr៏.tec(origin, candidate);
								bool aligned = towardsLeft || candidate.ᜇ().Left >= origin.ᜇ().Left;
								if (adjacent && aligned)
								{
									result.ᜄ(new sprᬷ(i, j, this.hfi));
									if (stopAtFirstMatch)
									{
										return result;
									}
								}
							}
						}
					}
					// The row scan continues only while the current candidate did not end it and
					// another column remains.
					hasMore = hasMore && j + 1 < this.hfi.ᜀ(i).Count;
					j++;
				}
			}
			return result;
		}

		private sprᩨ FindInNeighbourLines(int row, int column, float secondaryLimit, float primaryLimit, bool forward, bool stopAtFirstMatch)
		{
			return this.FindInNeighbourLines(row, column, secondaryLimit, primaryLimit, forward, stopAtFirstMatch, false);
		}

		/// <summary>
		/// The search steps one row at a time away from row. It skips rows that have no elements or
		/// empty bounds. A row failing spr៏.ted ends a forward search, or any search with
		/// stopAtGap, but is otherwise skipped. For example, searching backwards from row 5, an
		/// empty row 4 is skipped, and a failing row 3 leads on to row 2 unless stopAtGap is set.
		/// </summary>
		private sprᩨ FindInNeighbourLines(int row, int column, float secondaryLimit, float primaryLimit, bool forward, bool stopAtFirstMatch, bool stopAtGap)
		{
			sprᩨ result = new sprᩨ();
			hv origin = this.ᜀ(row).ᜀ(column);
			int num = row;
			adg originLine = this.ᜀ(row);
			while (true)
			{
				if (forward)
				{
					num++;
				}
				else
				{
					num--;
				}
				if (forward ? num >= this.hfq() : num < 0)
				{
					break;
				}
				adg line = this.ᜀ(num);
				if (line.mpw() == 0 || line.ᜇ().IsEmpty)
				{
					continue;
				}
				if (!spr៏.ted(originLine, line))
				{
					if (forward || stopAtGap)
					{
						break;
					}
					continue;
				}
				ArrayList arrayList = this.FindCloseElements(origin, line, primaryLimit, secondaryLimit);
				if (arrayList.Count == 0)
				{
					continue;
				}
				IEnumerator enumerator = arrayList.GetEnumerator();
				{
					while (enumerator.MoveNext())
					{
						int i = (int)enumerator.Current;
						result.ᜄ(new sprᬷ(num, i, this.hfi));
					}
				}
				if (stopAtFirstMatch)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// This returns the column indexes of non-asm candidates. Each candidate's spr៏.teb must be
		/// below secondaryLimit, and either spr៏.ᜆ must hold or spr៏.tea must be below
		/// primaryLimit.
		/// </summary>
		private ArrayList FindCloseElements(hv element, adg line, float primaryLimit, float secondaryLimit)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < line.mpw(); i++)
			{
				hv candidate = line.ᜀ(i);
				if (!(candidate is asm) && spr៏.teb(element, candidate) < secondaryLimit && (spr៏.ᜆ(element, candidate) || spr៏.tea(element, candidate) < primaryLimit))
				{
					arrayList.Add(i);
				}
			}
			return arrayList;
		}

		/// <summary>
		/// hfb is cleared before anything else so that CalculateCoverage, which reads ᜇ(), does not
		/// run Recalculate again. UpdateParent runs before the averages, and the averaging helpers
		/// enumerate this group between hfi.ᜊ and hfi.ᜂ.
		/// </summary>
		private void Recalculate()
		{
			this.hfb = false;
			if (this.ᜡ())
			{
				this.hfd = default(PointF);
				this.hfe = 0f;
				this.hff = default(PointF);
				this.hfg = 0f;
				this.hfc = FontStyle.Undefined;
			}
			else
			{
				this.hfi.ᜊ();
				this.UpdateParent();
				this.CalculateAveragePosition();
				this.CalculateAverageSize();
				this.CalculateStartPoint();
				this.CalculateCoverage();
				this.CalculateFontStyle();
				this.hfi.ᜂ();
			}
		}

		private void CalculateAveragePosition()
		{
			this.hfd = sprᷝ.ᜁ(this);
		}

		private void CalculateAverageSize()
		{
			this.hfe = sprᷝ.ᜀ(this);
		}

		/// <summary>
		/// This throws when the first row is empty even if later rows hold elements, because only
		/// hfi.ᜀ(0)[0] is used.
		/// </summary>
		private void CalculateStartPoint()
		{
			if (this.hfi.ᜋ() == 0 || this.hfi.ᜀ(0).Count == 0)
			{
				throw new InvalidOperationException("");
			}
			this.hff = ((hv)this.hfi.ᜀ(0)[0]).ᜂ();
		}

		private void CalculateCoverage()
		{
			this.hfg = sprᷝ.ᜀ(this, this.ᜇ().Width, this.ᜇ().Height);
		}

		private void CalculateFontStyle()
		{
			this.hfc = sprᷝ.ᜂ(this);
		}

		internal int hfq()
		{
			return this.hfi.ᜋ();
		}

		/// <summary>
		/// Each call wraps the store's row list in a new adg.
		/// </summary>
		internal adg ᜀ(int index)
		{
			return new adg(this.hfi.ᜀ(index));
		}

		internal void ᜀ(int index, adg line)
		{
			this.hfi.ᜀ(index, line.hfl());
		}

		/// <summary>
		/// After any needed Recalculate, the bounds are read from the store, not from a field of
		/// this class.
		/// </summary>
		internal override RectangleF ᜇ()
		{
			if (this.hfb)
			{
				this.Recalculate();
			}
			return this.hfi.ᜌ();
		}

		internal override string ᜍ()
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < this.hfi.ᜋ(); i++)
			{
				foreach (hv current in this.hfi.ᜀ(i))
				{
					stringBuilder.Append(current.ᜍ());
				}
				stringBuilder.Append("");
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// This takes the first element of the first row without checking, so it needs at least one
		/// row with at least one element.
		/// </summary>
		internal override RectangleF ᜃ()
		{
			ArrayList arrayList = this.hfi.ᜀ(0);
			return (arrayList[0] as hv).ᜃ();
		}

		/// <summary>
		/// The bounds passed in are ignored, since ᜇ() always reads them from the store.
		/// </summary>
		internal override void ᜀ(RectangleF bounds)
		{
		}

		internal override PointF __n01485efd6a05ab365aec7ee8()
		{
			if (this.hfb)
			{
				this.Recalculate();
			}
			return this.hfd;
		}

		internal override float ᜎ()
		{
			if (this.hfb)
			{
				this.Recalculate();
			}
			return this.hfe;
		}

		internal override PointF ᜂ()
		{
			if (this.hfb)
			{
				this.Recalculate();
			}
			return this.hff;
		}

		/// <summary>
		/// This sets hff without setting hfb, so a later Recalculate overwrites the value.
		/// </summary>
		internal override void ᜀ(PointF point)
		{
			this.hff = point;
		}

		internal override float ᜑ()
		{
			if (this.hfb)
			{
				this.Recalculate();
			}
			return this.hfg;
		}

		internal override FontStyle ᜊ()
		{
			if (this.hfb)
			{
				this.Recalculate();
			}
			return this.hfc;
		}

		internal double hfr()
		{
			return this.hfi.ᜆ();
		}

		sprᬷ sprṈ.ᜃ()
		{
			return this.hfi.ᜇ();
		}

		public override object __n31947bfb9e0da96472aaac41()
		{
			return this.hfi.ᜇ();
		}

		/// <summary>
		/// This counts the elements across all rows.
		/// </summary>
		internal int ᜟ()
		{
			int num = 0;
			for (int i = 0; i < this.hfi.ᜋ(); i++)
			{
				num += this.hfi.ᜀ(i).Count;
			}
			return num;
		}

		internal override bool ᜏ()
		{
			return true;
		}

		/// <summary>
		/// With no rows the result stays at negative infinity, which is mapped to 0.
		/// </summary>
		internal override float ᜋ()
		{
			float result = float.NegativeInfinity;
			for (int i = 0; i < this.hfq(); i++)
			{
				if (result < Math.Abs(this.ᜀ(i).ᜋ()))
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
		/// This returns the first child's value only if every child has the same value. On any
		/// difference, or for an empty group, it returns the initial value.
		/// </summary>
		internal override string ᜐ()
		{
			string a = "";
			if (!this.ᜡ())
			{
				a = this.ᜀ(0).ᜀ(0).ᜐ();
				foreach (sprᬷ item in this)
				{
					if (item.ᜇ().ᜐ() != a)
					{
						a = "";
						break;
					}
				}
			}
			return a;
		}

		/// <summary>
		/// This is the mean of the rows' ᜆ values over the row count. It returns 0 when ᜡ() is
		/// true, which also covers a group with no rows.
		/// </summary>
		internal override float ᜆ()
		{
			float num = 0f;
			int num2 = 0;
			while (num2 < this.hfq())
			{
				num += this.ᜀ(num2).ᜆ();
				num2++;
			}
			float result;
			if (!this.ᜡ())
			{
				result = num / (float)this.hfq();
			}
			else
			{
				result = 0f;
			}
			return result;
		}

		internal override bool ᜌ()
		{
			return true;
		}

		static sprᷝ()
		{
			sprᷝ.hfj = -1;
			sprᷝ.hfk = float.PositiveInfinity;
		}
	}
}
