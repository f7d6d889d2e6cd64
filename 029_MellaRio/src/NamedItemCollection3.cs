using System;
using System.Collections;

internal class NamedItemCollection3 : CollectionBase
{
    private Workbook2 owner;
    private object content;
    private string displayName;

    internal NamedItemCollection3(Workbook2 owner)
    {
        this.content = CellKind7.TableStyleMedium9;
        this.displayName = "";
        this.owner = owner;
    }

    internal string Content
    {
        get
        {
            object content = this.content;
            if (content == null)
            {
                return null;
            }
            if (content is string)
            {
                return (string)content;
            }
            return ValueConverter3.zup((CellKind7)content);
        }
        set
        {
            CellKind7 kind = ValueConverter3.zup(value);
            if (kind == CellKind7.Custom || kind == CellKind7.None)
            {
                this.content = value;
            }
            else
            {
                this.content = kind;
            }
        }
    }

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

    public int AddEntry(string name)
    {
        TableStyle style = new TableStyle(this, name);
        style.ldl(false);
        base.InnerList.Add(style);
        return (this.Count - 1);
    }

    public int AddEntryFlagged(string name)
    {
        TableStyle style = new TableStyle(this, name);
        style.ldk(false);
        base.InnerList.Add(style);
        return (this.Count - 1);
    }

    internal int AddEntryRaw(string name)
    {
        TableStyle style = new TableStyle(this, name);
        base.InnerList.Add(style);
        return (this.Count - 1);
    }

    public TableStyle this[int index]
    {
        get
        {
            return (TableStyle)base.InnerList[index];
        }
    }

    public TableStyle this[string name]
    {
        get
        {
            name = name.ToUpper();
            for (int i = 0; i < base.InnerList.Count; i++)
            {
                TableStyle style = (TableStyle)base.InnerList[i];
                if (style.ldm().ToUpper() == name)
                {
                    return style;
                }
            }
            return null;
        }
    }

    public TableStyle CreateByKind(CellKind7 kind)
    {
        switch (kind)
        {
            case CellKind7.TableStyleLight1:
                return BorderLayoutFactory.BuildBorderSampleColor0(this.owner);

            case CellKind7.TableStyleLight2:
                return BorderLayoutFactory.BuildBorderSampleColor16(this.owner);

            case CellKind7.TableStyleLight3:
                return BorderLayoutFactory.BuildBorderSampleColor18(this.owner);

            case CellKind7.TableStyleLight4:
                return BorderLayoutFactory.BuildBorderSampleColor1(this.owner);

            case CellKind7.TableStyleLight5:
                return BorderLayoutFactory.BuildBorderSampleColor4(this.owner);

            case CellKind7.TableStyleLight6:
                return BorderLayoutFactory.BuildBorderSampleColor7(this.owner);

            case CellKind7.TableStyleLight7:
                return BorderLayoutFactory.BuildBorderSampleColor10(this.owner);

            case CellKind7.TableStyleLight8:
                return BorderLayoutFactory.BuildBorderSampleColor15(this.owner);

            case CellKind7.TableStyleLight9:
                return BorderLayoutFactory.BuildBorderSampleColor6(this.owner);

            case CellKind7.TableStyleLight10:
                return BorderLayoutFactory.BuildLargeBorderLayout(this.owner);

            case CellKind7.TableStyleLight11:
                return BorderLayoutFactory.BuildMediumBorderLayout(this.owner);

            case CellKind7.TableStyleLight12:
                return BorderLayoutFactory.BuildWideBorderLayout(this.owner);

            case CellKind7.TableStyleLight13:
                return BorderLayoutFactory.BuildTallBorderLayout(this.owner);

            case CellKind7.TableStyleLight14:
                return BorderLayoutFactory.BuildXLBorderLayout(this.owner);

            case CellKind7.TableStyleLight15:
                return BorderLayoutFactory.BuildCompactLayout(this.owner);

            case CellKind7.TableStyleLight16:
                return BorderLayoutFactory.BuildSmallLayout(this.owner);

            case CellKind7.TableStyleLight17:
                return BorderLayoutFactory.BuildMiniLayout(this.owner);

            case CellKind7.TableStyleLight18:
                return BorderLayoutFactory.BuildAccentRowsLayout(this.owner);

            case CellKind7.TableStyleLight19:
                return BorderLayoutFactory.BuildSecondaryRowsLayout(this.owner);

            case CellKind7.TableStyleLight20:
                return BorderLayoutFactory.BuildTertiaryRowsLayout(this.owner);

            case CellKind7.TableStyleLight21:
                return BorderLayoutFactory.BuildQuaternaryRowsLayout(this.owner);

            case CellKind7.TableStyleMedium1:
                return BorderLayoutFactory.BuildCompactLayout2(this.owner);

            case CellKind7.TableStyleMedium2:
                return BorderLayoutFactory.BuildHeaderedLayout(this.owner);

            case CellKind7.TableStyleMedium3:
                return BorderLayoutFactory.BuildSummaryLayout(this.owner);

            case CellKind7.TableStyleMedium4:
                return BorderLayoutFactory.BuildTotalsLayout(this.owner);

            case CellKind7.TableStyleMedium5:
                return BorderLayoutFactory.CreateDefaultTableStyle(this.owner);

            case CellKind7.TableStyleMedium6:
                return BorderLayoutFactory.CreateLightTableStyle(this.owner);

            case CellKind7.TableStyleMedium7:
                return BorderLayoutFactory.CreateDarkTableStyle(this.owner);

            case CellKind7.TableStyleMedium8:
                return BorderLayoutFactory.CreateMutedTableStyle(this.owner);

            case CellKind7.TableStyleMedium9:
                return BorderLayoutFactory.CreateBoldTableStyle(this.owner);

            case CellKind7.TableStyleMedium10:
                return BorderLayoutFactory.CreateAccentTableStyle(this.owner);

            case CellKind7.TableStyleMedium11:
                return BorderLayoutFactory.CreateBlueTableStyle(this.owner);

            case CellKind7.TableStyleMedium12:
                return BorderLayoutFactory.CreateGreenTableStyle(this.owner);

            case CellKind7.TableStyleMedium13:
                return BorderLayoutFactory.CreateStyleSetLevel1(this.owner);

            case CellKind7.TableStyleMedium14:
                return BorderLayoutFactory.CreateStyleSetLevel2(this.owner);

            case CellKind7.TableStyleMedium15:
                return BorderLayoutFactory.CreateStyleSetLevel3(this.owner);

            case CellKind7.TableStyleMedium16:
                return BorderLayoutFactory.CreateStyleSetLevel4(this.owner);

            case CellKind7.TableStyleMedium17:
                return BorderLayoutFactory.CreateStyleSetLevel5(this.owner);

            case CellKind7.TableStyleMedium18:
                return BorderLayoutFactory.CreateStyleSetLevel6(this.owner);

            case CellKind7.TableStyleMedium19:
                return BorderLayoutFactory.CreateStyleSetLevel7(this.owner);

            case CellKind7.TableStyleMedium20:
                return BorderLayoutFactory.CreateStyleSetLevel8(this.owner);

            case CellKind7.TableStyleMedium21:
                return BorderLayoutFactory.BuildLightShadeTableStyle(this.owner);

            case CellKind7.TableStyleMedium22:
                return BorderLayoutFactory.BuildDarkShadeTableStyle(this.owner);

            case CellKind7.TableStyleMedium23:
                return BorderLayoutFactory.BuildTint60TableStyle(this.owner);

            case CellKind7.TableStyleMedium24:
                return BorderLayoutFactory.BuildTint60AlternateTableStyle(this.owner);

            case CellKind7.TableStyleMedium25:
                return BorderLayoutFactory.BuildTint80TableStyle(this.owner);

            case CellKind7.TableStyleMedium26:
                return BorderLayoutFactory.BuildTint80AlternateTableStyle(this.owner);

            case CellKind7.TableStyleMedium27:
                return BorderLayoutFactory.BuildPrimaryTableStyle(this.owner);

            case CellKind7.TableStyleMedium28:
                return BorderLayoutFactory.BuildSecondaryTableStyle(this.owner);

            case CellKind7.TableStyleDark1:
                return BorderLayoutFactory.CreatePositiveTintStyles(this.owner);

            case CellKind7.TableStyleDark2:
                return BorderLayoutFactory.CreateNegativeTintStyles(this.owner);

            case CellKind7.TableStyleDark3:
                return BorderLayoutFactory.CreateAccentFiveNegativeStyles(this.owner);

            case CellKind7.TableStyleDark4:
                return BorderLayoutFactory.CreateAccentSixStyles(this.owner);

            case CellKind7.TableStyleDark5:
                return BorderLayoutFactory.CreateAccentSevenStyles(this.owner);

            case CellKind7.TableStyleDark6:
                return BorderLayoutFactory.CreateAccentEightStyles(this.owner);

            case CellKind7.TableStyleDark7:
                return BorderLayoutFactory.CreateAccentNineStyles(this.owner);

            case CellKind7.TableStyleDark8:
                return BorderLayoutFactory.CreateBaseStyles(this.owner);

            case CellKind7.TableStyleDark9:
                return BorderLayoutFactory.nkb(this.owner);

            case CellKind7.TableStyleDark10:
                return BorderLayoutFactory.nkc(this.owner);

            case CellKind7.TableStyleDark11:
                return BorderLayoutFactory.nkd(this.owner);
        }
        return null;
    }

    internal TableStyle CreateByCode(ObjectKind kind)
    {
        switch (kind)
        {
            case ObjectKind.PivotStyleLight1:
                return TableStyleFactory.CreateHeaderRowStyle(this.owner);

            case ObjectKind.PivotStyleLight2:
                return TableStyleFactory.CreateElevenFormatTableStyle(this.owner);

            case ObjectKind.PivotStyleLight3:
                return TableStyleFactory.CreateTableStyleVariant2(this.owner);

            case ObjectKind.PivotStyleLight4:
                return TableStyleFactory.BuildSummarySheet(this.owner);

            case ObjectKind.PivotStyleLight5:
                return TableStyleFactory.CreateStyleSetV1(this.owner);

            case ObjectKind.PivotStyleLight6:
                return TableStyleFactory.CreateStyleSetV2(this.owner);

            case ObjectKind.PivotStyleLight7:
                return TableStyleFactory.CreateStyleSetV3(this.owner);

            case ObjectKind.PivotStyleLight8:
                return TableStyleFactory.CreateStyleSetV4(this.owner);

            case ObjectKind.PivotStyleLight9:
                return TableStyleFactory.BuildDefaultBorderRows(this.owner);

            case ObjectKind.PivotStyleLight10:
                return TableStyleFactory.BuildAlternateBorderRows(this.owner);

            case ObjectKind.PivotStyleLight11:
                return TableStyleFactory.CreateTheme2Style(this.owner);

            case ObjectKind.PivotStyleLight12:
                return TableStyleFactory.CreateTheme5Style(this.owner);

            case ObjectKind.PivotStyleLight13:
                return TableStyleFactory.CreateTheme19Style(this.owner);

            case ObjectKind.PivotStyleLight14:
                return TableStyleFactory.CreateTheme18Style(this.owner);

            case ObjectKind.PivotStyleLight15:
                return TableStyleFactory.CreateStyleSet14(this.owner);

            case ObjectKind.PivotStyleLight16:
                return TableStyleFactory.CreateStyleSet10(this.owner);

            case ObjectKind.PivotStyleLight17:
                return TableStyleFactory.CreateStyleSet2Accent(this.owner);

            case ObjectKind.PivotStyleLight18:
                return TableStyleFactory.CreateStyleSet2Alternate(this.owner);

            case ObjectKind.PivotStyleLight19:
                return TableStyleFactory.CreateStyleSet16(this.owner);

            case ObjectKind.PivotStyleLight20:
                return TableStyleFactory.CreateTableStyleVariant1(this.owner);

            case ObjectKind.PivotStyleLight21:
                return TableStyleFactory.CreateTableStyleVariant3(this.owner);

            case ObjectKind.PivotStyleLight22:
                return TableStyleFactory.CreateTableStyleVariant4(this.owner);

            case ObjectKind.PivotStyleLight23:
                return TableStyleFactory.CreateTableStyleVariant5(this.owner);

            case ObjectKind.PivotStyleLight24:
                return TableStyleFactory.CreateTableStyleVariant6(this.owner);

            case ObjectKind.PivotStyleLight25:
                return TableStyleFactory.BuildStandardSheet(this.owner);

            case ObjectKind.PivotStyleLight26:
                return TableStyleFactory.BuildStandardSheetWidth6(this.owner);

            case ObjectKind.PivotStyleLight27:
                return TableStyleFactory.BuildStandardSheetWidth7(this.owner);

            case ObjectKind.PivotStyleLight28:
                return TableStyleFactory.BuildStandardSheetWidth8(this.owner);

            case ObjectKind.PivotStyleMedium1:
                return TableStyleFactory.BuildPlainSheet(this.owner);

            case ObjectKind.PivotStyleMedium2:
                return TableStyleFactory.BuildCompactBorderRows(this.owner);

            case ObjectKind.PivotStyleMedium3:
                return TableStyleFactory.BuildSecondThemeStyles(this.owner);

            case ObjectKind.PivotStyleMedium4:
                return TableStyleFactory.BuildBaseStyleSheet(this.owner);

            case ObjectKind.PivotStyleMedium5:
                return TableStyleFactory.BuildAccentStyleSheetOne(this.owner);

            case ObjectKind.PivotStyleMedium6:
                return TableStyleFactory.BuildAccentStyleSheetTwo(this.owner);

            case ObjectKind.PivotStyleMedium7:
                return TableStyleFactory.BuildAccentStyleSheetThree(this.owner);

            case ObjectKind.PivotStyleMedium8:
                return TableStyleFactory.CreateHeaderStyles(this.owner);

            case ObjectKind.PivotStyleMedium9:
                return TableStyleFactory.CreateBandedStyles(this.owner);

            case ObjectKind.PivotStyleMedium10:
                return TableStyleFactory.CreateAccentStyles(this.owner);

            case ObjectKind.PivotStyleMedium11:
                return TableStyleFactory.BuildOutlineBorderRows(this.owner);

            case ObjectKind.PivotStyleMedium12:
                return TableStyleFactory.CreateDefaultPalette(this.owner);

            case ObjectKind.PivotStyleMedium13:
                return TableStyleFactory.CreateAlternatePalette(this.owner);

            case ObjectKind.PivotStyleMedium14:
                return TableStyleFactory.CreateCompactPalette(this.owner);

            case ObjectKind.PivotStyleMedium15:
                return TableStyleFactory.CreateWidePalette(this.owner);

            case ObjectKind.PivotStyleMedium16:
                return TableStyleFactory.CreateFirstStyleSet(this.owner);

            case ObjectKind.PivotStyleMedium17:
                return TableStyleFactory.CreateSecondStyleSet(this.owner);

            case ObjectKind.PivotStyleMedium18:
                return TableStyleFactory.CreateThirdStyleSet(this.owner);

            case ObjectKind.PivotStyleMedium19:
                return TableStyleFactory.CreateFourthStyleSet(this.owner);

            case ObjectKind.PivotStyleMedium20:
                return TableStyleFactory.BuildFirstThemeStyles(this.owner);

            case ObjectKind.PivotStyleMedium21:
                return TableStyleFactory.BuildThirdThemeStyles(this.owner);

            case ObjectKind.PivotStyleMedium22:
                return TableStyleFactory.BuildFourthThemeStyles(this.owner);

            case ObjectKind.PivotStyleMedium23:
                return TableStyleFactory.atna(this.owner);

            case ObjectKind.PivotStyleMedium24:
                return TableStyleFactory.atnb(this.owner);

            case ObjectKind.PivotStyleMedium25:
                return TableStyleFactory.atnc(this.owner);

            case ObjectKind.PivotStyleMedium26:
                return TableStyleFactory.atnd(this.owner);

            case ObjectKind.PivotStyleMedium27:
                return TableStyleFactory.atne(this.owner);

            case ObjectKind.PivotStyleMedium28:
                return TableStyleFactory.atnf(this.owner);

            case ObjectKind.PivotStyleDark1:
                return TableStyleFactory.atng(this.owner);

            case ObjectKind.PivotStyleDark2:
                return TableStyleFactory.CreateBandedRowStyle(this.owner);

            case ObjectKind.PivotStyleDark3:
                return TableStyleFactory.atkt(this.owner);

            case ObjectKind.PivotStyleDark4:
                return TableStyleFactory.BuildSecondaryStyleSet(this.owner);

            case ObjectKind.PivotStyleDark5:
                return TableStyleFactory.BuildTertiaryStyleSet(this.owner);

            case ObjectKind.PivotStyleDark6:
                return TableStyleFactory.BuildQuaternaryStyleSet(this.owner);

            case ObjectKind.PivotStyleDark7:
                return TableStyleFactory.BuildQuinaryStyleSet(this.owner);

            case ObjectKind.PivotStyleDark8:
                return TableStyleFactory.CreateTenFormatTableStyle(this.owner);

            case ObjectKind.PivotStyleDark9:
                return TableStyleFactory.CreateThirteenFormatTableStyleA(this.owner);

            case ObjectKind.PivotStyleDark10:
                return TableStyleFactory.CreateThirteenFormatTableStyleB(this.owner);

            case ObjectKind.PivotStyleDark11:
                return TableStyleFactory.CreateTotalRowStyle(this.owner);

            case ObjectKind.PivotStyleDark12:
                return TableStyleFactory.CreateAlternateTotalRowStyle(this.owner);

            case ObjectKind.PivotStyleDark13:
                return TableStyleFactory.CreateStyleFromPalette15(this.owner);

            case ObjectKind.PivotStyleDark14:
                return TableStyleFactory.CreateStyleFromPalette3(this.owner);

            case ObjectKind.PivotStyleDark15:
                return TableStyleFactory.CreateStyleFromPalette14(this.owner);

            case ObjectKind.PivotStyleDark16:
                return TableStyleFactory.CreateStyleFromPalette19(this.owner);

            case ObjectKind.PivotStyleDark17:
                return TableStyleFactory.atkp(this.owner);

            case ObjectKind.PivotStyleDark18:
                return TableStyleFactory.atkq(this.owner);

            case ObjectKind.PivotStyleDark19:
                return TableStyleFactory.atkr(this.owner);

            case ObjectKind.PivotStyleDark20:
                return TableStyleFactory.atks(this.owner);

            case ObjectKind.PivotStyleDark21:
                return TableStyleFactory.atku(this.owner);

            case ObjectKind.PivotStyleDark22:
                return TableStyleFactory.atkv(this.owner);

            case ObjectKind.PivotStyleDark23:
                return TableStyleFactory.atkw(this.owner);

            case ObjectKind.PivotStyleDark24:
                return TableStyleFactory.atkx(this.owner);

            case ObjectKind.PivotStyleDark25:
                return TableStyleFactory.atky(this.owner);

            case ObjectKind.PivotStyleDark26:
                return TableStyleFactory.atkz(this.owner);

            case ObjectKind.PivotStyleDark27:
                return TableStyleFactory.atla(this.owner);

            case ObjectKind.PivotStyleDark28:
                return TableStyleFactory.atlb(this.owner);

            case ObjectKind.PivotStyleDefault:
                return TableStyleFactory.BuildPrimaryStyleSet(this.owner);
        }
        return null;
    }
}
