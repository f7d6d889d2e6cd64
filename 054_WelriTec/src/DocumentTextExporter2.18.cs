/*
 * Builds exported text in separate buffers: paragraph text, a header of style blocks, a footer of
 * color entries and a style buffer, and writes some text straight to the output writer. Styles and
 * colors are given numbers on first use and cached in dictionaries, so each later request for the
 * same style key or color returns the same reference without writing it again. The style numbers
 * come from the nextStyleId counter, which GetStyleName and NextStyleName share, and the color
 * numbers from colorCounter. FlushBuffers finishes the footer, header and style buffers by adding
 * a closing text and a line break to each one that is not empty.
 */
using System;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
  /// <summary>
  /// Appends this.newLine followed by a closing text to the paragraph buffer; in compact mode the
  /// emitStyles flag picks the branch and the method returns early.
  /// </summary>
  private void WriteEndElement()
  {
    if (this.compactOutput)
    {
      if (this.emitStyles)
        this.ParagraphBuffer().Append(this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16));
      else
        this.ParagraphBuffer().Append(this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16));
      return;
    }
    this.ParagraphBuffer().Append(this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16));
  }

  /// <summary>
  /// Maps each listed field type to its own text; any value not listed falls to the default and
  /// yields string.Empty, so callers can test the result for empty to detect an unmapped type.
  /// </summary>
  private string FieldTypeToName(WelriTec.FieldType fieldType)
  {
    switch (fieldType)
    {
      case WelriTec.FieldType.FieldRef:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldIf:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldIndex:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldStyleRef:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldSequence:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldTOC:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldInfo:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldTitle:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldSubject:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldAuthor:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldKeyWord:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldComments:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldLastSavedBy:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldCreateDate:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldSaveDate:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldPrintDate:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldRevisionNum:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldEditTime:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldNumPages:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldNumWords:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldNumChars:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldFileName:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldTemplate:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldDate:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldTime:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldPage:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldQuote:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldPageRef:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldAsk:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldFillIn:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldPrint:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldGoToButton:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldMacroButton:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldAutoNumOutline:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldAutoNumLegal:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldAutoNum:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldLink:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldSymbol:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldMergeField:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldUserName:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldUserInitials:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldUserAddress:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldBarCode:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldDocVariable:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldSection:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldSectionPages:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldIncludePicture:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldIncludeText:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldFileSize:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldFormTextInput:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldFormCheckBox:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldNoteRef:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldTOA:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldPrivate:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldAutoText:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldAddin:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldFormDropDown:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldAdvance:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldDocProperty:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldHyperlink:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldAutoTextList:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      case WelriTec.FieldType.FieldListNum:
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
      default:
        return string.Empty;
    }
  }

  /// <summary>
  /// Returns the ToString form of whatever ColorConverter.sfc gives back for the color.
  /// </summary>
  private string ColorToHex(System.Drawing.Color color)
  {
    return ColorConverter.sfc(color).ToString();
  }

  /// <summary>
  /// Buffers are finished in the order footer, header, style; an empty buffer gets nothing, so
  /// flushing with no output adds no text. The check does not mark a buffer as finished, so a
  /// second call appends the closing text and line break again.
  /// </summary>
  private void FlushBuffers()
  {
    if (this.FooterBuffer().Length() != 0)
    {
      this.FooterBuffer().Append(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
      this.FooterBuffer().Append(System.Environment.NewLine);
    }
    if (this.HeaderBuffer().Length() != 0)
    {
      this.HeaderBuffer().Append(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
      this.HeaderBuffer().Append(System.Environment.NewLine);
    }
    if (this.StyleBuffer().Length() != 0)
    {
      this.StyleBuffer().Append(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
      this.StyleBuffer().Append(System.Environment.NewLine);
    }
  }

  /// <summary>
  /// Null or empty text writes nothing at all; otherwise the text is framed by the same delimiter
  /// on both sides, and the trailing delimiter ends the line.
  /// </summary>
  private void WriteText(string text)
  {
    if (string.IsNullOrEmpty(text))
      return;
    this.output.Write(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
    this.output.Write(text);
    this.output.WriteLine(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
  }

  /// <summary>
  /// Returns one of two generated names for a style, with alternate picking the second. The cache
  /// key is the style name plus a suffix chosen by headerPending, so the same style name can hold
  /// separate entries depending on that flag.
  /// </summary>
  private string GetStyleName(bool alternate, string styleName)
  {
    // Null or empty names return string.Empty without using an id or writing a block.
    if (string.IsNullOrEmpty(styleName))
      return string.Empty;
    string text;
    if (this.headerPending)
      text = Spire.CompoundFile.Doc.ClipboardData.b("", 2);
    else
      text = Spire.CompoundFile.Doc.ClipboardData.b("", 2);
    string text2 = styleName + text;
    PropertyEntry entry;
    // Cache hit: the names stored on first use are returned and nothing new is written to the
    // header.
    if (this.styleEntries.ContainsKey(text2))
    {
      entry = this.styleEntries[text2];
      if (!alternate)
        return entry.oah;
      return entry.oai;
    }
    // The escaped name is used only as the value in the header blocks; the cache key keeps the raw
    // name.
    string text3 = this.EscapeText(styleName);
    // The id is taken before the entry is stored. For example, with nextStyleId at 5 the entry's
    // two names both end in 5 and the counter moves to 6.
    int num = this.nextStyleId++;
    entry = new PropertyEntry();
    entry.oah = this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 2) + num;
    entry.oai = this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 2) + num;
    // The entry records 204 when headerPending is set and 0 otherwise.
    entry.oaj = this.headerPending ? 204 : 0;
    string result = alternate ? entry.oai : entry.oah;
    this.styleEntries.Add(text2, entry);
    // Both names are written to the header on first use, even though only one is returned, so a
    // later call with the other alternate value finds its block already present.
    this.WriteStyleBlock(entry.oah, text3);
    this.WriteStyleBlock(entry.oai, text3);
    return result;
  }

  /// <summary>
  /// Each call uses a new number from nextStyleId, the counter GetStyleName also draws from, so
  /// names from both methods never share a number.
  /// </summary>
  private string NextStyleName(bool alternate)
  {
    if (alternate)
      return this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16) + this.nextStyleId++;
    return this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16) + this.nextStyleId++;
  }

  /// <summary>
  /// Post-increment: the current nextFontId value is returned and the counter then moves on by one.
  /// </summary>
  private int NextNodeId()
  {
    return this.nextFontId++;
  }

  /// <summary>
  /// Returns the current colorCounter and then advances it; GetColorRef relies on this returning
  /// the value it has just stored for a new color.
  /// </summary>
  private int NextColorId()
  {
    return this.colorCounter++;
  }

  /// <summary>
  /// Writes a name and value pair to the header buffer, framed by fixed texts and ended by a line
  /// break.
  /// </summary>
  private void WriteStyleBlock(string name, string value)
  {
    // When the bodyBuffer field is null, an opening text is put into the header before the block.
    if (this.bodyBuffer == null)
      this.HeaderBuffer().Append(Spire.CompoundFile.Doc.ClipboardData.b("", 2) + this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 2));
    this.HeaderBuffer().Append(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
    this.HeaderBuffer().Append(name);
    if (this.headerPending)
      this.HeaderBuffer().Append(this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 2));
    else
      this.HeaderBuffer().Append(this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 2));
    this.HeaderBuffer().Append(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
    this.HeaderBuffer().Append(value);
    this.HeaderBuffer().Append(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
    this.HeaderBuffer().Append(System.Environment.NewLine);
  }

  /// <summary>
  /// Returns prefix plus the color's number, adding a footer entry the first time a color is seen.
  /// </summary>
  private string GetColorRef(System.Drawing.Color color, string prefix)
  {
    // When the footerBuffer field is still null, an opening text is written before the first color
    // entry.
    if (this.footerBuffer == null)
      this.FooterBuffer().Append(Spire.CompoundFile.Doc.ClipboardData.b("", 16) + this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16));
    // Dictionary lookup uses System.Drawing.Color equality, which also compares the color's name
    // and known-color state, so a named color and an ARGB color with the same components are
    // cached under separate keys.
    if (this.ColorIndex().ContainsKey(color))
    {
      int num = this.ColorIndex()[color];
      return prefix + num.ToString();
    }
    // The color is stored under the current colorCounter before NextColorId advances it, so the
    // stored number and the returned one match. For example, with colorCounter at 3 a new color is
    // stored as 3, the call returns prefix + "3" and colorCounter becomes 4; a later call with
    // that color returns prefix + "3" again.
    this.ColorIndex().Add(color, this.colorCounter);
    // An opaque color with R, G and B all 192 is tested by its components, so it takes this branch
    // whether or not it is a named color, and it is written as a fixed entry instead of its
    // channel numbers.
    if (color.A == 255 && color.R == 192 && color.G == 192 && color.B == 192)
    {
      this.FooterBuffer().Append(this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16) + this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16) + this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16) + System.Environment.NewLine);
      return prefix + this.NextColorId();
    }
    // Other colors are written as their red, green and blue values in that order, each after a
    // separator, and ended by a closing text and a line break; the alpha channel is not written.
    this.FooterBuffer().Append(this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16));
    this.FooterBuffer().Append(color.R);
    this.FooterBuffer().Append(this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16));
    this.FooterBuffer().Append(color.G);
    this.FooterBuffer().Append(this.newLine + Spire.CompoundFile.Doc.ClipboardData.b("", 16));
    this.FooterBuffer().Append(color.B);
    this.FooterBuffer().Append(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
    this.FooterBuffer().Append(System.Environment.NewLine);
    return prefix + this.NextColorId();
  }

  /// <summary>
  /// Turns every line break into a single '\r'. Environment.NewLine is replaced before any lone
  /// '\n'; where it is "\r\n", "a\r\nb\nc" becomes "a\rb\rc", whereas the reverse order would turn
  /// "\r\n" into "\r\r". Where Environment.NewLine is "\n", an existing "\r\n" still ends up as
  /// "\r\r". A null text throws.
  /// </summary>
  private string NormalizeNewlines(string text)
  {
    char c = '\n';
    char c2 = '\r';
    text = text.Replace(System.Environment.NewLine, c2.ToString());
    text = text.Replace(c, c2);
    return text;
  }
}
