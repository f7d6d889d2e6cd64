/*
 * Turns the attributes of the element the shape reader stands on into numbered properties of a
 * shape, with one method per group of attributes. Each method steps through attributes with
 * MoveToNextAttribute and skips any with a null name. It maps each name to a small integer through
 * a dictionary cached in a static LookupTables field, and a switch on that integer converts the
 * string value and stores it with SetProperty or a Write/Apply helper. Each dictionary is built
 * once, on the first named attribute a call meets, and every later call reuses it. The loops start
 * wherever the shared reader currently stands, so the order of calls on that reader matters.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Fields.Shape;

internal partial class ShapeSerializer
{
    /// <summary>
    /// Maps each known attribute to a fill property and notes whether the fill-type value named one
    /// of two gradient values. Only in that case does a second lookup of one specific attribute run
    /// after the loop, and it can replace the stored fill type.
    /// </summary>
    private static void WriteFillProperties(DrawingShape shape, DocumentContext context)
    {
        // The same key goes to every DecryptString call in this method, and each of the other
        // methods passes its own constant.
        int key = 4;
        ShapeXmlReader reader = context.GetReader();
        bool isGradient = false;
        // Starts false on every call, so an earlier element's gradient never carries over.
        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetAttributeValue();
            string name = reader.GetAttributeName();
            // Null-named attributes are skipped before the table is touched, so they never trigger
            // its construction.
            if (name == null)
            {
                continue;
            }
            // The table is built lazily on the first named attribute rather than at method entry,
            // so an element with no named attributes leaves it null. Capacity 22 matches the 22
            // entries, so the dictionary never grows. Dictionary.Add throws ArgumentException if
            // two decoded names are equal, and the field would then stay unset.
            if (LookupTables.FillAttributes == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(22);
                table.Add(BookmarkStart.DecryptString("", key), 0);
                table.Add(BookmarkStart.DecryptString("", key), 1);
                table.Add(BookmarkStart.DecryptString("", key), 2);
                table.Add(BookmarkStart.DecryptString("", key), 3);
                table.Add(BookmarkStart.DecryptString("", key), 4);
                table.Add(BookmarkStart.DecryptString("", key), 5);
                table.Add(BookmarkStart.DecryptString("", key), 6);
                table.Add(BookmarkStart.DecryptString("", key), 7);
                table.Add(BookmarkStart.DecryptString("", key), 8);
                table.Add(BookmarkStart.DecryptString("", key), 9);
                table.Add(BookmarkStart.DecryptString("", key), 10);
                table.Add(BookmarkStart.DecryptString("", key), 11);
                table.Add(BookmarkStart.DecryptString("", key), 12);
                table.Add(BookmarkStart.DecryptString("", key), 13);
                table.Add(BookmarkStart.DecryptString("", key), 14);
                table.Add(BookmarkStart.DecryptString("", key), 15);
                table.Add(BookmarkStart.DecryptString("", key), 16);
                table.Add(BookmarkStart.DecryptString("", key), 17);
                table.Add(BookmarkStart.DecryptString("", key), 18);
                table.Add(BookmarkStart.DecryptString("", key), 19);
                table.Add(BookmarkStart.DecryptString("", key), 20);
                table.Add(BookmarkStart.DecryptString("", key), 21);
                LookupTables.FillAttributes = table;
            }
            int index;
            // Names missing from the table are skipped without error.
            if (!LookupTables.FillAttributes.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                // Both attribute names load the referenced image through the context and convert
                // it with ToBlip before storing it under the single id 4111.
                case 0:
                case 1:
                    shape.SetProperty(4111, ImageDataConverter.ToBlip(context.LoadImageData(value)));
                    break;
                case 2:
                    shape.SetProperty(391, value);
                    break;
                case 3:
                    WriteOptionalText(shape, 386, value);
                    break;
                case 4:
                    shape.SetProperty(387, ColorConverter2.ToColor(value));
                    break;
                case 5:
                    WriteOptionalText(shape, 388, value);
                    break;
                case 6:
                    shape.SetProperty(405, ValueConverter.ToAspectType(value));
                    break;
                case 7:
                    // One attribute value feeds two property ids, and ApplyPairProperties decides
                    // how that value is split between them.
                    ApplyPairProperties(shape, 408, 409, value);
                    break;
                case 8:
                    ApplyPairProperties(shape, 410, 411, value);
                    break;
                case 10:
                    WriteBoolAttribute(shape, 441, value);
                    break;
                case 11:
                    WriteBoolAttribute(shape, 442, value);
                    break;
                case 12:
                    WriteOptionalText(shape, 395, value);
                    break;
                case 13:
                    shape.SetProperty(407, ParseEntries(value));
                    break;
                case 14:
                    ApplyPairProperties(shape, 397, 398, value);
                    break;
                case 16:
                    // Only an exact, case-sensitive ordinal match sets LinearSigma. Every other
                    // value, including an empty one, explicitly writes None rather than leaving
                    // property 412 unset.
                    if (value == BookmarkStart.DecryptString("", key))
                    {
                        shape.SetProperty(412, GradientType.LinearSigma);
                    }
                    else
                    {
                        shape.SetProperty(412, GradientType.None);
                    }
                    break;
                case 17:
                    WriteTextAttribute(shape, 396, value);
                    break;
                case 18:
                    // Property 384 is always written from the converter first, and the check below
                    // only decides whether the focus pass may later replace it.
                    shape.SetProperty(384, ValueConverter.ToFillType(value));
                    // Either of two decoded values marks the fill as a gradient, and once set the
                    // flag stays true for the rest of the call.
                    if (value == BookmarkStart.DecryptString("", key) || value == BookmarkStart.DecryptString("", key))
                    {
                        isGradient = true;
                    }
                    break;
                case 19:
                    WriteBoolAttribute(shape, 447, value);
                    break;
            }
        }
        // Without a gradient fill type, the focus attribute is never looked up and 384 keeps the
        // converter's value.
        if (!isGradient)
        {
            return;
        }
        // Runs after the attribute loop, so the FillType it stores replaces the one written by
        // case 18. The loop repeats while MoveToAttribute reports the named attribute, and a null
        // value goes straight back to that test.
        while (reader.MoveToAttribute(BookmarkStart.DecryptString("", key)))
        {
            string focusPosition = reader.GetAttribute(BookmarkStart.DecryptString("", key), "");
            if (focusPosition == null)
            {
                continue;
            }
            // One decoded value selects ShadeCenter and a second selects ShadeUnscale. Any other
            // value leaves the earlier fill type as it was.
            if (focusPosition == BookmarkStart.DecryptString("", key))
            {
                shape.SetProperty(384, FillType.ShadeCenter);
            }
            else if (focusPosition == BookmarkStart.DecryptString("", key))
            {
                shape.SetProperty(384, FillType.ShadeUnscale);
            }
        }
    }

    /// <summary>
    /// Follows the same lookup pattern as the fill method with its own cached table of 16 names,
    /// handing values to the join, dash, line, cap, arrow and line-fill converters. It keeps no
    /// state across attributes and makes no second pass.
    /// </summary>
    private static void WriteEffectProperties(DrawingShape shape, DocumentContext context)
    {
        int key = 7;
        ShapeXmlReader reader = context.GetReader();
        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetAttributeValue();
            string name = reader.GetAttributeName();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.StrokeAttributes == null)
            {
                // Capacity 16 equals the entry count, and the table is built and cached the same
                // way as in the fill method.
                Dictionary<string, int> table = new Dictionary<string, int>(16);
                table.Add(BookmarkStart.DecryptString("", key), 0);
                table.Add(BookmarkStart.DecryptString("", key), 1);
                table.Add(BookmarkStart.DecryptString("", key), 2);
                table.Add(BookmarkStart.DecryptString("", key), 3);
                table.Add(BookmarkStart.DecryptString("", key), 4);
                table.Add(BookmarkStart.DecryptString("", key), 5);
                table.Add(BookmarkStart.DecryptString("", key), 6);
                table.Add(BookmarkStart.DecryptString("", key), 7);
                table.Add(BookmarkStart.DecryptString("", key), 8);
                table.Add(BookmarkStart.DecryptString("", key), 9);
                table.Add(BookmarkStart.DecryptString("", key), 10);
                table.Add(BookmarkStart.DecryptString("", key), 11);
                table.Add(BookmarkStart.DecryptString("", key), 12);
                table.Add(BookmarkStart.DecryptString("", key), 13);
                table.Add(BookmarkStart.DecryptString("", key), 14);
                table.Add(BookmarkStart.DecryptString("", key), 15);
                LookupTables.StrokeAttributes = table;
            }
            int index;
            if (!LookupTables.StrokeAttributes.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                    // Stores the loaded image data itself under 4110, without the ToBlip
                    // conversion that the fill method applies.
                    shape.SetProperty(4110, context.LoadImageData(value));
                    break;
                case 2:
                    shape.SetProperty(454, value);
                    break;
                case 3:
                    shape.SetProperty(470, ValueConverter.ToJoinStyle(value));
                    break;
                case 4:
                    shape.SetProperty(462, ValueConverter.ToDashStyle(value));
                    break;
                case 5:
                    shape.SetProperty(461, ValueConverter.ToLineStyle(value));
                    break;
                case 6:
                    shape.SetProperty(471, ValueConverter.ToCapStyle(value));
                    break;
                // Cases 7–9 and 10–12 call the same three arrow converters, writing to 464, 466
                // and 467 and to 465, 468 and 469 respectively, so the two groups are set
                // independently.
                case 7:
                    shape.SetProperty(464, ValueConverter.ToArrowType(value));
                    break;
                case 8:
                    shape.SetProperty(466, ValueConverter.ToArrowWidth(value));
                    break;
                case 9:
                    shape.SetProperty(467, ValueConverter.ToArrowLength(value));
                    break;
                case 10:
                    shape.SetProperty(465, ValueConverter.ToArrowType(value));
                    break;
                case 11:
                    shape.SetProperty(468, ValueConverter.ToArrowWidth(value));
                    break;
                case 12:
                    shape.SetProperty(469, ValueConverter.ToArrowLength(value));
                    break;
                case 13:
                    WriteOptionalText(shape, 449, value);
                    break;
                case 14:
                    shape.SetProperty(450, ColorConverter2.ToColor(value));
                    break;
                case 15:
                    shape.SetProperty(452, ValueConverter.ToLineFillType(value));
                    break;
            }
        }
    }

    /// <summary>
    /// Takes a DocumentShape rather than a DrawingShape but runs the same loop over a 16-entry
    /// cached table. Its image attributes branch on whether the context knows a reference, and two
    /// color attributes are packed into integers instead of stored as Color values.
    /// </summary>
    private static void WriteColorProperties(DocumentShape shape, DocumentContext context)
    {
        int key = 14;
        ShapeXmlReader reader = context.GetReader();
        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetAttributeValue();
            string name = reader.GetAttributeName();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.ImageDataAttributes == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(16);
                table.Add(BookmarkStart.DecryptString("", key), 0);
                table.Add(BookmarkStart.DecryptString("", key), 1);
                table.Add(BookmarkStart.DecryptString("", key), 2);
                table.Add(BookmarkStart.DecryptString("", key), 3);
                table.Add(BookmarkStart.DecryptString("", key), 4);
                table.Add(BookmarkStart.DecryptString("", key), 5);
                table.Add(BookmarkStart.DecryptString("", key), 6);
                table.Add(BookmarkStart.DecryptString("", key), 7);
                table.Add(BookmarkStart.DecryptString("", key), 8);
                table.Add(BookmarkStart.DecryptString("", key), 9);
                table.Add(BookmarkStart.DecryptString("", key), 10);
                table.Add(BookmarkStart.DecryptString("", key), 11);
                table.Add(BookmarkStart.DecryptString("", key), 12);
                table.Add(BookmarkStart.DecryptString("", key), 13);
                table.Add(BookmarkStart.DecryptString("", key), 14);
                table.Add(BookmarkStart.DecryptString("", key), 15);
                LookupTables.ImageDataAttributes = table;
            }
            int index;
            if (!LookupTables.ImageDataAttributes.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                    // When the value is not a known reference, the loaded bytes go into the
                    // shape's text body. Otherwise only the resolved reference is stored under
                    // 4104 and no image is loaded.
                    if (!context.HasReference(value))
                    {
                        shape.GetTextBody().SetImageBytes(context.LoadImageData(value));
                    }
                    else
                    {
                        shape.SetProperty(4104, context.ResolveReference(value));
                    }
                    break;
                case 2:
                    // Unlike cases 0 and 1, this name always resolves through the context with no
                    // HasReference check first.
                    shape.SetProperty(4104, context.ResolveReference(value));
                    break;
                case 3:
                    shape.SetProperty(4103, value);
                    break;
                case 4:
                    WriteOptionalText(shape, 256, value);
                    break;
                case 5:
                    WriteOptionalText(shape, 257, value);
                    break;
                case 6:
                    WriteOptionalText(shape, 258, value);
                    break;
                case 7:
                    WriteOptionalText(shape, 259, value);
                    break;
                case 8:
                    // Stored as a Color, unlike cases 14 and 15 below, which store packed
                    // integers.
                    shape.SetProperty(263, ColorConverter2.ToColor(value));
                    break;
                case 9:
                    WriteOptionalText(shape, 264, value);
                    break;
                case 10:
                    WriteOptionalText(shape, 265, value);
                    break;
                case 11:
                    WriteOptionalText(shape, 266, value);
                    break;
                case 12:
                    WriteBoolAttribute(shape, 317, value);
                    break;
                case 13:
                    WriteBoolAttribute(shape, 318, value);
                    break;
                case 14:
                    {
                        Color color = ColorConverter2.ToColor(value);
                        // Packs blue into bits 16–23, green into 8–15 and red into 0–7, then adds
                        // 268435456 (0x10000000, bit 28). For example, R=0x12, G=0x34, B=0x56
                        // gives 0x563412 = 5649426, and the stored result is 274084882
                        // (0x10563412).
                        int colorValue = 268435456 + (color.B << 16) + (color.G << 8) + color.R;
                        shape.SetProperty(268, colorValue);
                        break;
                    }
                case 15:
                    {
                        Color color = ColorConverter2.ToColor(value);
                        // Uses the same byte order as case 14 but without bit 28, so the same
                        // example color stores 5649426. Each component is at most 255, so the sum
                        // stays below 0x01000000 and cannot overflow an int.
                        int colorValue = (color.B << 16) + (color.G << 8) + color.R;
                        shape.SetProperty(282, colorValue);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Receives the reader directly instead of fetching it from a context, so the caller chooses
    /// which reader it walks and from what position. Its cached table holds 10 names.
    /// </summary>
    private static void WriteLineProperties(DrawingShape shape, ShapeXmlReader reader)
    {
        int key = 10;
        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetAttributeValue();
            string name = reader.GetAttributeName();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.ShadowAttributes == null)
            {
                // Capacity 10 equals the entry count, and the table is cached on first use like
                // the others.
                Dictionary<string, int> table = new Dictionary<string, int>(10);
                table.Add(BookmarkStart.DecryptString("", key), 0);
                table.Add(BookmarkStart.DecryptString("", key), 1);
                table.Add(BookmarkStart.DecryptString("", key), 2);
                table.Add(BookmarkStart.DecryptString("", key), 3);
                table.Add(BookmarkStart.DecryptString("", key), 4);
                table.Add(BookmarkStart.DecryptString("", key), 5);
                table.Add(BookmarkStart.DecryptString("", key), 6);
                table.Add(BookmarkStart.DecryptString("", key), 7);
                table.Add(BookmarkStart.DecryptString("", key), 8);
                table.Add(BookmarkStart.DecryptString("", key), 9);
                LookupTables.ShadowAttributes = table;
            }
            int index;
            if (!LookupTables.ShadowAttributes.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    WriteBoolAttribute(shape, 574, value);
                    break;
                case 1:
                    shape.SetProperty(512, ValueConverter.ToShadowType(value));
                    break;
                case 2:
                    shape.SetProperty(513, ColorConverter2.ToColor(value));
                    break;
                case 3:
                    shape.SetProperty(514, ColorConverter2.ToColor(value));
                    break;
                case 4:
                    WriteOptionalText(shape, 516, value);
                    break;
                case 5:
                    // Cases 5 through 7 each split one value into two property ids. Case 5 uses
                    // ApplyPairProperties and cases 6 and 7 use ApplyPairProperties2, a different
                    // helper.
                    ApplyPairProperties(shape, 528, 529, value);
                    break;
                case 6:
                    ApplyPairProperties2(shape, 517, 518, value);
                    break;
                case 7:
                    ApplyPairProperties2(shape, 519, 520, value);
                    break;
                case 8:
                    // The whole value goes to ApplyNumberedProperties without any property id, so
                    // that helper chooses which ids it writes.
                    ApplyNumberedProperties(shape, value);
                    break;
                case 9:
                    // Writes a second boolean, 575, from a separate name, alongside 574 written in
                    // case 0.
                    WriteBoolAttribute(shape, 575, value);
                    break;
            }
        }
    }
}
