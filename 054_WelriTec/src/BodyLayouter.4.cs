/*
 * Picks the next body item to lay out and passes each to a layout wrapper, skipping hidden or
 * unplaceable items. GetNextNotFittedObject draws items from NextItem, and when an item must be
 * skipped it calls TryAdvance. If TryAdvance fails, it sets PendingSplit and returns null.
 * LayoutPass reads PendingSplit to choose between the NotFitted and Splitted states.
 * AdjustBreakSpacing sets paragraph positions before layout, and LayoutFloatingObjects registers
 * out-of-flow pictures and text-box tables as floating nodes on a page.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class BodyLayouter : LayoutBase
{
	/// <summary>
	/// Each pass stores the fetched item in CurrentItem and either returns a layout object or skips
	/// the item. A null result means no items remain, or a skip could not advance; in the second
	/// case PendingSplit is set.
	/// </summary>
	protected virtual LayoutBase GetNextNotFittedObject()
	{
		while (true)
		{
			DocumentItem item = NextItem();
			CurrentItem = item;
			if (item == null)
			{
				return null;
			}
			// Items whose layout info reports them as skipped are passed over, unless the owner is
			// a table with text wrapping around it.
			if (item.Identity() != null && item.Identity().IsSkipped() && !(GetOwnerObject() is Table && (GetOwnerObject() as Table).TableFormat.WrapTextAround))
			{
				if (TryAdvance())
				{
					continue;
				}
				PendingSplit = true;
				return null;
			}
			// A hyperlink field whose next sibling is its end mark is skipped by the same
			// TryAdvance-or-split pattern.
			if (item is Field && (item as Field).Type == FieldType.FieldHyperlink && (item as Field).NextSibling is FieldMark && ((item as Field).NextSibling as FieldMark).Type == FieldMarkType.FieldEnd)
			{
				if (TryAdvance())
				{
					continue;
				}
				PendingSplit = true;
				return null;
			}
			Field field = item as Field;
			// Matches an unlocked page-count field followed by a mark, a text range and an end
			// mark, and rewrites only that text range.
			if (field != null && field.Type == FieldType.FieldNumPages && field.NextSibling is FieldMark && (field.NextSibling as FieldMark).Type == 0
				&& field.NextSibling.NextSibling is TextRange && field.NextSibling.NextSibling.NextSibling is FieldMark
				&& (field.NextSibling.NextSibling.NextSibling as FieldMark).Type == FieldMarkType.FieldEnd && !field.IsLocked)
			{
				TextRange pageCount = field.NextSibling.NextSibling as TextRange;
				string text = pageCount.Text;
				// The displayed result always ends up exactly three characters long: "12345"
				// becomes "123", "12" becomes "120", and "123" stays as it is.
				if (text.Length >= 4)
				{
					pageCount.Text = text.Substring(0, 3);
				}
				else
				{
					pageCount.Text = text.PadRight(3, '0');
				}
			}
			// Only the first text-box item is returned, after it is given the shape's owner.
			if (item is ShapeObject2 && (item as ShapeObject2).DocumentObjectType == DocumentObjectType.TextBox)
			{
				foreach (object textBoxItem in (item as ShapeObject2).TextBoxes())
				{
					(textBoxItem as ParagraphBase).SetOwner((item as ShapeObject2).OwnerBase);
					return LayoutBase.ejl(textBoxItem as LayoutElement2, eix, (float)PageMetrics.hvg());
				}
			}
			AnchoredShape anchoredShape = item as AnchoredShape;
			// The fallback picture replaces the anchored shape, is given the anchor's paragraph as
			// its owner, and then goes through the remaining checks in its place.
			if (anchoredShape != null && anchoredShape.GetFallbackPicture() != null && anchoredShape.GetFallbackShape() == null)
			{
				Paragraph anchorParagraph = anchoredShape.OwnerParagraph;
				item = anchoredShape.GetFallbackPicture();
				(item as DocPicture).SetOwner(anchorParagraph);
			}
			// Besides positioning, this marks every paragraph to keep in the next page before the
			// paragraph checks below run.
			AdjustBreakSpacing(item);
			if (item is Paragraph)
			{
				Paragraph paragraph = item as Paragraph;
				bool breakCharacterHidden = false;
				bool onlyGraphics = false;
				if (paragraph.BreakCharacterFormat != null)
				{
					breakCharacterHidden = paragraph.BreakCharacterFormat.Hidden;
					onlyGraphics = paragraph.JustHasGraph();
				}
				// A framed paragraph takes both coordinates from its frame bounds within the
				// client area, while other paragraphs start at the top of the client area.
				if (IsFramed(paragraph))
				{
					RectangleF frameBounds = GetFrameBounds(paragraph, PageMetrics.GetClientArea());
					(item.Identity() as ParagraphLayoutInfo).SetVerticalPosition(frameBounds.Y);
					(item.Identity() as ParagraphLayoutInfo).SetHorizontalPosition(frameBounds.X);
				}
				else
				{
					(item.Identity() as ParagraphLayoutInfo).SetVerticalPosition(PageMetrics.GetClientArea().Y);
				}
				// A paragraph is skipped if its break character is hidden, it holds only graphics,
				// the owner format isn't hidden and it is not inside a wrap-around table. It is
				// also skipped if its left indent is wider than the client area: a width of 400
				// and an indent of 450 give -50.
				bool skipHidden = breakCharacterHidden && onlyGraphics && !GetPageLayouter().GetOwnerFormat().IsHidden && !(GetOwnerObject() is Table && (GetOwnerObject() as Table).TableFormat.WrapTextAround);
				if (skipHidden || PageMetrics.GetClientArea().Width - paragraph.Format.LeftIndent < 0f)
				{
					if (TryAdvance())
					{
						continue;
					}
					PendingSplit = true;
					return null;
				}
			}
			if (item is Table && IsTopLevelTable(item as Table))
			{
				GetFrameBounds(item as Table, PageMetrics.GetClientArea());
			}
			if (item is TextRange)
			{
				TextRange textRange = item as TextRange;
				bool hidden = false;
				if (textRange.CharacterFormat != null)
				{
					_ = textRange.CharacterFormat.IsNoProof;
					_ = textRange.CharacterFormat.IsWebHidden;
					// For a text form field, its own hidden flag wins; otherwise the inner
					// TextRange decides, and a missing inner range counts as visible.
					if (!(item is TextFormField))
					{
						hidden = textRange.CharacterFormat.Hidden;
					}
					else if (textRange.CharacterFormat.Hidden)
					{
						hidden = true;
					}
					else if ((item as TextFormField).TextRange == null)
					{
						hidden = false;
					}
					else
					{
						hidden = (item as TextFormField).TextRange.CharacterFormat.Hidden;
					}
				}
				// Hidden text is skipped only while the owning page format is not itself hidden.
				if (hidden && !GetPageLayouter().GetOwnerFormat().IsHidden)
				{
					if (TryAdvance())
					{
						continue;
					}
					PendingSplit = true;
					Paragraph ownerParagraph = textRange.OwnerEmptyParagraph != null ? textRange.OwnerEmptyParagraph : textRange.GetParagraph();
					// Even when skipping fails, the item is still returned if its paragraph is
					// directly followed by a wrap-around table.
					if (ownerParagraph == null || !(ownerParagraph.NextSibling is Table) || !(ownerParagraph.NextSibling as Table).TableFormat.WrapTextAround)
					{
						return null;
					}
					return LayoutBase.ejl((LayoutElement2)item, eix, (float)PageMetrics.hvi());
				}
				// Text flow comes from the owning paragraph, or from the current layout info when
				// there is none.
				if (textRange.OwnerParagraph == null)
				{
					item.Identity().SetTextFlow(GetCurrentLayoutInfo().GetTextFlow());
				}
				else
				{
					item.Identity().SetTextFlow(((DocumentItem)textRange.OwnerParagraph).Identity().GetTextFlow());
				}
			}
			if (item is ShapeObject2 || item is FloatingShape || item is GroupedShapeObject || item is AnchoredShape)
			{
				return LayoutBase.ejl((LayoutElement2)item, eix, (float)PageMetrics.hvg(), ejk());
			}
			TextBox textBox = item as TextBox;
			// For these text boxes, the ShapeInfo is laid out in place of the box, after it is
			// given the box's owner and host.
			if (textBox != null && textBox.Format.ShapeTypeId != 202 && textBox.ShapeInfo != null)
			{
				textBox.ShapeInfo.SetOwner(textBox.Owner);
				textBox.ShapeInfo.HostObject(textBox);
				return LayoutBase.ejl((LayoutElement2)textBox.ShapeInfo, eix, (float)PageMetrics.hvg(), ejk());
			}
			return LayoutBase.ejl((LayoutElement2)item, eix, (float)PageMetrics.hvi());
		}
	}

	/// <summary>
	/// For a ParagraphHolder owned by a paragraph, the child counted from the end by
	/// GetIndexFromEnd decides whether the owner paragraph moves to the top of the client area.
	/// </summary>
	private void AdjustBreakSpacing(DocumentItem element)
	{
		if (element is Paragraph)
		{
			(element.Identity() as ParagraphLayoutInfo).SetKeepInNextPage(true);
			if (IsFramed(element as Paragraph))
			{
				RectangleF frameBounds = GetFrameBounds(element as Paragraph, PageMetrics.GetClientArea());
				(element.Identity() as ParagraphLayoutInfo).SetVerticalPosition(frameBounds.Y);
			}
			else
			{
				(element.Identity() as ParagraphLayoutInfo).SetVerticalPosition(PageMetrics.GetClientArea().Y);
			}
		}
		if (!(element is ParagraphHolder) || !((element as ParagraphHolder).GetOwner() is Paragraph))
		{
			return;
		}
		Paragraph ownerParagraph = (element as ParagraphHolder).GetOwner() as Paragraph;
		int count = ownerParagraph.ChildObjects.Count;
		int indexFromEnd = (element as ParagraphHolder).GetIndexFromEnd();
		// With 5 children and an index from the end of 1, this reads child 3; the count >
		// indexFromEnd test keeps the index non-negative.
		if (count > indexFromEnd && ownerParagraph.ChildObjects[count - 1 - indexFromEnd].DocumentObjectType.ToString() == "BookmarkStart")
		{
			Break breakItem = ownerParagraph.ChildObjects[count - 1 - indexFromEnd] as Break;
			if (breakItem.BreakType == 0 || breakItem.BreakType == BreakType.ColumnBreak)
			{
				(ownerParagraph.LayoutData as ParagraphLayoutInfo).SetVerticalPosition(PageMetrics.GetClientArea().Y);
			}
			return;
		}
		// On a page with exactly two columns, an owner paragraph placed below the client-area top
		// is pulled back up to it.
		if (GetPageLayouter().GetCurrentPage().GetColumns().Count == 2 && (ownerParagraph.LayoutData as ParagraphLayoutInfo).GetVerticalPosition() > PageMetrics.GetClientArea().Y)
		{
			(ownerParagraph.LayoutData as ParagraphLayoutInfo).SetVerticalPosition(PageMetrics.GetClientArea().Y);
		}
	}

	/// <summary>
	/// The area is taken from param first. A successful TrySplitLastNode ends the pass; otherwise
	/// the next item is prepared and paragraph layout state is applied before the Splitted state is
	/// set.
	/// </summary>
	protected virtual void LayoutPass(LayoutBase param)
	{
		Area = param.GetArea();
		if (TrySplitLastNode())
		{
			return;
		}
		if (!PendingSplit)
		{
			State = LayoutState.NotFitted;
			return;
		}
		PrepareItem(NextItem());
		ParagraphLayoutInfo layoutInfo = GetCurrentLayoutInfo() as ParagraphLayoutInfo;
		if (layoutInfo != null)
		{
			ApplyLayoutState(param, layoutInfo);
		}
		State = LayoutState.Splitted;
	}

	/// <summary>
	/// Returns true only for a Break whose owner paragraph is in a table cell; any other item, or a
	/// break without a paragraph, gives false.
	/// </summary>
	private bool IsBreakInCell(DocumentItem doc)
	{
		if (doc is Break)
		{
			Break breakItem = doc as Break;
			if (breakItem.OwnerParagraph != null)
			{
				IParagraph ownerParagraph = breakItem.OwnerParagraph;
				if (ownerParagraph.IsInCell)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Walks the node tree recursively, descending only into children that stay in the text flow.
	/// Text-box tables and pictures set behind or in front of text are not descended into. They are
	/// re-registered on the current page, or on the second-to-last page when currentPage is false,
	/// which requires at least two pages.
	/// </summary>
	private void LayoutFloatingObjects(LayoutNode node, bool currentPage)
	{
		foreach (LayoutNode child in node.GetChildren())
		{
			bool outOfTextFlow = false;
			if (child.GetContent() is Table && (child.GetContent() as Table).IsTextBox)
			{
				outOfTextFlow = (child.GetContent() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
					|| (child.GetContent() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText;
			}
			if (!outOfTextFlow && child.GetContent() is DocPicture)
			{
				outOfTextFlow = (child.GetContent() as DocPicture).TextWrappingStyle == TextWrappingStyle.InFrontOfText
					|| (child.GetContent() as DocPicture).TextWrappingStyle == TextWrappingStyle.Behind;
			}
			if (!outOfTextFlow)
			{
				LayoutFloatingObjects(child, currentPage);
			}
			else if (currentPage)
			{
				GetPageLayouter().GetCurrentPage().RemoveFloatingNode(child);
				GetPageLayouter().GetCurrentPage().AddFloatingNode(child);
			}
			else
			{
				GetPageLayouter().GetPages()[GetPageLayouter().GetPages().Count - 2].RemoveFloatingNode(child);
				GetPageLayouter().GetPages()[GetPageLayouter().GetPages().Count - 2].AddFloatingNode(child);
			}
		}
	}
}
