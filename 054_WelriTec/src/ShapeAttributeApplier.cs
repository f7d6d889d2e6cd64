/*
 * Turns the attributes and child elements that the context's ShapeAttributeReader yields into
 * ShapeObject and ShapeBase instances for the context's document. BuildShape,
 * BuildBackgroundShape, ResolveShape and CreateShapePr are the entry points, and each ends up
 * calling ApplyShapeProperties or ApplyDefaultShape to read values onto a shape. ResolveShape
 * sends each child name through CreateShapeByType, which maps names to indices in a table built on
 * first use. Depending on the index, it creates a shape, delegates to ShapeFactory or the context,
 * or makes the same reader call used for unknown names. Every method fetches the reader from the
 * context rather than owning one, so they all advance one shared reader position and the order of
 * calls decides what each one reads.
 */
using System.Collections.Generic;
using System.Drawing;
internal partial class ShapeAttributeApplier
{
    /// <summary>
    /// The constructor is private and every member is static, so the class is never instantiated.
    /// </summary>
    private ShapeAttributeApplier()
    {
    }
    /// <summary>
    /// Creates a rectangle and passes it to avy on the context's object before any attribute is
    /// read, so the shape is handed over even if no attributes follow. It then reads attributes and
    /// nested children from the shared reader and returns the same instance.
    /// </summary>
    internal static global::ShapeObject BuildShape(ConversionContext context)
    {
        global::ShapeObject shapeObject;
        shapeObject = new global::ShapeObject((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), WelriTec.Documents.ShapeType.Rectangle);
        context.__n5feceb66ffc86f38d952786c().avy(shapeObject);
        // The first loop consumes the current element's attributes. It must run before the child
        // loop, which moves the reader past them.
        ShapeAttributeReader reader = context.__n8527a891e224136950ff32ca();
        while (reader.ecn())
        {
            string attributeName = reader.ecd();
            if (attributeName == null)
            {
                continue;
            }

            if (attributeName == WelriTec.Collections.ColumnCollection.b("", 6))
            {
                Color fillcolor = ColorParser2.ParseColor(reader.ecf());
                // A colour that compares equal to Color.White is not stored, so the shape keeps
                // whatever key 385 already holds.
                if (fillcolor != Color.White)
                {
                    shapeObject.__n5feceb66ffc86f38d952786c(385, fillcolor);
                }
            }
            else if (attributeName == WelriTec.Collections.ColumnCollection.b("", 6))
            {
                shapeObject.__n5feceb66ffc86f38d952786c(4147, reader.ecf());
            }
            else if (attributeName == WelriTec.Collections.ColumnCollection.b("", 6))
            {
                shapeObject.__n5feceb66ffc86f38d952786c(4148, reader.ecf());
            }
            else if (attributeName == WelriTec.Collections.ColumnCollection.b("", 6))
            {
                shapeObject.__n5feceb66ffc86f38d952786c(4149, reader.ecf());
            }
        }

        // Only one child name is applied to the shape. Any other child goes through the same
        // reader call that CreateShapeByType makes for names it does not know.
        while (reader.__n4e07408562bedb8b60ce05c1(WelriTec.Collections.ColumnCollection.b("", 6)))
        {
            string childName = reader.ecd();
            if (childName == WelriTec.Collections.ColumnCollection.b("", 6))
            {
                ApplyDefaultShape(context, shapeObject);
            }
            else
            {
                reader.__nd4735e3a265e16eee03f5971();
            }
        }

        return shapeObject;
    }
    /// <summary>
    /// Unlike BuildShape, this returns nothing. The new rectangle reaches the caller only through
    /// the Background assigned on the context's object, which wraps it before any child is read.
    /// </summary>
    internal static void BuildBackgroundShape(ConversionContext context)
    {
        global::ShapeObject shapeObject;
        shapeObject = new global::ShapeObject((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), WelriTec.Documents.ShapeType.Rectangle);
        context.__n5feceb66ffc86f38d952786c().Background = new WelriTec.Background(context.__n5feceb66ffc86f38d952786c(), shapeObject);
        ShapeAttributeReader reader = context.__n8527a891e224136950ff32ca();
        while (reader.__n4e07408562bedb8b60ce05c1(WelriTec.Collections.ColumnCollection.b("", 15)))
        {
            string childName = reader.ecd();
            if (childName == null)
            {
                continue;
            }

            // This branch makes the same context call as index 1 in CreateShapeByType.
            if (childName == WelriTec.Collections.ColumnCollection.b("", 15))
            {
                context.__n9400f1b21cb527d7fa3d3eab();
            }
            else if (childName == WelriTec.Collections.ColumnCollection.b("", 15))
            {
                // The choice between the two appliers rests on reader.ecc(), which is compared
                // once per branch. A name matching neither branch leaves the shape untouched for
                // that child.
                if (reader.ecc() == WelriTec.Collections.ColumnCollection.b("", 15))
                {
                    ApplyShapeProperties(context, shapeObject);
                }
                else if (reader.ecc() == WelriTec.Collections.ColumnCollection.b("", 15))
                {
                    ApplyDefaultShape(context, shapeObject);
                }
            }
        }
    }
    /// <summary>
    /// Reads attribute pairs from the shared reader until ecn() returns false. The value is fetched
    /// before the name, so a value is also consumed for entries whose name is null, which are then
    /// skipped.
    /// </summary>
    private static void ApplyShapeProperties(ConversionContext context, WelriTec.Fields.Shape.ShapeBase shape)
    {
        ShapeAttributeReader reader = context.__n8527a891e224136950ff32ca();
        while (reader.ecn())
        {
            string value = reader.ecf();
            string attributeName = reader.ecd();
            if (attributeName == null)
            {
                continue;
            }

            if (attributeName == WelriTec.Collections.ColumnCollection.b("", 3))
            {
                // A colour value is parsed only when it differs from the compared string. It is
                // stored under key 385, the same key BuildShape uses for its parsed colour.
                if (value != WelriTec.Collections.ColumnCollection.b("", 3))
                {
                    shape.__n5feceb66ffc86f38d952786c(385, ColorParser2.ParseColor(value));
                }
            }
            else if (attributeName == WelriTec.Collections.ColumnCollection.b("", 3))
            {
                // This value is not stored as read. It first passes through the context's
                // conversion method, and key 4111 gets the result.
                shape.__n5feceb66ffc86f38d952786c(4111, context.__nb17ef6d19c7a5b1ee83b907c(value));
            }
        }
    }
    /// <summary>
    /// Builds a throwaway shape with no explicit type only to run the default attribute pass on it,
    /// then returns its ShapePr. The shape object itself is not kept.
    /// </summary>
    internal static ShapeAttributes CreateShapePr(ConversionContext context)
    {
        global::ShapeObject shapeObject;
        shapeObject = new global::ShapeObject((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c());
        ApplyDefaultShape(context, shapeObject);
        return shapeObject.ShapePr;
    }
    /// <summary>
    /// Calls ecm(), takes the current name from ecd(), and loops while the reader reports children
    /// under that name. Each child goes to CreateShapeByType with forBackground false. A later
    /// non-null shape replaces an earlier one, so the last created shape wins, and null comes back
    /// if none was created.
    /// </summary>
    internal static WelriTec.Fields.Shape.ShapeBase ResolveShape(ConversionContext context)
    {
        WelriTec.Fields.Shape.ShapeBase shapeObject = null;
        ShapeAttributeReader reader = context.__n8527a891e224136950ff32ca();
        reader.ecm();
        string shape = reader.ecd();
        while (reader.__n4e07408562bedb8b60ce05c1(shape))
        {
            WelriTec.Fields.Shape.ShapeBase createdShape = CreateShapeByType(context, false);
            if (createdShape != null)
            {
                shapeObject = createdShape;
            }
        }

        return shapeObject;
    }
    /// <summary>
    /// Returns null for a missing name, an unknown name, and indices 0, 1, 10, 11, 12 and 15. Only
    /// the branches that assign shapeObject yield a shape, and the flag is passed unchanged to
    /// ApplyShapeProperties.
    /// </summary>
    private static WelriTec.Fields.Shape.ShapeBase CreateShapeByType(ConversionContext context, bool forBackground)
    {
        WelriTec.Fields.Shape.ShapeBase shapeObject = null;
        ShapeAttributeReader reader = context.__n8527a891e224136950ff32ca();
        string shapeChildName = reader.ecd();
        if (shapeChildName == null)
        {
            reader.__nd4735e3a265e16eee03f5971();
            return shapeObject;
        }

        // The table is stored in the static LookupTables.afxj on first use and reused on every
        // later call. Dictionary.Add rejects duplicate keys, so the sixteen names must stay
        // distinct.
        if (LookupTables.afxj == null)
        {
            Dictionary<string, int> shapeTable = new Dictionary<string, int>(16);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 0);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 1);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 2);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 3);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 4);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 5);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 6);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 7);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 8);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 9);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 10);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 11);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 12);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 13);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 14);
            shapeTable.Add(WelriTec.Collections.ColumnCollection.b("", 17), 15);
            LookupTables.afxj = shapeTable;
        }

        // TryGetValue sets shapeIndex whenever it returns true. The -1 only matters when the
        // lookup fails, and that path returns before the switch.
        int shapeIndex = -1;
        if (!LookupTables.afxj.TryGetValue(shapeChildName, out shapeIndex))
        {
            reader.__nd4735e3a265e16eee03f5971();
            return shapeObject;
        }

        switch (shapeIndex)
        {
            // Reads a name with ece, passing null as the second argument, builds attributes
            // through CreateShapePr from the same reader, and hands both to the context. No shape
            // is returned for this case.
            case 0:
                {
                    string reName = reader.ece(WelriTec.Collections.ColumnCollection.b("", 17), (string)null);
                    ShapeAttributes shapeAttributes = CreateShapePr(context);
                    context.__n5feceb66ffc86f38d952786c(reName, shapeAttributes);
                }

                break;
            case 1:
                context.__n9400f1b21cb527d7fa3d3eab();
                break;
            case 2:
                shapeObject = new GroupShape(context.__n5feceb66ffc86f38d952786c());
                ApplyShapeProperties(context, shapeObject, forBackground);
                break;
            // Both indices build the same shape: untyped at construction, then set to NonPrimitive
            // before attributes are read.
            case 3:
            case 4:
                shapeObject = new global::ShapeObject((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c());
                shapeObject.SetShapeType(WelriTec.Documents.ShapeType.NonPrimitive);
                ApplyShapeProperties(context, shapeObject, forBackground);
                break;
            case 5:
                shapeObject = new global::ShapeObject((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), WelriTec.Documents.ShapeType.Rectangle);
                ApplyShapeProperties(context, shapeObject, forBackground);
                break;
            case 6:
                shapeObject = new global::ShapeObject((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), WelriTec.Documents.ShapeType.RoundRectangle);
                ApplyShapeProperties(context, shapeObject, forBackground);
                break;
            case 7:
                shapeObject = new global::ShapeObject((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), WelriTec.Documents.ShapeType.Line);
                ApplyShapeProperties(context, shapeObject, forBackground);
                break;
            case 8:
                shapeObject = new global::ShapeObject((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), WelriTec.Documents.ShapeType.Ellipse);
                ApplyShapeProperties(context, shapeObject, forBackground);
                break;
            case 9:
                shapeObject = CreateImageShape(context);
                break;
            // These names are recognised but produce nothing. They get the same reader call as
            // unknown names.
            case 10:
            case 11:
            case 12:
                reader.__nd4735e3a265e16eee03f5971();
                break;
            case 13:
                shapeObject = ShapeFactory.pfy(context);
                break;
            case 14:
                shapeObject = ShapeFactory.pfx(context);
                break;
            case 15:
                ShapeFactory.pfz(context);
                break;
            default:
                reader.__nd4735e3a265e16eee03f5971();
                break;
        }

        return shapeObject;
    }
    /// <summary>
    /// Sets nine fixed properties, such as Inline wrapping and no flip, before the attribute loop.
    /// Attribute values read later are added on top of these defaults.
    /// </summary>
    private static global::ShapeObject CreateImageShape(ConversionContext context)
    {
        global::ShapeObject shapeObject;
        shapeObject = new global::ShapeObject((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c());
        shapeObject.SetShapeType(WelriTec.Documents.ShapeType.Image);
        shapeObject.__n5feceb66ffc86f38d952786c(959, false);
        shapeObject.__n5feceb66ffc86f38d952786c(508, false);
        shapeObject.__n5feceb66ffc86f38d952786c(4097, WelriTec.Documents.TextWrappingStyle.Inline);
        shapeObject.__n5feceb66ffc86f38d952786c(127, true);
        shapeObject.__n5feceb66ffc86f38d952786c(4096, WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None);
        shapeObject.__n5feceb66ffc86f38d952786c(4103, WelriTec.Collections.ColumnCollection.b("", 7));
        shapeObject.__n5feceb66ffc86f38d952786c(958, true);
        shapeObject.__n5feceb66ffc86f38d952786c(951, false);
        shapeObject.__n5feceb66ffc86f38d952786c(952, true);
        ShapeAttributeReader reader = context.__n8527a891e224136950ff32ca();
        while (reader.__n4e07408562bedb8b60ce05c1(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            // Here the value comes from eco() rather than ecf(). As in ApplyShapeProperties, it is
            // read before the name, so entries with a null name still consume a value.
            string value = reader.eco();
            string attributeName = reader.ecd();
            if (attributeName == null)
            {
                continue;
            }

            if (attributeName == WelriTec.Collections.ColumnCollection.b("", 7))
            {
                shapeObject.__n5feceb66ffc86f38d952786c(922, value);
                // The raw value is always stored under key 922. Key 920 is set only when kgl maps
                // the value to something other than ScriptLanguage.None, so an unmapped value
                // leaves 920 at whatever it held.
                WelriTec.Fields.Shape.ScriptLanguage scriptLang = ValueConverter.kgl(value);
                if (scriptLang != WelriTec.Fields.Shape.ScriptLanguage.None)
                {
                    shapeObject.__n5feceb66ffc86f38d952786c(920, scriptLang);
                }
            }
            else if (attributeName == WelriTec.Collections.ColumnCollection.b("", 7))
            {
                shapeObject.__n5feceb66ffc86f38d952786c(919, value);
            }
            else if (attributeName == WelriTec.Collections.ColumnCollection.b("", 7))
            {
                shapeObject.__n5feceb66ffc86f38d952786c(910, value);
            }
        }

        return shapeObject;
    }
    /// <summary>
    /// Calls the three-argument ApplyShapeProperties with forBackground fixed to false.
    /// </summary>
    private static void ApplyDefaultShape(ConversionContext context, WelriTec.Fields.Shape.ShapeBase shape)
    {
        ApplyShapeProperties(context, shape, false);
    }
    /// <summary>
    /// Does nothing unless huc() is true. It then passes the absolute difference between hui() and
    /// shape.Left to xj, and moves Left down to hui() when hui() is smaller. Example: hui 10 and
    /// Left 4 leave Left at 4 and pass 6. Hui 3 and Left 8 set Left to 3 and pass 5.
    /// </summary>
    private static void ClampLeft(PositionValue position, WelriTec.Fields.Shape.ShapeBase shape)
    {
        if (!position.huc())
        {
            return;
        }

        double left = position.hui() - shape.Left;
        if (position.hui() < shape.Left)
        {
            left = shape.Left - position.hui();
            shape.Left = position.hui();
        }

        shape.xj(left);
    }
    /// <summary>
    /// Mirrors ClampLeft for the vertical axis, passing the absolute difference to xk. Example: hui
    /// 2 and Top 7 set Top to 2 and pass 5, while hui 9 and Top 7 keep Top and pass 2.
    /// </summary>
    private static void ClampTop(PositionValue position, WelriTec.Fields.Shape.ShapeBase shape)
    {
        if (!position.huc())
        {
            return;
        }

        double top = position.hui() - shape.Top;
        if (shape.Top > position.hui())
        {
            top = shape.Top - position.hui();
            shape.Top = position.hui();
        }

        shape.xk(top);
    }
    private const string UnsupportedElementMessage = "Import of element '{0}' is not supported.";
    private static readonly char[] Delimiters;
}
