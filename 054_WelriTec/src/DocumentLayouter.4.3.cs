/*
 * Lays out the pages of a document. It removes content that was inserted for IF field results,
 * starts each new page, moves footnotes and trailing items on the page being left, and draws lines
 * between columns. CreatePageLayouts is the page-start step: it adjusts the page that is ending,
 * raises the document's page layout event, then appends a new ElementItem to pages and resets
 * accumulatedHeight and columnIndex. PrepareSectionLayout runs per section on the first pass and,
 * by break type, decides whether new layout area is needed; for even or odd page breaks it may
 * first insert a blank page. FinalizePages completes the pages at the end.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

internal partial class DocumentLayouter : IHasSource, IDisposable
{
	internal void RemoveIfFieldParagraphs()
	{
		// Runs only for a Document that has IF field results.
		if (document != null && document is Document && (document as Document).IfFieldResult.Count > 0)
		{
			foreach (DocumentObject item in (document as Document).IfFieldResult)
			{
				if (item is Paragraph)
				{
					List<DocumentObject> list = new List<DocumentObject>();
					// A paragraph added as a whole is removed as one unit. Otherwise only its
					// child items flagged IsAddForIfField are collected, and their flag is cleared
					// so they are not picked up again.
					if ((item as Paragraph).IsAddForIfField)
					{
						list.Add(item);
					}
					else
					{
						int count = (item as Paragraph).Items.Count;
						for (int i = 0; i < count; i++)
						{
							DocumentObject documentObject2 = (item as Paragraph).Items[i];
							if (documentObject2 is ParagraphBase && (documentObject2 as ParagraphBase).IsAddForIfField)
							{
								(documentObject2 as ParagraphBase).IsAddForIfField = false;
								list.Add(documentObject2);
							}
						}
					}
					// Removes in reverse order. The Owner and IndexOf check skips items that are
					// already detached.
					for (int num = list.Count - 1; num >= 0; num--)
					{
						DocumentObject documentObject3 = list[num];
						if (documentObject3.Owner != null && documentObject3.Owner.ChildObjects.IndexOf(documentObject3) > -1)
						{
							// Items inside a paragraph leave through its Items collection. Any
							// other item is removed from its owner's ChildObjects, and a paragraph
							// is prepared for removal first.
							if (documentObject3.Owner is Paragraph)
							{
								(documentObject3.Owner as Paragraph).Items.Remove(documentObject3);
							}
							else
							{
								if (documentObject3 is Paragraph)
								{
									(documentObject3 as Paragraph).PrepareRemoval(0, true);
								}
								documentObject3.Owner.ChildObjects.Remove(documentObject3);
							}
						}
					}
				}
			}
		}
	}

	internal void FinalizePages()
	{
		// Calls Complete on each non-null page. Nothing happens when pages is null or empty.
		if (pages != null && pages.Count > 0)
		{
			foreach (ElementItem item in pages)
			{
				if (item != null)
				{
					item.Complete();
				}
			}
		}
	}

	private void CreatePageLayouts()
	{
		// These steps run before currentPage is replaced, so the footnote and column adjustments
		// apply to the page just filled.
		AdjustFootnotes();
		AlignVerticalContent();
		LayoutSections();
		if (document is Document)
		{
			// The page setup built from the section is passed through OnPageLayout with the page
			// index. The section then keeps the possibly modified setup as LayoutPageSetup.
			PageSetup pageSetup = new PageSetup((GetSection() as Section).GetPageSetupFormat());
			Document ownerDocument = document as Document;
			PageLayoutEventArgs pageLayoutEventArgs = new PageLayoutEventArgs();
			pageLayoutEventArgs.PageIndex = pageBaseNumber;
			pageLayoutEventArgs.PageSetup = pageSetup;
			ownerDocument.OnPageLayout(pageLayoutEventArgs);
			(GetSection() as Section).LayoutPageSetup = pageSetup;
		}
		(GetSection() as Section).SectionCountPages += 1;
		(GetSection() as Section).IsColumnsBreak = false;
		(GetSection() as Section).ReLayout = false;
		(GetSection() as Section).Height = 0f;
		// The previous page's footnote start is read before currentPage is overwritten, then
		// passed to ApplyFootnoteOptions for the new page.
		int footnoteStart = 0;
		if (currentPage != null)
		{
			footnoteStart = currentPage.GetFootnoteStart();
		}
		currentPage = new ElementItem(GetSection(), pageBaseNumber);
		if (currentSection.PageSetup.RestartPageNumbering)
		{
			// With a starting number of 5, the page number is set to 4. pageBaseNumber takes the
			// page's number here and is incremented further down once the page is added.
			if (firstPass || ((pageBaseNumber == 0 || (GetSection() as Section).SectionCountPages == 1) && currentSection.PageSetup.PageStartingNumber > 0))
			{
				currentPage.SetPageNumber(currentSection.PageSetup.PageStartingNumber - 1);
				pageBaseNumber = currentPage.GetPageNumber();
			}
		}
		ApplyFootnoteOptions(true, footnoteStart);
		// Wrap bounds and styles are tracked per page, so each new page gets empty lists.
		DocumentLayouter2.WrapBounds = new List<System.Drawing.RectangleF>();
		DocumentLayouter2.WrapStyles = new List<TextWrappingStyle>();
		pages.Add(currentPage);
		pageBaseNumber++;
		accumulatedHeight = 0f;
		columnIndex = 0;
		// Keeps the engine pointing at the same current page and page list.
		if (engine != null)
		{
			engine.currentPage = currentPage;
			engine.pages = pages;
		}
	}

	private void AdjustFootnotes()
	{
		if (currentPage != null && currentPage.GetFootnoteItems().Count > 0)
		{
			FootEndnoteOptions footEndnoteOptions = null;
			WelriTec.Section section = ((currentPage.GetFootnoteItems()[0].Container as Body).Owner as WelriTec.Section);
			footEndnoteOptions = section.FootnoteOptions;
			footEndnoteOptions.ApplyBase(section.Document.FootnoteOptions);
			// When footnotes are not printed at the bottom of the page, they are pulled up to sit
			// 12 points below body item 2. Example: body bottom 300 and first footnote top 612
			// give num 600 and num2 300, so the footnotes move up by 300.
			if (footEndnoteOptions.Position != FootnotePosition.PrintAtBottomOfPage)
			{
				System.Drawing.RectangleF rectangleF = currentPage.GetBodyItems()[2].Bounds;
				float bottom = rectangleF.Bottom;
				System.Drawing.RectangleF rectangleF2 = currentPage.GetFootnoteItems()[0].Bounds;
				float num = rectangleF2.Top - 12f;
				float num2 = num - bottom;
				if (num2 != 0f)
				{
					foreach (LayoutBox3 item in currentPage.GetFootnoteItems())
					{
						item.OffsetBy(0.0, -num2, true);
					}
				}
				// Trailing items are pushed down by the footnote block height plus 12. Example:
				// with footnotes from 312 to 400, the offset is 400 - 312 + 12 = 100.
				if (currentPage.GetTrailingItems().Count > 0)
				{
					System.Drawing.RectangleF rectangleF3 = currentPage.GetFootnoteItems().GetLast().Bounds;
					float bottom2 = rectangleF3.Bottom;
					System.Drawing.RectangleF rectangleF4 = currentPage.GetFootnoteItems()[0].Bounds;
					float num3 = bottom2 - rectangleF4.Top + 12f;
					foreach (LayoutBox3 item2 in currentPage.GetTrailingItems())
					{
						item2.OffsetBy(0.0, num3, true);
					}
				}
			}
		}
	}

	private void ResetState()
	{
		// Clears per-section column tracking so a continuous section can keep filling the current
		// page.
		columnIndex = 0;
		accumulatedHeight = 0f;
		columnHeights.Clear();
		flags.Clear();
		breakOffsets.Clear();
	}

	private bool PrepareSectionLayout(ref bool blankPageAdded)
	{
		// Stays false outside the first pass. True means the section needs a fresh page or column
		// area.
		bool result = false;
		if (firstPass)
		{
			bottomOffset += lastOffset;
			SectionBreakType breakCode = GetSection().BreakCode;
			switch (breakCode)
			{
			case SectionBreakType.NoBreak:
			{
				// A continuous section breaks anyway when the previous section's page width or
				// height differs.
				Section section = GetSection().Document.Sections[GetSection().Document.Sections.IndexOf(GetSection()) - 1];
				System.Drawing.SizeF size = section.PageSetup.PageSize;
				if (size.Width != GetSection().PageSetup.PageSize.Width)
				{
					result = true;
				}
				else if (section.PageSetup.PageSize.Height != GetSection().PageSetup.PageSize.Height)
				{
					result = true;
				}
				else
				{
					// A single-column previous section ends at its last body item. A multi-column
					// one ends at the lowest bottom among its columns, and separators are drawn.
					if (section.Columns.Count == 1)
					{
						int count = GetLayoutPage().GetBodyItems().Count;
						System.Drawing.RectangleF rectangleF = GetLayoutPage().GetBodyItems()[count - 1].Bounds;
						bottomOffset = rectangleF.Bottom - bottomMargin;
						lastOffset = bottomOffset;
					}
					else
					{
						AddColumnSeparators(section, true);
					}
					// Balanced columns still force a break. Otherwise layout continues on the same
					// page with the first pass finished.
					if (balanceColumns)
					{
						result = true;
					}
					else
					{
						ResetState();
						firstPass = false;
						balanceColumns = false;
						result = false;
					}
				}
				// A break-before on the previous section's layout overrides the decisions above.
				if ((section.LayoutInfo as LayoutContainer2).IsBreakBefore)
				{
					result = true;
				}
				break;
			}
			case SectionBreakType.NewColumn:
				// A column break only forces new layout when this section has a single column.
				if ((GetSection() as Section).SectPr.GetColumnCount() == 1)
				{
					result = true;
					lastOffset = 0f;
				}
				break;
			case SectionBreakType.NewPage:
				result = true;
				lastOffset = 0f;
				break;
			case SectionBreakType.EvenPage:
				// If the next page would be odd, a blank page with headers and footers is inserted
				// so the section starts on an even page. The Oddpage case mirrors this.
				if (IsNextPageOdd())
				{
					blankPageAdded = true;
					CreatePageLayouts();
					LayoutHeadersAndFooters();
					UpdateLayoutArea();
				}
				result = true;
				lastOffset = 0f;
				break;
			case SectionBreakType.Oddpage:
				if (!IsNextPageOdd())
				{
					blankPageAdded = true;
					CreatePageLayouts();
					LayoutHeadersAndFooters();
					UpdateLayoutArea();
				}
				result = true;
				lastOffset = 0f;
				break;
			}
		}
		return result;
	}

	private void LayoutSections()
	{
		Section section = null;
		int num = GetSection().Document.Sections.IndexOf(GetSection());
		if (num >= 0)
		{
			section = GetSection().Document.Sections[num];
			// Separators are added only for multi-column sections with more than two body items,
			// and the bottom offset is left unchanged.
			if (section != null && section.Columns.Count > 1 && GetLayoutPage() != null && GetLayoutPage().GetBodyItems().Count > 2)
			{
				AddColumnSeparators(section, false);
			}
		}
	}

	private void AddColumnSeparators(Section section, bool updateBottom)
	{
		int count = GetLayoutPage().GetBodyItems().Count;
		int matched = 0;
		if (count < 3)
		{
			return;
		}
		float maxBottom = 0f;
		// Walks body items from last to second. The item at index 0 is never examined.
		for (int i = count; i > 1; i--)
		{
			// Resolves the item's owning section through its container's parent chain, or through
			// its first child's container when the container is the document.
			object owner = GetLayoutPage().GetBodyItems()[i - 1].Container;
			if (owner is LayoutContainer && (owner as LayoutContainer).GetParent() is LayoutContainer && ((owner as LayoutContainer).GetParent() as LayoutContainer).GetOwner() is WelriTec.Section)
			{
				owner = ((owner as LayoutContainer).GetParent() as LayoutContainer).GetOwner();
			}
			else if (owner is LayoutContainer && (owner as LayoutContainer).GetParent() is WelriTec.Section)
			{
				owner = (owner as LayoutContainer).GetParent();
			}
			else if (owner is Document && GetLayoutPage().GetBodyItems()[i - 1].Children.Count > 0 && GetLayoutPage().GetBodyItems()[i - 1].Children[0].Container is WelriTec.Section)
			{
				owner = GetLayoutPage().GetBodyItems()[i - 1].Children[0].Container;
			}
			// Stops at the first item, counting back, that does not belong to this section.
			// matched counts the trailing items that do, and maxBottom is their lowest bottom.
			if (!(owner is WelriTec.Section) || owner as WelriTec.Section != section)
			{
				break;
			}
			System.Drawing.RectangleF itemBounds = GetLayoutPage().GetBodyItems()[i - 1].Bounds;
			maxBottom = Math.Max(maxBottom, itemBounds.Bottom);
			matched++;
		}
		if (updateBottom)
		{
			bottomOffset = maxBottom - bottomMargin;
			lastOffset = bottomOffset;
		}
		if (section.PageSetup.ColumnsLineBetween && matched > 0)
		{
			System.Drawing.RectangleF rectangleF = GetLayoutPage().GetBodyItems()[GetLayoutPage().GetBodyItems().Count - matched].Bounds;
			// The line runs from the first matched item's top down to maxBottom.
			float height = (rectangleF.Bottom == maxBottom) ? rectangleF.Height : (maxBottom - rectangleF.Top);
			ChildCollection children = GetLayoutPage().GetBodyItems()[GetLayoutPage().GetBodyItems().Count - 1].Children;
			// At most matched lines are drawn, and never one after the last column. Example: X 72,
			// width 200 and space 36 put the line at x 290, and the next column starts at 308.
			for (int j = 0; j < section.Columns.Count; j++)
			{
				if (j < matched && j + 1 < section.Columns.Count)
				{
					float space = section.Columns[j].Space;
					float width = section.Columns[j].Width;
					LayoutBox3 line = new LayoutBox3(section);
					line.Bounds = new System.Drawing.RectangleF(rectangleF.X + width + space / 2f, rectangleF.Y, 1f, height);
					line.Label = WelriTec.Collections.ColumnCollection.b("", 4);
					children.Add(line);
					rectangleF = new System.Drawing.RectangleF(rectangleF.X + width + space, rectangleF.Y, 1f, height);
				}
			}
		}
	}
}
