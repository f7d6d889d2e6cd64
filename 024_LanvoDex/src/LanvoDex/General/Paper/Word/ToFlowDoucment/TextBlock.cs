/*
 * Holds a run of text and spacer elements as one layout unit, with optional leading and trailing
 * side containers that are laid out above and below the main line. Constructors and Accepts merge
 * elements in, then recompute the cached bounds and reset the cached style to Undefined so that
 * Style recomputes it on next read. When runs are built, leading elements become superscript runs
 * and trailing elements become subscript runs. BuildRuns sorts them together with the main text
 * and joins neighbouring runs into strings, splitting at spacers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Annotations;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
	internal partial class TextBlock : ElementContainer
	{
		/// <summary>
		/// Bounds are recomputed after every added element, not once at the end, so they stay
		/// current while the copy proceeds.
		/// </summary>
		internal TextBlock(ElementContainer source)
		{
			for (int i = 0; i < source.GetCount(); i++)
			{
				((IElementWriter)this).Add(source.GetElementAt(i));
				RecalculateBounds();
			}
			style = FontStyle.Undefined;
		}

		/// <summary>
		/// Only each item's element is added; the item wrapper itself is not kept.
		/// </summary>
		internal TextBlock(TextItemCollection items)
		{
			foreach (TextItem item in items)
			{
				((IElementWriter)this).Add(item.GetElement());
				item.GetBounds();
				RecalculateBounds();
			}
			style = FontStyle.Undefined;
		}

		internal TextBlock(ArrayList elements)
			: base(elements)
		{
			RecalculateBounds();
			style = FontStyle.Undefined;
		}

		internal TextBlock(TextElement element)
			: base((LayoutElement)element)
		{
			RecalculateBounds();
			style = FontStyle.Undefined;
		}

		/// <summary>
		/// The main content is drawn first, then a debug outline of the whole block, then the
		/// trailing and leading containers, each with its own outline colour.
		/// </summary>
		internal override void Draw(RenderContext context)
		{
			base.Draw(context);
			DebugOutline.DrawRectangle(context, Bounds, DebugOutline.BlockColor);
			if (hasTrailing)
			{
				trailing.Draw(context);
				DebugOutline.DrawRectangle(context, trailing.Bounds, DebugOutline.TrailingColor);
			}
			if (hasLeading)
			{
				leading.Draw(context);
				DebugOutline.DrawRectangle(context, leading.Bounds, DebugOutline.LeadingColor);
			}
		}

		/// <summary>
		/// Text and spacer elements are passed to the base and count as accepted. A TextBlock is
		/// flattened: its main, trailing and leading elements go to this block's matching parts.
		/// Other containers and groups give up each item's element to the main content. Any other
		/// type is rejected and leaves the block unchanged.
		/// </summary>
		internal override bool Accepts(LayoutElement element)
		{
			bool accepted = true;
			if (element is TextElement || element is SpacerElement)
			{
				base.Accepts(element);
			}
			else
			{
				TextBlock block = element as TextBlock;
				if (block != null)
				{
					for (int i = 0; i < block.GetCount(); i++)
					{
						((IElementWriter)this).Add(block.GetElementAt(i));
					}
					if (block.hasTrailing)
					{
						for (int j = 0; j < block.trailing.GetCount(); j++)
						{
							AddTrailing(block.trailing.GetElementAt(j));
						}
					}
					if (block.hasLeading)
					{
						for (int k = 0; k < block.leading.GetCount(); k++)
						{
							AddLeading(block.leading.GetElementAt(k));
						}
					}
				}
				else
				{
					ElementContainer container = element as ElementContainer;
					if (container != null)
					{
						foreach (TextItem item in container)
						{
							((IElementWriter)this).Add(item.GetElement());
						}
					}
					else
					{
						ElementGroup group = element as ElementGroup;
						if (group == null)
						{
							accepted = false;
						}
						else
						{
							foreach (TextItem item in group)
							{
								((IElementWriter)this).Add(item.GetElement());
							}
						}
					}
				}
			}
			// Bounds and the style cache change only on acceptance, so a rejected element costs
			// nothing.
			if (accepted)
			{
				RecalculateBounds();
				style = FontStyle.Undefined;
			}
			return accepted;
		}

		/// <summary>
		/// hasLeading is set and the container is created before the type check, so a rejected
		/// element still leaves an empty leading container in place.
		/// </summary>
		internal void AddLeading(LayoutElement element)
		{
			hasLeading = true;
			if (leading == null)
			{
				leading = new ElementContainer();
			}
			// A single text element is stored as is; a TextBlock has its main, trailing and
			// leading elements all flattened into this leading container.
			if (element is TextElement)
			{
				((IElementWriter)leading).Add(element);
			}
			else
			{
				if (!(element is TextBlock))
				{
					// Only text elements and text blocks can become leading content.
					throw new InvalidOperationException(PdfActionAnnotation.Decrypt("", 10));
				}
				TextBlock block = (TextBlock)element;
				for (int i = 0; i < block.GetCount(); i++)
				{
					((IElementWriter)leading).Add(block.GetElementAt(i));
				}
				if (block.hasTrailing)
				{
					for (int j = 0; j < block.trailing.GetCount(); j++)
					{
						((IElementWriter)leading).Add(block.trailing.GetElementAt(j));
					}
				}
				if (block.hasLeading)
				{
					for (int k = 0; k < block.leading.GetCount(); k++)
					{
						((IElementWriter)leading).Add(block.leading.GetElementAt(k));
					}
				}
			}
			RecalculateBounds();
		}

		/// <summary>
		/// Mirrors AddLeading for the trailing container, including setting the flag before the
		/// type check.
		/// </summary>
		internal void AddTrailing(LayoutElement element)
		{
			hasTrailing = true;
			if (trailing == null)
			{
				trailing = new ElementContainer();
			}
			if (element is TextElement)
			{
				((IElementWriter)trailing).Add(element);
			}
			else
			{
				if (!(element is TextBlock))
				{
					throw new InvalidOperationException(PdfActionAnnotation.Decrypt("", 8));
				}
				TextBlock block = (TextBlock)element;
				for (int i = 0; i < block.GetCount(); i++)
				{
					((IElementWriter)trailing).Add(block.GetElementAt(i));
				}
				if (block.hasTrailing)
				{
					for (int j = 0; j < block.trailing.GetCount(); j++)
					{
						((IElementWriter)trailing).Add(block.trailing.GetElementAt(j));
					}
				}
				if (block.hasLeading)
				{
					for (int k = 0; k < block.leading.GetCount(); k++)
					{
						((IElementWriter)trailing).Add(block.leading.GetElementAt(k));
					}
				}
			}
			RecalculateBounds();
		}

		/// <summary>
		/// Leading items can only extend the bounds upward and sideways, and trailing items only
		/// downward and sideways. For example, with bounds Top 10 and a leading item at Top 6,
		/// Height grows by 4 and Y moves to 6.
		/// </summary>
		private void RecalculateBounds()
		{
			// The base updates its own bounds first; the block's field is then rebuilt from the
			// default value.
			base.UpdateBounds();
			bounds = BoundsUtil.CreateDefault();
			if (hasLeading)
			{
				for (int i = 0; i < leading.GetCount(); i++)
				{
					RectangleF itemBounds = leading.GetElementAt(i).Bounds;
					if (bounds.Top > itemBounds.Top)
					{
						bounds.Height += bounds.Top - itemBounds.Top;
						bounds.Y = itemBounds.Y;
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
			if (hasTrailing)
			{
				for (int j = 0; j < trailing.GetCount(); j++)
				{
					RectangleF itemBounds = trailing.GetElementAt(j).Bounds;
					// Trailing content never moves the top edge; only the bottom grows. A bottom
					// at 30 with an item bottom at 34 adds 4 to Height.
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
		/// Weights each style by character count; one element can count toward several styles. With
		/// 10 characters, 8 of them bold, the bold share is 0.8, above the 0.7 threshold, so Bold
		/// is set.
		/// </summary>
		private void ComputeStyle()
		{
			float[] array = new float[3];
			int total = 0;
			for (int i = 0; i < GetCount(); i++)
			{
				if ((base.GetElementAt(i).Style & FontStyle.Regular) == FontStyle.Regular)
				{
					array[0] += base.GetElementAt(i).Text.Length;
				}
				if ((base.GetElementAt(i).Style & FontStyle.Bold) == FontStyle.Bold)
				{
					array[1] += base.GetElementAt(i).Text.Length;
				}
				if ((base.GetElementAt(i).Style & FontStyle.Italic) == FontStyle.Italic)
				{
					array[2] += base.GetElementAt(i).Text.Length;
				}
				total += base.GetElementAt(i).Text.Length;
			}
			for (int j = 0; j < 3; j++)
			{
				// With no characters, total is 0 and every share becomes NaN. NaN fails every
				// threshold comparison, so the style falls to Mixed.
				array[j] /= total;
			}
			bool flag = false;
			for (int k = 0; k < 3; k++)
			{
				if (array[k] > styleThreshold)
				{
					switch (k)
					{
					case 0:
						style |= FontStyle.Regular;
						flag = true;
						break;
					case 1:
						style |= FontStyle.Bold;
						flag = true;
						break;
					case 2:
						style |= FontStyle.Italic;
						flag = true;
						break;
					}
				}
			}
			// When no style reaches the threshold, the block is marked Mixed and any bits set
			// earlier are replaced.
			if (!flag)
			{
				style = FontStyle.Mixed;
			}
		}

		internal override RectangleF Bounds
		{
			get
			{
				return bounds;
			}
		}

		/// <summary>
		/// Walks the sorted runs and keeps the previous run in current while a string builder
		/// collects its text and the gap text up to the next run. When the next run does not
		/// continue current, the collected text is written into current and current is emitted. The
		/// position value is threaded by reference through every GetGap call.
		/// </summary>
		internal ArrayList BuildRuns(bool flag, RecognitionMode recognitionMode, float startX, float spaceWidth)
		{
			ArrayList result = new ArrayList();
			if (IsEmpty())
			{
				return result;
			}
			ArrayList runs = CollectRuns(flag);
			StringBuilder stringBuilder = new StringBuilder(GetCount());
			TextRun current = null;
			TextRun previous = null;
			int spaceCount = 0;
			float position = 0f;
			for (int i = 0; i < runs.Count; i++)
			{
				TextRun run = runs[i] as TextRun;
				if (run != null)
				{
					// Only the first run gets an indent, measured from startX.
					if (i == 0)
					{
						string indent = run.GetGap(startX, spaceWidth, ref position);
						if (indent.Length > 0)
						{
							run.SetText(indent + run.GetText());
						}
					}
					if (current != null)
					{
						stringBuilder.Append(current.GetText());
						// The gap is measured from the right edge of current, its left plus its
						// width.
						string gap = run.GetGap(current.GetLeft() + current.GetSize().Width, spaceWidth, ref position);
						spaceCount += gap.Length;
						if (gap.Length > 0)
						{
							stringBuilder.Append(gap);
						}
						if (!run.Continues(current))
						{
							current.SetText(stringBuilder.ToString());
							current.SetSpaceCount(current.GetSpaceCount() + spaceCount);
							stringBuilder.Length = 0;
							spaceCount = 0;
							// A superscript or subscript run takes the line info of the run that
							// follows it.
							if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
							{
								current.SetLineInfo(run.GetLineInfo());
							}
							result.Add(current);
						}
					}
				}
				else
				{
					SpacerElement spacer = runs[i] as SpacerElement;
					if (spacer != null)
					{
						if (current != null)
						{
							stringBuilder.Append(current.GetText());
							// Padding is added only in the default recognition mode. The count is
							// the spacer distance in character widths, rounded up when the
							// fraction exceeds 0.6. For example, a distance of 27 with width 10
							// gives 2.7, so 3 spaces; 0.5 gives none.
							if (recognitionMode == default(RecognitionMode))
							{
								StringBuilder padding = new StringBuilder();
								float distance = spacer.Bounds.Right - current.GetBounds().Right;
								float charWidth = current.GetCharWidth();
								double ratio = distance / charWidth;
								if (ratio > 0.6f)
								{
									int whole = (int)Math.Floor(ratio);
									int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
									for (int j = 0; j < count; j++)
									{
										padding.Append(' ');
									}
								}
								stringBuilder.Append(padding.ToString());
							}
							current.SetText(stringBuilder.ToString());
							current.SetSpaceCount(current.GetSpaceCount() + spaceCount);
							if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
							{
								current.SetLineInfo(run.GetLineInfo());
							}
							result.Add(current);
						}
						// A spacer ends the current run, is emitted itself, and resets the
						// collected text and the space count.
						previous = null;
						current = null;
						result.Add(spacer);
						stringBuilder.Length = 0;
						spaceCount = 0;
					}
				}
				if (current != null)
				{
					previous = current;
				}
				// For a spacer entry run is null, so current becomes null and the next text run
				// starts fresh.
				current = run;
			}
			// If the last entry was a spacer, everything has already been emitted.
			if (current == null)
			{
				return result;
			}
			// Text still pending from earlier runs is put before the last run's text. The space
			// count goes up by one only when the gap equals a fixed string from
			// PdfActionAnnotation.Decrypt.
			if (stringBuilder.Length != 0 && previous != null)
			{
				string gap = previous.GetGap(current.GetLeft() + current.GetSize().Width, spaceWidth, ref position);
				if (gap == PdfActionAnnotation.Decrypt("", 8))
				{
					spaceCount++;
				}
				current.SetSpaceCount(current.GetSpaceCount() + spaceCount);
				current.SetText(stringBuilder.ToString() + gap + current.GetText());
			}
			result.Add(current);
			return result;
		}

		/// <summary>
		/// Returns only the side content, trailing first and then leading; the main elements are
		/// left out.
		/// </summary>
		internal TextItemCollection Items
		{
			get
			{
				TextItemCollection items = new TextItemCollection();
				if (hasTrailing)
				{
					foreach (TextItem item in trailing)
					{
						items.Add(item);
					}
				}
				if (hasLeading)
				{
					foreach (TextItem item in leading)
					{
						items.Add(item);
					}
				}
				return items;
			}
		}

		/// <summary>
		/// Tags leading items as superscript, trailing items as subscript and main items as
		/// regular. Spacers are kept as is and any other element is dropped. Sorting with the
		/// shared comparer sets the final order, not the order of adding.
		/// </summary>
		private ArrayList CollectRuns(bool flag)
		{
			ArrayList arrayList = new ArrayList();
			if (hasLeading)
			{
				foreach (TextItem item in leading)
				{
					TextElement element = item.GetElement() as TextElement;
					if (element == null)
					{
						continue;
					}
					arrayList.Add(new TextRun(element, flag, SuperscriptStateEnum.Superscript));
				}
			}
			if (hasTrailing)
			{
				foreach (TextItem item2 in trailing)
				{
					TextElement element2 = item2.GetElement() as TextElement;
					if (element2 == null)
					{
						continue;
					}
					arrayList.Add(new TextRun(element2, flag, SuperscriptStateEnum.Subscript));
				}
			}
			foreach (TextItem item3 in this)
			{
				TextElement element3 = item3.GetElement() as TextElement;
				if (element3 != null)
				{
					arrayList.Add(new TextRun(element3, flag, SuperscriptStateEnum.Regular));
				}
				else
				{
					SpacerElement spacer = item3.GetElement() as SpacerElement;
					if (spacer != null)
					{
						arrayList.Add(spacer);
					}
				}
			}
			arrayList.Sort(runComparer);
			return arrayList;
		}

		/// <summary>
		/// Without side content the base text is returned unchanged. Otherwise all three parts are
		/// merged, put into reading order and joined, and a fixed decoded suffix is appended.
		/// </summary>
		internal override string Text
		{
			get
			{
				if (!(hasTrailing || hasLeading))
				{
					return base.Text;
				}
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < GetCount(); i++)
				{
					arrayList.Add(base.GetElementAt(i));
				}
				if (hasTrailing)
				{
					for (int j = 0; j < trailing.GetCount(); j++)
					{
						arrayList.Add(trailing.GetElementAt(j));
					}
				}
				if (hasLeading)
				{
					for (int k = 0; k < leading.GetCount(); k++)
					{
						arrayList.Add(leading.GetElementAt(k));
					}
				}
				ReadingOrder.Sort(arrayList);
				var stringBuilder = new StringBuilder();
				for (int l = 0; l < arrayList.Count; l++)
				{
					stringBuilder.Append(((LayoutElement)arrayList[l]).Text);
				}
				stringBuilder.Append(PdfActionAnnotation.Decrypt("", 17));
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// The style is computed lazily and cached until the next merge resets it to Undefined.
		/// </summary>
		internal override FontStyle Style
		{
			get
			{
				if (style == FontStyle.Undefined)
				{
					ComputeStyle();
				}
				return style;
			}
		}

		/// <summary>
		/// With no main elements, the origin falls back to the first trailing element, then the
		/// first leading one, and throws when the block is fully empty.
		/// </summary>
		internal override PointF Origin
		{
			get
			{
				if (GetCount() == 0)
				{
					if (hasTrailing)
					{
						return trailing.GetElementAt(0).Origin;
					}
					if (hasLeading)
					{
						return leading.GetElementAt(0).Origin;
					}
					throw new InvalidOperationException(PdfActionAnnotation.Decrypt("", 19));
				}
				return base.Origin;
			}
			set
			{
				// The offset is taken from the base origin, then applied to the main content, both
				// side containers and the cached bounds alike, so they keep their relative layout.
				PointF offset = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
				Offset(offset);
				if (hasTrailing)
				{
					trailing.Offset(offset);
				}
				if (hasLeading)
				{
					leading.Offset(offset);
				}
				bounds.X += offset.X;
				bounds.Y += offset.Y;
			}
		}

		internal bool HasTrailing
		{
			get
			{
				return hasTrailing;
			}
		}

		internal bool HasLeading
		{
			get
			{
				return hasLeading;
			}
		}

		/// <summary>
		/// The 0.7 threshold is the share ComputeStyle requires for a style, and every instance
		/// uses the one run comparer.
		/// </summary>
		static TextBlock()
		{
			styleThreshold = 0.7f;
			runComparer = TextRun.CreateComparer();
		}
	}
}
