/*
 * Measures line heights for laid-out paragraph lines and answers yes-or-no questions about cells,
 * frames and field content during layout. MeasureRowHeight is the main path: it finds the
 * paragraph behind a layout element, uses ResolveTextRange to choose the tallest font among its
 * text ranges, scales that font by the paragraph's line spacing and rounds the result up to the
 * section's line grid. MeasureLineSpacing works out a similar figure from paragraph formatting
 * alone, and in table-styled cells it looks through base formats. The other predicates check the
 * object passed in or the elements held in eie and htm.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using System.Windows.Forms;
using WelriTec.Interface;
class ColumnBalancer:LayoutBase
{
/// <summary>
/// Returns 0 for an empty section-end paragraph, or when a lone line break follows ordinary
/// content. isExact is only ever set to true and never cleared, so the caller must initialise it.
/// </summary>
private float MeasureRowHeight(LayoutElement element,ref bool isExact)
{
float lineHeight=0f;
float maxHeight=0f;
float fontHeight=0f;
Paragraph paragraph;
Font font;
WelriTec.Fields.TextRange textRange=null;
if(element.skh() is Paragraph)
paragraph=element.skh() as Paragraph;
else
paragraph=(element.skh() as LayoutSlice).Parent as Paragraph;
if(paragraph.ChildObjects.Count==0&&paragraph.SectionEndMark)
return 0f;
font=null;
// A line that holds only a line break takes its font from that break, but only when the break
// starts the paragraph or follows another break.
if(element.slk().Count==1&&element.slk()[0].skh() is Break&&((Break)element.slk()[0].skh()).BreakType==BreakType.LineBreak)
{
int breakIndex=paragraph.ChildObjects.IndexOf(element.slk()[0].skh() as DocumentObject);
if(breakIndex>0&&!(paragraph.ChildObjects[breakIndex-1] is Break))
return lineHeight;
font=eiq().rqn(((Break)element.slk()[0].skh()).TextRange);
}
if(paragraph.Format.LineSpacingRule==LineSpacingRule.Multiple)
{
int firstIndex=0;
for(int index=0;index<element.slk().Count;index++)
{
if(element.slk()[index].skh() is Paragraph&&element.slk()[index].slk().Count!=0)
{
if(font!=null)
{
font.Dispose();
font=null;
}
return lineHeight;
}
textRange=ResolveTextRange(element.slk()[index].skh());
if(textRange==null)
continue;
if(textRange.OwnerParagraph!=null)
{
firstIndex=index;
font=eiq().rqn(textRange);
maxHeight=System.Math.Max(maxHeight,element.slk()[index].sli().Height);
}
else
font=eiq().rqr(paragraph.BreakCharacterFormat);
break;
}
// The second loop keeps whichever font rqw rates taller and disposes the other one, so at most one
// extra Font is held at a time.
for(int index=0;index<element.slk().Count;index++)
{
textRange=ResolveTextRange(element.slk()[index].skh());
if(textRange==null||index==firstIndex||textRange.OwnerParagraph==null)
continue;
Font rangeFont=eiq().rqn(textRange);
if(rangeFont!=null&&eiq().rqw(font)<eiq().rqw(rangeFont))
{
if(font!=null)
font.Dispose();
font=rangeFont;
}
else if(rangeFont!=null)
rangeFont.Dispose();
maxHeight=System.Math.Max(maxHeight,element.slk()[index].sli().Height);
}
Paragraph listParagraph=element.skh() as Paragraph;
// For a bulleted list level inside a cell whose metrics report cdw(), the bullet's font can
// replace the chosen font if it is taller.
if(listParagraph!=null
&&listParagraph.ListFormat!=null
&&listParagraph.ListFormat.ListType==ListType.Bulleted
&&listParagraph.ListFormat.CurrentListLevel!=null
&&listParagraph.ListFormat.CurrentListLevel.CharacterFormat!=null
&&listParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font!=null
&&element.skh().Indexer() is CellContentMetrics
&&(element.skh().Indexer() as CellContentMetrics).cdw())
{
Font listFont=eiq().rqr(listParagraph.ListFormat.CurrentListLevel.CharacterFormat);
if(font!=null&&eiq().rqw(font)<eiq().rqw(listFont))
{
font.Dispose();
font=listFont;
}
else if(listFont!=null)
listFont.Dispose();
}
if(font==null)
font=eiq().rqr(paragraph.BreakCharacterFormat);
fontHeight=eiq().rqw(font);
// LineSpacing counts in twelfths of the font height. For example, font height 14 and spacing 18
// give 14 × 18/12 = 21.
lineHeight=fontHeight*(paragraph.Format.LineSpacing/12f);
}
else
{
if(paragraph.Format.LineSpacingRule==LineSpacingRule.Exactly)
{
isExact=true;
}
// Every rule other than Multiple uses the spacing value as a magnitude and ignores its sign.
lineHeight=System.Math.Abs(paragraph.Format.LineSpacing);
}
if(font!=null)
{
font.Dispose();
font=null;
}
// Grid rounding is skipped when snap-to-grid is off, when the spacing is Exactly, and for sections
// with no line grid or with character snapping.
if(paragraph==null||!paragraph.Format.SnapToGrid||paragraph.Format.LineSpacingRule==LineSpacingRule.Exactly)
return lineHeight;
Section section=paragraph.cat();
if(section==null||section.PageSetup.PitchType==GridPitchType.NoGrid||section.PageSetup.PitchType==GridPitchType.SnapToChars)
return lineHeight;
float height=lineHeight;
float pitch=section.PageSetup.LinePitch;
// The height is rounded up to a whole number of grid pitches; e.g. height 20 with pitch 18 gives 2
// lines = 36, while 36 gives exactly 2.
float remainder=height%pitch;
int lines=(int)(height/pitch);
if(remainder!=0f)
lines++;
return pitch*lines;
}
/// <summary>
/// A text segment is unwrapped to its source range. Any other item gives null, and callers skip it.
/// </summary>
private WelriTec.Fields.TextRange ResolveTextRange(IIndexable item)
{
if(item is WelriTec.Fields.TextRange)
return (item as WelriTec.Fields.TextRange);
if(item is TextSegment)
return ((TextSegment)item).Source() as WelriTec.Fields.TextRange;
return null;
}
/// <summary>
/// Walks up the owner chain and returns the nearest enclosing Paragraph, or null if no owner is a
/// paragraph.
/// </summary>
internal WelriTec.Documents.Paragraph FindOwnerParagraph(DocumentObject item)
{
Paragraph ownerParagraph=item.Owner as Paragraph;
if(ownerParagraph!=null)
return ownerParagraph;
DocumentObject owner=item.Owner;
while(owner!=null)
{
if(owner is Paragraph)
return owner as Paragraph;
owner=owner.Owner;
}
return ownerParagraph;
}
/// <summary>
/// True only for a top-aligned table cell in eie whose ucs() value is at most zero, and whose row
/// height is either not Exactly or Exactly with a magnitude of at most 1. For example, -0.5 counts
/// and 2 does not.
/// </summary>
private bool IsCellHeightFixed()
{
float height=0f;
bool isFixed=false;
if(eie.skh() is WelriTec.TableCell
&&(eie.skh() as WelriTec.TableCell).CellFormat.VerticalAlignment==WelriTec.Documents.VerticalAlignment.Top
&&eie.skh().Indexer().__n4fc82b26aecb47d2868c4efb().ucs()<=0d)
{
WelriTec.TableCell cell=eie.skh() as WelriTec.TableCell;
if(cell.OwnerRow.HeightType!=TableRowHeightType.Exactly)
{
isFixed=true;
}
else
{
height=cell.OwnerRow.Height;
if(height<0)
height=-height;
if(height<=1f)
isFixed=true;
}
}
return isFixed;
}
private float MeasureLineSpacing(Paragraph paragraph)
{
float spacing=0;
if(paragraph==null)
return spacing;
System.Nullable<float> lineSpacing=null;
System.Nullable<LineSpacingRule> rule=null;
WelriTec.Formatting.ParagraphFormat format=paragraph.Format;
if(paragraph.ChildObjects.Count==0&&paragraph.SectionEndMark)
return 0;
if(paragraph.Owner is WelriTec.TableCell
&&((WelriTec.TableCell)paragraph.Owner).OwnerRow!=null
&&((WelriTec.TableCell)paragraph.Owner).OwnerRow.OwnerTable!=null
&&((WelriTec.TableCell)paragraph.Owner).OwnerRow.OwnerTable.TableStyleName!=null)
{
// Walks the base-format chain and keeps the first format that sets spacing (key 52) and the first
// that sets the rule (key 53), so nearer formats override inherited ones.
while(format!=null&&!(lineSpacing.HasValue&&rule.HasValue))
{
if(!lineSpacing.HasValue&&format.HasValue(52))
lineSpacing=new System.Nullable<float>(format.LineSpacing);
if(!rule.HasValue&&format.HasValue(53))
rule=new System.Nullable<LineSpacingRule>(format.LineSpacingRule);
format=format.BaseFormat as WelriTec.Formatting.ParagraphFormat;
}
// If no format in the chain sets spacing, the result stays 0. A missing rule is treated as fixed
// spacing, and the value is used without taking its absolute value.
if(lineSpacing.HasValue)
{
if(rule.HasValue&&rule.Value==LineSpacingRule.Multiple)
spacing=eiq().rqw(paragraph.BreakCharacterFormat.Font)*((lineSpacing.Value/12f));
else
spacing=lineSpacing.Value;
}
}
else
{
if(paragraph.Format.LineSpacingRule==LineSpacingRule.Multiple)
spacing=eiq().rqw(paragraph.BreakCharacterFormat.Font)*(paragraph.Format.LineSpacing/12f);
else
spacing=paragraph.Format.LineSpacing;
}
return spacing;
}
/// <summary>
/// True only for a frame paragraph that is not inside a table cell.
/// </summary>
internal bool IsFloatingFrameParagraph(WelriTec.Documents.Paragraph paragraph)
{
if(paragraph!=null&&paragraph.IsInCell==false)
{
if(paragraph.Format.IsFrame)
return true;
return false;
}
return false;
}
/// <summary>
/// True only for a framed table whose text body is not a table cell.
/// </summary>
internal bool IsTopLevelTable(WelriTec.Table table)
{
if(!(table.OwnerTextBody is WelriTec.TableCell))
{
if(table.IsFrame)
return true;
}
return false;
}
/// <summary>
/// True when htm has no item or no children. Otherwise each child must be a bookmark, a field mark,
/// or a text range containing only whitespace.
/// </summary>
internal bool IsEmptyFieldRange()
{
if(htm.skh()==null)
return true;
if(htm.slk().Count<=0)
return true;
for(int index=0;index<htm.slk().Count;index++)
{
if(!(htm.slk()[index].skh() is WelriTec.BookmarkStart)
&&!(htm.slk()[index].skh() is WelriTec.BookmarkEnd)
&&!(htm.slk()[index].skh() is WelriTec.Fields.FieldMark))
{
if(!(htm.slk()[index].skh() is WelriTec.Fields.TextRange))
return false;
if((htm.slk()[index].skh() as WelriTec.Fields.TextRange).Text.Trim()!=string.Empty)
return false;
}
if(!(htm.slk()[index].skh() is WelriTec.Documents.Paragraph))
continue;
LayoutElement line=htm.slk()[index];
WelriTec.Documents.Paragraph paragraph=htm.slk()[index].skh() as WelriTec.Documents.Paragraph;
if(paragraph==null||line.slk().Count<=0)
continue;
// Applies the same skip-and-whitespace test to the children of a paragraph line.
for(int child=0;child<line.slk().Count;child++)
{
if(line.slk()[child].skh() is WelriTec.BookmarkStart)
continue;
if(line.slk()[child].skh() is WelriTec.BookmarkEnd)
continue;
if(line.slk()[child].skh() is WelriTec.Fields.FieldMark)
continue;
if(!(line.slk()[index].skh() is WelriTec.Fields.TextRange))
return false;
if((line.slk()[index].skh() as WelriTec.Fields.TextRange).Text.Trim()!=string.Empty)
return false;
}
}
return true;
}
}
