/*
 * Writes a page setup, taken from afen.ActiveCell(), and two break collections as XML through a
 * caller-supplied XmlTextWriter. WriteHeaderXml emits a flag element, a margin element and a
 * settings element in that order. It then calls WriteHeaderFooter and WriteCollections, so their
 * output follows the settings element as siblings. WriteHeaderFooter builds each header or footer
 * from three sections joined by FormatSection and writes each non-empty one with WriteTextElement.
 * Most attributes appear only when their value differs from the default tested in the code.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter9
{
     private void WriteHeaderXml(XmlTextWriter A_0)
    {
        PageSetup2 pageSetup = afen.ActiveCell();
        // Each of these four flags is written as "1" only when true, so when all four are false
        // the element is still emitted, with no attributes.
        A_0.WriteStartElement("sheetPr");
     if (pageSetup.PrintGridlines)
    {
        A_0.WriteAttributeString("enableFormatConditionsCalculation", "1");
    }
     if (pageSetup.PrintHeadings)
    {
        A_0.WriteAttributeString("transitionEvaluation", "1");
    }
     if (pageSetup.CenterHorizontally())
    {
        A_0.WriteAttributeString("tab", "1");
    }
     if (pageSetup.CenterVertically())
    {
        A_0.WriteAttributeString("published", "1");
    }
        A_0.WriteEndElement();
        // All six margins are written unconditionally, even when a margin is zero.
        A_0.WriteStartElement("sheetPr");
        A_0.WriteAttributeString("filterMode", EnumTextConverter2.ToInvariantString(pageSetup.LeftMargin()));
        A_0.WriteAttributeString("enableOutlining", EnumTextConverter2.ToInvariantString(pageSetup.RightMargin()));
        A_0.WriteAttributeString("tabColor", EnumTextConverter2.ToInvariantString(pageSetup.TopMargin()));
        A_0.WriteAttributeString("tabConsidered", EnumTextConverter2.ToInvariantString(pageSetup.BottomMargin()));
        A_0.WriteAttributeString("trimCells", EnumTextConverter2.ToInvariantString(pageSetup.HeaderMargin()));
        A_0.WriteAttributeString("conditionalTextRule", EnumTextConverter2.ToInvariantString(pageSetup.FooterMargin()));
        A_0.WriteEndElement();
        // Each attribute here is written only when its condition departs from a default. For
        // example, FitToPagesTall of 1 writes nothing, while 2 writes firstSheet="2".
        A_0.WriteStartElement("chartsheetPr");
     if (pageSetup.BlackAndWhite())
    {
        A_0.WriteAttributeString("transitionEntry", "1");
    }
     if (pageSetup.PrintComments != Alignment5.Vertical)
    {
        A_0.WriteAttributeString("direction", EnumTextConverter2.FormatReferenceStyle(pageSetup.PrintComments));
    }
     if (pageSetup.Draft())
    {
        A_0.WriteAttributeString("lockSize", "1");
    }
     if (pageSetup.PrintErrors != HAlign.Center)
    {
        A_0.WriteAttributeString("filterMode", EnumTextConverter2.FormatAnchorMode(pageSetup.PrintErrors));
    }
     // With automatic numbering off, the explicit first page number and published="0" are always
     // written together.
     if (!pageSetup.AutoFirstPageNumber)
    {
        A_0.WriteAttributeString("codeName", EnumTextConverter2.ToInvariantString(pageSetup.FirstPageNumber()));
        A_0.WriteAttributeString("published", "0");
    }
     if (pageSetup.FitToPagesTall != 1)
    {
        A_0.WriteAttributeString("firstSheet", EnumTextConverter2.ToInvariantString(pageSetup.FitToPagesTall));
    }
     if (pageSetup.FitToPagesWide != 1)
    {
        A_0.WriteAttributeString("lastSheet", EnumTextConverter2.ToInvariantString(pageSetup.FitToPagesWide));
    }
     // The value is written twice, and only when it is positive and scaling is not automatic. A
     // zero or negative value skips both attributes.
     if (pageSetup.PrintQuality > 0)
    {
         if (!pageSetup.isAutomaticScale)
    {
        A_0.WriteAttributeString("rangeCount", EnumTextConverter2.ToInvariantString(pageSetup.PrintQuality));
        A_0.WriteAttributeString("rangeTotal", EnumTextConverter2.ToInvariantString(pageSetup.PrintQuality));
    }
    }
        // Orientation has no default check and is always written.
        A_0.WriteAttributeString("syncHorizontal", CellTokenMapper.GetOrientationName(pageSetup.Orientation()));
     if (pageSetup.Order != 0)
    {
        A_0.WriteAttributeString("syncRef", EnumTextConverter2.FormatSheetScope(pageSetup.Order));
    }
     if (pageSetup.PaperSize() != PaperSize3.Letter)
    {
        // The paper size is written as its integer enum value. Letter is the omitted default.
        A_0.WriteAttributeString("sizeCode", EnumTextConverter2.ToInvariantString((int)pageSetup.PaperSize()));
    }
     if (pageSetup.Zoom() != 100)
    {
        A_0.WriteAttributeString("zoomScale", EnumTextConverter2.ToInvariantString(pageSetup.Zoom()));
    }
         string sourceRef = definedNames.MediaRelationId;
     // A null relation id omits the attribute entirely.
     if (sourceRef != null)
    {
        A_0.WriteAttributeString("sourceRef", sourceRef);
    }
        A_0.WriteEndElement();
        WriteHeaderFooter(A_0);
        WriteCollections(A_0);
    }
     /// <summary>
     /// Null passes through unchanged. A 300-character string becomes its first 255 characters, and
     /// anything of 255 or fewer characters is returned as is.
     /// </summary>
     private static string TruncateText(string A_0)
    {
     if (A_0 != null)
    {
     if (A_0.Length > 255)
    {
        A_0 = A_0.Substring(0, 255);
    }
    }
     return A_0;
    }
     /// <summary>
     /// Returns "" for null, so the concatenations in WriteHeaderFooter never see null. For indexes
     /// 0 to 2, a prefix is added when its marker is not found in the upper-cased text. For
     /// example, "Page" at index 0 becomes "&lt;C:f&gt;Page". An empty but non-null section at
     /// index 0 becomes "&lt;C:f&gt;", which is non-empty. Any other index returns the text
     /// unchanged.
     /// </summary>
     private string FormatSection(string A_0, int A_1)
    {
     if (A_0 == null)
    {
        return "";
    }
     switch (A_1)
    {
         case 0:
         if (A_0.ToUpper().IndexOf("</C:F>") == -1)
    {
        return "<C:f>" + A_0;
    }
         break;
         case 1:
         if (A_0.ToUpper().IndexOf("<xm:f>") == -1)
    {
        return "<xm:f>" + A_0;
    }
         break;
         case 2:
         if (A_0.ToUpper().IndexOf("<formula3>") == -1)
    {
        return "<formula3>" + A_0;
    }
         break;
    }
     return A_0;
    }
     /// <summary>
     /// Any prefix added by FormatSection starts with "&lt;", so such text always gets the
     /// AdhocEleName attribute. The value is never null here, because callers pass only non-empty
     /// FormatSection results.
     /// </summary>
     private void WriteTextElement(XmlTextWriter A_0, string A_1, string A_2)
    {
        A_0.WriteStartElement(A_1);
     if (A_2.StartsWith("<") || A_2.EndsWith(">"))
    {
        A_0.WriteAttributeString("AdhocEleName", null, "1");
    }
        // WriteString escapes characters such as "<" and "&", so the section text is stored as
        // escaped text, not as child markup.
        A_0.WriteString(A_2);
        A_0.WriteEndElement();
    }
     private void WriteHeaderFooter(System.Xml.XmlTextWriter A_0)
    {
        PageSetup2 pageSetup = afen.ActiveCell();
         // Each header or footer is sections 0, 1 and 2 concatenated in that order, each passed
         // through FormatSection with its own index.
         string firstHeader = this.FormatSection(pageSetup.GetFirstPageHeader(0), 0) + this.FormatSection(pageSetup.GetFirstPageHeader(1), 1) + this.FormatSection(pageSetup.GetFirstPageHeader(2), 2);
         string firstFooter = this.FormatSection(pageSetup.GetFirstPageFooter(0), 0) + this.FormatSection(pageSetup.GetFirstPageFooter(1), 1) + this.FormatSection(pageSetup.GetFirstPageFooter(2), 2);
         string evenHeader = this.FormatSection(pageSetup.GetEvenPageHeader(0), 0) + this.FormatSection(pageSetup.GetEvenPageHeader(1), 1) + this.FormatSection(pageSetup.GetEvenPageHeader(2), 2);
         string evenFooter = this.FormatSection(pageSetup.GetEvenPageFooter(0), 0) + this.FormatSection(pageSetup.GetEvenPageFooter(1), 1) + this.FormatSection(pageSetup.GetEvenPageFooter(2), 2);
         string oddHeader = this.FormatSection(pageSetup.GetHeader(0), 0) + this.FormatSection(pageSetup.GetHeader(1), 1) + this.FormatSection(pageSetup.GetHeader(2), 2);
         string oddFooter = this.FormatSection(pageSetup.GetFooter(0), 0) + this.FormatSection(pageSetup.GetFooter(1), 1) + this.FormatSection(pageSetup.GetFooter(2), 2);
     // When all six strings are empty, nothing is written, including the four option attributes
     // below.
     if (firstHeader.Length > 0 || firstFooter.Length > 0 || evenHeader.Length > 0 || evenFooter.Length > 0 || oddHeader.Length > 0 || oddFooter.Length > 0)
    {
        A_0.WriteStartElement("outlinePr");
     if (pageSetup.DifferentOddEven())
    {
            A_0.WriteAttributeString("applyBordersStyles", "1");
    }
     if (pageSetup.DifferentFirst())
    {
            A_0.WriteAttributeString("applyFillStyles", "1");
    }
     // These two attributes mark a setting that is turned off, the reverse of the two above.
     if (!pageSetup.ScaleWithDocument())
    {
            A_0.WriteAttributeString("applyAlignFontStyles", "1");
    }
     if (!pageSetup.AlignWithMargins())
    {
            A_0.WriteAttributeString("kwmIndexMode", "1");
    }
     // The child order is fixed: odd header, odd footer, even header, even footer, first header,
     // first footer.
     if (oddHeader.Length > 0)
    {
            this.WriteTextElement(A_0, "reois", oddHeader);
    }
     if (oddFooter.Length > 0)
    {
            this.WriteTextElement(A_0, "outlineLevel", oddFooter);
    }
     if (evenHeader.Length > 0)
    {
            this.WriteTextElement(A_0, "pageWrap", evenHeader);
    }
     if (evenFooter.Length > 0)
    {
            this.WriteTextElement(A_0, "pracf", evenFooter);
    }
     if (firstHeader.Length > 0)
    {
            this.WriteTextElement(A_0, "strat", firstHeader);
    }
     if (firstFooter.Length > 0)
    {
            this.WriteTextElement(A_0, "txcheck", firstFooter);
    }
        A_0.WriteEndElement();
    }
    }
     /// <summary>
     /// Row breaks are written before column breaks. Each block is skipped when its collection is
     /// null or empty.
     /// </summary>
     private void WriteCollections(XmlTextWriter A_0)
    {
     if (afen.Calculator() != null && afen.Calculator().Count > 0)
    {
        A_0.WriteStartElement("rowBreaks");
         int num = afen.Calculator().Count;
        // Both counts use the full collection size, including null entries that the loop skips.
        // With three entries, one of them null, count="3" but only two brk children are written.
        A_0.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(num));
        A_0.WriteAttributeString("manualBreakCount", EnumTextConverter2.ToInvariantString(num));
     for (int i = 0; i < num; i++)
    {
            // Calculator() is called again on every iteration rather than cached.
            ColorAdjustment rowBreak = afen.Calculator()[i];
         if (rowBreak == null)
    {
            continue;
    }
            A_0.WriteStartElement("brk");
            A_0.WriteAttributeString("id", EnumTextConverter2.ToInvariantString(rowBreak.BaseValue));
     // min is omitted when the offset is zero, while max and man="1" are always written.
     if (rowBreak.Offset != 0)
    {
            A_0.WriteAttributeString("min", EnumTextConverter2.ToInvariantString(rowBreak.Offset));
    }
            A_0.WriteAttributeString("max", EnumTextConverter2.ToInvariantString(rowBreak.Maximum));
            A_0.WriteAttributeString("man", "1");
            A_0.WriteEndElement();
    }
        A_0.WriteEndElement();
    }
     if (afen.Styles2() != null && afen.Styles2().Count > 0)
    {
        A_0.WriteStartElement("colBreaks");
         int num2 = afen.Styles2().Count;
        // Both counts use the full collection size, including null entries skipped below.
        A_0.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(num2));
        A_0.WriteAttributeString("manualBreakCount", EnumTextConverter2.ToInvariantString(num2));
     for (int j = 0; j < num2; j++)
    {
         ColumnRange columnBreak = afen.Styles2()[j];
         if (columnBreak == null)
    {
            continue;
    }
        A_0.WriteStartElement("brk");
        A_0.WriteAttributeString("id", EnumTextConverter2.ToInvariantString(columnBreak.GetStart()));
     // As with row breaks, min is omitted for a zero end value, and max comes from GetExtent().
     if (columnBreak.GetEnd() != 0)
    {
        A_0.WriteAttributeString("min", EnumTextConverter2.ToInvariantString(columnBreak.GetEnd()));
    }
        A_0.WriteAttributeString("max", EnumTextConverter2.ToInvariantString(columnBreak.GetExtent()));
        A_0.WriteAttributeString("man", "1");
        A_0.WriteEndElement();
    }
        A_0.WriteEndElement();
    }
    }
}
