/*
 * Translates between the text forms and the enum values of thirteen property categories. For each
 * category it keeps one Hashtable keyed by text and one keyed by enum value. The static
 * constructor builds each pair of tables from an object array of alternating text and value,
 * handing the array and both tables to CollectionUtil.FillMaps. Parse methods look text up with
 * CollectionUtil.GetValue and pass a per-category default. Format methods look the value up with
 * string.Empty as the default. The tables are written only in the static constructor; every method
 * shown here only reads them.
 */
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;

internal class EnumTextMaps
{
    /// <summary>
    /// Fields come in pairs per category: the ...ByText table maps text to value and the textBy...
    /// table maps value to text, and one FillMaps call fills both from the same array. Value keys
    /// are boxed enums, so a lookup must use the exact enum type the table was filled with.
    /// </summary>
    private static readonly System.Collections.Hashtable contentKindByText;
    private static readonly System.Collections.Hashtable textByContentKind;
    private static readonly System.Collections.Hashtable fieldCodeByText;
    private static readonly System.Collections.Hashtable textByFieldCode;
    private static readonly System.Collections.Hashtable markerKindByText;
    private static readonly System.Collections.Hashtable textByMarkerKind;
    private static readonly System.Collections.Hashtable shapeHorizontalAlignmentByText;
    private static readonly System.Collections.Hashtable textByShapeHorizontalAlignment;
    private static readonly System.Collections.Hashtable horizontalOriginByText;
    private static readonly System.Collections.Hashtable textByHorizontalOrigin;
    private static readonly System.Collections.Hashtable shapeVerticalAlignmentByText;
    private static readonly System.Collections.Hashtable textByShapeVerticalAlignment;
    private static readonly System.Collections.Hashtable verticalOriginByText;
    private static readonly System.Collections.Hashtable textByVerticalOrigin;
    private static readonly System.Collections.Hashtable lineStyleByText;
    private static readonly System.Collections.Hashtable textByLineStyle;
    private static readonly System.Collections.Hashtable itemKindByText;
    private static readonly System.Collections.Hashtable textByItemKind;
    private static readonly System.Collections.Hashtable flowKindByText;
    private static readonly System.Collections.Hashtable textByFlowKind;
    private static readonly System.Collections.Hashtable triStateByText;
    private static readonly System.Collections.Hashtable textByTriState;
    private static readonly System.Collections.Hashtable positionKindByText;
    private static readonly System.Collections.Hashtable textByPositionKind;
    private static readonly System.Collections.Hashtable rowAlignmentByText;
    private static readonly System.Collections.Hashtable textByRowAlignment;

    /// <summary>
    /// When the text is not in contentKindByText, (ConnectorSetting)0 is passed as the default;
    /// contentKinds also pairs its first text with 0.
    /// </summary>
    internal static ConnectorSetting ParseContentKind(string text)
    {
        return (ConnectorSetting)CollectionUtil.GetValue(contentKindByText, text, (ConnectorSetting)0);
    }

    internal static string FormatContentKind(ConnectorSetting value)
    {
        return (string)CollectionUtil.GetValue(textByContentKind, value, string.Empty);
    }

    /// <summary>
    /// Unlike most Parse methods here, the default is (FieldCode)1, the value fieldCodes pairs with
    /// its first text, rather than 0.
    /// </summary>
    internal static FieldCode ParseFieldCode(string text)
    {
        return (FieldCode)CollectionUtil.GetValue(fieldCodeByText, text, (FieldCode)1);
    }

    /// <summary>
    /// This does not use textByContentKind. The ConnectorSetting is converted by its number to
    /// FieldCode and looked up in textByFieldCode, so ConnectorSetting 9 yields the text stored for
    /// FieldCode 9. The cast is required because a boxed enum only equals a key of the same enum
    /// type, so an uncast ConnectorSetting would never match a FieldCode key.
    /// </summary>
    internal static string FormatContentKindCode(ConnectorSetting value)
    {
        return (string)CollectionUtil.GetValue(textByFieldCode, (FieldCode)value, string.Empty);
    }

    /// <summary>
    /// markerKinds covers FillKind 0 through 7 listed in mixed order, with the default (FillKind)0
    /// among them.
    /// </summary>
    internal static FillKind ParseMarkerKind(string text)
    {
        return (FillKind)CollectionUtil.GetValue(markerKindByText, text, (FillKind)0);
    }

    internal static string FormatMarkerKind(FillKind value)
    {
        return (string)CollectionUtil.GetValue(textByMarkerKind, value, string.Empty);
    }

    /// <summary>
    /// The default None has no pair in shapeHorizontalAlignments, which holds only five entries.
    /// Unknown text therefore parses to None, while formatting None falls to its string.Empty
    /// default.
    /// </summary>
    internal static WelriTec.ShapeHorizontalAlignment ParseShapeHorizontalAlignment(string text)
    {
        return (WelriTec.ShapeHorizontalAlignment)CollectionUtil.GetValue(shapeHorizontalAlignmentByText, text, WelriTec.ShapeHorizontalAlignment.None);
    }

    internal static string FormatShapeHorizontalAlignment(WelriTec.ShapeHorizontalAlignment value)
    {
        return (string)CollectionUtil.GetValue(textByShapeHorizontalAlignment, value, string.Empty);
    }

    /// <summary>
    /// The default is HorizontalOrigin.Column, which horizontalOrigins pairs with its third text,
    /// not the first.
    /// </summary>
    internal static WelriTec.Documents.HorizontalOrigin ParseHorizontalOrigin(string text)
    {
        return (WelriTec.Documents.HorizontalOrigin)CollectionUtil.GetValue(horizontalOriginByText, text, WelriTec.Documents.HorizontalOrigin.Column);
    }

    internal static string FormatHorizontalOrigin(WelriTec.Documents.HorizontalOrigin value)
    {
        return (string)CollectionUtil.GetValue(textByHorizontalOrigin, value, string.Empty);
    }

    /// <summary>
    /// Here None is one of the six pairs, so unknown text, the default and formatting None all go
    /// through an entry in the tables.
    /// </summary>
    internal static WelriTec.ShapeVerticalAlignment ParseShapeVerticalAlignment(string text)
    {
        return (WelriTec.ShapeVerticalAlignment)CollectionUtil.GetValue(shapeVerticalAlignmentByText, text, WelriTec.ShapeVerticalAlignment.None);
    }

    internal static string FormatShapeVerticalAlignment(WelriTec.ShapeVerticalAlignment value)
    {
        return (string)CollectionUtil.GetValue(textByShapeVerticalAlignment, value, string.Empty);
    }

    /// <summary>
    /// The default VerticalOrigin.Margin is the value verticalOrigins pairs with its first text.
    /// </summary>
    internal static WelriTec.Documents.VerticalOrigin ParseVerticalOrigin(string text)
    {
        return (WelriTec.Documents.VerticalOrigin)CollectionUtil.GetValue(verticalOriginByText, text, WelriTec.Documents.VerticalOrigin.Margin);
    }

    internal static string FormatVerticalOrigin(WelriTec.Documents.VerticalOrigin value)
    {
        return (string)CollectionUtil.GetValue(textByVerticalOrigin, value, string.Empty);
    }

    /// <summary>
    /// lineStyles pairs AnchorKind2 0 through 5, listing 2 before 1; unmatched text gives 0.
    /// </summary>
    internal static AnchorKind2 ParseLineStyle(string text)
    {
        return (AnchorKind2)CollectionUtil.GetValue(lineStyleByText, text, (AnchorKind2)0);
    }

    internal static string FormatLineStyle(AnchorKind2 value)
    {
        return (string)CollectionUtil.GetValue(textByLineStyle, value, string.Empty);
    }

    /// <summary>
    /// The default (AnchorKind)3 is the value itemKinds lists first.
    /// </summary>
    internal static AnchorKind ParseItemKind(string text)
    {
        return (AnchorKind)CollectionUtil.GetValue(itemKindByText, text, (AnchorKind)3);
    }

    internal static string FormatItemKind(AnchorKind value)
    {
        return (string)CollectionUtil.GetValue(textByItemKind, value, string.Empty);
    }

    /// <summary>
    /// flowKinds holds four pairs for ColorValue 0 through 3, and unmatched text gives 0.
    /// </summary>
    internal static ColorValue ParseFlowKind(string text)
    {
        return (ColorValue)CollectionUtil.GetValue(flowKindByText, text, (ColorValue)0);
    }

    /// <summary>
    /// The AnchorKind is converted by number to ColorValue and looked up in textByFlowKind, since
    /// an uncast AnchorKind key would not equal any ColorValue key. itemKinds and flowKinds pair
    /// the same DecodeText arguments with the same numbers 0 to 3, so for those values this draws
    /// on the same arguments as FormatItemKind.
    /// </summary>
    internal static string FormatItemKindAsText(AnchorKind value)
    {
        return (string)CollectionUtil.GetValue(textByFlowKind, (ColorValue)value, string.Empty);
    }

    /// <summary>
    /// triStates pairs AttrSize 0, 1 and 2, and unmatched text gives the middle value 1.
    /// </summary>
    internal static AttrSize ParseTriState(string text)
    {
        return (AttrSize)CollectionUtil.GetValue(triStateByText, text, (AttrSize)1);
    }

    internal static string FormatTriState(AttrSize value)
    {
        return (string)CollectionUtil.GetValue(textByTriState, value, string.Empty);
    }

    /// <summary>
    /// positionKinds uses the same three DecodeText arguments as triStates but stores AttrFlag
    /// values, so the two categories stay apart only because they have separate tables. Unmatched
    /// text gives 1.
    /// </summary>
    internal static AttrFlag ParsePositionKind(string text)
    {
        return (AttrFlag)CollectionUtil.GetValue(positionKindByText, text, (AttrFlag)1);
    }

    internal static string FormatPositionKind(AttrFlag value)
    {
        return (string)CollectionUtil.GetValue(textByPositionKind, value, string.Empty);
    }

    /// <summary>
    /// Unmatched text gives RowAlignment.Left, the first of the three pairs in rowAlignments.
    /// </summary>
    internal static WelriTec.Documents.RowAlignment ParseRowAlignment(string text)
    {
        return (WelriTec.Documents.RowAlignment)CollectionUtil.GetValue(rowAlignmentByText, text, WelriTec.Documents.RowAlignment.Left);
    }

    internal static string FormatRowAlignment(WelriTec.Documents.RowAlignment value)
    {
        return (string)CollectionUtil.GetValue(textByRowAlignment, value, string.Empty);
    }

    /// <summary>
    /// The runtime runs this once, before any static member is first used, so Parse and Format
    /// calls always see filled tables. All 26 tables are created before any FillMaps call. Each
    /// pair array has even length, twice its pair count; rowAlignments, for example, has 6 elements
    /// for 3 pairs.
    /// </summary>
    static EnumTextMaps()
    {
        contentKindByText = new System.Collections.Hashtable();
        textByContentKind = new System.Collections.Hashtable();
        fieldCodeByText = new System.Collections.Hashtable();
        textByFieldCode = new System.Collections.Hashtable();
        markerKindByText = new System.Collections.Hashtable();
        textByMarkerKind = new System.Collections.Hashtable();
        shapeHorizontalAlignmentByText = new System.Collections.Hashtable();
        textByShapeHorizontalAlignment = new System.Collections.Hashtable();
        horizontalOriginByText = new System.Collections.Hashtable();
        textByHorizontalOrigin = new System.Collections.Hashtable();
        shapeVerticalAlignmentByText = new System.Collections.Hashtable();
        textByShapeVerticalAlignment = new System.Collections.Hashtable();
        verticalOriginByText = new System.Collections.Hashtable();
        textByVerticalOrigin = new System.Collections.Hashtable();
        lineStyleByText = new System.Collections.Hashtable();
        textByLineStyle = new System.Collections.Hashtable();
        itemKindByText = new System.Collections.Hashtable();
        textByItemKind = new System.Collections.Hashtable();
        flowKindByText = new System.Collections.Hashtable();
        textByFlowKind = new System.Collections.Hashtable();
        triStateByText = new System.Collections.Hashtable();
        textByTriState = new System.Collections.Hashtable();
        positionKindByText = new System.Collections.Hashtable();
        textByPositionKind = new System.Collections.Hashtable();
        rowAlignmentByText = new System.Collections.Hashtable();
        textByRowAlignment = new System.Collections.Hashtable();
        // Unlike the other arrays, these DecodeText arguments are several characters long and
        // appear in no other category.
        object[] rowAlignments = new object[6]
        {
            BookmarkStart.DecodeText("嬖簘級検", 2), WelriTec.Documents.RowAlignment.Left, BookmarkStart.DecodeText("吖簘甚検稞匠", 2), WelriTec.Documents.RowAlignment.Center, BookmarkStart.DecodeText("䔖瀘簚甜欞", 2), WelriTec.Documents.RowAlignment.Right
        };
        CollectionUtil.FillMaps(rowAlignments, rowAlignmentByText, textByRowAlignment);
        // Three pairs, AttrFlag 0 to 2; triStates below repeats the same three arguments for
        // AttrSize.
        object[] positionKinds = new object[6]
        {
            BookmarkStart.DecodeText("✖", 2), (AttrFlag)0, BookmarkStart.DecodeText("☖", 2), (AttrFlag)1, BookmarkStart.DecodeText("┖", 2), (AttrFlag)2
        };
        CollectionUtil.FillMaps(positionKinds, positionKindByText, textByPositionKind);
        object[] triStates = new object[6]
        {
            BookmarkStart.DecodeText("✖", 2), (AttrSize)0, BookmarkStart.DecodeText("☖", 2), (AttrSize)1, BookmarkStart.DecodeText("┖", 2), (AttrSize)2
        };
        CollectionUtil.FillMaps(triStates, triStateByText, textByTriState);
        // Four pairs, listing ColorValue 3 second, between 0 and 1.
        object[] flowKinds = new object[8]
        {
            BookmarkStart.DecodeText("✖", 2), (ColorValue)0, BookmarkStart.DecodeText("␖", 2), (ColorValue)3, BookmarkStart.DecodeText("☖", 2), (ColorValue)1, BookmarkStart.DecodeText("┖", 2), (ColorValue)2
        };
        CollectionUtil.FillMaps(flowKinds, flowKindByText, textByFlowKind);
        object[] itemKinds = new object[8]
        {
            BookmarkStart.DecodeText("␖", 2), (AnchorKind)3, BookmarkStart.DecodeText("✖", 2), (AnchorKind)0, BookmarkStart.DecodeText("☖", 2), (AnchorKind)1, BookmarkStart.DecodeText("┖", 2), (AnchorKind)2
        };
        CollectionUtil.FillMaps(itemKinds, itemKindByText, textByItemKind);
        // Twelve elements, so six pairs for AnchorKind2 0 to 5.
        object[] lineStyles = new object[12]
        {
            BookmarkStart.DecodeText("✖", 2), (AnchorKind2)0, BookmarkStart.DecodeText("┖", 2), (AnchorKind2)2, BookmarkStart.DecodeText("☖", 2), (AnchorKind2)1, BookmarkStart.DecodeText("␖", 2), (AnchorKind2)3, BookmarkStart.DecodeText("⌖", 2), (AnchorKind2)4, BookmarkStart.DecodeText("∖", 2), (AnchorKind2)5
        };
        CollectionUtil.FillMaps(lineStyles, lineStyleByText, textByLineStyle);
        // Eight pairs. horizontalOrigins below reuses the same eight DecodeText arguments for
        // different members; the third argument, for example, maps to VerticalOrigin.Paragraph
        // here but to HorizontalOrigin.Column there.
        object[] verticalOrigins = new object[16]
        {
            BookmarkStart.DecodeText("✖", 2), WelriTec.Documents.VerticalOrigin.Margin, BookmarkStart.DecodeText("☖", 2), WelriTec.Documents.VerticalOrigin.Page, BookmarkStart.DecodeText("┖", 2), WelriTec.Documents.VerticalOrigin.Paragraph, BookmarkStart.DecodeText("␖", 2), WelriTec.Documents.VerticalOrigin.Line, BookmarkStart.DecodeText("‖", 2), WelriTec.Documents.VerticalOrigin.OuterMarginArea, BookmarkStart.DecodeText("№", 2), WelriTec.Documents.VerticalOrigin.InnerMarginArea, BookmarkStart.DecodeText("⌖", 2), WelriTec.Documents.VerticalOrigin.TopMarginArea, BookmarkStart.DecodeText("∖", 2), WelriTec.Documents.VerticalOrigin.BottomMarginArea
        };
        CollectionUtil.FillMaps(verticalOrigins, verticalOriginByText, textByVerticalOrigin);
        // Six pairs, with None listed last and Bottom first.
        object[] shapeVerticalAlignments = new object[12]
        {
            BookmarkStart.DecodeText("␖", 2), WelriTec.ShapeVerticalAlignment.Bottom, BookmarkStart.DecodeText("☖", 2), WelriTec.ShapeVerticalAlignment.Top, BookmarkStart.DecodeText("┖", 2), WelriTec.ShapeVerticalAlignment.Center, BookmarkStart.DecodeText("⌖", 2), WelriTec.ShapeVerticalAlignment.Inside, BookmarkStart.DecodeText("∖", 2), WelriTec.ShapeVerticalAlignment.Outside, BookmarkStart.DecodeText("✖", 2), WelriTec.ShapeVerticalAlignment.None
        };
        CollectionUtil.FillMaps(shapeVerticalAlignments, shapeVerticalAlignmentByText, textByShapeVerticalAlignment);
        object[] horizontalOrigins = new object[16]
        {
            BookmarkStart.DecodeText("✖", 2), WelriTec.Documents.HorizontalOrigin.Margin, BookmarkStart.DecodeText("☖", 2), WelriTec.Documents.HorizontalOrigin.Page, BookmarkStart.DecodeText("┖", 2), WelriTec.Documents.HorizontalOrigin.Column, BookmarkStart.DecodeText("␖", 2), WelriTec.Documents.HorizontalOrigin.Character, BookmarkStart.DecodeText("‖", 2), WelriTec.Documents.HorizontalOrigin.OuterMarginArea, BookmarkStart.DecodeText("№", 2), WelriTec.Documents.HorizontalOrigin.InnerMarginArea, BookmarkStart.DecodeText("⌖", 2), WelriTec.Documents.HorizontalOrigin.LeftMarginArea, BookmarkStart.DecodeText("∖", 2), WelriTec.Documents.HorizontalOrigin.RightMarginArea
        };
        CollectionUtil.FillMaps(horizontalOrigins, horizontalOriginByText, textByHorizontalOrigin);
        // Seven pairs, for ConnectorSetting 0 to 5 and 9. No text is paired with 6, 7 or 8, so
        // formatting those values falls to string.Empty.
        object[] contentKinds = new object[14]
        {
            BookmarkStart.DecodeText("✖", 2), (ConnectorSetting)0, BookmarkStart.DecodeText("☖", 2), (ConnectorSetting)1, BookmarkStart.DecodeText("┖", 2), (ConnectorSetting)2, BookmarkStart.DecodeText("␖", 2), (ConnectorSetting)3, BookmarkStart.DecodeText("⌖", 2), (ConnectorSetting)4, BookmarkStart.DecodeText("∖", 2), (ConnectorSetting)5, BookmarkStart.DecodeText("№", 2), (ConnectorSetting)9
        };
        CollectionUtil.FillMaps(contentKinds, contentKindByText, textByContentKind);
        // Eleven pairs cover FieldCode 0 to 10; the only two-character argument in this array is
        // paired with 10.
        object[] fieldCodes = new object[22]
        {
            BookmarkStart.DecodeText("☖", 2), (FieldCode)1, BookmarkStart.DecodeText("⼖", 2), (FieldCode)8, BookmarkStart.DecodeText("№", 2), (FieldCode)6, BookmarkStart.DecodeText("‖", 2), (FieldCode)7, BookmarkStart.DecodeText("✖", 2), (FieldCode)0, BookmarkStart.DecodeText("┖", 2), (FieldCode)2, BookmarkStart.DecodeText("∖", 2), (FieldCode)5, BookmarkStart.DecodeText("☖⤘", 2), (FieldCode)10, BookmarkStart.DecodeText("⌖", 2), (FieldCode)4, BookmarkStart.DecodeText("␖", 2), (FieldCode)3, BookmarkStart.DecodeText("⸖", 2), (FieldCode)9
        };
        CollectionUtil.FillMaps(fieldCodes, fieldCodeByText, textByFieldCode);
        object[] markerKinds = new object[16]
        {
            BookmarkStart.DecodeText("☖", 2), (FillKind)1, BookmarkStart.DecodeText("␖", 2), (FillKind)3, BookmarkStart.DecodeText("⌖", 2), (FillKind)4, BookmarkStart.DecodeText("∖", 2), (FillKind)5, BookmarkStart.DecodeText("‖", 2), (FillKind)7, BookmarkStart.DecodeText("№", 2), (FillKind)6, BookmarkStart.DecodeText("✖", 2), (FillKind)0, BookmarkStart.DecodeText("┖", 2), (FillKind)2
        };
        CollectionUtil.FillMaps(markerKinds, markerKindByText, textByMarkerKind);
        // Five pairs with no entry for ShapeHorizontalAlignment.None, unlike
        // shapeVerticalAlignments.
        object[] shapeHorizontalAlignments = new object[10]
        {
            BookmarkStart.DecodeText("┖", 2), WelriTec.ShapeHorizontalAlignment.Center, BookmarkStart.DecodeText("⌖", 2), WelriTec.ShapeHorizontalAlignment.Inside, BookmarkStart.DecodeText("☖", 2), WelriTec.ShapeHorizontalAlignment.Left, BookmarkStart.DecodeText("∖", 2), WelriTec.ShapeHorizontalAlignment.Outside, BookmarkStart.DecodeText("␖", 2), WelriTec.ShapeHorizontalAlignment.Right
        };
        CollectionUtil.FillMaps(shapeHorizontalAlignments, shapeHorizontalAlignmentByText, textByShapeHorizontalAlignment);
    }

    /// <summary>
    /// Every other member is static, so an instance carries no state.
    /// </summary>
    public EnumTextMaps()
    {
    }
}
