/*
 * Reads one shape element from the context's reader and fills a DrawingShape from its attributes
 * and child elements. Each attribute or child name is looked up in a static table, built on first
 * use, that maps it to an index. A switch on that index either sets a numbered property on the
 * shape or passes the value to a helper. A few attributes are only collected during the attribute
 * pass and applied afterwards, because their effect depends on which others are present. The
 * shape's name is registered with the context before children are read, and geometry is normalized
 * last.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using WelriTec;

internal partial class ShapeSerializer
{
    /// <summary>
    /// Passed as the second argument to every BookmarkStart.b call that builds a key for the lookup
    /// tables in this method.
    /// </summary>
    private const int StringKey = 13;

    private static void WriteShape(DocumentContext context, DrawingShape shape)
    {
        // Helpers that take the context read from this same reader, so each call advances a shared
        // cursor.
        var reader = context.GetReader();
        // Captured before the attribute loop because GetLocalName reports the current attribute's
        // name once MoveToNextAttribute runs. The child loop later uses this element name to know
        // where the element ends.
        string elementName = reader.GetLocalName();
        // These four values are only stored during the attribute pass. Their combined handling
        // comes after the loop, so attribute order in the input does not change the result.
        string shapeName = null;
        string alternateId = null;
        string directType = null;
        string typeReference = null;
        // Only filled for Line shapes. Each is read by index 0 and 1 after the loop.
        ChildShape[] offsets = null;
        ChildShape[] limits = null;

        while (reader.MoveToNextAttribute())
        {
            // The value is read before the name. Both describe the attribute the reader has just
            // moved to.
            string value = reader.GetValue();
            string attributeName = reader.GetLocalName();
            // Attributes without a local name are skipped before any table lookup.
            if (attributeName == null)
            {
                continue;
            }

            // The table is built on the first attribute seen and kept in LookupTables for all
            // later calls. Its 50 keys map to indices 0–49, which must stay in step with the
            // switch cases below.
            if (LookupTables.ShapeAttributeNames == null)
            {
                LookupTables.ShapeAttributeNames = new Dictionary<string, int>(50)
                {
                    { BookmarkStart.b("", StringKey), 0 },
                    { BookmarkStart.b("", StringKey), 1 },
                    { BookmarkStart.b("", StringKey), 2 },
                    { BookmarkStart.b("", StringKey), 3 },
                    { BookmarkStart.b("", StringKey), 4 },
                    { BookmarkStart.b("", StringKey), 5 },
                    { BookmarkStart.b("", StringKey), 6 },
                    { BookmarkStart.b("", StringKey), 7 },
                    { BookmarkStart.b("", StringKey), 8 },
                    { BookmarkStart.b("", StringKey), 9 },
                    { BookmarkStart.b("", StringKey), 10 },
                    { BookmarkStart.b("", StringKey), 11 },
                    { BookmarkStart.b("", StringKey), 12 },
                    { BookmarkStart.b("", StringKey), 13 },
                    { BookmarkStart.b("", StringKey), 14 },
                    { BookmarkStart.b("", StringKey), 15 },
                    { BookmarkStart.b("", StringKey), 16 },
                    { BookmarkStart.b("", StringKey), 17 },
                    { BookmarkStart.b("", StringKey), 18 },
                    { BookmarkStart.b("", StringKey), 19 },
                    { BookmarkStart.b("", StringKey), 20 },
                    { BookmarkStart.b("", StringKey), 21 },
                    { BookmarkStart.b("", StringKey), 22 },
                    { BookmarkStart.b("", StringKey), 23 },
                    { BookmarkStart.b("", StringKey), 24 },
                    { BookmarkStart.b("", StringKey), 25 },
                    { BookmarkStart.b("", StringKey), 26 },
                    { BookmarkStart.b("", StringKey), 27 },
                    { BookmarkStart.b("", StringKey), 28 },
                    { BookmarkStart.b("", StringKey), 29 },
                    { BookmarkStart.b("", StringKey), 30 },
                    { BookmarkStart.b("", StringKey), 31 },
                    { BookmarkStart.b("", StringKey), 32 },
                    { BookmarkStart.b("", StringKey), 33 },
                    { BookmarkStart.b("", StringKey), 34 },
                    { BookmarkStart.b("", StringKey), 35 },
                    { BookmarkStart.b("", StringKey), 36 },
                    { BookmarkStart.b("", StringKey), 37 },
                    { BookmarkStart.b("", StringKey), 38 },
                    { BookmarkStart.b("", StringKey), 39 },
                    { BookmarkStart.b("", StringKey), 40 },
                    { BookmarkStart.b("", StringKey), 41 },
                    { BookmarkStart.b("", StringKey), 42 },
                    { BookmarkStart.b("", StringKey), 43 },
                    { BookmarkStart.b("", StringKey), 44 },
                    { BookmarkStart.b("", StringKey), 45 },
                    { BookmarkStart.b("", StringKey), 46 },
                    { BookmarkStart.b("", StringKey), 47 },
                    { BookmarkStart.b("", StringKey), 48 },
                    { BookmarkStart.b("", StringKey), 49 }
                };
            }

            int attributeIndex;
            // Attribute names missing from the table are ignored, so unrecognised attributes have
            // no effect.
            if (!LookupTables.ShapeAttributeNames.TryGetValue(attributeName, out attributeIndex))
            {
                continue;
            }

            switch (attributeIndex)
            {
                case 0:
                    shapeName = value;
                    break;
                case 1:
                    alternateId = value;
                    break;
                case 2:
                    directType = value;
                    break;
                case 3:
                    typeReference = value;
                    break;
                case 4:
                    shape.SetProperty(1280, ValueConverter.ToFlag(value));
                    break;
                case 5:
                    shape.SetProperty(897, value);
                    break;
                case 6:
                    // Unlike most cases, this one also hands over the context and reader, so the
                    // helper can read beyond the plain string value.
                    WriteElement(shape, value, context, reader);
                    break;
                // Indices 7 and 49 are recognised names that are consumed without changing the
                // shape.
                case 7:
                    break;
                case 8:
                    shape.SetProperty(4106, CreateMeasurement(value));
                    break;
                case 9:
                    shape.SetProperty(4107, CreateMeasurement(value));
                    break;
                case 10:
                    shape.SetProperty(4108, CreateMeasurement(value));
                    break;
                case 11:
                    shape.SetProperty(4109, CreateMeasurement(value));
                    break;
                case 12:
                    WriteBoolAttribute(shape, 944, value);
                    break;
                case 13:
                    WriteBoolAttribute(shape, 950, value);
                    break;
                case 14:
                    // An empty value leaves the location untouched. Missing coordinates default to
                    // 0: if ParseIntList returns {5}, the location becomes (5, 0).
                    if (StringHelper.IsNotEmpty(value))
                    {
                        int[] coordinates = ParseIntList(value);
                        int x = coordinates.Length > 0 ? coordinates[0] : 0;
                        int y = coordinates.Length > 1 ? coordinates[1] : 0;
                        shape.Location(new Point(x, y));
                    }
                    break;
                case 15:
                    {
                        Size extent;
                        // Unlike the location case, an empty value still sets an extent, falling
                        // back to 1000 by 1000. A single number such as {300} gives a size of 300
                        // by 0.
                        if (StringHelper.IsNotEmpty(value))
                        {
                            int[] dimensions = ParseIntList(value);
                            int width = dimensions.Length > 0 ? dimensions[0] : 0;
                            int height = dimensions.Length > 1 ? dimensions[1] : 0;
                            extent = new Size(width, height);
                        }
                        else
                        {
                            extent = new Size(1000, 1000);
                        }
                        shape.SetExtent(extent);
                    }
                    break;
                case 16:
                    ApplyStringProperties(shape, value);
                    break;
                case 17:
                    ApplyShapeBounds(shape, value);
                    break;
                case 18:
                    ApplyPathGeometry(shape, value);
                    break;
                case 19:
                    WriteBoolAttribute(shape, 827, value);
                    break;
                // Both attribute names write the same boolean property, 443. If both appear, the
                // later one in the input wins.
                case 20:
                case 21:
                    WriteBoolAttribute(shape, 443, value);
                    break;
                case 22:
                    // A value that is a key in the document's ColorScheme is replaced by the
                    // mapped entry before parsing. Any other value is parsed as given.
                    if (shape.Document.ColorScheme.ContainsKey(value))
                    {
                        value = shape.Document.ColorScheme[value];
                    }
                    shape.SetProperty(385, ColorConverter2.ParseColor(value));
                    break;
                case 23:
                    // This case and the next read an integer from the reader itself rather than
                    // using the string value. The integer is then cast to the diagram enum.
                    shape.SetProperty(777, (WelriTec.Fields.Shape.DiagramNodeLayout)reader.ReadIntValue());
                    break;
                case 24:
                    shape.SetProperty(778, (WelriTec.Fields.Shape.DiagramNodeKind)reader.ReadIntValue());
                    break;
                case 25:
                    shape.SetProperty(771, ValueConverter.ToAngle(value));
                    break;
                case 26:
                    WriteBoolAttribute(shape, 508, value);
                    break;
                case 27:
                    // Uses the same ColorScheme substitution as index 22, but stores the result
                    // under property 448.
                    if (shape.Document.ColorScheme.ContainsKey(value))
                    {
                        value = shape.Document.ColorScheme[value];
                    }
                    shape.SetProperty(448, ColorConverter2.ParseColor(value));
                    break;
                case 28:
                    WriteReferenceAttribute(shape, 459, value);
                    break;
                case 29:
                    WriteBoolAttribute(shape, 505, value);
                    break;
                case 30:
                    shape.SetProperty(898, value);
                    break;
                case 31:
                    shape.SetProperty(4120, value);
                    break;
                case 32:
                    shape.SetProperty(909, value);
                    break;
                case 33:
                    WriteBoolAttribute(shape, 945, value);
                    break;
                case 34:
                    WriteBoolAttribute(shape, 956, value);
                    break;
                case 35:
                    WriteBoolAttribute(shape, 826, value);
                    break;
                case 36:
                    shape.SetProperty(772, ValueConverter.ToFixed(value));
                    break;
                case 37:
                    shape.SetProperty(773, ValueConverter.ToFixed(value));
                    break;
                case 38:
                    shape.SetProperty(774, ValueConverter.ToFixed(value));
                    break;
                case 39:
                    WriteBoolAttribute(shape, 948, value);
                    break;
                case 40:
                    WriteBoolAttribute(shape, 946, value);
                    break;
                case 41:
                    WriteBoolAttribute(shape, 947, value);
                    break;
                case 42:
                    WriteNumericAttribute(shape, 915, value);
                    break;
                case 43:
                    shape.SetProperty(916, ValueConverter.ToScale(value));
                    break;
                case 44:
                    // For shapes that are not lines, the value is dropped, and offsets stays null
                    // so the later offset step is skipped.
                    if (shape.ShapeKind() == WelriTec.Fields.Shape.ShapeType.Line)
                    {
                        offsets = SplitValues(value);
                    }
                    break;
                case 45:
                    if (shape.ShapeKind() == WelriTec.Fields.Shape.ShapeType.Line)
                    {
                        limits = SplitValues(value);
                    }
                    break;
                case 46:
                    ApplyScaledValue(shape, value);
                    break;
                case 47:
                    {
                        // The pairs come from a fresh reader.GetValue() call. Nothing is stored
                        // when ParsePairs returns null.
                        CoordinatePair[] points = ParsePairs(reader.GetValue());
                        if (points != null)
                        {
                            shape.SetProperty(899, points);
                        }
                    }
                    break;
                case 48:
                    // The raw attribute text is kept as UTF-8 bytes, not as a string.
                    shape.SetProperty(780, Encoding.UTF8.GetBytes(value));
                    break;
                case 49:
                    break;
                default:
                    break;
            }
        }

        // Index 0 sets Left and index 1 sets Top. Each is applied only when that entry has a
        // value, so a missing half keeps the shape's current coordinate.
        if (offsets != null)
        {
            if (offsets[0].HasValue())
            {
                shape.Left(offsets[0].GetValue());
            }
            if (offsets[1].HasValue())
            {
                shape.Top(offsets[1].GetValue());
            }
        }

        // The first limit is passed to ClampHeight and the second to ClampWidth, after any offsets
        // have been applied.
        if (limits != null)
        {
            ClampHeight(limits[0], shape);
            ClampWidth(limits[1], shape);
        }

        // A direct type takes priority. When it is present, the type reference is ignored
        // entirely.
        if (StringHelper.IsNotEmpty(directType))
        {
            WriteIntValue(shape, 4155, directType);
        }
        else if (StringHelper.IsNotEmpty(typeReference))
        {
            // The type reference is first looked up as a style. If the style carries property
            // 4155, its value is copied directly; otherwise the reference string itself goes
            // through WriteIntValue.
            var styleProperties = context.FindStyle(typeReference);
            if (styleProperties != null && styleProperties.Contains(4155))
            {
                shape.SetProperty(4155, styleProperties.Get(4155));
            }
            else
            {
                WriteIntValue(shape, 4155, typeReference);
            }
        }

        // When an alternate id exists, it fills property 4124 and the name goes to Name. Without
        // one, the name fills 4124 and Name is not called here.
        if (StringHelper.IsNotEmpty(alternateId))
        {
            WriteIntValue(shape, 4124, alternateId);
            if (StringHelper.IsNotEmpty(shapeName))
            {
                shape.Name(shapeName);
            }
        }
        else if (StringHelper.IsNotEmpty(shapeName))
        {
            WriteIntValue(shape, 4124, shapeName);
        }

        // Registration depends only on shapeName, whatever happened to alternateId. The shape is
        // registered before its children are read.
        if (StringHelper.IsNotEmpty(shapeName))
        {
            context.RegisterShape(shapeName, shape);
        }

        // ReadNextChild(elementName) keeps returning true while child elements of this element
        // remain. Each pass must consume the current child or the loop would not move forward.
        while (reader.ReadNextChild(elementName))
        {
            string childName = reader.GetLocalName();
            if (childName != null)
            {
                // Built lazily like the attribute table. Its 23 keys map to the indices 0–22 used
                // by the switch.
                if (LookupTables.ShapeElementNames == null)
                {
                    LookupTables.ShapeElementNames = new Dictionary<string, int>(23)
                    {
                        { BookmarkStart.b("", StringKey), 0 },
                        { BookmarkStart.b("", StringKey), 1 },
                        { BookmarkStart.b("", StringKey), 2 },
                        { BookmarkStart.b("", StringKey), 3 },
                        { BookmarkStart.b("", StringKey), 4 },
                        { BookmarkStart.b("", StringKey), 5 },
                        { BookmarkStart.b("", StringKey), 6 },
                        { BookmarkStart.b("", StringKey), 7 },
                        { BookmarkStart.b("", StringKey), 8 },
                        { BookmarkStart.b("", StringKey), 9 },
                        { BookmarkStart.b("", StringKey), 10 },
                        { BookmarkStart.b("", StringKey), 11 },
                        { BookmarkStart.b("", StringKey), 12 },
                        { BookmarkStart.b("", StringKey), 13 },
                        { BookmarkStart.b("", StringKey), 14 },
                        { BookmarkStart.b("", StringKey), 15 },
                        { BookmarkStart.b("", StringKey), 16 },
                        { BookmarkStart.b("", StringKey), 17 },
                        { BookmarkStart.b("", StringKey), 18 },
                        { BookmarkStart.b("", StringKey), 19 },
                        { BookmarkStart.b("", StringKey), 20 },
                        { BookmarkStart.b("", StringKey), 21 },
                        { BookmarkStart.b("", StringKey), 22 }
                    };
                }

                int elementIndex;
                if (LookupTables.ShapeElementNames.TryGetValue(childName, out elementIndex))
                {
                    // Every handled case ends with continue, which skips the group and reset logic
                    // below. Only names missing from the table reach that code.
                    switch (elementIndex)
                    {
                        case 0:
                            WriteBinaryData(shape, context);
                            continue;
                        case 1:
                            // The child is consumed without being read, so its content never
                            // reaches the shape.
                            context.SkipElement();
                            continue;
                        case 2:
                            WriteFillProperties(shape, context);
                            continue;
                        case 3:
                            WriteEffectProperties(shape, context);
                            continue;
                        case 4:
                        case 5:
                            // Group shapes skip this child entirely. For other shapes, the cast
                            // assumes a non-group DrawingShape is a DocumentShape.
                            if (!shape.IsGroup())
                            {
                                DocumentShape documentShape = (DocumentShape)shape;
                                WriteColorProperties(documentShape, context);
                                // When the shape has text and its kind is NonPrimitive, property
                                // 4155 is also overwritten with a fixed table string. This can
                                // override the type chosen from the attributes.
                                if (documentShape.HasText() && shape.ShapeKind() == WelriTec.Fields.Shape.ShapeType.NonPrimitive)
                                {
                                    WriteIntValue(shape, 4155, BookmarkStart.b("", StringKey));
                                }
                            }
                            continue;
                        case 6:
                            WriteProperties(shape, reader);
                            continue;
                        case 7:
                            WriteLineProperties(shape, reader);
                            continue;
                        case 8:
                            WriteFieldProperties(shape, reader);
                            continue;
                        case 9:
                            WriteFontList(shape, reader);
                            continue;
                        case 10:
                            WriteOptionFlags(shape, reader);
                            continue;
                        case 11:
                            WriteShape(shape, reader);
                            continue;
                        case 12:
                            WriteAnchors(shape, reader);
                            continue;
                        case 13:
                            WriteOptions(shape, reader);
                            continue;
                        case 14:
                            WriteElement(context, shape);
                            continue;
                        case 15:
                            WriteShapeAttributes(shape, reader);
                            continue;
                        case 16:
                            WriteStyleProperties(shape, reader);
                            continue;
                        case 17:
                            WriteTextWrapping(shape, reader);
                            continue;
                        case 18:
                            // The presence of this child alone sets the flag. None of its content
                            // is read.
                            shape.SetProperty(4099, true);
                            continue;
                        case 19:
                            // This and the next three cases fill properties 4106–4109, the same
                            // ones set by attribute indices 8–11. Whichever is processed last
                            // wins, and children are always read after attributes.
                            WriteMeasurementAttribute(shape, 4106, reader);
                            continue;
                        case 20:
                            WriteMeasurementAttribute(shape, 4107, reader);
                            continue;
                        case 21:
                            WriteMeasurementAttribute(shape, 4108, reader);
                            continue;
                        case 22:
                            WriteMeasurementAttribute(shape, 4109, reader);
                            continue;
                        default:
                            break;
                    }
                }
            }

            // For a group, an unrecognised child is treated as a nested shape: CreateShapeForType
            // reads it, and any non-null result is added to the group's children.
            if (shape.ShapeKind() == WelriTec.Fields.Shape.ShapeType.Group)
            {
                DrawingShape child = CreateShapeForType(context);
                if (child != null)
                {
                    shape.ChildObjects().Add(child);
                }
            }
            else
            {
                // For non-group shapes, an unrecognised child is not parsed. The reader's state is
                // reset instead, before the loop looks for the next child.
                reader.ResetState();
            }
        }

        // Normalization runs only after every attribute and child has been applied, so it sees the
        // final geometry and extent.
        if (shape.HasGeometryPoints())
        {
            shape.NormalizeGeometry();
        }
    }
}
