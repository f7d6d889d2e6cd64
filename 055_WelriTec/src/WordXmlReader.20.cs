/*
 * Reads section layout from Word XML into a Section: column count and widths, page margins, page
 * size and orientation, and the section break type. ParseDocumentStream rewinds the stream, checks
 * the root element and passes its content to ReadSettingsElement within a pushed "w" namespace.
 * Attribute lengths arrive in twips and are stored in points, which is one twentieth of a twip.
 * ReadColumns computes widths from the section's current page size and margins, so those must be
 * read before the column element for the result to reflect them.
 */
using System;
using System.Xml;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// A missing attribute yields null, which matches none of the three literals, so the result is
    /// true.
    /// </summary>
    private bool HasColumnAttribute(XmlReader reader)
    {
        string attrValue = reader.GetAttribute("num", attributeDefaults["num"]);
        if (attrValue == "value1")
            return false;
        if (attrValue == "value2")
            return false;
        if (attrValue == "value3")
            return false;
        return true;
    }

    //处理列的数量
    private void ReadColumns(XmlReader reader, Section sec)
    {
        // Points are multiplied back to twips so they share a unit with the twips "space"
        // attribute.
        float pageWidth = sec.PageSetup.PageSize.Width * 20;
        float leftMargin = sec.PageSetup.Margins.Left * 20;
        float rightMargin = sec.PageSetup.Margins.Right * 20;
        float gutter = 0;
        float space = 0;
        int num = 1;
        // Without a num attribute the section gets one column; a non-numeric value makes
        // Int32.Parse throw.
        string attrValue = reader.GetAttribute("num", attributeDefaults["num"]);
        if (attrValue != null)
        {
            num = Int32.Parse(attrValue);
        }
        if (reader.GetAttribute("space", attributeDefaults["space"]) != null)
        {
            gutter = ParseLengthToTwips(reader.GetAttribute("space", attributeDefaults["space"]));
            sec.SectPr.AppendColumnInfo(SecUtil.CreateColumn(gutter, 0));
        }
        float marginGutter = sec.PageSetup.Margins.Gutter * 20;
        // Example: a page width of 612 gives 12240 twips, margins of 72 give 1440 each, and the
        // gutter is 720 with num 2 and no margin gutter, so (12240 - 1440 - 1440 - 720) / 2 = 4320
        // twips, stored as 216 per column.
        space = (pageWidth - leftMargin - rightMargin - gutter * (num - 1) - marginGutter) / num;
        // Existing columns are kept when num was absent and replaced when it was given.
        if (sec.Columns.Count > 0)
        {
            if (string.IsNullOrEmpty(attrValue))
            {
                return;
            }
            sec.Columns.Clear();
        }
        // With num 0 no columns are added.
        for (int i = 0; i < num; i++)
        {
            Column col = new Column(document);
            col.Space = gutter / 20;
            col.Width = space / 20;
            sec.Columns.Add(col);
        }
    }

    //处理列
    private void ReadColumnElements(XmlReader reader, Section sec)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The element's own name is kept so the loop ends at its end tag, or at end of input.
        string k = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        bool if_cleared = false;
        while (reader.LocalName != k && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "column")
            {
                // float.MaxValue marks an absent attribute, so the Column keeps its default Space
                // or Width.
                float space = float.MaxValue;
                float num = float.MaxValue;
                if (reader.GetAttribute("space", attributeDefaults["space"]) != null)
                {
                    space = Int32.Parse(reader.GetAttribute("space", attributeDefaults["space"]));
                }
                if (reader.GetAttribute("width", attributeDefaults["width"]) != null)
                {
                    num = Int32.Parse(reader.GetAttribute("width", attributeDefaults["width"]));
                }
                Column col = new Column(document);
                if (space != float.MaxValue)
                {
                    col.Space = space / 20;
                }
                if (num != float.MaxValue)
                {
                    col.Width = num / 20;
                }
                // The first column child clears any columns set earlier, for example by
                // ReadColumns, and later children append.
                if (sec.Columns.Count > 0 && !if_cleared)
                {
                    sec.Columns.Clear();
                }
                if_cleared = true;
                sec.Columns.Add(col);
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    //处理页边距元素
    private void ReadPageMargins(XmlReader reader, Section sec)
    {
        // Missing margin attributes come back as float.MinValue and missing header or footer as
        // -1, which is why the checks below differ.
        float top = ReadTwipsValue(reader, "top");
        float right = ReadTwipsValue(reader, "right");
        float bottom = ReadTwipsValue(reader, "bottom");
        float left = ReadTwipsValue(reader, "left");
        float gutter = ReadTwipsValue(reader, "gutter");
        float footerDistance = ReadTwipsValue(reader, "footer");
        float headerDistance = ReadTwipsValue(reader, "header");

        if (top != float.MinValue)
        {
            sec.PageSetup.Margins.Top = top;
        }
        if (right != float.MinValue)
        {
            sec.PageSetup.Margins.Right = right;
        }
        if (bottom != float.MinValue)
        {
            sec.PageSetup.Margins.Bottom = bottom;
        }
        if (left != float.MinValue)
        {
            sec.PageSetup.Margins.Left = left;
        }
        if (gutter != float.MinValue)
        {
            sec.PageSetup.Margins.Gutter = gutter;
            // The gutter is also kept in the reader's gutterWidth field.
            gutterWidth = gutter;
        }
        if (footerDistance != -1)
        {
            sec.PageSetup.FooterDistance = footerDistance;
        }
        if (headerDistance != -1)
        {
            sec.PageSetup.HeaderDistance = headerDistance;
        }
    }

    private float ReadTwipsValue(XmlReader reader, string attrName)
    {
        float getValue = (attrName == "footer" || attrName == "header") ? -1 : 0;//获取到的数据值

        // Every attribute is looked up in the namespace registered under "w".
        string attrValue = reader.GetAttribute(attrName, attributeDefaults["w"]);
        if (string.IsNullOrEmpty(attrValue))
        {
            if (getValue != -1)
            {
                return float.MinValue;
            }
            return getValue;
        }
        // Values ending in "cm" are returned as the bare number, with no unit conversion.
        if (attrValue.EndsWith("cm"))
        {
            return float.Parse(attrValue.Replace("cm", string.Empty));
        }
        // Plain values are twips: "1440" becomes 72.
        return float.Parse(attrValue) / 20;
    }

    //处理纸张
    private void ReadPageSize(XmlReader reader, Section sec)
    {
        float height = ReadFloatAttribute(reader, "height", attributeDefaults["height"]);
        float width = ReadFloatAttribute(reader, "width", attributeDefaults["width"]);

        sec.PageSetup.PageSize = new SizeF(width, height);
        string attrValue = reader.GetAttribute("orientation", attributeDefaults["orientation"]);
        // This value is then overwritten by the size comparison below.
        sec.PageSetup.Orientation = attrValue == "landscape" ?
            PageOrientation.Landscape : PageOrientation.Portrait;

        // Orientation follows the shape of the page: 842 by 595 gives Landscape whatever the
        // attribute says, and equal sides give Portrait.
        if (width > height)
            sec.PageSetup.Orientation = WelriTec.Documents.PageOrientation.Landscape;
        else
            sec.PageSetup.Orientation = PageOrientation.Portrait;
    }

    //处理换行类型
    private void ApplySectionBreak(Section sec, string EID)
    {
        switch (EID)
        {
            case "page":
                sec.BreakCode = SectionBreakType.NewPage;
                return;
            case "even-page":
                sec.BreakCode = SectionBreakType.EvenPage;
                return;
            case "column":
                sec.BreakCode = SectionBreakType.NewColumn;
                return;
            case "odd-page":
                sec.BreakCode = SectionBreakType.Oddpage;
                return;
        }
        // Any other value, null included, means no break.
        sec.BreakCode = SectionBreakType.NoBreak;
    }

    private void ParseDocumentStream(Stream stream)
    {
        // Rewinding lets parsing start at the beginning even after the stream has been read
        // before.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader == null)
        {
            throw new Exception("exception");
        }

        // Moves past the declaration, comments and whitespace to the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        string rootName = reader.LocalName;
        string except = "element";
        // Only a root named "element" or "root" is accepted; any other name throws with the name
        // appended to the message.
        if (reader.LocalName != except && reader.LocalName != "root")
        {
            throw new XmlException(except + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Namespace push and pop surround the content read, so ReadSettingsElement resolves names
        // in that scope.
        PushNamespace(reader, "w");
        reader.Read();
        ReadSettingsElement(reader, rootName);
        PopNamespace();
    }
}
