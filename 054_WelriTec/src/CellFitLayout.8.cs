/*
 * Fit checks and text splitting for a laid-out text element, usually a text range, whose content
 * is read through GetHost(). CanFitInCell accepts an element size by first checking general
 * bounds, then rules for frames and table cells. LayoutTextRuns runs a chain of guards in a fixed
 * order (IsParagraphInCell, HasNextTextRange, IsPositionBeyondCell, IsLatin1Text, FitsWithinRect),
 * and each one assumes the earlier ones passed. ArrangeSegments splits the host text into a placed
 * first segment and a remainder, recording the outcome in csv, csw and cte.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class CellFitLayout : TableLayoutBase
{
	private bool CanFitInCell(SizeF A_0)
	{
		bool result = false;
		// The size is accepted when the ctk() flag is set and both dimensions stay within
		// ctc.smx() and ctc.smy(), where a vgc result of zero or less means not larger.
		if (ctk().__n5feceb66ffc86f38d952786c() && FloatCompare.vgc((double)A_0.Width, ctc.smx()) <= 0 && FloatCompare.vgc((double)A_0.Height, ctc.smy(), false) <= 0)
		{
			result = true;
		}
		else
		{
			// Second shortcut: accept when this value exceeds the absolute right edge of
			// ctc.snh().
			double num = (ctd as LayoutContext).hbm().hcx();
			if (FloatCompare.vgc(num, (double)Math.Abs(ctc.snh().Right)) > 0)
			{
				result = true;
			}
		}
		if (result)
		{
			return true;
		}
		// From here result is always false, so each later "return result" rejects the size.
		WelriTec.Fields.TextRange textRange = null;
		if (GetHost() is WelriTec.Fields.TextRange)
		{
			textRange = GetHost() as WelriTec.Fields.TextRange;
		}
		else if (GetHost() is TextSegment && (GetHost() as TextSegment).sbh() is WelriTec.Fields.TextRange)
		{
			textRange = (GetHost() as TextSegment).sbh() as WelriTec.Fields.TextRange;
		}
		if (textRange == null)
		{
			return result;
		}
		Paragraph ownerParagraph = textRange.OwnerParagraph;
		if (ownerParagraph != null && ownerParagraph.Format != null && ownerParagraph.Format.IsFrame)
		{
			// A positive frame height checks width only, a zero height rejects, and a negative
			// height checks width and then height against the negated height of snh().
			if (ownerParagraph.Format.FrameHeight > 0)
			{
				return FloatCompare.vgc((double)A_0.Width, (double)ctc.snh().Width) <= 0;
			}
			if (ownerParagraph.Format.FrameHeight >= 0)
			{
				return result;
			}
			if (FloatCompare.vgc((double)A_0.Width, (double)ctc.snh().Width) > 0)
			{
				return false;
			}
			return FloatCompare.vgc((double)A_0.Height, (double)(-ctc.snh().Height), false) <= 0;
		}
		if (ownerParagraph == null || !ownerParagraph.IsInCell)
		{
			return result;
		}
		TableCell tableCell = ownerParagraph.Owner as TableCell;
		// Cells in text boxes, SDT tables or rows without a table fall back to rejection.
		if (tableCell.OwnerRow.OwnerTable == null || tableCell.OwnerRow.OwnerTable.IsTextBox || tableCell.OwnerRow.OwnerTable.IsSDTTable)
		{
			return result;
		}
		RectangleF rectangleF = ctc.snh();
		if (textRange is WelriTec.Fields.CheckBoxFormField)
		{
			return true;
		}
		// An exactly sized row accepts content taller than the cell, so the overflow is kept in
		// this row instead of being refused.
		if (tableCell.OwnerRow != null && tableCell.OwnerRow.HeightType == TableRowHeightType.Exactly && FloatCompare.vgc((double)A_0.Height, (double)rectangleF.Height, false) > 0)
		{
			return true;
		}
		if (FloatCompare.vgc((double)A_0.Width, (double)rectangleF.Width) > 0)
		{
			return false;
		}
		return FloatCompare.vgc((double)A_0.Height, (double)rectangleF.Height, false) <= 0;
	}

	internal LayoutElement LayoutTextRuns(RectangleF A_0, SizeF A_1)
	{
		WelriTec.Fields.TextRange textRange = null;
		string text = null;
		SizeF size = default(SizeF);
		// Every path returns null. All of them except the IsPositionBeyondCell one also clear csy.
		if (A_1.Width == 0f || !(GetHost() is WelriTec.Fields.TextRange))
		{
			csy = null;
			return null;
		}
		if (IsParagraphInCell() && (GetHost() as WelriTec.Fields.TextRange).OwnerParagraph != null)
		{
			csy = null;
			return null;
		}
		if (!HasNextTextRange(GetHost() as WelriTec.Fields.TextRange))
		{
			csy = null;
			return null;
		}
		if (IsPositionBeyondCell())
		{
			return null;
		}
		// IsLatin1Text returns true when non-Latin-1 characters are present, so such text leaves
		// here. FitsWithinRect relies on HasNextTextRange having passed.
		if (IsLatin1Text((GetHost() as WelriTec.Fields.TextRange).Text) || !FitsWithinRect(A_1, A_0))
		{
			csy = null;
			return null;
		}
		textRange = ((GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange);
		text = textRange.Text;
		size = ctm().lhe(textRange, textRange.Text);
		// Runs that meet at a space on either side, or whose next run has a LayoutContext2, stop
		// here.
		if (text.StartsWith(" ") || (GetHost() as WelriTec.Fields.TextRange).Text.EndsWith(" ") || ((LayoutItem2)textRange).__n6b86b273ff34fce19d6b804e() is LayoutContext2)
		{
			csy = null;
			return null;
		}
		// Collects following text ranges while the host size plus the gathered size stays narrower
		// than the rect. It stops at a non-breaking space or a LayoutContext2.
		while (HasNextTextRange(textRange))
		{
			SizeF sizeF = A_1 + size;
			if (!(sizeF.Width < A_0.Width))
			{
				break;
			}
			textRange = textRange.NextSibling as WelriTec.Fields.TextRange;
			if (textRange.Text.Contains(char.ConvertFromUtf32(160)) || ((LayoutItem2)textRange).__n6b86b273ff34fce19d6b804e() is LayoutContext2)
			{
				break;
			}
			size += ctm().lhe(textRange, textRange.Text);
			text += textRange.Text;
		}
		csy = null;
		return null;
	}

	internal bool IsParagraphInCell()
	{
		bool result = false;
		if (GetHost() is WelriTec.Fields.TextRange && (GetHost() as WelriTec.Fields.TextRange).OwnerParagraph != null && (GetHost() as WelriTec.Fields.TextRange).OwnerParagraph.IsInCell)
		{
			result = true;
		}
		return result;
	}

	internal bool HasNextTextRange(WelriTec.Fields.TextRange A_0)
	{
		bool result = false;
		if (A_0.NextSibling != null && A_0.NextSibling is WelriTec.Fields.TextRange)
		{
			result = true;
		}
		return result;
	}

	internal void ArrangeSegments(LayoutBox A_0, SizeF A_1)
	{
		LayoutBox[] array = null;
		// cte is true only when the height overflows. A null box alone leaves it false.
		if (A_0 == null || !(A_1.Height <= ctc.sng().Height))
		{
			csv = global::LayoutState.NotFitted;
			this.cte = (A_1.Height > ctc.sng().Height);
			return;
		}
		float num = (ctd as LayoutContext).hbi().Width;
		if ((GetHost() as WelriTec.Fields.TextRange).OwnerParagraph != null)
		{
			ParagraphLayout paragraphLayout = ((LayoutItem2)(GetHost() as WelriTec.Fields.TextRange).OwnerParagraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
			RectangleF rectangleF = (ctd as LayoutContext).hbi();
			if (!paragraphLayout.hgs())
			{
				// The available width is the box width minus two values from the paragraph's
				// object and hfs(), and hfi() is subtracted too when hgs() is true. Inside a cell,
				// lht() replaces it.
				num = rectangleF.Width - (float)(paragraphLayout.__n4fc82b26aecb47d2868c4efb().mvd() + paragraphLayout.__n4fc82b26aecb47d2868c4efb().mvi() + paragraphLayout.hfs());
			}
			else
			{
				num = rectangleF.Width - (float)(paragraphLayout.__n4fc82b26aecb47d2868c4efb().mvd() + paragraphLayout.__n4fc82b26aecb47d2868c4efb().mvi() + paragraphLayout.hfi() + paragraphLayout.hfs());
			}
			if ((GetHost() as WelriTec.Fields.TextRange).OwnerParagraph.IsInCell)
			{
				num = ctm().lht((DocumentObject)(GetHost() as WelriTec.Fields.TextRange));
			}
		}
		if (ctk() is LayoutContext2)
		{
			// Under LayoutContext2 both halves are the same box.
			array = new LayoutBox[2]
			{
				A_0,
				A_0
			};
		}
		else
		{
			ITextSource textSource = GetHost() as ITextSource;
			string text = "";
			string[] array2 = (GetHost() as WelriTec.Fields.TextRange).Text.Split(' ');
			LayoutBox[] array3 = new LayoutBox[2];
			// A single word wider than the available width becomes the first segment, with an
			// empty remainder, because text is still "" here.
			if (array2.Length == 1 && A_1.Width > num)
			{
				array3[0] = new TextSegment(textSource, array2[0]);
				array3[1] = new TextSegment(textSource, text.TrimStart(new char[0]));
			}
			else
			{
				// Otherwise all words but the last are joined, each followed by a space. For
				// example, "ab cd ef" gives "ab cd " and "ef".
				for (int i = 0; i < array2.Length - 1; i++)
				{
					text = text + array2[i] + ' ';
				}
				array3[0] = new TextSegment(textSource, text);
				array3[1] = new TextSegment(textSource, array2[array2.Length - 1].TrimStart(new char[0]));
			}
			array = array3;
		}
		csv = global::LayoutState.NotFitted;
		if (array == null)
		{
			return;
		}
		A_1 = array[0].__nd4735e3a265e16eee03f5971(ctm());
		// If snc() rejects the measured size, its width is clamped to sng().Width before the first
		// segment is placed.
		if (!ctc.snc(A_1))
		{
			SizeF sizeF = ctc.sng().Size;
			A_1.Width = ctc.sng().Width;
		}
		lbe(A_1, (LayoutItem2)array[0]);
		// csw keeps the remainder for the next layout pass.
		csw = array[1];
		csv = global::LayoutState.Splitted;
	}

	internal bool IsLatin1Text(string A_0)
	{
		if (!string.IsNullOrEmpty(A_0))
		{
			bool result = false;
			char[] array = A_0.ToCharArray();
			for (int i = 0; i < array.Length; i++)
			{
				// Any character above U+00FF makes this true. Null or empty input gives false.
				if (array[i] > 'ÿ')
				{
					return true;
				}
			}
			return result;
		}
		return false;
	}

	internal bool FitsWithinRect(SizeF A_0, RectangleF A_1)
	{
		bool result = IsAtTextBoundary();
		// Keeps the IsAtTextBoundary result unless the previous sibling is absent or is a text
		// range ending in a space.
		if ((GetHost() as WelriTec.Fields.TextRange).PreviousSibling != null && !((GetHost() as WelriTec.Fields.TextRange).PreviousSibling is WelriTec.Fields.TextRange && ((GetHost() as WelriTec.Fields.TextRange).PreviousSibling as WelriTec.Fields.TextRange).Text.EndsWith(" ")))
		{
			return result;
		}
		// Continues only when the host text starts and ends with U+00A0 and the next range starts
		// and ends with a plain space.
		if (!(GetHost() as WelriTec.Fields.TextRange).Text.StartsWith("\u00a0") || !(GetHost() as WelriTec.Fields.TextRange).Text.EndsWith(char.ConvertFromUtf32(160)) || !((GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.StartsWith(" ") || !((GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.EndsWith(" "))
		{
			return result;
		}
		int num = ((GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.IndexOf(' ');
		if (num == -1)
		{
			return result;
		}
		WelriTec.Fields.TextRange textRange = (GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange;
		// A zero font size on the next range is overwritten with the host's size, which changes
		// the document before measuring.
		if (textRange.CharacterFormat.FontSize == 0f)
		{
			textRange.CharacterFormat.FontSize = (GetHost() as WelriTec.Fields.TextRange).CharacterFormat.FontSize;
		}
		// The next text starts with a space, so the measured prefix is that single space.
		SizeF size = ctm().lhn(textRange.Text.Substring(0, textRange.Text.IndexOf(' ') + 1), ctm().lht(textRange), (StringFormat)null);
		if (A_0.Width > A_1.Width)
		{
			return false;
		}
		SizeF sizeF = A_0 + size;
		// For example, a width of 98 plus a 4-wide space gives 102, which exceeds a rect of 100
		// and returns true.
		result = sizeF.Width > A_1.Width;
		return result;
	}
}
