/// <summary>
/// Converts between string names and the shape-related enum values, in both directions, through
/// pairs of static Hashtables: one keyed by name, read by the Parse methods, and one keyed by enum
/// value, read by the Format methods. The static constructor fills all 31 pairs once, each from a
/// flat array that alternates a name with its enum value. It uses HashtableMapper.RegisterPairs for
/// every pair except line dashing, which goes through RegisterPairsAlternate. Each table-backed
/// Parse method passes HashtableMapper.Lookup a fallback for its own type, and each table-backed
/// Format method passes the empty string. A few conversions skip the tables: switch mappings
/// between anchor, alignment, layout-flow and text-direction enums, and fill types, whose keyword
/// dictionary is built on first use.
/// </summary>
internal class ShapeEnumMaps
{
    #region Hashtables

    /// <summary>
    /// Name-to-value table for ScriptLanguage. Like every *ByName field here, it is read only by
    /// its Parse method, while its nameBy* partner is read only by the matching Format method. Both
    /// tables of a pair are filled together from one pair array in the static constructor, so
    /// editing an array changes both directions at once.
    /// </summary>
    private static readonly System.Collections.Hashtable scriptLanguageByName;
    /// <summary>
    /// Value-to-name partner of scriptLanguageByName. scriptPairs registers a single entry,
    /// JavaScript, so JavaScript is the only ScriptLanguage value stored in either table.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByScriptLanguage;
    /// <summary>
    /// Operation tables, filled from operationPairs with seventeen operations from Abs to Tan. Sum,
    /// the fallback used by ParseOperation, is one of the registered values, so a Sum result does
    /// not tell a matched name apart from an unmatched one.
    /// </summary>
    private static readonly System.Collections.Hashtable operationByName;
    private static readonly System.Collections.Hashtable nameByOperation;
    /// <summary>
    /// BWMode tables. Automatic, the first registered mode, is also the fallback that ParseBWMode
    /// passes to Lookup.
    /// </summary>
    private static readonly System.Collections.Hashtable bwModeByName;
    private static readonly System.Collections.Hashtable nameByBWMode;
    private static readonly System.Collections.Hashtable oleLinkTypeByName;
    private static readonly System.Collections.Hashtable nameByOleLinkType;
    private static readonly System.Collections.Hashtable horizontalAlignmentByName;
    private static readonly System.Collections.Hashtable nameByHorizontalAlignment;
    private static readonly System.Collections.Hashtable textPathAlignmentByName;
    private static readonly System.Collections.Hashtable nameByTextPathAlignment;
    /// <summary>
    /// Connection-site tables. They hold None, Rect, Segments and Custom, and None doubles as
    /// ParseConnectionSiteType's fallback.
    /// </summary>
    private static readonly System.Collections.Hashtable connectionSiteByName;
    private static readonly System.Collections.Hashtable nameByConnectionSite;
    /// <summary>
    /// Border-style tables. These are filled from the longest pair array in the constructor, and
    /// None is both registered and used as the parse fallback.
    /// </summary>
    private static readonly System.Collections.Hashtable borderStyleByName;
    private static readonly System.Collections.Hashtable nameByBorderStyle;
    private static readonly System.Collections.Hashtable calloutDropByName;
    private static readonly System.Collections.Hashtable nameByCalloutDrop;
    private static readonly System.Collections.Hashtable calloutAngleByName;
    private static readonly System.Collections.Hashtable nameByCalloutAngle;
    /// <summary>
    /// The line-dashing tables are the only pair filled through
    /// HashtableMapper.RegisterPairsAlternate rather than RegisterPairs. A change to how names are
    /// registered therefore has to consider both helpers.
    /// </summary>
    private static readonly System.Collections.Hashtable lineDashingByName;
    private static readonly System.Collections.Hashtable nameByLineDashing;
    private static readonly System.Collections.Hashtable joinStyleByName;
    private static readonly System.Collections.Hashtable nameByJoinStyle;
    private static readonly System.Collections.Hashtable lineStyleByName;
    private static readonly System.Collections.Hashtable nameByLineStyle;
    private static readonly System.Collections.Hashtable endCapByName;
    private static readonly System.Collections.Hashtable nameByEndCap;
    private static readonly System.Collections.Hashtable arrowWidthByName;
    private static readonly System.Collections.Hashtable nameByArrowWidth;
    private static readonly System.Collections.Hashtable arrowLengthByName;
    private static readonly System.Collections.Hashtable nameByArrowLength;
    private static readonly System.Collections.Hashtable arrowTypeByName;
    private static readonly System.Collections.Hashtable nameByArrowType;
    private static readonly System.Collections.Hashtable lineFillByName;
    private static readonly System.Collections.Hashtable nameByLineFill;
    private static readonly System.Collections.Hashtable planeByName;
    private static readonly System.Collections.Hashtable nameByPlane;
    private static readonly System.Collections.Hashtable renderModeByName;
    private static readonly System.Collections.Hashtable nameByRenderMode;
    private static readonly System.Collections.Hashtable shadowByName;
    private static readonly System.Collections.Hashtable nameByShadow;
    private static readonly System.Collections.Hashtable calloutTypeByName;
    private static readonly System.Collections.Hashtable nameByCalloutType;
    /// <summary>
    /// Layout-flow tables. Only Horizontal, TopToBottom, TopToBottomIdeographic and
    /// HorizontalIdeographic are registered; BottomToTop has no entry here, although both switch
    /// converters further down handle it.
    /// </summary>
    private static readonly System.Collections.Hashtable layoutFlowByName;
    private static readonly System.Collections.Hashtable nameByLayoutFlow;
    /// <summary>
    /// Anchor tables. All ten TextBoxAnchor values listed in anchorPairs are stored here, including
    /// the centered and baseline variants that the vertical-alignment converters do not map.
    /// </summary>
    private static readonly System.Collections.Hashtable anchorByName;
    private static readonly System.Collections.Hashtable nameByAnchor;
    private static readonly System.Collections.Hashtable wrapModeByName;
    private static readonly System.Collections.Hashtable nameByWrapMode;
    /// <summary>
    /// TextWrappingType tables. In wrappingTypePairs, Both takes its name from the literal ""
    /// rather than from a ColumnCollection.b call, and the other three entries use b calls.
    /// </summary>
    private static readonly System.Collections.Hashtable wrappingTypeByName;
    private static readonly System.Collections.Hashtable nameByWrappingType;
    private static readonly System.Collections.Hashtable connectorByName;
    private static readonly System.Collections.Hashtable nameByConnector;
    /// <summary>
    /// EditAs tables. They hold seven layouts from Canvas to BullSeye; Group, the value ParseEditAs
    /// falls back to, is not among them.
    /// </summary>
    private static readonly System.Collections.Hashtable editAsByName;
    private static readonly System.Collections.Hashtable nameByEditAs;
    private static readonly System.Collections.Hashtable flipByName;
    private static readonly System.Collections.Hashtable nameByFlip;
    /// <summary>
    /// TextWrappingStyle tables. They hold Inline, Square, Tight, TopAndBottom and Through;
    /// InFrontOfText, the parse fallback, is not registered.
    /// </summary>
    private static readonly System.Collections.Hashtable wrappingStyleByName;
    private static readonly System.Collections.Hashtable nameByWrappingStyle;
    /// <summary>
    /// PathType tables, filled from the largest path-command list in the constructor. Unknown, the
    /// parse fallback, is not registered.
    /// </summary>
    private static readonly System.Collections.Hashtable pathTypeByName;
    private static readonly System.Collections.Hashtable nameByPathType;

    #endregion

    #region Get

    /// <summary>
    /// Looks the name up in scriptLanguageByName and casts the boxed object that comes back to
    /// ScriptLanguage. ScriptLanguage.None is passed as the fallback, and JavaScript is the only
    /// registered name.
    /// </summary>
    internal static WelriTec.Fields.Shape.ScriptLanguage ParseScriptLanguage(string A_0) { 
        return (WelriTec.Fields.Shape.ScriptLanguage)HashtableMapper.Lookup((System.Collections.IDictionary)scriptLanguageByName, (object)A_0, (object)WelriTec.Fields.Shape.ScriptLanguage.None); }

    /// <summary>
    /// Reverse lookup keyed by the boxed enum value. Hashtable matches keys with Equals, and a
    /// boxed enum equals only a boxed value of the same enum type. A boxed ScriptLanguage therefore
    /// matches the key stored from scriptPairs, while a boxed int holding the same number would
    /// not.
    /// </summary>
    internal static string FormatScriptLanguage(WelriTec.Fields.Shape.ScriptLanguage A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByScriptLanguage, (object)A_0, (object)""); }

    /// <summary>
    /// Accepts an untyped value. Null gives the result of ColumnCollection.b for 0. A boxed int is
    /// cast to ScriptLanguage and formatted through FormatScriptLanguage. Anything else throws
    /// InvalidOperationException. The "is int" test is false for a boxed ScriptLanguage, so a
    /// caller has to pass the underlying number, for example (object)(int)lang, rather than
    /// (object)lang.
    /// </summary>
    internal static string FormatEnumValue(object A_0) {
        if (A_0 == null) { 
            return WelriTec.Collections.ColumnCollection.b("", 0); }
        // The cast from int to ScriptLanguage does not check range, so any integer gets through
        // here and is looked up by value in nameByScriptLanguage.
        if (A_0 is int) { 
            return FormatScriptLanguage((WelriTec.Fields.Shape.ScriptLanguage)(int)A_0); }
        throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 0)); }

    /// <summary>
    /// Name-to-Operation lookup in operationByName, passing Operation.Sum as the fallback. The
    /// result is unboxed by the cast, so a table value of another type would throw
    /// InvalidCastException here.
    /// </summary>
    internal static WelriTec.Fields.Shape.Operation ParseOperation(string A_0) { 
        return (WelriTec.Fields.Shape.Operation)HashtableMapper.Lookup((System.Collections.IDictionary)operationByName, (object)A_0, (object)WelriTec.Fields.Shape.Operation.Sum); }

    /// <summary>
    /// Formats an Operation through nameByOperation, passing "" as the fallback. Any of the
    /// seventeen values in operationPairs has a registered name.
    /// </summary>
    internal static string FormatOperation(WelriTec.Fields.Shape.Operation A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByOperation, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a BWMode name from bwModeByName, handing Automatic to Lookup as the fallback. The
    /// eleven modes in bwModePairs run from Automatic to White.
    /// </summary>
    internal static WelriTec.Fields.Shape.BWMode ParseBWMode(string A_0) { 
        return (WelriTec.Fields.Shape.BWMode)HashtableMapper.Lookup((System.Collections.IDictionary)bwModeByName, (object)A_0, (object)WelriTec.Fields.Shape.BWMode.Automatic); }

    /// <summary>
    /// Formats a BWMode through nameByBWMode, with "" as the fallback argument.
    /// </summary>
    internal static string FormatBWMode(WelriTec.Fields.Shape.BWMode A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByBWMode, (object)A_0, (object)""); }

    /// <summary>
    /// Parses an OLE link type name. The fallback is Picture, which is also one of the six
    /// registered types (Bitmap, Html, Picture, Rtf, Text, Unicode).
    /// </summary>
    internal static WelriTec.Documents.ShapeOleLinkType ParseShapeOleLinkType(string A_0) { 
        return (WelriTec.Documents.ShapeOleLinkType)HashtableMapper.Lookup((System.Collections.IDictionary)oleLinkTypeByName, (object)A_0, (object)WelriTec.Documents.ShapeOleLinkType.Picture); }

    /// <summary>
    /// Formats a ShapeOleLinkType through nameByOleLinkType, passing "" as the fallback.
    /// </summary>
    internal static string FormatShapeOleLinkType(WelriTec.Documents.ShapeOleLinkType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByOleLinkType, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a horizontal alignment name. Left is the fallback, and the table holds Left, Center
    /// and Right.
    /// </summary>
    internal static WelriTec.ShapeHorizontalAlignment ParseShapeHorizontalAlignment(string A_0) { 
        return (WelriTec.ShapeHorizontalAlignment)HashtableMapper.Lookup((System.Collections.IDictionary)horizontalAlignmentByName, (object)A_0, (object)WelriTec.ShapeHorizontalAlignment.Left); }

    /// <summary>
    /// Reverse lookup for ShapeHorizontalAlignment in nameByHorizontalAlignment, with "" as the
    /// fallback.
    /// </summary>
    internal static string FormatShapeHorizontalAlignment(WelriTec.ShapeHorizontalAlignment A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByHorizontalAlignment, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a text-path alignment name, falling back to Left. The six registered values are Left,
    /// Right, Center, WordJustify, LetterJustify and Stretch.
    /// </summary>
    internal static WelriTec.Fields.Shape.TextPathAlignment ParseTextPathAlignment(string A_0) { 
        return (WelriTec.Fields.Shape.TextPathAlignment)HashtableMapper.Lookup((System.Collections.IDictionary)textPathAlignmentByName, (object)A_0, (object)WelriTec.Fields.Shape.TextPathAlignment.Left); }

    /// <summary>
    /// Formats a TextPathAlignment through nameByTextPathAlignment, with "" as the fallback
    /// argument.
    /// </summary>
    internal static string FormatTextPathAlignment(WelriTec.Fields.Shape.TextPathAlignment A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByTextPathAlignment, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a connection-site name, passing ConnectionSiteType.None as the fallback. None is also
    /// registered under its own name.
    /// </summary>
    internal static WelriTec.Fields.Shape.ConnectionSiteType ParseConnectionSiteType(string A_0) { 
        return (WelriTec.Fields.Shape.ConnectionSiteType)HashtableMapper.Lookup((System.Collections.IDictionary)connectionSiteByName, (object)A_0, (object)WelriTec.Fields.Shape.ConnectionSiteType.None); }

    /// <summary>
    /// Formats a ConnectionSiteType by reverse lookup in nameByConnectionSite.
    /// </summary>
    internal static string FormatConnectionSiteType(WelriTec.Fields.Shape.ConnectionSiteType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByConnectionSite, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a border style name with BorderStyle.None as the fallback. The resulting BorderStyle
    /// is the same enum the document border code uses, since borderPairs registers
    /// Documents.BorderStyle values.
    /// </summary>
    internal static WelriTec.Documents.BorderStyle ParseBorderStyle(string A_0) { 
        return (WelriTec.Documents.BorderStyle)HashtableMapper.Lookup((System.Collections.IDictionary)borderStyleByName, (object)A_0, (object)WelriTec.Documents.BorderStyle.None); }

    /// <summary>
    /// Formats a Documents.BorderStyle through nameByBorderStyle, passing "" as the fallback.
    /// </summary>
    internal static string FormatBorderStyle(WelriTec.Documents.BorderStyle A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByBorderStyle, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a callout drop name. The fallback Specified is not in calloutDropPairs, which
    /// registers only Top, Center and Bottom, so Specified never comes from a table entry.
    /// </summary>
    internal static WelriTec.Fields.Shape.CalloutDropType ParseCalloutDropType(string A_0) { 
        return (WelriTec.Fields.Shape.CalloutDropType)HashtableMapper.Lookup((System.Collections.IDictionary)calloutDropByName, (object)A_0, (object)WelriTec.Fields.Shape.CalloutDropType.Specified); }

    /// <summary>
    /// Reverse lookup for CalloutDropType, with "" as the fallback. Specified has no registered
    /// name in nameByCalloutDrop.
    /// </summary>
    internal static string FormatCalloutDropType(WelriTec.Fields.Shape.CalloutDropType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByCalloutDrop, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a callout angle name with Any as the fallback. Any, Angle30, Angle45, Angle60 and
    /// Angle90 are registered.
    /// </summary>
    internal static WelriTec.Fields.Shape.CalloutAngle ParseCalloutAngle(string A_0) { 
        return (WelriTec.Fields.Shape.CalloutAngle)HashtableMapper.Lookup((System.Collections.IDictionary)calloutAngleByName, (object)A_0, (object)WelriTec.Fields.Shape.CalloutAngle.Any); }

    /// <summary>
    /// Formats a CalloutAngle through nameByCalloutAngle, with "" as the fallback argument.
    /// </summary>
    internal static string FormatCalloutAngle(WelriTec.Fields.Shape.CalloutAngle A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByCalloutAngle, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a line dashing name, passing Solid as the fallback. A_0 goes to Lookup through the
    /// implicit string-to-object conversion, which has the same effect as the explicit casts
    /// elsewhere. Its table is the one filled by RegisterPairsAlternate.
    /// </summary>
    internal static WelriTec.LineDashing ParseLineDashing(string A_0) { 
        return (WelriTec.LineDashing)HashtableMapper.Lookup((System.Collections.IDictionary)lineDashingByName, A_0, (object)WelriTec.LineDashing.Solid); }

    /// <summary>
    /// Formats a LineDashing through nameByLineDashing, passing "" as the fallback.
    /// </summary>
    internal static string FormatLineDashing(WelriTec.LineDashing A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByLineDashing, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a stroke join style, falling back to Round. Round, Bevel and Miter are the registered
    /// styles.
    /// </summary>
    internal static WelriTec.StrokeJoinStyle ParseStrokeJoinStyle(string A_0) { 
        return (WelriTec.StrokeJoinStyle)HashtableMapper.Lookup((System.Collections.IDictionary)joinStyleByName, (object)A_0, (object)WelriTec.StrokeJoinStyle.Round); }

    /// <summary>
    /// Formats a StrokeJoinStyle by reverse lookup in nameByJoinStyle.
    /// </summary>
    internal static string FormatStrokeJoinStyle(WelriTec.StrokeJoinStyle A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByJoinStyle, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a shape line style with Single as the fallback. The table holds Single, Double,
    /// ThinThick, ThickThin and Triple.
    /// </summary>
    internal static WelriTec.Documents.ShapeLineStyle ParseShapeLineStyle(string A_0) { 
        return (WelriTec.Documents.ShapeLineStyle)HashtableMapper.Lookup((System.Collections.IDictionary)lineStyleByName, (object)A_0, (object)WelriTec.Documents.ShapeLineStyle.Single); }

    /// <summary>
    /// Formats a ShapeLineStyle through nameByLineStyle, with "" as the fallback argument.
    /// </summary>
    internal static string FormatShapeLineStyle(WelriTec.Documents.ShapeLineStyle A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByLineStyle, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a stroke end cap, falling back to Flat. Flat, Square and Round are registered.
    /// </summary>
    internal static WelriTec.StrokeEndCap ParseStrokeEndCap(string A_0) { 
        return (WelriTec.StrokeEndCap)HashtableMapper.Lookup((System.Collections.IDictionary)endCapByName, (object)A_0, (object)WelriTec.StrokeEndCap.Flat); }

    /// <summary>
    /// Formats a StrokeEndCap through nameByEndCap.
    /// </summary>
    internal static string FormatStrokeEndCap(WelriTec.StrokeEndCap A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByEndCap, (object)A_0, (object)""); }

    /// <summary>
    /// Parses an arrow width, falling back to Medium, the middle one of the three registered widths
    /// Narrow, Medium and Wide.
    /// </summary>
    internal static WelriTec.StrokeArrowWidth ParseStrokeArrowWidth(string A_0) { 
        return (WelriTec.StrokeArrowWidth)HashtableMapper.Lookup((System.Collections.IDictionary)arrowWidthByName, (object)A_0, (object)WelriTec.StrokeArrowWidth.Medium); }

    /// <summary>
    /// Formats a StrokeArrowWidth through nameByArrowWidth, with "" as the fallback.
    /// </summary>
    internal static string FormatStrokeArrowWidth(WelriTec.StrokeArrowWidth A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByArrowWidth, (object)A_0, (object)""); }

    /// <summary>
    /// Parses an arrow length, falling back to Medium, the middle one of the three registered
    /// lengths Short, Medium and Long.
    /// </summary>
    internal static WelriTec.StrokeArrowLength ParseStrokeArrowLength(string A_0) { 
        return (WelriTec.StrokeArrowLength)HashtableMapper.Lookup((System.Collections.IDictionary)arrowLengthByName, (object)A_0, (object)WelriTec.StrokeArrowLength.Medium); }

    /// <summary>
    /// Formats a StrokeArrowLength through nameByArrowLength, with "" as the fallback.
    /// </summary>
    internal static string FormatStrokeArrowLength(WelriTec.StrokeArrowLength A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByArrowLength, (object)A_0, (object)""); }

    /// <summary>
    /// Parses an arrowhead type with ArrowType.None as the fallback. None is also registered,
    /// alongside Stealth, Arrow, Diamond, Oval and Open.
    /// </summary>
    internal static WelriTec.Fields.Shape.ArrowType ParseArrowType(string A_0) { 
        return (WelriTec.Fields.Shape.ArrowType)HashtableMapper.Lookup((System.Collections.IDictionary)arrowTypeByName, (object)A_0, (object)WelriTec.Fields.Shape.ArrowType.None); }

    /// <summary>
    /// Formats an ArrowType by reverse lookup in nameByArrowType.
    /// </summary>
    internal static string FormatArrowType(WelriTec.Fields.Shape.ArrowType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByArrowType, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a line fill type, falling back to Solid. Solid, Texture, Pattern and Picture are
    /// registered.
    /// </summary>
    internal static WelriTec.Fields.Shape.LineFillType ParseLineFillType(string A_0) { 
        return (WelriTec.Fields.Shape.LineFillType)HashtableMapper.Lookup((System.Collections.IDictionary)lineFillByName, (object)A_0, (object)WelriTec.Fields.Shape.LineFillType.Solid); }

    /// <summary>
    /// Formats a LineFillType through nameByLineFill, passing "" as the fallback.
    /// </summary>
    internal static string FormatLineFillType(WelriTec.Fields.Shape.LineFillType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByLineFill, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a 3-D plane name with XY as the fallback. The registered planes are XY, ZX and YZ.
    /// </summary>
    internal static WelriTec.Fields.Shape.PlaneType ParsePlaneType(string A_0) { 
        return (WelriTec.Fields.Shape.PlaneType)HashtableMapper.Lookup((System.Collections.IDictionary)planeByName, (object)A_0, (object)WelriTec.Fields.Shape.PlaneType.XY); }

    /// <summary>
    /// Formats a PlaneType through nameByPlane.
    /// </summary>
    internal static string FormatPlaneType(WelriTec.Fields.Shape.PlaneType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByPlane, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a 3-D render mode, falling back to FullRender. FullRender, Wireframe and BoundingCube
    /// are registered.
    /// </summary>
    internal static WelriTec.Fields.Shape.ThreeDRenderMode ParseThreeDRenderMode(string A_0) { 
        return (WelriTec.Fields.Shape.ThreeDRenderMode)HashtableMapper.Lookup((System.Collections.IDictionary)renderModeByName, (object)A_0, (object)WelriTec.Fields.Shape.ThreeDRenderMode.FullRender); }

    /// <summary>
    /// Formats a ThreeDRenderMode through nameByRenderMode, with "" as the fallback.
    /// </summary>
    internal static string FormatThreeDRenderMode(WelriTec.Fields.Shape.ThreeDRenderMode A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByRenderMode, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a shadow type with Offset as the fallback. The six registered types run from Offset
    /// to EmbossOrEngrave.
    /// </summary>
    internal static WelriTec.Fields.Shape.ShadowType ParseShadowType(string A_0) { 
        return (WelriTec.Fields.Shape.ShadowType)HashtableMapper.Lookup((System.Collections.IDictionary)shadowByName, (object)A_0, (object)WelriTec.Fields.Shape.ShadowType.Offset); }

    /// <summary>
    /// Formats a ShadowType by reverse lookup in nameByShadow.
    /// </summary>
    internal static string FormatShadowType(WelriTec.Fields.Shape.ShadowType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByShadow, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a callout type, falling back to OneSegment. OneSegment, TwoSegment, ThreeSegment and
    /// RightAngle are registered.
    /// </summary>
    internal static WelriTec.Fields.Shape.CalloutType ParseCalloutType(string A_0) { 
        return (WelriTec.Fields.Shape.CalloutType)HashtableMapper.Lookup((System.Collections.IDictionary)calloutTypeByName, (object)A_0, (object)WelriTec.Fields.Shape.CalloutType.OneSegment); }

    /// <summary>
    /// Formats a CalloutType through nameByCalloutType, passing "" as the fallback.
    /// </summary>
    internal static string FormatCalloutType(WelriTec.Fields.Shape.CalloutType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByCalloutType, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a layout flow, falling back to Horizontal. Because BottomToTop is not registered, it
    /// cannot come from this table.
    /// </summary>
    internal static WelriTec.Fields.Shape.LayoutFlow ParseLayoutFlow(string A_0) { 
        return (WelriTec.Fields.Shape.LayoutFlow)HashtableMapper.Lookup((System.Collections.IDictionary)layoutFlowByName, (object)A_0, (object)WelriTec.Fields.Shape.LayoutFlow.Horizontal); }

    /// <summary>
    /// Reverse lookup for LayoutFlow. BottomToTop has no entry in nameByLayoutFlow, so formatting
    /// it goes through Lookup with only the "" fallback to rely on.
    /// </summary>
    internal static string FormatLayoutFlow(WelriTec.Fields.Shape.LayoutFlow A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByLayoutFlow, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a text box anchor name, falling back to Top. All ten anchors from anchorPairs can be
    /// matched.
    /// </summary>
    internal static WelriTec.Fields.Shape.TextBoxAnchor ParseTextBoxAnchor(string A_0) { 
        return (WelriTec.Fields.Shape.TextBoxAnchor)HashtableMapper.Lookup((System.Collections.IDictionary)anchorByName, (object)A_0, (object)WelriTec.Fields.Shape.TextBoxAnchor.Top); }

    /// <summary>
    /// Maps only Top, Middle and Bottom onto vertical alignments. Every other anchor, including
    /// TopCentered and the baseline variants that ParseTextBoxAnchor can return, falls through to
    /// ShapeVerticalAlignment.None. For example, MiddleCentered gives None, not Center.
    /// </summary>
    internal static WelriTec.ShapeVerticalAlignment TextBoxAnchorToVerticalAlignment(WelriTec.Fields.Shape.TextBoxAnchor A_0) {
        switch (A_0) { 
            case WelriTec.Fields.Shape.TextBoxAnchor.Top: { 
                    return WelriTec.ShapeVerticalAlignment.Top; } 
            case WelriTec.Fields.Shape.TextBoxAnchor.Middle: { 
                    return WelriTec.ShapeVerticalAlignment.Center; } 
            case WelriTec.Fields.Shape.TextBoxAnchor.Bottom: { 
                    return WelriTec.ShapeVerticalAlignment.Bottom; } 
            // Unlisted anchors only break out of the switch, so the single return below handles
            // every unmatched case.
            default: { break; } } 
        return WelriTec.ShapeVerticalAlignment.None; }

    /// <summary>
    /// Inverse of TextBoxAnchorToVerticalAlignment for Top, Center and Bottom, which makes Top,
    /// Middle and Bottom survive a round trip. Any other alignment, None included, becomes Top. A
    /// None alignment therefore comes back as Top after converting there and back.
    /// </summary>
    internal static WelriTec.Fields.Shape.TextBoxAnchor VerticalAlignmentToTextBoxAnchor(WelriTec.ShapeVerticalAlignment A_0) {
        switch (A_0) { 
            case WelriTec.ShapeVerticalAlignment.Top: { 
                    return WelriTec.Fields.Shape.TextBoxAnchor.Top; } 
            case WelriTec.ShapeVerticalAlignment.Center: { 
                    return WelriTec.Fields.Shape.TextBoxAnchor.Middle; } 
            case WelriTec.ShapeVerticalAlignment.Bottom: { 
                    return WelriTec.Fields.Shape.TextBoxAnchor.Bottom; } 
            default: { break; } } 
        // Top is the default here, while the forward converter defaults to None, so the two
        // defaults differ.
        return WelriTec.Fields.Shape.TextBoxAnchor.Top; }

    /// <summary>
    /// Formats a TextBoxAnchor through nameByAnchor, with "" as the fallback. Unlike the alignment
    /// converters, it covers all ten registered anchors.
    /// </summary>
    internal static string FormatTextBoxAnchor(WelriTec.Fields.Shape.TextBoxAnchor A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByAnchor, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a text box wrap mode, falling back to None. Only None and Square are registered.
    /// </summary>
    internal static WelriTec.TextBoxWrapMode ParseTextBoxWrapMode(string A_0) { 
        return (WelriTec.TextBoxWrapMode)HashtableMapper.Lookup((System.Collections.IDictionary)wrapModeByName, (object)A_0, (object)WelriTec.TextBoxWrapMode.None); }

    /// <summary>
    /// Formats a TextBoxWrapMode through nameByWrapMode.
    /// </summary>
    internal static string FormatTextBoxWrapMode(WelriTec.TextBoxWrapMode A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByWrapMode, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a text wrapping type, falling back to Both, which is also the entry registered under
    /// the literal "" name. Left, Right and Largest complete the table.
    /// </summary>
    internal static WelriTec.Documents.TextWrappingType ParseTextWrappingType(string A_0) { 
        return (WelriTec.Documents.TextWrappingType)HashtableMapper.Lookup((System.Collections.IDictionary)wrappingTypeByName, (object)A_0, (object)WelriTec.Documents.TextWrappingType.Both); }

    /// <summary>
    /// Formats a TextWrappingType by reverse lookup in nameByWrappingType, with "" as the fallback
    /// argument.
    /// </summary>
    internal static string FormatTextWrappingType(WelriTec.Documents.TextWrappingType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByWrappingType, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a connector type with None as the fallback. None, Straight, Bent and Curved are
    /// registered.
    /// </summary>
    internal static WelriTec.Fields.Shape.ConnectorType ParseConnectorType(string A_0) { 
        return (WelriTec.Fields.Shape.ConnectorType)HashtableMapper.Lookup((System.Collections.IDictionary)connectorByName, (object)A_0, (object)WelriTec.Fields.Shape.ConnectorType.None); }

    /// <summary>
    /// Formats a ConnectorType through nameByConnector.
    /// </summary>
    internal static string FormatConnectorType(WelriTec.Fields.Shape.ConnectorType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByConnector, (object)A_0, (object)""); }

    /// <summary>
    /// Converts a shape layout flow to a document text direction with a fixed switch. Each of the
    /// five LayoutFlow values listed gets a distinct direction. For example, TopToBottom becomes
    /// RightToLeft and HorizontalIdeographic becomes TopToBottomRotated. Every listed value comes
    /// back unchanged through TextDirectionToLayoutFlow.
    /// </summary>
    internal static WelriTec.Documents.TextDirection LayoutFlowToTextDirection(WelriTec.Fields.Shape.LayoutFlow A_0) {
        switch (A_0) { 
            case WelriTec.Fields.Shape.LayoutFlow.Horizontal: { 
                    return WelriTec.Documents.TextDirection.LeftToRight; } 
            case WelriTec.Fields.Shape.LayoutFlow.TopToBottom: { 
                    return WelriTec.Documents.TextDirection.RightToLeft; } 
            case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic: { 
                    return WelriTec.Documents.TextDirection.RightToLeftRotated; } 
            case WelriTec.Fields.Shape.LayoutFlow.BottomToTop: { 
                    return WelriTec.Documents.TextDirection.LeftToRightRotated; } 
            case WelriTec.Fields.Shape.LayoutFlow.HorizontalIdeographic: { 
                    return WelriTec.Documents.TextDirection.TopToBottomRotated; } 
            default: { break; } } 
        // Any flow value outside the five cases, such as an unnamed integer cast to LayoutFlow,
        // becomes LeftToRight.
        return WelriTec.Documents.TextDirection.LeftToRight; }

    /// <summary>
    /// Reverse of LayoutFlowToTextDirection. Six TextDirection values are handled, and TopToBottom
    /// shares Horizontal with LeftToRight. A TopToBottom direction therefore goes to Horizontal and
    /// then to LeftToRight on the way back, so it does not round-trip, while the other five listed
    /// directions do.
    /// </summary>
    internal static WelriTec.Fields.Shape.LayoutFlow TextDirectionToLayoutFlow(WelriTec.Documents.TextDirection A_0) {
        switch (A_0) { 
            case WelriTec.Documents.TextDirection.LeftToRight: { 
                    return WelriTec.Fields.Shape.LayoutFlow.Horizontal; } 
            // TextDirection.TopToBottom maps to the same flow as LeftToRight, not to
            // LayoutFlow.TopToBottom, which LayoutFlowToTextDirection sends to RightToLeft.
            case WelriTec.Documents.TextDirection.TopToBottom: { 
                    return WelriTec.Fields.Shape.LayoutFlow.Horizontal; } 
            case WelriTec.Documents.TextDirection.LeftToRightRotated: { 
                    return WelriTec.Fields.Shape.LayoutFlow.BottomToTop; } 
            case WelriTec.Documents.TextDirection.TopToBottomRotated: { 
                    return WelriTec.Fields.Shape.LayoutFlow.HorizontalIdeographic; } 
            case WelriTec.Documents.TextDirection.RightToLeft: { 
                    return WelriTec.Fields.Shape.LayoutFlow.TopToBottom; } 
            case WelriTec.Documents.TextDirection.RightToLeftRotated: { 
                    return WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic; } 
            default: { break; } } 
        // Unlisted directions default to Horizontal, the same value LeftToRight and TopToBottom
        // produce.
        return WelriTec.Fields.Shape.LayoutFlow.Horizontal; }

    /// <summary>
    /// Switch-based formatting with no table. FixedAspect and FixedRatioEnlarge each return the
    /// ColumnCollection.b result for 1, while Default and any unlisted value return "".
    /// </summary>
    internal static string FormatFillDimensionType(WelriTec.Fields.Shape.FillDimensionType A_0) {
        switch (A_0) { 
            case WelriTec.Fields.Shape.FillDimensionType.FixedAspect: { 
                    return WelriTec.Collections.ColumnCollection.b("", 1); } 
            case WelriTec.Fields.Shape.FillDimensionType.FixedRatioEnlarge: { 
                    return WelriTec.Collections.ColumnCollection.b("", 1); } 
            // Default gets an explicit empty result, the same as the fall-through return below, so
            // callers cannot tell Default from an unknown value by the string.
            case WelriTec.Fields.Shape.FillDimensionType.Default: { 
                    return ""; } 
            default: { break; } } 
        return ""; }

    /// <summary>
    /// Parses a fill dimension name without a table, by string comparison. The == operator on
    /// strings compares content ordinally and is case-sensitive, and each comparison calls
    /// ColumnCollection.b again.
    /// </summary>
    internal static WelriTec.Fields.Shape.FillDimensionType ParseFillDimensionType(string A_0) {
        string value = A_0;
        // Null returns Default before any comparison is made, so a null attribute behaves like an
        // unmatched one.
        if (value == null) { 
            return WelriTec.Fields.Shape.FillDimensionType.Default; }
        else if (value == (WelriTec.Collections.ColumnCollection.b("", 1))) { 
            // Reached when the input equals the ColumnCollection.b result for 1. The branches are
            // tested in order and the first equal one returns.
            return WelriTec.Fields.Shape.FillDimensionType.FixedRatioEnlarge; } 
        else if (value == (WelriTec.Collections.ColumnCollection.b("", 1))) { 
            return WelriTec.Fields.Shape.FillDimensionType.FixedAspect; } 
        // Any other string yields Default, the same as null.
        return WelriTec.Fields.Shape.FillDimensionType.Default; }

    /// <summary>
    /// Parses an EditAs name with Group as the fallback. Group is not among the seven registered
    /// values (Canvas, OrgChart, Radial, Cycle, stacked, Venn, BullSeye), so it never comes from a
    /// table hit.
    /// </summary>
    internal static WelriTec.EditAs ParseEditAs(string A_0) { 
        return (WelriTec.EditAs)HashtableMapper.Lookup((System.Collections.IDictionary)editAsByName, (object)A_0, (object)WelriTec.EditAs.Group); }

    /// <summary>
    /// Formats an EditAs through nameByEditAs, passing "" as the fallback argument.
    /// </summary>
    internal static string FormatEditAs(WelriTec.EditAs A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByEditAs, (object)A_0, (object)""); }

    /// <summary>
    /// Switch-based formatting of FillType. Solid, Pattern, Texture and Picture each have their own
    /// case, and ShadeCenter with ShadeShape, and ShadeScale with ShadeUnscale, share a case. Every
    /// listed case returns the ColumnCollection.b result for 5, and unlisted values return "".
    /// </summary>
    internal static string FormatFillType(WelriTec.Fields.Shape.FillType A_0) {
        switch (A_0) { 
            case WelriTec.Fields.Shape.FillType.Solid: { 
                    return WelriTec.Collections.ColumnCollection.b("", 5); } 
            case WelriTec.Fields.Shape.FillType.Pattern: { 
                    return WelriTec.Collections.ColumnCollection.b("", 5); } 
            case WelriTec.Fields.Shape.FillType.Texture: { 
                    return WelriTec.Collections.ColumnCollection.b("", 5); } 
            case WelriTec.Fields.Shape.FillType.Picture: { 
                    return WelriTec.Collections.ColumnCollection.b("", 5); } 
            case WelriTec.Fields.Shape.FillType.ShadeCenter: 
            case WelriTec.Fields.Shape.FillType.ShadeShape: { 
                    return WelriTec.Collections.ColumnCollection.b("", 5); } 
            case WelriTec.Fields.Shape.FillType.ShadeScale: 
            case WelriTec.Fields.Shape.FillType.ShadeUnscale: { 
                    return WelriTec.Collections.ColumnCollection.b("", 5); } 
            default: { break; } } 
        return ""; }

    /// <summary>
    /// Parses a fill type keyword through the shared dictionary KeywordTable.FillTypeKeys, which
    /// maps each keyword to an index from 0 to 5. The switch then turns that index into a FillType.
    /// Null and unmatched names both give Solid.
    /// </summary>
    internal static WelriTec.Fields.Shape.FillType ParseFillType(string A_0) {
        int index;
        // This guard must come before TryGetValue, because Dictionary<string,int>.TryGetValue
        // throws ArgumentNullException for a null key.
        if ((A_0) == null) { 
            return WelriTec.Fields.Shape.FillType.Solid; }
        // The keyword dictionary is built on the first non-null call and stored in
        // KeywordTable.FillTypeKeys. Later calls reuse it, so it is built once per process unless
        // something else resets that field.
        if (KeywordTable.FillTypeKeys == null) { 
            // The capacity of 6 matches the six keywords added below, so the dictionary never
            // needs to grow.
            System.Collections.Generic.Dictionary<string, int> keys = new System.Collections.Generic.Dictionary<string, int>(6);
            // The second argument of each Add is the index that the switch below turns into a
            // FillType. Changing an index here changes which enum value the keyword parses to.
            keys.Add(WelriTec.Collections.ColumnCollection.b("", 14), 0);
            keys.Add(WelriTec.Collections.ColumnCollection.b("", 14), 1);
            keys.Add(WelriTec.Collections.ColumnCollection.b("", 14), 2);
            keys.Add(WelriTec.Collections.ColumnCollection.b("", 14), 3);
            keys.Add(WelriTec.Collections.ColumnCollection.b("", 14), 4);
            keys.Add(WelriTec.Collections.ColumnCollection.b("", 14), 5);
            KeywordTable.FillTypeKeys = keys; }

        // A found keyword yields its index. A miss skips the switch and falls through to Solid.
        if (KeywordTable.FillTypeKeys.TryGetValue(A_0, out index)) { 
            // Index mapping: 0 Solid, 1 ShadeShape, 2 ShadeScale, 3 Pattern, 4 Picture, 5 Texture.
            // ShadeCenter and ShadeUnscale are never returned by this method, although
            // FormatFillType has cases for them.
            switch (index) { 
                case 0: { 
                        return WelriTec.Fields.Shape.FillType.Solid; } 
                case 1: { 
                        return WelriTec.Fields.Shape.FillType.ShadeShape; } 
                case 2: { 
                        return WelriTec.Fields.Shape.FillType.ShadeScale; } 
                case 3: { 
                        return WelriTec.Fields.Shape.FillType.Pattern; } 
                case 4: { 
                        return WelriTec.Fields.Shape.FillType.Picture; } 
                case 5: { 
                        return WelriTec.Fields.Shape.FillType.Texture; }
                // Only indices 0 to 5 are stored and each has a case, so this branch is reached
                // only if the dictionary holds other values.
                default: { 
                        break; } } } 
        // Fallback for unmatched keywords and unexpected indices. It equals the null result, so a
        // Solid return cannot tell those cases apart.
        return WelriTec.Fields.Shape.FillType.Solid; }

    /// <summary>
    /// Parses a flip orientation name from flipByName, passing FlipOrientation.None as the
    /// fallback. Only Horizontal, Vertical and Both are registered.
    /// </summary>
    internal static WelriTec.Core.DataStreamParser.Escher.FlipOrientation ParseFlipOrientation(string A_0) { 
        return (WelriTec.Core.DataStreamParser.Escher.FlipOrientation)HashtableMapper.Lookup((System.Collections.IDictionary)flipByName, (object)A_0, (object)WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None); }

    /// <summary>
    /// Formats a FlipOrientation through nameByFlip. None has no registered name.
    /// </summary>
    internal static string FormatFlipOrientation(WelriTec.Core.DataStreamParser.Escher.FlipOrientation A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByFlip, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a text wrapping style with InFrontOfText as the fallback. InFrontOfText is not one of
    /// the five registered styles.
    /// </summary>
    internal static WelriTec.Documents.TextWrappingStyle ParseTextWrappingStyle(string A_0) { 
        return (WelriTec.Documents.TextWrappingStyle)HashtableMapper.Lookup((System.Collections.IDictionary)wrappingStyleByName, (object)A_0, (object)WelriTec.Documents.TextWrappingStyle.InFrontOfText); }

    /// <summary>
    /// Formats a TextWrappingStyle by reverse lookup in nameByWrappingStyle, with "" as the
    /// fallback argument.
    /// </summary>
    internal static string FormatTextWrappingStyle(WelriTec.Documents.TextWrappingStyle A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByWrappingStyle, (object)A_0, (object)""); }

    /// <summary>
    /// Parses a path command name, falling back to PathType.Unknown, which is not in pathPairs.
    /// </summary>
    internal static WelriTec.Fields.Shape.PathType ParsePathType(string A_0) { 
        return (WelriTec.Fields.Shape.PathType)HashtableMapper.Lookup((System.Collections.IDictionary)pathTypeByName, (object)A_0, (object)WelriTec.Fields.Shape.PathType.Unknown); }

    /// <summary>
    /// Formats a PathType through nameByPathType. Unknown has no registered name.
    /// </summary>
    internal static string FormatPathType(WelriTec.Fields.Shape.PathType A_0) { 
        return (string)HashtableMapper.Lookup((System.Collections.IDictionary)nameByPathType, (object)A_0, (object)""); }

    #endregion

    /// <summary>
    /// C# runs this static constructor once, before the first use of any static member. Every Parse
    /// and Format call therefore sees all tables fully filled. The readonly fields can be assigned
    /// only here.
    /// </summary>
    static ShapeEnumMaps()
    {
        // The same keyId is passed as the second argument of every ColumnCollection.b call in this
        // constructor.
        int keyId = 16;

        // All 62 tables are created before any pair array is registered, so each RegisterPairs
        // call below receives existing, empty tables.
        scriptLanguageByName = new System.Collections.Hashtable();
        nameByScriptLanguage = new System.Collections.Hashtable();
        operationByName = new System.Collections.Hashtable();
        nameByOperation = new System.Collections.Hashtable();
        bwModeByName = new System.Collections.Hashtable();
        nameByBWMode = new System.Collections.Hashtable();
        oleLinkTypeByName = new System.Collections.Hashtable();
        nameByOleLinkType = new System.Collections.Hashtable();
        horizontalAlignmentByName = new System.Collections.Hashtable();
        nameByHorizontalAlignment = new System.Collections.Hashtable();
        textPathAlignmentByName = new System.Collections.Hashtable();
        nameByTextPathAlignment = new System.Collections.Hashtable();
        connectionSiteByName = new System.Collections.Hashtable();
        nameByConnectionSite = new System.Collections.Hashtable();
        borderStyleByName = new System.Collections.Hashtable();
        nameByBorderStyle = new System.Collections.Hashtable();
        calloutDropByName = new System.Collections.Hashtable();
        nameByCalloutDrop = new System.Collections.Hashtable();
        calloutAngleByName = new System.Collections.Hashtable();
        nameByCalloutAngle = new System.Collections.Hashtable();
        lineDashingByName = new System.Collections.Hashtable();
        nameByLineDashing = new System.Collections.Hashtable();
        joinStyleByName = new System.Collections.Hashtable();
        nameByJoinStyle = new System.Collections.Hashtable();
        lineStyleByName = new System.Collections.Hashtable();
        nameByLineStyle = new System.Collections.Hashtable();
        endCapByName = new System.Collections.Hashtable();
        nameByEndCap = new System.Collections.Hashtable();
        arrowWidthByName = new System.Collections.Hashtable();
        nameByArrowWidth = new System.Collections.Hashtable();
        arrowLengthByName = new System.Collections.Hashtable();
        nameByArrowLength = new System.Collections.Hashtable();
        arrowTypeByName = new System.Collections.Hashtable();
        nameByArrowType = new System.Collections.Hashtable();
        lineFillByName = new System.Collections.Hashtable();
        nameByLineFill = new System.Collections.Hashtable();
        planeByName = new System.Collections.Hashtable();
        nameByPlane = new System.Collections.Hashtable();
        renderModeByName = new System.Collections.Hashtable();
        nameByRenderMode = new System.Collections.Hashtable();
        shadowByName = new System.Collections.Hashtable();
        nameByShadow = new System.Collections.Hashtable();
        calloutTypeByName = new System.Collections.Hashtable();
        nameByCalloutType = new System.Collections.Hashtable();
        layoutFlowByName = new System.Collections.Hashtable();
        nameByLayoutFlow = new System.Collections.Hashtable();
        anchorByName = new System.Collections.Hashtable();
        nameByAnchor = new System.Collections.Hashtable();
        wrapModeByName = new System.Collections.Hashtable();
        nameByWrapMode = new System.Collections.Hashtable();
        wrappingTypeByName = new System.Collections.Hashtable();
        nameByWrappingType = new System.Collections.Hashtable();
        connectorByName = new System.Collections.Hashtable();
        nameByConnector = new System.Collections.Hashtable();
        editAsByName = new System.Collections.Hashtable();
        nameByEditAs = new System.Collections.Hashtable();
        flipByName = new System.Collections.Hashtable();
        nameByFlip = new System.Collections.Hashtable();
        wrappingStyleByName = new System.Collections.Hashtable();
        nameByWrappingStyle = new System.Collections.Hashtable();
        pathTypeByName = new System.Collections.Hashtable();
        nameByPathType = new System.Collections.Hashtable();

        // Each pair array alternates a name at even positions with its enum value at odd
        // positions. Adding an entry therefore means adding two elements in that order. Enum
        // values are boxed as their own enum type, which is why the Format methods must pass the
        // same enum type as the key.
        object[] wrappingStylePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.TextWrappingStyle.Inline, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.TextWrappingStyle.Square, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.TextWrappingStyle.Tight, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.TextWrappingStyle.TopAndBottom, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.TextWrappingStyle.Through };
        // The argument order is pair array, name-keyed table, then value-keyed table. Swapping the
        // two tables would send names into the table the Format method reads.
        HashtableMapper.RegisterPairs(wrappingStylePairs,(System.Collections.IDictionary)wrappingStyleByName,(System.Collections.IDictionary)nameByWrappingStyle);

        // Three flip orientations are registered, and FlipOrientation.None is left unregistered.
        object[] flipPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Horizontal, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Vertical, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Both };
        HashtableMapper.RegisterPairs(flipPairs,(System.Collections.IDictionary)flipByName,(System.Collections.IDictionary)nameByFlip);

        // Seven EditAs layouts are registered, and the member named stacked is used as it stands.
        object[] editAsPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.EditAs.Canvas, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.EditAs.OrgChart, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.EditAs.Radial, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.EditAs.Cycle, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.EditAs.stacked, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.EditAs.Venn, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.EditAs.BullSeye };
        HashtableMapper.RegisterPairs(editAsPairs,(System.Collections.IDictionary)editAsByName,(System.Collections.IDictionary)nameByEditAs);

        // Four connector types are registered, and None is included here as an ordinary entry.
        object[] connectorPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ConnectorType.None, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ConnectorType.Straight, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ConnectorType.Bent, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ConnectorType.Curved };
        HashtableMapper.RegisterPairs(connectorPairs,(System.Collections.IDictionary)connectorByName,(System.Collections.IDictionary)nameByConnector);

        // The first element of wrappingTypePairs is the literal "" rather than a b call. It pairs
        // Both with that key.
        object[] wrappingTypePairs = { "", WelriTec.Documents.TextWrappingType.Both, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.TextWrappingType.Left, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.TextWrappingType.Right, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.TextWrappingType.Largest };
        HashtableMapper.RegisterPairs(wrappingTypePairs,(System.Collections.IDictionary)wrappingTypeByName,(System.Collections.IDictionary)nameByWrappingType);

        // The shortest pair array apart from scriptPairs, holding the two wrap modes None and
        // Square.
        object[] wrapModePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.TextBoxWrapMode.None, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.TextBoxWrapMode.Square };
        HashtableMapper.RegisterPairs(wrapModePairs,(System.Collections.IDictionary)wrapModeByName,(System.Collections.IDictionary)nameByWrapMode);

        // Ten anchors are registered here, more than the three that the vertical-alignment
        // converters map.
        object[] anchorPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.Top, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.Middle, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.Bottom, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.TopCentered, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.MiddleCentered, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.BottomCentered, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.TopBaseline, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.BottomBaseline, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.TopCenteredBaseline, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextBoxAnchor.BottomCenteredBaseline };
        HashtableMapper.RegisterPairs(anchorPairs,(System.Collections.IDictionary)anchorByName,(System.Collections.IDictionary)nameByAnchor);

        // Four layout flows are registered, and BottomToTop is left out.
        object[] layoutFlowPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.LayoutFlow.Horizontal, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.LayoutFlow.TopToBottom, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.LayoutFlow.HorizontalIdeographic };
        HashtableMapper.RegisterPairs(layoutFlowPairs,(System.Collections.IDictionary)layoutFlowByName,(System.Collections.IDictionary)nameByLayoutFlow);

        // Four callout types, from OneSegment to RightAngle.
        object[] calloutTypePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutType.OneSegment, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutType.TwoSegment, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutType.ThreeSegment, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutType.RightAngle };
        HashtableMapper.RegisterPairs(calloutTypePairs,(System.Collections.IDictionary)calloutTypeByName,(System.Collections.IDictionary)nameByCalloutType);

        // Six shadow types, led by Offset, which is also the parse fallback.
        object[] shadowPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ShadowType.Offset, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ShadowType.Double, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ShadowType.Rich, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ShadowType.Shape, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ShadowType.Drawing, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ShadowType.EmbossOrEngrave };
        HashtableMapper.RegisterPairs(shadowPairs,(System.Collections.IDictionary)shadowByName,(System.Collections.IDictionary)nameByShadow);

        // Three render modes, with FullRender first and as the parse fallback.
        object[] renderModePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ThreeDRenderMode.FullRender, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ThreeDRenderMode.Wireframe, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ThreeDRenderMode.BoundingCube };
        HashtableMapper.RegisterPairs(renderModePairs,(System.Collections.IDictionary)renderModeByName,(System.Collections.IDictionary)nameByRenderMode);

        // Three plane types: XY, ZX and YZ.
        object[] planePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PlaneType.XY, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PlaneType.ZX, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PlaneType.YZ };
        HashtableMapper.RegisterPairs(planePairs,(System.Collections.IDictionary)planeByName,(System.Collections.IDictionary)nameByPlane);

        // Four line fill types, led by Solid.
        object[] lineFillPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.LineFillType.Solid, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.LineFillType.Texture, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.LineFillType.Pattern, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.LineFillType.Picture };
        HashtableMapper.RegisterPairs(lineFillPairs,(System.Collections.IDictionary)lineFillByName,(System.Collections.IDictionary)nameByLineFill);

        // Six arrowhead types, including None.
        object[] arrowTypePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ArrowType.None, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ArrowType.Stealth, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ArrowType.Arrow, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ArrowType.Diamond, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ArrowType.Oval, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ArrowType.Open };
        HashtableMapper.RegisterPairs(arrowTypePairs,(System.Collections.IDictionary)arrowTypeByName,(System.Collections.IDictionary)nameByArrowType);

        // Three arrow lengths, with Medium in the middle.
        object[] arrowLengthPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeArrowLength.Short, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeArrowLength.Medium, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeArrowLength.Long };
        HashtableMapper.RegisterPairs(arrowLengthPairs,(System.Collections.IDictionary)arrowLengthByName,(System.Collections.IDictionary)nameByArrowLength);

        // Three arrow widths, with Medium in the middle.
        object[] arrowWidthPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeArrowWidth.Narrow, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeArrowWidth.Medium, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeArrowWidth.Wide };
        HashtableMapper.RegisterPairs(arrowWidthPairs,(System.Collections.IDictionary)arrowWidthByName,(System.Collections.IDictionary)nameByArrowWidth);

        // Three end caps: Flat, Square and Round.
        object[] endCapPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeEndCap.Flat, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeEndCap.Square, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeEndCap.Round };
        HashtableMapper.RegisterPairs(endCapPairs,(System.Collections.IDictionary)endCapByName,(System.Collections.IDictionary)nameByEndCap);

        // Five shape line styles from Single to Triple.
        object[] lineStylePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeLineStyle.Single, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeLineStyle.Double, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeLineStyle.ThinThick, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeLineStyle.ThickThin, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeLineStyle.Triple };
        HashtableMapper.RegisterPairs(lineStylePairs,(System.Collections.IDictionary)lineStyleByName,(System.Collections.IDictionary)nameByLineStyle);

        // Three join styles: Round, Bevel and Miter.
        object[] joinStylePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeJoinStyle.Round, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeJoinStyle.Bevel, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.StrokeJoinStyle.Miter };
        HashtableMapper.RegisterPairs(joinStylePairs,(System.Collections.IDictionary)joinStyleByName,(System.Collections.IDictionary)nameByJoinStyle);

        // Eleven dashing styles, from Solid through the five simple patterns and the six GEL
        // variants.
        object[] dashingPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.Solid, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.Dash, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.Dot, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.DashDot, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.DashDotDot, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.DotGEL, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.DashGEL, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.LongDashGEL, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.DashDotGEL, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.LongDashDotGEL, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.LineDashing.LongDashDotDotGEL };
        // This pair array goes through RegisterPairsAlternate rather than RegisterPairs, with the
        // same argument order of pair array, name table and value table.
        HashtableMapper.RegisterPairsAlternate(dashingPairs,(System.Collections.IDictionary)lineDashingByName,(System.Collections.IDictionary)nameByLineDashing);

        // Five callout angles, from Any to Angle90.
        object[] calloutAnglePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutAngle.Any, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutAngle.Angle30, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutAngle.Angle45, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutAngle.Angle60, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutAngle.Angle90 };
        HashtableMapper.RegisterPairs(calloutAnglePairs,(System.Collections.IDictionary)calloutAngleByName,(System.Collections.IDictionary)nameByCalloutAngle);

        // Three callout drop positions. Specified, the parse fallback, is not among them.
        object[] calloutDropPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutDropType.Top, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutDropType.Center, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.CalloutDropType.Bottom };
        HashtableMapper.RegisterPairs(calloutDropPairs,(System.Collections.IDictionary)calloutDropByName,(System.Collections.IDictionary)nameByCalloutDrop);

        // Border styles, from None through the gap, wave and 3-D variants to Outset and Inset.
        object[] borderPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.None, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Single, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Thick, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Double, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Hairline, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Dot, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.DashLargeGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.DotDash, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.DotDotDash, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Triple, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.ThinThickSmallGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.ThickThinSmallGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.ThinThickThinSmallGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.ThinThickMediumGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.ThickThinMediumGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.ThinThickThinMediumGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.ThinThickLargeGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.ThickThinLargeGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.ThinThickThinLargeGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Wave, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.DoubleWave, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.DashSmallGap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.DashDotStroker, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Emboss3D, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Engrave3D, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Outset, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.BorderStyle.Inset };
        HashtableMapper.RegisterPairs(borderPairs,(System.Collections.IDictionary)borderStyleByName,(System.Collections.IDictionary)nameByBorderStyle);

        // Four connection-site types, including None.
        object[] connectionSitePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ConnectionSiteType.None, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ConnectionSiteType.Rect, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ConnectionSiteType.Segments, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ConnectionSiteType.Custom };
        HashtableMapper.RegisterPairs(connectionSitePairs,(System.Collections.IDictionary)connectionSiteByName,(System.Collections.IDictionary)nameByConnectionSite);

        // Six text-path alignments, led by Left.
        object[] textPathPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextPathAlignment.Left, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextPathAlignment.Right, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextPathAlignment.Center, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextPathAlignment.WordJustify, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextPathAlignment.LetterJustify, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.TextPathAlignment.Stretch };
        HashtableMapper.RegisterPairs(textPathPairs,(System.Collections.IDictionary)textPathAlignmentByName,(System.Collections.IDictionary)nameByTextPathAlignment);

        // Three horizontal alignments: Left, Center and Right.
        object[] horizontalPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.ShapeHorizontalAlignment.Left, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.ShapeHorizontalAlignment.Center, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.ShapeHorizontalAlignment.Right };
        HashtableMapper.RegisterPairs(horizontalPairs,(System.Collections.IDictionary)horizontalAlignmentByName,(System.Collections.IDictionary)nameByHorizontalAlignment);

        // Six OLE link types, listed in alphabetical order.
        object[] oleLinkPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeOleLinkType.Bitmap, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeOleLinkType.Html, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeOleLinkType.Picture, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeOleLinkType.Rtf, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeOleLinkType.Text, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Documents.ShapeOleLinkType.Unicode };
        HashtableMapper.RegisterPairs(oleLinkPairs,(System.Collections.IDictionary)oleLinkTypeByName,(System.Collections.IDictionary)nameByOleLinkType);

        // Eleven black-and-white modes, from Automatic to White.
        object[] bwModePairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.Automatic, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.Black, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.BlackTextLine, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.HighContrast, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.Color, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.GrayScale, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.GrayOutline, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.DontShow, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.InverseGray, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.LightGrayScale, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.BWMode.White };
        HashtableMapper.RegisterPairs(bwModePairs,(System.Collections.IDictionary)bwModeByName,(System.Collections.IDictionary)nameByBWMode);

        // Seventeen shape formula operations, listed alphabetically from Abs to Tan.
        object[] operationPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Abs, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Atan2, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Cos, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.CosAtan2, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Ellipse, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.If, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Max, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Mid, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Min, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Mod, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Prod, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Sin, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.SinAtan2, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Sqrt, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Sum, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.SumAngle, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.Operation.Tan };
        HashtableMapper.RegisterPairs(operationPairs,(System.Collections.IDictionary)operationByName,(System.Collections.IDictionary)nameByOperation);

        // A single pair: JavaScript is the only ScriptLanguage with a registered name.
        object[] scriptPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.ScriptLanguage.JavaScript };
        HashtableMapper.RegisterPairs(scriptPairs,(System.Collections.IDictionary)scriptLanguageByName,(System.Collections.IDictionary)nameByScriptLanguage);

        // Path command pairs, from MoveTo through the arc, quadrant, escape and color commands.
        // Unknown is not included.
        object[] pathPairs = { WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.MoveTo, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.LineTo, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.CurveTo, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.Close, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.End, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.NoFill, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.NoLine, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.AngleEllipseTo, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.AngleEllipse, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.ArcTo, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.Arc, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.ClockwiseArcTo, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.ClockwiseArc, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EllipticalQuadrantX, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EllipticalQuadrantY, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.QuadraticBezier, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EscapeAutoLine, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EscapeAutoCurve, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EscapeCornerLine, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EscapeCornerCurve, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EscapeSmoothLine, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EscapeSmoothCurve, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EscapeSymmetricLine, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EscapeSymmetricCurve, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.EscapeFreeForm, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.FillColor, WelriTec.Collections.ColumnCollection.b("", keyId), WelriTec.Fields.Shape.PathType.LineColor };
        // The last registration in the constructor. Each call is given only its own two tables, so
        // the blocks above do not depend on one another's order.
        HashtableMapper.RegisterPairs(pathPairs,(System.Collections.IDictionary)pathTypeByName,(System.Collections.IDictionary)nameByPathType);
    }
}
