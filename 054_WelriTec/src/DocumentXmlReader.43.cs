internal partial class DocumentXmlReader : System.IDisposable
{
  /// <summary>
  /// Reads the child elements of the current run-properties element into format, one element per
  /// pass, and stops when the reader reaches the element whose local name matches the loop's end
  /// test. The reader must sit on the opening element, checked by name, and format must not be
  /// null. Each recognised child sets one property. Any other named child is kept as raw XML in
  /// XmlProps2010. ApplyFontStyle runs once at the end.
  /// </summary>
  private void ReadRunProperties(
    System.Xml.XmlReader reader,
    WelriTec.Formatting.CharacterFormat format)
  {
    // The same key is passed with every string literal in this method, so a changed value affects
    // every name comparison and the table keys together.
    int stringKey = 2;
    // Set per child: true means that child's branch has already consumed it, so the loop must not
    // issue its own Read.
    bool isStoredRaw = false;
    // A reader on any other element is rejected with an XmlException before format is checked or
    // touched.
    if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\x0001", stringKey))
      throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b(")", stringKey));
    if (format == null)
      throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("(", stringKey));
    // An empty element has no children, so the method returns without reading further and without
    // calling ApplyFontStyle.
    if (reader.IsEmptyElement)
      return;
    reader.Read();
    // hfy runs after every Read in this method, so each loop test sees the position it leaves.
    hfy(reader);
    // The loop ends on the node whose local name matches this value. Children are handled in
    // document order, so a later duplicate child overwrites an earlier one.
    while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("3", stringKey))
    {
      // Reset each pass so a raw-stored child does not stop the next child from being advanced
      // past.
      isStoredRaw = false;
      // Whitespace, comments, text and end tags are skipped here, so the switch below only ever
      // sees elements.
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Read();
        hfy(reader);
        continue;
      }
      string localName = reader.LocalName;
      // -1 selects the default branch, which also covers a null local name.
      int index = -1;
      if (localName != null)
      {
        // The name-to-index table is built on first use and then reused by every later call
        // through the static field. It holds 40 entries, indexed 0 to 39 to match the switch
        // cases.
        if (LookupTables.vyt == null)
        {
          LookupTables.vyt = new System.Collections.Generic.Dictionary<string, int>(40)
          {
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0002", stringKey),
              0
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0003", stringKey),
              1
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0004", stringKey),
              2
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0005", stringKey),
              3
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0006", stringKey),
              4
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\a", stringKey),
              5
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\b", stringKey),
              6
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\t", stringKey),
              7
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\n", stringKey),
              8
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\v", stringKey),
              9
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\f", stringKey),
              10
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\r", stringKey),
              11
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x000E", stringKey),
              12
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x000F", stringKey),
              13
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0010", stringKey),
              14
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0011", stringKey),
              15
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0012", stringKey),
              16
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0013", stringKey),
              17
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("", stringKey),
              18
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0014", stringKey),
              19
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0015", stringKey),
              20
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0016", stringKey),
              21
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("", stringKey),
              22
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0017", stringKey),
              23
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0018", stringKey),
              24
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x0019", stringKey),
              25
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x001A", stringKey),
              26
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x001B", stringKey),
              27
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x001C", stringKey),
              28
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x001D", stringKey),
              29
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x001E", stringKey),
              30
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\x001F", stringKey),
              31
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b(" ", stringKey),
              32
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("!", stringKey),
              33
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("\"", stringKey),
              34
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("#", stringKey),
              35
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("$", stringKey),
              36
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("%", stringKey),
              37
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("&", stringKey),
              38
            },
            {
              Spire.CompoundFile.Doc.ClipboardData.b("'", stringKey),
              39
            }
          };
        }
        // TryGetValue sets index to 0 when the name is missing, and 0 would wrongly route an
        // unknown element to ReadFontProperties. Resetting it to -1 sends the element to the
        // default branch instead.
        if (!LookupTables.vyt.TryGetValue(localName, out index))
          index = -1;
      }
      switch (index)
      {
        case 0:
          ReadFontProperties(reader, format);
          break;
        // The toggle cases below share one pattern: HasChildAttributes gives the bool, which is
        // stored on the named property and then passed to ApplyFormatProperty under a fixed short
        // key per property.
        case 1:
          if (reader.NodeType == System.Xml.XmlNodeType.Element)
          {
            format.ComplexScript = HasChildAttributes(reader);
            ApplyFormatProperty(format, (short) 99, format.ComplexScript);
          }
          break;
        // The attribute value is halved, so "24" gives a FontSize of 12 and "21" gives 10.5. A
        // missing attribute leaves FontSize unchanged. Text that NumberStyles.Number cannot parse
        // in the invariant culture throws FormatException.
        case 2:
          string fontSize = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("*", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("\x0002", stringKey));
          if (fontSize != null)
            format.FontSize = float.Parse(fontSize, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2f;
          break;
        case 3:
          // Same halving as FontSize: "28" gives 14. A missing attribute leaves FontSizeBidi as it
          // was.
          string fontSizeBidi = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("-", stringKey), Spire.CompoundFile.Doc.ClipboardData.b(".", stringKey));
          if (fontSizeBidi != null)
            format.FontSizeBidi = float.Parse(fontSizeBidi, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2f;
          break;
        case 4:
          ReadLocaleIds(reader, format);
          break;
        case 5:
          ReadUnderline(reader, format);
          break;
        case 6:
          ReadVerticalAlign(reader, format);
          break;
        // One reserved attribute value clears the colour to Color.Empty, any other value goes
        // through ParseColor, and a missing attribute keeps the current TextColor.
        case 7:
          string color = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("5", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("6", stringKey));
          if (color == Spire.CompoundFile.Doc.ClipboardData.b("4", stringKey))
            format.TextColor = System.Drawing.Color.Empty;
          else if (color != null)
            format.TextColor = ParseColor(color);
          break;
        case 8:
          ReadHighlight(reader, format);
          break;
        case 9:
          format.IsOutLine = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 71, format.IsOutLine);
          break;
        // The hfy overload that takes the reader and two names returns float.MaxValue when no
        // value applies, and only other results are assigned to Position.
        case 10:
          float position = hfy(
            reader,
            Spire.CompoundFile.Doc.ClipboardData.b(":", stringKey),
            Spire.CompoundFile.Doc.ClipboardData.b(";", stringKey));
          if (position != float.MaxValue)
            format.Position = position;
          break;
        // ReadLengthAttribute uses the same float.MaxValue result for no value, leaving
        // CharacterSpacing unchanged.
        case 11:
          float spacing = ReadLengthAttribute(
            reader,
            Spire.CompoundFile.Doc.ClipboardData.b("+", stringKey),
            Spire.CompoundFile.Doc.ClipboardData.b(",", stringKey));
          if (spacing != float.MaxValue)
            format.CharacterSpacing = spacing;
          break;
        // The attribute holds a style id, which is translated through GetStyleNames into a style
        // name. An id not found there leaves CharStyleName unchanged.
        case 12:
          string styleId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("/", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("0", stringKey));
          if (GetStyleNames().ContainsKey(styleId))
            format.CharStyleName = GetStyleNames()[styleId];
          break;
        case 13:
          ReadShading(reader, format);
          break;
        // Border values are written into the existing format.Border object rather than onto format
        // itself.
        case 14:
          ReadBorder(reader, format.Border);
          break;
        case 15:
          ReadCharacterFormat2(reader, format);
          break;
        case 16:
          format.Bold = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 4, format.Bold);
          break;
        case 17:
          format.BoldBidi = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 59, format.BoldBidi);
          break;
        case 18:
          format.AllCaps = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 54, format.AllCaps);
          break;
        case 19:
          format.DoubleStrike = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 14, format.DoubleStrike);
          break;
        case 20:
          format.Hidden = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 53, format.Hidden);
          break;
        case 21:
          format.IsSmallCaps = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 55, format.IsSmallCaps);
          break;
        case 22:
          format.Engrave = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 52, format.Engrave);
          break;
        case 23:
          format.Emboss = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 51, format.Emboss);
          break;
        case 24:
          format.Italic = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 5, format.Italic);
          break;
        case 25:
          format.ItalicBidi = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 60, format.ItalicBidi);
          break;
        case 26:
          format.IsStrikeout = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 6, format.IsStrikeout);
          break;
        case 27:
          format.IsShadow = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 50, format.IsShadow);
          break;
        case 28:
          format.IsNoProof = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 79, format.IsNoProof);
          break;
        case 29:
          format.IsWebHidden = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 125, format.IsWebHidden);
          break;
        case 30:
          format.SnapToGrid = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 330, format.SnapToGrid);
          break;
        case 31:
          format.Bidi = HasChildAttributes(reader);
          ApplyFormatProperty(format, (short) 58, format.Bidi);
          break;
        // The mere presence of either revision element sets its flag. No attribute is read, and
        // nothing here ever sets these flags back to false.
        case 32:
          format.IsDeleteRevision = true;
          break;
        case 33:
          format.IsInsertRevision = true;
          break;
        // Unlike the toggle cases, this value comes from a single named attribute and is not
        // passed to ApplyFormatProperty.
        case 34:
          format.AllowContextualAlternates = ReadBoolAttribute(
            reader,
            Spire.CompoundFile.Doc.ClipboardData.b("1", stringKey));
          break;
        case 35:
          ReadLigatures(reader, format);
          break;
        case 36:
          ReadNumberForm(reader, format);
          break;
        case 37:
          ReadNumberSpacing(reader, format);
          break;
        case 38:
          ReadStylisticSet(reader, format);
          break;
        case 39:
          string textScale = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("7", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("8", stringKey));
          // A null or empty value leaves TextScale unchanged.
          if (!string.IsNullOrEmpty(textScale))
          {
            // One substring is removed before parsing, and what remains must be a plain integer,
            // or int.Parse throws. For example, "150" with nothing to remove gives a scale of 150.
            int scale = int.Parse(textScale.Replace(Spire.CompoundFile.Doc.ClipboardData.b("9", stringKey), string.Empty), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
            // The parsed int is cast to short before it is stored.
            format.TextScale = (short) scale;
          }
          break;
        default:
          // Elements with an empty local name or the one excluded name are dropped. Every other
          // unknown element is stored through hhk so it is not lost.
          if (reader.LocalName != string.Empty && reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("2", stringKey))
          {
            format.XmlProps2010.Add(hhk(reader));
            // hhk has consumed the element here, so the Read at the bottom of the loop is skipped
            // and the next child is not passed over.
            isStoredRaw = true;
          }
          break;
      }
      // All other branches leave the reader on the current child, so this Read moves it to the
      // next node before the loop test.
      if (!isStoredRaw)
        reader.Read();
      hfy(reader);
    }
    // Runs only after the loop reaches its end node, so it sees every property set above.
    ApplyFontStyle(format);
  }
}
