/*
 * Reads a theme XML part with an XmlReader and returns its color list, while also filling the
 * reader's own fields. ReadTheme finds the root element and passes a matching child to
 * ReadColorScheme. ReadColorScheme sends each child either to the color-list overload of
 * ReadColorGroup or to ReadFontScheme. ReadFontScheme fills fontsByName and apsa through the
 * dictionary overload and ReadScriptFonts, and both of those build each XlsFont with ReadFont2.
 * Because ReadTheme copies those two dictionaries onto aprt only after its loop, font reading must
 * finish first. ReadEntries and ReadEntry separately turn style entries into CellStyle6 objects.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

internal partial class WorksheetXmlReader
{
  internal List<Color> ReadTheme(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
    // Steps past any leading non-element nodes, such as a declaration or whitespace, so the root
    // check runs on the first element.
    while (reader.NodeType != XmlNodeType.Element)
      reader.Read();
    if (reader.LocalName != RecordTableEnumerator.b("", 12))
      throw new XmlException(RecordTableEnumerator.b("", 12));
    // A self-closing root has no children, so the method returns null and leaves aprt's fonts
    // untouched.
    if (reader.IsEmptyElement)
      return null;
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.LocalName == RecordTableEnumerator.b("", 12))
        this.aprw = this.ReadColorScheme(reader);
      // Skip runs after every child, matched or not, to move on to the next sibling.
      reader.Skip();
    }
    // fontsByName and apsa are assigned through out parameters in ReadFontScheme, so these lines
    // copy whatever that call left, or earlier values if no font scheme was read.
    this.aprt.MajorFonts = this.fontsByName;
    this.aprt.MinorFonts = this.apsa;
    return this.aprw;
  }

  internal List<Color> ReadColorScheme(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
    if (reader.IsEmptyElement)
      return null;
    List<Color> colorList = new List<Color>();
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string localName = reader.LocalName;
        // Passing this.aprx as the out argument makes colorDict inside the callee an alias of the
        // field, so the field gets the new dictionary that the callee fills.
        if (localName == RecordTableEnumerator.b("", 1))
          colorList = this.ReadColorGroup(reader, out this.aprx);
        else if (localName == RecordTableEnumerator.b("", 1))
          this.ReadFontScheme(reader);
      }
      else
        reader.Skip();
    }
    return colorList;
  }

  private void ReadFontScheme(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
    // No empty-element check happens here, so the reader steps straight into the element's
    // content.
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string localName = reader.LocalName;
        if (localName == RecordTableEnumerator.b("", 5))
          this.ReadColorGroup(reader, out this.fontsByName);
        else if (localName == RecordTableEnumerator.b("", 5))
          this.ReadScriptFonts(reader, out this.apsa);
        else
          reader.Skip();
      }
      else
        reader.Skip();
    }
  }

  private void ReadScriptFonts(XmlReader reader, out Dictionary<string, XlsFont> dataDict)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
    reader.Read();
    XlsFont comFont = null;
    // Dictionary.Add throws on a repeated key, so a second child with the same matched name fails
    // the whole read; a null from ReadFont2 is stored as a null value.
    dataDict = new Dictionary<string, XlsFont>();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string localName = reader.LocalName;
        if (localName == RecordTableEnumerator.b("", 5))
        {
          comFont = this.ReadFont2(reader);
          dataDict.Add(RecordTableEnumerator.b("", 5), comFont);
        }
        else if (localName == RecordTableEnumerator.b("", 5))
        {
          comFont = this.ReadFont2(reader);
          dataDict.Add(RecordTableEnumerator.b("", 5), comFont);
        }
        else if (localName == RecordTableEnumerator.b("", 5))
        {
          comFont = this.ReadFont2(reader);
          dataDict.Add(RecordTableEnumerator.b("", 5), comFont);
        }
        else
          reader.Skip();
      }
      else
        reader.Skip();
    }
    // Moves past the closing tag so the caller's loop resumes on the next sibling.
    reader.Read();
  }

  private void ReadColorGroup(XmlReader reader, out Dictionary<string, XlsFont> fontFamilyDict)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
    reader.Read();
    XlsFont comFont = null;
    // Builds a dictionary of fonts like ReadScriptFonts does, keyed by a fixed string per matched
    // child rather than by the element name.
    fontFamilyDict = new Dictionary<string, XlsFont>();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string localName = reader.LocalName;
        if (localName == RecordTableEnumerator.b("", 11))
        {
          comFont = this.ReadFont2(reader);
          fontFamilyDict.Add(RecordTableEnumerator.b("", 11), comFont);
        }
        else if (localName == RecordTableEnumerator.b("", 11))
        {
          comFont = this.ReadFont2(reader);
          fontFamilyDict.Add(RecordTableEnumerator.b("", 11), comFont);
        }
        else if (localName == RecordTableEnumerator.b("", 11))
        {
          comFont = this.ReadFont2(reader);
          fontFamilyDict.Add(RecordTableEnumerator.b("", 11), comFont);
        }
        else
          reader.Skip();
      }
      else
        reader.Skip();
    }
    reader.Read();
  }

  internal XlsFont ReadFont2(XmlReader reader)
  {
    XlsFont xlsFont = null;
    // When the attribute exists, MoveToAttribute leaves the reader positioned on it, and the font
    // gets that attribute's value as its name; otherwise the result is null.
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
    {
      xlsFont = (XlsFont) this.aprt.CreateFont(null, false);
      xlsFont.FontName = reader.Value;
    }
    return xlsFont;
  }

  internal List<Color> ReadColorGroup(
    XmlReader reader,
    out Dictionary<string, Color> colorDict)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
    // Clearing the out value first means a self-closing element returns null and leaves the
    // caller's variable null too.
    colorDict = null;
    if (reader.IsEmptyElement)
      return null;
    reader.Read();
    List<Color> colorList = new List<Color>();
    colorDict = new Dictionary<string, Color>();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string localName = reader.LocalName;
        // The local name is saved before advancing, so the dictionary key is the outer element's
        // name and not the inner child's.
        AdvanceToContent(reader);
        // Black is the fallback when neither child form matches or the attribute is absent.
        Color color = PresetColors.Black;
        if (reader.LocalName == RecordTableEnumerator.b("", 2))
        {
          if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
            color = PresetColors.ColorFromArgb(int.Parse(reader.Value, NumberStyles.HexNumber));
          AdvanceToContent(reader);
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 2))
        {
          if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
            color = PresetColors.ColorFromName(reader.Value);
          AdvanceToContent(reader);
        }
        colorList.Add(color);
        // At the call from ReadColorScheme, aprx is the same dictionary as colorDict, so each
        // color is keyed by its element name there.
        this.aprx.Add(localName, color);
        reader.Skip();
      }
      else
        reader.Skip();
    }
    // These two calls swap the first and second entries and the third and fourth, so [a,b,c,d,e]
    // becomes [b,a,d,c,e]; fewer than four colors makes Reverse throw ArgumentException.
    colorList.Reverse(0, 2);
    colorList.Reverse(2, 2);
    // Records the index of the first color equal to SystemColors.WindowText; System.Drawing.Color
    // equality also compares known-color identity, not just ARGB.
    for (int index = 0; index < colorList.Count; ++index)
    {
      if (SystemColors.WindowText == colorList[index])
      {
        this.apry = new int?(index);
        break;
      }
    }
    // After the swaps, indexes 1 and 3 hold the colors first read at positions 0 and 2.
    this.aprx.Add(RecordTableEnumerator.b("", 2), colorList[1]);
    this.aprx.Add(RecordTableEnumerator.b("", 2), colorList[3]);
    reader.Read();
    return colorList;
  }

  public List<CellStyle6> ReadEntries(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
    if (reader.LocalName != RecordTableEnumerator.b("", 9))
      throw new XmlException(RecordTableEnumerator.b("", 9));
    List<CellStyle6> cellStyleList = new List<CellStyle6>();
    reader.Read();
    // NodeType None after Read means the input ended, so an empty list is returned.
    if (reader.NodeType == XmlNodeType.None)
      return cellStyleList;
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      // Self-closing matching entries have nothing to read and are skipped like any other node.
      if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
        cellStyleList.Add(this.ReadEntry(reader));
      else
        reader.Skip();
    }
    return cellStyleList;
  }

  private CellStyle6 ReadEntry(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
    CellStyle6 cellStyle = new CellStyle6();
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      string localName = reader.LocalName;
      if (localName == RecordTableEnumerator.b("", 17))
      {
        cellStyle.Fill(this.ReadFill(reader, false));
        reader.Skip();
      }
      else if (localName == RecordTableEnumerator.b("", 17))
      {
        if (!reader.IsEmptyElement)
          cellStyle.Font(this.ReadFont(reader));
        reader.Skip();
      }
      else if (localName == RecordTableEnumerator.b("", 17))
      {
        // No Skip follows this branch, so the reader moves on only through ParseLineStyle.
        cellStyle.Borders(this.ParseLineStyle(reader));
      }
      else if (localName == RecordTableEnumerator.b("", 17))
      {
        // These defaults of -1 and null are what CellNumberFormat receives if
        // ReadNumberFormatEntry does not assign them differently.
        int formatIndex = -1;
        string formatCode = null;
        this.ReadNumberFormatEntry(reader, out formatIndex, out formatCode);
        CellNumberFormat numberFormat = new CellNumberFormat(this.aprt.AppImplementation, this.aprt.InnerFormats, formatIndex, formatCode);
        cellStyle.StyleExtension(numberFormat);
      }
      else
        reader.Skip();
    }
    // Steps past the entry's closing tag so ReadEntries continues with the next sibling.
    reader.Read();
    return cellStyle;
  }
}
