/*
 * Converts between text names and enum values for shape, stroke-arrow, origin, alignment and
 * row-alignment settings, using thirteen pairs of static hashtables. The static constructor builds
 * each pair once. It passes FillBidirectional an array that alternates a name from
 * BookmarkStart.DecodeString with its enum value, together with one table keyed by name and one
 * keyed by value. Each Parse method looks a string up in a name-keyed table and casts the result
 * to its enum, passing a per-type enum value as the third argument. Each Format method looks an
 * enum value up in the matching value-keyed table, with an empty string as the third argument.
 * Apart from the static constructor, the class's members only hand the tables to
 * DictionaryHelper.GetValue.
 */
using System.Collections;

#pragma warning disable 1591

/// <summary>
/// Every member is static, and no constructor is declared, so the compiler supplies a parameterless
/// one. An instance created that way carries no state of its own.
/// </summary>
internal class ShapeEnumConverter
{
    /// <summary>
    /// Name-keyed table for text box anchors, read by ParseTextBoxAnchor. Its keys are the seven
    /// strings in the anchor array of the static constructor.
    /// </summary>
    static private readonly System.Collections.Hashtable anchorByName;
    /// <summary>
    /// Value-keyed counterpart of anchorByName, read by FormatTextBoxAnchor. Its keys are boxed
    /// TextBoxAnchor values.
    /// </summary>
    static private readonly System.Collections.Hashtable anchorNames;

    /// <summary>
    /// Name-keyed and value-keyed tables for BWMode, both filled from one eleven-entry array.
    /// </summary>
    static private readonly System.Collections.Hashtable bwModeByName;
    static private readonly System.Collections.Hashtable bwModeNames;

    /// <summary>
    /// FillType tables, filled from one eight-entry array and read by ParseFillType and
    /// FormatFillType.
    /// </summary>
    static private readonly System.Collections.Hashtable fillTypeByName;
    static private readonly System.Collections.Hashtable fillTypeNames;

    /// <summary>
    /// ShapeHorizontalAlignment tables, filled from the last array in the static constructor.
    /// </summary>
    static private readonly System.Collections.Hashtable horizontalAlignmentByName;
    static private readonly System.Collections.Hashtable horizontalAlignmentNames;

    /// <summary>
    /// HorizontalOrigin tables, holding eight pairs.
    /// </summary>
    static private readonly System.Collections.Hashtable horizontalOriginByName;
    static private readonly System.Collections.Hashtable horizontalOriginNames;

    /// <summary>
    /// ShapeVerticalAlignment tables, holding six pairs.
    /// </summary>
    static private readonly System.Collections.Hashtable verticalAlignmentByName;
    static private readonly System.Collections.Hashtable verticalAlignmentNames;

    /// <summary>
    /// VerticalOrigin tables, holding eight pairs.
    /// </summary>
    static private readonly System.Collections.Hashtable verticalOriginByName;
    static private readonly System.Collections.Hashtable verticalOriginNames;

    /// <summary>
    /// ArrowType tables, holding six pairs.
    /// </summary>
    static private readonly System.Collections.Hashtable arrowTypeByName;
    static private readonly System.Collections.Hashtable arrowTypeNames;

    /// <summary>
    /// ConnectorType tables, holding four pairs.
    /// </summary>
    static private readonly System.Collections.Hashtable connectorTypeByName;
    static private readonly System.Collections.Hashtable connectorTypeNames;

    /// <summary>
    /// ConnectionSiteType tables, holding four pairs, read by ParseConnectionSiteType and
    /// FormatConnectionSiteType.
    /// </summary>
    static private readonly System.Collections.Hashtable connectionSiteByName;
    static private readonly System.Collections.Hashtable connectionSiteNames;

    /// <summary>
    /// StrokeArrowWidth tables, holding three pairs.
    /// </summary>
    static private readonly System.Collections.Hashtable arrowWidthByName;
    static private readonly System.Collections.Hashtable arrowWidthNames;

    /// <summary>
    /// StrokeArrowLength tables, holding three pairs.
    /// </summary>
    static private readonly System.Collections.Hashtable arrowLengthByName;
    static private readonly System.Collections.Hashtable arrowLengthNames;

    /// <summary>
    /// RowAlignment tables, holding three pairs; these are the first pair filled in the static
    /// constructor.
    /// </summary>
    static private readonly System.Collections.Hashtable rowAlignmentByName;
    static private readonly System.Collections.Hashtable rowAlignmentNames;
    /// <summary>
    /// Top, the third argument here, is also the value paired with the first name in the anchor
    /// array.
    /// </summary>
    internal static WelriTec.Fields.Shape.TextBoxAnchor ParseTextBoxAnchor(string A_0)
    {
        // The result is unboxed by the cast, so GetValue must hand back a boxed TextBoxAnchor or
        // its underlying integral type. A boxed value of another enum type throws
        // InvalidCastException, and a null throws NullReferenceException.
        return (WelriTec.Fields.Shape.TextBoxAnchor)DictionaryHelper.GetValue(anchorByName,A_0,WelriTec.Fields.Shape.TextBoxAnchor.Top);
    }
    /// <summary>
    /// Example: TextBoxAnchor.Middle returns the string that DecodeString("au",2) produced when the
    /// table was filled.
    /// </summary>
    internal static string FormatTextBoxAnchor(WelriTec.Fields.Shape.TextBoxAnchor A_0)
    {
        // Keys in anchorNames are boxed TextBoxAnchor values, and boxed enums compare equal only
        // when both type and value match. A boxed int with the same number therefore does not
        // match a key. A (string) cast of a null result yields null, while a non-string result
        // throws InvalidCastException.
        return (string)DictionaryHelper.GetValue(anchorNames,A_0,"");
    }
    /// <summary>
    /// Automatic, the third argument, is the first of the eleven values in the BWMode array.
    /// </summary>
    internal static WelriTec.Fields.Shape.BWMode ParseBWMode(string A_0)
    {
        return (WelriTec.Fields.Shape.BWMode)DictionaryHelper.GetValue(bwModeByName,A_0,WelriTec.Fields.Shape.BWMode.Automatic);
    }
    internal static string FormatBWMode(WelriTec.Fields.Shape.TextBoxAnchor A_0)
    {
        return (string)DictionaryHelper.GetValue(bwModeNames,A_0,"");
    }
    /// <summary>
    /// Solid, the third argument, is the seventh of the eight FillType entries, paired with the
    /// name from DecodeString("br",2).
    /// </summary>
    internal static WelriTec.Fields.Shape.FillType ParseFillType(string A_0)
    {
        return (WelriTec.Fields.Shape.FillType)DictionaryHelper.GetValue(fillTypeByName,A_0,WelriTec.Fields.Shape.FillType.Solid);
    }
    internal static string FormatFillType(WelriTec.Fields.Shape.FillType A_0)
    {
        return (string)DictionaryHelper.GetValue(fillTypeNames,A_0,"");
    }
    /// <summary>
    /// Reads horizontalAlignmentByName, which the static constructor fills with five pairs: Center,
    /// Inside, Left, Outside and Right.
    /// </summary>
    internal static WelriTec.ShapeHorizontalAlignment ParseShapeHorizontalAlignment(string A_0)
    {
        return (WelriTec.ShapeHorizontalAlignment)DictionaryHelper.GetValue(horizontalAlignmentByName,A_0,WelriTec.ShapeHorizontalAlignment.None);
    }
    internal static string FormatShapeHorizontalAlignment(WelriTec.ShapeHorizontalAlignment A_0)
    {
        return (string)DictionaryHelper.GetValue(horizontalAlignmentNames,A_0,"");
    }
    /// <summary>
    /// Column, the third argument, is the third of the eight HorizontalOrigin entries. For example,
    /// the name from DecodeString("am",2) maps to Page.
    /// </summary>
    internal static WelriTec.Documents.HorizontalOrigin ParseHorizontalOrigin(string A_0)
    {
        return (WelriTec.Documents.HorizontalOrigin)DictionaryHelper.GetValue(horizontalOriginByName,A_0,WelriTec.Documents.HorizontalOrigin.Column);
    }
    internal static string FormatHorizontalOrigin(WelriTec.Documents.HorizontalOrigin A_0)
    {
        return (string)DictionaryHelper.GetValue(horizontalOriginNames,A_0,"");
    }
    /// <summary>
    /// Reads the six-entry table, in which None is the last value, paired with the name from
    /// DecodeString("ak",2).
    /// </summary>
    internal static WelriTec.ShapeVerticalAlignment ParseShapeVerticalAlignment(string A_0)
    {
        return (WelriTec.ShapeVerticalAlignment)DictionaryHelper.GetValue(verticalAlignmentByName,A_0,WelriTec.ShapeVerticalAlignment.None);
    }
    internal static string FormatShapeVerticalAlignment(WelriTec.ShapeVerticalAlignment A_0)
    {
        return (string)DictionaryHelper.GetValue(verticalAlignmentNames,A_0,"");
    }
    /// <summary>
    /// Margin, the third argument, is the first of the eight VerticalOrigin entries, paired with
    /// the name from DecodeString("x",2).
    /// </summary>
    internal static WelriTec.Documents.VerticalOrigin ParseVerticalOrigin(string A_0)
    {
        return (WelriTec.Documents.VerticalOrigin)DictionaryHelper.GetValue(verticalOriginByName,A_0,WelriTec.Documents.VerticalOrigin.Margin);
    }
    internal static string FormatVerticalOrigin(WelriTec.Documents.VerticalOrigin A_0)
    {
        return (string)DictionaryHelper.GetValue(verticalOriginNames,A_0,"");
    }
    /// <summary>
    /// Example: the name produced by DecodeString("t",2) maps to ArrowType.Arrow, as paired in the
    /// six-entry arrow array.
    /// </summary>
    internal static WelriTec.Fields.Shape.ArrowType ParseArrowType(string A_0)
    {
        return (WelriTec.Fields.Shape.ArrowType)DictionaryHelper.GetValue(arrowTypeByName,A_0,WelriTec.Fields.Shape.ArrowType.None);
    }
    internal static string FormatArrowType(WelriTec.Fields.Shape.ArrowType A_0)
    {
        return (string)DictionaryHelper.GetValue(arrowTypeNames,A_0,"");
    }
    /// <summary>
    /// None, the third argument, is paired with the name from DecodeString("n",2), the first of the
    /// four ConnectorType entries.
    /// </summary>
    internal static WelriTec.Fields.Shape.ConnectorType ParseConnectorType(string A_0)
    {
        return (WelriTec.Fields.Shape.ConnectorType)DictionaryHelper.GetValue(connectorTypeByName,A_0,WelriTec.Fields.Shape.ConnectorType.None);
    }
    internal static string FormatConnectorType(WelriTec.Fields.Shape.ConnectorType A_0)
    {
        return (string)DictionaryHelper.GetValue(connectorTypeNames,A_0,"");
    }
    /// <summary>
    /// Reads connectionSiteByName, whose four values are None, Rect, Segments and Custom.
    /// </summary>
    internal static WelriTec.Fields.Shape.ConnectionSiteType ParseConnectionSiteType(string A_0)
    {
        return (WelriTec.Fields.Shape.ConnectionSiteType)DictionaryHelper.GetValue(connectionSiteByName,A_0,WelriTec.Fields.Shape.ConnectionSiteType.None);
    }
    internal static string FormatConnectionSiteType(WelriTec.Fields.Shape.ConnectorType A_0)
    {
        return (string)DictionaryHelper.GetValue(connectionSiteNames,A_0,"");
    }
    /// <summary>
    /// Medium, the third argument, is the middle entry of the three-entry width array, paired with
    /// DecodeString("h",2).
    /// </summary>
    internal static WelriTec.StrokeArrowWidth ParseStrokeArrowWidth(string A_0)
    {
        return (WelriTec.StrokeArrowWidth)DictionaryHelper.GetValue(arrowWidthByName,A_0,WelriTec.StrokeArrowWidth.Medium);
    }
    internal static string FormatStrokeArrowWidth(WelriTec.StrokeArrowWidth A_0)
    {
        return (string)DictionaryHelper.GetValue(arrowWidthNames,A_0,"");
    }
    /// <summary>
    /// Medium, the third argument, is paired with the name from DecodeString("e",2) in the
    /// three-entry length array.
    /// </summary>
    internal static WelriTec.StrokeArrowLength ParseStrokeArrowLength(string A_0)
    {
        return (WelriTec.StrokeArrowLength)DictionaryHelper.GetValue(arrowLengthByName,A_0,WelriTec.StrokeArrowLength.Medium);
    }
    internal static string FormatStrokeArrowLength(WelriTec.StrokeArrowLength A_0)
    {
        return (string)DictionaryHelper.GetValue(arrowLengthNames,A_0,"");
    }
    /// <summary>
    /// Left, the third argument, is the first RowAlignment entry, paired with the name from
    /// DecodeString("a",2).
    /// </summary>
    internal static WelriTec.Documents.RowAlignment ParseRowAlignment(string A_0)
    {
        return (WelriTec.Documents.RowAlignment)DictionaryHelper.GetValue(rowAlignmentByName,A_0,WelriTec.Documents.RowAlignment.Left);
    }
    /// <summary>
    /// Example: RowAlignment.Center returns the string from DecodeString("b",2). A cast value such
    /// as (RowAlignment)99 is not a key in the table.
    /// </summary>
    internal static string FormatRowAlignment(WelriTec.Documents.RowAlignment A_0)
    {
        return (string)DictionaryHelper.GetValue(rowAlignmentNames,A_0,"");
    }
    /// <summary>
    /// The runtime runs this constructor once, before any static member of the class is first used.
    /// If it throws, for example from a DecodeString or FillBidirectional call, the failure
    /// surfaces as TypeInitializationException, and every later use of the class fails the same
    /// way.
    /// </summary>
    static ShapeEnumConverter()
    {
        // All 26 tables are created before any fill call, because each call receives two of these
        // instances. The readonly fields can be assigned only here or in their declarations.
        anchorByName = new Hashtable();
        anchorNames = new Hashtable();
        bwModeByName = new Hashtable();
        bwModeNames = new Hashtable();
        fillTypeByName = new Hashtable();
        fillTypeNames = new Hashtable();
        horizontalAlignmentByName = new Hashtable();
        horizontalAlignmentNames = new Hashtable();
        horizontalOriginByName = new Hashtable();
        horizontalOriginNames = new Hashtable();
        verticalAlignmentByName = new Hashtable();
        verticalAlignmentNames = new Hashtable();
        verticalOriginByName = new Hashtable();
        verticalOriginNames = new Hashtable();
        arrowTypeByName = new Hashtable();
        arrowTypeNames = new Hashtable();
        connectorTypeByName = new Hashtable();
        connectorTypeNames = new Hashtable();
        connectionSiteByName = new Hashtable();
        connectionSiteNames = new Hashtable();
        arrowWidthByName = new Hashtable();
        arrowWidthNames = new Hashtable();
        arrowLengthByName = new Hashtable();
        arrowLengthNames = new Hashtable();
        rowAlignmentByName = new Hashtable();
        rowAlignmentNames = new Hashtable();
        // Even indices hold names and odd indices hold the enum values paired with them. The
        // second argument is the name-keyed table and the third the value-keyed one, matching how
        // Parse and Format read them. Each call touches its own two tables, so the calls can run
        // in any order relative to each other.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("a",2), WelriTec.Documents.RowAlignment.Left, global::WelriTec.BookmarkStart.DecodeString("b",2), WelriTec.Documents.RowAlignment.Center, global::WelriTec.BookmarkStart.DecodeString("c",2), WelriTec.Documents.RowAlignment.Right, 
        }, rowAlignmentByName, rowAlignmentNames);
        // Three StrokeArrowLength pairs. The array length must stay even, with each name directly
        // before its value.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("d",2), WelriTec.StrokeArrowLength.Short, global::WelriTec.BookmarkStart.DecodeString("e",2), WelriTec.StrokeArrowLength.Medium, global::WelriTec.BookmarkStart.DecodeString("f",2), WelriTec.StrokeArrowLength.Long, 
        }, arrowLengthByName, arrowLengthNames);
        // Three StrokeArrowWidth pairs: Narrow, Medium and Wide.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("g",2), WelriTec.StrokeArrowWidth.Narrow, global::WelriTec.BookmarkStart.DecodeString("h",2), WelriTec.StrokeArrowWidth.Medium, global::WelriTec.BookmarkStart.DecodeString("i",2), WelriTec.StrokeArrowWidth.Wide, 
        }, arrowWidthByName, arrowWidthNames);
        // Four ConnectionSiteType pairs. Adding an enum member means adding a name and a value
        // together here, or Parse and Format will not know it.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("j",2), WelriTec.Fields.Shape.ConnectionSiteType.None, global::WelriTec.BookmarkStart.DecodeString("k",2), WelriTec.Fields.Shape.ConnectionSiteType.Rect, global::WelriTec.BookmarkStart.DecodeString("l",2), WelriTec.Fields.Shape.ConnectionSiteType.Segments, global::WelriTec.BookmarkStart.DecodeString("m",2), WelriTec.Fields.Shape.ConnectionSiteType.Custom, 
        }, connectionSiteByName, connectionSiteNames);
        // Four ConnectorType pairs, beginning with None.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("n",2), WelriTec.Fields.Shape.ConnectorType.None, global::WelriTec.BookmarkStart.DecodeString("o",2), WelriTec.Fields.Shape.ConnectorType.Straight, global::WelriTec.BookmarkStart.DecodeString("p",2), WelriTec.Fields.Shape.ConnectorType.Bent, global::WelriTec.BookmarkStart.DecodeString("q",2), WelriTec.Fields.Shape.ConnectorType.Curved, 
        }, connectorTypeByName, connectorTypeNames);
        // Six ArrowType pairs. Moving a single element would shift every later name onto the wrong
        // value.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("r",2), WelriTec.Fields.Shape.ArrowType.None, global::WelriTec.BookmarkStart.DecodeString("s",2), WelriTec.Fields.Shape.ArrowType.Stealth, global::WelriTec.BookmarkStart.DecodeString("t",2), WelriTec.Fields.Shape.ArrowType.Arrow, global::WelriTec.BookmarkStart.DecodeString("u",2), WelriTec.Fields.Shape.ArrowType.Diamond, global::WelriTec.BookmarkStart.DecodeString("v",2), WelriTec.Fields.Shape.ArrowType.Oval, global::WelriTec.BookmarkStart.DecodeString("w",2), WelriTec.Fields.Shape.ArrowType.Open, 
        }, arrowTypeByName, arrowTypeNames);
        // Eight VerticalOrigin pairs, from Margin through BottomMarginArea.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("x",2), WelriTec.Documents.VerticalOrigin.Margin, global::WelriTec.BookmarkStart.DecodeString("y",2), WelriTec.Documents.VerticalOrigin.Page, global::WelriTec.BookmarkStart.DecodeString("z",2), WelriTec.Documents.VerticalOrigin.Paragraph, global::WelriTec.BookmarkStart.DecodeString("aa",2), WelriTec.Documents.VerticalOrigin.Line, global::WelriTec.BookmarkStart.DecodeString("ab",2), WelriTec.Documents.VerticalOrigin.OuterMarginArea, global::WelriTec.BookmarkStart.DecodeString("ac",2), WelriTec.Documents.VerticalOrigin.InnerMarginArea, global::WelriTec.BookmarkStart.DecodeString("ad",2), WelriTec.Documents.VerticalOrigin.TopMarginArea, global::WelriTec.BookmarkStart.DecodeString("ae",2), WelriTec.Documents.VerticalOrigin.BottomMarginArea, 
        }, verticalOriginByName, verticalOriginNames);
        // Six ShapeVerticalAlignment pairs. Here None is listed last, not first.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("af",2), WelriTec.ShapeVerticalAlignment.Bottom, global::WelriTec.BookmarkStart.DecodeString("ag",2), WelriTec.ShapeVerticalAlignment.Top, global::WelriTec.BookmarkStart.DecodeString("ah",2), WelriTec.ShapeVerticalAlignment.Center, global::WelriTec.BookmarkStart.DecodeString("ai",2), WelriTec.ShapeVerticalAlignment.Inside, global::WelriTec.BookmarkStart.DecodeString("aj",2), WelriTec.ShapeVerticalAlignment.Outside, global::WelriTec.BookmarkStart.DecodeString("ak",2), WelriTec.ShapeVerticalAlignment.None, 
        }, verticalAlignmentByName, verticalAlignmentNames);
        // Eight HorizontalOrigin pairs, from Margin through RightMarginArea.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("al",2), WelriTec.Documents.HorizontalOrigin.Margin, global::WelriTec.BookmarkStart.DecodeString("am",2), WelriTec.Documents.HorizontalOrigin.Page, global::WelriTec.BookmarkStart.DecodeString("an",2), WelriTec.Documents.HorizontalOrigin.Column, global::WelriTec.BookmarkStart.DecodeString("ao",2), WelriTec.Documents.HorizontalOrigin.Character, global::WelriTec.BookmarkStart.DecodeString("ap",2), WelriTec.Documents.HorizontalOrigin.OuterMarginArea, global::WelriTec.BookmarkStart.DecodeString("aq",2), WelriTec.Documents.HorizontalOrigin.InnerMarginArea, global::WelriTec.BookmarkStart.DecodeString("ar",2), WelriTec.Documents.HorizontalOrigin.LeftMarginArea, global::WelriTec.BookmarkStart.DecodeString("as",2), WelriTec.Documents.HorizontalOrigin.RightMarginArea, 
        }, horizontalOriginByName, horizontalOriginNames);
        // Seven TextBoxAnchor pairs, from Top through BottomCenteredBaseline.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("at",2), WelriTec.Fields.Shape.TextBoxAnchor.Top, global::WelriTec.BookmarkStart.DecodeString("au",2), WelriTec.Fields.Shape.TextBoxAnchor.Middle, global::WelriTec.BookmarkStart.DecodeString("av",2), WelriTec.Fields.Shape.TextBoxAnchor.Bottom, global::WelriTec.BookmarkStart.DecodeString("aw",2), WelriTec.Fields.Shape.TextBoxAnchor.TopCentered, global::WelriTec.BookmarkStart.DecodeString("ax",2), WelriTec.Fields.Shape.TextBoxAnchor.MiddleCentered, global::WelriTec.BookmarkStart.DecodeString("ay",2), WelriTec.Fields.Shape.TextBoxAnchor.BottomCentered, global::WelriTec.BookmarkStart.DecodeString("az",2), WelriTec.Fields.Shape.TextBoxAnchor.BottomCenteredBaseline, 
        }, anchorByName, anchorNames);
        // Eleven BWMode pairs, the longest array in the class, from Automatic through White.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("ba",2), WelriTec.Fields.Shape.BWMode.Automatic, global::WelriTec.BookmarkStart.DecodeString("bb",2), WelriTec.Fields.Shape.BWMode.Black, global::WelriTec.BookmarkStart.DecodeString("bc",2), WelriTec.Fields.Shape.BWMode.BlackTextLine, global::WelriTec.BookmarkStart.DecodeString("bd",2), WelriTec.Fields.Shape.BWMode.HighContrast, global::WelriTec.BookmarkStart.DecodeString("be",2), WelriTec.Fields.Shape.BWMode.Color, global::WelriTec.BookmarkStart.DecodeString("bf",2), WelriTec.Fields.Shape.BWMode.GrayScale, global::WelriTec.BookmarkStart.DecodeString("bg",2), WelriTec.Fields.Shape.BWMode.GrayOutline, global::WelriTec.BookmarkStart.DecodeString("bh",2), WelriTec.Fields.Shape.BWMode.DontShow, global::WelriTec.BookmarkStart.DecodeString("bi",2), WelriTec.Fields.Shape.BWMode.InverseGray, global::WelriTec.BookmarkStart.DecodeString("bj",2), WelriTec.Fields.Shape.BWMode.LightGrayScale, global::WelriTec.BookmarkStart.DecodeString("bk",2), WelriTec.Fields.Shape.BWMode.White, 
        }, bwModeByName, bwModeNames);
        // Eight FillType pairs, from Pattern through Texture, in an order that differs from the
        // enum names' alphabetical listing only by position of Solid and Texture at the end.
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("bl",2), WelriTec.Fields.Shape.FillType.Pattern, global::WelriTec.BookmarkStart.DecodeString("bm",2), WelriTec.Fields.Shape.FillType.Picture, global::WelriTec.BookmarkStart.DecodeString("bn",2), WelriTec.Fields.Shape.FillType.Shade, global::WelriTec.BookmarkStart.DecodeString("bo",2), WelriTec.Fields.Shape.FillType.ShadeCenter, global::WelriTec.BookmarkStart.DecodeString("bp",2), WelriTec.Fields.Shape.FillType.ShadeScale, global::WelriTec.BookmarkStart.DecodeString("bq",2), WelriTec.Fields.Shape.FillType.ShadeShape, global::WelriTec.BookmarkStart.DecodeString("br",2), WelriTec.Fields.Shape.FillType.Solid, global::WelriTec.BookmarkStart.DecodeString("bs",2), WelriTec.Fields.Shape.FillType.Texture, 
        }, fillTypeByName, fillTypeNames);
        // Five ShapeHorizontalAlignment pairs, filled last, using the names from
        // DecodeString("bt",2) through DecodeString("bx",2).
        DictionaryHelper.FillBidirectional(new object[]
        {
            global::WelriTec.BookmarkStart.DecodeString("bt",2), WelriTec.ShapeHorizontalAlignment.Center, global::WelriTec.BookmarkStart.DecodeString("bu",2), WelriTec.ShapeHorizontalAlignment.Inside, global::WelriTec.BookmarkStart.DecodeString("bv",2), WelriTec.ShapeHorizontalAlignment.Left, global::WelriTec.BookmarkStart.DecodeString("bw",2), WelriTec.ShapeHorizontalAlignment.Outside, global::WelriTec.BookmarkStart.DecodeString("bx",2), WelriTec.ShapeHorizontalAlignment.Right, 
        }, horizontalAlignmentByName, horizontalAlignmentNames);
    }
}
