/*
 * Reads one shape element from the document reader into a ShapeBase in two passes. The first pass
 * walks the element's attributes and maps each known name, through a name-to-index table built on
 * first use, to a property id on the shape. A few values (name, id, spid, type reference, line
 * endpoints) are held in locals and resolved afterwards in a fixed order: endpoints, then property
 * 4155, then property 4124 and the name, which is also registered with the context. The second
 * pass walks child elements until the element closes, sending known names to helper methods. For
 * group shapes, other children are read as nested shapes and added to ChildObjects. Both tables
 * are cached in static LookupTables fields and reused by every later call.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;

internal partial class ShapeAttributeMapper
{
    /// <summary>
    /// nested is only passed on to ApplyNestedProperties; context supplies the reader, the
    /// type-reference lookup and the name registry used below.
    /// </summary>
    private static void ReadShape(DocumentContext context, WelriTec.Fields.Shape.ShapeBase shape, bool nested)
    {
        // key is passed unchanged to every BookmarkStart.b call that builds the table entries,
        // including the one used for the image case in the child loop.
        int key = 0;
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // The element name is captured before the attribute loop moves the reader, because the
        // child loop later needs it to know where this element ends.
        string elementName = reader.jgd();
        // These values are only collected during the attribute loop and applied after it, so the
        // result does not depend on the order in which attributes appear in the source.
        string shapeName = null;
        string idValue = null;
        string spidValue = null;
        string typeReference = null;
        AttributeValue[] fromParts = null;
        AttributeValue[] toParts = null;
        ShapeAttributes attributes = null;

        // One iteration per attribute; the value is read before the name and is used by most cases
        // below.
        while (reader.jgo())
        {
            string value = reader.jgf();
            string attributeName = reader.jgd();
            // Attributes for which jgd returns no name are skipped without touching the shape.
            if (attributeName == null)
            {
                continue;
            }
            // The table is built on the first attribute of the first call and then reused; its 50
            // entries map to indices 0 to 49, which match the switch cases. Dictionary.Add throws
            // if two keys are equal, so every name string must stay distinct.
            if (LookupTables.ahzg == null)
            {
                Dictionary<string, int> attributeTable = new Dictionary<string, int>(50);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 0);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 1);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 2);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 3);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 4);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 5);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 6);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 7);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 8);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 9);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 10);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 11);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 12);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 13);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 14);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 15);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 16);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 17);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 18);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 19);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 20);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 21);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 22);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 23);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 24);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 25);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 26);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 27);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 28);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 29);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 30);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 31);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 32);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 33);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 34);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 35);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 36);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 37);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 38);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 39);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 40);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 41);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 42);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 43);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 44);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 45);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 46);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 47);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 48);
                attributeTable.Add(WelriTec.BookmarkStart.b("", key), 49);
                LookupTables.ahzg = attributeTable;
            }
            int attributeIndex;
            // Attribute names not in the table are ignored and leave the shape unchanged.
            if (!LookupTables.ahzg.TryGetValue(attributeName, out attributeIndex))
            {
                continue;
            }
            switch (attributeIndex)
            {
                case 0:
                    shapeName = value;
                    break;
                case 1:
                    idValue = value;
                    break;
                case 2:
                    spidValue = value;
                    break;
                case 3:
                    typeReference = value;
                    break;
                case 4:
                    // Enumerated values go through EnumFormatter before being stored, while cases
                    // 5, 30, 31 and 32 store the raw string as is.
                    shape.__n5feceb66ffc86f38d952786c(1280, (object)EnumFormatter.aevy(value));
                    break;
                case 5:
                    shape.__n5feceb66ffc86f38d952786c(897, value);
                    break;
                case 6:
                    // The reader and the nested flag are passed along so the helper can read
                    // further from the same reader position.
                    ApplyNestedProperties(shape, value, context, reader, nested);
                    break;
                case 7:
                    break;
                case 8:
                    // Each border side takes its own attribute, so setting one side's color leaves
                    // the other three as they were.
                    shape.ShapePr.Borders().Top.Color = ColorParser.ParseColor(value);
                    break;
                case 9:
                    shape.ShapePr.Borders().Left.Color = ColorParser.ParseColor(value);
                    break;
                case 10:
                    shape.ShapePr.Borders().Bottom.Color = ColorParser.ParseColor(value);
                    break;
                case 11:
                    shape.ShapePr.Borders().Right.Color = ColorParser.ParseColor(value);
                    break;
                case 12:
                    // Boolean attributes all go through SetBooleanAttribute with a property id;
                    // the string-to-bool conversion happens there.
                    SetBooleanAttribute(shape, 944, value);
                    break;
                case 13:
                    SetBooleanAttribute(shape, 950, value);
                    break;
                case 14:
                    // An empty or absent value leaves CoordOrigin unchanged, and missing
                    // components default to 0. For example, if ParseIntList returns [5], the
                    // origin becomes (5, 0).
                    if (StringHelper.nns(value))
                    {
                        int[] origin = ParseIntList(value);
                        int originX = origin.Length > 0 ? origin[0] : 0;
                        int originY = origin.Length > 1 ? origin[1] : 0;
                        shape.CoordOrigin = new Point(originX, originY);
                    }
                    break;
                case 15:
                    {
                        // Unlike the origin, an empty value still yields a size, Size(1000, 1000),
                        // which is passed to shape.uo. A one-element list such as [200] gives
                        // (200, 0).
                        Size coordSize;
                        if (!StringHelper.nns(value))
                        {
                            coordSize = new Size(1000, 1000);
                        }
                        else
                        {
                            int[] sizeValues = ParseIntList(value);
                            int width = sizeValues.Length > 0 ? sizeValues[0] : 0;
                            int height = sizeValues.Length > 1 ? sizeValues[1] : 0;
                            coordSize = new Size(width, height);
                        }
                        shape.uo(coordSize);
                    }
                    break;
                case 16:
                    ApplyIndexedStrings(shape, value);
                    break;
                case 17:
                    ApplyGeometryPair(shape, value);
                    break;
                case 18:
                    ApplyPolygonPoints(shape, value);
                    break;
                case 19:
                    SetBooleanAttribute(shape, 827, value);
                    break;
                // Two different attribute names map to the same property 443, so whichever comes
                // later in the element wins.
                case 20:
                case 21:
                    SetBooleanAttribute(shape, 443, value);
                    break;
                // The value is first tried as a key in the document's ColorScheme. If it is found,
                // the mapped string is parsed instead; otherwise the raw value is parsed. Case 27
                // follows the same pattern.
                case 22:
                    if (shape.Document.ColorScheme.ContainsKey(value))
                    {
                        value = shape.Document.ColorScheme[value];
                    }
                    shape.__n5feceb66ffc86f38d952786c(385, (object)ColorParser.ParseColor(value));
                    break;
                case 23:
                    // Cases 23 and 24 ignore the string value and store the result of
                    // reader.jgg(), cast to an identity type.
                    shape.__n5feceb66ffc86f38d952786c(777, (object)(ShapeGroupIdentity)reader.jgg());
                    break;
                case 24:
                    shape.__n5feceb66ffc86f38d952786c(778, (object)(ShapeIdentity)reader.jgg());
                    break;
                case 25:
                    shape.__n5feceb66ffc86f38d952786c(771, (object)EnumFormatter.aevw(value));
                    break;
                case 26:
                    SetBooleanAttribute(shape, 508, value);
                    break;
                case 27:
                    if (shape.Document.ColorScheme.ContainsKey(value))
                    {
                        value = shape.Document.ColorScheme[value];
                    }
                    shape.__n5feceb66ffc86f38d952786c(448, (object)ColorParser.ParseColor(value));
                    break;
                case 28:
                    ApplyEntry(shape, 459, value);
                    break;
                case 29:
                    SetBooleanAttribute(shape, 505, value);
                    break;
                case 30:
                    shape.__n5feceb66ffc86f38d952786c(898, value);
                    break;
                case 31:
                    shape.__n5feceb66ffc86f38d952786c(4120, value);
                    break;
                case 32:
                    shape.__n5feceb66ffc86f38d952786c(909, value);
                    break;
                case 33:
                    SetBooleanAttribute(shape, 945, value);
                    break;
                case 34:
                    SetBooleanAttribute(shape, 956, value);
                    break;
                case 35:
                    SetBooleanAttribute(shape, 826, value);
                    break;
                case 36:
                    shape.__n5feceb66ffc86f38d952786c(772, (object)EnumFormatter.aeuw(value));
                    break;
                case 37:
                    shape.__n5feceb66ffc86f38d952786c(773, (object)EnumFormatter.aeuw(value));
                    break;
                case 38:
                    shape.__n5feceb66ffc86f38d952786c(774, (object)EnumFormatter.aeuw(value));
                    break;
                case 39:
                    SetBooleanAttribute(shape, 948, value);
                    break;
                case 40:
                    SetBooleanAttribute(shape, 946, value);
                    break;
                case 41:
                    SetBooleanAttribute(shape, 947, value);
                    break;
                case 42:
                    ApplyTextProperty(shape, 915, value);
                    break;
                case 43:
                    shape.__n5feceb66ffc86f38d952786c(916, (object)EnumFormatter.aeuy(value));
                    break;
                // From and to parts are kept only when the shape is a Line; for any other shape
                // type these attributes have no effect. They are applied after the loop.
                case 44:
                    if (shape.ShapeType == WelriTec.Documents.ShapeType.Line)
                    {
                        fromParts = SplitShapeParts(value);
                    }
                    break;
                case 45:
                    if (shape.ShapeType == WelriTec.Documents.ShapeType.Line)
                    {
                        toParts = SplitShapeParts(value);
                    }
                    break;
                case 46:
                    ApplyScaledCoordinate(shape, value);
                    break;
                case 47:
                    {
                        // The pairs are stored only when ParseRegexPairs returns non-null;
                        // otherwise property 899 is left untouched.
                        CoordinatePair[] pairs = ParseRegexPairs(reader.jgf());
                        if (pairs != null)
                        {
                            shape.__n5feceb66ffc86f38d952786c(899, pairs);
                        }
                    }
                    break;
                case 48:
                    // The value is stored as its UTF-8 bytes rather than as a string.
                    shape.__n5feceb66ffc86f38d952786c(780, Encoding.UTF8.GetBytes(value));
                    break;
                case 49:
                    break;
            }
        }

        // Both fromParts[0] and fromParts[1] are indexed, so SplitShapeParts must return at least
        // two entries. Each coordinate is set only when its part's wra() check passes; otherwise
        // Left or Top keeps its current value.
        if (fromParts != null)
        {
            if (fromParts[0].wra())
            {
                shape.Left = fromParts[0].wrg();
            }
            if (fromParts[1].wra())
            {
                shape.Top = fromParts[1].wrg();
            }
        }
        // The end point is applied after Left and Top have been set from fromParts, with X and Y
        // handled by separate helpers.
        if (toParts != null)
        {
            ApplyEndPointX(toParts[0], shape);
            ApplyEndPointY(toParts[1], shape);
        }

        // A non-empty spid takes precedence, and property 4155 comes from it directly. The type
        // reference is used only when spid is empty.
        if (StringHelper.nns(spidValue))
        {
            ApplyIntegerProperty(shape, 4155, spidValue);
        }
        else if (StringHelper.nns(typeReference))
        {
            // The type reference is resolved through the context. If the resolved attributes carry
            // 4155, that value is copied; otherwise the type reference string itself is passed to
            // ApplyIntegerProperty.
            attributes = context.__n6b86b273ff34fce19d6b804e(typeReference);
            if (attributes != null && attributes.HasKey(4155))
            {
                shape.__n5feceb66ffc86f38d952786c(4155, attributes.dbf(4155));
            }
            else
            {
                ApplyIntegerProperty(shape, 4155, typeReference);
            }
            // Keys 120, 124, 125 and 828 are copied from the referenced attributes only when
            // present, so any missing key leaves the shape's own value in place.
            if (attributes != null)
            {
                if (attributes.HasKey(120))
                {
                    shape.__n5feceb66ffc86f38d952786c(120, attributes.dbf(120));
                }
                if (attributes.HasKey(124))
                {
                    shape.__n5feceb66ffc86f38d952786c(124, attributes.dbf(124));
                }
                if (attributes.HasKey(125))
                {
                    shape.__n5feceb66ffc86f38d952786c(125, attributes.dbf(125));
                }
                if (attributes.HasKey(828))
                {
                    shape.__n5feceb66ffc86f38d952786c(828, attributes.dbf(828));
                }
            }
        }

        // When an id exists it feeds property 4124, and the name only sets Name. Without an id the
        // name feeds both 4124 and Name; with neither, both stay unchanged.
        if (StringHelper.nns(idValue))
        {
            ApplyIntegerProperty(shape, 4124, idValue);
            if (StringHelper.nns(shapeName))
            {
                shape.Name = shapeName;
            }
        }
        else if (StringHelper.nns(shapeName))
        {
            ApplyIntegerProperty(shape, 4124, shapeName);
            shape.Name = shapeName;
        }
        // Every named shape is registered with the context under its name, whether or not an id
        // was given.
        if (StringHelper.nns(shapeName))
        {
            context.__n5feceb66ffc86f38d952786c(shapeName, shape);
        }

        // Child elements are read while reader.jgl(elementName) returns true, bounded by the
        // element name captured before the attributes.
        while (reader.jgl(elementName))
        {
            string childName = reader.jgd();
            if (childName != null)
            {
                // The child table is built once like the attribute table; its 23 entries map to
                // indices 0 to 22, matching the switch below.
                if (LookupTables.ahzh == null)
                {
                    Dictionary<string, int> elementTable = new Dictionary<string, int>(23);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 0);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 1);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 2);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 3);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 4);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 5);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 6);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 7);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 8);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 9);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 10);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 11);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 12);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 13);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 14);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 15);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 16);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 17);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 18);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 19);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 20);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 21);
                    elementTable.Add(WelriTec.BookmarkStart.b("", key), 22);
                    LookupTables.ahzh = elementTable;
                }
                int elementIndex;
                if (LookupTables.ahzh.TryGetValue(childName, out elementIndex))
                {
                    switch (elementIndex)
                    {
                        // Every handled case ends with continue, so recognized children never
                        // reach the skip or nested-shape logic after the switch.
                        case 0:
                            ApplyBase64Property(shape, context);
                            continue;
                        case 1:
                            context.__n6f4b6612125fb3a0daecd279();
                            continue;
                        case 2:
                            ReadShapeContent(shape, context);
                            continue;
                        case 3:
                            ReadShapeData(shape, context);
                            continue;
                        case 4:
                        // Cases 4 and 5 apply only to non-group shapes, which are cast to
                        // ShapeObject. If that shape ends up with an image and is of type
                        // NonPrimitive, property 4155 is set from a table string.
                        case 5:
                            if (!shape.IsGroup)
                            {
                                global::ShapeObject shapeObject = (global::ShapeObject)shape;
                                ReadShapeData(shapeObject, context);
                                if (shapeObject.HasImage && shape.ShapeType == WelriTec.Documents.ShapeType.NonPrimitive)
                                {
                                    ApplyIntegerProperty(shape, 4155, WelriTec.BookmarkStart.b("", key));
                                }
                            }
                            continue;
                        case 6:
                            ApplyShapeProperties(shape, reader);
                            continue;
                        case 7:
                            ApplyElementOptions(shape, reader);
                            continue;
                        case 8:
                            WriteShapeOptions(shape, reader);
                            continue;
                        case 9:
                            WriteOptionArray(shape, reader);
                            continue;
                        case 10:
                            WriteShapeProperties(shape, reader);
                            continue;
                        case 11:
                            ApplyShapeAttributes2(shape, reader);
                            continue;
                        case 12:
                            ApplyShapeChildren(shape, reader);
                            continue;
                        case 13:
                            ApplyShapeText(shape, reader);
                            continue;
                        case 14:
                            CopyShapeProperties(context, shape);
                            continue;
                        case 15:
                            ApplyShapeAttributes(shape, reader);
                            continue;
                        case 16:
                            ApplyColorAttributes(shape, reader);
                            continue;
                        case 17:
                            ApplyWrapping(shape, reader);
                            continue;
                        case 18:
                            // The presence of this element alone sets property 4099 to true; its
                            // content is not read here.
                            shape.__n5feceb66ffc86f38d952786c(4099, (object)true);
                            continue;
                        case 19:
                            // The four border elements share ApplyBorder and differ only in
                            // property id, 4106 to 4109.
                            ApplyBorder(shape, 4106, reader);
                            continue;
                        case 20:
                            ApplyBorder(shape, 4107, reader);
                            continue;
                        case 21:
                            ApplyBorder(shape, 4108, reader);
                            continue;
                        case 22:
                            ApplyBorder(shape, 4109, reader);
                            continue;
                    }
                }
            }

            // Children that are unnamed or not in the table reach this point. For a shape that is
            // not a group, the parameterless reader.jgl() is called and the loop moves to the next
            // child.
            if (shape.ShapeType != WelriTec.Documents.ShapeType.Group)
            {
                reader.jgl();
                continue;
            }
            // Inside a group, the child is read recursively with ReadChildShape, and null results
            // are dropped without affecting the group.
            WelriTec.Fields.Shape.ShapeBase child = ReadChildShape(context, true);
            if (child == null)
            {
                continue;
            }
            // A text box child is not added itself; its InternerTextbox is added in its place.
            // Other shape types are added directly.
            if (child.ShapeType != WelriTec.Documents.ShapeType.TextBox)
            {
                shape.ChildObjects.Add(child);
            }
            else
            {
                WelriTec.Fields.TextBox textBox = (child as global::ShapeObject).InternerTextbox;
                shape.ChildObjects.Add(textBox);
            }
        }

        // This runs only after every attribute and child element has been consumed, so the check
        // sees the shape with all its children already added.
        if (shape.ut())
        {
            shape.uu();
        }
    }
}
