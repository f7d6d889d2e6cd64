/*
 * Copies a shape's fill, line-style and image-data attributes from a ShapeAttributeReader onto
 * numbered shape attributes. Each of the three methods gets a reader from the ConversionContext
 * and walks its name/value pairs. It turns each name into a small index through a dictionary kept
 * in LookupTables, then switches on that index to call SetShapeAttr or helpers such as
 * SetIntProperty, ApplyPairValuesAlt and ApplyBoolFlag. Those dictionaries are static shared
 * state: each is built once, on the first named attribute a method sees, and reused by every later
 * call. Only the fill method makes a second pass over child elements, and only after its attribute
 * loop has seen a gradient fill type.
 */
using System.Collections.Generic;

internal partial class ShapeAttributeApplier
{
    #region Methods

    /// <summary>
    /// Walks the fill attributes of the current element and then, only when a gradient fill type
    /// was read, inspects child elements that can refine attribute 384.
    /// </summary>
    private static void ApplyFillAttributes(WelriTec.Fields.Shape.ShapeBase shape, ConversionContext context)
    {
        // This same key is passed to every ColumnCollection.b call in the method, both for the
        // table keys and for the value comparisons further down.
        int stringKey = 6;
        ShapeAttributeReader reader = context.GetAttributeReader();
        // Stays false unless the fill-type case matches one of its two values; a false value makes
        // the method return before the child-element pass.
        bool isGradient = false;
        while (reader.ReadNext())
        {
            string value = reader.GetValue();
            string name = reader.GetName();
            // Null names are skipped before the lookup because Dictionary.TryGetValue throws on a
            // null key.
            if (name == null)
            {
                continue;
            }
            // The table is built lazily inside the loop, but the null check means it is filled
            // only once, by the first named attribute this method ever reads. Later calls reuse
            // the stored instance. If no call has yet seen a named attribute, the field stays
            // null.
            if (LookupTables.FillAttributeIndex == null)
            {
                // The capacity of 22 matches the 22 entries added below, indexes 0 through 21, and
                // these indexes are the cases the switch dispatches on.
                Dictionary<string, int> table = new Dictionary<string, int>(22);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 0);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 1);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 2);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 3);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 4);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 5);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 6);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 7);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 8);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 9);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 10);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 11);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 12);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 13);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 14);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 15);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 16);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 17);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 18);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 19);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 20);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 21);
                LookupTables.FillAttributeIndex = table;
            }
            int index;
            // Names missing from the table go straight to the next attribute. Names whose index
            // has no case in the switch (9, 15, 20 and 21) are found but change nothing.
            if (!LookupTables.FillAttributeIndex.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                {
                    // Indexes 0 and 1 both resolve the value through the context into image bytes;
                    // when null comes back, attribute 4111 keeps its earlier value.
                    byte[] imageBytes = context.GetImageData(value);
                    if (imageBytes != null)
                    {
                        shape.SetShapeAttr(4111, ByteArrayConverter.CreateBlip(imageBytes));
                    }
                    break;
                }
                case 2:
                    // The raw attribute text is stored as is, with no parsing.
                    shape.SetShapeAttr(391, value);
                    break;
                case 3:
                    SetIntProperty(shape, 386, value);
                    break;
                case 4:
                    shape.SetShapeAttr(387, ColorParser2.ParseColor(value));
                    break;
                case 5:
                    SetIntProperty(shape, 388, value);
                    break;
                case 6:
                    shape.SetShapeAttr(405, ValueConverter.ParseSizeType(value));
                    break;
                case 7:
                    // One attribute value feeds two attribute ids here; indexes 8 and 14 do the
                    // same with their own id pairs.
                    ApplyPairValuesAlt(shape, 408, 409, value);
                    break;
                case 8:
                    ApplyPairValuesAlt(shape, 410, 411, value);
                    break;
                case 10:
                    ApplyBoolFlag(shape, 441, value);
                    break;
                case 11:
                    ApplyBoolFlag(shape, 442, value);
                    break;
                case 12:
                    SetIntProperty(shape, 395, value);
                    break;
                case 13:
                    shape.SetShapeAttr(407, ParseEntries(value));
                    break;
                case 14:
                    ApplyPairValuesAlt(shape, 397, 398, value);
                    break;
                case 16:
                    // Only an exact match with the one expected string stores
                    // GradientType.Default; any other value, null included, stores None.
                    if (value == WelriTec.Collections.ColumnCollection.b("", stringKey))
                    {
                        shape.SetShapeAttr(412, WelriTec.Fields.Shape.GradientType.Default);
                    }
                    else
                    {
                        shape.SetShapeAttr(412, WelriTec.Fields.Shape.GradientType.None);
                    }
                    break;
                case 17:
                    SetStringProperty(shape, 396, value);
                    break;
                case 18:
                    // The parsed fill type is stored first. When the value names one of the two
                    // gradient kinds, the child pass below may overwrite the same attribute 384
                    // with a shade variant.
                    shape.SetShapeAttr(384, ValueConverter.ParseFillType(value));
                    if (value == WelriTec.Collections.ColumnCollection.b("", stringKey)
                        || value == WelriTec.Collections.ColumnCollection.b("", stringKey))
                    {
                        isGradient = true;
                    }
                    break;
                case 19:
                    ApplyBoolFlag(shape, 447, value);
                    break;
            }
        }
        if (!isGradient)
        {
            return;
        }
        // Each child element the reader yields is checked for its shade attribute. A null result
        // skips that child, and an unrecognised value leaves 384 alone. With several children, the
        // last recognised one sets the final fill type.
        while (reader.ReadChild(WelriTec.Collections.ColumnCollection.b("", stringKey)))
        {
            string shadeType = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey), "");
            if (shadeType == null)
            {
                continue;
            }
            if (shadeType == WelriTec.Collections.ColumnCollection.b("", stringKey))
            {
                shape.SetShapeAttr(384, WelriTec.Fields.Shape.FillType.ShadeCenter);
            }
            else if (shadeType == WelriTec.Collections.ColumnCollection.b("", stringKey))
            {
                shape.SetShapeAttr(384, WelriTec.Fields.Shape.FillType.ShadeUnscale);
            }
        }
    }

    /// <summary>
    /// Maps line attributes onto the shape through the table stored as StrokeAttributeIndex. That
    /// table has 17 entries, and each index from 0 to 16 has its own case, so every known name
    /// writes something.
    /// </summary>
    private static void ApplyPictureAttributes(WelriTec.Fields.Shape.ShapeBase shape, ConversionContext context)
    {
        // Used for every ColumnCollection.b call in this method; the table keys depend on it.
        int stringKey = 5;
        ShapeAttributeReader reader = context.GetAttributeReader();
        while (reader.ReadNext())
        {
            string value = reader.GetValue();
            string name = reader.GetName();
            if (name == null)
            {
                continue;
            }
            // The same lazy, build-once pattern as the fill table, kept in a separate static field
            // so the two index spaces never mix.
            if (LookupTables.StrokeAttributeIndex == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(17);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 0);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 1);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 2);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 3);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 4);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 5);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 6);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 7);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 8);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 9);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 10);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 11);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 12);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 13);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 14);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 15);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 16);
                LookupTables.StrokeAttributeIndex = table;
            }
            int index;
            if (!LookupTables.StrokeAttributeIndex.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                    // The image data the context returns for the value is stored under 4110
                    // exactly as returned.
                    shape.SetShapeAttr(4110, context.GetImageData(value));
                    break;
                case 2:
                    shape.SetShapeAttr(454, value);
                    break;
                case 3:
                    shape.SetShapeAttr(470, ValueConverter.ParseJoinStyle(value));
                    break;
                case 4:
                    shape.SetShapeAttr(462, ValueConverter.ParseDashStyle(value));
                    break;
                case 5:
                    shape.SetShapeAttr(461, ValueConverter.ParseLineStyle(value));
                    break;
                case 6:
                    shape.SetShapeAttr(471, ValueConverter.ParseCapStyle(value));
                    break;
                case 7:
                    // Indexes 7 to 9 and 10 to 12 use the same three parsers, writing to
                    // 464/466/467 and 465/468/469. The two groups mirror each other, so a change
                    // to one usually needs the same change in the other.
                    shape.SetShapeAttr(464, ValueConverter.ParseArrowhead(value));
                    break;
                case 8:
                    shape.SetShapeAttr(466, ValueConverter.ParseArrowWidth(value));
                    break;
                case 9:
                    shape.SetShapeAttr(467, ValueConverter.ParseArrowLength(value));
                    break;
                case 10:
                    shape.SetShapeAttr(465, ValueConverter.ParseArrowhead(value));
                    break;
                case 11:
                    shape.SetShapeAttr(468, ValueConverter.ParseArrowWidth(value));
                    break;
                case 12:
                    shape.SetShapeAttr(469, ValueConverter.ParseArrowLength(value));
                    break;
                case 13:
                    SetIntProperty(shape, 449, value);
                    break;
                case 14:
                    shape.SetShapeAttr(450, ColorParser2.ParseColor(value));
                    break;
                case 15:
                    shape.SetShapeAttr(452, ValueConverter.ParseLineType(value));
                    break;
                case 16:
                    // Unlike the typed cases, the string-to-property conversion here is left to
                    // SetPropertyFromString.
                    SetPropertyFromString(shape, 459, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Applies image-data attributes to a ShapeObject. Besides setting numbered attributes, it also
    /// loads image bytes into shape.ImageData and can change ImageData.Color.
    /// </summary>
    private static void ApplyShapeObjectImageAttributes(global::ShapeObject shape, ConversionContext context)
    {
        // Key for the ColumnCollection.b calls in this method, including the two value comparisons
        // in cases 12 and 13.
        int stringKey = 3;
        ShapeAttributeReader reader = context.GetAttributeReader();
        while (reader.ReadNext())
        {
            string value = reader.GetValue();
            string name = reader.GetName();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.ImageDataAttributeIndex == null)
            {
                // There are 16 entries, one for each case from 0 to 15.
                Dictionary<string, int> table = new Dictionary<string, int>(16);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 0);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 1);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 2);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 3);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 4);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 5);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 6);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 7);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 8);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 9);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 10);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 11);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 12);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 13);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 14);
                table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 15);
                LookupTables.ImageDataAttributeIndex = table;
            }
            int index;
            if (!LookupTables.ImageDataAttributeIndex.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                    // For an external image, only the resolved target is stored, under 4104. For
                    // an embedded one, the bytes are loaded into shape.ImageData, but only when
                    // they are non-null and non-empty.
                    if (context.IsExternalImage(value))
                    {
                        shape.SetShapeAttr(4104, context.GetImageTarget(value));
                    }
                    else
                    {
                        byte[] imageBytes = context.GetImageData(value);
                        if (imageBytes != null && imageBytes.Length > 0)
                        {
                            shape.ImageData.LoadImage(imageBytes);
                        }
                        // 4102 is read back from ImageData.ImageBytes after the load. When the
                        // context returns null or an empty array, it records whatever ImageData
                        // already held.
                        shape.SetShapeAttr(4102, shape.ImageData.ImageBytes);
                    }
                    break;
                case 2:
                    shape.SetShapeAttr(4104, context.GetImageTarget(value));
                    break;
                case 3:
                    shape.SetShapeAttr(4103, value);
                    break;
                case 4:
                    // Indexes 4 to 7 map one-to-one onto the consecutive attributes 256 to 259,
                    // each parsed as an integer.
                    SetIntProperty(shape, 256, value);
                    break;
                case 5:
                    SetIntProperty(shape, 257, value);
                    break;
                case 6:
                    SetIntProperty(shape, 258, value);
                    break;
                case 7:
                    SetIntProperty(shape, 259, value);
                    break;
                case 8:
                    shape.SetShapeAttr(263, ColorParser2.ParseColor(value));
                    break;
                case 9:
                    SetIntProperty(shape, 264, value);
                    break;
                case 10:
                    SetIntProperty(shape, 265, value);
                    break;
                case 11:
                    SetIntProperty(shape, 266, value);
                    break;
                case 12:
                    // The flag is written for any value. ImageData.Color changes only on one exact
                    // value, and because case 13 also assigns Color, whichever of the two
                    // attributes the reader yields last wins.
                    ApplyBoolFlag(shape, 317, value);
                    if (value == WelriTec.Collections.ColumnCollection.b("", stringKey))
                    {
                        shape.ImageData.Color = WelriTec.Documents.PictureColor.Grayscale;
                    }
                    break;
                case 13:
                    ApplyBoolFlag(shape, 318, value);
                    if (value == WelriTec.Collections.ColumnCollection.b("", stringKey))
                    {
                        shape.ImageData.Color = WelriTec.Documents.PictureColor.BlackAndWhite;
                    }
                    break;
                case 14:
                {
                    System.Drawing.Color modColor = ColorParser2.ParseColor(value);
                    // Packs the colour as B, G, R bytes from high to low and adds a fixed
                    // 0x10000000 (268435456). For example, R=0x12, G=0x34, B=0x56 gives 0x10000000
                    // + 0x560000 + 0x3400 + 0x12 = 0x10563412.
                    int modValue = 268435456 + (modColor.B << 16) + (modColor.G << 8) + modColor.R;
                    shape.SetShapeAttr(268, modValue);
                    break;
                }
                case 15:
                {
                    System.Drawing.Color recolor = ColorParser2.ParseColor(value);
                    // Uses the same byte order without the added high part: pure blue (0,0,255)
                    // gives 255 << 16 = 16711680, and pure red gives 255.
                    int recolorValue = (recolor.B << 16) + (recolor.G << 8) + recolor.R;
                    shape.SetShapeAttr(282, recolorValue);
                    break;
                }
            }
        }
    }

    #endregion
}
