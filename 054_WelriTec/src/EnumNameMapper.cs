/*
 * Converts between text names and WelriTec enum values in both directions, using pairs of static
 * Hashtables. In each pair, one table is searched with a string and the other with a boxed enum
 * value. The static constructor creates all forty-six tables and then loads each pair with one
 * EnumMapHelper.FillMaps call. That call's object array alternates a name with its enum value.
 * Every Parse method passes the caller's string into a name-keyed table, and every Format method
 * passes the enum into the matching value-keyed table, both through EnumMapHelper.GetValue with a
 * fixed default argument. The shown code writes to the tables only inside the static constructor,
 * which the runtime finishes before any Parse or Format call can read them.
 */
using System.Collections;
using WelriTec;
using WelriTec.Documents;
/// <summary>
/// Every member shown is static, so all callers share one set of tables. No instance carries any
/// state of its own.
/// </summary>
internal class EnumNameMapper
{
  /// <summary>
  /// The fields come in pairs: the "ByName" table is what the Parse methods search with a string,
  /// and the "Names" table is what the Format methods search with an enum value. Readonly fixes
  /// only the table references after the static constructor; the entries themselves are put in by
  /// FillMaps calls.
  /// </summary>
  private static readonly Hashtable localeIdsByName;
  /// <summary>
  /// Receives names from the same locale array as localeIdsByName. LocaleIDs.x_none, the parse
  /// default, is not in that array, so it has no name loaded here.
  /// </summary>
  private static readonly Hashtable localeIdNames;
  /// <summary>
  /// Filled from the TextAnchor array in the static constructor. Its Parse default, TextAnchor.Top,
  /// is also listed there under "Top".
  /// </summary>
  private static readonly Hashtable textAnchorsByName;
  private static readonly Hashtable textAnchorNames;
  /// <summary>
  /// Filled from the BlackWhiteMode2 array, which lists eleven names. The Parse default, Automatic,
  /// is also the first name in that array.
  /// </summary>
  private static readonly Hashtable pictureColorModesByName;
  private static readonly Hashtable pictureColorModeNames;
  /// <summary>
  /// Keys for shading styles are GradientFillType names such as "ShadeCenter". The Parse default,
  /// Solid, also has its own "Solid" entry.
  /// </summary>
  private static readonly Hashtable shadingStylesByName;
  private static readonly Hashtable shadingStyleNames;
  private static readonly Hashtable shapeHorizontalAlignmentsByName;
  private static readonly Hashtable shapeHorizontalAlignmentNames;
  private static readonly Hashtable horizontalOriginsByName;
  private static readonly Hashtable horizontalOriginNames;
  private static readonly Hashtable shapeVerticalAlignmentsByName;
  private static readonly Hashtable shapeVerticalAlignmentNames;
  private static readonly Hashtable verticalOriginsByName;
  private static readonly Hashtable verticalOriginNames;
  /// <summary>
  /// Keyed by arrow style names. The values are Choice388 members whose numbers do not follow the
  /// order in which the names are listed.
  /// </summary>
  private static readonly Hashtable arrowStylesByName;
  private static readonly Hashtable arrowStyleNames;
  /// <summary>
  /// Connector names map onto Choice394. Here "None" is Value3, not Value0, and Value3 is also the
  /// Parse default.
  /// </summary>
  private static readonly Hashtable connectorTypesByName;
  private static readonly Hashtable connectorTypeNames;
  /// <summary>
  /// Wrap polygon names map onto Choice398, where "Rect" is Value3 and "Segments" is Value1. The
  /// table order therefore says nothing about the numeric values.
  /// </summary>
  private static readonly Hashtable wrapPolygonTypesByName;
  private static readonly Hashtable wrapPolygonTypeNames;
  /// <summary>
  /// Spacing width names map onto AnchorKind members. "Medium" is Value1, which is also the Parse
  /// default.
  /// </summary>
  private static readonly Hashtable spacingWidthsByName;
  private static readonly Hashtable spacingWidthNames;
  /// <summary>
  /// Date format length names map onto WrapMode members. "Medium" is Value1, which is also the
  /// Parse default.
  /// </summary>
  private static readonly Hashtable dateFormatLengthsByName;
  private static readonly Hashtable dateFormatLengthNames;
  /// <summary>
  /// Unlike every other table here, this one is keyed by lowercase names ("portrait", "landscape").
  /// Because string keys are compared by exact case, callers must pass them in lowercase.
  /// </summary>
  private static readonly Hashtable pageOrientationsByName;
  private static readonly Hashtable pageOrientationNames;
  private static readonly Hashtable rowAlignmentsByName;
  private static readonly Hashtable rowAlignmentNames;
  private static readonly Hashtable textAlignmentsByName;
  private static readonly Hashtable textAlignmentNames;
  private static readonly Hashtable frameHorzAnchorsByName;
  private static readonly Hashtable frameHorzAnchorNames;
  private static readonly Hashtable frameVertAnchorsByName;
  private static readonly Hashtable frameVertAnchorNames;
  private static readonly Hashtable horizontalPositionsByName;
  private static readonly Hashtable horizontalPositionNames;
  private static readonly Hashtable verticalPositionsByName;
  private static readonly Hashtable verticalPositionNames;
  /// <summary>
  /// Includes a "None" entry even though FormatTextFormat never consults the value-keyed partner
  /// table for TextFormat.None.
  /// </summary>
  private static readonly Hashtable textFormatsByName;
  private static readonly Hashtable textFormatNames;
  private static readonly Hashtable verticalAlignmentsByName;
  private static readonly Hashtable verticalAlignmentNames;
  private static readonly Hashtable horizontalAlignmentsByName;
  private static readonly Hashtable horizontalAlignmentNames;

  /// <summary>
  /// Looks up culture-style tags such as "en-US" or "az-Cyrl-AZ" exactly as written, with hyphens.
  /// The string is never rewritten into the underscore form used by the enum member names. The
  /// default argument is x_none, which none of the loaded names map to.
  /// </summary>
  internal static WelriTec.LocaleIDs ParseLocaleId(string name)
  {
    // Example: "de-CH" is loaded, so it is found and yields LocaleIDs.de_CH. "de_CH" with an
    // underscore is not a loaded key, so it takes the path of an unknown name, with x_none as the
    // default argument.
    return (WelriTec.LocaleIDs) EnumMapHelper.GetValue(EnumNameMapper.localeIdsByName, (object) name, (object) WelriTec.LocaleIDs.x_none);
  }

  /// <summary>
  /// Reverse of ParseLocaleId, using the table loaded from the same array, so a loaded value
  /// formats back to the tag it was listed with.
  /// </summary>
  internal static string FormatLocaleId(WelriTec.LocaleIDs localeId)
  {
    // localeId is boxed as a LocaleIDs. A boxed enum only equals another boxed value of the same
    // enum type, so an int with the same number would never match these keys.
    return (string) EnumMapHelper.GetValue(EnumNameMapper.localeIdNames, (object) localeId, (object) string.Empty);
  }

  /// <summary>
  /// The default argument TextAnchor.Top is also the value registered for "Top". An unrecognised
  /// name and "Top" therefore hand back the same anchor through different routes.
  /// </summary>
  internal static TextAnchor ParseTextFrameAlignment(string name)
  {
    return (TextAnchor) EnumMapHelper.GetValue(EnumNameMapper.textAnchorsByName, (object) name, (object) TextAnchor.Top);
  }

  /// <summary>
  /// Formats through textAnchorNames, which holds exactly the ten TextAnchor members listed in the
  /// static constructor. Any other member has no loaded name and gets string.Empty as the default
  /// argument.
  /// </summary>
  internal static string FormatTextFrameAlignment(TextAnchor textAnchor)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.textAnchorNames, (object) textAnchor, (object) string.Empty);
  }

  /// <summary>
  /// Parses picture colour mode names such as "GrayScale" or "InverseGray". Automatic is the
  /// default argument.
  /// </summary>
  internal static BlackWhiteMode2 ParsePictureColorMode(string name)
  {
    return (BlackWhiteMode2) EnumMapHelper.GetValue(EnumNameMapper.pictureColorModesByName, (object) name, (object) BlackWhiteMode2.Automatic);
  }

  /// <summary>
  /// The boxed BlackWhiteMode2 value is the key. Members left out of the eleven-name array fall to
  /// the string.Empty default argument.
  /// </summary>
  internal static string FormatPictureColorMode(BlackWhiteMode2 colorMode)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.pictureColorModeNames, (object) colorMode, (object) string.Empty);
  }

  /// <summary>
  /// Parses fill style names into GradientFillType. Solid is passed as the default argument, so an
  /// unknown name and "Solid" are handed the same value.
  /// </summary>
  internal static GradientFillType ParseShadingStyle(string name)
  {
    return (GradientFillType) EnumMapHelper.GetValue(EnumNameMapper.shadingStylesByName, (object) name, (object) GradientFillType.Solid);
  }

  /// <summary>
  /// Reverse lookup for GradientFillType. Members outside the eleven loaded names fall to the
  /// string.Empty default argument.
  /// </summary>
  internal static string FormatShadingStyle(GradientFillType fillType)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.shadingStyleNames, (object) fillType, (object) string.Empty);
  }

  /// <summary>
  /// None is both the default argument and the value loaded under "None". A caller cannot tell an
  /// explicit "None" from an unknown name by the result alone.
  /// </summary>
  internal static WelriTec.ShapeHorizontalAlignment ParseShapeHorizontalAlignment(string name)
  {
    return (WelriTec.ShapeHorizontalAlignment) EnumMapHelper.GetValue(EnumNameMapper.shapeHorizontalAlignmentsByName, (object) name, (object) WelriTec.ShapeHorizontalAlignment.None);
  }

  /// <summary>
  /// Looks up one of the six ShapeHorizontalAlignment members loaded in the static constructor,
  /// with string.Empty as the default argument.
  /// </summary>
  internal static string FormatShapeHorizontalAlignment(
    WelriTec.ShapeHorizontalAlignment shapeHorizontalAlignment)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.shapeHorizontalAlignmentNames, (object) shapeHorizontalAlignment, (object) string.Empty);
  }

  /// <summary>
  /// The default argument is Column, although Margin is listed first in the horizontal origin
  /// array. The position of an entry in the array has no bearing on which value is the default.
  /// </summary>
  internal static WelriTec.Documents.HorizontalOrigin ParseHorizontalOrigin(string name)
  {
    return (WelriTec.Documents.HorizontalOrigin) EnumMapHelper.GetValue(EnumNameMapper.horizontalOriginsByName, (object) name, (object) WelriTec.Documents.HorizontalOrigin.Column);
  }

  /// <summary>
  /// Formats through the eight-entry horizontal origin table, such as "LeftMarginArea" for
  /// LeftMarginArea.
  /// </summary>
  internal static string FormatHorizontalOrigin(WelriTec.Documents.HorizontalOrigin horizontalOrigin)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.horizontalOriginNames, (object) horizontalOrigin, (object) string.Empty);
  }

  /// <summary>
  /// Mirrors ParseShapeHorizontalAlignment: None is the default argument and is also loaded under
  /// "None".
  /// </summary>
  internal static WelriTec.ShapeVerticalAlignment ParseShapeVerticalAlignment(string name)
  {
    return (WelriTec.ShapeVerticalAlignment) EnumMapHelper.GetValue(EnumNameMapper.shapeVerticalAlignmentsByName, (object) name, (object) WelriTec.ShapeVerticalAlignment.None);
  }

  /// <summary>
  /// Reverse lookup over the seven ShapeVerticalAlignment members listed, with string.Empty as the
  /// default argument.
  /// </summary>
  internal static string FormatShapeVerticalAlignment(
    WelriTec.ShapeVerticalAlignment shapeVerticalAlignment)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.shapeVerticalAlignmentNames, (object) shapeVerticalAlignment, (object) string.Empty);
  }

  /// <summary>
  /// Margin is both the default argument and the first of the eight vertical origin entries.
  /// </summary>
  internal static WelriTec.Documents.VerticalOrigin ParseVerticalOrigin(string name)
  {
    return (WelriTec.Documents.VerticalOrigin) EnumMapHelper.GetValue(EnumNameMapper.verticalOriginsByName, (object) name, (object) WelriTec.Documents.VerticalOrigin.Margin);
  }

  /// <summary>
  /// Vertical origin names include TopMarginArea and BottomMarginArea, where the horizontal table
  /// has LeftMarginArea and RightMarginArea. Each enum has its own table, so the two never mix.
  /// </summary>
  internal static string FormatVerticalOrigin(WelriTec.Documents.VerticalOrigin verticalOrigin)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.verticalOriginNames, (object) verticalOrigin, (object) string.Empty);
  }

  /// <summary>
  /// Choice388.Value0 is both the default argument and the value loaded for "None". Example:
  /// "Stealth" yields Value2, while "Arrow" yields Value1.
  /// </summary>
  internal static Choice388 ParseArrowStyle(string name)
  {
    return (Choice388) EnumMapHelper.GetValue(EnumNameMapper.arrowStylesByName, (object) name, (object) Choice388.Value0);
  }

  /// <summary>
  /// Reverse of ParseArrowStyle. For example, Choice388.Value5 formats to "Open" because the array
  /// pairs those two.
  /// </summary>
  internal static string FormatArrowStyle(Choice388 arrowStyle)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.arrowStyleNames, (object) arrowStyle, (object) string.Empty);
  }

  /// <summary>
  /// The default argument is Choice394.Value3, the value loaded under "None". Example: "Straight"
  /// gives Value0 and "Curved" gives Value2, while an unknown name is handed Value3.
  /// </summary>
  internal static Choice394 ParseConnectorType(string name)
  {
    return (Choice394) EnumMapHelper.GetValue(EnumNameMapper.connectorTypesByName, (object) name, (object) Choice394.Value3);
  }

  /// <summary>
  /// Formats Choice394 through connectorTypeNames. Value3 comes back as "None", not as the first
  /// name in the array.
  /// </summary>
  internal static string FormatConnectorType(Choice394 connectorType)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.connectorTypeNames, (object) connectorType, (object) string.Empty);
  }

  /// <summary>
  /// Choice398.Value0 is the default argument and also the value loaded under "None". "Rect" yields
  /// Value3, not Value1.
  /// </summary>
  internal static Choice398 ParseWrapPolygonType(string name)
  {
    return (Choice398) EnumMapHelper.GetValue(EnumNameMapper.wrapPolygonTypesByName, (object) name, (object) Choice398.Value0);
  }

  /// <summary>
  /// Reads wrapPolygonTypeNames, whose keys are boxed Choice398 values.
  /// </summary>
  internal static string FormatWrapPolygonType(Choice394 wrapPolygonType)
  {
    // The value is converted to Choice398 before boxing because a boxed value of another enum type
    // never equals a boxed Choice398 key, even when the numbers match.
    return (string) EnumMapHelper.GetValue(EnumNameMapper.wrapPolygonTypeNames, (object) (Choice398) wrapPolygonType, (object) string.Empty);
  }

  /// <summary>
  /// Spacing width names "Narrow", "Medium" and "Wide" map to AnchorKind Value0 to Value2. The
  /// default argument is Value1, the value loaded under "Medium".
  /// </summary>
  internal static AnchorKind ParseSpacingWidth(string name)
  {
    return (AnchorKind) EnumMapHelper.GetValue(EnumNameMapper.spacingWidthsByName, (object) name, (object) AnchorKind.Value1);
  }

  /// <summary>
  /// Example: AnchorKind.Value2 formats to "Wide". Any AnchorKind member beyond the three loaded
  /// has only the string.Empty default argument.
  /// </summary>
  internal static string FormatSpacingWidth(AnchorKind spacingWidth)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.spacingWidthNames, (object) spacingWidth, (object) string.Empty);
  }

  /// <summary>
  /// Date format length names "Short", "Medium" and "Long" map to WrapMode Value0 to Value2. The
  /// default argument is Value1, the value loaded under "Medium".
  /// </summary>
  internal static WrapMode ParseDateFormatLength(string name)
  {
    return (WrapMode) EnumMapHelper.GetValue(EnumNameMapper.dateFormatLengthsByName, (object) name, (object) WrapMode.Value1);
  }

  /// <summary>
  /// Example: WrapMode.Value0 formats to "Short", matching the first pair in its array.
  /// </summary>
  internal static string FormatDateFormatLength(WrapMode dateFormatLength)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.dateFormatLengthNames, (object) dateFormatLength, (object) string.Empty);
  }

  /// <summary>
  /// Keys are lowercase and compared by exact case. "landscape" yields Landscape, but "Landscape"
  /// matches no key and so takes the unknown-name path, whose default argument is Portrait.
  /// </summary>
  internal static WelriTec.Documents.PageOrientation ParsePageOrientation(string name)
  {
    return (WelriTec.Documents.PageOrientation) EnumMapHelper.GetValue(EnumNameMapper.pageOrientationsByName, (object) name, (object) WelriTec.Documents.PageOrientation.Portrait);
  }

  /// <summary>
  /// Returns the lowercase forms "portrait" or "landscape". That output matches the keys
  /// ParsePageOrientation expects, so a loaded value round-trips.
  /// </summary>
  internal static string FormatPageOrientation(WelriTec.Documents.PageOrientation pageOrientation)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.pageOrientationNames, (object) pageOrientation, (object) string.Empty);
  }

  /// <summary>
  /// Accepts "Left", "Center" or "Right". Left is also the default argument.
  /// </summary>
  internal static WelriTec.Documents.RowAlignment ParseRowAlignment(string name)
  {
    return (WelriTec.Documents.RowAlignment) EnumMapHelper.GetValue(EnumNameMapper.rowAlignmentsByName, (object) name, (object) WelriTec.Documents.RowAlignment.Left);
  }

  /// <summary>
  /// Reverse lookup over the three RowAlignment members loaded.
  /// </summary>
  internal static string FormatRowAlignment(WelriTec.Documents.RowAlignment rowAlignment)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.rowAlignmentNames, (object) rowAlignment, (object) string.Empty);
  }

  /// <summary>
  /// Auto is the default argument and is also loaded under "Auto", next to Top, Center, Baseline
  /// and Bottom.
  /// </summary>
  internal static WelriTec.Documents.TextAlignment ParseTextAlignment(string name)
  {
    return (WelriTec.Documents.TextAlignment) EnumMapHelper.GetValue(EnumNameMapper.textAlignmentsByName, (object) name, (object) WelriTec.Documents.TextAlignment.Auto);
  }

  /// <summary>
  /// Formats one of the five TextAlignment members loaded in the static constructor, with
  /// string.Empty as the default argument.
  /// </summary>
  internal static string FormatTextAlignment(WelriTec.Documents.TextAlignment textAlignment)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.textAlignmentNames, (object) textAlignment, (object) string.Empty);
  }

  /// <summary>
  /// Page is the default argument. The frame anchor names "Margin" and "Page" also appear in other
  /// tables, but each lookup reads only its own table, so the enum type returned is fixed by the
  /// method called.
  /// </summary>
  internal static WelriTec.Documents.FrameHorzAnchor ParseFrameHorzAnchor(string name)
  {
    return (WelriTec.Documents.FrameHorzAnchor) EnumMapHelper.GetValue(EnumNameMapper.frameHorzAnchorsByName, (object) name, (object) WelriTec.Documents.FrameHorzAnchor.Page);
  }

  /// <summary>
  /// Reverse lookup over Column, Margin and Page.
  /// </summary>
  internal static string FormatFrameHorzAnchor(WelriTec.Documents.FrameHorzAnchor frameHorzAnchor)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.frameHorzAnchorNames, (object) frameHorzAnchor, (object) string.Empty);
  }

  /// <summary>
  /// Page is the default argument, as it is for ParseFrameHorzAnchor. The vertical table lists
  /// "Text" where the horizontal one lists "Column".
  /// </summary>
  internal static WelriTec.Documents.FrameVertAnchor ParseFrameVertAnchor(string name)
  {
    return (WelriTec.Documents.FrameVertAnchor) EnumMapHelper.GetValue(EnumNameMapper.frameVertAnchorsByName, (object) name, (object) WelriTec.Documents.FrameVertAnchor.Page);
  }

  /// <summary>
  /// Reverse lookup over Text, Margin and Page.
  /// </summary>
  internal static string FormatFrameVertAnchor(WelriTec.Documents.FrameVertAnchor frameVertAnchor)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.frameVertAnchorNames, (object) frameVertAnchor, (object) string.Empty);
  }

  /// <summary>
  /// None is both the default argument and the value loaded under "None", among seven horizontal
  /// position names.
  /// </summary>
  internal static WelriTec.HorizontalPosition ParseHorizontalPosition(string name)
  {
    return (WelriTec.HorizontalPosition) EnumMapHelper.GetValue(EnumNameMapper.horizontalPositionsByName, (object) name, (object) WelriTec.HorizontalPosition.None);
  }

  /// <summary>
  /// Formats through horizontalPositionNames. Each of the seven loaded members has exactly one name
  /// listed in the array.
  /// </summary>
  internal static string FormatHorizontalPosition(WelriTec.HorizontalPosition horizontalPosition)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.horizontalPositionNames, (object) horizontalPosition, (object) string.Empty);
  }

  /// <summary>
  /// Same pattern as ParseHorizontalPosition, with Top, Center and Bottom in place of Left, Center
  /// and Right.
  /// </summary>
  internal static WelriTec.VerticalPosition ParseVerticalPosition(string name)
  {
    return (WelriTec.VerticalPosition) EnumMapHelper.GetValue(EnumNameMapper.verticalPositionsByName, (object) name, (object) WelriTec.VerticalPosition.None);
  }

  /// <summary>
  /// Reverse lookup over the seven VerticalPosition members loaded.
  /// </summary>
  internal static string FormatVerticalPosition(WelriTec.VerticalPosition verticalPosition)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.verticalPositionNames, (object) verticalPosition, (object) string.Empty);
  }

  /// <summary>
  /// None is the default argument. Both "None" and any unknown name therefore lead to the same
  /// TextFormat.
  /// </summary>
  internal static WelriTec.Documents.TextFormat ParseTextFormat(string name)
  {
    return (WelriTec.Documents.TextFormat) EnumMapHelper.GetValue(EnumNameMapper.textFormatsByName, (object) name, (object) WelriTec.Documents.TextFormat.None);
  }

  /// <summary>
  /// Unlike the other Format methods, this one checks for one value before any table lookup.
  /// </summary>
  internal static string FormatTextFormat(WelriTec.Documents.TextFormat textFormat)
  {
    // TextFormat.None returns "" directly, even though "None" is loaded for it, so the round trip
    // is uneven: ParseTextFormat("None") gives None, but FormatTextFormat(None) gives "" rather
    // than "None". Any other member, such as Titlecase, is looked up normally and gives
    // "Titlecase".
    return textFormat == WelriTec.Documents.TextFormat.None ? "" : (string) EnumMapHelper.GetValue(EnumNameMapper.textFormatNames, (object) textFormat, (object) string.Empty);
  }

  /// <summary>
  /// The vertical alignment table holds only "Top", "Middle" and "Bottom". Top is also the default
  /// argument.
  /// </summary>
  internal static WelriTec.Documents.VerticalAlignment ParseVerticalAlignment(string name)
  {
    return (WelriTec.Documents.VerticalAlignment) EnumMapHelper.GetValue(EnumNameMapper.verticalAlignmentsByName, (object) name, (object) WelriTec.Documents.VerticalAlignment.Top);
  }

  /// <summary>
  /// Reverse lookup over the three VerticalAlignment members loaded.
  /// </summary>
  internal static string FormatVerticalAlignment(WelriTec.Documents.VerticalAlignment verticalAlignment)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.verticalAlignmentNames, (object) verticalAlignment, (object) string.Empty);
  }

  /// <summary>
  /// Left is the default argument and is one of nine horizontal alignment names, which include
  /// "Distribute" and "ThaiDistribute".
  /// </summary>
  internal static WelriTec.Documents.HorizontalAlignment ParseHorizontalAlignment(string name)
  {
    return (WelriTec.Documents.HorizontalAlignment) EnumMapHelper.GetValue(EnumNameMapper.horizontalAlignmentsByName, (object) name, (object) WelriTec.Documents.HorizontalAlignment.Left);
  }

  /// <summary>
  /// Members of HorizontalAlignment not among the nine loaded get the string.Empty default
  /// argument.
  /// </summary>
  internal static string FormatHorizontalAlignment(WelriTec.Documents.HorizontalAlignment horizontalAlignment)
  {
    return (string) EnumMapHelper.GetValue(EnumNameMapper.horizontalAlignmentNames, (object) horizontalAlignment, (object) string.Empty);
  }

  /// <summary>
  /// The runtime runs this once, before the first access to any static member, and blocks other
  /// threads until it finishes. Every Parse and Format call therefore sees fully loaded tables.
  /// </summary>
  static EnumNameMapper()
  {
    // Every table must exist before any FillMaps call below, because each call receives its two
    // tables as arguments. The parameterless Hashtable constructor uses each key's own Equals and
    // GetHashCode: string keys match by exact case, and boxed enum keys match only within the same
    // enum type.
    EnumNameMapper.localeIdsByName = new Hashtable();
    EnumNameMapper.localeIdNames = new Hashtable();
    EnumNameMapper.textAnchorsByName = new Hashtable();
    EnumNameMapper.textAnchorNames = new Hashtable();
    EnumNameMapper.pictureColorModesByName = new Hashtable();
    EnumNameMapper.pictureColorModeNames = new Hashtable();
    EnumNameMapper.shadingStylesByName = new Hashtable();
    EnumNameMapper.shadingStyleNames = new Hashtable();
    EnumNameMapper.shapeHorizontalAlignmentsByName = new Hashtable();
    EnumNameMapper.shapeHorizontalAlignmentNames = new Hashtable();
    EnumNameMapper.horizontalOriginsByName = new Hashtable();
    EnumNameMapper.horizontalOriginNames = new Hashtable();
    EnumNameMapper.shapeVerticalAlignmentsByName = new Hashtable();
    EnumNameMapper.shapeVerticalAlignmentNames = new Hashtable();
    EnumNameMapper.verticalOriginsByName = new Hashtable();
    EnumNameMapper.verticalOriginNames = new Hashtable();
    EnumNameMapper.arrowStylesByName = new Hashtable();
    EnumNameMapper.arrowStyleNames = new Hashtable();
    EnumNameMapper.connectorTypesByName = new Hashtable();
    EnumNameMapper.connectorTypeNames = new Hashtable();
    EnumNameMapper.wrapPolygonTypesByName = new Hashtable();
    EnumNameMapper.wrapPolygonTypeNames = new Hashtable();
    EnumNameMapper.spacingWidthsByName = new Hashtable();
    EnumNameMapper.spacingWidthNames = new Hashtable();
    EnumNameMapper.dateFormatLengthsByName = new Hashtable();
    EnumNameMapper.dateFormatLengthNames = new Hashtable();
    EnumNameMapper.pageOrientationsByName = new Hashtable();
    EnumNameMapper.pageOrientationNames = new Hashtable();
    EnumNameMapper.rowAlignmentsByName = new Hashtable();
    EnumNameMapper.rowAlignmentNames = new Hashtable();
    EnumNameMapper.textAlignmentsByName = new Hashtable();
    EnumNameMapper.textAlignmentNames = new Hashtable();
    EnumNameMapper.frameHorzAnchorsByName = new Hashtable();
    EnumNameMapper.frameHorzAnchorNames = new Hashtable();
    EnumNameMapper.frameVertAnchorsByName = new Hashtable();
    EnumNameMapper.frameVertAnchorNames = new Hashtable();
    EnumNameMapper.horizontalPositionsByName = new Hashtable();
    EnumNameMapper.horizontalPositionNames = new Hashtable();
    EnumNameMapper.verticalPositionsByName = new Hashtable();
    EnumNameMapper.verticalPositionNames = new Hashtable();
    EnumNameMapper.textFormatsByName = new Hashtable();
    EnumNameMapper.textFormatNames = new Hashtable();
    EnumNameMapper.verticalAlignmentsByName = new Hashtable();
    EnumNameMapper.verticalAlignmentNames = new Hashtable();
    EnumNameMapper.horizontalAlignmentsByName = new Hashtable();
    EnumNameMapper.horizontalAlignmentNames = new Hashtable();

    // The FillMaps calls can run in any order, since each writes only the pair it is given. Each
    // array holds a name at even positions and its enum value at the odd position right after it,
    // and the name-keyed table is passed before the value-keyed one.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Center", (object) WelriTec.Documents.HorizontalAlignment.Center,
      (object) "Justify", (object) WelriTec.Documents.HorizontalAlignment.Justify,
      (object) "Left", (object) WelriTec.Documents.HorizontalAlignment.Left,
      (object) "Right", (object) WelriTec.Documents.HorizontalAlignment.Right,
      (object) "Distribute", (object) WelriTec.Documents.HorizontalAlignment.Distribute,
      (object) "HightKashida", (object) WelriTec.Documents.HorizontalAlignment.HightKashida,
      (object) "LowKashida", (object) WelriTec.Documents.HorizontalAlignment.LowKashida,
      (object) "MediumKashida", (object) WelriTec.Documents.HorizontalAlignment.MediumKashida,
      (object) "ThaiDistribute", (object) WelriTec.Documents.HorizontalAlignment.ThaiDistribute
    }, EnumNameMapper.horizontalAlignmentsByName, EnumNameMapper.horizontalAlignmentNames);

    // Vertical alignment: three pairs, with "Middle" rather than "Center" as the name for the
    // middle value.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Top", (object) WelriTec.Documents.VerticalAlignment.Top,
      (object) "Middle", (object) WelriTec.Documents.VerticalAlignment.Middle,
      (object) "Bottom", (object) WelriTec.Documents.VerticalAlignment.Bottom
    }, EnumNameMapper.verticalAlignmentsByName, EnumNameMapper.verticalAlignmentNames);

    // Loads "None" into both TextFormat tables. Parsing uses it, while formatting None is answered
    // earlier by FormatTextFormat.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Uppercase", (object) WelriTec.Documents.TextFormat.Uppercase,
      (object) "Lowercase", (object) WelriTec.Documents.TextFormat.Lowercase,
      (object) "FirstCapital", (object) WelriTec.Documents.TextFormat.FirstCapital,
      (object) "Titlecase", (object) WelriTec.Documents.TextFormat.Titlecase,
      (object) "None", (object) WelriTec.Documents.TextFormat.None
    }, EnumNameMapper.textFormatsByName, EnumNameMapper.textFormatNames);

    // Seven vertical position pairs. "Inside", "Outside" and "Inline" are shared with the
    // horizontal list that follows, each for its own enum type.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "None", (object) WelriTec.VerticalPosition.None,
      (object) "Top", (object) WelriTec.VerticalPosition.Top,
      (object) "Center", (object) WelriTec.VerticalPosition.Center,
      (object) "Bottom", (object) WelriTec.VerticalPosition.Bottom,
      (object) "Inside", (object) WelriTec.VerticalPosition.Inside,
      (object) "Outside", (object) WelriTec.VerticalPosition.Outside,
      (object) "Inline", (object) WelriTec.VerticalPosition.Inline
    }, EnumNameMapper.verticalPositionsByName, EnumNameMapper.verticalPositionNames);

    // Seven horizontal position pairs, parallel to the vertical list above but with Left and Right
    // in place of Top and Bottom.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "None", (object) WelriTec.HorizontalPosition.None,
      (object) "Left", (object) WelriTec.HorizontalPosition.Left,
      (object) "Center", (object) WelriTec.HorizontalPosition.Center,
      (object) "Right", (object) WelriTec.HorizontalPosition.Right,
      (object) "Inside", (object) WelriTec.HorizontalPosition.Inside,
      (object) "Outside", (object) WelriTec.HorizontalPosition.Outside,
      (object) "Inline", (object) WelriTec.HorizontalPosition.Inline
    }, EnumNameMapper.horizontalPositionsByName, EnumNameMapper.horizontalPositionNames);

    // Frame vertical anchor: three pairs keyed "Text", "Margin" and "Page".
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Text", (object) WelriTec.Documents.FrameVertAnchor.Text,
      (object) "Margin", (object) WelriTec.Documents.FrameVertAnchor.Margin,
      (object) "Page", (object) WelriTec.Documents.FrameVertAnchor.Page
    }, EnumNameMapper.frameVertAnchorsByName, EnumNameMapper.frameVertAnchorNames);

    // Frame horizontal anchor: three pairs keyed "Column", "Margin" and "Page".
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Column", (object) WelriTec.Documents.FrameHorzAnchor.Column,
      (object) "Margin", (object) WelriTec.Documents.FrameHorzAnchor.Margin,
      (object) "Page", (object) WelriTec.Documents.FrameHorzAnchor.Page
    }, EnumNameMapper.frameHorzAnchorsByName, EnumNameMapper.frameHorzAnchorNames);

    // Five text alignment pairs, including "Baseline" and "Auto".
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Top", (object) WelriTec.Documents.TextAlignment.Top,
      (object) "Center", (object) WelriTec.Documents.TextAlignment.Center,
      (object) "Baseline", (object) WelriTec.Documents.TextAlignment.Baseline,
      (object) "Bottom", (object) WelriTec.Documents.TextAlignment.Bottom,
      (object) "Auto", (object) WelriTec.Documents.TextAlignment.Auto
    }, EnumNameMapper.textAlignmentsByName, EnumNameMapper.textAlignmentNames);

    // Row alignment: three pairs, Left, Center and Right.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Left", (object) WelriTec.Documents.RowAlignment.Left,
      (object) "Center", (object) WelriTec.Documents.RowAlignment.Center,
      (object) "Right", (object) WelriTec.Documents.RowAlignment.Right
    }, EnumNameMapper.rowAlignmentsByName, EnumNameMapper.rowAlignmentNames);

    // The only pair loaded with lowercase names, which is why ParsePageOrientation needs lowercase
    // input.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "portrait", (object) WelriTec.Documents.PageOrientation.Portrait,
      (object) "landscape", (object) WelriTec.Documents.PageOrientation.Landscape
    }, EnumNameMapper.pageOrientationsByName, EnumNameMapper.pageOrientationNames);

    // Date format lengths map to WrapMode members by number: Short to Value0, Medium to Value1 and
    // Long to Value2.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Short", (object) WrapMode.Value0,
      (object) "Medium", (object) WrapMode.Value1,
      (object) "Long", (object) WrapMode.Value2
    }, EnumNameMapper.dateFormatLengthsByName, EnumNameMapper.dateFormatLengthNames);

    // Spacing widths map to AnchorKind members by number: Narrow to Value0, Medium to Value1 and
    // Wide to Value2.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Narrow", (object) AnchorKind.Value0,
      (object) "Medium", (object) AnchorKind.Value1,
      (object) "Wide", (object) AnchorKind.Value2
    }, EnumNameMapper.spacingWidthsByName, EnumNameMapper.spacingWidthNames);

    // The listed order is None, Rect, Segments, Custom, but the values are Value0, Value3, Value1,
    // Value2. Keep each name beside its own value when editing rather than renumbering by
    // position.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "None", (object) Choice398.Value0,
      (object) "Rect", (object) Choice398.Value3,
      (object) "Segments", (object) Choice398.Value1,
      (object) "Custom", (object) Choice398.Value2
    }, EnumNameMapper.wrapPolygonTypesByName, EnumNameMapper.wrapPolygonTypeNames);

    // "None" is paired with Value3 and the three shaped connectors with Value0 to Value2, which is
    // why ParseConnectorType defaults to Value3.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "None", (object) Choice394.Value3,
      (object) "Straight", (object) Choice394.Value0,
      (object) "Bent", (object) Choice394.Value1,
      (object) "Curved", (object) Choice394.Value2
    }, EnumNameMapper.connectorTypesByName, EnumNameMapper.connectorTypeNames);

    // Six arrow style pairs. "Stealth" is listed before "Arrow" but has the higher value, Value2
    // against Value1.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "None", (object) Choice388.Value0,
      (object) "Stealth", (object) Choice388.Value2,
      (object) "Arrow", (object) Choice388.Value1,
      (object) "Diamond", (object) Choice388.Value3,
      (object) "Oval", (object) Choice388.Value4,
      (object) "Open", (object) Choice388.Value5
    }, EnumNameMapper.arrowStylesByName, EnumNameMapper.arrowStyleNames);

    // Eight vertical origin pairs, from "Margin" to "BottomMarginArea".
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Margin", (object) WelriTec.Documents.VerticalOrigin.Margin,
      (object) "Page", (object) WelriTec.Documents.VerticalOrigin.Page,
      (object) "Paragraph", (object) WelriTec.Documents.VerticalOrigin.Paragraph,
      (object) "Line", (object) WelriTec.Documents.VerticalOrigin.Line,
      (object) "OuterMarginArea", (object) WelriTec.Documents.VerticalOrigin.OuterMarginArea,
      (object) "InnerMarginArea", (object) WelriTec.Documents.VerticalOrigin.InnerMarginArea,
      (object) "TopMarginArea", (object) WelriTec.Documents.VerticalOrigin.TopMarginArea,
      (object) "BottomMarginArea", (object) WelriTec.Documents.VerticalOrigin.BottomMarginArea
    }, EnumNameMapper.verticalOriginsByName, EnumNameMapper.verticalOriginNames);

    // Seven shape vertical alignment pairs, listed in alphabetical order of name.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Bottom", (object) WelriTec.ShapeVerticalAlignment.Bottom,
      (object) "Center", (object) WelriTec.ShapeVerticalAlignment.Center,
      (object) "Inline", (object) WelriTec.ShapeVerticalAlignment.Inline,
      (object) "Inside", (object) WelriTec.ShapeVerticalAlignment.Inside,
      (object) "None", (object) WelriTec.ShapeVerticalAlignment.None,
      (object) "Outside", (object) WelriTec.ShapeVerticalAlignment.Outside,
      (object) "Top", (object) WelriTec.ShapeVerticalAlignment.Top
    }, EnumNameMapper.shapeVerticalAlignmentsByName, EnumNameMapper.shapeVerticalAlignmentNames);

    // Eight horizontal origin pairs. Column is the parse default even though Margin comes first
    // here.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Margin", (object) WelriTec.Documents.HorizontalOrigin.Margin,
      (object) "Page", (object) WelriTec.Documents.HorizontalOrigin.Page,
      (object) "Column", (object) WelriTec.Documents.HorizontalOrigin.Column,
      (object) "Character", (object) WelriTec.Documents.HorizontalOrigin.Character,
      (object) "OuterMarginArea", (object) WelriTec.Documents.HorizontalOrigin.OuterMarginArea,
      (object) "InnerMarginArea", (object) WelriTec.Documents.HorizontalOrigin.InnerMarginArea,
      (object) "LeftMarginArea", (object) WelriTec.Documents.HorizontalOrigin.LeftMarginArea,
      (object) "RightMarginArea", (object) WelriTec.Documents.HorizontalOrigin.RightMarginArea
    }, EnumNameMapper.horizontalOriginsByName, EnumNameMapper.horizontalOriginNames);

    // Locale tags use hyphens and are matched exactly as listed, including three-part tags such as
    // "az-Cyrl-AZ" and "es-ES-tradnl" and the numeric region "en-029". The bare "nl" is paired
    // with LocaleIDs.const_251. Any tag missing from this array parses only to the x_none default
    // argument.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "af-ZA", (object) WelriTec.LocaleIDs.af_ZA,
      (object) "am-ET", (object) WelriTec.LocaleIDs.am_ET,
      (object) "ar-AE", (object) WelriTec.LocaleIDs.ar_AE,
      (object) "ar-BH", (object) WelriTec.LocaleIDs.ar_BH,
      (object) "ar-DZ", (object) WelriTec.LocaleIDs.ar_DZ,
      (object) "ar-EG", (object) WelriTec.LocaleIDs.ar_EG,
      (object) "ar-IQ", (object) WelriTec.LocaleIDs.ar_IQ,
      (object) "ar-JO", (object) WelriTec.LocaleIDs.ar_JO,
      (object) "ar-KW", (object) WelriTec.LocaleIDs.ar_KW,
      (object) "ar-LB", (object) WelriTec.LocaleIDs.ar_LB,
      (object) "ar-LY", (object) WelriTec.LocaleIDs.ar_LY,
      (object) "ar-MA", (object) WelriTec.LocaleIDs.ar_MA,
      (object) "ar-OM", (object) WelriTec.LocaleIDs.ar_OM,
      (object) "ar-QA", (object) WelriTec.LocaleIDs.ar_QA,
      (object) "ar-SA", (object) WelriTec.LocaleIDs.ar_SA,
      (object) "ar-SY", (object) WelriTec.LocaleIDs.ar_SY,
      (object) "ar-TN", (object) WelriTec.LocaleIDs.ar_TN,
      (object) "ar-YE", (object) WelriTec.LocaleIDs.ar_YE,
      (object) "arn-CL", (object) WelriTec.LocaleIDs.arn_CL,
      (object) "as-IN", (object) WelriTec.LocaleIDs.as_IN,
      (object) "az-Cyrl-AZ", (object) WelriTec.LocaleIDs.az_Cyrl_AZ,
      (object) "az-Latn-AZ", (object) WelriTec.LocaleIDs.az_Latn_AZ,
      (object) "ba-RU", (object) WelriTec.LocaleIDs.ba_RU,
      (object) "be-BY", (object) WelriTec.LocaleIDs.be_BY,
      (object) "bg-BG", (object) WelriTec.LocaleIDs.bg_BG,
      (object) "bin-NG", (object) WelriTec.LocaleIDs.bin_NG,
      (object) "bn-BD", (object) WelriTec.LocaleIDs.bn_BD,
      (object) "bn-IN", (object) WelriTec.LocaleIDs.bn_IN,
      (object) "bo-BT", (object) WelriTec.LocaleIDs.bo_BT,
      (object) "bo-CN", (object) WelriTec.LocaleIDs.bo_CN,
      (object) "br-FR", (object) WelriTec.LocaleIDs.br_FR,
      (object) "bs-Cyrl-BA", (object) WelriTec.LocaleIDs.bs_Cyrl_BA,
      (object) "bs-Latn-BA", (object) WelriTec.LocaleIDs.bs_Latn_BA,
      (object) "ca-ES", (object) WelriTec.LocaleIDs.ca_ES,
      (object) "chr-US", (object) WelriTec.LocaleIDs.chr_US,
      (object) "co-FR", (object) WelriTec.LocaleIDs.co_FR,
      (object) "cs-CZ", (object) WelriTec.LocaleIDs.cs_CZ,
      (object) "cy-GB", (object) WelriTec.LocaleIDs.cy_GB,
      (object) "da-DK", (object) WelriTec.LocaleIDs.da_DK,
      (object) "de-AT", (object) WelriTec.LocaleIDs.de_AT,
      (object) "de-CH", (object) WelriTec.LocaleIDs.de_CH,
      (object) "de-DE", (object) WelriTec.LocaleIDs.de_DE,
      (object) "de-LI", (object) WelriTec.LocaleIDs.de_LI,
      (object) "de-LU", (object) WelriTec.LocaleIDs.de_LU,
      (object) "dsb-DE", (object) WelriTec.LocaleIDs.dsb_DE,
      (object) "dv-MV", (object) WelriTec.LocaleIDs.dv_MV,
      (object) "el-GR", (object) WelriTec.LocaleIDs.el_GR,
      (object) "en-029", (object) WelriTec.LocaleIDs.en_029,
      (object) "en-AU", (object) WelriTec.LocaleIDs.en_AU,
      (object) "en-BZ", (object) WelriTec.LocaleIDs.en_BZ,
      (object) "en-CA", (object) WelriTec.LocaleIDs.en_CA,
      (object) "en-GB", (object) WelriTec.LocaleIDs.en_GB,
      (object) "en-HK", (object) WelriTec.LocaleIDs.en_HK,
      (object) "en-ID", (object) WelriTec.LocaleIDs.en_ID,
      (object) "en-IE", (object) WelriTec.LocaleIDs.en_IE,
      (object) "en-IN", (object) WelriTec.LocaleIDs.en_IN,
      (object) "en-JM", (object) WelriTec.LocaleIDs.en_JM,
      (object) "en-MY", (object) WelriTec.LocaleIDs.en_MY,
      (object) "en-NZ", (object) WelriTec.LocaleIDs.en_NZ,
      (object) "en-PH", (object) WelriTec.LocaleIDs.en_PH,
      (object) "en-SG", (object) WelriTec.LocaleIDs.en_SG,
      (object) "en-TT", (object) WelriTec.LocaleIDs.en_TT,
      (object) "en-US", (object) WelriTec.LocaleIDs.en_US,
      (object) "en-ZA", (object) WelriTec.LocaleIDs.en_ZA,
      (object) "en-ZW", (object) WelriTec.LocaleIDs.en_ZW,
      (object) "es-AR", (object) WelriTec.LocaleIDs.es_AR,
      (object) "es-BO", (object) WelriTec.LocaleIDs.es_BO,
      (object) "es-CL", (object) WelriTec.LocaleIDs.es_CL,
      (object) "es-CO", (object) WelriTec.LocaleIDs.es_CO,
      (object) "es-CR", (object) WelriTec.LocaleIDs.es_CR,
      (object) "es-DO", (object) WelriTec.LocaleIDs.es_DO,
      (object) "es-EC", (object) WelriTec.LocaleIDs.es_EC,
      (object) "es-ES", (object) WelriTec.LocaleIDs.es_ES,
      (object) "es-ES-tradnl", (object) WelriTec.LocaleIDs.es_ES_tradnl,
      (object) "es-GT", (object) WelriTec.LocaleIDs.es_GT,
      (object) "es-HN", (object) WelriTec.LocaleIDs.es_HN,
      (object) "es-MX", (object) WelriTec.LocaleIDs.es_MX,
      (object) "es-NI", (object) WelriTec.LocaleIDs.es_NI,
      (object) "es-PA", (object) WelriTec.LocaleIDs.es_PA,
      (object) "es-PE", (object) WelriTec.LocaleIDs.es_PE,
      (object) "es-PR", (object) WelriTec.LocaleIDs.es_PR,
      (object) "es-PY", (object) WelriTec.LocaleIDs.es_PY,
      (object) "es-SV", (object) WelriTec.LocaleIDs.es_SV,
      (object) "es-US", (object) WelriTec.LocaleIDs.es_US,
      (object) "es-UY", (object) WelriTec.LocaleIDs.es_UY,
      (object) "es-VE", (object) WelriTec.LocaleIDs.es_VE,
      (object) "et-EE", (object) WelriTec.LocaleIDs.et_EE,
      (object) "eu-ES", (object) WelriTec.LocaleIDs.eu_ES,
      (object) "fa-IR", (object) WelriTec.LocaleIDs.fa_IR,
      (object) "ff-NG", (object) WelriTec.LocaleIDs.ff_NG,
      (object) "fi-FI", (object) WelriTec.LocaleIDs.fi_FI,
      (object) "fil-PH", (object) WelriTec.LocaleIDs.fil_PH,
      (object) "fo-FO", (object) WelriTec.LocaleIDs.fo_FO,
      (object) "fr-BE", (object) WelriTec.LocaleIDs.fr_BE,
      (object) "fr-CA", (object) WelriTec.LocaleIDs.fr_CA,
      (object) "fr-CD", (object) WelriTec.LocaleIDs.fr_CD,
      (object) "fr-CH", (object) WelriTec.LocaleIDs.fr_CH,
      (object) "fr-CI", (object) WelriTec.LocaleIDs.fr_CI,
      (object) "fr-CM", (object) WelriTec.LocaleIDs.fr_CM,
      (object) "fr-FR", (object) WelriTec.LocaleIDs.fr_FR,
      (object) "fr-fr-WINDIES", (object) WelriTec.LocaleIDs.fr_fr_WINDIES,
      (object) "fr-HT", (object) WelriTec.LocaleIDs.fr_HT,
      (object) "fr-LU", (object) WelriTec.LocaleIDs.fr_LU,
      (object) "fr-MA", (object) WelriTec.LocaleIDs.fr_MA,
      (object) "fr-MC", (object) WelriTec.LocaleIDs.fr_MC,
      (object) "fr-ML", (object) WelriTec.LocaleIDs.fr_ML,
      (object) "fr-RE", (object) WelriTec.LocaleIDs.fr_RE,
      (object) "fr-SN", (object) WelriTec.LocaleIDs.fr_SN,
      (object) "fy-NL", (object) WelriTec.LocaleIDs.fy_NL,
      (object) "ga-IE", (object) WelriTec.LocaleIDs.ga_IE,
      (object) "gd-GB", (object) WelriTec.LocaleIDs.gd_GB,
      (object) "gl-ES", (object) WelriTec.LocaleIDs.gl_ES,
      (object) "gn-PY", (object) WelriTec.LocaleIDs.gn_PY,
      (object) "gsw-FR", (object) WelriTec.LocaleIDs.gsw_FR,
      (object) "gu-IN", (object) WelriTec.LocaleIDs.gu_IN,
      (object) "guz-EC", (object) WelriTec.LocaleIDs.guz_EC,
      (object) "guz-PE", (object) WelriTec.LocaleIDs.guz_PE,
      (object) "ha-Latn-NG", (object) WelriTec.LocaleIDs.ha_Latn_NG,
      (object) "haw-US", (object) WelriTec.LocaleIDs.haw_US,
      (object) "he-IL", (object) WelriTec.LocaleIDs.he_IL,
      (object) "hi-IN", (object) WelriTec.LocaleIDs.hi_IN,
      (object) "hr-BA", (object) WelriTec.LocaleIDs.hr_BA,
      (object) "hr-HR", (object) WelriTec.LocaleIDs.hr_HR,
      (object) "hsb-DE", (object) WelriTec.LocaleIDs.hsb_DE,
      (object) "hu-HU", (object) WelriTec.LocaleIDs.hu_HU,
      (object) "hy-AM", (object) WelriTec.LocaleIDs.hy_AM,
      (object) "ibb-NG", (object) WelriTec.LocaleIDs.ibb_NG,
      (object) "id-ID", (object) WelriTec.LocaleIDs.id_ID,
      (object) "ig-NG", (object) WelriTec.LocaleIDs.ig_NG,
      (object) "ii-CN", (object) WelriTec.LocaleIDs.ii_CN,
      (object) "is-IS", (object) WelriTec.LocaleIDs.is_IS,
      (object) "it-CH", (object) WelriTec.LocaleIDs.it_CH,
      (object) "it-IT", (object) WelriTec.LocaleIDs.it_IT,
      (object) "iu-Cans-CA", (object) WelriTec.LocaleIDs.iu_Cans_CA,
      (object) "iu-Latn-CA", (object) WelriTec.LocaleIDs.iu_Latn_CA,
      (object) "ja-JP", (object) WelriTec.LocaleIDs.ja_JP,
      (object) "ka-GE", (object) WelriTec.LocaleIDs.ka_GE,
      (object) "kk-KZ", (object) WelriTec.LocaleIDs.kk_KZ,
      (object) "kl-GL", (object) WelriTec.LocaleIDs.kl_GL,
      (object) "km-KH", (object) WelriTec.LocaleIDs.km_KH,
      (object) "kn-IN", (object) WelriTec.LocaleIDs.kn_IN,
      (object) "ko-KR", (object) WelriTec.LocaleIDs.ko_KR,
      (object) "kok-IN", (object) WelriTec.LocaleIDs.kok_IN,
      (object) "kr-NG", (object) WelriTec.LocaleIDs.kr_NG,
      (object) "ks-Arab", (object) WelriTec.LocaleIDs.ks_Arab,
      (object) "ks-Deva", (object) WelriTec.LocaleIDs.ks_Deva,
      (object) "ky-KG", (object) WelriTec.LocaleIDs.ky_KG,
      (object) "la-Latn", (object) WelriTec.LocaleIDs.la_Latn,
      (object) "lb-LU", (object) WelriTec.LocaleIDs.lb_LU,
      (object) "lo-LA", (object) WelriTec.LocaleIDs.lo_LA,
      (object) "lt-LT", (object) WelriTec.LocaleIDs.lt_LT,
      (object) "lv-LV", (object) WelriTec.LocaleIDs.lv_LV,
      (object) "mi-NZ", (object) WelriTec.LocaleIDs.mi_NZ,
      (object) "mk-MK", (object) WelriTec.LocaleIDs.mk_MK,
      (object) "ml-IN", (object) WelriTec.LocaleIDs.ml_IN,
      (object) "mn-MN", (object) WelriTec.LocaleIDs.mn_MN,
      (object) "mn-Mong-CN", (object) WelriTec.LocaleIDs.mn_Mong_CN,
      (object) "mni-IN", (object) WelriTec.LocaleIDs.mni_IN,
      (object) "moh-CA", (object) WelriTec.LocaleIDs.moh_CA,
      (object) "mr-IN", (object) WelriTec.LocaleIDs.mr_IN,
      (object) "ms-BN", (object) WelriTec.LocaleIDs.ms_BN,
      (object) "ms-MY", (object) WelriTec.LocaleIDs.ms_MY,
      (object) "mt-MT", (object) WelriTec.LocaleIDs.mt_MT,
      (object) "my-MM", (object) WelriTec.LocaleIDs.my_MM,
      (object) "nb-NO", (object) WelriTec.LocaleIDs.nb_NO,
      (object) "ne-IN", (object) WelriTec.LocaleIDs.ne_IN,
      (object) "ne-NP", (object) WelriTec.LocaleIDs.ne_NP,
      (object) "nl", (object) WelriTec.LocaleIDs.const_251,
      (object) "nl-BE", (object) WelriTec.LocaleIDs.nl_BE,
      (object) "nl-NL", (object) WelriTec.LocaleIDs.nl_NL,
      (object) "nn-NO", (object) WelriTec.LocaleIDs.nn_NO,
      (object) "nso-ZA", (object) WelriTec.LocaleIDs.nso_ZA,
      (object) "oc-FR", (object) WelriTec.LocaleIDs.oc_FR,
      (object) "om-Ethi-ET", (object) WelriTec.LocaleIDs.om_Ethi_ET,
      (object) "or-IN", (object) WelriTec.LocaleIDs.or_IN,
      (object) "pa-IN", (object) WelriTec.LocaleIDs.pa_IN,
      (object) "pa-PK", (object) WelriTec.LocaleIDs.pa_PK,
      (object) "pap-AN", (object) WelriTec.LocaleIDs.pap_AN,
      (object) "pl-PL", (object) WelriTec.LocaleIDs.pl_PL,
      (object) "prs-AF", (object) WelriTec.LocaleIDs.prs_AF,
      (object) "ps-AF", (object) WelriTec.LocaleIDs.ps_AF,
      (object) "pt-BR", (object) WelriTec.LocaleIDs.pt_BR,
      (object) "pt-PT", (object) WelriTec.LocaleIDs.pt_PT,
      (object) "qut-GT", (object) WelriTec.LocaleIDs.qut_GT,
      (object) "quz-BO", (object) WelriTec.LocaleIDs.quz_BO,
      (object) "quz-EC", (object) WelriTec.LocaleIDs.guz_EC,
      (object) "quz-PE", (object) WelriTec.LocaleIDs.guz_PE,
      (object) "rm-CH", (object) WelriTec.LocaleIDs.rm_CH,
      (object) "ro-MO", (object) WelriTec.LocaleIDs.ro_MO,
      (object) "ro-RO", (object) WelriTec.LocaleIDs.ro_RO,
      (object) "ru-MO", (object) WelriTec.LocaleIDs.ru_MO,
      (object) "ru-RU", (object) WelriTec.LocaleIDs.ru_RU,
      (object) "rw-RW", (object) WelriTec.LocaleIDs.rw_RW,
      (object) "sa-IN", (object) WelriTec.LocaleIDs.sa_IN,
      (object) "sah-RU", (object) WelriTec.LocaleIDs.sah_RU,
      (object) "sd-Arab-PK", (object) WelriTec.LocaleIDs.sd_Arab_PK,
      (object) "sd-Deva-IN", (object) WelriTec.LocaleIDs.sd_Deva_IN,
      (object) "se-FI", (object) WelriTec.LocaleIDs.se_FI,
      (object) "se-NO", (object) WelriTec.LocaleIDs.se_NO,
      (object) "se-SE", (object) WelriTec.LocaleIDs.se_SE,
      (object) "si-LK", (object) WelriTec.LocaleIDs.si_LK,
      (object) "sk-SK", (object) WelriTec.LocaleIDs.sk_SK,
      (object) "sl-SI", (object) WelriTec.LocaleIDs.sl_SI,
      (object) "sma-NO", (object) WelriTec.LocaleIDs.sma_NO,
      (object) "sma-SE", (object) WelriTec.LocaleIDs.sma_SE,
      (object) "smj-NO", (object) WelriTec.LocaleIDs.smj_NO,
      (object) "smj-SE", (object) WelriTec.LocaleIDs.smj_SE,
      (object) "smn-FI", (object) WelriTec.LocaleIDs.smn_FI,
      (object) "sms-FI", (object) WelriTec.LocaleIDs.sms_FI,
      (object) "so-SO", (object) WelriTec.LocaleIDs.so_SO,
      (object) "sq-AL", (object) WelriTec.LocaleIDs.sq_AL,
      (object) "sr-Cyrl-BA", (object) WelriTec.LocaleIDs.sr_Cyrl_BA,
      (object) "sr-Cyrl-CS", (object) WelriTec.LocaleIDs.sr_Cyrl_CS,
      (object) "sr-Latn-BA", (object) WelriTec.LocaleIDs.sr_Latn_BA,
      (object) "sr-Latn-CS", (object) WelriTec.LocaleIDs.sr_Latn_CS,
      (object) "st-ZA", (object) WelriTec.LocaleIDs.st_ZA,
      (object) "sv-FI", (object) WelriTec.LocaleIDs.sv_FI,
      (object) "sv-SE", (object) WelriTec.LocaleIDs.sv_SE,
      (object) "sw-KE", (object) WelriTec.LocaleIDs.sw_KE,
      (object) "syr-SY", (object) WelriTec.LocaleIDs.syr_SY,
      (object) "ta-IN", (object) WelriTec.LocaleIDs.ta_IN,
      (object) "te-IN", (object) WelriTec.LocaleIDs.te_IN,
      (object) "tg-Cyrl-TJ", (object) WelriTec.LocaleIDs.tg_Cyrl_TJ,
      (object) "th-TH", (object) WelriTec.LocaleIDs.th_TH,
      (object) "ti-ER", (object) WelriTec.LocaleIDs.ti_ER,
      (object) "ti-ET", (object) WelriTec.LocaleIDs.ti_ET,
      (object) "tk-TM", (object) WelriTec.LocaleIDs.tk_TM,
      (object) "tn-ZA", (object) WelriTec.LocaleIDs.tn_ZA,
      (object) "tr-TR", (object) WelriTec.LocaleIDs.tr_TR,
      (object) "ts-ZA", (object) WelriTec.LocaleIDs.ts_ZA,
      (object) "tt-RU", (object) WelriTec.LocaleIDs.tt_RU,
      (object) "tzm-Arab-MA", (object) WelriTec.LocaleIDs.tzm_Arab_MA,
      (object) "tzm-Latn-DZ", (object) WelriTec.LocaleIDs.tzm_Latn_DZ,
      (object) "ug-CN", (object) WelriTec.LocaleIDs.ug_CN,
      (object) "uk-UA", (object) WelriTec.LocaleIDs.uk_UA,
      (object) "ur-PK", (object) WelriTec.LocaleIDs.ur_PK,
      (object) "uz-Cyrl-UZ", (object) WelriTec.LocaleIDs.uz_Cyrl_UZ,
      (object) "uz-Latn-UZ", (object) WelriTec.LocaleIDs.uz_Latn_UZ,
      (object) "ve-ZA", (object) WelriTec.LocaleIDs.ve_ZA,
      (object) "vi-VN", (object) WelriTec.LocaleIDs.vi_VN,
      (object) "wo-SN", (object) WelriTec.LocaleIDs.wo_SN,
      (object) "xh-ZA", (object) WelriTec.LocaleIDs.xh_ZA,
      (object) "yi-Hebr", (object) WelriTec.LocaleIDs.yi_Hebr,
      (object) "yo-NG", (object) WelriTec.LocaleIDs.yo_NG,
      (object) "zh-CN", (object) WelriTec.LocaleIDs.zh_CN,
      (object) "zh-HK", (object) WelriTec.LocaleIDs.zh_HK,
      (object) "zh-MO", (object) WelriTec.LocaleIDs.zh_MO,
      (object) "zh-SG", (object) WelriTec.LocaleIDs.zh_SG,
      (object) "zh-TW", (object) WelriTec.LocaleIDs.zh_TW,
      (object) "zu-ZA", (object) WelriTec.LocaleIDs.zu_ZA
    }, EnumNameMapper.localeIdsByName, EnumNameMapper.localeIdNames);

    // Ten text anchor pairs. The names combine a vertical position with optional "Centered" and
    // "Baseline" parts.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Top", (object) TextAnchor.Top,
      (object) "Middle", (object) TextAnchor.Middle,
      (object) "Bottom", (object) TextAnchor.Bottom,
      (object) "TopCentered", (object) TextAnchor.TopCentered,
      (object) "MiddleCentered", (object) TextAnchor.MiddleCentered,
      (object) "BottomCentered", (object) TextAnchor.BottomCentered,
      (object) "TopBaseline", (object) TextAnchor.TopBaseline,
      (object) "BottomBaseline", (object) TextAnchor.BottomBaseline,
      (object) "TopCenteredBaseline", (object) TextAnchor.TopCenteredBaseline,
      (object) "BottomBenteredBaseline", (object) TextAnchor.BottomCenteredBaseline
    }, EnumNameMapper.textAnchorsByName, EnumNameMapper.textAnchorNames);

    // Eleven picture colour mode pairs, from "Automatic" through "White".
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Automatic", (object) BlackWhiteMode2.Automatic,
      (object) "Black", (object) BlackWhiteMode2.Black,
      (object) "BlackTextLines", (object) BlackWhiteMode2.BlackTextLines,
      (object) "HighContrast", (object) BlackWhiteMode2.HighContrast,
      (object) "Color", (object) BlackWhiteMode2.Color,
      (object) "GrayScale", (object) BlackWhiteMode2.GrayScale,
      (object) "GrayOutline", (object) BlackWhiteMode2.GrayOutline,
      (object) "DontShow", (object) BlackWhiteMode2.DontShow,
      (object) "InverseGray", (object) BlackWhiteMode2.InverseGray,
      (object) "LightGrayScale", (object) BlackWhiteMode2.LightGrayScale,
      (object) "White", (object) BlackWhiteMode2.White
    }, EnumNameMapper.pictureColorModesByName, EnumNameMapper.pictureColorModeNames);

    // Eleven shading style pairs, covering solid, pattern, picture, texture, background and
    // several "Shade" variants.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Background", (object) GradientFillType.Background,
      (object) "Pattern", (object) GradientFillType.Pattern,
      (object) "Picture", (object) GradientFillType.Picture,
      (object) "Shade", (object) GradientFillType.Shade,
      (object) "ShadeCenter", (object) GradientFillType.ShadeCenter,
      (object) "ShadeScale", (object) GradientFillType.ShadeScale,
      (object) "ShadeShape", (object) GradientFillType.ShadeShape,
      (object) "ShadeTitle", (object) GradientFillType.ShadeTitle,
      (object) "ShadeUnscale", (object) GradientFillType.ShadeUnscale,
      (object) "Solid", (object) GradientFillType.Solid,
      (object) "Texture", (object) GradientFillType.Texture
    }, EnumNameMapper.shadingStylesByName, EnumNameMapper.shadingStyleNames);

    // Six shape horizontal alignment pairs, loaded last. Because the static constructor finishes
    // before any lookup runs, this position puts them at no disadvantage.
    EnumMapHelper.FillMaps(new object[]
    {
      (object) "Center", (object) WelriTec.ShapeHorizontalAlignment.Center,
      (object) "Inside", (object) WelriTec.ShapeHorizontalAlignment.Inside,
      (object) "Left", (object) WelriTec.ShapeHorizontalAlignment.Left,
      (object) "None", (object) WelriTec.ShapeHorizontalAlignment.None,
      (object) "Outside", (object) WelriTec.ShapeHorizontalAlignment.Outside,
      (object) "Right", (object) WelriTec.ShapeHorizontalAlignment.Right
    }, EnumNameMapper.shapeHorizontalAlignmentsByName, EnumNameMapper.shapeHorizontalAlignmentNames);
  }
}
