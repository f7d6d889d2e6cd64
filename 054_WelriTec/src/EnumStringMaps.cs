/*
 * Holds two Hashtables per enum type, one keyed by a string and one keyed by the enum value, and
 * answers conversions in both directions. The static constructor hands DictionaryHelper.ᜁ one
 * object array per enum type, in which BookmarkStart.b results alternate with enum values,
 * together with the name-keyed table and then the value-keyed table. Each XFromName method passes
 * its name-keyed table, the caller's string and a per-type enum value to DictionaryHelper.ᜀ, then
 * casts the result to the enum. Each NameFromX method passes the value-keyed table, the enum value
 * and string.Empty, then casts the result to string. The language runs the static constructor
 * before any static member is first used, so every lookup comes after all of those ᜁ calls.
 */
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

/// <summary>
/// Has no instance members; all state sits in private static fields, and the class is not partial,
/// so the methods in this class are the only code that can reach the tables.
/// </summary>
internal class EnumStringMaps
{
	/// <summary>
	/// Name-keyed LocaleIDs table, read only by LocaleIdFromName. readonly fixes only the
	/// reference, not the table's contents. Built with the default Hashtable constructor, so a
	/// string key matches by ordinal, case-sensitive equality.
	/// </summary>
	private static readonly Hashtable localeIdsByName = new Hashtable();

	/// <summary>
	/// Value-keyed LocaleIDs table, read only by NameFromLocaleId. Its keys are boxed enums, and
	/// two boxed enums are equal keys only when both the enum type and the number match. A boxed
	/// int with the same number is a different key.
	/// </summary>
	private static readonly Hashtable namesByLocaleId = new Hashtable();

	/// <summary>
	/// Name-keyed TextBoxAnchor table, given to DictionaryHelper.ᜁ with a ten-pair array and read
	/// only by TextBoxAnchorFromName.
	/// </summary>
	private static readonly Hashtable textBoxAnchorsByName = new Hashtable();

	/// <summary>
	/// Value-keyed TextBoxAnchor table, read only by NameFromTextBoxAnchor.
	/// </summary>
	private static readonly Hashtable namesByTextBoxAnchor = new Hashtable();

	/// <summary>
	/// Name-keyed BWMode table, set up from an eleven-pair array.
	/// </summary>
	private static readonly Hashtable bwModesByName = new Hashtable();

	/// <summary>
	/// Value-keyed BWMode table, read only by NameFromBWMode.
	/// </summary>
	private static readonly Hashtable namesByBWMode = new Hashtable();

	/// <summary>
	/// Name-keyed FillType table, set up from eleven pairs, the same count as BWMode.
	/// </summary>
	private static readonly Hashtable fillTypesByName = new Hashtable();

	/// <summary>
	/// Value-keyed FillType table, read only by NameFromFillType.
	/// </summary>
	private static readonly Hashtable namesByFillType = new Hashtable();

	/// <summary>
	/// Name-keyed ShapeHorizontalAlignment table, set up from six pairs by the last call in the
	/// static constructor.
	/// </summary>
	private static readonly Hashtable shapeHorizontalAlignmentsByName = new Hashtable();

	/// <summary>
	/// Value-keyed ShapeHorizontalAlignment table, read only by NameFromShapeHorizontalAlignment.
	/// </summary>
	private static readonly Hashtable namesByShapeHorizontalAlignment = new Hashtable();

	/// <summary>
	/// Name-keyed HorizontalOrigin table, set up from eight pairs.
	/// </summary>
	private static readonly Hashtable horizontalOriginsByName = new Hashtable();

	/// <summary>
	/// Value-keyed HorizontalOrigin table, read only by NameFromHorizontalOrigin.
	/// </summary>
	private static readonly Hashtable namesByHorizontalOrigin = new Hashtable();

	/// <summary>
	/// Name-keyed ShapeVerticalAlignment table. Its seven pairs include None, the value
	/// ShapeVerticalAlignmentFromName passes as its third argument.
	/// </summary>
	private static readonly Hashtable shapeVerticalAlignmentsByName = new Hashtable();

	/// <summary>
	/// Value-keyed ShapeVerticalAlignment table, read only by NameFromShapeVerticalAlignment.
	/// </summary>
	private static readonly Hashtable namesByShapeVerticalAlignment = new Hashtable();

	/// <summary>
	/// Name-keyed VerticalOrigin table, set up from eight pairs.
	/// </summary>
	private static readonly Hashtable verticalOriginsByName = new Hashtable();

	/// <summary>
	/// Value-keyed VerticalOrigin table, read only by NameFromVerticalOrigin.
	/// </summary>
	private static readonly Hashtable namesByVerticalOrigin = new Hashtable();

	/// <summary>
	/// Name-keyed ArrowType table, set up from six pairs.
	/// </summary>
	private static readonly Hashtable arrowTypesByName = new Hashtable();

	/// <summary>
	/// Value-keyed ArrowType table, read only by NameFromArrowType.
	/// </summary>
	private static readonly Hashtable namesByArrowType = new Hashtable();

	/// <summary>
	/// Name-keyed ConnectorType table, set up from four pairs.
	/// </summary>
	private static readonly Hashtable connectorTypesByName = new Hashtable();

	/// <summary>
	/// Value-keyed ConnectorType table, read only by NameFromConnectorType.
	/// </summary>
	private static readonly Hashtable namesByConnectorType = new Hashtable();

	/// <summary>
	/// Name-keyed ConnectionSiteType table, set up from four pairs.
	/// </summary>
	private static readonly Hashtable connectionSiteTypesByName = new Hashtable();

	/// <summary>
	/// Value-keyed table given the ConnectionSiteType pairs, and read only by
	/// NameFromConnectionSiteType.
	/// </summary>
	private static readonly Hashtable namesByConnectionSiteType = new Hashtable();

	/// <summary>
	/// Name-keyed StrokeArrowWidth table, set up from three pairs.
	/// </summary>
	private static readonly Hashtable strokeArrowWidthsByName = new Hashtable();

	/// <summary>
	/// Value-keyed StrokeArrowWidth table, read only by NameFromStrokeArrowWidth.
	/// </summary>
	private static readonly Hashtable namesByStrokeArrowWidth = new Hashtable();

	/// <summary>
	/// Name-keyed StrokeArrowLength table, set up from three pairs that mirror the width pairs in
	/// count.
	/// </summary>
	private static readonly Hashtable strokeArrowLengthsByName = new Hashtable();

	/// <summary>
	/// Value-keyed StrokeArrowLength table, read only by NameFromStrokeArrowLength.
	/// </summary>
	private static readonly Hashtable namesByStrokeArrowLength = new Hashtable();

	/// <summary>
	/// Name-keyed PageOrientation table, set up from the smallest array in the static constructor:
	/// two pairs.
	/// </summary>
	private static readonly Hashtable pageOrientationsByName = new Hashtable();

	/// <summary>
	/// Value-keyed PageOrientation table, read only by NameFromPageOrientation.
	/// </summary>
	private static readonly Hashtable namesByPageOrientation = new Hashtable();

	/// <summary>
	/// Name-keyed RowAlignment table, set up from three pairs.
	/// </summary>
	private static readonly Hashtable rowAlignmentsByName = new Hashtable();

	/// <summary>
	/// Value-keyed RowAlignment table, read only by NameFromRowAlignment.
	/// </summary>
	private static readonly Hashtable namesByRowAlignment = new Hashtable();

	/// <summary>
	/// Name-keyed TextAlignment table, set up from five pairs.
	/// </summary>
	private static readonly Hashtable textAlignmentsByName = new Hashtable();

	/// <summary>
	/// Value-keyed TextAlignment table, read only by NameFromTextAlignment.
	/// </summary>
	private static readonly Hashtable namesByTextAlignment = new Hashtable();

	/// <summary>
	/// Name-keyed FrameHorzAnchor table, set up from three pairs.
	/// </summary>
	private static readonly Hashtable frameHorzAnchorsByName = new Hashtable();

	/// <summary>
	/// Value-keyed FrameHorzAnchor table, read only by NameFromFrameHorzAnchor.
	/// </summary>
	private static readonly Hashtable namesByFrameHorzAnchor = new Hashtable();

	/// <summary>
	/// Name-keyed FrameVertAnchor table, set up from three pairs.
	/// </summary>
	private static readonly Hashtable frameVertAnchorsByName = new Hashtable();

	/// <summary>
	/// Value-keyed FrameVertAnchor table, read only by NameFromFrameVertAnchor.
	/// </summary>
	private static readonly Hashtable namesByFrameVertAnchor = new Hashtable();

	/// <summary>
	/// Name-keyed HorizontalPosition table, set up from seven pairs.
	/// </summary>
	private static readonly Hashtable horizontalPositionsByName = new Hashtable();

	/// <summary>
	/// Value-keyed HorizontalPosition table, read only by NameFromHorizontalPosition.
	/// </summary>
	private static readonly Hashtable namesByHorizontalPosition = new Hashtable();

	/// <summary>
	/// Name-keyed VerticalPosition table, set up from seven pairs that match the HorizontalPosition
	/// ones in shape.
	/// </summary>
	private static readonly Hashtable verticalPositionsByName = new Hashtable();

	/// <summary>
	/// Value-keyed VerticalPosition table, read only by NameFromVerticalPosition.
	/// </summary>
	private static readonly Hashtable namesByVerticalPosition = new Hashtable();

	/// <summary>
	/// Name-keyed TextFormat table. Its five pairs include TextFormat.None, which
	/// TextFormatFromName can therefore reach through this table.
	/// </summary>
	private static readonly Hashtable textFormatsByName = new Hashtable();

	/// <summary>
	/// Value-keyed TextFormat table. NameFromTextFormat returns early for TextFormat.None, so that
	/// value never reaches this table through that method.
	/// </summary>
	private static readonly Hashtable namesByTextFormat = new Hashtable();

	/// <summary>
	/// Name-keyed VerticalAlignment table, set up from three pairs.
	/// </summary>
	private static readonly Hashtable verticalAlignmentsByName = new Hashtable();

	/// <summary>
	/// Value-keyed VerticalAlignment table, read only by NameFromVerticalAlignment.
	/// </summary>
	private static readonly Hashtable namesByVerticalAlignment = new Hashtable();

	/// <summary>
	/// Name-keyed HorizontalAlignment table, given to the first DictionaryHelper.ᜁ call in the
	/// static constructor with eight pairs.
	/// </summary>
	private static readonly Hashtable horizontalAlignmentsByName = new Hashtable();

	/// <summary>
	/// Value-keyed HorizontalAlignment table, read only by NameFromHorizontalAlignment.
	/// </summary>
	private static readonly Hashtable namesByHorizontalAlignment = new Hashtable();

	/// <summary>
	/// Passes localeIdsByName, the caller's name and LocaleIDs.x_none to DictionaryHelper.ᜀ, then
	/// unboxes the returned object through the (LocaleIDs) cast. Unboxing a null result would throw
	/// NullReferenceException. Unlike the third arguments of the other FromName methods, x_none is
	/// not among the pairs registered for its enum in the static constructor.
	/// </summary>
	internal static LocaleIDs LocaleIdFromName(string name)
	{
		return (LocaleIDs)DictionaryHelper.ᜀ(localeIdsByName, name, LocaleIDs.x_none);
	}

	/// <summary>
	/// Passes namesByLocaleId, the value boxed as object, and string.Empty to DictionaryHelper.ᜀ.
	/// The (string) cast lets a null result through as null and throws InvalidCastException on any
	/// object that is not a string.
	/// </summary>
	internal static string NameFromLocaleId(LocaleIDs value)
	{
		return (string)DictionaryHelper.ᜀ(namesByLocaleId, value, string.Empty);
	}

	/// <summary>
	/// Same route as LocaleIdFromName, with textBoxAnchorsByName and TextBoxAnchor.Top as the third
	/// argument. Top is the first of the ten registered TextBoxAnchor pairs.
	/// </summary>
	internal static TextBoxAnchor TextBoxAnchorFromName(string name)
	{
		return (TextBoxAnchor)DictionaryHelper.ᜀ(textBoxAnchorsByName, name, TextBoxAnchor.Top);
	}

	/// <summary>
	/// Passes namesByTextBoxAnchor, the boxed value and string.Empty to DictionaryHelper.ᜀ and
	/// casts the result to string.
	/// </summary>
	internal static string NameFromTextBoxAnchor(TextBoxAnchor value)
	{
		return (string)DictionaryHelper.ᜀ(namesByTextBoxAnchor, value, string.Empty);
	}

	/// <summary>
	/// Uses bwModesByName with BWMode.Automatic as third argument. Automatic is the first of the
	/// eleven registered BWMode pairs.
	/// </summary>
	internal static BWMode BWModeFromName(string name)
	{
		return (BWMode)DictionaryHelper.ᜀ(bwModesByName, name, BWMode.Automatic);
	}

	/// <summary>
	/// Looks up through namesByBWMode with string.Empty as third argument, and casts the result to
	/// string.
	/// </summary>
	internal static string NameFromBWMode(BWMode value)
	{
		return (string)DictionaryHelper.ᜀ(namesByBWMode, value, string.Empty);
	}

	/// <summary>
	/// Uses fillTypesByName with FillType.Solid as third argument. Solid is the tenth of the eleven
	/// registered FillType pairs, not the first.
	/// </summary>
	internal static FillType FillTypeFromName(string name)
	{
		return (FillType)DictionaryHelper.ᜀ(fillTypesByName, name, FillType.Solid);
	}

	/// <summary>
	/// Uses namesByFillType and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromFillType(FillType value)
	{
		return (string)DictionaryHelper.ᜀ(namesByFillType, value, string.Empty);
	}

	/// <summary>
	/// Uses shapeHorizontalAlignmentsByName with ShapeHorizontalAlignment.None as third argument.
	/// None is also one of the six registered pairs.
	/// </summary>
	internal static ShapeHorizontalAlignment ShapeHorizontalAlignmentFromName(string name)
	{
		return (ShapeHorizontalAlignment)DictionaryHelper.ᜀ(shapeHorizontalAlignmentsByName, name, ShapeHorizontalAlignment.None);
	}

	/// <summary>
	/// Uses namesByShapeHorizontalAlignment and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromShapeHorizontalAlignment(ShapeHorizontalAlignment value)
	{
		return (string)DictionaryHelper.ᜀ(namesByShapeHorizontalAlignment, value, string.Empty);
	}

	/// <summary>
	/// Uses horizontalOriginsByName with HorizontalOrigin.Column as third argument. Column is the
	/// third of the eight registered pairs.
	/// </summary>
	internal static HorizontalOrigin HorizontalOriginFromName(string name)
	{
		return (HorizontalOrigin)DictionaryHelper.ᜀ(horizontalOriginsByName, name, HorizontalOrigin.Column);
	}

	/// <summary>
	/// Uses namesByHorizontalOrigin and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromHorizontalOrigin(HorizontalOrigin value)
	{
		return (string)DictionaryHelper.ᜀ(namesByHorizontalOrigin, value, string.Empty);
	}

	/// <summary>
	/// Uses shapeVerticalAlignmentsByName with ShapeVerticalAlignment.None as third argument. None
	/// is the fifth of the seven registered pairs.
	/// </summary>
	internal static ShapeVerticalAlignment ShapeVerticalAlignmentFromName(string name)
	{
		return (ShapeVerticalAlignment)DictionaryHelper.ᜀ(shapeVerticalAlignmentsByName, name, ShapeVerticalAlignment.None);
	}

	/// <summary>
	/// Uses namesByShapeVerticalAlignment and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromShapeVerticalAlignment(ShapeVerticalAlignment value)
	{
		return (string)DictionaryHelper.ᜀ(namesByShapeVerticalAlignment, value, string.Empty);
	}

	/// <summary>
	/// Uses verticalOriginsByName with VerticalOrigin.Margin as third argument. Margin is the first
	/// of the eight registered pairs.
	/// </summary>
	internal static VerticalOrigin VerticalOriginFromName(string name)
	{
		return (VerticalOrigin)DictionaryHelper.ᜀ(verticalOriginsByName, name, VerticalOrigin.Margin);
	}

	/// <summary>
	/// Uses namesByVerticalOrigin and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromVerticalOrigin(VerticalOrigin value)
	{
		return (string)DictionaryHelper.ᜀ(namesByVerticalOrigin, value, string.Empty);
	}

	/// <summary>
	/// Uses arrowTypesByName with ArrowType.None as third argument. None is the first of the six
	/// registered pairs.
	/// </summary>
	internal static ArrowType ArrowTypeFromName(string name)
	{
		return (ArrowType)DictionaryHelper.ᜀ(arrowTypesByName, name, ArrowType.None);
	}

	/// <summary>
	/// Uses namesByArrowType and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromArrowType(ArrowType value)
	{
		return (string)DictionaryHelper.ᜀ(namesByArrowType, value, string.Empty);
	}

	/// <summary>
	/// Uses connectorTypesByName with ConnectorType.None as third argument. None is the first of
	/// the four registered pairs.
	/// </summary>
	internal static ConnectorType ConnectorTypeFromName(string name)
	{
		return (ConnectorType)DictionaryHelper.ᜀ(connectorTypesByName, name, ConnectorType.None);
	}

	/// <summary>
	/// Uses namesByConnectorType and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromConnectorType(ConnectorType value)
	{
		return (string)DictionaryHelper.ᜀ(namesByConnectorType, value, string.Empty);
	}

	/// <summary>
	/// Uses connectionSiteTypesByName with ConnectionSiteType.None as third argument. None is the
	/// first of the four registered pairs.
	/// </summary>
	internal static ConnectionSiteType ConnectionSiteTypeFromName(string name)
	{
		return (ConnectionSiteType)DictionaryHelper.ᜀ(connectionSiteTypesByName, name, ConnectionSiteType.None);
	}

	/// <summary>
	/// Passes namesByConnectionSiteType, the caller's value boxed as object, and string.Empty to
	/// DictionaryHelper.ᜀ, then casts the result to string.
	/// </summary>
	internal static string NameFromConnectionSiteType(ConnectorType value)
	{
		return (string)DictionaryHelper.ᜀ(namesByConnectionSiteType, value, string.Empty);
	}

	/// <summary>
	/// Uses strokeArrowWidthsByName with StrokeArrowWidth.Medium, the middle of the three
	/// registered pairs, as third argument.
	/// </summary>
	internal static StrokeArrowWidth StrokeArrowWidthFromName(string name)
	{
		return (StrokeArrowWidth)DictionaryHelper.ᜀ(strokeArrowWidthsByName, name, StrokeArrowWidth.Medium);
	}

	/// <summary>
	/// Uses namesByStrokeArrowWidth and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromStrokeArrowWidth(StrokeArrowWidth value)
	{
		return (string)DictionaryHelper.ᜀ(namesByStrokeArrowWidth, value, string.Empty);
	}

	/// <summary>
	/// Uses strokeArrowLengthsByName with StrokeArrowLength.Medium, the middle of the three
	/// registered pairs, as third argument.
	/// </summary>
	internal static StrokeArrowLength StrokeArrowLengthFromName(string name)
	{
		return (StrokeArrowLength)DictionaryHelper.ᜀ(strokeArrowLengthsByName, name, StrokeArrowLength.Medium);
	}

	/// <summary>
	/// Uses namesByStrokeArrowLength and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromStrokeArrowLength(StrokeArrowLength value)
	{
		return (string)DictionaryHelper.ᜀ(namesByStrokeArrowLength, value, string.Empty);
	}

	/// <summary>
	/// Uses pageOrientationsByName with PageOrientation.Portrait, the first of the two registered
	/// pairs, as third argument.
	/// </summary>
	internal static PageOrientation PageOrientationFromName(string name)
	{
		return (PageOrientation)DictionaryHelper.ᜀ(pageOrientationsByName, name, PageOrientation.Portrait);
	}

	/// <summary>
	/// Uses namesByPageOrientation and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromPageOrientation(PageOrientation value)
	{
		return (string)DictionaryHelper.ᜀ(namesByPageOrientation, value, string.Empty);
	}

	/// <summary>
	/// Uses rowAlignmentsByName with RowAlignment.Left, the first of the three registered pairs, as
	/// third argument.
	/// </summary>
	internal static RowAlignment RowAlignmentFromName(string name)
	{
		return (RowAlignment)DictionaryHelper.ᜀ(rowAlignmentsByName, name, RowAlignment.Left);
	}

	/// <summary>
	/// Uses namesByRowAlignment and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromRowAlignment(RowAlignment value)
	{
		return (string)DictionaryHelper.ᜀ(namesByRowAlignment, value, string.Empty);
	}

	/// <summary>
	/// Uses textAlignmentsByName with TextAlignment.Auto, the last of the five registered pairs, as
	/// third argument.
	/// </summary>
	internal static TextAlignment TextAlignmentFromName(string name)
	{
		return (TextAlignment)DictionaryHelper.ᜀ(textAlignmentsByName, name, TextAlignment.Auto);
	}

	/// <summary>
	/// Uses namesByTextAlignment and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromTextAlignment(TextAlignment value)
	{
		return (string)DictionaryHelper.ᜀ(namesByTextAlignment, value, string.Empty);
	}

	/// <summary>
	/// Uses frameHorzAnchorsByName with FrameHorzAnchor.Page, the last of the three registered
	/// pairs, as third argument.
	/// </summary>
	internal static FrameHorzAnchor FrameHorzAnchorFromName(string name)
	{
		return (FrameHorzAnchor)DictionaryHelper.ᜀ(frameHorzAnchorsByName, name, FrameHorzAnchor.Page);
	}

	/// <summary>
	/// Uses namesByFrameHorzAnchor and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromFrameHorzAnchor(FrameHorzAnchor value)
	{
		return (string)DictionaryHelper.ᜀ(namesByFrameHorzAnchor, value, string.Empty);
	}

	/// <summary>
	/// Uses frameVertAnchorsByName with FrameVertAnchor.Page, again the last of three pairs, as
	/// third argument.
	/// </summary>
	internal static FrameVertAnchor FrameVertAnchorFromName(string name)
	{
		return (FrameVertAnchor)DictionaryHelper.ᜀ(frameVertAnchorsByName, name, FrameVertAnchor.Page);
	}

	/// <summary>
	/// Uses namesByFrameVertAnchor and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromFrameVertAnchor(FrameVertAnchor value)
	{
		return (string)DictionaryHelper.ᜀ(namesByFrameVertAnchor, value, string.Empty);
	}

	/// <summary>
	/// Uses horizontalPositionsByName with HorizontalPosition.None, the first of the seven
	/// registered pairs, as third argument.
	/// </summary>
	internal static HorizontalPosition HorizontalPositionFromName(string name)
	{
		return (HorizontalPosition)DictionaryHelper.ᜀ(horizontalPositionsByName, name, HorizontalPosition.None);
	}

	/// <summary>
	/// Uses namesByHorizontalPosition and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromHorizontalPosition(HorizontalPosition value)
	{
		return (string)DictionaryHelper.ᜀ(namesByHorizontalPosition, value, string.Empty);
	}

	/// <summary>
	/// Uses verticalPositionsByName with VerticalPosition.None, the first of the seven registered
	/// pairs, as third argument.
	/// </summary>
	internal static VerticalPosition VerticalPositionFromName(string name)
	{
		return (VerticalPosition)DictionaryHelper.ᜀ(verticalPositionsByName, name, VerticalPosition.None);
	}

	/// <summary>
	/// Uses namesByVerticalPosition and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromVerticalPosition(VerticalPosition value)
	{
		return (string)DictionaryHelper.ᜀ(namesByVerticalPosition, value, string.Empty);
	}

	/// <summary>
	/// Uses textFormatsByName with TextFormat.None as third argument. None is also the last of the
	/// five registered pairs.
	/// </summary>
	internal static TextFormat TextFormatFromName(string name)
	{
		return (TextFormat)DictionaryHelper.ᜀ(textFormatsByName, name, TextFormat.None);
	}

	/// <summary>
	/// Returns early for None. Every other value goes through namesByTextFormat, with string.Empty
	/// as third argument.
	/// </summary>
	internal static string NameFromTextFormat(TextFormat value)
	{
		// TextFormat.None is answered here without touching namesByTextFormat, so the None pair
		// registered in the static constructor plays no part in this direction. TextFormatFromName
		// still reads that pair through textFormatsByName.
		if (value == TextFormat.None)
		{
			// Returns the empty literal directly, without a call to DictionaryHelper.ᜀ.
			return "";
		}
		// Reached for each value except None, using the same lookup as the other NameFromX
		// methods.
		return (string)DictionaryHelper.ᜀ(namesByTextFormat, value, string.Empty);
	}

	internal static VerticalAlignment VerticalAlignmentFromName(string name)
	{
		return (VerticalAlignment)DictionaryHelper.ᜀ(verticalAlignmentsByName, name, VerticalAlignment.Top);
	}

	/// <summary>
	/// Uses namesByVerticalAlignment and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromVerticalAlignment(VerticalAlignment value)
	{
		return (string)DictionaryHelper.ᜀ(namesByVerticalAlignment, value, string.Empty);
	}

	/// <summary>
	/// Uses horizontalAlignmentsByName with HorizontalAlignment.Left, the third of the eight
	/// registered pairs, as third argument.
	/// </summary>
	internal static HorizontalAlignment HorizontalAlignmentFromName(string name)
	{
		return (HorizontalAlignment)DictionaryHelper.ᜀ(horizontalAlignmentsByName, name, HorizontalAlignment.Left);
	}

	/// <summary>
	/// Uses namesByHorizontalAlignment and string.Empty, then casts the result to string.
	/// </summary>
	internal static string NameFromHorizontalAlignment(HorizontalAlignment value)
	{
		return (string)DictionaryHelper.ᜀ(namesByHorizontalAlignment, value, string.Empty);
	}

	/// <summary>
	/// The runtime runs this once, after the static field initializers and before the first access
	/// to any static member. Every Hashtable handed to DictionaryHelper.ᜁ below therefore already
	/// exists, and no lookup method can run before these calls.
	/// </summary>
	static EnumStringMaps()
	{
		// Every array below follows the same layout: even slots hold a BookmarkStart.b result and
		// each odd slot holds the enum value after it, so the length is twice the pair count. Here
		// 16 slots give eight HorizontalAlignment pairs. The name-keyed table is always the second
		// argument and the value-keyed table the third.
		DictionaryHelper.ᜁ(new object[16]
		{
			BookmarkStart.b("", 2),
			HorizontalAlignment.Center,
			BookmarkStart.b("", 2),
			HorizontalAlignment.Justify,
			BookmarkStart.b("", 2),
			HorizontalAlignment.Left,
			BookmarkStart.b("", 2),
			HorizontalAlignment.Right,
			BookmarkStart.b("", 2),
			HorizontalAlignment.Distribute,
			BookmarkStart.b("", 2),
			HorizontalAlignment.HightKashida,
			BookmarkStart.b("", 2),
			HorizontalAlignment.LowKashida,
			BookmarkStart.b("", 2),
			HorizontalAlignment.MediumKashida
		}, horizontalAlignmentsByName, namesByHorizontalAlignment);
		// Six slots give three VerticalAlignment pairs: Top, Middle and Bottom.
		DictionaryHelper.ᜁ(new object[6]
		{
			BookmarkStart.b("", 2),
			VerticalAlignment.Top,
			BookmarkStart.b("", 2),
			VerticalAlignment.Middle,
			BookmarkStart.b("", 2),
			VerticalAlignment.Bottom
		}, verticalAlignmentsByName, namesByVerticalAlignment);
		// Ten slots give five TextFormat pairs, including None. NameFromTextFormat bypasses the
		// None entry, but TextFormatFromName does not.
		DictionaryHelper.ᜁ(new object[10]
		{
			BookmarkStart.b("", 2),
			TextFormat.Uppercase,
			BookmarkStart.b("", 2),
			TextFormat.Lowercase,
			BookmarkStart.b("", 2),
			TextFormat.FirstCapital,
			BookmarkStart.b("", 2),
			TextFormat.Titlecase,
			BookmarkStart.b("", 2),
			TextFormat.None
		}, textFormatsByName, namesByTextFormat);
		// Fourteen slots give seven VerticalPosition pairs, with None first.
		DictionaryHelper.ᜁ(new object[14]
		{
			BookmarkStart.b("", 2),
			VerticalPosition.None,
			BookmarkStart.b("", 2),
			VerticalPosition.Top,
			BookmarkStart.b("", 2),
			VerticalPosition.Center,
			BookmarkStart.b("", 2),
			VerticalPosition.Bottom,
			BookmarkStart.b("", 2),
			VerticalPosition.Inside,
			BookmarkStart.b("", 2),
			VerticalPosition.Outside,
			BookmarkStart.b("", 2),
			VerticalPosition.Inline
		}, verticalPositionsByName, namesByVerticalPosition);
		// Fourteen slots give seven HorizontalPosition pairs, in the same member order as the
		// VerticalPosition array above.
		DictionaryHelper.ᜁ(new object[14]
		{
			BookmarkStart.b("", 2),
			HorizontalPosition.None,
			BookmarkStart.b("", 2),
			HorizontalPosition.Left,
			BookmarkStart.b("", 2),
			HorizontalPosition.Center,
			BookmarkStart.b("", 2),
			HorizontalPosition.Right,
			BookmarkStart.b("", 2),
			HorizontalPosition.Inside,
			BookmarkStart.b("", 2),
			HorizontalPosition.Outside,
			BookmarkStart.b("", 2),
			HorizontalPosition.Inline
		}, horizontalPositionsByName, namesByHorizontalPosition);
		// Six slots give three FrameVertAnchor pairs, with Page, the FromName third argument,
		// last.
		DictionaryHelper.ᜁ(new object[6]
		{
			BookmarkStart.b("", 2),
			FrameVertAnchor.Text,
			BookmarkStart.b("", 2),
			FrameVertAnchor.Margin,
			BookmarkStart.b("", 2),
			FrameVertAnchor.Page
		}, frameVertAnchorsByName, namesByFrameVertAnchor);
		// Six slots give three FrameHorzAnchor pairs, ordered Column, Margin, Page.
		DictionaryHelper.ᜁ(new object[6]
		{
			BookmarkStart.b("", 2),
			FrameHorzAnchor.Column,
			BookmarkStart.b("", 2),
			FrameHorzAnchor.Margin,
			BookmarkStart.b("", 2),
			FrameHorzAnchor.Page
		}, frameHorzAnchorsByName, namesByFrameHorzAnchor);
		// Ten slots give five TextAlignment pairs, ending with Auto.
		DictionaryHelper.ᜁ(new object[10]
		{
			BookmarkStart.b("", 2),
			TextAlignment.Top,
			BookmarkStart.b("", 2),
			TextAlignment.Center,
			BookmarkStart.b("", 2),
			TextAlignment.Baseline,
			BookmarkStart.b("", 2),
			TextAlignment.Bottom,
			BookmarkStart.b("", 2),
			TextAlignment.Auto
		}, textAlignmentsByName, namesByTextAlignment);
		// Six slots give three RowAlignment pairs.
		DictionaryHelper.ᜁ(new object[6]
		{
			BookmarkStart.b("", 2),
			RowAlignment.Left,
			BookmarkStart.b("", 2),
			RowAlignment.Center,
			BookmarkStart.b("", 2),
			RowAlignment.Right
		}, rowAlignmentsByName, namesByRowAlignment);
		// Four slots give the two PageOrientation pairs.
		DictionaryHelper.ᜁ(new object[4]
		{
			BookmarkStart.b("", 2),
			PageOrientation.Portrait,
			BookmarkStart.b("", 2),
			PageOrientation.Landscape
		}, pageOrientationsByName, namesByPageOrientation);
		// Six slots give three StrokeArrowLength pairs, ordered Short, Medium, Long.
		DictionaryHelper.ᜁ(new object[6]
		{
			BookmarkStart.b("", 2),
			StrokeArrowLength.Short,
			BookmarkStart.b("", 2),
			StrokeArrowLength.Medium,
			BookmarkStart.b("", 2),
			StrokeArrowLength.Long
		}, strokeArrowLengthsByName, namesByStrokeArrowLength);
		// Six slots give three StrokeArrowWidth pairs, ordered Narrow, Medium, Wide.
		DictionaryHelper.ᜁ(new object[6]
		{
			BookmarkStart.b("", 2),
			StrokeArrowWidth.Narrow,
			BookmarkStart.b("", 2),
			StrokeArrowWidth.Medium,
			BookmarkStart.b("", 2),
			StrokeArrowWidth.Wide
		}, strokeArrowWidthsByName, namesByStrokeArrowWidth);
		// Eight slots give four ConnectionSiteType pairs, going to connectionSiteTypesByName and
		// namesByConnectionSiteType.
		DictionaryHelper.ᜁ(new object[8]
		{
			BookmarkStart.b("", 2),
			ConnectionSiteType.None,
			BookmarkStart.b("", 2),
			ConnectionSiteType.Rect,
			BookmarkStart.b("", 2),
			ConnectionSiteType.Segments,
			BookmarkStart.b("", 2),
			ConnectionSiteType.Custom
		}, connectionSiteTypesByName, namesByConnectionSiteType);
		// Eight slots give four ConnectorType pairs, starting with None.
		DictionaryHelper.ᜁ(new object[8]
		{
			BookmarkStart.b("", 2),
			ConnectorType.None,
			BookmarkStart.b("", 2),
			ConnectorType.Straight,
			BookmarkStart.b("", 2),
			ConnectorType.Bent,
			BookmarkStart.b("", 2),
			ConnectorType.Curved
		}, connectorTypesByName, namesByConnectorType);
		// Twelve slots give six ArrowType pairs, starting with None.
		DictionaryHelper.ᜁ(new object[12]
		{
			BookmarkStart.b("", 2),
			ArrowType.None,
			BookmarkStart.b("", 2),
			ArrowType.Stealth,
			BookmarkStart.b("", 2),
			ArrowType.Arrow,
			BookmarkStart.b("", 2),
			ArrowType.Diamond,
			BookmarkStart.b("", 2),
			ArrowType.Oval,
			BookmarkStart.b("", 2),
			ArrowType.Open
		}, arrowTypesByName, namesByArrowType);
		// Sixteen slots give eight VerticalOrigin pairs, with Margin first.
		DictionaryHelper.ᜁ(new object[16]
		{
			BookmarkStart.b("", 2),
			VerticalOrigin.Margin,
			BookmarkStart.b("", 2),
			VerticalOrigin.Page,
			BookmarkStart.b("", 2),
			VerticalOrigin.Paragraph,
			BookmarkStart.b("", 2),
			VerticalOrigin.Line,
			BookmarkStart.b("", 2),
			VerticalOrigin.OuterMarginArea,
			BookmarkStart.b("", 2),
			VerticalOrigin.InnerMarginArea,
			BookmarkStart.b("", 2),
			VerticalOrigin.TopMarginArea,
			BookmarkStart.b("", 2),
			VerticalOrigin.BottomMarginArea
		}, verticalOriginsByName, namesByVerticalOrigin);
		// Fourteen slots give seven ShapeVerticalAlignment pairs, listed in alphabetical member
		// order rather than top-to-bottom.
		DictionaryHelper.ᜁ(new object[14]
		{
			BookmarkStart.b("", 2),
			ShapeVerticalAlignment.Bottom,
			BookmarkStart.b("", 2),
			ShapeVerticalAlignment.Center,
			BookmarkStart.b("", 2),
			ShapeVerticalAlignment.Inline,
			BookmarkStart.b("", 2),
			ShapeVerticalAlignment.Inside,
			BookmarkStart.b("", 2),
			ShapeVerticalAlignment.None,
			BookmarkStart.b("", 2),
			ShapeVerticalAlignment.Outside,
			BookmarkStart.b("", 2),
			ShapeVerticalAlignment.Top
		}, shapeVerticalAlignmentsByName, namesByShapeVerticalAlignment);
		// Sixteen slots give eight HorizontalOrigin pairs. Column, the FromName third argument, is
		// the third pair.
		DictionaryHelper.ᜁ(new object[16]
		{
			BookmarkStart.b("", 2),
			HorizontalOrigin.Margin,
			BookmarkStart.b("", 2),
			HorizontalOrigin.Page,
			BookmarkStart.b("", 2),
			HorizontalOrigin.Column,
			BookmarkStart.b("", 2),
			HorizontalOrigin.Character,
			BookmarkStart.b("", 2),
			HorizontalOrigin.OuterMarginArea,
			BookmarkStart.b("", 2),
			HorizontalOrigin.InnerMarginArea,
			BookmarkStart.b("", 2),
			HorizontalOrigin.LeftMarginArea,
			BookmarkStart.b("", 2),
			HorizontalOrigin.RightMarginArea
		}, horizontalOriginsByName, namesByHorizontalOrigin);
		// The largest array, 500 slots, fills the locale tables by the same alternation. An
		// entry's position alone decides whether it is taken as a name or a LocaleIDs value, so
		// adding or removing a single slot would shift every later pair.
		DictionaryHelper.ᜁ(new object[500]
		{
			BookmarkStart.b("", 2),
			LocaleIDs.af_ZA,
			BookmarkStart.b("", 2),
			LocaleIDs.am_ET,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_AE,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_BH,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_DZ,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_EG,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_IQ,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_JO,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_KW,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_LB,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_LY,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_MA,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_OM,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_QA,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_SA,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_SY,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_TN,
			BookmarkStart.b("", 2),
			LocaleIDs.ar_YE,
			BookmarkStart.b("", 2),
			LocaleIDs.arn_CL,
			BookmarkStart.b("", 2),
			LocaleIDs.as_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.az_Cyrl_AZ,
			BookmarkStart.b("", 2),
			LocaleIDs.az_Latn_AZ,
			BookmarkStart.b("", 2),
			LocaleIDs.ba_RU,
			BookmarkStart.b("", 2),
			LocaleIDs.be_BY,
			BookmarkStart.b("", 2),
			LocaleIDs.bg_BG,
			BookmarkStart.b("", 2),
			LocaleIDs.bin_NG,
			BookmarkStart.b("", 2),
			LocaleIDs.bn_BD,
			BookmarkStart.b("", 2),
			LocaleIDs.bn_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.bo_BT,
			BookmarkStart.b("", 2),
			LocaleIDs.bo_CN,
			BookmarkStart.b("", 2),
			LocaleIDs.br_FR,
			BookmarkStart.b("", 2),
			LocaleIDs.bs_Cyrl_BA,
			BookmarkStart.b("", 2),
			LocaleIDs.bs_Latn_BA,
			BookmarkStart.b("", 2),
			LocaleIDs.ca_ES,
			BookmarkStart.b("", 2),
			LocaleIDs.chr_US,
			BookmarkStart.b("", 2),
			LocaleIDs.co_FR,
			BookmarkStart.b("", 2),
			LocaleIDs.cs_CZ,
			BookmarkStart.b("", 2),
			LocaleIDs.cy_GB,
			BookmarkStart.b("", 2),
			LocaleIDs.da_DK,
			BookmarkStart.b("", 2),
			LocaleIDs.de_AT,
			BookmarkStart.b("", 2),
			LocaleIDs.de_CH,
			BookmarkStart.b("", 2),
			LocaleIDs.de_DE,
			BookmarkStart.b("", 2),
			LocaleIDs.de_LI,
			BookmarkStart.b("", 2),
			LocaleIDs.de_LU,
			BookmarkStart.b("", 2),
			LocaleIDs.dsb_DE,
			BookmarkStart.b("", 2),
			LocaleIDs.dv_MV,
			BookmarkStart.b("", 2),
			LocaleIDs.el_GR,
			BookmarkStart.b("", 2),
			LocaleIDs.en_029,
			BookmarkStart.b("", 2),
			LocaleIDs.en_AU,
			BookmarkStart.b("", 2),
			LocaleIDs.en_BZ,
			BookmarkStart.b("", 2),
			LocaleIDs.en_CA,
			BookmarkStart.b("", 2),
			LocaleIDs.en_GB,
			BookmarkStart.b("", 2),
			LocaleIDs.en_HK,
			BookmarkStart.b("", 2),
			LocaleIDs.en_ID,
			BookmarkStart.b("", 2),
			LocaleIDs.en_IE,
			BookmarkStart.b("", 2),
			LocaleIDs.en_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.en_JM,
			BookmarkStart.b("", 2),
			LocaleIDs.en_MY,
			BookmarkStart.b("", 2),
			LocaleIDs.en_NZ,
			BookmarkStart.b("", 2),
			LocaleIDs.en_PH,
			BookmarkStart.b("", 2),
			LocaleIDs.en_SG,
			BookmarkStart.b("", 2),
			LocaleIDs.en_TT,
			BookmarkStart.b("", 2),
			LocaleIDs.en_US,
			BookmarkStart.b("", 2),
			LocaleIDs.en_ZA,
			BookmarkStart.b("", 2),
			LocaleIDs.en_ZW,
			BookmarkStart.b("", 2),
			LocaleIDs.es_AR,
			BookmarkStart.b("", 2),
			LocaleIDs.es_BO,
			BookmarkStart.b("", 2),
			LocaleIDs.es_CL,
			BookmarkStart.b("", 2),
			LocaleIDs.es_CO,
			BookmarkStart.b("", 2),
			LocaleIDs.es_CR,
			BookmarkStart.b("", 2),
			LocaleIDs.es_DO,
			BookmarkStart.b("", 2),
			LocaleIDs.es_EC,
			BookmarkStart.b("", 2),
			LocaleIDs.es_ES,
			BookmarkStart.b("", 2),
			LocaleIDs.es_ES_tradnl,
			BookmarkStart.b("", 2),
			LocaleIDs.es_GT,
			BookmarkStart.b("", 2),
			LocaleIDs.es_HN,
			BookmarkStart.b("", 2),
			LocaleIDs.es_MX,
			BookmarkStart.b("", 2),
			LocaleIDs.es_NI,
			BookmarkStart.b("", 2),
			LocaleIDs.es_PA,
			BookmarkStart.b("", 2),
			LocaleIDs.es_PE,
			BookmarkStart.b("", 2),
			LocaleIDs.es_PR,
			BookmarkStart.b("", 2),
			LocaleIDs.es_PY,
			BookmarkStart.b("", 2),
			LocaleIDs.es_SV,
			BookmarkStart.b("", 2),
			LocaleIDs.es_US,
			BookmarkStart.b("", 2),
			LocaleIDs.es_UY,
			BookmarkStart.b("", 2),
			LocaleIDs.es_VE,
			BookmarkStart.b("", 2),
			LocaleIDs.et_EE,
			BookmarkStart.b("", 2),
			LocaleIDs.eu_ES,
			BookmarkStart.b("", 2),
			LocaleIDs.fa_IR,
			BookmarkStart.b("", 2),
			LocaleIDs.ff_NG,
			BookmarkStart.b("", 2),
			LocaleIDs.fi_FI,
			BookmarkStart.b("", 2),
			LocaleIDs.fil_PH,
			BookmarkStart.b("", 2),
			LocaleIDs.fo_FO,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_BE,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_CA,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_CD,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_CH,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_CI,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_CM,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_FR,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_fr_WINDIES,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_HT,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_LU,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_MA,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_MC,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_ML,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_RE,
			BookmarkStart.b("", 2),
			LocaleIDs.fr_SN,
			BookmarkStart.b("", 2),
			LocaleIDs.fy_NL,
			BookmarkStart.b("", 2),
			LocaleIDs.ga_IE,
			BookmarkStart.b("", 2),
			LocaleIDs.gd_GB,
			BookmarkStart.b("", 2),
			LocaleIDs.gl_ES,
			BookmarkStart.b("", 2),
			LocaleIDs.gn_PY,
			BookmarkStart.b("", 2),
			LocaleIDs.gsw_FR,
			BookmarkStart.b("", 2),
			LocaleIDs.gu_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.guz_EC,
			BookmarkStart.b("", 2),
			LocaleIDs.guz_PE,
			BookmarkStart.b("", 2),
			LocaleIDs.ha_Latn_NG,
			BookmarkStart.b("", 2),
			LocaleIDs.haw_US,
			BookmarkStart.b("", 2),
			LocaleIDs.he_IL,
			BookmarkStart.b("", 2),
			LocaleIDs.hi_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.hr_BA,
			BookmarkStart.b("", 2),
			LocaleIDs.hr_HR,
			BookmarkStart.b("", 2),
			LocaleIDs.hsb_DE,
			BookmarkStart.b("", 2),
			LocaleIDs.hu_HU,
			BookmarkStart.b("", 2),
			LocaleIDs.hy_AM,
			BookmarkStart.b("", 2),
			LocaleIDs.ibb_NG,
			BookmarkStart.b("", 2),
			LocaleIDs.id_ID,
			BookmarkStart.b("", 2),
			LocaleIDs.ig_NG,
			BookmarkStart.b("", 2),
			LocaleIDs.ii_CN,
			BookmarkStart.b("", 2),
			LocaleIDs.is_IS,
			BookmarkStart.b("", 2),
			LocaleIDs.it_CH,
			BookmarkStart.b("", 2),
			LocaleIDs.it_IT,
			BookmarkStart.b("", 2),
			LocaleIDs.iu_Cans_CA,
			BookmarkStart.b("", 2),
			LocaleIDs.iu_Latn_CA,
			BookmarkStart.b("", 2),
			LocaleIDs.ja_JP,
			BookmarkStart.b("", 2),
			LocaleIDs.ka_GE,
			BookmarkStart.b("", 2),
			LocaleIDs.kk_KZ,
			BookmarkStart.b("", 2),
			LocaleIDs.kl_GL,
			BookmarkStart.b("", 2),
			LocaleIDs.km_KH,
			BookmarkStart.b("", 2),
			LocaleIDs.kn_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.ko_KR,
			BookmarkStart.b("", 2),
			LocaleIDs.kok_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.kr_NG,
			BookmarkStart.b("", 2),
			LocaleIDs.ks_Arab,
			BookmarkStart.b("", 2),
			LocaleIDs.ks_Deva,
			BookmarkStart.b("", 2),
			LocaleIDs.ky_KG,
			BookmarkStart.b("", 2),
			LocaleIDs.la_Latn,
			BookmarkStart.b("", 2),
			LocaleIDs.lb_LU,
			BookmarkStart.b("", 2),
			LocaleIDs.lo_LA,
			BookmarkStart.b("", 2),
			LocaleIDs.lt_LT,
			BookmarkStart.b("", 2),
			LocaleIDs.lv_LV,
			BookmarkStart.b("", 2),
			LocaleIDs.mi_NZ,
			BookmarkStart.b("", 2),
			LocaleIDs.mk_MK,
			BookmarkStart.b("", 2),
			LocaleIDs.ml_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.mn_MN,
			BookmarkStart.b("", 2),
			LocaleIDs.mn_Mong_CN,
			BookmarkStart.b("", 2),
			LocaleIDs.mni_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.moh_CA,
			BookmarkStart.b("", 2),
			LocaleIDs.mr_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.ms_BN,
			BookmarkStart.b("", 2),
			LocaleIDs.ms_MY,
			BookmarkStart.b("", 2),
			LocaleIDs.mt_MT,
			BookmarkStart.b("", 2),
			LocaleIDs.my_MM,
			BookmarkStart.b("", 2),
			LocaleIDs.nb_NO,
			BookmarkStart.b("", 2),
			LocaleIDs.ne_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.ne_NP,
			BookmarkStart.b("", 2),
			LocaleIDs.nl,
			BookmarkStart.b("", 2),
			LocaleIDs.nl_BE,
			BookmarkStart.b("", 2),
			LocaleIDs.nl_NL,
			BookmarkStart.b("", 2),
			LocaleIDs.nn_NO,
			BookmarkStart.b("", 2),
			LocaleIDs.nso_ZA,
			BookmarkStart.b("", 2),
			LocaleIDs.oc_FR,
			BookmarkStart.b("", 2),
			LocaleIDs.om_Ethi_ET,
			BookmarkStart.b("", 2),
			LocaleIDs.or_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.pa_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.pa_PK,
			BookmarkStart.b("", 2),
			LocaleIDs.pap_AN,
			BookmarkStart.b("", 2),
			LocaleIDs.pl_PL,
			BookmarkStart.b("", 2),
			LocaleIDs.prs_AF,
			BookmarkStart.b("", 2),
			LocaleIDs.ps_AF,
			BookmarkStart.b("", 2),
			LocaleIDs.pt_BR,
			BookmarkStart.b("", 2),
			LocaleIDs.pt_PT,
			BookmarkStart.b("", 2),
			LocaleIDs.qut_GT,
			BookmarkStart.b("", 2),
			LocaleIDs.quz_BO,
			BookmarkStart.b("", 2),
			LocaleIDs.guz_EC,
			BookmarkStart.b("", 2),
			LocaleIDs.guz_PE,
			BookmarkStart.b("", 2),
			LocaleIDs.rm_CH,
			BookmarkStart.b("", 2),
			LocaleIDs.ro_MO,
			BookmarkStart.b("", 2),
			LocaleIDs.ro_RO,
			BookmarkStart.b("", 2),
			LocaleIDs.ru_MO,
			BookmarkStart.b("", 2),
			LocaleIDs.ru_RU,
			BookmarkStart.b("", 2),
			LocaleIDs.rw_RW,
			BookmarkStart.b("", 2),
			LocaleIDs.sa_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.sah_RU,
			BookmarkStart.b("", 2),
			LocaleIDs.sd_Arab_PK,
			BookmarkStart.b("", 2),
			LocaleIDs.sd_Deva_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.se_FI,
			BookmarkStart.b("", 2),
			LocaleIDs.se_NO,
			BookmarkStart.b("", 2),
			LocaleIDs.se_SE,
			BookmarkStart.b("", 2),
			LocaleIDs.si_LK,
			BookmarkStart.b("", 2),
			LocaleIDs.sk_SK,
			BookmarkStart.b("", 2),
			LocaleIDs.sl_SI,
			BookmarkStart.b("", 2),
			LocaleIDs.sma_NO,
			BookmarkStart.b("", 2),
			LocaleIDs.sma_SE,
			BookmarkStart.b("", 2),
			LocaleIDs.smj_NO,
			BookmarkStart.b("", 2),
			LocaleIDs.smj_SE,
			BookmarkStart.b("", 2),
			LocaleIDs.smn_FI,
			BookmarkStart.b("", 2),
			LocaleIDs.sms_FI,
			BookmarkStart.b("", 2),
			LocaleIDs.so_SO,
			BookmarkStart.b("", 2),
			LocaleIDs.sq_AL,
			BookmarkStart.b("", 2),
			LocaleIDs.sr_Cyrl_BA,
			BookmarkStart.b("", 2),
			LocaleIDs.sr_Cyrl_CS,
			BookmarkStart.b("", 2),
			LocaleIDs.sr_Latn_BA,
			BookmarkStart.b("", 2),
			LocaleIDs.sr_Latn_CS,
			BookmarkStart.b("", 2),
			LocaleIDs.st_ZA,
			BookmarkStart.b("", 2),
			LocaleIDs.sv_FI,
			BookmarkStart.b("", 2),
			LocaleIDs.sv_SE,
			BookmarkStart.b("", 2),
			LocaleIDs.sw_KE,
			BookmarkStart.b("", 2),
			LocaleIDs.syr_SY,
			BookmarkStart.b("", 2),
			LocaleIDs.ta_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.te_IN,
			BookmarkStart.b("", 2),
			LocaleIDs.tg_Cyrl_TJ,
			BookmarkStart.b("", 2),
			LocaleIDs.th_TH,
			BookmarkStart.b("", 2),
			LocaleIDs.ti_ER,
			BookmarkStart.b("", 2),
			LocaleIDs.ti_ET,
			BookmarkStart.b("", 2),
			LocaleIDs.tk_TM,
			BookmarkStart.b("", 2),
			LocaleIDs.tn_ZA,
			BookmarkStart.b("", 2),
			LocaleIDs.tr_TR,
			BookmarkStart.b("", 2),
			LocaleIDs.ts_ZA,
			BookmarkStart.b("", 2),
			LocaleIDs.tt_RU,
			BookmarkStart.b("", 2),
			LocaleIDs.tzm_Arab_MA,
			BookmarkStart.b("", 2),
			LocaleIDs.tzm_Latn_DZ,
			BookmarkStart.b("", 2),
			LocaleIDs.ug_CN,
			BookmarkStart.b("", 2),
			LocaleIDs.uk_UA,
			BookmarkStart.b("", 2),
			LocaleIDs.ur_PK,
			BookmarkStart.b("", 2),
			LocaleIDs.uz_Cyrl_UZ,
			BookmarkStart.b("", 2),
			LocaleIDs.uz_Latn_UZ,
			BookmarkStart.b("", 2),
			LocaleIDs.ve_ZA,
			BookmarkStart.b("", 2),
			LocaleIDs.vi_VN,
			BookmarkStart.b("", 2),
			LocaleIDs.wo_SN,
			BookmarkStart.b("", 2),
			LocaleIDs.xh_ZA,
			BookmarkStart.b("", 2),
			LocaleIDs.yi_Hebr,
			BookmarkStart.b("", 2),
			LocaleIDs.yo_NG,
			BookmarkStart.b("", 2),
			LocaleIDs.zh_CN,
			BookmarkStart.b("", 2),
			LocaleIDs.zh_HK,
			BookmarkStart.b("", 2),
			LocaleIDs.zh_MO,
			BookmarkStart.b("", 2),
			LocaleIDs.zh_SG,
			BookmarkStart.b("", 2),
			LocaleIDs.zh_TW,
			BookmarkStart.b("", 2),
			LocaleIDs.zu_ZA
		}, localeIdsByName, namesByLocaleId);
		// Twenty slots give ten TextBoxAnchor pairs.
		DictionaryHelper.ᜁ(new object[20]
		{
			BookmarkStart.b("", 2),
			TextBoxAnchor.Top,
			BookmarkStart.b("", 2),
			TextBoxAnchor.Middle,
			BookmarkStart.b("", 2),
			TextBoxAnchor.Bottom,
			BookmarkStart.b("", 2),
			TextBoxAnchor.TopCentered,
			BookmarkStart.b("", 2),
			TextBoxAnchor.MiddleCentered,
			BookmarkStart.b("", 2),
			TextBoxAnchor.BottomCentered,
			BookmarkStart.b("", 2),
			TextBoxAnchor.TopBaseline,
			BookmarkStart.b("", 2),
			TextBoxAnchor.BottomBaseline,
			BookmarkStart.b("", 2),
			TextBoxAnchor.TopCenteredBaseline,
			BookmarkStart.b("", 2),
			TextBoxAnchor.BottomCenteredBaseline
		}, textBoxAnchorsByName, namesByTextBoxAnchor);
		// Twenty-two slots give eleven BWMode pairs, starting with Automatic.
		DictionaryHelper.ᜁ(new object[22]
		{
			BookmarkStart.b("", 2),
			BWMode.Automatic,
			BookmarkStart.b("", 2),
			BWMode.Black,
			BookmarkStart.b("", 2),
			BWMode.BlackTextLine,
			BookmarkStart.b("", 2),
			BWMode.HighContrast,
			BookmarkStart.b("", 2),
			BWMode.Color,
			BookmarkStart.b("", 2),
			BWMode.GrayScale,
			BookmarkStart.b("", 2),
			BWMode.GrayOutline,
			BookmarkStart.b("", 2),
			BWMode.DontShow,
			BookmarkStart.b("", 2),
			BWMode.InverseGray,
			BookmarkStart.b("", 2),
			BWMode.LightGrayScale,
			BookmarkStart.b("", 2),
			BWMode.White
		}, bwModesByName, namesByBWMode);
		// Twenty-two slots give eleven FillType pairs, with Solid in the tenth position.
		DictionaryHelper.ᜁ(new object[22]
		{
			BookmarkStart.b("", 2),
			FillType.Background,
			BookmarkStart.b("", 2),
			FillType.Pattern,
			BookmarkStart.b("", 2),
			FillType.Picture,
			BookmarkStart.b("", 2),
			FillType.Shade,
			BookmarkStart.b("", 2),
			FillType.ShadeCenter,
			BookmarkStart.b("", 2),
			FillType.ShadeScale,
			BookmarkStart.b("", 2),
			FillType.ShadeShape,
			BookmarkStart.b("", 2),
			FillType.ShadeTitle,
			BookmarkStart.b("", 2),
			FillType.ShadeUnscale,
			BookmarkStart.b("", 2),
			FillType.Solid,
			BookmarkStart.b("", 2),
			FillType.Texture
		}, fillTypesByName, namesByFillType);
		// Twelve slots give six ShapeHorizontalAlignment pairs, in alphabetical member order, as
		// the last call of the constructor.
		DictionaryHelper.ᜁ(new object[12]
		{
			BookmarkStart.b("", 2),
			ShapeHorizontalAlignment.Center,
			BookmarkStart.b("", 2),
			ShapeHorizontalAlignment.Inside,
			BookmarkStart.b("", 2),
			ShapeHorizontalAlignment.Left,
			BookmarkStart.b("", 2),
			ShapeHorizontalAlignment.None,
			BookmarkStart.b("", 2),
			ShapeHorizontalAlignment.Outside,
			BookmarkStart.b("", 2),
			ShapeHorizontalAlignment.Right
		}, shapeHorizontalAlignmentsByName, namesByShapeHorizontalAlignment);
	}
}
