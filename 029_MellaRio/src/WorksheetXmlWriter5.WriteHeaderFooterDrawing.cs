/*
 * Serializes parts of a worksheet's XML: the legacyDrawing reference to header and footer shapes,
 * the comment authors and comment list, the dimension range, and the sheetViews block with its
 * pane. WriteCommentAuthors has to run before WriteComments, because it builds the author-to-index
 * dictionary that WriteComment looks up. WriteHeaderFooterDrawing may create a relation id and
 * store it on the sheet's DataHolder, so later writes reuse the same id. WriteSheetView2 writes
 * the view attributes first and then hands child content to WriteSheetView and WriteSelection
 * inside the same sheetView element.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter5
{
	#region Methods.Serialize

    /// <summary>
    /// Writes the reference to the header and footer drawing part of the sheet.
    /// </summary>
    /// <param name="xmlWriter">Xml writer</param>
    /// <param name="sheet">Sheet to serialize</param>
    /// <param name="pageSetupTarget">Provides the namespace of the element</param>
    /// <param name="relations">Relations collection</param>
    internal static void WriteHeaderFooterDrawing(XmlWriter xmlWriter, XlsWorksheetBase sheet,
                          IPageSetupTarget pageSetupTarget,
                          RelationsCollection relations)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // A relation id already held by the data holder counts as well as the shapes, so a sheet
        // with no shapes but a stored id still gets its legacyDrawing element.
        XlsHeaderFooterShapeCollection shapes = sheet.InnerHeaderFooterShapes;
        WorksheetPartWriter dataHolder = sheet.DataHolder;
        string relationId = dataHolder.GetShapesRelationId();

        if ((shapes == null || shapes.Count == 0) && relationId == null)
            return;

        // The id is created only when none is stored yet; if the caller passed no relations
        // collection, the data holder's own collection is used instead.
        if (relationId == null)
        {
            if (relations == null)
                relations = dataHolder.GetRelations();

            // Storing the new id on the data holder lets later calls reuse it, and the collection
            // keeps the id under a null value until a target is assigned.
            dataHolder.SetShapesRelationId(relationId = relations.GenerateRelationId());
            relations[relationId] = null;
        }

        // The element's namespace comes from pageSetupTarget.Key(), and its id attribute carries
        // the relation id found or created above.
        xmlWriter.WriteStartElement("legacyDrawing", pageSetupTarget.Key());
        xmlWriter.WriteAttributeString("id",
            RecordTableEnumerator.b("", 17), relationId);
        xmlWriter.WriteEndElement();
    }
	#endregion

	#region Methods.Comments
	/// <summary>
    /// Writes the comment list of the worksheet.
	/// </summary>
	/// <param name="xmlWriter">XmlWriter to write into.</param>
	/// <param name="worksheet">Worksheet to serialize.</param>
    /// <param name="indexes">The indexes dictionary.</param>
	private void WriteComments(XmlWriter xmlWriter,
        XlsWorksheet worksheet, IDictionary<string, int> indexes)
	{
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
		if( worksheet == null )
			throw new ArgumentNullException( "worksheet" );
		if( indexes == null )
			throw new ArgumentNullException( "indexes" );

		// An empty collection writes nothing at all, so no empty commentList element is produced.
		XlsCommentsCollection comments = worksheet.InnerComments;
		int count = comments.Count;
		if( count > 0 )
		{
			xmlWriter.WriteStartElement( "commentList" );

            int i = 0;
            int itemCount = comments.Count;
            for (; i < itemCount; i++)
            {
				ICommentShape comment = comments[i];
				// Each comment's author must already be a key in indexes, so the dictionary has to
				// come from WriteCommentAuthors for the same worksheet.
				WriteComment( xmlWriter, comment, indexes );	
			}
			xmlWriter.WriteEndElement();
		}
	}

    /// <summary>
    /// Writes a single comment.
    /// </summary>
    /// <param name="xmlWriter">XmlWriter to write into</param>
    /// <param name="comment">comment</param>
    /// <param name="indexes">indexes</param>
	private void WriteComment(XmlWriter xmlWriter,
		ICommentShape comment, IDictionary<string, int> indexes)
	{
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
		if( comment == null )
			throw new ArgumentNullException( "comment" );
		if( indexes == null )
			throw new ArgumentNullException( "indexes" );

        // The ref attribute is the cell name built from the comment's column and row through
        // CellKeyHelper.
        string reference = CellKeyHelper.GetCellName(comment.Column, comment.Row);
		// The dictionary indexer throws KeyNotFoundException when the author was never indexed.
		int authorId = indexes[comment.Author];
		// The cast requires the concrete XlsComment type, because its InnerRichText is needed for
		// the text body; any other ICommentShape implementation throws InvalidCastException.
		XlsComment newComment = (XlsComment)comment;

		xmlWriter.WriteStartElement( "comment" );
		xmlWriter.WriteAttributeString( "ref", reference );
		xmlWriter.WriteAttributeString( "authorId", authorId.ToString() );
		xmlWriter.WriteStartElement( "text" );
        // The rich text runs are serialized inside the text element, which is closed before the
        // comment element.
        SerializeRichString(xmlWriter, newComment.InnerRichText.TextObject);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the authors of the worksheet comments.
	/// </summary>
	/// <param name="xmlWriter">XmlWriter to write into.</param>
	/// <param name="worksheet">Worksheet to serialize.</param>
    /// <returns>Index of each author, or null when there are no comments.</returns>
	private IDictionary<string, int> WriteCommentAuthors(XmlWriter xmlWriter,
		XlsWorksheet worksheet)
	{
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
		if( worksheet == null )
			throw new ArgumentNullException( "worksheet" );

		XlsCommentsCollection comments = worksheet.InnerComments;
		int count;
		int index = 0;
		IDictionary<string, int> retValue = null;
		count = comments.Count;

		// With no comments the method returns null and writes no authors element. WriteComments
		// throws ArgumentNullException on a null dictionary, so callers must skip it in that case.
		if( count > 0 )
		{
			int i;
			string author;

			retValue = new Dictionary<string, int>( );
			xmlWriter.WriteStartElement( "authors" );
			for( i = 0; i < count; i++ )
			{
				ICommentShape comment = comments[i];
				author = comment.Author;
				// Each author is written once and indexed in first-seen order. For example,
				// authors "A", "B", "A" give A=0 and B=1 and write two author elements. A null
				// author makes ContainsKey throw ArgumentNullException.
				if( !retValue.ContainsKey( author ) )
				{
					xmlWriter.WriteElementString( "author", author );
					retValue.Add( author, index );
					index ++;
				}
			}
			xmlWriter.WriteEndElement( );
		}
		return retValue;
	}

	#endregion

	#region Methods.Worksheets

    /// <summary>
    /// Writes the used range of the worksheet.
    /// </summary>
    /// <param name="xmlWriter">XmlWriter to write into</param>
    /// <param name="worksheet">Worksheet to serialize.</param>
	private void WriteDimension(XmlWriter xmlWriter, XlsWorksheet worksheet)
	{
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        // The element is skipped when the first row or first column is not positive, or when the
        // last column exceeds the workbook's MaxColumnCount.
        if (worksheet.FirstRow <= 0 || worksheet.FirstColumn <= 0 ||
            worksheet.LastColumn > worksheet.Workbook.MaxColumnCount)
            return;

        // save dimensions node
		xmlWriter.WriteStartElement( "dimension" );

        // save cell range
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 17), worksheet.AllocatedRange.RangeAddressLocal);

        // Save dimensions node end
		xmlWriter.WriteEndElement();
	}

	#endregion

    #region Methods.WorkbookView

    /// <summary>
    /// Writes the sheet views of the worksheet.
    /// </summary>
    /// <param name="xmlWriter">XmlWriter to write into.</param>
    /// <param name="sheet">Worksheet to serialize.</param>
    private void WriteSheetView2(XmlWriter xmlWriter, XlsWorksheet sheet)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        xmlWriter.WriteStartElement("sheetViews");
        {
            xmlWriter.WriteStartElement("sheetView");

            IWorkbook workbook = sheet.Workbook;

            WriteAttribute(xmlWriter, "windowProtection", workbook.IsWindowProtection, false);

            IXLSRange topLeftCell = sheet.TopLeftCell;

            // TopLeftCell is used only when panes are not frozen and the cell is not at column 1,
            // row 1. For example, an unfrozen sheet scrolled to column 3, row 5 writes that cell's
            // address. Otherwise the stored TopLeftCellOfSheet string is written if it is
            // non-empty.
            if (!sheet.IsFreezePanes && topLeftCell != null && (topLeftCell.Column != 1 || topLeftCell.Row != 1))
                xmlWriter.WriteAttributeString("topLeftCell", topLeftCell.RangeAddressLocal);
            else if (sheet.TopLeftCellOfSheet != string.Empty)
                xmlWriter.WriteAttributeString("topLeftCell", sheet.TopLeftCellOfSheet);

            WriteAttribute(xmlWriter, "showGridLines", sheet.GridLinesVisible, true);
            WriteAttribute(xmlWriter, "showRowColHeaders", sheet.RowColumnHeadersVisible, true);
            WriteAttribute(xmlWriter, "showZeros", sheet.IsDisplayZeros, true);
            WriteIntAttribute(xmlWriter, "zoomScale", sheet.Zoom, 100);
            WriteIntAttribute(xmlWriter, "zoomScaleNormal", sheet.ZoomScaleNormal, 0);
            WriteIntAttribute(xmlWriter, "zoomScaleSheetLayoutView", sheet.ZoomScalePageBreakView, 0);
            WriteIntAttribute(xmlWriter, "zoomScalePageLayoutView", sheet.ZoomScalePageLayoutView, 0);
            WriteAttribute(xmlWriter, "rightToLeft", sheet.IsRightToLeft, false);

            // colorId is written only for a non-default grid colour, as the integer value of the
            // GridLineColor enum.
            if (!sheet.WindowTwo.IsDefaultGridColor)
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
                xmlWriter.WriteAttributeString("colorId", ((int)sheet.GridLineColor).ToString());
            }

            // The page break preview flag takes precedence, and ViewMode is read only when it is
            // off. A mode other than the three listed writes no view attribute.
            if (sheet.WindowTwo.IsPageBreakPreview)
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            }
            else
            {
                ViewMode mode = sheet.ViewMode;

                switch (mode)
                {
                    case ViewMode.Normal:
                        xmlWriter.WriteAttributeString("view", "normal");
                        break;
                    case ViewMode.Preview:
                        xmlWriter.WriteAttributeString("view", "pageBreakPreview");
                        break;
                    case ViewMode.Layout:
                        xmlWriter.WriteAttributeString("view", "pageLayout");
                        break;
                    default:
                        break;
                }
            }

            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));

            // Child content comes after every attribute, because XmlWriter rejects attributes once
            // an element's content has started.
            this.WriteSheetView(xmlWriter, sheet);
            WriteSelection(xmlWriter, sheet);

            xmlWriter.WriteEndElement();//SheetView End
        }

        xmlWriter.WriteEndElement();//sheetViews End
    }

    /// <summary>
    /// Writes the active pane of the worksheet.
    /// </summary>
    /// <param name="xmlWriter">XmlWriter to write into.</param>
    /// <param name="sheet">Worksheet to serialize.</param>
    private void WriteSelection(XmlWriter xmlWriter, XlsWorksheet sheet)
    {
        // Without an active cell no pane element is written.
        IXLSRange pane = sheet.ActiveCell;

        if (pane != null)
        {
            string activeCellName = pane.RangeAddressLocal;
            xmlWriter.WriteStartElement("pane");

            // activePane is written only when the sheet has a Pane. The value from
            // UpdateActivePane is cast to the ActivePane enum, and ToString writes the member's
            // name.
            if (sheet.Pane != null)
                xmlWriter.WriteAttributeString("activePane",
                    ((ActivePaneKind.ActivePane)this.UpdateActivePane(sheet.Pane)).ToString());

            // The same local address of the active cell is used both for activeCell and for the
            // following attribute.
            xmlWriter.WriteAttributeString("activeCell", activeCellName);
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 9), activeCellName);
            xmlWriter.WriteEndElement();//pane End
        }
    }

    #endregion
}
