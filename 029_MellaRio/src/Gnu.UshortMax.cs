/*
 * Reads worksheet XML with a forward-only XmlTextReader, turning attributes into page margins and
 * print options on the object from Context.ActiveCell(), range references into RangeBounds passed
 * to a notifier, and row elements into Track entries. Each Read method starts on its element's
 * start tag and leaves the reader past that element, through Skip or ReadEndElement, so a caller
 * can loop over siblings. ReadRows passes the previous row index into ReadCell so rows without an
 * explicit index follow on. ReadCell hands child elements to ReadSheetElement along with a running
 * column.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader6 {
  internal RowReader ExtensionReader {
    get { return extensionReader; }
    set { extensionReader = value; }
  }

  /// <summary>
  /// Each unprefixed attribute is parsed as a double and passed to one margin setter. An element
  /// with no attributes is skipped and the setup is left unchanged.
  /// </summary>
  private void ReadXf(XmlTextReader reader) {
    if (!reader.HasAttributes) {
      reader.Skip();
      return;
    }

    PageSetup2 setup = Context.ActiveCell();
    while (reader.MoveToNextAttribute()) {
      // Only attributes with no namespace are considered, so namespace declarations and prefixed
      // attributes are ignored.
      if (reader.NamespaceURI != "") {
        continue;
      }

      if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
        setup.LeftMargin(EnumTextConverter2.ParseDouble(reader.Value));
      } else if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
        setup.RightMargin(EnumTextConverter2.ParseDouble(reader.Value));
      } else if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
        setup.TopMargin(EnumTextConverter2.ParseDouble(reader.Value));
      } else if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
        setup.BottomMargin(EnumTextConverter2.ParseDouble(reader.Value));
      } else if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
        setup.HeaderMargin(EnumTextConverter2.ParseDouble(reader.Value));
      } else if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
        setup.FooterMargin(EnumTextConverter2.ParseDouble(reader.Value));
      }
    }

    // The loop leaves the reader on an attribute, so it returns to the element first and Skip then
    // passes the whole element.
    reader.MoveToElement();
    reader.Skip();
  }

  /// <summary>
  /// The four options are reset to false before the attributes are read, so a missing attribute
  /// means off. An element with no attributes returns before the reset and leaves the previous
  /// values.
  /// </summary>
  private void ReadXfFlags(XmlTextReader reader) {
    if (!reader.HasAttributes) {
      reader.Skip();
      return;
    }

    PageSetup2 setup = Context.ActiveCell();
    setup.PrintGridlines = false;
    setup.PrintHeadings = false;
    setup.CenterHorizontally(false);
    setup.CenterVertically(false);
    while (reader.MoveToNextAttribute()) {
      if (reader.NamespaceURI != "") {
        continue;
      }

      // An option turns on only when both the attribute name and its value match. A matching name
      // with any other value leaves it false.
      if (reader.LocalName == RecordTableEnumerator.b("", 11) && reader.Value == RecordTableEnumerator.b("", 11)) {
        setup.PrintGridlines = true;
      } else if (reader.LocalName == RecordTableEnumerator.b("", 11) && reader.Value == RecordTableEnumerator.b("", 11)) {
        setup.PrintHeadings = true;
      } else if (reader.LocalName == RecordTableEnumerator.b("", 11) && reader.Value == RecordTableEnumerator.b("", 11)) {
        setup.CenterHorizontally(true);
      } else if (reader.LocalName == RecordTableEnumerator.b("", 11) && reader.Value == RecordTableEnumerator.b("", 11)) {
        setup.CenterVertically(true);
      }
    }

    reader.MoveToElement();
    reader.Skip();
  }

  /// <summary>
  /// Child elements are collected as RangeBounds. Elements outside namespaceUri, or with another
  /// local name, are skipped.
  /// </summary>
  private void ReadRange(XmlTextReader reader) {
    if (reader.IsEmptyElement) {
      reader.Skip();
      return;
    }

    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement) {
      reader.MoveToContent();
      // ReferenceEquals compares string instances, so this matches only when namespaceUri is the
      // same string object the reader returns.
      if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri)) {
        reader.Skip();
        continue;
      }

      if (reader.LocalName != RecordTableEnumerator.b("", 1)) {
        reader.Skip();
        continue;
      }

      string text = reader.GetAttribute(RecordTableEnumerator.b("", 1));
      // "B2" splits into one part, giving a single-cell range. "A1:C3" splits into two parts,
      // giving first and last corners. Any parts after the second are ignored.
      string[] parts = text.Split(':');
      // The attribute is already read, so the reader moves to the next sibling before the bounds
      // are built.
      reader.Skip();
      RangeBounds bounds = default(RangeBounds);
      if (parts.Length <= 1) {
        int x;
        int y;
        FormatDetector.ParseCellAddress(parts[0], out x, out y);
        bounds.FirstX = x;
        bounds.FirstY = y;
        bounds.LastX = bounds.FirstX;
        bounds.LastY = bounds.FirstY;
      } else {
        int firstY = 0;
        int lastY = 0;
        int firstX;
        FormatDetector.ParseCellAddress(parts[0], out firstX, out firstY);
        bounds.FirstX = firstX;
        int lastX;
        FormatDetector.ParseCellAddress(parts[1], out lastX, out lastY);
        bounds.LastX = lastX;
        bounds.FirstY = firstY;
        bounds.LastY = lastY;
      }

      Context.Context().Notifier().Add(bounds);
    }

    reader.ReadEndElement();
  }

  /// <summary>
  /// Row indexes chain through row, which starts at -1 so that a first row without an index becomes
  /// row 0. An element in the namespace with the wrong local name is skipped, and then the
  /// exception is thrown.
  /// </summary>
  private void ReadRows(XmlTextReader reader) {
    if (reader.IsEmptyElement) {
      reader.Skip();
      return;
    }

    Workbook2 workbook = Context.Records().rgl();
    int row = -1;
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement) {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri)) {
        reader.Skip();
        continue;
      }

      if (reader.LocalName != RecordTableEnumerator.b("", 10)) {
        reader.Skip();
        throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 10) + reader.LocalName);
      }

      workbook.CheckEncryption();
      row = ReadCell(reader, row);
    }

    reader.ReadEndElement();
  }

  /// <summary>
  /// Row attributes are one-based and stored zero-based. For example, previousRow 4 gives 5 by
  /// default, while an attribute value of "8" gives 7. The index actually used is returned so the
  /// next row continues from it.
  /// </summary>
  private int ReadCell(XmlTextReader reader, int previousRow) {
    int rowIndex = previousRow + 1;
    int styleKey = -1;
    double height = -1d;
    bool customFormat = false;
    bool hidden = false;
    bool selected = false;
    bool hasHeight = false;
    short pitch = -1;
    bool highlighted = false;
    if (reader.HasAttributes) {
      while (reader.MoveToNextAttribute()) {
        if (reader.NamespaceURI != "") {
          continue;
        }

        if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
          rowIndex = EnumTextConverter2.ParseInt(reader.Value) - 1;
        } else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
          styleKey = EnumTextConverter2.ParseInt(reader.Value);
        } else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
          customFormat = EnumTextConverter2.IsBooleanText(reader.Value);
        } else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
          height = EnumTextConverter2.ParseDouble(reader.Value);
          hasHeight = true;
        } else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
          hidden = EnumTextConverter2.IsBooleanText(reader.Value);
        } else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
          selected = EnumTextConverter2.IsBooleanText(reader.Value);
        } else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
          pitch = EnumTextConverter2.ParseShort(reader.Value);
        } else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
          highlighted = EnumTextConverter2.IsBooleanText(reader.Value);
        }
      }

      reader.MoveToElement();
    }

    Track track = Context.Context().aecs().FindOrInsertBlock(rowIndex, false, false);
    // The style is applied only when a key is present and the custom-format flag is true. A key
    // that maps to null throws, with the row index appended to the message.
    if (styleKey != -1 && customFormat) {
      object mapped = WorkbookContext.Sheets[styleKey];
      if (mapped == null) {
        throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 5) + rowIndex);
      }

      track.SetVelocity((int)mapped);
      track.SetPitchFlag(true);
    }

    track.SetHighlighted(highlighted);
    if (pitch != -1) {
      track.SetPitch((byte)pitch);
    }

    if (hasHeight) {
      // Heights are capped at 409.5. After the cap, the later <= check always passes.
      if (height > 409.5) {
        height = 409.5;
      }

      // A hidden row's height goes to the context, and its track is not enabled.
      if (hidden) {
        Context.Context().SetRowHeight(rowIndex, height);
      } else {
        if (height <= 409.5) {
          // The height is stored in twentieths, so 15 becomes 300. The cap means the largest value
          // is 8190, which fits in a ushort.
          track.SetWidth((ushort)(height * 20d));
        }

        track.SetEnabled(true);
      }
    } else if (!hidden) {
      track.SetEnabled(true);
    }

    track.SetSelected(selected);
    // An empty row element has no cells, so the reader skips it and returns at once.
    if (reader.IsEmptyElement) {
      reader.Skip();
      return rowIndex;
    }

    int column = -1;
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement) {
      reader.MoveToContent();
      // Cell children are matched by local name only, in any namespace, unlike the rows in
      // ReadRows.
      if (reader.NodeType != XmlNodeType.Element) {
        reader.Skip();
        continue;
      }

      if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
        // ReadSheetElement receives the last column and returns the new one, starting from -1.
        column = ReadSheetElement(reader, track, rowIndex, column);
      } else {
        reader.Skip();
      }
    }

    reader.ReadEndElement();
    return rowIndex;
  }

  /// <summary>
  /// The name is read as bijective base 26 and made zero-based. "AB" gives 1*26+2=28, so the result
  /// is 27. '$' is passed over, and the first other character ends the scan, so "$C$5" gives 2. A
  /// name with no letters gives 0, the same as "A".
  /// </summary>
  private static int ColumnNameToIndex(string name) {
    int index = 0;
    for (int i = 0; i < name.Length; i++) {
      // OR-ing with 32 lowercases ASCII capitals so one range check covers both cases.
      char letter = (char)(name[i] | 32);
      if (letter >= 'a' && letter <= 'z') {
        index = index * 26 + letter - 'a' + 1;
      } else if (letter != '$') {
        break;
      }
    }

    if (index > 0) {
      index--;
    }

    return index;
  }
}
