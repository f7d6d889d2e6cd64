/*
 * Decides whether a text run at the end of a line has to be broken so that the following word
 * moves to the next line, and builds that split when it is needed. IsSplitChar measures the first
 * word of the next text range and checks whether the run plus that word leaves space below a small
 * rounding tolerance. It then picks one of several split strategies based on punctuation and on
 * the ColumnCollection.b marker strings. A successful split returns a LayoutBox3 for the head
 * piece, stores the tail in crx and sets crw to Splitted. Some branches also take already laid-out
 * children back off Rule.cso() and roll back Rule.jua() through Rule.jub. MeasureWordSize is the
 * width helper that several of these steps share.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class FloatingPictureLayout : TableLayoutBase
{
	/// <summary>
	/// Returns null whenever no split is made. The symbol path always returns null, and when the
	/// following word overflows it reports this only by setting crw to NotFitted.
	/// </summary>
	private LayoutBox3 IsSplitChar(IMeasurableShape shape, SizeF size, RectangleF bounds, float clientWidth)
	{
		// When CanPlaceTabStops accepts this width, nothing is split.
		if (CanPlaceTabStops(size.Width))
			return null;

		// For a symbol, the only check is whether the symbol plus the first word of the following
		// text range still fit in clientWidth.
		if (shape is Symbol)
		{
			Symbol symbol = shape as Symbol;
			TextRange fontRange = FindNextTextRange((IDocumentObject)symbol);

			if (fontRange == null)
				return null;

			string rangetext = fontRange.Text;

			if (rangetext.StartsWith(ColumnCollection.b("\x493", 10)))
				return null;

			// An empty following range, or one that starts with punctuation, is not checked.
			if (rangetext.Length <= 0 || PunctuationRules.IsPunctuation(rangetext[0]))
				return null;

			// Only the first word returned by WrapWords is measured, and its trailing spaces are
			// trimmed so they add no width.
			string[] strs = WrapWords(fontRange.Text);
			if (strs != null && strs.Length > 1)
				rangetext = strs[0].TrimEnd(' ');
			else
				rangetext = fontRange.Text.TrimEnd(' ');

			SizeF bodyWordSize = csn().nvg(fontRange, rangetext);
			// Words wider than 0.5 may overhang by up to 0.4, and narrower ones by up to 1. For
			// example, with clientWidth 100, size 60 and a word of 40.3, s is -0.3, which is above
			// -0.4, so the word still fits. A word of 40.5 gives -0.5 and sets NotFitted.
			float p = bodyWordSize.Width > 0.5 ? -0.4f : -1f;
			float s = (float)Math.Round(clientWidth - size.Width - bodyWordSize.Width, 1);
			if (s <= p)
				crw = LayoutState.NotFitted;
			return null;
		}

		// hasSplitted records whether pieces was filled in. A box is returned only when it is
		// true.
		bool hasSplitted = false;
		TextRange tr = null;
		// A TextPiece is resolved to its TextRange through wvi(), while trText keeps the piece's
		// own text from wvg().
		if (shape is TextRange)
			tr = shape as TextRange;
		else if (shape is TextPiece)
			tr = (shape as TextPiece).wvi() as TextRange;

		string trText = null;
		if (shape is TextRange)
			trText = (shape as TextRange).Text;
		else if (shape is TextPiece)
			trText = (shape as TextPiece).wvg();

		// ownerBox later limits how far right the head of a split run may reach.
		LayoutBox ownerBox = null;
		if (tr != null && tr.Owner is Paragraph)
			ownerBox = ((LayoutItem)tr.Owner).__n6b86b273ff34fce19d6b804e() as LayoutBox;

		if (!(clientWidth > 0f) || tr == null || tr.DocumentObjectType != DocumentObjectType.TextRange)
			return null;
		// Null text always stops here. Empty text continues only when TextToSplit is still
		// non-empty.
		if (string.IsNullOrEmpty(trText) && (trText == null || string.IsNullOrEmpty(tr.TextToSplit)))
			return null;

		// Without a following text range, there is no word that could be pushed to the next line.
		TextRange nextRange = FindNextTextRange((IDocumentObject)tr);
		if (nextRange == null)
			return null;

		string firstWord = string.Empty;
		bool inCell = false;
		float cellWidth = 0f;
		// sectionWidth starts as clientWidth and becomes the section's page client width when a
		// section is found. It is the limit for whether a moved word group fits on a fresh line
		// outside a table.
		float sectionWidth = clientWidth;
		Section section = tr.amu();
		if (section != null)
			sectionWidth = section.PageSetup.ClientWidth;

		string[] words = WrapWords(nextRange.Text);
		if (words != null && words.Length > 1)
			firstWord = words[0].TrimEnd(' ');
		else
			firstWord = nextRange.Text.TrimEnd(' ');
		SizeF firstWordSize = csn().nvg(nextRange, firstWord);

		// Inside a table cell, the usable width is the cell's layout width minus padding, plus a
		// negative first-line indent. For example, 200 - 10 + (-5) gives 185.
		if (tr.Owner != null && tr.Owner.Owner != null && tr.Owner.Owner is TableCell)
		{
			Paragraph paragraph = Rule.jud((DocumentObject)tr);
			LayoutItem paragraphItem = paragraph;
			// The two TrailingSpacer parts of the paragraph's layout are added together and
			// subtracted from cellWidth in both overflow checks below.
			float spacing = (float)(paragraphItem.__n6b86b273ff34fce19d6b804e().TrailingSpacer.qed()
				+ paragraphItem.__n6b86b273ff34fce19d6b804e().TrailingSpacer.qei());
			float firstLineIndent = paragraph.Format.FirstLineIndent < 0f ? paragraph.Format.FirstLineIndent : 0f;
			TableCell cell = tr.Owner.Owner as TableCell;
			float padding = cell.CellFormat.SamePaddingsAsTable
				? cell.OwnerRow.OwnerTable.TableFormat.Paddings.PaddingWidth
				: cell.CellFormat.Paddings.PaddingWidth;
			cellWidth = cell.LayoutWidth - padding + firstLineIndent;

			int startPos = 0;
			TextRange prevRange = FindPreviousTextRange((IDocumentObject)tr, ref startPos);
			// When the run has no marker, the widths of the preceding marker-free ranges are added
			// going backward to get the whole word group. If that group plus the next word exceeds
			// the cell width, no split is attempted.
			if (prevRange != null && !trText.Contains(ColumnCollection.b("", 10)))
			{
				float restTrWidth = size.Width;
				while (prevRange != null && prevRange.DocumentObjectType == DocumentObjectType.TextRange
					&& !prevRange.Text.Contains(ColumnCollection.b("", 10)))
				{
					restTrWidth += ((IMeasurableShape)prevRange).MeasureShape(csn()).Width;
					prevRange = prevRange.PreviousSibling as TextRange;
				}
				// A range that contains the marker adds only the text after its last marker.
				if (prevRange != null && prevRange.Text.Contains(ColumnCollection.b("", 10)))
				{
					string lastWord = prevRange.Text.Substring(prevRange.Text.LastIndexOf(ColumnCollection.b("", 10)) + 1);
					SizeF lastWordSize;
					// nqy() chooses which character-format measurement is used, in the same way as
					// in MeasureWordSize.
					if (csn().nqy())
						lastWordSize = csn().nvg(lastWord, csn().nvj(prevRange.CharacterFormat), (StringFormat)null);
					else
						lastWordSize = csn().nvg(lastWord, csn().nvc(prevRange.CharacterFormat), (StringFormat)null);
					restTrWidth += lastWordSize.Width;
				}
				if (restTrWidth + firstWordSize.Width > cellWidth - spacing)
					return null;
			}
			else if (shape is TextRange && prevRange == null && !trText.Contains(ColumnCollection.b("", 10))
				&& size.Width + firstWordSize.Width > cellWidth - spacing)
			{
				// When the run is the first text range of the cell paragraph, the same width test
				// uses only the run's own width.
				return null;
			}
			// inCell makes the later fit test compare against cellWidth instead of sectionWidth.
			inCell = true;
		}

		// The area spans the run plus the next word at the current position. A non-empty sgz()
		// from the returned wrap info can force a split below.
		RectangleF layoutRect = new RectangleF(bounds.Location, new SizeF(size.Width + firstWordSize.Width, size.Height));
		WrapInfo wrapInfo = csn().nrt().scl(layoutRect, (LayoutItem)tr);
		// With character-spacing compression, the compressed width of the run plus half of
		// nextRange.ls(false) is added to the space. This is done by moving bounds left and
		// widening bounds and clientWidth. The next range's compressed punctuation is then
		// cleared.
		if (section != null && section.PageSetup.CharacterSpacingControl != CharacterSpacingControl.DontCompress)
		{
			float compressedWidth = Rule.cso().MeasureCompressedWidth(tr, csn());
			Rule.cso().Position = Rule.cso().Children.Count;
			nextRange.lu(csn(), false);
			compressedWidth += nextRange.ls(false) / 2f;
			bounds.X -= compressedWidth;
			bounds.Width += compressedWidth;
			clientWidth += compressedWidth;
			if (nextRange.ft != null)
				((LayoutContainer2)nextRange.ft).Children.RemoveRange(0, ((LayoutContainer2)nextRange.ft).Children.Count);
			else
				nextRange.CompressedPunctuations.RemoveRange(0, nextRange.CompressedPunctuations.Count);
		}

		// The tolerance is the same as in the symbol path, with one-decimal rounding.
		float tolerance = firstWordSize.Width > 0.5 ? -0.4f : -1f;
		float restSpace = (float)Math.Round(clientWidth - size.Width - firstWordSize.Width, 1);
		bool endsWithPunctuation = firstWord.Length > 0 ? char.IsPunctuation(firstWord[firstWord.Length - 1]) : false;

		bool mustSplit = restSpace <= tolerance;
		// A split is forced when the overhang goes past the tolerance, or when the positive space
		// left is not wider than the sgz() area.
		if (!mustSplit && restSpace > 0f && !wrapInfo.sgz().IsEmpty && restSpace - wrapInfo.sgz().Width <= 0f)
			mustSplit = true;
		// A small overhang inside the tolerance is still split when the next word ends with
		// punctuation and OverflowPunc is off. For example, restSpace -0.2 with a word ending in a
		// comma goes on.
		if (!mustSplit && !(restSpace < 0f && restSpace > tolerance && endsWithPunctuation
			&& !nextRange.OwnerParagraph.Format.OverflowPunc))
			return null;

		bool matchesPrevious = false;
		ITextSource[] pieces = new ITextSource[2];
		// By default the head box is placed at the current bounds shifted by csl()'s
		// LeadingSpacer. The backtracking branches replace this with the bounds of the first child
		// they remove.
		RectangleF lineBounds = new RectangleF(
			new PointF((float)(bounds.X - csl().LeadingSpacer.qed()), (float)(bounds.Y - csl().LeadingSpacer.qeg())),
			new SizeF(0f, 0f));
		int prevStartPos = 0;
		TextRange previousRange = FindPreviousTextRange((IDocumentObject)tr, ref prevStartPos);
		string previousText = string.Empty;
		// A previous range that matches MatchesPattern keeps the run and the next word together.
		if (previousRange != null)
		{
			previousText = previousRange.Text;
			if (MatchesPattern(previousText))
				matchesPrevious = true;
		}

		// A run equal to the marker is split at most once in a row. The next call finds
		// HasBeenSplitted or a wrap area, resets the flag and returns null.
		if (trText == ColumnCollection.b("", 10) && (tr.HasBeenSplitted || !wrapInfo.sgz().IsEmpty))
		{
			tr.HasBeenSplitted = false;
			return null;
		}

		// An empty head and a marker tail move the whole marker run to the next line.
		if (trText == ColumnCollection.b("", 10) && firstWord != ColumnCollection.b("", 10)
			&& !firstWord.Contains(ColumnCollection.b("", 10)))
		{
			pieces[0] = new TextPiece((ITextShape)tr, string.Empty);
			pieces[1] = new TextPiece((ITextShape)tr, ColumnCollection.b("", 10));
			hasSplitted = true;
			tr.HasBeenSplitted = true;
		}
		else
		{
			// keepWithNext is true when the boundary involves the marker, an empty side, closing
			// punctuation followed by opening punctuation, a leading opening mark, nvj() holding
			// for either text, or a matching previous range.
			bool keepWithNext = trText.EndsWith(ColumnCollection.b("", 10))
				|| firstWord.StartsWith(ColumnCollection.b("", 10))
				|| trText.Length <= 0
				|| firstWord.Length <= 0
				|| (IsWordPunctuation(trText[trText.Length - 1])
					&& !PunctuationRules.IsOpeningPunctuation(trText[trText.Length - 1])
					&& PunctuationRules.IsOpeningPunctuation(firstWord[0]))
				|| (char.IsPunctuation(firstWord, 0) && PunctuationRules.IsOpeningPunctuation(firstWord[0]))
				|| csn().nvj(trText)
				|| csn().nvj(firstWord)
				|| matchesPrevious;

			// Here the run may be separated from the next word. The code below decides where the
			// run itself is cut.
			if (!keepWithNext)
			{
				Paragraph nextParagraph = nextRange.OwnerParagraph;
				// When the next word starts with punctuation, there is no split if that
				// punctuation is all that remains of the paragraph, or if both sides hold real
				// text and the run ends with word punctuation.
				if (nextParagraph != null && PunctuationRules.IsPunctuation(firstWord[0]))
				{
					string paragraphRest = nextParagraph.Text.Substring(nextRange.StartPos);
					if (paragraphRest.TrimEnd().Length == 1)
						return null;
					if (IsWordPunctuation(trText[trText.Length - 1]) && trText.Length > 1 && paragraphRest.Length > 1
						&& ContainsNonPunctuation(trText) && ContainsNonPunctuation(paragraphRest))
						return null;
				}

				if (!trText.Contains(ColumnCollection.b("", 10)) && trText.Length > 0 && ContainsNonPunctuation(trText)
					&& firstWord.Length > 1 && char.IsPunctuation(firstWord[0]) && ContainsNonPunctuation(firstWord)
					&& previousText.Length > 0 && char.IsPunctuation(previousText[previousText.Length - 1])
					&& ContainsNonPunctuation(previousText))
					return null;

				// The run is cut at its last space. The cut then moves one space further left for
				// as long as the head still gets a wrap area or passes ownerBox's right edge by
				// more than 0.005. For example, "aa bb cc" can become "aa " and "bb cc".
				if (trText.Contains(ColumnCollection.b("", 10)))
				{
					string text = trText;
					int spaceIndex = text.LastIndexOf(' ');
					string head = text.Substring(0, spaceIndex);

					layoutRect = new RectangleF(bounds.Location, MeasureWordSize(head, tr));
					wrapInfo = csn().nrt().scl(layoutRect, (LayoutItem)tr);
					while (!wrapInfo.sgz().IsEmpty)
					{
						spaceIndex = head.LastIndexOf(' ');
						if (spaceIndex <= 0)
							break;
						head = head.Substring(0, spaceIndex);
						layoutRect = new RectangleF(bounds.Location, MeasureWordSize(head, tr));
						wrapInfo = csn().nrt().scl(layoutRect, (LayoutItem)tr);
					}

					if (ownerBox != null)
					{
						while (FloatComparer.aayf(layoutRect.Right, (double)ownerBox.iqt().Right, 0.005) > 0)
						{
							spaceIndex = head.LastIndexOf(' ');
							if (spaceIndex <= 0)
								break;
							head = head.Substring(0, spaceIndex);
							layoutRect = new RectangleF(bounds.Location, MeasureWordSize(head, tr));
						}
					}

					// If the loop stopped at index -1, the head is empty and the whole run moves.
					pieces[0] = new TextPiece((ITextShape)tr, text.Substring(0, spaceIndex + 1));
					pieces[1] = new TextPiece((ITextShape)tr, text.Substring(spaceIndex + 1, text.Length - spaceIndex - 1).TrimStart());
					hasSplitted = true;
					if (trText == ColumnCollection.b("", 10))
						tr.HasBeenSplitted = true;
				}
				else
				{
					// The width of the word group is found by walking back over marker-free
					// ranges, counting them including tr, and then adding the trailing word of the
					// range that holds the marker.
					int rangeCount = 0;
					TextRange range = tr;
					float wordWidth = firstWordSize.Width;
					while (range != null && range.DocumentObjectType == DocumentObjectType.TextRange
						&& !range.Text.Contains(ColumnCollection.b("", 10)))
					{
						wordWidth += ((IMeasurableShape)range).MeasureShape(csn()).Width;
						rangeCount++;
						range = range.PreviousSibling as TextRange;
					}
					if (range != null && !range.Text.EndsWith(ColumnCollection.b("", 10)))
					{
						string lastWord = range.Text.Substring(range.Text.LastIndexOf(ColumnCollection.b("", 10)) + 1);
						wordWidth += MeasureWordSize(lastWord, range).Width;
					}

					// The group is moved only when it fits on an empty line and Rule.cso() has at
					// least rangeCount children.
					bool fitsOnNewLine = inCell ? wordWidth <= cellWidth : wordWidth <= sectionWidth;
					if (fitsOnNewLine && range != null && Rule.cso().Children.Count > 0
						&& rangeCount <= Rule.cso().Children.Count)
					{
						string rangeText = range.Text;
						// The child at Count - rangeCount is the first laid-out part of the group.
						// Its current text replaces range.Text when the lengths differ, because
						// that range may already have been split.
						LayoutItem container = Rule.cso().Children[Rule.cso().Children.Count - rangeCount].Container;
						if (container is TextRange && rangeText.Length != (container as TextRange).Text.Length)
							rangeText = (container as TextRange).Text;
						else if (container is TextPiece && rangeText.Length != (container as TextPiece).wvg().Length)
							rangeText = (container as TextPiece).wvg();

						if (Rule.jua() != rangeCount || rangeText.Contains(ColumnCollection.b("", 10)))
						{
							// Rolling back by rangeCount and taking that child's bounds places the
							// new head where the group began.
							Rule.jub(Rule.jua() - rangeCount);
							lineBounds = Rule.cso().Children[Rule.cso().Children.Count - rangeCount].Bounds;
							if (rangeText.Contains(ColumnCollection.b("", 10)))
							{
								int spaceIndex = rangeText.LastIndexOf(' ');
								pieces[0] = new TextPiece((ITextShape)range, rangeText.Substring(0, spaceIndex + 1));
								pieces[1] = new TextPiece((ITextShape)range,
									rangeText.Substring(spaceIndex + 1, rangeText.Length - spaceIndex - 1).TrimStart(' '));
							}
							else
							{
								// A new empty range with the same owner, font and size gives the
								// empty head the original's formatting. Without a document, the
								// range itself is used.
								TextRange emptyRange = range;
								if (tr.Document != null)
								{
									emptyRange = new TextRange((IDocument)tr.Document);
									emptyRange.ams(range.Owner);
									emptyRange.CharacterFormat.Font = range.CharacterFormat.Font;
									emptyRange.CharacterFormat.FontSize = range.CharacterFormat.FontSize;
								}
								pieces[0] = new TextPiece((ITextShape)emptyRange, string.Empty);
								pieces[1] = new TextPiece((ITextShape)range, rangeText.TrimStart());
							}
							hasSplitted = true;
							if (trText == ColumnCollection.b("", 10))
								tr.HasBeenSplitted = true;

							// The group's children are removed from the end, and
							// FitWidthToChildren then recomputes the line's width.
							for (int i = 0; i < rangeCount; i++)
								Rule.cso().Children.cxg(Rule.cso().Children.Count - 1);
							Rule.cso().FitWidthToChildren();
						}
					}
				}
			}
			else if (!trText.Contains(ColumnCollection.b("", 10)) && !MatchesPattern(trText)
				&& !trText.StartsWith(ColumnCollection.b("", 10)) && trText.Length > 0
				&& PunctuationRules.IsOpeningPunctuation(trText[trText.Length - 1]) && previousRange != null
				&& !previousText.EndsWith(ColumnCollection.b("", 10)) && !previousText.Contains(ColumnCollection.b("", 10))
				&& !matchesPrevious)
			{
				// The run ends with an opening mark, so that mark is moved with the next word.
				// rangeCount starts at 1 because tr is counted before the walk starts from
				// previousRange.
				int rangeCount = 1;
				TextRange range = previousRange;
				float wordWidth = firstWordSize.Width;
				while (range != null && range.DocumentObjectType == DocumentObjectType.TextRange
					&& !range.Text.Contains(ColumnCollection.b("", 10)))
				{
					wordWidth += ((IMeasurableShape)range).MeasureShape(csn()).Width;
					rangeCount++;
					range = range.PreviousSibling as TextRange;
				}
				if (range != null && !range.Text.EndsWith(ColumnCollection.b("", 10)))
				{
					string lastWord = range.Text.Substring(range.Text.LastIndexOf(ColumnCollection.b("", 10)) + 1);
					wordWidth += MeasureWordSize(lastWord, range).Width;
				}

				bool fitsOnNewLine = inCell ? wordWidth <= cellWidth : wordWidth <= sectionWidth;
				if (fitsOnNewLine && range != null && rangeCount <= Rule.cso().Children.Count)
				{
					string rangeText = range.Text;
					LayoutItem container = Rule.cso().Children[Rule.cso().Children.Count - rangeCount].Container;
					if (container is TextRange && rangeText.Length != (container as TextRange).Text.Length)
						rangeText = (container as TextRange).Text;
					else if (container is TextPiece && rangeText.Length != (container as TextPiece).wvg().Length)
						rangeText = (container as TextPiece).wvg();

					// Unlike the branch above, the group is moved only when its first child still
					// holds the whole range text.
					if (rangeText == range.Text)
					{
						Rule.jub(Rule.jua() - rangeCount);
						lineBounds = Rule.cso().Children[Rule.cso().Children.Count - rangeCount].Bounds;
						if (range.Text.Contains(ColumnCollection.b("", 10)))
						{
							int spaceIndex = rangeText.LastIndexOf(' ');
							pieces[0] = new TextPiece((ITextShape)range, rangeText.Substring(0, spaceIndex + 1));
							pieces[1] = new TextPiece((ITextShape)range,
								rangeText.Substring(spaceIndex + 1, rangeText.Length - spaceIndex - 1).TrimStart());
						}
						else
						{
							TextRange emptyRange = range;
							if (tr.Document != null)
							{
								emptyRange = new TextRange((IDocument)tr.Document);
								emptyRange.ams(range.Owner);
								emptyRange.CharacterFormat.Font = range.CharacterFormat.Font;
								emptyRange.CharacterFormat.FontSize = range.CharacterFormat.FontSize;
							}
							pieces[0] = new TextPiece((ITextShape)emptyRange, string.Empty);
							pieces[1] = new TextPiece((ITextShape)range, rangeText.TrimStart());
						}
						hasSplitted = true;
						if (trText == ColumnCollection.b("", 10))
							tr.HasBeenSplitted = true;

						for (int i = 0; i < rangeCount; i++)
							Rule.cso().Children.cxg(Rule.cso().Children.Count - 1);
						Rule.cso().FitWidthToChildren();
					}
				}
			}
			else if (nextRange.Text.Length > 1 && !nextRange.Text.Contains(ColumnCollection.b("", 10))
				&& !MatchesPattern(nextRange.Text) && !trText.Contains(ColumnCollection.b("", 10))
				&& !MatchesPattern(trText))
			{
				// The run is cut just after its last character that both punctuation tests accept.
				// For example, "ab,cd" gives breakIndex 3 before FindLineBreakIndex adds its
				// offset.
				int breakIndex = 0;
				for (int i = trText.Length - 1; i >= 0; i--)
				{
					char current = trText[i];
					if (char.IsPunctuation(current) && PunctuationRules.IsPunctuation(current))
					{
						breakIndex = i + 1;
						hasSplitted = true;
						break;
					}
				}

				if (hasSplitted)
				{
					breakIndex += PunctuationRules.FindLineBreakIndex(trText, breakIndex);
					// A cut that falls just after a leading opening mark would leave that mark
					// alone, so the whole run moves instead.
					if (breakIndex == 1 && PunctuationRules.IsOpeningPunctuation(tr.Text[0]))
					{
						pieces[0] = new TextPiece((ITextShape)tr, string.Empty);
						pieces[1] = new TextPiece((ITextShape)tr, trText.TrimStart());
					}
					else
					{
						pieces[0] = new TextPiece((ITextShape)tr, trText.Substring(0, breakIndex));
						pieces[1] = new TextPiece((ITextShape)tr, trText.Substring(breakIndex).TrimStart());
					}
					if (trText == ColumnCollection.b("", 10))
						tr.HasBeenSplitted = true;
				}
			}
			else if (!(shape is TextPiece) && tr.TextToSplit == ColumnCollection.b("", 10)
				&& !nextRange.Text.StartsWith(ColumnCollection.b("", 10)))
			{
				// A whole TextRange whose TextToSplit is the marker moves entirely, as in the
				// earlier marker case.
				pieces[0] = new TextPiece((ITextShape)tr, string.Empty);
				pieces[1] = new TextPiece((ITextShape)tr, ColumnCollection.b("", 10));
				hasSplitted = true;
				if (trText == ColumnCollection.b("", 10))
					tr.HasBeenSplitted = true;
			}
		}

		if (!hasSplitted)
			return null;

		// The head box is measured from pieces[0] and placed at lineBounds. The tail becomes crx,
		// and crw is set to Splitted.
		crz = new LayoutBox3((LayoutItem)pieces[0]);
		SizeF pieceSize = ((IMeasurableShape)pieces[0]).MeasureShape(csn());
		crz.Bounds = new RectangleF(lineBounds.Location, pieceSize);
		if (pieces[1] != null)
		{
			crx = pieces[1];
			crw = LayoutState.Splitted;
		}
		return crz;
	}

	/// <summary>
	/// Measures text as the split code needs it. When nqy() holds, the format goes through nvj();
	/// otherwise the format's Font is used, with no StringFormat.
	/// </summary>
	private SizeF MeasureWordSize(string text, TextRange range)
	{
		if (csn().nqy())
			return csn().nvg(text, csn().nvj(range.CharacterFormat), (StringFormat)null);
		return csn().nvg(text, range.CharacterFormat.Font, (StringFormat)null);
	}
}
