/*
 * Writes one worksheet as XML through an XmlTextWriter: WriteSheet emits a header element, then
 * the column definitions from the column table, then each row from 0 to lastRow with its cells,
 * merged spans, links, comments and drawing anchors. Outline grouping is shared state:
 * openGroupCount counts the group elements opened by both the column pass and the row pass, and
 * CloseOpenGroups must run before gaps and at the end of each pass so the XML stays balanced.
 * rowCursor and cellCursor only move forward through the row store and the cell store, so
 * BuildRange, CreateSpanRange and TryExtendRange must be called in ascending row and column order.
 * The constructor reads optional row and column ranges, where a start of -1 disables them, and
 * columns or rows inside a range are wrapped in an extra element.
 */
using System;
using System.Collections;
using System.Xml;
internal partial class WorksheetXmlWriter{
private RangeRecordWriter recordWriter;
private SheetContext sheet;
private SheetDataWriter dataWriter;
private CellRunList rows;
private XmlTextWriter writer;
/// <summary>
/// Number of group elements currently open; CloseOpenGroups ends exactly this many, so every group
/// start element must increment it and every early end must decrement it.
/// </summary>
private int openGroupCount;
/// <summary>
/// Row and column range bounds filled by the FormulaReferenceHelper parsers in the constructor; a
/// start of -1 means no range, and the span writers then skip the wrapping element.
/// </summary>
private int rowRangeStart;
private int columnRangeStart;
private int rowRangeEnd;
private int columnRangeEnd;
/// <summary>
/// Index of the next unread entry in rows; advanced only when an entry's channel matches the row
/// being written.
/// </summary>
private int rowCursor;
/// <summary>
/// Index of the next unread cell in dataWriter; it moves only when the cell at this index matches
/// the requested row and column, which is why cells must be visited in sheet order.
/// </summary>
private int cellCursor;
private int lastRow;
private int firstColumn;
private int lastCellRow;
private int lastColumn;
#region Constructor
internal WorksheetXmlWriter(RangeRecordWriter workbook)
{
recordWriter=workbook;
sheet=workbook.acll;
dataWriter=sheet.jsq();
rows=sheet.jsq().GetCellStore();
// Both cursors start at the beginning because WriteRows and the range builders scan the stores
// once from the front.
rowCursor=cellCursor=0;
PageMargins2 margins=workbook.acll.juh();
FormulaReferenceHelper.ParseNumericAddress(margins,out rowRangeStart,out rowRangeEnd);
FormulaReferenceHelper.ParseColumnRowAddress(margins,out columnRangeStart,out columnRangeEnd);
InitializeBounds();
}
#endregion
#region Methods
internal void WriteSheet(XmlTextWriter writer)
{
this.writer=writer;
writer.WriteStartElement("");
writer.WriteAttributeString("","ref",null,recordWriter.aclo);
// The activeCell value is made 1-based by adding one to juy before converting it to text.
writer.WriteAttributeString("","activeCell",null,""+(recordWriter.acll.juy()+1));
writer.WriteAttributeString("","sqref",null,recordWriter.aclp);
string tabName=recordWriter.acll.juh().tyt();
// The pivot attribute is written only for a non-null, non-empty tab name.
if(tabName!=null&&tabName!="")
{
writer.WriteAttributeString("","pivot",null,FormulaReferenceHelper.FormatReferenceList(tabName,recordWriter.aclo));
}
writer.WriteStartElement("");
writer.WriteAttributeString("","ref",null,"");
writer.WriteAttributeString("","sqref",null,"");
writer.WriteEndElement();
// Columns are written before rows; WriteColumns closes all its groups at the end, so the row pass
// starts with openGroupCount at zero.
WriteColumns();
WriteRows();
writer.WriteEndElement();
}
///<summary>
///Closes the group elements that are still open.
///</summary>
private void CloseOpenGroups()
{
int index;
// Nothing to close, so the loop and the reset are skipped.
if(openGroupCount==0)
return;
for(index=0;index<openGroupCount;index++)
writer.WriteEndElement();
openGroupCount=0;
}
private void WriteColumns()
{
// ResolveBaseIndex(0) runs before Cells is read, so the table is read only after that call.
recordWriter.aclm.ResolveBaseIndex(0);
RecordTable3 columns=recordWriter.aclm.Cells;
// Last column index already written; -1 lets a first entry at column 0 produce no gap.
int lastWritten=-1;
int index=0;
while(index<columns.Count)
{
Cell column=columns.aogh(index);
// A hole before this entry is filled with default columns, e.g. lastWritten 2 and an entry at
// column 5 gives WriteColumnSpan(3,4); groups are closed first because a gap breaks the nesting.
if(column.vlp()-lastWritten>1)
{
CloseOpenGroups();
WriteColumnSpan(lastWritten+1,column.vlp()-1);
}
column.vlw();
int next=index+1;
// Extends the run while the next entries sit on consecutive columns and vlq matches, e.g. entries
// at columns 4,5,6 join, but an entry at 8 after 6 has a difference of 4 against an index step of
// 3 and stops the run.
while(next<columns.Count)
{
Cell other=columns.aogh(next);
if(other.vlp()-column.vlp()!=next-index||!column.vlq(other))
break;
next++;
}
WriteRowCells(index,column,next-index);
// Marks the last column covered by the run, e.g. a run starting at column 4 with three entries
// sets lastWritten to 6.
lastWritten=column.vlp()+next-index-1;
index=next;
}
CloseOpenGroups();
// Columns run from 0 to 255; an empty table writes one span of all 256, otherwise only the tail
// after the last written column is filled.
if(columns.Count==0)
WriteColumnSpan(0,255);
else if(lastWritten<255)
WriteColumnSpan(lastWritten+1,255);
}
/// <summary>
/// Splits a span of default columns into up to three pieces: before the column range, inside it
/// (wrapped in an extra element) and after it. Example: span 0..10 with range 3..5 writes 3
/// columns, then a wrapped 3, then 5 for columns 6..10. A null intersection is treated as no
/// overlap.
/// </summary>
internal void WriteColumnSpan(int firstCol, int lastCol)
{
if(columnRangeStart==-1)
{
WriteEmptyColumns(lastCol-firstCol+1);
return;
}
int[] indexes=FormulaReferenceHelper.IntersectIndexRange(firstCol,lastCol,columnRangeStart,columnRangeEnd);
if(indexes==null)
{
WriteEmptyColumns(lastCol-firstCol+1);
return;
}
if(indexes[0]!=firstCol)
WriteEmptyColumns(indexes[0]-firstCol);
writer.WriteStartElement("");
WriteEmptyColumns(indexes[1]-indexes[0]+1);
writer.WriteEndElement();
if(indexes[1]!=lastCol)
WriteEmptyColumns(lastCol-indexes[1]);
}
/// <summary>
/// Writes one element covering count columns with the acle.acmg style and customFormat 1; the count
/// attribute is left out for a single column.
/// </summary>
private void WriteEmptyColumns(int count)
{
writer.WriteStartElement("");
writer.WriteAttributeString("","s",null,recordWriter.acle.acmg());
writer.WriteAttributeString("","customFormat",null,"1");
if(count!=1)
writer.WriteAttributeString("","count",null,FormulaReferenceHelper.IntToString(count));
writer.WriteEndElement();
}
/// <summary>
/// Builds a record for a column covered by a span: a matching cell at this position is consumed
/// from the cursor but not kept, and null is returned unless TakePendingSpans yields anchors.
/// </summary>
private CellWriteRecord CreateSpanRange(ColumnSpan span,int row,int column)
{
Cell3 cell=null;
if(cellCursor<dataWriter.CellCount())
{
cell=dataWriter.GetCellByIndex(cellCursor);
if(cell.GetColumn()==column&&cell.GetRow()==row)
cellCursor++;
else
cell=null;
}
ArrayList anchors=recordWriter.TakePendingSpans(row,column);
if(anchors==null)
return null;
CellWriteRecord range=new CellWriteRecord();
range.Row=row;
range.Column=column;
range.Children=anchors;
return range;
}
/// <summary>
/// Decides whether the column after a complete range can join its run. It fails for a non-empty
/// cell, a different style level, or anything a span, pending anchors, link data or aclz reports at
/// the position; the cell cursor moves only on success, so a rejected cell is still there for
/// BuildRange.
/// </summary>
private bool TryExtendRange(CellWriteRecord range,Track track,int row,int column)
{
Cell3 cell=null;
if(cellCursor<dataWriter.CellCount())
{
cell=dataWriter.GetCellByIndex(cellCursor);
if(cell.GetColumn()!=column||cell.GetRow()!=row)
cell=null;
}
if(cell!=null&&!cell.IsEmpty())
return false;
// Style fallback order is the cell's own style, then the row track's ItemIndex when it has a
// target, then the column entry's vlw; BuildRange uses the same order, so the comparison with
// range.Level is like for like.
int style=cell!=null?cell.StyleIndex():-1;
if(style==-1)
{
if(track!=null&&track.HasTarget())
{
style=track.ItemIndex();
}
else
{
int columnIndex=dataWriter.Cells.aogm(column);
if(columnIndex!=-1)
style=dataWriter.Cells.aogh(columnIndex).vlw();
}
}
if(range.Level!=style)
return false;
if(recordWriter.FindSpan(row,column)!=null)
return false;
if(recordWriter.TakePendingSpans(row,column)!=null)
return false;
if(FindCellData(row,column)!=null)
return false;
if(recordWriter.aclz(row,column)!=null)
return false;
if(cell!=null)
cellCursor++;
return true;
}
/// <summary>
/// Collects everything at one position (cell, span, pending anchors, link, comment) into a
/// CellWriteRecord; null means the position has nothing, and WriteRows then skips the column.
/// </summary>
private CellWriteRecord BuildRange(Track track,int row,int column)
{
Cell3 cell=null;
if(cellCursor<dataWriter.CellCount())
{
cell=dataWriter.GetCellByIndex(cellCursor);
if(cell.GetColumn()==column&&cell.GetRow()==row)
cellCursor++;
else
cell=null;
}
ColumnSpan span=recordWriter.FindSpan(row,column);
ArrayList anchors=recordWriter.TakePendingSpans(row,column);
CellData2 link=null;
CellFormat5 comment=null;
// Links and comments are looked up only when no span covers the position or the position is the
// span's corner at column amzy and row amzw, so covered cells of a span carry none.
if(span==null||(span.amzy==column&&span.amzw==row))
{
link=FindCellData(row,column);
comment=recordWriter.aclz(row,column);
}
if(cell==null&&span==null&&anchors==null&&link==null&&comment==null)
return null;
CellWriteRecord range=new CellWriteRecord();
range.Row=row;
range.Column=column;
range.Children=anchors;
range.Source=cell;
range.Record=span;
range.Link=link;
range.Scope=comment;
// Each column after this one up to amzz is checked for anchors; Items gets one slot per column
// after amzy, e.g. amzy 2 and amzz 5 give three slots, with column 3 in slot 0 and column 5 in
// slot 2.
if(span!=null)
{
for(column++;column<=span.amzz;column++)
{
CellWriteRecord part=CreateSpanRange(span,row,column);
if(part==null)
continue;
if(range.Items==null)
range.Items=new CellWriteRecord[span.amzz-span.amzy];
range.Items[column-span.amzy-1]=part;
}
}
range.Level=cell!=null?cell.StyleIndex():-1;
if(range.Level==-1)
{
if(track!=null&&track.HasTarget())
{
range.Level=track.ItemIndex();
}
else
{
int columnIndex=dataWriter.Cells.aogm(column);
if(columnIndex!=-1)
range.Level=dataWriter.Cells.aogh(columnIndex).vlw();
}
}
return range;
}
/// <summary>
/// Visits every row from 0 to lastRow. A row is written when it lies in the row range, has a track
/// entry (except past lastCellRow with Priority 0), or has at least one cell record; previousRow
/// lets WriteRowStart fill skipped rows.
/// </summary>
private void WriteRows()
{
int previousRow=-1;
Workbook3 workbook=dataWriter.Workbook.rdq();
for(int row=0;row<=lastRow;row++)
{
// CheckProtection runs once per row, before any output for that row.
workbook.CheckProtection();
bool rowStarted=false;
bool inRange=rowRangeStart!=-1&&row>=rowRangeStart&&row<=rowRangeEnd;
Track track=null;
// The track is taken only when its channel equals this row, so the row store must be ordered by
// channel for rows to pick up their entries.
if(rowCursor<rows.Count)
{
track=rows.tte(rowCursor);
if(track.channel==row)
rowCursor++;
else
track=null;
}
if(inRange)
{
WriteRowStart(previousRow,row,track,inRange);
rowStarted=true;
previousRow=row;
}
else if(track!=null&&track.channel==row)
{
// Rows past the last cell row whose track has Priority 0 are skipped entirely, with no cell loop
// and no row element.
if(row>lastCellRow&&track.Priority()==0)
continue;
WriteRowStart(previousRow,row,track,inRange);
rowStarted=true;
previousRow=row;
}
else
{
track=null;
}
CellWriteRecord previous=null;
if(row<=lastCellRow)
{
for(int column=0;column<=lastColumn;column++)
{
CellWriteRecord range=BuildRange(track,row,column);
if(range==null)
continue;
if(!rowStarted)
{
WriteRowStart(previousRow,row,track,inRange);
rowStarted=true;
previousRow=row;
}
// Columns between the previous record and this one get blank cells with the track style or 15,
// e.g. previous ending at 2 and column 6 gives three blanks for columns 3..5.
int previousEnd=previous!=null?previous.End():-1;
if(column!=previousEnd+1)
WriteBlankCells(track==null?15:track.ItemIndex(),column-previousEnd-1);
// Only complete ranges absorb following columns; each column that TryExtendRange accepts adds one
// to Length, so a single element stands for the whole run.
if(range.IsComplete())
{
for(int next=column+1;next<=lastColumn;next++)
{
if(!TryExtendRange(range,track,row,next))
break;
range.Length++;
}
}
WriteCell(track,range,row,column);
// Jumping to End() makes the loop's increment continue after the last column this record covers,
// including extended runs.
column=range.End();
previous=range;
}
}
if(!rowStarted)
continue;
// Pads the row to column 255 only when the track has a non-15 style or aclr is set, e.g. a last
// record ending at 200 gives 55 blanks for columns 201..255.
if(previous!=null&&255>previous.End())
{
if(track!=null&&track.ItemIndex()!=15)
WriteBlankCells(track.ItemIndex(),previous==null?256:255-previous.End());
else if(recordWriter.aclr)
WriteBlankCells(15,previous==null?256:255-previous.End());
}
// WriteRowStart opened a wrapper before the row element for in-range rows, so two ends close the
// row and then the wrapper.
if(inRange)
writer.WriteEndElement();
writer.WriteEndElement();
}
CloseOpenGroups();
// Rows are indexed 0..65535; with aclr set the rows after lastRow are written as one filler
// element.
if(recordWriter.aclr&&lastRow!=65535)
{
WriteEmptyRows(65535-lastRow);
}
}
/// <summary>
/// Starts a row element for row crd, first filling the rows after lr, e.g. lr 3 and crd 7 write
/// three empty rows. With a track the outline groups are adjusted, otherwise all groups are closed;
/// the returned flag is the argument unchanged.
/// </summary>
private bool WriteRowStart(int lr,int crd,Track pprv,bool isEmptyCellRow)
{
if(crd!=lr+1)
{
CloseOpenGroups();
WriteEmptyRows(crd-lr-1);
}
if(pprv!=null)
{
// rowCursor is already one past this track here, which WriteOutlineGroups relies on when it reads
// entry rowIndex-2 as the previous track.
WriteOutlineGroups(rowCursor,pprv);
if(isEmptyCellRow)
writer.WriteStartElement("");
writer.WriteStartElement("");
writer.WriteAttributeString("","",null,recordWriter.GetEntryName(crd));
if(pprv.IsSelected())
writer.WriteAttributeString("","",null,"");
}
else
{
CloseOpenGroups();
if(isEmptyCellRow)
writer.WriteStartElement("");
writer.WriteStartElement("");
if(recordWriter.acld!=null&&recordWriter.acld.apjt()!=null)
writer.WriteAttributeString("","r",null,recordWriter.acld.apjt());
}
return isEmptyCellRow;
}
#region Write cell
/// <summary>
/// Writes one cell element with its repeat count, span size, style, formula, value, comment and
/// anchors, then the placeholder cells of its span; IsOutside records go to WriteMergedGroup
/// instead and produce no cell element of their own.
/// </summary>
private void WriteCell(Track track,CellWriteRecord range,int row,int column)
{
if(range.IsOutside())
{
WriteMergedGroup(range);
return;
}
Cell3 cell=range.Source;
writer.WriteStartElement("");
if(range.Length>1)
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(range.Length));
if(cell==null)
{
if(range.Record!=null)
{
// Span size as counts, e.g. amzy 2 and amzz 4 give a width of 3; the height uses amzw and amzx the
// same way.
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(range.Record.amzz-range.Record.amzy+1));
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(range.Record.amzx-range.Record.amzw+1));
}
// Without a source cell the style comes from FindSlot and is written only when it is neither -1
// nor 15.
int style=dataWriter.FindSlot(null,row,column);
if(style!=-1&&style!=15)
writer.WriteAttributeString("","",null,""+style);
}
else
{
CellType2 type=cell.ValueType();
// A negative Number is reclassified as Numeric, so it is written through the second value switch.
if(type==CellType2.Number&&cell.ConvertToDouble()<0d)
type=CellType2.Numeric;
if(range.Length!=1)
{
writer.WriteAttributeString("","",null,""+cell.ComputeIndex());
}
else if(cell.StyleIndex()!=-1&&cell.StyleIndex()!=15)
{
writer.WriteAttributeString("","",null,""+cell.ComputeIndex());
}
else if(cell.StyleIndex()==15)
{
if(track!=null&&track.HasTarget())
{
writer.WriteAttributeString("","",null,"");
}
else
{
int columnIndex=dataWriter.Cells.aogm(column);
if(columnIndex!=-1)
{
int columnStyle=dataWriter.Cells.aogh(columnIndex).vlw();
if(columnStyle!=-1&&columnStyle!=15)
writer.WriteAttributeString("","",null,"");
}
}
}
if(cell.HasFormula())
{
if(!cell.IsArray())
{
writer.WriteAttributeString("","",null,""+recordWriter.acln.zou(cell));
}
else if(cell.HasSharedFormula())
{
writer.WriteAttributeString("","",null,""+recordWriter.acln.zou(cell));
PictureData data=cell.Data();
// Array dimensions come from the aboh bounds as inclusive counts, e.g. abnx 0 and abny 2 give a
// width of 3.
int width=data.aboh().abny-data.aboh().abnx+1;
int height=data.aboh().abnw-data.aboh().abnv+1;
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(width));
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(height));
}
}
if(range.Record!=null)
{
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(range.Record.amzz-range.Record.amzy+1));
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(range.Record.amzx-range.Record.amzw+1));
}
CellData2 link=range.Link;
bool writeValue=false;
// Blank cells write no value; for others the value format is looked up in acln.zoo by
// ComputeIndex.
if(cell.ValueType()!=CellType2.Blank)
{
writeValue=true;
ErrorClass format=recordWriter.acln.zoo[cell.ComputeIndex()];
switch(type)
{
case CellType2.Boolean:
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,cell.ResolveBool()?"":"");
break;
case CellType2.Number:
switch(format)
{
case ErrorClass.Number:
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.DoubleToInvariantString(cell.ConvertToDouble()));
break;
case ErrorClass.Date:
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,cell.AsDateTime().ToString(""));
break;
case ErrorClass.Time:
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.FormatTimeFraction(cell.ConvertToDouble()));
break;
default:
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,cell.AsDateTime().ToString(""));
break;
}
break;
case CellType2.Numeric:
switch(format)
{
case ErrorClass.General:
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.DoubleToInvariantString(cell.ConvertToDouble()));
break;
case ErrorClass.Percent:
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.DoubleToInvariantString(cell.ConvertToDouble()));
break;
default:
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.DoubleToInvariantString(cell.ConvertToDouble()));
break;
}
break;
case CellType2.String:
writer.WriteAttributeString("","",null,"");
// IsFormula2 strings are written by WriteRichText as their own element, so the plain value element
// is suppressed.
if(cell.IsFormula2())
{
WriteRichText(cell);
writeValue=false;
}
else if(link!=null)
{
writer.WriteAttributeString("","",null,cell.Value2().ToString());
}
break;
default:
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,cell.Value2().ToString());
break;
}
}
if(writeValue)
{
// Formatting is switched to None so indentation whitespace is not inserted into the text content,
// and the previous setting is restored afterwards.
Formatting formatting=writer.Formatting;
writer.Formatting=Formatting.None;
writer.WriteStartElement("");
if(link!=null)
{
writer.WriteStartElement("");
int kind=link.GetKind(recordWriter.acll.jsn());
string target=link.GetAddress();
if(kind==2)
target=""+target.Replace('!','.');
writer.WriteAttributeString("","",null,target);
writer.WriteString(cell.GetDisplayText());
writer.WriteEndElement();
}
else
{
writer.WriteString(cell.GetDisplayText());
}
writer.WriteEndElement();
writer.Formatting=formatting;
}
}
// The comment and anchors go inside the cell element; the span's covered cells follow as siblings
// after it is closed.
if(range.Scope!=null)
WriteComment(range.Scope);
WriteAnchors(range);
writer.WriteEndElement();
WriteSpanCells(range);
}
/// <summary>
/// Writes placeholders for the columns after amzy up to amzz that a span covers. A single-column
/// span writes nothing, a span without Items writes one element with count amzz-amzy, and otherwise
/// empty runs are written before parts that do not follow on directly.
/// </summary>
private void WriteSpanCells(CellWriteRecord range)
{
if(range.Record==null)
return;
if(range.Record.amzy==range.Record.amzz)
return;
if(range.Items==null)
{
WriteEmptyCells(range.Record.amzz-range.Record.amzy);
return;
}
int column=range.Column;
for(int index=0;index<range.Items.Length;index++)
{
if(range.Items[index]==null)
continue;
if(range.Items[index].Column!=column+1)
{
WriteEmptyCells(range.Items[index].Column-column-1);
column=range.Items[index].Column;
}
WriteRangeCell(range.Items[index]);
}
if(column!=range.Record.amzz)
WriteEmptyCells(range.Record.amzz-column-1);
}
/// <summary>
/// Writes a record whose cell lies outside: with anchors it writes its own cell first, otherwise
/// its own column is counted into the empty run, e.g. amzy 2 and amzz 5 with no anchors or Items
/// give 4 empty cells.
/// </summary>
private void WriteMergedGroup(CellWriteRecord range)
{
int column=range.Column-1;
if(range.Children!=null&&range.Children.Count>0)
{
WriteRangeCell(range);
column++;
}
if(range.Items==null)
{
int count=range.Record.amzz-range.Record.amzy;
if(column==range.Column-1)
count++;
WriteEmptyCells(count);
return;
}
for(int index=0;index<range.Items.Length;index++)
{
if(range.Items[index]==null)
continue;
if(range.Items[index].Column!=column+1)
WriteEmptyCells(range.Items[index].Column-column-1);
WriteRangeCell(range.Items[index]);
column=range.Items[index].Column;
}
if(column!=range.Record.amzz)
WriteEmptyCells(range.Record.amzz-column-1);
}
/// <summary>
/// Keeps column outline nesting in step with the entry's vlu level: level 0 closes all groups, the
/// first entry opens vlu groups, a column gap closes and reopens, a lower level closes one element
/// and a higher one opens the difference. The column element is then split around the column range
/// like WriteColumnSpan.
/// </summary>
internal void WriteRowCells(int index,Cell cell,int count)
{
if(cell.vlu()==0)
{
for(int level=0;level<openGroupCount;level++)
writer.WriteEndElement();
openGroupCount=0;
}
else if(index==0)
{
for(int level=0;level<cell.vlu();level++)
{
writer.WriteStartElement("");
openGroupCount++;
}
}
else
{
Cell previous=recordWriter.acll.jsq().Cells.aogh(index-1);
if(previous.vlp()+1!=cell.vlp())
{
CloseOpenGroups();
for(int level=0;level<cell.vlu();level++)
{
writer.WriteStartElement("");
openGroupCount++;
}
}
else if(previous.vlu()>cell.vlu())
{
writer.WriteEndElement();
openGroupCount--;
}
else if(previous.vlu()<cell.vlu())
{
for(int level=previous.vlu();level<cell.vlu();level++)
{
writer.WriteStartElement("");
openGroupCount++;
}
}
}
if(columnRangeStart==-1)
{
WriteColumnElement(cell,count);
return;
}
int first=cell.vlp();
int[] indexes=FormulaReferenceHelper.IntersectIndexRange(first,first+count-1,columnRangeStart,columnRangeEnd);
if(indexes==null)
{
WriteColumnElement(cell,count);
return;
}
if(indexes[0]!=first)
WriteColumnElement(cell,indexes[0]-first);
writer.WriteStartElement("");
WriteColumnElement(cell,indexes[1]-indexes[0]+1);
writer.WriteEndElement();
if(indexes[1]!=first+count-1)
WriteColumnElement(cell,first+count-indexes[1]);
}
/// <summary>
/// Writes one column definition named by LookupName for its first column, with a count when it
/// covers more than one column, the vlw style always, and an extra flag attribute when vlx is true.
/// </summary>
private void WriteColumnElement(Cell cell,int count)
{
writer.WriteStartElement("");
string name=recordWriter.LookupName(cell.vlp());
writer.WriteAttributeString("","",null,name);
if(count!=1)
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(count));
int style=cell.vlw();
writer.WriteAttributeString("","",null,""+FormulaReferenceHelper.IntToString(style));
if(cell.vlx())
writer.WriteAttributeString("","",null,"");
writer.WriteEndElement();
}
/// <summary>
/// Writes text with runs: alsi holds 4-byte entries of two UInt16 values in platform byte order, a
/// start offset and a font. Text before the first start is written plain, and each run reaches the
/// next entry's start or the end. Example: "Hello world" with entries (0,1),(6,2) gives "Hello " as
/// ph1 and "world" as ph2.
/// </summary>
private void WriteRichText(Cell3 cell)
{
Anchor anchor=(Anchor)cell.GetValue2();
string rowValue=anchor.ahlo;
byte[] rowUInt16s=anchor.alsi();
Formatting formatting=writer.Formatting;
writer.Formatting=Formatting.None;
writer.WriteStartElement("");
int index=0;
while(index<rowUInt16s.Length)
{
int start=BitConverter.ToUInt16(rowUInt16s,index);
int font=BitConverter.ToUInt16(rowUInt16s,index+2);
if(index==0&&start>0)
{
writer.WriteString(rowValue.Substring(0,start));
}
if(start>=rowValue.Length)
break;
string rt;
if(index+4<rowUInt16s.Length)
{
int end=BitConverter.ToUInt16(rowUInt16s,index+4);
if(end<rowValue.Length)
{
rt=rowValue.Substring(start,end-start);
}
else
{
rt=rowValue.Substring(start);
index=rowUInt16s.Length;
}
}
else
{
rt=rowValue.Substring(start);
}
writer.WriteStartElement("");
writer.WriteAttributeString("","t",null,"ph"+font);
writer.WriteString(rt);
writer.WriteEndElement();
index+=4;
}
writer.WriteEndElement();
writer.Formatting=formatting;
}
/// <summary>
/// The count attribute is left out for one cell and the style for 15, so a lone default blank is a
/// bare element.
/// </summary>
private void WriteBlankCells(int style,int count)
{
writer.WriteStartElement("");
if(count!=1)
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(count));
if(style!=15)
writer.WriteAttributeString("","",null,""+FormulaReferenceHelper.IntToString(style));
writer.WriteEndElement();
}
/// <summary>
/// An element whose only content is the record's anchors.
/// </summary>
private void WriteRangeCell(CellWriteRecord range)
{
writer.WriteStartElement("");
WriteAnchors(range);
writer.WriteEndElement();
}
private void WriteEmptyCells(int count)
{
writer.WriteStartElement("");
if(count!=1)
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(count));
writer.WriteEndElement();
}
#endregion
#region Drawings
/// <summary>
/// Picks the writer for each anchored child by its Source kind: Group goes to WriteShape, TextBox,
/// Picture and OleObject go to WriteDrawing with an empty name, and other kinds get a name from
/// EnumTextConverter; only the empty-name calls write the body children.
/// </summary>
private void WriteAnchors(CellWriteRecord range)
{
if(range.Children==null||range.Children.Count<=0)
return;
foreach(CellEntry3 entry in range.Children)
{
CellStyle9 style=entry.ixw;
RecordKind kind=style.Source();
switch(kind)
{
case RecordKind.Group:
// The cast throws InvalidCastException if a Group style is not a SharedFormulaRecord2.
WriteShape((SharedFormulaRecord2)style,"");
break;
case RecordKind.TextBox:
case RecordKind.Picture:
case RecordKind.OleObject:
WriteDrawing(entry,"");
break;
default:
WriteDrawing(entry,EnumTextConverter.Format(entry.ixw.Style2()));
break;
}
}
}
private void WriteShape(SharedFormulaRecord2 shape,string elementName)
{
writer.WriteStartElement(""+elementName);
// Row index is offset by the sheet's juy value, and the written row number adds one to make it
// 1-based.
int rowIndex=sheet.juy()+shape.egm();
int rowNumber=rowIndex+1;
writer.WriteAttributeString("","",null,shape.GetMetrics().jsx()+""+DateConverter.asia(shape.ComputeTotalExtent(),shape.ComputeStartPixels()));
double columnInches=shape.GetColumnInches();
double rowInches=shape.GetRowHeightInches();
shape.GetTotalPixels();
shape.GetTotalTwips();
writer.WriteAttributeString("","",null,FormulaReferenceHelper.FormatTwoDecimals(columnInches)+"");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.FormatTwoDecimals(rowInches)+"");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.FormatTwoDecimals(shape.GetWidthInches())+"");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.FormatTwoDecimals(shape.GetHeightInches())+"");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(shape.Indent));
writer.WriteAttributeString("","",null,shape.Summary);
writer.WriteAttributeString("","",null,""+FormulaReferenceHelper.IntToString(rowNumber));
// The only caller passes an empty name, so the formula and reference children are always written.
if(elementName=="")
{
WriteShapeFormula(shape);
WriteShapeReference(shape);
}
writer.WriteEndElement();
}
private void WriteShapeFormula(SharedFormulaRecord2 shape)
{
writer.WriteStartElement("");
writer.WriteAttributeString("","t",null,BuildAnchorXml(shape.SourceFormula().prr()));
writer.WriteAttributeString("","ref",null,"r"+FormulaReferenceHelper.FormatVersionString(shape));
writer.WriteAttributeString("","s",null,"");
writer.WriteAttributeString("","dt2D",null,"");
writer.WriteAttributeString("","dtr",null,"");
writer.WriteEndElement();
}
private void WriteShapeReference(SharedFormulaRecord2 shape)
{
writer.WriteStartElement("");
writer.WriteAttributeString("","ref",null,"r"+FormulaReferenceHelper.FormatVersionString(shape));
writer.WriteAttributeString("","dt2D",null,"");
writer.WriteAttributeString("","dtr",null,"");
writer.WriteEndElement();
}
private void WriteDrawing(CellEntry3 entry,string elementName)
{
CellStyle9 style=entry.ixw;
writer.WriteStartElement(""+elementName);
// Same row offset as WriteShape; the four "to" attributes are scaled by the format's rfs factor.
int rowIndex=sheet.juy()+style.egm();
int rowNumber=rowIndex+1;
writer.WriteAttributeString("","fCol",null,""+FormulaReferenceHelper.IntToString(rowNumber));
writer.WriteAttributeString("","fRow",null,""+FormulaReferenceHelper.IntToString(rowIndex));
writer.WriteAttributeString("","fColOff",null,FormulaReferenceHelper.IntToString(style.Indent));
if(style.Source()==RecordKind.TextBox)
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,style.Summary);
writer.WriteAttributeString("","to",null,FormulaReferenceHelper.FormatScaledValue((double)entry.ixw.GetFormat().rfs(),(int)entry.ixx));
writer.WriteAttributeString("","toCol",null,FormulaReferenceHelper.FormatScaledValue((double)entry.ixw.GetFormat().rfs(),(int)entry.ixy));
writer.WriteAttributeString("","toRow",null,FormulaReferenceHelper.FormatScaledValue((double)entry.ixw.GetFormat().rfs(),(int)entry.iya));
writer.WriteAttributeString("","toColOff",null,FormulaReferenceHelper.FormatScaledValue((double)entry.ixw.GetFormat().rfs(),(int)entry.ixz));
if(elementName=="")
{
RecordKind kind=style.Source();
switch(kind)
{
case RecordKind.TextBox:
WriteTextBody(style);
break;
case RecordKind.Shape:
break;
case RecordKind.Picture:
WriteImageReference(style,true);
break;
// Shape kinds write no body; only OleObject in the default branch writes an object element and an
// image reference.
default:
if(kind==RecordKind.OleObject)
{
WriteOleObject(style);
WriteImageReference(style,false);
}
break;
}
}
writer.WriteEndElement();
}
/// <summary>
/// Serializes the text store through SerializerHelper.gmz, with an id made of "r" and the store's
/// Extent.
/// </summary>
private void WriteTextBody(CellStyle9 style)
{
writer.WriteStartElement("");
SheetRow store=style.EnsureStore();
SerializerHelper.gmz(writer,store,"r"+FormulaReferenceHelper.IntToString(store.Extent));
writer.WriteEndElement();
}
private void WriteOleObject(CellStyle9 style)
{
writer.WriteStartElement("");
// Direct cast, so an OleObject style that is not a BinaryImageSource throws InvalidCastException.
BinaryImageSource source=(BinaryImageSource)style;
writer.WriteAttributeString("","id",null,source.ahiy().ToString());
string indexString="r"+NumberFormatter3.ardm(source.ahib());
writer.WriteAttributeString("","h",null,indexString);
writer.WriteAttributeString("","w",null,"");
writer.WriteAttributeString("","scr",null,"");
writer.WriteEndElement();
}
/// <summary>
/// Concatenates the arlt text of every entry; reference entries drop their first character and
/// quotes and split at '!' into a sheet and a cell part, and a single cell is used as both ends.
/// For example "=Sheet1!A1:B2" gives sheet Sheet1 with A1 and B2. A reference without '!' throws at
/// parts[1].
/// </summary>
private string BuildAnchorXml(CellList vmls)
{
string textValue="";
for(int index=0;index<vmls.Count;index++)
{
if(vmls[index].arlt().IndexOf("")>=0)
{
string reference=vmls[index].arlt().Substring(1).Replace("\"","");
string[] parts=reference.Split('!');
string sheetName=parts[0];
string[] cells=parts[1].Split(':');
if(cells.Length==1)
textValue+=sheetName+""+cells[0]+""+sheetName+""+cells[0]+"";
else
textValue+=sheetName+""+cells[0]+""+sheetName+""+cells[1]+"";
}
else
{
textValue+=vmls[index].arlt();
}
}
return textValue;
}
/// <summary>
/// Pictures are referenced by ImageIndex and ImageEncoding, other sources by "r" plus ahii; the
/// store is then serialized the same way as in WriteTextBody.
/// </summary>
private void WriteImageReference(CellStyle9 style,bool isPicture)
{
writer.WriteStartElement("");
if(isPicture)
{
Picture2 picture=(Picture2)style;
writer.WriteAttributeString("","ref",null,""+picture.ImageIndex()+""+picture.ImageEncoding());
}
else
{
BinaryImageSource source=(BinaryImageSource)style;
writer.WriteAttributeString("","",null,"r"+source.ahii());
}
writer.WriteAttributeString("","",null,"");
writer.WriteAttributeString("","",null,"");
SheetRow store=style.EnsureStore();
SerializerHelper.gmz(writer,store,"r"+FormulaReferenceHelper.IntToString(store.Extent));
writer.WriteEndElement();
}
#endregion
#region Rows
/// <summary>
/// Row counterpart of WriteColumnSpan: rows 0..10 with range 3..5 give 3 empty rows, a wrapped 3,
/// then 5.
/// </summary>
private void WriteRowSpan(int firstRow,int lastRowIndex)
{
if(rowRangeStart==-1)
{
WriteEmptyRows(lastRowIndex-firstRow+1);
return;
}
int[] indexes=FormulaReferenceHelper.IntersectIndexRange(firstRow,lastRowIndex,rowRangeStart,rowRangeEnd);
if(indexes==null)
{
WriteEmptyRows(lastRowIndex-firstRow+1);
return;
}
if(indexes[0]!=firstRow)
WriteEmptyRows(indexes[0]-firstRow);
writer.WriteStartElement("");
WriteEmptyRows(indexes[1]-indexes[0]+1);
writer.WriteEndElement();
if(indexes[1]!=lastRowIndex)
WriteEmptyRows(lastRowIndex-indexes[1]);
}
/// <summary>
/// Unlike columns, the count is written even for one row, and with aclr set each filler row carries
/// 256 default blank cells.
/// </summary>
private void WriteEmptyRows(int count)
{
writer.WriteStartElement("");
writer.WriteAttributeString("","",null,FormulaReferenceHelper.IntToString(count));
writer.WriteAttributeString("","r",null,recordWriter.acld.apjt());
if(recordWriter.aclr)
WriteBlankCells(15,256);
writer.WriteEndElement();
}
/// <summary>
/// rowIndex is rowCursor after the increment, so entry rowIndex-1 is this track and rowIndex-2 the
/// one before. The first track opens Pitch groups, a channel gap closes and reopens, a lower Pitch
/// closes one element, a higher one opens the difference, and an equal one changes nothing.
/// </summary>
private void WriteOutlineGroups(int rowIndex,Track track)
{
if(track.Pitch()==0)
{
CloseOpenGroups();
return;
}
if(rowIndex<=1)
{
for(int level=0;level<track.Pitch();level++)
{
writer.WriteStartElement("");
openGroupCount++;
}
return;
}
Track previous=recordWriter.acll.jsq().GetCellStore().tte(rowIndex-2);
if(previous.channel+1!=track.channel)
{
CloseOpenGroups();
for(int level=0;level<track.Pitch();level++)
{
writer.WriteStartElement("");
openGroupCount++;
}
return;
}
if(previous.Pitch()>track.Pitch())
{
writer.WriteEndElement();
openGroupCount--;
return;
}
if(previous.Pitch()>=track.Pitch())
return;
for(int level=previous.Pitch();level<track.Pitch();level++)
{
writer.WriteStartElement("");
openGroupCount++;
}
}
#endregion
#region Comments
/// <summary>
/// The node's mode is saved, set to General while the comment geometry and content are written,
/// then passed back to node.Mode; the four size and position values are scaled by the format's rfs
/// factor.
/// </summary>
private void WriteComment(CellFormat5 comment)
{
string textValue="";
writer.WriteStartElement("");
ContentNode node=comment.rkf();
Alignment5 mode=node.Mode();
node.SetMode(Alignment5.General);
writer.WriteAttributeString("","",null,comment.rkn()?"":"");
writer.WriteAttributeString("","ref",null,textValue);
writer.WriteAttributeString("","defaultWidth",null,FormulaReferenceHelper.FormatScaledValue(node.GetFormat().rfs(),node.GetView().atzc().efl()));
writer.WriteAttributeString("","defaultHeight",null,FormulaReferenceHelper.FormatScaledValue(node.GetFormat().rfs(),node.GetView().atzc().eez()));
writer.WriteAttributeString("","top",null,FormulaReferenceHelper.FormatScaledValue(node.GetFormat().rfs(),node.GetView().atzc().efi()));
writer.WriteAttributeString("","left",null,FormulaReferenceHelper.FormatScaledValue(node.GetFormat().rfs(),node.GetView().atzc().efg()));
SerializerHelper.gmz(writer,comment.rkd(),textValue);
node.Mode(mode);
writer.WriteEndElement();
}
/// <summary>
/// Scans the jub collection in order and returns the first entry whose range passes all four bound
/// checks, or null when none does.
/// </summary>
private CellData2 FindCellData(int row,int column)
{
HyperlinkCollection ranges=recordWriter.acll.jub();
for(int index=0;index<ranges.Count;index++)
{
CellData2 data=ranges[index];
if(data.GetRange().StartRow>row)
continue;
if(data.GetRange().StartColumn<row)
continue;
if(data.GetRange().EndRow>column)
continue;
if(data.GetRange().EndColumn<column)
continue;
return data;
}
return null;
}
#endregion
#endregion
}
