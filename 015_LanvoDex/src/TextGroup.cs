/*
 * Groups page text elements into one unit with main items plus two extra lists, primary and
 * secondary, and turns them into text lines and combined text. Elements come in through the
 * constructors, Add, AddPrimary and AddSecondary. Each of these refreshes a cached bounding box
 * that grows to take in the extra lists. BreakIntoLines gathers every item as a TextFragment or
 * InlineElement, sorts them and merges neighbours into lines with computed spacing. FontStyle is
 * worked out lazily from character counts and cached until Add clears it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using PageElement = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class TextGroup : PathSegmentList
{
	/// <summary>
	/// Share of characters, from 0 to 1, that one style must exceed for the group to take that
	/// style; set to 0.7 in the static constructor.
	/// </summary>
	private static float styleShareThreshold;

	/// <summary>
	/// Orders the mixed list of TextFragment and InlineElement objects built by CollectFragments.
	/// </summary>
	private static IComparer fragmentComparer;

	/// <summary>
	/// Cached box returned by Bounds. It is rebuilt by UpdateBounds and only shifted, not rebuilt,
	/// by SetAnchor.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Set on the first AddPrimary call and never cleared; every reader of primaryItems checks it
	/// first.
	/// </summary>
	private bool hasPrimaryItems;

	/// <summary>
	/// Created lazily by AddPrimary; CollectFragments tags its text as superscript.
	/// </summary>
	private PathSegmentList primaryItems;

	private bool hasSecondaryItems;

	private PathSegmentList secondaryItems;

	/// <summary>
	/// Undefined means not yet computed. FontStyle fills it on demand; Add and the constructors
	/// reset it.
	/// </summary>
	private PageElement.FontStyle fontStyle;

	internal TextGroup(PathSegmentList A_0)
	{
		// Bounds are refreshed after every node rather than once at the end.
		for (int i = 0; i < A_0.GetNodeCount(); i++)
		{
			((ElementGroup)this).Add(A_0[i]);
			UpdateBounds();
		}
		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextGroup(ElementList A_0)
	{
		foreach (ContentElement item in A_0)
		{
			((ElementGroup)this).Add(item.Element());
			item.Bounds();
			UpdateBounds();
		}
		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextGroup(ArrayList A_0)
		: base(A_0)
	{
		UpdateBounds();
		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextGroup(FormattedText A_0)
		: base((LayoutElement)A_0)
	{
		UpdateBounds();
		fontStyle = PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main items and the group outline, then each extra list with its own pen so the
	/// three regions can be told apart.
	/// </summary>
	internal override void Render(ElementVisitor A_0)
	{
		base.Render(A_0);
		Painter.DrawBounds(A_0, Bounds(), Painter.GroupPen);
		if (hasSecondaryItems)
		{
			((LayoutElement)secondaryItems).Render(A_0);
			Painter.DrawBounds(A_0, secondaryItems.Bounds(), Painter.SecondaryPen);
		}
		if (hasPrimaryItems)
		{
			((LayoutElement)primaryItems).Render(A_0);
			Painter.DrawBounds(A_0, primaryItems.Bounds(), Painter.PrimaryPen);
		}
	}

	/// <summary>
	/// Returns false and changes nothing when A_0 is none of the handled kinds. A nested TextGroup
	/// is merged role by role: its main nodes join the main items, and its secondary and primary
	/// items go through AddSecondary and AddPrimary. PathSegmentList and TextBlock are unwrapped
	/// into their elements.
	/// </summary>
	internal override bool Add(LayoutElement A_0)
	{
		bool added = true;
		if (A_0 is FormattedText || A_0 is InlineElement)
		{
			base.Add(A_0);
		}
		else
		{
			TextGroup group = A_0 as TextGroup;
			if (group != null)
			{
				for (int i = 0; i < group.GetNodeCount(); i++)
				{
					((ElementGroup)this).Add(group[i]);
				}
				if (group.hasSecondaryItems)
				{
					for (int i = 0; i < group.secondaryItems.GetNodeCount(); i++)
					{
						AddSecondary(group.secondaryItems[i]);
					}
				}
				if (group.hasPrimaryItems)
				{
					for (int i = 0; i < group.primaryItems.GetNodeCount(); i++)
					{
						AddPrimary(group.primaryItems[i]);
					}
				}
			}
			else
			{
				PathSegmentList list = A_0 as PathSegmentList;
				if (list != null)
				{
					foreach (ContentElement item in list)
					{
						((ElementGroup)this).Add(item.Element());
					}
				}
				else
				{
					TextBlock block = A_0 as TextBlock;
					if (block != null)
					{
						foreach (ContentElement item in block)
						{
							((ElementGroup)this).Add(item.Element());
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}
		if (added)
		{
			UpdateBounds();
			// New items can change the character shares, so the cached style is dropped.
			fontStyle = PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Accepts only FormattedText or TextGroup. A TextGroup is flattened: its main, secondary and
	/// primary items all land in primaryItems, so its inner roles are lost. The cached font style
	/// is not reset here.
	/// </summary>
	internal void AddPrimary(LayoutElement A_0)
	{
		hasPrimaryItems = true;
		if (primaryItems == null)
		{
			primaryItems = new PathSegmentList();
		}
		if (A_0 is FormattedText)
		{
			((ElementGroup)primaryItems).Add(A_0);
		}
		else
		{
			TextGroup group = A_0 as TextGroup;
			if (group == null)
			{
				// Any other element type is rejected with an exception.
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
			}
			for (int i = 0; i < group.GetNodeCount(); i++)
			{
				((ElementGroup)primaryItems).Add(group[i]);
			}
			if (group.hasSecondaryItems)
			{
				for (int i = 0; i < group.secondaryItems.GetNodeCount(); i++)
				{
					((ElementGroup)primaryItems).Add(group.secondaryItems[i]);
				}
			}
			if (group.hasPrimaryItems)
			{
				for (int i = 0; i < group.primaryItems.GetNodeCount(); i++)
				{
					((ElementGroup)primaryItems).Add(group.primaryItems[i]);
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddPrimary for secondaryItems; a nested TextGroup's items all become secondary,
	/// whatever their role in it.
	/// </summary>
	internal void AddSecondary(LayoutElement A_0)
	{
		hasSecondaryItems = true;
		if (secondaryItems == null)
		{
			secondaryItems = new PathSegmentList();
		}
		if (A_0 is FormattedText)
		{
			((ElementGroup)secondaryItems).Add(A_0);
		}
		else
		{
			TextGroup group = A_0 as TextGroup;
			if (group == null)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
			}
			for (int i = 0; i < group.GetNodeCount(); i++)
			{
				((ElementGroup)secondaryItems).Add(group[i]);
			}
			if (group.hasSecondaryItems)
			{
				for (int i = 0; i < group.secondaryItems.GetNodeCount(); i++)
				{
					((ElementGroup)secondaryItems).Add(group.secondaryItems[i]);
				}
			}
			if (group.hasPrimaryItems)
			{
				for (int i = 0; i < group.primaryItems.GetNodeCount(); i++)
				{
					((ElementGroup)secondaryItems).Add(group.primaryItems[i]);
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the main items' box, then widens it. Primary items may extend the top, left and
	/// right edges, but not the bottom. Secondary items may extend the bottom, left and right
	/// edges, but not the top.
	/// </summary>
	private void UpdateBounds()
	{
		base.Invalidate();
		bounds = BoundsHelper.GetBounds();
		if (hasPrimaryItems)
		{
			for (int i = 0; i < primaryItems.GetNodeCount(); i++)
			{
				if (bounds.Top > primaryItems[i].Bounds().Top)
				{
					// Height grows before Y moves so the bottom edge stays put. Example: top 100,
					// height 20, item top 90 gives height 30 and Y 90, and the bottom stays 120.
					bounds.Height += bounds.Top - primaryItems[i].Bounds().Top;
					bounds.Y = primaryItems[i].Bounds().Y;
				}
				if (bounds.Left > primaryItems[i].Bounds().Left)
				{
					// Width grows before X moves so the right edge stays fixed.
					bounds.Width += bounds.Left - primaryItems[i].Bounds().Left;
					bounds.X = primaryItems[i].Bounds().X;
				}
				if (bounds.Right < primaryItems[i].Bounds().Right)
				{
					bounds.Width += primaryItems[i].Bounds().Right - bounds.Right;
				}
			}
		}
		if (hasSecondaryItems)
		{
			for (int i = 0; i < secondaryItems.GetNodeCount(); i++)
			{
				if (bounds.Bottom < secondaryItems[i].Bounds().Bottom)
				{
					bounds.Height += secondaryItems[i].Bounds().Bottom - bounds.Bottom;
				}
				if (bounds.Left > secondaryItems[i].Bounds().Left)
				{
					bounds.Width += bounds.Left - secondaryItems[i].Bounds().Left;
					bounds.X = secondaryItems[i].Bounds().X;
				}
				if (bounds.Right < secondaryItems[i].Bounds().Right)
				{
					bounds.Width += secondaryItems[i].Bounds().Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Adds up text length per style flag and divides by the total length, so each share lies
	/// between 0 and 1. Every share above the threshold is ORed into fontStyle. Example: 100
	/// characters with 80 bold gives 0.8, which sets Bold. One fragment can count toward several
	/// flags.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] array = new float[3];
		int total = 0;
		for (int i = 0; i < GetNodeCount(); i++)
		{
			if ((base[i].FontStyle() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
			{
				array[0] += base[i].Text().Length;
			}
			if ((base[i].FontStyle() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
			{
				array[1] += base[i].Text().Length;
			}
			if ((base[i].FontStyle() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
			{
				array[2] += base[i].Text().Length;
			}
			total += base[i].Text().Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// If the total length is zero this gives NaN. No comparison with the threshold then
			// passes, so the style becomes Mixed.
			array[i] /= total;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			if (array[i] > styleShareThreshold)
			{
				switch (i)
				{
				case 0:
					fontStyle |= PageElement.FontStyle.Regular;
					found = true;
					break;
				case 1:
					fontStyle |= PageElement.FontStyle.Bold;
					found = true;
					break;
				case 2:
					fontStyle |= PageElement.FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		// No single style dominates, so the group is marked Mixed.
		if (!found)
		{
			fontStyle = PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// Walks the sorted fragments, holding each TextFragment as current for one step. When the next
	/// fragment arrives, current's text and the computed gap are added to pending. If the next
	/// fragment does not continue the line, current gets the pending text and is emitted as a line.
	/// A_2 is the start position for the first fragment's leading spacing; carry is shared by every
	/// GetSpacing call.
	/// </summary>
	internal ArrayList BreakIntoLines(bool A_0, RecognitionMode A_1, float A_2, float A_3)
	{
		ArrayList lines = new ArrayList();
		// Empty group yields an empty list.
		if (HasNoContent())
		{
			return lines;
		}
		ArrayList fragments = CollectFragments(A_0);
		StringBuilder pending = new StringBuilder(GetNodeCount());
		TextFragment current = null;
		TextFragment previous = null;
		int padding = 0;
		float carry = 0f;
		for (int i = 0; i < fragments.Count; i++)
		{
			TextFragment fragment = fragments[i] as TextFragment;
			if (fragment != null)
			{
				// Only the very first fragment gets leading spacing, measured from A_2.
				if (i == 0)
				{
					string leading = fragment.GetSpacing(A_2, A_3, ref carry);
					if (leading.Length > 0)
					{
						fragment.SetText(leading + fragment.Text());
					}
				}
				if (current != null)
				{
					pending.Append(current.Text());
					// The gap is measured from the right edge of current, which is its left plus
					// its width.
					string spacing = fragment.GetSpacing(current.Left() + current.Size().Width, A_3, ref carry);
					padding += spacing.Length;
					if (spacing.Length > 0)
					{
						pending.Append(spacing);
					}
					// While fragments continue the line, pending keeps growing and current is not
					// emitted; the merged text ends up on the last fragment of the run.
					if (!fragment.ContinuesLine(current))
					{
						current.SetText(pending.ToString());
						current.SetPadding(current.Padding() + padding);
						pending.Length = 0;
						padding = 0;
						if (current.SuperscriptState() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.Union(fragment.Extent());
						}
						lines.Add(current);
					}
				}
			}
			else
			{
				// An inline element ends any open run: pending text is flushed onto current, the
				// inline is emitted as its own entry, and all state is reset.
				InlineElement inline = fragments[i] as InlineElement;
				if (inline != null)
				{
					if (current != null)
					{
						pending.Append(current.Text());
						if (A_1 == RecognitionMode.Normal)
						{
							StringBuilder spaces = new StringBuilder();
							float gap = inline.Bounds().Right - current.Bounds().Right;
							float charWidth = current.CharWidth();
							// Turns the horizontal gap into a count of spaces. Example: gap 13
							// with char width 5 gives 2.6, which is 2 spaces; gap 14 gives 2.8,
							// and its fraction above 0.6 rounds up to 3. A ratio of 0.6 or less
							// adds none.
							double ratio = gap / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.SetText(pending.ToString());
						current.SetPadding(current.Padding() + padding);
						if (current.SuperscriptState() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.Union(fragment.Extent());
						}
						lines.Add(current);
					}
					previous = null;
					current = null;
					lines.Add(inline);
					pending.Length = 0;
					padding = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// For an inline entry fragment is null, so current is cleared here too.
			current = fragment;
		}
		// Flushes the last run: pending text, spacing and the final fragment's own text are joined
		// onto current.
		if (current != null)
		{
			if (pending.Length != 0 && previous != null)
			{
				string spacing = previous.GetSpacing(current.Left() + current.Size().Width, A_3, ref carry);
				if (spacing == LanvoDex.Actions.PdfNamedAction.b("", 12))
				{
					padding++;
				}
				current.SetPadding(current.Padding() + padding);
				current.SetText(pending.ToString() + spacing + current.Text());
			}
			lines.Add(current);
		}
		return lines;
	}

	/// <summary>
	/// Wraps primary text as superscript, secondary text as subscript and main text as regular
	/// fragments. Main inline elements are kept as they are; other element kinds are dropped. The
	/// result is sorted with fragmentComparer.
	/// </summary>
	private ArrayList CollectFragments(bool A_0)
	{
		ArrayList arrayList = new ArrayList();
		if (hasPrimaryItems)
		{
			foreach (ContentElement item in primaryItems)
			{
				FormattedText text = item.Element() as FormattedText;
				if (text != null)
				{
					arrayList.Add(new TextFragment(text, A_0, PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSecondaryItems)
		{
			foreach (ContentElement item in secondaryItems)
			{
				FormattedText text = item.Element() as FormattedText;
				if (text != null)
				{
					arrayList.Add(new TextFragment(text, A_0, PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ContentElement item in this)
		{
			FormattedText text = item.Element() as FormattedText;
			if (text != null)
			{
				arrayList.Add(new TextFragment(text, A_0, PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineElement inline = item.Element() as InlineElement;
				if (inline != null)
				{
					arrayList.Add(inline);
				}
			}
		}
		arrayList.Sort(fragmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the extra items, secondary first and then primary; main items are not included.
	/// </summary>
	internal ElementList AllItems()
	{
		ElementList items = new ElementList();
		if (hasSecondaryItems)
		{
			foreach (ContentElement item in secondaryItems)
			{
				items.Add(item);
			}
		}
		if (hasPrimaryItems)
		{
			foreach (ContentElement item in primaryItems)
			{
				items.Add(item);
			}
		}
		return items;
	}

	/// <summary>
	/// Without extra items the base text is returned. Otherwise all three lists are merged, sorted
	/// by position and joined, and a fixed suffix is added.
	/// </summary>
	internal override string Text()
	{
		if (!(hasSecondaryItems | hasPrimaryItems))
		{
			return base.Text();
		}
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < GetNodeCount(); i++)
		{
			arrayList.Add(base[i]);
		}
		if (hasSecondaryItems)
		{
			for (int i = 0; i < secondaryItems.GetNodeCount(); i++)
			{
				arrayList.Add(secondaryItems[i]);
			}
		}
		if (hasPrimaryItems)
		{
			for (int i = 0; i < primaryItems.GetNodeCount(); i++)
			{
				arrayList.Add(primaryItems[i]);
			}
		}
		ElementUtil.SortByPosition(arrayList);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < arrayList.Count; i++)
		{
			stringBuilder.Append(((LayoutElement)arrayList[i]).Text());
		}
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Computed on first call and cached until the next Add.
	/// </summary>
	internal override PageElement.FontStyle FontStyle()
	{
		if (fontStyle == PageElement.FontStyle.Undefined)
		{
			ComputeFontStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// Prefers the main items' anchor, then the first secondary item, then the first primary item;
	/// an empty group throws.
	/// </summary>
	internal override PointF Anchor()
	{
		if (GetNodeCount() != 0)
		{
			return base.Anchor();
		}
		if (hasSecondaryItems)
		{
			return secondaryItems[0].Anchor();
		}
		if (hasPrimaryItems)
		{
			return primaryItems[0].Anchor();
		}
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
	}

	/// <summary>
	/// The offset is measured from the main items' anchor and applied to all three lists. The
	/// cached bounds are moved by the same amount instead of being recomputed.
	/// </summary>
	internal override void SetAnchor(PointF A_0)
	{
		PointF offset = new PointF(A_0.X - base.Anchor().X, A_0.Y - base.Anchor().Y);
		OffsetBy(offset);
		if (hasSecondaryItems)
		{
			secondaryItems.OffsetBy(offset);
		}
		if (hasPrimaryItems)
		{
			primaryItems.OffsetBy(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}

	internal bool HasSecondaryItems()
	{
		return hasSecondaryItems;
	}

	internal bool HasPrimaryItems()
	{
		return hasPrimaryItems;
	}

	/// <summary>
	/// Sets the 0.7 style threshold and builds the shared fragment comparer once for all instances.
	/// </summary>
	static TextGroup()
	{
		styleShareThreshold = 0.7f;
		fragmentComparer = TextFragment.CreateComparer();
	}
}
