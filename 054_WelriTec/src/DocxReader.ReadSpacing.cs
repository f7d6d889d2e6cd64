/*
 * Reads paragraph formatting from an XmlReader positioned on a property element and writes it onto
 * a ParagraphFormat or a Borders object. Attribute namespace URIs come from the shared
 * namespaceUris map, and each value is copied only when it is present, so a missing attribute
 * leaves the target's earlier value in place. Numeric attributes go through ReadTwipsAttribute or
 * ReadHundredthsAttribute, and a float.MaxValue result from either is treated as "absent".
 * ReadBorders and ReadAlignment turn strings into small integer indices through dictionaries in
 * LookupTables, which are built on the first call and reused by all later calls. ReadSpacing ends
 * by passing the same reader to ReadLineSpacing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Walks the child elements of a borders container and passes each recognised child to
    /// ReadBorder, along with the matching member of borders.
    /// </summary>
    private void ReadBorders(XmlReader reader, Borders borders, IDocumentObject owner)
    {
        // A null target is rejected before the reader moves, so the reader stays on the container
        // element.
        if (borders == null)
        {
            throw new ArgumentException(BookmarkStart.b("", 2));
        }
        // An empty element has no children and no end tag. Returning here keeps the loop from
        // reading past the container into sibling content.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The container's local name marks where to stop. The loop ends when the reader reaches a
        // node with this name, which is its end tag, or when input runs out.
        string endName = reader.LocalName;
        reader.Read();
        this.SkipWhitespace(reader);
        while (reader.LocalName != endName && !reader.EOF)
        {
            // Nodes that are not elements, such as text or comments, are passed over by the Read
            // call at the bottom of the loop.
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null)
                {
                    // The table is built only on the first call and kept in a static field. Its
                    // capacity of 12 matches its entry count.
                    if (LookupTables.ahti == null)
                    {
                        LookupTables.ahti = new Dictionary<string, int>(12)
                        {
                            { BookmarkStart.b("", 2), 0 },
                            { BookmarkStart.b("", 2), 1 },
                            { BookmarkStart.b("", 2), 2 },
                            { BookmarkStart.b("", 2), 3 },
                            { BookmarkStart.b("", 2), 4 },
                            { BookmarkStart.b("", 2), 5 },
                            { BookmarkStart.b("", 2), 6 },
                            { BookmarkStart.b("", 2), 7 },
                            { BookmarkStart.b("", 2), 8 },
                            { BookmarkStart.b("", 2), 9 },
                            { BookmarkStart.b("", 2), 10 },
                            { BookmarkStart.b("", 2), 11 }
                        };
                    }
                    int index;
                    // A child whose name is not in the table is ignored and skipped like any other
                    // node.
                    if (LookupTables.ahti.TryGetValue(localName, out index))
                    {
                        // Twelve indices map onto eight sides. The pairs 1–2, 4–5, 6–7 and 8–9
                        // each target the same Borders member, so either name in a pair fills that
                        // side. If both names appear, both write into the same object in document
                        // order.
                        switch (index)
                        {
                            case 0:
                                this.ReadBorder(reader, borders.Top);
                                break;

                            case 1:
                            case 2:
                                this.ReadBorder(reader, borders.Left);
                                break;

                            case 3:
                                this.ReadBorder(reader, borders.Bottom);
                                break;

                            case 4:
                            case 5:
                                this.ReadBorder(reader, borders.Right);
                                break;

                            case 6:
                            case 7:
                                this.ReadBorder(reader, borders.Horizontal);
                                break;

                            case 8:
                            case 9:
                                this.ReadBorder(reader, borders.Vertical);
                                break;

                            case 10:
                                this.ReadBorder(reader, borders.DiagonalDown);
                                break;

                            case 11:
                                this.ReadBorder(reader, borders.DiagonalUp);
                                break;
                        }
                    }
                }
            }
            // Advancing past the current node and any whitespace on every pass means the loop
            // condition always tests the next real node.
            reader.Read();
            this.SkipWhitespace(reader);
        }
    }

    private void ReadSpacing(XmlReader reader, ParagraphFormat format)
    {
        // With no attributes there is nothing to read. Line spacing is skipped as well, because
        // ReadLineSpacing is reached only at the end of this method.
        if (reader.AttributeCount == 0)
        {
            return;
        }
        float value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 19), this.namespaceUris[BookmarkStart.b("", 19)]);
        // float.MaxValue is the helper's "attribute absent" result, so the existing BeforeSpacing
        // is kept in that case.
        if (value != float.MaxValue)
        {
            format.BeforeSpacing = value;
        }
        value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 19), this.namespaceUris[BookmarkStart.b("", 19)]);
        if (value != float.MaxValue)
        {
            format.AfterSpacing = value;
        }
        string text = reader.GetAttribute(BookmarkStart.b("", 19), this.namespaceUris[BookmarkStart.b("", 19)]);
        // The auto-spacing flag becomes true only when the attribute equals the compared string.
        // Any other present value sets it to false, and an absent attribute leaves it unchanged.
        if (text != null)
        {
            format.BeforeAutoSpacing = text == BookmarkStart.b("", 19);
        }
        text = reader.GetAttribute(BookmarkStart.b("", 19), this.namespaceUris[BookmarkStart.b("", 19)]);
        if (text != null)
        {
            format.AfterAutoSpacing = text == BookmarkStart.b("", 19);
        }
        // Character-unit spacing is read with the hundredths helper rather than the twips helper.
        value = this.ReadHundredthsAttribute(reader, BookmarkStart.b("", 19), this.namespaceUris[BookmarkStart.b("", 19)]);
        if (value != float.MaxValue)
        {
            format.SpacingBeforeChar = value;
        }
        value = this.ReadHundredthsAttribute(reader, BookmarkStart.b("", 19), this.namespaceUris[BookmarkStart.b("", 19)]);
        if (value != float.MaxValue)
        {
            format.SpacingAfterChar = value;
        }
        this.ReadLineSpacing(reader, format);
    }

    /// <summary>
    /// Sets the line spacing amount, and then its rule, from attributes on the same element as the
    /// other spacing values.
    /// </summary>
    private void ReadLineSpacing(XmlReader reader, ParagraphFormat format)
    {
        float lineSpacing = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 5), this.namespaceUris[BookmarkStart.b("", 5)]);
        // Without a spacing amount the method returns before looking at the rule, so the rule
        // stays unchanged even if a rule attribute is present.
        if (lineSpacing == float.MaxValue)
        {
            return;
        }
        format.LineSpacing = 0f;
        format.LineSpacing = lineSpacing;
        string rule = reader.GetAttribute(BookmarkStart.b("", 5), this.namespaceUris[BookmarkStart.b("", 5)]);
        // An absent rule keeps whatever rule the format already had.
        if (rule == null)
        {
            return;
        }
        // Only two strings are recognised. Any other value falls through to Multiple.
        if (rule == BookmarkStart.b("", 5))
        {
            format.LineSpacingRule = LineSpacingRule.AtLeast;
        }
        else if (rule == BookmarkStart.b("", 5))
        {
            format.LineSpacingRule = LineSpacingRule.Exactly;
        }
        else
        {
            format.LineSpacingRule = LineSpacingRule.Multiple;
        }
    }

    /// <summary>
    /// Reads up to eight indentation attributes on their own. Each one is applied only when
    /// present.
    /// </summary>
    private void ReadIndentation(XmlReader reader, ParagraphFormat format)
    {
        if (reader.AttributeCount == 0)
        {
            return;
        }
        float value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 1), this.namespaceUris[BookmarkStart.b("", 1)]);
        if (value != float.MaxValue)
        {
            format.LeftIndent = value;
        }
        value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 1), this.namespaceUris[BookmarkStart.b("", 1)]);
        if (value != float.MaxValue)
        {
            format.RightIndent = value;
        }
        value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 1), this.namespaceUris[BookmarkStart.b("", 1)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndent = value;
        }
        // The fourth attribute is written after the third and is negated, so when both are present
        // it wins. For example, a helper result of 360 gives a FirstLineIndent of -360.
        value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 1), this.namespaceUris[BookmarkStart.b("", 1)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndent = -value;
        }
        value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 1), this.namespaceUris[BookmarkStart.b("", 1)]);
        // Character-unit indents are scaled by 20/100. A helper result of 250 becomes 50.
        if (value != float.MaxValue)
        {
            format.LeftIndentChars = value * 20f / 100f;
        }
        value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 1), this.namespaceUris[BookmarkStart.b("", 1)]);
        if (value != float.MaxValue)
        {
            format.RightIndentChars = value * 20f / 100f;
        }
        value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 1), this.namespaceUris[BookmarkStart.b("", 1)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndentChars = value * 20f / 100f;
        }
        // This follows the same override order as above: it is applied after the previous value
        // and negated, so a result of 100 gives a FirstLineIndentChars of -20.
        value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 1), this.namespaceUris[BookmarkStart.b("", 1)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndentChars = -(value * 20f / 100f);
        }
    }

    /// <summary>
    /// Maps one attribute string to a HorizontalAlignment value.
    /// </summary>
    private void ReadAlignment(XmlReader reader, ParagraphFormat format)
    {
        string value = reader.GetAttribute(BookmarkStart.b("", 18), this.namespaceUris[BookmarkStart.b("", 18)]);
        // When the attribute is absent, the existing alignment is left as it is.
        if (value == null)
        {
            return;
        }
        // The table is built lazily and shared, like the border-name table. Its capacity of 7
        // matches its entries.
        if (LookupTables.ahtj == null)
        {
            LookupTables.ahtj = new Dictionary<string, int>(7)
            {
                { BookmarkStart.b("", 18), 0 },
                { BookmarkStart.b("", 18), 1 },
                { BookmarkStart.b("", 18), 2 },
                { BookmarkStart.b("", 18), 3 },
                { BookmarkStart.b("", 18), 4 },
                { BookmarkStart.b("", 18), 5 },
                { BookmarkStart.b("", 18), 6 }
            };
        }
        int index;
        if (LookupTables.ahtj.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0:
                    format.HorizontalAlignment = HorizontalAlignment.Center;
                    return;

                case 1:
                    format.HorizontalAlignment = HorizontalAlignment.Right;
                    return;

                case 2:
                    format.HorizontalAlignment = HorizontalAlignment.Justify;
                    return;

                case 3:
                    format.HorizontalAlignment = HorizontalAlignment.Distribute;
                    return;

                case 4:
                    format.HorizontalAlignment = HorizontalAlignment.LowKashida;
                    return;

                case 5:
                    format.HorizontalAlignment = HorizontalAlignment.HightKashida;
                    return;

                case 6:
                    format.HorizontalAlignment = HorizontalAlignment.MediumKashida;
                    return;
            }
        }
        // Left is reached only by falling through. An attribute that is present but not in the
        // table resets the alignment to Left rather than keeping the previous value.
        format.HorizontalAlignment = HorizontalAlignment.Left;
    }

    /// <summary>
    /// Reads up to three shading attributes. Each one is acted on only when present.
    /// </summary>
    private void ReadShading(XmlReader reader, ParagraphFormat format)
    {
        string a = reader.GetAttribute(BookmarkStart.b("", 4), this.namespaceUris[BookmarkStart.b("", 4)]);
        if (a != null)
        {
            // If the first attribute equals the compared string, BackColor is cleared. Any other
            // value is parsed with ParseColor and stored in ForeColor.
            if (a == BookmarkStart.b("", 4))
            {
                format.BackColor = Color.Empty;
            }
            else
            {
                format.ForeColor = this.ParseColor(a);
            }
        }
        a = reader.GetAttribute(BookmarkStart.b("", 4), this.namespaceUris[BookmarkStart.b("", 4)]);
        if (a != null)
        {
            // The second attribute works the other way round: the compared string clears
            // ForeColor, and any other value is parsed into BackColor.
            if (a == BookmarkStart.b("", 4))
            {
                format.ForeColor = Color.Empty;
            }
            else
            {
                format.BackColor = this.ParseColor(a);
            }
        }
        // The texture style is parsed whenever its attribute is present, independent of the two
        // colour attributes.
        a = reader.GetAttribute(BookmarkStart.b("", 4), this.namespaceUris[BookmarkStart.b("", 4)]);
        if (a != null)
        {
            format.TextureStyle = this.ParseTextureStyle(a);
        }
    }
}
