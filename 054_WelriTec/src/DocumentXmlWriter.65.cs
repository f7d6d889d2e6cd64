internal partial class DocumentXmlWriter : System.IDisposable {
    /// <summary>
    /// Writes one style as an XML element. It opens the element, writes a type attribute and an id,
    /// then any flags, then child elements for the name, base, link, next style and visibility,
    /// then the formatting, and finally closes the element. Every early return happens before the
    /// element is opened, so no element is left unclosed.
    /// </summary>
    private void WriteStyle(
        WelriTec.Documents.Style style,
        WelriTec.Document document)
    {
        string styleName = style.Name;
        string baseName = string.Empty;
        string styleType = string.Empty;

        // The type is chosen from the type code first. Only styles whose code is neither table nor
        // list fall through to a check of their runtime class. A table style can return here
        // without writing any output.
        switch (style.TypeCode)
        {
        case WelriTec.Core.Biff_Records.WordStyleType.TableStyle:
            if (styleName == "")
            {
                return;
            }
            if (styleName == "")
            {
                return;
            }
            if (styleName == "")
            {
                return;
            }
            if (styleName == "")
            {
                return;
            }
            styleType = "";
            break;
        case WelriTec.Core.Biff_Records.WordStyleType.ListStyle:
            styleType = "";
            break;
        default:
            if (style is CharacterStyle2)
            {
                styleType = "";
            }
            else if (style is WelriTec.Documents.ParagraphStyle)
            {
                styleType = "";
            }
            else
            {
                styleType = "";
            }
            break;
        }

        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteAttributeString("", "", styleType);
        string styleId = style.StyleId;
        // The id comes from a reverse lookup in the document's map, whose values are compared with
        // the style name and whose matching key is written. When more than one key holds the same
        // name, the first key in enumeration order wins. Without a match, the style's own StyleId
        // is written after the replace.
        System.Collections.Generic.Dictionary<string, string> styleIds = document.StyleNameIds;
        if (styleIds.ContainsValue(styleName))
        {
            foreach (string key in styleIds.Keys)
            {
                if (styleIds[key] == styleName)
                {
                    xmlWriter.WriteAttributeString("", "", key);
                    break;
                }
            }
        }
        else
        {
            if (styleId == "")
            {
                styleId = "";
            }
            xmlWriter.WriteAttributeString("", "", styleId.Replace("", string.Empty));
        }

        // The custom flag takes precedence, and ShouldWriteStyle is only consulted for non-custom
        // styles, so at most one of these two attributes is written.
        if (style.IsCustomStyle)
        {
            xmlWriter.WriteAttributeString("", "", "");
        }
        else if (ShouldWriteStyle(style))
        {
            xmlWriter.WriteAttributeString("", "", "");
        }

        xmlWriter.WriteStartElement("", "");
        xmlWriter.WriteAttributeString("", "", styleName);
        xmlWriter.WriteEndElement();

        // The base reference uses the same reverse lookup on the base style's name. When the name
        // is not found, the base name itself is written, not the base style's StyleId.
        if (style.BaseStyle != null)
        {
            baseName = style.BaseStyle.Name;
            xmlWriter.WriteStartElement("", "");
            System.Collections.Generic.Dictionary<string, string> baseStyleIds = document.StyleNameIds;
            if (styleIds.ContainsValue(baseName))
            {
                foreach (string key in baseStyleIds.Keys)
                {
                    if (styleIds[key] == baseName)
                    {
                        xmlWriter.WriteAttributeString("", "", key);
                        break;
                    }
                }
            }
            else
            {
                if (baseName == "")
                {
                    baseName = "";
                }
                xmlWriter.WriteAttributeString("", "", baseName.Replace("", string.Empty));
            }
            xmlWriter.WriteEndElement();
        }

        if (!string.IsNullOrEmpty(style.LinkStyle))
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "", style.LinkStyle.Replace("", string.Empty));
            xmlWriter.WriteEndElement();
        }

        if (!string.IsNullOrEmpty(style.NextStyle))
        {
            string nextStyle = style.NextStyle.Replace("", string.Empty);
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "", nextStyle);
            xmlWriter.WriteEndElement();
        }

        // Each of the three flags below produces an empty element only when it is set; a false
        // flag writes nothing.
        if (style.IsSemiHidden)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }

        if (style.UnhideWhenUsed)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }

        if (style.IsPrimaryStyle)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteEndElement();
        }

        // For a paragraph style, list numbering and paragraph format go inside one wrapping
        // element. The character format is written after that element is closed.
        if (style is WelriTec.Documents.ParagraphStyle)
        {
            WelriTec.Documents.ParagraphStyle paragraphStyle = style as WelriTec.Documents.ParagraphStyle;
            xmlWriter.WriteStartElement("", "");
            // The list cases are tried in priority order. A ListIndex of 0 or more is written
            // directly with ListLevel. Otherwise a current list style or an empty list is handled.
            // Otherwise a level number above 0, or a non-default format that holds key 0, writes a
            // level with id -1. When none applies, no list element is written.
            if (paragraphStyle.ListIndex >= 0)
            {
                WriteListLevelElement(paragraphStyle.ListIndex, paragraphStyle.ListLevel);
            }
            else if (paragraphStyle.ListFormat.CurrentListStyle != null || paragraphStyle.ListFormat.IsEmptyList)
            {
                // For an empty list the override lookup is skipped, so id 0 and level -1 are
                // passed.
                int listId = 0;
                int levelNumber = -1;
                if (!paragraphStyle.ListFormat.IsEmptyList)
                {
                    listId = GetListOverrideId(paragraphStyle.ListFormat);
                    levelNumber = paragraphStyle.ListFormat.ListLevelNumber;
                }
                WriteListLevelElement(listId, levelNumber);
            }
            else if (paragraphStyle.ListFormat.ListLevelNumber > 0
                || (!paragraphStyle.ListFormat.IsDefault && paragraphStyle.ListFormat.HasKey(0)))
            {
                WriteListLevelElement(-1, paragraphStyle.ListFormat.ListLevelNumber);
            }
            WriteParagraph(paragraphStyle.ParagraphFormat, (WelriTec.Documents.Paragraph) null);
            xmlWriter.WriteEndElement();
            WriteCharacterFormat3(style.CharacterFormat);
        }
        else if (style is CharacterStyle2)
        {
            // Character styles go through the WriteParagraph overload that takes the style itself,
            // rather than through WriteCharacterFormat3.
            WriteParagraph(style as CharacterStyle2);
        }
        else
        {
            WriteCharacterFormat3(style.CharacterFormat);
        }

        // Closes the style element opened before the type attribute.
        xmlWriter.WriteEndElement();
    }
}
