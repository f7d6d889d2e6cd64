/*
 * Reads paragraph formatting and borders from the current XML element and copies the values onto
 * Borders and ParagraphFormat objects. ReadBorders walks the child elements and hands each one it
 * recognises to ReadBorder for a single side. The other methods read only attributes of the
 * element the reader is on, so they do not move the reader. In each GetAttribute call,
 * attributeDefaults supplies the namespace URI for the attribute name. The tables that map names
 * to numbers are built once into static LookupTables fields and reused by every later call.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Fills an existing Borders object from the children of the current element. A null borders
    /// throws ArgumentException. An empty element leaves borders unchanged. The owner argument is
    /// not used here.
    /// </summary>
    private void ReadBorders(XmlReader reader, WelriTec.Documents.Borders borders, WelriTec.Interface.IDocumentObject owner)
    {
        if (borders == null)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("โฎ", 0));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The start element's name marks where the loop stops: at the next node with this local
        // name, normally the closing tag, or at end of input.
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null)
                {
                    // The name-to-index table is built on the first call and stored statically, so
                    // later calls only look names up in it.
                    if (LookupTables.ᝍ == null)
                    {
                        Dictionary<string, int> table = new Dictionary<string, int>(10);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 0);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 1);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 2);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 3);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 4);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 5);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 6);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 7);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 8);
                        table.Add(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 0), 9);
                        LookupTables.ᝍ = table;
                    }
                    int index;
                    // A child whose name is not in the table is not read here; the loop just moves
                    // past it.
                    if (LookupTables.ᝍ.TryGetValue(localName, out index))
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
                            // Two different element names lead to Horizontal, and in the same way
                            // cases 6 and 7 both lead to Vertical.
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
            }
            // The reader advances after every node, handled or not, so the loop always moves
            // toward the end tag or EOF.
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Copies before and after spacing, their auto flags and their character-based values onto
    /// format. When the element has no attributes it returns at once, and in that case line spacing
    /// is not read either.
    /// </summary>
    private void ReadSpacing(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        if (reader.AttributeCount == 0)
        {
            return;
        }
        // float.MaxValue from ReadFloatAttribute is treated as "no value", and only other results
        // are written, so absent attributes keep the format's current settings.
        float value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19), attributeDefaults[WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19)]);
        if (value != float.MaxValue)
        {
            format.BeforeSpacing = value;
        }
        value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19), attributeDefaults[WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19)]);
        if (value != float.MaxValue)
        {
            format.AfterSpacing = value;
        }
        string text = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19), attributeDefaults[WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19)]);
        // A present attribute sets the flag to whether it equals one fixed string, so any other
        // value turns it off. An absent attribute leaves the flag as it was.
        if (text != null)
        {
            format.IsSpacingBeforeAuto = text == WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19);
        }
        text = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19), attributeDefaults[WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19)]);
        if (text != null)
        {
            format.IsSpacingAfterAuto = text == WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19);
        }
        // These two values come from ReadPercentAttribute instead of ReadFloatAttribute, but they
        // use the same float.MaxValue check.
        value = ReadPercentAttribute(reader, WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19), attributeDefaults[WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19)]);
        if (value != float.MaxValue)
        {
            format.SpacingBeforeChar = value;
        }
        value = ReadPercentAttribute(reader, WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19), attributeDefaults[WelriTec.Collections.ColumnCollection.b("൬ത๴ᶈ㮢縶ꢐ쎺ઌ", 19)]);
        if (value != float.MaxValue)
        {
            format.SpacingAfterChar = value;
        }
        // Line spacing is read from the same element's attributes, so it relies on the reader
        // still being on that element.
        ReadLineSpacing(reader, format);
    }

    /// <summary>
    /// 解析段落行距
    /// </summary>
    private void ReadLineSpacing(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        // When the spacing value is missing, the method returns before the rule attribute is
        // looked at, so format is left unchanged.
        float value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 14), attributeDefaults[WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 14)]);
        if (value == float.MaxValue)
        {
            return;
        }
        format.LineSpacing = 0f;
        format.LineSpacing = value;
        string rule = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 14), attributeDefaults[WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 14)]);
        // If there is a value but no rule attribute, the new LineSpacing is kept with the rule the
        // format already had.
        if (rule == null)
        {
            return;
        }
        if (rule == WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 14))
        {
            format.LineSpacingRule = WelriTec.LineSpacingRule.Exactly;
            return;
        }
        if (rule == WelriTec.Collections.ColumnCollection.b("ִ̦൲϶Կࡖڀ", 14))
        {
            format.LineSpacingRule = WelriTec.LineSpacingRule.AtLeast;
            return;
        }
        // Any rule string other than the two matched above becomes Multiple.
        format.LineSpacingRule = WelriTec.LineSpacingRule.Multiple;
    }

    /// <summary>
    /// Sets left, right and first-line indents, both as plain values and as character-based values.
    /// Each attribute that is absent is skipped.
    /// </summary>
    private void ReadIndentation(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        if (reader.AttributeCount == 0)
        {
            return;
        }
        float value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 3), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 3)]);
        if (value != float.MaxValue)
        {
            format.LeftIndent = value;
        }
        value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 3), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 3)]);
        if (value != float.MaxValue)
        {
            format.RightIndent = value;
        }
        value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 3), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 3)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndent = value;
        }
        // This attribute is stored negated in FirstLineIndent, so 360 becomes -360. Because it is
        // read after the previous one, it wins when both are present.
        value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 3), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 3)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndent = -value;
        }
        value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 3), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 3)]);
        // Character-based values are scaled by 20/100 before they are stored. For example, 200
        // becomes 200 × 20 / 100 = 40.
        if (value != float.MaxValue)
        {
            format.LeftIndentChars = value * 20f / 100f;
        }
        value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 3), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 3)]);
        if (value != float.MaxValue)
        {
            format.RightIndentChars = value * 20f / 100f;
        }
        value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 3), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 3)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndentChars = value * 20f / 100f;
        }
        value = ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 3), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 3)]);
        if (value != float.MaxValue)
        {
            // As with FirstLineIndent, this last attribute is stored negated and overrides the one
            // read just before it.
            format.FirstLineIndentChars = -(value * 20f / 100f);
        }
    }

    /// <summary>
    /// Maps one attribute string to a HorizontalAlignment. An absent attribute leaves format
    /// unchanged.
    /// </summary>
    private void ReadAlignment(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        string value = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 9), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 9)]);
        if (value == null)
        {
            return;
        }
        // Same lazy static table pattern as in ReadBorders, here with seven entries.
        if (LookupTables.ᝎ == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(7);
            table.Add(WelriTec.Collections.ColumnCollection.b("", 9), 0);
            table.Add(WelriTec.Collections.ColumnCollection.b("", 9), 1);
            table.Add(WelriTec.Collections.ColumnCollection.b("", 9), 2);
            table.Add(WelriTec.Collections.ColumnCollection.b("", 9), 3);
            table.Add(WelriTec.Collections.ColumnCollection.b("", 9), 4);
            table.Add(WelriTec.Collections.ColumnCollection.b("", 9), 5);
            table.Add(WelriTec.Collections.ColumnCollection.b("", 9), 6);
            LookupTables.ᝎ = table;
        }
        int index;
        if (LookupTables.ᝎ.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Center;
                    return;
                case 1:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
                    return;
                case 2:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Justify;
                    return;
                case 3:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Distribute;
                    return;
                case 4:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.LowKashida;
                    return;
                case 5:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.HightKashida;
                    return;
                case 6:
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.MediumKashida;
                    return;
            }
        }
        // A value that is present but matches no table entry sets Left.
        format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Left;
    }

    /// <summary>
    /// Applies two colour attributes and a texture to format. Each colour attribute is either
    /// compared with one fixed string, which clears a colour to Color.Empty, or parsed with
    /// ParseColor2.
    /// </summary>
    private void ReadShading(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        string value = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 12), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 12)]);
        if (value != null)
        {
            if (value == WelriTec.Collections.ColumnCollection.b("", 12))
            {
                format.BackColor = System.Drawing.Color.Empty;
            }
            else
            {
                format.ForeColor = ParseColor2(value);
            }
        }
        value = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 12), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 12)]);
        if (value != null)
        {
            if (value == WelriTec.Collections.ColumnCollection.b("", 12))
            {
                format.ForeColor = System.Drawing.Color.Empty;
            }
            else
            {
                format.BackColor = ParseColor2(value);
            }
        }
        // The texture attribute, when present, is converted by GetTextureStyle, and the result
        // replaces TextureStyle.
        value = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 12), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 12)]);
        if (value != null)
        {
            format.TextureStyle = GetTextureStyle(value);
        }
    }
}
