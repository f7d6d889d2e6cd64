/*
 * Groups laid-out text items into one block that also holds separate superscript and subscript
 * collections, and keeps one rectangle that covers all three. Constructors and TryAddItem fill the
 * main items, AddSuperscript and AddSubscript fill the script collections, and each of them calls
 * UpdateBounds so the cached bounds stay current. Style works out a dominant font style on first
 * use and caches it until items are added again. WrapIntoFragments uses CollectFragments to merge
 * the sorted fragments and spacing elements into runs, with computed space text between them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
	internal class StyledTextBlock : TextLineCollection
	{
		/// <summary>
		/// Set by AddSubscript; subscripts is read only while this is true.
		/// </summary>
		private bool hasSubscript;

		private bool hasSuperscript;

		/// <summary>
		/// Created on the first AddSuperscript call and null before it, so every read is guarded by
		/// hasSuperscript.
		/// </summary>
		private TextLineCollection superscripts;

		private TextLineCollection subscripts;

		/// <summary>
		/// Cached union of the main items' layout bounds and the script items' bounds, rebuilt by
		/// UpdateBounds and shifted by Translate.
		/// </summary>
		private RectangleF bounds;

		/// <summary>
		/// Cached result of DetermineFontStyle; Undefined marks it as stale, so Style recomputes it
		/// on the next call.
		/// </summary>
		private FontStyle fontStyle;

		internal StyledTextBlock(TextLineCollection lines)
		{
			for (int i = 0; i < lines.Count(); i++)
			{
				Add(lines.GetItem(i));
				// Bounds are rebuilt after each added line, so they are current while the loop
				// runs.
				UpdateBounds();
			}
			fontStyle = FontStyle.Undefined;
		}

		internal StyledTextBlock(ElementList items)
		{
			foreach (IFlowItem item in items)
			{
				Add(item.GetElement());
				// Each item is prepared right after its element is added, before the bounds are
				// rebuilt.
				item.Prepare();
				UpdateBounds();
			}
			fontStyle = FontStyle.Undefined;
		}

		internal StyledTextBlock(ArrayList items)
			: base(items)
		{
			UpdateBounds();
			fontStyle = FontStyle.Undefined;
		}

		internal StyledTextBlock(Group group)
			: base((LayoutElement)group)
		{
			UpdateBounds();
			fontStyle = FontStyle.Undefined;
		}

		internal override void Render(ElementVisitor visitor)
		{
			base.Render(visitor);

			// Outlines the whole block, scripts included, because Bounds returns the merged
			// rectangle.
			LayoutRenderer.DrawRectangle(visitor, Bounds(), LayoutRenderer.BlockPen);

			if (hasSubscript)
			{
				subscripts.Render(visitor);

				LayoutRenderer.DrawRectangle(visitor, subscripts.Bounds(), LayoutRenderer.SubscriptPen);
			}

			if (hasSuperscript)
			{
				superscripts.Render(visitor);

				LayoutRenderer.DrawRectangle(visitor, superscripts.Bounds(), LayoutRenderer.SuperscriptPen);
			}
		}

		internal override bool TryAddItem(LayoutElement element)
		{
			bool added = true;

			// Groups and spacing elements go to the base collection; its return value is ignored,
			// so this branch always reports success.
			if (element is Group || element is SpaceElement)
			{
				base.TryAddItem(element);
			}
			else
			{
				// StyledTextBlock is tested before TextLineCollection because it derives from it;
				// testing it first keeps the other block's script collections from being dropped.
				StyledTextBlock block = element as StyledTextBlock;

				if (block != null)
				{
					for (int i = 0; i < block.Count(); i++)
					{
						Add(block.GetItem(i));
					}

					if (block.hasSubscript)
					{
						for (int i = 0; i < block.subscripts.Count(); i++)
						{
							AddSubscript(block.subscripts.GetItem(i));
						}
					}

					if (block.hasSuperscript)
					{
						for (int i = 0; i < block.superscripts.Count(); i++)
						{
							AddSuperscript(block.superscripts.GetItem(i));
						}
					}
				}
				else
				{
					TextLineCollection lines = element as TextLineCollection;

					if (lines != null)
					{
						foreach (IFlowItem item in lines)
						{
							Add(item.GetElement());
						}
					}
					else
					{
						ColumnLayout layout = element as ColumnLayout;

						if (layout != null)
						{
							foreach (IFlowItem item in layout)
							{
								Add(item.GetElement());
							}
						}
						else
						{
							// Only types not matched above are refused; the bounds and style cache
							// are then left as they were.
							added = false;
						}
					}
				}
			}

			if (added)
			{
				UpdateBounds();
				// New items can change the dominant style, so the cache is cleared for Style to
				// rebuild.
				fontStyle = FontStyle.Undefined;
			}

			return added;
		}

		internal void AddSuperscript(LayoutElement element)
		{
			hasSuperscript = true;

			if (superscripts == null)
			{
				superscripts = new TextLineCollection();
			}

			// A Group becomes one script item; a StyledTextBlock is flattened, so its main items,
			// subscripts and superscripts all become superscripts here.
			if (element is Group)
			{
				superscripts.Add(element);
			}
			else
			{
				StyledTextBlock block = element as StyledTextBlock;

				if (block == null)
				{
					throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
				}

				for (int i = 0; i < block.Count(); i++)
				{
					superscripts.Add(block.GetItem(i));
				}
				if (block.hasSubscript)
				{
					for (int i = 0; i < block.subscripts.Count(); i++)
					{
						superscripts.Add(block.subscripts.GetItem(i));
					}
				}
				if (block.hasSuperscript)
				{
					for (int i = 0; i < block.superscripts.Count(); i++)
					{
						superscripts.Add(block.superscripts.GetItem(i));
					}
				}
			}
			UpdateBounds();
		}

		internal void AddSubscript(LayoutElement element)
		{
			hasSubscript = true;

			if (subscripts == null)
			{
				subscripts = new TextLineCollection();
			}

			// Mirrors AddSuperscript: a whole StyledTextBlock, scripts included, is flattened into
			// this block's subscripts.
			if (element is Group)
			{
				subscripts.Add(element);
			}
			else
			{
				StyledTextBlock block = element as StyledTextBlock;

				if (block == null)
				{
					throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
				}

				for (int i = 0; i < block.Count(); i++)
				{
					subscripts.Add(block.GetItem(i));
				}
				if (block.hasSubscript)
				{
					for (int i = 0; i < block.subscripts.Count(); i++)
					{
						subscripts.Add(block.subscripts.GetItem(i));
					}
				}
				if (block.hasSuperscript)
				{
					for (int i = 0; i < block.superscripts.Count(); i++)
					{
						subscripts.Add(block.superscripts.GetItem(i));
					}
				}
			}
			UpdateBounds();
		}

		/// <summary>
		/// Calculates the bounds of this element including its superscript and subscript elements.
		/// </summary>
		private void UpdateBounds()
		{
			base.UpdateLayout();
			// Superscripts can only widen the rectangle upward and sideways, and subscripts
			// downward and sideways. Example: base top 20 and height 10, superscript top 15:
			// height becomes 15 and Y becomes 15; a subscript with bottom 34 then makes the height
			// 19.
			bounds = baseBounds.ToRectangle();
			if (hasSuperscript)
			{
				for (int i = 0; i < superscripts.Count(); i++)
				{
					RectangleF itemBounds = superscripts.GetItem(i).Bounds();

					if (bounds.Top > itemBounds.Top)
					{
						// Height must grow before Y moves; if Y were set first, the difference
						// would be zero.
						bounds.Height += bounds.Top - itemBounds.Top;

						bounds.Y = itemBounds.Y;
					}
					if (bounds.Left > itemBounds.Left)
					{
						// Width grows before X moves for the same reason as the height above.
						bounds.Width += bounds.Left - itemBounds.Left;

						bounds.X = itemBounds.X;
					}
					if (bounds.Right < itemBounds.Right)
					{
						bounds.Width += itemBounds.Right - bounds.Right;
					}
				}
			}
			if (hasSubscript)
			{
				for (int i = 0; i < subscripts.Count(); i++)
				{
					RectangleF itemBounds = subscripts.GetItem(i).Bounds();

					if (bounds.Bottom < itemBounds.Bottom)
					{
						bounds.Height += itemBounds.Bottom - bounds.Bottom;
					}
					if (bounds.Left > itemBounds.Left)
					{
						bounds.Width += bounds.Left - itemBounds.Left;

						bounds.X = itemBounds.X;
					}
					if (bounds.Right < itemBounds.Right)
					{
						bounds.Width += itemBounds.Right - bounds.Right;
					}
				}
			}
		}

		/// <summary>
		/// Identifies the font style of this element from the styles of its items.
		/// </summary>
		private void DetermineFontStyle()
		{
			// Slots 0, 1 and 2 hold the character counts for Regular, Bold and Italic. An item
			// with several flags adds its length to each matching slot.
			float[] ratios = new float[3];

			int totalLength = 0;

			for (int i = 0; i < Count(); i++)
			{
				int length = GetItem(i).Text().Length;

				if ((GetItem(i).Style() & FontStyle.Regular) == FontStyle.Regular)
				{
					ratios[0] += length;
				}
				if ((GetItem(i).Style() & FontStyle.Bold) == FontStyle.Bold)
				{
					ratios[1] += length;
				}
				if ((GetItem(i).Style() & FontStyle.Italic) == FontStyle.Italic)
				{
					ratios[2] += length;
				}
				totalLength += length;
			}

			for (int i = 0; i < 3; i++)
			{
				// With no text, 0/0 gives NaN; NaN is never greater than the threshold, so the
				// result is Mixed.
				ratios[i] /= totalLength;
			}

			bool found = false;

			for (int i = 0; i < 3; i++)
			{
				// Only a share strictly above the threshold counts. Example: 10 bold characters
				// out of 12 gives about 0.83, which is above 0.7, so the style is Bold; a 50/50
				// split matches nothing and gives Mixed.
				if (!(ratios[i] > StyleRatioThreshold))
				{
					continue;
				}

				switch (i)
				{
					case 0:
						{
							fontStyle |= FontStyle.Regular;

							found = true;

							break;
						}
					case 1:
						{
							fontStyle |= FontStyle.Bold;

							found = true;

							break;
						}
					case 2:
						{
							fontStyle |= FontStyle.Italic;

							found = true;

							break;
						}
				}
			}

			if (!found)
			{
				fontStyle = FontStyle.Mixed;
			}
		}

		///<summary>
		///The position and size in real space.
		///</summary>
		internal override RectangleF Bounds()
		{
			return bounds;
		}

		internal ArrayList WrapIntoFragments(bool preserveSpacing, RecognitionMode mode, float lineStart, float spaceWidth)
		{
			ArrayList result = new ArrayList();

			// An empty block yields an empty list without sorting anything.
			if (IsEmpty())
			{
				return result;
			}

			ArrayList items = CollectFragments(preserveSpacing);

			StringBuilder pending = new StringBuilder(Count());

			TextFragment current = null, previous = null;

			int addedSpaces = 0;

			float carry = 0f;

			for (int i = 0; i < items.Count; i++)
			{
				TextFragment fragment = items[i] as TextFragment;

				if (fragment != null)
				{
					if (i == 0)
					{
						// Only a first item that is a text fragment gets leading spaces for its
						// distance from lineStart; carry passes leftover spacing between
						// BuildSpacing calls.
						string leading = fragment.BuildSpacing(lineStart, spaceWidth, ref carry);

						if (leading.Length > 0)
						{
							fragment.SetText(leading + fragment.Text());
						}
					}

					if (current != null)
					{
						pending.Append(current.Text());

						// The gap is measured from the right edge of the previous fragment, its
						// Left plus its width.
						string gap = fragment.BuildSpacing(current.Left() + current.Size().Width, spaceWidth, ref carry);

						addedSpaces += gap.Length;

						if (gap.Length > 0)
						{
							pending.Append(gap);
						}

						// Fragments that continue each other build up in pending; when a run
						// breaks, the run's last fragment takes all of its text and is the only
						// one added to the result.
						if (!fragment.Continues(current))
						{
							current.SetText(pending.ToString());

							current.SetSpaceCount(current.SpaceCount() + addedSpaces);

							pending.Length = 0;

							addedSpaces = 0;

							// A closed superscript or subscript fragment takes the baseline of the
							// fragment that follows it.
							if (current.ScriptState() != SuperscriptStateEnum.Regular)
							{
								current.SetBaseLine(fragment.BaseLine());
							}

							result.Add(current);
						}
					}
				}
				else
				{
					SpaceElement space = items[i] as SpaceElement;

					if (space != null)
					{
						if (current != null)
						{
							pending.Append(current.Text());

							if (mode == default(RecognitionMode))
							{
								StringBuilder spaces = new StringBuilder();

								// Spaces are the distance in character widths, rounded up only
								// when the fraction passes 0.6. Example: a 25-unit gap at width 10
								// gives 2.5 columns, so 2 spaces; 27 units gives 3; 5 units gives
								// none.
								double columns = (space.Bounds().Right - current.Bounds().Right) / current.CharWidth();

								if (columns > 0.6f)
								{
									int whole = (int)Math.Floor(columns);

									int count = columns - whole > 0.6f ? whole + 1 : whole;

									for (int j = 0; j < count; j++)
									{
										spaces.Append(' ');
									}
								}

								pending.Append(spaces.ToString());
							}

							current.SetText(pending.ToString());

							current.SetSpaceCount(current.SpaceCount() + addedSpaces);

							if (current.ScriptState() != SuperscriptStateEnum.Regular)
							{
								current.SetBaseLine(fragment.BaseLine());
							}

							result.Add(current);
						}

						// A spacing element always ends the current run; it is added to the result
						// on its own and the run state is reset.
						previous = null;

						current = null;

						result.Add(space);

						pending.Length = 0;

						addedSpaces = 0;
					}
				}

				if (current != null)
				{
					previous = current;
				}

				// After a spacing element, fragment is null, so the next item starts a new run.
				current = fragment;
			}

			// The list ended on a spacing element, so nothing is left to flush.
			if (current == null)
			{
				return result;
			}

			// Text still pending from an unfinished run is put in front of the last fragment's own
			// text, joined by one more computed gap.
			if (pending.Length != 0 && previous != null)
			{
				string gap = previous.BuildSpacing(current.Left() + current.Size().Width, spaceWidth, ref carry);

				if (gap == LanvoDex.Actions.PdfNamedAction.b("", 8))
				{
					addedSpaces++;
				}

				current.SetSpaceCount(current.SpaceCount() + addedSpaces);

				current.SetText(pending.ToString() + gap + current.Text());
			}

			result.Add(current);

			return result;
		}

		/// <summary>
		/// Collects the text fragments and spacing elements of this block in sorted order.
		/// </summary>
		/// <returns>Returns the sorted fragments.</returns>
		private ArrayList CollectFragments(bool preserveSpacing)
		{
			ArrayList fragments = new ArrayList();

			if (hasSuperscript)
			{
				foreach (IFlowItem item in superscripts)
				{
					Group group = item.GetElement() as Group;

					if (group != null)
					{
						// Script items that are not Groups are skipped; only Groups become
						// fragments, tagged with their script state.
						fragments.Add(new TextFragment(group, preserveSpacing, SuperscriptStateEnum.Superscript));
					}
				}
			}

			if (hasSubscript)
			{
				foreach (IFlowItem item in subscripts)
				{
					Group group = item.GetElement() as Group;

					if (group != null)
					{
						fragments.Add(new TextFragment(group, preserveSpacing, SuperscriptStateEnum.Subscript));
					}
				}
			}

			foreach (IFlowItem item in this)
			{
				Group group = item.GetElement() as Group;

				if (group != null)
				{
					fragments.Add(new TextFragment(group, preserveSpacing, SuperscriptStateEnum.Regular));
				}
				else
				{
					SpaceElement space = item.GetElement() as SpaceElement;

					if (space != null)
					{
						fragments.Add(space);
					}
				}
			}

			// Sorting mixes the script and main fragments into one position order, and
			// WrapIntoFragments depends on that order.
			fragments.Sort(FragmentComparer);

			return fragments;
		}

		/// <summary>
		/// Collects the subscript and superscript elements.
		/// </summary>
		/// <returns>Returns the elements found.</returns>
		internal ElementList Runs()
		{
			// Subscripts come before superscripts, and the main items are left out.
			ElementList runs = new ElementList();

			if (hasSubscript)
			{
				foreach (IFlowItem item in subscripts)
				{
					runs.Add(item);
				}
			}

			if (hasSuperscript)
			{
				foreach (IFlowItem item in superscripts)
				{
					runs.Add(item);
				}
			}

			return runs;
		}

		internal override string Text()
		{
			if (!hasSubscript && !hasSuperscript)
			{
				return base.Text();
			}

			ArrayList parts = new ArrayList();

			for (int i = 0; i < Count(); i++)
			{
				parts.Add(GetItem(i));
			}

			if (hasSubscript)
			{
				for (int i = 0; i < subscripts.Count(); i++)
				{
					parts.Add(subscripts.GetItem(i));
				}
			}

			if (hasSuperscript)
			{
				for (int i = 0; i < superscripts.Count(); i++)
				{
					parts.Add(superscripts.GetItem(i));
				}
			}

			// Main items and script items are ordered by position, so script text appears where it
			// sits in the layout.
			LayoutHelper2.SortByPosition(parts);

			StringBuilder builder = new StringBuilder();

			for (int i = 0; i < parts.Count; i++)
			{
				builder.Append(((LayoutElement)parts[i]).Text());
			}
			builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 8));

			return builder.ToString();
		}

		internal override FontStyle Style()
		{
			if (fontStyle == FontStyle.Undefined)
			{
				// The style is computed only on first use or after TryAddItem reset it.
				DetermineFontStyle();
			}
			return fontStyle;
		}

		///<summary>
		///Get the | left upper | point of this element.
		///</summary>
		internal override PointF StartPoint()
		{
			PointF point;

			// Falls back to the first subscript, then the first superscript, when the block has no
			// main items.
			if (Count() != 0)
			{
				point = base.StartPoint();
			}
			else if (hasSubscript)
			{
				point = subscripts.GetItem(0).StartPoint();
			}
			else if (hasSuperscript)
			{
				point = superscripts.GetItem(0).StartPoint();
			}
			else
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
			}
			return point;
		}

		///<summary>
		///Moves this element so that it starts at the given point.
		///</summary>
		internal override void Translate(PointF point)
		{
			// Example: a start at (10,20) moved to (15,18) gives an offset of (5,-2), which is
			// applied to all three collections.
			PointF offset = new PointF(point.X - base.StartPoint().X, point.Y - base.StartPoint().Y);

			Offset(offset);

			if (hasSubscript)
			{
				subscripts.Offset(offset);
			}
			if (hasSuperscript)
			{
				superscripts.Offset(offset);
			}

			// The cached bounds are shifted, not rebuilt, so they keep the same size.
			bounds.X += offset.X;

			bounds.Y += offset.Y;
		}

		/// <summary>
		/// Has the sub script element.
		/// </summary>
		internal bool HasSubscript()
		{
			return hasSubscript;
		}

		/// <summary>
		/// Has the super script element.
		/// </summary>
		internal bool HasSuperscript()
		{
			return hasSuperscript;
		}

		/// <summary>
		/// Share of the text above which a font style is taken as the style of the block.
		/// </summary>
		public static float StyleRatioThreshold = 0.7f;

		/// <summary>
		/// Orders the fragments of the block.
		/// </summary>
		private static IComparer FragmentComparer = TextFragment.GetComparer();
	}
}
