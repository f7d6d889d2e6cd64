/*
 * Reads a picture's horizontal and vertical placement from an XmlReader into a DocPicture, and
 * builds break items for a paragraph. Each Read method checks that the reader sits on the expected
 * element, takes an origin attribute, then walks the child elements. Child text goes through one
 * of the Parse helpers, which compare it against strings from ClipboardData.b and fall back to a
 * default when nothing matches. Offsets are turned into whole numbers. ReadBreakItem uses the
 * partial class's document and characterFormat fields and passes its result to AddParagraphItem.
 */
using System;
using System.Xml;
using Spire.CompoundFile.Doc;

internal partial class ShapeXmlReader : IDisposable {
    /// <summary>
    /// Must be called with the reader on the horizontal element; an element with the wrong name
    /// throws. On return from a non-empty element, the reader is on whichever node ended the loop.
    /// </summary>
    private void ReadPictureHorizontal(XmlReader Reader1, WelriTec.Fields.DocPicture DocPicture)
    {
        if (Reader1.LocalName != ClipboardData.b("", 6))
        {
            throw new XmlException(ClipboardData.b("", 6));
        }
        // A self-closing element returns before its attribute is read, so the picture keeps its
        // existing origin, alignment and position.
        if (Reader1.IsEmptyElement)
        {
            return;
        }
        string text = Reader1.GetAttribute(ClipboardData.b("", 6));
        // The origin is changed only when the attribute exists; ReadPictureVertical instead always
        // assigns one.
        if (text != null)
        {
            DocPicture.HorizontalOrigin = ParseHorizontalOrigin(text);
        }
        Reader1.Read();
        SkipWhitespace(Reader1);
        // The loop stops at the first end element it meets or at any node with the given local
        // name. Text and other non-element nodes fall through to the Read call at the bottom.
        while (Reader1.NodeType != XmlNodeType.EndElement && Reader1.LocalName != ClipboardData.b("", 6))
        {
            if (Reader1.NodeType == XmlNodeType.Element)
            {
                string localName = Reader1.LocalName;
                if (localName != null)
                {
                    if (localName == ClipboardData.b("", 6))
                    {
                        string alignment = Reader1.ReadString();
                        if (alignment != null)
                        {
                            DocPicture.HorizontalAlignment = ParseHorizontalAlignment(alignment);
                        }
                    }
                    else if (localName == ClipboardData.b("", 6))
                    {
                        // Offset from the anchor in English Metric Units (EMUs)
                        float horizontalOffset = float.Parse(Reader1.ReadString());
                        // A parsed value equal to float.MaxValue leaves the position untouched.
                        if (horizontalOffset != float.MaxValue)
                        {
                            // Dividing by 12700 gives points, and Math.Round rounds halves to
                            // even: 25400 gives 2, 19050 (1.5) gives 2 and 31750 (2.5) also gives
                            // 2.
                            DocPicture.HorizontalPosition = (int)Math.Round((double)(horizontalOffset / 12700f));
                        }
                    }
                }
            }
            // Moves past the node the child handling left the reader on, so the loop condition
            // sees the next sibling or the closing tag.
            Reader1.Read();
            SkipWhitespace(Reader1);
        }
    }
    /// <summary>
    /// Checks the value against five strings in order and returns the first match; null or any
    /// other text gives None.
    /// </summary>
    private WelriTec.ShapeHorizontalAlignment ParseHorizontalAlignment(string ValueAlignment)
    {
        string a = ValueAlignment;
        if (a != null)
        {
            if (a == ClipboardData.b("", 13))
            {
                return WelriTec.ShapeHorizontalAlignment.Center;
            }
            if (a == ClipboardData.b("", 13))
            {
                return WelriTec.ShapeHorizontalAlignment.Left;
            }
            if (a == ClipboardData.b("", 13))
            {
                return WelriTec.ShapeHorizontalAlignment.Right;
            }
            if (a == ClipboardData.b("", 13))
            {
                return WelriTec.ShapeHorizontalAlignment.Inside;
            }
            if (a == ClipboardData.b("", 13))
            {
                return WelriTec.ShapeHorizontalAlignment.Outside;
            }
        }
        return WelriTec.ShapeHorizontalAlignment.None;
    }
    /// <summary>
    /// Null or unmatched text gives Margin, so an unknown origin cannot be told apart from an
    /// explicit margin. Column and Character each accept two spellings.
    /// </summary>
    private WelriTec.Documents.HorizontalOrigin ParseHorizontalOrigin(string horizontalOrigin)
    {
        if (horizontalOrigin == null)
        {
            return WelriTec.Documents.HorizontalOrigin.Margin;
        }
        if (horizontalOrigin == ClipboardData.b("", 4))
        {
            return WelriTec.Documents.HorizontalOrigin.Page;
        }
        if (horizontalOrigin == ClipboardData.b("", 4) || horizontalOrigin == ClipboardData.b("", 4))
        {
            return WelriTec.Documents.HorizontalOrigin.Column;
        }
        if (horizontalOrigin == ClipboardData.b("", 4) || horizontalOrigin == ClipboardData.b("", 4))
        {
            return WelriTec.Documents.HorizontalOrigin.Character;
        }
        if (horizontalOrigin == ClipboardData.b("", 4))
        {
            return WelriTec.Documents.HorizontalOrigin.LeftMarginArea;
        }
        if (horizontalOrigin == ClipboardData.b("", 4))
        {
            return WelriTec.Documents.HorizontalOrigin.RightMarginArea;
        }
        if (horizontalOrigin == ClipboardData.b("", 4))
        {
            return WelriTec.Documents.HorizontalOrigin.InnerMarginArea;
        }
        if (horizontalOrigin == ClipboardData.b("", 4))
        {
            return WelriTec.Documents.HorizontalOrigin.OuterMarginArea;
        }
        return WelriTec.Documents.HorizontalOrigin.Margin;
    }
    /// <summary>
    /// Mirrors ReadPictureHorizontal for the vertical axis, except for how the origin attribute is
    /// handled.
    /// </summary>
    private void ReadPictureVertical(XmlReader Reader1, WelriTec.Fields.DocPicture DocPicture)
    {
        if (Reader1.LocalName != ClipboardData.b("", 6))
        {
            throw new XmlException(ClipboardData.b("", 6));
        }
        if (Reader1.IsEmptyElement)
        {
            return;
        }
        string text = Reader1.GetAttribute(ClipboardData.b("", 6));
        // Runs even when the attribute is missing, so a missing attribute resets VerticalOrigin to
        // Margin.
        DocPicture.VerticalOrigin = ParseVerticalOrigin(text);
        Reader1.Read();
        SkipWhitespace(Reader1);
        while (Reader1.NodeType != XmlNodeType.EndElement && Reader1.LocalName != ClipboardData.b("", 6))
        {
            if (Reader1.NodeType == XmlNodeType.Element)
            {
                string localName = Reader1.LocalName;
                if (localName != null)
                {
                    if (localName == ClipboardData.b("", 6))
                    {
                        string alignment = Reader1.ReadString();
                        if (alignment != null)
                        {
                            DocPicture.VerticalAlignment = ParseVerticalAlignment2(alignment);
                        }
                    }
                    else if (localName == ClipboardData.b("", 6))
                    {
                        // Offset from the anchor in English Metric Units (EMUs)
                        float verticalOffset = float.Parse(Reader1.ReadString());
                        if (verticalOffset != float.MaxValue)
                        {
                            // Uses the same conversion as the horizontal offset: 38100 becomes 3,
                            // and 6350 (0.5) becomes 0 under round-half-to-even.
                            DocPicture.VerticalPosition = (int)Math.Round((double)(verticalOffset / 12700f));
                        }
                    }
                }
            }
            Reader1.Read();
            SkipWhitespace(Reader1);
        }
    }
    /// <summary>
    /// Six strings map to alignments, one of them Inline; null or unmatched text returns None.
    /// </summary>
    private WelriTec.ShapeVerticalAlignment ParseVerticalAlignment2(string valueVerticalAlignment)
    {
        string a = valueVerticalAlignment;
        if (a == null)
        {
            return WelriTec.ShapeVerticalAlignment.None;
        }
        if (a == ClipboardData.b("", 1))
        {
            return WelriTec.ShapeVerticalAlignment.Top;
        }
        if (a == ClipboardData.b("", 1))
        {
            return WelriTec.ShapeVerticalAlignment.Bottom;
        }
        if (a == ClipboardData.b("", 1))
        {
            return WelriTec.ShapeVerticalAlignment.Center;
        }
        if (a == ClipboardData.b("", 1))
        {
            return WelriTec.ShapeVerticalAlignment.Inside;
        }
        if (a == ClipboardData.b("", 1))
        {
            return WelriTec.ShapeVerticalAlignment.Inline;
        }
        if (a == ClipboardData.b("", 1))
        {
            return WelriTec.ShapeVerticalAlignment.Outside;
        }
        return WelriTec.ShapeVerticalAlignment.None;
    }
    /// <summary>
    /// Null and unmatched values both give Margin, and Line accepts two spellings.
    /// </summary>
    private WelriTec.Documents.VerticalOrigin ParseVerticalOrigin(string verticalOrigin)
    {
        if (verticalOrigin == null)
        {
            return WelriTec.Documents.VerticalOrigin.Margin;
        }
        if (verticalOrigin == ClipboardData.b("", 13))
        {
            return WelriTec.Documents.VerticalOrigin.Page;
        }
        if (verticalOrigin == ClipboardData.b("", 13))
        {
            return WelriTec.Documents.VerticalOrigin.Paragraph;
        }
        if (verticalOrigin == ClipboardData.b("", 13) || verticalOrigin == ClipboardData.b("", 13))
        {
            return WelriTec.Documents.VerticalOrigin.Line;
        }
        if (verticalOrigin == ClipboardData.b("", 13))
        {
            return WelriTec.Documents.VerticalOrigin.TopMarginArea;
        }
        if (verticalOrigin == ClipboardData.b("", 13))
        {
            return WelriTec.Documents.VerticalOrigin.BottomMarginArea;
        }
        if (verticalOrigin == ClipboardData.b("", 13))
        {
            return WelriTec.Documents.VerticalOrigin.InnerMarginArea;
        }
        if (verticalOrigin == ClipboardData.b("", 13))
        {
            return WelriTec.Documents.VerticalOrigin.OuterMarginArea;
        }
        return WelriTec.Documents.VerticalOrigin.Margin;
    }
    /// <summary>
    /// ReadToFollowing moves forward through the document to the next element with the given name
    /// and namespace, so the reader can end up well past its starting node.
    /// </summary>
    private bool ReadBooleanFlag(XmlReader Reader1)
    {
        Reader1.ReadToFollowing(ClipboardData.b("", 1), ClipboardData.b("", 1));
        // When no such element is found, the reader is at the end and LocalName no longer matches,
        // so the result is false.
        if (Reader1.LocalName != ClipboardData.b("", 1))
        {
            return false;
        }
        string type = Reader1.GetAttribute(ClipboardData.b("", 1));
        // Only one exact attribute value yields true; a missing attribute or any other value
        // yields false.
        if (type != null && type == ClipboardData.b("", 1))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Accepts either of two element names and throws on anything else. A namespaced type attribute
    /// picks a column or page break, and any other value, including a missing one, falls through to
    /// a line break.
    /// </summary>
    private void ReadBreakItem(XmlReader Reader1, WelriTec.Collections.ParagraphItemCollection Container)
    {
        WelriTec.Break @break;
        if (Reader1.LocalName != ClipboardData.b("", 0) && Reader1.LocalName != ClipboardData.b("", 0))
        {
            throw new XmlException(ClipboardData.b("", 0));
        }
        string b = Reader1.GetAttribute(ClipboardData.b("", 0), ClipboardData.b("", 0));
        if (b == ClipboardData.b("", 0))
        {
            @break = new WelriTec.Break(document, WelriTec.Documents.BreakType.ColumnBreak);
        }
        else if (b == ClipboardData.b("", 0))
        {
            @break = new WelriTec.Break(document, WelriTec.Documents.BreakType.PageBreak);
        }
        else
        {
            @break = new WelriTec.Break(document, WelriTec.Documents.BreakType.LineBreak);
            // Only the line-break branch sets text and character formatting; column and page
            // breaks are added without either.
            @break.TextRange.Text = ClipboardData.b("", 0);
            // IsCrBreak is set when the reader is on the second of the two accepted element names.
            if (Reader1.LocalName == ClipboardData.b("", 0))
            {
                @break.IsCrBreak = true;
            }
            // characterFormat is a field shared across the partial class; the break's text range
            // picks up whatever formatting it holds at this point.
            if (characterFormat != null)
            {
                @break.TextRange.ApplyCharacterFormat(characterFormat);
            }
        }
        AddParagraphItem(@break, Container);
    }
}
