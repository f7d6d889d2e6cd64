/*
 * Maps a shape element's markup onto a shape object in two passes over one reader. The first pass
 * walks the element's attributes and turns each name into a case number through a lazily built
 * dictionary. Most values go straight into the shape's numbered attributes. A few values depend on
 * one another: the id, spid, spt and type values and the line's from and to positions. These are
 * held in locals and settled after the loop, so they take effect however the attributes are
 * ordered in the input. The second pass walks the child elements through a second dictionary, and
 * group shapes build their unknown children as nested shapes. Finalization runs last.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class ShapeAttributeApplier
{
    /// <summary>
    /// Key passed with every DecodeString call that builds the two name maps and the child-pass
    /// shape-type value.
    /// </summary>
    private const int StringKey = 13;

    /// <summary>
    /// Static caches built on first use by the getters below and shared by every call; each maps a
    /// decoded name to its case number in the switches of ApplyShapeProperties.
    /// </summary>
    private static Dictionary<string, int> attributeIndexMap;
    private static Dictionary<string, int> childElementIndexMap;

    /// <summary>
    /// The flag argument is only forwarded to the four-argument overload for attribute case 6.
    /// </summary>
    private static void ApplyShapeProperties(ConversionContext context, ShapeBase shape, bool flag)
    {
        ShapeAttributeReader reader = context.GetReader();
        // Captured before the attribute loop moves the reader, because LocalName then reports
        // attribute names; the child loop at the end needs the element's own name to know when its
        // children end.
        string elementName = reader.LocalName();
        string idValue = null;
        string spidValue = null;
        string sptValue = null;
        string typeValue = null;
        // Filled only for Line shapes; a null here means the attribute was absent or the shape is
        // not a line, and the post-loop step is then skipped.
        PositionValue[] fromValues = null;
        PositionValue[] toValues = null;

        while (reader.MoveToNextAttribute())
        {
            string value = reader.Value();
            string attributeName = reader.LocalName();
            int attributeIndex;
            // Attributes with a null name or a name missing from the map are skipped without
            // error.
            if (attributeName == null || !GetAttributeIndexMap().TryGetValue(attributeName, out attributeIndex))
            {
                continue;
            }

            switch (attributeIndex)
            {
                case 0:
                    idValue = value;
                    break;
                case 1:
                    spidValue = value;
                    break;
                case 2:
                    sptValue = value;
                    break;
                case 3:
                    typeValue = value;
                    break;
                case 4:
                    // Each SetShapeAttr call stores a value under a numeric attribute key; the
                    // key, not the case number, decides which shape property is meant.
                    shape.SetShapeAttr(1280, ValueConverter.ParseAlignment(value));
                    break;
                case 5:
                    shape.SetShapeAttr(897, value);
                    break;
                case 6:
                    ApplyShapeProperties(shape, value, context, reader, flag);
                    break;
                // Recognised but deliberately left without effect, as is case 49.
                case 7:
                    break;
                case 8:
                    shape.ShapePr.Borders().Top.Color = ColorParser2.ParseColor(value);
                    break;
                case 9:
                    shape.ShapePr.Borders().Left.Color = ColorParser2.ParseColor(value);
                    break;
                case 10:
                    shape.ShapePr.Borders().Bottom.Color = ColorParser2.ParseColor(value);
                    break;
                case 11:
                    shape.ShapePr.Borders().Right.Color = ColorParser2.ParseColor(value);
                    break;
                case 12:
                    ApplyBoolFlag(shape, 944, value);
                    break;
                case 13:
                    ApplyBoolFlag(shape, 950, value);
                    break;
                case 14:
                    // An origin with a single number fills only X; for example, a parsed array of
                    // {5} gives origin (5, 0), and an empty array gives (0, 0).
                    if (StringHelper.HasText(value))
                    {
                        int[] origin = ParseIntArray(value);
                        int originX = origin.Length > 0 ? origin[0] : 0;
                        int originY = origin.Length > 1 ? origin[1] : 0;
                        shape.CoordOrigin = new Point(originX, originY);
                    }
                    break;
                case 15:
                    Size coordSize;
                    // When the value has no text, the coordinate size falls back to 1000 by 1000
                    // rather than being left unset, so SetCoordSize runs for every occurrence of
                    // this attribute.
                    if (StringHelper.HasText(value))
                    {
                        int[] size = ParseIntArray(value);
                        int width = size.Length > 0 ? size[0] : 0;
                        int height = size.Length > 1 ? size[1] : 0;
                        coordSize = new Size(width, height);
                    }
                    else
                    {
                        coordSize = new Size(1000, 1000);
                    }
                    shape.SetCoordSize(coordSize);
                    break;
                case 16:
                    SetIndexedProperties(shape, value);
                    break;
                case 17:
                    SetPathBounds(shape, value);
                    break;
                case 18:
                    BuildPath(shape, value);
                    break;
                case 19:
                    ApplyBoolFlag(shape, 827, value);
                    break;
                // Two distinct attribute names share key 443 and the same boolean handling.
                case 20:
                case 21:
                    ApplyBoolFlag(shape, 443, value);
                    break;
                case 22:
                    // A value that is a key in the document's color scheme is first replaced by
                    // the scheme's mapped value; any other value is parsed as a color directly.
                    if (shape.Document.ColorScheme.ContainsKey(value))
                    {
                        value = shape.Document.ColorScheme[value];
                    }
                    shape.SetShapeAttr(385, ColorParser2.ParseColor(value));
                    break;
                case 23:
                    // Reads the value through ValueAsInt rather than the string and casts it to
                    // the enum, so numbers outside the enum's named members are stored as they
                    // are.
                    shape.SetShapeAttr(777, (DiagramNodeLayout)reader.ValueAsInt());
                    break;
                case 24:
                    shape.SetShapeAttr(778, (DiagramNodeKind)reader.ValueAsInt());
                    break;
                case 25:
                    shape.SetShapeAttr(771, ValueConverter.ParseUnitValue(value));
                    break;
                case 26:
                    ApplyBoolFlag(shape, 508, value);
                    break;
                case 27:
                    if (shape.Document.ColorScheme.ContainsKey(value))
                    {
                        value = shape.Document.ColorScheme[value];
                    }
                    shape.SetShapeAttr(448, ColorParser2.ParseColor(value));
                    break;
                case 28:
                    SetPropertyFromString(shape, 459, value);
                    break;
                case 29:
                    ApplyBoolFlag(shape, 505, value);
                    break;
                case 30:
                    shape.SetShapeAttr(898, value);
                    break;
                case 31:
                    shape.SetShapeAttr(4120, value);
                    break;
                case 32:
                    shape.SetShapeAttr(909, value);
                    break;
                case 33:
                    ApplyBoolFlag(shape, 945, value);
                    break;
                case 34:
                    ApplyBoolFlag(shape, 956, value);
                    break;
                case 35:
                    ApplyBoolFlag(shape, 826, value);
                    break;
                case 36:
                    shape.SetShapeAttr(772, ValueConverter.ParseTriState(value));
                    break;
                case 37:
                    shape.SetShapeAttr(773, ValueConverter.ParseTriState(value));
                    break;
                case 38:
                    shape.SetShapeAttr(774, ValueConverter.ParseTriState(value));
                    break;
                case 39:
                    ApplyBoolFlag(shape, 948, value);
                    break;
                case 40:
                    ApplyBoolFlag(shape, 946, value);
                    break;
                case 41:
                    ApplyBoolFlag(shape, 947, value);
                    break;
                case 42:
                    SetTextProperty(shape, 915, value);
                    break;
                case 43:
                    shape.SetShapeAttr(916, ValueConverter.ParseMode(value));
                    break;
                case 44:
                    // Position lists are parsed only for Line shapes; other shapes ignore these
                    // attributes.
                    if (shape.ShapeType == ShapeType.Line)
                    {
                        fromValues = ParseValueList(value);
                    }
                    break;
                case 45:
                    if (shape.ShapeType == ShapeType.Line)
                    {
                        toValues = ParseValueList(value);
                    }
                    break;
                case 46:
                    WriteShapeWidth(shape, value);
                    break;
                case 47:
                    // Re-reads the raw value from the reader; when parsing returns null, attribute
                    // 899 is left unset.
                    PointValue[] points = ParseKeyValuePairs(reader.Value());
                    if (points != null)
                    {
                        shape.SetShapeAttr(899, points);
                    }
                    break;
                case 48:
                    // Stores the raw string's UTF-8 bytes, not a parsed form.
                    shape.SetShapeAttr(780, Encoding.UTF8.GetBytes(value));
                    break;
                case 49:
                    break;
            }
        }

        // Entry 0 is the horizontal and entry 1 the vertical position; an entry without a value
        // keeps the shape's current Left or Top.
        if (fromValues != null)
        {
            if (fromValues[0].HasValue())
            {
                shape.Left = fromValues[0].Value();
            }
            if (fromValues[1].HasValue())
            {
                shape.Top = fromValues[1].Value();
            }
        }
        // Runs after the from-values are applied, so ClampLeft and ClampTop receive a shape whose
        // Left and Top already reflect the from attribute.
        if (toValues != null)
        {
            ClampLeft(toValues[0], shape);
            ClampTop(toValues[1], shape);
        }

        // spt takes precedence over type for shape-type key 4155; the four type-defined attributes
        // below are copied only on the type path.
        if (StringHelper.HasText(sptValue))
        {
            WriteParsedInt(shape, 4155, sptValue);
        }
        else if (StringHelper.HasText(typeValue))
        {
            // Looks up a previously read shape-type definition by the type value. When one defines
            // key 4155, that value is copied; otherwise the type string itself is parsed as the
            // number.
            ShapeAttributes typeAttributes = context.FindShapeType(typeValue);
            if (typeAttributes != null && typeAttributes.HasKey(4155))
            {
                shape.SetShapeAttr(4155, typeAttributes.GetAttr(4155));
            }
            else
            {
                WriteParsedInt(shape, 4155, typeValue);
            }

            if (typeAttributes != null)
            {
                // Copies each of keys 120, 124, 125 and 828 only when the definition has it, so
                // shape values already set for missing keys stay intact.
                if (typeAttributes.HasKey(120))
                {
                    shape.SetShapeAttr(120, typeAttributes.GetAttr(120));
                }
                if (typeAttributes.HasKey(124))
                {
                    shape.SetShapeAttr(124, typeAttributes.GetAttr(124));
                }
                if (typeAttributes.HasKey(125))
                {
                    shape.SetShapeAttr(125, typeAttributes.GetAttr(125));
                }
                if (typeAttributes.HasKey(828))
                {
                    shape.SetShapeAttr(828, typeAttributes.GetAttr(828));
                }
            }
        }

        // With spid present, spid supplies key 4124 and id becomes the shape's Name. Without spid,
        // id supplies key 4124 and Name is not set here.
        if (StringHelper.HasText(spidValue))
        {
            WriteParsedInt(shape, 4124, spidValue);
            if (StringHelper.HasText(idValue))
            {
                shape.Name = idValue;
            }
        }
        else if (StringHelper.HasText(idValue))
        {
            WriteParsedInt(shape, 4124, idValue);
        }
        // Registration by id happens whichever branch above ran, so a shape with both id and spid
        // is still found by its id.
        if (StringHelper.HasText(idValue))
        {
            context.RegisterShape(idValue, shape);
        }

        // Reads child elements until the element captured at the start ends; each child handler
        // must consume its element so the loop stays in step.
        while (reader.ReadChild(elementName))
        {
            string childName = reader.LocalName();
            int childIndex;
            // Unknown or null child names become -1 and fall through to the default branch.
            if (childName == null || !GetChildElementIndexMap().TryGetValue(childName, out childIndex))
            {
                childIndex = -1;
            }

            switch (childIndex)
            {
                case 0:
                    WriteEmbeddedImage(shape, context);
                    break;
                case 1:
                    context.ReadExtraElement();
                    break;
                case 2:
                    ApplyFillAttributes(shape, context);
                    break;
                case 3:
                    ApplyPictureAttributes(shape, context);
                    break;
                case 4:
                case 5:
                    // Groups are skipped because the cast to ShapeObject only holds for non-group
                    // shapes.
                    if (!shape.IsGroup)
                    {
                        ShapeObject shapeObject = (ShapeObject)shape;
                        ApplyShapeObjectImageAttributes(shapeObject, context);
                        // After image attributes are applied, a non-primitive shape that now holds
                        // an image has key 4155 overwritten with the decoded value, replacing what
                        // the attribute pass set.
                        if (shapeObject.HasImage && shape.ShapeType == ShapeType.NonPrimitive)
                        {
                            WriteParsedInt(shape, 4155, ColumnCollection.DecodeString("", StringKey));
                        }
                    }
                    break;
                case 6:
                    WriteShapeAttributes(shape, reader);
                    break;
                case 7:
                    WriteFillProperties(shape, reader);
                    break;
                case 8:
                    WriteLineProperties(shape, reader);
                    break;
                case 9:
                    WriteStyleEntries(shape, reader);
                    break;
                case 10:
                    WriteShapeOptions(shape, reader);
                    break;
                case 11:
                    WriteShapeFlags(shape, reader);
                    break;
                case 12:
                    WriteShapeRecords(shape, reader);
                    break;
                case 13:
                    WriteShapeStyle(shape, reader);
                    break;
                case 14:
                    ApplyShapeProperties2(context, shape);
                    break;
                case 15:
                    ApplyTextFlowStyle(shape, reader);
                    break;
                case 16:
                    ApplyShapeFormatting(shape, reader);
                    break;
                case 17:
                    ApplyWrapStyle(shape, reader);
                    break;
                case 18:
                    // Only the child's presence matters: key 4099 is set to true, and its content
                    // is not read here.
                    shape.SetShapeAttr(4099, true);
                    break;
                case 19:
                    // Cases 19 to 22 share one handler and differ only in the border key, 4106 to
                    // 4109.
                    ApplyBorder(shape, 4106, reader);
                    break;
                case 20:
                    ApplyBorder(shape, 4107, reader);
                    break;
                case 21:
                    ApplyBorder(shape, 4108, reader);
                    break;
                case 22:
                    ApplyBorder(shape, 4109, reader);
                    break;
                default:
                    // In a group, an unrecognised child is built as a nested shape by
                    // CreateShapeByType and added only when that call returns non-null. Elsewhere
                    // the element is skipped whole, so its content is not taken for siblings.
                    if (shape.ShapeType == ShapeType.Group)
                    {
                        ShapeBase child = CreateShapeByType(context, true);
                        if (child != null)
                        {
                            shape.ChildObjects.Add(child);
                        }
                    }
                    else
                    {
                        reader.SkipElement();
                    }
                    break;
            }
        }

        // Runs once, after both passes, so finalization sees every attribute and child the element
        // supplied.
        if (shape.RequiresFinalize())
        {
            shape.FinalizeShape();
        }
    }

    /// <summary>
    /// Array position i becomes case i in the attribute switch, so inserting, removing or
    /// reordering an entry shifts every later case and must be matched there.
    /// </summary>
    private static Dictionary<string, int> GetAttributeIndexMap()
    {
        if (attributeIndexMap == null)
        {
            attributeIndexMap = BuildIndexMap(new string[]
            {
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey)
            });
        }
        return attributeIndexMap;
    }

    private static Dictionary<string, int> GetChildElementIndexMap()
    {
        // Built the same way as the attribute map; entry i here matches case i of the
        // child-element switch.
        if (childElementIndexMap == null)
        {
            childElementIndexMap = BuildIndexMap(new string[]
            {
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey),
                ColumnCollection.DecodeString("", StringKey)
            });
        }
        return childElementIndexMap;
    }

    /// <summary>
    /// Maps each key to its array index, for example {"a", "b"} to a→0 and b→1. Dictionary.Add
    /// throws on a null or repeated key, so the keys must be distinct and non-null.
    /// </summary>
    private static Dictionary<string, int> BuildIndexMap(string[] keys)
    {
        Dictionary<string, int> map = new Dictionary<string, int>(keys.Length);
        for (int i = 0; i < keys.Length; i++)
        {
            map.Add(keys[i], i);
        }
        return map;
    }
}
