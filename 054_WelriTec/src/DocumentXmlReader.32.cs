/*
 * Reads the positioning and break parts of a WordprocessingML document into the document model.
 * ReadHorizontalLayout and ReadVerticalLayout each walk one position element and fill a
 * DocPicture's origin, alignment and offset. They turn attribute and text values into enums
 * through the Parse helpers, and three of those helpers share dictionaries on LookupTables that
 * are built on first use. ReadBreakItem turns a br or cr element into a Break and adds it to the
 * paragraph items. SeekElementAttribute moves the reader forward to the next CrValue element and
 * tests its value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// The reader must sit on the positionH start tag. An empty element returns before anything is
    /// read, so the picture keeps its earlier horizontal values.
    /// </summary>
    private void ReadHorizontalLayout(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != "positionH")
        {
            throw new XmlException("Unexpected element.");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string relativeFrom = reader.GetAttribute("relativeFrom");
        // Without a relativeFrom attribute the picture's HorizontalOrigin is left as it was, not
        // reset to Margin.
        if (relativeFrom != null)
        {
            picture.HorizontalOrigin = ParseHorizontalOrigin(relativeFrom);
        }
        // Moves into the first child node. The loop then handles one child per pass and stops at
        // the first end element it reaches.
        reader.Read();
        SkipIgnorableNodes(reader);
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != "positionH")
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "alignment":
                    {
                        // When ReadString starts on an element, it stops on that element's end
                        // tag. The Read at the bottom of the loop then steps past that tag.
                        string alignment = reader.ReadString();
                        if (alignment != null)
                        {
                            picture.HorizontalAlignment = ParseHorizontalAlignment(alignment);
                        }
                        break;
                    }
                    case "posOffset":
                    {
                        // float.Parse throws on text that is not a number. The offset is in EMUs,
                        // and dividing by 12700 gives points, so 635000 becomes 50.
                        float size = float.Parse(reader.ReadString());
                        // A parsed value of exactly float.MaxValue leaves HorizontalPosition
                        // unchanged.
                        if (size != float.MaxValue)
                        {
                            picture.HorizontalPosition = ((int)Math.Round((double)(size / 12700f)));
                        }
                        break;
                    }
                }
            }
            // The reader moves past the current node before the loop condition is checked again.
            // Without this, the end tag left by ReadString would end the loop before the next
            // sibling child is read.
            reader.Read();
            SkipIgnorableNodes(reader);
        }
    }

    /// <summary>
    /// Matching is case-sensitive, so "Center" or any unlisted text gives None.
    /// </summary>
    private ShapeHorizontalAlignment ParseHorizontalAlignment(string value)
    {
        switch (value)
        {
            case "center":
                return ShapeHorizontalAlignment.Center;
            case "left":
                return ShapeHorizontalAlignment.Left;
            case "right":
                return ShapeHorizontalAlignment.Right;
            case "inside":
                return ShapeHorizontalAlignment.Inside;
            case "outside":
                return ShapeHorizontalAlignment.Outside;
        }
        return ShapeHorizontalAlignment.None;
    }

    /// <summary>
    /// A null or unknown value gives Margin. A known string is first turned into an index through
    /// the shared map, and the switch then turns that index into the result.
    /// </summary>
    private HorizontalOrigin ParseHorizontalOrigin(string value)
    {
        if (value == null)
        {
            return HorizontalOrigin.Margin;
        }
        // The map is stored on LookupTables, so it is built once and every later call reuses it.
        if (LookupTables.HorizontalOriginMap == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(9);
            map.Add("character", 0);
            map.Add("column", 1);
            map.Add("insideMargin", 2);
            map.Add("leftMargin", 3);
            map.Add("margin", 4);
            map.Add("outsideMargin", 5);
            map.Add("page", 6);
            map.Add("rightMargin", 7);
            map.Add("topMargin", 8);
            LookupTables.HorizontalOriginMap = map;
        }
        int index;
        if (LookupTables.HorizontalOriginMap.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0:
                    return HorizontalOrigin.Page;
                case 1:
                case 2:
                    return HorizontalOrigin.Column;
                case 3:
                case 4:
                    return HorizontalOrigin.Character;
                case 5:
                    return HorizontalOrigin.LeftMarginArea;
                case 6:
                    return HorizontalOrigin.RightMarginArea;
                case 7:
                    return HorizontalOrigin.InnerMarginArea;
                case 8:
                    return HorizontalOrigin.OuterMarginArea;
            }
        }
        return HorizontalOrigin.Margin;
    }

    /// <summary>
    /// Works the same way as ReadHorizontalLayout, except that VerticalOrigin is always assigned. A
    /// missing relativeFrom therefore resets it to Margin.
    /// </summary>
    private void ReadVerticalLayout(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != "positionV")
        {
            throw new XmlException("Unexpected element.");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string relativeFrom = reader.GetAttribute("relativeFrom");
        // ParseVerticalOrigin returns Margin for the null that GetAttribute gives when the
        // attribute is absent.
        picture.VerticalOrigin = ParseVerticalOrigin(relativeFrom);
        reader.Read();
        SkipIgnorableNodes(reader);
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != "positionV")
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "alignment":
                    {
                        string alignment = reader.ReadString();
                        if (alignment != null)
                        {
                            picture.VerticalAlignment = ParseVerticalAlignment2(alignment);
                        }
                        break;
                    }
                    case "posOffset":
                    {
                        float size = float.Parse(reader.ReadString());
                        if (size != float.MaxValue)
                        {
                            // The same EMU-to-point rounding as the horizontal offset. For
                            // example, 190500 / 12700 gives 15.
                            picture.VerticalPosition = ((int)Math.Round((double)(size / 12700f)));
                        }
                        break;
                    }
                }
            }
            reader.Read();
            SkipIgnorableNodes(reader);
        }
    }

    /// <summary>
    /// Null or unlisted text gives None. A known string goes through the lazily built
    /// VerticalAlignmentMap and then the index switch.
    /// </summary>
    private ShapeVerticalAlignment ParseVerticalAlignment2(string value)
    {
        if (value == null)
        {
            return ShapeVerticalAlignment.None;
        }
        if (LookupTables.VerticalAlignmentMap == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(6);
            map.Add("bottom", 0);
            map.Add("center", 1);
            map.Add("inside", 2);
            map.Add("outside", 3);
            map.Add("inline", 4);
            map.Add("top", 5);
            LookupTables.VerticalAlignmentMap = map;
        }
        int index;
        if (LookupTables.VerticalAlignmentMap.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0:
                    return ShapeVerticalAlignment.Top;
                case 1:
                    return ShapeVerticalAlignment.Bottom;
                case 2:
                    return ShapeVerticalAlignment.Center;
                case 3:
                    return ShapeVerticalAlignment.Inside;
                case 4:
                    return ShapeVerticalAlignment.Inline;
                case 5:
                    return ShapeVerticalAlignment.Outside;
            }
        }
        return ShapeVerticalAlignment.None;
    }

    /// <summary>
    /// Null or unlisted values give Margin. A known string goes through VerticalOriginMap, which is
    /// built once on LookupTables, and then the index switch.
    /// </summary>
    private VerticalOrigin ParseVerticalOrigin(string value)
    {
        if (value == null)
        {
            return VerticalOrigin.Margin;
        }
        if (LookupTables.VerticalOriginMap == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(8);
            map.Add("bottomMargin", 0);
            map.Add("insideMargin", 1);
            map.Add("line", 2);
            map.Add("margin", 3);
            map.Add("outsideMargin", 4);
            map.Add("paragraph", 5);
            map.Add("page", 6);
            map.Add("topMargin", 7);
            LookupTables.VerticalOriginMap = map;
        }
        int index;
        if (LookupTables.VerticalOriginMap.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0:
                    return VerticalOrigin.Page;
                case 1:
                    return VerticalOrigin.Paragraph;
                case 2:
                case 3:
                    return VerticalOrigin.Line;
                case 4:
                    return VerticalOrigin.TopMarginArea;
                case 5:
                    return VerticalOrigin.BottomMarginArea;
                case 6:
                    return VerticalOrigin.InnerMarginArea;
                case 7:
                    return VerticalOrigin.OuterMarginArea;
            }
        }
        return VerticalOrigin.Margin;
    }

    /// <summary>
    /// Consumes input: the reader is left on the CrValue element, or at the end of input if there
    /// is none.
    /// </summary>
    private bool SeekElementAttribute(XmlReader reader)
    {
        reader.ReadToFollowing("CrValue", "http://schemas.microsoft.com/office/word/2003/wordml");
        // When no CrValue follows, ReadToFollowing leaves the reader at the end of input with no
        // matching name, so the method returns false.
        if (reader.LocalName != "CrValue")
        {
            return false;
        }
        // The attribute is looked up by its prefixed name "w:val", not by namespace.
        string valueAsStr = reader.GetAttribute("w:val");
        if (valueAsStr == null)
        {
            return false;
        }
        // True only for the exact text "expected"; any other value gives false.
        return valueAsStr == "expected";
    }

    /// <summary>
    /// The reader must be on a br or cr element. Every path creates exactly one Break and appends
    /// it through AppendParagraphItem.
    /// </summary>
    private void ReadBreakItem(XmlReader reader, ParagraphItemCollection items)
    {
        Break breakValue = null;
        if (reader.LocalName != "br" && reader.LocalName != "cr")
        {
            throw new XmlException("Unexpected break element.");
        }
        // The type attribute is read in the 2003 WordML namespace. If it is absent or has any
        // value other than "column" or "page", a line break is made.
        string valueAsStr = reader.GetAttribute("type", "http://schemas.microsoft.com/office/word/2003/wordml");
        if (valueAsStr == "column")
        {
            breakValue = new Break(document, BreakType.ColumnBreak);
        }
        else if (valueAsStr == "page")
        {
            breakValue = new Break(document, BreakType.PageBreak);
        }
        else
        {
            // A line break carries a vertical tab as its text. The cr element is marked with
            // IsCrBreak so it can be told apart from br.
            breakValue = new Break(document, BreakType.LineBreak);
            breakValue.TextRange.Text = "\v";
            if (reader.LocalName == "cr")
            {
                breakValue.IsCrBreak = true;
            }
            // Only line breaks take the current run's character formatting. Column and page breaks
            // are appended without it.
            if (characterFormat != null)
            {
                breakValue.TextRange.ApplyCharacterFormat(characterFormat);
            }
        }
        AppendParagraphItem(breakValue, items);
    }
}
