/*
 * Converts between enum values for shapes, footnotes, fonts, text wrapping and borders and their
 * string forms, in both directions. Parsers that face many strings build a string-to-index
 * dictionary in a static field of LookupTables on their first call and reuse it afterwards, then
 * switch on the index to pick the enum value. Font and footnote conversions instead read prebuilt
 * maps through DictionaryHelper.GetValueOrDefault. Unmatched input yields a fixed default value or
 * null instead of an error.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class CharacterCodes
{
    /// <summary>
    /// Gives a string for five of the property value types. Float and any value not listed return
    /// null, so callers must handle a null result.
    /// </summary>
    internal static string FormatPropertyValue(PropertyValueType valueType)
    {
        switch (valueType)
        {
            case PropertyValueType.Int:
                return "";
            case PropertyValueType.Boolean:
                return "";
            case PropertyValueType.Date:
                return "";
            case PropertyValueType.Double:
                return "";
            case PropertyValueType.Float:
                return null;
        }
        return null;
    }

    /// <summary>
    /// Tests value against two literals in order, and the first match wins. The first gives
    /// Picture, the second hands over to LookupResultCode, and anything else gives Solid. A null
    /// value equals neither literal under string ==, so it also gives Solid.
    /// </summary>
    internal static WelriTec.Fields.Shape.FillType ResolveResultCode(string value, LabelSet labels)
    {
        if (value == "")
        {
            return WelriTec.Fields.Shape.FillType.Picture;
        }
        if (value == "")
        {
            return LookupResultCode(labels);
        }
        return WelriTec.Fields.Shape.FillType.Solid;
    }

    /// <summary>
    /// Picks a shade variant from the header text of labels. A null labels, a null HeaderText or
    /// text missing from the table all end in the Shade fallback at the bottom.
    /// </summary>
    private static WelriTec.Fields.Shape.FillType LookupResultCode(LabelSet labels)
    {
        string text;
        if (labels != null && (text = labels.HeaderText) != null)
        {
            int num;
            // The table is built on the first call only and is kept in a static field that every
            // caller shares. Later calls reuse it.
            if (LookupTables.resultCodeIndex == null)
            {
                LookupTables.resultCodeIndex = new Dictionary<string, int>(6)
                {
                    {
                        "",
                        0
                    }, 
                    {
                        "",
                        1
                    }, 
                    {
                        "",
                        2
                    }, 
                    {
                        "",
                        3
                    }, 
                    {
                        "",
                        4
                    }, 
                    {
                        "",
                        5
                    }
                };
            }
            if (LookupTables.resultCodeIndex.TryGetValue(text, out num))
            {
                // Several header texts collapse onto one fill type. Indexes 0 and 1 both give
                // ShadeScale, and 3 to 5 all give ShadeCenter. For example, text stored at index 4
                // returns ShadeCenter.
                switch (num)
                {
                    case 0:
                        return WelriTec.Fields.Shape.FillType.ShadeScale;
                    case 1:
                        return WelriTec.Fields.Shape.FillType.ShadeScale;
                    case 2:
                        return WelriTec.Fields.Shape.FillType.ShadeShape;
                    case 3:
                        return WelriTec.Fields.Shape.FillType.ShadeCenter;
                    case 4:
                        return WelriTec.Fields.Shape.FillType.ShadeCenter;
                    case 5:
                        return WelriTec.Fields.Shape.FillType.ShadeCenter;
                }
            }
        }
        return WelriTec.Fields.Shape.FillType.Shade;
    }

    /// <summary>
    /// Shade and its four variants share one string, so the specific shade variant cannot be
    /// recovered from the text. Codes not listed return null.
    /// </summary>
    internal static string ResultCodeToText(WelriTec.Fields.Shape.FillType code)
    {
        switch (code)
        {
            case WelriTec.Fields.Shape.FillType.Solid:
                return "";
            case WelriTec.Fields.Shape.FillType.Picture:
                return "";
            case WelriTec.Fields.Shape.FillType.Shade:
            case WelriTec.Fields.Shape.FillType.ShadeCenter:
            case WelriTec.Fields.Shape.FillType.ShadeShape:
            case WelriTec.Fields.Shape.FillType.ShadeScale:
            case WelriTec.Fields.Shape.FillType.ShadeTitle:
                return "";
        }
        return null;
    }

    /// <summary>
    /// Only shade variants have a label. Shade and ShadeShape share one, ShadeScale and ShadeTitle
    /// share another, and Solid, Picture or any other code give null.
    /// </summary>
    internal static string ResultCodeToLabel(WelriTec.Fields.Shape.FillType code)
    {
        switch (code)
        {
            case WelriTec.Fields.Shape.FillType.Shade:
            case WelriTec.Fields.Shape.FillType.ShadeShape:
                return "";
            case WelriTec.Fields.Shape.FillType.ShadeCenter:
                return "";
            case WelriTec.Fields.Shape.FillType.ShadeScale:
            case WelriTec.Fields.Shape.FillType.ShadeTitle:
                return "";
        }
        return null;
    }

    /// <summary>
    /// Only RestartPage has a string form. Every other rule returns null.
    /// </summary>
    internal static string FormatFootnoteRestartRule(FootnoteRestartRule rule)
    {
        if (rule == FootnoteRestartRule.RestartPage)
        {
            return "";
        }
        return null;
    }

    /// <summary>
    /// A null or unmatched value gives DoNotRestart. Because formatting DoNotRestart returns null
    /// and parsing null returns DoNotRestart, that value survives a format-then-parse round trip.
    /// </summary>
    internal static FootnoteRestartRule ParseFootnoteRestartRule(string value)
    {
        string text;
        if ((text = value) != null && text == "")
        {
            return FootnoteRestartRule.RestartPage;
        }
        return FootnoteRestartRule.DoNotRestart;
    }

    internal static string FontFamilyKindToName(Alignment4 kind)
    {
        // The map's values are cast to string, so fontFamilyKindNames must hold strings. A kind
        // with no entry returns the fallback passed as the third argument.
        return (string)DictionaryHelper.GetValueOrDefault(fontFamilyKindNames, kind, "");
    }

    internal static Alignment4 NameToFontFamilyKind(string name)
    {
        // Reverse of FontFamilyKindToName. An unknown name gives default(Alignment4), the enum's
        // zero value.
        return (Alignment4)DictionaryHelper.GetValueOrDefault(fontFamilyKindsByName, name, default(Alignment4));
    }

    internal static string FontPitchToName(FontPitch pitch)
    {
        // A pitch with no entry in fontPitchNames returns the fallback string passed in.
        return (string)DictionaryHelper.GetValueOrDefault(fontPitchNames, pitch, "");
    }

    internal static FontPitch NameToFontPitch(string name)
    {
        // An unknown name falls back to FontPitch.Default.
        return (FontPitch)DictionaryHelper.GetValueOrDefault(fontPitchesByName, name, FontPitch.Default);
    }

    internal static FootnotePosition NameToFootnotePosition(string name)
    {
        // An unknown name falls back to PrintAtBottomOfPage.
        return (FootnotePosition)DictionaryHelper.GetValueOrDefault(footnotePositionsByName, name, FootnotePosition.PrintAtBottomOfPage);
    }

    internal static string FootnotePositionToName(FootnotePosition position)
    {
        // The map values are cast to string. A position with no entry returns the fallback passed
        // in.
        return (string)DictionaryHelper.GetValueOrDefault(footnotePositionNames, position, "");
    }

    /// <summary>
    /// Writes shape properties that stand for the wrapping style. Every listed style sets Opacity,
    /// and Square, Tight and Through also set Href. Tight and Through add Tooltip as well, while
    /// InFrontOfText and Behind set Hyperlink. The method only assigns and never clears, so reusing
    /// a shape first set as Tight and then as TopAndBottom keeps the Href and Tooltip from the
    /// first call. Styles not listed leave the shape untouched.
    /// </summary>
    internal static void ApplyWrappingStyle(TextWrappingStyle style, FloatingShape shape)
    {
        switch (style)
        {
            case TextWrappingStyle.TopAndBottom:
                shape.Opacity = "";
                break;
            case TextWrappingStyle.Square:
                shape.Opacity = "";
                shape.Href = "";
                break;
            case TextWrappingStyle.InFrontOfText:
                shape.Opacity = "";
                shape.Hyperlink = "";
                break;
            case TextWrappingStyle.Tight:
                shape.Opacity = "";
                shape.Href = "";
                shape.Tooltip = "";
                break;
            case TextWrappingStyle.Through:
                shape.Opacity = "";
                shape.Href = "";
                shape.Tooltip = "";
                break;
            case TextWrappingStyle.Behind:
                shape.Opacity = "";
                shape.Hyperlink = "";
                break;
        }
    }

    /// <summary>
    /// Maps the wrap type through a lazily built seven-entry table. Indexes 0 to 4 share logic that
    /// reads side and polygon, 5 is TopAndBottom, and 6 reads anchor. A null or unknown wrapType
    /// falls to the TopAndBottom default.
    /// </summary>
    internal static TextWrappingStyle ParseTextWrappingStyle(string wrapType, string side, string polygon, string anchor)
    {
        string text;
        if ((text = wrapType) != null)
        {
            int num;
            if (LookupTables.wrappingStyleIndex == null)
            {
                LookupTables.wrappingStyleIndex = new Dictionary<string, int>(7)
                {
                    {
                        "",
                        0
                    }, 
                    {
                        "",
                        1
                    }, 
                    {
                        "",
                        2
                    }, 
                    {
                        "",
                        3
                    }, 
                    {
                        "",
                        4
                    }, 
                    {
                        "",
                        5
                    }, 
                    {
                        "",
                        6
                    }
                };
            }
            if (LookupTables.wrappingStyleIndex.TryGetValue(text, out num))
            {
                switch (num)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        // Side is checked before polygon. A side that does not match the literal
                        // gives Square whatever the polygon is, and only a matching side lets
                        // polygon choose between Tight and Through. For example, wrapType at index
                        // 2 with a matching side and a non-matching polygon returns Through.
                        if (side != "")
                        {
                            return TextWrappingStyle.Square;
                        }
                        if (polygon == "")
                        {
                            return TextWrappingStyle.Tight;
                        }
                        return TextWrappingStyle.Through;
                    case 5:
                        return TextWrappingStyle.TopAndBottom;
                    case 6:
                        // The anchor value alone chooses which side of the text the shape sits on:
                        // a match gives Behind, anything else gives InFrontOfText.
                        if (anchor == "")
                        {
                            return TextWrappingStyle.Behind;
                        }
                        return TextWrappingStyle.InFrontOfText;
                }
            }
        }
        return TextWrappingStyle.TopAndBottom;
    }

    internal static TextWrappingType ParseTextWrappingType(string value)
    {
        string text;
        if ((text = value) != null)
        {
            // The three literals are tested in order and the first match wins. Null or anything
            // else falls to Both.
            if (text == "")
            {
                return TextWrappingType.Left;
            }
            if (text == "")
            {
                return TextWrappingType.Right;
            }
            if (text == "")
            {
                return TextWrappingType.Largest;
            }
        }
        return TextWrappingType.Both;
    }

    internal static string BorderStyleToText(BorderStyle style)
    {
        // Many styles share one string. For example, Thick and Wave both produce the same text as
        // Single, so parsing that text back cannot recover Thick. Styles not listed drop to the
        // final return.
        switch (style)
        {
            case BorderStyle.None:
                return "";
            case BorderStyle.Single:
            case BorderStyle.Thick:
            case BorderStyle.Hairline:
            case BorderStyle.Triple:
            case BorderStyle.Wave:
            case BorderStyle.DashDotStroker:
                return "";
            case BorderStyle.Double:
            case BorderStyle.ThinThickSmallGap:
            case BorderStyle.ThickThinSmallGap:
            case BorderStyle.ThinThickThinSmallGap:
            case BorderStyle.ThinThickMediumGap:
            case BorderStyle.ThickThinMediumGap:
            case BorderStyle.ThinThickThinMediumGap:
            case BorderStyle.ThinThickLargeGap:
            case BorderStyle.ThickThinLargeGap:
            case BorderStyle.ThinThickThinLargeGap:
            case BorderStyle.DoubleWave:
                return "";
            case BorderStyle.Dot:
                return "";
            case BorderStyle.DashLargeGap:
            case BorderStyle.DotDash:
            case BorderStyle.DotDotDash:
            case BorderStyle.DashSmallGap:
                return "";
            case BorderStyle.Emboss3D:
                return "";
            case BorderStyle.Engrave3D:
                return "";
            case BorderStyle.Outset:
                return "";
            case BorderStyle.Inset:
                return "";
        }
        return "";
    }

    /// <summary>
    /// Uses a nine-entry table built on first use and then shared through a static field. A null
    /// value or a string not in the table gives Single, the same result as index 8.
    /// </summary>
    internal static BorderStyle ParseBorderStyle(string value)
    {
        string text;
        if ((text = value) != null)
        {
            int num;
            if (LookupTables.borderStyleIndex == null)
            {
                LookupTables.borderStyleIndex = new Dictionary<string, int>(9)
                {
                    {
                        "",
                        0
                    }, 
                    {
                        "",
                        1
                    }, 
                    {
                        "",
                        2
                    }, 
                    {
                        "",
                        3
                    }, 
                    {
                        "",
                        4
                    }, 
                    {
                        "",
                        5
                    }, 
                    {
                        "",
                        6
                    }, 
                    {
                        "",
                        7
                    }, 
                    {
                        "",
                        8
                    }
                };
            }
            if (LookupTables.borderStyleIndex.TryGetValue(text, out num))
            {
                // The mapping is one enum per index. For example, the string at index 1 gives
                // DashLargeGap, which BorderStyleToText groups with DotDash, DotDotDash and
                // DashSmallGap.
                switch (num)
                {
                    case 0:
                        return BorderStyle.Dot;
                    case 1:
                        return BorderStyle.DashLargeGap;
                    case 2:
                        return BorderStyle.Double;
                    case 3:
                        return BorderStyle.Emboss3D;
                    case 4:
                        return BorderStyle.Engrave3D;
                    case 5:
                        return BorderStyle.Outset;
                    case 6:
                        return BorderStyle.Inset;
                    case 7:
                        return BorderStyle.None;
                    case 8:
                        return BorderStyle.Single;
                }
            }
        }
        return BorderStyle.Single;
    }
}
