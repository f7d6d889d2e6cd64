/*
 * Reads XML streams into document style definitions and into picture sizes. ApplyPictureSize
 * splits a style string on semicolons and passes width and height values to ParseLength, which
 * handles one unit suffix itself and sends everything else to ParseLength2. LoadDocumentPart runs
 * ReadDocument on the shared xmlReader field, while ReadStyleElements opens its own reader and
 * reads only defaults. ReadDocument dispatches each child element to a handler and afterwards
 * resolves base, linked and list style references against the full set of styles read.
 */
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;
using System;
using System.IO;
using System.Xml;

internal partial class DocumentXmlReader : IDisposable
{
    private void ApplyPictureSize(DocPicture picture, string style)
    {
        // A fixed token is removed from the whole string before splitting, so it cannot stay
        // attached to any entry.
        style = style.Replace(ClipboardData.b("済瑳湡⁨", 19), string.Empty);
        string[] array = style.Split(new char[1]
        {
            ';'
        });
        int num = array.Length;
        for (int i = 0; i < num; i++)
        {
            string text = array[i];
            // The prefix test and the Replace use the same literal, so what remains is the value;
            // entries matching neither prefix are ignored.
            if (text.StartsWith(ClipboardData.b("樰楤⁨", 19)))
            {
                text = text.Replace(ClipboardData.b("樰楤⁨", 19), string.Empty);
                picture.Width = ParseLength(text);
            }
            else if (text.StartsWith(ClipboardData.b("汨楤⁨", 19)))
            {
                text = text.Replace(ClipboardData.b("汨楤⁨", 19), string.Empty);
                picture.Height = ParseLength(text);
            }
        }
    }

    private float ParseLength(string value)
    {
        // With this suffix the number is read as a whole count of inches and converted to points,
        // for example 2 becomes 144; int.Parse throws FormatException on a non-integer remainder.
        if (value.EndsWith(ClipboardData.b("ⱺ", 4)))
        {
            int num = int.Parse(value.Replace(ClipboardData.b("㙺", 4), string.Empty));
            return (float)UnitConverter.iqj().iqk((double)num, PrintUnits.Inch, PrintUnits.Point);
        }
        // Any other value has the token stripped and is parsed by ParseLength2.
        value = value.Replace(ClipboardData.b("㙺", 4), string.Empty);
        return ParseLength2(value);
    }

    private string ReadStyleNameAttribute(XmlReader reader)
    {
        // Throws unless the reader sits on the expected element; GetAttribute returns null when
        // the attribute is absent.
        if (reader.LocalName != ClipboardData.b("䁐桴Ā⡌切", 9))
        {
            throw new XmlException(ClipboardData.b("䭐探䕆偈娊儌后儐䵒䙔䥖", 9));
        }
        return reader.GetAttribute(ClipboardData.b("䁐桴Ā⡌切", 9), ClipboardData.b("䁐桴Ā⡌切", 9));
    }

    private string ReadValueAttribute(XmlReader reader)
    {
        if (reader.LocalName != ClipboardData.b("⅜潍ₐ⁒", 6))
        {
            throw new XmlException(ClipboardData.b("剜涞䑠呢唤噦您吪䉬䝮街", 6));
        }
        return reader.GetAttribute(ClipboardData.b("⅜潍ₐ⁒", 6));
    }

    private void LoadDocumentPart(Stream stream)
    {
        // The stream is rewound because it may already have been read; this requires a seekable
        // stream.
        stream.Position = 0L;
        xmlReader = XmlReaderFactory.pdc(stream);
        ReadDocument(xmlReader);
        xmlReader.Close();
    }

    private void ReadStyleElements(Stream stream)
    {
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.pdc(stream);
        // If the element is never found, no defaults are read and the reader is simply closed.
        if (reader.ReadToFollowing(ClipboardData.b("摐瑳⁸", 17), ClipboardData.b("摐瑳⁸", 17)))
        {
            ReadDocDefaults(reader);
        }
        reader.Close();
    }

    private void ReadDocument(XmlReader reader)
    {
        // The flag records whether a handler already moved the reader past its element, so the
        // loop does not read one node too many.
        bool flag = false;
        if (reader == null)
        {
            throw new ArgumentNullException(ClipboardData.b("询捱漳獵", 16));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // The root must have the expected name; otherwise the exception message carries the name
        // found.
        if (reader.LocalName != ClipboardData.b("", 16))
        {
            throw new XmlException(ClipboardData.b("询捱漳獵", 16) + reader.LocalName);
        }
        // An empty root returns at once, so none of the resolving steps below run.
        if (reader.IsEmptyElement)
        {
            return;
        }
        flag = false;
        reader.Read();
        hfy(reader);
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != ClipboardData.b("", 16))
        {
            flag = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string text = reader.LocalName;
                if (text != null)
                {
                    if (text == ClipboardData.b("摐瑳⁸", 16))
                    {
                        ReadDocDefaults(reader);
                    }
                    else if (text == ClipboardData.b("", 16))
                    {
                        ReadLatentStyles(reader);
                        // The latent styles handler is treated as having consumed its element.
                        flag = true;
                    }
                    else if (text == ClipboardData.b("", 16))
                    {
                        // ReadStyle returns true only when it handed the element to hhk.
                        flag = ReadStyle(reader);
                    }
                }
                if (!flag)
                {
                    reader.Read();
                }
            }
            else
            {
                // Non-element nodes such as whitespace are skipped whole.
                reader.Skip();
            }
            hfy(reader);
        }
        // Resolution runs only after every style element has been read and added.
        ApplyBaseStyles();
        ApplyLinkedStyles();
        ApplyListStyles();
    }

    private void ApplyBaseStyles()
    {
        if (baseStyleNames == null)
        {
            return;
        }
        // A style is skipped if it is not in the document or its recorded base name is not among
        // the known style names.
        foreach (string current in baseStyleNames.Keys)
        {
            Style style = document.Styles.FindByName(current);
            if (style != null && GetStyleNames().ContainsKey(baseStyleNames[current]))
            {
                style.ApplyBaseStyle(GetStyleNames()[baseStyleNames[current]]);
            }
        }
    }

    private void ApplyListStyles()
    {
        // Resolves through two lookups in the property map: if the map holds A→B and B→C, a
        // paragraph style whose list style has base name A gets ApplyStyle("C").
        foreach (IStyle paragraphStyle in document.Styles)
        {
            if (!(paragraphStyle is ParagraphStyle))
            {
                continue;
            }
            ListStyle style = (paragraphStyle as ParagraphStyle).ListFormat.CurrentListStyle;
            if (style == null || style.BaseListStyleName == null || !GetPropertyMap().ContainsKey(style.BaseListStyleName))
            {
                continue;
            }
            string text = GetPropertyMap()[style.BaseListStyleName];
            if (GetPropertyMap().ContainsKey(text))
            {
                string text2 = GetPropertyMap()[text];
                (paragraphStyle as ParagraphStyle).ListFormat.ApplyStyle(text2);
            }
        }
    }

    private void ApplyLinkedStyles()
    {
        if (linkStyleNames == null)
        {
            return;
        }
        foreach (string current in linkStyleNames.Keys)
        {
            Style style = document.Styles.FindByName(current);
            string text = linkStyleNames[current];
            if (GetStyleNames().ContainsKey(text))
            {
                style.LinkStyle = GetStyleNames()[text];
            }
        }
    }

    /// <summary>
    /// Returns true when the reader has already been advanced past the element, and false when the
    /// caller must read on.
    /// </summary>
    private bool ReadStyle(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(ClipboardData.b("析潔偈匢䙤嵦写", 0));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != ClipboardData.b("偤挦刨帪", 0))
        {
            throw new XmlException(ClipboardData.b("析潔偈匢䙤嵦写", 0) + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return false;
        }
        // Without attributes, one node is read and the element produces no style.
        if (!reader.HasAttributes)
        {
            reader.Read();
            return false;
        }
        string text = reader.GetAttribute(ClipboardData.b("偤挦刨帪", 0), ClipboardData.b("偤挦刨帪", 0)).ToLower();
        // One type value is not turned into a style; hhk consumes the element instead.
        if (text == ClipboardData.b("偤挦刨帪", 0))
        {
            hhk(reader);
            return true;
        }
        Style style = CreateStyle(text);
        style.StyleId = reader.GetAttribute(ClipboardData.b("偤挦刨帪", 0), ClipboardData.b("偤挦刨帪", 0));
        string text2 = reader.GetAttribute(ClipboardData.b("偤挦刨帪", 0), ClipboardData.b("偤挦刨帪", 0));
        if (text2 != null)
        {
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws FormatException
            // on anything else.
            style.IsCustomStyle = XmlConvert.ToBoolean(text2);
        }
        // Returns the reader to the element node so the overload starts from the element itself.
        reader.MoveToElement();
        ReadStyle(reader, style);
        // The style is added only after its content has been read.
        document.Styles.Add(style);
        return false;
    }
}
