/*
 * Writes a run of nested XML elements through the writer field, reading its data from cellContext.
 * WriteSheet opens one element and writes text children, keeping what WriteTextElement returns in
 * fields. It then calls the color-style, entry and section writers in a fixed order and closes the
 * element. WriteColorStyle and WriteEntry share idCounter: each raises it, stamps the new number
 * on the element it opens, and pairs an id string with a key in attributeValues.
 * WriteBlankAttributes writes only attributes, so an element must already be open on the writer
 * when it runs.
 */
using System.Drawing;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes 31 attributes on the element currently open. Each one passes a prefix, a local name
    /// and a value built by calls to CellsColor.b, with a null namespace. XmlWriter accepts
    /// attributes only after WriteStartElement and before the element's first content. Callers must
    /// therefore invoke this straight after opening an element, before any child or text is
    /// written.
    /// </summary>
    private void WriteBlankAttributes()
    {
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
    }

    /// <summary>
    /// Produces one wrapper element whose children appear in the order of the calls below. Moving a
    /// call moves its output in the XML and can change which id each element receives.
    /// </summary>
    private void WriteSheet()
    {
        writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3));
        // Each WriteTextElement result is stored in a field, so BorderDefault and FillDefault are
        // overwritten on every call to this method.
        BorderDefault = WriteTextElement(cellContext.apkd().xhx());
        FillDefault = WriteTextElement(cellContext.apke().xhx());
        // When aplo() is false, VersionDefault is left alone and keeps whatever value it held
        // before this call.
        if (cellContext.aplo())
        {
            VersionDefault = WriteTextElement(cellContext.apkh().xhx());
        }
        // The color style runs before the entry, so it takes the lower id. With idCounter at 0
        // here, the style gets 1 and the entry 2, provided the helpers they call leave the counter
        // alone.
        WriteColorStyle();
        // aqle is the key under which the entry's id is recorded. If HasContent rejects the model,
        // no element is written and no id is used, so the next element writer takes the number the
        // entry would have had.
        WriteEntry(cellContext.apjy(), aqle);
        // The section writers all emit children of the element opened above, in this sequence.
        WriteMainSection();
        WriteSecondarySection();
        WriteSheetContent();
        WriteItemDetails();
        WriteLeftSection();
        WriteRightSection();
        // WriteEndElement closes the innermost open element, so this matches the start above only
        // if every helper has closed what it opened.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element for the model from apkc() and gives it the next id. Inside it goes a
    /// nested border element built from that model's color, value and lkh() result. The id is then
    /// recorded in attributeValues under cachedString03.
    /// </summary>
    private void WriteColorStyle()
    {
        Color color = cellContext.apkc().nyv().lkd();
        CellValue4 value = cellContext.apkc().nyt();
        // Runs before the element is opened, and its return value, if any, is not used here.
        cellContext.apkc().nyv().lkh().aksp();
        writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8));
        // The counter is raised before use, so a counter of 4 produces an id of SharedText
        // followed by 5.
        idCounter = idCounter + 1;
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8), null, DefaultStrings.SharedText + idCounter);
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8));
        // The border element is written as a child because the start element above is still open
        // and its attributes are already written.
        this.WriteBorderElement(color, value, cellContext.apkc().nyv().lkh());
        writer.WriteEndElement();
        // The id string is rebuilt from idCounter after WriteBorderElement has run; it is not the
        // attribute value written above reused.
        attributeValues.Add(cachedString03, DefaultStrings.SharedText + idCounter);
    }

    /// <summary>
    /// Follows the same pattern as WriteColorStyle for the model A_0, adding a line-style element
    /// built from A_0's font. The id is recorded under the caller's key A_1 instead of a fixed one.
    /// </summary>
    private void WriteEntry(ElementModel A_0, string A_1)
    {
        // Returning here leaves the writer, idCounter and attributeValues unchanged, so the model
        // leaves no trace in the output.
        if (!this.HasContent(A_0))
        {
            return;
        }
        // Font, value and color are all read before the element opens, so any exception from these
        // calls leaves no half-written element behind.
        ExcelFont font = A_0.__n19581e27de7ced00ff1ce50b();
        CellValue4 value = A_0.nyt();
        Color color = A_0.nyv().lkd();
        writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1));
        // Raised only on the path that actually writes, so skipped entries leave no gaps in the
        // numbering.
        idCounter = idCounter + 1;
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1), null, DefaultStrings.SharedText + idCounter);
        writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1), null, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1));
        this.WriteBorderElement(color, value, A_0.nyv().lkh());
        // The line-style element follows the border element inside the same parent, so the output
        // order within it is border and then line style.
        this.WriteLineStyleElement(font);
        writer.WriteEndElement();
        // Like the color style, the recorded id is rebuilt from idCounter after both nested
        // writers have run.
        attributeValues.Add(A_1, DefaultStrings.SharedText + idCounter);
    }
}
