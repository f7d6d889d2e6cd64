/*
 * Snapshots a row format into read-only strings, flags, borders and counters ready for writing
 * out. The constructor walks every stored property by index and switches on its integer key. It
 * converts lengths through part.Owner.ConvertUnits with factor 20 and enum values through the
 * converter helpers. Fields whose keys are absent keep their defaults. Alongside, it tallies
 * SetPropertyCount and ModifiedCount according to the kind of each property. Unless layout is
 * skipped, a layout value is always resolved, either from the property list or from
 * rowFormat.LayoutType.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal class RowFormatInfo
{
	internal readonly string StyleId;

	internal readonly string CellSpacingTop;

	internal readonly string CellSpacingBottom;

	internal readonly bool IsFloating;

	internal readonly string FloatDistanceTop;

	internal readonly string FloatDistanceLeft;

	internal readonly string FloatDistanceBottom;

	internal readonly string FloatDistanceRight;

	internal readonly string VerticalAnchor;

	internal readonly string HorizontalAnchor;

	internal readonly string HorizontalPosition;

	internal readonly string HorizontalOffset;

	internal readonly string VerticalPosition;

	internal readonly string VerticalOffset;

	/// <summary>
	/// Stays true unless a positioning property supplies its TableOverlap value.
	/// </summary>
	internal readonly bool AllowOverlap = true;

	internal readonly bool Hidden;

	internal readonly PreferredWidth Shading;

	internal readonly string Alignment;

	internal readonly string LeftIndent;

	internal readonly string RightIndent;

	internal readonly Border BottomBorder;

	internal readonly Border InsideHorizontalBorder;

	internal readonly Border LeftBorder;

	internal readonly Border RightBorder;

	internal readonly Border TopBorder;

	internal readonly Border InsideVerticalBorder;

	internal readonly AttributeValue ColumnSettings;

	internal readonly string PaddingTop;

	internal readonly string PaddingLeft;

	internal readonly string PaddingBottom;

	internal readonly string PaddingRight;

	internal readonly string StyleOptions;

	internal readonly string RowHeight;

	internal readonly string HeightRule;

	internal readonly bool IsHeadingRow;

	/// <summary>
	/// Held as object so that null can mean no layout key was seen; once assigned it holds a boxed
	/// bool.
	/// </summary>
	internal readonly object AutoFitLayout;

	/// <summary>
	/// Defaults to true; only a false value from the property list overwrites it.
	/// </summary>
	internal readonly bool AllowBreakAcrossPages = true;

	internal readonly bool PreventRowBreak;

	internal readonly string TableTitle;

	internal readonly string TableDescription;

	internal readonly string WidthType;

	internal readonly string PreferredWidthType;

	/// <summary>
	/// Only ever incremented. Some kinds, such as title, description and width type, never add to
	/// it.
	/// </summary>
	internal readonly int SetPropertyCount;

	/// <summary>
	/// Grows by group size: borders add six and paddings four. The end of the constructor adjusts
	/// it for layout.
	/// </summary>
	internal readonly int ModifiedCount;

	internal readonly int GridBefore;

	internal readonly int CellSpacing;

	internal readonly int GridAfter;

	internal readonly int SpacingLimit;

	internal readonly bool UseCompatibility;

	internal RowFormatInfo(WelriTec.Formatting.RowFormat rowFormat, bool skipLayout, IDocumentPart part)
	{
		// Assigned before the loop because the height-rule case reads it while properties are
		// being walked.
		UseCompatibility = part.IsLinked;
		for (int i = 0; i < rowFormat.Count; i++)
		{
			int key = rowFormat.GetPropertyKey(i);
			object value = rowFormat.GetPropertyValue(i);
			switch (key)
			{
			case 4006:
				if (value != null)
				{
					// The style is found by name. A linked part keeps StyleId as it is; otherwise
					// the id is passed through ResolveText.
					Style style = part.ActiveDocument.Styles.FindStyle((string)value) as Style;
					StyleId = (part.IsLinked ? style.StyleId : part.ResolveText(style.StyleId));
				}
				break;
			case 4500:
				CellSpacingTop = ValueFormatter.FormatLongInvariant((long)value);
				break;
			case 4510:
				CellSpacingBottom = ValueFormatter.FormatLongInvariant((long)value);
				break;
			case 119:
				IsFloating = (bool)value;
				break;
			case 120:
				{
					// Any positioning value marks the row floating, which overrides an earlier
					// false; a later boolean entry can still override it.
					IsFloating = true;
					WelriTec.Formatting.RowFormat.TablePositioning tablePositioning = value as WelriTec.Formatting.RowFormat.TablePositioning;
					// Distances equal to the compared values (0 for top and bottom, 9 for left and
					// right) stay null so they are not emitted. Both offsets are always converted.
					FloatDistanceTop = ((tablePositioning.DistanceFromTop != 0f) ? part.Owner.ConvertUnits(tablePositioning.DistanceFromTop, 20f).ToString() : null);
					FloatDistanceLeft = ((tablePositioning.DistanceFromLeft != 9f) ? part.Owner.ConvertUnits(tablePositioning.DistanceFromLeft, 20f).ToString() : null);
					FloatDistanceBottom = ((tablePositioning.DistanceFromBottom != 0f) ? part.Owner.ConvertUnits(tablePositioning.DistanceFromBottom, 20f).ToString() : null);
					FloatDistanceRight = ((tablePositioning.DistanceFromRight != 9f) ? part.Owner.ConvertUnits(tablePositioning.DistanceFromRight, 20f).ToString() : null);
					HorizontalAnchor = BinaryConverter.ToXmlValue(BinaryConverter.ToXmlValue(tablePositioning.HorizRelationTo));
					VerticalAnchor = BinaryConverter.ToXmlValue((VerticalOrigin)tablePositioning.VertRelationTo);
					HorizontalPosition = ((tablePositioning.HorizPositionAbs != WelriTec.HorizontalPosition.Left) ? BinaryConverter.ToXmlValue(tablePositioning.HorizPositionAbs) : null);
					VerticalPosition = ((tablePositioning.VertPositionAbs != WelriTec.VerticalPosition.None) ? BinaryConverter.ToXmlValue(tablePositioning.VertPositionAbs) : null);
					HorizontalOffset = part.Owner.ConvertUnits(tablePositioning.HorizPositionEx, 20f).ToString();
					VerticalOffset = part.Owner.ConvertUnits(tablePositioning.VertPositionEx, 20f).ToString();
					AllowOverlap = tablePositioning.TableOverlap;
					break;
				}
			case 4380:
				Hidden = (bool)value;
				break;
			case 1:
				{
					Borders borders = value as Borders;
					// Default borders record nothing. Otherwise all six sides are copied together,
					// and ModifiedCount grows by six however many sides actually differ.
					if (!borders.IsDefault)
					{
						TopBorder = borders.Top;
						LeftBorder = borders.Left;
						BottomBorder = borders.Bottom;
						RightBorder = borders.Right;
						InsideHorizontalBorder = borders.Horizontal;
						InsideVerticalBorder = borders.Vertical;
						ModifiedCount += 6;
					}
					break;
				}
			case 4240:
				// With skipLayout the key is ignored here, and the closing block is skipped as
				// well, so AutoFitLayout stays null.
				if (!skipLayout)
				{
					AutoFitLayout = (WelriTec.LayoutType)value == WelriTec.LayoutType.AutoFit;
					ModifiedCount++;
				}
				break;
			case 3:
				{
					Paddings paddings = value as Paddings;
					if (!paddings.IsDefault)
					{
						PaddingBottom = part.Owner.ConvertUnits(paddings.Bottom, 20f).ToString();
						PaddingLeft = part.Owner.ConvertUnits(paddings.Left, 20f).ToString();
						PaddingTop = part.Owner.ConvertUnits(paddings.Top, 20f).ToString();
						PaddingRight = part.Owner.ConvertUnits(paddings.Right, 20f).ToString();
						ModifiedCount += 4;
					}
					break;
				}
			case 4330:
				ColumnSettings = (AttributeValue)value;
				ModifiedCount++;
				break;
			case 4140:
				StyleOptions = ValueFormatter.FormatIntegerSeventeen(TableStyleOptionsHelper.ToRawFlags((TableStyleOptions)value));
				ModifiedCount++;
				break;
			case 4120:
				RowHeight = ValueFormatter.FormatIntegerDefault((int)part.Owner.ConvertUnits(value, 20f));
				SetPropertyCount++;
				break;
			case 4110:
				{
					TableRowHeightType heightType = (TableRowHeightType)value;
					// AtLeast is not recorded. In compatibility mode, an Auto rule with no height
					// read yet leaves RowHeight as an empty string; a height entry later in the
					// list replaces it.
					if (heightType != TableRowHeightType.AtLeast)
					{
						HeightRule = FormatValueConverter.ToXmlValue(heightType, UseCompatibility);
						SetPropertyCount++;
					}
					if (UseCompatibility && heightType == TableRowHeightType.Auto && RowHeight == null)
					{
						RowHeight = string.Empty;
					}
					break;
				}
			case 4040:
				// Only true is stored and counted; false leaves the default.
				if ((bool)value)
				{
					IsHeadingRow = (bool)value;
					SetPropertyCount++;
				}
				break;
			case 4360:
				// Only false is stored and counted, since true already matches the field's
				// default.
				if (!(bool)value)
				{
					AllowBreakAcrossPages = (bool)value;
					SetPropertyCount++;
				}
				break;
			case 4400:
				WidthType = WidthTypeConverter.ToXmlValue((int)value);
				break;
			case 4520:
				// The property's value is not read; the flag is set only for linked parts.
				if (part.IsLinked)
				{
					PreventRowBreak = true;
					SetPropertyCount++;
				}
				break;
			case 4250:
				// Cell spacing is rounded, while the limit below is truncated by the cast. For
				// example, GetValue 2.6 gives CellSpacing 3 and SpacingLimit 2. Values of zero or
				// less are kept but not counted.
				CellSpacing = (int)Math.Round((value as PreferredWidth).GetValue());
				if (CellSpacing > 0)
				{
					SetPropertyCount++;
				}
				break;
			case 4260:
				SpacingLimit = (int)(value as PreferredWidth).GetValue();
				if (SpacingLimit > 0)
				{
					SetPropertyCount++;
				}
				break;
			case 5000:
				TableTitle = (string)value;
				break;
			case 5010:
				TableDescription = (string)value;
				break;
			case 5104:
				GridBefore = (int)value;
				SetPropertyCount++;
				break;
			case 5105:
				GridAfter = (int)value;
				SetPropertyCount++;
				break;
			case 4230:
				// Shading counts as a modification only in compatibility mode.
				Shading = (PreferredWidth)value;
				if (UseCompatibility)
				{
					ModifiedCount++;
				}
				break;
			case 4010:
				Alignment = FormatValueConverter.ToXmlValue((RowAlignment)value);
				SetPropertyCount++;
				ModifiedCount++;
				break;
			case 4290:
				LeftIndent = part.Owner.ConvertUnits(value, 20f).ToString();
				SetPropertyCount++;
				ModifiedCount++;
				break;
			case 4340:
				RightIndent = part.Owner.ConvertUnits(value, 20f).ToString();
				ModifiedCount++;
				break;
			}
		}
		// Net effect on ModifiedCount when layout is not skipped: AutoFit adds 1 and then removes
		// 1, for 0 in total, while a fixed layout adds 1. This holds whether the value came from
		// the key or from rowFormat.LayoutType.
		if (!skipLayout)
		{
			if (AutoFitLayout == null)
			{
				AutoFitLayout = rowFormat.LayoutType == WelriTec.LayoutType.AutoFit;
				ModifiedCount++;
			}
			if ((bool)AutoFitLayout)
			{
				ModifiedCount--;
			}
		}
	}
}
