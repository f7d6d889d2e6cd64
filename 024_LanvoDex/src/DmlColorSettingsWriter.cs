/*
 * Reads settings from an XmlStreamReader and applies them to either a DmlOutput or an
 * IDrawingStyle. Each of the two reading methods walks child elements, looks up each element's
 * local name in a shared table in KeywordTables that is built on first use, and dispatches on the
 * resulting index to one of the helper readers exposed as properties. Each helper is created from
 * Context() the first time it is asked for, unless a caller has already assigned a replacement.
 * Both methods begin with SetReader, so the reader passed in is installed before Reader or
 * CurrentReader() is used.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Common;

/// <summary>
/// Implements IPairHandler. All six helper fields start null and are filled by their properties on
/// first use, so calling a setter before the first read replaces the default helper.
/// </summary>
internal class DmlColorSettingsWriter : ActionHandlerBase, IPairHandler
{
    /// <summary>
    /// Backing fields for the properties below. A null value here means the next getter call builds
    /// a new default.
    /// </summary>
    private IConverter grayMapper;

    private IEvaluator outlineSettings;

    private IAnchorResolver textSettings;

    private IAdapter imageSettings;

    private IBinder shapeSettings;

    private IResourceResolver lineSettings;

    public DmlColorSettingsWriter(ActionContext context)
        : base(context)
    {
    }

    internal IEvaluator OutlineSettings
    {
        get
        {
            // Because the handler is created only when first requested, a value injected through
            // the setter is never overwritten. Assigning null makes the next get build a fresh
            // NamedActionHandler.
            if (outlineSettings == null)
            {
                outlineSettings = new NamedActionHandler(Context());
            }
            return outlineSettings;
        }
        set
        {
            outlineSettings = value;
        }
    }

    public IConverter GrayMapper
    {
        get
        {
            // Same create-on-first-use pattern as OutlineSettings, with Catalog2 as the default.
            // The other properties follow the same pattern with their own default types.
            if (grayMapper == null)
            {
                grayMapper = new Catalog2(Context());
            }
            return grayMapper;
        }
        set
        {
            grayMapper = value;
        }
    }

    public IAdapter ImageSettings
    {
        get
        {
            if (imageSettings == null)
            {
                imageSettings = new NamedActionVisitor(Context());
            }
            return imageSettings;
        }
        set
        {
            imageSettings = value;
        }
    }

    public IAnchorResolver TextSettings
    {
        get
        {
            if (textSettings == null)
            {
                textSettings = new ShapeLineReader(Context());
            }
            return textSettings;
        }
        set
        {
            textSettings = value;
        }
    }

    /// <summary>
    /// Maps a mode name to DmlBWMode through LookupTable104. The string lookup yields an index from
    /// 0 to 10, and the switch turns it into an enum member, from 0 as Automatic through 10 as
    /// White. A null name, a name not in the table, or an index with no case all end at Automatic,
    /// so unknown text never throws here.
    /// </summary>
    private DmlBWMode ParseBlackWhiteMode(string modeName)
    {
        if (modeName != null)
        {
            // The table is built once and kept in the static KeywordTables, so later calls and
            // other instances reuse it. Its capacity of 11 matches its eleven entries.
            if (KeywordTables.LookupTable104 == null)
            {
                KeywordTables.LookupTable104 = new global::System.Collections.Generic.Dictionary<string, int>(11)
                {
                    {
                        // Keys are produced at runtime by spr1.smethod_0. The collection
                        // initializer adds each one with Add, so two equal keys would throw
                        // ArgumentException while the table is being built.
                        spr1.smethod_0(34, 17u),
                        0
                    },
                    {
                        spr1.smethod_0(29, 17u),
                        1
                    },
                    {
                        spr1.smethod_0(39, 17u),
                        2
                    },
                    {
                        spr1.smethod_0(44, 17u),
                        3
                    },
                    {
                        spr1.smethod_0(49, 17u),
                        4
                    },
                    {
                        spr1.smethod_0(57, 17u),
                        5
                    },
                    {
                        spr1.smethod_0(53, 17u),
                        6
                    },
                    {
                        spr1.smethod_0(63, 17u),
                        7
                    },
                    {
                        spr1.smethod_0(69, 17u),
                        8
                    },
                    {
                        spr1.smethod_0(75, 17u),
                        9
                    },
                    {
                        spr1.smethod_0(81, 17u),
                        10
                    }
                };
            }
            global::System.Collections.Generic.Dictionary<string, int> dictionary = KeywordTables.LookupTable104;
            // The lookup uses the default string comparer, which is ordinal and case-sensitive, so
            // a name that differs only in case yields Automatic.
            if (dictionary.TryGetValue(modeName, out int value))
            {
                switch (value)
                {
                    case 0:
                        return DmlBWMode.Automatic;
                    case 1:
                        return DmlBWMode.Black;
                    case 2:
                        return DmlBWMode.BlackTextLine;
                    case 3:
                        return DmlBWMode.HighContrast;
                    case 4:
                        return DmlBWMode.Color;
                    case 5:
                        return DmlBWMode.GrayScale;
                    case 6:
                        return DmlBWMode.GrayOutline;
                    case 7:
                        return DmlBWMode.DontShow;
                    case 8:
                        return DmlBWMode.InverseGray;
                    case 9:
                        return DmlBWMode.LightGrayScale;
                    case 10:
                        return DmlBWMode.White;
                }
            }
        }
        return DmlBWMode.Automatic;
    }

    public IBinder ShapeSettings
    {
        get
        {
            if (shapeSettings == null)
            {
                shapeSettings = new ShapeSettingsDefault(Context());
            }
            return shapeSettings;
        }
        set
        {
            shapeSettings = value;
        }
    }

    public IResourceResolver LineSettings
    {
        get
        {
            if (lineSettings == null)
            {
                lineSettings = new Scene3DReader(Context());
            }
            return lineSettings;
        }
        set
        {
            lineSettings = value;
        }
    }

    /// <summary>
    /// Walks the child elements returned by Reader.ReadUntilElement, dispatches each one by local
    /// name through LookupTable105, and writes the results into output. The loop ends when
    /// ReadUntilElement returns false.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(XmlStreamReader reader, DmlOutput output)
    {
        SetReader(reader);
        while (Reader.ReadUntilElement(PdfNamedAction.b("", 1)))
        {
            string text;
            // A null local name skips the lookup and goes straight to DisposeReader, the same path
            // taken by a name that is not in the table.
            if ((text = Reader.LocalName()) != null)
            {
                // Built once, like LookupTable104, but every key here uses 1u as the second
                // argument to spr1.smethod_0.
                if (KeywordTables.LookupTable105 == null)
                {
                    KeywordTables.LookupTable105 = new global::System.Collections.Generic.Dictionary<string, int>(11)
                    {
                        {
                            spr1.smethod_0(34, 1u),
                            0
                        },
                        {
                            spr1.smethod_0(29, 1u),
                            1
                        },
                        {
                            spr1.smethod_0(39, 1u),
                            2
                        },
                        {
                            spr1.smethod_0(44, 1u),
                            3
                        },
                        {
                            spr1.smethod_0(49, 1u),
                            4
                        },
                        {
                            spr1.smethod_0(58, 1u),
                            5
                        },
                        {
                            spr1.smethod_0(52, 1u),
                            6
                        },
                        {
                            spr1.smethod_0(85, 1u),
                            7
                        },
                        {
                            spr1.smethod_0(68, 1u),
                            8
                        },
                        {
                            spr1.smethod_0(75, 1u),
                            9
                        },
                        {
                            spr1.smethod_0(81, 1u),
                            10
                        }
                    };
                }
                global::System.Collections.Generic.Dictionary<string, int> dictionary = KeywordTables.LookupTable105;
                if (dictionary.TryGetValue(text, out int value))
                {
                    switch (value)
                    {
                        case 0:
                            // Index 0 hands the element to ImageSettings and passes the returned
                            // value to output.jdr.
                            output.jdr(ImageSettings.__n5feceb66ffc86f38d952786c(Reader));
                            continue;
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            // Indices 1 to 6 share one reader and all assign output.Style, so when
                            // several of these elements appear, the last one read wins.
                            output.Style = GrayMapper.__n5feceb66ffc86f38d952786c(Reader);
                            continue;
                        case 7:
                            // Index 7 has ShapeSettings fill output.Target directly from
                            // CurrentReader() instead of returning a value.
                            ShapeSettings.__n5feceb66ffc86f38d952786c(output.Target, CurrentReader());
                            continue;
                        case 8:
                        case 9:
                        case 10:
                            // Indices 8 to 10 are handled only by CloseReader, so nothing from
                            // them is assigned to output.
                            CloseReader();
                            continue;
                    }
                }
            }
            // Every matched case ends in continue, so this line runs only for a null name, a name
            // missing from the table, or an index without a case.
            DisposeReader();
        }
    }

    /// <summary>
    /// Reads in two passes. The first goes over the entries reached by
    /// CurrentReader().MoveToNextElement(). The second goes over child elements from
    /// Reader.ReadUntilElement, dispatched through LookupTable106, and writes the results into
    /// style.
    /// </summary>
    public void WriteBlackWhiteSettings(XmlStreamReader reader, IDrawingStyle style)
    {
        SetReader(reader);
        while (CurrentReader().MoveToNextElement())
        {
            string text;
            // Only the entry whose local name equals the value returned by PdfNamedAction.b("",
            // 17) is parsed, through ParseBlackWhiteMode, so an unrecognized value becomes
            // Automatic. Every other entry goes to DisposeReader.
            if ((text = CurrentReader().LocalName()) != null && text == PdfNamedAction.b("", 17))
            {
                style.Geometry = ParseBlackWhiteMode(CurrentReader().Value());
            }
            else
            {
                DisposeReader();
            }
        }
        // Several cases below also assign style.Geometry, so a matching child element replaces the
        // mode set in the first pass. For example, if a mode entry is followed by an index-11
        // child, Geometry ends up as the LineSettings result.
        while (Reader.ReadUntilElement(PdfNamedAction.b("", 17)))
        {
            string text2;
            if ((text2 = Reader.LocalName()) != null)
            {
                if (KeywordTables.LookupTable106 == null)
                {
                    // Capacity 15 matches the fifteen entries, indices 0 to 14.
                    KeywordTables.LookupTable106 = new global::System.Collections.Generic.Dictionary<string, int>(15)
                    {
                        {
                            spr1.smethod_0(34, 17u),
                            0
                        },
                        {
                            spr1.smethod_0(29, 17u),
                            1
                        },
                        {
                            spr1.smethod_0(39, 17u),
                            2
                        },
                        {
                            spr1.smethod_0(44, 17u),
                            3
                        },
                        {
                            spr1.smethod_0(49, 17u),
                            4
                        },
                        {
                            spr1.smethod_0(93, 17u),
                            5
                        },
                        {
                            spr1.smethod_0(88, 17u),
                            6
                        },
                        {
                            spr1.smethod_0(100, 17u),
                            7
                        },
                        {
                            spr1.smethod_0(68, 17u),
                            8
                        },
                        {
                            spr1.smethod_0(75, 17u),
                            9
                        },
                        {
                            spr1.smethod_0(81, 17u),
                            10
                        },
                        {
                            spr1.smethod_0(110, 17u),
                            11
                        },
                        {
                            spr1.smethod_0(124, 17u),
                            12
                        },
                        {
                            spr1.smethod_0(137, 17u),
                            13
                        },
                        {
                            spr1.smethod_0(148, 17u),
                            14
                        }
                    };
                }
                global::System.Collections.Generic.Dictionary<string, int> dictionary = KeywordTables.LookupTable106;
                if (dictionary.TryGetValue(text2, out int value))
                {
                    switch (value)
                    {
                        case 0:
                            // Indices 0 and 2 both parse with OutlineSettings and set Geometry.
                            style.Geometry = OutlineSettings.__n5feceb66ffc86f38d952786c(Reader);
                            continue;
                        case 1:
                            // Index 1 uses ImageSettings.Translate rather than the
                            // __n5feceb66ffc86f38d952786c method that the other reading method
                            // calls.
                            style.Geometry = ImageSettings.Translate(Reader);
                            continue;
                        case 2:
                            style.Geometry = OutlineSettings.__n5feceb66ffc86f38d952786c(Reader);
                            continue;
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            // Indices 3 to 8 all set style.Style through GrayMapper, so the last
                            // of them read wins.
                            style.Style = GrayMapper.__n5feceb66ffc86f38d952786c(Reader);
                            continue;
                        case 9:
                            // The cast throws InvalidCastException if TextSettings returns an
                            // object that is not an IChainable.
                            style.Geometry = (IChainable)TextSettings.__n5feceb66ffc86f38d952786c(Reader);
                            continue;
                        case 10:
                            ShapeSettings.__n5feceb66ffc86f38d952786c(style.Target, CurrentReader());
                            continue;
                        case 11:
                            // Indices 11 and 12 read from CurrentReader() rather than Reader, each
                            // through a different LineSettings method.
                            style.Geometry = LineSettings.__n5feceb66ffc86f38d952786c(CurrentReader());
                            continue;
                        case 12:
                            style.Geometry = LineSettings.Locate(CurrentReader());
                            continue;
                        case 13:
                        case 14:
                            // Indices 13 and 14 only call CloseReader, so nothing from them is
                            // assigned to style.
                            CloseReader();
                            continue;
                    }
                }
            }
            // As in the first method, this runs only for a null name, an unlisted name, or an
            // index without a case.
            DisposeReader();
        }
    }
}
