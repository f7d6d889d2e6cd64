/*
 * Runs three layout checks for the object in Owner against the current page geometry. One decides
 * whether an offset reaches the paragraph's last tab stop. Another decides whether a measured size
 * overflows the page, cell or section width. The third decides whether a paragraph's measured
 * width exceeds its enclosing container. The first call for a paragraph stores the tab position on
 * its layout box, and later calls reuse it.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingPictureLayout : TableLayoutBase
{
	/// <summary>
	/// Only a TextRange owner inside a paragraph that has tabs and passes wfr can yield true.
	/// </summary>
	private bool CanPlaceTabStops(float A_0)
	{
		if (!(Owner is TextRange))
		{
			return false;
		}
		Paragraph paragraph;
		// A range in an empty paragraph uses that paragraph rather than the one fq returns.
		if ((Owner as TextRange).OwnerEmptyParagraph != null)
		{
			paragraph = (Owner as TextRange).OwnerEmptyParagraph;
		}
		else
		{
			paragraph = (Owner as TextRange).fq();
		}
		if (paragraph == null)
		{
			return false;
		}
		Section section = paragraph.wgj();
		LayoutBox layoutBox = ((LayoutItem)paragraph).__n6b86b273ff34fce19d6b804e() as LayoutBox;
		int tabCount = paragraph.Format.TabsEx.Count;
		if (tabCount <= 0 || !paragraph.wfr())
		{
			return false;
		}
		// The tab position is computed once per layout box, and irb(true) marks it as done.
		if (!layoutBox.ira())
		{
			layoutBox.irb(true);
			Tab tab = paragraph.Format.TabsEx[tabCount - 1];
			int index = tabCount - 2;
			// Walks back from the last tab past left-aligned tabs at position 0. For example, with
			// tabs [72 left, 0 left] it starts on the 0 tab, steps to index 0 and passes 72 to
			// irf. If every tab is left-aligned at 0, it ends on the first tab.
			while (tab.Justification == TabJustification.Left && tab.Position == 0f && index >= 0)
			{
				tab = paragraph.Format.TabsEx[index];
				index--;
			}
			layoutBox.irf(tab.Position);
		}
		if (((LayoutItem)Owner).__n6b86b273ff34fce19d6b804e() is LayoutBreak)
		{
			LayoutBreak layoutBreak = ((LayoutItem)Owner).__n6b86b273ff34fce19d6b804e() as LayoutBreak;
			float pageRight = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
			// Marks the box with ird(true) only when the break reaches the client width and its
			// ilm value reaches the page's right edge (client width plus left margin, rounded to
			// two places) or both ilk and ilm are zero.
			if (layoutBreak.mj() + PageGeometry.xne().X >= section.PageSetup.ClientWidth
				&& (Math.Round((double)layoutBreak.md.ilm(), 2) >= Math.Round((double)pageRight, 2)
					|| ((int)layoutBreak.md.ilk() == 0 && layoutBreak.md.ilm() == 0f))
				&& layoutBox.ire() >= section.PageSetup.ClientWidth)
			{
				layoutBox.ird(true);
			}
		}
		if (!layoutBox.irc())
		{
			return false;
		}
		RectangleF bounds = PageGeometry.xne();
		// True when the geometry's X plus A_0 reaches ire on the box.
		return bounds.X + A_0 >= layoutBox.ire();
	}

	/// <summary>
	/// Returns true when the size A_0 counts as overflowing. Later checks can set the result again,
	/// so the last matching check decides.
	/// </summary>
	private bool FitsWithinBounds(SizeF A_0)
	{
		bool result = false;
		DocumentObject target;
		if (Owner is DocPicture)
		{
			target = Owner as DocPicture;
		}
		else if (Owner is DocOleObject)
		{
			target = (Owner as DocOleObject).OlePicture;
		}
		else
		{
			target = Owner as DocumentObject;
		}
		// A non-picture target that is not text returns true here, provided both page dimensions
		// are nonzero.
		if (csl().__n5feceb66ffc86f38d952786c() && !(Owner is TextRange) && !(Owner is TextPiece)
			&& PageGeometry.xmv() != 0d && PageGeometry.xmu() != 0d)
		{
			DocPicture picture = target as DocPicture;
			if (picture == null)
			{
				result = true;
			}
			else if (picture.LayoutInCell || picture.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				Paragraph paragraph = picture.OwnerParagraph;
				if (paragraph == null)
				{
					DocumentObject current = picture.Owner;
					while (current != null && !(current is Paragraph))
					{
						current = current.Owner;
					}
					paragraph = current as Paragraph;
				}
				// When __ne629fa6598d732768f7c726b holds, the size's height is compared with the
				// bounds' width and its width with the bounds' height.
				if ((A_0.Height > PageGeometry.xne().Height && paragraph != null
						&& ((LayoutItem)paragraph).__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c()
						&& !csl().__ne629fa6598d732768f7c726b())
					|| (csl().__ne629fa6598d732768f7c726b() && A_0.Height > PageGeometry.xne().Width))
				{
					result = true;
				}
				if (A_0.Height <= PageGeometry.xne().Height && A_0.Width > PageGeometry.xne().Width && !csl().__ne629fa6598d732768f7c726b())
				{
					result = true;
				}
				else if (csl().__ne629fa6598d732768f7c726b() && A_0.Height <= PageGeometry.xne().Width && A_0.Width > PageGeometry.xne().Height)
				{
					result = true;
				}
				// An inline picture that is only too wide for the bounds is cleared if it still
				// fits the enclosing cell or the section's client width.
				if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
				{
					DocumentObject anchor = FindLayoutAnchor(target);
					if (anchor is Table)
					{
						float cellWidth;
						if (picture.Owner.Owner is TableCell)
						{
							cellWidth = (picture.Owner.Owner as TableCell).LayoutWidth;
						}
						else
						{
							// With no enclosing cell the width is 0, so the clearing condition
							// cannot match.
							cellWidth = 0f;
						}
						if (A_0.Height <= PageGeometry.xne().Height && A_0.Width > PageGeometry.xne().Width && A_0.Width <= cellWidth)
						{
							result = false;
						}
					}
					else if (anchor is Section)
					{
						float clientWidth = (anchor as Section).PageSetup.ClientWidth;
						if (A_0.Height <= PageGeometry.xne().Height && A_0.Width > PageGeometry.xne().Width && A_0.Width <= clientWidth)
						{
							result = false;
						}
					}
				}
			}
		}
		TextRange textRange;
		if (Owner is TextRange)
		{
			textRange = Owner as TextRange;
		}
		else if (Owner is TextPiece)
		{
			textRange = (Owner as TextPiece).wvi() as TextRange;
		}
		else
		{
			textRange = null;
		}
		// Single-character text in a cell overflows past the width that nvc returns.
		if ((textRange != null && textRange.Text.Length == 1)
			|| (Owner is TextPiece && (Owner as TextPiece).wvg() != null && (Owner as TextPiece).wvg().Length == 1))
		{
			if (textRange != null && textRange.OwnerParagraph != null)
			{
				if (textRange.OwnerParagraph.IsInCell)
				{
					float availableWidth = csn().nvc((DocumentObject)textRange);
					if (A_0.Width > availableWidth)
					{
						result = true;
					}
				}
				if (HasWrappingContainer((ParagraphBase)textRange))
				{
					result = true;
				}
			}
		}
		if (Owner is Symbol && (Owner as Symbol).fq().IsInCell)
		{
			float symbolWidth = csn().nvc(Owner as DocumentObject);
			if (A_0.Width > symbolWidth)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Walks up to the nearest Section or Table, using the context area width or the cell's
	/// LayoutWidth. The required width is qed, plus ioo when ipm holds.
	/// </summary>
	private bool HasWrappingContainer(ParagraphBase A_0)
	{
		float requiredWidth = 0f;
		float containerWidth = 0f;
		if (A_0 != null && A_0.OwnerParagraph != null)
		{
			DocumentObject container = A_0;
			while (!(container is Section) && !(container is Table) && container.Owner != null)
			{
				container = container.Owner;
			}
			if (container is Section)
			{
				RectangleF area = (LayoutServices as LayoutContext).iit();
				containerWidth = (float)area.Width;
			}
			else if (container is Table)
			{
				DocumentObject cell = A_0;
				while (!(cell is TableCell) && cell.Owner != null)
				{
					cell = cell.Owner;
				}
				if (cell is TableCell)
				{
					containerWidth = (cell as TableCell).LayoutWidth;
				}
			}
			LayoutBox layoutBox = ((LayoutItem)A_0.OwnerParagraph).__n6b86b273ff34fce19d6b804e() as LayoutBox;
			if (layoutBox.ipm())
			{
				requiredWidth = (float)layoutBox.__n535fa30d7e25dd8a49f15367().qed() + layoutBox.ioo();
			}
			else
			{
				requiredWidth = (float)layoutBox.__n535fa30d7e25dd8a49f15367().qed();
			}
		}
		// A null argument or a missing paragraph leaves both widths at 0, which yields false.
		return requiredWidth > containerWidth;
	}
}
