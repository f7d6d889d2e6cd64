/*
 * Groups text runs and images into a main body plus two optional side groups, leading and
 * trailing, which CollectFragments tags as superscript and subscript. The constructors and
 * TryAppend add elements and clear the cached style, while MergeInto and MergeIntoTrailing flatten
 * runs or nested blocks into the side groups. RecalculateBounds stretches the main bounds over
 * both side groups into display, which Bounds returns and MoveTo shifts. SplitIntoFragments joins
 * the sorted runs into text fragments with gap text and splits them at images; Style works out a
 * dominant font style on first use.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextBlock : ElementGroup
{
	internal TextBlock(ElementGroup group)
	{
		// Bounds are recomputed after each added element, so display covers every element copied
		// from the group.
		for (int i = 0; i < group.Count(); i++)
		{
			((IElementContainer)this).Add(group.ElementAt(i));
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal TextBlock(PlacementCollection placements)
	{
		// Only each placement's element is added to the main body; the placement object itself is
		// not kept.
		foreach (ElementPlacement item in placements)
		{
			((IElementContainer)this).Add(item.GetElement());
			item.GetBounds();
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal TextBlock(ArrayList elements)
		: base(elements)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal TextBlock(TextRun run)
		: base((ElementBase)run)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// The main body is drawn first, then each side group present, each with its own frame style.
	/// </summary>
	internal override void Render(ContentSink sink)
	{
		base.Render(sink);
		LayoutRenderer.DrawFrame(sink, Bounds(), LayoutRenderer.BlockFrame);
		if (hasTrailing)
		{
			trailing.Render(sink);
			LayoutRenderer.DrawFrame(sink, trailing.Bounds(), LayoutRenderer.TrailingFrame);
		}
		if (hasLeading)
		{
			leading.Render(sink);
			LayoutRenderer.DrawFrame(sink, leading.Bounds(), LayoutRenderer.LeadingFrame);
		}
	}

	/// <summary>
	/// Returns false, changing nothing, when the element is none of the handled types; on success
	/// bounds are recomputed and the cached style is cleared so Style recomputes it.
	/// </summary>
	internal override bool TryAppend(ElementBase element)
	{
		bool flag = true;
		if (element is TextRun || element is ImageElement)
		{
			base.TryAppend(element);
		}
		else
		{
			// A nested block is taken apart: its main elements join this body, its trailing group
			// goes through MergeIntoTrailing and its leading group through MergeInto, so the side
			// roles are kept.
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.Count(); i++)
				{
					((IElementContainer)this).Add(block.ElementAt(i));
				}
				if (block.hasTrailing)
				{
					for (int i = 0; i < block.trailing.Count(); i++)
					{
						MergeIntoTrailing(block.trailing.ElementAt(i));
					}
				}
				if (block.hasLeading)
				{
					for (int i = 0; i < block.leading.Count(); i++)
					{
						MergeInto(block.leading.ElementAt(i));
					}
				}
			}
			else
			{
				ElementGroup group = element as ElementGroup;
				if (group != null)
				{
					foreach (ElementPlacement item in group)
					{
						((IElementContainer)this).Add(item.GetElement());
					}
				}
				else
				{
					PlacementSequence sequence = element as PlacementSequence;
					if (sequence != null)
					{
						foreach (ElementPlacement item in sequence)
						{
							((IElementContainer)this).Add(item.GetElement());
						}
					}
					else
					{
						flag = false;
					}
				}
			}
		}
		if (flag)
		{
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return flag;
	}

	/// <summary>
	/// Accepts a TextRun or a TextBlock and throws for anything else; a block's main, trailing and
	/// leading elements all land flat in this leading group, so its own side roles are lost.
	/// </summary>
	internal void MergeInto(ElementBase element)
	{
		hasLeading = true;
		if (leading == null)
		{
			leading = new ElementGroup();
		}
		if (element is TextRun)
		{
			((IElementContainer)leading).Add(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", 9));
			}
			for (int i = 0; i < block.Count(); i++)
			{
				((IElementContainer)leading).Add(block.ElementAt(i));
			}
			if (block.hasTrailing)
			{
				for (int i = 0; i < block.trailing.Count(); i++)
				{
					((IElementContainer)leading).Add(block.trailing.ElementAt(i));
				}
			}
			if (block.hasLeading)
			{
				for (int i = 0; i < block.leading.Count(); i++)
				{
					((IElementContainer)leading).Add(block.leading.ElementAt(i));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Same as MergeInto but fills the trailing group, again flattening all three parts of a nested
	/// block into it.
	/// </summary>
	internal void MergeIntoTrailing(ElementBase element)
	{
		hasTrailing = true;
		if (trailing == null)
		{
			trailing = new ElementGroup();
		}
		if (element is TextRun)
		{
			((IElementContainer)trailing).Add(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", 4));
			}
			for (int i = 0; i < block.Count(); i++)
			{
				((IElementContainer)trailing).Add(block.ElementAt(i));
			}
			if (block.hasTrailing)
			{
				for (int i = 0; i < block.trailing.Count(); i++)
				{
					((IElementContainer)trailing).Add(block.trailing.ElementAt(i));
				}
			}
			if (block.hasLeading)
			{
				for (int i = 0; i < block.leading.Count(); i++)
				{
					((IElementContainer)trailing).Add(block.leading.ElementAt(i));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// display starts from the bounds read right after base.RefreshBounds; leading elements may
	/// extend it upward, left or right, and trailing ones downward, left or right.
	/// </summary>
	private void RecalculateBounds()
	{
		base.RefreshBounds();
		display = GeometryHelper.GetLastBounds();
		if (hasLeading)
		{
			for (int i = 0; i < leading.Count(); i++)
			{
				// Raising the top keeps the bottom fixed: with top 100, height 20 and a leading
				// top of 90, height becomes 30 and Y becomes 90.
				if (display.Top > leading.ElementAt(i).Bounds().Top)
				{
					display.Height += display.Top - leading.ElementAt(i).Bounds().Top;
					display.Y = leading.ElementAt(i).Bounds().Y;
				}
				if (display.Left > leading.ElementAt(i).Bounds().Left)
				{
					display.Width += display.Left - leading.ElementAt(i).Bounds().Left;
					display.X = leading.ElementAt(i).Bounds().X;
				}
				if (display.Right < leading.ElementAt(i).Bounds().Right)
				{
					display.Width += leading.ElementAt(i).Bounds().Right - display.Right;
				}
			}
		}
		if (hasTrailing)
		{
			for (int i = 0; i < trailing.Count(); i++)
			{
				// Only the height grows here, since the top stays put when content reaches below
				// the bottom.
				if (display.Bottom < trailing.ElementAt(i).Bounds().Bottom)
				{
					display.Height += trailing.ElementAt(i).Bounds().Bottom - display.Bottom;
				}
				if (display.Left > trailing.ElementAt(i).Bounds().Left)
				{
					display.Width += display.Left - trailing.ElementAt(i).Bounds().Left;
					display.X = trailing.ElementAt(i).Bounds().X;
				}
				if (display.Right < trailing.ElementAt(i).Bounds().Right)
				{
					display.Width += trailing.ElementAt(i).Bounds().Right - display.Right;
				}
			}
		}
	}

	/// <summary>
	/// Weighs each style flag by the text length of the runs that carry it, then divides by total
	/// length. With 8 bold and 2 regular characters, bold scores 0.8 and passes the 0.7 threshold;
	/// with 6 and 4, no flag passes and the result is Mixed.
	/// </summary>
	private void UpdateStyle()
	{
		float[] array = new float[3];
		int num = 0;
		for (int i = 0; i < Count(); i++)
		{
			// A run whose style holds several flags counts toward each of them, so fractions can
			// add up to more than 1.
			if ((ElementAt(i).Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += ElementAt(i).Text().Length;
			}
			if ((ElementAt(i).Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += ElementAt(i).Text().Length;
			}
			if ((ElementAt(i).Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += ElementAt(i).Text().Length;
			}
			num += ElementAt(i).Text().Length;
		}
		for (int k = 0; k < 3; k++)
		{
			array[k] /= num;
		}
		bool flag = false;
		for (int j = 0; j < 3; j++)
		{
			if (!(array[j] > StyleThreshold))
			{
				continue;
			}
			switch (j)
			{
				case 0:
					fontStyle |= FontStyle.Regular;
					flag = true;
					break;
				case 1:
					fontStyle |= FontStyle.Bold;
					flag = true;
					break;
				case 2:
					fontStyle |= FontStyle.Italic;
					flag = true;
					break;
			}
		}
		if (!flag)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return display;
	}

	/// <summary>
	/// Images break the text: each is emitted on its own after the fragment before it is closed.
	/// Consecutive fragments are joined with gap text from GetGapText, and a fragment is closed
	/// when the next one is not a continuation of it.
	/// </summary>
	internal ArrayList SplitIntoFragments(bool preserveLayout, RecognitionMode mode, float origin, float spacing)
	{
		ArrayList arrayList = new ArrayList();
		if (IsEmpty())
		{
			return arrayList;
		}
		ArrayList items = CollectFragments(preserveLayout);
		StringBuilder stringBuilder = new StringBuilder(Count());
		TextFragment current = null;
		TextFragment previous = null;
		int value = 0;
		float gap = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			TextFragment fragment = items[i] as TextFragment;
			if (fragment != null)
			{
				// The first fragment gets gap text measured from origin prepended, which offsets
				// the line's start.
				if (i == 0)
				{
					string leadingGap = fragment.GetGapText(origin, spacing, ref gap);
					if (leadingGap.Length > 0)
					{
						fragment.SetText(leadingGap + fragment.GetText());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.GetText());
					// The gap is measured from the right edge of the current fragment to the new
					// one; its length is added to the char count of the fragment being built.
					string separator = fragment.GetGapText(current.GetLeft() + current.GetSize().Width, spacing, ref gap);
					value += separator.Length;
					if (separator.Length > 0)
					{
						stringBuilder.Append(separator);
					}
					if (!fragment.IsContinuationOf(current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetCharCount(current.GetCharCount() + value);
						stringBuilder.Length = 0;
						value = 0;
						// Superscript or subscript fragments take the content of the fragment that
						// follows them.
						if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetContent(fragment.GetContent());
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				ImageElement image = items[i] as ImageElement;
				if (image != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.GetText());
						// In the default mode the space before an image is filled with spaces. A
						// distance of 25 with a char width of 10 gives 2.5, floored to 2 with no
						// round up since 0.5 is not over 0.6; 27 gives 2.7 and so 3 spaces. Ratios
						// of 0.6 or less add none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder stringBuilder2 = new StringBuilder();
							float num = image.GetBounds().Right - current.GetBounds().Right;
							float num2 = current.GetCharWidth();
							double num3 = num / num2;
							if (num3 > 0.6f)
							{
								int num4 = (int)Math.Floor(num3);
								int num5 = ((num3 - num4 > 0.6f) ? (num4 + 1) : num4);
								for (int j = 0; j < num5; j++)
								{
									stringBuilder2.Append(' ');
								}
							}
							stringBuilder.Append(stringBuilder2.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetCharCount(current.GetCharCount() + value);
						if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetContent(fragment.GetContent());
						}
						arrayList.Add(current);
					}
					// Resetting both trackers makes the next fragment start a new run of text
					// after the image.
					previous = null;
					current = null;
					arrayList.Add(image);
					stringBuilder.Length = 0;
					value = 0;
				}
			}
			// current advances to this item; for an image it becomes null, so text is never joined
			// across an image.
			if (current != null)
			{
				previous = current;
			}
			current = fragment;
		}
		if (current == null)
		{
			return arrayList;
		}
		// Text still held in the builder is put in front of the last fragment, with the gap from
		// previous added between them.
		if (stringBuilder.Length != 0 && previous != null)
		{
			string trailingGap = previous.GetGapText(current.GetLeft() + current.GetSize().Width, spacing, ref gap);
			if (trailingGap == PdfNamedAction.DecodeString("", 19))
			{
				value++;
			}
			current.SetCharCount(current.GetCharCount() + value);
			current.SetText(stringBuilder.ToString() + trailingGap + current.GetText());
		}
		arrayList.Add(current);
		return arrayList;
	}

	/// <summary>
	/// Leading runs become superscript fragments, trailing runs subscript ones and main runs
	/// regular ones; images pass through unchanged, and FragmentComparer then sorts everything into
	/// one order.
	/// </summary>
	private ArrayList CollectFragments(bool preserveLayout)
	{
		ArrayList arrayList = new ArrayList();
		if (hasLeading)
		{
			foreach (ElementPlacement item in leading)
			{
				TextRun run = item.GetElement() as TextRun;
				if (run != null)
				{
					arrayList.Add(new TextFragment(run, preserveLayout, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailing)
		{
			foreach (ElementPlacement item2 in trailing)
			{
				TextRun run = item2.GetElement() as TextRun;
				if (run != null)
				{
					arrayList.Add(new TextFragment(run, preserveLayout, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementPlacement item3 in this)
		{
			TextRun run = item3.GetElement() as TextRun;
			if (run != null)
			{
				arrayList.Add(new TextFragment(run, preserveLayout, SuperscriptStateEnum.Regular));
			}
			else
			{
				ImageElement image = item3.GetElement() as ImageElement;
				if (image != null)
				{
					arrayList.Add(image);
				}
			}
		}
		arrayList.Sort(FragmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Only the side groups are returned, trailing first; main body placements are not included.
	/// </summary>
	internal PlacementCollection Flatten()
	{
		PlacementCollection placements = new PlacementCollection();
		if (hasTrailing)
		{
			foreach (ElementPlacement item in trailing)
			{
				placements.Add(item);
			}
		}
		if (hasLeading)
		{
			foreach (ElementPlacement item2 in leading)
			{
				placements.Add(item2);
			}
		}
		return placements;
	}

	internal override string Text()
	{
		// With side groups present, all elements are pooled and sorted by ElementSorter so side
		// text falls among the main text by position, not by group.
		if (hasTrailing || hasLeading)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < Count(); i++)
			{
				arrayList.Add(ElementAt(i));
			}
			if (hasTrailing)
			{
				for (int i = 0; i < trailing.Count(); i++)
				{
					arrayList.Add(trailing.ElementAt(i));
				}
			}
			if (hasLeading)
			{
				for (int i = 0; i < leading.Count(); i++)
				{
					arrayList.Add(leading.ElementAt(i));
				}
			}
			ElementSorter.Sort(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < arrayList.Count; i++)
			{
				stringBuilder.Append(((ElementBase)arrayList[i]).Text());
			}
			stringBuilder.Append(PdfNamedAction.DecodeString("", 18));
			return stringBuilder.ToString();
		}
		return base.Text();
	}

	/// <summary>
	/// The style is computed once and cached until a constructor or TryAppend clears it back to
	/// Undefined.
	/// </summary>
	internal override FontStyle Style()
	{
		if (fontStyle == FontStyle.Undefined)
		{
			UpdateStyle();
		}
		return fontStyle;
	}

	internal override PointF Location()
	{
		// An empty main body falls back to the first trailing element, then the first leading one,
		// and throws if neither group is present.
		if (Count() == 0)
		{
			if (hasTrailing)
			{
				return trailing.ElementAt(0).Location();
			}
			if (hasLeading)
			{
				return leading.ElementAt(0).Location();
			}
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 16));
		}
		return base.Location();
	}

	internal override void MoveTo(PointF location)
	{
		// The shift comes from the main body's location and is applied to all groups and to
		// display, so their relative layout stays the same without recomputing bounds.
		PointF point = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
		Offset(point);
		if (hasTrailing)
		{
			trailing.Offset(point);
		}
		if (hasLeading)
		{
			leading.Offset(point);
		}
		display.X += point.X;
		display.Y += point.Y;
	}

	internal bool HasTrailing()
	{
		return hasTrailing;
	}

	internal bool HasLeading()
	{
		return hasLeading;
	}

	/// <summary>
	/// 0.7 is the share of text length a style flag must exceed in UpdateStyle to count as
	/// dominant.
	/// </summary>
	static TextBlock()
	{
		StyleThreshold = 0.7f;
		FragmentComparer = TextFragment.CreateComparer();
	}
}
