/*
 * Reads attribute name/value pairs from a ShapeAttributeReader and hands each recognised name to
 * the shape as a numeric property id with a converted value. Fill and line attributes are matched
 * through name-to-index dictionaries that are built on first use and cached in static LookupTables
 * fields, so later calls reuse them. A switch on that index then picks the converter or helper and
 * the property id or ids. WriteStyleEntries gathers repeated entries into a ShapeFormula array
 * stored under id 342. Each entry is parsed by ParseStyleEntry, which relies on GetColorCode for
 * any token that is not numeric.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class ShapeAttributeApplier
{
    /// <summary>
    /// Loops until reader.ecn() returns false, mapping each fill attribute to ids in the 512–575
    /// range; entries with a null name or a name not in the table are skipped without error.
    /// </summary>
    private static void WriteFillProperties(WelriTec.Fields.Shape.ShapeBase shape, ShapeAttributeReader reader)
    {
        while (reader.ecn())
        {
            // The value is taken from the reader before the name is checked, so it is read even
            // for entries that are then skipped.
            string value = reader.ecf();
            string name;
            if ((name = reader.ecd()) == null)
            {
                continue;
            }

            // The table is built only when LookupTables.afxr is still null, so every later call
            // reuses the cached dictionary; the capacity of 10 matches its ten entries.
            if (LookupTables.afxr == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 8), 0);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭磯꽱", 8), 1);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽱", 8), 2);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭磯꩹", 8), 3);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭磯꽫", 8), 4);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽬", 8), 5);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꩹", 8), 6);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽹", 8), 7);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭磯꽬", 8), 8);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭磯꩹", 8), 9);
                LookupTables.afxr = dictionary;
            }

            int index;
            // Any name missing from the table leaves the shape unchanged and moves on to the next
            // attribute.
            if (!LookupTables.afxr.TryGetValue(name, out index))
            {
                continue;
            }

            // The index chooses both the converter and the target, e.g. index 1 sends
            // ValueConverter.khg(value) to id 512, while indexes 2 and 3 both parse a colour but
            // store it under 513 and 514.
            switch (index)
            {
                case 0:
                    ApplyBoolFlag(shape, 574, value);
                    break;
                case 1:
                    shape.__n5feceb66ffc86f38d952786c(512, ValueConverter.khg(value));
                    break;
                case 2:
                    shape.__n5feceb66ffc86f38d952786c(513, ColorParser2.ParseColor(value));
                    break;
                case 3:
                    shape.__n5feceb66ffc86f38d952786c(514, ColorParser2.ParseColor(value));
                    break;
                case 4:
                    SetIntProperty(shape, 516, value);
                    break;
                case 5:
                    // The pair helpers receive two ids at once, here 528 then 529, and the same
                    // string value.
                    ApplyPairValuesAlt(shape, 528, 529, value);
                    break;
                case 6:
                    ApplyPairValues(shape, 517, 518, value);
                    break;
                case 7:
                    ApplyPairValues(shape, 519, 520, value);
                    break;
                case 8:
                    ApplyIndexedValues(shape, value);
                    break;
                case 9:
                    ApplyBoolFlag(shape, 575, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Same read-lookup-switch loop as WriteFillProperties, but over a 33-entry table cached in
    /// LookupTables.afxs, with property ids between 640 and 767.
    /// </summary>
    private static void WriteLineProperties(WelriTec.Fields.Shape.ShapeBase shape, ShapeAttributeReader reader)
    {
        while (reader.ecn())
        {
            string value = reader.ecf();
            string name;
            if ((name = reader.ecd()) == null)
            {
                continue;
            }

            // Built once when afxs is null; the capacity of 33 matches the 33 indexes handled by
            // the switch below.
            if (LookupTables.afxs == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(33);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 0);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 1);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 2);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 3);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 4);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 5);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 6);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 7);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 8);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 9);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 10);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 11);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 12);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 13);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 14);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 15);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 16);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 17);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 18);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 19);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 20);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 21);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 22);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 23);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 24);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 25);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 26);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 27);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 28);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 29);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 30);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 31);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("Ѧ疫眭礳꽵꩹", 1), 32);
                LookupTables.afxs = dictionary;
            }

            int index;
            if (!LookupTables.afxs.TryGetValue(name, out index))
            {
                continue;
            }

            // Indexes 9–11 and 28–32 go through ApplyBoolFlag, the triple helpers take three
            // consecutive ids, and indexes 0 and 27 set nothing.
            switch (index)
            {
                case 0:
                    break;
                case 1:
                    SetIntProperty(shape, 640, value);
                    break;
                case 2:
                    SetIntProperty(shape, 641, value);
                    break;
                case 3:
                    // Unlike the other cases, this one ignores the string value and stores
                    // whatever reader.ecg() returns under id 642.
                    shape.__n5feceb66ffc86f38d952786c(642, reader.ecg());
                    break;
                case 4:
                    SetPropertyFromString(shape, 643, value);
                    break;
                case 5:
                    SetPropertyFromString(shape, 644, value);
                    break;
                case 6:
                    SetPropertyFromString(shape, 645, value);
                    break;
                case 7:
                    // Ids 646 and 713 use different ValueConverter methods (khe and khf), so the
                    // same text can convert differently depending on the attribute name.
                    shape.__n5feceb66ffc86f38d952786c(646, ValueConverter.khe(value));
                    break;
                case 8:
                    shape.__n5feceb66ffc86f38d952786c(647, ColorParser2.ParseColor(value));
                    break;
                case 9:
                    ApplyBoolFlag(shape, 700, value);
                    break;
                case 10:
                    ApplyBoolFlag(shape, 701, value);
                    break;
                case 11:
                    ApplyBoolFlag(shape, 703, value);
                    break;
                case 12:
                    // The ids are passed in descending order here, 705 before 704, unlike the
                    // ascending pairs elsewhere.
                    ApplyPairValuesAlt(shape, 705, 704, value);
                    break;
                case 13:
                    ApplyTripleValues(shape, 706, 707, 708, value);
                    break;
                case 14:
                    SetIntProperty(shape, 709, value);
                    break;
                case 15:
                    ApplyPositionValues(shape, value);
                    break;
                case 16:
                    shape.__n5feceb66ffc86f38d952786c(713, ValueConverter.khf(value));
                    break;
                case 17:
                    SetIntProperty(shape, 714, value);
                    break;
                case 18:
                    ApplyTripleValuesByIndex(shape, 715, 716, 717, value);
                    break;
                case 19:
                    ApplyPairValuesAlt(shape, 718, 719, value);
                    break;
                case 20:
                    SetIntProperty(shape, 720, value);
                    break;
                case 21:
                    SetStringProperty(shape, 721, value);
                    break;
                case 22:
                    SetIntProperty(shape, 722, value);
                    break;
                case 23:
                    ApplyTripleValues(shape, 723, 724, 725, value);
                    break;
                case 24:
                    SetIntProperty(shape, 726, value);
                    break;
                case 25:
                    ApplyTripleValues(shape, 727, 728, 729, value);
                    break;
                case 26:
                    SetIntProperty(shape, 730, value);
                    break;
                case 27:
                    break;
                case 28:
                    ApplyBoolFlag(shape, 763, value);
                    break;
                case 29:
                    ApplyBoolFlag(shape, 764, value);
                    break;
                case 30:
                    // Only a value equal to this one string stores false under id 765; any other
                    // value leaves 765 untouched, and nothing ever stores true from this case.
                    if (value == WelriTec.Collections.ColumnCollection.b("", 1))
                    {
                        shape.__n5feceb66ffc86f38d952786c(765, false);
                    }
                    break;
                case 31:
                    ApplyBoolFlag(shape, 766, value);
                    break;
                case 32:
                    ApplyBoolFlag(shape, 767, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Walks child items for as long as the reader's __n4e07408562bedb8b60ce05c1 call succeeds with
    /// this key, and collects one ShapeFormula for each accepted entry.
    /// </summary>
    private static void WriteStyleEntries(WelriTec.Fields.Shape.ShapeBase shape, ShapeAttributeReader reader)
    {
        ArrayList arrayList = new ArrayList();
        while (reader.__n4e07408562bedb8b60ce05c1(WelriTec.Collections.ColumnCollection.b("", 10)))
        {
            string name;
            // Items with a null or different name are passed to __nd4735e3a265e16eee03f5971 before
            // continuing, so the loop moves on past them instead of stopping.
            if ((name = reader.ecd()) == null || name != WelriTec.Collections.ColumnCollection.b("", 10))
            {
                reader.__nd4735e3a265e16eee03f5971();
                continue;
            }

            // The attribute is read with "" as its fallback, and only strings for which
            // StringHelper.gnq returns true are parsed.
            string entry = reader.ece(WelriTec.Collections.ColumnCollection.b("", 10), "");
            if (StringHelper.gnq(entry))
            {
                arrayList.Add(ParseStyleEntry(entry));
            }
        }

        // The ArrayList is turned into a typed ShapeFormula[]; when no entry was accepted, an
        // empty array is still stored under id 342.
        ShapeFormula[] formulas = (ShapeFormula[])arrayList.ToArray(typeof(ShapeFormula));
        shape.__n5feceb66ffc86f38d952786c(342, formulas);
    }

    /// <summary>
    /// Splits the entry on single spaces. Token 0 always goes through ValueConverter.kgn into odn,
    /// and tokens 1–3, when present, fill odp, odq and odr. For example, "a 5 b" gives odp =
    /// NumberParser.wah("5"), odq = GetColorCode("b") and bit 64 set in odo. Two spaces in a row
    /// produce an empty token that is tested like any other, and tokens after index 3 are ignored.
    /// </summary>
    private static ShapeFormula ParseStyleEntry(string entry)
    {
        string[] strArray = entry.Split(new char[] { ' ' });
        ShapeFormula formula = new ShapeFormula();
        // Index 0 is read without a length check; Split always returns at least one element, even
        // for an empty string.
        formula.odn = ValueConverter.kgn(strArray[0]);

        if (strArray.Length > 1)
        {
            string first = strArray[1];
            if (NumberParser.wal(first))
            {
                formula.odp = NumberParser.wah(first);
            }
            else
            {
                // Bit 32 is set only when odp came from GetColorCode instead of NumberParser.wah;
                // bits 64 and 128 do the same below for odq and odr, so several bits can be set
                // together.
                formula.odo = formula.odo | 32;
                formula.odp = GetColorCode(first);
            }
        }

        if (strArray.Length > 2)
        {
            string second = strArray[2];
            if (NumberParser.wal(second))
            {
                formula.odq = NumberParser.wah(second);
            }
            else
            {
                formula.odo = formula.odo | 64;
                formula.odq = GetColorCode(second);
            }
        }

        if (strArray.Length > 3)
        {
            string third = strArray[3];
            if (NumberParser.wal(third))
            {
                formula.odr = NumberParser.wah(third);
            }
            else
            {
                formula.odo = formula.odo | 128;
                formula.odr = GetColorCode(third);
            }
        }

        return formula;
    }

    /// <summary>
    /// Turns a non-numeric token into an int code: first a 14-entry name table cached in
    /// LookupTables.afxt, then two prefix rules, and otherwise an exception.
    /// </summary>
    private static int GetColorCode(string value)
    {
        string key = value;
        if (key != null)
        {
            if (LookupTables.afxt == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 0);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 1);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 2);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 3);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 4);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 5);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 6);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 7);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 8);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 9);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 10);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 11);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 12);
                dictionary.Add(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18), 13);
                LookupTables.afxt = dictionary;
            }

            // Table hits return fixed codes that are not contiguous (320–323, 339, 340, 508,
            // 1271–1273, 1276–1279), so the switch is needed rather than an offset from the index.
            int index;
            if (LookupTables.afxt.TryGetValue(key, out index))
            {
                switch (index)
                {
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
        }

        // Prefix checks run only when the table has no match. TrimStart removes every leading '@'
        // before NumberParser.waq parses the rest; if waq returns 5, the result is 5 + 1024 =
        // 1029.
        if (value.StartsWith(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18)))
        {
            return NumberParser.waq(value.TrimStart(new char[] { '@' })) + 1024;
        }

        // The second rule strips leading '#' characters and adds 327 instead; if waq returns 2,
        // the code is 329.
        if (value.StartsWith(WelriTec.Collections.ColumnCollection.b("", 18)))
        {
            return NumberParser.waq(value.TrimStart(new char[] { '#' })) + 327;
        }

        // This exception is not caught here or in ParseStyleEntry, so one unmatched token ends
        // WriteStyleEntries before id 342 is stored.
        throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("朱星眱礳꽵꩷", 18));
    }
}
