/*
 * Lays out a document into pages so that page numbers, page-related fields and heading positions
 * can be worked out. LayoutDocumentPages and PrepareLayout attach the paginator to the document
 * and run TryRender, then detach it and clear caches. During layout, Arrange hands out one column
 * area per call and starts new pages when needed, and GetPageRect applies a section's starting
 * page number. UpdateField either fills a page field at once or defers it to the active page item,
 * and TrackParagraph records which page each heading lands on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentPaginator : IDisposable
{
	#region Methods

	/// <summary>
	/// Returns the body that supplies the header or footer, following the links to previous sections.
	/// </summary>
	private Body ResolveHeaderBody(ISection section, HeaderFooter headerFooter)
	{
		// Falls back to the section's own header or footer when it is not linked, or when nothing
		// can be inherited.
		Body body = headerFooter;
		if (!headerFooter.LinkToPrevious)
			return body;

		IDocumentObject sectionObject = section;
		if (sectionObject == null || !(sectionObject.PreviousSibling is Section))
			return body;

		int index = section.Document.Sections.IndexOf(section);
		// Walks back one section at a time and stops at the first same-type header or footer that
		// is not linked. If every one is linked, section 0's is returned. Example: section 2 and
		// section 1 are linked and section 0 is not, so the walk reads section 1, then section 0,
		// and returns section 0's body.
		while (index > 0)
		{
			Section previous = section.Document.Sections[index - 1];
			body = previous.HeadersFooters[headerFooter.Type];
			if (!previous.HeadersFooters[headerFooter.Type].LinkToPrevious)
				break;
			index--;
		}
		return body;
	}

	private void ResetSectionState()
	{
		PageNumberRestarted = true;
		isFirstSectionPage = false;
		isCompleted = false;
		columnIndex = 0;
		ColumnOffset = 0f;
		accumulatedHeight = 0f;
		(currentSection as IHasIdentity).Identity().SetContainerAndSplitIndex(0);
	}

	/// <summary>
	/// Lays out the document and returns the page numbers of the tracked paragraphs.
	/// </summary>
	internal List<int> LayoutDocumentPages(Document doc)
	{
		document = doc;
		doc.DocLayoter = this;
		doc.UsePsConversion = GetPdfParameters().UsePSCoversion;
		currentSection = doc.Sections[0];
		(currentSection as IHasIdentity).Identity().SetContainerAndSplitIndex(0);
		// This switch makes UpdateField call TrackParagraph and fill the line and paragraph
		// indices that are read below.
		collectingPageNumbers = true;
		imageType = ImageType.Bitmap;
		TryRender();
		doc.DocLayoter = null;
		ClearCaches();
		List<int> ls = new List<int>();
		// Returns only the recorded page numbers, one per tracked heading paragraph, without the
		// paragraphs themselves.
		foreach (KeyValuePair<Paragraph, int> pair in GetParagraphIndices())
			ls.Add(pair.Value);
		return ls;
	}

	/// <summary>
	/// Lays out the document so that page fields can be updated.
	/// </summary>
	/// <param name="_doc">Word document.</param>
	internal void PrepareLayout(Document _doc)
	{
		document = _doc;
		_doc.DocLayoter = this;
		_doc.UsePsConversion = GetPdfParameters().UsePSCoversion;
		currentSection = _doc.Sections[0];
		(currentSection as IHasIdentity).Identity().SetContainerAndSplitIndex(0);
		// With isNewPage set, UpdateField writes the current page number into each PAGE field's
		// result text. Unlike LayoutDocumentPages, this does not collect heading pages.
		isNewPage = true;
		imageType = ImageType.Bitmap;
		TryRender();
		_doc.DocLayoter = null;
		ClearCaches();
	}

	private Image CreatePageImage(PageSetup sec, ImageType imgType, MemoryStream ms, int DPI, GraphicsUnit _graphicsUnit)
	{
		// Without a Point unit, the page size values are used as pixel counts unchanged.
		int WidthPX = (int)sec.PageSize.Width;
		int HeightPX = (int)sec.PageSize.Height;
		if (_graphicsUnit == GraphicsUnit.Point)
		{
			WidthPX = (int)UnitConverter.GetInstance().ToPixels(sec.PageSize.Width, Spire.Layouting.PrintUnits.Point);
			HeightPX = (int)UnitConverter.GetInstance().ToPixels(sec.PageSize.Height, Spire.Layouting.PrintUnits.Point);
		}

		Image img;
		switch (imgType)
		{
			case ImageType.Metafile:
				// A stream created here is only the metafile's recording target and is not passed
				// back to the caller.
				if (ms == null)
				{
					ms = new MemoryStream();
				}

				// The temporary bitmap exists only to supply a device context at the requested DPI
				// for the metafile. The metafile keeps recording after the bitmap is disposed.
				using (Bitmap b = new Bitmap(WidthPX, HeightPX, PixelFormat.Format32bppPArgb))
				{
					b.SetResolution(DPI, DPI);
					using (Graphics g = Graphics.FromImage(b))
					{
						IntPtr ptrToDC = g.GetHdc();
						RectangleF rec = new RectangleF(0, 0, WidthPX, HeightPX);
						img = new Metafile(ms, ptrToDC, rec, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
						// Let go the device context before the Graphics is disposed (Windows' Graphics does so itself; Mono refuses with ObjectBusy).
						g.ReleaseHdc(ptrToDC);
					}
				}
				break;
			case ImageType.Bitmap:
				img = new Bitmap(WidthPX, HeightPX, PixelFormat.Format32bppPArgb);
				break;
			default:
				throw new ArgumentOutOfRangeException("ImageType");
		}
		return img;
	}

	private Image CreatePageImage(PageSetup sec, ImageType imgType, MemoryStream ms, int DPI)
	{
		// Defaults to treating the page size as points and converting it to pixels.
		return CreatePageImage(sec, imgType, ms, DPI, GraphicsUnit.Point);
	}

	internal bool IsAreaTooLarge(int width, int height)
	{
		// The product is computed in long so that large sizes cannot overflow int. Example: 4000 ×
		// 3000 = 12,000,000 exceeds the limit, while 3000 × 3000 = 9,000,000 does not.
		return (long)width * height > 0xA00000; //10485760 
	}

	/// <summary>
	/// Records the page of a heading paragraph when it starts being laid out.
	/// </summary>
	private bool TrackParagraph(IHasIdentity elem)
	{
		bool result = false;
		Paragraph temp;
		if (elem is Paragraph)
			temp = elem as Paragraph;
		else if (elem is ParagraphHolder && (elem as ParagraphHolder).GetParagraph() is Paragraph)
			temp = (elem as ParagraphHolder).GetParagraph() as Paragraph;
		else
			temp = null;

		if (temp != null)
		{
			Document doc = temp.Document;
			// A paragraph counts as a heading only if it has text, has an outline level other than
			// Body, and is not itself part of the table of contents.
			if (!string.IsNullOrEmpty(temp.Text) && temp.Format.OutlineLevel != OutlineLevel.Body && !doc.TOC.IsTocParagraph(temp))
			{
				result = true;
				// If a paragraph is laid out again, its stored page is overwritten, so the last
				// page it reached wins.
				if (GetParagraphIndices().ContainsKey(temp))
					GetParagraphIndices()[temp] = GetActiveItem().GetPageNumber() + 1;
				else
					GetParagraphIndices().Add(temp, GetActiveItem().GetPageNumber() + 1);
			}

			// When the same heading is tracked twice in a row, its earlier line entry is dropped.
			// UpdateField then adds a fresh one, so only one entry remains per consecutive
			// heading.
			if (result && temp == currentParagraph && GetLineIndices().Count > 0)
				GetLineIndices().RemoveAt(GetLineIndices().Count - 1);
		}

		// This is set even to null, so any non-paragraph element ends the "same paragraph" run.
		currentParagraph = temp;
		return result;
	}

	/// <summary>
	/// Updates page related fields while laying out an element.
	/// </summary>
	private void UpdateField(object sender, LayoutBlock node)
	{
		IField field;
		if (node.Owner() is IField)
			field = node.Owner() as IField;
		else if (node.Owner() is TextSegment && (node.Owner() as TextSegment).GetSourceItem() is IField)
			field = (node.Owner() as TextSegment).GetSourceItem() as IField;
		else
			field = null;

		if (field == null)
		{
			// Elements that are not fields are checked only for heading tracking, and only while
			// page numbers are being collected.
			if (collectingPageNumbers && TrackParagraph((IHasIdentity)node.Owner()))
				GetLineIndices().Add(GetActiveItem().GetPageNumber() + 1);
			return;
		}

		// Hyperlink fields return early and are the only fields that leave fieldUpdatePending
		// unchanged.
		if (field.Type == FieldType.FieldHyperlink)
			return;

		if (field.Type == FieldType.FieldPage)
		{
			node.Label = (field as TextRange).Text;
			if (isNewPage)
			{
				int pageNumber = GetActiveItem().GetPageNumber() + 1;
				(field as Field).SetResultText(pageNumber.ToString());
			}
		}
		else if (field.Type == FieldType.FieldNumPages)
		{
			// The total page count is unknown until layout ends, so the field and its node are
			// handed to the active page item and marked as placed.
			GetActiveItem().AddMainField(field);
			GetActiveItem().AddLayoutItem(node);
			node.IsPlaced = true;
		}
		else if (field.Type == FieldType.FieldSectionPages)
		{
			GetActiveItem().AddSecondaryField(field);
			GetActiveItem().AddLayoutItem(node);
			node.IsPlaced = true;
		}
		else if (field.Type == FieldType.FieldPageRef)
		{
			string fieldCode = (field as Field).Code.Trim();
			string[] codeParts = fieldCode.Split(new char[] { ' ' });
			// The bookmark name is the second space-separated token of the field code. Without one
			// it is empty.
			string bookmarkName = codeParts.Length > 1 ? codeParts[1] : string.Empty;
			// The comparison is made on the lowercased name, so the prefix check ignores case.
			if (!bookmarkName.ToLower().StartsWith("placeholder_prefix"))
			{
				if (GetDocument().DocLayoter.bookmarkIndices.ContainsKey(bookmarkName))
				{
					int pageNumber = GetDocument().DocLayoter.bookmarkIndices[bookmarkName];
					node.Label = pageNumber.ToString();
				}
				else
				{
					// The bookmark's page is not known yet, so the reference is deferred to the
					// active page item.
					GetActiveItem().GetPageRefFields().Add(field);
					GetActiveItem().AddLayoutItem(node);
					node.IsPlaced = true;
				}
			}
		}
		else if (field.Type == FieldType.FieldTOCEntry && collectingPageNumbers && GetIsKeepTogether())
		{
			GetLineIndices().Add(GetActiveItem().GetPageNumber() + 1);
		}

		// Set for every field type that reaches this point, including types with no branch above.
		fieldUpdatePending = true;
	}

	/// <summary>
	/// Gets the text of the text ranges inside the field range.
	/// </summary>
	/// <param name="field"></param>
	/// <returns></returns>
	private string GetRangeText(Field field)
	{
		string strText = string.Empty;
		foreach (ParagraphBase paraBase in field.Range.GetItems())
		{
			// Only TextRange items add text. A range without any yields an empty string.
			if (paraBase is TextRange)
				strText += (paraBase as TextRange).Text;
		}
		return strText;
	}

	/// <summary>
	/// Listens Splitting Elemement event
	/// </summary>
	/// <returns>True if a layout area is available</returns>
	bool IPageLayoutVisitor.Arrange(out RectangleF LayoutSize, out RectangleF actualSize, ref int containerIndex, ref bool containerSplitted, bool toDraw)
	{
		int columnCount = GetSection().Columns.Count;
		if (!toDraw)
		{
			// A pass that does not draw always measures from the first column.
			columnIndex = 0;
			ColumnOffset = 0f;
		}

		bool sectionBreak = false;
		// With zero columns, the area counts as used up after one call. Otherwise it is used up
		// once columnIndex passes the last column. Example: with 2 columns, columnIndex 2 is
		// exhausted.
		bool columnsExhausted = columnCount == 0
			? columnIndex > 0
			: columnCount > 0 && columnIndex > columnCount - 1;
		bool breakRequested = LayoutSectionBreak(ref sectionBreak);
		bool startNewPage = columnsExhausted || breakRequested;
		// Runs after LayoutSectionBreak, which has already set sectionBreak for the test below.
		RemoveTrailingPageBreak();

		// A page starts when the area is used up or a break is requested, provided content width
		// equals column width or a split container meets no section break. ContinuesFromPrevious
		// forces a new page on its own.
		if ((startNewPage && (contentWidth == columnWidth || (!containerSplitted && !sectionBreak))) || ContinuesFromPrevious)
		{
			StartNewPage();
			BuildHeaderFooters();
			ResetPageState();
		}

		LayoutSize = GetActiveItem().GetFooterRectangle();
		actualSize = GetPageRect(toDraw);
		containerSplitted = UpdateSplitState(containerSplitted);

		// When columns are unequal and the first column of a split container is drawn, the width
		// becomes the sum of all column widths.
		if (containerSplitted && !isCompleted && GetSection().Columns.Count > 1 && columnIndex == 0 && toDraw
			&& !GetSection().PageSetup.EqualColumnWidth && !ShouldKeepColumnWidth())
		{
			float width = 0f;
			for (int i = 0; i < GetSection().Columns.Count; i++)
			{
				width += GetSection().Columns[i].Width;
			}
			actualSize.Width = width;
			lastColumnWidth = width;
		}

		if (isCompleted)
		{
			// The pending spacing is computed only at the first column, and later columns reuse
			// it.
			if (columnIndex == 0)
			{
				PendingSpacing = ComputePendingSpacing();
			}
			containerSplitted = false;
			if (actualSize.Height > PendingSpacing)
			{
				actualSize.Height = PendingSpacing;
			}
		}

		lastLocation = actualSize.Location;
		containerIndex = columnIndex;
		// The column index handed out is the one before the increment, and the next call moves on
		// to the following column.
		columnIndex++;
		return !actualSize.Equals(RectangleF.Empty);
	}

	/// <summary>
	/// Gets the body area of the current page and applies the section's page numbering.
	/// </summary>
	private RectangleF GetPageRect(bool toDraw)
	{
		RectangleF bodyRect = GetBodyRect(toDraw);
		float minimumHeight = GetMinimumHeight();
		// On a continuous section break where the remaining body is shorter than the minimum, a
		// new page starts and its fresh body area is returned without any numbering.
		if (bodyRect.Height < minimumHeight && GetSection().BreakCode == SectionBreakType.NoBreak)
		{
			StartNewPage();
			BuildHeaderFooters();
			ResetPageState();
			bodyRect = GetBodyRect(toDraw);
			return bodyRect;
		}

		if (!isDisposed || GetSection().BreakCode != SectionBreakType.NoBreak)
			return bodyRect;

		LayoutInfo settings = (GetSection() as IHasIdentity).Identity();
		// Counts how many times this section has been split so far.
		settings.SetContainerAndSplitIndex(settings.GetContainerAndSplitIndex() + 1);

		bool restart = currentSection.PageSetup.RestartPageNumbering && currentSection.PreviousSibling != null && PageNumberRestarted;
		if (!restart)
		{
			// Without a restart, the starting number applies only on the very first page or on the
			// section's first split.
			if (PageIndex != 0 && (GetSection() as IHasIdentity).Identity().GetContainerAndSplitIndex() != 1)
				return bodyRect;
			if (currentSection.PageSetup.PageStartingNumber <= 0)
				return bodyRect;
		}

		// Stores the start minus one, so that GetPageNumber() + 1 in UpdateField gives the start.
		// Example: a start of 5 stores 4 and sets PageIndex to 5.
		CurrentPage.SetPageNumber(currentSection.PageSetup.PageStartingNumber - 1);
		PageIndex = CurrentPage.GetPageNumber();
		PageIndex++;
		return bodyRect;
	}

	#endregion
}
