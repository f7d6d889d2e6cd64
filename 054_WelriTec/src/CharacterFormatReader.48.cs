/*
 * Reads tab stops, borders and paragraph-format revision markup from an XmlReader into the
 * document model, and maps enum strings to tab justification, tab leader and on/off values. The
 * element-walking readers save the opening element's local name and step with Read and
 * SkipWhitespace. They stop when the reader reaches a node with that name again or hits end of
 * input. The border readers pick a Borders target from the object's type and the reader's flags,
 * then send each child element through a name-to-index table that is built once and shared in
 * LookupTables. Revision reading attaches a second ParagraphFormat to the live format as its
 * revision and then fills it from the element's children.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Fields;

internal partial class CharacterFormatReader : IDisposable
{
    
    /// <summary>
    /// Expects the reader on a wTabs start element and throws XmlException otherwise; an empty
    /// element adds nothing. Each wTab child updates the tab already at the same position, or a new
    /// one from AddTab, so a repeated position merges into one tab rather than adding a second.
    /// </summary>
    void ReadTabs(XmlReader reader, ParagraphFormat format)
    {
        string element = null;
        Tab tab = null;
        float position = float.MaxValue;
        string tabValue = null;
        string leader;
        if (reader.LocalName != ConvertToXmlElement.wTabs + "")
            throw new XmlException(ConvertToXmlElement.wWrongValue + "");
        if (reader.IsEmptyElement)
            return;
        element = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The saved name is checked on every node, so the loop ends at the matching end tag; nodes
        // other than wTab elements are simply stepped over.
        while (reader.LocalName != element & !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ConvertToXmlElement.wTab + "")
            {
                tab = null;
                position = ReadTwipsAttribute(reader, ConvertToXmlAttribute.wPos, namespaceUris[ConvertToXmlAttribute.wPos]);
                tabValue = reader.GetAttribute(ConvertToXmlAttribute.wVal, namespaceUris[ConvertToXmlAttribute.wVal]);
                if (position != float.MaxValue)
                {
                    // An existing tab is matched only by exact float equality of Position.
                    foreach (Tab t in format.Tabs)
                    {
                        if (t.Position == position)
                        {
                            tab = t;
                            break;
                        }
                    }
                    if (tab == null)
                        tab = format.Tabs.AddTab();
                    // A clear entry keeps the tab object but moves its value into DeletePosition,
                    // scaled by 20, and zeroes Position. For example, a position of 36 stores
                    // DeletePosition 720 and Position 0.
                    if (tabValue == ConvertToXmlEnumValue.wClear)
                    {
                        tab.Justification = TabJustification.Left;
                        tab.DeletePosition = position * 20;
                        tab.Position = 0;
                    }
                    else
                        tab.Position = position;
                }
                // Justification changes only when a value other than clear is given. The leader is
                // read separately, so a tab can get a leader without a new justification.
                if (tabValue != null && tabValue != ConvertToXmlEnumValue.wClear)
                    tab.Justification = ConvertStringToTabJustification(tabValue);
                leader = reader.GetAttribute(ConvertToXmlAttribute.wLeader, namespaceUris[ConvertToXmlAttribute.wLeader]);
                if (leader != null)
                    tab.TabLeader = ConvertStringToTabLeader(leader);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }
    
    /// <summary>
    /// Any value not listed, including null, falls back to Left.
    /// </summary>
    TabJustification ConvertStringToTabJustification(string val)
    {
        switch (val)
        {
            case ConvertToXmlEnumValue.wRight:
                return TabJustification.Right;
            case ConvertToXmlEnumValue.wCenter:
                return TabJustification.Centered;
            case ConvertToXmlEnumValue.wBar:
                return TabJustification.Bar;
            case ConvertToXmlEnumValue.wDecimal:
                return TabJustification.Decimal;
            case ConvertToXmlEnumValue.wNum:
                return TabJustification.List;
            default:
                return TabJustification.Left;
        }
    }

    /// <summary>
    /// Any value not listed, including null, falls back to NoLeader.
    /// </summary>
    TabLeader ConvertStringToTabLeader(string val)
    {
        switch (val)
        {
            case ConvertToXmlEnumValue.wDot:
                return TabLeader.Dotted;
            case ConvertToXmlEnumValue.wUnderscore:
                return TabLeader.Heavy;
            case ConvertToXmlEnumValue.wHyphen:
                return TabLeader.Hyphenated;
            case ConvertToXmlEnumValue.wMiddleDot:
                return TabLeader.MiddleDot;
            case ConvertToXmlEnumValue.wHeavy:
                return TabLeader.Single;
            default:
                return TabLeader.NoLeader;
        }
    }

    /// <summary>
    /// Only wOne yields On; wZero, null and any other string give Off.
    /// </summary>
    OnOffValue ConvertToOnOffValue(string val)
    {
        switch (val)
        {
            case ConvertToXmlEnumValue.wZero:
                return OnOffValue.Off;
            case ConvertToXmlEnumValue.wOne:
                return OnOffValue.On;
            default:
                return OnOffValue.Off;
        }
    }
 
    
    /// <summary>
    /// Marks the format as changed and gives it a FormatRevision that wraps a new ParagraphFormat,
    /// tagged with the element's author and parsed date. When the owner is a Paragraph or
    /// ParagraphStyle, its ListFormat is also marked changed and gets its own revision over a fresh
    /// ListFormat with the same author and date.
    /// </summary>
    void ParagraphFormattingBaseReader(XmlReader reader , ParagraphFormat format)
    {      
            format.IsChangedFormat = true;
            ParagraphFormat delParaFormat = new ParagraphFormat((IDocument)document);
            string author = reader.GetAttribute(ConvertToXmlAttribute.wAuthor , namespaceUris[ConvertToXmlAttribute.wAuthor ]);
            DateTime date = NumberParser.ParseDateTime(reader.GetAttribute(ConvertToXmlAttribute.wDate , namespaceUris[ConvertToXmlAttribute.wDate ]));
            FormatRevision2 delCharRevision = new FormatRevision2(delParaFormat, author, date);
            format.FormatRevision = delCharRevision;            
                ListFormat listFormat = null;
            if (format.OwnerBase is Paragraph)
            {
                listFormat = new ListFormat((IParagraph)(format.OwnerBase as Paragraph));
                (format.OwnerBase as Paragraph).ListFormat.IsChangedFormat = true;
                (format.OwnerBase as Paragraph).ListFormat.FormatRevision = new FormatRevision2(listFormat,author,date);  
            }
            else if (format.OwnerBase is ParagraphStyle)
            {               
                listFormat = new ListFormat(document, (format.OwnerBase as ParagraphStyle));
                (format.OwnerBase as ParagraphStyle).ListFormat.IsChangedFormat = true;
                (format.OwnerBase as ParagraphStyle).ListFormat.FormatRevision = new FormatRevision2(listFormat,author,date);                    
            }
            // The copy runs before ReadParagraphFormat, so values read from the child elements are
            // applied after the copied ones. An empty element returns after this point and leaves
            // the revision attached with only the copied values.
            delParaFormat.CopyFormat(format.OwnerBase);    
            if (reader.IsEmptyElement)
                return;
            SkipWhitespace(reader);
                ReadParagraphFormat(reader, delParaFormat);                
    }
    
    /// <summary>
    /// Applies the revision on top of elementStack to a paragraph item. A deletion sets the delete
    /// flag and DeleteRevision, and an insertion sets the insert flag and InsertRevision. A null or
    /// empty stack, or any other revision type, leaves the item unchanged.
    /// </summary>
    void ConvertRevisionFormat(ParagraphBase paraBase)
    { 
        if (elementStack == null)
            return;
        if (elementStack.Count > 0)
        {
            if (elementStack.Peek().GetRevisionType() == RevisionType.Deletions)
            {
                paraBase.SetDeleteRevision(true);
                paraBase.CharacterFormat.DeleteRevision = elementStack.Peek();
            }
            else if (elementStack.Peek().GetRevisionType() == RevisionType.Insertions)
            {
                paraBase.SetInsertRevision(true);
                paraBase.CharacterFormat.InsertRevision = elementStack.Peek();
            }
        }
    }

    
    /// <summary>
    /// Chooses which Borders to fill from the object's type: the revision copy read through
    /// FormatRevision.ReadObject when the matching flag is set, otherwise the live borders. An
    /// object of any other type leaves borders null, so nothing is parsed.
    /// </summary>
    void ConvertToBorder(XmlReader reader , IDocumentObject obj)
    {
        Borders borders;       
        borders = null;
        if (obj is Table)
        {
            // For a table, the revision object is read as a RowFormat.
            if (inRevision)
                borders = (((obj as Table).TableFormat.FormatRevision.ReadObject() as RowFormat).Borders); 
            else
                borders = ((obj as Table).TableFormat.Borders);
        }
        else if (obj is TableRow)
        {
            // Rows use the revision borders when either hasContent or inRevision is set, whereas
            // tables check inRevision alone.
            if (hasContent || inRevision)
                borders = (((obj as TableRow).RowFormat.FormatRevision.ReadObject() as RowFormat).Borders);                 
            else
                borders = ((obj as TableRow).RowFormat.Borders);          
        }
        else if (obj is TableCell)
        {
            if (cellRevisionEnabled)
                borders = ((((obj as TableCell).CellFormat.FormatRevision.ReadObject() as CellFormat).Borders));
            else
                borders = ((obj as TableCell ).CellFormat.Borders);  
        }
        else if (obj is Section)
        {
            if (hasRevisionSection)
                borders = ((obj as Section).SectPr.FormatRevision.ReadObject() as SectionProperties).GetBorders();
            else
                borders = ((obj as Section).PageSetup.Borders);           
        }
        else if (obj is Paragraph)
        {
            // Paragraphs key on the format's IsChangedFormat, which ParagraphFormattingBaseReader
            // sets. Once a revision element has been read, later borders go to the revision copy.
            if ((obj as Paragraph).Format.IsChangedFormat)
                borders = (((obj as Paragraph).Format.FormatRevision.ReadObject() as ParagraphFormat).Borders);                 
            else
                borders = ((obj as Paragraph).Format.Borders);       
        }
        if (borders != null)
            ParseBorders(reader, borders, obj);
    }
    /// <summary>
    /// Reads each child element of a borders container into the matching side of the given Borders.
    /// Throws ArgumentException when borders is null and returns at once for an empty element.
    /// </summary>
    void ConvertToBorder(XmlReader reader,Borders borders)
    {
        string element = null;
        string attr = null;
        int index;

        if (borders == null)
            throw new ArgumentException(ConvertToXmlElement.wWrongValue + "");
        if (reader.IsEmptyElement)
            return;
        element = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != element & !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            attr = reader.LocalName;
            if (attr != null)
            {
                // The name-to-index table is built on first use and stored in LookupTables, so
                // later calls reuse it.
                if (LookupTables.BorderSideIndexes == null)
                {
                    Dictionary<string, int> indexes = new Dictionary<string, int>(10);
                    indexes.Add(ConvertToXmlElement.wTop + "", 0);
                    indexes.Add(ConvertToXmlElement.wLeft + "", 1);
                    indexes.Add(ConvertToXmlElement.wBottom + "", 2);
                    indexes.Add(ConvertToXmlElement.wRight + "", 3);
                    indexes.Add(ConvertToXmlElement.wInsideH + "", 4);
                    indexes.Add(ConvertToXmlElement.wHorizontal + "", 5);
                    indexes.Add(ConvertToXmlElement.wInsideV + "", 6);
                    indexes.Add(ConvertToXmlElement.wVertical + "", 7);
                    indexes.Add(ConvertToXmlElement.wTl2br + "", 8);
                    indexes.Add(ConvertToXmlElement.wTr2bl + "", 9);
                    LookupTables.BorderSideIndexes = indexes;
                }
                // Names missing from the table are skipped. Indexes 4 and 5 both feed Horizontal,
                // and 6 and 7 both feed Vertical. For example, a wInsideV child (index 6) and a
                // wVertical child (index 7) write the same side, and the one read later is applied
                // last.
                if (LookupTables.BorderSideIndexes.TryGetValue(attr, out index))
                {
                    switch (index)
                    {
                        case 0:                       
                            ReadBorder(reader, borders.Top);
                            break;
                        case 1:
                            ReadBorder(reader, borders.Left);
                            break;
                        case 2:
                            ReadBorder(reader, borders.Bottom);
                            break;
                        case 3:
                            ReadBorder(reader, borders.Right);
                            break;
                        case 4:
                        case 5:
                            ReadBorder(reader, borders.Horizontal);
                            break;
                        case 6:
                        case 7:
                            ReadBorder(reader, borders.Vertical);
                            break;
                        case 8:
                            ReadBorder(reader, borders.DiagonalDown);
                            break;
                        case 9:
                            ReadBorder(reader, borders.DiagonalUp);
                            break;
                    }
                }
            }
            // The reader advances once per iteration whether or not the child matched, which keeps
            // the loop moving through unknown elements.
            reader.Read();
            SkipWhitespace(reader);
        }
    }
   
    
}
