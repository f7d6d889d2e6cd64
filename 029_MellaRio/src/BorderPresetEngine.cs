/*
 * Detects which of the 37 BorderPreset values a ColorTheme's border colors match, and writes the
 * colors for a chosen preset. DetectPreset runs an ordered list of Matches* checks against eight
 * of the theme's color getters and returns the preset of the first check that passes. If none
 * passes it returns Preset36. ApplyPreset switches on a preset and calls the Apply* method that
 * takes the same theme indices as that preset's check. Each Apply* method builds new colors with
 * CreateColor and writes them through eight theme setters, while each Matches* method compares the
 * current colors through ColorMatches, which allows a tint error below 0.0001.
 */
using System;

/// <summary>
/// Stateless: every member is static and the class holds no fields, so calls can come in any order
/// without setup.
/// </summary>
internal class BorderPresetEngine
{
    /// <summary>
    /// Checks run in groups: six DarkAccent, six DarkenedPair, six BasePair, six LightPair, then
    /// Light, Dark, four TwoColor, four Custom and two Colorful. The first check that returns true
    /// decides the result, so moving a check changes which preset wins if two schemes ever accept
    /// the same theme. Each check stops at its first slot that does not match.
    /// </summary>
    internal static BorderPreset DetectPreset(ColorTheme theme)
    {
        // This value is the second argument of every CellsColor.b call in this method; ApplyPreset
        // passes 18 instead.
        int num = 9;
        // The theme-index pairs step from (4,5) to (8,9), and the sixth pair wraps to (9,4). Each
        // index from 4 to 9 is therefore used once as the first and once as the second index. The
        // DarkenedPair and BasePair groups below repeat the same six pairs.
        if (MatchesDarkAccentScheme(theme, 4, 5))
        {
            return BorderPreset.Preset0;
        }
        if (MatchesDarkAccentScheme(theme, 5, 6))
        {
            return BorderPreset.Preset1;
        }
        if (MatchesDarkAccentScheme(theme, 6, 7))
        {
            return BorderPreset.Preset2;
        }
        if (MatchesDarkAccentScheme(theme, 7, 8))
        {
            return BorderPreset.Preset3;
        }
        if (MatchesDarkAccentScheme(theme, 8, 9))
        {
            return BorderPreset.Preset4;
        }
        if (MatchesDarkAccentScheme(theme, 9, 4))
        {
            return BorderPreset.Preset5;
        }
        // Example: all DarkAccent checks fail for a theme whose mzf slot is theme index 6 with
        // tint about -0.25, whose myu slot is index 7 untinted, and whose last five slots are
        // index 7 with tint about -0.25. That theme passes the (6,7) check here and returns
        // Preset8, provided its mzg string also matches.
        if (MatchesDarkenedPairScheme(theme, 4, 5))
        {
            return BorderPreset.Preset6;
        }
        if (MatchesDarkenedPairScheme(theme, 5, 6))
        {
            return BorderPreset.Preset7;
        }
        if (MatchesDarkenedPairScheme(theme, 6, 7))
        {
            return BorderPreset.Preset8;
        }
        if (MatchesDarkenedPairScheme(theme, 7, 8))
        {
            return BorderPreset.Preset9;
        }
        if (MatchesDarkenedPairScheme(theme, 8, 9))
        {
            return BorderPreset.Preset10;
        }
        if (MatchesDarkenedPairScheme(theme, 9, 4))
        {
            return BorderPreset.Preset11;
        }
        // BasePair differs from DarkenedPair in which index carries the tinted slots. A theme with
        // the same pair can therefore reach this group only after failing the DarkenedPair check.
        if (MatchesBasePairScheme(theme, 4, 5))
        {
            return BorderPreset.Preset12;
        }
        if (MatchesBasePairScheme(theme, 5, 6))
        {
            return BorderPreset.Preset13;
        }
        if (MatchesBasePairScheme(theme, 6, 7))
        {
            return BorderPreset.Preset14;
        }
        if (MatchesBasePairScheme(theme, 7, 8))
        {
            return BorderPreset.Preset15;
        }
        if (MatchesBasePairScheme(theme, 8, 9))
        {
            return BorderPreset.Preset16;
        }
        if (MatchesBasePairScheme(theme, 9, 4))
        {
            return BorderPreset.Preset17;
        }
        // In the LightPair group the second index is always 0, and only the first index moves from
        // 4 to 9.
        if (MatchesLightPairScheme(theme, 4, 0))
        {
            return BorderPreset.Preset18;
        }
        if (MatchesLightPairScheme(theme, 5, 0))
        {
            return BorderPreset.Preset19;
        }
        if (MatchesLightPairScheme(theme, 6, 0))
        {
            return BorderPreset.Preset20;
        }
        if (MatchesLightPairScheme(theme, 7, 0))
        {
            return BorderPreset.Preset21;
        }
        if (MatchesLightPairScheme(theme, 8, 0))
        {
            return BorderPreset.Preset22;
        }
        if (MatchesLightPairScheme(theme, 9, 0))
        {
            return BorderPreset.Preset23;
        }
        // Light and Dark take no parameters; their indices 1 and 0 and their tints are fixed
        // inside the methods.
        if (MatchesLightScheme(theme))
        {
            return BorderPreset.Preset24;
        }
        if (MatchesDarkScheme(theme))
        {
            return BorderPreset.Preset25;
        }
        // The TwoColor and Custom checks pass color strings instead of theme indices. ColorMatches
        // therefore compares these slots by formatted color text rather than by index.
        if (MatchesTwoColorScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num)))
        {
            return BorderPreset.Preset26;
        }
        if (MatchesTwoColorScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num)))
        {
            return BorderPreset.Preset27;
        }
        if (MatchesTwoColorScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num)))
        {
            return BorderPreset.Preset28;
        }
        if (MatchesTwoColorScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num)))
        {
            return BorderPreset.Preset29;
        }
        // Custom checks take seven strings, one for each compared slot except mzg, which is
        // checked against a string built inside MatchesCustomScheme.
        if (MatchesCustomScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num)))
        {
            return BorderPreset.Preset30;
        }
        if (MatchesCustomScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num)))
        {
            return BorderPreset.Preset31;
        }
        if (MatchesCustomScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num)))
        {
            return BorderPreset.Preset32;
        }
        if (MatchesCustomScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num)))
        {
            return BorderPreset.Preset33;
        }
        // The Colorful checks try first index 3 and then first index 1. Every other slot is fixed
        // to one index from 9, 8, 4, 5, 6 and 7.
        if (MatchesColorfulScheme(theme, 3))
        {
            return BorderPreset.Preset34;
        }
        if (MatchesColorfulScheme(theme, 1))
        {
            return BorderPreset.Preset35;
        }
        // Returned when every check fails. ApplyPreset has no case for this value, so applying it
        // leaves the theme unchanged.
        return BorderPreset.Preset36;
    }

    /// <summary>
    /// Dispatches on the preset. For theme-index schemes, each case passes the same indices as the
    /// check in DetectPreset that returns that preset. Any value without a case, Preset36 included,
    /// falls out of the switch and writes nothing.
    /// </summary>
    internal static void ApplyPreset(ColorTheme theme, BorderPreset preset)
    {
        // This is the second argument to CellsColor.b for the string-based schemes below. It
        // differs from the 9 used in DetectPreset.
        int num = 18;
        switch (preset)
        {
            case BorderPreset.Preset0:
                ApplyDarkAccentScheme(theme, 4, 5);
                break;
            case BorderPreset.Preset1:
                ApplyDarkAccentScheme(theme, 5, 6);
                break;
            case BorderPreset.Preset2:
                ApplyDarkAccentScheme(theme, 6, 7);
                break;
            case BorderPreset.Preset3:
                ApplyDarkAccentScheme(theme, 7, 8);
                break;
            case BorderPreset.Preset4:
                ApplyDarkAccentScheme(theme, 8, 9);
                break;
            case BorderPreset.Preset5:
                ApplyDarkAccentScheme(theme, 9, 4);
                break;
            case BorderPreset.Preset6:
                ApplyDarkenedPairScheme(theme, 4, 5);
                break;
            case BorderPreset.Preset7:
                ApplyDarkenedPairScheme(theme, 5, 6);
                break;
            case BorderPreset.Preset8:
                ApplyDarkenedPairScheme(theme, 6, 7);
                break;
            case BorderPreset.Preset9:
                ApplyDarkenedPairScheme(theme, 7, 8);
                break;
            case BorderPreset.Preset10:
                ApplyDarkenedPairScheme(theme, 8, 9);
                break;
            case BorderPreset.Preset11:
                ApplyDarkenedPairScheme(theme, 9, 4);
                break;
            case BorderPreset.Preset12:
                ApplyBasePairScheme(theme, 4, 5);
                break;
            case BorderPreset.Preset13:
                ApplyBasePairScheme(theme, 5, 6);
                break;
            case BorderPreset.Preset14:
                ApplyBasePairScheme(theme, 6, 7);
                break;
            case BorderPreset.Preset15:
                ApplyBasePairScheme(theme, 7, 8);
                break;
            case BorderPreset.Preset16:
                ApplyBasePairScheme(theme, 8, 9);
                break;
            case BorderPreset.Preset17:
                ApplyBasePairScheme(theme, 9, 4);
                break;
            // The LightPair cases mirror the checks: the second index is always 0, and the first
            // runs from 4 to 9 for Preset18 to Preset23.
            case BorderPreset.Preset18:
                ApplyLightPairScheme(theme, 4, 0);
                break;
            case BorderPreset.Preset19:
                ApplyLightPairScheme(theme, 5, 0);
                break;
            case BorderPreset.Preset20:
                ApplyLightPairScheme(theme, 6, 0);
                break;
            case BorderPreset.Preset21:
                ApplyLightPairScheme(theme, 7, 0);
                break;
            case BorderPreset.Preset22:
                ApplyLightPairScheme(theme, 8, 0);
                break;
            case BorderPreset.Preset23:
                ApplyLightPairScheme(theme, 9, 0);
                break;
            case BorderPreset.Preset24:
                ApplyLightScheme(theme);
                break;
            case BorderPreset.Preset25:
                ApplyDarkScheme(theme);
                break;
            // These cases pass color strings. CreateColor turns each one into an RGB color through
            // ValueConverter4.adsz and ignores the index argument.
            case BorderPreset.Preset26:
                ApplyTwoColorScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
                break;
            case BorderPreset.Preset27:
                ApplyTwoColorScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
                break;
            case BorderPreset.Preset28:
                ApplyTwoColorScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
                break;
            case BorderPreset.Preset29:
                ApplyTwoColorScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
                break;
            case BorderPreset.Preset30:
                ApplyCustomScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
                break;
            case BorderPreset.Preset31:
                ApplyCustomScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
                break;
            case BorderPreset.Preset32:
                ApplyCustomScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
                break;
            case BorderPreset.Preset33:
                ApplyCustomScheme(theme, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
                break;
            // Preset34 uses first index 3 and Preset35 uses first index 1, in the same order as
            // the Colorful checks in DetectPreset.
            case BorderPreset.Preset34:
                ApplyColorfulScheme(theme, 3);
                break;
            case BorderPreset.Preset35:
                ApplyColorfulScheme(theme, 1);
                break;
        }
    }

    /// <summary>
    /// Builds one CellsColor. When colorName is null it uses the theme color themeIndex; otherwise
    /// it uses an RGB color parsed from colorName, and themeIndex is ignored, which is why string
    /// callers pass -1. A tint is set only when it is nonzero. Example: (context, null, 4,
    /// -0.249977111117893) gives theme color 4 with that tint, while (context, null, 4, 0.0) gives
    /// theme color 4 with no Tint call.
    /// </summary>
    private static MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor CreateColor(EvaluationContext context, string colorName, int themeIndex, double tint)
    {
        ColorFormat format = new ColorFormat(false);
        if (colorName == null)
        {
            format.SetColor(ColorKind.Theme, themeIndex);
        }
        else
        {
            // The string is parsed to a System.Drawing.Color, and only its packed ARGB integer
            // from ToArgb is stored in the format.
            System.Drawing.Color color = ValueConverter4.adsz(colorName);
            format.SetColor(ColorKind.Rgb, color.ToArgb());
        }
        // Comparing to exactly 0.0 works here because untinted callers pass the literal 0.0.
        if (tint != 0.0)
        {
            format.Tint(tint);
        }
        // The CellsColor instance comes from context.ahha(), and the built format is attached
        // through its bant field. ColorMatches later reads that same field.
        MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor result = context.ahha();
        result.bant = format;
        return result;
    }

    /// <summary>
    /// Returns true only when both the color identity and the tint agree. For a theme-kind format
    /// it compares RgbValue() with themeIndex. For any other kind it compares text built from
    /// CellsColor.b and adru(color.Color) with colorName. Theme expectations pass a null colorName,
    /// and Equals(null) on a string is false, so an RGB slot never passes a theme-index check. A
    /// theme slot checked against index -1 passes only if RgbValue() returns -1.
    /// </summary>
    private static bool ColorMatches(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color, string colorName, int themeIndex, double tint)
    {
        ColorFormat format = color.bant;
        if (format.ColorType() != ColorKind.Theme)
        {
            // The text is compared with Equals, which is ordinal and case-sensitive. The built
            // text must therefore equal the caller's string character for character.
            string text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1) + ValueConverter4.adru(color.Color);
            if (!text.Equals(colorName))
            {
                return false;
            }
        }
        else if (format.RgbValue() != themeIndex)
        {
            return false;
        }
        // Tolerance example: a stored tint of -0.24998 against the expected -0.249977111117893
        // differs by about 0.0000029 and passes. A stored -0.2 differs by about 0.05 and fails.
        // String-based schemes expect 0.0, so any slot tinted by 0.0001 or more fails them.
        return Math.Abs(tint - format.Tint()) < 0.0001;
    }

    /// <summary>
    /// All tinted slots use the first index: tint -0.499984740745262 in mzg and myw,
    /// 0.3999755851924192 in mzc and myk, and none in myu and myo. The second index appears only in
    /// mys, untinted.
    /// </summary>
    private static void ApplyDarkAccentScheme(ColorTheme theme, int first, int second)
    {
        // The context is read once, before any setter runs, and every color in this method is
        // created with it. This includes the value later passed to theme.myk.
        EvaluationContext context = theme.myk().aeyg().ards();
        theme.mzg(CreateColor(context, null, first, -0.499984740745262));
        theme.mys(CreateColor(context, null, second, 0.0));
        // This is the only slot given a color string rather than a theme index. The -1 has no
        // effect because CreateColor ignores the index when a name is supplied.
        theme.mza(CreateColor(context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5), -1, 0.0));
        theme.myw(CreateColor(context, null, first, -0.499984740745262));
        theme.mzc(CreateColor(context, null, first, 0.3999755851924192));
        theme.myk(CreateColor(context, null, first, 0.3999755851924192));
        theme.myu(CreateColor(context, null, first, 0.0));
        theme.myo(CreateColor(context, null, first, 0.0));
    }

    /// <summary>
    /// Reads the slots through mzf, myu, mzg, mze, mzb, mza, myt and myx, and requires all eight to
    /// pass. It uses the same theme indices and tints as ApplyDarkAccentScheme, and the mzg slot is
    /// checked against a string from CellsColor.b.
    /// </summary>
    private static bool MatchesDarkAccentScheme(ColorTheme theme, int first, int second)
    {
        return ColorMatches(theme.mzf(), null, first, -0.499984740745262)
            && ColorMatches(theme.myu(), null, second, 0.0)
            && ColorMatches(theme.mzg(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8), -1, 0.0)
            && ColorMatches(theme.mze(), null, first, -0.499984740745262)
            && ColorMatches(theme.mzb(), null, first, 0.3999755851924192)
            && ColorMatches(theme.mza(), null, first, 0.3999755851924192)
            && ColorMatches(theme.myt(), null, first, 0.0)
            && ColorMatches(theme.myx(), null, first, 0.0);
    }

    /// <summary>
    /// The first index appears only in mzg, with tint -0.249977111117893. The second index is
    /// untinted in mys and carries that same tint in the five remaining index slots.
    /// </summary>
    private static void ApplyDarkenedPairScheme(ColorTheme theme, int first, int second)
    {
        EvaluationContext context = theme.myk().aeyg().ards();
        theme.mzg(CreateColor(context, null, first, -0.249977111117893));
        theme.mys(CreateColor(context, null, second, 0.0));
        // The only string-based slot in this scheme, built with CellsColor.b and index -1.
        theme.mza(CreateColor(context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0), -1, 0.0));
        theme.myw(CreateColor(context, null, second, -0.249977111117893));
        theme.mzc(CreateColor(context, null, second, -0.249977111117893));
        theme.myk(CreateColor(context, null, second, -0.249977111117893));
        theme.myu(CreateColor(context, null, second, -0.249977111117893));
        theme.myo(CreateColor(context, null, second, -0.249977111117893));
    }

    /// <summary>
    /// mzf must hold the first index with tint about -0.25. myu must hold the second index
    /// untinted, and the last five slots the second index with tint about -0.25.
    /// </summary>
    private static bool MatchesDarkenedPairScheme(ColorTheme theme, int first, int second)
    {
        return ColorMatches(theme.mzf(), null, first, -0.249977111117893)
            && ColorMatches(theme.myu(), null, second, 0.0)
            && ColorMatches(theme.mzg(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17), -1, 0.0)
            && ColorMatches(theme.mze(), null, second, -0.249977111117893)
            && ColorMatches(theme.mzb(), null, second, -0.249977111117893)
            && ColorMatches(theme.mza(), null, second, -0.249977111117893)
            && ColorMatches(theme.myt(), null, second, -0.249977111117893)
            && ColorMatches(theme.myx(), null, second, -0.249977111117893);
    }

    /// <summary>
    /// The first index is untinted in mzg and the second is untinted in mys. The first index then
    /// carries tint -0.249977111117893 in the remaining five slots.
    /// </summary>
    private static void ApplyBasePairScheme(ColorTheme theme, int first, int second)
    {
        EvaluationContext context = theme.myk().aeyg().ards();
        theme.mzg(CreateColor(context, null, first, 0.0));
        theme.mys(CreateColor(context, null, second, 0.0));
        theme.mza(CreateColor(context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7), -1, 0.0));
        theme.myw(CreateColor(context, null, first, -0.249977111117893));
        theme.mzc(CreateColor(context, null, first, -0.249977111117893));
        theme.myk(CreateColor(context, null, first, -0.249977111117893));
        theme.myu(CreateColor(context, null, first, -0.249977111117893));
        theme.myo(CreateColor(context, null, first, -0.249977111117893));
    }

    /// <summary>
    /// Example: a DarkenedPair theme with the same pair fails at the first test here. Its mzf tint
    /// of about -0.25 is 0.25 away from the expected 0.0.
    /// </summary>
    private static bool MatchesBasePairScheme(ColorTheme theme, int first, int second)
    {
        return ColorMatches(theme.mzf(), null, first, 0.0)
            && ColorMatches(theme.myu(), null, second, 0.0)
            && ColorMatches(theme.mzg(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4), -1, 0.0)
            && ColorMatches(theme.mze(), null, first, -0.249977111117893)
            && ColorMatches(theme.mzb(), null, first, -0.249977111117893)
            && ColorMatches(theme.mza(), null, first, -0.249977111117893)
            && ColorMatches(theme.myt(), null, first, -0.249977111117893)
            && ColorMatches(theme.myx(), null, first, -0.249977111117893);
    }

    /// <summary>
    /// The first index appears at several tint levels: 0.3999755851924192 in mzg,
    /// 0.7999816888943144 in myw, -0.249977111117893 in mzc and myk, and -0.499984740745262 in myu
    /// and myo. The second index goes only into mys, with tint -0.499984740745262.
    /// </summary>
    private static void ApplyLightPairScheme(ColorTheme theme, int first, int second)
    {
        EvaluationContext context = theme.myk().aeyg().ards();
        theme.mzg(CreateColor(context, null, first, 0.3999755851924192));
        theme.mys(CreateColor(context, null, second, -0.499984740745262));
        theme.mza(CreateColor(context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16), -1, 0.0));
        theme.myw(CreateColor(context, null, first, 0.7999816888943144));
        theme.mzc(CreateColor(context, null, first, -0.249977111117893));
        theme.myk(CreateColor(context, null, first, -0.249977111117893));
        theme.myu(CreateColor(context, null, first, -0.499984740745262));
        theme.myo(CreateColor(context, null, first, -0.499984740745262));
    }

    /// <summary>
    /// It expects the same indices and tints as ApplyLightPairScheme, including index 0 with tint
    /// about -0.5 in the myu slot.
    /// </summary>
    private static bool MatchesLightPairScheme(ColorTheme theme, int first, int second)
    {
        return ColorMatches(theme.mzf(), null, first, 0.3999755851924192)
            && ColorMatches(theme.myu(), null, second, -0.499984740745262)
            && ColorMatches(theme.mzg(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), -1, 0.0)
            && ColorMatches(theme.mze(), null, first, 0.7999816888943144)
            && ColorMatches(theme.mzb(), null, first, -0.249977111117893)
            && ColorMatches(theme.mza(), null, first, -0.249977111117893)
            && ColorMatches(theme.myt(), null, first, -0.499984740745262)
            && ColorMatches(theme.myx(), null, first, -0.499984740745262);
    }

    /// <summary>
    /// Theme index 1 is used for every index slot, with tint 0.499984740745262 in mzg and
    /// 0.249977111117893 in the other six.
    /// </summary>
    private static void ApplyLightScheme(ColorTheme theme)
    {
        EvaluationContext context = theme.myk().aeyg().ards();
        theme.mzg(CreateColor(context, null, 1, 0.499984740745262));
        theme.mys(CreateColor(context, null, 1, 0.249977111117893));
        theme.mza(CreateColor(context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), -1, 0.0));
        theme.myw(CreateColor(context, null, 1, 0.249977111117893));
        theme.mzc(CreateColor(context, null, 1, 0.249977111117893));
        theme.myk(CreateColor(context, null, 1, 0.249977111117893));
        theme.myu(CreateColor(context, null, 1, 0.249977111117893));
        theme.myo(CreateColor(context, null, 1, 0.249977111117893));
    }

    /// <summary>
    /// It passes only when mzf has tint about 0.5 and the other six index slots have tint about
    /// 0.25, all on theme index 1.
    /// </summary>
    private static bool MatchesLightScheme(ColorTheme theme)
    {
        return ColorMatches(theme.mzf(), null, 1, 0.499984740745262)
            && ColorMatches(theme.myu(), null, 1, 0.249977111117893)
            && ColorMatches(theme.mzg(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3), -1, 0.0)
            && ColorMatches(theme.mze(), null, 1, 0.249977111117893)
            && ColorMatches(theme.mzb(), null, 1, 0.249977111117893)
            && ColorMatches(theme.mza(), null, 1, 0.249977111117893)
            && ColorMatches(theme.myt(), null, 1, 0.249977111117893)
            && ColorMatches(theme.myx(), null, 1, 0.249977111117893);
    }

    /// <summary>
    /// mzg uses theme index 1 with tint 0.3499862666707358. The other six index slots use theme
    /// index 0 with tint -0.249977111117893.
    /// </summary>
    private static void ApplyDarkScheme(ColorTheme theme)
    {
        EvaluationContext context = theme.myk().aeyg().ards();
        theme.mzg(CreateColor(context, null, 1, 0.3499862666707358));
        theme.mys(CreateColor(context, null, 0, -0.249977111117893));
        theme.mza(CreateColor(context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7), -1, 0.0));
        theme.myw(CreateColor(context, null, 0, -0.249977111117893));
        theme.mzc(CreateColor(context, null, 0, -0.249977111117893));
        theme.myk(CreateColor(context, null, 0, -0.249977111117893));
        theme.myu(CreateColor(context, null, 0, -0.249977111117893));
        theme.myo(CreateColor(context, null, 0, -0.249977111117893));
    }

    /// <summary>
    /// It expects index 1 only in mzf and index 0 with tint about -0.25 in every other index slot.
    /// </summary>
    private static bool MatchesDarkScheme(ColorTheme theme)
    {
        return ColorMatches(theme.mzf(), null, 1, 0.3499862666707358)
            && ColorMatches(theme.myu(), null, 0, -0.249977111117893)
            && ColorMatches(theme.mzg(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), -1, 0.0)
            && ColorMatches(theme.mze(), null, 0, -0.249977111117893)
            && ColorMatches(theme.mzb(), null, 0, -0.249977111117893)
            && ColorMatches(theme.mza(), null, 0, -0.249977111117893)
            && ColorMatches(theme.myt(), null, 0, -0.249977111117893)
            && ColorMatches(theme.myx(), null, 0, -0.249977111117893);
    }

    /// <summary>
    /// firstColor fills only mzg, and secondColor fills mys and the five remaining slots. All are
    /// untinted RGB colors, so the -1 index is never used.
    /// </summary>
    private static void ApplyTwoColorScheme(ColorTheme theme, string firstColor, string secondColor)
    {
        EvaluationContext context = theme.myk().aeyg().ards();
        theme.mzg(CreateColor(context, firstColor, -1, 0.0));
        theme.mys(CreateColor(context, secondColor, -1, 0.0));
        theme.mza(CreateColor(context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13), -1, 0.0));
        theme.myw(CreateColor(context, secondColor, -1, 0.0));
        theme.mzc(CreateColor(context, secondColor, -1, 0.0));
        theme.myk(CreateColor(context, secondColor, -1, 0.0));
        theme.myu(CreateColor(context, secondColor, -1, 0.0));
        theme.myo(CreateColor(context, secondColor, -1, 0.0));
    }

    /// <summary>
    /// Each expectation is a string, so a slot holding a theme color fails here unless its
    /// RgbValue() is -1.
    /// </summary>
    private static bool MatchesTwoColorScheme(ColorTheme theme, string firstColor, string secondColor)
    {
        return ColorMatches(theme.mzf(), firstColor, -1, 0.0)
            && ColorMatches(theme.myu(), secondColor, -1, 0.0)
            && ColorMatches(theme.mzg(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5), -1, 0.0)
            && ColorMatches(theme.mze(), secondColor, -1, 0.0)
            && ColorMatches(theme.mzb(), secondColor, -1, 0.0)
            && ColorMatches(theme.mza(), secondColor, -1, 0.0)
            && ColorMatches(theme.myt(), secondColor, -1, 0.0)
            && ColorMatches(theme.myx(), secondColor, -1, 0.0);
    }

    /// <summary>
    /// Seven caller strings map in order onto mzg, mys, myw, mzc, myk, myu and myo. mza gets a
    /// string built here, and every color is untinted.
    /// </summary>
    private static void ApplyCustomScheme(ColorTheme theme, string color1, string color2, string color3, string color4, string color5, string color6, string color7)
    {
        EvaluationContext context = theme.myk().aeyg().ards();
        theme.mzg(CreateColor(context, color1, -1, 0.0));
        theme.mys(CreateColor(context, color2, -1, 0.0));
        theme.mza(CreateColor(context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), -1, 0.0));
        theme.myw(CreateColor(context, color3, -1, 0.0));
        theme.mzc(CreateColor(context, color4, -1, 0.0));
        theme.myk(CreateColor(context, color5, -1, 0.0));
        theme.myu(CreateColor(context, color6, -1, 0.0));
        theme.myo(CreateColor(context, color7, -1, 0.0));
    }

    /// <summary>
    /// color1 to color7 are compared in order against mzf, myu, mze, mzb, mza, myt and myx. mzg is
    /// checked against a string built here.
    /// </summary>
    private static bool MatchesCustomScheme(ColorTheme theme, string color1, string color2, string color3, string color4, string color5, string color6, string color7)
    {
        return ColorMatches(theme.mzf(), color1, -1, 0.0)
            && ColorMatches(theme.myu(), color2, -1, 0.0)
            && ColorMatches(theme.mzg(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5), -1, 0.0)
            && ColorMatches(theme.mze(), color3, -1, 0.0)
            && ColorMatches(theme.mzb(), color4, -1, 0.0)
            && ColorMatches(theme.mza(), color5, -1, 0.0)
            && ColorMatches(theme.myt(), color6, -1, 0.0)
            && ColorMatches(theme.myx(), color7, -1, 0.0);
    }

    /// <summary>
    /// Every slot is an untinted theme color with its own index: first in mzg, 9 in mys, then 8, 4,
    /// 5, 6 and 7 in the remaining slots.
    /// </summary>
    private static void ApplyColorfulScheme(ColorTheme theme, int first)
    {
        EvaluationContext context = theme.myk().aeyg().ards();
        theme.mzg(CreateColor(context, null, first, 0.0));
        theme.mys(CreateColor(context, null, 9, 0.0));
        theme.mza(CreateColor(context, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16), -1, 0.0));
        theme.myw(CreateColor(context, null, 8, 0.0));
        theme.mzc(CreateColor(context, null, 4, 0.0));
        theme.myk(CreateColor(context, null, 5, 0.0));
        theme.myu(CreateColor(context, null, 6, 0.0));
        theme.myo(CreateColor(context, null, 7, 0.0));
    }

    /// <summary>
    /// Every expectation has tint 0.0. A theme with this index layout but any tinted slot fails
    /// here and, unless an earlier check matched, ends at Preset36.
    /// </summary>
    private static bool MatchesColorfulScheme(ColorTheme theme, int first)
    {
        return ColorMatches(theme.mzf(), null, first, 0.0)
            && ColorMatches(theme.myu(), null, 9, 0.0)
            && ColorMatches(theme.mzg(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10), -1, 0.0)
            && ColorMatches(theme.mze(), null, 8, 0.0)
            && ColorMatches(theme.mzb(), null, 4, 0.0)
            && ColorMatches(theme.mza(), null, 5, 0.0)
            && ColorMatches(theme.myt(), null, 6, 0.0)
            && ColorMatches(theme.myx(), null, 7, 0.0);
    }
}
