/*
 * Turns token streams and text segments taken from a clipboard model into values on a
 * ShapeObject2, passing each one to shape.eph under a numeric key. WriteSectionProperties drives a
 * TokenReader loop that sends reader strings to WriteSectionPropertiesFromText or
 * WriteCoordinateList. A second loop then calls the model with the shape. WriteNamedOptions and
 * WriteParagraphProperties map token names through dictionaries that are built once, cached in
 * LookupTables, and then switched on by index. WriteTabList and ReadTabStop build tab stop arrays,
 * and small helpers turn strings into booleans, borders and font entries.
 */
using System.Collections;
using System.Collections.Generic;

internal partial class ClipboardCodec
{
    private static void WriteSectionProperties(DocumentModel model, ShapeObject2 shape)
    {
        string name;
        string closing;
        // The reader comes from the model. The first loop handles named tokens. The second loop
        // runs while the reader call given "&" returns true and calls the model with the shape
        // only when the token name is "&".
        TokenReader reader = model.__n6b86b273ff34fce19d6b804e();
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            // Tokens without a name are skipped. A value is read only inside a matching branch, so
            // tokens that match no branch never have their value read.
            if ((name = reader.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            if (name == "&")
            {
                WriteSectionPropertiesFromText(model, shape, reader.__n5f9c4ab08cac7457e9111a30());
            }
            else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
            {
                WriteCoordinateList(shape, reader.__n5f9c4ab08cac7457e9111a30());
            }
        }
        while (reader.__ne7f6c011776e8db7cd330b54("&"))
        {
            if ((closing = reader.__n670671cd97404156226e5079()) != null && closing == "&")
            {
                model.__n6b86b273ff34fce19d6b804e(shape);
            }
            else
            {
                reader.__n19581e27de7ced00ff1ce50b();
            }
        }
    }

    /// <summary>
    /// Splits the text into name/value segments. Two of them are only remembered during the loop,
    /// and the others are written as soon as they are met. The layout key is decided after the loop
    /// because it depends on both remembered values.
    /// </summary>
    private static void WriteSectionPropertiesFromText(DocumentModel model, ShapeObject2 shape, string text)
    {
        NamePair[] segments = SplitSegments(text);
        string layoutValue = null;
        string modifierValue = null;
        for (int i = 0; i < segments.Length; i++)
        {
            string value = segments[i].SecondPart;
            string name;
            if ((name = segments[i].FirstPart) == null)
            {
                continue;
            }
            if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 7))
            {
                layoutValue = value;
            }
            else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 7))
            {
                modifierValue = value;
            }
            else if (name == "&")
            {
                WriteBooleanFlag(shape, 190, value);
            }
            else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 7))
            {
                // Leading and trailing '#' characters are removed, so "#abc#" is passed as "abc".
                shape.eph(142, value.Trim(new char[] { '#' }));
            }
        }
        // Without a layout segment nothing is written under key 136, even if a modifier segment
        // was seen.
        if (layoutValue == null)
        {
            return;
        }
        // When both remembered values equal "&", BottomToTop is written directly. Otherwise the
        // layout string goes through EnumConverter.gxk.
        if (layoutValue == "&" && modifierValue == "&")
        {
            shape.eph(136, WelriTec.Fields.Shape.LayoutFlow.BottomToTop);
            return;
        }
        shape.eph(136, EnumConverter.gxk(layoutValue));
    }

    private static void WriteNamedOptions(ShapeObject2 shape, TokenReader reader)
    {
        string name;
        string token;
        int index;
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            if ((name = reader.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            // The name-to-index table is built on first use and stored in LookupTables.wcr, so
            // later calls reuse it. Names that are not in the table are skipped.
            if (LookupTables.wcr == null)
            {
                Dictionary<string, int> options = new Dictionary<string, int>(8);
                options.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 14), 0);
                options.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 14), 1);
                options.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 14), 2);
                options.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 14), 3);
                options.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 14), 4);
                options.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 14), 5);
                options.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 14), 6);
                options.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 14), 7);
                LookupTables.wcr = options;
            }
            if (!LookupTables.wcr.TryGetValue(name, out index))
            {
                continue;
            }
            // Index 0 has no case, so the first table entry is recognised but writes nothing.
            switch (index)
            {
                case 1:
                    shape.eph(1281, reader.__n0b918943df0962bc7a1824c0());
                    break;

                case 2:
                    shape.eph(1285, reader.__n0b918943df0962bc7a1824c0());
                    break;

                case 3:
                    shape.eph(1286, reader.__n0b918943df0962bc7a1824c0());
                    break;

                case 4:
                    shape.eph(1287, reader.__n0b918943df0962bc7a1824c0());
                    break;

                case 5:
                    // This option is stored as an int array parsed from the reader's string rather
                    // than as a plain reader value.
                    shape.eph(1288, ParseIntArray(reader.__n5f9c4ab08cac7457e9111a30()));
                    break;

                case 6:
                    WriteBooleanFlag(shape, 1340, reader.__n5f9c4ab08cac7457e9111a30());
                    break;

                case 7:
                    WriteBooleanFlag(shape, 1341, reader.__n5f9c4ab08cac7457e9111a30());
                    break;
            }
        }
        // After the options loop, a matching token hands the same reader to WriteTabList, which
        // consumes tokens until its own loop condition fails.
        while (reader.__ne7f6c011776e8db7cd330b54(Spire.CompoundFile.Doc.ClipboardData.b("", 14)))
        {
            if ((token = reader.__n670671cd97404156226e5079()) != null && token == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
            {
                WriteTabList(shape, reader);
            }
        }
    }

    private static void WriteTabList(ShapeObject2 shape, TokenReader reader)
    {
        string token;
        ArrayList stops = new ArrayList();
        // Adds one TabStop for each matching token until the reader call given "}" returns false.
        // Other tokens add nothing.
        while (reader.__ne7f6c011776e8db7cd330b54("}"))
        {
            if ((token = reader.__n670671cd97404156226e5079()) != null && token == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
            {
                stops.Add(ReadTabStop(reader));
            }
        }
        // The typed ToArray yields a TabStop[]. If no stops were found, an empty array is still
        // written under key 1284.
        shape.eph(1284, (TabStop[]) stops.ToArray(typeof(TabStop)));
    }

    private static TabStop ReadTabStop(TokenReader reader)
    {
        string value;
        string name;
        TabStop stop = new TabStop();
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            // The value is read before the name, unlike in WriteSectionProperties, so it is ready
            // for whichever field matches.
            value = reader.__n5f9c4ab08cac7457e9111a30();
            if ((name = reader.__n670671cd97404156226e5079()) == null || name == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
            {
                continue;
            }
            if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
            {
                // Each matched field stores ValueFormatter.ComputeCrc of the value, not the value
                // string itself.
                stop.ufb = ValueFormatter.ComputeCrc(value);
            }
            else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
            {
                stop.ufc = ValueFormatter.ComputeCrc(value);
            }
            else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
            {
                stop.ufd = ValueFormatter.ComputeCrc(value);
            }
        }
        return stop;
    }

    private static void WriteParagraphProperties(ShapeObject2 shape, TokenReader reader)
    {
        int index;
        string name;
        string value;
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            value = reader.__n5f9c4ab08cac7457e9111a30();
            if ((name = reader.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            // Follows the same cached-table pattern as WriteNamedOptions, with the table kept in
            // LookupTables.wcs and keyed by numeric strings.
            if (LookupTables.wcs == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
                // "149" maps to index 0, which has no case, so it is recognised but ignored. Only
                // "150" to "199" lead to writes.
                dictionary.Add("149", 0);
                dictionary.Add("150", 1);
                dictionary.Add("151", 2);
                dictionary.Add("152", 3);
                dictionary.Add("153", 4);
                dictionary.Add("154", 5);
                dictionary.Add("155", 6);
                dictionary.Add("156", 7);
                dictionary.Add("157", 8);
                dictionary.Add("158", 9);
                dictionary.Add("159", 10);
                dictionary.Add("170", 11);
                dictionary.Add("172", 12);
                dictionary.Add("199", 13);
                LookupTables.wcs = dictionary;
            }
            if (!LookupTables.wcs.TryGetValue(name, out index))
            {
                continue;
            }
            // For example, the name "151" gives index 2, which calls WriteInt with key 833 and the
            // raw value.
            switch (index)
            {
                case 1:
                    shape.eph(832, EnumConverter.gxj(value));
                    break;

                case 2:
                    WriteInt(shape, 833, value);
                    break;

                case 3:
                    shape.eph(834, EnumConverter.gwx(value));
                    break;

                case 4:
                    shape.eph(835, EnumConverter.gww(value));
                    break;

                case 5:
                    WriteInt(shape, 836, value);
                    break;

                case 6:
                    WriteInt(shape, 837, value);
                    break;

                case 7:
                    WriteBooleanFlag(shape, 889, value);
                    break;

                case 8:
                    WriteBooleanFlag(shape, 890, value);
                    break;

                case 9:
                    WriteBooleanFlag(shape, 891, value);
                    break;

                case 10:
                    WriteBooleanFlag(shape, 892, value);
                    break;

                case 11:
                    WriteBooleanFlag(shape, 893, value);
                    break;

                case 12:
                    WriteBooleanFlag(shape, 894, value);
                    break;

                case 13:
                    WriteBooleanFlag(shape, 895, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Splits the text at semicolons and each item at spaces. The first part is checked through
    /// NameValuePair and the second is parsed as a color, so "a red;b blue" gives two entries. If
    /// any item fails the check, the whole result is null and entries already built are dropped.
    /// </summary>
    private static FontEntry[] ParseEntries(string text)
    {
        string[] items = text.Split(new char[] { ';' });
        FontEntry[] entries = new FontEntry[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            string[] parts = items[i].Split(new char[] { ' ' });
            NameValuePair pair = new NameValuePair(parts[0]);
            if (!pair.fmm())
            {
                return null;
            }
            entries[i] = new FontEntry { rxj = pair.fmv(), rxi = ColorStringConverter.ParseColor(parts[1]) };
        }
        return entries;
    }

    private static void WriteTextWrapping(ShapeObject2 shape, TokenReader reader)
    {
        string value;
        string name;
        // InFrontOfText is written first as the default. A matching token later overwrites key
        // 0x1001 with the converted value.
        shape.eph(0x1001, WelriTec.Documents.TextWrappingStyle.InFrontOfText);
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            value = reader.__n5f9c4ab08cac7457e9111a30();
            if ((name = reader.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
            {
                shape.eph(0x1001, EnumConverter.gxt(value));
            }
            else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
            {
                shape.eph(0x1002, EnumConverter.gxn(value));
            }
        }
    }

    private static void WriteFrameProperties(ShapeObject2 shape, int key, TokenReader reader)
    {
        string value;
        string name;
        // The border is obtained by casting the object returned for the key. The loop only calls
        // its setters and writes nothing back to the shape here.
        BorderLine border = (BorderLine) shape.esr().isc(key);
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            value = reader.__n5f9c4ab08cac7457e9111a30();
            if ((name = reader.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            if (name == "-")
            {
                border.uif(EnumConverter.gwv(value));
            }
            else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
            {
                // The parsed number is divided by 8.0, so "12" passes 1.5 to uif.
                border.uif(NumberParser.__ne629fa6598d732768f7c726b(value) / 8.0);
            }
            else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
            {
                // Only the exact string "f" passes true. Every other value, including "F", passes
                // false.
                border.uil(value == "f");
            }
        }
    }

    /// <summary>
    /// A null value writes nothing and "1" writes true. One other specific string writes false, and
    /// any remaining value leaves the key untouched.
    /// </summary>
    private static void WriteBooleanFlag(ShapeObject2 shape, int key, string value)
    {
        if (value == null)
        {
            return;
        }
        if (value == "1")
        {
            shape.eph(key, true);
            return;
        }
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
        {
            shape.eph(key, false);
        }
    }

    /// <summary>
    /// Compares against strings supplied by the caller. trueValue is checked first, so if both
    /// strings are equal a match writes true. A value that matches neither writes nothing.
    /// </summary>
    private static void WriteBooleanChoice(ShapeObject2 shape, int key, string trueValue, string falseValue, string value)
    {
        if (value == trueValue)
        {
            shape.eph(key, true);
            return;
        }
        if (value == falseValue)
        {
            shape.eph(key, false);
        }
    }

    private static BorderLine CreateFrameFromSpec(string text)
    {
        // The whole text is parsed as one color and given to a new border through uif, which is
        // the only setter called.
        BorderLine border = new BorderLine();
        border.uif(ColorStringConverter.ParseColor(text));
        return border;
    }
}
