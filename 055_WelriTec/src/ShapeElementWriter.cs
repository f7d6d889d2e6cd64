/*
 * Serializes a drawing shape's property list into one markup element, with attributes and child
 * elements, through a FormattedWriter. WriteShapeBody first picks an element name and an optional
 * shape-type id from the shape type. It then routes each property, by its id group, either to one
 * of several helper writers or into a local Hashtable of converted values. Next it resolves image
 * keys through the IValueStore and writes the start element and its attributes in a fixed order,
 * ahead of the helpers' child elements. The store also records which shape-type ids have had a
 * type definition written, and WriteShapeDetails separately writes wrap and lock elements from a
 * shape's properties.
 */
using System.Collections;
using System.Drawing;
using System.Text;

/// <summary>
/// Holds only static members; the private constructor below keeps it from being instantiated.
/// </summary>
internal class ShapeElementWriter {
    /// <summary>
    /// Arc size returned by GetArcSize when the shape has no property 327.
    /// </summary>
    private const int DefaultArcSize = 10923;

    private ShapeElementWriter() {
    }

    /// <summary>
    /// Passes isNested as false, so the top-level-only output is included: the style attribute,
    /// line attributes, property 826 and the protection writer's output.
    /// </summary>
    internal static void WriteShape(DrawingShape shape, FormattedWriter writer, IValueStore store) {
        WriteShapeBody(shape, false, writer, store);
    }

    /// <summary>
    /// The order of steps matters: every helper receives all of its properties in the loop before
    /// any of them writes. All attribute writes come before the first child element. On the
    /// early-return path only a short start element is written.
    /// </summary>
    internal static void WriteShapeBody(DrawingShape shape, bool isNested, FormattedWriter writer, IValueStore store) {
        string elementName = WelriTec.BookmarkStart.b("", 4);
        string shapeTypeId = null;
        bool needsShapeType = false;
        // OleObject and unlisted types get a formatted shapeTypeId and need a type definition,
        // while the listed primitive types only change the element name and leave shapeTypeId
        // null.
        WelriTec.Fields.Shape.ShapeType shapeType = shape.GetShapeType();
        switch (shapeType) {
        case WelriTec.Fields.Shape.ShapeType.OleObject:
            shapeTypeId = string.Format(WelriTec.BookmarkStart.b("", 4), 75);
            needsShapeType = true;
            break;
        case WelriTec.Fields.Shape.ShapeType.Group:
            elementName = WelriTec.BookmarkStart.b("", 4);
            break;
        case WelriTec.Fields.Shape.ShapeType.NonPrimitive:
            elementName = WelriTec.BookmarkStart.b("", 4);
            break;
        case WelriTec.Fields.Shape.ShapeType.Rectangle:
            elementName = WelriTec.BookmarkStart.b("", 4);
            break;
        case WelriTec.Fields.Shape.ShapeType.RoundRectangle:
            elementName = WelriTec.BookmarkStart.b("", 4);
            break;
        case WelriTec.Fields.Shape.ShapeType.Ellipse:
            elementName = WelriTec.BookmarkStart.b("", 4);
            break;
        case WelriTec.Fields.Shape.ShapeType.Line:
            elementName = WelriTec.BookmarkStart.b("", 4);
            break;
        default:
            // The numeric shape type is formatted into the id, so each distinct type gets its own
            // id, and that id is the key checked against store.Entries() below.
            shapeTypeId = string.Format(WelriTec.BookmarkStart.b("", 4), (int)shape.GetShapeType());
            needsShapeType = true;
            break;
        }
        // A nested shape overrides whatever element name the switch chose.
        if (isNested) {
            elementName = WelriTec.BookmarkStart.b("", 4);
        }

        // Each helper collects its own properties during the loop and writes later, all through
        // the same writer; fill, line, path and position also get the store.
        FillWriter fill = new FillWriter(shape, writer, store);
        LineFormatWriter line = new LineFormatWriter(writer, store);
        ShapePathWriter path = new ShapePathWriter(shape, writer, store);
        ShapeAlignmentWriter alignment = new ShapeAlignmentWriter(writer);
        ThreeDWriter threeD = new ThreeDWriter(writer);
        ShapeTextBoxWriter textBox = new ShapeTextBoxWriter(shape, writer);
        ShapeWriter2 geoText = new ShapeWriter2(writer);
        RtfPropertyWriter protection = new RtfPropertyWriter(writer);
        ShapePositionWriter position = new ShapePositionWriter(store, writer);
        CalloutWriter callout = new CalloutWriter(writer);
        ExtendedPropertyWriter extended = new ExtendedPropertyWriter(writer);
        // Stay null unless properties 777 or 778 are present, and are written further down only
        // when set.
        string primaryText = null;
        string secondaryText = null;
        // Converted values keyed by property id; the Hashtable indexer returns null for a missing
        // key, and every later lookup relies on that to mean "absent".
        Hashtable values = new Hashtable();
        ShapePropertyList properties = shape.GetProperties();

        for (int index = 0; index < properties.Count; index++) {
            int propertyId = properties.GetKey(index);
            object propertyValue = properties.GetByIndex(index);
            // Clearing the low six bits gives the group base, a multiple of 64: 507 & -64 is 448,
            // and 135 & -64 is 128. Group 128 has no case, so id 135 falls through to the per-id
            // switch below.
            int group = propertyId & -64;
            switch (group) {
            // Each matched group ends with continue, skipping the per-id switch. Groups without a
            // case (for example 768, 896, 1920 or 4096) fall through to it.
            case 64:
                protection.SetProperty(propertyId, propertyValue);
                continue;
            case 192:
                geoText.SetProperty(propertyId, propertyValue);
                continue;
            case 256:
                path.SetProperty(propertyId, propertyValue);
                continue;
            case 320:
                textBox.SetProperty(propertyId, propertyValue);
                continue;
            case 384:
                fill.SetProperty(propertyId, propertyValue);
                continue;
            case 448:
                // Id 507 lies in the 448–511 range but goes to the text box writer instead of the
                // line writer.
                if (propertyId != 507) {
                    line.SetProperty(propertyId, propertyValue);
                } else {
                    textBox.SetProperty(propertyId, propertyValue);
                }
                continue;
            case 512:
                alignment.SetProperty(propertyId, propertyValue);
                continue;
            // Both groups go to the 3-D writer, covering ids 640 through 767.
            case 640:
            case 704:
                threeD.SetProperty(propertyId, propertyValue);
                continue;
            case 832:
                callout.SetProperty(propertyId, propertyValue);
                continue;
            case 1280:
                position.SetProperty(propertyId, propertyValue);
                continue;
            }

            // Handles ids whose group has no helper, mostly by converting them to strings for the
            // attribute writes later in this method.
            switch (propertyId) {
            case 133:
                values[propertyId] = EnumConverter.Convert((WelriTec.TextBoxWrapMode)propertyValue);
                break;
            case 135:
                values[propertyId] = EnumConverter.Convert((WelriTec.Fields.Shape.TextBoxAnchor)propertyValue);
                break;
            // Stored only when true; a false value leaves the key absent, the same as if it had
            // never been set.
            case 190:
                if ((bool)propertyValue) {
                    values[propertyId] = WelriTec.BookmarkStart.b("", 4);
                }
                break;
            case 771:
                values[propertyId] = EnumConverter.Convert((WelriTec.Fields.Shape.ConnectorType)propertyValue);
                break;
            case 772:
            case 773:
            case 774:
                values[propertyId] = EnumConverter.Convert((WelriTec.Fields.Shape.BWMode)propertyValue);
                break;
            case 777:
                primaryText = NumberFormatter.FormatInteger((int)propertyValue);
                break;
            case 778:
                secondaryText = NumberFormatter.FormatInteger((int)propertyValue);
                break;
            // Id 828 is in group 768, which the first switch does not handle, so it reaches the
            // protection writer here.
            case 828:
                protection.SetProperty(propertyId, propertyValue);
                break;
            // Converted from EMU and stored unformatted; the style block formats them later with
            // the shape's group-child flag.
            case 900:
            case 901:
            case 902:
            case 903:
                values[propertyId] = UnitConverter.FromEmu((int)propertyValue);
                break;
            // For these alignment and position ids the listed value (Left, Column, the enum
            // default, Paragraph) is not stored, so the later lookup for that id yields null.
            case 911:
                WelriTec.Fields.Shape.HorizontalAlignment horizontalAlignment = (WelriTec.Fields.Shape.HorizontalAlignment)propertyValue;
                if (horizontalAlignment != WelriTec.Fields.Shape.HorizontalAlignment.Left) {
                    values[propertyId] = PositionConverter.Convert(horizontalAlignment);
                }
                break;
            case 912:
                WelriTec.Fields.Shape.RelativeHorizontalPosition horizontalPosition = (WelriTec.Fields.Shape.RelativeHorizontalPosition)propertyValue;
                if (horizontalPosition != WelriTec.Fields.Shape.RelativeHorizontalPosition.Column) {
                    values[propertyId] = PositionConverter.Convert(horizontalPosition);
                }
                break;
            case 913:
                WelriTec.Fields.Shape.VerticalAlignment verticalAlignment = (WelriTec.Fields.Shape.VerticalAlignment)propertyValue;
                if (verticalAlignment != default(WelriTec.Fields.Shape.VerticalAlignment)) {
                    values[propertyId] = PositionConverter.Convert(verticalAlignment);
                }
                break;
            case 914:
                WelriTec.Fields.Shape.RelativeVerticalPosition verticalPosition = (WelriTec.Fields.Shape.RelativeVerticalPosition)propertyValue;
                if (verticalPosition != WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph) {
                    values[propertyId] = PositionConverter.Convert(verticalPosition);
                }
                break;
            case 916:
                WelriTec.ShapeHorizontalAlignment shapeAlignment = (WelriTec.ShapeHorizontalAlignment)propertyValue;
                if (shapeAlignment != WelriTec.ShapeHorizontalAlignment.Left) {
                    values[propertyId] = EnumConverter.Convert(shapeAlignment);
                }
                break;
            // Group 1920 has no case above, so these ids are routed one by one to the
            // extended-property writer.
            case 1921:
            case 1922:
            case 1923:
            case 1924:
            case 1925:
            case 1926:
            case 1927:
            case 1928:
            case 1980:
            case 1981:
            case 1982:
            case 1983:
                extended.SetProperty(propertyId, propertyValue);
                break;
            // These scaled values reach the style string only when the store is empty.
            case 1984:
            case 1985:
            case 1986:
            case 1987:
                values[propertyId] = NumberFormatter.FormatScaled((int)propertyValue);
                break;
            case 1988:
                values[propertyId] = PositionConverter.Convert((WelriTec.Fields.Shape.RelativeWidth)propertyValue);
                break;
            case 1989:
                values[propertyId] = PositionConverter.Convert((WelriTec.Fields.Shape.RelativeHeight)propertyValue);
                break;
            // Stored as a string; the style block reads it back with a string cast.
            case 4096:
                values[propertyId] = EnumConverter.Convert((WelriTec.Core.DataStreamParser.Escher.FlipOrientation)propertyValue);
                break;
            // Ids 4102–4111 sit in group 4096, which has no helper case, so path, line and fill
            // properties from that range are routed individually.
            case 4102:
            case 4103:
            case 4104:
                path.SetProperty(propertyId, propertyValue);
                break;
            case 4110:
                line.SetProperty(propertyId, propertyValue);
                break;
            case 4111:
                fill.SetProperty(propertyId, propertyValue);
                break;
            // The cast checks that each coordinate is an int, which WritePoint casts back to when
            // it builds a Point.
            case 4125:
            case 4126:
            case 4127:
            case 4128:
                values[propertyId] = (int)propertyValue;
                break;
            // Everything else is kept as is; this is how values such as 896, 897, 952, 4106–4109
            // and 4147–4149 get into the table.
            default:
                values[propertyId] = propertyValue;
                break;
            }
        }

        // When the store is not empty and 952 holds true, only a start element with three optional
        // attributes is written and the method returns. Nothing else runs: no type definition,
        // helper output or child elements. The link name prefers 922 and otherwise converts 920.
        if (!store.IsEmpty() && values[952] != null && (bool)values[952]) {
            string linkName;
            if (values[922] != null) {
                linkName = values[922] as string;
            } else {
                linkName = EnumConverter.Convert(values[920]);
            }
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", 4));
            writer.WriteOptionalAttribute(WelriTec.BookmarkStart.b("", 4), linkName);
            writer.WriteOptionalAttribute(WelriTec.BookmarkStart.b("", 4), values[919] as string);
            writer.WriteOptionalAttribute(WelriTec.BookmarkStart.b("", 4), values[910] as string);
            return;
        }

        // The id is added before the definition is written, so a second shape of the same type in
        // the same store skips it. The id is recorded even when the definition turns out empty and
        // nothing is written.
        if (needsShapeType && !store.Entries().Contains(shapeTypeId)) {
            store.Entries().Add(shapeTypeId);
            string typeDefinition = ShapeFactory.GetTypeDefinition(shape.GetShapeType());
            if (ArgumentChecker.HasText(typeDefinition)) {
                writer.WriteRaw(WelriTec.BookmarkStart.b("", 4));
                writer.WriteRaw(typeDefinition);
                writer.WriteRaw(WelriTec.BookmarkStart.b("", 4));
            }
        }

        // Image keys are swapped for the store's values. A path with an image key also takes a
        // secondary key from the source key when the two differ, and a path with only a source key
        // gets its image key from that source.
        if (path.GetImageKey() != null) {
            path.SetImageKey(store.Get(path.GetImageKey()));
            if (ArgumentChecker.HasText(path.GetSourceKey()) && path.GetSourceKey() != path.GetSecondaryKey()) {
                path.SetSecondaryKey(store.Get(path.GetSourceKey()));
            }
        } else if (ArgumentChecker.HasText(path.GetSourceKey())) {
            path.SetImageKey(store.Get(path.GetSourceKey()));
        }
        if (fill.GetImageKey() != null) {
            fill.SetImageKey(store.Get(fill.GetImageKey()));
        }
        if (line.GetImageKey() != null) {
            line.SetImageKey(store.Get(line.GetImageKey()));
        }

        // The attributes that follow depend on their order, and all of them precede the first
        // child element written by fill.WriteElement.
        writer.WriteStartElement(elementName);
        // A custom shape writes its name (896) if it has one, gets a default line style when none
        // was set, and takes 4127/4128 from the shape's coordinate size when they are missing.
        // WritePoint for that pair then has both values.
        if (shape.GetShapeType() == WelriTec.Fields.Shape.ShapeType.CustomShape) {
            string shapeName = (string)values[896];
            if (ArgumentChecker.HasText(shapeName)) {
                writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), shapeName);
            }
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), ObjectConverter.ToAttribute(shape));
            if (line.GetStyle() == null) {
                line.SetStyle(WelriTec.BookmarkStart.b("", 4));
            }
            if (values[4127] == null) {
                values[4127] = shape.GetCoordWidth();
            }
            if (values[4128] == null) {
                values[4128] = shape.GetCoordHeight();
            }
        } else if (!ArgumentChecker.HasText((string)values[896])) {
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), ObjectConverter.ToAttribute(shape));
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), shapeTypeId);
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), position.GetWrapValue());
        } else {
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[896]);
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), ObjectConverter.ToAttribute(shape));
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), shapeTypeId);
        }

        // Simple inline shapes write only property 897, and all others write 898, 4120, 909 and
        // then 897.
        if (shape.IsInline() && shape.IsSimpleInline()) {
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[897]);
        } else {
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[898]);
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[4120]);
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[909]);
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[897]);
        }

        // Only top-level shapes get the style attribute. It is built as name/value pairs in
        // ShapeAttributes and written as one formatted string.
        if (!isNested) {
            ShapeAttributes style = new ShapeAttributes();
            if (!shape.IsInline()) {
                style.Add(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4));
            }
            string prefix = "";
            // Group children get a prefix on the left/top names, and every Format call receives
            // IsGroupChild so their values are formatted differently from other shapes.
            if (shape.IsGroupChild()) {
                prefix = WelriTec.BookmarkStart.b("", 4);
            }
            // Lines skip position and size here, because their endpoints are written as the two
            // point attributes further down.
            if (shape.GetShapeType() != WelriTec.Fields.Shape.ShapeType.Line) {
                if (!shape.IsInline()) {
                    // Group children always write left and top, while other floating shapes write
                    // each only when it is non-zero. A floating, non-child shape at left 0 and top
                    // 15 writes only top.
                    if (shape.IsGroupChild() || shape.GetLeft() != 0d) {
                        style.Add(prefix + WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(shape.GetLeft(), shape.IsGroupChild()));
                    }
                    if (shape.IsGroupChild() || shape.GetTop() != 0d) {
                        style.Add(prefix + WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(shape.GetTop(), shape.IsGroupChild()));
                    }
                }
                style.Add(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(shape.GetWidth(), shape.IsGroupChild()));
                style.Add(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(shape.GetHeight(), shape.IsGroupChild()));
            }
            // Rotation (property 4) is added only when present and non-zero.
            object rotationValue = values[4];
            if (rotationValue != null) {
                int rotation = (int)rotationValue;
                if (rotation != 0) {
                    style.Add(WelriTec.BookmarkStart.b("", 4), ObjectConverter.FormatRotation(rotation));
                }
            }
            if (ArgumentChecker.HasText((string)values[4096])) {
                style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[4096]);
            }
            // Z-order is added only for floating group children.
            if (shape.IsGroupChild() && !shape.IsInline()) {
                style.AddNumber(WelriTec.BookmarkStart.b("", 4), (double)shape.GetZOrder());
            }
            if (values[958] != null) {
                style.Add(WelriTec.BookmarkStart.b("", 4), (bool)values[958] ? WelriTec.BookmarkStart.b("", 4) : WelriTec.BookmarkStart.b("", 4));
            }
            if (values[953] != null) {
                style.Add(WelriTec.BookmarkStart.b("", 4), (bool)values[953] ? "" : WelriTec.BookmarkStart.b("", 4));
            }
            style.Add(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(values[900], shape.IsGroupChild()));
            style.Add(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(values[901], shape.IsGroupChild()));
            style.Add(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(values[902], shape.IsGroupChild()));
            style.Add(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(values[903], shape.IsGroupChild()));
            style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[911]);
            style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[912]);
            style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[913]);
            style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[914]);
            // Only when the store is empty.
            if (store.IsEmpty()) {
                style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[1986]);
                style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[1987]);
                style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[1984]);
                style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[1985]);
                style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[1988]);
                style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[1989]);
            }
            style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[133]);
            style.Add(WelriTec.BookmarkStart.b("", 4), (string)values[135]);
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(style));
        }

        // Property 780 is stored as raw bytes and decoded as UTF-8 before it is written.
        if (values[780] != null) {
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), Encoding.UTF8.GetString((byte[])values[780]));
        }
        writer.WriteAnyValue(WelriTec.BookmarkStart.b("", 4), values[4147]);
        writer.WriteAnyValue(WelriTec.BookmarkStart.b("", 4), values[4148]);
        writer.WriteAnyValue(WelriTec.BookmarkStart.b("", 4), values[4149]);
        writer.WriteAnyValue(WelriTec.BookmarkStart.b("", 4), values[772]);
        writer.WriteAnyValue(WelriTec.BookmarkStart.b("", 4), values[773]);
        writer.WriteAnyValue(WelriTec.BookmarkStart.b("", 4), values[774]);
        if (!isNested) {
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[826]);
        }
        // For inline shapes the four edges 4106–4109 are also written as attributes here, besides
        // the child elements from WriteBorder at the end.
        if (shape.IsInline() && shape.HasMarker()) {
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", 4), "");
        }
        if (shape.IsInline()) {
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format((BorderEdge)values[4106]));
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format((BorderEdge)values[4107]));
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format((BorderEdge)values[4108]));
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format((BorderEdge)values[4109]));
        }

        // A line's endpoints are (left, top) and (left + width, top + height): left 10, top 20,
        // width 100 and height 0 give (10,20) and (110,20).
        WelriTec.Fields.Shape.ShapeType outlineType = shape.GetShapeType();
        if (outlineType == WelriTec.Fields.Shape.ShapeType.RoundRectangle) {
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), ObjectConverter.FormatFixed(GetArcSize(shape)));
        } else if (outlineType == WelriTec.Fields.Shape.ShapeType.Line) {
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(shape.GetLeft(), shape.GetTop(), shape.IsGroupChild()));
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(shape.GetLeft() + shape.GetWidth(), shape.GetTop() + shape.GetHeight(), shape.IsGroupChild()));
        }
        // Each pair is written only when both of its coordinates are present.
        WritePoint(writer, values, 4125, 4126, WelriTec.BookmarkStart.b("", 4));
        WritePoint(writer, values, 4127, 4128, WelriTec.BookmarkStart.b("", 4));
        writer.WriteIfDifferent(WelriTec.BookmarkStart.b("", 4), values[944], true);
        writer.WriteIfDifferent(WelriTec.BookmarkStart.b("", 4), values[950], true);
        if (shape.GetShapeType() == WelriTec.Fields.Shape.ShapeType.CustomShape) {
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4));
        }
        if (primaryText != null) {
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), primaryText);
        }
        if (secondaryText != null) {
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), secondaryText);
        }

        writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[771]);
        // The text box writer adds its own attributes and then its inset attributes at this point
        // in the attribute sequence.
        textBox.WriteAttributes();
        textBox.WriteInsetAttributes();
        writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[827]);
        writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[956]);
        writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[915]);
        writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[916]);
        writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[946]);
        writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[947]);
        writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[948]);
        writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), values[945]);
        // Property 899 must be a PathPoint array or absent; null and empty arrays write nothing.
        WriteWrapPolygon(writer, (PathPoint[])values[899]);
        // Fill attributes are always written, but line attributes only for top-level shapes. Line
        // child elements are still written for nested shapes.
        fill.WriteAttributes();
        if (!isNested) {
            line.WriteAttributes();
        }

        fill.WriteElement();
        line.WriteElement();
        path.WriteElement();
        alignment.WriteElement();
        threeD.WriteElement();
        // Text box content is written only for one element name, with geoText committed between
        // the content and the closing part.
        if (elementName == WelriTec.BookmarkStart.b("", 4)) {
            textBox.WriteElement();
            textBox.WriteContent();
            geoText.Commit();
            textBox.WriteClosing();
        }
        if (!isNested) {
            protection.Emit();
        }
        // A link child element with the shape's target and value is written only when a target
        // exists.
        if (shape.GetLinkTarget() != null) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", 4));
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), shape.GetLinkTarget());
            writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 4), shape.GetLinkValue());
            writer.WriteEndElement();
        }
        extended.WriteElement();
        position.WriteElement();
        callout.WriteElement();
        // Each edge becomes a child element only when it holds a BorderEdge whose style is not
        // None.
        WriteBorder(WelriTec.BookmarkStart.b("", 4), values[4106], writer);
        WriteBorder(WelriTec.BookmarkStart.b("", 4), values[4107], writer);
        WriteBorder(WelriTec.BookmarkStart.b("", 4), values[4108], writer);
        WriteBorder(WelriTec.BookmarkStart.b("", 4), values[4109], writer);
    }

    /// <summary>
    /// Points are joined with spaces; null or empty arrays write nothing.
    /// </summary>
    private static void WriteWrapPolygon(FormattedWriter writer, PathPoint[] points) {
        if (points != null && points.Length > 0) {
            writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 4), ObjectConverter.Format(points, ' ', ' '));
        }
    }

    /// <summary>
    /// Needs both coordinates; if either is missing the attribute is skipped, and both must be
    /// boxed ints for the cast.
    /// </summary>
    private static void WritePoint(FormattedWriter writer, Hashtable values, int xKey, int yKey, string name) {
        object x = values[xKey];
        object y = values[yKey];
        if (x != null && y != null) {
            writer.WriteTypedValue(name, ObjectConverter.Format(new Point((int)x, (int)y)));
        }
    }

    /// <summary>
    /// The wrap type, origins and side are read only when property 4097 is present, and the lock
    /// element is handled independently of that check. The wrap side falls back to an empty string
    /// when property 4098 is absent.
    /// </summary>
    internal static void WriteShapeDetails(DrawingShape shape, FormattedWriter writer) {
        ShapePropertyList properties = shape.GetProperties();
        string wrapType;
        if (properties.Contains(4097)) {
            wrapType = EnumConverter.Convert(shape.GetWrapType());
        } else {
            wrapType = "";
        }
        if (shape.GetProperties().Contains(4097)) {
            string horizontal = PositionConverter.Convert(shape.GetHorizontalOrigin());
            // An origin that converts to this value is blanked, so it counts as absent in the
            // HasText checks below.
            if (horizontal == WelriTec.BookmarkStart.b("", 3)) {
                horizontal = "";
            }
            string vertical = PositionConverter.Convert(shape.GetVerticalOrigin());
            if (vertical == WelriTec.BookmarkStart.b("", 3)) {
                vertical = "";
            }
            string wrapSide;
            if (properties.Contains(4098)) {
                wrapSide = EnumConverter.Convert(shape.GetWrapSide());
            } else {
                wrapSide = "";
            }
            // Three cases write a wrap element: inline shapes when both origins match one value,
            // floating shapes with a wrap type (type and side), and floating shapes without one
            // but with an origin. Otherwise nothing is written.
            if (shape.IsInline()) {
                if (horizontal == WelriTec.BookmarkStart.b("", 3) && vertical == WelriTec.BookmarkStart.b("", 3)) {
                    writer.WriteStartElement(WelriTec.BookmarkStart.b("", 3));
                    writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 3), wrapType);
                    writer.WriteEndElement();
                }
            } else if (ArgumentChecker.HasText(wrapType)) {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", 3));
                writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 3), wrapType);
                writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 3), wrapSide);
                writer.WriteEndElement();
            } else if (ArgumentChecker.HasText(horizontal) || ArgumentChecker.HasText(vertical)) {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", 3));
                writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 3), wrapSide);
                // Only origins that pass IsKnownPosition are written; others are dropped even
                // though they triggered the element.
                if (IsKnownPosition(horizontal)) {
                    writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 3), horizontal);
                }
                if (IsKnownPosition(vertical)) {
                    writer.WriteTypedValue(WelriTec.BookmarkStart.b("", 3), vertical);
                }
                writer.WriteEndElement();
            }
        }
        // The lock element is written whether or not property 4097 exists.
        if (shape.IsLocked()) {
            writer.WriteElement(WelriTec.BookmarkStart.b("", 3));
        }
    }

    /// <summary>
    /// True only when the value equals one of three fixed strings.
    /// </summary>
    private static bool IsKnownPosition(string value) {
        return value == WelriTec.BookmarkStart.b("", 7)
            || value == WelriTec.BookmarkStart.b("", 7)
            || value == WelriTec.BookmarkStart.b("", 7);
    }

    /// <summary>
    /// Skips values that are not a BorderEdge and edges whose style is None. Otherwise it writes
    /// style, width and color attributes inside its own element.
    /// </summary>
    private static void WriteBorder(string name, object value, FormattedWriter writer) {
        if (!(value is BorderEdge)) {
            return;
        }
        BorderEdge edge = (BorderEdge)value;
        if (edge.GetStyle() == WelriTec.Documents.BorderStyle.None) {
            return;
        }
        writer.WriteStartElement(name);
        writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 11), EnumConverter.Convert(edge.GetStyle()));
        // Width is scaled by 8 before formatting: a width of 0.5 becomes 4 and 1.5 becomes 12.
        writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 11), NumberFormatter.FormatDouble(edge.GetWidth() * 8d));
        writer.WriteStringIfNotEmpty(WelriTec.BookmarkStart.b("", 11), ObjectConverter.ToAttribute((object)edge.GetColor(), false));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Divides the adjust value (327) by the shape's coordinate width and converts the ratio to
    /// fixed point. Adjust 5400 over width 21600 gives 0.25 for ToFixed. Because the division is in
    /// double, a width of 0 yields an infinite or NaN ratio, not an exception.
    /// </summary>
    private static int GetArcSize(DrawingShape shape) {
        object adjustValue = shape.GetProperty(327);
        if (adjustValue != null) {
            int adjust = (int)adjustValue;
            double ratio = (double)adjust / (double)shape.GetCoordWidth();
            return UnitConverter.ToFixed(ratio);
        }
        return DefaultArcSize;
    }
}
