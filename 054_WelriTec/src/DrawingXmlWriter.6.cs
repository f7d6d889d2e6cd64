/*
 * Converts DrawingML elements from an XmlDocument into a sequence of numbered records on
 * class121_0. The elements covered are line outlines with their joins, arrow ends and dashes,
 * shape transforms, style and font references, non-visual shape properties, placeholders and
 * hyperlink actions. Most writers follow one layout: ElementBeginMarker, one tagged record per
 * recognized attribute in document order, ElementEndMarker, then each child element handed to
 * method_0 with a child index and a handler that writes that child's own block. Attributes and
 * children with unrecognized names produce no output. The remaining helpers pass a w:hyperlink
 * element to a ContentWriter, read a val or value attribute, and trim a trailing '>' from
 * stringBuilder_0.
 */
using System.Collections.Generic;
using System;
using System.Drawing.Drawing2D;
using System.Xml;
using WelriTec.Fields;
using WelriTec.Collections;
using System.Collections;

internal partial class DrawingXmlWriter : BaseWriter
{
    internal delegate int ChildRecordHandler(byte type, long value);
    #region Shape
    internal string Prefix = "";
    internal string ShapeKind = "shape";
    internal string NamespacePrefix = "";
    internal bool IsEnabled = true;
    /// <summary>
    /// Writes an outline element: width, cap, compound type and alignment go inside the marker
    /// block, and each child is written after the end marker in document order, so a fill followed
    /// by a dash yields two child records in that order. Width goes through int.Parse, which throws
    /// FormatException or OverflowException on non-numeric or out-of-range text.
    /// </summary>
    internal void WriteLine(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        if (element.HasAttributes)
        {
            foreach (XmlNode node in element.Attributes)
            {
                switch (node.LocalName)
                {
                    case "w":
                        // Width is stored as an int record with tag 3; for example w="12700"
                        // becomes method_49(3, 12700).
                        this.class121_0.method_49(3, int.Parse(node.Value));
                        break;
                    case "cap":
                        // Cap, compound and alignment are written as a tag followed by a value,
                        // each through its own method_54 call, so the two calls must stay in this
                        // order.
                        this.class121_0.method_54(1);
                        this.class121_0.method_54(UnitConverter.ParseLineCap(node.Value));
                        break;
                    case "cmpd":
                        this.class121_0.method_54(2);
                        this.class121_0.method_54(UnitConverter.ParseCompoundLine(node.Value));
                        break;
                    case "algn":
                        this.class121_0.method_54(0);
                        // Only the exact string ctr maps to 0; every other alignment, for example
                        // in, maps to 1.
                        if (node.Value == "ctr") this.class121_0.method_54(0);
                        else this.class121_0.method_54(1);
                        break;
                }
            }
        }
        this.class121_0.method_54(UnitConverter.ElementEndMarker);
        // Children are walked after the end marker, so nested records sit outside the attribute
        // block; text and comment nodes have local names such as #text and match no case.
        foreach (XmlNode node in element.ChildNodes)
        {
            switch (node.LocalName)
            {
                case "noFill":
                    // Every fill variant shares child index 0 and WriteFill, so telling the fill
                    // kinds apart is left to ColorElementWriter, which receives the element
                    // itself.
                    this.method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(this.WriteFill));
                    break;
                case "solidFill":
                    this.method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(this.WriteFill));
                    break;
                case "miter":
                    // Join children are bracketed by method_138(2) and method_139 rather than
                    // going through method_0, and the two calls must stay paired around WriteJoin;
                    // the join type passed in is 3 for miter, 1 for round and 2 for bevel.
                    this.class121_0.method_138(2);
                    this.WriteJoin((XmlElement)node, 3);
                    this.class121_0.method_139();
                    break;
                case "round":
                    this.class121_0.method_138(2);
                    this.WriteJoin((XmlElement)node, 1);
                    this.class121_0.method_139();
                    break;
                case "bevel":
                    this.class121_0.method_138(2);
                    this.WriteJoin((XmlElement)node, 2);
                    this.class121_0.method_139();
                    break;
                case "headEnd":
                    // Head and tail arrows share WriteArrow and differ only in child index, 3
                    // versus 4.
                    this.method_0(3, (XmlElement)node, new DrawingXmlWriter.ElementHandler(this.WriteArrow));
                    break;
                case "tailEnd":
                    this.method_0(4, (XmlElement)node, new DrawingXmlWriter.ElementHandler(this.WriteArrow));
                    break;
                case "pattFill":
                    this.method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(this.WriteFill));
                    break;
                case "blipFill":
                    this.method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(this.WriteFill));
                    break;
                case "gradFill":
                    this.method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(this.WriteFill));
                    break;
                case "grpFill":
                    this.method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(this.WriteFill));
                    break;
                case "prstDash":
                    this.method_0(1, (XmlElement)node, new DrawingXmlWriter.ElementHandler(this.WriteDash));
                    break;
            }
        }
    }

    /// <summary>
    /// Writes one join block: the join type is always recorded with tag 0, and a miter limit with
    /// tag 1 is read only when the type is 3, so a lim attribute on round or bevel is ignored. For
    /// example a miter with lim="800000" yields method_49(0, 3) and method_49(1, 800000).
    /// </summary>
    private void WriteJoin(XmlElement element, byte joinType)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        class121_0.method_49(0, joinType);
        if (joinType == 3 && element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                if (attr.LocalName == "lim") class121_0.method_49(1, int.Parse(attr.Value));
            }
        }
        class121_0.method_54(UnitConverter.ElementEndMarker);
    }

    /// <summary>
    /// Arrow ends are written with method_55 rather than method_49. Type, width and length use tags
    /// 0, 1 and 2, and width and length are both mapped through ParseArrowSize.
    /// </summary>
    private void WriteArrow(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                switch (attr.LocalName)
                {
                    case "type":
                        class121_0.method_55(0, UnitConverter.ParseArrowHead(attr.Value));
                        break;
                    case "w":
                        class121_0.method_55(1, UnitConverter.ParseArrowSize(attr.Value));
                        break;
                    case "len":
                        class121_0.method_55(2, UnitConverter.ParseArrowSize(attr.Value));
                        break;
                }
            }
        }
        class121_0.method_54(UnitConverter.ElementEndMarker);
    }
    /// <summary>
    /// Hands the whole fill element to ColorElementWriter and passes class121_0 by ref, so the
    /// callee may assign the field, and later writes in this class use whatever value it leaves
    /// there.
    /// </summary>
    private void WriteFill(XmlElement element)
    {
        ColorElementWriter.smethod_0(ref class121_0, element);
    }
    /// <summary>
    /// Only a val attribute is recorded, as tag 0 followed by the ParseDashStyle value; an element
    /// with no val still gets an empty begin/end marker pair.
    /// </summary>
    private void WriteDash(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                if (attr.LocalName == "val")
                {
                    this.class121_0.method_54(0);
                    this.class121_0.method_54(UnitConverter.ParseDashStyle(attr.Value));
                }
            }
        }
        this.class121_0.method_54(UnitConverter.ElementEndMarker);
    }
    #endregion

    #region Group
    /// <summary>
    /// Unlike WriteLine, the offset and extent children are written before the end marker, into the
    /// same block as the flip and rotation attributes. For that reason ParseOffset and its siblings
    /// write no markers of their own and depend on the block opened here. The tags split as 0-1
    /// offset, 2-3 extent, 4-5 child offset, 6-7 child extent, 8-9 flips and 10 rotation.
    /// </summary>
    private void ParseTransform(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                switch (attr.LocalName)
                {
                    case "flipH":
                        this.class121_0.method_57(8, vmethod_0(attr.Value));
                        break;
                    case "flipV":
                        this.class121_0.method_57(9, vmethod_0(attr.Value));
                        break;
                    case "rot":
                        // Convert.ToInt32 on an int returns it unchanged, so int.Parse alone
                        // decides whether non-numeric rotation text throws.
                        this.class121_0.method_49(10, Convert.ToInt32(int.Parse(attr.Value)));
                        break;
                }
            }
        }
        foreach (XmlNode node in element.ChildNodes)
        {
            switch (node.LocalName)
            {
                case "off":
                    this.ParseOffset((XmlElement)node);
                    break;
                case "ext":
                    this.ParseExtent((XmlElement)node);
                    break;
                case "chOff":
                    this.ParseChildOffset((XmlElement)node);
                    break;
                case "chExt":
                    this.ParseChildExtent((XmlElement)node);
                    break;
            }
        }
        class121_0.method_54(UnitConverter.ElementEndMarker);
    }

    /// <summary>
    /// Writes x and y as tags 0 and 1 into the block ParseTransform has already opened; a missing
    /// attribute writes nothing rather than a zero.
    /// </summary>
    private void ParseOffset(XmlElement element)
    {
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                switch (attr.LocalName)
                {
                    case "x":
                        class121_0.method_49(0, int.Parse(attr.Value));
                        break;
                    case "y":
                        class121_0.method_49(1, int.Parse(attr.Value));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same as ParseOffset but with tags 4 and 5, which keeps child coordinates distinct from the
    /// shape's own offset.
    /// </summary>
    private void ParseChildOffset(XmlElement element)
    {
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                switch (attr.LocalName)
                {
                    case "x":
                        class121_0.method_49(4, int.Parse(attr.Value));
                        break;
                    case "y":
                        class121_0.method_49(5, int.Parse(attr.Value));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Extent cx and cy go to tags 2 and 3; for example cx="914400" becomes method_49(2, 914400).
    /// </summary>
    private void ParseExtent(XmlElement element)
    {
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                switch (attr.LocalName)
                {
                    case "cx":
                        class121_0.method_49(2, int.Parse(attr.Value));
                        break;
                    case "cy":
                        class121_0.method_49(3, int.Parse(attr.Value));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Child extent uses tags 6 and 7, completing the eight coordinate tags that precede the flip
    /// tags 8 and 9.
    /// </summary>
    private void ParseChildExtent(XmlElement element)
    {
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                switch (attr.LocalName)
                {
                    case "cx":
                        class121_0.method_49(6, int.Parse(attr.Value));
                        break;
                    case "cy":
                        class121_0.method_49(7, int.Parse(attr.Value));
                        break;
                }
            }
        }
    }
    #endregion
    private void ParseStyleReferences(XmlNode parent)
    {
        foreach (XmlNode node in parent.ChildNodes)
        {
            switch (node.LocalName)
            {
                case "lnRef":
                    method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(ParseStyleReference));
                    break;
                case "fillRef":
                    method_0(1, (XmlElement)node, new DrawingXmlWriter.ElementHandler(ParseStyleReference));
                    break;
                case "effectRef":
                    method_0(2, (XmlElement)node, new DrawingXmlWriter.ElementHandler(ParseStyleReference));
                    break;
                case "fontRef":
                    method_0(3, (XmlElement)node, new DrawingXmlWriter.ElementHandler(ParseFontReference));
                    break;
            }
        }
    }

    /// <summary>
    /// Writes idx as tag 0 followed by the converted value and closes the attribute block. It then
    /// writes the element's colour children via ColorElementWriter.smethod_1 inside a
    /// method_138(0)/method_139 pair; this colour step runs even when no idx attribute exists.
    /// </summary>
    private void ParseFontReference(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                if (attr.LocalName == "idx")
                {
                    class121_0.method_54(0);
                    class121_0.method_54(UnitConverter.ParseMajorMinorNone(attr.Value));
                }
            }
        }
        class121_0.method_54(UnitConverter.ElementEndMarker);
        class121_0.method_138(0);
        ColorElementWriter.smethod_1(ref class121_0, element);
        class121_0.method_139();
    }

    /// <summary>
    /// Same layout as ParseFontReference except that idx is recorded as an int with tag 0, for
    /// example idx="2" gives method_49(0, 2); a non-numeric idx throws from int.Parse before the
    /// end marker is written.
    /// </summary>
    private void ParseStyleReference(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attr in element.Attributes)
            {
                if (attr.LocalName == "idx") class121_0.method_49(0, int.Parse(attr.Value));
            }
        }
        class121_0.method_54(UnitConverter.ElementEndMarker);
        class121_0.method_138(0);
        ColorElementWriter.smethod_1(ref class121_0, element);
        class121_0.method_139();
    }

    /// <summary>
    /// Dispatches the three non-visual parts to child indexes 0, 1 and 2, with cNvSpPr handed to
    /// method_99.
    /// </summary>
    private void ParseNonVisualProperties(XmlElement element)
    {
        foreach (XmlNode node in element.ChildNodes)
        {
            switch (node.LocalName)
            {
                case "cNvPr":
                    method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(ParseCNvProperties));
                    break;
                case "cNvSpPr":
                    method_0(1, (XmlElement)node, new DrawingXmlWriter.ElementHandler(method_99));
                    break;
                case "nvPr":
                    method_0(2, (XmlElement)node, new DrawingXmlWriter.ElementHandler(ParseNvPr));
                    break;
            }
        }
    }

    /// <summary>
    /// Writes id as an int, writes name, title and description as strings, and passes hidden to
    /// method_56 as the raw attribute text rather than a converted flag. Every ampersand is removed
    /// from descr, so "A&amp;B" is stored as "AB". Hyperlink children follow the end marker, with
    /// click at index 0 and hover at index 1.
    /// </summary>
    private void ParseCNvProperties(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        foreach (XmlAttribute attr in element.Attributes)
        {
            switch (attr.LocalName)
            {
                case "id":
                    class121_0.method_49(0, int.Parse(attr.Value));
                    break;
                case "name":
                    class121_0.method_79(1, attr.Value);
                    break;
                case "hidden":
                    class121_0.method_56(2, attr.Value);
                    break;
                case "title":
                    class121_0.method_79(3, attr.Value);
                    break;
                case "descr":
                    class121_0.method_79(4, attr.Value.Replace("&", ""));
                    break;
            }
        }
        class121_0.method_54(UnitConverter.ElementEndMarker);
        foreach (XmlNode node in element.ChildNodes)
        {
            switch (node.LocalName)
            {
                case "hlinkClick":
                    method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(ParseHyperlink));
                    break;
                case "hlinkHover":
                    method_0(1, (XmlElement)node, new DrawingXmlWriter.ElementHandler(ParseHyperlink));
                    break;
            }
        }
    }

    /// <summary>
    /// Records isPhoto and userDrawn as flags 0 and 1 after conversion by vmethod_0, then writes
    /// only a ph child; media and extlst children are matched but produce no output.
    /// </summary>
    private void ParseNvPr(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        foreach (XmlAttribute attr in element.Attributes)
        {
            switch (attr.LocalName)
            {
                case "isPhoto":
                    class121_0.method_57(0, vmethod_0(attr.Value));
                    break;
                case "userDrawn":
                    class121_0.method_57(1, vmethod_0(attr.Value));
                    break;
            }
        }
        class121_0.method_54(UnitConverter.ElementEndMarker);
        foreach (XmlNode node in element.ChildNodes)
        {
            switch (node.LocalName)
            {
                case "ph":
                    method_0(0, (XmlElement)node, new DrawingXmlWriter.ElementHandler(ParsePlaceholder));
                    break;
                case "media":
                    break;
                case "extlst":
                    break;
            }
        }
    }

    /// <summary>
    /// Placeholder attributes use three encodings. Type, orient and sz are each a tag followed by a
    /// converted value, idx is kept as a string with tag 1 rather than parsed, and hasCustomPrompt
    /// is a flag with tag 0. Orientation is 0 only for horz; vert or any other value gives 1.
    /// </summary>
    private void ParsePlaceholder(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        foreach (XmlAttribute attr in element.Attributes)
        {
            switch (attr.LocalName)
            {
                case "type":
                    class121_0.method_54(5);
                    class121_0.method_54(UnitConverter.ParsePlaceholderType(attr.Value));
                    break;
                case "orient":
                    class121_0.method_54(3);
                    if (attr.Value == "horz") class121_0.method_54(0);
                    else class121_0.method_54(1);
                    break;
                case "sz":
                    class121_0.method_54(4);
                    class121_0.method_54(UnitConverter.ParseWidthFraction(attr.Value));
                    break;
                case "idx":
                    class121_0.method_79(1, attr.Value);
                    break;
                case "hasCustomPrompt":
                    class121_0.method_57(0, vmethod_0(attr.Value));
                    break;
            }
        }
        class121_0.method_54(UnitConverter.ElementEndMarker);
    }

    /// <summary>
    /// Matches attributes by qualified Name, not LocalName, so the relationship id is found only
    /// when its prefix is literally r. Text values are written as strings with tags 0 to 4 and the
    /// three switches as flags with tags 5 to 7.
    /// </summary>
    private void ParseHyperlink(XmlElement element)
    {
        class121_0.method_54(UnitConverter.ElementBeginMarker);
        foreach (XmlAttribute attr in element.Attributes)
        {
            switch (attr.Name)
            {
                case "r:id":
                    class121_0.method_79(0, attr.Value);
                    break;
                case "invalidUrl":
                    class121_0.method_79(1, attr.Value);
                    break;
                case "action":
                    class121_0.method_79(2, attr.Value);
                    break;
                case "tgtFrame":
                    class121_0.method_79(3, attr.Value);
                    break;
                case "tooltip":
                    class121_0.method_79(4, attr.Value);
                    break;
                case "history":
                    class121_0.method_57(5, vmethod_0(attr.Value));
                    break;
                case "highlightClick":
                    class121_0.method_57(6, vmethod_0(attr.Value));
                    break;
                case "endSnd":
                    class121_0.method_57(7, vmethod_0(attr.Value));
                    break;
            }
        }
        class121_0.method_54(UnitConverter.ElementEndMarker);
    }

    /// <summary>
    /// Only graphicData children reach WriteGroupContent; every other child of the parent is passed
    /// over.
    /// </summary>
    private void ParseGraphicData(XmlNode parent)
    {
        foreach (XmlNode node in parent.ChildNodes)
        {
            if (node.LocalName == "graphicData") WriteGroupContent((XmlElement)node);
        }
    }

    private bool IsInlineOleObject(ShapeObject shape)
    {
        return shape.IsInline && shape.IsOleControl;
    }

    /// <summary>
    /// Passes w:hyperlink to writer.method_8, then adds attributes through method_49. Anchor,
    /// tgtFrame and tooltip are always passed, and history is fixed at "1". r:id is added only when
    /// StringUtils.smethod_16 accepts hyperlinkId, and its value is taken from stream.method_6().
    /// </summary>
    private void WriteHyperlink(string hyperlinkId, string anchor, string targetFrame, string tooltip, ContentWriter writer, ref BinaryStream stream)
    {
        writer.method_8("w:hyperlink");
        if (StringUtils.smethod_16(hyperlinkId)) writer.method_49("r:id", stream.method_6());
        writer.method_49("w:anchor", anchor);
        writer.method_49("w:tgtFrame", targetFrame);
        writer.method_49("w:tooltip", tooltip);
        writer.method_49("w:history", "1");
    }

    /// <summary>
    /// Returns the value of the first val or value attribute in document order and stops there, so
    /// an element carrying both yields whichever comes first. With no match or no attributes the
    /// result is an empty string. The finally block disposes the enumerator if it implements
    /// IDisposable, even when the loop breaks early.
    /// </summary>
    internal string GetValue(XmlElement element)
    {
        string result = "";
        if (element.HasAttributes)
        {
            IEnumerator enumerator = element.Attributes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlAttribute xmlAttribute = (XmlAttribute)enumerator.Current;
                    if (xmlAttribute.LocalName == "val" || xmlAttribute.LocalName == "value")
                    {
                        result = xmlAttribute.Value;
                        break;
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Drops the final character only when it is '&gt;', so "&lt;a&gt;" becomes "&lt;a"; a builder
    /// ending in any other character is left as it is.
    /// </summary>
    internal void TrimTrailingBracket()
    {
        if (stringBuilder_0.ToString().LastIndexOf(">") == stringBuilder_0.Length - 1) 
        stringBuilder_0.Remove(stringBuilder_0.Length - 1, 1);
    }
}
