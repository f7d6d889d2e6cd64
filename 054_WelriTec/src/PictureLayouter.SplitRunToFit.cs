/*
 * Decides whether a measured size fits the current layout area and splits a text run that does
 * not. FitsWithinParagraphFrame tests the size against geometry bounds, then applies narrower
 * rules for framed paragraphs and table cells. LayoutWords breaks the host run's text at spaces
 * into a head and a tail segment, lays out the head and keeps the tail in SplitRemainder with
 * LayoutStatus set to Splitted. SplitRunToFit, IsBoundaryRun and FitsWithTrailingSpace inspect the
 * host run's neighbouring text runs and measure the next run up to a separator. Several members
 * cast Host() to TextRange, so they expect a text-run host.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;
using System;
using System.Drawing;

internal partial class PictureLayouter : LayoutBase
{
	/// <summary>
	/// Returns true as soon as the size fits the fixed-height area or the section position lies
	/// right of the bounds. Otherwise the answer depends on the host run's paragraph: a frame, a
	/// table cell, or neither, which yields false.
	/// </summary>
	private bool FitsWithinParagraphFrame(SizeF A_0)
	{
		bool result = false;
		if (ejc().HasFixedHeight
			&& NumericHelper.Compare(A_0.Width, LayoutGeometry.hvg()) <= 0
			&& NumericHelper.Compare(A_0.Height, LayoutGeometry.hvh(), false) <= 0)
		{
			result = true;
		}
		else
		{
			// This second check accepts the size whenever the section option position is greater
			// than the absolute right edge of the bounds, without looking at the paragraph.
			double rightLimit = (eix as SectionLayouter).Options.Position;
			RectangleF bounds = LayoutGeometry.hvp();
			if (NumericHelper.Compare(rightLimit, Math.Abs(bounds.Right)) > 0)
			{
				result = true;
			}
		}
		if (result)
		{
			return result;
		}
		TextRange textRange;
		if (Host() is TextRange)
		{
			textRange = Host() as TextRange;
		}
		else if (Host() is TextSegment)
		{
			textRange = (Host() as TextSegment).hrx() as TextRange;
		}
		else
		{
			textRange = null;
		}
		if (textRange == null)
		{
			return result;
		}
		Paragraph ownerParagraph = textRange.OwnerParagraph;
		if (ownerParagraph != null && ownerParagraph.Format != null && ownerParagraph.Format.IsFrame)
		{
			// A positive FrameHeight checks only the width. Zero returns false, since result is
			// still false here. A negative value checks the width, then the height against the
			// negated bounds height.
			if (ownerParagraph.Format.FrameHeight > 0)
			{
				return NumericHelper.Compare(A_0.Width, LayoutGeometry.hvp().Width) <= 0;
			}
			if (ownerParagraph.Format.FrameHeight >= 0)
			{
				return result;
			}
			if (NumericHelper.Compare(A_0.Width, LayoutGeometry.hvp().Width) > 0)
			{
				return false;
			}
			return NumericHelper.Compare(A_0.Height, -LayoutGeometry.hvp().Height, false) <= 0;
		}
		if (ownerParagraph == null || !ownerParagraph.IsInCell)
		{
			return result;
		}
		// The cell paragraph's Owner chain is walked three levels up to reach the table. Text-box
		// and SDT tables return false.
		Table table = ownerParagraph.Owner.Owner.Owner as Table;
		if (table == null || table.IsTextBox || table.IsSDTTable)
		{
			return result;
		}
		RectangleF pageSize3 = LayoutGeometry.hvp();
		// An exact-height row accepts a size taller than the bounds outright. Otherwise the width
		// and the height must both stay within the bounds.
		if ((ownerParagraph.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly
			&& NumericHelper.Compare(A_0.Height, pageSize3.Height, false) > 0)
		{
			return true;
		}
		if (NumericHelper.Compare(A_0.Width, pageSize3.Width) > 0)
		{
			return false;
		}
		return NumericHelper.Compare(A_0.Height, pageSize3.Height, false) <= 0;
	}

	/// <summary>
	/// Only a non-zero width on a text-run host whose next sibling is also a text run, and which is
	/// not a cell run with a paragraph, gets the neighbour checks. Both exits return null, and only
	/// the fall-through path clears PageBounds.
	/// </summary>
	internal LayoutBlock SplitRunToFit(RectangleF A_0, SizeF A_1)
	{
		if (A_1.Width != 0f && Host() is TextRange
			&& !(IsInTableCellText() && (Host() as TextRange).OwnerParagraph != null)
			&& NextIsTextRun(Host() as TextRange))
		{
			if (IsPastRightEdge())
			{
				return null;
			}
			// The neighbour measurement runs only when the text has a character above U+00FF.
			if (!IsLatin1Text((Host() as TextRange).Text))
			{
				FitsWithTrailingSpace(A_1, A_0);
			}
		}
		PageBounds = null;
		return null;
	}

	internal bool IsInTableCellText()
	{
		if (!(Host() is TextRange))
		{
			return false;
		}
		if ((Host() as TextRange).OwnerParagraph == null)
		{
			return false;
		}
		return (Host() as TextRange).OwnerParagraph.IsInCell;
	}

	internal bool NextIsTextRun(TextRange A_0)
	{
		return A_0.NextSibling != null && A_0.NextSibling is TextRange;
	}

	/// <summary>
	/// A null splittable or a too-tall size marks the layouter NotFitted. IsOverflowing is true
	/// only in the too-tall case.
	/// </summary>
	internal void LayoutWords(ISplittable A_0, SizeF A_1)
	{
		if (A_0 == null || !(A_1.Height <= LayoutGeometry.hvo().Height))
		{
			LayoutStatus = LayoutState.NotFitted;
			IsOverflowing = A_1.Height > LayoutGeometry.hvo().Height;
			return;
		}
		ISplittable[] result;
		// Available width starts from the section's last bounds. It is reduced by the paragraph's
		// two measured amounts and its first-line indent, plus IndentOffset once the paragraph is
		// split. Cell paragraphs replace it with the value from GetAvailableHeight.
		float availableWidth = (eix as SectionLayouter).LastBounds.Width;
		if ((Host() as TextRange).OwnerParagraph != null)
		{
			ParagraphLayoutInfo paragraphInfo = ((LayoutElement2)(Host() as TextRange).OwnerParagraph).GetLayoutInfo() as ParagraphLayoutInfo;
			if (!paragraphInfo.IsSplit())
			{
				availableWidth = (eix as SectionLayouter).LastBounds.Width - (float)(paragraphInfo.__n4fc82b26aecb47d2868c4efb().ude() + paragraphInfo.__n4fc82b26aecb47d2868c4efb().udf() + paragraphInfo.GetFirstLineIndent());
			}
			else
			{
				availableWidth = (eix as SectionLayouter).LastBounds.Width - (float)(paragraphInfo.__n4fc82b26aecb47d2868c4efb().ude() + paragraphInfo.__n4fc82b26aecb47d2868c4efb().udf() + paragraphInfo.IndentOffset + paragraphInfo.GetFirstLineIndent());
			}
			if ((Host() as TextRange).OwnerParagraph.IsInCell)
			{
				availableWidth = eje().GetAvailableHeight((Host() as TextRange));
			}
		}
		// Tab-stop layouts use the same splittable as both head and tail.
		if (ejc() is TabStopLayout)
		{
			result = new ISplittable[2] { A_0, A_0 };
		}
		else
		{
			ITextElement textElement = Host() as ITextElement;
			string head = "";
			string[] words = (Host() as TextRange).Text.Split(' ');
			ISplittable[] segments = new ISplittable[2];
			// A single word wider than the available width becomes the head, and the tail comes
			// from the unused head text. Otherwise every word but the last joins the head with a
			// separator, and the last word becomes the tail. For example, "a b c" gives the head a
			// and b with separators, and the tail c. A lone word that fits ends up entirely in the
			// tail.
			if (words.Length == 1 && A_1.Width > availableWidth)
			{
				segments[0] = new TextSegment(textElement, words[0]);
				segments[1] = new TextSegment(textElement, head.TrimStart());
			}
			else
			{
				for (int index = 0; index < words.Length - 1; index++)
				{
					head = string.Concat(head, words[index], ClipboardData.b("", 4));
				}
				segments[0] = new TextSegment(textElement, head);
				segments[1] = new TextSegment(textElement, words[words.Length - 1].TrimStart());
			}
			result = segments;
		}
		LayoutStatus = LayoutState.NotFitted;
		// The head is measured again. If the geometry rejects that size, its width is clamped to
		// the area width before layout.
		A_1 = result[0].Measure(eje());
		if (!LayoutGeometry.hvf(A_1))
		{
			A_1.Width = LayoutGeometry.hvo().Width;
		}
		LayoutPicture(A_1, result[0]);
		SplitRemainder = result[1];
		LayoutStatus = LayoutState.Splitted;
	}

	/// <summary>
	/// Returns true when any character is above U+00FF. Null, empty or all-Latin-1 text returns
	/// false.
	/// </summary>
	internal bool IsLatin1Text(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			return false;
		}
		char[] array = A_0.ToCharArray();
		bool result = false;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] > 'ÿ')
			{
				return true;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the IsBoundaryRun result unless the neighbour checks pass and the next run contains
	/// a separator. In that case it measures the next run up to and including the separator with
	/// that run's font. A zero font size on the next run is first replaced by the host's size.
	/// </summary>
	internal bool FitsWithTrailingSpace(SizeF A_0, RectangleF A_1)
	{
		bool result = IsBoundaryRun();
		if ((Host() as TextRange).PreviousSibling != null
			&& !((Host() as TextRange).PreviousSibling is TextRange && ((Host() as TextRange).PreviousSibling as TextRange).Text.EndsWith("")))
		{
			return result;
		}
		if (!(Host() as TextRange).Text.StartsWith("")
			|| !(Host() as TextRange).Text.EndsWith("")
			|| !((Host() as TextRange).NextSibling as TextRange).Text.StartsWith("")
			|| !((Host() as TextRange).NextSibling as TextRange).Text.EndsWith(""))
		{
			return result;
		}
		int separatorIndex = ((Host() as TextRange).NextSibling as TextRange).Text.IndexOf(ClipboardData.b("", 2));
		if (separatorIndex == -1)
		{
			return result;
		}
		TextRange textRange = (Host() as TextRange).NextSibling as TextRange;
		if (textRange.CharacterFormat.FontSize == 0f)
		{
			textRange.CharacterFormat.FontSize = (Host() as TextRange).CharacterFormat.FontSize;
		}
		SizeF pageSize = eje().MeasureText(textRange.Text.Substring(0, textRange.Text.IndexOf(ClipboardData.b("", 2)) + 1), eje().GetFont(textRange), (StringFormat)null);
		// A given width already wider than the bounds returns false. Otherwise the result is true
		// only when the width plus the measurement overflows the bounds. For example, 80 + 30
		// against 100 gives true.
		if (A_0.Width > A_1.Width)
		{
			return false;
		}
		SizeF totalSize = A_0 + pageSize;
		return totalSize.Width > A_1.Width;
	}

	/// <summary>
	/// Returns false when the host's end or the next run's start matches one of the listed
	/// separators. A failed previous-sibling or host-text check returns true. Otherwise the result
	/// comes from the next run's own prefix and suffix checks.
	/// </summary>
	internal bool IsBoundaryRun()
	{
		if ((Host() as TextRange).Text.EndsWith(ClipboardData.b("", 13))
			|| (Host() as TextRange).Text.EndsWith(ClipboardData.b("", 13))
			|| (Host() as TextRange).Text.EndsWith(ClipboardData.b("", 13))
			|| ((Host() as TextRange).NextSibling as TextRange).Text.StartsWith(ClipboardData.b("", 13))
			|| ((Host() as TextRange).NextSibling as TextRange).Text.StartsWith(ClipboardData.b("", 13))
			|| ((Host() as TextRange).NextSibling as TextRange).Text.StartsWith(ClipboardData.b("", 13)))
		{
			return false;
		}
		if ((Host() as TextRange).PreviousSibling == null
			|| !((Host() as TextRange).PreviousSibling is TextRange)
			|| !((Host() as TextRange).PreviousSibling as TextRange).Text.EndsWith("")
			|| !(Host() as TextRange).Text.StartsWith("")
			|| !(Host() as TextRange).Text.EndsWith(""))
		{
			return true;
		}
		if (!((Host() as TextRange).NextSibling as TextRange).Text.StartsWith(""))
		{
			return false;
		}
		return ((Host() as TextRange).NextSibling as TextRange).Text.EndsWith("");
	}
}
