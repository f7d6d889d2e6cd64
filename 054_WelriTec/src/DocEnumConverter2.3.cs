/*
 * Converts between a shape's line-dashing value and a FramePropertyBuilder whose string slots
 * describe that dash pattern. CreateShapeElement reads the shape's dashing value, picks which
 * slots to fill and which to leave null, and passes them to CreateElement, which writes them into
 * a new builder. ResolveDashStyle works the other way: it joins a builder's slot values, each
 * passed through FormatAttribute, into one key and looks that key up in the shared table
 * LookupTables.aiag, which is built on first use. The index it finds maps to a LineDashing value,
 * and Solid is returned whenever a check or lookup fails.
 */
using System.Collections.Generic;
using System;

partial class DocEnumConverter2
{
    /// <summary>
    /// Builds a frame description for one shape; index is passed through unchanged and only ends up
    /// in the builder's formatted name.
    /// </summary>
    internal static FramePropertyBuilder CreateShapeElement(WelriTec.Fields.Shape.ShapeBase shape, int index)
    {
        FramePropertyBuilder result;

        // When the shape has no value under property 0x1ce, the caller gets a bare builder with no
        // name or slots set, not a default-dashing element.
        if (((shape.ShapePr.HasValue(0x1ce)) == false))
        {
            return new FramePropertyBuilder();
        }
        {
            // The stored property value is cast straight to LineDashing, so any value outside the
            // named cases falls to the default branch.
            WelriTec.LineDashing dashing = (WelriTec.LineDashing)shape.ShapePr.GetValue(0x1ce);
            // The cases differ only in which of value3, value4 and value5 are passed as null.
            // Name, value1, value2 and value6 are filled in every branch. For example, Dot nulls
            // value3 only, Dash and DashGEL null value4 and value5, and DotGEL and the default
            // null all three.
            switch (dashing)
            {
                case WelriTec.LineDashing.Dash:
                {
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), (string)null, (string)null, WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                case WelriTec.LineDashing.Dot:
                {
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), (string)null, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                case WelriTec.LineDashing.DashDot:
                {
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                case WelriTec.LineDashing.DashDotDot:
                {
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                case WelriTec.LineDashing.DashGEL:
                {
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), (string)null, (string)null, WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                case WelriTec.LineDashing.DashDotGEL:
                {
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                case WelriTec.LineDashing.DotGEL:
                {
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), (string)null, (string)null, (string)null, WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                case WelriTec.LineDashing.LongDashGEL:
                {
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                case WelriTec.LineDashing.LongDashDotGEL:
                {
                    // LongDashDotGEL is the only case that leaves value5 alone null.
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), (string)null, WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                case WelriTec.LineDashing.LongDashDotDotGEL:
                {
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
                    break;
                }
                default:
                {
                    // Solid and any dashing value not listed above get the same slot layout as
                    // DotGEL.
                    result = CreateElement(WelriTec.BookmarkStart.b("", 1), index, WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), (string)null, (string)null, (string)null, WelriTec.BookmarkStart.b("", 1));
                    break;
                }
            }
        }
        // Every switch branch assigns result, so it is always set when this line runs.
        return result;
    }

    private static FramePropertyBuilder CreateElement(string name, int index, string value1, string value2, string value3, string value4, string value5, string value6)
    {
        FramePropertyBuilder builder;
        builder = new FramePropertyBuilder();
        // The name and index are merged into one string through a format from the string table, so
        // two shapes with the same name still get distinct labels when their indexes differ.
        builder.dhj(string.Format(WelriTec.BookmarkStart.b("", 18), name, index));
        builder.dhl(value1);
        builder.ulm(value2);
        // value3 goes to ulo and value4 to uln, so argument order does not follow setter order.
        // Keep this crossing in mind when adding a dashing case or reading the slots back.
        builder.ulo(value3);
        builder.uln(value4);
        builder.ulp(value5);
        builder.ulk(value6);
        return builder;
    }

    /// <summary>
    /// Wraps a slot value in a format string. It returns the empty string when
    /// Utilities.IsNonEmptyString rejects the value, so unset slots add nothing to a pattern key.
    /// </summary>
    private static string FormatAttribute(string value)
    {
        if (Utilities.IsNonEmptyString(value))
        {
            return string.Format(WelriTec.BookmarkStart.b("", 14), value);
        }
        return "";
    }

    /// <summary>
    /// Maps a builder's slot values back to a LineDashing. Every path that cannot produce a table
    /// index returns Solid.
    /// </summary>
    internal static WelriTec.LineDashing ResolveDashStyle(string dashStyle, FramePropertyBuilder frame)
    {
        if (dashStyle == WelriTec.BookmarkStart.b("", 15))
        {
            return WelriTec.LineDashing.Solid;
        }
        if (dashStyle != WelriTec.BookmarkStart.b("", 15))
        {
            return WelriTec.LineDashing.Solid;
        }
        // Returning here for a null frame keeps the slot getters below from being called on null.
        if (frame == null)
        {
            return WelriTec.LineDashing.Solid;
        }
        // The key concatenates the formatted slots in the order ull, uln, ulm, ulo, ulp. Empty
        // slots contribute "", so keys differ by which slots are present. Trim applies only to the
        // formatted ulp text, not to the whole key.
        string pattern = string.Format(WelriTec.BookmarkStart.b("", 15), FormatAttribute(frame.ull()), FormatAttribute(frame.uln()), FormatAttribute(frame.ulm()), FormatAttribute(frame.ulo()), FormatAttribute(frame.ulp()).Trim());
        // The table is created once and kept in a static field, so later calls reuse it. Its
        // capacity of 16 matches the sixteen entries, which map keys to indexes 0 to 15.
        if (LookupTables.aiag == null)
        {
            LookupTables.aiag = new System.Collections.Generic.Dictionary<string, int>(16)
            {
                {
                    WelriTec.BookmarkStart.b("", 15), 0
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 1
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 2
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 3
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 4
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 5
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 6
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 7
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 8
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 9
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 10
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 11
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 12
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 13
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 14
                },
                {
                    WelriTec.BookmarkStart.b("", 15), 15
                }
            };
        }
        int patternIndex;
        // A key with no table entry falls back to Solid rather than throwing.
        if (!LookupTables.aiag.TryGetValue(pattern, out patternIndex))
        {
            return WelriTec.LineDashing.Solid;
        }
        // Several indexes share a style. For example, 5, 6, 11, 12, 14 and 15 all give Dash, 3, 9,
        // 10 and 13 give Dot, and 0, 2, 7 and 8 give DashDotDot.
        switch (patternIndex)
        {
            case 0:
                return WelriTec.LineDashing.DashDotDot;
            case 1:
                // Index 1 is the only one that yields LongDashGEL.
                return WelriTec.LineDashing.LongDashGEL;
            case 2:
                return WelriTec.LineDashing.DashDotDot;
            case 3:
                return WelriTec.LineDashing.Dot;
            case 4:
                // Index 4 is the only one that yields LongDashDotGEL.
                return WelriTec.LineDashing.LongDashDotGEL;
            case 5:
                return WelriTec.LineDashing.Dash;
            case 6:
                return WelriTec.LineDashing.Dash;
            case 7:
                return WelriTec.LineDashing.DashDotDot;
            case 8:
                return WelriTec.LineDashing.DashDotDot;
            case 9:
                return WelriTec.LineDashing.Dot;
            case 10:
                return WelriTec.LineDashing.Dot;
            case 11:
                return WelriTec.LineDashing.Dash;
            case 12:
                return WelriTec.LineDashing.Dash;
            case 13:
                return WelriTec.LineDashing.Dot;
            case 14:
                return WelriTec.LineDashing.Dash;
            case 15:
                return WelriTec.LineDashing.Dash;
            // An index outside 0 to 15 is treated like a failed lookup and returns Solid.
            default:
                return WelriTec.LineDashing.Solid;
        }
    }
}
