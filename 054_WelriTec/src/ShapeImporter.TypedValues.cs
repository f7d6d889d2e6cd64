internal partial class ShapeImporter {
    private static TitledValue ParseLength(string value) {
        if (value.StartsWith("@")) {
            return new TitledValue(NumberParser.ParseInt(value.TrimStart('@')) + 3, true);
        } else if (value.StartsWith("#")) {
            return new TitledValue(NumberParser.ParseInt(value.TrimStart('#')) + 256, true);
        } else if (value == "center") {
            return new TitledValue(2, true);
        } else if (value == "right") {
            return new TitledValue(1, true);
        } else if (value == "left") {
            return new TitledValue(0, true);
        } else {
            return new TitledValue(NumberParser.ParseInt(value), false);
        }
    }
    private static DimensionValue ParseTypedValue(string value) {
        if (value.StartsWith("@")) {
            return new DimensionValue(WelriTec.Fields.Shape.HandlePositionType.Formula, NumberParser.ParseInt(value.TrimStart('@')));
        } else if (value.StartsWith("#")) {
            return new DimensionValue(WelriTec.Fields.Shape.HandlePositionType.Adjust, NumberParser.ParseInt(value.TrimStart('#')));
        } else if (value == "end") {
            return new DimensionValue(WelriTec.Fields.Shape.HandlePositionType.RightBottom, 0);
        } else if (value == "center") {
            return new DimensionValue(WelriTec.Fields.Shape.HandlePositionType.Center, 0);
        } else if (value == "begin") {
            return new DimensionValue(WelriTec.Fields.Shape.HandlePositionType.LeftTop, 0);
        } else {
            return new DimensionValue(WelriTec.Fields.Shape.HandlePositionType.Unknown, NumberParser.ParseInt(value));
        }
    }
    /// <summary>
    /// Walks the remaining attributes of the current element and passes each recognised one, as its
    /// raw string, to SetBooleanAttribute with a numeric attribute id. The value is read before the
    /// name is checked, and an attribute whose local name is null is skipped. Only the first branch
    /// whose name matches is taken, and unmatched names are ignored.
    /// </summary>
    private static void WriteAttribute(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader) {
        string value;
        string name;
        while (reader.MoveToNextAttribute()) {
            value = reader.GetValue();
            if ((name = reader.GetLocalName()) == null) {
                continue;
            }
            if (name == WelriTec.BookmarkStart.DecodeString("", 12)) {
                SetBooleanAttribute(shape, 120, value);
            } else if (name == WelriTec.BookmarkStart.DecodeString("", 12)) {
                SetBooleanAttribute(shape, 124, value);
            } else if (name == WelriTec.BookmarkStart.DecodeString("", 12)) {
                SetBooleanAttribute(shape, 125, value);
            } else if (name == WelriTec.BookmarkStart.DecodeString("", 12)) {
                SetBooleanAttribute(shape, 828, value);
            }
        }
    }
    /// <summary>
    /// Changes a Rectangle to a TextBox before anything is read, so the style and child handling
    /// below always see the TextBox type for such shapes.
    /// </summary>
    private static void WriteShapeStyle(DocumentContext context, WelriTec.Fields.Shape.ShapeBase shape) {
        string elementName;
        string attributeName;
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Rectangle) {
            shape.SetShapeType(WelriTec.Fields.Shape.ShapeType.TextBox);
        }
        DocumentReader reader;
        // Attributes are handled before children: "style" is parsed as a property list and "flipV"
        // is passed to ApplyNumberedList, while all other attributes are ignored.
        reader = context.GetReader();
        while (reader.MoveToNextAttribute()) {
            attributeName = reader.GetLocalName();
            if (attributeName == null) {
                continue;
            }
            if (attributeName == "style") {
                WriteShapeStyleValue(context, shape, reader.GetValue());
                continue;
            }
            if (attributeName == "flipV") {
                ApplyNumberedList(shape, reader.GetValue());
                continue;
            }
        }
        // A "textbox" child is handed to context.ImportTextBox. Any other child is skipped whole,
        // so the loop resumes at the next sibling and not inside the skipped element.
        while (reader.ReadNextChild("textpath")) {
            elementName = reader.GetLocalName();
            if (elementName == "textbox") {
                context.ImportTextBox(shape);
                continue;
            }
            reader.SkipElement();
        }
    }
    /// <summary>
    /// Splits the style string into name/value pairs with ParseItemList and applies them in order,
    /// so a repeated name overwrites the earlier one. The two flow-related names are only collected
    /// during the loop and resolved afterwards, which makes their order in the string irrelevant.
    /// </summary>
    private static void WriteShapeStyleValue(DocumentContext context, WelriTec.Fields.Shape.ShapeBase shape, string style) {
        int index;
        string name;
        string value;
        NameValue[] items;
        string flowValue;
        string flowAltValue;
        items = ParseItemList(style);
        flowValue = null;
        flowAltValue = null;
        for (index = 0; index < items.Length; ++index) {
            value = items[index].GetValue();
            if ((name = items[index].GetName()) == null) {
                continue;
            }
            switch (name) {
                case "#_top-margin-area":
                    // Trim removes every leading and trailing '#', so "#abc#" is stored as "abc".
                    shape.SetShapeAttribute(142, value.Trim('#'));
                    continue;
                case "_right-middle":
                    flowAltValue = value;
                    continue;
                case "_bottom-right":
                    flowValue = value;
                    continue;
                case "vertical-align":
                    SetBooleanAttribute(shape, 190, value);
                    continue;
            }
        }
        // Without "_bottom-right", attribute 136 is left untouched, even when "_right-middle" was
        // given.
        if (flowValue == null) {
            return;
        }
        // Only the pair "auto" plus the matching "_right-middle" value forces BottomToTop. In
        // every other case the flow comes from ParseLayoutFlow on the "_bottom-right" value alone.
        if (flowValue == "auto" && flowAltValue == WelriTec.BookmarkStart.DecodeString("", 2)) {
            shape.SetShapeAttribute(136, WelriTec.Fields.Shape.LayoutFlow.BottomToTop);
            return;
        }
        shape.SetShapeAttribute(136, ShapeEnumConverter.ParseLayoutFlow(flowValue));
    }
    private static void ParseFlags(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader) {
        string name;
        int index;
        string elementName;
        // The name table is static, built on the first call and reused by all later calls.
        if (LookupTables.FlagNames == null) {
            LookupTables.FlagNames = new System.Collections.Generic.Dictionary<string, int>(8) { { "black", 0 }, { "red", 1 }, { "yellow", 2 }, { "lime", 3 }, { "blue", 4 }, { "aqua", 5 }, { "fuchsia", 6 }, { "silver", 7 } };
        }
        while (reader.MoveToNextAttribute()) {
            if ((name = reader.GetLocalName()) == null) {
                continue;
            }
            // Names missing from the table are ignored. Indexes 1 to 4 store
            // reader.ReadParsedValue, index 5 stores ParseRoundedInts of the raw string, and
            // indexes 6 and 7 go through SetBooleanAttribute. Index 0 has no case, so "black" is
            // read past without effect.
            if (LookupTables.FlagNames.TryGetValue(name, out index)) {
                switch (index) {
                    case 1:
                        shape.SetShapeAttribute(1281, reader.ReadParsedValue());
                        break;
                    case 2:
                        shape.SetShapeAttribute(1285, reader.ReadParsedValue());
                        break;
                    case 3:
                        shape.SetShapeAttribute(1286, reader.ReadParsedValue());
                        break;
                    case 4:
                        shape.SetShapeAttribute(1287, reader.ReadParsedValue());
                        break;
                    case 5:
                        shape.SetShapeAttribute(1288, ParseRoundedInts(reader.GetValue()));
                        break;
                    case 6:
                        SetBooleanAttribute(shape, 1340, reader.GetValue());
                        break;
                    case 7:
                        SetBooleanAttribute(shape, 1341, reader.GetValue());
                        break;
                }
            }
        }
        // After the attributes, every child whose name matches is passed to WriteShapeOptions,
        // which consumes that child's own children.
        while (reader.ReadNextChild(WelriTec.BookmarkStart.DecodeString("", 10))) {
            if ((elementName = reader.GetLocalName()) == null) {
                continue;
            }
            if (elementName == WelriTec.BookmarkStart.DecodeString("", 10)) {
                WriteShapeOptions(shape, reader);
            }
        }
    }
    /// <summary>
    /// Gathers one IntTriple for each matching child into an ArrayList, then copies it into a typed
    /// array for attribute 1284. That attribute is always set, so a child list with no matches
    /// stores an empty array.
    /// </summary>
    private static void WriteShapeOptions(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader) {
        string name;
        System.Collections.ArrayList entries;
        IntTriple[] entryArray;
        entries = new System.Collections.ArrayList();
        while (reader.ReadNextChild("zoom")) {
            if ((name = reader.GetLocalName()) == null) {
                continue;
            }
            if (name == WelriTec.BookmarkStart.DecodeString("", 5)) {
                entries.Add(ReadShapeOption(reader));
            }
        }
        // ToArray with typeof(IntTriple) yields an array that can be cast to IntTriple[]. Without
        // the type argument it would return an object[], and the cast would fail.
        entryArray = (IntTriple[])entries.ToArray(typeof(IntTriple));
        shape.SetShapeAttribute(1284, entryArray);
    }
    /// <summary>
    /// Each of "hue", "saturation" and "luminance" is reduced to a number by
    /// PropertyFormatter.ComputeNameCrc and stored in First, Second and Third. A missing attribute
    /// leaves that field as new IntTriple() set it, and a repeated attribute overwrites the earlier
    /// one.
    /// </summary>
    private static IntTriple ReadShapeOption(DocumentReader reader) {
        string value;
        string name;
        IntTriple entry;
        entry = new IntTriple();
        while (reader.MoveToNextAttribute()) {
            value = reader.GetValue();
            name = reader.GetLocalName();
            if (name == "hue") {
                entry.First = PropertyFormatter.ComputeNameCrc(value);
            } else if (name == "saturation") {
                entry.Second = PropertyFormatter.ComputeNameCrc(value);
            } else if (name == "luminance") {
                entry.Third = PropertyFormatter.ComputeNameCrc(value);
            }
        }
        return entry;
    }
    /// <summary>
    /// Maps each attribute name through a static table to a case. Indexes 1, 3 and 4 use dedicated
    /// ShapeEnumConverter parsers, indexes 2, 5 and 6 store text through SetTextAttribute, and
    /// indexes 7 to 13 store booleans under the consecutive ids 889 to 895.
    /// </summary>
    private static void WriteShapeProperties(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader) {
        string name;
        string value;
        int index;
        while (reader.MoveToNextAttribute()) {
            value = reader.GetValue();
            if ((name = reader.GetLocalName()) == null) {
                continue;
            }
            // The table is built on the first attribute that reaches this point and then reused. A
            // name found in the table but mapped to 0 ("top") has no case, so it is read past
            // without effect.
            if (LookupTables.PropertyNames == null) {
                LookupTables.PropertyNames = new System.Collections.Generic.Dictionary<string, int>(14) { { "top", 0 }, { "middle", 1 }, { "bottom", 2 }, { "back-lines", 3 }, { "subpanel-top", 4 }, { "subpanel-bottom", 5 }, { "black-lines", 6 }, { "black-subpanel", 7 }, { "parent-lines", 8 }, { "fill-color", 9 }, { "frame", 10 }, { "draw-black-frame", 11 }, { "draw-parent-frame", 12 }, { "pixelate", 13 } };
            }
            if (LookupTables.PropertyNames.TryGetValue(name, out index)) {
                switch (index) {
                    case 1:
                        shape.SetShapeAttribute(832, ShapeEnumConverter.ParseCalloutType(value));
                        break;
                    case 2:
                        SetTextAttribute(shape, 833, value);
                        break;
                    case 3:
                        shape.SetShapeAttribute(834, ShapeEnumConverter.ParseCalloutAngle(value));
                        break;
                    case 4:
                        shape.SetShapeAttribute(835, ShapeEnumConverter.ParseCalloutDropType(value));
                        break;
                    case 5:
                        SetTextAttribute(shape, 836, value);
                        break;
                    case 6:
                        SetTextAttribute(shape, 837, value);
                        break;
                    case 7:
                        SetBooleanAttribute(shape, 889, value);
                        break;
                    case 8:
                        SetBooleanAttribute(shape, 890, value);
                        break;
                    case 9:
                        SetBooleanAttribute(shape, 891, value);
                        break;
                    case 10:
                        SetBooleanAttribute(shape, 892, value);
                        break;
                    case 11:
                        SetBooleanAttribute(shape, 893, value);
                        break;
                    case 12:
                        SetBooleanAttribute(shape, 894, value);
                        break;
                    case 13:
                        SetBooleanAttribute(shape, 895, value);
                        break;
                }
            }
        }
    }
}
