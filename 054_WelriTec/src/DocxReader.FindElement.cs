internal partial class DocxReader : System.IDisposable {
    /// <summary>
    /// Scans the shape XML once and sorts elements through a shared lookup table. Elements of kinds
    /// 0, 1, 9 and 10 end the scan with a type straight away; the other kinds only record flags and
    /// attributes. If the scan finishes without returning, ordered rules below choose the type, and
    /// XmlParagraphItem is the fallback.
    /// </summary>
    private WelriTec.Fields.Shape.ShapeType DetectShapeType(System.IO.MemoryStream A_0) {
      string shapeId = null;
      string shapeType = null;
      string fillType = null;
      string relationId = null;
      string linkId = null;
      bool hasImageData = false;
      bool hasText = false;
      bool hasTextBox = false;
      bool hasShape = false;
      bool hasWatermarkMark = false;

      string objectId;
      string elementName;
      int index;
      // The root's local name is checked before any scanning, and a mismatch throws XmlException
      // instead of guessing a type.
      System.Xml.XmlReader reader = XmlReaderFactory.ᜀ(A_0);
      if ((reader.LocalName != WelriTec.BookmarkStart.b("ᜀ", 5))
                  && (reader.LocalName != WelriTec.BookmarkStart.b("ᜀ", 5))) {
        throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("ᜀ", 5));
      }

      while (reader.Read()) {
        if (reader.NodeType != System.Xml.XmlNodeType.Element) {
          continue;
        }

        elementName = reader.LocalName;
        if ((elementName == null)) {
          continue;
        }

        // The name-to-index table is built on the first element of the first call and stored in a
        // static field, so every later call reuses it.
        if (KeywordTables.TokenTable074 == null) {
          System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(12);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 0);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 1);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 2);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 3);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 4);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 5);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 6);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 7);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 8);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 9);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 10);
          dictionary.Add(WelriTec.BookmarkStart.b("ᜀ", 5), 11);
          KeywordTables.TokenTable074 = dictionary;
        }

        // Elements whose local name is not in the table do not affect the result.
        if (!KeywordTables.TokenTable074.TryGetValue(elementName, out index)) {
          continue;
        }

        // Because some cases return mid-scan, the first such element in document order decides the
        // type, even if later elements would point elsewhere.
        switch (index) {
          case 0:
            return WelriTec.Fields.Shape.ShapeType.GroupedShape;
          case 1:
            return WelriTec.Fields.Shape.ShapeType.OleObject;
          case 2:
            shapeType = reader.GetAttribute(WelriTec.BookmarkStart.b("ᜀ", 5));
            shapeId = reader.GetAttribute(WelriTec.BookmarkStart.b("ᜀ", 5));
            hasShape = true;
            break;
          case 3:
            hasWatermarkMark = true;
            break;
          case 4:
          case 5:
            hasText = true;
            break;
          case 6:
            hasTextBox = true;
            // hasTextBox was just set, so this only tests hasText: a text element (case 4 or 5)
            // must appear before this element for the early return.
            if (hasText && hasTextBox) {
              return WelriTec.Fields.Shape.ShapeType.TextboxShape;
            }

            break;
          case 7:
            fillType = reader.GetAttribute(WelriTec.BookmarkStart.b("ᜀ", 5));
            break;
          case 8:
            hasImageData = true;
            // Both attributes are namespace-qualified, and namespaceUris maps a prefix to its URI.
            relationId = reader.GetAttribute(WelriTec.BookmarkStart.b("ᜀ", 5), namespaceUris[WelriTec.BookmarkStart.b("ᜀ", 5)]);
            linkId = reader.GetAttribute(WelriTec.BookmarkStart.b("ᜀ", 5), namespaceUris[WelriTec.BookmarkStart.b("ᜀ", 5)]);
            break;
          case 9:
          case 10:
            return WelriTec.Fields.Shape.ShapeType.XmlParagraphItem;
          case 11:
            objectId = reader.GetAttribute(WelriTec.BookmarkStart.b("ᜀ", 5), namespaceUris[WelriTec.BookmarkStart.b("ᜀ", 5)]);
            // A non-empty attribute only counts when a case-2 element came earlier in the stream.
            if (!string.IsNullOrEmpty(objectId) && hasShape) {
              return WelriTec.Fields.Shape.ShapeType.XmlParagraphItem;
            }

            break;
        }
      }

      // The post-scan rules run in order and the first match wins. shapeId and shapeType come from
      // the last case-2 element, because later ones overwrite them.
      if (!string.IsNullOrEmpty(shapeId)) {
        // The identifier prefix together with a case-3 element gives WatermarkText; the same
        // prefix without one gives WatermarkPicture.
        if (shapeId.StartsWith(WelriTec.BookmarkStart.b("ᜀ", 5)) && hasWatermarkMark) {
          return WelriTec.Fields.Shape.ShapeType.WatermarkText;
        }

        if (shapeId.StartsWith(WelriTec.BookmarkStart.b("ᜀ", 5)) && !hasWatermarkMark) {
          return WelriTec.Fields.Shape.ShapeType.WatermarkPicture;
        }

        if (shapeId.StartsWith(WelriTec.BookmarkStart.b("ᜀ", 5))) {
          return WelriTec.Fields.Shape.ShapeType.WatermarkPicture;
        }
      }

      if (hasText && (shapeType == WelriTec.BookmarkStart.b("ᜀ", 5))) {
        return WelriTec.Fields.Shape.ShapeType.TextboxShape;
      }

      // An explicit fill value, a matching shape type, image data and no text together mean a
      // picture.
      if ((fillType != null)
                  && (shapeType != null)
                  && (fillType == WelriTec.BookmarkStart.b("ᜀ", 5))
                  && (shapeType == WelriTec.BookmarkStart.b("ᜀ", 5))
                  && hasImageData
                  && !hasText) {
        return WelriTec.Fields.Shape.ShapeType.PictureShape;
      }

      if ((fillType == null)
                  && (shapeType == WelriTec.BookmarkStart.b("ᜀ", 5))
                  && !hasText) {
        return WelriTec.Fields.Shape.ShapeType.PictureShape;
      }

      // A non-empty link attribute alone makes the shape a picture, whatever the other flags say.
      if ((linkId != null) && (linkId != string.Empty)) {
        return WelriTec.Fields.Shape.ShapeType.PictureShape;
      }

      // A relationship id counts only if it is a key in entries.
      if ((relationId != null) && entries.ContainsKey(relationId)) {
        return WelriTec.Fields.Shape.ShapeType.PictureShape;
      }

      return WelriTec.Fields.Shape.ShapeType.XmlParagraphItem;
    }
    /// <summary>
    /// Regex matches are paired in order, so matches 0 and 1 form pair 0. With five matches there
    /// are two pairs and the fifth is dropped. Fewer than two matches return null rather than an
    /// empty array.
    /// </summary>
    private AttributePair[] ParsePairs(string A_0) {
      System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("ᜀ", 0));
      System.Text.RegularExpressions.MatchCollection matchCollection = regex.Matches(A_0);
      string[] array = new string[matchCollection.Count];
      for (int matchIndex = matchCollection.Count, i = 0; i < matchIndex; i++) {
        array[i] = matchCollection[i].Value;
      }

      AttributePair[] array2 = new AttributePair[array.Length / 2];
      int num = 0;
      while (num < array.Length / 2) {
        array2[num] = new AttributePair(PathParser.ParseToken(array[2 * num]), PathParser.ParseToken(array[2 * num + 1]));
        num++;
      }

      if (array2.Length != 0) {
        return array2;
      }

      return null;
    }

    /// <summary>
    /// Splits on commas and skips empty pieces, so "1,,2," gives [1, 2]. NumberStyles.Integer
    /// allows surrounding whitespace and a sign. A non-numeric piece throws FormatException and an
    /// out-of-range one throws OverflowException.
    /// </summary>
    private System.Collections.Generic.List<int> ParseIntList(string A_0) {
      System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
      string[] array = A_0.Split(new char[]{','});
      for (int i = 0;i < array.Length;i++)
      {
        string text = array[i];
        if (!string.IsNullOrEmpty(text))
        {
          int item = int.Parse(text, global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture);
          list.Add(item);
        }
      }
      return list;
    }

    /// <summary>
    /// Reads forward until an element whose local name is A_1 sits in the namespace mapped from
    /// prefix A_2. It returns true with the reader on that element, or false at end of input. The
    /// node prefix is lowercased before comparing, so A_2 must be lowercase.
    /// </summary>
    private bool FindElement(System.Xml.XmlReader A_0, string A_1, string A_2) {
      A_0.MoveToContent();
      while (A_0.Read()) {
        if ((A_0.AttributeCount > 0)
                    && (A_0.Prefix.ToLower() == A_2)) {
          ReadNamespaceAttributes(A_0);
          // If ReadNamespaceAttributes leaves the reader on an attribute, MoveToContent returns it
          // to the owning element before the match test.
          A_0.MoveToContent();
        }

        if ((A_0.NodeType == System.Xml.XmlNodeType.Element)
                    && (A_0.LocalName == A_1)
                    && (A_0.NamespaceURI == namespaceUris[A_2])) {
          return true;
        }
      }

      return false;
    }
}
