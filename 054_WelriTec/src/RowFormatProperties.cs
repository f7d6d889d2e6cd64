/*
 * Flattens a RowFormat's key/value attributes into read-only strings, flags and numbers ready for
 * a row writer. The constructor walks each stored pair once and switches on the numeric key,
 * ignoring unlisted keys. It converts lengths through context.ᜁ().ScaleValue with factor 20.
 * SetCount and ParamCount tally the attributes found by per-key rules, and a step after the loop
 * settles AutoFit. Because pairs are read in stored order, a later key can overwrite or reset what
 * an earlier one set.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal class RowFormatProperties
{
	internal readonly string TableStyleId;

	internal readonly string TopSpacing;

	internal readonly string BottomSpacing;

	internal readonly bool IsPositioned;

	internal readonly string DistanceFromTop;

	internal readonly string DistanceFromLeft;

	internal readonly string DistanceFromBottom;

	internal readonly string DistanceFromRight;

	internal readonly string VertRelationTo;

	internal readonly string HorizRelationTo;

	internal readonly string HorizPositionAbs;

	internal readonly string HorizPositionEx;

	internal readonly string VertPositionAbs;

	internal readonly string VertPositionEx;

	/// <summary>
	/// AllowOverlap and AllowAutoResize start true and change only when their keys are present.
	/// </summary>
	internal readonly bool AllowOverlap = true;

	internal readonly bool AllowRowBreak;

	internal readonly PreferredWidth CellMargins;

	internal readonly string Alignment;

	internal readonly string LeftIndent;

	internal readonly string RightIndent;

	internal readonly Border BottomBorder;

	internal readonly Border HorizontalBorder;

	internal readonly Border LeftBorder;

	internal readonly Border RightBorder;

	internal readonly Border TopBorder;

	internal readonly Border VerticalBorder;

	internal readonly ShadingInfo Shading;

	internal readonly string TopPadding;

	internal readonly string LeftPadding;

	internal readonly string BottomPadding;

	internal readonly string RightPadding;

	internal readonly string StyleOptions;

	internal readonly string Height;

	internal readonly string HeightRule;

	internal readonly bool IsHeader;

	internal readonly bool AllowAutoResize = true;

	/// <summary>
	/// Null until the row's layout type is read, then a boxed bool; it stays null when skipLayout
	/// is true.
	/// </summary>
	internal readonly object AutoFit;

	internal readonly bool IsRightToLeft;

	internal readonly string StyleName;

	internal readonly string Tag;

	internal readonly string TextDirection;

	internal readonly string Description;

	internal readonly int SetCount;

	internal readonly int ParamCount;

	internal readonly int LeftMarginTwips;

	internal readonly int CellSpacing;

	internal readonly int RightMarginTwips;

	internal readonly int PreferredRowWidth;

	internal readonly bool IsCompatible;

	internal RowFormatProperties(RowFormat rowFormat, bool skipLayout, IWriterContext context)
	{
		// Read before the loop because the height rule and cell margin cases depend on it.
		IsCompatible = context.ᜂ();
		for (int i = 0; i < rowFormat.Count; i++)
		{
			int key = rowFormat.GetKeyAt(i);
			object value = rowFormat.GetValueAt(i);
			switch (key)
			{
				case 1:
					{
						WelriTec.Documents.Borders borders = value as WelriTec.Documents.Borders;
						// Default borders add nothing; otherwise all six sides are taken together
						// and count as six parameters.
						if (!borders.IsDefault)
						{
							TopBorder = borders.Top;
							LeftBorder = borders.Left;
							BottomBorder = borders.Bottom;
							RightBorder = borders.Right;
							HorizontalBorder = borders.Horizontal;
							VerticalBorder = borders.Vertical;
							ParamCount += 6;
						}
						break;
					}
				case 3:
					{
						Paddings paddings = value as Paddings;
						if (!paddings.IsDefault)
						{
							BottomPadding = context.ᜁ().ScaleValue(paddings.Bottom, 20f).ToString();
							LeftPadding = context.ᜁ().ScaleValue(paddings.Left, 20f).ToString();
							TopPadding = context.ᜁ().ScaleValue(paddings.Top, 20f).ToString();
							RightPadding = context.ᜁ().ScaleValue(paddings.Right, 20f).ToString();
							ParamCount += 4;
						}
						break;
					}
				case 119:
					// Order matters: if this key follows key 120, a false value clears the
					// positioning that key 120 forced on.
					IsPositioned = (bool)value;
					break;
				case 120:
					{
						IsPositioned = true;
						RowFormat.TablePositioning tablePositioning = value as RowFormat.TablePositioning;
						// Each distance is null when it equals the value checked here, 0 for top
						// and bottom or 9 for left and right. Only differing distances get a
						// string.
						DistanceFromTop = ((tablePositioning.DistanceFromTop != 0f) ? context.ᜁ().ScaleValue(tablePositioning.DistanceFromTop, 20f).ToString() : null);
						DistanceFromLeft = ((tablePositioning.DistanceFromLeft != 9f) ? context.ᜁ().ScaleValue(tablePositioning.DistanceFromLeft, 20f).ToString() : null);
						DistanceFromBottom = ((tablePositioning.DistanceFromBottom != 0f) ? context.ᜁ().ScaleValue(tablePositioning.DistanceFromBottom, 20f).ToString() : null);
						DistanceFromRight = ((tablePositioning.DistanceFromRight != 9f) ? context.ᜁ().ScaleValue(tablePositioning.DistanceFromRight, 20f).ToString() : null);
						HorizRelationTo = EnumStringMaps.NameFromHorizontalOrigin(PositionConverter.ToHorizontalOrigin(tablePositioning.HorizRelationTo));
						VertRelationTo = EnumStringMaps.NameFromVerticalOrigin((VerticalOrigin)tablePositioning.VertRelationTo);
						HorizPositionAbs = ((tablePositioning.HorizPositionAbs != HorizontalPosition.Left) ? EnumStringMaps.NameFromHorizontalPosition(tablePositioning.HorizPositionAbs) : null);
						VertPositionAbs = ((tablePositioning.VertPositionAbs != 0) ? EnumStringMaps.NameFromVerticalPosition(tablePositioning.VertPositionAbs) : null);
						// Unlike the distances, the two offsets are always converted, even when
						// zero.
						HorizPositionEx = context.ᜁ().ScaleValue(tablePositioning.HorizPositionEx, 20f).ToString();
						VertPositionEx = context.ᜁ().ScaleValue(tablePositioning.VertPositionEx, 20f).ToString();
						AllowOverlap = tablePositioning.TableOverlap;
						break;
					}
				case 4006:
					if (value != null)
					{
						Style style = context.ᜀ().Styles.FindByName((string)value) as Style;
						// When context.ᜂ() is true the style's own id is kept; otherwise the id
						// passes through context.ᜀ.
						if (context.ᜂ())
						{
							TableStyleId = style.StyleId;
						}
						else
						{
							TableStyleId = context.ᜀ(style.StyleId);
						}
					}
					break;
				case 4010:
					Alignment = AlignmentConverter.FormatRowAlignment((RowAlignment)value);
					SetCount++;
					ParamCount++;
					break;
				case 4040:
					// Only a true value is recorded and counted; false leaves IsHeader at its
					// default.
					if ((bool)value)
					{
						IsHeader = (bool)value;
						SetCount++;
					}
					break;
				case 4110:
					{
						TableRowHeightType tableRowHeightType = (TableRowHeightType)value;
						if (tableRowHeightType != 0)
						{
							HeightRule = AlignmentConverter.FormatRowHeightType(tableRowHeightType, IsCompatible);
							SetCount++;
						}
						// With compatibility on and an Auto rule, Height gets a fixed string
						// unless key 4120 came earlier; a later 4120 overwrites it.
						if (IsCompatible && tableRowHeightType == TableRowHeightType.Auto && Height == null)
						{
							Height = BookmarkStart.b("", 11);
						}
						break;
					}
				case 4120:
					// The scaled value is cast to int before formatting.
					Height = ValueConverter2.FormatIntegerDefault((int)context.ᜁ().ScaleValue(value, 20f));
					SetCount++;
					break;
				case 4140:
					StyleOptions = TableLookFormatter.FormatShortHex(TableLookFormatter.ToLookFlags((WelriTec.Documents.Convertors.TableStyleOptions)value));
					ParamCount++;
					break;
				case 4230:
					CellMargins = (PreferredWidth)value;
					// Cell margins are always stored but count as a parameter only in compatible
					// mode.
					if (IsCompatible)
					{
						ParamCount++;
					}
					break;
				case 4240:
					if (!skipLayout)
					{
						AutoFit = (LayoutType)value == LayoutType.AutoFit;
						ParamCount++;
					}
					break;
				case 4250:
					// Rounded to the nearest int with ties to even, so 2.5 gives 2 and 3.5 gives
					// 4; only a positive result is counted.
					CellSpacing = (int)Math.Round((double)(value as PreferredWidth).WidthValue);
					if (CellSpacing > 0)
					{
						SetCount++;
					}
					break;
				case 4260:
					// Truncated, not rounded: 99.9 gives 99.
					PreferredRowWidth = (int)(value as PreferredWidth).WidthValue;
					if (PreferredRowWidth > 0)
					{
						SetCount++;
					}
					break;
				case 4290:
					LeftIndent = context.ᜁ().ScaleValue(value, 20f).ToString();
					SetCount++;
					ParamCount++;
					break;
				case 4330:
					Shading = (ShadingInfo)value;
					ParamCount++;
					break;
				case 4340:
					RightIndent = context.ᜁ().ScaleValue(value, 20f).ToString();
					ParamCount++;
					break;
				case 4360:
					// Only false is recorded, since the field already starts true.
					if (!(bool)value)
					{
						AllowAutoResize = (bool)value;
						SetCount++;
					}
					break;
				case 4380:
					AllowRowBreak = (bool)value;
					break;
				case 4400:
					TextDirection = ByteReader2.FormatHexInt((int)value);
					break;
				case 4500:
					TopSpacing = ValueConverter2.FormatLongInvariant((long)value);
					break;
				case 4510:
					BottomSpacing = ValueConverter2.FormatLongInvariant((long)value);
					break;
				case 4520:
					// The stored value is not read. The key's presence alone sets IsRightToLeft,
					// and only when context.ᜂ() is true.
					if (context.ᜂ())
					{
						IsRightToLeft = true;
						SetCount++;
					}
					break;
				case 5000:
					StyleName = (string)value;
					break;
				case 5010:
					Tag = (string)value;
					break;
				case 5104:
					LeftMarginTwips = (int)value;
					SetCount++;
					break;
				case 5105:
					RightMarginTwips = (int)value;
					SetCount++;
					break;
			}
		}
		if (!skipLayout)
		{
			// Without key 4240, AutoFit comes from rowFormat.LayoutType and is counted here. A
			// true AutoFit is then uncounted, so true nets zero either way while false adds one
			// parameter.
			if (AutoFit == null)
			{
				AutoFit = rowFormat.LayoutType == LayoutType.AutoFit;
				ParamCount++;
			}
			if ((bool)AutoFit)
			{
				ParamCount--;
			}
		}
	}
}
