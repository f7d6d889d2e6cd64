/*
 * Shape settings are read either from a style string or from a document reader's current element,
 * and each recognised setting is written into the shape's attribute store through SetAttr under an
 * integer key. Each reader method walks the element's attributes with MoveToNextAttribute and
 * dispatches on the local name, silently ignoring names it does not know. The small helpers at the
 * end turn text into booleans, integers, numbers or measures, and they set a key only when the
 * text converts, so the shape keeps any earlier value otherwise. ApplyShapeAttributes consumes the
 * attributes first and then descends into child elements, where ApplyItemArray and ReadItem build
 * an array of ArcParameters.
 */
using System.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal partial class ShapeAttributeMapper
{
    /// <summary>
    /// Parses the style text into name/value items and handles the known names in a single pass.
    /// The two layout-flow values are only recorded inside the loop and resolved afterwards, so
    /// their order in the string does not matter.
    /// </summary>
    private static void ApplyStyleString(DocumentContext context, ShapeBase shape, string style)
    {
        FilterItem[] props = ParseFilterList(style);
        string layoutFlow = null;
        string layoutFlowAlt = null;
        for (int i = 0; i < props.Length; i++)
        {
            string value = props[i].GetValue();
            string name = props[i].GetName();
            // Items that yield no name are skipped rather than matched against the cases.
            if (name == null)
            {
                continue;
            }
            switch (name)
            {
                case "Item2":
                    layoutFlow = value;
                    break;
                case "Item7":
                    layoutFlowAlt = value;
                    break;
                case "Item3":
                    SetBooleanAttribute(shape, 190, value);
                    break;
                case "Item4":
                    // Trim removes '#' from both ends, so "#A1B2C3" is stored as "A1B2C3".
                    shape.SetAttr(142, value.Trim('#'));
                    break;
            }
        }
        // Key 136 is left untouched when the first layout-flow item is absent, even if the second
        // one was present.
        if (layoutFlow == null)
        {
            return;
        }
        // Only this exact pair maps to BottomToTop. For example, "Item6" with no second item, or
        // with a different one, falls through to ParseLayoutFlow on the first value alone.
        if (layoutFlow == "Item6" && layoutFlowAlt == "Item5")
        {
            shape.SetAttr(136, LayoutFlow.BottomToTop);
            return;
        }
        shape.SetAttr(136, EnumFormatter.ParseLayoutFlow(layoutFlow));
    }

    /// <summary>
    /// Integer attributes go through GetIntValue, one attribute is parsed as an integer list, and
    /// two go through SetBooleanAttribute. After the attributes, every child for which ReadChild
    /// succeeds and whose local name matches is handed to ApplyItemArray.
    /// </summary>
    private static void ApplyShapeAttributes(ShapeBase shape, DocumentReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            string localName = reader.GetLocalName();
            if (localName == null)
            {
                continue;
            }
            switch (localName)
            {
                case "Item9":
                    shape.SetAttr(1281, reader.GetIntValue());
                    break;
                case "Item10":
                    shape.SetAttr(1285, reader.GetIntValue());
                    break;
                case "Item11":
                    shape.SetAttr(1286, reader.GetIntValue());
                    break;
                case "Item12":
                    shape.SetAttr(1287, reader.GetIntValue());
                    break;
                case "Item13":
                    shape.SetAttr(1288, ParseIntList(reader.GetValue()));
                    break;
                case "Item14":
                    SetBooleanAttribute(shape, 1340, reader.GetValue());
                    break;
                case "Item15":
                    SetBooleanAttribute(shape, 1341, reader.GetValue());
                    break;
            }
        }
        while (reader.ReadChild("Item8"))
        {
            if (reader.GetLocalName() == "Item8")
            {
                ApplyItemArray(shape, reader);
            }
        }
    }

    /// <summary>
    /// Gathers one ArcParameters per matching child into an untyped ArrayList, then converts it to
    /// a typed array for key 1284. An element with no matching children still stores an empty
    /// array.
    /// </summary>
    private static void ApplyItemArray(ShapeBase shape, DocumentReader reader)
    {
        ArrayList adjustablesList = new ArrayList();
        while (reader.ReadChild("Item16"))
        {
            if (reader.GetLocalName() == "Item16")
            {
                adjustablesList.Add(ReadItem(reader));
            }
        }
        // ToArray with the element type yields an ArcParameters[] that the cast can accept; a
        // plain ToArray() returns object[] and this cast would fail.
        ArcParameters[] handles = (ArcParameters[])adjustablesList.ToArray(typeof(ArcParameters));
        shape.SetAttr(1284, handles);
    }

    /// <summary>
    /// Builds one ArcParameters from the current element's attributes. Each of the three recognised
    /// values is passed through ComputeNameCrc before it is stored, and any field whose attribute
    /// is missing keeps the value the constructor gave it.
    /// </summary>
    private static ArcParameters ReadItem(DocumentReader reader)
    {
        ArcParameters adjustable = new ArcParameters();
        while (reader.MoveToNextAttribute())
        {
            string attributeValue = reader.GetValue();
            string localName = reader.GetLocalName();
            if (localName == null)
            {
                continue;
            }
            switch (localName)
            {
                case "Item17":
                    adjustable.Left = PropertyFormatter.ComputeNameCrc(attributeValue);
                    break;
                case "Item22":
                    adjustable.Top = PropertyFormatter.ComputeNameCrc(attributeValue);
                    break;
                case "Item23":
                    adjustable.Width = PropertyFormatter.ComputeNameCrc(attributeValue);
                    break;
            }
        }
        return adjustable;
    }

    /// <summary>
    /// The enum-valued keys (832, 834, 835) go through EnumFormatter, keys 833, 836 and 837 are set
    /// only when the text is an integer, and keys 889 to 895 are booleans.
    /// </summary>
    private static void ApplyColorAttributes(ShapeBase shape, DocumentReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetValue();
            string localName = reader.GetLocalName();
            if (localName == null)
            {
                continue;
            }
            switch (localName)
            {
                case "Item25":
                    shape.SetAttr(832, EnumFormatter.ParseLineStyle(value));
                    break;
                case "Item26":
                    ApplyEntry(shape, 833, value);
                    break;
                case "Item27":
                    shape.SetAttr(834, EnumFormatter.ParseJoinStyle(value));
                    break;
                case "Item28":
                    shape.SetAttr(835, EnumFormatter.ParseCapStyle(value));
                    break;
                case "Item29":
                    ApplyEntry(shape, 836, value);
                    break;
                case "Item30":
                    ApplyEntry(shape, 837, value);
                    break;
                case "Item31":
                    SetBooleanAttribute(shape, 889, value);
                    break;
                case "Item32":
                    SetBooleanAttribute(shape, 890, value);
                    break;
                case "Item33":
                    SetBooleanAttribute(shape, 891, value);
                    break;
                case "Item34":
                    SetBooleanAttribute(shape, 892, value);
                    break;
                case "Item35":
                    SetBooleanAttribute(shape, 893, value);
                    break;
                case "Item36":
                    SetBooleanAttribute(shape, 894, value);
                    break;
                case "Item37":
                    SetBooleanAttribute(shape, 895, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Splits the text on ';' into entries and each entry on a space into a width token and a color
    /// token. If any entry's first token is not numeric, the whole call returns null instead of a
    /// partly filled array.
    /// </summary>
    private static BorderStyle4[] ParseEntryList(string text)
    {
        string[] entries = text.Split(';');
        BorderStyle4[] result = new BorderStyle4[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            string[] parts = entries[i].Split(' ');
            AttributeValue width = new AttributeValue(parts[0]);
            if (!width.HasNumber())
            {
                return null;
            }
            BorderStyle4 entry = new BorderStyle4();
            entry.BorderWidth = width.GetNumber();
            entry.BorderColor = ColorParser.ParseColor(parts[1]);
            result[i] = entry;
        }
        return result;
    }

    /// <summary>
    /// Reads the wrapping style and type. A parsed Inline style does not overwrite a style that is
    /// already stored under 4097. Any other style, or the first style seen, removes key 954 and
    /// stores the new style.
    /// </summary>
    private static void ApplyWrapping(ShapeBase shape, DocumentReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            string position = reader.GetValue();
            string localName = reader.GetLocalName();
            if (localName == null)
            {
                continue;
            }
            switch (localName)
            {
                case "Item18":
                    TextWrappingStyle wrappingStyle = EnumFormatter.ParseTextWrappingStyle(position);
                    if (!shape.ShapePr.HasKey(4097) || wrappingStyle != TextWrappingStyle.Inline)
                    {
                        shape.ShapePr.Remove(954);
                        shape.SetAttr(4097, wrappingStyle);
                    }
                    break;
                case "Item38":
                    shape.SetAttr(4098, EnumFormatter.ParseTextWrappingType(position));
                    break;
            }
        }
    }

    /// <summary>
    /// Changes the Border object already stored under the given key in place; no new border is
    /// created here.
    /// </summary>
    private static void ApplyBorder(ShapeBase shape, int key, DocumentReader reader)
    {
        WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)shape.ShapePr.GetByName(key);
        while (reader.MoveToNextAttribute())
        {
            string position = reader.GetValue();
            string localName = reader.GetLocalName();
            if (localName == null)
            {
                continue;
            }
            switch (localName)
            {
                case "Item19":
                    border.SetAttr(2, EnumFormatter.ParseBorderStyle(position));
                    break;
                case "Item39":
                    // The parsed number is divided by 8, so "12" gives a line width of 1.5.
                    border.LineWidth = ValueConverter2.ParseSingleOrZero(position) / 8f;
                    break;
                case "Item40":
                    // Only the exact text "Item41" turns the shadow on; any other value present
                    // turns it off.
                    border.Shadow = position == "Item41";
                    break;
            }
        }
    }

    /// <summary>
    /// Three texts map to true and three to false. Any other text, including null, matches no case
    /// and leaves the key as it was.
    /// </summary>
    private static void SetBooleanAttribute(ShapeBase shape, int key, string text)
    {
        switch (text)
        {
            case "Item21":
            case "Item42":
            case "Item43":
                shape.SetAttr(key, true);
                break;
            case "Item44":
            case "Item45":
            case "Item46":
                shape.SetAttr(key, false);
                break;
        }
    }

    /// <summary>
    /// Both comparisons are exact and case-sensitive. A value that matches neither text sets
    /// nothing.
    /// </summary>
    private static void ApplyToggleByValue(ShapeBase shape, int key, string trueText, string falseText, string value)
    {
        if (value == trueText)
        {
            shape.SetAttr(key, true);
        }
        else if (value == falseText)
        {
            shape.SetAttr(key, false);
        }
    }

    /// <summary>
    /// Only LineColor is filled in; every other field keeps its default.
    /// </summary>
    private static BorderSettings2 CreateFromText(string text)
    {
        BorderSettings2 settings = new BorderSettings2();
        settings.LineColor = ColorParser.ParseColor(text);
        return settings;
    }

    private static void ApplyEntry(ShapeBase shape, int key, string text)
    {
        ApplyOptionalValue(shape, key, new AttributeValue(text));
    }

    /// <summary>
    /// Writes the key only when the text holds an integer, so "3" is stored and non-integer text
    /// leaves the key unset.
    /// </summary>
    private static void ApplyOptionalValue(ShapeBase shape, int key, AttributeValue value)
    {
        if (value.HasInteger())
        {
            shape.SetAttr(key, value.GetInteger());
        }
    }

    private static void ApplyEntryValue(ShapeBase shape, int key, string text)
    {
        ApplyStringValue(shape, key, new AttributeValue(text));
    }

    /// <summary>
    /// Same pattern as the integer helper, but it accepts any number AttributeValue recognises and
    /// stores GetNumber.
    /// </summary>
    private static void ApplyStringValue(ShapeBase shape, int key, AttributeValue value)
    {
        if (value.HasNumber())
        {
            shape.SetAttr(key, value.GetNumber());
        }
    }

    /// <summary>
    /// Stores the parsed measure only when HasMeasure reports one; otherwise the key is left
    /// unchanged.
    /// </summary>
    private static void ApplyEntryText(ShapeBase shape, int key, string text)
    {
        AttributeValue value = new AttributeValue(text);
        if (value.HasMeasure())
        {
            shape.SetAttr(key, value.GetMeasure());
        }
    }
}
