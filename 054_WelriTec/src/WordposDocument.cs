/*
 * Reads section layout from XML into a Section's SectionFormat: column setup, page margins, page
 * size and orientation, and break type, plus a loader for the settings part. Every section reader
 * first picks its target format the same way: the master format of SectPr's FormatRevision while
 * inHeaderFooter is set, otherwise SectPr itself. Lengths are read in twentieths of a point and
 * stored divided by 20, while stored page values are multiplied by 20 for column arithmetic.
 * ReadSectionProperties routes to ReadColumns for evenly split columns or to ReadSectionElements
 * for per-column child elements.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using System.Globalization;
using System.Xml.XPath;

internal partial class DocxReader : IDisposable
{
    private void ReadSectionProperties(XmlReader reader, Section section)
    {
        SectionFormat secFormat;
        string lineBetween;
        if (inHeaderFooter)
        {
            secFormat = section.SectPr.FormatRevision.GetMasterFormat() as SectionFormat;
        }
        else
        {
            secFormat = section.SectPr;
        }
        // The line-between flag is only ever switched on here; any other value, or no attribute,
        // leaves the existing setting unchanged.
        lineBetween = reader.GetAttribute("Hdl", attributeNames["Hdl"]);
        if (lineBetween != null && lineBetween == "on")
        {
            secFormat.SetLineBetween(true);
        }
        // The result decides between two column models: evenly split columns computed from page
        // geometry, or explicit col children that carry their own widths.
        if (HasPendingAttribute(reader))
        {
            secFormat.SetEqualWidth(true);
            ReadColumns(reader, section);
        }
        else
        {
            secFormat.SetEqualWidth(false);
            ReadSectionElements(reader, section);
        }
    }

    private bool HasPendingAttribute(XmlReader reader)
    {
        // A missing attribute (null) also falls through to true, so only the three listed codes
        // select the explicit-column path.
        string mWidth = reader.GetAttribute("Wid", attributeNames["Wid"]);
        if (mWidth == "c0")
        {
            return false;
        }
        if (mWidth == "c1")
        {
            return false;
        }
        if (mWidth == "c2")
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 载入列
    /// </summary>
    private void ReadColumns(XmlReader reader, Section section)
    {
        SectionFormat nFor;
        Column column;
        float width, mLeftMargin, mRightMargin, mSpace, colWidth, gutter;
        int colCount;
        string mColNums;

        if (inHeaderFooter)
        {
            nFor = section.SectPr.FormatRevision.GetMasterFormat() as SectionFormat;
        }
        else
        {
            nFor = section.SectPr;
        }
        // Page width and margins are scaled by 20 so they share units with the Space attribute
        // before the division below.
        width = nFor.GetPageWidth() * 20f;
        mLeftMargin = nFor.GetMargins().Left * 20f;
        mRightMargin = nFor.GetMargins().Right * 20f;
        mSpace = 0f;
        colWidth = 0f;
        colCount = 1;
        mColNums = reader.GetAttribute("Num", attributeNames["Num"]);
        if (mColNums != null)
        {
            // int.Parse throws on a non-numeric count.
            colCount = int.Parse(mColNums);
        }
        if (reader.GetAttribute("Space", attributeNames["Space"]) != null)
        {
            mSpace = ParseLengthToTwips(reader.GetAttribute("Space", attributeNames["Space"]));
            nFor.SetColumnSpacing(NumericHelper.Round(mSpace, 0));
        }
        gutter = nFor.GetMargins().Gutter * 20f;
        // Example: page width 612 and margins 72 each give 12240 and 1440 each; with 2 columns,
        // Space 720 and no gutter, (12240 - 2880 - 720 - 0) / 2 = 4320, so each column is stored
        // as width 216 with spacing 36.
        colWidth = (width - mLeftMargin - mRightMargin - mSpace * (colCount - 1) - gutter) / colCount;
        // Existing columns are kept untouched when no Num attribute was given; with a count they
        // are replaced, and a count of 0 clears them and adds none.
        if (nFor.GetColumns().Count > 0)
        {
            if (string.IsNullOrEmpty(mColNums))
            {
                return;
            }
            nFor.GetColumns().Clear();
        }
        for (int i = 0; i < colCount; i++)
        {
            column = new Column(document);
            column.Space = mSpace / 20f;
            column.Width = colWidth / 20f;
            nFor.GetColumns().Add(column);
        }
    }

    private void ReadSectionElements(XmlReader reader, Section section)
    {
        SectionFormat secFormat;
        string endName;
        bool columnsCleared;
        float width, mSpace;
        Column column;

        if (reader.IsEmptyElement)
        {
            return;
        }
        // The element's name marks where the loop must stop, since the reader is then advanced
        // through its children one node at a time.
        endName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        if (inHeaderFooter)
        {
            secFormat = section.SectPr.FormatRevision.GetMasterFormat() as SectionFormat;
        }
        else
        {
            secFormat = section.SectPr;
        }
        columnsCleared = false;
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "col")
            {
                // float.MaxValue marks an attribute as absent so the new Column keeps its own
                // default Space or Width for it.
                mSpace = float.MaxValue;
                width = float.MaxValue;
                if (reader.GetAttribute("space", attributeNames["space"]) != null)
                {
                    mSpace = int.Parse(reader.GetAttribute("space", attributeNames["space"]));
                }
                if (reader.GetAttribute("w", attributeNames["w"]) != null)
                {
                    width = int.Parse(reader.GetAttribute("w", attributeNames["w"]));
                }
                column = new Column(document);
                if (mSpace != float.MaxValue)
                {
                    column.Space = mSpace / 20f;
                }
                if (width != float.MaxValue)
                {
                    column.Width = width / 20f;
                }
                // The existing column list is cleared only before the first col element, so every
                // later col is appended to the list this element builds.
                if (secFormat.GetColumns().Count > 0 && !columnsCleared)
                {
                    secFormat.GetColumns().Clear();
                }
                columnsCleared = true;
                secFormat.GetColumns().Add(column);
            }
            // Advancing here, after handling a node, is what moves the loop on; non-col nodes are
            // simply passed over.
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// 载入正文节边距标记
    /// </summary>
    private void ReadPageMargins(XmlReader reader, Section section)
    {
        SectionFormat mFor;
        if (inHeaderFooter)
        {
            mFor = section.SectPr.FormatRevision.GetMasterFormat() as SectionFormat;
        }
        else
        {
            mFor = section.SectPr;
        }
        float top, bottom, left, right, header, footer, gutter;
        // ReadTwipsAttribute returns float.MinValue for an absent Top, Right, Bottom, Left or Hdr,
        // so those margins stay as they were.
        top = ReadTwipsAttribute(reader, "Top");
        if (top != float.MinValue)
        {
            mFor.GetMargins().Top = top;
        }
        right = ReadTwipsAttribute(reader, "Right");
        if (right != float.MinValue)
        {
            mFor.GetMargins().Right = right;
        }
        bottom = ReadTwipsAttribute(reader, "Bottom");
        if (bottom != float.MinValue)
        {
            mFor.GetMargins().Bottom = bottom;
        }
        left = ReadTwipsAttribute(reader, "Left");
        if (left != float.MinValue)
        {
            mFor.GetMargins().Left = left;
        }
        header = ReadTwipsAttribute(reader, "Hdr");
        if (header != float.MinValue)
        {
            mFor.SetHeaderDistance(header);
            // defaultFontSize takes the header distance when present and is reset to 0 otherwise.
            defaultFontSize = header;
        }
        else
        {
            defaultFontSize = 0f;
        }
        footer = ReadTwipsAttribute(reader, "Ftr");
        // For Ftr and Gutter an absent attribute yields -1 instead of float.MinValue, which is why
        // these two compare against -1.
        if (footer != -1f)
        {
            mFor.SetFooterDistance(footer);
        }
        gutter = ReadTwipsAttribute(reader, "Gutter");
        if (gutter != -1f)
        {
            mFor.SetGutter(gutter);
        }
    }

    /// <summary>
    /// Example: "1440" becomes 72 and "12pt" becomes 12; an empty or missing value gives -1 for Ftr
    /// and Gutter and float.MinValue for the other names. Parsing uses the invariant culture, so
    /// the decimal separator is always a dot.
    /// </summary>
    private float ReadTwipsAttribute(XmlReader reader, string name)
    {
        float defaultValue;
        string value;
        if (name == "Ftr" || name == "Gutter")
        {
            defaultValue = -1;
        }
        else
        {
            defaultValue = 0;
        }
        // The namespace always comes from the "w" entry, whatever attribute name is requested.
        value = reader.GetAttribute(name, attributeNames["w"]);
        if (string.IsNullOrEmpty(value))
        {
            if (defaultValue != -1f)
            {
                return float.MinValue;
            }
            return defaultValue;
        }
        if (value.EndsWith("pt"))
        {
            return float.Parse(value.Replace("pt", string.Empty), CultureInfo.InvariantCulture);
        }
        return float.Parse(value, CultureInfo.InvariantCulture) / 20f;
    }

    /// <summary>
    /// 载入正文节页面标记
    /// </summary>
    private void ReadPageOrientation(XmlReader reader, Section section)
    {
        SectionFormat nFor;
        float width, height;
        string orietation;

        if (inHeaderFooter)
        {
            nFor = section.SectPr.FormatRevision.GetMasterFormat() as SectionFormat;
        }
        else
        {
            nFor = section.SectPr;
        }
        width = ReadTwipsAttribute(reader, "Pgw", attributeNames["Pgw"]);
        height = ReadTwipsAttribute(reader, "Ptw", attributeNames["Ptw"]);
        // The value read as Ptw goes to the page width and the value read as Pgw to the page
        // height.
        nFor.SetPageWidth(height);
        nFor.SetPageHeight(width);
        orietation = reader.GetAttribute("Ori", attributeNames["Ori"]);

        if (orietation == "pl")
        {
            nFor.SetOrientation(PageOrientation.Landscape);
        }
        else
        {
            nFor.SetOrientation(PageOrientation.Portrait);
        }
        // The height-versus-width comparison runs last, so its result is the orientation that
        // remains set.
        if (height > width)
        {
            nFor.SetOrientation(PageOrientation.Landscape);
        }
        else
        {
            nFor.SetOrientation(PageOrientation.Portrait);
        }
    }

    private void SetSectionBreakType(Section section, string breakType)
    {
        SectionFormat format;
        if (inHeaderFooter)
        {
            format = section.SectPr.FormatRevision.GetMasterFormat() as SectionFormat;
        }
        else
        {
            format = section.SectPr;
        }
        // Any code not listed, including null, maps to NoBreak.
        switch (breakType)
        {
            case "eq":
                format.SetSectionBreakType(SectionBreakType.Oddpage);
                break;
            case "lc":
                format.SetSectionBreakType(SectionBreakType.NewPage);
                break;
            case "ml":
                format.SetSectionBreakType(SectionBreakType.NewColumn);
                break;
            case "wc":
                format.SetSectionBreakType(SectionBreakType.EvenPage);
                break;
            default:
                format.SetSectionBreakType(SectionBreakType.NoBreak);
                break;
        }
    }

    private void LoadFromStream2(Stream stream)
    {
        XmlReader reader;
        string rootName;
        // The stream is rewound first, so it must be seekable and may already have been read.
        stream.Position = 0L;
        reader = XmlReaderFactory.Create(stream);
        if (reader == null)
        {
            throw new Exception("Cannot read the settings part.");
        }
        // Skips the declaration and any leading nodes so the root element can be checked by name.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        rootName = reader.LocalName;
        if (reader.LocalName != "settings" && reader.LocalName != "docSettings")
        {
            throw new XmlException("Unexpected root element: " + reader.LocalName);
        }
        // An empty root holds no settings, so nothing is read and no namespace is pushed.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The push and pop bracket ReadSettings so namespace lookups made while reading the
        // settings resolve against this part's "w" namespace.
        PushNamespace(reader, "w");
        reader.Read();
        ReadSettings(reader, rootName);
        PopNamespace();
    }
}
