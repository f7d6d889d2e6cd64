/*
 * Reads shape markup from XML in two ways: it maps style property names onto a text box's format
 * fields, and it scans a shape's XML stream to decide what kind of shape it holds. Both
 * ApplyStyleProperty and DetectShapeType build a static name-to-index dictionary on their first
 * use and then switch on the index. After that first build, each name costs one dictionary lookup.
 * Style names with no mapping are not dropped; they are kept as joined name-value text in the
 * format's style property list. The small parse helpers turn style values into the enum or number
 * that a switch case assigns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Maps each known style property name to a case of the switch in ApplyStyleProperty. It is
    /// static, so once built it is shared by every reader instance.
    /// </summary>
    private static Dictionary<string, int> styleKeyIndex;

    /// <summary>
    /// Maps element local names to the cases of the switch in DetectShapeType. Like styleKeyIndex,
    /// it is static and built lazily on the first element that reaches the lookup.
    /// </summary>
    private static Dictionary<string, int> shapeElementIndex;

    /// <summary>
    /// Sets the value of a shape style property on the specified text box.
    /// </summary>
    /// <param name="textBox">The text box to which to add the value.</param>
    /// <param name="name">The style property name.</param>
    /// <param name="value">The property value to set.</param>
    private void ApplyStyleProperty(TextBox textBox, string name, string value)
    {
        int index;

        // A null name skips the lookup, because Dictionary.TryGetValue throws on a null key. Such
        // a name falls through to the raw-text store at the end of the method.
        if (name != null)
        {
            if (styleKeyIndex == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(22)
                {
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 0 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 1 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 2 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 3 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 4 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 5 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 6 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 7 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 8 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 9 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 10 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 11 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 12 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 13 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 14 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 15 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 16 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 17 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 18 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 19 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 20 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 3), 21 }
                };
                styleKeyIndex = dictionary;
            }

            // Every matched case returns. Only names missing from the dictionary, or whose index
            // has no case, reach the DocxStyleProps line below.
            if (styleKeyIndex.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0:
                        textBox.Format.HorizontalPosition = ParseLength2(value);
                        return;
                    case 1:
                        textBox.Format.VerticalPosition = ParseLength2(value);
                        return;
                    case 2:
                        textBox.Format.Width = ParseLength2(value);
                        return;
                    case 3:
                        textBox.Format.Height = ParseLength2(value);
                        return;
                    case 4:
                        // int.Parse with the invariant culture throws FormatException for text
                        // that is not a plain integer. The sign and digits are read the same way
                        // whatever the current culture is.
                        int order = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        textBox.Format.OrderIndex = (long)order;
                        // Zero or a negative order puts the box behind text, and a positive order
                        // puts it in front. For example, "-251" stores OrderIndex -251 with
                        // Behind, while "5" stores 5 with InFrontOfText.
                        textBox.Format.IsBelowText = !(order > 0);
                        if (textBox.Format.IsBelowText)
                        {
                            textBox.Format.TextWrappingStyle = TextWrappingStyle.Behind;
                            return;
                        }
                        textBox.Format.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                        return;
                    case 5:
                        textBox.Format.HorizontalAlignment = ParseHorizontalAlignment(value);
                        return;
                    case 6:
                        textBox.Format.VerticalAlignment = ParseVerticalAlignment2(value);
                        return;
                    case 7:
                        textBox.Format.VerticalOrigin = ParseVerticalOrigin(value);
                        return;
                    case 8:
                        textBox.Format.HorizontalOrigin = ParseHorizontalOrigin(value);
                        return;
                    case 9:
                        // The four percent fields store the parsed length divided by ten. For
                        // example, a parsed 500 becomes 50.
                        textBox.Format.LeftPercent = ParseLength2(value) / 10f;
                        return;
                    case 10:
                        textBox.Format.TopPercent = ParseLength2(value) / 10f;
                        return;
                    case 11:
                        textBox.Format.WidthPercent = ParseLength2(value) / 10f;
                        return;
                    case 12:
                        textBox.Format.HeightPercent = ParseLength2(value) / 10f;
                        return;
                    case 13:
                        // Relative width is read with the horizontal origin parser, and relative
                        // height (case 14) with the vertical one.
                        textBox.Format.RelationWidth = ParseHorizontalOrigin(value);
                        return;
                    case 14:
                        textBox.Format.RelationHeight = ParseVerticalOrigin(value);
                        return;
                    case 15:
                        // TextAnchor uses ParseVerticalAlignment, which returns
                        // ShapeVerticalAlignment. Case 6 uses ParseVerticalAlignment2 instead.
                        textBox.Format.TextAnchor = ParseVerticalAlignment(value);
                        return;
                    case 16:
                        // The parsed angle is rounded to a whole number with Math.Round, which by
                        // default rounds midpoints to the even neighbour. A negative result has
                        // 360 added, so -90 becomes 270. 45.6 becomes 46 and is stored as is.
                        int rotation = (int)Math.Round((double)ParseLength2(value));
                        if (rotation >= 0)
                        {
                            textBox.Format.Rotation = (float)rotation;
                            return;
                        }
                        textBox.Format.Rotation = (float)(360 + rotation);
                        return;
                    case 17:
                        textBox.Format.WrapDistanceLeft = ParseLength2(value);
                        return;
                    case 18:
                        textBox.Format.WrapDistanceRight = ParseLength2(value);
                        return;
                    case 19:
                        textBox.Format.WrapDistanceTop = ParseLength2(value);
                        return;
                    case 20:
                        textBox.Format.WrapDistanceBottom = ParseLength2(value);
                        return;
                    case 21:
                        textBox.Format.TextBoxWrapMode = ParseWrapMode(value);
                        return;
                }
            }
        }

        // The name and the value are joined with a separator string and added to the list. A null
        // name adds nothing before the separator, since string concatenation treats null as empty.
        textBox.Format.DocxStyleProps.Add(name + Spire.CompoundFile.Doc.ClipboardData.b("", 3) + value);
    }

    /// <summary>
    /// Gets the <see cref="TextBoxWrapMode"/> enumeration that is associated with the
    /// specified string.
    /// </summary>
    /// <param name="value">The string.</param>
    private TextBoxWrapMode ParseWrapMode(string value)
    {
        // Only an exact match of one string gives None. Null and every other value give Square.
        if (value != null && value == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
        {
            return TextBoxWrapMode.None;
        }
        return TextBoxWrapMode.Square;
    }

    /// <summary>
    /// Gets the shape vertical alignment of the specified string.
    /// </summary>
    /// <param name="value">The string.</param>
    private ShapeVerticalAlignment ParseVerticalAlignment(string value)
    {
        // Null and every unmatched string give None, so the caller always gets a defined value.
        if (value == null)
        {
            return ShapeVerticalAlignment.None;
        }
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
        {
            return ShapeVerticalAlignment.Center;
        }
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
        {
            return ShapeVerticalAlignment.Top;
        }
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
        {
            return ShapeVerticalAlignment.Bottom;
        }
        return ShapeVerticalAlignment.None;
    }

    /// <summary>
    /// Splits the specified string into a key and a value.
    /// </summary>
    /// <param name="value">The string.</param>
    private string[] SplitKeyValue(string value)
    {
        char[] separator;
        string[] result;

        // A substring is removed before splitting. A null value throws here.
        value = value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), string.Empty);
        separator = new char[1] { ':' };

        result = value.Split(separator);
        // After the removal, exactly one colon yields a two-element array. No colon, or two or
        // more colons, yields null, so callers must check the result for null.
        if (result.Length == 2)
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Gets the <see cref="ShapeType"/> enumeration that is associated with the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    private ShapeType DetectShapeType(MemoryStream stream)
    {
        // The reader's current local name must equal one of the two accepted names, or
        // XmlException is thrown before any scanning.
        XmlReader reader = TextFormatHelpers.OpenXmlReader((Stream)stream);
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 8)
            && reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 8))
        {
            throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        }

        // These locals collect evidence across the whole scan. The checks after the loop use them
        // only when no element caused an early return.
        string shapeId = null;
        string shapeTypeValue = null;
        string imageTitle = null;
        string relationId = null;
        string linkValue = null;
        bool hasImageData = false;
        bool hasTextBox = false;
        bool hasShape = false;
        bool hasTextPath = false;
        string name;
        int index;

        // Every node is read, but only elements with a non-null local name are matched.
        while (reader.Read())
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            if ((name = reader.LocalName) == null)
            {
                continue;
            }

            // The table is built inside the loop, but only while the static field is still null.
            // After the first element, later iterations reuse it.
            if (shapeElementIndex == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(12)
                {
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 0 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 1 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 2 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 3 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 4 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 5 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 6 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 7 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 8 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 9 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 10 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 8), 11 }
                };
                shapeElementIndex = dictionary;
            }

            if (!shapeElementIndex.TryGetValue(name, out index))
            {
                continue;
            }

            // Some elements decide the type at once (cases 0, 1, 9, 10), while others only set
            // flags or capture attributes. The first deciding element in document order therefore
            // wins over anything after it.
            switch (index)
            {
                case 0:
                    return ShapeType.GroupedShape;
                case 1:
                    return ShapeType.OleObject;
                case 2:
                    shapeTypeValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                    shapeId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                    hasShape = true;
                    break;
                case 3:
                    hasTextPath = true;
                    break;
                case 4:
                case 5:
                    hasTextBox = true;
                    break;
                case 6:
                    // This returns TextboxShape only if a case 4 or 5 element was seen earlier. If
                    // that element comes later, it only sets hasTextBox for the checks after the
                    // loop.
                    if (hasTextBox)
                    {
                        return ShapeType.TextboxShape;
                    }
                    break;
                case 7:
                    imageTitle = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                    break;
                case 8:
                    hasImageData = true;
                    // Both attributes are looked up by local name and namespace URI. They stay
                    // null when the attribute is absent.
                    relationId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                    linkValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                    break;
                case 9:
                case 10:
                    return ShapeType.XmlParagraphItem;
                case 11:
                    string objectValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
                    // This returns early only when the attribute is non-empty and a case 2 element
                    // has already been read, so element order matters here too.
                    if (!string.IsNullOrEmpty(objectValue) && hasShape)
                    {
                        return ShapeType.XmlParagraphItem;
                    }
                    break;
            }
        }

        // After the scan the checks run in a fixed priority order, and the first that holds
        // decides the result. Prefixes of the shape id are tested first: with a text path the
        // shape is WatermarkText, and without one it is WatermarkPicture.
        if (!string.IsNullOrEmpty(shapeId))
        {
            if (shapeId.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8)) && hasTextPath)
            {
                return ShapeType.WatermarkText;
            }
            if (shapeId.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8)) && !hasTextPath)
            {
                return ShapeType.WatermarkPicture;
            }
            if (shapeId.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8)))
            {
                return ShapeType.WatermarkPicture;
            }
        }

        // A text box marker together with a matching shape type value gives a text box, even when
        // image data was also found.
        if (hasTextBox && shapeTypeValue == Spire.CompoundFile.Doc.ClipboardData.b("", 8))
        {
            return ShapeType.TextboxShape;
        }

        // A picture needs the title and the shape type to match, image data to be present, and no
        // text box marker.
        if (imageTitle == Spire.CompoundFile.Doc.ClipboardData.b("", 8)
            && shapeTypeValue == Spire.CompoundFile.Doc.ClipboardData.b("", 8)
            && hasImageData && !hasTextBox)
        {
            return ShapeType.PictureShape;
        }

        // With no title attribute at all, a matching shape type and no text box marker are enough
        // for a picture.
        if (imageTitle == null && shapeTypeValue == Spire.CompoundFile.Doc.ClipboardData.b("", 8) && !hasTextBox)
        {
            return ShapeType.PictureShape;
        }

        // A non-empty link attribute on the image data element makes the shape a picture, whatever
        // the other flags are.
        if (linkValue != null && linkValue != string.Empty)
        {
            return ShapeType.PictureShape;
        }

        // The relationship id counts only if it is a key in RelationshipMap. The null check comes
        // first because ContainsKey throws on null.
        if (relationId != null && RelationshipMap.ContainsKey(relationId))
        {
            return ShapeType.PictureShape;
        }

        // Any shape that none of the earlier checks classified is treated as a generic paragraph
        // item.
        return ShapeType.XmlParagraphItem;
    }
}
