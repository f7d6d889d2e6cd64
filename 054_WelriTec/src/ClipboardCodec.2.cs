/*
 * Reads shape settings from text and from token streams and writes them onto a ShapeObject2,
 * mostly through eph calls that pair a numeric key with a parsed value. WriteNode(string) splits a
 * text into name/value pairs and passes each pair to the five-argument overload. That overload
 * maps the name to a case index through a dictionary and picks the key and the parser for it.
 * WriteStyleProperties does the same for names read from a TokenReader. ParsePairs turns regex
 * matches into PathPoint pairs, and WriteEncodedValue walks a reader obtained from the document.
 * The two name dictionaries are built on first use and kept in LookupTables static fields, so
 * every later call reuses them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ClipboardCodec
{
    /// <summary>
    /// Before reading anything, key 1980 is set to true as a starting value; case 6 can overwrite
    /// it with the value from reader.rwq(). The loop runs while __naea92132c4cbeb263e6ac2bf returns
    /// true, and each pass reads one name and then either writes a value or moves past the entry.
    /// </summary>
    private static void WriteStyleProperties(ShapeObject2 shape, TokenReader reader)
    {
        string str;
        int num;
        shape.eph(1980, true);
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            // A null name is passed over with __n19581e27de7ced00ff1ce50b before continuing, so
            // the reader still advances and the loop can end.
            if ((str = reader.__n670671cd97404156226e5079()) == null)
            {
                reader.__n19581e27de7ced00ff1ce50b();
                continue;
            }
            // The table is built only when LookupTables.PageIndex is still null. Its capacity of
            // 13 matches its 13 entries, which map to case indices 0 through 12.
            if (LookupTables.PageIndex == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 0);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 1);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 2);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 3);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 4);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 5);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 6);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 7);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 8);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 9);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 10);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 11);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 12);
                LookupTables.PageIndex = dictionary;
            }
            // A name missing from the table is passed over the same way as a null name.
            if (!LookupTables.PageIndex.TryGetValue(str, out num))
            {
                reader.__n19581e27de7ced00ff1ce50b();
                continue;
            }
            // Each case reads its value with either __n5f9c4ab08cac7457e9111a30 or rwq and stores
            // it under its own key. Case 2 writes nothing and calls no reader method.
            switch (num)
            {
                case 0:
                    shape.eph(1927, reader.__n5f9c4ab08cac7457e9111a30());
                    break;

                case 1:
                    shape.eph(1981, reader.rwq());
                    break;

                case 2:
                    break;

                case 3:
                    shape.eph(1921, reader.__n5f9c4ab08cac7457e9111a30());
                    break;

                case 4:
                    shape.eph(1983, reader.rwq());
                    break;

                case 5:
                    shape.eph(1922, reader.__n5f9c4ab08cac7457e9111a30());
                    break;

                case 6:
                    shape.eph(1980, reader.rwq());
                    break;

                case 7:
                    shape.eph(1926, reader.__n5f9c4ab08cac7457e9111a30());
                    break;

                case 8:
                    shape.eph(1982, reader.rwq());
                    break;

                case 9:
                    shape.eph(1928, reader.__n5f9c4ab08cac7457e9111a30());
                    break;

                case 10:
                    shape.eph(1923, reader.__n5f9c4ab08cac7457e9111a30());
                    break;

                case 11:
                    shape.eph(1924, reader.__n5f9c4ab08cac7457e9111a30());
                    break;

                case 12:
                    shape.eph(1925, reader.__n5f9c4ab08cac7457e9111a30());
                    break;

                // An index outside 0 to 12 is passed over like an unknown name.
                default:
                    reader.__n19581e27de7ced00ff1ce50b();
                    break;
            }
        }
    }

    /// <summary>
    /// All regex matches are collected in order, and neighbouring values (0 with 1, 2 with 3, and
    /// so on) become the x and y of one PathPoint, each parsed by PathDataParser.ParseValue. For
    /// example, five matches give 5 / 2 = 2 points, and the fifth value is dropped. When there are
    /// fewer than two matches the method returns null, not an empty array, so callers must check
    /// for null.
    /// </summary>
    private static PathPoint[] ParsePairs(string text)
    {
        Regex regex = new Regex(Spire.CompoundFile.Doc.ClipboardData.b("", 6));
        MatchCollection matchs = regex.Matches(text);
        string[] textArray = new string[matchs.Count];
        for (int i = 0; i < matchs.Count; i++)
        {
            textArray[i] = matchs[i].Value;
        }
        // Integer division drops an odd trailing match.
        PathPoint[] points = new PathPoint[textArray.Length / 2];
        for (int i = 0; i < (textArray.Length / 2); i++)
        {
            points[i] = new PathPoint(PathDataParser.ParseValue(textArray[2 * i]), PathDataParser.ParseValue(textArray[(2 * i) + 1]));
        }
        if (points.Length != 0)
        {
            return points;
        }
        return null;
    }

    /// <summary>
    /// ColorLiteralParser.pbz returning int.MinValue marks text that gave no value, and in that
    /// case the shape is left unchanged.
    /// </summary>
    private static void WriteIntProperty(ShapeObject2 shape, int key, string text)
    {
        int value = ColorLiteralParser.pbz(text);
        if (value != int.MinValue)
        {
            shape.eph(key, value);
        }
    }

    /// <summary>
    /// Every pair from SplitSegments is forwarded in order. The flag stays true unless some pair
    /// has both its first and second part equal to the compared literal. When the flag stays true,
    /// key 4097 is set to TextWrappingStyle.Inline after all pairs have been written.
    /// </summary>
    private static void WriteNode(ShapeObject2 shape, string text, DocumentModel document, TokenReader reader)
    {
        NamePair[] pairs = SplitSegments(text);
        bool flag = true;
        for (int index = 0; index < pairs.Length; index++)
        {
            string str = pairs[index].FirstPart;
            string str2 = pairs[index].SecondPart;
            if ((str == Spire.CompoundFile.Doc.ClipboardData.b("", 8)) && (str2 == Spire.CompoundFile.Doc.ClipboardData.b("", 8)))
            {
                flag = false;
            }
            WriteNode(shape, str, str2, document, reader);
        }
        if (flag)
        {
            shape.eph(4097, WelriTec.Documents.TextWrappingStyle.Inline);
        }
    }

    /// <summary>
    /// A null name and a name missing from the table both return without writing anything. The
    /// table is built once and stored in LookupTables.ElementIndex; its capacity of 0x1d (29)
    /// matches its entries, which map to indices 0 through 28.
    /// </summary>
    private static void WriteNode(ShapeObject2 shape, string name, string value, DocumentModel document, TokenReader reader)
    {
        string key = name;
        if (key != null)
        {
            int num;
            if (LookupTables.ElementIndex == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(0x1d);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 0);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 1);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 2);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 3);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 4);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 5);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 6);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 7);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 8);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 9);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 10);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 11);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 12);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 13);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 14);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 15);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 16);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 17);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 18);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 19);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 20);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 21);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 22);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 23);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 24);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 25);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 26);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 27);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 28);
                LookupTables.ElementIndex = dictionary;
            }
            if (LookupTables.ElementIndex.TryGetValue(key, out num))
            {
                switch (num)
                {
                    // These two names are recognised but deliberately write nothing.
                    case 0:
                    case 21:
                        return;

                    // Cases 1 and 2 share one setter, as do cases 3 and 4. They pass 0.0 as the
                    // second argument of ParseOrDefault, while cases 5 and 6 pass 50.25.
                    case 1:
                    case 2:
                        shape.eqk(ParseOrDefault(value, 0.0));
                        return;

                    case 3:
                    case 4:
                        shape.__n7902699be42c8a8e46fbbb45(ParseOrDefault(value, 0.0));
                        return;

                    case 5:
                        shape.epl(ParseOrDefault(value, 50.25));
                        return;

                    case 6:
                        shape.epj(ParseOrDefault(value, 50.25));
                        return;

                    // Case 7 stores ParseInt's result under key 4, and case 8 stores the
                    // EnumConverter.gxs conversion under key 4096.
                    case 7:
                        shape.eph(4, ParseInt(value));
                        return;

                    case 8:
                        shape.eph(4096, EnumConverter.gxs(value));
                        return;

                    case 9:
                        WriteBooleanChoice(shape, 958, Spire.CompoundFile.Doc.ClipboardData.b("", 4), Spire.CompoundFile.Doc.ClipboardData.b("", 4), value);
                        return;

                    // A negative parsed number first sets key 954 to true; a zero or positive
                    // number leaves 954 as it was rather than setting it to false. The number is
                    // then written, and the shape is handed to the document's
                    // __n5feceb66ffc86f38d952786c.
                    case 10:
                        {
                            long number = NumberParser.__nef2d127de37b942baad06145(value);
                            if (number < 0L)
                            {
                                shape.eph(954, true);
                            }
                            shape.eph(number);
                            document.__n5feceb66ffc86f38d952786c(shape);
                            return;
                        }

                    // Case 11 goes through WriteBooleanFlag under key 953, and case 9 goes through
                    // WriteBooleanChoice under key 958, which also receives two literals.
                    case 11:
                        WriteBooleanFlag(shape, 953, value);
                        return;

                    // Cases 12 to 15 write to the consecutive keys 900 to 903 through WriteInt.
                    case 12:
                        WriteInt(shape, 900, value);
                        return;

                    case 13:
                        WriteInt(shape, 901, value);
                        return;

                    case 14:
                        WriteInt(shape, 902, value);
                        return;

                    case 15:
                        WriteInt(shape, 903, value);
                        return;

                    // Cases 16 to 19 write to keys 911 to 914, each through its own ValueConverter
                    // method. Case 19 also passes RelativeVerticalPosition.Paragraph to tid.
                    case 16:
                        shape.eph(911, ValueConverter.til(value));
                        return;

                    case 17:
                        shape.eph(912, ValueConverter.tik(value));
                        return;

                    case 18:
                        shape.eph(913, ValueConverter.tim(value));
                        return;

                    case 19:
                        shape.eph(914, ValueConverter.tid(value, WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph));
                        return;

                    // Cases 20 and 22 store EnumConverter results under keys 133 and 135.
                    case 20:
                        shape.eph(133, EnumConverter.gxm(value));
                        return;

                    case 22:
                        shape.eph(135, EnumConverter.gxl(value));
                        return;

                    // Cases 23 to 26 all use the same NumberParser method, but their keys are not
                    // in case order: 1986, 1987, 1984, 1985.
                    case 23:
                        shape.eph(1986, NumberParser.__ne7f6c011776e8db7cd330b54(value));
                        return;

                    case 24:
                        shape.eph(1987, NumberParser.__ne7f6c011776e8db7cd330b54(value));
                        return;

                    case 25:
                        shape.eph(1984, NumberParser.__ne7f6c011776e8db7cd330b54(value));
                        return;

                    case 26:
                        shape.eph(1985, NumberParser.__ne7f6c011776e8db7cd330b54(value));
                        return;

                    // Cases 27 and 28 store ValueConverter.tii and tih results under keys 1988 and
                    // 1989.
                    case 27:
                        shape.eph(1988, ValueConverter.tii(value));
                        return;

                    case 28:
                        shape.eph(1989, ValueConverter.tih(value));
                        return;
                }
            }
        }
    }

    /// <summary>
    /// The reader comes from the document rather than from the caller. On each pass the value
    /// string is read before the name, so the two reads must stay in this order.
    /// </summary>
    private static void WriteEncodedValue(ShapeObject2 shape, DocumentModel document)
    {
        TokenReader reader = document.__n6b86b273ff34fce19d6b804e();
        while (reader.__naea92132c4cbeb263e6ac2bf())
        {
            string str = reader.__n5f9c4ab08cac7457e9111a30();
            string b;
            // When the name is null the loop simply continues, with no extra skip call, because
            // the value has already been read.
            if ((b = reader.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            // For this name, the value text is decoded from Base64 and the bytes are stored under
            // key 1792. Convert.FromBase64String throws FormatException on text that is not valid
            // Base64, and nothing here catches it.
            if (b == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
            {
                shape.eph(1792, Convert.FromBase64String(str));
            }
            else if (b == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
            {
                // Key 1855 receives true only when the value equals the literal, and false for any
                // other text.
                shape.eph(1855, str == Spire.CompoundFile.Doc.ClipboardData.b("", 18));
            }
        }
    }
}
