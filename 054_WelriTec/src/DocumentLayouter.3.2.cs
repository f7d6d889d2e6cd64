/*
 * Lays out a document section by section and renders it to a page image. RenderToImage clears the
 * per-document lists and layout state, starts the first page through LayoutCurrentPage, builds a
 * DocumentPainter on the image and then runs a SectionLayouter that calls back into
 * ProcessBreakItem. LayoutCurrentPage appends a new SectionPager to blocks and advances pageIndex.
 * ProcessSectionBreak decides at a section break whether a new page is needed, and uses
 * LayoutColumns to measure the columns just laid out and add lines between them. RenderPage,
 * DetachFloatingTextBoxes and RemoveIfFieldParagraphs work on the same blocks list and document
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Background;
using WelriTec.Documents.Borders;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;
using WelriTec.Fields.DropDown;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;

internal partial class DocumentLayouter : LayoutBase2, System.IDisposable
{
	/// <summary>
	/// A page counts as the first of its section when it is page 0 or its OwnerBase differs from
	/// the previous page's. For pages 0, 1 and 2 with owners A, A and B, FirstPage draws borders on
	/// pages 0 and 2, and AllExceptFirstPage draws them on page 1 only.
	/// </summary>
	private void RenderPage(int index, DocumentPainter painter)
	{
		bool drawBorders = false;
		WelriTec.PageBordersApplyType applyType = this.blocks[index].vko().PageBordersApplyType;
		if (applyType == WelriTec.PageBordersApplyType.AllPages)
		{
			drawBorders = true;
		}
		else if (applyType == WelriTec.PageBordersApplyType.FirstPage)
		{
			if (index == 0 || (index > 0 && (object)this.blocks[index].vko().OwnerBase != (object)this.blocks[index - 1].vko().OwnerBase))
			{
				drawBorders = true;
			}
		}
		else if (applyType == WelriTec.PageBordersApplyType.AllExceptFirstPage)
		{
			if (index > 0 && (object)this.blocks[index].vko().OwnerBase == (object)this.blocks[index - 1].vko().OwnerBase)
			{
				drawBorders = true;
			}
		}
		// The Count check guards the [0] index on a page that has no entries.
		if (drawBorders && this.blocks[index].vkc().Count != 0)
		{
			painter.DrawSectionBorders(this.GetSection() as WelriTec.Section, this.blocks[index].vkc()[0].Bounds);
		}
	}

	/// <summary>
	/// Returns false when aborted has been set by the time content layout finishes.
	/// </summary>
	private bool RenderToImage()
	{
		(this.document as WelriTec.Document).DocObject.Clear();
		(this.document as WelriTec.Document).IfFieldResult.Clear();
		this.aborted = false;
		this.blocks.Clear();
		this.paragraphStyles.Clear();
		// pageIndex must be zero before LayoutCurrentPage reads it, so that blocks starts with
		// page 0 as its only entry.
		this.pageIndex = 0;
		SectionLayouter.ResetLayoutState();
		(this.document as WelriTec.Document).azo();
		this.LayoutCurrentPage();
		// The image is sized from the first page's pager, which was created just above.
		Image image = this.CreatePageImage(this.layoutContext.vko(), this.imageType, null, this.dpi);
		using (Graphics graphics = Graphics.FromImage(image))
		{
			// Point units match the PageSize given to the painter, and the white fill truncates
			// the page width and height to whole numbers.
			graphics.PageUnit = GraphicsUnit.Point;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)this.layoutContext.vko().PageSize.Width, (int)this.layoutContext.vko().PageSize.Height));
			this.renderer = new DocumentPainter(graphics, GraphicsUnit.Point, this.layoutContext.vko().PageSize);
			this.renderer.hza(this.GetPdfParameters());
			// The painter shares this layoutContext and blocks list, and LayoutCurrentPage updates
			// both while renderer is set, so pages added during layout stay visible to it.
			this.renderer.hxd = this.layoutContext;
			this.renderer.hxc = this.blocks;
			this.RenderHeadersFooters();
			// isFirstPass is cleared only after headers and footers are rendered.
			// ProcessSectionBreak does nothing while it is false.
			this.isFirstPass = false;
			SectionLayouter layouter = new SectionLayouter();
			layouter.AddLayoutHandler(new SectionLayouter.LayoutEventHandler(this.ProcessBreakItem));
			layouter.LayoutContent(this.document, this, this.renderer);
			// A new delegate with the same target and method compares equal to the one added, so
			// this removes the handler registered above.
			layouter.RemoveLayoutHandler(new SectionLayouter.LayoutEventHandler(this.ProcessBreakItem));
			graphics.Dispose();
		}
		return !this.aborted;
	}

	/// <summary>
	/// For every paragraph in DocObject whose HasRelayout is set, this collects the text boxes
	/// whose format is IsInShape and calls si(false) on their ShapeInfo. It then clears the flag
	/// and removes the collected boxes after the index loop, because removing them during the loop
	/// would shift the items and make the cached count stale.
	/// </summary>
	internal void DetachFloatingTextBoxes()
	{
		if (this.document is WelriTec.Document)
		{
			if ((this.document as WelriTec.Document).DocObject.Count > 0)
			{
				foreach (DocumentObject current in (this.document as WelriTec.Document).DocObject)
				{
					if (this.document != null)
					{
						if (current is WelriTec.Documents.Paragraph)
						{
							if ((current as WelriTec.Documents.Paragraph).HasRelayout)
							{
								System.Collections.Generic.List<DocumentObject> list = new System.Collections.Generic.List<DocumentObject>();
								int i = 0;
								int count = (current as WelriTec.Documents.Paragraph).Items.Count;
								while (i < count)
								{
									DocumentObject documentObject = (current as WelriTec.Documents.Paragraph).Items[i];
									if (documentObject is WelriTec.Fields.TextBox)
									{
										if ((documentObject as WelriTec.Fields.TextBox).Format.IsInShape)
										{
											(documentObject as WelriTec.Fields.TextBox).ShapeInfo.si(false);
											list.Add(documentObject);
										}
									}
									i++;
								}
								(current as WelriTec.Documents.Paragraph).HasRelayout = false;
								using (System.Collections.Generic.List<DocumentObject>.Enumerator enumerator2 = list.GetEnumerator())
								{
									while (enumerator2.MoveNext())
									{
										DocumentObject current2 = enumerator2.Current;
										(current as WelriTec.Documents.Paragraph).Items.Remove(current2);
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// For every paragraph in IfFieldResult, either the paragraph itself is queued when it is
	/// IsAddForIfField, or else its ParagraphBase items carrying that flag are queued and their
	/// flag is cleared.
	/// </summary>
	internal void RemoveIfFieldParagraphs()
	{
		if (this.document is WelriTec.Document)
		{
			if ((this.document as WelriTec.Document).IfFieldResult.Count > 0)
			{
				foreach (DocumentObject current in (this.document as WelriTec.Document).IfFieldResult)
				{
					if (current is WelriTec.Documents.Paragraph)
					{
						System.Collections.Generic.List<DocumentObject> list = new System.Collections.Generic.List<DocumentObject>();
						if ((current as WelriTec.Documents.Paragraph).IsAddForIfField)
						{
							list.Add(current);
						}
						else
						{
							for (int i = 0; i < (current as WelriTec.Documents.Paragraph).Items.Count; i++)
							{
								DocumentObject documentObject = (current as WelriTec.Documents.Paragraph).Items[i];
								if (documentObject is WelriTec.Fields.ParagraphBase)
								{
									if ((documentObject as WelriTec.Fields.ParagraphBase).IsAddForIfField)
									{
										(documentObject as WelriTec.Fields.ParagraphBase).IsAddForIfField = false;
										list.Add(documentObject);
									}
								}
							}
						}
						// Queued objects are removed in reverse order, and only while their owner
						// still lists them in ChildObjects, so objects already detached are
						// skipped.
						for (int j = list.Count - 1; j >= 0; j--)
						{
							DocumentObject documentObject2 = list[j];
							if (documentObject2.Owner != null && documentObject2.Owner.ChildObjects.IndexOf(documentObject2) > -1)
							{
								if (documentObject2.Owner is WelriTec.Documents.Paragraph)
								{
									(documentObject2.Owner as WelriTec.Documents.Paragraph).Items.Remove(documentObject2);
								}
								else
								{
									// A paragraph whose owner is not a paragraph gets cad(0, true)
									// before it leaves its owner's ChildObjects.
									if (documentObject2 is WelriTec.Documents.Paragraph)
									{
										(documentObject2 as WelriTec.Documents.Paragraph).cad(0, true);
									}
									documentObject2.Owner.ChildObjects.Remove(documentObject2);
								}
							}
						}
					}
				}
			}
		}
	}

	private void LayoutCurrentPage()
	{
		WelriTec.Section section = null;
		// The section read back by this index is the current section itself. Its columns are laid
		// out only when it has more than one column and the layout context holds more than two
		// entries.
		int i = this.GetSection().Document.Sections.IndexOf(this.GetSection());
		if (i > 1)
		{
			section = this.GetSection().Document.Sections[i];
			if (section != null && section.Columns.Count > 1 && this.GetLayoutContext() != null && this.GetLayoutContext().vkc().Count > 2)
			{
				this.LayoutColumns(section, false);
			}
		}
		if (this.document is WelriTec.Document)
		{
			WelriTec.PageSetup pageSetup = (this.GetSection() as WelriTec.Section).RealPageSetup.boq();
			WelriTec.Document doc = this.document as WelriTec.Document;
			PageLayoutEventArgs pageLayoutEventArgs = new PageLayoutEventArgs();
			pageLayoutEventArgs.PageIndex = this.pageIndex;
			pageLayoutEventArgs.PageSetup = pageSetup;
			// The page index and page setup go to awj before the setup is stored as
			// LayoutPageSetup.
			doc.awj(pageLayoutEventArgs);
			(this.GetSection() as WelriTec.Section).LayoutPageSetup = pageSetup;
		}
		(this.GetSection() as WelriTec.Section).SectionCountPages++;
		(this.GetSection() as WelriTec.Section).IsColumnsBreak = false;
		(this.GetSection() as WelriTec.Section).ReLayout = false;
		(this.GetSection() as WelriTec.Section).Height = 0f;
		this.layoutContext = new SectionPager(this.GetSection(), this.pageIndex);
		// Numbering restarts on the first pass for a section that has a previous sibling, or on
		// page 0 when a starting number is positive. pageIndex is replaced by vkq() before the
		// increment below.
		if ((this.currentSection.PageSetup.RestartPageNumbering && this.currentSection.PreviousSibling != null && this.isFirstPass)
			|| (this.pageIndex == 0 && this.currentSection.PageSetup.PageStartingNumber > 0))
		{
			this.layoutContext.vkl(this.currentSection.PageSetup.PageStartingNumber - 1);
			this.pageIndex = this.layoutContext.vkq();
		}
		// These are static lists, so each new page replaces them for every ColumnBalancer user.
		ColumnBalancer.huc = new System.Collections.Generic.List<RectangleF>();
		ColumnBalancer.hud = new System.Collections.Generic.List<TextWrappingStyle>();
		this.blocks.Add(this.layoutContext);
		this.pageIndex++;
		this.columnOffset = 0f;
		this.columnIndex = 0;
		if (this.renderer != null)
		{
			this.renderer.hxd = this.layoutContext;
			this.renderer.hxc = this.blocks;
		}
	}

	private void ResetPageState()
	{
		this.columnIndex = 0;
		this.columnOffset = 0f;
		this.columnHeights.Clear();
		this.columnFlags.Clear();
		this.columnHeights2.Clear();
	}

	/// <summary>
	/// This acts only on the first pass, where it adds lastColumnHeight to accumulatedHeight. It
	/// returns true for NewPage, EvenPage and Oddpage, and for NoBreak only while hasPendingColumns
	/// is set. NewColumn and any other code return false.
	/// </summary>
	private bool ProcessSectionBreak(ref bool pageAdded)
	{
		bool flag = false;
		if (this.isFirstPass)
		{
			this.accumulatedHeight += this.lastColumnHeight;
			WelriTec.Documents.SectionBreakType breakCode = this.GetSection().BreakCode;
			switch (breakCode)
			{
			case WelriTec.Documents.SectionBreakType.NoBreak:
			{
				// NoBreak reads the section before the current one by index, so the current
				// section must not be the first.
				WelriTec.Section section = this.GetSection().Document.Sections[this.GetSection().Document.Sections.IndexOf(this.GetSection()) - 1];
				if (section.Columns.Count == 1)
				{
					int count = this.GetLayoutContext().vkc().Count;
					// With a single column, the height runs from baseY to the bottom of the last
					// entry. A bottom of 420 with a baseY of 72 gives 348.
					this.accumulatedHeight = this.GetLayoutContext().vkc()[count - 1].Bounds.Bottom - this.baseY;
					this.lastColumnHeight = this.accumulatedHeight;
				}
				else
				{
					this.LayoutColumns(section, true);
				}
				if (this.hasPendingColumns)
				{
					flag = true;
				}
				else
				{
					// Without pending columns, the column state is reset and the first pass ends,
					// so later breaks on this pass do nothing.
					this.ResetPageState();
					this.isFirstPass = false;
					this.hasPendingColumns = false;
					flag = false;
				}
				break;
			}
			case WelriTec.Documents.SectionBreakType.NewColumn:
				break;
			case WelriTec.Documents.SectionBreakType.NewPage:
				flag = true;
				this.lastColumnHeight = 0f;
				break;
			case WelriTec.Documents.SectionBreakType.EvenPage:
				// EvenPage and Oddpage add an extra page through LayoutCurrentPage when the
				// current parity calls for one, and report it through pageAdded.
				if (this.IsEvenPage())
				{
					pageAdded = true;
					this.LayoutCurrentPage();
				}
				flag = true;
				this.lastColumnHeight = 0f;
				break;
			case WelriTec.Documents.SectionBreakType.Oddpage:
				if (!this.IsEvenPage())
				{
					pageAdded = true;
					this.LayoutCurrentPage();
				}
				flag = true;
				this.lastColumnHeight = 0f;
				break;
			}
		}
		return flag;
	}

	/// <summary>
	/// Walks the entries backward from the last one. Each entry's owner is resolved to a Section
	/// through a ChildWindow's container or its parent, or through the first child of an entry
	/// owned by a Document. The walk stops at the first entry that does not belong to the given
	/// section, and it never examines index 0. columnCount counts the matched entries and num holds
	/// their largest bottom.
	/// </summary>
	private void LayoutColumns(WelriTec.Section section, bool updateHeight)
	{
		int count = this.GetLayoutContext().vkc().Count;
		int columnCount = 0;
		if (count < 3)
		{
			return;
		}
		float num = 0f;
		int i = count;
		while (i > 1)
		{
			object owner = this.GetLayoutContext().vkc()[i - 1].Owner;
			if (owner is ChildWindow && (owner as ChildWindow).Container is ChildWindow && ((object)(owner as ChildWindow).Container as ChildWindow).Parent is WelriTec.Section)
			{
				owner = ((object)(owner as ChildWindow).Container as ChildWindow).Parent;
			}
			else if (owner is ChildWindow && (owner as ChildWindow).Container is WelriTec.Section)
			{
				owner = (owner as ChildWindow).Container;
			}
			else if (owner is WelriTec.Document && this.GetLayoutContext().vkc()[i - 1].Children.Count > 0 && this.GetLayoutContext().vkc()[i - 1].Children[0].Owner is WelriTec.Section)
			{
				owner = this.GetLayoutContext().vkc()[i - 1].Children[0].Owner;
			}
			if (!(owner is WelriTec.Section) || (object)(owner as WelriTec.Section) != (object)section)
			{
				break;
			}
			num = System.Math.Max(num, this.GetLayoutContext().vkc()[i - 1].Bounds.Bottom);
			columnCount++;
			i--;
		}
		if (updateHeight)
		{
			this.accumulatedHeight = num - this.baseY;
			this.lastColumnHeight = this.accumulatedHeight;
		}
		// Separator lines are drawn only when ColumnsLineBetween is set and at least one column
		// matched.
		if (!section.PageSetup.ColumnsLineBetween || columnCount <= 0)
		{
			return;
		}
		RectangleF slx3 = this.GetLayoutContext().vkc()[this.GetLayoutContext().vkc().Count - columnCount].Bounds;
		// The line height is the earliest matched column's height if it reaches the largest
		// bottom, and otherwise runs from its top to that bottom. A top of 100 with num at 350
		// gives 250.
		float num3 = slx3.Bottom == num ? slx3.Height : num - slx3.Top;
		LayoutLineList layoutedContent = this.GetLayoutContext().vkc()[this.GetLayoutContext().vkc().Count - 1].Children;
		int j = 0;
		while (j < section.Columns.Count)
		{
			// One line is drawn per gap, limited to the matched columns. With three columns all
			// matched, lines follow columns 0 and 1.
			if (j < columnCount && j + 1 < section.Columns.Count)
			{
				float space = section.Columns[j].Space;
				float width = section.Columns[j].Width;
				LayoutBlock layoutedLine = new LayoutBlock(section);
				// The line is 1 point wide and centred in the gap. With X at 72, a width of 200
				// and a space of 36, it sits at 290, and the next column then starts at 308.
				layoutedLine.Bounds = new RectangleF(slx3.X + width + space / 2f, slx3.Y, 1f, num3);
				layoutedLine.Label = Spire.CompoundFile.Doc.ClipboardData.b("", 18);
				layoutedContent.smg(layoutedLine);
				slx3 = new RectangleF(slx3.X + width + space, slx3.Y, 1f, num3);
			}
			j++;
		}
	}
}
