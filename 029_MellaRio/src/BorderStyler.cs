/// <summary>
/// Classifies a chart theme's eight color slots as one of 36 predefined border kinds, and writes
/// the colors of a chosen kind back into a theme. GetBorderKind calls the Is* predicates one after
/// another and returns the kind of the first one whose whole pattern holds, falling back to Custom.
/// ApplyBorderKind dispatches to the matching Apply* writer. Each pattern is a sequence of eight
/// color values: a theme index or a color name, plus a level. CreateColor builds each color on the
/// theme's workbook, and MatchesColor compares a stored color against one expected value. Every
/// pattern's third value is a name-based color with theme index -1.
/// </summary>
internal class BorderStyler
{
    /// <summary>
    /// Tests the patterns in a fixed order and returns on the first full match, so where two
    /// patterns could both hold, moving a check changes the kind reported. Each predicate stops at
    /// its first failing slot because its comparisons are joined with &amp;&amp;. A theme that
    /// matches none of the checks below, including one with a single slot off by more than 0.0001
    /// in level, is reported as Custom.
    /// </summary>
    internal static BorderKind2 GetBorderKind(ChartTheme theme)
    {
        // The six half-shade checks use index pairs (4,5), (5,6), (6,7), (7,8), (8,9), then (9,4).
        // The second index is the next one after the first, wrapping from 9 back to 4, and the
        // same rotation is repeated by the quarter-shade and plain-accent groups below. For
        // example, a theme whose first slot holds index 6 at the negative level and whose second
        // slot holds index 7 at level 0 can reach Style3.
        if (IsHalfShadeStyle(theme, 4, 5))
        {
            return BorderKind2.Style1;
        }
        if (IsHalfShadeStyle(theme, 5, 6))
        {
            return BorderKind2.Style2;
        }
        if (IsHalfShadeStyle(theme, 6, 7))
        {
            return BorderKind2.Style3;
        }
        if (IsHalfShadeStyle(theme, 7, 8))
        {
            return BorderKind2.Style4;
        }
        if (IsHalfShadeStyle(theme, 8, 9))
        {
            return BorderKind2.Style5;
        }
        if (IsHalfShadeStyle(theme, 9, 4))
        {
            return BorderKind2.Style6;
        }
        // Quarter-shade patterns differ from half-shade ones in the first slot's level, and in
        // using the second index for slots four through eight.
        if (IsQuarterShadeStyle(theme, 4, 5))
        {
            return BorderKind2.Style7;
        }
        if (IsQuarterShadeStyle(theme, 5, 6))
        {
            return BorderKind2.Style8;
        }
        if (IsQuarterShadeStyle(theme, 6, 7))
        {
            return BorderKind2.Style9;
        }
        if (IsQuarterShadeStyle(theme, 7, 8))
        {
            return BorderKind2.Style10;
        }
        if (IsQuarterShadeStyle(theme, 8, 9))
        {
            return BorderKind2.Style11;
        }
        if (IsQuarterShadeStyle(theme, 9, 4))
        {
            return BorderKind2.Style12;
        }
        // Plain-accent patterns put the first index at level 0 in the first slot, so a theme
        // reaching this group has already failed every shade check.
        if (IsPlainAccentStyle(theme, 4, 5))
        {
            return BorderKind2.Style13;
        }
        if (IsPlainAccentStyle(theme, 5, 6))
        {
            return BorderKind2.Style14;
        }
        if (IsPlainAccentStyle(theme, 6, 7))
        {
            return BorderKind2.Style15;
        }
        if (IsPlainAccentStyle(theme, 7, 8))
        {
            return BorderKind2.Style16;
        }
        if (IsPlainAccentStyle(theme, 8, 9))
        {
            return BorderKind2.Style17;
        }
        if (IsPlainAccentStyle(theme, 9, 4))
        {
            return BorderKind2.Style18;
        }
        // The tinted-accent checks pass 0 as the second index in every call, so only the first
        // index varies, from 4 through 9. Their second slot must hold theme index 0 at the
        // negative level.
        if (IsTintedAccentStyle(theme, 4, 0))
        {
            return BorderKind2.Style19;
        }
        if (IsTintedAccentStyle(theme, 5, 0))
        {
            return BorderKind2.Style20;
        }
        if (IsTintedAccentStyle(theme, 6, 0))
        {
            return BorderKind2.Style21;
        }
        if (IsTintedAccentStyle(theme, 7, 0))
        {
            return BorderKind2.Style22;
        }
        if (IsTintedAccentStyle(theme, 8, 0))
        {
            return BorderKind2.Style23;
        }
        if (IsTintedAccentStyle(theme, 9, 0))
        {
            return BorderKind2.Style24;
        }
        // These patterns use only theme indices 1 and 0 and take no parameters, so each of them is
        // tried once.
        if (IsLightStyle(theme))
        {
            return BorderKind2.Style25;
        }
        if (IsDarkStyle(theme))
        {
            return BorderKind2.Style26;
        }
        // These four checks pass values for name-based colors with theme index -1. MatchesColor
        // then compares names for slots in a non-theme mode and ignores the index.
        if (IsTwoColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            return BorderKind2.Style27;
        }
        if (IsTwoColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            return BorderKind2.Style28;
        }
        if (IsTwoColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            return BorderKind2.Style29;
        }
        if (IsTwoColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            return BorderKind2.Style30;
        }
        // The seven-name checks compare every slot except the third against a caller-given name,
        // so a slot in theme mode fails unless its index is -1.
        if (IsCustomColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            return BorderKind2.Style31;
        }
        if (IsCustomColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            return BorderKind2.Style32;
        }
        if (IsCustomColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            return BorderKind2.Style33;
        }
        if (IsCustomColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            return BorderKind2.Style34;
        }
        // The multi-accent pattern fixes indices 9, 8, 4, 5, 6 and 7 for slots two to eight, and
        // only the first slot's index varies: 3 for Style35 and 1 for Style36.
        if (IsMultiAccentStyle(theme, 3))
        {
            return BorderKind2.Style35;
        }
        if (IsMultiAccentStyle(theme, 1))
        {
            return BorderKind2.Style36;
        }
        // Reached when none of the checks above matched.
        return BorderKind2.Custom;
    }

    /// <summary>
    /// Writes the eight color slots of the given kind into the theme, with the same parameters that
    /// GetBorderKind tests for that kind. The switch has no default, so Custom or any value not
    /// listed leaves the theme untouched. Every call replaces all eight slots with newly created
    /// colors.
    /// </summary>
    internal static void ApplyBorderKind(ChartTheme theme, BorderKind2 kind)
    {
        switch (kind)
        {
            // Kinds 1 to 24 map one-to-one onto the rotating index pairs in the same order that
            // GetBorderKind checks them.
            case BorderKind2.Style1:
                ApplyHalfShadeStyle(theme, 4, 5);
                break;
            case BorderKind2.Style2:
                ApplyHalfShadeStyle(theme, 5, 6);
                break;
            case BorderKind2.Style3:
                ApplyHalfShadeStyle(theme, 6, 7);
                break;
            case BorderKind2.Style4:
                ApplyHalfShadeStyle(theme, 7, 8);
                break;
            case BorderKind2.Style5:
                ApplyHalfShadeStyle(theme, 8, 9);
                break;
            case BorderKind2.Style6:
                ApplyHalfShadeStyle(theme, 9, 4);
                break;
            case BorderKind2.Style7:
                ApplyQuarterShadeStyle(theme, 4, 5);
                break;
            case BorderKind2.Style8:
                ApplyQuarterShadeStyle(theme, 5, 6);
                break;
            case BorderKind2.Style9:
                ApplyQuarterShadeStyle(theme, 6, 7);
                break;
            case BorderKind2.Style10:
                ApplyQuarterShadeStyle(theme, 7, 8);
                break;
            case BorderKind2.Style11:
                ApplyQuarterShadeStyle(theme, 8, 9);
                break;
            case BorderKind2.Style12:
                ApplyQuarterShadeStyle(theme, 9, 4);
                break;
            case BorderKind2.Style13:
                ApplyPlainAccentStyle(theme, 4, 5);
                break;
            case BorderKind2.Style14:
                ApplyPlainAccentStyle(theme, 5, 6);
                break;
            case BorderKind2.Style15:
                ApplyPlainAccentStyle(theme, 6, 7);
                break;
            case BorderKind2.Style16:
                ApplyPlainAccentStyle(theme, 7, 8);
                break;
            case BorderKind2.Style17:
                ApplyPlainAccentStyle(theme, 8, 9);
                break;
            case BorderKind2.Style18:
                ApplyPlainAccentStyle(theme, 9, 4);
                break;
            case BorderKind2.Style19:
                ApplyTintedAccentStyle(theme, 4, 0);
                break;
            case BorderKind2.Style20:
                ApplyTintedAccentStyle(theme, 5, 0);
                break;
            case BorderKind2.Style21:
                ApplyTintedAccentStyle(theme, 6, 0);
                break;
            case BorderKind2.Style22:
                ApplyTintedAccentStyle(theme, 7, 0);
                break;
            case BorderKind2.Style23:
                ApplyTintedAccentStyle(theme, 8, 0);
                break;
            case BorderKind2.Style24:
                ApplyTintedAccentStyle(theme, 9, 0);
                break;
            case BorderKind2.Style25:
                ApplyLightStyle(theme);
                break;
            case BorderKind2.Style26:
                ApplyDarkStyle(theme);
                break;
            // These four kinds share one call with identical arguments, so applying any of them
            // writes the same colors.
            case BorderKind2.Style27:
            case BorderKind2.Style28:
            case BorderKind2.Style29:
            case BorderKind2.Style30:
                ApplyTwoColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                break;
            case BorderKind2.Style31:
            case BorderKind2.Style32:
            case BorderKind2.Style33:
            case BorderKind2.Style34:
                // As with the group above, kinds 31 to 34 share one call and one argument list.
                ApplyCustomColorStyle(theme, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                break;
            // The first-slot index here, 3 or 1, is the only difference between the two
            // multi-accent kinds.
            case BorderKind2.Style35:
                ApplyMultiAccentStyle(theme, 3);
                break;
            case BorderKind2.Style36:
                ApplyMultiAccentStyle(theme, 1);
                break;
        }
    }

    /// <summary>
    /// Builds one slot color: a null name selects theme mode with the given index, and any other
    /// name is converted to an RGB value, in which case the index is not used. The ColorSpec is
    /// finished before the CellsColor is obtained from the workbook and assigned to it. For
    /// example, (null, 5, 0) yields theme index 5 with no level call.
    /// </summary>
    private static MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor CreateColor(Workbook3 workbook, string colorName, int themeIndex, double level)
    {
        ColorSpec spec = new ColorSpec(false);
        if (colorName == null)
        {
            spec.SetMode(ColorMode.Theme, themeIndex);
        }
        else
        {
            // The name goes through CellTokenMapper.akok, and the resulting color is stored as its
            // packed ARGB integer.
            System.Drawing.Color color = CellTokenMapper.akok(colorName);
            spec.SetMode(ColorMode.Rgb, color.ToArgb());
        }
        // With a level of 0 the Level call is skipped, so the spec keeps whatever level the new
        // ColorSpec(false) started with.
        if (level != 0)
        {
            spec.Level(level);
        }
        MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor cellsColor = workbook.GetCellsColor();
        cellsColor.baef = spec;
        return cellsColor;
    }

    /// <summary>
    /// Returns true only if the color's source and its level both agree. Source agreement is a name
    /// comparison in any mode other than Theme, and an index comparison in Theme mode. A null
    /// expected name never equals the built string, so a theme-based pattern fails on any slot that
    /// is not in theme mode.
    /// </summary>
    private static bool MatchesColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor cellsColor, string colorName, int themeIndex, double level)
    {
        ColorSpec spec = cellsColor.baef;
        if (spec.Mode() != ColorMode.Theme)
        {
            // The comparison key is a fixed prefix joined to CellTokenMapper.aknf applied to the
            // cell color, and it must equal the pattern's name exactly, case included.
            string name = (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + CellTokenMapper.aknf(cellsColor.Color));
            if (!name.Equals(colorName))
            {
                return false;
            }
        }
        else if (spec.Rgb() != themeIndex)
        {
            // In theme mode the expected index is compared with the value Rgb() reports. A pattern
            // that passes -1 with a null name therefore matches only a stored value of -1.
            return false;
        }
        // Levels are compared with a 0.0001 tolerance instead of ==, so small rounding in a stored
        // level still matches. For example, a stored -0.24998 against an expected
        // -0.249977111117893 differs by about 0.000003 and passes.
        return (System.Math.Abs((level - spec.Level())) < 0.0001);
    }

    /// <summary>
    /// Every Apply method first gets the workbook through the same chain of calls on the theme, and
    /// CreateColor then builds each color on that workbook. Here the first index fills slot one at
    /// the negative level, slots four to eight at levels -0.4999…, 0.3999… and 0, and the second
    /// index fills slot two at level 0.
    /// </summary>
    private static void ApplyHalfShadeStyle(ChartTheme theme, int firstIndex, int secondIndex)
    {
        Workbook3 workbook = theme.xjo().rgm().jso();
        theme.xkk(CreateColor(workbook, (string)null, firstIndex, -0.499984740745262));
        theme.xjw(CreateColor(workbook, (string)null, secondIndex, 0));
        theme.xke(CreateColor(workbook, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), -1, 0));
        theme.xka(CreateColor(workbook, (string)null, firstIndex, -0.499984740745262));
        theme.xkg(CreateColor(workbook, (string)null, firstIndex, 0.3999755851924192));
        theme.xjo(CreateColor(workbook, (string)null, firstIndex, 0.3999755851924192));
        theme.xjy(CreateColor(workbook, (string)null, firstIndex, 0));
        theme.xjs(CreateColor(workbook, (string)null, firstIndex, 0));
    }

    /// <summary>
    /// Mirrors ApplyHalfShadeStyle value for value: the first index with its three levels, the
    /// second index in slot two, and the fixed named color third.
    /// </summary>
    private static bool IsHalfShadeStyle(ChartTheme theme, int firstIndex, int secondIndex)
    {
        return MatchesColor(theme.xkj(), (string)null, firstIndex, -0.499984740745262)
            && MatchesColor(theme.xjy(), (string)null, secondIndex, 0)
            && MatchesColor(theme.xkk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), -1, 0)
            && MatchesColor(theme.xki(), (string)null, firstIndex, -0.499984740745262)
            && MatchesColor(theme.xkf(), (string)null, firstIndex, 0.3999755851924192)
            && MatchesColor(theme.xke(), (string)null, firstIndex, 0.3999755851924192)
            && MatchesColor(theme.xjx(), (string)null, firstIndex, 0)
            && MatchesColor(theme.xkb(), (string)null, firstIndex, 0);
    }

    /// <summary>
    /// Only slot one takes the first index; slots two and four to eight take the second index, with
    /// every slot other than two at the same negative level.
    /// </summary>
    private static void ApplyQuarterShadeStyle(ChartTheme theme, int firstIndex, int secondIndex)
    {
        Workbook3 workbook = theme.xjo().rgm().jso();
        theme.xkk(CreateColor(workbook, (string)null, firstIndex, -0.249977111117893));
        theme.xjw(CreateColor(workbook, (string)null, secondIndex, 0));
        theme.xke(CreateColor(workbook, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), -1, 0));
        theme.xka(CreateColor(workbook, (string)null, secondIndex, -0.249977111117893));
        theme.xkg(CreateColor(workbook, (string)null, secondIndex, -0.249977111117893));
        theme.xjo(CreateColor(workbook, (string)null, secondIndex, -0.249977111117893));
        theme.xjy(CreateColor(workbook, (string)null, secondIndex, -0.249977111117893));
        theme.xjs(CreateColor(workbook, (string)null, secondIndex, -0.249977111117893));
    }

    /// <summary>
    /// Checks the quarter-shade values in the same slot order as ApplyQuarterShadeStyle writes
    /// them, so a single slot with a different level fails the whole pattern.
    /// </summary>
    private static bool IsQuarterShadeStyle(ChartTheme theme, int firstIndex, int secondIndex)
    {
        return MatchesColor(theme.xkj(), (string)null, firstIndex, -0.249977111117893)
            && MatchesColor(theme.xjy(), (string)null, secondIndex, 0)
            && MatchesColor(theme.xkk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), -1, 0)
            && MatchesColor(theme.xki(), (string)null, secondIndex, -0.249977111117893)
            && MatchesColor(theme.xkf(), (string)null, secondIndex, -0.249977111117893)
            && MatchesColor(theme.xke(), (string)null, secondIndex, -0.249977111117893)
            && MatchesColor(theme.xjx(), (string)null, secondIndex, -0.249977111117893)
            && MatchesColor(theme.xkb(), (string)null, secondIndex, -0.249977111117893);
    }

    /// <summary>
    /// Like the quarter-shade writer, except that slot one is at level 0 and slots four to eight
    /// return to the first index.
    /// </summary>
    private static void ApplyPlainAccentStyle(ChartTheme theme, int firstIndex, int secondIndex)
    {
        Workbook3 workbook = theme.xjo().rgm().jso();
        theme.xkk(CreateColor(workbook, (string)null, firstIndex, 0));
        theme.xjw(CreateColor(workbook, (string)null, secondIndex, 0));
        theme.xke(CreateColor(workbook, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), -1, 0));
        theme.xka(CreateColor(workbook, (string)null, firstIndex, -0.249977111117893));
        theme.xkg(CreateColor(workbook, (string)null, firstIndex, -0.249977111117893));
        theme.xjo(CreateColor(workbook, (string)null, firstIndex, -0.249977111117893));
        theme.xjy(CreateColor(workbook, (string)null, firstIndex, -0.249977111117893));
        theme.xjs(CreateColor(workbook, (string)null, firstIndex, -0.249977111117893));
    }

    /// <summary>
    /// Slot one at level 0 with the first index is the value that sets this pattern apart from the
    /// two shade patterns, which are checked earlier.
    /// </summary>
    private static bool IsPlainAccentStyle(ChartTheme theme, int firstIndex, int secondIndex)
    {
        return MatchesColor(theme.xkj(), (string)null, firstIndex, 0)
            && MatchesColor(theme.xjy(), (string)null, secondIndex, 0)
            && MatchesColor(theme.xkk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), -1, 0)
            && MatchesColor(theme.xki(), (string)null, firstIndex, -0.249977111117893)
            && MatchesColor(theme.xkf(), (string)null, firstIndex, -0.249977111117893)
            && MatchesColor(theme.xke(), (string)null, firstIndex, -0.249977111117893)
            && MatchesColor(theme.xjx(), (string)null, firstIndex, -0.249977111117893)
            && MatchesColor(theme.xkb(), (string)null, firstIndex, -0.249977111117893);
    }

    /// <summary>
    /// The secondIndex parameter receives 0 from every call site. It fills slot two at the negative
    /// level, while the first index fills the remaining theme slots at four different levels.
    /// </summary>
    private static void ApplyTintedAccentStyle(ChartTheme theme, int firstIndex, int secondIndex)
    {
        Workbook3 workbook = theme.xjo().rgm().jso();
        theme.xkk(CreateColor(workbook, (string)null, firstIndex, 0.3999755851924192));
        theme.xjw(CreateColor(workbook, (string)null, secondIndex, -0.499984740745262));
        theme.xke(CreateColor(workbook, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), -1, 0));
        theme.xka(CreateColor(workbook, (string)null, firstIndex, 0.7999816888943144));
        theme.xkg(CreateColor(workbook, (string)null, firstIndex, -0.249977111117893));
        theme.xjo(CreateColor(workbook, (string)null, firstIndex, -0.249977111117893));
        theme.xjy(CreateColor(workbook, (string)null, firstIndex, -0.499984740745262));
        theme.xjs(CreateColor(workbook, (string)null, firstIndex, -0.499984740745262));
    }

    /// <summary>
    /// Passes only when slot four's first index carries the highest positive level used in any of
    /// these patterns, in addition to the other seven values.
    /// </summary>
    private static bool IsTintedAccentStyle(ChartTheme theme, int firstIndex, int secondIndex)
    {
        return MatchesColor(theme.xkj(), (string)null, firstIndex, 0.3999755851924192)
            && MatchesColor(theme.xjy(), (string)null, secondIndex, -0.499984740745262)
            && MatchesColor(theme.xkk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), -1, 0)
            && MatchesColor(theme.xki(), (string)null, firstIndex, 0.7999816888943144)
            && MatchesColor(theme.xkf(), (string)null, firstIndex, -0.249977111117893)
            && MatchesColor(theme.xke(), (string)null, firstIndex, -0.249977111117893)
            && MatchesColor(theme.xjx(), (string)null, firstIndex, -0.499984740745262)
            && MatchesColor(theme.xkb(), (string)null, firstIndex, -0.499984740745262);
    }

    /// <summary>
    /// Uses theme index 1 for every theme slot, with the larger positive level in slot one and the
    /// smaller positive level in all the others.
    /// </summary>
    private static void ApplyLightStyle(ChartTheme theme)
    {
        Workbook3 workbook = theme.xjo().rgm().jso();
        theme.xkk(CreateColor(workbook, (string)null, 1, 0.499984740745262));
        theme.xjw(CreateColor(workbook, (string)null, 1, 0.249977111117893));
        theme.xke(CreateColor(workbook, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), -1, 0));
        theme.xka(CreateColor(workbook, (string)null, 1, 0.249977111117893));
        theme.xkg(CreateColor(workbook, (string)null, 1, 0.249977111117893));
        theme.xjo(CreateColor(workbook, (string)null, 1, 0.249977111117893));
        theme.xjy(CreateColor(workbook, (string)null, 1, 0.249977111117893));
        theme.xjs(CreateColor(workbook, (string)null, 1, 0.249977111117893));
    }

    /// <summary>
    /// Checks index 1 at the two positive levels, so a theme with index 1 at level 0 in any slot
    /// fails here.
    /// </summary>
    private static bool IsLightStyle(ChartTheme theme)
    {
        return MatchesColor(theme.xkj(), (string)null, 1, 0.499984740745262)
            && MatchesColor(theme.xjy(), (string)null, 1, 0.249977111117893)
            && MatchesColor(theme.xkk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), -1, 0)
            && MatchesColor(theme.xki(), (string)null, 1, 0.249977111117893)
            && MatchesColor(theme.xkf(), (string)null, 1, 0.249977111117893)
            && MatchesColor(theme.xke(), (string)null, 1, 0.249977111117893)
            && MatchesColor(theme.xjx(), (string)null, 1, 0.249977111117893)
            && MatchesColor(theme.xkb(), (string)null, 1, 0.249977111117893);
    }

    /// <summary>
    /// Slot one takes index 1 at a positive level, and every other theme slot takes index 0 at the
    /// same negative level.
    /// </summary>
    private static void ApplyDarkStyle(ChartTheme theme)
    {
        Workbook3 workbook = theme.xjo().rgm().jso();
        theme.xkk(CreateColor(workbook, (string)null, 1, 0.3499862666707358));
        theme.xjw(CreateColor(workbook, (string)null, 0, -0.249977111117893));
        theme.xke(CreateColor(workbook, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), -1, 0));
        theme.xka(CreateColor(workbook, (string)null, 0, -0.249977111117893));
        theme.xkg(CreateColor(workbook, (string)null, 0, -0.249977111117893));
        theme.xjo(CreateColor(workbook, (string)null, 0, -0.249977111117893));
        theme.xjy(CreateColor(workbook, (string)null, 0, -0.249977111117893));
        theme.xjs(CreateColor(workbook, (string)null, 0, -0.249977111117893));
    }

    /// <summary>
    /// Checks the same eight values that ApplyDarkStyle writes; it is tried after IsLightStyle.
    /// </summary>
    private static bool IsDarkStyle(ChartTheme theme)
    {
        return MatchesColor(theme.xkj(), (string)null, 1, 0.3499862666707358)
            && MatchesColor(theme.xjy(), (string)null, 0, -0.249977111117893)
            && MatchesColor(theme.xkk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), -1, 0)
            && MatchesColor(theme.xki(), (string)null, 0, -0.249977111117893)
            && MatchesColor(theme.xkf(), (string)null, 0, -0.249977111117893)
            && MatchesColor(theme.xke(), (string)null, 0, -0.249977111117893)
            && MatchesColor(theme.xjx(), (string)null, 0, -0.249977111117893)
            && MatchesColor(theme.xkb(), (string)null, 0, -0.249977111117893);
    }

    /// <summary>
    /// All slots are name-based with index -1 and level 0: slot one gets the first name, and slot
    /// two plus slots four to eight get the second name.
    /// </summary>
    private static void ApplyTwoColorStyle(ChartTheme theme, string firstColor, string secondColor)
    {
        Workbook3 workbook = theme.xjo().rgm().jso();
        theme.xkk(CreateColor(workbook, firstColor, -1, 0));
        theme.xjw(CreateColor(workbook, secondColor, -1, 0));
        theme.xke(CreateColor(workbook, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), -1, 0));
        theme.xka(CreateColor(workbook, secondColor, -1, 0));
        theme.xkg(CreateColor(workbook, secondColor, -1, 0));
        theme.xjo(CreateColor(workbook, secondColor, -1, 0));
        theme.xjy(CreateColor(workbook, secondColor, -1, 0));
        theme.xjs(CreateColor(workbook, secondColor, -1, 0));
    }

    /// <summary>
    /// Because every expected value here is a name, a slot in theme mode fails whenever its stored
    /// index differs from -1.
    /// </summary>
    private static bool IsTwoColorStyle(ChartTheme theme, string firstColor, string secondColor)
    {
        return MatchesColor(theme.xkj(), firstColor, -1, 0)
            && MatchesColor(theme.xjy(), secondColor, -1, 0)
            && MatchesColor(theme.xkk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), -1, 0)
            && MatchesColor(theme.xki(), secondColor, -1, 0)
            && MatchesColor(theme.xkf(), secondColor, -1, 0)
            && MatchesColor(theme.xke(), secondColor, -1, 0)
            && MatchesColor(theme.xjx(), secondColor, -1, 0)
            && MatchesColor(theme.xkb(), secondColor, -1, 0);
    }

    /// <summary>
    /// Writes seven caller-given names into every slot except the third, each with index -1 and
    /// level 0.
    /// </summary>
    private static void ApplyCustomColorStyle(ChartTheme theme, string color1, string color2, string color3, string color4, string color5, string color6, string color7)
    {
        Workbook3 workbook = theme.xjo().rgm().jso();
        theme.xkk(CreateColor(workbook, color1, -1, 0));
        theme.xjw(CreateColor(workbook, color2, -1, 0));
        theme.xke(CreateColor(workbook, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), -1, 0));
        theme.xka(CreateColor(workbook, color3, -1, 0));
        theme.xkg(CreateColor(workbook, color4, -1, 0));
        theme.xjo(CreateColor(workbook, color5, -1, 0));
        theme.xjy(CreateColor(workbook, color6, -1, 0));
        theme.xjs(CreateColor(workbook, color7, -1, 0));
    }

    /// <summary>
    /// Compares each non-fixed slot with its own name and a level near 0, so the argument order
    /// must match ApplyCustomColorStyle.
    /// </summary>
    private static bool IsCustomColorStyle(ChartTheme theme, string color1, string color2, string color3, string color4, string color5, string color6, string color7)
    {
        return MatchesColor(theme.xkj(), color1, -1, 0)
            && MatchesColor(theme.xjy(), color2, -1, 0)
            && MatchesColor(theme.xkk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), -1, 0)
            && MatchesColor(theme.xki(), color3, -1, 0)
            && MatchesColor(theme.xkf(), color4, -1, 0)
            && MatchesColor(theme.xke(), color5, -1, 0)
            && MatchesColor(theme.xjx(), color6, -1, 0)
            && MatchesColor(theme.xkb(), color7, -1, 0);
    }

    /// <summary>
    /// Fills slots two and four to eight with fixed indices 9, 8, 4, 5, 6 and 7, all at level 0,
    /// and only slot one uses the parameter.
    /// </summary>
    private static void ApplyMultiAccentStyle(ChartTheme theme, int firstIndex)
    {
        Workbook3 workbook = theme.xjo().rgm().jso();
        theme.xkk(CreateColor(workbook, (string)null, firstIndex, 0));
        theme.xjw(CreateColor(workbook, (string)null, 9, 0));
        theme.xke(CreateColor(workbook, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), -1, 0));
        theme.xka(CreateColor(workbook, (string)null, 8, 0));
        theme.xkg(CreateColor(workbook, (string)null, 4, 0));
        theme.xjo(CreateColor(workbook, (string)null, 5, 0));
        theme.xjy(CreateColor(workbook, (string)null, 6, 0));
        theme.xjs(CreateColor(workbook, (string)null, 7, 0));
    }

    /// <summary>
    /// Checks the same fixed index sequence that ApplyMultiAccentStyle writes; at its call sites
    /// firstIndex is 3 or 1.
    /// </summary>
    private static bool IsMultiAccentStyle(ChartTheme theme, int firstIndex)
    {
        return MatchesColor(theme.xkj(), (string)null, firstIndex, 0)
            && MatchesColor(theme.xjy(), (string)null, 9, 0)
            && MatchesColor(theme.xkk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), -1, 0)
            && MatchesColor(theme.xki(), (string)null, 8, 0)
            && MatchesColor(theme.xkf(), (string)null, 4, 0)
            && MatchesColor(theme.xke(), (string)null, 5, 0)
            && MatchesColor(theme.xjx(), (string)null, 6, 0)
            && MatchesColor(theme.xkb(), (string)null, 7, 0);
    }
}
