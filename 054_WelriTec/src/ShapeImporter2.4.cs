/*
 * Reads shape settings from an AttributeReader and stores them as numbered attributes on a
 * ShapeBase. Both attribute walkers loop over the current element's attributes, turn each local
 * name into a small index through a dictionary that is built on first use and cached in
 * LookupTables, then switch on that index to call a setter or converter with a fixed attribute id.
 * WriteShapeStyles reads child elements into FormulaEntry records through ParseStyleEntry, which
 * resolves non-numeric operands with GetStyleCode and its own cached table. Unknown attribute
 * names are skipped quietly, while an operand that GetStyleCode cannot resolve throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec.Fields.Shape;

internal partial class ShapeImporter2 {
    /// <summary>
    /// Walks every remaining attribute of the reader's current element and maps up to ten known
    /// names onto shape attribute ids; the value string is read before the name so both describe
    /// the same attribute.
    /// </summary>
    private static void WriteShapeProperties2(ShapeBase shape, AttributeReader reader) {
        while (reader.MoveToNextAttribute()) {
            string value = reader.Value;
            string name = reader.LocalName;
            // Attributes without a local name cannot be looked up and are passed over.
            if (name == null) {
                continue;
            }
            // The name table is built once, on the first attribute that reaches this point, and
            // then reused by every later call. Dictionary.Add throws ArgumentException on a
            // duplicate key, so the ten names produced by BookmarkStart.b must all differ.
            if (LookupTables.ShadowAttributeIndices == null) {
                Dictionary<string, int> indices = new Dictionary<string, int>(10);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 0);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 1);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 2);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 3);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 4);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 5);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 6);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 7);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 8);
                indices.Add(WelriTec.BookmarkStart.b("", 11), 9);
                LookupTables.ShadowAttributeIndices = indices;
            }
            int index;
            // A name outside the table is not an error; the loop simply moves on to the next
            // attribute.
            if (!LookupTables.ShadowAttributeIndices.TryGetValue(name, out index)) {
                continue;
            }
            // Each index picks one fixed target id, so the number passed here, not the attribute's
            // position in the element, decides where the value lands.
            switch (index) {
                case 0:
                    SetBooleanAttribute(shape, 574, value);
                    break;
                case 1:
                    // The parsed enum is boxed to object because SetShapeAttribute takes a general
                    // value; the same holds for the colour cases below.
                    shape.SetShapeAttribute(512, (object)ShapeEnumConverter.ParseShadowType(value));
                    break;
                case 2:
                    shape.SetShapeAttribute(513, (object)ColorConverter2.ParseColor(value));
                    break;
                case 3:
                    shape.SetShapeAttribute(514, (object)ColorConverter2.ParseColor(value));
                    break;
                case 4:
                    SetTextValue(shape, 516, value);
                    break;
                case 5:
                    // One attribute string feeds two ids here, 528 and 529; the helper receives
                    // both and decides how the value is divided.
                    ApplyPairedValues(shape, 528, 529, value);
                    break;
                case 6:
                    ApplyPairedAttributes(shape, 517, 518, value);
                    break;
                case 7:
                    ApplyPairedAttributes(shape, 519, 520, value);
                    break;
                case 8:
                    ApplyValueList(shape, value);
                    break;
                case 9:
                    SetBooleanAttribute(shape, 575, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Same loop shape as WriteShapeProperties2 but with a 33-entry table, and each index again
    /// goes to a fixed id in the 640 to 767 range.
    /// </summary>
    private static void WriteShapeLayoutProperties(ShapeBase shape, AttributeReader reader) {
        while (reader.MoveToNextAttribute()) {
            string value = reader.Value;
            string name = reader.LocalName;
            if (name == null) {
                continue;
            }
            // Built lazily and cached like the shadow table; all 33 keys must be distinct or Add
            // throws during the first call.
            if (LookupTables.ExtrusionAttributeIndices == null) {
                Dictionary<string, int> indices = new Dictionary<string, int>(33);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 0);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 1);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 2);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 3);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 4);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 5);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 6);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 7);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 8);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 9);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 10);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 11);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 12);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 13);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 14);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 15);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 16);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 17);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 18);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 19);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 20);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 21);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 22);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 23);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 24);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 25);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 26);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 27);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 28);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 29);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 30);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 31);
                indices.Add(WelriTec.BookmarkStart.b("", 13), 32);
                LookupTables.ExtrusionAttributeIndices = indices;
            }
            int index;
            if (!LookupTables.ExtrusionAttributeIndices.TryGetValue(name, out index)) {
                continue;
            }
            switch (index) {
                // Index 0 is recognised but sets nothing, so that attribute is consumed with no
                // effect on the shape.
                case 0:
                    break;
                case 1:
                    SetTextValue(shape, 640, value);
                    break;
                case 2:
                    SetTextValue(shape, 641, value);
                    break;
                case 3:
                    // Unlike the other cases this one does not use the captured value string; it
                    // asks the reader for an integer at this point.
                    shape.SetShapeAttribute(642, (object)reader.ReadIntValue());
                    break;
                case 4:
                    SetTokenAttribute(shape, 643, value);
                    break;
                case 5:
                    SetTokenAttribute(shape, 644, value);
                    break;
                case 6:
                    SetTokenAttribute(shape, 645, value);
                    break;
                case 7:
                    shape.SetShapeAttribute(646, (object)ShapeEnumConverter.ParsePlaneType(value));
                    break;
                case 8:
                    shape.SetShapeAttribute(647, (object)ColorConverter2.ParseColor(value));
                    break;
                case 9:
                    SetBooleanAttribute(shape, 700, value);
                    break;
                case 10:
                    SetBooleanAttribute(shape, 701, value);
                    break;
                case 11:
                    SetBooleanAttribute(shape, 703, value);
                    break;
                case 12:
                    ApplyPairedValues(shape, 705, 704, value);
                    break;
                case 13:
                    // Three target ids are handed over together so the helper can spread the
                    // parsed parts of the value across 706, 707 and 708.
                    ApplyTripleAtIndices(shape, 706, 707, 708, value);
                    break;
                case 14:
                    SetTextValue(shape, 709, value);
                    break;
                case 15:
                    // No target ids are passed here; the helper receives only the shape and the
                    // raw value.
                    ApplyTripleAttributes(shape, value);
                    break;
                case 16:
                    shape.SetShapeAttribute(713, (object)ShapeEnumConverter.ParseThreeDRenderMode(value));
                    break;
                case 17:
                    SetTextValue(shape, 714, value);
                    break;
                case 18:
                    ApplyTripleByIndices(shape, 715, 716, 717, value);
                    break;
                case 19:
                    ApplyPairedValues(shape, 718, 719, value);
                    break;
                case 20:
                    SetTextValue(shape, 720, value);
                    break;
                case 21:
                    SetStringValue(shape, 721, value);
                    break;
                case 22:
                    SetTextValue(shape, 722, value);
                    break;
                case 23:
                    ApplyTripleAtIndices(shape, 723, 724, 725, value);
                    break;
                case 24:
                    SetTextValue(shape, 726, value);
                    break;
                case 25:
                    ApplyTripleAtIndices(shape, 727, 728, 729, value);
                    break;
                case 26:
                    SetTextValue(shape, 730, value);
                    break;
                // Index 27 is also recognised and ignored, like index 0.
                case 27:
                    break;
                case 28:
                    SetBooleanAttribute(shape, 763, value);
                    break;
                case 29:
                    SetBooleanAttribute(shape, 764, value);
                    break;
                case 30:
                    // Only one exact value changes anything: it stores false in 765. Any other
                    // value leaves 765 untouched rather than setting true.
                    if (value == WelriTec.BookmarkStart.b("", 13)) {
                        shape.SetShapeAttribute(765, (object)false);
                    }
                    break;
                case 31:
                    SetBooleanAttribute(shape, 766, value);
                    break;
                case 32:
                    SetBooleanAttribute(shape, 767, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Collects one FormulaEntry per matching child element and stores the whole set as one array
    /// in attribute 342.
    /// </summary>
    private static void WriteShapeStyles(ShapeBase shape, AttributeReader reader) {
        ArrayList entries = new ArrayList();
        while (reader.ReadNextChild(WelriTec.BookmarkStart.b("", 2))) {
            string name = reader.LocalName;
            // Children with another name are skipped with reader.Skip so their content is not read
            // as further entries.
            if (name == null || name != WelriTec.BookmarkStart.b("", 2)) {
                reader.Skip();
                continue;
            }
            string text = reader.GetAttribute(WelriTec.BookmarkStart.b("", 2), "");
            // Elements whose attribute is missing or has no text add nothing, so the resulting
            // array can be shorter than the number of children.
            if (SupportUtils.HasText(text)) {
                entries.Add((object)ParseStyleEntry(text));
            }
        }
        // ArrayList.ToArray with the element type yields a typed array that can be cast directly;
        // with no entries it is empty, and 342 is still set to that empty array. If
        // ParseStyleEntry throws, 342 is not set at all.
        FormulaEntry[] formulas = (FormulaEntry[])entries.ToArray(typeof(FormulaEntry));
        shape.SetShapeAttribute(342, formulas);
    }

    /// <summary>
    /// Splits a space-separated entry into an operation and up to three operands. String.Split
    /// always returns at least one element, so parts[0] is always present; operands beyond the
    /// fourth part are ignored.
    /// </summary>
    private static FormulaEntry ParseStyleEntry(string text) {
        string[] parts = text.Split(new char[] { ' ' });
        FormulaEntry entry = new FormulaEntry();
        entry.Operation = ShapeEnumConverter.ParseOperation(parts[0]);
        if (parts.Length > 1) {
            string first = parts[1];
            // A numeric operand is stored as a literal; otherwise the operand is turned into a
            // code and a flag bit marks it as one.
            if (ValueConverter.IsNumber(first)) {
                entry.Value1 = ValueConverter.ParseInt(first);
            } else {
                // Bits 32, 64 and 128 record which of Value1, Value2 and Value3 hold codes. For
                // example, three parts whose first operand is numeric and whose second is not give
                // Value1 the parsed number, Value2 a code and Flags only 64.
                entry.Flags = entry.Flags | 32;
                // The flag is set before GetStyleCode runs, but an exception there escapes before
                // the entry is returned, so no half-built entry reaches the list.
                entry.Value1 = GetStyleCode(first);
            }
        }
        if (parts.Length > 2) {
            string second = parts[2];
            if (ValueConverter.IsNumber(second)) {
                entry.Value2 = ValueConverter.ParseInt(second);
            } else {
                entry.Flags = entry.Flags | 64;
                entry.Value2 = GetStyleCode(second);
            }
        }
        if (parts.Length > 3) {
            string third = parts[3];
            if (ValueConverter.IsNumber(third)) {
                entry.Value3 = ValueConverter.ParseInt(third);
            } else {
                entry.Flags = entry.Flags | 128;
                entry.Value3 = GetStyleCode(third);
            }
        }
        return entry;
    }

    /// <summary>
    /// Turns a non-numeric operand into an int code: first a fixed table of 14 names, then two
    /// prefixed forms that carry an index, otherwise an exception.
    /// </summary>
    private static int GetStyleCode(string value) {
        // ToLower uses the current culture, so table keys are matched against the lowercased
        // operand and must themselves be lowercase to be found.
        value = value.ToLower();
        if (LookupTables.FormulaConstantIndices == null) {
            Dictionary<string, int> indices = new Dictionary<string, int>(14);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 0);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 1);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 2);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 3);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 4);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 5);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 6);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 7);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 8);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 9);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 10);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 11);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 12);
            indices.Add(WelriTec.BookmarkStart.b("", 0), 13);
            LookupTables.FormulaConstantIndices = indices;
        }
        int index;
        // A table hit returns at once; each of the 14 indices maps to its own fixed code, so no
        // later check is reached.
        if (LookupTables.FormulaConstantIndices.TryGetValue(value, out index)) {
            switch (index) {
                case 0:
                    return 320;
                case 1:
                    return 321;
                case 2:
                    return 322;
                case 3:
                    return 323;
                case 4:
                    return 339;
                case 5:
                    return 340;
                case 6:
                    return 508;
                case 7:
                    return 1271;
                case 8:
                    return 1272;
                case 9:
                    return 1273;
                case 10:
                    return 1276;
                case 11:
                    return 1277;
                case 12:
                    return 1278;
                case 13:
                    return 1279;
            }
        }
        if (value.StartsWith(WelriTec.BookmarkStart.b("", 0))) {
            // Leading '@' characters are trimmed and the remaining index is offset by 1024; for
            // example, a parsed index of 3 gives 1027.
            return ValueConverter.ParseIndex(value.TrimStart('@')) + 1024;
        }
        if (value.StartsWith(WelriTec.BookmarkStart.b("", 0))) {
            // Here leading '#' characters are trimmed and the offset is 327, so a parsed index of
            // 3 gives 330.
            return ValueConverter.ParseIndex(value.TrimStart('#')) + 327;
        }
        // Anything still unresolved stops the whole WriteShapeStyles call, because nothing between
        // here and there catches the exception.
        throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 0));
    }
}
