/*
 * ElementGroup holds a run of main layout items plus two optional side lists, primary and
 * secondary, which CollectFragments tags as superscript and subscript. The Add, AddPrimary and
 * AddSecondary methods flatten nested groups, lists and bags into these three lists and rebuild
 * the cached bounds field each time. Style is cached and reset to Undefined on every successful
 * Add, so Style() recomputes it lazily from character counts. BuildFragments merges all three
 * lists into one position-sorted stream and joins consecutive text fragments, inserting spaces for
 * gaps, to produce the text runs and object spans of a line.
 */
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
	internal partial class ElementGroup : ElementList
	{
		/// <summary>
		/// Copies every item of the given list, rebuilding the bounds after each one; the source
		/// list keeps its items.
		/// </summary>
		internal ElementGroup(ElementList list)
		{
			for (int i = 0; i < list.Count(); i++)
			{
				Add(list.GetItem(i));
				RecalculateBounds();
			}
			style = FontStyle.Undefined;
		}

		internal ElementGroup(ElementSequence sequence)
		{
			// Unlike the list constructor, each item is detached from the sequence after its node
			// has been added here.
			foreach (LayoutItem item in sequence)
			{
				Add(item.GetNode());
				item.Detach();
				RecalculateBounds();
			}
			style = FontStyle.Undefined;
		}

		internal ElementGroup(System.Collections.ArrayList items)
			: base(items)
		{
			RecalculateBounds();
			style = FontStyle.Undefined;
		}

		internal ElementGroup(TextSpan span)
			: base(span)
		{
			RecalculateBounds();
			style = FontStyle.Undefined;
		}

		/// <summary>
		/// The group's own bounds box is drawn after the main items have been visited, then each
		/// side list is visited and outlined with its own pen, secondary first and primary last.
		/// </summary>
		internal override void Accept(ElementVisitor visitor)
		{
			base.Accept(visitor);
			RenderHelper.DrawBounds(visitor, Bounds(), RenderHelper.GroupPen);
			if (hasSecondary)
			{
				secondary.Accept(visitor);
				RenderHelper.DrawBounds(visitor, secondary.Bounds(), RenderHelper.SecondaryPen);
			}
			if (hasPrimary)
			{
				primary.Accept(visitor);
				RenderHelper.DrawBounds(visitor, primary.Bounds(), RenderHelper.PrimaryPen);
			}
		}

		internal override bool Add(LayoutNode node)
		{
			bool result = true;
			// Spans are leaf content and go straight into the main list; every other accepted node
			// type is flattened by the branches below.
			if (node is TextSpan || node is ObjectSpan)
			{
				base.Add(node);
			}
			else
			{
				// The ElementGroup test must come before the ElementList test, because
				// ElementGroup derives from ElementList and the list branch would copy only its
				// main items, dropping its primary and secondary items.
				ElementGroup group = node as ElementGroup;
				if (group != null)
				{
					for (int i = 0; i < group.Count(); i++)
					{
						// Main items go back through Add, so nested containers are flattened
						// recursively, while the side items keep their role through AddPrimary and
						// AddSecondary.
						Add(group.GetItem(i));
					}
					if (group.hasSecondary)
					{
						for (int j = 0; j < group.secondary.Count(); j++)
						{
							AddSecondary(group.secondary.GetItem(j));
						}
					}
					if (group.hasPrimary)
					{
						for (int k = 0; k < group.primary.Count(); k++)
						{
							AddPrimary(group.primary.GetItem(k));
						}
					}
				}
				else
				{
					ElementList list = node as ElementList;
					if (list != null)
					{
						foreach (LayoutItem item in list)
						{
							Add(item.GetNode());
						}
					}
					else
					{
						ElementBag bag = node as ElementBag;
						if (bag != null)
						{
							foreach (LayoutItem item in bag)
							{
								Add(item.GetNode());
							}
						}
						else
						{
							// An unsupported node leaves the group unchanged: bounds and cached
							// style are not touched and the caller gets false.
							result = false;
						}
					}
				}
			}
			if (result)
			{
				RecalculateBounds();
				// Clearing the cached style makes the next Style() call recompute it from the new
				// item set.
				style = FontStyle.Undefined;
			}
			return result;
		}

		/// <summary>
		/// Accepts only a TextSpan or an ElementGroup; any other node, including an ObjectSpan,
		/// throws InvalidOperationException. A group's main, secondary and primary items all land
		/// in the primary list, so a nested group's roles are not kept. The cached style is not
		/// reset here.
		/// </summary>
		internal void AddPrimary(LayoutNode node)
		{
			hasPrimary = true;
			if (primary == null)
			{
				primary = new ElementList();
			}
			if (node is TextSpan)
			{
				primary.Add(node);
			}
			else
			{
				if (!(node is ElementGroup))
				{
					throw new System.InvalidOperationException("");
				}
				ElementGroup group = (ElementGroup)node;
				for (int i = 0; i < group.Count(); i++)
				{
					primary.Add(group.GetItem(i));
				}
				if (group.hasSecondary)
				{
					for (int j = 0; j < group.secondary.Count(); j++)
					{
						primary.Add(group.secondary.GetItem(j));
					}
				}
				if (group.hasPrimary)
				{
					for (int k = 0; k < group.primary.Count(); k++)
					{
						primary.Add(group.primary.GetItem(k));
					}
				}
			}
			RecalculateBounds();
		}

		/// <summary>
		/// Mirrors AddPrimary but fills the secondary list, with the same TextSpan or ElementGroup
		/// rule and the same flattening of all three of a group's lists.
		/// </summary>
		internal void AddSecondary(LayoutNode node)
		{
			hasSecondary = true;
			if (secondary == null)
			{
				secondary = new ElementList();
			}
			if (node is TextSpan)
			{
				secondary.Add(node);
			}
			else
			{
				if (!(node is ElementGroup))
				{
					throw new System.InvalidOperationException("");
				}
				ElementGroup group = (ElementGroup)node;
				for (int i = 0; i < group.Count(); i++)
				{
					secondary.Add(group.GetItem(i));
				}
				if (group.hasSecondary)
				{
					for (int j = 0; j < group.secondary.Count(); j++)
					{
						secondary.Add(group.secondary.GetItem(j));
					}
				}
				if (group.hasPrimary)
				{
					for (int k = 0; k < group.primary.Count(); k++)
					{
						secondary.Add(group.primary.GetItem(k));
					}
				}
			}
			RecalculateBounds();
		}

		private void RecalculateBounds()
		{
			base.UpdateBounds();
			// The field is rebuilt from a new rectangle and then widened to cover the side items.
			// Primary items can only push the top, left and right edges, and secondary items only
			// the bottom, left and right edges.
			bounds = RectangleFactory.Create();
			if (hasPrimary)
			{
				for (int i = 0; i < primary.Count(); i++)
				{
					if (bounds.Top > primary.GetItem(i).Bounds().Top)
					{
						// Growing the height by the overshoot before moving Y keeps the bottom
						// edge fixed; for example, a top of 100 with height 20 and an item whose
						// top is 90 gives height 30 and Y 90.
						bounds.Height += bounds.Top - primary.GetItem(i).Bounds().Top;
						bounds.Y = primary.GetItem(i).Bounds().Y;
					}
					if (bounds.Left > primary.GetItem(i).Bounds().Left)
					{
						bounds.Width += bounds.Left - primary.GetItem(i).Bounds().Left;
						bounds.X = primary.GetItem(i).Bounds().X;
					}
					if (bounds.Right < primary.GetItem(i).Bounds().Right)
					{
						bounds.Width += primary.GetItem(i).Bounds().Right - bounds.Right;
					}
				}
			}
			if (hasSecondary)
			{
				for (int j = 0; j < secondary.Count(); j++)
				{
					if (bounds.Bottom < secondary.GetItem(j).Bounds().Bottom)
					{
						bounds.Height += secondary.GetItem(j).Bounds().Bottom - bounds.Bottom;
					}
					if (bounds.Left > secondary.GetItem(j).Bounds().Left)
					{
						bounds.Width += bounds.Left - secondary.GetItem(j).Bounds().Left;
						bounds.X = secondary.GetItem(j).Bounds().X;
					}
					if (bounds.Right < secondary.GetItem(j).Bounds().Right)
					{
						bounds.Width += secondary.GetItem(j).Bounds().Right - bounds.Right;
					}
				}
			}
		}

		/// <summary>
		/// Sums the text length of each main item under each style flag and divides by the total
		/// character count. A style is added when its share exceeds styleThreshold; if none does,
		/// the group is Mixed. For example, 3 bold and 7 regular characters give shares of 0.3 and
		/// 0.7, neither above 0.7, so the result is Mixed. Primary and secondary items are not
		/// counted.
		/// </summary>
		private void ComputeStyle()
		{
			float[] array = new float[3];
			int total = 0;
			for (int i = 0; i < Count(); i++)
			{
				if ((base.GetItem(i).Style() & FontStyle.Regular) == FontStyle.Regular)
				{
					array[0] += base.GetItem(i).Text().Length;
				}
				if ((base.GetItem(i).Style() & FontStyle.Bold) == FontStyle.Bold)
				{
					array[1] += base.GetItem(i).Text().Length;
				}
				if ((base.GetItem(i).Style() & FontStyle.Italic) == FontStyle.Italic)
				{
					array[2] += base.GetItem(i).Text().Length;
				}
				total += base.GetItem(i).Text().Length;
			}
			for (int j = 0; j < 3; j++)
			{
				array[j] /= total;
			}
			bool found = false;
			for (int k = 0; k < 3; k++)
			{
				if (array[k] > styleThreshold)
				{
					switch (k)
					{
					case 0:
						style |= FontStyle.Regular;
						found = true;
						break;
					case 1:
						style |= FontStyle.Bold;
						found = true;
						break;
					case 2:
						style |= FontStyle.Italic;
						found = true;
						break;
					}
				}
			}
			if (!found)
			{
				style = FontStyle.Mixed;
			}
		}

		/// <summary>
		/// Returns the cached field, which includes primary and secondary extents; Frame() returns
		/// the main content bounds instead.
		/// </summary>
		internal override System.Drawing.RectangleF Bounds()
		{
			return bounds;
		}

		/// <summary>
		/// Walks the sorted fragments keeping the previous text fragment in current. Its text and
		/// the spaces for the gap to the next fragment are appended to pending. When the next
		/// fragment does not continue it, the whole pending run is written into current and
		/// emitted, so a joined run is carried by its last fragment. The ref carry value is shared
		/// by every SpacesFrom call of one pass.
		/// </summary>
		internal System.Collections.ArrayList BuildFragments(bool flag, RecognitionMode mode, float lineStart, float tolerance)
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			if (IsEmpty())
			{
				return arrayList;
			}
			System.Collections.ArrayList fragments = CollectFragments(flag);
			System.Text.StringBuilder pending = new System.Text.StringBuilder(Count());
			TextFragment current = null;
			TextFragment previous = null;
			int spaceCount = 0;
			float carry = 0f;
			for (int index = 0; index < fragments.Count; index++)
			{
				TextFragment fragment = fragments[index] as TextFragment;
				if (fragment != null)
				{
					if (index == 0)
					{
						// Only the first fragment gets leading spaces, measured from lineStart,
						// the left edge passed in by the caller.
						string leading = fragment.SpacesFrom(lineStart, tolerance, ref carry);
						if (leading.Length > 0)
						{
							fragment.SetText(leading + fragment.GetText());
						}
					}
					if (current != null)
					{
						pending.Append(current.GetText());
						string gap = fragment.SpacesFrom(current.Left() + current.Size().Width, tolerance, ref carry);
						spaceCount += gap.Length;
						if (gap.Length > 0)
						{
							pending.Append(gap);
						}
						if (!fragment.Continues(current))
						{
							current.SetText(pending.ToString());
							current.SetSpaceCount(current.SpaceCount() + spaceCount);
							pending.Length = 0;
							spaceCount = 0;
							// A superscript or subscript fragment takes the baseline of the
							// fragment that follows it.
							if (current.State() != SuperscriptStateEnum.Regular)
							{
								current.SetBaseline(fragment.Baseline());
							}
							arrayList.Add(current);
						}
					}
				}
				else
				{
					ObjectSpan span = fragments[index] as ObjectSpan;
					if (span != null)
					{
						if (current != null)
						{
							pending.Append(current.GetText());
							// In Exact mode the gap before an object span becomes spaces. The
							// ratio must exceed 0.6 space widths, and a fractional part above 0.6
							// rounds up: a distance of 25 with a space width of 10 gives ratio 2.5
							// and 2 spaces, while 27 gives 3.
							if (mode == RecognitionMode.Exact)
							{
								System.Text.StringBuilder spaces = new System.Text.StringBuilder();
								float distance = span.Bounds().Right - current.Box().Right;
								float spaceWidth = current.SpaceWidth();
								double ratio = distance / spaceWidth;
								if (ratio > 0.6f)
								{
									int whole = (int)System.Math.Floor(ratio);
									int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
									for (int i = 0; i < count; i++)
									{
										spaces.Append(' ');
									}
								}
								pending.Append(spaces.ToString());
							}
							current.SetText(pending.ToString());
							current.SetSpaceCount(current.SpaceCount() + spaceCount);
							if (current.State() != SuperscriptStateEnum.Regular)
							{
								current.SetBaseline(fragment.Baseline());
							}
							arrayList.Add(current);
						}
						// An object span closes the current run, so the next text fragment starts
						// with no previous fragment and empty pending text.
						previous = null;
						current = null;
						arrayList.Add(span);
						pending.Length = 0;
						spaceCount = 0;
					}
				}
				if (current != null)
				{
					previous = current;
				}
				// After an object span the cast left fragment null, so current becomes null here
				// as well.
				current = fragment;
			}
			if (current != null)
			{
				// The last fragment was never emitted inside the loop, so any pending run text is
				// prepended to it here together with the separator.
				if (pending.Length != 0 && previous != null)
				{
					string separator = previous.SpacesFrom(current.Left() + current.Size().Width, tolerance, ref carry);
					if (separator == "")
					{
						spaceCount++;
					}
					current.SetSpaceCount(current.SpaceCount() + spaceCount);
					current.SetText(pending.ToString() + separator + current.GetText());
				}
				arrayList.Add(current);
			}
			return arrayList;
		}

		/// <summary>
		/// Primary spans are tagged Superscript and secondary spans Subscript. Main items become
		/// Regular fragments, or are kept as ObjectSpan entries; the shared comparer sorts this
		/// mixed list.
		/// </summary>
		private System.Collections.ArrayList CollectFragments(bool flag)
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			if (hasPrimary)
			{
				foreach (LayoutItem item in primary)
				{
					TextSpan span = item.GetNode() as TextSpan;
					if (span != null)
					{
						arrayList.Add(new TextFragment(span, flag, SuperscriptStateEnum.Superscript));
					}
				}
			}
			if (hasSecondary)
			{
				foreach (LayoutItem item in secondary)
				{
					TextSpan span = item.GetNode() as TextSpan;
					if (span != null)
					{
						arrayList.Add(new TextFragment(span, flag, SuperscriptStateEnum.Subscript));
					}
				}
			}
			foreach (LayoutItem item in this)
			{
				TextSpan span = item.GetNode() as TextSpan;
				if (span != null)
				{
					arrayList.Add(new TextFragment(span, flag, SuperscriptStateEnum.Regular));
				}
				else
				{
					ObjectSpan objectSpan = item.GetNode() as ObjectSpan;
					if (objectSpan != null)
					{
						arrayList.Add(objectSpan);
					}
				}
			}
			arrayList.Sort(fragmentComparer);
			return arrayList;
		}

		/// <summary>
		/// Only the secondary items, then the primary items, are placed in the sequence; main items
		/// are left out.
		/// </summary>
		internal ElementSequence ToElementSequence()
		{
			ElementSequence sequence = new ElementSequence();
			if (hasSecondary)
			{
				foreach (LayoutItem item in secondary)
				{
					sequence.Add(item);
				}
			}
			if (hasPrimary)
			{
				foreach (LayoutItem item in primary)
				{
					sequence.Add(item);
				}
			}
			return sequence;
		}

		internal override string Text()
		{
			string result;
			// With no side lists the base text is used unchanged; otherwise all items are
			// re-sorted by BoxAdjuster, concatenated, and followed by a fixed two-character
			// marker.
			if (!hasSecondary && !hasPrimary)
			{
				result = base.Text();
			}
			else
			{
				System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
				for (int i = 0; i < Count(); i++)
				{
					arrayList.Add(base.GetItem(i));
				}
				if (hasSecondary)
				{
					for (int j = 0; j < secondary.Count(); j++)
					{
						arrayList.Add(secondary.GetItem(j));
					}
				}
				if (hasPrimary)
				{
					for (int k = 0; k < primary.Count(); k++)
					{
						arrayList.Add(primary.GetItem(k));
					}
				}
				BoxAdjuster.Sort(arrayList);
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				for (int n = 0; n < arrayList.Count; n++)
				{
					stringBuilder.Append(((LayoutNode)arrayList[n]).Text());
				}
				stringBuilder.Append("› ");
				result = stringBuilder.ToString();
			}
			return result;
		}

		internal System.Drawing.RectangleF Frame()
		{
			return base.ContentBounds();
		}

		internal override FontStyle Style()
		{
			if (style == FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return style;
		}

		/// <summary>
		/// When the main list is empty, the first secondary item's location is used, then the first
		/// primary item's; with none at all it throws InvalidOperationException.
		/// </summary>
		internal override System.Drawing.PointF Location()
		{
			System.Drawing.PointF result;
			if (Count() != 0)
			{
				result = base.Location();
			}
			else
			{
				if (hasSecondary)
				{
					result = secondary.GetItem(0).Location();
				}
				else
				{
					if (!hasPrimary)
					{
						throw new System.InvalidOperationException("");
					}
					result = primary.GetItem(0).Location();
				}
			}
			return result;
		}

		internal override void SetLocation(System.Drawing.PointF location)
		{
			// The offset is measured from the main items' location, and the same shift moves all
			// three lists and the cached bounds, so RecalculateBounds is not needed afterwards.
			System.Drawing.PointF offset = new System.Drawing.PointF(location.X - base.Location().X, location.Y - base.Location().Y);
			Translate(offset);
			if (hasSecondary)
			{
				secondary.Translate(offset);
			}
			if (hasPrimary)
			{
				primary.Translate(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}

		internal bool HasSecondary()
		{
			return hasSecondary;
		}

		internal bool HasPrimary()
		{
			return hasPrimary;
		}

		static ElementGroup()
		{
			// A style must cover more than 70 percent of the characters to count as dominant, so a
			// 70/30 split gives Mixed; the fragment comparer is shared by all instances.
			styleThreshold = 0.7f;
			fragmentComparer = TextFragment.CreateComparer();
		}
	}
}
