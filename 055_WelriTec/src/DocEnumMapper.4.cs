/*
 * Converts between document enum values and string tokens in both directions, covering arrowheads,
 * property value types, fill types, footnote restart and position, font family and pitch, and text
 * wrapping. Parsers compare the input against tokens from ColumnCollection.b, test them in order,
 * and fall back to a fixed enum value when the input is null or unmatched. Formatters return null,
 * or go through DictionaryHelper.ᜀ, for values they do not map. Two parsers build a static
 * dictionary in LookupTables on first use; it maps each token to a case index that a switch turns
 * into an enum value.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocEnumMapper
{
    /// <summary>
    /// Reads the named entry from source and writes the arrowhead type into attributes under the
    /// start or end key chosen by isStart. When the entry is missing it returns before touching
    /// attributes at all.
    /// </summary>
    internal static void ApplyArrowStyle(spr᳸ source, string name, AttributeSet attributes, bool isStart)
    {
        KeyValueEntry entry = (KeyValueEntry)source.ᜇ().ᜀ(sprầ.SanitizeIdentifier(name), null, false, false);
        if (entry == null)
        {
            return;
        }
        // Arrow stays the result when the formatted key/value text matches no table entry.
        Shape.ArrowType arrowType = Shape.ArrowType.Arrow;
        string text;
        // The entry's key and value are combined into one string, and that string is the lookup
        // key for the arrowhead table.
        if ((text = string.Format(ColumnCollection.b("", 3), entry.Key(), entry.Value())) != null)
        {
            // The table is built only on first use and then reused by later calls.
            if (LookupTables.យ == null)
            {
                LookupTables.យ = new Dictionary<string, int>(12)
                {
                    {
                        ColumnCollection.b("", 3),
                        0
                    },
                    {
                        ColumnCollection.b("", 3),
                        1
                    },
                    {
                        ColumnCollection.b("", 3),
                        2
                    },
                    {
                        ColumnCollection.b("", 3),
                        3
                    },
                    {
                        ColumnCollection.b("", 3),
                        4
                    },
                    {
                        ColumnCollection.b("", 3),
                        5
                    },
                    {
                        ColumnCollection.b("", 3),
                        6
                    },
                    {
                        ColumnCollection.b("", 3),
                        7
                    },
                    {
                        ColumnCollection.b("", 3),
                        8
                    },
                    {
                        ColumnCollection.b("", 3),
                        9
                    },
                    {
                        ColumnCollection.b("", 3),
                        10
                    },
                    {
                        ColumnCollection.b("", 3),
                        11
                    }
                };
            }
            int num;
            if (LookupTables.យ.TryGetValue(text, out num))
            {
                // Indices 0 to 5 all give Arrow and 6 to 7 give Diamond, so several tokens can
                // share one arrowhead type.
                switch (num)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        arrowType = Shape.ArrowType.Arrow;
                        break;
                    case 6:
                    case 7:
                        arrowType = Shape.ArrowType.Diamond;
                        break;
                    case 8:
                        // Only index 8 writes size attributes as well as the type. For example,
                        // with isStart true it sets 467 to Short and 466 to Wide, and then 464 to
                        // Oval below; with isStart false the keys are 469, 468 and 465.
                        attributes.SetAttr(isStart ? 467 : 469, StrokeArrowLength.Short);
                        attributes.SetAttr(isStart ? 466 : 468, StrokeArrowWidth.Wide);
                        arrowType = Shape.ArrowType.Oval;
                        break;
                    case 9:
                        arrowType = Shape.ArrowType.Oval;
                        break;
                    case 10:
                        arrowType = Shape.ArrowType.Open;
                        break;
                    case 11:
                        arrowType = Shape.ArrowType.Stealth;
                        break;
                }
            }
        }
        // Runs on every path past the missing-entry check, so the type attribute is always
        // written, even when nothing matched.
        attributes.SetAttr(isStart ? 464 : 465, arrowType);
    }

    /// <summary>
    /// Int and Double share one token. Every type not listed, such as text, yields null.
    /// </summary>
    internal static string GetPropertyValueTypeName(PropertyValueType valueType)
    {
        switch (valueType)
        {
            case PropertyValueType.Boolean:
                return ColumnCollection.b("", 5);
            case PropertyValueType.Date:
                return ColumnCollection.b("", 5);
            case PropertyValueType.Int:
            case PropertyValueType.Double:
                return ColumnCollection.b("", 5);
            default:
                return null;
        }
    }

    /// <summary>
    /// The tokens are tested in order and the first match wins. Null or unmatched input gives
    /// Solid, and two of the tokens also give Solid explicitly.
    /// </summary>
    internal static Shape.FillType ParseFillType(string value, FillSource fillSource)
    {
        string text;
        if ((text = value) != null)
        {
            if (text == ColumnCollection.b("", 8))
            {
                return Shape.FillType.Picture;
            }
            if (text == ColumnCollection.b("", 8))
            {
                // Only this token takes its result from fillSource; it asks the source which shade
                // variant applies.
                return DocEnumMapper.GetFillTypeFromSource(fillSource);
            }
            if (text == ColumnCollection.b("", 8))
            {
                return Shape.FillType.Solid;
            }
            if (text == ColumnCollection.b("", 8))
            {
                return Shape.FillType.Solid;
            }
        }
        return Shape.FillType.Solid;
    }

    /// <summary>
    /// Null fillSource, a null string from it, or an unmatched string all give plain Shade. Indices
    /// 0 to 1 give ShadeScale, 2 gives ShadeShape and 3 to 5 give ShadeCenter.
    /// </summary>
    private static Shape.FillType GetFillTypeFromSource(FillSource fillSource)
    {
        string text;
        int num;
        if (fillSource != null && (text = fillSource.ᜇ()) != null)
        {
            // Built on first use, in the same way as the arrowhead table.
            if (LookupTables.រ == null)
            {
                LookupTables.រ = new Dictionary<string, int>(6)
                {
                    {
                        ColumnCollection.b("", 9),
                        0
                    },
                    {
                        ColumnCollection.b("", 9),
                        1
                    },
                    {
                        ColumnCollection.b("", 9),
                        2
                    },
                    {
                        ColumnCollection.b("", 9),
                        3
                    },
                    {
                        ColumnCollection.b("", 9),
                        4
                    },
                    {
                        ColumnCollection.b("", 9),
                        5
                    }
                };
            }
            if (LookupTables.រ.TryGetValue(text, out num))
            {
                switch (num)
                {
                    case 0:
                    case 1:
                        return Shape.FillType.ShadeScale;
                    case 2:
                        return Shape.FillType.ShadeShape;
                    case 3:
                    case 4:
                    case 5:
                        return Shape.FillType.ShadeCenter;
                }
            }
        }
        return Shape.FillType.Shade;
    }

    /// <summary>
    /// All five shade kinds collapse to one token, so ParseFillType cannot recover which shade kind
    /// was written. Other fill types yield null.
    /// </summary>
    internal static string FormatFillType(Shape.FillType fillType)
    {
        switch (fillType)
        {
            case Shape.FillType.Solid:
                return ColumnCollection.b("", 12);
            case Shape.FillType.Picture:
                return ColumnCollection.b("", 12);
            case Shape.FillType.Shade:
            case Shape.FillType.ShadeCenter:
            case Shape.FillType.ShadeShape:
            case Shape.FillType.ShadeScale:
            case Shape.FillType.ShadeTitle:
                return ColumnCollection.b("", 12);
            default:
                return null;
        }
    }

    /// <summary>
    /// Names the shade variant in pairs (ShadeScale with ShadeTitle, Shade with ShadeShape). Solid,
    /// Picture and any other value yield null.
    /// </summary>
    internal static string GetFillTypeName(Shape.FillType fillType)
    {
        switch (fillType)
        {
            case Shape.FillType.ShadeScale:
            case Shape.FillType.ShadeTitle:
                return ColumnCollection.b("", 17);
            case Shape.FillType.Shade:
            case Shape.FillType.ShadeShape:
                return ColumnCollection.b("", 17);
            case Shape.FillType.ShadeCenter:
                return ColumnCollection.b("", 17);
            default:
                return null;
        }
    }

    /// <summary>
    /// Only RestartPage has a token. Any other rule yields null, and ParseFootnoteRestartRule reads
    /// that back as DoNotRestart.
    /// </summary>
    internal static string GetFootnoteRestartRuleName(FootnoteRestartRule restartRule)
    {
        return (restartRule == FootnoteRestartRule.RestartPage) ? ColumnCollection.b("", 15) : null;
    }

    internal static FootnoteRestartRule ParseFootnoteRestartRule(string value)
    {
        if (value != null && value == ColumnCollection.b("", 9))
        {
            return FootnoteRestartRule.RestartPage;
        }
        return FootnoteRestartRule.DoNotRestart;
    }

    /// <summary>
    /// The name and parse directions use separate dictionaries (fontFamilyNames and
    /// fontFamilyByName), so a new value must be added to both to round-trip.
    /// </summary>
    internal static string GetFontFamilyName(FontFamily fontFamily)
    {
        return (string)DictionaryHelper.ᜀ(DocEnumMapper.fontFamilyNames, fontFamily, "");
    }

    /// <summary>
    /// Auto is passed as the fallback argument for this lookup.
    /// </summary>
    internal static FontFamily ParseFontFamily(string value)
    {
        return (FontFamily)DictionaryHelper.ᜀ(DocEnumMapper.fontFamilyByName, value, FontFamily.Auto);
    }

    internal static string GetFontPitchName(FontPitch fontPitch)
    {
        return (string)DictionaryHelper.ᜀ(DocEnumMapper.fontPitchNames, fontPitch, "");
    }

    /// <summary>
    /// The same two-dictionary pairing applies to pitch, with Default passed as the fallback
    /// argument.
    /// </summary>
    internal static FontPitch ParseFontPitch(string value)
    {
        return (FontPitch)DictionaryHelper.ᜀ(DocEnumMapper.fontPitchByName, value, FontPitch.Default);
    }

    /// <summary>
    /// Positions are looked up in footnotePositionByName, and PrintAtBottomOfPage is passed as the
    /// fallback argument.
    /// </summary>
    internal static FootnotePosition ParseFootnotePosition(string value)
    {
        return (FootnotePosition)DictionaryHelper.ᜀ(DocEnumMapper.footnotePositionByName, value, FootnotePosition.PrintAtBottomOfPage);
    }

    internal static string GetFootnotePositionName(FootnotePosition position)
    {
        return (string)DictionaryHelper.ᜀ(DocEnumMapper.footnotePositionNames, position, "");
    }

    /// <summary>
    /// The order of checks decides the token. TopAndBottom wins whatever the wrapping type.
    /// Through, or Behind/InFrontOfText with Both, come next. The Left, Right and Largest types
    /// come before the Square/Tight check, so Square with Left gives the Left token rather than the
    /// Square one.
    /// </summary>
    internal static string GetTextWrappingName(TextWrappingStyle wrappingStyle, TextWrappingType wrappingType)
    {
        if (wrappingStyle == TextWrappingStyle.TopAndBottom)
        {
            return ColumnCollection.b("", 3);
        }
        if (wrappingStyle == TextWrappingStyle.Through
            || ((wrappingStyle == TextWrappingStyle.Behind || wrappingStyle == TextWrappingStyle.InFrontOfText) && wrappingType == TextWrappingType.Both))
        {
            return ColumnCollection.b("", 3);
        }
        if (wrappingType == TextWrappingType.Left)
        {
            return ColumnCollection.b("", 3);
        }
        if (wrappingType == TextWrappingType.Right)
        {
            return ColumnCollection.b("", 3);
        }
        if (wrappingType == TextWrappingType.Largest)
        {
            return ColumnCollection.b("", 3);
        }
        // Reached only when the type is none of Left, Right or Largest. For example, Tight with
        // Both gets this token, but Behind with Both was already caught above.
        if (wrappingStyle == TextWrappingStyle.Square || wrappingStyle == TextWrappingStyle.Tight)
        {
            return ColumnCollection.b("", 3);
        }
        // Combinations not listed, such as Behind with Left, do not reach this point because the
        // type checks come first. Inline, for example, does reach it and gets null.
        return null;
    }

    /// <summary>
    /// Two different tokens both give Square. Null or unmatched input gives Behind.
    /// </summary>
    internal static TextWrappingStyle ParseTextWrappingStyle(string value)
    {
        string text;
        if ((text = value) != null)
        {
            if (text == ColumnCollection.b("", 7))
            {
                return TextWrappingStyle.Square;
            }
            if (text == ColumnCollection.b("", 7))
            {
                return TextWrappingStyle.Square;
            }
            if (text == ColumnCollection.b("", 7))
            {
                return TextWrappingStyle.TopAndBottom;
            }
        }
        return TextWrappingStyle.Behind;
    }
}
