/*
 * Writes one document section as XML: WriteSection opens the section element, writes the header
 * and footer elements first, then calls helpers for the break, page setup, columns, protection,
 * text direction and grid, with small flag elements in between. WriteHeadersFooters writes one
 * element for each header or footer slot that has content, gives each a fresh id from
 * NextIdString, and passes each part to RegisterHeaderFooter with its type and that id. Both
 * methods write through the shared xmlWriter field, and each start element they open is closed
 * before the method returns.
 */
using System;
using System.Drawing.Imaging;
internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Child elements appear in the order of the calls below, so moving a call moves its output
    /// within the section element; the element opened first is closed only by the last
    /// WriteEndElement.
    /// </summary>
    private void WriteSection(WelriTec.Section section)
    {
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("88FDBB84-A401-4845-9B81-83B04C6BFE33", 16), Spire.CompoundFile.Doc.ClipboardData.b("EE3F5156-F7A9-4902-8F08-4FC55B6F54E2", 16), Spire.CompoundFile.Doc.ClipboardData.b("8C33587B-5ED9-4FE6-B7FD-7DE36B66CD60", 16));
        // Header and footer elements are written before any other section property.
        WriteHeadersFooters(section.HeadersFooters);
        WriteSection(section, true);
        WriteSectionBreak(section.BreakCode);
        WritePageSetup(section.PageSetup);
        WriteColumns(section);
        WriteProtection(section);
        // Top alignment writes no element; only the other alignments write one.
        if (section.PageSetup.VerticalAlignment != WelriTec.Documents.PageAlignment.Top)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("6BF2F381-52A9-4FE1-A008-ACC8391509C0", 16), Spire.CompoundFile.Doc.ClipboardData.b("DB1358E8-BDB7-4EF8-B464-2520DB00C6F0", 16));
            // An alignment value not matched below still gets the element, but with no attribute
            // on it.
            switch (section.PageSetup.VerticalAlignment)
            {
                case WelriTec.Documents.PageAlignment.Middle:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("F7E72758-5F3A-4694-9128-03FE82E56366", 16), Spire.CompoundFile.Doc.ClipboardData.b("030FB94E-C4D8-4826-91A8-97CC435AD8B3", 16), Spire.CompoundFile.Doc.ClipboardData.b("3F512221-5D22-497E-BD8F-4B46A232B01F", 16));
                    break;
                case WelriTec.Documents.PageAlignment.Bottom:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("3D417AD0-604C-42F5-9A44-35ED537E8D98", 16), Spire.CompoundFile.Doc.ClipboardData.b("F241095B-7A3B-4BE9-B16B-5DCF425BE564", 16), Spire.CompoundFile.Doc.ClipboardData.b("8511F0F7-401F-48F0-B6A9-FB9B4F821BD2", 16));
                    break;
                case WelriTec.Documents.PageAlignment.Justified:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("25782556-37D2-4EBA-8A92-D563EBCB0B5E", 16), Spire.CompoundFile.Doc.ClipboardData.b("A3AFB59E-1F93-411C-B27C-46E484E631C3", 16), Spire.CompoundFile.Doc.ClipboardData.b("C7C41C83-A1D7-4DE9-A982-51D0E50C2EE7", 16));
                    break;
            }
            xmlWriter.WriteEndElement();
        }
        // An empty element serves as the flag: it is written only when the setting is true and
        // left out otherwise.
        if (section.PageSetup.DifferentFirstPageHeaderFooter)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("91C30E88-5B5C-42F1-9ABF-F4CB11B0E111", 16), Spire.CompoundFile.Doc.ClipboardData.b("E4C2CDFD-B4D9-48C4-89EC-5350EB248120", 16));
            xmlWriter.WriteEndElement();
        }
        WriteTextDirection(section);
        // The Bidi setting uses the same empty-flag pattern and is written after the text
        // direction.
        if (section.PageSetup.Bidi)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("025CB64B-27D9-4E93-B5C8-E13A36F6E1A3", 16), Spire.CompoundFile.Doc.ClipboardData.b("3076E648-59C5-4719-B49D-49E48E084064", 16));
            xmlWriter.WriteEndElement();
        }
        WriteDocGrid(section);
        // Closes the section element opened at the start of the method.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Checks six slots in a fixed order: first page, then even, then odd, with the header before
    /// the footer in each pair.
    /// </summary>
    private void WriteHeadersFooters(WelriTec.HeadersFooters headersFooters)
    {
        bool hasWatermark;
        bool linkToPrevious;
        string id;
        linkToPrevious = headersFooters.LinkToPrevious;
        // A watermark counts only when one exists and its type is not NoWatermark, so a null
        // Watermark is treated as no watermark.
        hasWatermark = headersFooters.Document.Watermark != null && !(headersFooters.Document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark);
        // This initial value is never written, because every write below first replaces it with
        // the result of NextIdString.
        id = string.Empty;
        // A linked section writes nothing here, even if its own headers or footers hold items or a
        // watermark exists.
        if (linkToPrevious)
        {
            return;
        }
        // A header is written whenever a watermark exists, even if it has no items, but a footer
        // never is. For example, a document with a watermark and no items in any slot yields three
        // header elements, no footer elements, and three ids drawn.
        if (headersFooters.FirstPageHeader.Items.Count > 0 || hasWatermark)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("A3A00066-7DFC-413B-835D-7EA5D366E73F", 3), Spire.CompoundFile.Doc.ClipboardData.b("66C934B3-F2ED-4405-AB3D-2575F672C946", 3));
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("A5D5BC64-6E36-4A22-A82C-AD44F064F1BA", 3), Spire.CompoundFile.Doc.ClipboardData.b("636CD8A8-EA95-45FA-A69E-6F61671C86B3", 3), Spire.CompoundFile.Doc.ClipboardData.b("7C1E4A92-3B5D-4F60-8A17-C2D9E0B4F531", 3));
            // A new id is drawn for each written element, and the same value goes into the
            // attribute and into RegisterHeaderFooter; a skipped slot draws no id.
            id = NextIdString();
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("5E8B2D07-9A14-4C3F-B6E2-1D7F08A9C643", 3), Spire.CompoundFile.Doc.ClipboardData.b("0A9F3C61-E2B8-47D5-9C04-6B3E51D8A272", 3), id);
            RegisterHeaderFooter(headersFooters.FirstPageHeader, WelriTec.Documents.HeaderFooterType.HeaderFirstPage, id);
            xmlWriter.WriteEndElement();
        }
        // A footer depends only on its own item count.
        if (headersFooters.FirstPageFooter.Items.Count > 0)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("C62C3576-68C9-4D7A-9800-03314D2DB6BC", 3), Spire.CompoundFile.Doc.ClipboardData.b("26152D07-6814-4A89-AB92-E04D9268BB95", 3));
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("C96A6A80-9C53-462F-9E10-D466E9D3D0B3", 3), Spire.CompoundFile.Doc.ClipboardData.b("3B227E05-F93A-470E-9363-79D64E311611", 3), Spire.CompoundFile.Doc.ClipboardData.b("4D62B8F1-0C37-4E9A-A5D1-8F2B7C6E0394", 3));
            id = NextIdString();
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("9B0E7A53-61CF-4D28-8E4B-2A5C93F1D706", 3), Spire.CompoundFile.Doc.ClipboardData.b("E3C15F28-7D4A-4B91-B0E6-5C8D2A17F948", 3), id);
            RegisterHeaderFooter(headersFooters.FirstPageFooter, WelriTec.Documents.HeaderFooterType.FooterFirstPage, id);
            xmlWriter.WriteEndElement();
        }
        // The even header follows the same watermark rule as the first-page header.
        if (headersFooters.EvenHeader.Items.Count > 0 || hasWatermark)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("A2CE6460-2222-4CB1-907C-32A2CBA8CDAC", 3), Spire.CompoundFile.Doc.ClipboardData.b("DE7AD017-FAC1-49FF-AF90-C45A674213BA", 3));
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("F94C8288-7081-4663-A331-E9FEF445BF15", 3), Spire.CompoundFile.Doc.ClipboardData.b("95E1C26B-2A48-4D3B-8B03-F26B31CBC62F", 3), Spire.CompoundFile.Doc.ClipboardData.b("2F7A9C14-B5E3-4D06-91C8-3E6B0D4A5F27", 3));
            id = NextIdString();
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("86D3E0B9-4A12-4F7C-B3E5-9C1A72D8E640", 3), Spire.CompoundFile.Doc.ClipboardData.b("C5481E7D-0F96-4A3B-8D2C-E7B4961F30A5", 3), id);
            RegisterHeaderFooter(headersFooters.EvenHeader, WelriTec.Documents.HeaderFooterType.HeaderEven, id);
            xmlWriter.WriteEndElement();
        }
        if (headersFooters.EvenFooter.Items.Count > 0)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("B5CF6570-10EE-4464-8893-5C88FDC0C54C", 3), Spire.CompoundFile.Doc.ClipboardData.b("36E4748D-BDD0-4260-B3A4-238624E7573A", 3));
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("E4D00352-830C-4AC7-9386-16170FCBACE3", 3), Spire.CompoundFile.Doc.ClipboardData.b("9E38ABAF-74C7-42A6-98CD-4A71248BA2E0", 3), Spire.CompoundFile.Doc.ClipboardData.b("1B9D5E36-8C04-4A7F-A2E1-6D3F0B8C7492", 3));
            id = NextIdString();
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("F04A6C28-3E9B-4D51-97A6-B8C2E5D1F03B", 3), Spire.CompoundFile.Doc.ClipboardData.b("63E8B1F4-5A27-4C9D-8B30-0F4D6A2E9C15", 3), id);
            RegisterHeaderFooter(headersFooters.EvenFooter, WelriTec.Documents.HeaderFooterType.FooterEven, id);
            xmlWriter.WriteEndElement();
        }
        if (headersFooters.OddHeader.Items.Count > 0 || hasWatermark)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("047B17D5-51F5-4A95-8FB6-00528689755A", 3), Spire.CompoundFile.Doc.ClipboardData.b("24BC1CA0-FBAC-468B-B015-3C892269A6C1", 3));
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("DA5CEE12-A2F3-43AC-9B16-35ED8E8F95C9", 3), Spire.CompoundFile.Doc.ClipboardData.b("CF523738-9DD9-44C4-A0A0-47FEAA7E4BB7", 3), Spire.CompoundFile.Doc.ClipboardData.b("D8274A5C-9E13-4B06-A7F2-1C5E8B3D6049", 3));
            id = NextIdString();
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("38F1C6A0-2B7D-4E95-8C43-E9A05D1B7F62", 3), Spire.CompoundFile.Doc.ClipboardData.b("A7C30E95-6D48-4F1B-B52A-3D9E7C0F1486", 3), id);
            RegisterHeaderFooter(headersFooters.OddHeader, WelriTec.Documents.HeaderFooterType.HeaderOdd, id);
            xmlWriter.WriteEndElement();
        }
        // The odd pair is written last, using the same pattern as the first-page and even pairs.
        if (headersFooters.OddFooter.Items.Count > 0)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("27286AAA-3A9E-4FC2-AE0E-37BA606BF0F1", 3), Spire.CompoundFile.Doc.ClipboardData.b("9FA3BF76-6870-4151-A6E7-0B690CB4D768", 3));
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("7BD16F6C-9E04-427A-8B4E-D0B75C30171A", 3), Spire.CompoundFile.Doc.ClipboardData.b("98A9C710-F388-400A-8DC6-737414E4B0B0", 3), Spire.CompoundFile.Doc.ClipboardData.b("5C0B8E47-D3A2-4961-9F7E-2B4A6C1D8E53", 3));
            id = NextIdString();
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("0E6D2F91-A84C-4B37-B1D5-7F3C9E0A2468", 3), Spire.CompoundFile.Doc.ClipboardData.b("B49A7C13-5E62-4D8F-A0B9-C1E3F5072D86", 3), id);
            RegisterHeaderFooter(headersFooters.OddFooter, WelriTec.Documents.HeaderFooterType.FooterOdd, id);
            xmlWriter.WriteEndElement();
        }
    }
}
