/*
 * Turns a stream of key/value tokens into numbered shape properties for fill, stroke, image data
 * and shadow. Each method loops over a TokenReader and takes a value and then a key at each step.
 * It skips null keys, maps the key through a static dictionary held in LookupTables to a case
 * number, and routes the value either to eph or to a helper such as WriteFloat, WriteBooleanFlag,
 * WritePairIndexed or WritePercent, along with the property id. Colors, enums and lists are
 * converted first through ColorStringConverter, EnumConverter and ParseEntries. The three
 * DocumentModel overloads get their reader from the model, while the shadow method is given one.
 * Each lookup table is built on the first call and reused by later calls.
 */
using System.Collections.Generic;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec.Fields.Shape;

internal partial class ClipboardCodec
{
    /// <summary>
    /// Writes fill properties onto A_0 from the model's token stream. A fill-type value can request
    /// a second pass over the same reader, and that pass may overwrite property 384 after the main
    /// loop has set it.
    /// </summary>
    private static void WriteFillProperties(ShapeObject2 A_0, DocumentModel A_1)
    {
        string text = null;
        string key = null;
        string text2 = null;
        int value = 0;
        // The same reader instance drives both the main loop and the optional second pass below,
        // so the second pass continues from wherever the first loop left it.
        TokenReader val = A_1.__n6b86b273ff34fce19d6b804e();
        // Set only by case 18 for two particular fill-type values; it gates the second pass after
        // the main loop.
        bool flag = false;
        // The value is read before the key, so a step whose key is null still consumes its value
        // and the loop moves on.
        while (val.__naea92132c4cbeb263e6ac2bf())
        {
            text = val.__n5f9c4ab08cac7457e9111a30();
            if ((text2 = val.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            // The 22-entry table is built only when the static field is still null, so every later
            // call and every later token reuse it. Its key strings come from ClipboardData.b and
            // its values are the case numbers used by the switch.
            if (LookupTables.wch == null)
            {
                LookupTables.wch = new Dictionary<string, int>(22)
                {
                    {
                        ClipboardData.b("", 0),
                        0
                    },
                    {
                        ClipboardData.b("", 0),
                        1
                    },
                    {
                        ClipboardData.b("", 0),
                        2
                    },
                    {
                        ClipboardData.b("", 0),
                        3
                    },
                    {
                        ClipboardData.b("", 0),
                        4
                    },
                    {
                        ClipboardData.b("", 0),
                        5
                    },
                    {
                        ClipboardData.b("", 0),
                        6
                    },
                    {
                        ClipboardData.b("", 0),
                        7
                    },
                    {
                        ClipboardData.b("", 0),
                        8
                    },
                    {
                        ClipboardData.b("", 0),
                        9
                    },
                    {
                        ClipboardData.b("", 0),
                        10
                    },
                    {
                        ClipboardData.b("", 0),
                        11
                    },
                    {
                        ClipboardData.b("", 0),
                        12
                    },
                    {
                        ClipboardData.b("", 0),
                        13
                    },
                    {
                        ClipboardData.b("", 0),
                        14
                    },
                    {
                        ClipboardData.b("", 0),
                        15
                    },
                    {
                        ClipboardData.b("", 0),
                        16
                    },
                    {
                        ClipboardData.b("", 0),
                        17
                    },
                    {
                        ClipboardData.b("", 0),
                        18
                    },
                    {
                        ClipboardData.b("", 0),
                        19
                    },
                    {
                        ClipboardData.b("", 0),
                        20
                    },
                    {
                        ClipboardData.b("", 0),
                        21
                    }
                };
            }
            // Keys that are not in the table are ignored, and nothing is written for them.
            if (!LookupTables.wch.TryGetValue(text2, out value))
            {
                continue;
            }
            // Keys mapped to 9, 15, 20 or 21 are found in the table but match no case, so their
            // values are dropped without any write.
            switch (value)
            {
            // Two different keys share one branch, which stores the bytes that
            // DocumentImageStore.ReadFileContent returns for the model's result on the value as
            // property 4111.
            case 0:
            case 1:
                A_0.eph(4111, DocumentImageStore.ReadFileContent(A_1.__n6b86b273ff34fce19d6b804e(text)));
                break;
            case 2:
                A_0.eph(391, text);
                break;
            case 3:
                // Only the property id and the raw text go to WriteFloat, so parsing the number
                // and handling bad input happen inside that helper.
                WriteFloat(A_0, 386, text);
                break;
            case 4:
                A_0.eph(387, ColorStringConverter.ParseColor(text));
                break;
            case 5:
                WriteFloat(A_0, 388, text);
                break;
            case 6:
                A_0.eph(405, EnumConverter.gxp(text));
                break;
            case 7:
                // Two ids are passed so that WritePairIndexed can store the two parts of a paired
                // value under 408 and 409; cases 8 and 14 do the same with their own id pairs.
                WritePairIndexed(A_0, 408, 409, text);
                break;
            case 8:
                WritePairIndexed(A_0, 410, 411, text);
                break;
            case 10:
                WriteBooleanFlag(A_0, 441, text);
                break;
            case 11:
                WriteBooleanFlag(A_0, 442, text);
                break;
            case 12:
                WriteFloat(A_0, 395, text);
                break;
            case 13:
                A_0.eph(407, ParseEntries(text));
                break;
            case 14:
                WritePairIndexed(A_0, 397, 398, text);
                break;
            case 16:
                // Property 412 gets one of two results. A single exact string match selects the
                // unnamed GradientType value 1073741835, and every other text, including an empty
                // one, selects GradientType.None.
                if (text == ClipboardData.b("", 0))
                {
                    A_0.eph(412, (GradientType)1073741835);
                }
                else
                {
                    A_0.eph(412, GradientType.None);
                }
                break;
            case 17:
                WritePercent(A_0, 396, text);
                break;
            case 18:
                // Property 384 is always written from gxr's result. For two specific strings, flag
                // is also raised, so the second pass after the loop may replace this value.
                A_0.eph(384, EnumConverter.gxr(text));
                if (text == ClipboardData.b("", 0) || text == ClipboardData.b("", 0))
                {
                    flag = true;
                }
                break;
            case 19:
                WriteBooleanFlag(A_0, 447, text);
                break;
            }
        }
        // Runs only after the whole main loop, so a ShadeCenter or ShadeUnscale chosen here always
        // overrides the value that case 18 wrote to 384.
        if (flag)
        {
            while (val.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 0)))
            {
                key = val.__nd4735e3a265e16eee03f5971(ClipboardData.b("", 0), "");
                // A null key is skipped and the loop asks the reader again, in the same way as the
                // main loop.
                if (key == null)
                {
                    continue;
                }
                // Only two key values change 384. Any other non-null key leaves the value from
                // case 18 in place, and when several keys match, the last one wins.
                if (key == ClipboardData.b("", 0))
                {
                    A_0.eph(384, FillType.ShadeCenter);
                }
                else if (key == ClipboardData.b("", 0))
                {
                    A_0.eph(384, FillType.ShadeUnscale);
                }
            }
        }
    }

    /// <summary>
    /// Writes stroke properties onto A_0 using the same read-value, read-key, look-up and switch
    /// pattern as the fill method, with its own 16-entry table.
    /// </summary>
    private static void WriteStrokeProperties(ShapeObject2 A_0, DocumentModel A_1)
    {
        string text = null;
        string key = null;
        int value = 0;
        TokenReader val = A_1.__n6b86b273ff34fce19d6b804e();
        while (val.__naea92132c4cbeb263e6ac2bf())
        {
            text = val.__n5f9c4ab08cac7457e9111a30();
            if ((key = val.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            // Built once with 16 entries, one for every case from 0 to 15, so every key found in
            // the table reaches a branch.
            if (LookupTables.wci == null)
            {
                LookupTables.wci = new Dictionary<string, int>(16)
                {
                    {
                        ClipboardData.b("", 5),
                        0
                    },
                    {
                        ClipboardData.b("", 5),
                        1
                    },
                    {
                        ClipboardData.b("", 5),
                        2
                    },
                    {
                        ClipboardData.b("", 5),
                        3
                    },
                    {
                        ClipboardData.b("", 5),
                        4
                    },
                    {
                        ClipboardData.b("", 5),
                        5
                    },
                    {
                        ClipboardData.b("", 5),
                        6
                    },
                    {
                        ClipboardData.b("", 5),
                        7
                    },
                    {
                        ClipboardData.b("", 5),
                        8
                    },
                    {
                        ClipboardData.b("", 5),
                        9
                    },
                    {
                        ClipboardData.b("", 5),
                        10
                    },
                    {
                        ClipboardData.b("", 5),
                        11
                    },
                    {
                        ClipboardData.b("", 5),
                        12
                    },
                    {
                        ClipboardData.b("", 5),
                        13
                    },
                    {
                        ClipboardData.b("", 5),
                        14
                    },
                    {
                        ClipboardData.b("", 5),
                        15
                    }
                };
            }
            if (!LookupTables.wci.TryGetValue(key, out value))
            {
                continue;
            }
            switch (value)
            {
            case 0:
            case 1:
                // Unlike the fill branch, this stores the model's result for the value directly
                // under 4110, without passing it through DocumentImageStore.ReadFileContent.
                A_0.eph(4110, A_1.__n6b86b273ff34fce19d6b804e(text));
                break;
            case 2:
                A_0.eph(454, text);
                break;
            case 3:
                A_0.eph(470, EnumConverter.gwz(text));
                break;
            case 4:
                A_0.eph(462, EnumConverter.gwy(text));
                break;
            case 5:
                A_0.eph(461, EnumConverter.gxa(text));
                break;
            case 6:
                A_0.eph(471, EnumConverter.gxb(text));
                break;
            case 7:
                // The converters are shared in pairs. gxe feeds 464 and 465, gxc feeds 466 and
                // 468, and gxd feeds 467 and 469, so any change to one converter affects both
                // properties in its pair.
                A_0.eph(464, EnumConverter.gxe(text));
                break;
            case 8:
                A_0.eph(466, EnumConverter.gxc(text));
                break;
            case 9:
                A_0.eph(467, EnumConverter.gxd(text));
                break;
            case 10:
                A_0.eph(465, EnumConverter.gxe(text));
                break;
            case 11:
                A_0.eph(468, EnumConverter.gxc(text));
                break;
            case 12:
                A_0.eph(469, EnumConverter.gxd(text));
                break;
            case 13:
                WriteFloat(A_0, 449, text);
                break;
            case 14:
                A_0.eph(450, ColorStringConverter.ParseColor(text));
                break;
            case 15:
                A_0.eph(452, EnumConverter.gxf(text));
                break;
            }
        }
    }

    /// <summary>
    /// Writes image-data properties onto a ShapeObject. eph is called on A_0 directly, while the
    /// float and flag helpers take a ShapeObject2, so A_0 is cast for those cases.
    /// </summary>
    private static void WriteImageDataProperties(ShapeObject A_0, DocumentModel A_1)
    {
        string text = null;
        string key = null;
        int value = 0;
        TokenReader val = A_1.__n6b86b273ff34fce19d6b804e();
        while (val.__naea92132c4cbeb263e6ac2bf())
        {
            text = val.__n5f9c4ab08cac7457e9111a30();
            if ((key = val.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            if (LookupTables.wcj == null)
            {
                LookupTables.wcj = new Dictionary<string, int>(16)
                {
                    {
                        ClipboardData.b("", 7),
                        0
                    },
                    {
                        ClipboardData.b("", 7),
                        1
                    },
                    {
                        ClipboardData.b("", 7),
                        2
                    },
                    {
                        ClipboardData.b("", 7),
                        3
                    },
                    {
                        ClipboardData.b("", 7),
                        4
                    },
                    {
                        ClipboardData.b("", 7),
                        5
                    },
                    {
                        ClipboardData.b("", 7),
                        6
                    },
                    {
                        ClipboardData.b("", 7),
                        7
                    },
                    {
                        ClipboardData.b("", 7),
                        8
                    },
                    {
                        ClipboardData.b("", 7),
                        9
                    },
                    {
                        ClipboardData.b("", 7),
                        10
                    },
                    {
                        ClipboardData.b("", 7),
                        11
                    },
                    {
                        ClipboardData.b("", 7),
                        12
                    },
                    {
                        ClipboardData.b("", 7),
                        13
                    },
                    {
                        ClipboardData.b("", 7),
                        14
                    },
                    {
                        ClipboardData.b("", 7),
                        15
                    }
                };
            }
            if (!LookupTables.wcj.TryGetValue(key, out value))
            {
                continue;
            }
            switch (value)
            {
            case 0:
            case 1:
                // The shared branch for cases 0 and 1 splits on the model's check of the value.
                // When the check is true, it writes 4104 as case 2 does. Otherwise it hands the
                // model's other result for the value to the shape's TextFrame.
                if (A_1.__n4e07408562bedb8b60ce05c1(text))
                {
                    A_0.eph(4104, A_1.__nd4735e3a265e16eee03f5971(text));
                }
                else
                {
                    A_0.TextFrame().__n5feceb66ffc86f38d952786c(A_1.__n6b86b273ff34fce19d6b804e(text));
                }
                break;
            case 2:
                A_0.eph(4104, A_1.__nd4735e3a265e16eee03f5971(text));
                break;
            case 3:
                A_0.eph(4103, text);
                break;
            case 4:
                // Cases 4 to 7 and 9 to 11 write floats to the ids 256 to 259 and 264 to 266, and
                // each one goes through the cast to ShapeObject2.
                WriteFloat((ShapeObject2)A_0, 256, text);
                break;
            case 5:
                WriteFloat((ShapeObject2)A_0, 257, text);
                break;
            case 6:
                WriteFloat((ShapeObject2)A_0, 258, text);
                break;
            case 7:
                WriteFloat((ShapeObject2)A_0, 259, text);
                break;
            case 8:
                A_0.eph(263, ColorStringConverter.ParseColor(text));
                break;
            case 9:
                WriteFloat((ShapeObject2)A_0, 264, text);
                break;
            case 10:
                WriteFloat((ShapeObject2)A_0, 265, text);
                break;
            case 11:
                WriteFloat((ShapeObject2)A_0, 266, text);
                break;
            case 12:
                WriteBooleanFlag((ShapeObject2)A_0, 317, text);
                break;
            case 13:
                WriteBooleanFlag((ShapeObject2)A_0, 318, text);
                break;
            case 14:
            {
                Color color = ColorStringConverter.ParseColor(text);
                // Packs the color as B<<16 | G<<8 | R and adds 0x10000000 on top. For R=0x12,
                // G=0x34, B=0x56 the sum is 0x10000000 + 0x560000 + 0x3400 + 0x12 = 0x10563412.
                // The shifted parts do not overlap, so adding them gives the same result as OR-ing
                // them.
                int value2 = 0x10000000 + ((int)color.B << 16) + ((int)color.G << 8) + (int)color.R;
                A_0.eph(268, value2);
                break;
            }
            case 15:
            {
                Color color = ColorStringConverter.ParseColor(text);
                // Uses the same byte order as case 14 but leaves out the 0x10000000 term, so the
                // same color becomes 0x00563412 under property 282.
                int value2 = ((int)color.B << 16) + ((int)color.G << 8) + (int)color.R;
                A_0.eph(282, value2);
                break;
            }
            }
        }
    }

    /// <summary>
    /// Writes shadow properties using a reader the caller passes in, so it consumes whatever tokens
    /// remain in that reader. Its 10-entry table has one entry for every case from 0 to 9.
    /// </summary>
    private static void WriteShadowProperties(ShapeObject2 A_0, TokenReader A_1)
    {
        string text = null;
        string key = null;
        int value = 0;
        while (A_1.__naea92132c4cbeb263e6ac2bf())
        {
            text = A_1.__n5f9c4ab08cac7457e9111a30();
            if ((key = A_1.__n670671cd97404156226e5079()) == null)
            {
                continue;
            }
            if (LookupTables.wck == null)
            {
                LookupTables.wck = new Dictionary<string, int>(10)
                {
                    {
                        ClipboardData.b("", 19),
                        0
                    },
                    {
                        ClipboardData.b("", 19),
                        1
                    },
                    {
                        ClipboardData.b("", 19),
                        2
                    },
                    {
                        ClipboardData.b("", 19),
                        3
                    },
                    {
                        ClipboardData.b("", 19),
                        4
                    },
                    {
                        ClipboardData.b("", 19),
                        5
                    },
                    {
                        ClipboardData.b("", 19),
                        6
                    },
                    {
                        ClipboardData.b("", 19),
                        7
                    },
                    {
                        ClipboardData.b("", 19),
                        8
                    },
                    {
                        ClipboardData.b("", 19),
                        9
                    }
                };
            }
            if (!LookupTables.wck.TryGetValue(key, out value))
            {
                continue;
            }
            switch (value)
            {
            case 0:
                WriteBooleanFlag(A_0, 574, text);
                break;
            case 1:
                A_0.eph(512, EnumConverter.gxi(text));
                break;
            case 2:
                A_0.eph(513, ColorStringConverter.ParseColor(text));
                break;
            case 3:
                A_0.eph(514, ColorStringConverter.ParseColor(text));
                break;
            case 4:
                WriteFloat(A_0, 516, text);
                break;
            case 5:
                WritePairIndexed(A_0, 528, 529, text);
                break;
            case 6:
                // Cases 6 and 7 use WritePairAt with the id pairs 517/518 and 519/520, while case
                // 5 uses WritePairIndexed with 528/529. The two helpers are separate, so one
                // should not be swapped for the other.
                WritePairAt(A_0, 517, 518, text);
                break;
            case 7:
                WritePairAt(A_0, 519, 520, text);
                break;
            case 8:
                // WriteCoordinates gets only the shape and the text, with no property ids, so the
                // ids it writes are chosen inside that helper.
                WriteCoordinates(A_0, text);
                break;
            case 9:
                WriteBooleanFlag(A_0, 575, text);
                break;
            }
        }
    }
}
