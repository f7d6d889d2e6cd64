/*
 * Builds a fixed set of read-only row formatting values from a RowFormat, whose entries are walked
 * in index order as key/value pairs and dispatched by key in a switch. Each handled entry is
 * either stored as-is or converted to a string through the context's helpers, which take a factor
 * of 20. Most entries also raise PropertyCount, ImportedCount or both. After the loop, when the
 * row is not inside a table and no AutoFit entry was seen, AutoFit falls back to
 * format.LayoutType. ImportedCount is then lowered by one if AutoFit is true, so a true AutoFit
 * adds nothing in net: for example, +1 from the fallback and -1 afterwards gives 0.
 */
using WelriTec.Documents;using System;
/// <summary>
/// Collects the formatting of a table row.
/// </summary>
internal class TableRowProperties{internal readonly string StyleId;internal readonly string SpaceBefore;internal readonly string SpaceAfter;internal readonly bool IsFloating;internal readonly string DistanceTop;internal readonly string DistanceLeft;internal readonly string DistanceBottom;internal readonly string DistanceRight;internal readonly string VerticalRelativeTo;internal readonly string HorizontalRelativeTo;internal readonly string HorizontalPosition;internal readonly string HorizontalOffset;internal readonly string VerticalPosition;internal readonly string VerticalOffset;internal readonly bool IsLocked;internal readonly WidthSpec PreferredWidth;internal readonly string Alignment;internal readonly string LeftMargin;internal readonly string RightMargin;internal readonly WelriTec.Formatting.Border BottomBorder;internal readonly WelriTec.Formatting.Border InsideHorizontalBorder;internal readonly WelriTec.Formatting.Border LeftBorder;internal readonly WelriTec.Formatting.Border RightBorder;internal readonly WelriTec.Formatting.Border TopBorder;internal readonly WelriTec.Formatting.Border InsideVerticalBorder;internal readonly CellShading Shading;internal readonly string PaddingTop;internal readonly string PaddingLeft;internal readonly string PaddingBottom;internal readonly string PaddingRight;internal readonly string StyleOptions;internal readonly string Height;internal readonly string HeightRule;internal readonly bool IsHeadingRow;internal readonly object AutoFit;internal readonly bool IsBidi;internal readonly string Caption;internal readonly string Summary;internal readonly string BorderStyle;internal readonly string Description;internal readonly int PropertyCount;internal readonly int ImportedCount;internal readonly int GridBeforeCount;internal readonly int Spacing;internal readonly int GridAfterCount;internal readonly int Columns;internal readonly bool IsHtmlMode;internal readonly bool AllowOverlap=true;internal readonly bool AllowRowBreak=true;
/// <summary>
/// Initializes a new instance from the given row format.
/// </summary>
internal TableRowProperties(WelriTec.Formatting.RowFormat format,bool inTable,ConversionContext doc){int c=13;
// IsHtmlMode is read once from the context, and later branches test it or call doc.ᜂ() again. Keys
// with no matching case are ignored. A null style value skips the entry with continue, leaving
// StyleId null.
IsHtmlMode=doc.ᜂ();for(int i=0;i<format.Count;i++){int key=format.dvt(i);object val=format.dvu(i);switch(key){case 4006:if(val==null)continue;Style style=doc.ᜀ().Styles.ᜆ((string)val)as Style;
// In HTML mode the style's own id is kept unchanged; otherwise it is passed through the context's
// mapping. A later positioning entry sets IsFloating back to true, whatever this flag held.
if(doc.ᜂ())StyleId=style.StyleId;else StyleId=doc.ᜀ(style.StyleId);break;case 4500:SpaceBefore=sprấ.ᜁ((long)val);break;case 4510:SpaceAfter=sprấ.ᜁ((long)val);break;case 119:IsFloating=(bool)val;
// Each distance is left null when it equals the value tested here, which is 0 for top and bottom
// and 9 for left and right. For example, a DistanceFromLeft of 9f gives null, while 12f gives the
// converted string. The horizontal and vertical offsets below are always written.
break;case 120:IsFloating=true;WelriTec.Formatting.RowFormat.TablePositioning positioning=val as WelriTec.Formatting.RowFormat.TablePositioning;DistanceTop=(positioning.DistanceFromTop!=0f)?doc.ᜁ().ᜀ(positioning.DistanceFromTop,20).ToString():null;DistanceLeft=(positioning.DistanceFromLeft!=9f)?doc.ᜁ().ᜀ(positioning.DistanceFromLeft,20).ToString():null;DistanceBottom=(positioning.DistanceFromBottom!=0f)?doc.ᜁ().ᜀ(positioning.DistanceFromBottom,20).ToString():null;DistanceRight=(positioning.DistanceFromRight!=9f)?doc.ᜁ().ᜀ(positioning.DistanceFromRight,20).ToString():null;
// Horizontal Relative Position
HorizontalRelativeTo=DisplayTypeConverter.ᜀ(DisplayTypeConverter.ᜀ(positioning.HorizRelationTo));
// Vertical Relative Position
VerticalRelativeTo=DisplayTypeConverter.ᜀ((VerticalOrigin)positioning.VertRelationTo);
// HorPos type like as left,right,center
HorizontalPosition=(positioning.HorizPositionAbs!=WelriTec.HorizontalPosition.Left)?DisplayTypeConverter.ᜀ(positioning.HorizPositionAbs):null;
// VerPos type like as top,bottom,center
VerticalPosition=(positioning.VertPositionAbs!=0)?DisplayTypeConverter.ᜀ(positioning.VertPositionAbs):null;
// X location
HorizontalOffset=doc.ᜁ().ᜀ(positioning.HorizPositionEx,20).ToString();
// Y location
VerticalOffset=doc.ᜁ().ᜀ(positioning.VertPositionEx,20).ToString();
// TableOverlap
AllowOverlap=positioning.TableOverlap;break;case 4380:IsLocked=(bool)val;break;case 4230:PreferredWidth=(WidthSpec)val;
// PreferredWidth is always stored, but it counts as imported only in HTML mode. Borders marked as
// default are skipped entirely; otherwise all six sides are copied and counted as six imports. An
// AutoFit entry is ignored when the row is inside a table.
if(!IsHtmlMode)break;ImportedCount++;break;case 4010:Alignment=RowMapper.ᜀ((RowAlignment)val);PropertyCount++;ImportedCount++;break;case 4290:LeftMargin=doc.ᜁ().ᜀ(val,20).ToString();PropertyCount++;ImportedCount++;break;case 4340:RightMargin=doc.ᜁ().ᜀ(val,20).ToString();ImportedCount++;break;case 1:if(((Borders)val).IsDefault)break;TopBorder=((Borders)val).Top;LeftBorder=((Borders)val).Left;BottomBorder=((Borders)val).Bottom;RightBorder=((Borders)val).Right;InsideHorizontalBorder=((Borders)val).Horizontal;InsideVerticalBorder=((Borders)val).Vertical;ImportedCount+=6;break;case 4240:
if(inTable)break;AutoFit=(WelriTec.LayoutType)val==WelriTec.LayoutType.AutoFit;ImportedCount++;break;
// Default paddings are skipped; otherwise all four sides are converted and counted as four
// imports.
case 3:if(((WelriTec.Formatting.Paddings)val).IsDefault)break;PaddingBottom=doc.ᜁ().ᜀ(((WelriTec.Formatting.Paddings)val).Bottom,20).ToString();PaddingLeft=doc.ᜁ().ᜀ(((WelriTec.Formatting.Paddings)val).Left,20).ToString();PaddingTop=doc.ᜁ().ᜀ(((WelriTec.Formatting.Paddings)val).Top,20).ToString();PaddingRight=doc.ᜁ().ᜀ(((WelriTec.Formatting.Paddings)val).Right,20).ToString();ImportedCount+=4;break;case 4330:Shading=(CellShading)val;ImportedCount++;break;case 4140:StyleOptions=sprấ.ᜂ(sprỤ.ᜀ((WelriTec.Documents.Converters.TableStyleOptions)val));ImportedCount++;break;case 4120:
// The HTML-mode fallback height applies only if no height entry came earlier in the entry order. A
// heading row is recorded only when the value is true, and the row-break flag only when it is
// false, since its default is already true. Bidi is set only in HTML mode.
Height=sprấ.ᜍ((int)doc.ᜁ().ᜀ(val,20));PropertyCount++;break;case 4110:TableRowHeightType type=(TableRowHeightType)val;if(type!=TableRowHeightType.Auto){HeightRule=RowMapper.ᜀ(type,IsHtmlMode);PropertyCount++;}if(IsHtmlMode&&type==TableRowHeightType.Auto&&Height==null){Height=WelriTec.BookmarkStart.b("",c);}break;case 4040:if(!((bool)val))break;IsHeadingRow=(bool)val;PropertyCount++;break;case 4360:if((bool)val)break;AllowRowBreak=(bool)val;PropertyCount++;break;case 4400:BorderStyle=sprᩫ.ᜁ((int)val);break;case 4520:if(!doc.ᜂ())break;IsBidi=true;
// Spacing is rounded while Columns is truncated, and each one counts only when positive. Caption
// and summary are stored without being counted, while both grid counts are always counted.
PropertyCount++;break;case 4250:Spacing=(int)System.Math.Round((double)(val as WidthSpec).ᜃ());if(Spacing>0)PropertyCount++;break;case 4260:Columns=(int)(val as WidthSpec).ᜃ();if(Columns>0)PropertyCount++;break;case 5000:Caption=(string)val;break;case 5010:Summary=(string)val;break;case 5104:GridBeforeCount=(int)val;PropertyCount++;break;case 5105:GridAfterCount=(int)val;PropertyCount++;break;}}
//if in table no need
if(!inTable){if(AutoFit==null){AutoFit=(format.LayoutType==WelriTec.LayoutType.AutoFit);ImportedCount++;}if((bool)AutoFit)ImportedCount--;}}}
