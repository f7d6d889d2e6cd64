using System.Collections;
using Spire.CompoundFile.Doc;
using WelriTec.Fields.Shape;

internal partial class EmptyMarker
{
    private static readonly Hashtable fontPitchByName;

    private static readonly Hashtable fontPitchNames;

    private static readonly Hashtable relativeHeightByName;

    private static readonly Hashtable relativeHeightNames;

    private static readonly Hashtable relativeWidthByName;

    private static readonly Hashtable relativeWidthNames;

    private static readonly Hashtable relativeVerticalPositionByName;

    private static readonly Hashtable relativeVerticalPositionNames;

    private static readonly Hashtable relativeHorizontalPositionByName;

    private static readonly Hashtable relativeHorizontalPositionNames;

    private static readonly Hashtable horizontalPositionByName;

    private static readonly Hashtable horizontalAlignmentNames;

    private static readonly Hashtable verticalPositionByName;

    private static readonly Hashtable verticalAlignmentNames;

    private static readonly Hashtable styleIdentifierByName;

    private static readonly Hashtable styleIdentifierNames;

    private static readonly Hashtable styleNameResolutions;

    private static readonly Hashtable styleAliasResolutions;

    private static readonly Hashtable screenSizeByName;

    private static readonly Hashtable screenSizeNames;

#if WELRITEC_EMPTYMARKER_FRAMESET_UNUSED // the frameset border and frame layout names: called by nothing built; their enums are declared nowhere (only the out spr_.28 and FrameBinaryCodec name them)
    internal static FramesetBorderType ParseFramesetBorderType(string A_0)
    {
        if (A_0 == ClipboardData.b("SBEAMA", 1))
            return FramesetBorderType.Simple;
        if (A_0 == ClipboardData.b("SWMOI_CdkmabW", 1))
            return FramesetBorderType.None;
        return FramesetBorderType.Raised;
    }

    internal static string FramesetBorderTypeName(FramesetBorderType A_0)
    {
        switch (A_0)
        {
            case FramesetBorderType.Simple:
                return ClipboardData.b("SBEAMA", 6);
            case FramesetBorderType.None:
                return ClipboardData.b("SWMOI_CdkmabW", 6);
            default:
                return "";
        }
    }

    internal static FrameLayoutType ParseFrameLayoutType(string A_0)
    {
        if (A_0 == ClipboardData.b("SQDG_IlJf_", 18))
            return FrameLayoutType.Horizontal;
        if (A_0 == ClipboardData.b("OKVPQO_UY", 18))
            return FrameLayoutType.Vertical;
        return FrameLayoutType.None;
    }

    internal static string FrameLayoutTypeName(FrameLayoutType A_0)
    {
        switch (A_0)
        {
            case FrameLayoutType.Horizontal:
                return ClipboardData.b("SQDG_IlJf_", 8);
            case FrameLayoutType.Vertical:
                return ClipboardData.b("OKVPQO_UY", 8);
            default:
                return "";
        }
    }
#endif

    internal static TableStyleOverrideType ParseTableStyleOverrideType(string A_0)
    {
        if (A_0 == ClipboardData.b("GIFAJU", 17))
            return TableStyleOverrideType.SECell;
        if (A_0 == ClipboardData.b("MBVPQWOSC_UY", 17))
            return TableStyleOverrideType.Band1Horz;
        if (A_0 == ClipboardData.b("~JGMV_BMSCKVM_UY", 17))
            return TableStyleOverrideType.Band1Vert;
        if (A_0 == ClipboardData.b("YRIXVC_CQ_BMSCKVM_UY", 17))
            return TableStyleOverrideType.Band2Horz;
        if (A_0 == ClipboardData.b("I|us{_BM_UT{_BMSCKVM", 17))
            return TableStyleOverrideType.Band2Vert;
        if (A_0 == ClipboardData.b("}saovc_BN", 17))
            return TableStyleOverrideType.FirstCol;
        if (A_0 == ClipboardData.b("YMQKSKIN", 17))
            return TableStyleOverrideType.FirstRow;
        if (A_0 == ClipboardData.b("EBJ_AIN", 17))
            return TableStyleOverrideType.LastCol;
        if (A_0 == ClipboardData.b("GIJSDC_AIN", 17))
            return TableStyleOverrideType.LastRow;
        if (A_0 == ClipboardData.b("GIFAJM_SG_", 17))
            return TableStyleOverrideType.SWCell;
        if (A_0 == ClipboardData.b("XBLCPIN", 17))
            return TableStyleOverrideType.NECell;
        if (A_0 == ClipboardData.b("AMEW~IN", 17))
            return TableStyleOverrideType.NWCell;
        if (A_0 == ClipboardData.b("TPR}CN", 17))
            return TableStyleOverrideType.WholeTable;
        return TableStyleOverrideType.None;
    }

    internal static string TableStyleOverrideTypeName(TableStyleOverrideType A_0)
    {
        switch (A_0)
        {
            case TableStyleOverrideType.SECell:
                return ClipboardData.b("GIFAJU", 8);
            case TableStyleOverrideType.Band1Horz:
                return ClipboardData.b("MBVPQWOSC_UY", 8);
            case TableStyleOverrideType.Band1Vert:
                return ClipboardData.b("~JGMV_BMSCKVM_UY", 8);
            case TableStyleOverrideType.Band2Horz:
                return ClipboardData.b("YRIXVC_CQ_BMSCKVM_UY", 8);
            case TableStyleOverrideType.Band2Vert:
                return ClipboardData.b("I|us{_BM_UT{_BMSCKVM", 8);
            case TableStyleOverrideType.FirstCol:
                return ClipboardData.b("}saovc_BN", 8);
            case TableStyleOverrideType.FirstRow:
                return ClipboardData.b("YMQKSKIN", 8);
            case TableStyleOverrideType.LastCol:
                return ClipboardData.b("EBJ_AIN", 8);
            case TableStyleOverrideType.LastRow:
                return ClipboardData.b("GIJSDC_AIN", 8);
            case TableStyleOverrideType.SWCell:
                return ClipboardData.b("GIFAJM_SG_", 8);
            case TableStyleOverrideType.NECell:
                return ClipboardData.b("XBLCPIN", 8);
            case TableStyleOverrideType.NWCell:
                return ClipboardData.b("AMEW~IN", 8);
            case TableStyleOverrideType.WholeTable:
                return ClipboardData.b("TPR}CN", 8);
            default:
                return "";
        }
    }

    internal static WelriTec.Documents.FontPitch ParseFontPitch(string A_0) => (WelriTec.Documents.FontPitch)DictionaryHelpers.__n5feceb66ffc86f38d952786c(fontPitchByName, A_0, WelriTec.Documents.FontPitch.Default);

    internal static string FontPitchName(WelriTec.Documents.FontPitch A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(fontPitchNames, A_0, "");

    internal static RelativeHeight ParseRelativeHeight(string A_0) => (RelativeHeight)DictionaryHelpers.__n5feceb66ffc86f38d952786c(relativeHeightByName, A_0, RelativeHeight.Page);

    internal static string RelativeHeightName(RelativeHeight A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(relativeHeightNames, A_0, "");

    internal static RelativeWidth ParseRelativeWidth(string A_0) => (RelativeWidth)DictionaryHelpers.__n5feceb66ffc86f38d952786c(relativeWidthByName, A_0, RelativeWidth.Page);

    internal static string RelativeWidthName(RelativeWidth A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(relativeWidthNames, A_0, "");

    internal static RelativeVerticalPosition ParseRelativeVerticalPosition(string A_0) => (RelativeVerticalPosition)DictionaryHelpers.__n5feceb66ffc86f38d952786c(relativeVerticalPositionByName, A_0, RelativeVerticalPosition.Margin);

    internal static RelativeVerticalPosition ParseRelativeVerticalPositionWithDefault(string A_0, RelativeVerticalPosition A_1) => (RelativeVerticalPosition)DictionaryHelpers.__n5feceb66ffc86f38d952786c(relativeVerticalPositionByName, A_0, A_1);

    internal static string RelativeVerticalPositionName(RelativeVerticalPosition A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(relativeVerticalPositionNames, A_0, "");

    internal static RelativeHorizontalPosition ParseRelativeHorizontalPosition(string A_0) => (RelativeHorizontalPosition)DictionaryHelpers.__n5feceb66ffc86f38d952786c(relativeHorizontalPositionByName, A_0, RelativeHorizontalPosition.Column);

    internal static string RelativeHorizontalPositionName(RelativeHorizontalPosition A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(relativeHorizontalPositionNames, A_0, "");

    internal static WelriTec.HorizontalPosition ParseHorizontalPosition(string A_0) => (WelriTec.HorizontalPosition)DictionaryHelpers.__n5feceb66ffc86f38d952786c(horizontalPositionByName, A_0, WelriTec.HorizontalPosition.None);

    internal static string HorizontalAlignmentName(WelriTec.HorizontalPosition A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(horizontalAlignmentNames, A_0, "");

    internal static WelriTec.VerticalPosition ParseVerticalPosition(string A_0) => (WelriTec.VerticalPosition)DictionaryHelpers.__n5feceb66ffc86f38d952786c(verticalPositionByName, A_0, WelriTec.VerticalPosition.None);

    internal static string VerticalAlignmentName(WelriTec.VerticalPosition A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(verticalAlignmentNames, A_0, "");

    internal static StyleIdentifier ParseStyleIdentifier(string A_0) => (StyleIdentifier)DictionaryHelpers.__n5feceb66ffc86f38d952786c(styleIdentifierByName, A_0, StyleIdentifier.User);

    internal static string StyleIdentifierNameWithDefault(StyleIdentifier A_0, string A_1) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(styleIdentifierNames, A_0, A_1);

    internal static string ResolveStyleName(string A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(styleNameResolutions, A_0, A_0);

    internal static string ResolveStyleAlias(string A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(styleAliasResolutions, A_0, A_0);

    internal static ScreenSize ParseScreenSize(string A_0) => (ScreenSize)DictionaryHelpers.__n5feceb66ffc86f38d952786c(screenSizeByName, A_0, ScreenSize.Size800x600);

    internal static string ScreenSizeName(ScreenSize A_0) => (string)DictionaryHelpers.__n5feceb66ffc86f38d952786c(screenSizeNames, A_0, "");

    internal static WelriTec.WidthType ParseWidthType(string A_0)
    {
        if (A_0 == ClipboardData.b("NKGR~XU", 13))
            return WelriTec.WidthType.Percentage;
        if (A_0 == ClipboardData.b("SPVSWCU", 13))
            return WelriTec.WidthType.Twip;
        if (A_0 == ClipboardData.b("BE_UPVSWCU", 13))
            return WelriTec.WidthType.Auto;
        return WelriTec.WidthType.Auto;
    }

    internal static string WidthTypeName(WelriTec.WidthType A_0)
    {
        switch (A_0)
        {
            case WelriTec.WidthType.Percentage:
                return ClipboardData.b("NKGR~XU", 7);
            case WelriTec.WidthType.Twip:
                return ClipboardData.b("SPVSWCU", 7);
            case WelriTec.WidthType.Auto:
                return ClipboardData.b("BE_UPVSWCU", 7);
            default:
                return "";
        }
    }
}
