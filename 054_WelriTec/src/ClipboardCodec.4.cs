/*
 * Reads name and value items from a TokenReader and passes them to target.eph on a ShapeObject2
 * under numeric ids, covering character properties, tab stops and section properties. The two
 * property loops turn each name into a small index through a dictionary built on first use and
 * kept in a static LookupTables field. A switch on that index then picks the id and the helper
 * (WriteFloat, WriteBooleanFlag, WriteTripleAt and others) that converts the value string. Tab
 * stops are gathered into one ShapeOptions array and written in a single call to id 342.
 * List-shaped section values are split into point or integer arrays before they are written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;

internal partial class ClipboardCodec
{
    /// <summary>
    /// Drains the reader item by item. Each recognized name sends its value to one or more fixed
    /// ids, and unrecognized names are dropped without error. The same index can fan out to several
    /// ids: index 13, for example, hands the one value to WriteTripleAt with ids 706, 707 and 708.
    /// </summary>
    private static void WriteCharacterProperties(ShapeObject2 target, TokenReader reader)
    {
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            // The value is fetched before the name on every pass, so it is consumed even when the
            // item is skipped below.
            string value = reader.__n5f9c4ab08cac7457e9111a30();
            string name = reader.__n670671cd97404156226e5079();
            if (name == null)
            {
                continue;
            }
            // The table is built only when LookupTables.wcl is still null. Every later call, from
            // any instance, reuses it instead of rebuilding the 33 entries.
            if (LookupTables.wcl == null)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so all 33 keys must
                // be distinct or the first call fails while the table is being built.
                Dictionary<string, int> table = new Dictionary<string, int>(33);
                table.Add(ClipboardData.b("", 17), 0);
                table.Add(ClipboardData.b("", 17), 1);
                table.Add(ClipboardData.b("", 17), 2);
                table.Add(ClipboardData.b("", 17), 3);
                table.Add(ClipboardData.b("", 17), 4);
                table.Add(ClipboardData.b("", 17), 5);
                table.Add(ClipboardData.b("", 17), 6);
                table.Add(ClipboardData.b("", 17), 7);
                table.Add(ClipboardData.b("", 17), 8);
                table.Add(ClipboardData.b("", 17), 9);
                table.Add(ClipboardData.b("", 17), 10);
                table.Add(ClipboardData.b("", 17), 11);
                table.Add(ClipboardData.b("", 17), 12);
                table.Add(ClipboardData.b("", 17), 13);
                table.Add(ClipboardData.b("", 17), 14);
                table.Add(ClipboardData.b("", 17), 15);
                table.Add(ClipboardData.b("", 17), 16);
                table.Add(ClipboardData.b("", 17), 17);
                table.Add(ClipboardData.b("", 17), 18);
                table.Add(ClipboardData.b("", 17), 19);
                table.Add(ClipboardData.b("", 17), 20);
                table.Add(ClipboardData.b("", 17), 21);
                table.Add(ClipboardData.b("", 17), 22);
                table.Add(ClipboardData.b("", 17), 23);
                table.Add(ClipboardData.b("", 17), 24);
                table.Add(ClipboardData.b("", 17), 25);
                table.Add(ClipboardData.b("", 17), 26);
                table.Add(ClipboardData.b("", 17), 27);
                table.Add(ClipboardData.b("", 17), 28);
                table.Add(ClipboardData.b("", 17), 29);
                table.Add(ClipboardData.b("", 17), 30);
                table.Add(ClipboardData.b("", 17), 31);
                table.Add(ClipboardData.b("", 17), 32);
                LookupTables.wcl = table;
            }
            int index;
            // A name that is absent from the table is ignored, and the loop moves on to the next
            // item.
            if (!LookupTables.wcl.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 1:
                    WriteFloat(target, 640, value);
                    break;
                case 2:
                    WriteFloat(target, 641, value);
                    break;
                case 3:
                    // Unlike the other cases, this one ignores value and takes a further item from
                    // the reader as the object stored under id 642.
                    target.eph(642, (object)reader.__n0b918943df0962bc7a1824c0());
                    break;
                case 4:
                    WriteInt(target, 643, value);
                    break;
                case 5:
                    WriteInt(target, 644, value);
                    break;
                case 6:
                    WriteInt(target, 645, value);
                    break;
                case 7:
                    target.eph(646, (object)EnumConverter.gxg(value));
                    break;
                case 8:
                    target.eph(647, (object)ColorStringConverter.ParseColor(value));
                    break;
                case 9:
                    WriteBooleanFlag(target, 700, value);
                    break;
                case 10:
                    WriteBooleanFlag(target, 701, value);
                    break;
                case 11:
                    WriteBooleanFlag(target, 703, value);
                    break;
                case 12:
                    WritePairIndexed(target, 705, 704, value);
                    break;
                case 13:
                    WriteTripleAt(target, 706, 707, 708, value);
                    break;
                case 14:
                    WriteFloat(target, 709, value);
                    break;
                case 15:
                    WriteTriple(target, value);
                    break;
                case 16:
                    target.eph(713, (object)EnumConverter.gxh(value));
                    break;
                case 17:
                    WriteFloat(target, 714, value);
                    break;
                case 18:
                    WriteTripleIndexed(target, 715, 716, 717, value);
                    break;
                case 19:
                    WritePairIndexed(target, 718, 719, value);
                    break;
                case 20:
                    WriteFloat(target, 720, value);
                    break;
                case 21:
                    WritePercent(target, 721, value);
                    break;
                case 22:
                    WriteFloat(target, 722, value);
                    break;
                case 23:
                    WriteTripleAt(target, 723, 724, 725, value);
                    break;
                case 24:
                    WriteFloat(target, 726, value);
                    break;
                case 25:
                    WriteTripleAt(target, 727, 728, 729, value);
                    break;
                case 26:
                    WriteFloat(target, 730, value);
                    break;
                case 28:
                    WriteBooleanFlag(target, 763, value);
                    break;
                case 29:
                    WriteBooleanFlag(target, 764, value);
                    break;
                case 30:
                    // Only a value equal to this one writes false to id 765. Any other value
                    // writes nothing, so an existing setting stays as it was.
                    if (value == ClipboardData.b("", 17))
                    {
                        target.eph(765, (object)false);
                    }
                    break;
                case 31:
                    WriteBooleanFlag(target, 766, value);
                    break;
                case 32:
                    WriteBooleanFlag(target, 767, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Collects every accepted tab-stop spec into a list, in reader order, and stores the whole set
    /// as one ShapeOptions array under id 342.
    /// </summary>
    private static void WriteTabStops(ShapeObject2 target, TokenReader reader)
    {
        int key = 0;
        ArrayList list = new ArrayList();
        // Looping stops when the reader's check for the expected element returns false. Inside the
        // loop, items with another name are passed to __n19581e27de7ced00ff1ce50b and skipped.
        while (reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", key)))
        {
            string name = reader.__n670671cd97404156226e5079();
            if (name == null || !(name == ClipboardData.b("", key)))
            {
                reader.__n19581e27de7ced00ff1ce50b();
                continue;
            }
            // An item without the expected attribute gives the default "", which then has to pass
            // the TextHelper check before it is parsed.
            string spec = reader.__nd4735e3a265e16eee03f5971(ClipboardData.b("", key), "");
            if (TextHelper.__n4fc82b26aecb47d2868c4efb(spec))
            {
                list.Add(ParseTabStop(spec));
            }
        }
        // ArrayList.ToArray with typeof(ShapeOptions) needs every element to be a ShapeOptions.
        // This holds because only ParseTabStop results are added.
        ShapeOptions[] stops = (ShapeOptions[])list.ToArray(typeof(ShapeOptions));
        // The array is written even when no spec was accepted, so an empty array replaces whatever
        // tab stops id 342 held before.
        target.eph(342, (object)stops);
    }

    /// <summary>
    /// Splits a spec on single spaces. The first field sets PendingOperation through
    /// EnumConverter.gwp, and up to three more fields set Index, Length and Order.
    /// </summary>
    private static ShapeOptions ParseTabStop(string spec)
    {
        char[] separators = new char[1];
        separators[0] = ' ';
        // String.Split keeps empty entries, so "a  5" yields three parts, with an empty one in the
        // middle that shifts every later field by one place.
        string[] parts = spec.Split(separators);
        ShapeOptions options = new ShapeOptions();
        // Split always returns at least one element, so parts[0] exists even for an empty spec.
        options.PendingOperation = EnumConverter.gwp(parts[0]);
        if (parts.Length > 1)
        {
            string index = parts[1];
            // When NumberParser accepts the field it is stored as a number. Otherwise it is mapped
            // as a code, and a flag bit records that Index holds a mapped code.
            if (NumberParser.__n4fc82b26aecb47d2868c4efb(index))
            {
                options.Index = NumberParser.__nb17ef6d19c7a5b1ee83b907c(index);
            }
            else
            {
                // Bits 32, 64 and 128 mark Index, Length and Order respectively as mapped codes.
                // Example: spec "x 4 y" stores 4 in Index, sets bit 64 and puts
                // MapTabLeaderCode("y") in Length.
                options.Flags = options.Flags | 32;
                options.Index = MapTabLeaderCode(index);
            }
        }
        // Fields missing from a short spec leave Length and Order at the values a new ShapeOptions
        // starts with.
        if (parts.Length > 2)
        {
            string length = parts[2];
            if (NumberParser.__n4fc82b26aecb47d2868c4efb(length))
            {
                options.Length = NumberParser.__nb17ef6d19c7a5b1ee83b907c(length);
            }
            else
            {
                options.Flags = options.Flags | 64;
                options.Length = MapTabLeaderCode(length);
            }
        }
        if (parts.Length > 3)
        {
            string order = parts[3];
            if (NumberParser.__n4fc82b26aecb47d2868c4efb(order))
            {
                options.Order = NumberParser.__nb17ef6d19c7a5b1ee83b907c(order);
            }
            else
            {
                options.Flags = options.Flags | 128;
                options.Order = MapTabLeaderCode(order);
            }
        }
        return options;
    }

    /// <summary>
    /// Turns a non-numeric tab-stop field into an int. It first looks the code up in a 14-entry
    /// table, then tries two prefix forms, and throws InvalidOperationException when nothing
    /// matches.
    /// </summary>
    private static int MapTabLeaderCode(string code)
    {
        int key = 10;
        // A null code skips the table and reaches the StartsWith calls below, where calling a
        // method on null throws NullReferenceException.
        if (code != null)
        {
            // The table is built once and cached in LookupTables.wcm, in the same way as the
            // character-property table.
            if (LookupTables.wcm == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(14);
                table.Add(ClipboardData.b("", key), 0);
                table.Add(ClipboardData.b("", key), 1);
                table.Add(ClipboardData.b("", key), 2);
                table.Add(ClipboardData.b("", key), 3);
                table.Add(ClipboardData.b("", key), 4);
                table.Add(ClipboardData.b("", key), 5);
                table.Add(ClipboardData.b("", key), 6);
                table.Add(ClipboardData.b("", key), 7);
                table.Add(ClipboardData.b("", key), 8);
                table.Add(ClipboardData.b("", key), 9);
                table.Add(ClipboardData.b("", key), 10);
                table.Add(ClipboardData.b("", key), 11);
                table.Add(ClipboardData.b("", key), 12);
                table.Add(ClipboardData.b("", key), 13);
                LookupTables.wcm = table;
            }
            int index;
            if (LookupTables.wcm.TryGetValue(code, out index))
            {
                // Table hits map to fixed results. Index 4 gives 339 and index 5 gives 340, the
                // same ids that WriteSectionProperties writes for its index 7.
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
        if (code.StartsWith(ClipboardData.b("", key)))
        {
            char[] atSign = new char[1];
            atSign[0] = '@';
            // TrimStart strips every leading '@', not just one. If the remaining text parses to 3,
            // the result is 3 + 1024 = 1027.
            return NumberParser.__ne7f6c011776e8db7cd330b54(code.TrimStart(atSign)) + 1024;
        }
        if (code.StartsWith(ClipboardData.b("", key)))
        {
            char[] hashSign = new char[1];
            hashSign[0] = '#';
            // The hash form is offset by 327 instead, so the same parsed 3 returns 330.
            return NumberParser.__ne7f6c011776e8db7cd330b54(code.TrimStart(hashSign)) + 327;
        }
        throw new InvalidOperationException(ClipboardData.b("'.4| 3&4", key));
    }

    /// <summary>
    /// Works like WriteCharacterProperties with its own 12-entry table in LookupTables.wcn. Indexes
    /// 0 to 6 are boolean flags, and 7 to 11 carry values that need splitting or conversion.
    /// </summary>
    private static void WriteSectionProperties(ShapeObject2 target, TokenReader reader)
    {
        int key = 1;
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            string value = reader.__n5f9c4ab08cac7457e9111a30();
            string name = reader.__n670671cd97404156226e5079();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.wcn == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(12);
                table.Add(ClipboardData.b("", key), 0);
                table.Add(ClipboardData.b("", key), 1);
                table.Add(ClipboardData.b("", key), 2);
                table.Add(ClipboardData.b("", key), 3);
                table.Add(ClipboardData.b("", key), 4);
                table.Add(ClipboardData.b("", key), 5);
                table.Add(ClipboardData.b("", key), 6);
                table.Add(ClipboardData.b("", key), 7);
                table.Add(ClipboardData.b("", key), 8);
                table.Add(ClipboardData.b("", key), 9);
                table.Add(ClipboardData.b("", key), 10);
                table.Add(ClipboardData.b("", key), 11);
                LookupTables.wcn = table;
            }
            int index;
            if (!LookupTables.wcn.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    WriteBooleanFlag(target, 507, value);
                    break;
                case 1:
                    WriteBooleanFlag(target, 383, value);
                    break;
                case 2:
                    WriteBooleanFlag(target, 380, value);
                    break;
                case 3:
                    WriteBooleanFlag(target, 378, value);
                    break;
                case 4:
                    WriteBooleanFlag(target, 379, value);
                    break;
                case 5:
                    WriteBooleanFlag(target, 382, value);
                    break;
                case 6:
                    WriteBooleanFlag(target, 381, value);
                    break;
                case 7:
                    // Only the first two parsed integers are used, and a missing one becomes 0. If
                    // ParseIntArray returns [5] for "5", id 339 gets 5 and id 340 gets 0; numbers
                    // past the second are dropped.
                    int[] numbers = ParseIntArray(value);
                    int first = numbers.Length > 0 ? numbers[0] : 0;
                    int second = numbers.Length > 1 ? numbers[1] : 0;
                    target.eph(339, (object)first);
                    target.eph(340, (object)second);
                    break;
                case 8:
                    target.eph(344, (object)EnumConverter.gwu(value));
                    break;
                case 9:
                    WriteKeyValuePairs(target, value);
                    break;
                case 10:
                    WriteIntegerList(target, value);
                    break;
                case 11:
                    WriteSettingsEntries(target, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Pairs consecutive parts into PathPoints and stores the array under id 337.
    /// </summary>
    private static void WriteKeyValuePairs(ShapeObject2 target, string text)
    {
        string[] parts = text.Split(PairSeparators);
        // Integer division drops an odd trailing part. Five parts give two points, and parts[4] is
        // never read. An empty text splits to one part and writes an empty array.
        PathPoint[] points = new PathPoint[parts.Length / 2];
        for (int i = 0; i < parts.Length / 2; i++)
        {
            points[i] = new PathPoint(PathDataParser.ParseValue(parts[2 * i]), PathDataParser.ParseValue(parts[2 * i + 1]));
        }
        target.eph(337, (object)points);
    }

    /// <summary>
    /// Converts each comma-separated part with ParseInt and writes the whole int array to id 338 in
    /// its original order.
    /// </summary>
    private static void WriteIntegerList(ShapeObject2 target, string text)
    {
        char[] separators = new char[1];
        separators[0] = ',';
        // Split keeps empty entries, so "1,,3" gives three parts, and an empty text still yields
        // one part; ParseInt receives "" in both cases.
        string[] parts = text.Split(separators);
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = ParseInt(parts[i]);
        }
        target.eph(338, (object)values);
    }
}
