/*
 * Moves trailing text back out of the last laid-out item when a split leaves a remainder in ovv
 * whose first character passes CharClassifier.esu, so that this text travels with the remainder
 * instead of ending the current line. EditSelection picks the item, dropping trailing bookmark
 * entries or handing a whole inline item over as the remainder, then calls SplitWordSuffix or
 * SplitTrailingPunctuation. Both rewrite ovv, set ovu to Splitted and shrink the kept item's
 * bounds by measuring text through owl(). The remaining helpers walk owners and siblings of
 * document objects.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Drawing;
using RectangleF = System.Drawing.RectangleF;
using TextRange = WelriTec.Fields.TextRange;

internal partial class FloatingPictureLayout : LayoutBase2
{
	private void EditSelection()
	{
		// Only acts on a pending split whose remainder is a non-empty TextFragment starting with
		// an esu character; every other state leaves the layout as it is.
		if (this.ovu != LayoutStatus.Splitted || this.ovv == null)
		{
			return;
		}
		if (string.IsNullOrEmpty((this.ovv as TextFragment).mkt()))
		{
			return;
		}
		if (!CharClassifier.esu((this.ovv as TextFragment).mkt()[0]))
		{
			return;
		}
		// With no entries in the itl() list, only ovx itself can give up text.
		if (this.Context().owm().itl().Count <= 0)
		{
			if (this.ovx.itk() is TextFragment)
			{
				this.SplitTrailingPunctuation(this.ovx);
			}
			return;
		}
		LayoutItem item;
		// An empty fragment in ovx has nothing to give, so the item from iua() on the list is used
		// instead.
		if (this.ovx.itk() is TextFragment && string.IsNullOrEmpty((this.ovx.itk() as TextFragment).mkt()))
		{
			item = this.Context().owm().itl().iua();
		}
		else
		{
			item = this.ovx;
		}
		if (!(item.itk() is DocumentElement2))
		{
			// Bookmark markers take no text, so each one is removed from the list, and after each
			// removal iss() runs and oxj() is lowered by one through oxk so the count stays in
			// step; an emptied list ends the method.
			while (item.itk() is BookmarkEnd || item.itk() is BookmarkStart)
			{
				this.Context().owm().itl().iub(this.Context().owm().itl().Count - 1);
				this.Context().owm().iss();
				ColumnBalancer balancer = this.Context();
				balancer.oxk(balancer.oxj() - 1);
				if (this.Context().owm().itl().Count <= 0)
				{
					return;
				}
				item = this.Context().owm().itl().iua();
			}
			bool isInline = (item.itk() is DocPicture && (item.itk() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
				|| (item.itk() is WelriTec.Fields.TextBox && (item.itk() as WelriTec.Fields.TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline);
			// An inline picture or text box, or any item that is not a DocumentElement2, cannot be
			// cut, so when more than one entry remains it is removed whole and becomes the new
			// remainder.
			if ((isInline || !(item.itk() is DocumentElement2)) && this.Context().owm().itl().Count > 1)
			{
				this.Context().owm().itl().iub(this.Context().owm().itl().Count - 1);
				this.Context().owm().iss();
				ColumnBalancer balancer = this.Context();
				balancer.oxk(balancer.oxj() - 1);
				this.ovv = item.itk();
				this.ovu = LayoutStatus.Splitted;
				return;
			}
		}
		if (item.itk() is TextRange)
		{
			this.SplitWordSuffix(item);
		}
		else if (item.itk() is TextFragment)
		{
			this.SplitTrailingPunctuation(item);
		}
	}

	private void SplitWordSuffix(LayoutItem item)
	{
		string text = (item.itk() as TextRange).Text;
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		char[] separator = new char[]
		{
			' '
		};
		string[] words = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
		DocumentElement2[] parts;
		// For ASCII text with several words the last word is moved, e.g. "foo bar" gives
		// LastIndexOf("bar") = 4, so parts are "foo " and "bar".
		if (words.Length > 1 && (item.itk() as TextRange).CharacterCategory == CharacterCategory.Ascii)
		{
			string lastWord = words[words.Length - 1];
			parts = new DocumentElement2[]
			{
				new TextFragment((DocumentSource)(item.itk() as TextRange), text.Substring(0, text.LastIndexOf(lastWord))),
				new TextFragment((DocumentSource)(item.itk() as TextRange), lastWord)
			};
		}
		else
		{
			int count = 1;
			// Counts backwards while characters pass esu or are digits; if the count reaches the
			// full length it is reset to 0, so the kept part is the whole text and the moved part
			// is empty.
			while (count < text.Length && (CharClassifier.esu(text[text.Length - count]) || char.IsDigit(text[text.Length - count])))
			{
				count++;
			}
			if (count == text.Length)
			{
				count = 0;
			}
			parts = new DocumentElement2[]
			{
				new TextFragment((DocumentSource)(item.itk() as TextRange), text.Substring(0, text.Length - count)),
				new TextFragment((DocumentSource)(item.itk() as TextRange), text.Substring(text.Length - count))
			};
		}
		RectangleF bounds = item.itg();
		// The moved part is measured with owl(), and its width is taken off the original bounds of
		// the replacement entry.
		SizeF sizeF = parts[1].__nd4735e3a265e16eee03f5971(owl());
		float width = sizeF.Width;
		// The last list entry is replaced by the kept part, and oxj() is lowered by one; parts[1]
		// alone becomes ovv.
		this.Context().owm().itl().iub(this.Context().owm().itl().Count - 1, new LayoutItem((LayoutItem2)parts[0]));
		this.Context().owm().itl().iue(this.Context().owm().itl().Count - 1).irv(new RectangleF(bounds.X, bounds.Y, bounds.Width - width, bounds.Height));
		ColumnBalancer balancer = this.Context();
		balancer.oxk(balancer.oxj() - 1);
		this.ovv = parts[1];
		this.ovu = LayoutStatus.Splitted;
	}

	private void SplitTrailingPunctuation(LayoutItem item)
	{
		TextFragment fragment = item.itk() as TextFragment;
		string text = fragment.mkt();
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		RectangleF clipBounds = item.itg();
		char[] separator = new char[]
		{
			' '
		};
		string[] words = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length > 1 && (fragment.mku() as TextRange).CharacterCategory == CharacterCategory.Ascii)
		{
			string lastWord = words[words.Length - 1];
			// Unlike SplitWordSuffix, the fragment is shortened in place and the moved text is put
			// in front of the existing remainder text.
			fragment.mkt(text.Substring(0, text.LastIndexOf(lastWord)));
			float width = clipBounds.Width;
			SizeF sizeF = fragment.__nd4735e3a265e16eee03f5971(owl());
			// trimmed is old width minus measured width, so the new width equals the measured
			// width, e.g. 50 and 30 give trimmed 20 and width 30.
			float trimmed = width - sizeF.Width;
			item.irv(new RectangleF(clipBounds.X, clipBounds.Y, clipBounds.Width - trimmed, clipBounds.Height));
			this.ovv = new TextFragment(fragment.mku(), lastWord + (this.ovv as TextFragment).mkt());
		}
		else
		{
			int count = 1;
			while (count < text.Length && (CharClassifier.esu(text[text.Length - count]) || char.IsDigit(text[text.Length - count])))
			{
				count++;
			}
			if (count == text.Length)
			{
				count = 0;
			}
			fragment.mkt(text.Substring(0, text.Length - count));
			float width = clipBounds.Width;
			SizeF sizeF = fragment.__nd4735e3a265e16eee03f5971(owl());
			float trimmed = width - sizeF.Width;
			item.irv(new RectangleF(clipBounds.X, clipBounds.Y, clipBounds.Width - trimmed, clipBounds.Height));
			this.ovv = new TextFragment(fragment.mku(), text.Substring(text.Length - count) + (this.ovv as TextFragment).mkt());
		}
		this.ovu = LayoutStatus.Splitted;
	}

	private bool IsNestedInTextBox(WelriTec.Table table)
	{
		// Climbs from a cell's table to the table owning that cell's row until a text box table is
		// found or a table is not in a cell.
		if (table.IsTextBox)
		{
			return true;
		}
		if (table.IsInCell)
		{
			return this.IsNestedInTextBox((table.Owner as WelriTec.TableCell).OwnerRow.OwnerTable);
		}
		return false;
	}

	private WelriTec.Section FindOwningSection(WelriTec.DocumentObject obj)
	{
		// The search starts at the owner, so obj itself is never returned; null when no owner is a
		// Section.
		WelriTec.DocumentObject documentObject = obj.Owner;
		while (documentObject != null)
		{
			if (documentObject is WelriTec.Section)
			{
				return documentObject as WelriTec.Section;
			}
			documentObject = documentObject.Owner;
		}
		return null;
	}

	private Paragraph FindOwningParagraph(Document2 element)
	{
		TextRange textRange;
		// A TextFragment counts only when its mku() is a TextRange; OwnerEmptyParagraph is the
		// fallback when OwnerParagraph is null.
		if (element is TextRange)
		{
			textRange = element as TextRange;
		}
		else if (element is TextFragment && (element as TextFragment).mku() is TextRange)
		{
			textRange = (element as TextFragment).mku() as TextRange;
		}
		else
		{
			if (element is ParagraphBase)
			{
				return (element as ParagraphBase).OwnerParagraph;
			}
			return null;
		}
		if (textRange.OwnerParagraph != null)
		{
			return textRange.OwnerParagraph;
		}
		return textRange.OwnerEmptyParagraph;
	}

	private bool IsAllPunctuation(string text)
	{
		// Null or empty text gives false, not true.
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		for (int i = 0; i < text.Length; i++)
		{
			if (!char.IsPunctuation(text[i]))
			{
				return false;
			}
		}
		return true;
	}

	private TextRange GetNextTextRange(IDocumentObject obj)
	{
		// Stops at the end of the siblings or before a Break; only a sibling whose
		// DocumentObjectType is TextRange ends the search early.
		while (obj != null && obj.NextSibling != null && obj.NextSibling.DocumentObjectType != DocumentObjectType.Break)
		{
			if (obj.NextSibling is TextRange && (obj.NextSibling as TextRange).DocumentObjectType == DocumentObjectType.TextRange)
			{
				break;
			}
			obj = obj.NextSibling;
		}
		if (obj == null)
		{
			return null;
		}
		return obj.NextSibling as TextRange;
	}

	private TextRange GetPreviousTextRange(IDocumentObject obj, ref int skipped)
	{
		while (obj != null && obj.PreviousSibling != null && obj.PreviousSibling.DocumentObjectType != DocumentObjectType.Break)
		{
			if (obj.PreviousSibling is TextRange && (obj.PreviousSibling as TextRange).DocumentObjectType == DocumentObjectType.TextRange)
			{
				break;
			}
			obj = obj.PreviousSibling;
			// skipped grows by one for each sibling passed, and keeps whatever value the caller
			// passed in.
			skipped++;
		}
		if (obj == null)
		{
			return null;
		}
		return obj.PreviousSibling as TextRange;
	}
}
