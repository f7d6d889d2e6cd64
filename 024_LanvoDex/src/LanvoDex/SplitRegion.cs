/*
 * Turns a region's children into a tree of qa groups, each built around a sprὧ separator, ordering
 * children left to right when horizontal and top to bottom otherwise. BuildGroups first runs
 * AssignChildren, then walks the sorted children and inserts an empty gap group wherever two
 * consecutive items leave positive space between them. Shape items go through AddElement, which
 * uses the lastGroup field to merge a shape into the previous group when the two overlap
 * horizontally, so children must arrive in sorted order.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

namespace LanvoDex
{
	internal class SplitRegion : spr᭮
	{
		private bool isHorizontal;

		private lo relatedGroup;

		private qa lastGroup;

		internal SplitRegion(bool A_0)
		{
			this.isHorizontal = A_0;
		}

		internal qa BuildGroups()
		{
			float gap = 0f;
			this.ᜣ();
			sprὧ separator = CreateSeparator(this.ᜆ(), !this.IsHorizontal);
			qa result = new qa(separator);
			this.AssignChildren();
			RectangleF previous = RectangleF.Empty;
			sprᤡ sortedItems;
			if (this.IsHorizontal)
			{
				sortedItems = base.ᜀ(PageElementSortDimensionEnum.Left, false);
			}
			else
			{
				sortedItems = base.ᜀ(PageElementSortDimensionEnum.Top, false);
			}
			foreach (sprᦲ item in sortedItems)
			{
				if (previous != RectangleF.Empty)
				{
					// Example: a previous right edge of 100 and an item left edge of 112 give a
					// gap of 12, producing a band 12 wide across the region's full height;
					// touching or overlapping items give no band.
					if (this.IsHorizontal)
					{
						gap = item.ᜇ().ᜆ().Left - previous.Right;
					}
					else
					{
						gap = item.ᜇ().ᜆ().Top - previous.Bottom;
					}
					if (gap > 0f)
					{
						RectangleF gapBounds;
						if (this.IsHorizontal)
						{
							gapBounds = new RectangleF(previous.Right, this.ᜆ().Top, gap, this.ᜆ().Height);
						}
						else
						{
							gapBounds = new RectangleF(this.ᜆ().Left, previous.Bottom, this.ᜆ().Width, gap);
						}
						sprὧ gapSeparator = CreateSeparator(gapBounds, this.IsHorizontal);
						gapSeparator.ᜁ(true);
						gapSeparator.ᜀ(false);
						qa gapGroup = new qa(gapSeparator);
						separator.ᜀ(gapSeparator);
						result.ᜀ((cu)gapGroup);
					}
				}
				previous = item.ᜇ().ᜆ();
				qa group = item.ᜇ() as qa;
				if (group != null)
				{
					// When both separators report the same ᜁ() value, the group is nested in a
					// wrapper through WrapInGroup; otherwise it is added as it is.
					if (separator.ᜁ() == group.ᜀ().ᜁ())
					{
						result.ᜀ((cu)this.WrapInGroup(group, separator));
					}
					else
					{
						result.ᜀ((cu)group);
						separator.ᜀ(group.ᜀ());
					}
				}
				else
				{
					this.AddElement(item, result, separator);
				}
			}
			result.ᜅ(this.ᜦ());
			return result;
		}

		/// <summary>
		/// Nests an existing group in a new group whose separator has the same bounds, linking the
		/// parent separator to the new separator and the new separator to the old one.
		/// </summary>
		private qa WrapInGroup(qa A_0, sprὧ A_1)
		{
			sprὧ E59LjPUB0 = CreateSeparator(A_0.ᜆ(), this.IsHorizontal);
			E59LjPUB0.ᜀ(false);
			qa qa = new qa(E59LjPUB0);
			A_1.ᜀ(E59LjPUB0);
			qa.ᜀ((cu)A_0);
			E59LjPUB0.ᜀ(A_0.ᜀ());
			return qa;
		}

		/// <summary>
		/// For each child that is not a group, collects its neighbours along the split axis, keeps
		/// those that tj reports as overlapping it, and adds them to the child when it is a
		/// container.
		/// </summary>
		private void AssignChildren()
		{
			foreach (sprᦲ item in this)
			{
				if (item.ᜇ() as qa != null)
				{
					continue;
				}
				sprᤡ candidates;
				if (this.IsHorizontal)
				{
					candidates = this.ᜅ(item, 0.5f, 0f);
				}
				else
				{
					candidates = this.ᜆ(item, 0f, 0.5f);
				}
				candidates.ᜁ(FilterOverlapping(item, this.IsHorizontal, candidates));
				if (candidates.ᜇ())
				{
					continue;
				}
				spr᭮ container = item.ᜇ() as spr᭮;
				if (container == null)
				{
					continue;
				}
				foreach (sprᦲ child in candidates)
				{
					container.ᜀ(child.ᜇ());
					child.ᜆ();
				}
			}
		}

		/// <summary>
		/// Returns a new list holding the candidates that tj.ᜋ (horizontal) or tj.ᜊ (vertical)
		/// accepts against A_0.
		/// </summary>
		private static sprᤡ FilterOverlapping(sprᦲ A_0, bool A_1, sprᤡ A_2)
		{
			sprᤡ xᤡ = new sprᤡ();
			bool flag = default(bool);
			using (IEnumerator enumerator = A_2.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					sprᦲ candidate = (sprᦲ)enumerator.Current;
					if (A_1)
					{
						flag = tj.ᜋ(candidate.ᜇ(), A_0.ᜇ());
					}
					else
					{
						flag = tj.ᜊ(candidate.ᜇ(), A_0.ᜇ());
					}
					if (flag)
					{
						xᤡ.ᜄ(candidate);
					}
				}
			}
			return xᤡ;
		}

		/// <summary>
		/// Keeps the position and size along the split axis but takes the cross-axis position and
		/// size from this region; the caller's rectangle is a struct copy, so it stays unchanged.
		/// </summary>
		private RectangleF ExtendToBounds(RectangleF A_0)
		{
			if (this.IsHorizontal)
			{
				A_0.Height = this.ᜆ().Height;
				A_0.Location = new PointF(A_0.X, this.ᜆ().Location.Y);
			}
			else
			{
				A_0.Width = this.ᜆ().Width;
				A_0.Location = new PointF(this.ᜆ().Location.X, A_0.Y);
			}
			return A_0;
		}

		private void AddOrderedElements(spr᷻ A_0, spr᭮ A_1)
		{
			ArrayList arrayList = sprᯎ.ᜀ(A_0, false);
			lo orderedList = new lo();
			IEnumerator enumerator = arrayList.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					spr᷻ t᷻ = (spr᷻)enumerator.Current;
					((spr᭮)orderedList).ᜀ((cu)t᷻);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			sprể sorter = new sprể(orderedList);
			orderedList.ᜀ(sorter.ᜇ());
			jl.ᜂ(orderedList);
			foreach (sprᦲ tᦲ in orderedList)
			{
				A_1.ᜀ(tᦲ.ᜇ());
			}
		}

		/// <summary>
		/// Only the X ranges count, because A_1 is projected onto A_0's vertical span: X 0–100 and
		/// X 80–150 give 20, and disjoint ranges give 0.
		/// </summary>
		private static float HorizontalOverlap(RectangleF A_0, RectangleF A_1)
		{
			return RectangleF.Intersect(A_0, new RectangleF(A_1.X, A_0.Y, A_1.Width, A_0.Height)).Width;
		}

		private void AddElement(sprᦲ A_0, qa A_1, sprὧ A_2)
		{
			// A shape that overlaps the previous group horizontally by more than one unit is
			// merged into that group instead of starting a new one.
			if (this.lastGroup != null && A_0.ᜇ() is spr᷻)
			{
				float overlap = HorizontalOverlap(this.lastGroup.ᜆ(), A_0.ᜇ().ᜆ());
				if (overlap > 1f)
				{
					foreach (sprᦲ child in A_0.ᜇ())
					{
						this.lastGroup.ᜀ(child.ᜇ());
					}
					return;
				}
			}
			RectangleF bounds = this.ExtendToBounds(A_0.ᜇ().ᜆ());
			sprὧ separator = CreateSeparator(bounds, this.IsHorizontal);
			separator.ᜀ(false);
			qa group = new qa(separator);
			A_2.ᜀ(separator);
			spr᷻ shape = A_0.ᜇ() as spr᷻;
			if (shape != null)
			{
				this.AddOrderedElements(shape, (spr᭮)group);
			}
			else if (A_0.ᜇ() is SplitRegion)
			{
				SplitRegion region = new SplitRegion(true);
				region.ᜅ(A_0.ᜇ().ᜦ());
				foreach (sprᦲ child in A_0.ᜇ())
				{
					spr᷻ childShape = child.ᜇ() as spr᷻;
					if (childShape != null)
					{
						this.AddOrderedElements(childShape, region);
					}
					else
					{
						((spr᭮)region).ᜀ(child.ᜇ());
					}
					group.ᜀ((cu)region);
				}
			}
			else
			{
				group.ᜀ(A_0.ᜇ());
			}
			A_1.ᜀ((cu)group);
			// Kept so the next shape can be merged by the overlap test above.
			this.lastGroup = group;
		}

		private static sprὧ CreateSeparator(RectangleF A_0, bool A_1)
		{
			kl[] corners = new sprỏ(A_0).ᜋ();
			// The corners are passed rotated by one, starting with the fourth corner returned by
			// ᜋ().
			return new sprὧ(corners[3], corners[0], corners[1], corners[2], A_1);
		}

		internal bool IsHorizontal
		{
			get
			{
				return this.isHorizontal;
			}
		}

		internal override void ᜀ(sprᱫ A_0)
		{
			base.ᜀ(A_0);
			sf.ᜀ(A_0, this.ᜆ(), sf.ᜄ);
		}

		/// <summary>
		/// Vertical regions return false; horizontal ones return true as soon as any child's tj.ᜁ
		/// value is below 1.3.
		/// </summary>
		internal bool HasNarrowItem()
		{
			bool flag = false;
			if (!this.IsHorizontal)
			{
				return flag;
			}
			foreach (sprᦲ tᦲ in this)
			{
				if (tj.ᜁ(tᦲ.ᜇ()) < 1.3f)
				{
					flag = true;
					break;
				}
			}
			return flag;
		}

		/// <summary>
		/// Vertical regions return false; an empty horizontal region returns true, and a value of
		/// exactly 1.3 counts as narrow here but not in HasNarrowItem.
		/// </summary>
		internal bool AllItemsNarrow()
		{
			bool flag = true;
			if (!this.IsHorizontal)
			{
				flag = false;
				return flag;
			}
			foreach (sprᦲ tᦲ in this)
			{
				if (tj.ᜁ(tᦲ.ᜇ()) > 1.3f)
				{
					flag = false;
					break;
				}
			}
			return flag;
		}

		internal lo RelatedGroup
		{
			get
			{
				return this.relatedGroup;
			}
			set
			{
				this.relatedGroup = value;
			}
		}
	}
}
