/*
 * Lays out one inline item into the given bounds and decides whether it fits on the current line.
 * It measures the owner item, gives column breaks the full remaining height, makes room for
 * floating objects and tries splitting a text run first. A chain of fit tests then runs, with
 * exceptions for page fields, lone cell paragraphs, framed tables, trailing punctuation and
 * trailing spaces. Fitted items go through FitFragment or DoLayout, or get the Fitted or Breaked
 * state in eib. Unfitted items may wrap beside a shape; otherwise they are marked NotFitted, with
 * eik noting a height overflow. The resulting element in eie is then flagged for following line
 * breaks, pictures past the page width and column breaks.
 */
using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class DocumentLayoutHelper : LayoutBase
{
	/// <summary>
	/// Returns the element left in eie, which can be null; callers read eib and eik for the fit
	/// outcome.
	/// </summary>
	public override LayoutElement Layout(RectangleF bounds)
	{
		// The same key is passed to every ClipboardData.b call below.
		int stringKey = 19;
		ejc(bounds);
		float width = bounds.Width;
		LayoutItem owner = GetOwner();
		SizeF size = owner.Measure(eiq());

		// A column break is measured as zero wide and as tall as the remaining bounds, so it uses
		// up the rest of the column; the owning section is flagged when found.
		if (owner is Break && (owner as Break).BreakType == BreakType.ColumnBreak)
		{
			size = new SizeF(0f, bounds.Height);
			Section section = FindOwnerSection(owner as Break);
			if (section != null)
			{
				section.IsColumnsBreak = true;
			}
		}

		// The bounds are passed by ref and may change here, so every later test uses the adjusted
		// area; width above keeps the value from before the change.
		AdjustBoundsForFloats(owner, size, ref bounds);
		// A non-null result from SplitTextToFit is stored in eie and returned before any fit test
		// runs.
		if (GetOwner() is TextRange)
		{
			eie = SplitTextToFit(bounds, size);
			if (eie != null)
			{
				return eie;
			}
		}

		// textRange is the run behind the owner: the owner itself, or a segment's Source.
		TextRange textRange = null;
		if (GetOwner() is TextRange)
		{
			textRange = GetOwner() as TextRange;
		}
		else if (GetOwner() is TextSegment && (GetOwner() as TextSegment).Source is TextRange)
		{
			textRange = (GetOwner() as TextSegment).Source as TextRange;
		}

		TabLayout tabs = ((IIndexable)owner).GetLayoutInfo() as TabLayout;
		if (tabs != null)
		{
			if (textRange != null)
			{
				Paragraph paragraph = null;
				if (textRange.OwnerParagraph != null)
				{
					paragraph = textRange.OwnerParagraph;
				}
				else if (textRange.OwnerEmptyParagraph != null)
				{
					paragraph = textRange.OwnerEmptyParagraph;
				}
				// Tabs are reloaded only for framed paragraphs, and only when cde returns
				// something other than float.MinValue.
				if (paragraph != null && paragraph.Format.IsFrame && (paragraph.aec as CellContentMetrics).cde() != float.MinValue)
				{
					tabs.LoadParagraphTabs(paragraph, (paragraph.aec as CellContentMetrics).cde(), tabs);
				}
			}
			AdjustBoundsAndSize(ref bounds, ref size);
			if ((eij as SectionLayouter).HasOverflow || (eij as SectionLayouter).IsFloating)
			{
				(owner as TextRange).Text = ClipboardData.b("", stringKey);
			}
		}

		if (eio().__n5feceb66ffc86f38d952786c() && eii.hut() != 0d)
		{
			eii.hus();
		}

		// rightEdge is where the item would end if placed at bounds.X; it is compared with the
		// current tab stop below.
		float rightEdge = bounds.X + size.Width;
		SizeF fitSize = size;
		if (textRange != null)
		{
			string ownerText;
			if (GetOwner() is TextRange)
			{
				ownerText = (GetOwner() as TextRange).Text;
			}
			else
			{
				ownerText = (GetOwner() as TextSegment).Text;
			}
			Paragraph ownerParagraph = textRange.OwnerParagraph;
			// The paragraph's cdr value is added only when the owner is the whole run from
			// position 0. With a width of 40 and a cdr of 12, the width test uses 52.
			if (textRange.StartPos == 0 && !string.IsNullOrEmpty(ownerText) && ownerText == textRange.Text && ownerParagraph != null)
			{
				Paragraph.k paragraphInfo = ((IIndexable)ownerParagraph).GetLayoutInfo() as Paragraph.k;
				fitSize.Width += paragraphInfo.cdr();
			}
		}

		// The first branch that holds decides. With a width of 30 and a height of 10 against an
		// hva of 50 by 12, the second branch fits the item even when exceedsWidth is true.
		bool exceedsWidth = ExceedsAvailableWidth(fitSize);
		bool isFitted;
		if (!exceedsWidth || (tabs != null && rightEdge <= tabs.CurrentTab.ejw() && size.Height <= eii.hva().Height))
		{
			isFitted = true;
		}
		else if (size.Width < eii.hva().Width && size.Height <= eii.hva().Height)
		{
			isFitted = true;
		}
		else if (owner is Symbol && size.Width < eii.hva().Width)
		{
			isFitted = size.Height <= eii.hva().Height;
		}
		else
		{
			isFitted = false;
		}

		// When hvb has no width left, page and page-count fields, runs just before them, and runs
		// between a field-end mark and a mark of the default type are forced to fit.
		if (eii.hvb().Width <= 0f && !isFitted)
		{
			object item = owner;
			if (item is TextRange
				&& (item as TextRange).NextSibling is Field
				&& ((item as TextRange).NextSibling as Field).DocumentObjectType == DocumentObjectType.Field
				&& (((item as TextRange).NextSibling as Field).Type == FieldType.FieldPage || ((item as TextRange).NextSibling as Field).Type == FieldType.FieldNumPages))
			{
				isFitted = true;
			}
			else if (item is Field
				&& (item as Field).DocumentObjectType == DocumentObjectType.Field
				&& ((item as Field).Type == FieldType.FieldPage || (item as Field).Type == FieldType.FieldNumPages))
			{
				isFitted = true;
			}
			else if (item is TextRange
				&& (item as TextRange).NextSibling is FieldMark
				&& ((item as TextRange).NextSibling as FieldMark).Type == FieldMarkType.FieldEnd
				&& (item as TextRange).PreviousSibling is FieldMark
				&& ((item as TextRange).PreviousSibling as FieldMark).Type == default(FieldMarkType))
			{
				isFitted = true;
			}
		}

		if (!isFitted && owner is TextRange)
		{
			// A run in an empty cell paragraph fits when its text body holds at most one item and
			// any height is left.
			Paragraph emptyParagraph = (owner as TextRange).OwnerEmptyParagraph;
			if (emptyParagraph != null && emptyParagraph.IsInCell && bounds.Height > 0f
				&& emptyParagraph.OwnerTextBody != null && emptyParagraph.OwnerTextBody.Items.Count <= 1)
			{
				isFitted = true;
			}
		}

		// When under 1 unit of height is left, a run whose paragraph is in a cell fits if the
		// table three owners up has IsFrame set.
		if (!isFitted && bounds.Height < 1f)
		{
			Paragraph cellParagraph = null;
			if (owner is TextRange || (owner is TextSegment && (owner as TextSegment).Source() is TextRange))
			{
				TextRange range;
				if (owner is TextRange)
				{
					range = owner as TextRange;
				}
				else
				{
					range = (owner as TextSegment).Source() as TextRange;
				}
				if (range.OwnerParagraph != null)
				{
					cellParagraph = range.OwnerParagraph;
				}
				else if (range.OwnerEmptyParagraph != null)
				{
					cellParagraph = range.OwnerEmptyParagraph;
				}
			}
			if (cellParagraph != null && cellParagraph.IsInCell && (cellParagraph.Owner.Owner.Owner as Table).IsFrame)
			{
				isFitted = true;
			}
		}

		if (!isFitted && owner is TextRange)
		{
			string rangeText = (owner as TextRange).Text;
			// A single non-opening punctuation character fits as it is. For a longer run such as
			// "end.", only "end" is measured, and the run fits when that fits the bounds and the
			// paragraph allows OverflowPunc.
			if (rangeText.Length == 1 && PunctuationRules.IsPunctuation(rangeText[0]) && !PunctuationRules.IsOpeningPunctuation(rangeText[0]))
			{
				isFitted = true;
			}
			else if (rangeText.Length > 1 && PunctuationRules.IsPunctuation(rangeText[rangeText.Length - 1]) && !PunctuationRules.IsOpeningPunctuation(rangeText[rangeText.Length - 1]))
			{
				SizeF trimmedSize = eiq().MeasureText(owner as TextRange, rangeText.Substring(0, rangeText.Length - 1));
				Paragraph punctuationParagraph = (owner as TextRange).OwnerParagraph;
				if (trimmedSize.Width <= bounds.Width && trimmedSize.Height <= bounds.Height
					&& punctuationParagraph != null && punctuationParagraph.Format.OverflowPunc)
				{
					isFitted = true;
				}
			}
		}

		if (!isFitted && (owner is TextRange || owner is TextSegment))
		{
			string segmentText;
			if (owner is TextRange)
			{
				segmentText = (owner as TextRange).Text;
			}
			else if (owner is TextSegment)
			{
				segmentText = (owner as TextSegment).Text();
			}
			else
			{
				segmentText = null;
			}

			TextRange segmentRange;
			if (owner is TextRange)
			{
				segmentRange = owner as TextRange;
			}
			else if (owner is TextSegment)
			{
				segmentRange = (owner as TextSegment).Source() as TextRange;
			}
			else
			{
				segmentRange = null;
			}

			if (!string.IsNullOrEmpty(segmentText) && !segmentText.Contains(ClipboardData.b("", stringKey))
				&& segmentRange != null && segmentRange.OwnerEmptyParagraph == null)
			{
				// Trailing spaces are dropped before measuring, so "word   " is tested as "word".
				// An all-space run trims to length 0 and fits when its measured height fits.
				segmentText = segmentText.TrimEnd(new char[] { ' ' });
				SizeF textSize = eiq().MeasureText(segmentRange, segmentText);
				bool canFit;
				if (segmentText.Length > 0 && bounds.Width > 0f && bounds.Height > 0f
					&& textSize.Width <= bounds.Width && textSize.Height <= bounds.Height)
				{
					canFit = true;
				}
				else
				{
					canFit = segmentText.Length == 0 && bounds.Height > 0f && textSize.Height <= bounds.Height;
				}
				if (canFit && !segmentText.Contains(ClipboardData.b("", stringKey)) && !segmentText.Contains(ClipboardData.b("", stringKey)))
				{
					isFitted = true;
				}
			}
		}

		// A merge field containing this value loses its fit again if it overshoots hva by more
		// than 1. A width of 52 against 50 does this.
		if (isFitted && owner is MergeField && (owner as MergeField).Text.Contains(ClipboardData.b("", stringKey)))
		{
			if (size.Width - eii.hva().Width > 1f || size.Height - eii.hva().Height > 1f)
			{
				isFitted = false;
			}
		}

		if (isFitted)
		{
			// A non-null result from FitFragment ends the method at once.
			LayoutElement fragment = FitFragment(GetOwner(), size, bounds, eii.hvb().Width);
			if (fragment != null)
			{
				return fragment;
			}

			LayoutFloatingPicture(size, (IIndexable)owner);
			string pictureText;
			if (owner is TextRange)
			{
				pictureText = (owner as TextRange).Text;
			}
			else if (owner is TextSegment)
			{
				pictureText = (owner as TextSegment).Text();
			}
			else
			{
				pictureText = null;
			}
			Spire.CompoundFile.Doc.ShapeRegion geometry = eiq().GetActiveItem().vjr(eie.sli(), eie.skh());

			// The item is laid out as a block only when it is text beside a non-empty region whose
			// wrap style is not the default, Behind or InFrontOfText. Text made of exactly one
			// character that contains the value is excluded.
			bool layoutAsBlock = (eie.skh() is TextRange || eie.skh() is TextSegment)
				&& !geometry.GetBounds().IsEmpty
				&& geometry.GetStyle().icn() != default(TextWrappingStyle)
				&& geometry.GetStyle().icn() != TextWrappingStyle.Behind
				&& geometry.GetStyle().icn() != TextWrappingStyle.InFrontOfText
				&& pictureText != null
				&& (!pictureText.Contains(ClipboardData.b("", stringKey)) || pictureText.Length != 1);

			if (!layoutAsBlock)
			{
				CellContentMetrics metrics = eio() as CellContentMetrics;
				bool isBreakable;
				if (metrics != null)
				{
					isBreakable = metrics.cck();
				}
				else
				{
					isBreakable = false;
				}
				// The state becomes Breaked only when the cell metrics report cck and eio's second
				// check is false; otherwise it is Fitted.
				if (isBreakable && !eio().__n7902699be42c8a8e46fbbb45())
				{
					eib = LayoutState.Breaked;
				}
				else
				{
					eib = LayoutState.Fitted;
				}
			}
			else
			{
				BlockLayout block = GetOwner() as BlockLayout;
				// The height has to fit, be within 0.5 of hva, or CanExceedHeight has to allow
				// more.
				if (block != null
					&& (size.Height <= eii.hva().Height || Math.Abs(eii.hva().Height - size.Height) <= 0.5 || CanExceedHeight()))
				{
					DoLayout(block, eii.hvb().Width);
					RectangleF layoutBounds = eie.sli();
					// The element's bottom is clipped to the region's bottom. For a top of 100, a
					// height of 30 and a region bottom of 120, the height becomes 20.
					if (layoutBounds.Bottom > geometry.GetBounds().Bottom)
					{
						float height = layoutBounds.Height - (layoutBounds.Bottom - geometry.GetBounds().Bottom);
						eie.skf(new RectangleF(layoutBounds.Location, new SizeF(layoutBounds.Width, height)));
					}
				}
				else
				{
					eib = LayoutState.NotFitted;
					// eik records whether height, not width, caused the NotFitted state.
					eik = size.Height > eii.hva().Height;
				}
			}
		}
		else
		{
			IDocumentObject previous = null;
			if (GetOwner() is TextRange && (GetOwner() as TextRange).PreviousSibling != null)
			{
				previous = (GetOwner() as TextRange).PreviousSibling;
			}
			string previousText;
			if (previous is TextRange)
			{
				previousText = (previous as TextRange).Text;
			}
			else
			{
				previousText = string.Empty;
			}
			string currentText;
			if (GetOwner() is TextRange)
			{
				currentText = (GetOwner() as TextRange).Text;
			}
			else
			{
				currentText = string.Empty;
			}

			// A wrap beside a shape is tried only between two runs where neither boundary
			// character is punctuation and neither boundary touches this value.
			if (!string.IsNullOrEmpty(currentText)
				&& !currentText.StartsWith(ClipboardData.b("", stringKey))
				&& currentText.Length > 0
				&& !char.IsPunctuation(currentText, 0)
				&& !string.IsNullOrEmpty(previousText)
				&& !previousText.EndsWith(ClipboardData.b("", stringKey))
				&& previousText.Length > 0
				&& !char.IsPunctuation(previousText, previousText.Length - 1))
			{
				float offset = 0f;
				RectangleF fragmentBounds = bounds;
				RectangleF shapeArea = new RectangleF(bounds.Location, size);
				Spire.CompoundFile.Doc.ShapeRegion shape = eiq().GetActiveItem().vjr(shapeArea, (IIndexable)GetOwner());
				if (GetOwner() is TextRange
					&& !shape.GetBounds().IsEmpty
					&& shape.GetStyle().icn() != default(TextWrappingStyle)
					&& shape.GetStyle().icn() != TextWrappingStyle.Behind
					&& shape.GetStyle().icn() != TextWrappingStyle.InFrontOfText)
				{
					// If the bounds start left of the shape, offset is the gap to its left edge:
					// an X of 72 and a shape X of 200 give 128. Otherwise offset is the space
					// between the shape's right edge and hvb's right edge.
					if (bounds.X < shape.GetBounds().X)
					{
						offset = shape.GetBounds().X - bounds.X;
					}
					else
					{
						offset = eii.hvb().Right - shape.GetBounds().Right;
					}
					LayoutElement wrapped = FitFragment(GetOwner(), size, fragmentBounds, offset);
					if (wrapped != null)
					{
						return wrapped;
					}
				}
			}

			BlockLayout ownerBlock = GetOwner() as BlockLayout;
			bool hasContent;
			if (GetOwner() is TextRange || GetOwner() is TextSegment)
			{
				hasContent = ((IIndexable)GetOwner()).GetLayoutInfo().__n5feceb66ffc86f38d952786c();
			}
			else
			{
				hasContent = false;
			}
			// DoLayout receives the width from before the float adjustment. It also runs when the
			// run's layout info passes its check and hva still has height.
			if (ownerBlock != null
				&& (size.Height <= eii.hva().Height
					|| Math.Abs(eii.hva().Height - size.Height) <= 0.5
					|| CanExceedHeight()
					|| (hasContent && eii.hva().Height > 0f)))
			{
				DoLayout(ownerBlock, width);
			}
			else
			{
				eib = LayoutState.NotFitted;
				eik = size.Height > eii.hva().Height;
			}
		}

		__n4b227777d4dd1fc61c6f884f();
		// A null eie is returned as null before any flags are set on it.
		if (eie == null)
		{
			return eie;
		}

		// An element directly followed by a line break, through its run or a segment's source run,
		// gets skm(true).
		if ((owner is TextRange
				&& (owner as TextRange).NextSibling is Break
				&& ((owner as TextRange).NextSibling as Break).BreakType == BreakType.LineBreak)
			|| (owner is TextSegment
				&& (owner as TextSegment).Source() is TextRange
				&& ((owner as TextSegment).Source() as TextRange).NextSibling is Break
				&& (((owner as TextSegment).Source() as TextRange).NextSibling as Break).BreakType == BreakType.LineBreak))
		{
			eie.skm(true);
		}

		// While eiq is running, an inline picture with the default wrap style that ends past the
		// page width gets skv(true).
		if (eiq().IsRunning
			&& eie.skh() is DocPicture
			&& (eie.skh() as DocPicture).TextWrappingStyle == default(TextWrappingStyle)
			&& eie.sli().Right > eiq().GetActiveItem().GetPageSetup().PageSize.Width)
		{
			eie.skv(true);
		}

		// The column break used its full-height size only for fitting; its element is collapsed to
		// zero size at its location.
		if (owner is Break && (owner as Break).BreakType == BreakType.ColumnBreak)
		{
			eie.skf(new RectangleF(eie.sli().Location, default(SizeF)));
		}
		return eie;
	}
}
