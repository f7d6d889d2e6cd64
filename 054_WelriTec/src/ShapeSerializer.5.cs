/*
 * Serializes one shape into the writer's markup. WriteShapeContent reads every entry of the
 * shape's ShapePr attribute set and routes each key either to one of eleven helper objects or into
 * a local Hashtable. It then writes the element's attributes, its style string and its nested
 * parts in a fixed order, and finally asks each helper to emit what it gathered. The
 * IPicturePartContext is state shared across calls: its Parts list keeps each custom shape-type
 * definition to a single appearance, AddImage and ResolveName turn image bytes and names into
 * references, and Source supplies linked text boxes and shapes by id. WriteShapeLayout separately
 * writes wrapping and anchor data, while the private helpers format points, coordinate lists,
 * borders and the rounded-rectangle arc size.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Fields.Shape;

internal class ShapeSerializer {
    /// <summary>
    /// Private, so the class is used only through its static methods.
    /// </summary>
    private ShapeSerializer() {
    }
    /// <summary>
    /// Serializes a shape that is not a child. Passing isChild as false lets the style string, key
    /// 826, the main shape-writer properties and the bookmark commit be written.
    /// </summary>
    internal static void WriteShapeWithDefaults(WelriTec.Fields.Shape.ShapeBase shape, Utf8RtfWriter writer, IPicturePartContext context) {
        WriteShapeContent(shape, false, writer, context);
    }
    /// <summary>
    /// Every attribute is collected before anything is written, because later output depends on
    /// values gathered from any key. For example, images are registered with the context before the
    /// element opens, so their reference names are ready. isChild forces the child element name and
    /// suppresses the style attribute, key 826, the main shape-writer properties and the bookmark
    /// commit.
    /// </summary>
    internal static void WriteShapeContent(WelriTec.Fields.Shape.ShapeBase shape, bool isChild, Utf8RtfWriter writer, IPicturePartContext context) {
        int stringKey = 17;
        string elementName = BookmarkStart.b("", stringKey);
        string shapeTypeId = null;
        bool customType = false;
        // Picks the element name and, for types without a dedicated element, a type id. OleObject
        // puts the fixed number 75 into the id, while every unlisted type formats its own numeric
        // ShapeType value. Both of these set customType, so a definition may be emitted later.
        switch (shape.ShapeType) {
            case WelriTec.Fields.Shape.ShapeType.OleObject:
            shapeTypeId = string.Format(BookmarkStart.b("", stringKey), 75);
            customType = true;
            break;
            case WelriTec.Fields.Shape.ShapeType.Group:
            elementName = BookmarkStart.b("", stringKey);
            break;
            case WelriTec.Fields.Shape.ShapeType.NonPrimitive:
            elementName = BookmarkStart.b("", stringKey);
            break;
            case WelriTec.Fields.Shape.ShapeType.Rectangle:
            elementName = BookmarkStart.b("", stringKey);
            break;
            case WelriTec.Fields.Shape.ShapeType.RoundRectangle:
            elementName = BookmarkStart.b("", stringKey);
            break;
            case WelriTec.Fields.Shape.ShapeType.Ellipse:
            elementName = BookmarkStart.b("", stringKey);
            break;
            case WelriTec.Fields.Shape.ShapeType.Line:
            elementName = BookmarkStart.b("", stringKey);
            break;
            default:
            shapeTypeId = string.Format(BookmarkStart.b("", stringKey), (int)shape.ShapeType);
            customType = true;
            break;
        }
        // A child shape always uses the child element name, overriding whatever the switch chose.
        if (isChild) {
            elementName = BookmarkStart.b("", stringKey);
        }
        // Each helper keeps the keys routed to it during the loop and writes its output only when
        // its write, flush or commit method is called further down.
        ShapeOptionWriter fill = new ShapeOptionWriter(shape, writer, context);
        ShapeWriter2 shapeWriter = new ShapeWriter2(shape, writer, context);
        ShapeBookmarkWriter transform = new ShapeBookmarkWriter(shape, writer, context);
        PropertyWriter2 effects = new PropertyWriter2(writer);
        ShapeFill shadow = new ShapeFill(writer);
        ShapeSerializer2 textFormat = new ShapeSerializer2(shape, writer);
        ShapeProperties record = new ShapeProperties(writer);
        BookmarkEntryWriter bookmarkWriter = new BookmarkEntryWriter(writer);
        SectionWriter3 ink = new SectionWriter3(context, writer);
        CalloutWriter geometry = new CalloutWriter(writer.Writer);
        ShapeCallout textFrame = new ShapeCallout(writer);
        // Hold the formatted values of keys 777 and 778, which are written as separate attributes
        // rather than through the Hashtable.
        string adjustValue = null;
        string secondAdjustValue = null;
        // Receives every key that no helper claims. A missing key reads back as null, so the code
        // below tests for null before casting value types.
        Hashtable properties = new Hashtable();
        ShapeAttributes attributes = shape.ShapePr;
        for (int i = 0; i < attributes.Count; i++) {
            int key = attributes.GetKeyAt(i);
            object value = attributes.GetValueAt(i);
            // key & -64 clears the low six bits, grouping keys into blocks of 64: key 450 gives
            // 448 and goes to shapeWriter, and key 330 gives 320 and goes to textFormat. A matched
            // block ends the iteration with continue. Keys whose block is not listed fall through
            // to the exact-key switch below, such as 4 (block 0), 900 (block 896) or 4102 (block
            // 4096).
            switch (key & -64) {
                case 64:
                bookmarkWriter.SetAttribute(key, value);
                continue;
                case 192:
                record.SetAttribute(key, value);
                continue;
                case 256:
                transform.ApplyShapeProperty(key, value);
                continue;
                case 320:
                textFormat.ApplyOption(key, value);
                continue;
                case 384:
                fill.ApplyOption(key, value);
                continue;
                case 448:
                // Key 507 lies in the 448 block but is handed to textFormat, so it is singled out.
                if (key != 507) {
                    shapeWriter.ApplyAttribute(key, value);
                } else {
                    textFormat.ApplyOption(key, value);
                }
                continue;
                case 512:
                effects.SetProperty(key, value);
                continue;
                // Two adjacent blocks, covering keys 640 through 767, both go to shadow.
                case 640:
                case 704:
                shadow.ApplyOption(key, value);
                continue;
                case 832:
                geometry.ApplyProperty(key, value);
                continue;
                case 1280:
                ink.ApplySetting(key, value);
                continue;
            }
            // Keys reaching here are stored in properties, usually converted first to the strings
            // or numbers the output needs, or handed to a helper outside the block routing.
            switch (key) {
                case 133:
                properties[key] = ShapeEnumConverter.TextBoxWrapModeToName((TextBoxWrapMode)value);
                break;
                case 135:
                properties[key] = ShapeEnumConverter.TextBoxAnchorToName((TextBoxAnchor)value);
                break;
                case 190:
                // Stored only when true, so a false value leaves the key absent and it is later
                // read back as null.
                if ((bool)value) {
                    properties[key] = BookmarkStart.b("", stringKey);
                }
                break;
                case 771:
                properties[key] = ShapeEnumConverter.ConnectorTypeToName((ConnectorType)value);
                break;
                case 772:
                case 773:
                case 774:
                properties[key] = ShapeEnumConverter.BWModeToName((BWMode)value);
                break;
                case 777:
                adjustValue = ValueConverter2.FormatIntegerDefault((int)value);
                break;
                case 778:
                secondAdjustValue = ValueConverter2.FormatIntegerDefault((int)value);
                break;
                // Key 828 falls in block 768, which the mask switch does not route, so it is sent
                // to bookmarkWriter here.
                case 828:
                bookmarkWriter.SetAttribute(key, value);
                break;
                case 900:
                case 901:
                case 902:
                case 903:
                // Keys 900 to 903 are stored already converted from EMU to points.
                properties[key] = UnitConverter.EmuToPoints((int)value);
                break;
                case 911:
                // Each of these positioning keys is stored only when it differs from the enum
                // value checked (None, Column, None, Paragraph, Left). A key holding that value
                // therefore stays absent and reads back as null.
                if ((WelriTec.HorizontalPosition)value != WelriTec.HorizontalPosition.None) {
                    properties[key] = EnumStringMaps.NameFromHorizontalPosition((WelriTec.HorizontalPosition)value);
                }
                break;
                case 912:
                if ((WelriTec.Documents.HorizontalOrigin)value != WelriTec.Documents.HorizontalOrigin.Column) {
                    properties[key] = EnumStringMaps.NameFromHorizontalOrigin((WelriTec.Documents.HorizontalOrigin)value);
                }
                break;
                case 913:
                if ((WelriTec.VerticalPosition)value != WelriTec.VerticalPosition.None) {
                    properties[key] = EnumStringMaps.NameFromVerticalPosition((WelriTec.VerticalPosition)value);
                }
                break;
                case 914:
                if ((WelriTec.Documents.VerticalOrigin)value != WelriTec.Documents.VerticalOrigin.Paragraph) {
                    properties[key] = EnumStringMaps.NameFromVerticalOrigin((WelriTec.Documents.VerticalOrigin)value);
                }
                break;
                case 916:
                if ((WelriTec.ShapeHorizontalAlignment)value != WelriTec.ShapeHorizontalAlignment.Left) {
                    properties[key] = ShapeEnumConverter.ShapeHorizontalAlignmentToName((WelriTec.ShapeHorizontalAlignment)value);
                }
                break;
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
                // These text-frame keys are collected by textFrame and written when it is flushed
                // near the end.
                textFrame.SetValue(key, value);
                break;
                case 1984:
                case 1985:
                case 1986:
                case 1987:
                // The value must be a boxed float and is truncated toward zero before formatting,
                // so 12.7f becomes 12.
                properties[key] = ValueConverter2.FormatIntegerInvariant((int)(float)value);
                break;
                case 1988:
                properties[key] = EmptyMarker.RelativeWidthName((RelativeWidth)value);
                break;
                case 1989:
                properties[key] = EmptyMarker.RelativeHeightName((RelativeHeight)value);
                break;
                case 4096:
                properties[key] = ShapeEnumConverter.FlipOrientationToName((FlipOrientation)value);
                break;
                // These keys sit in block 4096, which the mask switch does not route, so the
                // transform, shape and fill helpers receive them here.
                case 4102:
                case 4103:
                case 4104:
                transform.ApplyShapeProperty(key, value);
                break;
                case 4110:
                shapeWriter.ApplyAttribute(key, value);
                break;
                case 4111:
                fill.ApplyOption(key, value);
                break;
                case 4125:
                case 4126:
                case 4127:
                case 4128:
                // Unboxed to int here so that WritePointAttribute can unbox them as int later.
                properties[key] = (int)value;
                break;
                default:
                // Everything else is kept raw, including rotation (key 4), layout flow (136) and
                // the inline border settings (4106 to 4109), which are cast to their types where
                // they are used.
                properties[key] = value;
                break;
            }
        }
        // When the context is inactive and key 952 is true, only a short entry is written. The
        // language name comes from key 922 if it is set, or else from key 920 through
        // AnyToScriptLanguageName, and keys 919 and 910 follow. The method then returns without
        // writing the element, the images or any helper output.
        if (!context.IsActive && properties[952] != null && (bool)properties[952]) {
            string text;
            if (properties[922] != null) {
                text = properties[922] as string;
            } else {
                text = ShapeEnumConverter.AnyToScriptLanguageName(properties[920]);
            }
            writer.WriteText(BookmarkStart.b("", stringKey));
            writer.WriteEntry(BookmarkStart.b("", stringKey), text);
            writer.WriteEntry(BookmarkStart.b("", stringKey), properties[919] as string);
            writer.WriteEntry(BookmarkStart.b("", stringKey), properties[910] as string);
            return;
        }
        // A custom type's definition is written once per context: the id is added to Parts on
        // first use, so a later shape of the same type skips this block. The id is recorded even
        // when StringHelper.nns rejects the definition and nothing is written.
        if (!context.IsActive && customType && !context.Parts.Contains(shapeTypeId)) {
            context.Parts.Add(shapeTypeId);
            string definition = ShapeLookup.GetShapeName(shape.ShapeType);
            if (StringHelper.nns(definition)) {
                writer.WriteRaw(BookmarkStart.b("", stringKey));
                writer.WriteRaw(definition);
                writer.WriteRaw(BookmarkStart.b("", stringKey));
            }
        }
        // Images are registered before the element opens, so the names returned by AddImage are
        // already set on the helpers when they write. With image data, OriginalName takes the
        // added image's name, and a non-empty Name that differs from it is resolved through the
        // context. Without image data, a non-empty Name is resolved into OriginalName instead.
        if (transform.ImageData != null) {
            transform.OriginalName = context.AddImage(transform.ImageData);
            if (StringHelper.nns(transform.Name) && transform.Name != transform.OriginalName) {
                transform.Name = context.ResolveName(transform.Name);
            }
        } else if (StringHelper.nns(transform.Name)) {
            transform.OriginalName = context.ResolveName(transform.Name);
        }
        if (fill.GetImageBytes() != null) {
            fill.SetShapeName(context.AddImage(fill.GetImageBytes()));
        }
        if (shapeWriter.ImageBytes != null) {
            shapeWriter.ShapeName = context.AddImage(shapeWriter.ImageBytes);
        }
        // Opens the element; the attributes and helper output that follow belong to it.
        writer.WriteText(elementName);
        // If key 896 passes StringHelper.nns and the shape is not a DocOleObject, that value is
        // written followed by the generated shape name. A DocOleObject writes its generated name
        // twice, and a custom shape without a usable key 896 writes only the generated name.
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.CustomShape) {
            string name = (string)properties[896];
            if (!StringHelper.nns(name)) {
                writer.WriteObject(BookmarkStart.b("", stringKey), PropertyFormatter.NameShape(shape));
            } else if (!(shape is WelriTec.Fields.DocOleObject)) {
                writer.WriteObject(BookmarkStart.b("", stringKey), name);
                writer.WriteObject(BookmarkStart.b("", stringKey), PropertyFormatter.NameShape(shape));
            } else {
                string shapeName = PropertyFormatter.NameShape(shape);
                writer.WriteObject(BookmarkStart.b("", stringKey), shapeName);
                writer.WriteObject(BookmarkStart.b("", stringKey), shapeName);
            }
            // Custom shapes get a default description when none was collected. They also fall back
            // to CoordSizeWidth and CoordSizeHeight for keys 4127 and 4128, so that the
            // coordinate-size point below is written.
            if (shapeWriter.Description == null) {
                shapeWriter.Description = BookmarkStart.b("", stringKey);
            }
            if (properties[4127] == null) {
                properties[4127] = shape.CoordSizeWidth;
            }
            if (properties[4128] == null) {
                properties[4128] = shape.CoordSizeHeight;
            }
        } else if (!StringHelper.nns((string)properties[896])) {
            writer.WriteObject(BookmarkStart.b("", stringKey), PropertyFormatter.NameShape(shape));
            writer.WriteObject(BookmarkStart.b("", stringKey), shapeTypeId);
            writer.WriteObject(BookmarkStart.b("", stringKey), ink.Title);
        } else {
            if (!(shape is WelriTec.Fields.DocOleObject)) {
                writer.WriteObject(BookmarkStart.b("", stringKey), properties[896]);
                writer.WriteObject(BookmarkStart.b("", stringKey), PropertyFormatter.NameShape(shape));
            } else {
                string shapeName = PropertyFormatter.NameShape(shape);
                writer.WriteObject(BookmarkStart.b("", stringKey), shapeName);
                writer.WriteObject(BookmarkStart.b("", stringKey), shapeName);
            }
            writer.WriteObject(BookmarkStart.b("", stringKey), shapeTypeId);
        }
        // Inline images write only key 897; every other shape writes keys 898, 4120 and 909 before
        // it.
        if (shape.IsInline && shape.IsImage) {
            writer.WriteObject(BookmarkStart.b("", stringKey), properties[897]);
        } else {
            writer.WriteObject(BookmarkStart.b("", stringKey), properties[898]);
            writer.WriteObject(BookmarkStart.b("", stringKey), properties[4120]);
            writer.WriteObject(BookmarkStart.b("", stringKey), properties[909]);
            writer.WriteObject(BookmarkStart.b("", stringKey), properties[897]);
        }
        // The style string is built only for shapes written as non-children. PropertyList gathers
        // name-value pairs, and FormatStyleProperty joins them into one attribute value.
        if (!isChild) {
            PropertyList style = new PropertyList();
            if (!shape.IsInline) {
                style.SetParsed(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
            }
            string prefix = "";
            // Top-level shapes add a prefix to the names of the left and top entries.
            if (shape.IsTopLevel) {
                prefix = BookmarkStart.b("", stringKey);
            }
            // Lines skip position and size here; their geometry is written as start and end points
            // further down.
            if (shape.ShapeType != WelriTec.Fields.Shape.ShapeType.Line) {
                if (!shape.IsInline) {
                    // Left and Top are always written for top-level shapes, and for other floating
                    // shapes only when they are non-zero.
                    if (shape.IsTopLevel || shape.Left != 0d) {
                        style.SetParsed(string.Concat(prefix, BookmarkStart.b("", stringKey)), PropertyFormatter.FormatDoubleValue(shape.Left, shape.IsTopLevel));
                    }
                    if (shape.IsTopLevel || shape.Top != 0d) {
                        style.SetParsed(string.Concat(prefix, BookmarkStart.b("", stringKey)), PropertyFormatter.FormatDoubleValue(shape.Top, shape.IsTopLevel));
                    }
                }
                // Images and OLE objects scale their size by the picture's percentage scales, so
                // Width 200 with WidthScale 50 gives 200 × 0.5 = 100. The cast to ShapeObject
                // requires these shape types to be ShapeObject instances.
                if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Image || shape.ShapeType == WelriTec.Fields.Shape.ShapeType.OleObject) {
                    WelriTec.Fields.DocPicture picture = (shape as ShapeObject).ImageData;
                    float widthScale = picture.WidthScale / 100f;
                    float heightScale = picture.HeightScale / 100f;
                    style.SetParsed(BookmarkStart.b("", stringKey), PropertyFormatter.FormatDoubleValue(shape.Width * widthScale, shape.IsTopLevel));
                    style.SetParsed(BookmarkStart.b("", stringKey), PropertyFormatter.FormatDoubleValue(shape.Height * heightScale, shape.IsTopLevel));
                } else {
                    style.SetParsed(BookmarkStart.b("", stringKey), PropertyFormatter.FormatDoubleValue(shape.Width, shape.IsTopLevel));
                    style.SetParsed(BookmarkStart.b("", stringKey), PropertyFormatter.FormatDoubleValue(shape.Height, shape.IsTopLevel));
                }
            }
            // Rotation was stored raw and is converted with Convert.ToInt32 before formatting.
            object rotation = properties[4];
            if (rotation != null) {
                style.SetParsed(BookmarkStart.b("", stringKey), PropertyFormatter.FormatIntOrDecimal(Convert.ToInt32(rotation)));
            }
            if (StringHelper.nns((string)properties[4096])) {
                style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[4096]);
            }
            // Only floating top-level shapes get a z-index. A behind-text shape with a positive
            // ZOrder uses TempZIndex instead of ZOrder.
            if (shape.IsTopLevel && !shape.IsInline) {
                if (shape.BehindText && shape.ZOrder > 0L) {
                    style.SetDouble(BookmarkStart.b("", stringKey), shape.TempZIndex);
                } else {
                    style.SetDouble(BookmarkStart.b("", stringKey), shape.ZOrder);
                }
            }
            // Key 958 chooses between two values by its boolean, and a true key 953 writes an
            // empty value; each is added only if the key was set.
            if (properties[958] != null) {
                style.SetParsed(BookmarkStart.b("", stringKey), (bool)properties[958] ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey));
            }
            if (properties[953] != null) {
                style.SetParsed(BookmarkStart.b("", stringKey), (bool)properties[953] ? "" : BookmarkStart.b("", stringKey));
            }
            // FormatNullableDouble receives null for any of keys 900 to 903 that was never set.
            style.SetParsed(BookmarkStart.b("", stringKey), PropertyFormatter.FormatNullableDouble(properties[900], shape.IsTopLevel));
            style.SetParsed(BookmarkStart.b("", stringKey), PropertyFormatter.FormatNullableDouble(properties[901], shape.IsTopLevel));
            style.SetParsed(BookmarkStart.b("", stringKey), PropertyFormatter.FormatNullableDouble(properties[902], shape.IsTopLevel));
            style.SetParsed(BookmarkStart.b("", stringKey), PropertyFormatter.FormatNullableDouble(properties[903], shape.IsTopLevel));
            style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[911]);
            style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[912]);
            style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[913]);
            style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[914]);
            // Keys 1984 to 1989 go into the style only when the context is active.
            if (context.IsActive) {
                style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[1986]);
                style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[1987]);
                style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[1984]);
                style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[1985]);
                style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[1988]);
                style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[1989]);
            }
            style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[133]);
            style.SetParsed(BookmarkStart.b("", stringKey), (string)properties[135]);
            writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), PropertyFormatter.FormatStyleProperty(style));
        }
        // Key 780 must hold a byte array, which is decoded as UTF-8 before writing.
        if (properties[780] != null) {
            writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), Encoding.UTF8.GetString((byte[])properties[780]));
        }
        writer.WriteTypedValue(BookmarkStart.b("", stringKey), properties[4147]);
        writer.WriteTypedValue(BookmarkStart.b("", stringKey), properties[4148]);
        writer.WriteTypedValue(BookmarkStart.b("", stringKey), properties[4149]);
        writer.WriteTypedValue(BookmarkStart.b("", stringKey), properties[772]);
        writer.WriteTypedValue(BookmarkStart.b("", stringKey), properties[773]);
        writer.WriteTypedValue(BookmarkStart.b("", stringKey), properties[774]);
        if (!isChild) {
            writer.WriteObject(BookmarkStart.b("", stringKey), properties[826]);
        }
        if (shape.IsInline && shape.IsOle) {
            writer.WriteAttribute(BookmarkStart.b("", stringKey), "");
        }
        // Inline shapes write the four border settings, keys 4106 to 4109, as formatted fill
        // colors.
        if (shape.IsInline) {
            writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), PropertyFormatter.FormatFillColor((BorderSettings2)properties[4106]));
            writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), PropertyFormatter.FormatFillColor((BorderSettings2)properties[4107]));
            writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), PropertyFormatter.FormatFillColor((BorderSettings2)properties[4108]));
            writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), PropertyFormatter.FormatFillColor((BorderSettings2)properties[4109]));
        }
        // Round rectangles write their arc size from GetArcSize. Lines write a start point at
        // (Left, Top) and an end point at (Left + Width, Top + Height), so Left 10, Top 20, Width
        // 30 and Height 40 give 10,20 and 40,60.
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.RoundRectangle) {
            writer.WriteObject(BookmarkStart.b("", stringKey), PropertyFormatter.FormatFixed16Value(GetArcSize(shape)));
        } else if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Line) {
            writer.WriteObject(BookmarkStart.b("", stringKey), PropertyFormatter.FormatDoublePair(shape.Left, shape.Top, shape.IsTopLevel));
            writer.WriteObject(BookmarkStart.b("", stringKey), PropertyFormatter.FormatDoublePair(shape.Left + shape.Width, shape.Top + shape.Height, shape.IsTopLevel));
        }
        // Each point is written only when both of its keys are present.
        WritePointAttribute(writer, properties, 4125, 4126, BookmarkStart.b("", stringKey));
        WritePointAttribute(writer, properties, 4127, 4128, BookmarkStart.b("", stringKey));
        writer.WriteValueIfChanged(BookmarkStart.b("", stringKey), properties[944], true);
        writer.WriteValueIfChanged(BookmarkStart.b("", stringKey), properties[950], true);
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.CustomShape) {
            writer.WriteObject(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        }
        if (adjustValue != null) {
            writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), adjustValue);
        }
        if (secondAdjustValue != null) {
            writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), secondAdjustValue);
        }
        writer.WriteObject(BookmarkStart.b("", stringKey), properties[771]);
        // textFormat prepares its pending values first and then writes its path segments, between
        // key 771 and key 827 in the attribute order.
        textFormat.BuildPendingValues();
        textFormat.WritePathSegments();
        writer.WriteObject(BookmarkStart.b("", stringKey), properties[827]);
        writer.WriteObject(BookmarkStart.b("", stringKey), properties[956]);
        writer.WriteObject(BookmarkStart.b("", stringKey), properties[915]);
        writer.WriteObject(BookmarkStart.b("", stringKey), properties[916]);
        writer.WriteObject(BookmarkStart.b("", stringKey), properties[946]);
        writer.WriteObject(BookmarkStart.b("", stringKey), properties[947]);
        writer.WriteObject(BookmarkStart.b("", stringKey), properties[948]);
        writer.WriteObject(BookmarkStart.b("", stringKey), properties[945]);
        WriteCoordinatePairs(writer, (CoordinatePair[])properties[899]);
        // The helpers now write what they collected, and this fixed order sets the order of
        // attributes and nested elements in the output. The main shape-writer properties are
        // skipped for children.
        fill.WriteOutlineColor();
        if (!isChild) {
            shapeWriter.WriteMainProperties();
        }
        fill.WriteOptions();
        shapeWriter.WriteAllProperties();
        transform.WriteBookmark();
        effects.WriteProperties();
        shadow.Flush();
        // The line-style, shape, record and style-option output is written only when elementName
        // equals the name compared here, which depends on the shape type and on isChild.
        if (elementName == BookmarkStart.b("", stringKey)) {
            textFormat.WriteLineStyles();
            textFormat.WriteShape();
            record.Commit();
            textFormat.WriteStyleOptions();
        }
        if (!isChild) {
            bookmarkWriter.Commit();
        }
        // Ink bytes, when present, become their own entry, with the annotation written beside
        // them.
        if (shape.InkData != null) {
            writer.WriteText(BookmarkStart.b("", stringKey));
            writer.WriteBytesElement(BookmarkStart.b("", stringKey), shape.InkData);
            writer.WriteObject(BookmarkStart.b("", stringKey), shape.InkAnnotation);
            writer.EndLine();
        }
        textFrame.Flush();
        ink.WriteEntries();
        geometry.Commit();
        // Borders are read directly from ShapePr rather than from properties. WriteBorderElement
        // ignores values that are not Border objects and borders that are default.
        WriteBorderElement(BookmarkStart.b("", stringKey), shape.ShapePr[4106], writer);
        WriteBorderElement(BookmarkStart.b("", stringKey), shape.ShapePr[4107], writer);
        WriteBorderElement(BookmarkStart.b("", stringKey), shape.ShapePr[4108], writer);
        WriteBorderElement(BookmarkStart.b("", stringKey), shape.ShapePr[4109], writer);
        // Groups stop here. Other shapes continue only if they have child elements, appear among
        // the source's linked text boxes, or are TextBox shapes.
        bool isLinkedTextBox = context.Source.LinkedTextBoxes.ContainsKey(shape.Id);
        if (shape.IsGroup) {
            return;
        }
        if (!shape.HasChildElements && !isLinkedTextBox && shape.ShapeType != WelriTec.Fields.Shape.ShapeType.TextBox) {
            return;
        }
        writer.WriteText(BookmarkStart.b("", stringKey));
        PropertyList textBoxStyle = new PropertyList();
        if (properties.Contains(136)) {
            WelriTec.Fields.Shape.LayoutFlow flow = (WelriTec.Fields.Shape.LayoutFlow)properties[136];
            // BottomToTop is written as two separate entries instead of its converted name; every
            // other flow uses LayoutFlowToName.
            if (flow != WelriTec.Fields.Shape.LayoutFlow.BottomToTop) {
                textBoxStyle.SetParsed(BookmarkStart.b("", stringKey), ShapeEnumConverter.LayoutFlowToName(flow));
            } else {
                textBoxStyle.SetParsed(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                textBoxStyle.SetParsed(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
            }
        }
        // A next-shape id of 0 means no link, and an id missing from ShapesById is ignored. The
        // link text is formatted from the target's name when StringHelper.nns holds for it, and
        // from the numeric id otherwise.
        int nextShapeId = shape.TextboxNextShapeId;
        if (nextShapeId != 0 && context.Source.ShapesById.ContainsKey(nextShapeId)) {
            ShapeObject nextShape = (ShapeObject)context.Source.ShapesById[nextShapeId];
            string link;
            if (StringHelper.nns(nextShape.Name)) {
                link = string.Format(BookmarkStart.b("", stringKey), nextShape.Name);
            } else {
                link = string.Format(BookmarkStart.b("", stringKey), nextShapeId);
            }
            textBoxStyle.SetParsed(BookmarkStart.b("", stringKey), link);
        }
        // Key 190 is present only if it was true during the loop; otherwise null is passed.
        textBoxStyle.SetParsed(BookmarkStart.b("", stringKey), (string)properties[190]);
        writer.WriteObject(BookmarkStart.b("", stringKey), PropertyFormatter.FormatStyleProperty(textBoxStyle));
        writer.WriteObject(BookmarkStart.b("", stringKey), PropertyFormatter.FormatHashtableIds(properties));
        writer.WriteText(BookmarkStart.b("", stringKey));
        // A linked text box with no child elements writes two newline entries after the closing
        // text.
        if (!shape.HasChildElements && isLinkedTextBox) {
            writer.Newline(BookmarkStart.b("", stringKey));
            writer.Newline(BookmarkStart.b("", stringKey));
        }
    }
    /// <summary>
    /// Writes the coordinate list only when the array is non-null and non-empty, with a space as
    /// both separators.
    /// </summary>
    private static void WriteCoordinatePairs(Utf8RtfWriter writer, CoordinatePair[] pairs) {
        int stringKey = 4;
        if (pairs != null && pairs.Length > 0) {
            writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), PropertyFormatter.FormatCoordinatePairs(pairs, ' ', ' '));
        }
    }
    /// <summary>
    /// Both coordinates must be present. Each is unboxed as int, which matches how the loop stores
    /// keys 4125 to 4128.
    /// </summary>
    private static void WritePointAttribute(Utf8RtfWriter writer, Hashtable properties, int xKey, int yKey, string name) {
        object x = properties[xKey];
        object y = properties[yKey];
        if (x != null && y != null) {
            writer.WriteObject(name, PropertyFormatter.FormatPoint(new Point((int)x, (int)y)));
        }
    }
    /// <summary>
    /// All wrap output depends on key 4097; without that key, only the anchor-lock value can be
    /// written, and it is written whenever AnchorLocked is set.
    /// </summary>
    internal static void WriteShapeLayout(WelriTec.Fields.Shape.ShapeBase shape, Utf8RtfWriter writer) {
        int stringKey = 19;
        ShapeAttributes attributes = shape.ShapePr;
        string wrapStyle;
        if (attributes.HasKey(4097)) {
            wrapStyle = ShapeEnumConverter.TextWrappingStyleToName((WelriTec.Documents.TextWrappingStyle)attributes[4097]);
        } else {
            wrapStyle = "";
        }
        // An origin name equal to the compared value is blanked, so it counts as unset below.
        if (shape.ShapePr.HasKey(4097)) {
            string horizontal = EnumStringMaps.NameFromHorizontalOrigin(shape.HorizontalOrigin);
            if (horizontal == BookmarkStart.b("", stringKey)) {
                horizontal = "";
            }
            string vertical = EnumStringMaps.NameFromVerticalOrigin(shape.VerticalOrigin);
            if (vertical == BookmarkStart.b("", stringKey)) {
                vertical = "";
            }
            string wrapType;
            // The wrap type stays empty unless key 4098 is present.
            if (attributes.HasKey(4098)) {
                wrapType = ShapeEnumConverter.TextWrappingTypeToName(shape.TextWrappingType);
            } else {
                wrapType = "";
            }
            // A floating shape with a wrap style writes the style and the type. Failing that, if
            // at least one origin is non-empty, it writes the type and whichever origins
            // IsKnownOrigin accepts.
            if (!shape.IsInline) {
                if (StringHelper.nns(wrapStyle)) {
                    writer.WriteText(BookmarkStart.b("", stringKey));
                    writer.WriteObject(BookmarkStart.b("", stringKey), wrapStyle);
                    writer.WriteObject(BookmarkStart.b("", stringKey), wrapType);
                    writer.EndLine();
                } else if (StringHelper.nns(horizontal) || StringHelper.nns(vertical)) {
                    writer.WriteText(BookmarkStart.b("", stringKey));
                    writer.WriteObject(BookmarkStart.b("", stringKey), wrapType);
                    if (IsKnownOrigin(horizontal)) {
                        writer.WriteObject(BookmarkStart.b("", stringKey), horizontal);
                    }
                    if (IsKnownOrigin(vertical)) {
                        writer.WriteObject(BookmarkStart.b("", stringKey), vertical);
                    }
                    writer.EndLine();
                }
            } else if (horizontal == BookmarkStart.b("", stringKey) && vertical == BookmarkStart.b("", stringKey)) {
                writer.WriteText(BookmarkStart.b("", stringKey));
                writer.WriteObject(BookmarkStart.b("", stringKey), wrapStyle);
                writer.EndLine();
            }
        }
        if (shape.AnchorLocked) {
            writer.WriteValue(BookmarkStart.b("", stringKey));
        }
    }
    /// <summary>
    /// Returns true only when the value equals one of the three names compared.
    /// </summary>
    private static bool IsKnownOrigin(string value) {
        int stringKey = 1;
        if (value == BookmarkStart.b("", stringKey)) {
            return true;
        }
        if (value == BookmarkStart.b("", stringKey)) {
            return true;
        }
        return value == BookmarkStart.b("", stringKey);
    }
    /// <summary>
    /// Writes a border entry only for a non-default Border. The line width is multiplied by 8
    /// before FormatDoubleWidthFour, so 0.75 becomes 6, and the shadow flag is passed to
    /// FormatChangedBool with false.
    /// </summary>
    private static void WriteBorderElement(string name, object value, Utf8RtfWriter writer) {
        int stringKey = 5;
        if (value is WelriTec.Formatting.Border) {
            WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)value;
            if (!border.IsDefault) {
                writer.WriteText(name);
                writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), ShapeEnumConverter.BorderStyleToName(border.BorderType));
                writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), ValueConverter2.FormatDoubleWidthFour((double)(border.LineWidth * 8f)));
                writer.WriteNonEmptyText(BookmarkStart.b("", stringKey), PropertyFormatter.FormatChangedBool(border.Shadow, false));
                writer.EndLine();
            }
        }
    }
    /// <summary>
    /// Key 327 is routed to textFormat in the main loop, so it is read here straight from ShapePr.
    /// The arc value is divided by the coordinate width, so 5400 over 21600 gives 0.25, which
    /// DoubleToFixed converts. Without a direct value, the constant 10923 is returned.
    /// </summary>
    private static int GetArcSize(WelriTec.Fields.Shape.ShapeBase shape) {
        object value = shape.ShapePr.GetDirectValue(327);
        if (value != null) {
            int arc = (int)value;
            double ratio = (double)arc / (double)shape.CoordSizeWidth;
            return UnitConverter.DoubleToFixed(ratio);
        }
        return 10923;
    }
}
