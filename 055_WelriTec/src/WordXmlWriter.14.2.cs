internal partial class WordXmlWriter
{
  /// <summary>
  /// Writes one style element in this order: a type attribute chosen from the style's kind, an id
  /// looked up in the document's name-to-id map, the name, base, link and next references, the
  /// visibility flags, and finally a formatting body chosen by the style's runtime type. The
  /// element opened before the id is closed by the last WriteEndElement.
  /// </summary>
  private void WriteStyle(WelriTec.Documents.Style style, WelriTec.Document document)
  {
    string styleName = style.Name;
    string styleType = string.Empty;
    // The TableStyle and ListStyle type codes decide the type attribute first; the runtime class
    // is checked only for other codes.
    switch (style.TypeCode)
    {
      case WelriTec.Core.Biff_Records.WordStyleType.TableStyle:
        // For certain table style names the method returns before any element is started, so
        // nothing is written for those styles.
        if (styleName == "" || styleName == "" || styleName == "" || styleName == "")
          return;
        styleType = "";
        break;
      case WelriTec.Core.Biff_Records.WordStyleType.ListStyle:
        styleType = "";
        break;
      default:
        // ConditionalStyle is tested before ParagraphStyle, so the first kind that matches picks
        // the type attribute.
        if (style is ConditionalStyle)
          styleType = "";
        else if (style is WelriTec.Documents.ParagraphStyle)
          styleType = "";
        else
          styleType = "";
        break;
    }

    this.xmlWriter.WriteStartElement("", "", "");
    this.xmlWriter.WriteAttributeString("", "", styleType);
    string styleId = style.StyleId;
    System.Collections.Generic.Dictionary<string, string> styleNameIds = document.StyleNameIds;
    // If the style's name already appears as a value in the map, the matching key is written as
    // the id instead of StyleId. The loop stops at the first key whose value matches, so with
    // duplicate values the dictionary's enumeration order decides which key is used.
    if (!styleNameIds.ContainsValue(styleName))
    {
      if (styleId == "")
        styleId = "";
      this.xmlWriter.WriteAttributeString("", "", styleId.Replace("", string.Empty));
    }
    else
    {
      foreach (string key in styleNameIds.Keys)
      {
        if (styleNameIds[key] == styleName)
        {
          this.xmlWriter.WriteAttributeString("", "", key);
          break;
        }
      }
    }

    // IsCustomStyle is checked first, and IsSkippableStyle only for styles that are not custom, so
    // at most one of these two attributes is written.
    if (style.IsCustomStyle)
      this.xmlWriter.WriteAttributeString("", "", "");
    else if (this.IsSkippableStyle(style))
      this.xmlWriter.WriteAttributeString("", "", "");

    this.xmlWriter.WriteStartElement("", "");
    this.xmlWriter.WriteAttributeString("", "", styleName);
    this.xmlWriter.WriteEndElement();

    // The base style is resolved through the same map in the same way as the style's own id, so it
    // is written by its key when its name is found there.
    if (style.BaseStyle != null)
    {
      string baseStyleName = style.BaseStyle.Name;
      this.xmlWriter.WriteStartElement("", "");
      System.Collections.Generic.Dictionary<string, string> baseStyleNameIds = document.StyleNameIds;
      if (!styleNameIds.ContainsValue(baseStyleName))
      {
        if (baseStyleName == "")
          baseStyleName = "";
        this.xmlWriter.WriteAttributeString("", "", baseStyleName.Replace("", string.Empty));
      }
      else
      {
        foreach (string key in baseStyleNameIds.Keys)
        {
          if (styleNameIds[key] == baseStyleName)
          {
            this.xmlWriter.WriteAttributeString("", "", key);
            break;
          }
        }
      }
      this.xmlWriter.WriteEndElement();
    }

    if (!string.IsNullOrEmpty(style.LinkStyle))
    {
      this.xmlWriter.WriteStartElement("", "");
      this.xmlWriter.WriteAttributeString("", "", style.LinkStyle.Replace("", string.Empty));
      this.xmlWriter.WriteEndElement();
    }

    if (!string.IsNullOrEmpty(style.NextStyle))
    {
      string nextStyle = style.NextStyle.Replace("", string.Empty);
      this.xmlWriter.WriteStartElement("", "");
      this.xmlWriter.WriteAttributeString("", "", nextStyle);
      this.xmlWriter.WriteEndElement();
    }

    // Each of these three flags writes an empty element; the element's presence alone carries the
    // value.
    if (style.IsSemiHidden)
    {
      this.xmlWriter.WriteStartElement("", "");
      this.xmlWriter.WriteEndElement();
    }

    if (style.UnhideWhenUsed)
    {
      this.xmlWriter.WriteStartElement("", "");
      this.xmlWriter.WriteEndElement();
    }

    if (style.IsPrimaryStyle)
    {
      this.xmlWriter.WriteStartElement("", "");
      this.xmlWriter.WriteEndElement();
    }

    if (style is WelriTec.Documents.ParagraphStyle)
    {
      WelriTec.Documents.ParagraphStyle paragraphStyle = style as WelriTec.Documents.ParagraphStyle;
      this.xmlWriter.WriteStartElement("", "");
      // A non-negative ListIndex is written as it is. Otherwise the list format is used, and an
      // empty list writes id 0 with level -1 without searching for a list style.
      if (paragraphStyle.ListIndex >= 0)
      {
        this.WriteListLevel(paragraphStyle.ListIndex, paragraphStyle.ListLevel);
      }
      else if (paragraphStyle.ListFormat.CurrentListStyle != null || paragraphStyle.ListFormat.IsEmptyList)
      {
        int listStyleId = 0;
        int listLevel = -1;
        if (!paragraphStyle.ListFormat.IsEmptyList)
        {
          listStyleId = this.FindListStyleId(paragraphStyle.ListFormat);
          listLevel = paragraphStyle.ListFormat.ListLevelNumber;
        }
        this.WriteListLevel(listStyleId, listLevel);
      }
      else if (paragraphStyle.ListFormat.ListLevelNumber > 0 || (!paragraphStyle.ListFormat.IsDefault && paragraphStyle.ListFormat.HasKey(0)))
      {
        this.WriteListLevel(-1, paragraphStyle.ListFormat.ListLevelNumber);
      }
      // Passing a null paragraph writes the properties from the style alone. The paragraph
      // properties element is closed before the character format is written, so the character
      // format becomes a sibling element.
      this.WriteParagraphProperties(paragraphStyle.ParagraphFormat, (WelriTec.Documents.Paragraph) null);
      this.xmlWriter.WriteEndElement();
      this.WriteCharacterFormat(style.CharacterFormat);
    }
    else if (style is ConditionalStyle)
    {
      this.WriteTableStyle(style as ConditionalStyle);
    }
    else
    {
      this.WriteCharacterFormat(style.CharacterFormat);
    }

    this.xmlWriter.WriteEndElement();
  }

  /// <summary>
  /// Writes the body of a conditional table style. Each section is emitted only when its format is
  /// not default, so a style whose formats are all default writes only its conditional formats.
  /// </summary>
  private void WriteTableStyle(ConditionalStyle style)
  {
    if (!style.GetParagraphFormat().IsDefault)
    {
      this.xmlWriter.WriteStartElement("", "");
      // List handling matches the paragraph-style path, except that there is no direct ListIndex
      // case.
      if (style.GetListFormat().CurrentListStyle != null || style.GetListFormat().IsEmptyList)
      {
        int listStyleId = 0;
        int listLevel = -1;
        if (!style.GetListFormat().IsEmptyList)
        {
          listStyleId = this.FindListStyleId(style.GetListFormat());
          listLevel = style.GetListFormat().ListLevelNumber;
        }
        this.WriteListLevel(listStyleId, listLevel);
      }
      else if (style.GetListFormat().ListLevelNumber > 0)
      {
        this.WriteListLevel(-1, style.GetListFormat().ListLevelNumber);
      }
      this.WriteParagraphProperties(style.GetParagraphFormat(), (WelriTec.Documents.Paragraph) null);
      this.xmlWriter.WriteEndElement();
    }

    if (!style.CharacterFormat.IsDefault)
      this.WriteCharacterFormat(style.CharacterFormat);

    if (!style.GetTableFormat().IsDefault)
      this.WriteTableProperties(style.GetTableFormat());

    if (!style.GetRowFormat().IsDefault)
      this.WriteRowStyle(style.GetRowFormat());

    if (!style.GetCellFormat().IsDefault)
      this.WriteRowProperties(style.GetCellFormat());

    // Conditional formats are written last, one for each entry, in the order the collection
    // returns them.
    foreach (var entry in style.GetConditionalFormats())
      this.WriteConditionalFormat(entry.Key, entry.Value);
  }
}
