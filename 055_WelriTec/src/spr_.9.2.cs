/*
 * Serializes a section's page layout to XML through the shared xmlWriter field: column settings,
 * then a page-setup sequence of page size, margins, a border-bearing element, a call to ᜀ and page
 * numbering. Lengths are multiplied by 20 before they are written. Every method except
 * WriteBorders opens and closes its own element, so the elements nest correctly only when the
 * calls are made in the order shown. WriteBorders writes into whichever element its caller has
 * left open.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class sprố : IDisposable
{
    /// <summary>
    /// Writes one column-settings element. The count attribute appears only for a non-empty
    /// collection, so an empty collection with unequal widths yields the element with at most the
    /// line-between attribute.
    /// </summary>
    private void WriteColumns(Section section)
    {
        ColumnCollection columns;
        columns = section.Columns;
        xmlWriter.WriteStartElement(BookmarkStart.b("ꖝ+\u00f3ḛ0҉Ѝᤏꮑ䫓ᅕ䍗蹙\uec1b妝Ꞟ䲡", 16), BookmarkStart.b("፝᥏᭑ᕓⲕ啗椙㵛缝閟譡變诣Я҅", 16));
        if (columns.Count > 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("窝竟櫡ᝣ㩥⠧結礫窭簯豱军ƶȸ灻Ⲽ娾᩿㽁޿‫妭穯", 16), BookmarkStart.b("\u0d6b醍躯ᵱᑳ㹵ᝧ侩", 16), columns.Count.ToString());
        }
        if (section.PageSetup.ColumnsLineBetween)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("窝竟櫡ᝣ㩥⠧結礫窭簯豱军ƶȸ灻Ⲽ娾᩿㽁޿‫妭穯", 16), BookmarkStart.b("뫝營", 16), BookmarkStart.b("톝嬟", 16));
        }
        // With equal widths, a single spacing value is taken from the first column: a Space of 18
        // becomes 360. The Count guard keeps columns[0] from being read on an empty collection.
        if (columns.OwnerSection.PageSetup.EqualColumnWidth)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("窝ꦟ", 16), BookmarkStart.b("፝᥏᭑ᕓⲕ啗椙㵛缝閟譡變诣Я҅", 16), BookmarkStart.b("톝嬟", 16));
            if (columns.Count > 0)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("烝统", 16), BookmarkStart.b("쿝풟墡ᝣ㩥⠧結礫窭簯豱军ƶȸ", 16), FormatWholeNumber(columns[0].Space * 20.0f));
            }
        }
        else if (columns.Count > 0)
        {
            // This attribute must be written before the loop starts any child elements, because
            // XmlWriter accepts attributes only ahead of an element's content.
            xmlWriter.WriteAttributeString(BookmarkStart.b("窝ꦟ", 16), BookmarkStart.b("፝᥏᭑ᕓⲕ啗椙㵛缝閟譡變诣Я҅", 16), BookmarkStart.b("\u0b5d\u09df\u0ce1\u0d63\u0bf1\u0a81\u0ded\u0f6f\u0be1\u08e3\u07a5\u0965\u0dc9\u0fab\u0d8d\u0a4f\u0aa1\u0ed3\u0971\u0a93\u0c45\u0d17\u0ec9\u0ef3\u0c75\u0ed7\u09b9\u08bb\u09fd\u0ede\u08a0", 16));
            // Each column gets its own child element carrying its width and spacing, both scaled
            // by 20, in collection order.
            foreach (Column column in columns)
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("漝即᙭≯Ὣ㹵ᝧ侩㵫紭易讯ʱҳ", 16), BookmarkStart.b("፝᥏᭑ᕓⲕ啗椙㵛缝閟譡變诣Я҅", 16));
                xmlWriter.WriteAttributeString(BookmarkStart.b("烝统", 16), BookmarkStart.b("쿝풟墡ᝣ㩥⠧結礫窭簯豱军ƶȸ", 16), FormatWholeNumber(column.Width * 20.0f));
                xmlWriter.WriteAttributeString(BookmarkStart.b("烝统", 16), BookmarkStart.b("쿝풟墡ᝣ㩥⠧結礫窭簯豱军ƶȸ", 16), FormatWholeNumber(column.Space * 20.0f));
                xmlWriter.WriteEndElement();
            }
        }
        xmlWriter.WriteEndElement();
    }
    private void WritePageSetup(PageSetup pageSetup)
    {
        // The order of these calls fixes the order of the sibling elements in the output, so
        // reordering them changes the document that is produced.
        WritePageSize(pageSetup);
        WriteMargins(pageSetup);
        // The optional attributes below are all written before WriteBorders runs, which keeps them
        // ahead of anything written inside this element.
        xmlWriter.WriteStartElement(BookmarkStart.b("縝篟眡ᩣ㉥", 2), BookmarkStart.b("㩝諟畡ᅣㅥ≧禩Ў", 2));
        if (pageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.PageEdge)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("\u0c5d窟ᕡᝣ㉥㕧㍩ᙫ≭ᵯ嬱尳⽵ﵷ骹窻⍽ჿềͫ", 2), BookmarkStart.b("ꖝᮟ", 2), BookmarkStart.b("ᘝ竟⹡乣ᑥ㑧", 2));
        }
        if (pageSetup.PageBordersApplyType == PageBordersApplyType.FirstPage)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("\u0c5d㳟⡡㹣ᙥ㱧⭩䅫횭ಯΫؽ㿿", 2), BookmarkStart.b("\u0b5dثడβ囥Ⱨᑩᕫ䡭", 2), BookmarkStart.b("ᙝ瓟", 2));
        }
        if (!pageSetup.IsFrontPageBorder)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("ᩝꌟ", 2), BookmarkStart.b("ᙝ祟↡", 2), BookmarkStart.b("ᩝ䝟", 2));
        }
        // Passing 8 here gives all eight borders the same width argument, since WriteBorders
        // already fixes 8 for the inner and diagonal borders.
        WriteBorders(pageSetup.Borders, 8);
        xmlWriter.WriteEndElement();
        ᜀ(pageSetup);
        WritePageNumbering(pageSetup);
    }
    /// <summary>
    /// Only the four outer borders take borderWidth. Horizontal, vertical and both diagonal borders
    /// always receive 8, whatever the argument is.
    /// </summary>
    private void WriteBorders(Borders borders, int borderWidth)
    {
        ᜀ(borders.Top, BookmarkStart.b("رڻӝءظԡԣ", 1), borderWidth);
        ᜀ(borders.Left, BookmarkStart.b("رڻӝءظԡԣ", 1), borderWidth);
        ᜀ(borders.Bottom, BookmarkStart.b("رڻӝءظԡԣ", 1), borderWidth);
        ᜀ(borders.Right, BookmarkStart.b("رڻӝءظԡԣ", 1), borderWidth);
        ᜀ(borders.Horizontal, BookmarkStart.b("رڻӝءظԡԣ", 1), 8);
        ᜀ(borders.Vertical, BookmarkStart.b("رڻӝءظԡԣ", 1), 8);
        ᜀ(borders.DiagonalDown, BookmarkStart.b("رڻӝءظԡԣ", 1), 8);
        ᜀ(borders.DiagonalUp, BookmarkStart.b("رڻӝءظԡԣ", 1), 8);
    }
    private void WriteMargins(PageSetup pageSetup)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("\u0d5dğ௡ư̧̥̫ͩΒ͹έϯ˱˳ͷ͹ͻ˲˴η̺Ͼ", 8), BookmarkStart.b("\u0c5dğ௡ư̧̥̫ͩΒ͹έϯ˱˳ͷ͹ͻ˲˴η̺Ͼ", 8));
        int twips;
        // Math.Round rounds half to even by default, so a margin of 0.125 scales to 2.5 and is
        // written as 2.
        twips = (int)System.Math.Round(pageSetup.Margins.Top * 20);
        xmlWriter.WriteAttributeString(BookmarkStart.b("\u0d5dğ௡ư̧̥̫ͩΒ͹έϯ˱˳ͷ͹ͻ˲˴η̺Ͼ", 8), BookmarkStart.b("\u0d5dğ௡ư̧̥̫ͩΒ͹έϯ˱˳ͷ͹ͻ˲˴η̺Ͼ", 8), twips.ToString());
        twips = (int)System.Math.Round(pageSetup.Margins.Right * 20);
        xmlWriter.WriteAttributeString(BookmarkStart.b("\u1cdd\udb5f", 8), BookmarkStart.b("詝㍟㙡㝣", 8), twips.ToString());
        twips = (int)System.Math.Round(pageSetup.Margins.Bottom * 20);
        xmlWriter.WriteAttributeString(BookmarkStart.b("\u1cdd\udb5f", 8), BookmarkStart.b("詝㍟㙡㝣", 8), twips.ToString());
        twips = (int)System.Math.Round(pageSetup.Margins.Left * 20);
        xmlWriter.WriteAttributeString(BookmarkStart.b("\u1cdd\udb5f", 8), BookmarkStart.b("詝㍟㙡㝣", 8), twips.ToString());
        // A negative distance omits the attribute entirely, while a zero distance is still
        // written.
        if (pageSetup.FooterDistance >= 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("照㍟㙡㝣", 8), BookmarkStart.b("眝䭟", 8), FormatWholeNumber(pageSetup.FooterDistance * 20));
        }
        if (pageSetup.HeaderDistance >= 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("\u1cdd\udb5f", 8), BookmarkStart.b("詝㍟㙡㝣", 8), FormatWholeNumber(pageSetup.HeaderDistance * 20));
        }
        twips = (int)System.Math.Round(pageSetup.Margins.Gutter * 20);
        xmlWriter.WriteAttributeString(BookmarkStart.b("照㍟㙡㝣", 8), BookmarkStart.b("眝䭟", 8), twips.ToString());
        xmlWriter.WriteEndElement();
    }
    private void WritePageSize(PageSetup pageSetup)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("燝档歡ᙣⱥ⩧㍩ɫ˭ͯϱٳҵֹൻភ྽䁿᥁㵃Ṅ傇⡉", 2), BookmarkStart.b("\u0c5dᯝ", 2));
        // Width and height are written as stored. Landscape is marked only by an extra attribute,
        // and the two values are not swapped here.
        xmlWriter.WriteAttributeString(BookmarkStart.b("\u0c5dᯝ", 2), BookmarkStart.b("삝놟撡ᩣ㍥⡧⭩ᕫ㕭啯潱ë", 2), FormatWholeNumber(pageSetup.PageSize.Width * 20));
        xmlWriter.WriteAttributeString(BookmarkStart.b("\u0c5dᯝ", 2), BookmarkStart.b("삝놟撡ᩣ㍥⡧⭩ᕫ㕭啯潱ë", 2), FormatWholeNumber(pageSetup.PageSize.Height * 20));
        if (pageSetup.Orientation == PageOrientation.Landscape)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("\u0c5d༟", 2), BookmarkStart.b("㝝ᡟ", 2), BookmarkStart.b("뫝簟㽡㑣", 2));
        }
        xmlWriter.WriteEndElement();
    }
    private void WritePageNumbering(PageSetup pageSetup)
    {
        string numberFormat;
        xmlWriter.WriteStartElement(BookmarkStart.b("\u0c5d檟", 0), BookmarkStart.b("竝笟", 0));
        // FormatPageNumber turns the numbering style into the text stored in the format attribute.
        numberFormat = FormatPageNumber(pageSetup.PageNumberStyle);
        xmlWriter.WriteAttributeString(BookmarkStart.b("\u0c5d檟", 0), BookmarkStart.b("竝笟", 0), numberFormat);
        // The starting number is emitted only when numbering restarts. Otherwise the element
        // carries just the format.
        if (pageSetup.RestartPageNumbering)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("晝漟", 0), BookmarkStart.b("\u0b5d筟", 0), pageSetup.PageStartingNumber.ToString());
        }
        xmlWriter.WriteEndElement();
    }
}
