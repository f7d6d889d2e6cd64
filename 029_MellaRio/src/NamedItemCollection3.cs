/*
 * Keeps an ordered list of TableStyle objects tied to one Workbook2, along with a Content value
 * and a display name. Entries go straight into InnerList through three add methods, each returning
 * the new index. The methods differ only in which call, if any, they make on the new TableStyle
 * before storing it. Styles are looked up by position, or by name with both sides upper-cased. Two
 * switch methods turn a built-in table or pivot style value into a TableStyle built for the owning
 * workbook by BorderLayoutFactory or TableStyleFactory, and return null for any value they do not
 * list.
 */
using System;
using System.Collections;

/// <summary>
/// Count, Clear and RemoveAt come from CollectionBase, so Count always matches the number of items
/// in InnerList.
/// </summary>
internal class NamedItemCollection3 : CollectionBase
{
    /// <summary>
    /// Set once in the constructor and never reassigned in this class; every factory call in
    /// CreateByKind and CreateByCode receives it, and Owner exposes it read-only.
    /// </summary>
    private Workbook2 owner;
    /// <summary>
    /// Holds null, a raw string, or a boxed TableBuiltInStyles value; it is typed object so that
    /// Content can keep text that zup classifies as Custom or None.
    /// </summary>
    private object content;
    /// <summary>
    /// Starts as an empty string rather than null, so DisplayName returns a non-null value until a
    /// caller sets it.
    /// </summary>
    private string displayName;

    /// <summary>
    /// Content starts at TableStyleMedium9, so before any set the Content getter returns whatever
    /// zup gives for TableStyleMedium9.
    /// </summary>
    internal NamedItemCollection3(Workbook2 owner)
    {
        this.content = MellaRio.TableBuiltInStyles.TableStyleMedium9;
        this.displayName = "";
        this.owner = owner;
    }

    /// <summary>
    /// Reads and writes the style choice as text, but stores recognised built-in kinds as enum
    /// values, so the text read back may not be the exact string that was set.
    /// </summary>
    internal string Content
    {
        get
        {
            object content = this.content;
            // A null field is passed back as null without calling zup.
            if (content == null)
            {
                return null;
            }
            // A string is stored only by the setter's Custom/None branch, so it is returned
            // unchanged.
            if (content is string)
            {
                return (string)content;
            }
            // Any other stored value is a TableBuiltInStyles, turned back into text by the
            // enum-to-string overload of zup.
            return ValueConverter3.zup((MellaRio.TableBuiltInStyles)content);
        }
        set
        {
            // The string-to-enum overload of zup classifies the incoming text before anything is
            // stored.
            MellaRio.TableBuiltInStyles kind = ValueConverter3.zup(value);
            // Custom and None keep the caller's exact text, since storing the bare enum would lose
            // the specific name; the getter then returns that text verbatim.
            if (kind == MellaRio.TableBuiltInStyles.Custom || kind == MellaRio.TableBuiltInStyles.None)
            {
                this.content = value;
            }
            else
            {
                // A recognised built-in kind is stored as the enum, so a later get rebuilds the
                // text through zup instead of echoing the caller's string.
                this.content = kind;
            }
        }
    }

    /// <summary>
    /// Plain pass-through with no validation; null or any other string is stored as given.
    /// </summary>
    internal string DisplayName
    {
        get
        {
            return this.displayName;
        }
        set
        {
            this.displayName = value;
        }
    }

    internal Workbook2 Owner
    {
        get
        {
            return this.owner;
        }
    }

    /// <summary>
    /// Builds a TableStyle bound to this collection under the given name, calls ldl(false) on it,
    /// appends it and returns its index. Appending to a list of 3 returns 3. The name is not
    /// checked for duplicates or null here.
    /// </summary>
    public int AddEntry(string name)
    {
        TableStyle style = new TableStyle(this, name);
        style.ldl(false);
        // Adding through InnerList bypasses CollectionBase's OnValidate, OnInsert and
        // OnInsertComplete hooks, so no override of those runs for items added here.
        base.InnerList.Add(style);
        // Count is read after the add, so Count - 1 is the slot the new style occupies.
        return (this.Count - 1);
    }

    /// <summary>
    /// Identical to AddEntry except that ldk(false) is called on the new style instead of
    /// ldl(false).
    /// </summary>
    public int AddEntryFlagged(string name)
    {
        TableStyle style = new TableStyle(this, name);
        style.ldk(false);
        base.InnerList.Add(style);
        return (this.Count - 1);
    }

    /// <summary>
    /// Appends the style with neither ldl nor ldk called, leaving it as its constructor set it up.
    /// </summary>
    internal int AddEntryRaw(string name)
    {
        TableStyle style = new TableStyle(this, name);
        base.InnerList.Add(style);
        return (this.Count - 1);
    }

    /// <summary>
    /// An index below 0, or at or past Count, makes the inner ArrayList throw
    /// ArgumentOutOfRangeException. The cast relies on the list holding TableStyle objects, which
    /// holds for everything the three add methods insert.
    /// </summary>
    public TableStyle this[int index]
    {
        get
        {
            return (TableStyle)base.InnerList[index];
        }
    }

    /// <summary>
    /// Linear search that returns the first style whose ldm() equals name once both are upper-cased
    /// with the culture-sensitive ToUpper. With duplicate names the lowest index wins, while no
    /// match or an empty list gives null. A null name throws NullReferenceException at the ToUpper
    /// call before the loop runs.
    /// </summary>
    public TableStyle this[string name]
    {
        get
        {
            // The parameter is upper-cased once, before the loop, and then reused for every
            // comparison.
            name = name.ToUpper();
            for (int i = 0; i < base.InnerList.Count; i++)
            {
                TableStyle style = (TableStyle)base.InnerList[i];
                // Each stored name is upper-cased afresh on every comparison, because the list
                // keeps names in their original case.
                if (style.ldm().ToUpper() == name)
                {
                    return style;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Maps each of the 60 values TableStyleLight1–21, TableStyleMedium1–28 and TableStyleDark1–11
    /// to one BorderLayoutFactory builder called with owner, and returns the builder's result. This
    /// method does not add that result to the list. For example, the constructor's default
    /// TableStyleMedium9 leads to CreateBoldTableStyle.
    /// </summary>
    public TableStyle CreateByKind(MellaRio.TableBuiltInStyles kind)
    {
        switch (kind)
        {
            // Each case pairs one enum value with one builder, so changing a pairing changes the
            // style returned for that kind; the order of the cases does not matter.
            case MellaRio.TableBuiltInStyles.TableStyleLight1:
                return BorderLayoutFactory.BuildBorderSampleColor0(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight2:
                return BorderLayoutFactory.BuildBorderSampleColor16(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight3:
                return BorderLayoutFactory.BuildBorderSampleColor18(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight4:
                return BorderLayoutFactory.BuildBorderSampleColor1(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight5:
                return BorderLayoutFactory.BuildBorderSampleColor4(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight6:
                return BorderLayoutFactory.BuildBorderSampleColor7(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight7:
                return BorderLayoutFactory.BuildBorderSampleColor10(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight8:
                return BorderLayoutFactory.BuildBorderSampleColor15(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight9:
                return BorderLayoutFactory.BuildBorderSampleColor6(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight10:
                return BorderLayoutFactory.BuildLargeBorderLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight11:
                return BorderLayoutFactory.BuildMediumBorderLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight12:
                return BorderLayoutFactory.BuildWideBorderLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight13:
                return BorderLayoutFactory.BuildTallBorderLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight14:
                return BorderLayoutFactory.BuildXLBorderLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight15:
                return BorderLayoutFactory.BuildCompactLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight16:
                return BorderLayoutFactory.BuildSmallLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight17:
                return BorderLayoutFactory.BuildMiniLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight18:
                return BorderLayoutFactory.BuildAccentRowsLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight19:
                return BorderLayoutFactory.BuildSecondaryRowsLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight20:
                return BorderLayoutFactory.BuildTertiaryRowsLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleLight21:
                return BorderLayoutFactory.BuildQuaternaryRowsLayout(this.owner);

            // The Medium cases run from TableStyleMedium1 to TableStyleMedium28 with no gaps.
            case MellaRio.TableBuiltInStyles.TableStyleMedium1:
                return BorderLayoutFactory.BuildCompactLayout2(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium2:
                return BorderLayoutFactory.BuildHeaderedLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium3:
                return BorderLayoutFactory.BuildSummaryLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium4:
                return BorderLayoutFactory.BuildTotalsLayout(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium5:
                return BorderLayoutFactory.CreateDefaultTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium6:
                return BorderLayoutFactory.CreateLightTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium7:
                return BorderLayoutFactory.CreateDarkTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium8:
                return BorderLayoutFactory.CreateMutedTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium9:
                return BorderLayoutFactory.CreateBoldTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium10:
                return BorderLayoutFactory.CreateAccentTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium11:
                return BorderLayoutFactory.CreateBlueTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium12:
                return BorderLayoutFactory.CreateGreenTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium13:
                return BorderLayoutFactory.CreateStyleSetLevel1(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium14:
                return BorderLayoutFactory.CreateStyleSetLevel2(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium15:
                return BorderLayoutFactory.CreateStyleSetLevel3(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium16:
                return BorderLayoutFactory.CreateStyleSetLevel4(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium17:
                return BorderLayoutFactory.CreateStyleSetLevel5(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium18:
                return BorderLayoutFactory.CreateStyleSetLevel6(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium19:
                return BorderLayoutFactory.CreateStyleSetLevel7(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium20:
                return BorderLayoutFactory.CreateStyleSetLevel8(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium21:
                return BorderLayoutFactory.BuildLightShadeTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium22:
                return BorderLayoutFactory.BuildDarkShadeTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium23:
                return BorderLayoutFactory.BuildTint60TableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium24:
                return BorderLayoutFactory.BuildTint60AlternateTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium25:
                return BorderLayoutFactory.BuildTint80TableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium26:
                return BorderLayoutFactory.BuildTint80AlternateTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium27:
                return BorderLayoutFactory.BuildPrimaryTableStyle(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleMedium28:
                return BorderLayoutFactory.BuildSecondaryTableStyle(this.owner);

            // Only TableStyleDark1 through TableStyleDark11 have cases; any higher Dark value
            // would fall through to null.
            case MellaRio.TableBuiltInStyles.TableStyleDark1:
                return BorderLayoutFactory.CreatePositiveTintStyles(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark2:
                return BorderLayoutFactory.CreateNegativeTintStyles(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark3:
                return BorderLayoutFactory.CreateAccentFiveNegativeStyles(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark4:
                return BorderLayoutFactory.CreateAccentSixStyles(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark5:
                return BorderLayoutFactory.CreateAccentSevenStyles(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark6:
                return BorderLayoutFactory.CreateAccentEightStyles(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark7:
                return BorderLayoutFactory.CreateAccentNineStyles(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark8:
                return BorderLayoutFactory.CreateBaseStyles(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark9:
                return BorderLayoutFactory.nkb(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark10:
                return BorderLayoutFactory.nkc(this.owner);

            case MellaRio.TableBuiltInStyles.TableStyleDark11:
                return BorderLayoutFactory.nkd(this.owner);
        }
        // Reached by any value without a case, including None and Custom, so callers get null
        // rather than an exception and must check for it.
        return null;
    }

    /// <summary>
    /// Follows the same pattern for PivotBuiltInStyles, with 85 cases (Light1–28, Medium1–28,
    /// Dark1–28 and PivotStyleDefault). Each case calls one TableStyleFactory builder with owner.
    /// Unlike CreateByKind, this method is internal.
    /// </summary>
    internal TableStyle CreateByCode(MellaRio.PivotBuiltInStyles kind)
    {
        switch (kind)
        {
            // The Light cases cover PivotStyleLight1 through PivotStyleLight28 with no gaps.
            case MellaRio.PivotBuiltInStyles.PivotStyleLight1:
                return TableStyleFactory.CreateHeaderRowStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight2:
                return TableStyleFactory.CreateElevenFormatTableStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight3:
                return TableStyleFactory.CreateTableStyleVariant2(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight4:
                return TableStyleFactory.BuildSummarySheet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight5:
                return TableStyleFactory.CreateStyleSetV1(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight6:
                return TableStyleFactory.CreateStyleSetV2(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight7:
                return TableStyleFactory.CreateStyleSetV3(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight8:
                return TableStyleFactory.CreateStyleSetV4(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight9:
                return TableStyleFactory.BuildDefaultBorderRows(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight10:
                return TableStyleFactory.BuildAlternateBorderRows(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight11:
                return TableStyleFactory.CreateTheme2Style(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight12:
                return TableStyleFactory.CreateTheme5Style(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight13:
                return TableStyleFactory.CreateTheme19Style(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight14:
                return TableStyleFactory.CreateTheme18Style(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight15:
                return TableStyleFactory.CreateStyleSet14(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight16:
                return TableStyleFactory.CreateStyleSet10(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight17:
                return TableStyleFactory.CreateStyleSet2Accent(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight18:
                return TableStyleFactory.CreateStyleSet2Alternate(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight19:
                return TableStyleFactory.CreateStyleSet16(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight20:
                return TableStyleFactory.CreateTableStyleVariant1(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight21:
                return TableStyleFactory.CreateTableStyleVariant3(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight22:
                return TableStyleFactory.CreateTableStyleVariant4(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight23:
                return TableStyleFactory.CreateTableStyleVariant5(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight24:
                return TableStyleFactory.CreateTableStyleVariant6(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight25:
                return TableStyleFactory.BuildStandardSheet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight26:
                return TableStyleFactory.BuildStandardSheetWidth6(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight27:
                return TableStyleFactory.BuildStandardSheetWidth7(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleLight28:
                return TableStyleFactory.BuildStandardSheetWidth8(this.owner);

            // The Medium cases cover PivotStyleMedium1 through PivotStyleMedium28.
            case MellaRio.PivotBuiltInStyles.PivotStyleMedium1:
                return TableStyleFactory.BuildPlainSheet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium2:
                return TableStyleFactory.BuildCompactBorderRows(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium3:
                return TableStyleFactory.BuildSecondThemeStyles(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium4:
                return TableStyleFactory.BuildBaseStyleSheet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium5:
                return TableStyleFactory.BuildAccentStyleSheetOne(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium6:
                return TableStyleFactory.BuildAccentStyleSheetTwo(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium7:
                return TableStyleFactory.BuildAccentStyleSheetThree(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium8:
                return TableStyleFactory.CreateHeaderStyles(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium9:
                return TableStyleFactory.CreateBandedStyles(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium10:
                return TableStyleFactory.CreateAccentStyles(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium11:
                return TableStyleFactory.BuildOutlineBorderRows(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium12:
                return TableStyleFactory.CreateDefaultPalette(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium13:
                return TableStyleFactory.CreateAlternatePalette(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium14:
                return TableStyleFactory.CreateCompactPalette(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium15:
                return TableStyleFactory.CreateWidePalette(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium16:
                return TableStyleFactory.CreateFirstStyleSet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium17:
                return TableStyleFactory.CreateSecondStyleSet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium18:
                return TableStyleFactory.CreateThirdStyleSet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium19:
                return TableStyleFactory.CreateFourthStyleSet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium20:
                return TableStyleFactory.BuildFirstThemeStyles(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium21:
                return TableStyleFactory.BuildThirdThemeStyles(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium22:
                return TableStyleFactory.BuildFourthThemeStyles(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium23:
                return TableStyleFactory.CreateLineChartTemplate(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium24:
                return TableStyleFactory.CreateAreaChartTemplate(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium25:
                return TableStyleFactory.CreateFirstStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium26:
                return TableStyleFactory.CreateSecondStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium27:
                return TableStyleFactory.CreateThirdStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleMedium28:
                return TableStyleFactory.CreateFourthStyle(this.owner);

            // The Dark cases cover PivotStyleDark1 through PivotStyleDark28, more than the eleven
            // Dark values CreateByKind handles.
            case MellaRio.PivotBuiltInStyles.PivotStyleDark1:
                return TableStyleFactory.CreateFifthStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark2:
                return TableStyleFactory.CreateBandedRowStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark3:
                return TableStyleFactory.BuildChartTemplate9(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark4:
                return TableStyleFactory.BuildSecondaryStyleSet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark5:
                return TableStyleFactory.BuildTertiaryStyleSet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark6:
                return TableStyleFactory.BuildQuaternaryStyleSet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark7:
                return TableStyleFactory.BuildQuinaryStyleSet(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark8:
                return TableStyleFactory.CreateTenFormatTableStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark9:
                return TableStyleFactory.CreateThirteenFormatTableStyleA(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark10:
                return TableStyleFactory.CreateThirteenFormatTableStyleB(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark11:
                return TableStyleFactory.CreateTotalRowStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark12:
                return TableStyleFactory.CreateAlternateTotalRowStyle(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark13:
                return TableStyleFactory.CreateStyleFromPalette15(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark14:
                return TableStyleFactory.CreateStyleFromPalette3(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark15:
                return TableStyleFactory.CreateStyleFromPalette14(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark16:
                return TableStyleFactory.CreateStyleFromPalette19(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark17:
                return TableStyleFactory.BuildChartTemplate6(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark18:
                return TableStyleFactory.BuildChartTemplate8(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark19:
                return TableStyleFactory.BuildChartTemplate16(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark20:
                return TableStyleFactory.BuildChartTemplate0(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark21:
                return TableStyleFactory.BuildChartTemplate1(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark22:
                return TableStyleFactory.CreateLayoutPresetOne(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark23:
                return TableStyleFactory.CreateLayoutPresetTwo(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark24:
                return TableStyleFactory.CreateLayoutPresetThree(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark25:
                return TableStyleFactory.CreateLayoutPresetFour(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark26:
                return TableStyleFactory.CreateLayoutPresetFive(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark27:
                return TableStyleFactory.CreateLayoutPresetSix(this.owner);

            case MellaRio.PivotBuiltInStyles.PivotStyleDark28:
                return TableStyleFactory.CreateLayoutPresetSeven(this.owner);

            // PivotStyleDefault has its own case calling BuildPrimaryStyleSet, and it is not used
            // as a fallback for unlisted values.
            case MellaRio.PivotBuiltInStyles.PivotStyleDefault:
                return TableStyleFactory.BuildPrimaryStyleSet(this.owner);
        }
        // Unlisted pivot values yield null, as in CreateByKind.
        return null;
    }
}
