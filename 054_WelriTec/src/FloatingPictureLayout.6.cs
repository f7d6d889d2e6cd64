/*
 * Answers yes/no layout questions about the object returned by Owner(), mostly by comparing sizes
 * against the current bounds from LayoutHelper.tlv(). The text check looks for marker strings in
 * the owner's text. The width check compares against a tab-stop limit kept on the paragraph's
 * formatter and may write that limit and flags into the formatter. The size check combines
 * picture, single-character text and symbol tests, and passes single-character text on to
 * CanFitParagraph. Each check starts at false, and only its listed conditions turn the result
 * true.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingPictureLayout : LayoutBase2
{
	private bool HasMatchingBookmarkText()
	{
		// The key passed to BookmarkStart.b for every marker string compared below.
		int key = 4;
		if (Owner() is TextRange)
		{
			TextRange textRange = Owner() as TextRange;
			if (textRange.Text.Contains(BookmarkStart.b("", key)) || textRange.Text.Contains(BookmarkStart.b("", key)))
			{
				return true;
			}
		}
		// A TextFragment owner is checked through the string from mkt(); a null string counts as
		// no match.
		if (!(Owner() is TextFragment))
		{
			return false;
		}
		string text = (Owner() as TextFragment).mkt();
		if (text == null)
		{
			return false;
		}
		if (text.Contains(BookmarkStart.b("", key)))
		{
			return true;
		}
		return text.Contains(BookmarkStart.b("", key));
	}

	private bool CanFitWidth(float A_0)
	{
		bool result = false;
		if (!(Owner() is TextRange))
		{
			return result;
		}
		TextRange textRange = Owner() as TextRange;
		// An empty-paragraph owner takes precedence over the one from hg(); with neither, the
		// result stays false.
		Paragraph paragraph = textRange.OwnerEmptyParagraph != null ? textRange.OwnerEmptyParagraph : textRange.hg();
		if (paragraph == null)
		{
			return result;
		}
		Section section = paragraph.adne();
		BaseDocumentFormatter formatter = ((LayoutItem2)paragraph).__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
		int tabCount = paragraph != null ? paragraph.Format.TabsEx.Count : 0;
		// Without tab stops, or when admk() is false, the result is false.
		if (tabCount <= 0 || !paragraph.admk())
		{
			return result;
		}
		// This block runs only while pck() returns false, and it sets pcl(true) before storing a
		// limit through pcp.
		if (!formatter.pck())
		{
			formatter.pcl(true);
			// Walks back from the last tab past left-aligned tabs at position 0. For tabs [Left
			// 72, Left 0], index starts at 0, so the tab at 72 is used. If every tab is Left 0,
			// the loop stops at the first tab and 0 is used.
			Tab tab = paragraph.Format.TabsEx[tabCount - 1];
			int index = tabCount - 2;
			while (tab.Justification == TabJustification.Left && tab.Position == 0f && index >= 0)
			{
				tab = paragraph.Format.TabsEx[index];
				index--;
			}
			formatter.pcp(tab.Position);
		}
		FrameLayoutContext frame = ((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
		if (frame != null)
		{
			// Right edge of the text area in page coordinates: client width plus left margin.
			float pageRight = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
			if (frame.ks() + LayoutHelper.tlv().X >= section.PageSetup.ClientWidth)
			{
				// Values are rounded to two decimals before comparing, so tiny float differences
				// do not decide the test. A frame where both evc() and evd() are zero also passes.
				if (Math.Round(frame.km.evd(), 2) >= Math.Round(pageRight, 2) || (frame.km.evc() == 0 && frame.km.evd() == 0f))
				{
					if (formatter.pco() >= section.PageSetup.ClientWidth)
					{
						formatter.pcn(true);
					}
				}
			}
		}
		// pcm() decides whether the final comparison is made at all.
		if (!formatter.pcm())
		{
			return result;
		}
		RectangleF bounds = LayoutHelper.tlv();
		// True when the current X plus A_0 reaches the limit from pco(). For example, X 400 plus
		// width 60 against a limit of 450 gives true.
		if (bounds.X + A_0 >= formatter.pco())
		{
			result = true;
		}
		return result;
	}

	private bool CanFitSize(SizeF A_0)
	{
		bool result = false;
		// The picture to test: the owner itself, the picture held by an OLE object, or any other
		// document object.
		DocumentObject picture;
		if (Owner() is DocPicture)
		{
			picture = Owner() as DocPicture;
		}
		else if (Owner() is DocOleObject)
		{
			picture = (Owner() as DocOleObject).OlePicture;
		}
		else
		{
			picture = Owner() as DocumentObject;
		}
		// The size tests run only when the owj() flag is set, the owner is not text, and tlm() and
		// tll() are both non-zero.
		if (owj().__n5feceb66ffc86f38d952786c() && !(Owner() is TextRange) && !(Owner() is TextFragment) && LayoutHelper.tlm() != 0.0 && LayoutHelper.tll() != 0.0)
		{
			DocPicture docPicture = picture as DocPicture;
			if (docPicture != null && (docPicture.LayoutInCell || docPicture.TextWrappingStyle == TextWrappingStyle.Inline))
			{
				Paragraph paragraph = docPicture.OwnerParagraph;
				if (paragraph == null)
				{
					DocumentObject owner = docPicture.Owner;
					while (owner != null && !(owner is Paragraph))
					{
						owner = owner.Owner;
					}
					paragraph = owner as Paragraph;
				}
				if (A_0.Height > LayoutHelper.tlv().Height && paragraph != null && ((LayoutItem2)paragraph).__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() && !owj().__n4ec9599fc203d176a301536c())
				{
					result = true;
				}
				else if (owj().__n4ec9599fc203d176a301536c() && A_0.Height > LayoutHelper.tlv().Width)
				{
					result = true;
				}
				if (A_0.Height <= LayoutHelper.tlv().Height && A_0.Width > LayoutHelper.tlv().Width && !owj().__n4ec9599fc203d176a301536c())
				{
					result = true;
				}
				else if (owj().__n4ec9599fc203d176a301536c() && A_0.Height <= LayoutHelper.tlv().Width && A_0.Width > LayoutHelper.tlv().Height)
				{
					result = true;
				}
				// An inline picture that overflows only the current width, but fits its table cell
				// or the section's client width, is set back to false.
				if (docPicture.TextWrappingStyle == TextWrappingStyle.Inline)
				{
					DocumentObject container = FindContainerObject(picture);
					if (container is Table)
					{
						float cellWidth = docPicture.Owner.Owner is TableCell ? (docPicture.Owner.Owner as TableCell).LayoutWidth : 0f;
						if (A_0.Height <= LayoutHelper.tlv().Height && A_0.Width > LayoutHelper.tlv().Width && A_0.Width <= cellWidth)
						{
							result = false;
						}
					}
					else if (container is Section)
					{
						float clientWidth = (container as Section).PageSetup.ClientWidth;
						if (A_0.Height <= LayoutHelper.tlv().Height && A_0.Width > LayoutHelper.tlv().Width && A_0.Width <= clientWidth)
						{
							result = false;
						}
					}
				}
			}
			else if (!(picture is DocPicture))
			{
				// Non-picture objects that pass the outer conditions are reported true.
				result = true;
			}
		}
		TextRange textRange;
		if (Owner() is TextRange)
		{
			textRange = Owner() as TextRange;
		}
		else if (Owner() is TextFragment)
		{
			textRange = (Owner() as TextFragment).mku() as TextRange;
		}
		else
		{
			textRange = null;
		}
		// A single character comes either from the range's text or from the fragment's mkt()
		// string.
		bool singleCharacter = (textRange != null && textRange.Text.Length == 1) || (Owner() is TextFragment && (Owner() as TextFragment).mkt() != null && (Owner() as TextFragment).mkt().Length == 1);
		if (singleCharacter && textRange.OwnerParagraph != null)
		{
			if (textRange.OwnerParagraph.IsInCell)
			{
				float availableWidth = owl().ele(textRange);
				if (A_0.Width > availableWidth)
				{
					result = true;
				}
			}
			// For single-character text, CanFitParagraph can only turn the result true, never back
			// to false.
			if (CanFitParagraph(textRange))
			{
				result = true;
			}
		}
		if (Owner() is Symbol && (Owner() as Symbol).hg().IsInCell)
		{
			float symbolWidth = owl().ele(Owner() as DocumentObject);
			if (A_0.Width > symbolWidth)
			{
				result = true;
			}
		}
		return result;
	}

	private bool CanFitParagraph(ParagraphBase A_0)
	{
		float requiredWidth = 0f;
		float availableWidth = 0f;
		// With no owner paragraph, both widths stay 0 and the method returns false.
		if (A_0 != null && A_0.OwnerParagraph != null)
		{
			DocumentObject container = A_0;
			// Walks up to the nearest Section or Table. A Section uses the content area of
			// currentTableCell, and a Table uses the enclosing cell's layout width. If neither is
			// found, the available width stays 0.
			while (!(container is Section) && !(container is Table) && container.Owner != null)
			{
				container = container.Owner;
			}
			if (container is Section)
			{
				RectangleF contentArea = (currentTableCell as PageLayoutItem).GetContentArea();
				availableWidth = contentArea.Width;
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
					availableWidth = (cell as TableCell).LayoutWidth;
				}
			}
			BaseDocumentFormatter formatter = ((LayoutItem2)A_0.OwnerParagraph).__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
			// When paw() is true, ozz() is added to the ipa() value. The result is true only when
			// this exceeds the available width, for example 120 against 100.
			if (formatter.paw())
			{
				requiredWidth = (float)formatter.__ne29c9c180c6279b0b02abd6a().ipa() + formatter.ozz();
			}
			else
			{
				requiredWidth = (float)formatter.__ne29c9c180c6279b0b02abd6a().ipa();
			}
		}
		return requiredWidth > availableWidth;
	}
}
