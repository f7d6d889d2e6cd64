/*
 * Turns a RowFormat's keyed property list into readonly strings and values for a table row and its
 * table. It also counts how many row-level and table-level properties were set. The constructor
 * walks every key and value pair once, and unknown keys are ignored. A_2 supplies unit conversion,
 * style lookup and a flag that is read through ᜂ() in several branches. A_1 turns off all AutoFit
 * handling. The two counts depend on which branches fire, including the defaults that are left
 * out.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class RowProperties
{
	internal readonly bool AllowOverlap = true;

	internal readonly string StyleId;

	internal readonly string LongId1;

	internal readonly string LongId2;

	internal readonly bool IsFloating;

	internal readonly string DistanceTop;

	internal readonly string DistanceLeft;

	internal readonly string DistanceBottom;

	internal readonly string DistanceRight;

	internal readonly string VerticalAnchor;

	internal readonly string HorizontalAnchor;

	internal readonly string HorizontalAlign;

	internal readonly string HorizontalPosition;

	internal readonly string VerticalAlign;

	internal readonly string VerticalPosition;

	internal readonly bool ExtraOption;

	internal readonly aic WidthInfo;

	internal readonly string Alignment;

	internal readonly string Indent;

	internal readonly string CellSpacing;

	internal readonly Border BottomBorder;

	internal readonly Border HorizontalBorder;

	internal readonly Border LeftBorder;

	internal readonly Border RightBorder;

	internal readonly Border TopBorder;

	internal readonly Border VerticalBorder;

	internal readonly ColorBorder Shading;

	internal readonly string PaddingTop;

	internal readonly string PaddingLeft;

	internal readonly string PaddingBottom;

	internal readonly string PaddingRight;

	internal readonly string StyleOptions;

	internal readonly string Height;

	internal readonly string HeightRule;

	internal readonly bool IsHeader;

	internal readonly object AutoFit;

	internal readonly bool IsMarked;

	internal readonly string Title;

	internal readonly string Description;

	internal readonly string Direction;

	internal readonly string Extra;

	internal readonly int RowPropertyCount;

	internal readonly int TablePropertyCount;

	internal readonly int GridBefore;

	internal readonly bool AllowBreak = true;

	internal readonly int WidthBefore;

	internal readonly int GridAfter;

	internal readonly int WidthAfter;

	internal readonly bool UseStyleIds;

	internal RowProperties(RowFormat A_0, bool A_1, ff A_2)
	{
		int keyId = 11;
		// The same A_2.ᜂ() flag later decides how styles, height rules and widths are emitted.
		UseStyleIds = A_2.ᜂ();
		for (int i = 0; i < A_0.Count; i++)
		{
			int key = A_0.kjj(i);
			object value = A_0.kjk(i);
			switch (key)
			{
			case 1:
				// A Borders value flagged NoBorder adds nothing; otherwise all six sides count as
				// six table properties.
				if ((value as Borders).NoBorder)
				{
					break;
				}
				TopBorder = (value as Borders).Top;
				LeftBorder = (value as Borders).Left;
				BottomBorder = (value as Borders).Bottom;
				RightBorder = (value as Borders).Right;
				HorizontalBorder = (value as Borders).Horizontal;
				VerticalBorder = (value as Borders).Vertical;
				TablePropertyCount += 6;
				break;
			case 3:
				PaddingBottom = A_2.ᜁ().ᜀ((value as Paddings).Bottom, 20f).ToString();
				PaddingLeft = A_2.ᜁ().ᜀ((value as Paddings).Left, 20f).ToString();
				PaddingTop = A_2.ᜁ().ᜀ((value as Paddings).Top, 20f).ToString();
				PaddingRight = A_2.ᜁ().ᜀ((value as Paddings).Right, 20f).ToString();
				TablePropertyCount += 4;
				break;
			case 119:
				IsFloating = (bool)value;
				break;
			case 120:
			{
				IsFloating = true;
				RowFormat.TablePositioning tablePositioning = value as RowFormat.TablePositioning;
				// Values equal to the defaults are left null so they are not emitted: 0 for top
				// and bottom, 9 for left and right.
				DistanceTop = ((tablePositioning.DistanceFromTop != 0f) ? A_2.ᜁ().ᜀ(tablePositioning.DistanceFromTop, 20f).ToString() : null);
				DistanceLeft = ((tablePositioning.DistanceFromLeft != 9f) ? A_2.ᜁ().ᜀ(tablePositioning.DistanceFromLeft, 20f).ToString() : null);
				DistanceBottom = ((tablePositioning.DistanceFromBottom != 0f) ? A_2.ᜁ().ᜀ(tablePositioning.DistanceFromBottom, 20f).ToString() : null);
				DistanceRight = ((tablePositioning.DistanceFromRight != 9f) ? A_2.ᜁ().ᜀ(tablePositioning.DistanceFromRight, 20f).ToString() : null);
				HorizontalAnchor = vk.ᜀ(vk.ᜀ(tablePositioning.HorizRelationTo));
				VerticalAnchor = vk.ᜀ((VerticalOrigin)tablePositioning.VertRelationTo);
				HorizontalAlign = ((tablePositioning.HorizPositionAbs != WelriTec.HorizontalPosition.Left) ? vk.ᜀ(tablePositioning.HorizPositionAbs) : null);
				VerticalAlign = ((tablePositioning.VertPositionAbs != WelriTec.VerticalPosition.None) ? vk.ᜀ(tablePositioning.VertPositionAbs) : null);
				HorizontalPosition = A_2.ᜁ().ᜀ(tablePositioning.HorizPositionEx, 20f).ToString();
				VerticalPosition = A_2.ᜁ().ᜀ(tablePositioning.VertPositionEx, 20f).ToString();
				AllowOverlap = tablePositioning.TableOverlap;
				break;
			}
			case 4005:
			{
				if (value == null)
				{
					break;
				}
				WelriTec.Documents.Style style = A_2.ᜀ().Styles.ᜀ((int)value, false);
				// Uses the style's own StyleId under the flag; otherwise the id comes from A_2 for
				// the style's Istd.
				if (A_2.ᜂ())
				{
					StyleId = style.StyleId;
					break;
				}
				StyleId = A_2.ᜀ(style.Istd);
				break;
			}
			case 4010:
				Alignment = agw.ᜀ((RowAlignment)value);
				RowPropertyCount++;
				TablePropertyCount++;
				break;
			case 4040:
				// Only a true header flag is recorded and counted.
				if (!(bool)value)
				{
					break;
				}
				IsHeader = (bool)value;
				RowPropertyCount++;
				break;
			case 4110:
			{
				TableRowHeightType tableRowHeightType = (TableRowHeightType)value;
				// AtLeast is the one rule that is neither stored nor counted.
				if (tableRowHeightType != TableRowHeightType.AtLeast)
				{
					HeightRule = agw.ᜀ(tableRowHeightType, UseStyleIds);
					RowPropertyCount++;
				}
				// Under the style-id flag, an Auto height rule with no height yet gets a fixed
				// table string as Height. A later key 4120 overwrites it.
				if (!UseStyleIds || tableRowHeightType != TableRowHeightType.Auto || Height != null)
				{
					break;
				}
				Height = WelriTec.Collections.ColumnCollection.b("", keyId);
				break;
			}
			case 4120:
				Height = yd.ᜍ((int)A_2.ᜁ().ᜀ(value, 20f));
				RowPropertyCount++;
				break;
			case 4140:
				StyleOptions = yd.ᜂ(wz.ᜀ((WelriTec.Documents.Converters.TableStyleOptions)value));
				TablePropertyCount++;
				break;
			case 4230:
				WidthInfo = (aic)value;
				// WidthInfo is always kept but counted only under the style-id flag.
				if (!UseStyleIds)
				{
					break;
				}
				TablePropertyCount++;
				break;
			case 4240:
				if (A_1)
				{
					break;
				}
				AutoFit = (LayoutType)value == LayoutType.AutoFit;
				TablePropertyCount++;
				break;
			case 4250:
				// The before-width is rounded and the after-width truncated; each counts only when
				// it is positive.
				WidthBefore = (int)System.Math.Round((double)(value as aic).ᜃ());
				if (WidthBefore <= 0)
				{
					break;
				}
				RowPropertyCount++;
				break;
			case 4260:
				WidthAfter = (int)(value as aic).ᜃ();
				if (WidthAfter > 0)
				{
					RowPropertyCount++;
				}
				break;
			case 4290:
				Indent = A_2.ᜁ().ᜀ(value, 20f).ToString();
				RowPropertyCount++;
				TablePropertyCount++;
				break;
			case 4330:
				Shading = (ColorBorder)value;
				TablePropertyCount++;
				break;
			case 4340:
				CellSpacing = A_2.ᜁ().ᜀ(value, 20f).ToString();
				TablePropertyCount++;
				break;
			case 4360:
				// Only a false value is recorded, since AllowBreak already defaults to true.
				if ((bool)value)
				{
					break;
				}
				AllowBreak = (bool)value;
				RowPropertyCount++;
				break;
			case 4380:
				ExtraOption = (bool)value;
				break;
			case 4400:
				Direction = abb.ᜁ((int)value);
				break;
			case 4500:
				LongId1 = yd.ᜁ((long)value);
				break;
			case 4510:
				LongId2 = yd.ᜁ((long)value);
				break;
			case 4520:
				if (!A_2.ᜂ())
				{
					break;
				}
				IsMarked = true;
				RowPropertyCount++;
				break;
			case 5000:
				Title = (string)value;
				break;
			case 5010:
				Description = (string)value;
				break;
			case 5104:
				GridBefore = (int)value;
				RowPropertyCount++;
				break;
			case 5105:
				GridAfter = (int)value;
				RowPropertyCount++;
				break;
			}
		}
		// AutoFit ends up counted only when layout is fixed. For example, a default AutoFit adds
		// one and then removes it, for a net 0, while Fixed stays at +1.
		if (!A_1)
		{
			if (AutoFit == null)
			{
				AutoFit = A_0.LayoutType == LayoutType.AutoFit;
				TablePropertyCount++;
			}
			if ((bool)AutoFit)
			{
				TablePropertyCount--;
			}
		}
	}
}
