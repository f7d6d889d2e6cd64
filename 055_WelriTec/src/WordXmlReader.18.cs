/*
 * Reads tab-stop and border elements from OOXML paragraph, table and section properties into the
 * document model, and attaches revision data to paragraphs. ReadTabs and ReadBorderSides share one
 * loop pattern: remember the start element's local name, step inside, and handle child elements
 * until the reader reaches a node with that same name or the end of input. Small Parse helpers map
 * attribute strings to enums and fall back to a default on null or unknown text. ReadBorders picks
 * a Borders object from the target's runtime type and reader flags before the sides are parsed,
 * and ApplyRevisionMarks reads only the top of revisionStack.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// 加载段落的制表位信息
    /// </summary>
    /// <param name="reader">正在解析OOXML数据的XmlReader实例</param>
    /// <param name="paraFormat">段落格式实例</param>
    void ReadTabs(XmlReader reader, ParagraphFormat paraFormat)
    {
        string strEnd;

        // The reader must be positioned on the tabs element itself, because its local name becomes
        // the loop's end marker below.
        if (reader.LocalName != "tabs")
        {
            throw new XmlException("Unexpected element.");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The loop stops on any node whose local name is "tabs", which normally means the matching
        // end tag.
        strEnd = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        while (reader.LocalName != strEnd && !reader.EOF)
        {
            // Text, whitespace and end nodes are stepped over one at a time so that only element
            // nodes reach the tab handling.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if (reader.LocalName == "tab")
                {
                    Tab exist = null;
                    // When val yields float.MaxValue, no tab is matched or created, so exist stays
                    // null and the justification and leader steps below are skipped.
                    float position = ReadFloatAttribute(reader, "val", attributeDefaults["val"]);
                    string raw = reader.GetAttribute("alignment", attributeDefaults["alignment"]);

                    if (position != float.MaxValue)
                    {
                        // Matching uses exact float equality, and only the first tab found at that
                        // position is reused, so a repeated position updates one tab instead of
                        // adding another.
                        foreach (Tab cus in paraFormat.Tabs)
                        {
                            if (cus.Position == position)
                            {
                                exist = cus;
                                break;
                            }
                        }

                        if (exist == null)
                        {
                            exist = paraFormat.Tabs.AddTab();
                        }

                        // A cleared stop is recorded by moving the position into DeletePosition
                        // scaled by 20 and resetting Position to 0; for example a val of 720 gives
                        // a DeletePosition of 14400. Because Position becomes 0, a later tab with
                        // val 0 would match this cleared entry.
                        if (raw == "clear")
                        {
                            exist.Justification = TabJustification.Left;
                            exist.DeletePosition = position * 20;
                            exist.Position = 0;
                        }
                        else
                        {
                            exist.Position = position;
                        }
                    }

                    // Justification is parsed only for real stops, because "clear" already forced
                    // Left above and must not be overwritten.
                    if (exist != null && raw != null && raw != "clear")
                    {
                        exist.Justification = ParseTabJustification(raw);
                    }

                    string leader = reader.GetAttribute("leader", attributeDefaults["leader"]);
                    if (exist != null && leader != null)
                    {
                        exist.TabLeader = ParseTabLeader(leader);
                    }
                }
                // Non-tab child elements also land here and are stepped past without being read.
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// 转换制表符类别
    /// </summary>
    /// <param name="raw"></param>
    /// <returns></returns>
    TabJustification ParseTabJustification(string raw)
    {
        // A missing attribute and any unrecognized value both map to Left.
        if (raw == null)
        {
            return TabJustification.Left;
        }
        if (raw == "center")
        {
            return TabJustification.Centered;
        }
        if (raw == "right")
        {
            return TabJustification.Right;
        }
        if (raw == "decimal")
        {
            return TabJustification.Decimal;
        }
        if (raw == "bar")
        {
            return TabJustification.Bar;
        }
        if (raw == "list")
        {
            return TabJustification.List;
        }
        return TabJustification.Left;
    }

    /// <summary>
    /// 转RelativeTo类别
    /// </summary>
    /// <param name="raw"></param>
    /// <returns></returns>
    TabRelativeToPosition ParseTabRelativeTo(string raw)
    {
        // Null, "indent" and any unrecognized value all map to Indent, so only "margin" gives a
        // different result.
        if (raw == null)
        {
            return TabRelativeToPosition.Indent;
        }
        if (raw == "indent")
        {
            return TabRelativeToPosition.Indent;
        }
        if (raw == "margin")
        {
            return TabRelativeToPosition.Margin;
        }
        return TabRelativeToPosition.Indent;
    }

    /// <summary>
    /// 转TabLeader类别
    /// </summary>
    /// <param name="raw"></param>
    /// <returns></returns>
    TabLeader ParseTabLeader(string raw)
    {
        // Null and unknown leader values both give NoLeader; "underscore" maps to Single.
        if (raw == null)
        {
            return TabLeader.NoLeader;
        }
        if (raw == "dot")
        {
            return TabLeader.Dotted;
        }
        if (raw == "hyphen")
        {
            return TabLeader.Hyphenated;
        }
        if (raw == "underscore")
        {
            return TabLeader.Single;
        }
        if (raw == "heavy")
        {
            return TabLeader.Heavy;
        }
        if (raw == "middleDot")
        {
            return TabLeader.MiddleDot;
        }
        return TabLeader.NoLeader;
    }

    /// <summary>
    /// 加载段落修订标记
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="paraFormat"></param>
    void ReadParagraphRevision(XmlReader reader, ParagraphFormat paraFormat)
    {
        ParagraphFormat revFormat;
        string author;
        DateTime dateTime;
        ParagraphRevision revision;

        // The revision is attached before its contents are parsed, so ReadParagraph fills
        // revFormat, which the revision already holds. An empty element still leaves a revision
        // whose format is freshly constructed and unread.
        paraFormat.IsChangedFormat = true;
        revFormat = new ParagraphFormat(document);
        author = reader.GetAttribute("author", attributeDefaults["author"]);
        // Date text goes through DateFormatter.ParseDateTime, so how a missing or malformed date
        // is handled depends on that helper.
        dateTime = DateFormatter.ParseDateTime(reader.GetAttribute("date", attributeDefaults["date"]));
        revision = new ParagraphRevision(revFormat, author, dateTime);
        paraFormat.FormatRevision = revision;
        if (!reader.IsEmptyElement)
        {
            SkipToElement(reader);
            ReadParagraph(reader, revFormat);
        }
    }

    /// <summary>
    /// 处理格式的修订记号
    /// </summary>
    /// <param name="p"></param>
    void ApplyRevisionMarks(ParagraphBase p)
    {
        // With no open revision there is nothing to mark, and the paragraph is left unchanged.
        if (revisionStack == null || revisionStack.Count <= 0)
        {
            return;
        }

        // Only the innermost open revision, the top of the stack, is applied; revision types other
        // than Deletion and Insertion leave the paragraph untouched.
        if (revisionStack.Peek().RevisionType() == EditRevisionType.Deletion)
        {
            p.SetDeleteRevision(true);
            p.CharacterFormat.DeleteRevision = revisionStack.Peek();
        }
        else if (revisionStack.Peek().RevisionType() == EditRevisionType.Insertion)
        {
            // The cast to WordAttrCollection throws InvalidCastException if CharacterFormat is
            // some other type.
            p.SetInsertRevision(true);
            ((WordAttrCollection)p.CharacterFormat).InsertRevision = revisionStack.Peek();
        }
    }

    /// <summary>
    /// 加载边框信息（OOXML的常规边框格式、插入格式等格式）
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="fillable"></param>
    void ReadBorders(XmlReader reader, IDocumentObject fillable)
    {
        Borders borders = null;

        // The target's runtime type selects which Borders collection is filled; a target matching
        // none of these types leaves borders null and the element is not read.
        if (fillable is Table)
        {
            // For tables the isHidden flag chooses the tracked table format rather than the live
            // one.
            if (isHidden)
            {
                borders = ((Table)fillable).TrackTblFormat.Format.Borders;
            }
            else
            {
                borders = ((Table)fillable).DocxTableFormat.Format.Borders;
            }
        }
        else if (fillable is TableRow)
        {
            // For rows the isInTable flag chooses the tracked row format.
            if (isInTable)
            {
                borders = ((TableRow)fillable).TrackRowFormat.Borders;
            }
            else
            {
                borders = ((TableRow)fillable).RowFormat.Borders;
            }
        }
        else if (fillable is TableCell)
        {
            // For cells the isListItem flag chooses the tracked cell format.
            if (isListItem)
            {
                borders = ((TableCell)fillable).TrackCellFormat.Borders;
            }
            else
            {
                borders = ((TableCell)fillable).CellFormat.Borders;
            }
        }
        else if (fillable is Section)
        {
            borders = ((Section)fillable).PageSetup.Borders;
        }
        else if (fillable is Paragraph)
        {
            borders = ((Paragraph)fillable).Format.Borders;
        }

        if (borders != null)
        {
            ReadBorders(reader, borders, fillable);
        }
    }

    /// <summary>
    /// 解析数据流中的边框信息
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="borders"></param>
    void ReadBorderSides(XmlReader reader, Borders borders)
    {
        string localName;
        int index;
        string strEnd;

        // A null collection is rejected up front, since every recognized side is written into it.
        if (borders == null)
        {
            throw new ArgumentException("Borders must not be null.");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The container element's local name ends the loop, mirroring ReadTabs.
        strEnd = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        while (reader.LocalName != strEnd && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            localName = reader.LocalName;
            if (localName != null)
            {
                // The name-to-index table is built only while LookupTables.BorderSideIndices is
                // still null and is reused afterwards; its capacity of 10 matches the ten names
                // added.
                if (LookupTables.BorderSideIndices == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                    dictionary.Add("top", 0);
                    dictionary.Add("left", 1);
                    dictionary.Add("bottom", 2);
                    dictionary.Add("right", 3);
                    dictionary.Add("insideH", 4);
                    dictionary.Add("insideV", 5);
                    dictionary.Add("tl2br", 6);
                    dictionary.Add("tr2bl", 7);
                    dictionary.Add("start", 8);
                    dictionary.Add("end", 9);
                    LookupTables.BorderSideIndices = dictionary;
                }

                // Element names missing from the table are skipped without error.
                if (LookupTables.BorderSideIndices.TryGetValue(localName, out index))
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
            // After each child, including unrecognized ones, the reader moves past it before
            // looking for the next element.
            reader.Read();
            SkipToElement(reader);
        }
    }
}
