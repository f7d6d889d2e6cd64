/*
 * Converts a RowFormat's key/value pairs into readonly row settings, mostly strings ready to
 * write. The constructor walks every pair once and fills the field that belongs to each recognized
 * key, using the context's unit converter with factor 20f for distances, indents, paddings and
 * heights. Compat mode changes how the style id is resolved and whether shading, inline and auto
 * height are counted. Two counters add up the row-level and set-level properties found. After the
 * loop, autoFit gets a default from the row's layout type unless skipLayout is set.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class TableRowProperties
{	
    /// <summary>
    /// True unless a positioning value (key 120) supplies TableOverlap.
    /// </summary>
    internal readonly bool allowOverlap = true;
	internal readonly String StyleId;
	internal readonly String width;
	internal readonly String height;
	internal readonly bool isFloating;
	internal readonly String distanceFromTop;
	internal readonly String distanceFromLeft;
	internal readonly String distanceFromBottom;
	internal readonly String distanceFromRight;
	internal readonly String verticalRelativeTo;
	internal readonly String horizontalRelativeTo;
	internal readonly String horizontalPositionAbs;
	internal readonly String horizontalPositionEx;
	internal readonly String verticalPositionAbs;
	internal readonly String verticalPositionEx;
	internal readonly bool allowBreakAcrossPages;
	internal readonly CellWidthSetter shading;
	internal readonly String alignment;
	/// <summary>
	/// Only a false value from key 4360 replaces this default.
	/// </summary>
	internal readonly bool canSplit = true;
	internal readonly String leftIndent;
	internal readonly String rightIndent;
	internal readonly Border bottomBorder;
	internal readonly Border horizontalBorder;
	internal readonly Border leftBorder;
	internal readonly Border rightBorder;
	internal readonly Border topBorder;
	internal readonly Border verticalBorder;
	internal readonly ColorValue heightRule;
	internal readonly String topPadding;
	internal readonly String leftPadding;
	internal readonly String bottomPadding;
	internal readonly String rightPadding;
	internal readonly String styleOptions;
	internal readonly String heightValue;
	internal readonly String heightType;
	internal readonly bool isHeader;
	/// <summary>
	/// A boxed bool; it stays null only when skipLayout is true, because the layout key and the
	/// default after the loop are both skipped then.
	/// </summary>
	internal readonly Object autoFit;
	internal readonly bool isInline;
	internal readonly String styleName;
	internal readonly String parentStyleName;
	internal readonly String textDirection;
	internal readonly String description;
	/// <summary>
	/// propertyCount and setCount grow again if a key repeats, because every case adds to them each
	/// time it runs.
	/// </summary>
	internal readonly int propertyCount = 0;
	internal readonly int setCount = 0;
	internal readonly int cellCount = 0;
	internal readonly int columns = 0;
	internal readonly int columnIndex = 0;
	internal readonly int gridBefore = 0;
	internal readonly bool isCompat;

	internal  TableRowProperties(RowFormat rowFormat, bool skipLayout, RowWriterContext context)
	{	
        this.isCompat = context.IsCompatMode();
		for (int i = 0;i < rowFormat.Count;i ++)
		{	
            int key = rowFormat.GetKeyAt(i);
			Object value = rowFormat.GetValueAt(i);
			switch (key)
			{
				case 5105:
				{
					columnIndex = (int)value;
					propertyCount ++;
					break;
				}
				case 5104:
				{
					cellCount = (int)value;
					propertyCount ++;
					break;
				}
				case 5000:
				{
					this.styleName = (string)value;
					break;
				}
				case 5010:
				{
					this.parentStyleName = (string)value;
					break;
				}
				case 4006:
				{
					// A null value leaves StyleId null. Otherwise compat mode keeps the style's
					// own id, and other modes map it through context.GetStyleId.
					if (value == null)
					break;
					Style style = context.GetDocument().Styles.FindStyle((string)value) as Style;
					if (context.IsCompatMode())
						this.StyleId = style.StyleId;
					else
						this.StyleId = context.GetStyleId(style.StyleId);
					break;
				}
				case 4500:
				{
					this.width = XmlValueFormatter.FormatInt64((long)value);
					break;
				}
				case 4510:
				{
					this.height = XmlValueFormatter.FormatInt64((long)value);
					break;
				}
				// Keys 119 and 120 both set isFloating, so whichever comes later in the row format
				// wins.
				case 119:
				{	
                    this.isFloating = (bool)value;
					break;
				}
				case 120:
				{
					this.isFloating = true;
					RowFormat.TablePositioning positioning = value as RowFormat.TablePositioning;
					// Each distance stays null when it equals its default, 0 for top and bottom
					// and 9 for left and right; otherwise it is converted.
					this.distanceFromTop = positioning.DistanceFromTop != 0f ? context.GetUnitConverter().Convert(positioning.DistanceFromTop, 20f).ToString() : null;
					this.distanceFromLeft = positioning.DistanceFromLeft != 9f ? context.GetUnitConverter().Convert(positioning.DistanceFromLeft, 20f).ToString() : null;
					this.distanceFromBottom = positioning.DistanceFromBottom != 0f ? context.GetUnitConverter().Convert(positioning.DistanceFromBottom, 20f).ToString() : null;
					this.distanceFromRight = positioning.DistanceFromRight != 9f ? context.GetUnitConverter().Convert(positioning.DistanceFromRight, 20f).ToString() : null;
					this.horizontalRelativeTo = StyleTypeParser.ToXmlValue(StyleTypeParser.ToXmlValue(positioning.HorizRelationTo));
					this.verticalRelativeTo = StyleTypeParser.ToXmlValue((VerticalOrigin)positioning.VertRelationTo);
					this.horizontalPositionAbs = positioning.HorizPositionAbs != HorizontalPosition.Left ? StyleTypeParser.ToXmlValue(positioning.HorizPositionAbs) : null;
					this.verticalPositionAbs = positioning.VertPositionAbs != VerticalPosition.None ? StyleTypeParser.ToXmlValue(positioning.VertPositionAbs) : null;
					// The extra positions are always converted, with no default check.
					this.horizontalPositionEx = context.GetUnitConverter().Convert(positioning.HorizPositionEx, 20f).ToString();
					this.verticalPositionEx = context.GetUnitConverter().Convert(positioning.VertPositionEx, 20f).ToString();
					this.allowOverlap = positioning.TableOverlap;
					break;
				}
				case 4380:
				{
					this.allowBreakAcrossPages = (bool)value;
					break;
				}
				case 4230:
				{
					this.shading = (CellWidthSetter)value;
					// Shading is always stored but counted in setCount only in compat mode.
					if (isCompat)
					setCount ++;
					break;
				}
				case 4010:
				{
					this.alignment = TableValueConverter.ToXmlValue((RowAlignment)value);
					propertyCount ++;
					setCount ++;
					break;
				}
				case 4290:
				{
					this.leftIndent = context.GetUnitConverter().Convert(value, 20f).ToString();
					propertyCount ++;
					setCount ++;
					break;
				}
				case 4340:
				{
					this.rightIndent = context.GetUnitConverter().Convert(value, 20f).ToString();
					setCount ++;
					break;
				}
				case 1:
				{
					// Default borders leave all six border fields null; otherwise all six are
					// taken and counted as 6.
					if ((value as Borders).IsDefault)
					break;
					topBorder = (value as Borders).Top;
					leftBorder = (value as Borders).Left;
					bottomBorder = (value as Borders).Bottom;
					rightBorder = (value as Borders).Right;
					horizontalBorder = (value as Borders).Horizontal;
					verticalBorder = (value as Borders).Vertical;
					setCount += 6;
					break;
				}
				case 4240:
				{
					// With skipLayout set, the layout key is ignored.
					if (skipLayout)
					break;
					autoFit = (LayoutType)value == LayoutType.AutoFit;
					setCount ++;
					break;
				}
				case 3:
				{
					// Default paddings leave the four padding strings null; otherwise all four are
					// converted and counted.
					if ((value as Paddings).IsDefault)
					break;
					this.bottomPadding = context.GetUnitConverter().Convert((value as Paddings).Bottom, 20f).ToString();
					this.leftPadding = context.GetUnitConverter().Convert((value as Paddings).Left, 20f).ToString();
					this.topPadding = context.GetUnitConverter().Convert((value as Paddings).Top, 20f).ToString();
					this.rightPadding = context.GetUnitConverter().Convert((value as Paddings).Right, 20f).ToString();
					setCount += 4;
					break;
				}
				case 4330:
				{
					this.heightRule = (ColorValue)value;
					setCount ++;
					break;
				}
				case 4140:
				{
					this.styleOptions = XmlValueFormatter.FormatFlags(TableStyleOptionsHelper.ToStyleFlags((Converters.TableStyleOptions)value));
					setCount ++;
					break;
				}
				case 4120:
				{
					this.heightValue = XmlValueFormatter.FormatInt32((int)context.GetUnitConverter().Convert(value, 20f));
					propertyCount ++;
					break;
				}
				case 4110:
				{
					TableRowHeightType type = (TableRowHeightType)value;
					// AtLeast leaves heightType null and uncounted.
					if (type != TableRowHeightType.AtLeast)
					{	this.heightType = TableValueConverter.ToXmlValue(type, isCompat);
						propertyCount ++;
					}
					// The fallback applies only if key 4120 has not been seen yet; a later 4120
					// overwrites it and adds to propertyCount.
					if (isCompat && type == TableRowHeightType.Auto && this.heightValue == null)
					{	
                        this.heightValue = BookmarkStart.GetString("0\u0017~", 5);
					}
					break;
				}
				case 4040:
				{
					// Only true is stored and counted; false leaves the default.
					if ((bool)value)
					{	this.isHeader = (bool)value;
						propertyCount ++;
					}
					break;
				}
				case 4360:
				{
					if (!((bool)value))
					{	this.canSplit = (bool)value;
						propertyCount ++;
					}
					break;
				}
				case 4400:
				{
					this.textDirection = VmlValueFormatter.FormatTextDirection((int)value);
					break;
				}
				case 4520:
				{
					// Outside compat mode this key has no effect.
					if (!context.IsCompatMode()) 
					break;
					isInline = true;
					propertyCount ++;
					break;
				}
				case 4250:
				{
				    // Math.Round rounds half to even, so 2.6 gives 3 and 2.5 gives 2; only a
				    // positive result is counted.
				    columns = (int)Math.Round((double)(value as CellWidthSetter).GetValue());
					if (columns > 0)
					propertyCount ++;
					break;
				}
				case 4260:
				{
					// The cast truncates, so 2.6 gives 2.
					gridBefore = (int)(value as CellWidthSetter).GetValue();
					if (gridBefore > 0)
					propertyCount ++;
					break;
				}
			}
		}
		// When no layout key was read, autoFit comes from rowFormat.LayoutType and is counted
		// here.
		if (!skipLayout)
		{	if (this.autoFit == null) { this.autoFit = rowFormat.LayoutType == LayoutType.AutoFit; setCount ++; }
			// Auto-fit takes back one count, so key 4240 with AutoFit nets 0, while a fixed layout
			// nets 1.
			if ((bool)this.autoFit) setCount --;
		}
	}
}
