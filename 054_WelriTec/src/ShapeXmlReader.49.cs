internal partial class ShapeXmlReader : System.IDisposable {
  /// <summary>
  /// Maps a tab's relative-to attribute onto TabRelativeToPosition. Only one recognised value
  /// yields Margin. Null, the other recognised value, and any unrecognised text all fall back to
  /// Indent, so a missing attribute and a bad one give the same result.
  /// </summary>
  private global::WelriTec.Documents.TabRelativeToPosition ParseTabRelativeTo (string value) {
    if (value == null) {
      return global::WelriTec.Documents.TabRelativeToPosition.Indent;
    }
    if (value == spr1100.ax(26625044 ^ 26625058)) {
      return global::WelriTec.Documents.TabRelativeToPosition.Indent;
    }
    if (value == spr1100.ax(26622809 ^ 26622823)) {
      return global::WelriTec.Documents.TabRelativeToPosition.Margin;
    }
    return global::WelriTec.Documents.TabRelativeToPosition.Indent;
  }

  /// <summary>
  /// Maps a tab leader attribute onto TabLeader by comparing it with four fixed strings. Null or
  /// any string matching none of them returns NoLeader rather than throwing, so unknown leader
  /// kinds quietly lose their leader.
  /// </summary>
  private global::WelriTec.Documents.TabLeader ParseTabLeader (string value) {
    if (value == null) {
      return global::WelriTec.Documents.TabLeader.NoLeader;
    }
    if (value == spr1100.ax(21622195 ^ 21622216)) {
      return global::WelriTec.Documents.TabLeader.Dotted;
    }
    if (value == spr1100.ax(21626850 ^ 21626867)) {
      return global::WelriTec.Documents.TabLeader.Hyphenated;
    }
    if (value == spr1100.ax(21623637 ^ 21623618)) {
      return global::WelriTec.Documents.TabLeader.Single;
    }
    if (value == spr1100.ax(21622854 ^ 21622829)) {
      return global::WelriTec.Documents.TabLeader.Heavy;
    }
    return global::WelriTec.Documents.TabLeader.NoLeader;
  }

  /// <summary>
  /// The target format is flagged as changed before the empty-element check, so an empty element
  /// still sets IsChangedFormat but adds no sprm.
  /// </summary>
  private void ReadParagraphProperties2 (global::System.Xml.XmlReader reader, global::WelriTec.Formatting.ParagraphFormat format) {
    format.IsChangedFormat = true;
    // Child properties go into this separate ParagraphFormat built on the same document, not into
    // format.
    global::WelriTec.Formatting.ParagraphFormat changedFormat = new global::WelriTec.Formatting.ParagraphFormat(document);
    if (reader.IsEmptyElement) {
      return;
    }
    reader.Read();
    SkipWhitespace(reader);
    // ReadParagraphProperties consumes the children, leaving the reader where that method stops.
    ReadParagraphProperties(reader, changedFormat);
    // A sprm with code 9828 holding true is appended to format's own sprm list. The list returned
    // by the next call is then reversed, so the order of format's sprms after this method differs
    // from their insertion order.
    global::WordSprm sprm = new global::WordSprm(9828);
    sprm.WriteBool(true);
    format.Sprms.Add(sprm);
    format.Sprms.__n5feceb66ffc86f38d952786c().Reverse();
  }

  /// <summary>
  /// Applies the reader's current trackChangeType to the item. A delete calls aem(true), an insert
  /// calls ael(true), and any other value leaves the item unchanged.
  /// </summary>
  private void ApplyRevisionMarks (global::WelriTec.Fields.ParagraphBase item) {
    if (trackChangeType == global::WelriTec.Documents.Converters.TrackChangeType.IsDelete) {
      item.aem(true);
    } else if (trackChangeType == global::WelriTec.Documents.Converters.TrackChangeType.IsInsert) {
      item.ael(true);
    }
  }

  /// <summary>
  /// Chooses which Borders object receives the border XML from the owner's runtime type and the
  /// reader's state flags. For a table, isInHeader selects TrackTblFormat over DocxTableFormat. For
  /// a row, hasPendingBreak selects TrackRowFormat. For a cell, isCellTracked selects
  /// TrackCellFormat.
  /// </summary>
  private void ReadObjectBorders (global::System.Xml.XmlReader reader, global::WelriTec.Interface.IDocumentObject owner) {
    global::WelriTec.Documents.Borders borders = null;
    if (owner is global::WelriTec.Table) {
      if (isInHeader) {
        borders = (owner as global::WelriTec.Table).TrackTblFormat.Format.Borders;
      } else {
        borders = (owner as global::WelriTec.Table).DocxTableFormat.Format.Borders;
      }
    } else if (owner is global::WelriTec.TableRow) {
      if (hasPendingBreak) {
        borders = (owner as global::WelriTec.TableRow).TrackRowFormat.Borders;
      } else {
        borders = (owner as global::WelriTec.TableRow).RowFormat.Borders;
      }
    } else if (owner is global::WelriTec.TableCell) {
      if (isCellTracked) {
        borders = (owner as global::WelriTec.TableCell).TrackCellFormat.Borders;
      } else {
        borders = (owner as global::WelriTec.TableCell).CellFormat.Borders;
      }
    } else if (owner is global::WelriTec.Section) {
      borders = (owner as global::WelriTec.Section).PageSetup.Borders;
    } else if (owner is global::WelriTec.Documents.Paragraph) {
      borders = (owner as global::WelriTec.Documents.Paragraph).Format.Borders;
    }
    // An owner of any other type leaves borders null, so the element is not read and the reader
    // does not move.
    if (borders != null) {
      ReadBorders(reader, borders, owner);
    }
  }

  /// <summary>
  /// Reads the child border elements of the current element into the given Borders. A null Borders
  /// throws ArgumentException. An empty element returns without advancing the reader.
  /// </summary>
  private void ReadBorders (global::System.Xml.XmlReader reader, global::WelriTec.Documents.Borders borders) {
    if (borders == null) {
      throw new global::System.ArgumentException(spr1100.ax(14586690 ^ 14587934));
    }
    if (reader.IsEmptyElement) {
      return;
    }
    // The parent's name is saved before stepping inside, because the loop compares against it to
    // find where the parent ends.
    string elementName = reader.LocalName;
    reader.Read();
    SkipWhitespace(reader);
    // The loop ends at the first EndElement or at any node whose local name equals the parent's.
    // The reader is left on that node, so the caller must advance past it.
    while (reader.NodeType != global::System.Xml.XmlNodeType.EndElement && reader.LocalName != elementName) {
      string name;
      if (reader.NodeType == global::System.Xml.XmlNodeType.Element && (name = reader.LocalName) != null) {
        // The name-to-index table is built on first use and cached in a static field, so later
        // calls and other reader instances reuse it.
        if (AlignmentLookup.vzq == null) {
          global::System.Collections.Generic.Dictionary<string, int> lookup = new global::System.Collections.Generic.Dictionary<string, int>(10);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 0);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 1);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 2);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 3);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 4);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 5);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 6);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 7);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 8);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), 9);
          AlignmentLookup.vzq = lookup;
        }
        int index;
        if (AlignmentLookup.vzq.TryGetValue(name, out index)) {
          switch (index) {
            case 0:   ReadBorder(reader, borders.Top);
            break;
            case 1:   ReadBorder(reader, borders.Left);
            break;
            case 2:   ReadBorder(reader, borders.Bottom);
            break;
            case 3:   ReadBorder(reader, borders.Right);
            break;
            // Two element names each map onto Horizontal, and two map onto Vertical.
            case 4:   case 5:   ReadBorder(reader, borders.Horizontal);
            break;
            case 6:   case 7:   ReadBorder(reader, borders.Vertical);
            break;
            case 8:   ReadBorder(reader, borders.DiagonalDown);
            break;
            case 9:   ReadBorder(reader, borders.DiagonalUp);
            break;
          }
        }
      }
      // Every node is stepped over, including unmatched elements and text. For an unmatched
      // element with children, this steps into those children, which are then tested in turn.
      reader.Read();
      SkipWhitespace(reader);
    }
  }

  /// <summary>
  /// Does the same as the two-argument overload, but caches its lookup table in a separate static
  /// field. Top, Left, Bottom and Right go through ReadBorderWithOwner so the owner is available.
  /// The inner and diagonal borders go through ReadBorder without the owner.
  /// </summary>
  private void ReadBorders (global::System.Xml.XmlReader reader, global::WelriTec.Documents.Borders borders, global::WelriTec.Interface.IDocumentObject owner) {
    if (borders == null) {
      throw new global::System.ArgumentException(spr1100.ax(13949168 ^ 13947914));
    }
    if (reader.IsEmptyElement) {
      return;
    }
    string elementName = reader.LocalName;
    reader.Read();
    SkipWhitespace(reader);
    while (reader.NodeType != global::System.Xml.XmlNodeType.EndElement && reader.LocalName != elementName) {
      string name;
      if (reader.NodeType == global::System.Xml.XmlNodeType.Element && (name = reader.LocalName) != null) {
        if (AlignmentLookup.vzr == null) {
          global::System.Collections.Generic.Dictionary<string, int> lookup = new global::System.Collections.Generic.Dictionary<string, int>(10);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 0);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 1);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 2);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 3);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 4);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 5);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 6);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 7);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 8);
          lookup.Add(global::Spire.CompoundFile.Doc.ClipboardData.b("", 0), 9);
          AlignmentLookup.vzr = lookup;
        }
        int index;
        if (AlignmentLookup.vzr.TryGetValue(name, out index)) {
          switch (index) {
            case 0:   ReadBorderWithOwner(reader, borders.Top, owner);
            break;
            case 1:   ReadBorderWithOwner(reader, borders.Left, owner);
            break;
            case 2:   ReadBorderWithOwner(reader, borders.Bottom, owner);
            break;
            case 3:   ReadBorderWithOwner(reader, borders.Right, owner);
            break;
            case 4:   case 5:   ReadBorder(reader, borders.Horizontal);
            break;
            case 6:   case 7:   ReadBorder(reader, borders.Vertical);
            break;
            case 8:   ReadBorder(reader, borders.DiagonalDown);
            break;
            case 9:   ReadBorder(reader, borders.DiagonalUp);
            break;
          }
        }
      }
      reader.Read();
      SkipWhitespace(reader);
    }
  }

  /// <summary>
  /// An element without attributes leaves every spacing value untouched. Otherwise before spacing,
  /// after spacing, the two auto flags and then the line spacing are read from attributes in turn.
  /// </summary>
  private void ReadParagraphSpacing (global::System.Xml.XmlReader reader, global::WelriTec.Formatting.ParagraphFormat format) {
    if (reader.AttributeCount == 0) {
      return;
    }
    // ReadTwentiethAttribute signals an absent attribute with float.MaxValue. A value is therefore
    // written only when the attribute exists, and existing spacing survives otherwise.
    float spacing = ReadTwentiethAttribute(reader, spr1100.ax(13169154 ^ 13169537), spr1100.ax(13162898 ^ 13162846));
    if (spacing != float.MaxValue) {
      format.BeforeSpacing = spacing;
    }
    spacing = ReadTwentiethAttribute(reader, spr1100.ax(13149710 ^ 13162898), spr1100.ax(13160345 ^ 13160441));
    if (spacing != float.MaxValue) {
      format.AfterSpacing = spacing;
    }
    // A present auto attribute sets the flag to true only when it equals one fixed string. Any
    // other present value sets it to false, and an absent attribute leaves the flag as it was.
    string autoValue = reader.GetAttribute(spr1100.ax(13155581 ^ 13155611), spr1100.ax(13155581 ^ 13155621));
    if (autoValue != null) {
      format.IsSpacingBeforeAuto = autoValue == spr1100.ax(13154097 ^ 13154086);
    }
    autoValue = reader.GetAttribute(global::Spire.CompoundFile.Doc.ClipboardData.b("", 6), global::Spire.CompoundFile.Doc.ClipboardData.b("", 6));
    if (autoValue != null) {
      format.IsSpacingAfterAuto = autoValue == spr1100.ax(13162640 ^ 13162715);
    }
    // Line spacing is read from the same element, so it follows the same absent-means-unchanged
    // rule.
    ReadLineSpacing(reader, format);
  }

  /// <summary>
  /// Returns early when the line attribute is absent, leaving both LineSpacing and LineSpacingRule
  /// as they were. LineSpacing is assigned 0 before the read value.
  /// </summary>
  private void ReadLineSpacing (global::System.Xml.XmlReader reader, global::WelriTec.Formatting.ParagraphFormat format) {
    float spacing = ReadTwentiethAttribute(reader, global::Spire.CompoundFile.Doc.ClipboardData.b("", 16), global::Spire.CompoundFile.Doc.ClipboardData.b("", 16));
    if (spacing == float.MaxValue) {
      return;
    }
    format.LineSpacing = 0;
    format.LineSpacing = spacing;
    // The rule is only considered once a line value was found. An absent rule keeps the previous
    // LineSpacingRule, even though LineSpacing itself was just replaced.
    string rule = reader.GetAttribute(spr1100.ax(38221371 ^ 38214360), spr1100.ax(38214630 ^ 38214656));
    if (rule == null) {
      return;
    }
    if (rule == spr1100.ax(38219922 ^ 38229631)) {
      format.LineSpacingRule = global::WelriTec.LineSpacingRule.AtLeast;
    } else if (rule == global::Spire.CompoundFile.Doc.ClipboardData.b("", 16)) {
      format.LineSpacingRule = global::WelriTec.LineSpacingRule.Exactly;
    } else {
      format.LineSpacingRule = global::WelriTec.LineSpacingRule.Multiple;
    }
  }
}
