internal partial class BookmarkTextFitter : LayoutBase2 {

	/// <summary>
	/// Runs only when the state is Splitted and the carried element owv is a FieldWrapper whose
	/// text starts with a character etj accepts; it then pulls the end of the current line back so
	/// that it travels with that carried text.
	/// </summary>
	private void RemoveLastRun()
	{
		if (owu != LayoutState.Splitted || owv == null)
		{
			return;
		}
		string carriedText = (owv as FieldWrapper).mls();
		if (string.IsNullOrEmpty(carriedText) || !CharClassifier2.etj(carriedText[0]))
		{
			return;
		}
		// With no children on the line, owx is the only candidate, and it is split only when it
		// wraps text.
		if (adwf().oxm().iub().Count <= 0)
		{
			if (owx.iua() is FieldWrapper)
			{
				SplitTrailingWordRun(owx);
			}
			return;
		}
		// When owx's own text is empty, the node returned by iuq() on the line's children is
		// examined instead.
		LayoutNode node = string.IsNullOrEmpty((owx.iua() as FieldWrapper).mls())
			? adwf().oxm().iub().iuq()
			: owx;
		if (!(node.iua() is DocElement))
		{
			// Each trailing bookmark marker is removed, the line width is shrunk to its remaining
			// children and the position steps back one so the marker is laid out again; node is
			// then re-read from the shortened list.
			while (node.iua() is WelriTec.BookmarkEnd || node.iua() is WelriTec.BookmarkStart)
			{
				adwf().oxm().iub().iur(adwf().oxm().iub().Count - 1);
				adwf().oxm().ResizeWidthToChildren();
				BodyLayoutPass bookmarkPass = adwf();
				bookmarkPass.SetPosition(bookmarkPass.GetPosition() - 1);
				node = adwf().oxm().iub().iuq();
			}
			bool isInline = (node.iua() is WelriTec.Fields.DocPicture
					&& (node.iua() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
				|| (node.iua() is WelriTec.Fields.TextBox
					&& (node.iua() as WelriTec.Fields.TextBox).Format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline);
			// An inline picture or text box, or any non-DocElement item, moves whole to the next
			// line, but only if more than one child exists, so the line never ends up empty.
			if ((isInline || !(node.iua() is DocElement)) && adwf().oxm().iub().Count > 1)
			{
				adwf().oxm().iub().iur(adwf().oxm().iub().Count - 1);
				adwf().oxm().ResizeWidthToChildren();
				BodyLayoutPass pass = adwf();
				pass.SetPosition(pass.GetPosition() - 1);
				// The moved item replaces owv as the element carried forward.
				owv = node.iua();
				owu = LayoutState.Splitted;
				return;
			}
		}
		if (node.iua() is WelriTec.Fields.TextRange)
		{
			SplitRunIntoWords(node);
		}
		else if (node.iua() is FieldWrapper)
		{
			SplitTrailingWordRun(node);
		}
	}

	/// <summary>
	/// Splits a TextRange node into a head that stays and a tail that becomes the carried element
	/// owv.
	/// </summary>
	private void SplitRunIntoWords(LayoutNode A_0)
	{
		WelriTec.Fields.TextRange textRange = A_0.iua() as WelriTec.Fields.TextRange;
		string text = textRange.Text;
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		string[] words = text.Split(new char[1] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		DocElement[] parts;
		// Multi-word runs with CharacterCategory 0 split before the last word: "foo bar baz" gives
		// head "foo bar " and tail "baz", since LastIndexOf finds the last occurrence.
		if (words.Length > 1 && textRange.CharacterCategory == 0)
		{
			parts = new DocElement[2]
			{
				new FieldWrapper((ITextRenderer)textRange, text.Substring(0, text.LastIndexOf(words[words.Length - 1]))),
				new FieldWrapper((ITextRenderer)textRange, words[words.Length - 1])
			};
		}
		else
		{
			// Otherwise num counts back over trailing etj-accepted characters and digits; the tail
			// also takes the first character that stopped the loop, so "ab12" yields head "a" and
			// tail "b12" when etj rejects 'b'.
			int num = 1;
			while (num < text.Length
				&& (CharClassifier2.etj(text[text.Length - num]) || char.IsDigit(text[text.Length - num])))
			{
				num++;
			}
			// If the loop reached the start, the head would be empty, so the run is left unsplit.
			if (num == text.Length)
			{
				return;
			}
			parts = new DocElement[2]
			{
				new FieldWrapper((ITextRenderer)textRange, text.Substring(0, text.Length - num)),
				new FieldWrapper((ITextRenderer)textRange, text.Substring(text.Length - num))
			};
		}
		System.Drawing.RectangleF rectangleF = A_0.itw();
		System.Drawing.SizeF sizeF = parts[1].Measure(oxl());
		float width = sizeF.Width;
		adwf().oxm().iub().iur(adwf().oxm().iub().Count - 1, new LayoutNode((IHasIdentity)parts[0]));
		// The head keeps the old origin and height; its width is reduced by the tail's width as
		// measured with oxl().
		adwf().oxm().iub().iuu(adwf().oxm().iub().Count - 1).isl(new System.Drawing.RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - width, rectangleF.Height));
		BodyLayoutPass pass = adwf();
		pass.SetPosition(pass.GetPosition() - 1);
		owv = parts[1];
		owu = LayoutState.Splitted;
	}

	/// <summary>
	/// Splits a FieldWrapper node in place by the same rules, prepending the tail to owv's carried
	/// text.
	/// </summary>
	private void SplitTrailingWordRun(LayoutNode A_0)
	{
		FieldWrapper wrapper = A_0.iua() as FieldWrapper;
		string text = wrapper.mls();
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		System.Drawing.RectangleF rectangleF = A_0.itw();
		string[] array = text.Split(new char[1] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		string head;
		string tail;
		if (array.Length > 1 && (wrapper.mlt() as WelriTec.Fields.TextRange).CharacterCategory == 0)
		{
			head = text.Substring(0, text.LastIndexOf(array[array.Length - 1]));
			tail = array[array.Length - 1];
		}
		else
		{
			int num = 1;
			while (num < text.Length
				&& (CharClassifier2.etj(text[text.Length - num]) || char.IsDigit(text[text.Length - num])))
			{
				num++;
			}
			if (num == text.Length)
			{
				// If every character matched, num becomes 0, so the whole text stays and the tail
				// is empty.
				num = 0;
			}
			head = text.Substring(0, text.Length - num);
			tail = text.Substring(text.Length - num);
		}
		wrapper.mls(head);
		float width = rectangleF.Width;
		System.Drawing.SizeF sizeF = wrapper.Measure(oxl());
		// width2 is the width given up: a 100-wide node whose head measures 60 gives 40, leaving
		// the node 60 wide.
		float width2 = width - sizeF.Width;
		A_0.isl(new System.Drawing.RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - width2, rectangleF.Height));
		owv = new FieldWrapper(wrapper.mlt(), string.Concat(tail, (owv as FieldWrapper).mls()));
		owu = LayoutState.Splitted;
	}

	/// <summary>
	/// Recurses from a cell's table up through its owning row and table; true at the first table
	/// flagged IsTextBox, false at one not in a cell.
	/// </summary>
	private bool IsNestedInTextBox(WelriTec.Table A_0)
	{
		if (A_0.IsTextBox)
		{
			return true;
		}
		if (!A_0.IsInCell)
		{
			return false;
		}
		return IsNestedInTextBox((A_0.Owner as WelriTec.TableCell).OwnerRow.OwnerTable);
	}

	private WelriTec.Section FindOwnerSection(WelriTec.DocumentObject A_0)
	{
		// The search starts at the owner, so a Section passed in is not returned; null when no
		// ancestor is a Section.
		WelriTec.DocumentObject owner = A_0.Owner;
		while (owner != null)
		{
			if (owner is WelriTec.Section)
			{
				return owner as WelriTec.Section;
			}
			owner = owner.Owner;
		}
		return null;
	}

	/// <summary>
	/// A FieldWrapper is unwrapped to its TextRange; a range without OwnerParagraph falls back to
	/// OwnerEmptyParagraph.
	/// </summary>
	private WelriTec.Documents.Paragraph FindParagraph(IMeasurable A_0)
	{
		WelriTec.Fields.TextRange textRange = null;
		if (A_0 is WelriTec.Fields.TextRange)
		{
			textRange = A_0 as WelriTec.Fields.TextRange;
		}
		else if (A_0 is FieldWrapper && (A_0 as FieldWrapper).mlt() is WelriTec.Fields.TextRange)
		{
			textRange = (A_0 as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
		}
		if (textRange != null)
		{
			if (textRange.OwnerParagraph != null)
			{
				return textRange.OwnerParagraph;
			}
			return textRange.OwnerEmptyParagraph;
		}
		if (A_0 is WelriTec.Fields.ParagraphBase)
		{
			return (A_0 as WelriTec.Fields.ParagraphBase).OwnerParagraph;
		}
		return null;
	}

	private bool ContainsPunctuation(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			return false;
		}
		// True only when every character is punctuation: "?!" is true, "a!" false.
		for (int num = 0; num < A_0.Length; num++)
		{
			char c = A_0[num];
			if (!char.IsPunctuation(c))
			{
				return false;
			}
		}
		return true;
	}

	private WelriTec.Fields.TextRange FindNextTextRange(WelriTec.Interface.IDocumentObject A_0)
	{
		// Stops at a Break; the final NextSibling is then the Break or null, and the cast yields
		// null.
		while (A_0 != null && A_0.NextSibling != null
			&& A_0.NextSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Break)
		{
			if (A_0.NextSibling is WelriTec.Fields.TextRange
				&& (A_0.NextSibling as WelriTec.Fields.TextRange).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
			{
				break;
			}
			A_0 = A_0.NextSibling;
		}
		if (A_0 != null)
		{
			return A_0.NextSibling as WelriTec.Fields.TextRange;
		}
		return null;
	}

	private WelriTec.Fields.TextRange FindPreviousTextRange(WelriTec.Interface.IDocumentObject A_0, ref int A_1)
	{
		while (A_0 != null && A_0.PreviousSibling != null
			&& A_0.PreviousSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Break)
		{
			if (A_0.PreviousSibling is WelriTec.Fields.TextRange
				&& (A_0.PreviousSibling as WelriTec.Fields.TextRange).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
			{
				break;
			}
			A_0 = A_0.PreviousSibling;
			// A_1 grows by the number of siblings stepped over: with the match two back, it grows
			// by one.
			A_1 = A_1 + 1;
		}
		if (A_0 != null)
		{
			return A_0.PreviousSibling as WelriTec.Fields.TextRange;
		}
		return null;
	}
}
