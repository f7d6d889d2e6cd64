internal partial class DocxReader : System.IDisposable
{
  /// <summary>
  /// Fills the information of DocPicture.
  /// </summary>
  private void ApplyPictureProperty(WelriTec.Fields.DocPicture picture, string name, string value)
  {
    // A null name has nothing to look up, and Dictionary.TryGetValue throws ArgumentNullException
    // on a null key, so the method returns before it reaches the table.
    if (name == null)
      return;
    // The name-to-index table is built once, on first use, and kept in a static field on
    // KeywordTables, so every later call reuses it. The capacity of 14 matches the fourteen
    // entries, which map to switch cases 0 to 13.
    if (KeywordTables.TokenTable069 == null)
    {
      KeywordTables.TokenTable069 = new System.Collections.Generic.Dictionary<string, int>(14)
      {
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 0 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 1 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 2 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 3 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 4 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 5 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 6 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 7 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 8 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 9 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 10 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 11 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 12 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19), 13 }
      };
    }
    int index;
    // Names that are not in the table are ignored, so an unrecognised entry leaves the picture
    // unchanged instead of failing.
    if (!KeywordTables.TokenTable069.TryGetValue(name, out index))
      return;
    // Each index selects one picture property, and the value string goes to the parser for that
    // property's kind: measure, alignment or origin.
    switch (index)
    {
      case 0:
        picture.HorizontalPosition = ParseMeasure(value);
        break;
      case 1:
        picture.VerticalPosition = ParseMeasure(value);
        break;
      case 2:
        picture.Width = ParseMeasure(value);
        break;
      case 3:
        picture.Height = ParseMeasure(value);
        break;
      case 4:
        // The order value is parsed with NumberStyles.Integer and the invariant culture, so a
        // leading sign and surrounding white space are accepted but a decimal point is not. A
        // non-numeric value throws FormatException and a null value throws ArgumentNullException
        // to the caller.
        long orderIndex = long.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
        picture.OrderIndex = orderIndex;
        // The sign of the order decides the layering: "-5" gives IsUnderText true and style
        // Behind, while "3" gives false and InFrontOfText. Zero counts as under text, so "0" also
        // gives Behind.
        picture.IsUnderText = orderIndex <= 0L;
        if (!picture.IsUnderText)
        {
          picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
          break;
        }
        picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
        break;
      case 5:
        picture.HorizontalAlignment = ParseHorizontalAlignment(value);
        break;
      case 6:
        picture.VerticalAlignment = ParseVerticalAlignment(value);
        break;
      case 7:
        picture.VerticalOrigin = ParseVerticalOrigin(value);
        break;
      case 8:
        picture.HorizontalOrigin = ParseHorizontalOrigin(value);
        break;
      case 9:
        picture.WrapDistanceLeft = ParseMeasure(value);
        break;
      case 10:
        picture.WrapDistanceRight = ParseMeasure(value);
        break;
      case 11:
        picture.WrapDistanceTop = ParseMeasure(value);
        break;
      case 12:
        picture.WrapDistanceBottom = ParseMeasure(value);
        break;
      case 13:
        // An empty or missing value is skipped, so neither origin is overwritten.
        if (string.IsNullOrEmpty(value))
          break;
        // Only this one value changes anything, and it sets both anchors at once: horizontal to
        // Column and vertical to Paragraph. Any other value leaves both origins as they were.
        if (value == WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 19))
        {
          picture.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Column;
          picture.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Paragraph;
        }
        break;
    }
  }

  /// <summary>
  /// Reads the borders.
  /// </summary>
  private void ReadShapeProperties(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject obj)
  {
    WelriTec.Fields.DocPicture shape = obj as WelriTec.Fields.DocPicture;
    // The attribute holds a list of entries separated by ';'. Each entry is handed to
    // SplitColonPair, and a resulting pair is passed on as a name and a value.
    string attribute = reader.GetAttribute(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 6));
    if (attribute != null)
    {
      // Trimming removes outer white space before the split. A trailing ';' still yields an empty
      // last piece, and any piece for which SplitColonPair returns null is skipped.
      attribute = attribute.Trim();
      string[] source = attribute.Split(new char[1]{ ';' });
      for (int index = 0; index < source.Length; ++index)
      {
        string[] strArray = SplitColonPair(source[index]);
        if (strArray != null)
          ApplyDrawingProperty(shape, strArray[0], strArray[1]);
      }
    }
    // XmlReader.GetAttribute returns null when the attribute is absent, so in that case
    // AlternativeText is overwritten with null.
    shape.AlternativeText = reader.GetAttribute(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 6));
    string attribute1 = reader.GetAttribute(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 6));
    // Borders are set only when this attribute is present and equals one exact value. Otherwise
    // the method returns here and the picture's borders stay untouched.
    if (attribute1 == null || attribute1 != WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 6))
      return;
    WelriTec.Documents.Borders borders = shape.Borders;
    // Defaults are applied first: a single line, width 0.5 and black. The two attributes read next
    // override colour and width only when they are present.
    borders.BorderType = WelriTec.Documents.BorderStyle.Single;
    borders.LineWidth = 0.5f;
    borders.Color = System.Drawing.Color.Black;
    string value1 = reader.GetAttribute(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 6));
    if (value1 != null)
    {
      // Only the first space-separated token is used as the colour, so "#FF0000 [10]" yields
      // "#FF0000". ColorTranslator.FromHtml accepts "#RRGGBB", the short "#RGB" form and named
      // colours. A value with no tokens leaves the black default.
      string[] strArray = value1.Split(new char[1]{ ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
      if (strArray.Length > 0)
        borders.Color = System.Drawing.ColorTranslator.FromHtml(strArray[0]);
    }
    string value2 = reader.GetAttribute(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 6));
    // The width string is converted with ParseLengthToPoints, which replaces the 0.5 default. When
    // the attribute is absent, the width stays at 0.5.
    if (value2 != null)
      borders.LineWidth = ParseLengthToPoints(value2);
  }

  /// <summary>
  /// Fills the picture.
  /// </summary>
  private void ApplyDrawingProperty(
    WelriTec.Fields.DocPicture shape,
    string name,
    string value)
  {
    // The null guard serves the same purpose as in ApplyPictureProperty: a null key cannot be
    // looked up in the dictionary.
    if (name == null)
      return;
    // This table is built once and cached in its own static field, in the same way as the picture
    // table but with six entries.
    if (KeywordTables.TokenTable070 == null)
    {
      KeywordTables.TokenTable070 = new System.Collections.Generic.Dictionary<string, int>(6)
      {
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 4), 0 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 4), 1 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 4), 2 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 4), 3 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 4), 4 },
        { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 4), 5 }
      };
    }
    int index;
    // Unknown names return here without touching the shape.
    if (!KeywordTables.TokenTable070.TryGetValue(name, out index))
      return;
    switch (index)
    {
      case 0:
        // Each position and size measure is divided by 127 before it is stored, so a measure of
        // 254 becomes 2 and 63.5 becomes 0.5. This scaling is what sets these cases apart from
        // ApplyPictureProperty, which stores ParseMeasure results unchanged.
        shape.HorizontalPosition = ParseMeasure(value) / 127f;
        break;
      case 1:
        shape.VerticalPosition = ParseMeasure(value) / 127f;
        break;
      case 2:
        shape.Width = ParseMeasure(value) / 127f;
        break;
      case 3:
        shape.Height = ParseMeasure(value) / 127f;
        break;
      case 4:
        // The value is parsed as an int and then widened to long for OrderIndex. A number outside
        // the int range, such as 3000000000, throws OverflowException instead of being stored.
        int orderIndex = int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
        ((WelriTec.Fields.DocPicture) shape).OrderIndex = (long) orderIndex;
        // The same layering rule applies as in ApplyPictureProperty: a zero or negative order
        // gives Behind, and a positive one gives InFrontOfText.
        shape.IsUnderText = orderIndex <= 0;
        if (!shape.IsUnderText)
        {
          shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
          break;
        }
        shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
        break;
    }
  }

  /// <summary>
  /// Reads the shape.
  /// </summary>
  private WelriTec.Fields.TextBox ParseTextBox(
    System.IO.MemoryStream shapeStream,
    System.IO.MemoryStream styleStream)
  {
    // Both streams are rewound to position 0 before readers are created over them, so each reader
    // starts from the first byte whatever position the stream was left at.
    shapeStream.Position = 0L;
    System.Xml.XmlReader xmlReader = XmlReaderFactory.Create(shapeStream);
    WelriTec.Fields.TextBox shapeBox = new WelriTec.Fields.TextBox(this.document);
    // The format stream is optional. When it is null, no format is read and the text box keeps the
    // format it was constructed with.
    if (styleStream != null)
    {
      styleStream.Position = 0L;
      System.Xml.XmlReader styleReader = XmlReaderFactory.Create(styleStream);
      // The format is read before the shape element. If ReadShapeElement sets any of the same
      // properties, its values replace those taken from the format stream.
      ReadTextBoxFormat(styleReader, shapeBox);
    }
    ReadShapeElement(xmlReader, shapeBox);
    // The shape stream is parsed a second time, this time into a ShapeBase object.
    WelriTec.Fields.Shape.ShapeBase shapeBase = ParseShape(shapeStream);
    // The as cast leaves ShapeInfo null when the parsed shape is not a ShapeObject.
    shapeBox.ShapeInfo = shapeBase as global::ShapeObject;
    return shapeBox;
  }

  /// <summary>
  /// Reads the text box.
  /// </summary>
  private void ReadTextBoxFormat(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox)
  {
    // The rotation flag is set before anything is read, so it stays true even if the root turns
    // out to be empty or the name check below throws.
    textBox.Format.TextboxRotateText = true;
    // Leading nodes that are not elements are stepped over until the reader reaches the root
    // element.
    while (reader.NodeType != System.Xml.XmlNodeType.Element)
      reader.Read();
    // The root must have one expected local name. Otherwise an XmlException is thrown whose
    // message ends with the name that was found.
    if (reader.LocalName != WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18))
      throw new System.Xml.XmlException(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18) + reader.LocalName);
    // An empty root has no children to process, so the defaults set above are the whole result.
    if (reader.IsEmptyElement)
      return;
    // The root's local name is kept as the stop marker. The loop ends on the next node with that
    // name, normally its end tag, or at the end of the stream.
    string localName = reader.LocalName;
    reader.Read();
    // SkipToElement is called here and again at the end of each pass, so the loop test and the
    // element switch always see a node positioned by it.
    SkipToElement(reader);
    while (reader.LocalName != localName && !reader.EOF)
    {
      // The flag becomes true only in case 14, where the element has been copied and handed to
      // ReadTextBoxStream. In that case the single Read at the end of the pass is skipped.
      bool flag = false;
      // Text, white space and other nodes that are not elements inside the root are stepped over
      // one at a time.
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Read();
      }
      else
      {
        string elementName = reader.LocalName;
        if (elementName != null)
        {
          // The sixteen child element names are mapped to indexes once, then cached in a static
          // field for later calls.
          if (KeywordTables.TokenTable071 == null)
            KeywordTables.TokenTable071 = new System.Collections.Generic.Dictionary<string, int>(16)
            {
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 0 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 1 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 2 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 3 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 4 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 5 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 6 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 7 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 8 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 9 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 10 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 11 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 12 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 13 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 14 },
              { WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18), 15 }
            };
          int index;
          if (KeywordTables.TokenTable071.TryGetValue(elementName, out index))
          {
            switch (index)
            {
              // Cases 0 to 3 each fix a wrapping style from the element name alone and read the
              // wrap type from the same element through ParseTextWrappingType.
              case 0:
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
                textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
                break;
              case 1:
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
                textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
                // The tight and through cases also copy the element into a memory stream and read
                // its coordinate pairs as the wrap polygon. isEditPoint starts true and
                // ReadCoordinatePairs may change it through the ref argument before it is stored.
                using (System.IO.MemoryStream polygon = CopyNodeToStream(reader))
                {
                  bool isEditPoint = true;
                  textBox.Format.WrapPolygon = ReadCoordinatePairs(polygon, ref isEditPoint);
                  textBox.Format.IsEditWrapPolygonPoint = isEditPoint;
                }
                break;
              case 2:
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
                textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
                using (System.IO.MemoryStream position = CopyNodeToStream(reader))
                {
                  bool isEditPoint = true;
                  textBox.Format.WrapPolygon = ReadCoordinatePairs(position, ref isEditPoint);
                  textBox.Format.IsEditWrapPolygonPoint = isEditPoint;
                }
                break;
              case 3:
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
                textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
                break;
              case 4:
                // This case relies on IsBelowText as already set, which case 6 writes. If that
                // element comes later in the stream, this choice is based on the earlier value of
                // IsBelowText.
                if (textBox.Format.IsBelowText)
                {
                  textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                  break;
                }
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                break;
              case 5:
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
                break;
              case 6:
                // Attributes are read only when the element has any. An element with none leaves
                // the order index and all three flags unchanged.
                if (reader.AttributeCount != 0)
                {
                  // A missing order attribute makes GetAttribute return null, and int.Parse then
                  // throws ArgumentNullException. A value outside the int range throws
                  // OverflowException.
                  textBox.Format.OrderIndex = (long) int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18)));
                  string attribute = reader.GetAttribute(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18));
                  // Each flag is written only when its attribute is non-empty, and it becomes true
                  // when the value equals either of two accepted strings. Any third value sets it
                  // false, while an absent or empty attribute keeps the earlier value.
                  if (!string.IsNullOrEmpty(attribute))
                  {
                    WelriTec.Formatting.TextBoxFormat format = textBox.Format;
                    format.IsBelowText = attribute == WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18)
                      || attribute == WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18);
                  }
                  attribute = reader.GetAttribute(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18));
                  if (!string.IsNullOrEmpty(attribute))
                  {
                    WelriTec.Formatting.TextBoxFormat format = textBox.Format;
                    format.IsAllowInCell = attribute == WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18)
                      || attribute == WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18);
                  }
                  attribute = reader.GetAttribute(WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18));
                  if (!string.IsNullOrEmpty(attribute))
                  {
                    WelriTec.Formatting.TextBoxFormat format = textBox.Format;
                    format.AllowOverlap = attribute == WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18)
                      || attribute == WelriTec.BookmarkStart.GetString("\u200F\uE075\u0947\u1D69\u331B\u5A3D\uACFF\uB881\uD0C3\uE505\uF947\u0B89\u2BEB\u44ED\u60EF\u7CF1\u98F3\u4DF5\uC8F7\u05F9\u1DFB\u35FD\uE9FF\u11F1\uC2E3Ꮥ", 18);
                  }
                }
                break;
              case 14:
                // The element is copied into its own memory stream and read by ReadTextBoxStream.
                // The using block disposes the copy once that call returns.
                using (System.IO.MemoryStream shape = CopyNodeToStream(reader))
                  ReadTextBoxStream(shape, textBox);
                // Setting the flag here keeps the loop from calling reader.Read again after the
                // copy.
                flag = true;
                break;
              case 15:
                // This element's content is applied through ApplyBodyProperties, with false passed
                // as its third argument.
                ApplyBodyProperties(reader, textBox, false);
                break;
            }
          }
        }
        // Every other element, including names missing from the table, is passed with one Read.
        // The positioning call that follows then decides where the next pass starts.
        if (!flag)
          reader.Read();
      }
      // The reader is repositioned before the loop test, so the stop-name and end-of-stream check
      // runs against the node SkipToElement lands on.
      SkipToElement(reader);
    }
  }
}
