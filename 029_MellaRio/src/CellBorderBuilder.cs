/*
 * Classifies and writes a set of eight colors held by a SheetContext2: shadow, border, line, text,
 * pattern, gradient, background and font. ResolveBorderPattern tests the context's current colors
 * against a fixed sequence of predicates and returns the BorderPattern of the first one that
 * matches. ApplyBorderPattern dispatches on a pattern to a writer that overwrites all eight slots.
 * Colors are built by CreateColor, either from a theme index or from a parsed hex string, with an
 * optional tint, and are compared by MatchesColor with a tint tolerance. The two entry points
 * share no state and work only through the context passed in.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds only static methods and caches nothing between calls, so every resolve reads the context's
/// colors afresh.
/// </summary>
internal class CellBorderBuilder
{
    /// <summary>
    /// Tests each color family in a fixed order and returns on the first match, so when a context
    /// satisfies more than one predicate, the earlier check decides the result. Each predicate
    /// calls MatchesColor on the eight slots and stops at the first mismatch through &amp;&amp;.
    /// When no predicate matches, Pattern0 is returned. ApplyBorderPattern has no case for
    /// Pattern0, so applying a resolved Pattern0 leaves the context unchanged.
    /// </summary>
    internal static BorderPattern ResolveBorderPattern(SheetContext2 context)
    {
        // Dark family: the first integer is the theme index for most slots and the second is the
        // theme index for the border slot. The pairs step through 4 to 9, and the last pair (9, 4)
        // wraps back to 4, giving six patterns per family.
        if (IsDarkPattern(context, 4, 5))
        {
            return BorderPattern.Pattern1;
        }
        if (IsDarkPattern(context, 5, 6))
        {
            return BorderPattern.Pattern2;
        }
        if (IsDarkPattern(context, 6, 7))
        {
            return BorderPattern.Pattern3;
        }
        if (IsDarkPattern(context, 7, 8))
        {
            return BorderPattern.Pattern4;
        }
        if (IsDarkPattern(context, 8, 9))
        {
            return BorderPattern.Pattern5;
        }
        if (IsDarkPattern(context, 9, 4))
        {
            return BorderPattern.Pattern6;
        }
        // The muted family uses the same six index pairs as the dark family, mapped in the same
        // order to Pattern7 through Pattern12.
        if (IsMutedPattern(context, 4, 5))
        {
            return BorderPattern.Pattern7;
        }
        if (IsMutedPattern(context, 5, 6))
        {
            return BorderPattern.Pattern8;
        }
        if (IsMutedPattern(context, 6, 7))
        {
            return BorderPattern.Pattern9;
        }
        if (IsMutedPattern(context, 7, 8))
        {
            return BorderPattern.Pattern10;
        }
        if (IsMutedPattern(context, 8, 9))
        {
            return BorderPattern.Pattern11;
        }
        if (IsMutedPattern(context, 9, 4))
        {
            return BorderPattern.Pattern12;
        }
        // The plain family again uses the six pairs, mapped to Pattern13 through Pattern18.
        if (IsPlainPattern(context, 4, 5))
        {
            return BorderPattern.Pattern13;
        }
        if (IsPlainPattern(context, 5, 6))
        {
            return BorderPattern.Pattern14;
        }
        if (IsPlainPattern(context, 6, 7))
        {
            return BorderPattern.Pattern15;
        }
        if (IsPlainPattern(context, 7, 8))
        {
            return BorderPattern.Pattern16;
        }
        if (IsPlainPattern(context, 8, 9))
        {
            return BorderPattern.Pattern17;
        }
        if (IsPlainPattern(context, 9, 4))
        {
            return BorderPattern.Pattern18;
        }
        // The light family passes 0 as the second index in all six checks, so its border slot is
        // always checked against theme index 0.
        if (IsLightPattern(context, 4, 0))
        {
            return BorderPattern.Pattern19;
        }
        if (IsLightPattern(context, 5, 0))
        {
            return BorderPattern.Pattern20;
        }
        if (IsLightPattern(context, 6, 0))
        {
            return BorderPattern.Pattern21;
        }
        if (IsLightPattern(context, 7, 0))
        {
            return BorderPattern.Pattern22;
        }
        if (IsLightPattern(context, 8, 0))
        {
            return BorderPattern.Pattern23;
        }
        if (IsLightPattern(context, 9, 0))
        {
            return BorderPattern.Pattern24;
        }
        // The pale and contrast predicates take no parameters; their theme indices 1 and 0 are
        // fixed inside the predicates.
        if (IsPalePattern(context))
        {
            return BorderPattern.Pattern25;
        }
        if (IsContrastPattern(context))
        {
            return BorderPattern.Pattern26;
        }
        // From here on, most slots are compared by hex string instead of theme index. The strings
        // come from RecordTableEnumerator.b, and the matcher compares them by exact string
        // equality, so what each call returns decides which pattern can match.
        if (IsRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Pattern27;
        }
        if (IsRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Pattern28;
        }
        if (IsRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Pattern29;
        }
        if (IsRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Pattern30;
        }
        // The seven-string overload gives each of seven slots its own hex value, whereas the
        // two-string overload shares its second value across six slots.
        if (IsRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Pattern31;
        }
        if (IsRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Pattern32;
        }
        if (IsRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Pattern33;
        }
        if (IsRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Pattern34;
        }
        // The multi-accent predicate is tried with shadow index 3 first, then 1; the other theme
        // indices are fixed inside the predicate.
        if (IsMultiAccentPattern(context, 3))
        {
            return BorderPattern.Pattern35;
        }
        if (IsMultiAccentPattern(context, 1))
        {
            return BorderPattern.Pattern36;
        }
        // Reached only when every predicate above has failed.
        return BorderPattern.Pattern0;
    }

    /// <summary>
    /// Writes the eight colors that define the given pattern into the context, replacing whatever
    /// was there before. Each case passes the same index pairs or argument expressions that
    /// ResolveBorderPattern uses in its test for that pattern.
    /// </summary>
    internal static void ApplyBorderPattern(SheetContext2 context, BorderPattern pattern)
    {
        // Pattern0, and any value outside Pattern1 to Pattern36, matches no case and falls out of
        // the switch, leaving the context untouched.
        switch (pattern)
        {
            // Pattern1 to Pattern6 call the dark writer with the same six index pairs, in the same
            // order, that ResolveBorderPattern tests.
            case BorderPattern.Pattern1:
                ApplyDarkPattern(context, 4, 5);
                break;
            case BorderPattern.Pattern2:
                ApplyDarkPattern(context, 5, 6);
                break;
            case BorderPattern.Pattern3:
                ApplyDarkPattern(context, 6, 7);
                break;
            case BorderPattern.Pattern4:
                ApplyDarkPattern(context, 7, 8);
                break;
            case BorderPattern.Pattern5:
                ApplyDarkPattern(context, 8, 9);
                break;
            case BorderPattern.Pattern6:
                ApplyDarkPattern(context, 9, 4);
                break;
            case BorderPattern.Pattern7:
                ApplyMutedPattern(context, 4, 5);
                break;
            case BorderPattern.Pattern8:
                ApplyMutedPattern(context, 5, 6);
                break;
            case BorderPattern.Pattern9:
                ApplyMutedPattern(context, 6, 7);
                break;
            case BorderPattern.Pattern10:
                ApplyMutedPattern(context, 7, 8);
                break;
            case BorderPattern.Pattern11:
                ApplyMutedPattern(context, 8, 9);
                break;
            case BorderPattern.Pattern12:
                ApplyMutedPattern(context, 9, 4);
                break;
            case BorderPattern.Pattern13:
                ApplyPlainPattern(context, 4, 5);
                break;
            case BorderPattern.Pattern14:
                ApplyPlainPattern(context, 5, 6);
                break;
            case BorderPattern.Pattern15:
                ApplyPlainPattern(context, 6, 7);
                break;
            case BorderPattern.Pattern16:
                ApplyPlainPattern(context, 7, 8);
                break;
            case BorderPattern.Pattern17:
                ApplyPlainPattern(context, 8, 9);
                break;
            case BorderPattern.Pattern18:
                ApplyPlainPattern(context, 9, 4);
                break;
            // Every light case passes 0 as the border index.
            case BorderPattern.Pattern19:
                ApplyLightPattern(context, 4, 0);
                break;
            case BorderPattern.Pattern20:
                ApplyLightPattern(context, 5, 0);
                break;
            case BorderPattern.Pattern21:
                ApplyLightPattern(context, 6, 0);
                break;
            case BorderPattern.Pattern22:
                ApplyLightPattern(context, 7, 0);
                break;
            case BorderPattern.Pattern23:
                ApplyLightPattern(context, 8, 0);
                break;
            case BorderPattern.Pattern24:
                ApplyLightPattern(context, 9, 0);
                break;
            case BorderPattern.Pattern25:
                ApplyPalePattern(context);
                break;
            case BorderPattern.Pattern26:
                ApplyContrastPattern(context);
                break;
            // The hex cases pass strings from RecordTableEnumerator.b, so the colors that result
            // depend on what those calls return.
            case BorderPattern.Pattern27:
                ApplyRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
                break;
            case BorderPattern.Pattern28:
                ApplyRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
                break;
            case BorderPattern.Pattern29:
                ApplyRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
                break;
            case BorderPattern.Pattern30:
                ApplyRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
                break;
            case BorderPattern.Pattern31:
                ApplyRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
                break;
            case BorderPattern.Pattern32:
                ApplyRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
                break;
            case BorderPattern.Pattern33:
                ApplyRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
                break;
            case BorderPattern.Pattern34:
                ApplyRgbPattern(context, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
                break;
            // Pattern35 and Pattern36 differ only in the shadow index: 3 versus 1.
            case BorderPattern.Pattern35:
                ApplyMultiAccentPattern(context, 3);
                break;
            case BorderPattern.Pattern36:
                ApplyMultiAccentPattern(context, 1);
                break;
        }
    }

    /// <summary>
    /// Builds a CellsColor from either a theme index or a hex string. A null rgb selects theme mode
    /// and uses themeIndex; a non-null rgb is parsed and themeIndex is ignored, which is why
    /// callers pass -1 with strings. The tint is applied only when it is nonzero, so a tint of 0
    /// leaves the value untinted instead of calling Tint(0).
    /// </summary>
    private static CellsColor CreateColor(Workbook2 workbook, string rgb, int themeIndex, double tint)
    {
        // Starts from a ColorValue2 constructed with false; SetColor below sets its kind and
        // payload.
        ColorValue2 value = new ColorValue2(false);
        if (rgb == null)
        {
            value.SetColor(FormulaErrorKind.Theme, themeIndex);
        }
        else
        {
            // ParseHexColor turns the string into a System.Drawing.Color, and ToArgb packs its
            // alpha, red, green and blue into one int, which is stored as the payload with the Rgb
            // kind.
            System.Drawing.Color color = EnumTextConverter2.ParseHexColor(rgb);
            value.SetColor(FormulaErrorKind.Rgb, color.ToArgb());
        }
        if (tint != 0d)
        {
            value.Tint(tint);
        }
        // A CellsColor is obtained from the workbook, and the built value is assigned to its bagm
        // field, which is what MatchesColor later reads.
        CellsColor result = workbook.GetCellsColor();
        result.bagm = value;
        return result;
    }

    /// <summary>
    /// Returns true when a stored color equals the expected hex string or theme index and its tint
    /// is within 0.0001 of the expected tint. Non-theme values are compared by string and theme
    /// values by index. A non-theme value never matches a null rgb, because string.Equals(null)
    /// returns false.
    /// </summary>
    private static bool MatchesColor(CellsColor color, string rgb, int themeIndex, double tint)
    {
        ColorValue2 value = color.bagm;
        // Any kind other than Theme is treated as an RGB value here, so it is rendered to text and
        // compared as a string.
        if (value.Kind() != FormulaErrorKind.Theme)
        {
            // Expected strings must carry the same prefix that RecordTableEnumerator.b returns
            // here and must match in case, because string.Equals is ordinal and case-sensitive.
            string actual = RecordTableEnumerator.b("", 14) + EnumTextConverter2.ColorToRgbHex(color.Color);
            if (!actual.Equals(rgb))
            {
                return false;
            }
            // Example: a stored tint of -0.25 against an expected -0.249977111117893 differs by
            // about 0.000023, which is under 0.0001, so it still matches. A stored 0 against an
            // expected 0.0001 differs by exactly 0.0001 and does not match.
            return Math.Abs(tint - value.Tint()) < 0.0001;
        }
        // For theme colors, the index is read through Rgb(). A stored index of 4 matches only a
        // themeIndex of 4, and the rgb argument is not consulted.
        if (value.Rgb() != themeIndex)
        {
            return false;
        }
        // Uses the same tolerance as the RGB branch, so expected tints for theme and RGB colors
        // are compared the same way.
        return Math.Abs(tint - value.Tint()) < 0.0001;
    }

    /// <summary>
    /// Writes the dark family. The accent index fills shadow, text, pattern, gradient, background
    /// and font with three different tints, negative fills the border untinted, and the line gets a
    /// hex color.
    /// </summary>
    private static void ApplyDarkPattern(SheetContext2 context, int accent, int negative)
    {
        // New CellsColor objects are created on the workbook reached through the context's owner.
        Workbook2 workbook = context.Workbook().GetOwner().jvg();
        // Shadow and text share the darkening tint -0.499984740745262, pattern and gradient share
        // 0.3999755851924192, and background and font are untinted.
        context.SetShadowColor(CreateColor(workbook, null, accent, -0.499984740745262));
        context.SetBorderColor(CreateColor(workbook, null, negative, 0d));
        // Hex line colors pass -1 as the index, because CreateColor ignores the index when a
        // string is given.
        context.SetLineColor(CreateColor(workbook, RecordTableEnumerator.b("", 5), -1, 0d));
        context.SetTextColor(CreateColor(workbook, null, accent, -0.499984740745262));
        context.SetPatternColor(CreateColor(workbook, null, accent, 0.3999755851924192));
        context.SetGradientColor(CreateColor(workbook, null, accent, 0.3999755851924192));
        context.SetBackgroundColor(CreateColor(workbook, null, accent, 0d));
        context.SetFontColor(CreateColor(workbook, null, accent, 0d));
    }

    /// <summary>
    /// Dark-family predicate: checks the eight slots in the order ApplyDarkPattern writes them,
    /// with the same theme indices and tints, and stops at the first slot that differs.
    /// </summary>
    private static bool IsDarkPattern(SheetContext2 context, int accent, int negative)
    {
        return MatchesColor(context.GetShadowColor(), null, accent, -0.499984740745262)
            && MatchesColor(context.GetBorderColor(), null, negative, 0d)
            && MatchesColor(context.GetLineColor(), RecordTableEnumerator.b("", 9), -1, 0d)
            && MatchesColor(context.GetTextColor(), null, accent, -0.499984740745262)
            && MatchesColor(context.GetPatternColor(), null, accent, 0.3999755851924192)
            && MatchesColor(context.GetGradientColor(), null, accent, 0.3999755851924192)
            && MatchesColor(context.GetBackgroundColor(), null, accent, 0d)
            && MatchesColor(context.GetFontColor(), null, accent, 0d);
    }

    /// <summary>
    /// Muted family: only the shadow uses the accent index. The border uses negative untinted, and
    /// the remaining five slots use negative darkened by -0.249977111117893.
    /// </summary>
    private static void ApplyMutedPattern(SheetContext2 context, int accent, int negative)
    {
        Workbook2 workbook = context.Workbook().GetOwner().jvg();
        context.SetShadowColor(CreateColor(workbook, null, accent, -0.249977111117893));
        context.SetBorderColor(CreateColor(workbook, null, negative, 0d));
        context.SetLineColor(CreateColor(workbook, RecordTableEnumerator.b("", 0), -1, 0d));
        context.SetTextColor(CreateColor(workbook, null, negative, -0.249977111117893));
        context.SetPatternColor(CreateColor(workbook, null, negative, -0.249977111117893));
        context.SetGradientColor(CreateColor(workbook, null, negative, -0.249977111117893));
        context.SetBackgroundColor(CreateColor(workbook, null, negative, -0.249977111117893));
        context.SetFontColor(CreateColor(workbook, null, negative, -0.249977111117893));
    }

    /// <summary>
    /// Muted-family predicate. For a given pair, its shadow tint of -0.249977111117893 differs from
    /// the dark family's -0.499984740745262 by far more than 0.0001, so the two families cannot
    /// both match the same context.
    /// </summary>
    private static bool IsMutedPattern(SheetContext2 context, int accent, int negative)
    {
        return MatchesColor(context.GetShadowColor(), null, accent, -0.249977111117893)
            && MatchesColor(context.GetBorderColor(), null, negative, 0d)
            && MatchesColor(context.GetLineColor(), RecordTableEnumerator.b("", 11), -1, 0d)
            && MatchesColor(context.GetTextColor(), null, negative, -0.249977111117893)
            && MatchesColor(context.GetPatternColor(), null, negative, -0.249977111117893)
            && MatchesColor(context.GetGradientColor(), null, negative, -0.249977111117893)
            && MatchesColor(context.GetBackgroundColor(), null, negative, -0.249977111117893)
            && MatchesColor(context.GetFontColor(), null, negative, -0.249977111117893);
    }

    /// <summary>
    /// Plain family: the accent index fills every slot except the border and the line. The shadow
    /// is untinted and the other five are darkened by -0.249977111117893; the border uses negative
    /// untinted.
    /// </summary>
    private static void ApplyPlainPattern(SheetContext2 context, int accent, int negative)
    {
        Workbook2 workbook = context.Workbook().GetOwner().jvg();
        context.SetShadowColor(CreateColor(workbook, null, accent, 0d));
        context.SetBorderColor(CreateColor(workbook, null, negative, 0d));
        context.SetLineColor(CreateColor(workbook, RecordTableEnumerator.b("", 19), -1, 0d));
        context.SetTextColor(CreateColor(workbook, null, accent, -0.249977111117893));
        context.SetPatternColor(CreateColor(workbook, null, accent, -0.249977111117893));
        context.SetGradientColor(CreateColor(workbook, null, accent, -0.249977111117893));
        context.SetBackgroundColor(CreateColor(workbook, null, accent, -0.249977111117893));
        context.SetFontColor(CreateColor(workbook, null, accent, -0.249977111117893));
    }

    /// <summary>
    /// Plain-family predicate. It differs from the muted predicate in the untinted shadow and in
    /// checking the text-to-font slots against the accent index rather than negative.
    /// </summary>
    private static bool IsPlainPattern(SheetContext2 context, int accent, int negative)
    {
        return MatchesColor(context.GetShadowColor(), null, accent, 0d)
            && MatchesColor(context.GetBorderColor(), null, negative, 0d)
            && MatchesColor(context.GetLineColor(), RecordTableEnumerator.b("", 18), -1, 0d)
            && MatchesColor(context.GetTextColor(), null, accent, -0.249977111117893)
            && MatchesColor(context.GetPatternColor(), null, accent, -0.249977111117893)
            && MatchesColor(context.GetGradientColor(), null, accent, -0.249977111117893)
            && MatchesColor(context.GetBackgroundColor(), null, accent, -0.249977111117893)
            && MatchesColor(context.GetFontColor(), null, accent, -0.249977111117893);
    }

    /// <summary>
    /// Light family, all on the accent index: the shadow is lightened by 0.3999755851924192 and the
    /// text further by 0.7999816888943144. Pattern and gradient are darkened by -0.249977111117893,
    /// and background and font by -0.499984740745262.
    /// </summary>
    private static void ApplyLightPattern(SheetContext2 context, int accent, int negative)
    {
        Workbook2 workbook = context.Workbook().GetOwner().jvg();
        context.SetShadowColor(CreateColor(workbook, null, accent, 0.3999755851924192));
        // Every caller passes 0 for negative, so this border is theme index 0 darkened by
        // -0.499984740745262.
        context.SetBorderColor(CreateColor(workbook, null, negative, -0.499984740745262));
        context.SetLineColor(CreateColor(workbook, RecordTableEnumerator.b("", 11), -1, 0d));
        context.SetTextColor(CreateColor(workbook, null, accent, 0.7999816888943144));
        context.SetPatternColor(CreateColor(workbook, null, accent, -0.249977111117893));
        context.SetGradientColor(CreateColor(workbook, null, accent, -0.249977111117893));
        context.SetBackgroundColor(CreateColor(workbook, null, accent, -0.499984740745262));
        context.SetFontColor(CreateColor(workbook, null, accent, -0.499984740745262));
    }

    /// <summary>
    /// Light-family predicate, using the same theme indices and tints as ApplyLightPattern for
    /// every theme slot.
    /// </summary>
    private static bool IsLightPattern(SheetContext2 context, int accent, int negative)
    {
        return MatchesColor(context.GetShadowColor(), null, accent, 0.3999755851924192)
            && MatchesColor(context.GetBorderColor(), null, negative, -0.499984740745262)
            && MatchesColor(context.GetLineColor(), RecordTableEnumerator.b("", 1), -1, 0d)
            && MatchesColor(context.GetTextColor(), null, accent, 0.7999816888943144)
            && MatchesColor(context.GetPatternColor(), null, accent, -0.249977111117893)
            && MatchesColor(context.GetGradientColor(), null, accent, -0.249977111117893)
            && MatchesColor(context.GetBackgroundColor(), null, accent, -0.499984740745262)
            && MatchesColor(context.GetFontColor(), null, accent, -0.499984740745262);
    }

    /// <summary>
    /// Pale pattern: all theme slots use index 1 with positive tints, with the shadow at
    /// 0.499984740745262 and the other six at 0.249977111117893.
    /// </summary>
    private static void ApplyPalePattern(SheetContext2 context)
    {
        Workbook2 workbook = context.Workbook().GetOwner().jvg();
        context.SetShadowColor(CreateColor(workbook, null, 1, 0.499984740745262));
        context.SetBorderColor(CreateColor(workbook, null, 1, 0.249977111117893));
        context.SetLineColor(CreateColor(workbook, RecordTableEnumerator.b("", 12), -1, 0d));
        context.SetTextColor(CreateColor(workbook, null, 1, 0.249977111117893));
        context.SetPatternColor(CreateColor(workbook, null, 1, 0.249977111117893));
        context.SetGradientColor(CreateColor(workbook, null, 1, 0.249977111117893));
        context.SetBackgroundColor(CreateColor(workbook, null, 1, 0.249977111117893));
        context.SetFontColor(CreateColor(workbook, null, 1, 0.249977111117893));
    }

    /// <summary>
    /// Pale predicate, using the fixed index 1 and the same tints as the writer.
    /// </summary>
    private static bool IsPalePattern(SheetContext2 context)
    {
        return MatchesColor(context.GetShadowColor(), null, 1, 0.499984740745262)
            && MatchesColor(context.GetBorderColor(), null, 1, 0.249977111117893)
            && MatchesColor(context.GetLineColor(), RecordTableEnumerator.b("", 12), -1, 0d)
            && MatchesColor(context.GetTextColor(), null, 1, 0.249977111117893)
            && MatchesColor(context.GetPatternColor(), null, 1, 0.249977111117893)
            && MatchesColor(context.GetGradientColor(), null, 1, 0.249977111117893)
            && MatchesColor(context.GetBackgroundColor(), null, 1, 0.249977111117893)
            && MatchesColor(context.GetFontColor(), null, 1, 0.249977111117893);
    }

    /// <summary>
    /// Contrast pattern: the shadow is index 1 lightened by 0.3499862666707358, while the border
    /// and the five remaining theme slots are index 0 darkened by -0.249977111117893.
    /// </summary>
    private static void ApplyContrastPattern(SheetContext2 context)
    {
        Workbook2 workbook = context.Workbook().GetOwner().jvg();
        context.SetShadowColor(CreateColor(workbook, null, 1, 0.3499862666707358));
        context.SetBorderColor(CreateColor(workbook, null, 0, -0.249977111117893));
        context.SetLineColor(CreateColor(workbook, RecordTableEnumerator.b("", 16), -1, 0d));
        context.SetTextColor(CreateColor(workbook, null, 0, -0.249977111117893));
        context.SetPatternColor(CreateColor(workbook, null, 0, -0.249977111117893));
        context.SetGradientColor(CreateColor(workbook, null, 0, -0.249977111117893));
        context.SetBackgroundColor(CreateColor(workbook, null, 0, -0.249977111117893));
        context.SetFontColor(CreateColor(workbook, null, 0, -0.249977111117893));
    }

    /// <summary>
    /// Contrast predicate. Its shadow tint of 0.3499862666707358 is about 0.15 away from the pale
    /// shadow tint, so the two predicates never match the same shadow.
    /// </summary>
    private static bool IsContrastPattern(SheetContext2 context)
    {
        return MatchesColor(context.GetShadowColor(), null, 1, 0.3499862666707358)
            && MatchesColor(context.GetBorderColor(), null, 0, -0.249977111117893)
            && MatchesColor(context.GetLineColor(), RecordTableEnumerator.b("", 18), -1, 0d)
            && MatchesColor(context.GetTextColor(), null, 0, -0.249977111117893)
            && MatchesColor(context.GetPatternColor(), null, 0, -0.249977111117893)
            && MatchesColor(context.GetGradientColor(), null, 0, -0.249977111117893)
            && MatchesColor(context.GetBackgroundColor(), null, 0, -0.249977111117893)
            && MatchesColor(context.GetFontColor(), null, 0, -0.249977111117893);
    }

    /// <summary>
    /// Two-string hex writer: series goes to the shadow, other goes to the border and the five
    /// slots after the line, and the line takes its own hex string. Every color is untinted.
    /// </summary>
    private static void ApplyRgbPattern(SheetContext2 context, string series, string other)
    {
        Workbook2 workbook = context.Workbook().GetOwner().jvg();
        // Passing a non-null string makes CreateColor take the RGB branch, so -1 is never used as
        // a theme index here.
        context.SetShadowColor(CreateColor(workbook, series, -1, 0d));
        context.SetBorderColor(CreateColor(workbook, other, -1, 0d));
        context.SetLineColor(CreateColor(workbook, RecordTableEnumerator.b("", 3), -1, 0d));
        context.SetTextColor(CreateColor(workbook, other, -1, 0d));
        context.SetPatternColor(CreateColor(workbook, other, -1, 0d));
        context.SetGradientColor(CreateColor(workbook, other, -1, 0d));
        context.SetBackgroundColor(CreateColor(workbook, other, -1, 0d));
        context.SetFontColor(CreateColor(workbook, other, -1, 0d));
    }

    /// <summary>
    /// Two-string hex predicate. A slot holding a theme color is compared by index against -1
    /// instead of against the string.
    /// </summary>
    private static bool IsRgbPattern(SheetContext2 context, string series, string other)
    {
        return MatchesColor(context.GetShadowColor(), series, -1, 0d)
            && MatchesColor(context.GetBorderColor(), other, -1, 0d)
            && MatchesColor(context.GetLineColor(), RecordTableEnumerator.b("", 16), -1, 0d)
            && MatchesColor(context.GetTextColor(), other, -1, 0d)
            && MatchesColor(context.GetPatternColor(), other, -1, 0d)
            && MatchesColor(context.GetGradientColor(), other, -1, 0d)
            && MatchesColor(context.GetBackgroundColor(), other, -1, 0d)
            && MatchesColor(context.GetFontColor(), other, -1, 0d);
    }

    /// <summary>
    /// Seven-string hex writer: shadow, border, text, pattern, gradient, background and font each
    /// get their own string, and the line takes a string of its own from RecordTableEnumerator.b.
    /// </summary>
    private static void ApplyRgbPattern(SheetContext2 context, string series, string negative, string markers, string first, string last, string high, string low)
    {
        Workbook2 workbook = context.Workbook().GetOwner().jvg();
        context.SetShadowColor(CreateColor(workbook, series, -1, 0d));
        context.SetBorderColor(CreateColor(workbook, negative, -1, 0d));
        context.SetLineColor(CreateColor(workbook, RecordTableEnumerator.b("", 9), -1, 0d));
        context.SetTextColor(CreateColor(workbook, markers, -1, 0d));
        context.SetPatternColor(CreateColor(workbook, first, -1, 0d));
        context.SetGradientColor(CreateColor(workbook, last, -1, 0d));
        context.SetBackgroundColor(CreateColor(workbook, high, -1, 0d));
        context.SetFontColor(CreateColor(workbook, low, -1, 0d));
    }

    /// <summary>
    /// Seven-string predicate, checked slot by slot in the same order as the parameters.
    /// </summary>
    private static bool IsRgbPattern(SheetContext2 context, string series, string negative, string markers, string first, string last, string high, string low)
    {
        return MatchesColor(context.GetShadowColor(), series, -1, 0d)
            && MatchesColor(context.GetBorderColor(), negative, -1, 0d)
            && MatchesColor(context.GetLineColor(), RecordTableEnumerator.b("", 6), -1, 0d)
            && MatchesColor(context.GetTextColor(), markers, -1, 0d)
            && MatchesColor(context.GetPatternColor(), first, -1, 0d)
            && MatchesColor(context.GetGradientColor(), last, -1, 0d)
            && MatchesColor(context.GetBackgroundColor(), high, -1, 0d)
            && MatchesColor(context.GetFontColor(), low, -1, 0d);
    }

    /// <summary>
    /// Multi-accent pattern: series picks the shadow index, and the other theme slots use the fixed
    /// indices 9, 8, 4, 5, 6 and 7, all untinted.
    /// </summary>
    private static void ApplyMultiAccentPattern(SheetContext2 context, int series)
    {
        Workbook2 workbook = context.Workbook().GetOwner().jvg();
        context.SetShadowColor(CreateColor(workbook, null, series, 0d));
        context.SetBorderColor(CreateColor(workbook, null, 9, 0d));
        context.SetLineColor(CreateColor(workbook, RecordTableEnumerator.b("", 13), -1, 0d));
        context.SetTextColor(CreateColor(workbook, null, 8, 0d));
        context.SetPatternColor(CreateColor(workbook, null, 4, 0d));
        context.SetGradientColor(CreateColor(workbook, null, 5, 0d));
        context.SetBackgroundColor(CreateColor(workbook, null, 6, 0d));
        context.SetFontColor(CreateColor(workbook, null, 7, 0d));
    }

    /// <summary>
    /// Multi-accent predicate. Because every expected tint is 0, a stored tint just under 0.0001 in
    /// either direction still matches.
    /// </summary>
    private static bool IsMultiAccentPattern(SheetContext2 context, int series)
    {
        return MatchesColor(context.GetShadowColor(), null, series, 0d)
            && MatchesColor(context.GetBorderColor(), null, 9, 0d)
            && MatchesColor(context.GetLineColor(), RecordTableEnumerator.b("", 15), -1, 0d)
            && MatchesColor(context.GetTextColor(), null, 8, 0d)
            && MatchesColor(context.GetPatternColor(), null, 4, 0d)
            && MatchesColor(context.GetGradientColor(), null, 5, 0d)
            && MatchesColor(context.GetBackgroundColor(), null, 6, 0d)
            && MatchesColor(context.GetFontColor(), null, 7, 0d);
    }
}
