/*
 * Decides whether a measured text size fits the current layout area, and tries to split text runs
 * at word and run boundaries when it does not. CanFitInFrame tests the size against framed
 * paragraphs and table cells. SplitTextToFit checks a series of guards, including
 * CanBreakBetweenRuns and CanSplitAtRunBoundary, before it scans the runs that follow.
 * LayoutTextFragments splits the owner's text into two segments, lays out the first and keeps the
 * second for a later pass. Split state is recorded in the shared fields eib, eic, eie and eik.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;

internal partial class DocumentLayoutHelper : LayoutBase
{
	private bool CanFitInFrame(SizeF size)
	{
		bool fits = false;
		// If this first test passes, or pdm gives a positive result for either dimension, the
		// result also depends on the column position reaching past the area's right edge.
		// Otherwise the size fits at once.
		if (!eio().__n5feceb66ffc86f38d952786c() || LayoutMath.pdm(size.Width, LayoutMetrics.hus()) > 0 || LayoutMath.pdm(size.Height, LayoutMetrics.hut(), false) > 0)
		{
			double columnRight = (LayoutContext as SectionLayouter).Options.GetPosition();
			RectangleF area = LayoutMetrics.hvb();
			if (LayoutMath.pdm(columnRight, Math.Abs(area.Right)) > 0)
			{
				fits = true;
			}
		}
		else
		{
			fits = true;
		}
		if (fits)
		{
			return true;
		}

		// The owner may be a TextRange directly, or a TextSegment that was cut from one.
		WelriTec.Fields.TextRange textRange = null;
		if (GetOwner() is WelriTec.Fields.TextRange)
		{
			textRange = GetOwner() as WelriTec.Fields.TextRange;
		}
		else if (GetOwner() is TextSegment && (GetOwner() as TextSegment).Source is WelriTec.Fields.TextRange)
		{
			textRange = (GetOwner() as TextSegment).Source as WelriTec.Fields.TextRange;
		}
		if (textRange == null)
		{
			return false;
		}

		Paragraph paragraph = textRange.OwnerParagraph;
		if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame)
		{
			// A positive frame height checks width only, and a zero height never fits. A negative
			// height checks width and then checks height against the negated area height.
			if (paragraph.Format.FrameHeight > 0)
			{
				RectangleF frameArea = LayoutMetrics.hvb();
				return LayoutMath.pdm(size.Width, frameArea.Width) <= 0;
			}
			if (paragraph.Format.FrameHeight >= 0)
			{
				return false;
			}
			RectangleF area = LayoutMetrics.hvb();
			if (LayoutMath.pdm(size.Width, area.Width) > 0)
			{
				return false;
			}
			RectangleF heightArea = LayoutMetrics.hvb();
			return LayoutMath.pdm(size.Height, -heightArea.Height, false) <= 0;
		}

		if (paragraph == null || !paragraph.IsInCell)
		{
			return false;
		}
		// A paragraph in a cell sits under the cell, then the row, then the table, so three Owner
		// steps reach the Table.
		Table table = paragraph.Owner.Owner.Owner as Table;
		if (table == null || table.IsTextBox || table.IsSDTTable)
		{
			return false;
		}

		RectangleF bounds = LayoutMetrics.hvb();
		TableRow row = paragraph.Owner.Owner as TableRow;
		// A row of exact height that would overflow is reported as fitting, so the row keeps its
		// fixed height and does not grow.
		if (row.HeightType == TableRowHeightType.Exactly && LayoutMath.pdm(size.Height, bounds.Height, false) > 0)
		{
			return true;
		}
		if (LayoutMath.pdm(size.Width, bounds.Width) > 0)
		{
			return false;
		}
		return LayoutMath.pdm(size.Height, bounds.Height, false) <= 0;
	}

	/// <summary>
	/// Every path ends by returning null. Most guard paths clear eie first, but the right-boundary
	/// path leaves eie as it was.
	/// </summary>
	internal LayoutElement SplitTextToFit(RectangleF bounds, SizeF size)
	{
		if (size.Width == 0f)
		{
			eie = null;
			return null;
		}
		WelriTec.Fields.TextRange owner = GetOwner() as WelriTec.Fields.TextRange;
		if (owner == null)
		{
			eie = null;
			return null;
		}
		if (IsInTableCell() && owner.OwnerParagraph != null)
		{
			eie = null;
			return null;
		}
		// This guard also protects later code: CanBreakBetweenRuns, CanSplitAtRunBoundary and the
		// read of next below all dereference the next sibling as a TextRange without a null check.
		if (!HasNextTextRange(owner))
		{
			eie = null;
			return null;
		}
		if (IsPastRightBoundary())
		{
			return null;
		}
		if (ContainsNonLatinChars(owner.Text))
		{
			eie = null;
			return null;
		}
		if (!CanBreakBetweenRuns(size, bounds))
		{
			eie = null;
			return null;
		}

		WelriTec.Fields.TextRange next = owner.NextSibling as WelriTec.Fields.TextRange;
		string text = next.Text;
		SizeF textSize = eiq().MeasureText(next, next.Text);
		if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)) || owner.Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)) || ((IIndexable)next).GetLayoutInfo() is TabLayout)
		{
			eie = null;
			return null;
		}

		// Later runs are added while the running width stays below bounds.Width. For example, with
		// bounds 100, size 60 and a next run of 30, the total is 90, so the following run is
		// appended and its width added. The scan stops at a run that contains the marker or is
		// laid out as a tab.
		while (HasNextTextRange(next))
		{
			SizeF total = size + textSize;
			if (!(total.Width < bounds.Width))
			{
				break;
			}
			next = next.NextSibling as WelriTec.Fields.TextRange;
			if (next.Text.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 5)) || ((IIndexable)next).GetLayoutInfo() is TabLayout)
			{
				break;
			}
			textSize += eiq().MeasureText(next, next.Text);
			text += next.Text;
		}

		eie = null;
		return null;
	}

	internal bool IsInTableCell()
	{
		WelriTec.Fields.TextRange textRange = GetOwner() as WelriTec.Fields.TextRange;
		if (textRange == null || textRange.OwnerParagraph == null)
		{
			return false;
		}
		return textRange.OwnerParagraph.IsInCell;
	}

	internal bool HasNextTextRange(WelriTec.Fields.TextRange textRange)
	{
		if (textRange.NextSibling == null)
		{
			return false;
		}
		return textRange.NextSibling is WelriTec.Fields.TextRange;
	}

	internal void LayoutTextFragments(BlockLayout block, SizeF size)
	{
		// Too tall, or no block: the state is marked NotFitted, and eik is true only when the
		// height overflowed. A null block whose height fits leaves eik false.
		if (block == null || !(size.Height <= LayoutMetrics.hva().Height))
		{
			eib = LayoutState.NotFitted;
			eik = size.Height > LayoutMetrics.hva().Height;
			return;
		}

		BlockLayout[] fragments = null;
		float availableWidth = (LayoutContext as SectionLayouter).LastBounds.Width;
		WelriTec.Fields.TextRange textRange = GetOwner() as WelriTec.Fields.TextRange;
		if (textRange.OwnerParagraph != null)
		{
			CellContentMetrics metrics = ((IIndexable)textRange.OwnerParagraph).GetLayoutInfo() as CellContentMetrics;
			RectangleF columnBounds = (LayoutContext as SectionLayouter).LastBounds;
			if (!metrics.cdw())
			{
				// The cell's spacing values are subtracted from the column width, with ccq
				// included only when cdw() is true.
				availableWidth = columnBounds.Width - (float)(metrics.__n4fc82b26aecb47d2868c4efb().ucp() + metrics.__n4fc82b26aecb47d2868c4efb().ucq() + metrics.ccy());
			}
			else
			{
				availableWidth = columnBounds.Width - (float)(metrics.__n4fc82b26aecb47d2868c4efb().ucp() + metrics.__n4fc82b26aecb47d2868c4efb().ucq() + metrics.ccq() + metrics.ccy());
			}
			if (textRange.OwnerParagraph.IsInCell)
			{
				availableWidth = eiq().GetAvailableHeight((DocumentObject)textRange);
			}
		}

		if (eio() is TabLayout)
		{
			// A tab layout is not split by words, so both fragments reference the same block.
			fragments = new BlockLayout[2] { block, block };
		}
		else
		{
			ITextWidget node = GetOwner() as ITextWidget;
			string head = "";
			string[] words = textRange.Text.Split(' ');
			BlockLayout[] parts = new BlockLayout[2];
			// A single word wider than the space goes first on its own, and the second segment is
			// empty.
			if (words.Length == 1 && size.Width > availableWidth)
			{
				parts[0] = new TextSegment(node, words[0]);
				parts[1] = new TextSegment(node, head.TrimStart());
			}
			else
			{
				// Every word except the last is joined with a separator after each one. For
				// example, "a b c" becomes "a", separator, "b", separator for the first segment
				// and "c" for the second.
				for (int i = 0; i < words.Length - 1; i++)
				{
					head = head + words[i] + Spire.CompoundFile.Doc.ClipboardData.b("", 11);
				}
				parts[0] = new TextSegment(node, head);
				parts[1] = new TextSegment(node, words[words.Length - 1].TrimStart());
			}
			fragments = parts;
		}

		// The state stays NotFitted until the first fragment has been measured and placed. It then
		// becomes Splitted, with the second fragment kept in eic.
		eib = LayoutState.NotFitted;
		size = fragments[0].Measure(eiq());
		if (!LayoutMetrics.hur(size))
		{
			size.Width = LayoutMetrics.hva().Width;
		}
		LayoutFloatingPicture(size, (IIndexable)fragments[0]);
		eic = fragments[1];
		eib = LayoutState.Splitted;
	}

	internal bool ContainsNonLatinChars(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		char[] chars = text.ToCharArray();
		bool result = false;
		for (int i = 0; i < chars.Length; i++)
		{
			// Codes above U+00FF fall outside Latin-1. For example, "é" (U+00E9) passes but "Ω"
			// (U+03A9) does not.
			if (chars[i] > 'ÿ')
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool CanBreakBetweenRuns(SizeF size, RectangleF bounds)
	{
		// Starts from CanSplitAtRunBoundary, and overrides that result only when every marker
		// condition below holds for the previous, current and next runs.
		bool result = CanSplitAtRunBoundary();
		WelriTec.Fields.TextRange owner = GetOwner() as WelriTec.Fields.TextRange;
		if (owner.PreviousSibling != null && !(owner.PreviousSibling is WelriTec.Fields.TextRange && (owner.PreviousSibling as WelriTec.Fields.TextRange).Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5))))
		{
			return result;
		}
		if (!owner.Text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)) || !owner.Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
		{
			return result;
		}
		WelriTec.Fields.TextRange next = owner.NextSibling as WelriTec.Fields.TextRange;
		if (!next.Text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)) || !next.Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
		{
			return result;
		}
		if (next.Text.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 12)) == -1)
		{
			return result;
		}
		// A zero font size on the next run is overwritten in place with the owner's size, so the
		// measurement has a usable font. This changes the document.
		if (next.CharacterFormat.FontSize == 0f)
		{
			next.CharacterFormat.FontSize = owner.CharacterFormat.FontSize;
		}
		// Measures the next run's text up to and including the first occurrence of the second
		// marker.
		SizeF headSize = eiq().MeasureText(next.Text.Substring(0, next.Text.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 12)) + 1), eiq().GetFont(next), (StringFormat)null);
		if (size.Width > bounds.Width)
		{
			return false;
		}
		SizeF total = size + headSize;
		// True only when the current size fits but adding that prefix overflows. For example, with
		// bounds 100 and size 80, a 30-wide prefix gives 110, so true, while a 15-wide prefix
		// gives 95, so false.
		return total.Width > bounds.Width;
	}

	internal bool CanSplitAtRunBoundary()
	{
		WelriTec.Fields.TextRange owner = GetOwner() as WelriTec.Fields.TextRange;
		WelriTec.Fields.TextRange next = owner.NextSibling as WelriTec.Fields.TextRange;
		// No split is allowed where the marker already sits at the joint between this run and the
		// next.
		if (owner.Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)) || next.Text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
		{
			return false;
		}
		// A missing previous sibling, or one that is not a TextRange, allows the split.
		if (owner.PreviousSibling == null || !(owner.PreviousSibling is WelriTec.Fields.TextRange))
		{
			return true;
		}
		WelriTec.Fields.TextRange previous = owner.PreviousSibling as WelriTec.Fields.TextRange;
		if (!previous.Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)) || !owner.Text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)) || !owner.Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
		{
			return true;
		}
		if (!next.Text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
		{
			return false;
		}
		return next.Text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
	}
}
