/*
 * Copies attribute values from the host's attribute reader onto a shape's numbered properties, one
 * method per attribute group: general shape attributes, stroke style and picture style. Each
 * method walks the reader's attributes and turns every name into a small integer through a
 * dictionary in LookupTables. That dictionary is built on the first named attribute and then
 * reused by every later call. A switch on the integer converts the text value with
 * ColorConverter2, ShapeEnumConverter or a helper in this class and stores it under a fixed
 * property id. ApplyShapeAttributes may also make a second pass over child elements once all
 * attributes are read.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ShapeImporter2
{
    /// <summary>
    /// Reads every attribute of the host's current element into the shape's fill-related property
    /// ids. If the fill-type attribute (index 18) matches either of two literals, it then scans
    /// child elements for a language value. A name that is null or not in the table is skipped
    /// without error.
    /// </summary>
    private static void ApplyShapeAttributes(WelriTec.Fields.Shape.ShapeBase shape, IDocumentHost host)
    {
        // Key passed with every literal lookup in this method; each method here uses its own key
        // (7, 11, 15), so literals are never shared across the three tables.
        int stringKey = 7;
        AttributeReader reader = host.GetDocumentState();
        // Set only by case 18, and checked after the attribute loop ends, so the child scan runs
        // at most once per call however many attributes there are.
        bool readLanguages = false;
        while (reader.MoveToNextAttribute())
        {
            // The value is read before the name for each attribute; both belong to the attribute
            // the reader has just moved to.
            string value = reader.ReadValue();
            string name = reader.ReadName();
            if (name == null)
            {
                continue;
            }
            // The table is static, so the 22 entries are built only when no earlier call has
            // filled it, and they map names to indexes 0 to 21.
            if (LookupTables.ShapeAttributeIndex == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(22);
                table.Add(BookmarkStart.DecryptString("", stringKey), 0);
                table.Add(BookmarkStart.DecryptString("", stringKey), 1);
                table.Add(BookmarkStart.DecryptString("", stringKey), 2);
                table.Add(BookmarkStart.DecryptString("", stringKey), 3);
                table.Add(BookmarkStart.DecryptString("", stringKey), 4);
                table.Add(BookmarkStart.DecryptString("", stringKey), 5);
                table.Add(BookmarkStart.DecryptString("", stringKey), 6);
                table.Add(BookmarkStart.DecryptString("", stringKey), 7);
                table.Add(BookmarkStart.DecryptString("", stringKey), 8);
                table.Add(BookmarkStart.DecryptString("", stringKey), 9);
                table.Add(BookmarkStart.DecryptString("", stringKey), 10);
                table.Add(BookmarkStart.DecryptString("", stringKey), 11);
                table.Add(BookmarkStart.DecryptString("", stringKey), 12);
                table.Add(BookmarkStart.DecryptString("", stringKey), 13);
                table.Add(BookmarkStart.DecryptString("", stringKey), 14);
                table.Add(BookmarkStart.DecryptString("", stringKey), 15);
                table.Add(BookmarkStart.DecryptString("", stringKey), 16);
                table.Add(BookmarkStart.DecryptString("", stringKey), 17);
                table.Add(BookmarkStart.DecryptString("", stringKey), 18);
                table.Add(BookmarkStart.DecryptString("", stringKey), 19);
                table.Add(BookmarkStart.DecryptString("", stringKey), 20);
                table.Add(BookmarkStart.DecryptString("", stringKey), 21);
                LookupTables.ShapeAttributeIndex = table;
            }
            int index;
            // Names outside the table are ignored rather than reported, so unknown attributes
            // never stop the import.
            if (!LookupTables.ShapeAttributeIndex.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                // Indexes 0 and 1 share one path: the value is passed to the host, which returns
                // image bytes. Property 4111 receives the resolved color mode only when bytes come
                // back; null leaves the property untouched.
                case 1:
                    {
                        byte[] data = host.GetImageBytes(value);
                        if (data != null)
                        {
                            shape.SetPropertyValue(4111, ColorModeResolver.Resolve(data));
                        }
                        break;
                    }
                case 2:
                    shape.SetPropertyValue(391, value);
                    break;
                case 3:
                    SetTextValue(shape, 386, value);
                    break;
                case 4:
                    shape.SetPropertyValue(387, ColorConverter2.ParseColor(value));
                    break;
                case 5:
                    SetTextValue(shape, 388, value);
                    break;
                case 6:
                    shape.SetPropertyValue(405, ShapeEnumConverter.ParseFillDimensionType(value));
                    break;
                case 7:
                    // One attribute value feeds two property ids here (408 and 409); the same
                    // helper handles 410/411 and 397/398 below.
                    ApplyPairedValues(shape, 408, 409, value);
                    break;
                case 8:
                    ApplyPairedValues(shape, 410, 411, value);
                    break;
                // Indexes 9, 15, 20 and 21 have no case, so those attributes are found in the
                // table but change nothing.
                case 10:
                    SetBooleanAttribute(shape, 441, value);
                    break;
                case 11:
                    SetBooleanAttribute(shape, 442, value);
                    break;
                case 12:
                    SetTextValue(shape, 395, value);
                    break;
                case 13:
                    shape.SetPropertyValue(407, ParseAttributePairs(value));
                    break;
                case 14:
                    ApplyPairedValues(shape, 397, 398, value);
                    break;
                case 16:
                    // Only an exact match with the literal gives Enabled; any other text,
                    // including an empty value, stores None in 412.
                    if (value == BookmarkStart.DecryptString("", stringKey))
                    {
                        shape.SetPropertyValue(412, FeatureFlags2.Enabled);
                    }
                    else
                    {
                        shape.SetPropertyValue(412, FeatureFlags2.None);
                    }
                    break;
                case 17:
                    SetStringValue(shape, 396, value);
                    break;
                case 18:
                    // Property 384 is written here from the fill-type value, but the child scan
                    // below writes 384 again, so a language match found there replaces this value.
                    shape.SetPropertyValue(384, ShapeEnumConverter.ParseFillType(value));
                    if (value == BookmarkStart.DecryptString("", stringKey) || value == BookmarkStart.DecryptString("", stringKey))
                    {
                        readLanguages = true;
                    }
                    break;
                case 19:
                    SetBooleanAttribute(shape, 447, value);
                    break;
            }
        }
        // Without a matching fill type the method ends here and the reader's children are left
        // unread.
        if (!readLanguages)
        {
            return;
        }
        // Walks child elements with one fixed name; for each, the language attribute chooses
        // Primary or Alternate for property 384, and the last match wins.
        while (reader.MoveToChild(BookmarkStart.DecryptString("", stringKey)))
        {
            string language = reader.GetAttribute(BookmarkStart.DecryptString("", stringKey), "");
            // A child without the attribute is skipped; a value matching neither literal also
            // leaves 384 as it was.
            if (language == null)
            {
                continue;
            }
            if (language == BookmarkStart.DecryptString("", stringKey))
            {
                shape.SetPropertyValue(384, LanguageId.Primary);
            }
            else if (language == BookmarkStart.DecryptString("", stringKey))
            {
                shape.SetPropertyValue(384, LanguageId.Alternate);
            }
        }
    }

    /// <summary>
    /// Maps stroke attributes of the current element onto line property ids using the same
    /// lookup-and-switch pattern, with its own 17-entry table built once in
    /// LookupTables.ShapeStyleIndex.
    /// </summary>
    private static void ApplyShapeStyle(WelriTec.Fields.Shape.ShapeBase shape, IDocumentHost host)
    {
        int stringKey = 11;
        AttributeReader reader = host.GetDocumentState();
        while (reader.MoveToNextAttribute())
        {
            string value = reader.ReadValue();
            string name = reader.ReadName();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.ShapeStyleIndex == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(17);
                table.Add(BookmarkStart.DecryptString("", stringKey), 0);
                table.Add(BookmarkStart.DecryptString("", stringKey), 1);
                table.Add(BookmarkStart.DecryptString("", stringKey), 2);
                table.Add(BookmarkStart.DecryptString("", stringKey), 3);
                table.Add(BookmarkStart.DecryptString("", stringKey), 4);
                table.Add(BookmarkStart.DecryptString("", stringKey), 5);
                table.Add(BookmarkStart.DecryptString("", stringKey), 6);
                table.Add(BookmarkStart.DecryptString("", stringKey), 7);
                table.Add(BookmarkStart.DecryptString("", stringKey), 8);
                table.Add(BookmarkStart.DecryptString("", stringKey), 9);
                table.Add(BookmarkStart.DecryptString("", stringKey), 10);
                table.Add(BookmarkStart.DecryptString("", stringKey), 11);
                table.Add(BookmarkStart.DecryptString("", stringKey), 12);
                table.Add(BookmarkStart.DecryptString("", stringKey), 13);
                table.Add(BookmarkStart.DecryptString("", stringKey), 14);
                table.Add(BookmarkStart.DecryptString("", stringKey), 15);
                table.Add(BookmarkStart.DecryptString("", stringKey), 16);
                LookupTables.ShapeStyleIndex = table;
            }
            int index;
            if (!LookupTables.ShapeStyleIndex.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                    // Unlike the fill path, the bytes from the host go into 4110 directly, so a
                    // null result is stored as null rather than skipped.
                    shape.SetPropertyValue(4110, host.GetImageBytes(value));
                    break;
                case 2:
                    shape.SetPropertyValue(454, value);
                    break;
                case 3:
                    shape.SetPropertyValue(470, ShapeEnumConverter.ParseStrokeJoinStyle(value));
                    break;
                case 4:
                    shape.SetPropertyValue(462, ShapeEnumConverter.ParseLineDashing(value));
                    break;
                case 5:
                    shape.SetPropertyValue(461, ShapeEnumConverter.ParseShapeLineStyle(value));
                    break;
                case 6:
                    // Indexes 7 to 9 and 10 to 12 run the same three parsers for arrow type, width
                    // and length, writing to 464/466/467 and to 465/468/469 respectively.
                    shape.SetPropertyValue(471, ShapeEnumConverter.ParseStrokeEndCap(value));
                    break;
                case 7:
                    shape.SetPropertyValue(464, ShapeEnumConverter.ParseArrowType(value));
                    break;
                case 8:
                    shape.SetPropertyValue(466, ShapeEnumConverter.ParseStrokeArrowWidth(value));
                    break;
                case 9:
                    shape.SetPropertyValue(467, ShapeEnumConverter.ParseStrokeArrowLength(value));
                    break;
                case 10:
                    shape.SetPropertyValue(465, ShapeEnumConverter.ParseArrowType(value));
                    break;
                case 11:
                    shape.SetPropertyValue(468, ShapeEnumConverter.ParseStrokeArrowWidth(value));
                    break;
                case 12:
                    shape.SetPropertyValue(469, ShapeEnumConverter.ParseStrokeArrowLength(value));
                    break;
                case 13:
                    SetTextValue(shape, 449, value);
                    break;
                case 14:
                    shape.SetPropertyValue(450, ColorConverter2.ParseColor(value));
                    break;
                case 15:
                    shape.SetPropertyValue(452, ShapeEnumConverter.ParseLineFillType(value));
                    break;
                case 16:
                    // 459 is filled by a token helper rather than a plain text or enum parse.
                    SetTokenAttribute(shape, 459, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Maps picture attributes onto an image shape's property ids and can load image bytes into the
    /// shape's ImageData. Some cases update ImageData as well as the property bag, so the two stay
    /// in step.
    /// </summary>
    private static void ApplyPictureStyle(ShapeObject shape, IDocumentHost host)
    {
        int stringKey = 15;
        AttributeReader reader = host.GetDocumentState();
        while (reader.MoveToNextAttribute())
        {
            string value = reader.ReadValue();
            string name = reader.ReadName();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.PictureStyleIndex == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(16);
                table.Add(BookmarkStart.DecryptString("", stringKey), 0);
                table.Add(BookmarkStart.DecryptString("", stringKey), 1);
                table.Add(BookmarkStart.DecryptString("", stringKey), 2);
                table.Add(BookmarkStart.DecryptString("", stringKey), 3);
                table.Add(BookmarkStart.DecryptString("", stringKey), 4);
                table.Add(BookmarkStart.DecryptString("", stringKey), 5);
                table.Add(BookmarkStart.DecryptString("", stringKey), 6);
                table.Add(BookmarkStart.DecryptString("", stringKey), 7);
                table.Add(BookmarkStart.DecryptString("", stringKey), 8);
                table.Add(BookmarkStart.DecryptString("", stringKey), 9);
                table.Add(BookmarkStart.DecryptString("", stringKey), 10);
                table.Add(BookmarkStart.DecryptString("", stringKey), 11);
                table.Add(BookmarkStart.DecryptString("", stringKey), 12);
                table.Add(BookmarkStart.DecryptString("", stringKey), 13);
                table.Add(BookmarkStart.DecryptString("", stringKey), 14);
                table.Add(BookmarkStart.DecryptString("", stringKey), 15);
                LookupTables.PictureStyleIndex = table;
            }
            int index;
            if (!LookupTables.PictureStyleIndex.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                    // Indexes 0 and 1 take a reference; if the host treats it as linked, only the
                    // resolved link goes into 4104 and no bytes are loaded.
                    if (host.IsLinkedImage(value))
                    {
                        shape.SetPropertyValue(4104, host.ResolveLinkedImage(value));
                    }
                    else
                    {
                        byte[] imageBytes = host.GetImageBytes(value);
                        // Bytes are loaded only when present and non-empty, so an empty result
                        // keeps any image the shape already holds.
                        if (imageBytes != null && imageBytes.Length > 0)
                        {
                            shape.ImageData.LoadImageBytes(imageBytes);
                        }
                        // 4102 is set whether or not bytes were loaded, taking whatever ImageData
                        // currently holds.
                        shape.SetPropertyValue(4102, shape.ImageData.ImageBytes);
                    }
                    break;
                case 2:
                    // Index 2 always resolves as a link, with no linked-or-embedded test first.
                    shape.SetPropertyValue(4104, host.ResolveLinkedImage(value));
                    break;
                case 3:
                    shape.SetPropertyValue(4103, value);
                    break;
                case 4:
                    SetTextValue(shape, 256, value);
                    break;
                case 5:
                    SetTextValue(shape, 257, value);
                    break;
                case 6:
                    SetTextValue(shape, 258, value);
                    break;
                case 7:
                    SetTextValue(shape, 259, value);
                    break;
                case 8:
                    shape.SetPropertyValue(263, ColorConverter2.ParseColor(value));
                    break;
                case 9:
                    SetTextValue(shape, 264, value);
                    break;
                case 10:
                    SetTextValue(shape, 265, value);
                    break;
                case 11:
                    SetTextValue(shape, 266, value);
                    break;
                case 12:
                    // After the boolean is stored, a match with one literal also switches
                    // ImageData to Grayscale; other values leave the picture color unchanged.
                    SetBooleanAttribute(shape, 317, value);
                    if (value == BookmarkStart.DecryptString("", stringKey))
                    {
                        shape.ImageData.Color = PictureColor.Grayscale;
                    }
                    break;
                case 13:
                    SetBooleanAttribute(shape, 318, value);
                    // Same pattern as index 12 but for BlackAndWhite. If both attributes match,
                    // whichever comes later in the reader decides the final color.
                    if (value == BookmarkStart.DecryptString("", stringKey))
                    {
                        shape.ImageData.Color = PictureColor.BlackAndWhite;
                    }
                    break;
                case 14:
                    {
                        Color color = ColorConverter2.ParseColor(value);
                        // Packs the color as blue, green, red from high to low byte and adds
                        // 0x10000000. For R=0x12, G=0x34, B=0x56 this gives 0x563412 + 0x10000000
                        // = 0x10563412.
                        int colorValue = 268435456 + (color.B << 16) + (color.G << 8) + color.R;
                        shape.SetPropertyValue(268, colorValue);
                        break;
                    }
                case 15:
                    {
                        Color color = ColorConverter2.ParseColor(value);
                        // Same packing as index 14 without the added 0x10000000, so R=0x12,
                        // G=0x34, B=0x56 gives 0x563412.
                        int colorValue = (color.B << 16) + (color.G << 8) + color.R;
                        shape.SetPropertyValue(282, colorValue);
                        break;
                    }
            }
        }
    }
}
