/*
 * Converts shape-related enum values to and from string names, mostly through pairs of static
 * Hashtables: one table is keyed by name and the other by enum value. The static constructor
 * passes each enum's name/value pairs and both of its tables to DictionaryHelper. Each Parse
 * method then does one lookup in the by-name table with a fixed fallback value, and each ToName
 * method does one lookup in the by-value table with an empty-string fallback. Fill types and fill
 * dimension types skip the tables and use switches, comparisons or a lazily built dictionary
 * cached in LookupTables. Text box anchors and layout flows can also be converted directly into
 * vertical alignment and text direction values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

/// <summary>
/// Holds only static members, so every caller shares the same tables. In the code here, the private
/// tables are written only while the static constructor runs. The runtime runs that constructor
/// before any static member is first used, so no Parse or ToName call can see a table that has not
/// been filled.
/// </summary>
internal class ShapeEnumConverter
{
	/// <summary>
	/// Each enum has two tables declared as a pair. The ...ByName table serves Parse calls with a
	/// string key, and the matching ...ToName table serves ToName calls with a boxed enum key. One
	/// AddMappings call in the static constructor receives both tables of a pair, so a new value is
	/// added as one name/value pair there rather than by editing either table. Static field
	/// initializers run before the static constructor body, so these tables already exist when it
	/// fills them.
	/// </summary>
	private static readonly Hashtable scriptLanguageByName = new Hashtable();

	private static readonly Hashtable scriptLanguageToName = new Hashtable();

	private static readonly Hashtable operationByName = new Hashtable();

	private static readonly Hashtable operationToName = new Hashtable();

	private static readonly Hashtable bwModeByName = new Hashtable();

	private static readonly Hashtable bwModeToName = new Hashtable();

	private static readonly Hashtable oleLinkTypeByName = new Hashtable();

	private static readonly Hashtable oleLinkTypeToName = new Hashtable();

	private static readonly Hashtable horizontalAlignmentByName = new Hashtable();

	private static readonly Hashtable horizontalAlignmentToName = new Hashtable();

	private static readonly Hashtable textPathAlignmentByName = new Hashtable();

	private static readonly Hashtable textPathAlignmentToName = new Hashtable();

	private static readonly Hashtable connectionSiteTypeByName = new Hashtable();

	private static readonly Hashtable connectionSiteTypeToName = new Hashtable();

	private static readonly Hashtable borderStyleByName = new Hashtable();

	private static readonly Hashtable borderStyleToName = new Hashtable();

	private static readonly Hashtable calloutDropTypeByName = new Hashtable();

	private static readonly Hashtable calloutDropTypeToName = new Hashtable();

	private static readonly Hashtable calloutAngleByName = new Hashtable();

	private static readonly Hashtable calloutAngleToName = new Hashtable();

	private static readonly Hashtable lineDashingByName = new Hashtable();

	private static readonly Hashtable lineDashingToName = new Hashtable();

	private static readonly Hashtable strokeJoinStyleByName = new Hashtable();

	private static readonly Hashtable strokeJoinStyleToName = new Hashtable();

	private static readonly Hashtable shapeLineStyleByName = new Hashtable();

	private static readonly Hashtable shapeLineStyleToName = new Hashtable();

	private static readonly Hashtable strokeEndCapByName = new Hashtable();

	private static readonly Hashtable strokeEndCapToName = new Hashtable();

	private static readonly Hashtable strokeArrowWidthByName = new Hashtable();

	private static readonly Hashtable strokeArrowWidthToName = new Hashtable();

	private static readonly Hashtable strokeArrowLengthByName = new Hashtable();

	private static readonly Hashtable strokeArrowLengthToName = new Hashtable();

	private static readonly Hashtable arrowTypeByName = new Hashtable();

	private static readonly Hashtable arrowTypeToName = new Hashtable();

	private static readonly Hashtable lineFillTypeByName = new Hashtable();

	private static readonly Hashtable lineFillTypeToName = new Hashtable();

	private static readonly Hashtable planeTypeByName = new Hashtable();

	private static readonly Hashtable planeTypeToName = new Hashtable();

	private static readonly Hashtable renderModeByName = new Hashtable();

	private static readonly Hashtable renderModeToName = new Hashtable();

	private static readonly Hashtable shadowTypeByName = new Hashtable();

	private static readonly Hashtable shadowTypeToName = new Hashtable();

	private static readonly Hashtable calloutTypeByName = new Hashtable();

	private static readonly Hashtable calloutTypeToName = new Hashtable();

	private static readonly Hashtable layoutFlowByName = new Hashtable();

	private static readonly Hashtable layoutFlowToName = new Hashtable();

	private static readonly Hashtable textBoxAnchorByName = new Hashtable();

	private static readonly Hashtable textBoxAnchorToName = new Hashtable();

	private static readonly Hashtable textBoxWrapModeByName = new Hashtable();

	private static readonly Hashtable textBoxWrapModeToName = new Hashtable();

	private static readonly Hashtable textWrappingTypeByName = new Hashtable();

	private static readonly Hashtable textWrappingTypeToName = new Hashtable();

	private static readonly Hashtable connectorTypeByName = new Hashtable();

	private static readonly Hashtable connectorTypeToName = new Hashtable();

	private static readonly Hashtable editAsByName = new Hashtable();

	private static readonly Hashtable editAsToName = new Hashtable();

	private static readonly Hashtable flipOrientationByName = new Hashtable();

	private static readonly Hashtable flipOrientationToName = new Hashtable();

	private static readonly Hashtable rectAlignmentByName = new Hashtable();

	private static readonly Hashtable rectAlignmentToName = new Hashtable();

	private static readonly Hashtable textWrappingStyleByName = new Hashtable();

	private static readonly Hashtable textWrappingStyleToName = new Hashtable();

	private static readonly Hashtable pathTypeByName = new Hashtable();

	private static readonly Hashtable pathTypeToName = new Hashtable();

	internal static ScriptLanguage ParseScriptLanguage(string name)
	{
		// ScriptLanguage.None is the fallback passed to the lookup. Only JavaScript is registered,
		// so None can come out of parsing but has no entry of its own in the name table.
		return (ScriptLanguage)DictionaryHelper.GetValue(scriptLanguageByName, name, ScriptLanguage.None);
	}

	internal static string ScriptLanguageToName(ScriptLanguage value)
	{
		return (string)DictionaryHelper.GetValue(scriptLanguageToName, value, "");
	}

	/// <summary>
	/// Accepts an untyped value. Null returns a string decoded with the key below. A boxed int is
	/// cast to ScriptLanguage and looked up by name. Anything else throws
	/// InvalidOperationException. In C# a boxed ScriptLanguage is not a boxed int, so a caller
	/// holding the enum must convert it to int first; otherwise the value reaches the throw.
	/// </summary>
	internal static string AnyToScriptLanguageName(object value)
	{
		// The same key is used for the null result and for the exception message.
		const int stringKey = 14;
		if (value == null)
		{
			return ColumnCollection.DecodeString("", stringKey);
		}
		if (value is int)
		{
			return ScriptLanguageToName((ScriptLanguage)(int)value);
		}
		throw new InvalidOperationException(ColumnCollection.DecodeString("", stringKey));
	}

	internal static Operation ParseOperation(string name)
	{
		// Sum is both the fallback and a registered operation, so parsing an unknown name and
		// parsing the name registered for Sum both give Sum. The result alone cannot tell the two
		// cases apart.
		return (Operation)DictionaryHelper.GetValue(operationByName, name, Operation.Sum);
	}

	internal static string OperationToName(Operation value)
	{
		return (string)DictionaryHelper.GetValue(operationToName, value, "");
	}

	internal static BWMode ParseBWMode(string name)
	{
		// Automatic is registered as well as being the fallback, so unknown names and the
		// Automatic name give the same result.
		return (BWMode)DictionaryHelper.GetValue(bwModeByName, name, BWMode.Automatic);
	}

	internal static string BWModeToName(BWMode value)
	{
		return (string)DictionaryHelper.GetValue(bwModeToName, value, "");
	}

	internal static ShapeOleLinkType ParseShapeOleLinkType(string name)
	{
		// Picture is one of the registered link types, so an unknown name parses to the same value
		// as the Picture name.
		return (ShapeOleLinkType)DictionaryHelper.GetValue(oleLinkTypeByName, name, ShapeOleLinkType.Picture);
	}

	internal static string ShapeOleLinkTypeToName(ShapeOleLinkType value)
	{
		return (string)DictionaryHelper.GetValue(oleLinkTypeToName, value, "");
	}

	internal static ShapeHorizontalAlignment ParseShapeHorizontalAlignment(string name)
	{
		return (ShapeHorizontalAlignment)DictionaryHelper.GetValue(horizontalAlignmentByName, name, ShapeHorizontalAlignment.Left);
	}

	internal static string ShapeHorizontalAlignmentToName(ShapeHorizontalAlignment value)
	{
		return (string)DictionaryHelper.GetValue(horizontalAlignmentToName, value, "");
	}

	internal static TextPathAlignment ParseTextPathAlignment(string name)
	{
		return (TextPathAlignment)DictionaryHelper.GetValue(textPathAlignmentByName, name, TextPathAlignment.Left);
	}

	internal static string TextPathAlignmentToName(TextPathAlignment value)
	{
		return (string)DictionaryHelper.GetValue(textPathAlignmentToName, value, "");
	}

	internal static ConnectionSiteType ParseConnectionSiteType(string name)
	{
		// None is registered and is also the fallback, so a missing or unknown name gives None.
		return (ConnectionSiteType)DictionaryHelper.GetValue(connectionSiteTypeByName, name, ConnectionSiteType.None);
	}

	internal static string ConnectionSiteTypeToName(ConnectionSiteType value)
	{
		return (string)DictionaryHelper.GetValue(connectionSiteTypeToName, value, "");
	}

	internal static BorderStyle ParseBorderStyle(string name)
	{
		// BorderStyle.None is both the fallback here and the first registered border style.
		return (BorderStyle)DictionaryHelper.GetValue(borderStyleByName, name, BorderStyle.None);
	}

	internal static string BorderStyleToName(BorderStyle value)
	{
		return (string)DictionaryHelper.GetValue(borderStyleToName, value, "");
	}

	internal static CalloutDropType ParseCalloutDropType(string name)
	{
		// Specified is the fallback but is not among the registered drop types (Top, Center,
		// Bottom). It can be produced by parsing, but it has no name entry.
		return (CalloutDropType)DictionaryHelper.GetValue(calloutDropTypeByName, name, CalloutDropType.Specified);
	}

	internal static string CalloutDropTypeToName(CalloutDropType value)
	{
		return (string)DictionaryHelper.GetValue(calloutDropTypeToName, value, "");
	}

	internal static CalloutAngle ParseCalloutAngle(string name)
	{
		// CalloutAngle.Any is registered, so an unknown name gives the same value as the name for
		// Any.
		return (CalloutAngle)DictionaryHelper.GetValue(calloutAngleByName, name, CalloutAngle.Any);
	}

	internal static string CalloutAngleToName(CalloutAngle value)
	{
		return (string)DictionaryHelper.GetValue(calloutAngleToName, value, "");
	}

	internal static LineDashing ParseLineDashing(string name)
	{
		// The line dashing tables are the only ones filled through AddMappingsAlternate instead of
		// AddMappings. Solid is both registered and the fallback.
		return (LineDashing)DictionaryHelper.GetValue(lineDashingByName, name, LineDashing.Solid);
	}

	internal static string LineDashingToName(LineDashing value)
	{
		return (string)DictionaryHelper.GetValue(lineDashingToName, value, "");
	}

	internal static StrokeJoinStyle ParseStrokeJoinStyle(string name)
	{
		return (StrokeJoinStyle)DictionaryHelper.GetValue(strokeJoinStyleByName, name, StrokeJoinStyle.Round);
	}

	internal static string StrokeJoinStyleToName(StrokeJoinStyle value)
	{
		return (string)DictionaryHelper.GetValue(strokeJoinStyleToName, value, "");
	}

	internal static ShapeLineStyle ParseShapeLineStyle(string name)
	{
		return (ShapeLineStyle)DictionaryHelper.GetValue(shapeLineStyleByName, name, ShapeLineStyle.Single);
	}

	internal static string ShapeLineStyleToName(ShapeLineStyle value)
	{
		return (string)DictionaryHelper.GetValue(shapeLineStyleToName, value, "");
	}

	internal static StrokeEndCap ParseStrokeEndCap(string name)
	{
		// Flat is registered and is the fallback, so unmatched names give Flat.
		return (StrokeEndCap)DictionaryHelper.GetValue(strokeEndCapByName, name, StrokeEndCap.Flat);
	}

	internal static string StrokeEndCapToName(StrokeEndCap value)
	{
		return (string)DictionaryHelper.GetValue(strokeEndCapToName, value, "");
	}

	internal static StrokeArrowWidth ParseStrokeArrowWidth(string name)
	{
		return (StrokeArrowWidth)DictionaryHelper.GetValue(strokeArrowWidthByName, name, StrokeArrowWidth.Medium);
	}

	internal static string StrokeArrowWidthToName(StrokeArrowWidth value)
	{
		return (string)DictionaryHelper.GetValue(strokeArrowWidthToName, value, "");
	}

	internal static StrokeArrowLength ParseStrokeArrowLength(string name)
	{
		return (StrokeArrowLength)DictionaryHelper.GetValue(strokeArrowLengthByName, name, StrokeArrowLength.Medium);
	}

	internal static string StrokeArrowLengthToName(StrokeArrowLength value)
	{
		return (string)DictionaryHelper.GetValue(strokeArrowLengthToName, value, "");
	}

	internal static ArrowType ParseArrowType(string name)
	{
		// ArrowType.None is registered first and also serves as the fallback.
		return (ArrowType)DictionaryHelper.GetValue(arrowTypeByName, name, ArrowType.None);
	}

	internal static string ArrowTypeToName(ArrowType value)
	{
		return (string)DictionaryHelper.GetValue(arrowTypeToName, value, "");
	}

	internal static LineFillType ParseLineFillType(string name)
	{
		return (LineFillType)DictionaryHelper.GetValue(lineFillTypeByName, name, LineFillType.Solid);
	}

	internal static string LineFillTypeToName(LineFillType value)
	{
		return (string)DictionaryHelper.GetValue(lineFillTypeToName, value, "");
	}

	internal static PlaneType ParsePlaneType(string name)
	{
		// XY is both registered and the fallback plane.
		return (PlaneType)DictionaryHelper.GetValue(planeTypeByName, name, PlaneType.XY);
	}

	internal static string PlaneTypeToName(PlaneType value)
	{
		return (string)DictionaryHelper.GetValue(planeTypeToName, value, "");
	}

	internal static ThreeDRenderMode ParseThreeDRenderMode(string name)
	{
		// FullRender is registered and is also the fallback render mode.
		return (ThreeDRenderMode)DictionaryHelper.GetValue(renderModeByName, name, ThreeDRenderMode.FullRender);
	}

	internal static string ThreeDRenderModeToName(ThreeDRenderMode value)
	{
		return (string)DictionaryHelper.GetValue(renderModeToName, value, "");
	}

	internal static ShadowType ParseShadowType(string name)
	{
		// Offset is registered and is the fallback shadow type.
		return (ShadowType)DictionaryHelper.GetValue(shadowTypeByName, name, ShadowType.Offset);
	}

	internal static string ShadowTypeToName(ShadowType value)
	{
		return (string)DictionaryHelper.GetValue(shadowTypeToName, value, "");
	}

	internal static CalloutType ParseCalloutType(string name)
	{
		// OneSegment is registered and is the fallback callout type.
		return (CalloutType)DictionaryHelper.GetValue(calloutTypeByName, name, CalloutType.OneSegment);
	}

	internal static string CalloutTypeToName(CalloutType value)
	{
		return (string)DictionaryHelper.GetValue(calloutTypeToName, value, "");
	}

	internal static LayoutFlow ParseLayoutFlow(string name)
	{
		// Horizontal is the fallback and one of the four registered layout flows.
		return (LayoutFlow)DictionaryHelper.GetValue(layoutFlowByName, name, LayoutFlow.Horizontal);
	}

	/// <summary>
	/// Only Horizontal, TopToBottom, TopToBottomIdeographic and HorizontalIdeographic are
	/// registered. BottomToTop and Vertical, which TextDirectionToLayoutFlow can return, have no
	/// entry in this name table.
	/// </summary>
	internal static string LayoutFlowToName(LayoutFlow value)
	{
		return (string)DictionaryHelper.GetValue(layoutFlowToName, value, "");
	}

	internal static TextBoxAnchor ParseTextBoxAnchor(string name)
	{
		// Top is registered and is the fallback anchor.
		return (TextBoxAnchor)DictionaryHelper.GetValue(textBoxAnchorByName, name, TextBoxAnchor.Top);
	}

	/// <summary>
	/// Only the three plain anchors have a vertical alignment. Top maps to Top, Middle to Center
	/// and Bottom to Bottom. Every centered or baseline variant returns None, even though those
	/// variants are registered for parsing. For example, MiddleCentered gives None, not Center.
	/// </summary>
	internal static ShapeVerticalAlignment TextBoxAnchorToVerticalAlignment(TextBoxAnchor anchor)
	{
		switch (anchor)
		{
			case TextBoxAnchor.Top:
				return ShapeVerticalAlignment.Top;
			case TextBoxAnchor.Middle:
				return ShapeVerticalAlignment.Center;
			case TextBoxAnchor.Bottom:
				return ShapeVerticalAlignment.Bottom;
			default:
				return ShapeVerticalAlignment.None;
		}
	}

	/// <summary>
	/// Reverses the three plain cases. None and every other alignment fall back to Top. A Bottom
	/// anchor survives a round trip through both methods, but MiddleCentered goes to None and then
	/// comes back as Top.
	/// </summary>
	internal static TextBoxAnchor VerticalAlignmentToTextBoxAnchor(ShapeVerticalAlignment alignment)
	{
		switch (alignment)
		{
			case ShapeVerticalAlignment.Top:
				return TextBoxAnchor.Top;
			case ShapeVerticalAlignment.Center:
				return TextBoxAnchor.Middle;
			case ShapeVerticalAlignment.Bottom:
				return TextBoxAnchor.Bottom;
			default:
				return TextBoxAnchor.Top;
		}
	}

	internal static string TextBoxAnchorToName(TextBoxAnchor value)
	{
		return (string)DictionaryHelper.GetValue(textBoxAnchorToName, value, "");
	}

	internal static TextBoxWrapMode ParseTextBoxWrapMode(string name)
	{
		// TextBoxWrapMode.None is registered and is also the fallback.
		return (TextBoxWrapMode)DictionaryHelper.GetValue(textBoxWrapModeByName, name, TextBoxWrapMode.None);
	}

	internal static string TextBoxWrapModeToName(TextBoxWrapMode value)
	{
		return (string)DictionaryHelper.GetValue(textBoxWrapModeToName, value, "");
	}

	internal static TextWrappingType ParseTextWrappingType(string name)
	{
		// Both is the fallback and is also registered, paired with the literal empty string
		// instead of a Name() result.
		return (TextWrappingType)DictionaryHelper.GetValue(textWrappingTypeByName, name, TextWrappingType.Both);
	}

	internal static string TextWrappingTypeToName(TextWrappingType value)
	{
		return (string)DictionaryHelper.GetValue(textWrappingTypeToName, value, "");
	}

	internal static ConnectorType ParseConnectorType(string name)
	{
		return (ConnectorType)DictionaryHelper.GetValue(connectorTypeByName, name, ConnectorType.None);
	}

	internal static string ConnectorTypeToName(ConnectorType value)
	{
		return (string)DictionaryHelper.GetValue(connectorTypeToName, value, "");
	}

	/// <summary>
	/// Maps each of six layout flows to a fixed text direction. TextDirectionToLayoutFlow is the
	/// exact inverse for those six pairs: for example, Vertical gives LeftToRightRotated, which
	/// maps back to Vertical. Any other flow gives TopToBottom, which maps back to Horizontal, so
	/// an unlisted flow does not survive the round trip. A change to one switch needs the matching
	/// change in the other.
	/// </summary>
	internal static TextDirection LayoutFlowToTextDirection(LayoutFlow flow)
	{
		switch (flow)
		{
			case LayoutFlow.Horizontal:
				return TextDirection.TopToBottom;
			case LayoutFlow.TopToBottomIdeographic:
				return TextDirection.RightToLeftRotated;
			case LayoutFlow.BottomToTop:
				return TextDirection.LeftToRight;
			case LayoutFlow.TopToBottom:
				return TextDirection.RightToLeft;
			case LayoutFlow.HorizontalIdeographic:
				return TextDirection.TopToBottomRotated;
			case LayoutFlow.Vertical:
				return TextDirection.LeftToRightRotated;
			default:
				return TextDirection.TopToBottom;
		}
	}

	/// <summary>
	/// The fallback is Horizontal, which pairs with the TopToBottom default of the forward
	/// conversion.
	/// </summary>
	internal static LayoutFlow TextDirectionToLayoutFlow(TextDirection direction)
	{
		switch (direction)
		{
			case TextDirection.TopToBottom:
				return LayoutFlow.Horizontal;
			case TextDirection.RightToLeft:
				return LayoutFlow.TopToBottom;
			case TextDirection.LeftToRightRotated:
				return LayoutFlow.Vertical;
			case TextDirection.LeftToRight:
				return LayoutFlow.BottomToTop;
			case TextDirection.TopToBottomRotated:
				return LayoutFlow.HorizontalIdeographic;
			case TextDirection.RightToLeftRotated:
				return LayoutFlow.TopToBottomIdeographic;
			default:
				return LayoutFlow.Horizontal;
		}
	}

	/// <summary>
	/// Only FixedAspect and FixedRatioEnlarge get a name. Default and any other value return the
	/// empty string, so callers see an empty result for those values.
	/// </summary>
	internal static string FillDimensionTypeToName(FillDimensionType value)
	{
		const int stringKey = 15;
		if (value == FillDimensionType.FixedAspect)
		{
			return ColumnCollection.DecodeString("", stringKey);
		}
		if (value == FillDimensionType.FixedRatioEnlarge)
		{
			return ColumnCollection.DecodeString("", stringKey);
		}
		return "";
	}

	/// <summary>
	/// Null returns Default before any string work. Otherwise the comparisons run in order and the
	/// first match wins. A name that matches neither check also gives Default.
	/// </summary>
	internal static FillDimensionType ParseFillDimensionType(string name)
	{
		const int stringKey = 13;
		if (name == null)
		{
			return FillDimensionType.Default;
		}
		// String == in C# is an ordinal, case-sensitive comparison, so the name must match
		// exactly, including case.
		if (name == ColumnCollection.DecodeString("", stringKey))
		{
			return FillDimensionType.FixedRatioEnlarge;
		}
		if (name == ColumnCollection.DecodeString("", stringKey))
		{
			return FillDimensionType.FixedAspect;
		}
		return FillDimensionType.Default;
	}

	internal static EditAs ParseEditAs(string name)
	{
		// Group is the fallback but is not among the registered values. It can come from parsing
		// but has no name of its own in the table.
		return (EditAs)DictionaryHelper.GetValue(editAsByName, name, EditAs.Group);
	}

	internal static string EditAsToName(EditAs value)
	{
		return (string)DictionaryHelper.GetValue(editAsToName, value, "");
	}

	/// <summary>
	/// Eight fill types are handled. ShadeCenter and ShadeShape share one return, and ShadeScale
	/// and ShadeUnscale share another, so each pair produces the same name. Any unlisted fill type
	/// returns the empty string.
	/// </summary>
	internal static string FillTypeToName(FillType value)
	{
		const int stringKey = 8;
		switch (value)
		{
			case FillType.Solid:
				return ColumnCollection.DecodeString("", stringKey);
			case FillType.Pattern:
				return ColumnCollection.DecodeString("", stringKey);
			case FillType.Texture:
				return ColumnCollection.DecodeString("", stringKey);
			case FillType.Picture:
				return ColumnCollection.DecodeString("", stringKey);
			case FillType.ShadeCenter:
			case FillType.ShadeShape:
				return ColumnCollection.DecodeString("", stringKey);
			case FillType.ShadeScale:
			case FillType.ShadeUnscale:
				return ColumnCollection.DecodeString("", stringKey);
			default:
				return "";
		}
	}

	/// <summary>
	/// Null or unrecognised names give Solid. The first call with a non-null name builds the
	/// name-to-index dictionary and stores it in LookupTables.FillTypeNames, and later calls reuse
	/// it. The index switch can return only six fill types: Solid, ShadeShape, ShadeScale, Pattern,
	/// Picture and Texture. ShadeCenter and ShadeUnscale are never produced, although
	/// FillTypeToName accepts them.
	/// </summary>
	internal static FillType ParseFillType(string name)
	{
		const int stringKey = 4;
		if (name != null)
		{
			if (LookupTables.FillTypeNames == null)
			{
				// The capacity of 6 matches the six entries. Dictionary.Add throws
				// ArgumentException on a duplicate key, so the six names must be distinct or the
				// first call fails.
				Dictionary<string, int> names = new Dictionary<string, int>(6);
				names.Add(ColumnCollection.DecodeString("", stringKey), 0);
				names.Add(ColumnCollection.DecodeString("", stringKey), 1);
				names.Add(ColumnCollection.DecodeString("", stringKey), 2);
				names.Add(ColumnCollection.DecodeString("", stringKey), 3);
				names.Add(ColumnCollection.DecodeString("", stringKey), 4);
				names.Add(ColumnCollection.DecodeString("", stringKey), 5);
				LookupTables.FillTypeNames = names;
			}
			int index;
			// The dictionary uses the default string comparer, so the lookup is ordinal and
			// case-sensitive.
			if (LookupTables.FillTypeNames.TryGetValue(name, out index))
			{
				// Each index is tied to the order of the Add calls above. Index 1, for example, is
				// the second name added and returns ShadeShape, so reordering the Add calls
				// requires the same change here. Only 0 to 5 are ever stored, so the switch covers
				// every index that can be found.
				switch (index)
				{
					case 0:
						return FillType.Solid;
					case 1:
						return FillType.ShadeShape;
					case 2:
						return FillType.ShadeScale;
					case 3:
						return FillType.Pattern;
					case 4:
						return FillType.Picture;
					case 5:
						return FillType.Texture;
				}
			}
		}
		return FillType.Solid;
	}

	internal static FlipOrientation ParseFlipOrientation(string name)
	{
		// None is the fallback and is not registered, so it has no name entry; Horizontal,
		// Vertical and Both do.
		return (FlipOrientation)DictionaryHelper.GetValue(flipOrientationByName, name, FlipOrientation.None);
	}

	internal static string FlipOrientationToName(FlipOrientation value)
	{
		return (string)DictionaryHelper.GetValue(flipOrientationToName, value, "");
	}

	internal static RectAlignment ParseRectAlignment(string name)
	{
		// TopLeft is registered and is the fallback alignment.
		return (RectAlignment)DictionaryHelper.GetValue(rectAlignmentByName, name, RectAlignment.TopLeft);
	}

	internal static string RectAlignmentToName(RectAlignment value)
	{
		return (string)DictionaryHelper.GetValue(rectAlignmentToName, value, "");
	}

	internal static TextWrappingStyle ParseTextWrappingStyle(string name)
	{
		// InFrontOfText is the fallback but is not among the five registered wrapping styles, so
		// it has no name entry.
		return (TextWrappingStyle)DictionaryHelper.GetValue(textWrappingStyleByName, name, TextWrappingStyle.InFrontOfText);
	}

	internal static string TextWrappingStyleToName(TextWrappingStyle value)
	{
		return (string)DictionaryHelper.GetValue(textWrappingStyleToName, value, "");
	}

	internal static PathType ParsePathType(string name)
	{
		// Unknown is the fallback and is not registered among the path types.
		return (PathType)DictionaryHelper.GetValue(pathTypeByName, name, PathType.Unknown);
	}

	internal static string PathTypeToName(PathType value)
	{
		return (string)DictionaryHelper.GetValue(pathTypeToName, value, "");
	}

	/// <summary>
	/// Supplies every registered name except the empty TextWrappingType one. Each call goes through
	/// DecodeString with the fixed key 12, so the constructor makes one call for each pair it
	/// registers.
	/// </summary>
	private static string Name()
	{
		return ColumnCollection.DecodeString("", 12);
	}

	/// <summary>
	/// Each array alternates a name and its enum value, so every array must have an even length
	/// with the name first in each pair. Each AddMappings call touches only its own pair of tables,
	/// so the calls can run in any order.
	/// </summary>
	static ShapeEnumConverter()
	{
		DictionaryHelper.AddMappings(new object[]
		{
			Name(), TextWrappingStyle.Inline,
			Name(), TextWrappingStyle.Square,
			Name(), TextWrappingStyle.Tight,
			Name(), TextWrappingStyle.TopAndBottom,
			Name(), TextWrappingStyle.Through
		}, textWrappingStyleByName, textWrappingStyleToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), FlipOrientation.Horizontal,
			Name(), FlipOrientation.Vertical,
			Name(), FlipOrientation.Both
		}, flipOrientationByName, flipOrientationToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), RectAlignment.Bottom,
			Name(), RectAlignment.BottomLeft,
			Name(), RectAlignment.BottomRight,
			Name(), RectAlignment.Center,
			Name(), RectAlignment.Left,
			Name(), RectAlignment.Right,
			Name(), RectAlignment.Top,
			Name(), RectAlignment.TopLeft,
			Name(), RectAlignment.TopRight
		}, rectAlignmentByName, rectAlignmentToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), EditAs.Canvas,
			Name(), EditAs.OrgChart,
			Name(), EditAs.Radial,
			Name(), EditAs.Cycle,
			Name(), EditAs.stacked,
			Name(), EditAs.Venn,
			Name(), EditAs.BullSeye
		}, editAsByName, editAsToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), ConnectorType.None,
			Name(), ConnectorType.Straight,
			Name(), ConnectorType.Bent,
			Name(), ConnectorType.Curved
		}, connectorTypeByName, connectorTypeToName);

		// The first pair registers Both under the literal empty string, unlike every other entry,
		// which uses Name().
		DictionaryHelper.AddMappings(new object[]
		{
			"", TextWrappingType.Both,
			Name(), TextWrappingType.Left,
			Name(), TextWrappingType.Right,
			Name(), TextWrappingType.Largest
		}, textWrappingTypeByName, textWrappingTypeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), TextBoxWrapMode.None,
			Name(), TextBoxWrapMode.Square
		}, textBoxWrapModeByName, textBoxWrapModeToName);

		// Ten anchors are registered here, but the vertical-alignment conversions handle only Top,
		// Middle and Bottom.
		DictionaryHelper.AddMappings(new object[]
		{
			Name(), TextBoxAnchor.Top,
			Name(), TextBoxAnchor.Middle,
			Name(), TextBoxAnchor.Bottom,
			Name(), TextBoxAnchor.TopCentered,
			Name(), TextBoxAnchor.MiddleCentered,
			Name(), TextBoxAnchor.BottomCentered,
			Name(), TextBoxAnchor.TopBaseline,
			Name(), TextBoxAnchor.BottomBaseline,
			Name(), TextBoxAnchor.TopCenteredBaseline,
			Name(), TextBoxAnchor.BottomCenteredBaseline
		}, textBoxAnchorByName, textBoxAnchorToName);

		// Four layout flows are registered. BottomToTop and Vertical are handled by the
		// text-direction switches but are not listed here.
		DictionaryHelper.AddMappings(new object[]
		{
			Name(), LayoutFlow.Horizontal,
			Name(), LayoutFlow.TopToBottom,
			Name(), LayoutFlow.TopToBottomIdeographic,
			Name(), LayoutFlow.HorizontalIdeographic
		}, layoutFlowByName, layoutFlowToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), CalloutType.OneSegment,
			Name(), CalloutType.TwoSegment,
			Name(), CalloutType.ThreeSegment,
			Name(), CalloutType.RightAngle
		}, calloutTypeByName, calloutTypeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), ShadowType.Offset,
			Name(), ShadowType.Double,
			Name(), ShadowType.Rich,
			Name(), ShadowType.Shape,
			Name(), ShadowType.Drawing,
			Name(), ShadowType.EmbossOrEngrave
		}, shadowTypeByName, shadowTypeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), ThreeDRenderMode.FullRender,
			Name(), ThreeDRenderMode.Wireframe,
			Name(), ThreeDRenderMode.BoundingCube
		}, renderModeByName, renderModeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), PlaneType.XY,
			Name(), PlaneType.ZX,
			Name(), PlaneType.YZ
		}, planeTypeByName, planeTypeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), LineFillType.Solid,
			Name(), LineFillType.Texture,
			Name(), LineFillType.Pattern,
			Name(), LineFillType.Picture
		}, lineFillTypeByName, lineFillTypeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), ArrowType.None,
			Name(), ArrowType.Stealth,
			Name(), ArrowType.Arrow,
			Name(), ArrowType.Diamond,
			Name(), ArrowType.Oval,
			Name(), ArrowType.Open
		}, arrowTypeByName, arrowTypeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), StrokeArrowLength.Short,
			Name(), StrokeArrowLength.Medium,
			Name(), StrokeArrowLength.Long
		}, strokeArrowLengthByName, strokeArrowLengthToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), StrokeArrowWidth.Narrow,
			Name(), StrokeArrowWidth.Medium,
			Name(), StrokeArrowWidth.Wide
		}, strokeArrowWidthByName, strokeArrowWidthToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), StrokeEndCap.Flat,
			Name(), StrokeEndCap.Square,
			Name(), StrokeEndCap.Round
		}, strokeEndCapByName, strokeEndCapToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), ShapeLineStyle.Single,
			Name(), ShapeLineStyle.Double,
			Name(), ShapeLineStyle.ThinThick,
			Name(), ShapeLineStyle.ThickThin,
			Name(), ShapeLineStyle.Triple
		}, shapeLineStyleByName, shapeLineStyleToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), StrokeJoinStyle.Round,
			Name(), StrokeJoinStyle.Bevel,
			Name(), StrokeJoinStyle.Miter
		}, strokeJoinStyleByName, strokeJoinStyleToName);

		// The only table pair filled through AddMappingsAlternate.
		DictionaryHelper.AddMappingsAlternate(new object[]
		{
			Name(), LineDashing.Solid,
			Name(), LineDashing.Dash,
			Name(), LineDashing.Dot,
			Name(), LineDashing.DashDot,
			Name(), LineDashing.DashDotDot,
			Name(), LineDashing.DotGEL,
			Name(), LineDashing.DashGEL,
			Name(), LineDashing.LongDashGEL,
			Name(), LineDashing.DashDotGEL,
			Name(), LineDashing.LongDashDotGEL,
			Name(), LineDashing.LongDashDotDotGEL
		}, lineDashingByName, lineDashingToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), CalloutAngle.Any,
			Name(), CalloutAngle.Angle30,
			Name(), CalloutAngle.Angle45,
			Name(), CalloutAngle.Angle60,
			Name(), CalloutAngle.Angle90
		}, calloutAngleByName, calloutAngleToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), CalloutDropType.Top,
			Name(), CalloutDropType.Center,
			Name(), CalloutDropType.Bottom
		}, calloutDropTypeByName, calloutDropTypeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), BorderStyle.None,
			Name(), BorderStyle.Single,
			Name(), BorderStyle.Thick,
			Name(), BorderStyle.Double,
			Name(), BorderStyle.Hairline,
			Name(), BorderStyle.Dot,
			Name(), BorderStyle.DashLargeGap,
			Name(), BorderStyle.DotDash,
			Name(), BorderStyle.DotDotDash,
			Name(), BorderStyle.Triple,
			Name(), BorderStyle.ThinThickSmallGap,
			Name(), BorderStyle.ThickThinSmallGap,
			Name(), BorderStyle.ThinThickThinSmallGap,
			Name(), BorderStyle.ThinThickMediumGap,
			Name(), BorderStyle.ThickThinMediumGap,
			Name(), BorderStyle.ThinThickThinMediumGap,
			Name(), BorderStyle.ThinThickLargeGap,
			Name(), BorderStyle.ThickThinLargeGap,
			Name(), BorderStyle.ThinThickThinLargeGap,
			Name(), BorderStyle.Wave,
			Name(), BorderStyle.DoubleWave,
			Name(), BorderStyle.DashSmallGap,
			Name(), BorderStyle.DashDotStroker,
			Name(), BorderStyle.Emboss3D,
			Name(), BorderStyle.Engrave3D,
			Name(), BorderStyle.Outset,
			Name(), BorderStyle.Inset
		}, borderStyleByName, borderStyleToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), ConnectionSiteType.None,
			Name(), ConnectionSiteType.Rect,
			Name(), ConnectionSiteType.Segments,
			Name(), ConnectionSiteType.Custom
		}, connectionSiteTypeByName, connectionSiteTypeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), TextPathAlignment.Left,
			Name(), TextPathAlignment.Right,
			Name(), TextPathAlignment.Center,
			Name(), TextPathAlignment.WordJustify,
			Name(), TextPathAlignment.LetterJustify,
			Name(), TextPathAlignment.Stretch
		}, textPathAlignmentByName, textPathAlignmentToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), ShapeHorizontalAlignment.Left,
			Name(), ShapeHorizontalAlignment.Center,
			Name(), ShapeHorizontalAlignment.Right
		}, horizontalAlignmentByName, horizontalAlignmentToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), ShapeOleLinkType.Bitmap,
			Name(), ShapeOleLinkType.Html,
			Name(), ShapeOleLinkType.Picture,
			Name(), ShapeOleLinkType.Rtf,
			Name(), ShapeOleLinkType.Text,
			Name(), ShapeOleLinkType.Unicode
		}, oleLinkTypeByName, oleLinkTypeToName);

		DictionaryHelper.AddMappings(new object[]
		{
			Name(), BWMode.Automatic,
			Name(), BWMode.Black,
			Name(), BWMode.BlackTextLine,
			Name(), BWMode.HighContrast,
			Name(), BWMode.Color,
			Name(), BWMode.GrayScale,
			Name(), BWMode.GrayOutline,
			Name(), BWMode.DontShow,
			Name(), BWMode.InverseGray,
			Name(), BWMode.LightGrayScale,
			Name(), BWMode.White
		}, bwModeByName, bwModeToName);

		// Sum appears both here and as the fallback in ParseOperation.
		DictionaryHelper.AddMappings(new object[]
		{
			Name(), Operation.Abs,
			Name(), Operation.Atan2,
			Name(), Operation.Cos,
			Name(), Operation.CosAtan2,
			Name(), Operation.Ellipse,
			Name(), Operation.If,
			Name(), Operation.Max,
			Name(), Operation.Mid,
			Name(), Operation.Min,
			Name(), Operation.Mod,
			Name(), Operation.Prod,
			Name(), Operation.Sin,
			Name(), Operation.SinAtan2,
			Name(), Operation.Sqrt,
			Name(), Operation.Sum,
			Name(), Operation.SumAngle,
			Name(), Operation.Tan
		}, operationByName, operationToName);

		// A single pair is registered, so JavaScript is the only script language that parsing can
		// return other than the None fallback.
		DictionaryHelper.AddMappings(new object[]
		{
			Name(), ScriptLanguage.JavaScript
		}, scriptLanguageByName, scriptLanguageToName);

		// PathType.Unknown, the fallback in ParsePathType, is not among these entries.
		DictionaryHelper.AddMappings(new object[]
		{
			Name(), PathType.MoveTo,
			Name(), PathType.LineTo,
			Name(), PathType.CurveTo,
			Name(), PathType.Close,
			Name(), PathType.End,
			Name(), PathType.NoFill,
			Name(), PathType.NoLine,
			Name(), PathType.AngleEllipseTo,
			Name(), PathType.AngleEllipse,
			Name(), PathType.ArcTo,
			Name(), PathType.Arc,
			Name(), PathType.ClockwiseArcTo,
			Name(), PathType.ClockwiseArc,
			Name(), PathType.EllipticalQuadrantX,
			Name(), PathType.EllipticalQuadrantY,
			Name(), PathType.QuadraticBezier,
			Name(), PathType.EscapeAutoLine,
			Name(), PathType.EscapeAutoCurve,
			Name(), PathType.EscapeCornerLine,
			Name(), PathType.EscapeCornerCurve,
			Name(), PathType.EscapeSmoothLine,
			Name(), PathType.EscapeSmoothCurve,
			Name(), PathType.EscapeSymmetricLine,
			Name(), PathType.EscapeSymmetricCurve,
			Name(), PathType.EscapeFreeForm,
			Name(), PathType.FillColor,
			Name(), PathType.LineColor
		}, pathTypeByName, pathTypeToName);
	}
}
