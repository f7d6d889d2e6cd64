internal partial class BorderStyleParser : ConverterBase, System.IDisposable {
    private void ApplyCharacterFormat(WelriTec.Interface.ITextRange textRange) {
        BorderStyleParser.ElementContext element;
        WelriTec.Documents.ParagraphStyle style;
        char[] quotes;
        // The base formatting from ApplyDefaultFormat is skipped only when a list item is pending
        // and the current paragraph sits in a table cell. In every other case it runs first, and
        // the element-specific values below are layered over it.
        if (!HasListItem || !currentParagraph.IsInCell) {
            ApplyDefaultFormat(textRange);
        }
        element = GetCurrentElement();
        // When the element reports keep-together, the method stops here, so the range keeps only
        // whatever ApplyDefaultFormat set.
        if (element.GetKeepTogether()) {
            return;
        }
        // Bold from the element is used only when there is no paragraph style or that style's
        // character format does not already hold key 4, so a style-defined value wins.
        if (ParagraphStyle == null || !ParagraphStyle.CharacterFormat.HasKey(4)) {
            if (element.HasValue(2)) {
                textRange.CharacterFormat.Bold = element.Bold();
            }
        }
        if (element.HasValue(4)) {
            textRange.CharacterFormat.Italic = element.Hidden();
        }
        if (element.HasValue(3)) {
            if (element.Italic()) {
                textRange.CharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
            }
        }
        if (element.HasValue(5)) {
            if (element.Strikethrough()) {
                textRange.CharacterFormat.IsStrikeout = true;
            }
        }
        if (element.HasValue(6)) {
            // An empty color is treated as unset, so an existing text color is never cleared by
            // this branch.
            if (element.Color() != System.Drawing.Color.Empty) {
                textRange.CharacterFormat.TextColor = element.Color();
            }
        }
        if (element.HasValue(1)) {
            if (element.FontName().Length > 0) {
                quotes = new char[1] {
                    '\''
                };
                // Single quotes around the font name are trimmed from both ends, so a quoted name
                // such as 'Arial' is stored as Arial.
                textRange.CharacterFormat.FontName = element.FontName().Trim(quotes);
            }
        }
        // Font size is resolved in order: the element's own size, then the current paragraph
        // style's size under key 3. If neither applies and the range has no size of its own, a
        // size is taken from a document style, with 12 points as the default.
        if (element.HasValue(0)) {
            textRange.CharacterFormat.FontSize = element.FontSize();
        } else {
            if (GetCurrentParagraph().ParaStyle != null && GetCurrentParagraph().ParaStyle.CharacterFormat.HasKey(3)) {
                textRange.CharacterFormat.FontSize = GetCurrentParagraph().ParaStyle.CharacterFormat.FontSize;
            } else {
                if (!textRange.CharacterFormat.HasKey(3)) {
                    style = textRange.Document.Styles.FindByName("") as WelriTec.Documents.ParagraphStyle;
                    if (style != null) {
                        float size = 12f;
                        // With a style size of 10 the range gets 10. With a style size of 12 the
                        // default of 12 stays.
                        if (style.CharacterFormat.FontSize != 12f) {
                            size = style.CharacterFormat.FontSize;
                        }
                        textRange.CharacterFormat.FontSize = size;
                    } else {
                        textRange.CharacterFormat.FontSize = 12.0f;
                    }
                }
            }
        }
        if (element.HasValue(7)) {
            if (element.HighlightColor() != System.Drawing.Color.Empty) {
                textRange.CharacterFormat.TextBackgroundColor = element.HighlightColor();
            }
        }
        // Unlike the other properties, this has no HasValue check: any value other than None is
        // applied.
        if (element.VerticalAlignment() != WelriTec.Documents.SubSuperScript.None) {
            textRange.CharacterFormat.SubSuperScript = element.VerticalAlignment();
        }
    }
    /// <summary>
    /// Copies the element's values onto the range. It does nothing when CurrentElement is null.
    /// Unlike ApplyCharacterFormat, it writes false or None values explicitly, so underline and
    /// strikeout can be switched off here.
    /// </summary>
    private void ApplyDefaultFormat(WelriTec.Interface.ITextRange textRange) {
        WelriTec.Formatting.CharacterFormat format;
        if (CurrentElement != null) {
            // A size of zero or less is treated as absent and leaves the range's size unchanged.
            if (CurrentElement.FontSize() > 0f) {
                textRange.CharacterFormat.FontSize = CurrentElement.FontSize();
            }
            // The font name is copied without the quote trimming done in ApplyCharacterFormat.
            if (CurrentElement.FontName().Length > 0) {
                textRange.CharacterFormat.FontName = CurrentElement.FontName();
            }
            if (CurrentElement.HasValue(6)) {
                if (CurrentElement.Color() != System.Drawing.Color.Empty) {
                    textRange.CharacterFormat.ForeColor = CurrentElement.Color();
                }
            }
            if (CurrentElement.HasValue(2)) {
                textRange.CharacterFormat.Bold = CurrentElement.Bold();
            }
            if (CurrentElement.HasValue(3)) {
                format = textRange.CharacterFormat;
                if (CurrentElement.Italic()) {
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
                } else {
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.None;
                }
            }
            if (CurrentElement.HasValue(5)) {
                textRange.CharacterFormat.IsStrikeout = CurrentElement.Strikethrough();
            }
            if (CurrentElement.HasValue(4)) {
                textRange.CharacterFormat.Italic = CurrentElement.Hidden();
            }
            if (CurrentElement.HasValue(16)) {
                textRange.CharacterFormat.SubSuperScript = CurrentElement.VerticalAlignment();
            }
        }
    }
    /// <summary>
    /// When ReadFlag reports false, a context is obtained through EnterContext. Otherwise the
    /// element already current is reused.
    /// </summary>
    private BorderStyleParser.ElementContext CreateFormatSource(System.Xml.XmlNode node) {
        bool flag;
        flag = ReadFlag(node);
        if (!flag) {
            return EnterContext();
        }
        return GetCurrentElement();
    }
    /// <summary>
    /// Converts a measurement string by testing its suffix in order, and the first matching branch
    /// decides the result. Numeric parts go through Convert.ToSingle, which uses the current
    /// culture and throws FormatException on text that is not a number. The returned string is also
    /// formatted with the current culture.
    /// </summary>
    internal string ConvertMeasurement(string value) {
        float result, number, width;
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5)) {
            return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
        }
        if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5))) {
            // string.Replace removes every occurrence of the suffix, not only the trailing one,
            // and the rest is returned without numeric conversion.
            return value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), string.Empty);
        }
        if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5))) {
            // This branch scales the number against a width. The width is the client width of the
            // first section of the current paragraph's document, else the current table's
            // document, else CurrentElement.Scale(), else the owner section. With none of these
            // available, the width is 0 and the result is always 0.
            number = System.Convert.ToSingle(value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), string.Empty));
            if (currentParagraph != null) {
                width = currentParagraph.Document.Sections[0].PageSetup.ClientWidth;
            } else if (currentTable != null) {
                width = currentTable.Document.Sections[0].PageSetup.ClientWidth;
            } else if (CurrentElement != null) {
                width = CurrentElement.Scale();
            } else if (bodyRegions.GetOwnerSection() != null) {
                width = bodyRegions.GetOwnerSection().PageSetup.ClientWidth;
            } else {
                width = 0f;
            }
            // For example, a number of 50 with a width of 468 gives 50 / 100 * 468 = 234.
            result = number / 100f * width;
            return result.ToString();
        }
        if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5))) {
            number = System.Convert.ToSingle(value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), string.Empty));
            // The number is multiplied by 12, so 2 becomes 24.
            result = (float)(number * 12f);
        } else {
            if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5))) {
                result = WelriTec.Documents.PointsConverter.FromInch(System.Convert.ToSingle(value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), string.Empty)));
            } else {
                if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5))) {
                    result = WelriTec.Documents.PointsConverter.FromCm(System.Convert.ToSingle(value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), string.Empty)));
                } else {
                    if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5))) {
                        result = (float)(System.Convert.ToSingle(value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), string.Empty)) * 12f);
                    } else {
                        if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5))) {
                            // The number is divided by 10 before the centimetre conversion, so 25
                            // is converted as 2.5.
                            result = WelriTec.Documents.PointsConverter.FromCm(System.Convert.ToSingle(value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), string.Empty)) / 10f);
                        } else {
                            // Any suffix not matched above falls through to a pixel conversion.
                            result = WelriTec.Documents.PointsConverter.FromPixel(System.Convert.ToSingle(value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), string.Empty)));
                        }
                    }
                }
            }
        }
        return result.ToString();
    }
    /// <summary>
    /// A local false is passed by reference to ParseElementStyle, and whatever it writes back is
    /// discarded. Only the method's return value is used.
    /// </summary>
    private bool ReadFlag(System.Xml.XmlNode node) {
        bool flag;
        flag = false;
        return ParseElementStyle(node, ref flag);
    }
}
