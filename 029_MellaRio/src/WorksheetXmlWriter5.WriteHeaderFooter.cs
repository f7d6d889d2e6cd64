/*
 * Writes parts of a spreadsheet XML package through an XmlWriter: the header and footer block with
 * its page setup flags, the sheet properties element, a background picture, and the extended
 * document properties. Each writer method checks its arguments, opens one element, writes that
 * element's attributes before any child elements, and closes the element it opened. Two small
 * helpers turn print enums into attribute text. WriteBackground also changes state held by the
 * workbook and the sheet: it adds to the content type defaults, stores the image, and adds a sheet
 * relationship.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter5
{
    #region WriteHeaderFooter Methods

    /// <summary>
    /// Both setup flags are read once and decide which string pairs are emitted. Any child element
    /// is written only when its string is neither null nor empty.
    /// </summary>
    internal static void WriteHeaderFooter(XmlWriter writer, IPageSetupBase pageSetupBase, IPageSetupTarget record)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (pageSetupBase == null)
            throw new ArgumentNullException("pageSetupBase");

        XlsPageSetupBase setup = (XlsPageSetupBase)pageSetupBase;

        string header = setup.FullHeaderString;
        string footer = setup.FullFooterString;

        string firstHeader = setup.FirstHeaderString;
        string firstFooter = setup.FirstFooterString;

        string oddHeader = setup.OddHeaderString;
        string oddFooter = setup.OddFooterString;

        string evenHeader = setup.EvenHeaderString;
        string evenFooter = setup.EvenFooterString;

        // The four attributes must follow the start element at once, because XmlWriter does not
        // allow attributes after a child element has been written.
        writer.WriteStartElement("pageMargins", record.Key());
        WriteIntAttribute(writer, "pageMargins", setup.AlignWithMargins, 1);
        WriteIntAttribute(writer, "pageMargins", setup.DifferentOddEven, 0);
        WriteIntAttribute(writer, "pageMargins", setup.DifferentFirst, 0);
        WriteIntAttribute(writer, "pageMargins", setup.ScaleWithDoc, 1);

        // Any non-zero DifferentOddEven value writes the odd and even pairs instead of the plain
        // header and footer, so the full strings are ignored in that case.
        if (setup.DifferentOddEven != 0)
        {
            if (!string.IsNullOrEmpty(oddHeader)) writer.WriteElementString("oddHeader", record.Key(), oddHeader);
            if (!string.IsNullOrEmpty(oddFooter)) writer.WriteElementString("oddFooter", record.Key(), oddFooter);

            if (!string.IsNullOrEmpty(evenHeader)) writer.WriteElementString("evenHeader", record.Key(), evenHeader);
            if (!string.IsNullOrEmpty(evenFooter)) writer.WriteElementString("evenFooter", record.Key(), evenFooter);
        }
        else
        {
            if (!string.IsNullOrEmpty(header)) writer.WriteElementString("header", record.Key(), header);
            if (!string.IsNullOrEmpty(footer)) writer.WriteElementString("footer", record.Key(), footer);
        }

        // Unlike the odd and even test, this one needs exactly 1; any other non-zero value writes
        // no first-page strings.
        if (setup.DifferentFirst == 1)
        {
            if (!string.IsNullOrEmpty(firstHeader)) writer.WriteElementString("firstHeader", record.Key(), firstHeader);
            if (!string.IsNullOrEmpty(firstFooter)) writer.WriteElementString("firstFooter", record.Key(), firstFooter);
        }

        writer.WriteEndElement();
    }

    #endregion

    /// <summary>
    /// Maps the three comment print modes to their attribute text. Any other value, such as an
    /// integer cast to the enum, throws ArgumentOutOfRangeException.
    /// </summary>
    private static string GetPrintComments(MellaRio.PrintCommentType value)
    {
        switch (value)
        {
            case PrintCommentType.SheetEnd:
                return "atEnd";
            case PrintCommentType.InPlace:
                return "asDisplayed";
            case PrintCommentType.NoComments:
                return "none";
        }

        throw new ArgumentOutOfRangeException("value");
    }

    /// <summary>
    /// Maps each of the four error print modes to its attribute text; any value outside them
    /// throws.
    /// </summary>
    private static string GetPrintErrors(MellaRio.PrintErrorsType value)
    {
        switch (value)
        {
            case PrintErrorsType.Displayed:
                return "displayed";
            case PrintErrorsType.Blank:
                return "blank";
            case PrintErrorsType.Dash:
                return "dash";
            case PrintErrorsType.NA:
                return "NA";
        }

        throw new ArgumentOutOfRangeException("value");
    }

    /// <summary>
    /// Escapes only the ampersand, so "A&amp;B" becomes "A&amp;amp;B" while angle brackets and
    /// quotes pass through unchanged; null input returns null.
    /// </summary>
    private string ReplaceSpecialChar(string str)
    {
        if (str == null)
            return null;

        return str.Replace("&", "&amp;");
    }

    #region WriteSheetProperties Methods
    private void WriteSheetProperties(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        ExcelColors tabColor = sheet.TabKnownColor;
        string str = sheet.CodeName;

        writer.WriteStartElement("sheetPr");
        WriteAttribute(writer, TransitionEvaluationAttr, sheet.IsTransitionEvaluation, false);
        // The code name is written only when the workbook has macros and the name is non-empty.
        if (workbook.HasMacros)
        {
            if (str != null && str.Length > 0)
                writer.WriteAttributeString("codeName", str);
        }

        // A theme tab color writes its theme and tint attributes, leaving out either one whose
        // value is -1. For example, theme 4 with tint -1 gives tabColor theme="4".
        if (sheet.TabColorObject.ColorType == MellaRio.ColorType.Theme)
        {
            writer.WriteStartElement("tabColor");
            if (sheet.TabColorObject.Value != -1)
                writer.WriteAttributeString("theme", sheet.TabColorObject.Value.ToString());
            if (sheet.TabColorObject.Tint != -1)
                writer.WriteAttributeString("tint", sheet.TabColorObject.Tint.ToString());
            writer.WriteEndElement();
        }
        else
        {
            // A non-theme color is written as its integer palette index, and the value -1 means no
            // tab color element at all.
            if (tabColor != (ExcelColors)(-1))
            {
                writer.WriteStartElement("tabColor");
                writer.WriteAttributeString("indexed", ((int)tabColor).ToString());
                writer.WriteEndElement();
            }
        }
        IPageSetup setup = sheet.PageSetup;
        
        // outlinePr
        if (!setup.IsSummaryColumnRight || !setup.IsSummaryRowBelow)
        {
            writer.WriteStartElement("outlinePr");
            WriteAttribute(writer, SummaryRight, setup.IsSummaryColumnRight, true);
            WriteAttribute(writer, SummaryBelow, setup.IsSummaryRowBelow, true);
            writer.WriteEndElement();
        }
        // outlinePr

        // pageSetUpPr
        if (setup.IsFitToPage)
        {
            writer.WriteStartElement("pageSetUpPr");
            WriteAttribute(writer, FitToPage, setup.IsFitToPage, false);
            writer.WriteEndElement();
        }
        // pageSetUpPr
        writer.WriteEndElement();
    }
    #endregion

    #region WriteBackground Methods
    private void WriteBackground(XmlWriter writer, XlsWorksheet worksheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        Image img = worksheet.PageSetup.BackgoundImage;

        // With no background image, no content type, stored image, relation or picture element is
        // created.
        if (img == null)
            return;

        WorksheetPartWriter part = worksheet.DataHolder;
        WorkbookDataHolder context = part.GetContext();

        string extension;
        // One call derives both the MIME type and the file extension from the image's raw format.
        // The extension then keys the package's content type defaults, and a repeated extension
        // simply overwrites its entry.
        string contentType = WorkbookDataHolder.GetImageContentType(img.RawFormat, out extension);
        context.GetContentTypeDefaults()[extension] = contentType;

        string imagePath = context.AddImage(img, null);

        RelationsCollection relation = part.GetRelations();
        // A new relation id maps to the stored image path made absolute with a leading slash. The
        // same id is then written as the picture's id attribute.
        string sourceId = relation.GenerateRelationId();
        relation[sourceId] = new NamedFlag("/" + imagePath, CellTokenMapper.ImageRelationship);

        writer.WriteStartElement("picture");
        // The namespace argument is null, so XmlWriter must resolve RelationshipPrefix from a
        // declaration already in scope.
        writer.WriteAttributeString(RelationshipPrefix, "id", null, sourceId);
        writer.WriteEndElement();
    }
    #endregion

    #region WriteDocumentProperties Methods
    public void WriteDocumentProperties(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // Passing true writes standalone="yes" in the XML declaration, so this must be the first
        // output on a fresh writer.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("Properties", ExtendedPropertiesNamespace);

        XlsBuiltInDocumentProperties bp = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
        // String properties pass null and count properties pass int.MinValue as the last argument,
        // matching the TimeSpan.MinValue check used for edit time below.
        WriteStringElementIfNeeded(writer, "Properties", bp.ApplicationName, null);
        WriteStringElementIfNeeded(writer, "Properties", bp.Characters, int.MinValue);
        WriteStringElementIfNeeded(writer, "Properties", bp.Company, null);            
        WriteStringElementIfNeeded(writer, "Properties", bp.LineCount, int.MinValue);
        WriteStringElementIfNeeded(writer, "Properties", bp.Manager, null);
        WriteStringElementIfNeeded(writer, "Properties", bp.MultimediaClipCount, int.MinValue);
        WriteStringElementIfNeeded(writer, "Properties", bp.SlideCount, int.MinValue);
        WriteStringElementIfNeeded(writer, "Properties", bp.PageCount, int.MinValue);
        WriteStringElementIfNeeded(writer, "Properties", bp.ParagraphCount, int.MinValue);
        WriteStringElementIfNeeded(writer, "Properties", bp.PresentationTarget, null);
        WriteStringElementIfNeeded(writer, "Properties", bp.Template, null);

        TimeSpan editTime = bp.EditTime;
        if (editTime != TimeSpan.MinValue)
        {
            // The cast truncates toward zero, so an edit time of 90.7 minutes is written as 90.
            int minutes = (int)editTime.TotalMinutes;
            writer.WriteElementString("TotalTime", minutes.ToString());
        }

        WriteStringElementIfNeeded(writer, "Properties", bp.WordCount, int.MinValue);

        CustomDocumentProperties customProperties = (CustomDocumentProperties)workbook.CustomDocumentProperties;
        // The mark-as-final flag is stored as a custom property whose blob is decoded as UTF-16.
        // The last character is dropped before writing, so a 10-byte blob gives 5 characters and 4
        // are written.
        DocumentProperty prop = customProperties.FindProperty("_MarkAsFinal") as DocumentProperty;
        if (prop != null)
        {
            byte[] text = (byte[])prop.Blob;
            string final = Encoding.Unicode.GetString(text, 0, text.Length);
            final = final.Remove(final.Length - 1);
            writer.WriteElementString("MarkAsFinal", final);
        }

        writer.WriteEndElement();
    }

    #endregion
}
