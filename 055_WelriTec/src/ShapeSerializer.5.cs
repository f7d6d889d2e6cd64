/*
 * Reads drawing-shape markup into numbered properties on a DrawingShape: text-path attributes and
 * their style string, handle child elements, lock attributes, and group elements with their child
 * shapes. Each reader walks the current element's attributes or children through MarkupReader,
 * turns known names into small case indexes through dictionaries built on first use and kept in
 * LookupTables, and passes values to setters such as WriteBoolAttribute or SetProperty. Names it
 * does not know are skipped without error. Handle text is decoded into FormatFlags by the Parse
 * helpers, and ReadHandles stores all decoded handles as one array.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using WelriTec;
using WelriTec.Fields;

internal partial class ShapeSerializer
{
    /// <summary>
    /// Walks every attribute of the current text-path element and writes each known one to a
    /// numbered shape property; attributes are applied in document order, so a repeated name leaves
    /// the last value in place.
    /// </summary>
    private static void ReadTextPath(DrawingShape shape, MarkupReader reader)
    {
        // Both flags are set to true before any attribute is read, so they stay true unless the
        // matching attributes (cases 0 and 2 below) say otherwise.
        shape.SetProperty(241, true);
        shape.SetProperty(245, true);
        while (reader.MoveToNextAttribute())
        {
            string text = reader.GetValue();
            string text2 = reader.GetLocalName();
            if (text2 == null)
            {
                continue;
            }
            // The name-to-index table is built only the first time it is needed and is then reused
            // by every later call through the shared LookupTables field.
            if (LookupTables.TextPathAttributes == null)
            {
                LookupTables.TextPathAttributes = new Dictionary<string, int>(7)
                {
                    {
                        "auto",
                        0
                    },
                    {
                        "major",
                        1
                    },
                    {
                        "exact",
                        2
                    },
                    {
                        "square",
                        3
                    },
                    {
                        "tight",
                        4
                    },
                    {
                        "through",
                        5
                    },
                    {
                        "none",
                        6
                    }
                };
            }
            int value;
            // Names missing from the table are ignored rather than treated as errors.
            if (!LookupTables.TextPathAttributes.TryGetValue(text2, out value))
            {
                continue;
            }
            switch (value)
            {
            case 0:
                WriteBoolAttribute(shape, 241, text);
                break;
            case 1:
                // This attribute does not hold a single value. It holds a style string of several
                // name/value entries, which ApplyTextPathStyle splits and applies one by one.
                ApplyTextPathStyle(shape, text);
                break;
            case 2:
                WriteBoolAttribute(shape, 245, text);
                break;
            case 3:
                WriteBoolAttribute(shape, 246, text);
                break;
            case 4:
                WriteBoolAttribute(shape, 247, text);
                break;
            case 5:
                WriteBoolAttribute(shape, 249, text);
                break;
            case 6:
                // The raw attribute text is stored without conversion, unlike the boolean cases
                // above.
                shape.SetProperty(192, text);
                break;
            }
        }
    }

    /// <summary>
    /// Splits a style string into entries with SplitEntries and maps each known entry name to a
    /// shape property. The same lookup-then-switch pattern as ReadTextPath is used, and entries
    /// with a null name or an unknown name are skipped.
    /// </summary>
    private static void ApplyTextPathStyle(DrawingShape shape, string style)
    {
        int key = 0;
        ElementInfo[] array = SplitEntries(style);
        for (int num = 0; num < array.Length; num++)
        {
            string text = array[num].GetValue();
            string name = array[num].GetName();
            if (name == null)
            {
                continue;
            }
            // Built once and cached in LookupTables like the attribute table; the local dictionary
            // is assigned to the shared field only after it is fully filled.
            if (LookupTables.TextPathStyleKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(14)
                {
                    {
                        "bookmark-end-range",
                        0
                    },
                    {
                        "bookmark-degree-angle",
                        1
                    },
                    {
                        "bookmark-did-round-angle",
                        2
                    },
                    {
                        "bookmark-overlap",
                        3
                    },
                    {
                        "bookmark-omit-special",
                        4
                    },
                    {
                        "bookmark-include-invisible",
                        5
                    },
                    {
                        "bookmark-raw-velocity",
                        6
                    },
                    {
                        "bookmark-mapped-rect",
                        7
                    },
                    {
                        "bookmark-last-page-index",
                        8
                    },
                    {
                        BookmarkStart.b("", key),
                        9
                    },
                    {
                        "bookmark-end-balance",
                        10
                    },
                    {
                        "bookmark-tab-char",
                        11
                    },
                    {
                        "bookmark-tab-char-leader",
                        12
                    },
                    {
                        "bookmark-special-flags",
                        13
                    }
                };
                LookupTables.TextPathStyleKeys = dictionary;
            }
            int ts;
            if (!LookupTables.TextPathStyleKeys.TryGetValue(name, out ts))
            {
                continue;
            }
            switch (ts)
            {
            case 0:
                // Strips any run of double or single quotes from both ends, so "'abc'" and
                // "\"abc\"" both store abc; quotes inside the value are kept.
                shape.SetProperty(197, text.Trim(new char[2] { '"', '\'' }));
                break;
            case 1:
                // The text is read as a point value, with 36 passed as the default, and then
                // converted with UnitConverter.FromPoints before it is stored.
                shape.SetProperty(195, UnitConverter.FromPoints(ParseDoubleOrDefault(text, 36d)));
                break;
            case 2:
                WriteChoiceAttribute(shape, 251, BookmarkStart.b("", key), BookmarkStart.b("", key), text);
                break;
            case 3:
                WriteChoiceAttribute(shape, 250, BookmarkStart.b("", key), BookmarkStart.b("", key), text);
                break;
            case 4:
                WriteChoiceAttribute(shape, 254, BookmarkStart.b("", key), BookmarkStart.b("", key), text);
                break;
            case 5:
                // This case can only set one of two properties to true and never clears either, so
                // a null or unmatched value leaves both as they were.
                if (text != null)
                {
                    if (text == BookmarkStart.b("", key))
                    {
                        shape.SetProperty(252, true);
                    }
                    else if (text == BookmarkStart.b("", key))
                    {
                        shape.SetProperty(255, true);
                    }
                }
                break;
            case 6:
                WriteChoiceAttribute(shape, 253, BookmarkStart.b("", key), BookmarkStart.b("", key), text);
                break;
            case 7:
                // Unlike the other cases, the value is converted with ValueConverter.ConvertValue
                // and stored in the form that call returns.
                shape.SetProperty(194, ValueConverter.ConvertValue(text));
                break;
            case 8:
                WriteChoiceAttribute(shape, 244, BookmarkStart.b("", key), BookmarkStart.b("", key), text);
                break;
            case 9:
                WriteOptionalText(shape, 196, text);
                break;
            case 10:
                WriteBoolAttribute(shape, 243, text);
                break;
            case 11:
                WriteBoolAttribute(shape, 240, text);
                break;
            case 12:
                WriteBoolAttribute(shape, 248, text);
                break;
            case 13:
                WriteBoolAttribute(shape, 242, text);
                break;
            }
        }
    }

    /// <summary>
    /// Collects one FormatFlags per matching child element and stores them together; other children
    /// are passed over by resetting the reader state.
    /// </summary>
    private static void ReadHandles(DrawingShape shape, MarkupReader reader)
    {
        int key = 6;
        List<FormatFlags> list = new List<FormatFlags>();
        while (reader.ReadChildElement(BookmarkStart.b("", key)))
        {
            string value = reader.GetLocalName();
            if (value == BookmarkStart.b("", key))
            {
                list.Add(ReadHandle(reader));
            }
            else
            {
                reader.ResetState();
            }
        }
        // The array is stored even when no child matched, in which case property 341 receives an
        // empty array.
        shape.SetProperty(341, list.ToArray());
    }

    /// <summary>
    /// Builds a FormatFlags from the attributes of one handle element; attributes that are not
    /// present leave the defaults set below.
    /// </summary>
    private static FormatFlags ReadHandle(MarkupReader reader)
    {
        int key = 17;
        FormatFlags flags = new FormatFlags();
        // Shadow, glow, reflection and emboss start at int.MinValue or int.MaxValue, so any of
        // them that no attribute sets keeps these extreme values instead of a parsed one.
        flags.shadow = new FlagToggle(int.MinValue);
        flags.glow = new FlagToggle(int.MaxValue);
        flags.reflection = new FlagToggle(int.MinValue);
        flags.emboss = new FlagToggle(int.MaxValue);
        while (reader.MoveToNextAttribute())
        {
            string text = reader.GetValue();
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.HandleAttributes == null)
            {
                LookupTables.HandleAttributes = new Dictionary<string, int>(7)
                {
                    {
                        "inside",
                        0
                    },
                    {
                        "outside",
                        1
                    },
                    {
                        "left",
                        2
                    },
                    {
                        "right",
                        3
                    },
                    {
                        "top",
                        4
                    },
                    {
                        "bottom",
                        5
                    },
                    {
                        "Default",
                        6
                    }
                };
            }
            int value;
            if (!LookupTables.HandleAttributes.TryGetValue(name, out value))
            {
                continue;
            }
            switch (value)
            {
            case 0:
            {
                // This value is split into two anchor specs, which fill the primary and secondary
                // borders.
                AnchorPair anchorPair = ParseAnchorPair(text);
                flags.primaryBorder = anchorPair.First();
                flags.secondaryBorder = anchorPair.Second();
                break;
            }
            case 1:
                // This attribute only sets a flag; its value text is never read.
                flags.isDoubleStrikethrough = true;
                break;
            case 2:
            {
                // The "left" and "right" cases write the same outline/shading pair and differ only
                // in the flag they raise, so if both appear the one read later wins the pair.
                flags.isStrikethrough = true;
                CoordinatePair pair = ParseCoordinatePair(text);
                flags.outline = pair.First();
                flags.shading = pair.Second();
                break;
            }
            case 3:
            {
                flags.isUnderlined = true;
                CoordinatePair pair = ParseCoordinatePair(text);
                flags.outline = pair.First();
                flags.shading = pair.Second();
                break;
            }
            case 4:
            {
                // The "top" and "bottom" cases both write the shadow/glow pair, so the later
                // attribute overwrites the earlier one.
                flags.isHidden = true;
                CoordinatePair pair = ParseCoordinatePair(text);
                flags.shadow = pair.First();
                flags.glow = pair.Second();
                break;
            }
            case 5:
            {
                flags.isItalic = true;
                CoordinatePair pair = ParseCoordinatePair(text);
                flags.shadow = pair.First();
                flags.glow = pair.Second();
                break;
            }
            case 6:
            {
                // Same flag as "bottom", but the parsed pair goes to reflection and emboss rather
                // than shadow and glow.
                flags.isItalic = true;
                CoordinatePair pair = ParseCoordinatePair(text);
                flags.reflection = pair.First();
                flags.emboss = pair.Second();
                break;
            }
            }
        }
        return flags;
    }

    /// <summary>
    /// Expects text of the form "a,b". With no comma, array[1] is out of range and the call throws;
    /// any parts after the second are ignored.
    /// </summary>
    private static AnchorPair ParseAnchorPair(string value)
    {
        string s = value;
        string[] array = s.Split(',');
        return new AnchorPair(ParseAnchorSpec(array[0]), ParseAnchorSpec(array[1]));
    }

    /// <summary>
    /// Splits on the first comma the same way as ParseAnchorPair, with the same two-part
    /// requirement, and decodes each part with ParseHandleValue.
    /// </summary>
    private static CoordinatePair ParseCoordinatePair(string value)
    {
        string s = value;
        string[] array = s.Split(',');
        return new CoordinatePair(ParseHandleValue(array[0]), ParseHandleValue(array[1]));
    }

    /// <summary>
    /// Maps handle text to a FlagToggle index. Three fixed keywords take 0 to 2, prefixed numbers
    /// are moved into ranges starting at 3 and at 256, and a plain number is returned as is with
    /// the second argument false.
    /// </summary>
    private static FlagToggle ParseHandleValue(string value)
    {
        int key = 6;
        string text = value;
        if (text != null)
        {
            if (text == BookmarkStart.b("", key))
            {
                return new FlagToggle(0, true);
            }
            if (text == BookmarkStart.b("", key))
            {
                return new FlagToggle(1, true);
            }
            if (text == BookmarkStart.b("", key))
            {
                return new FlagToggle(2, true);
            }
        }
        if (value.StartsWith(BookmarkStart.b("", key)))
        {
            // All leading '@' characters are trimmed before parsing, and the number is offset by 3
            // so it cannot clash with the keyword indexes: a remainder of 2 gives 2 + 3 = 5.
            return new FlagToggle(NumberParser.ParseInt(value.TrimStart('@')) + 3, true);
        }
        if (value.StartsWith(BookmarkStart.b("", key)))
        {
            // The offset of 256 keeps this range apart from the one above: a remainder of 4 after
            // trimming '#' gives 4 + 256 = 260.
            return new FlagToggle(NumberParser.ParseInt(value.TrimStart('#')) + 256, true);
        }
        // Any text that matches no keyword or prefix is parsed directly as the number, and its
        // flag is false where every other branch passes true.
        return new FlagToggle(NumberParser.ParseInt(value), false);
    }

    /// <summary>
    /// Works like ParseHandleValue, but returns a position type plus a number instead of an offset
    /// index. The fixed keywords carry 0, prefixed text carries the number left after trimming '@'
    /// or '#', and anything else is a Constant.
    /// </summary>
    private static AnchorSpec ParseAnchorSpec(string value)
    {
        int key = 11;
        string text = value;
        if (text != null)
        {
            if (text == BookmarkStart.b("", key))
            {
                return new AnchorSpec(Shape.HandlePositionType.LeftTop, 0);
            }
            if (text == BookmarkStart.b("", key))
            {
                return new AnchorSpec(Shape.HandlePositionType.RightBottom, 0);
            }
            if (text == BookmarkStart.b("", key))
            {
                return new AnchorSpec(Shape.HandlePositionType.Center, 0);
            }
        }
        if (value.StartsWith(BookmarkStart.b("", key)))
        {
            return new AnchorSpec(Shape.HandlePositionType.Formula, NumberParser.ParseInt(value.TrimStart('@')));
        }
        if (value.StartsWith(BookmarkStart.b("", key)))
        {
            return new AnchorSpec(Shape.HandlePositionType.AdjustValue, NumberParser.ParseInt(value.TrimStart('#')));
        }
        return new AnchorSpec(Shape.HandlePositionType.Constant, NumberParser.ParseInt(value));
    }

    /// <summary>
    /// Maps a small set of lock attribute names to boolean shape properties. The first name tested
    /// is passed over without being applied, and unknown names are ignored.
    /// </summary>
    private static void ReadLockAttributes(DrawingShape shape, MarkupReader reader)
    {
        int key = 14;
        while (reader.MoveToNextAttribute())
        {
            string text = reader.GetValue();
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", key))
            {
                continue;
            }
            if (name == BookmarkStart.b("", key))
            {
                WriteBoolAttribute(shape, 120, text);
            }
            else if (name == BookmarkStart.b("", key))
            {
                WriteBoolAttribute(shape, 124, text);
            }
            else if (name == BookmarkStart.b("", key))
            {
                WriteBoolAttribute(shape, 125, text);
            }
            else if (name == BookmarkStart.b("", key))
            {
                WriteBoolAttribute(shape, 828, text);
            }
        }
    }

    /// <summary>
    /// Reads a group element in two passes through the reader. First its attributes are applied as
    /// styles or legacy properties; then each matching child element is read as a nested shape of
    /// this group.
    /// </summary>
    private static void ReadGroup(DocumentContext context, DrawingShape shape)
    {
        int key = 7;
        MarkupReader reader = context.GetReader();
        while (reader.MoveToNextAttribute())
        {
            string text = reader.GetLocalName();
            if (text == null)
            {
                continue;
            }
            if (text == BookmarkStart.b("", key))
            {
                // The style value is handed to ApplyShapeStyles together with the context, while
                // the other attribute below goes to ApplyLegacyProperties, which takes only the
                // shape and value.
                ApplyShapeStyles(context, shape, reader.GetValue());
            }
            else if (text == BookmarkStart.b("", key))
            {
                ApplyLegacyProperties(shape, reader.GetValue());
            }
        }
        while (reader.ReadChildElement(BookmarkStart.b("", key)))
        {
            string text2 = reader.GetLocalName();
            if (text2 == BookmarkStart.b("", key))
            {
                // Parsing of the child is passed back to the context, with this shape as the
                // parent.
                context.ReadChildShape(shape);
            }
            else
            {
                // Child elements that do not match are not parsed; the reader state is reset and
                // the loop moves on to the next child.
                reader.ResetState();
            }
        }
    }
}
