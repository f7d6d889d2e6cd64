internal partial class ShapeXmlReader : System.IDisposable
{
    /// <summary>
    /// Reads a picture's XML attributes and writes every setting straight onto the owner, which is
    /// cast to DocPicture with `as`. The style attribute is handled first, then alternative text,
    /// borders, layout, wrap polygon and overlap.
    /// </summary>
    private void ReadPictureAttributes(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject owner)
    {
        WelriTec.Fields.DocPicture picture = owner as WelriTec.Fields.DocPicture;
        // The style attribute holds entries separated by semicolons. Each entry is split into a
        // name and value by SplitKeyValue and applied in document order, so a later entry for the
        // same property overwrites an earlier one.
        string style = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        if (style != null)
        {
            // Trim only removes whitespace around the whole string, so a trailing semicolon still
            // gives a final empty entry; for example "x;y;" splits into three entries, the last
            // one empty.
            style = style.Trim();
            char[] separators = new char[1] { ';' };
            string[] entries = style.Split(separators);
            string[] pair = new string[2];
            for (int index = 0; index < entries.Length; index++)
            {
                pair = SplitKeyValue(entries[index]);
                // SplitKeyValue returns null for entries it cannot split, and those are skipped,
                // so one malformed piece does not stop the remaining entries from being applied.
                if (pair != null)
                {
                    ApplyPictureAttribute(picture, pair[0], pair[1]);
                }
            }
        }

        // XmlReader.GetAttribute returns null for a missing attribute, so when the attribute is
        // absent AlternativeText is set to null rather than left unchanged.
        picture.AlternativeText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        // Border defaults (a single black line of width 0.5) are applied only when this attribute
        // equals one specific value, and the color and weight attributes below may then override
        // them; for any other value Borders is left untouched.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
        {
            picture.Borders.BorderType = WelriTec.Documents.BorderStyle.Single;
            picture.Borders.LineWidth = 0.5f;
            picture.Borders.Color = System.Drawing.Color.Black;
            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
            if (!string.IsNullOrEmpty(value))
            {
                // Only the first space-separated token goes to ColorTranslator.FromHtml, so "x y"
                // uses "x" and ignores the rest; an empty or all-space value gives no tokens and
                // black is kept.
                string[] colorParts = value.Split(new char[1] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (colorParts.Length > 0)
                {
                    picture.Borders.Color = System.Drawing.ColorTranslator.FromHtml(colorParts[0]);
                }
            }

            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
            if (!string.IsNullOrEmpty(value))
            {
                picture.Borders.LineWidth = ParseLineWidth(value);
            }
        }

        // This two-argument overload matches on both local name and namespace URI, so an attribute
        // with the same local name in another namespace is not read.
        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        if (!string.IsNullOrEmpty(value))
        {
            // Any non-empty value other than one specific string turns LayoutInCell on, while a
            // missing or empty attribute leaves the property as it was.
            picture.LayoutInCell = (value != Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        }

        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        if (!string.IsNullOrEmpty(value))
        {
            picture.WrapPolygon = ParsePointList(value);
        }

        value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        if (!string.IsNullOrEmpty(value))
        {
            // AllowOverlap becomes false for either of two specific values and true for any other
            // non-empty value.
            picture.AllowOverlap = (value != Spire.CompoundFile.Doc.ClipboardData.b("", 0) && value != Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        }
    }

    /// <summary>
    /// Maps one style name to a picture property; null or unrecognised names return without
    /// changing anything.
    /// </summary>
    private void ApplyPictureAttribute(WelriTec.Fields.DocPicture picture, string name, string value)
    {
        if (name == null)
        {
            return;
        }

        // The fourteen-entry name-to-index table is built on first use and kept in
        // AlignmentLookup.vyn, which is reached through the type name, so later calls reuse it.
        // Dictionary.Add throws on a repeated key, so the names must all differ.
        if (AlignmentLookup.vyn == null)
        {
            System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(14);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 0);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 1);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 2);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 3);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 4);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 5);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 6);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 7);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 8);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 9);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 10);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 11);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 12);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 13);
            AlignmentLookup.vyn = lookup;
        }

        int key;
        if (!AlignmentLookup.vyn.TryGetValue(name, out key))
        {
            return;
        }

        // Adding a style name needs both a new Add above and a matching case here, because the
        // switch works on the index and not on the name.
        switch (key)
        {
            case 0:
                // Cases 0 to 3 and 9 to 12 all store the ParseLength2 result unchanged, unlike
                // grouped shapes, which divide it by 127.
                picture.HorizontalPosition = ParseLength2(value);
                return;

            case 1:
                picture.VerticalPosition = ParseLength2(value);
                return;

            case 2:
                picture.Width = ParseLength2(value);
                return;

            case 3:
                picture.Height = ParseLength2(value);
                return;

            case 4:
                // The value is parsed as an invariant-culture integer, and nothing here catches
                // the result if it fails: non-integer text throws FormatException and out-of-range
                // text throws OverflowException. A positive order puts the picture in front of
                // text, while zero or a negative order puts it behind; for example "-5" gives
                // IsUnderText true and Behind, and "3" gives InFrontOfText.
                long order = long.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                picture.OrderIndex = order;
                picture.IsUnderText = !(order > 0L);
                if (picture.IsUnderText)
                {
                    picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                }
                else
                {
                    picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                }
                return;

            case 5:
                picture.HorizontalAlignment = ParseHorizontalAlignment(value);
                return;

            case 6:
                picture.VerticalAlignment = ParseVerticalAlignment2(value);
                return;

            case 7:
                picture.VerticalOrigin = ParseVerticalOrigin(value);
                return;

            case 8:
                picture.HorizontalOrigin = ParseHorizontalOrigin(value);
                return;

            case 9:
                picture.WrapDistanceLeft = ParseLength2(value);
                return;

            case 10:
                picture.WrapDistanceRight = ParseLength2(value);
                return;

            case 11:
                picture.WrapDistanceTop = ParseLength2(value);
                return;

            case 12:
                picture.WrapDistanceBottom = ParseLength2(value);
                return;

            case 13:
                // Only one specific value changes anything, setting the column and paragraph
                // origins together; an empty or any other value leaves both origins as they were.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
                {
                    picture.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Column;
                    picture.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Paragraph;
                }
                return;
        }
    }

    /// <summary>
    /// Follows the same order as ReadPictureAttributes for a GroupedShapePicture, but uses its own
    /// name table and builds a fresh Borders object instead of editing the existing one.
    /// </summary>
    private void ReadGroupedShapeAttributes(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject owner)
    {
        WelriTec.Fields.GroupedShapePicture shape = owner as WelriTec.Fields.GroupedShapePicture;
        string style = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        if (style != null)
        {
            style = style.Trim();
            char[] separators = new char[1] { ';' };
            string[] entries = style.Split(separators);
            string[] pair = new string[2];
            for (int index = 0; index < entries.Length; index++)
            {
                pair = SplitKeyValue(entries[index]);
                if (pair != null)
                {
                    ApplyGroupedShapeAttribute(shape, pair[0], pair[1]);
                }
            }
        }

        shape.AlternativeText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        string stroked = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        // Returns early when the stroke attribute is missing or is not the one expected value, so
        // shape.Borders is not assigned at all in that case.
        if (stroked == null || stroked != Spire.CompoundFile.Doc.ClipboardData.b("", 18))
        {
            return;
        }

        // The borders are built locally and assigned only at the end, so shape.Borders is replaced
        // whole and never left half-set.
        WelriTec.Documents.Borders borders = new WelriTec.Documents.Borders();
        borders.BorderType = WelriTec.Documents.BorderStyle.Single;
        borders.LineWidth = 0.5f;
        borders.Color = System.Drawing.Color.Black;
        string color = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        // Only null is checked here, so an empty color yields no tokens and black is kept.
        if (color != null)
        {
            string[] colorParts = color.Split(new char[1] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (colorParts.Length > 0)
            {
                borders.Color = System.Drawing.ColorTranslator.FromHtml(colorParts[0]);
            }
        }

        string weight = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        // Any weight attribute that is present, including an empty one, is passed to
        // ParseLineWidth.
        if (weight != null)
        {
            borders.LineWidth = ParseLineWidth(weight);
        }

        shape.Borders = borders;
    }

    private void ApplyGroupedShapeAttribute(WelriTec.Fields.GroupedShapePicture shape, string name, string value)
    {
        if (name == null)
        {
            return;
        }

        // A separate six-entry table is cached in AlignmentLookup.vyo, so grouped-shape names
        // resolve independently of the picture table.
        if (AlignmentLookup.vyo == null)
        {
            System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(6);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 18), 0);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 18), 1);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 18), 2);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 18), 3);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 18), 4);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 18), 5);
            AlignmentLookup.vyo = lookup;
        }

        int key;
        if (!AlignmentLookup.vyo.TryGetValue(name, out key))
        {
            return;
        }

        switch (key)
        {
            case 0:
                // Width, height, top and left all divide the ParseLength2 result by 127 before
                // storing it; for example, a parsed 254 becomes 2 and 63.5 becomes 0.5.
                shape.Width = ParseLength2(value) / 127f;
                return;

            case 1:
                shape.Height = ParseLength2(value) / 127f;
                return;

            case 2:
                shape.TopPosition = ParseLength2(value) / 127f;
                return;

            case 3:
                shape.LeftPosition = ParseLength2(value) / 127f;
                return;

            case 4:
                // This uses int.Parse rather than long.Parse, so an order outside the int range
                // throws OverflowException here even where the picture path would accept it. The
                // sign rule is the same: greater than zero means in front, otherwise behind.
                int order = int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                shape.OrderIndex = order;
                shape.IsUnderText = !(order > 0);
                if (shape.IsUnderText)
                {
                    shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                }
                else
                {
                    shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                }
                return;

            case 5:
                // Key 5 is recognised but sets nothing, so that entry is consumed without effect.
                return;
        }
    }

    /// <summary>
    /// Builds a TextBox from two XML buffers: the optional wrap stream is read first, then the
    /// shape stream's attributes, then the shape stream is converted into ShapeInfo.
    /// </summary>
    private WelriTec.Fields.TextBox ReadTextBox(System.IO.MemoryStream shapeStream, System.IO.MemoryStream wrapStream)
    {
        // Rewinding makes the reader start at the first byte whatever position the stream was left
        // at.
        shapeStream.Position = 0L;
        System.Xml.XmlReader shapeReader = TextFormatHelpers.OpenXmlReader(shapeStream);
        WelriTec.Fields.TextBox textBox = new WelriTec.Fields.TextBox(document);
        // A null wrapStream means no wrap settings are read, and the text box keeps whatever its
        // constructor set.
        if (wrapStream != null)
        {
            wrapStream.Position = 0L;
            System.Xml.XmlReader wrapReader = TextFormatHelpers.OpenXmlReader(wrapStream);
            ReadWrap(wrapReader, textBox);
        }

        ReadDocumentObject3(shapeReader, textBox);
        ShapeObject2 shapeObject = ConvertToShapeDocument(shapeStream);
        // The `as` cast gives null when the converted object is not a ShapeItem, so ShapeInfo can
        // end up null.
        textBox.ShapeInfo = shapeObject as ShapeItem;
        return textBox;
    }
}
