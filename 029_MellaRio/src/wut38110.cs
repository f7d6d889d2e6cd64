using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
#if MELLARIO_EXTERNSHEETS_REPEAT // the extern-sheet list of CellAddress: a repeat of SheetReferenceTable (what GetExternSheets returns); it shares its name with the drawing-shape list RangeCollection3.cs that the callers use
internal class RangeCollection3:CollectionBase{
internal void SortByFirstValue(int sheetIndex){
int index,insertAt;CellAddress range;
insertAt=0;
for(index=0;index<Count;index++){range=(CellAddress)(InnerList[index]);
if(range.ColumnIndex!=sheetIndex)
continue;
if(index>insertAt){
InnerList.RemoveAt(index);
InnerList.Insert(insertAt,range);
}
insertAt++;
}
}
internal void CopyValuesTo(ArrayList values){
int index;
CellAddress range;
for(index=0;index<Count;index++){range=(CellAddress)(InnerList[index]);
values.Add(range.ColumnIndex);
values.Add(range.RowIndex);
values.Add(range.SheetIndex);
}
}
public CellAddress this[int index]{
get{
if(index>=InnerList.Count){
return null;}
return (CellAddress)(InnerList[index]);
}
}
internal void CloneFrom(RangeCollection3 source){
InnerList.Clear();
for(int i=0;i<source.Count;i++){
CellAddress range=source[i];
CellAddress copy=new CellAddress(range.ColumnIndex,range.RowIndex,range.SheetIndex);
InnerList.Add(copy);
}
}
internal int FindOrAddRange(ushort sheetIndex,ushort first,ushort last){
CellAddress range=null;
for(int index=0;index<Count;index++){range=(CellAddress)(InnerList[index]);
if(range.ColumnIndex==sheetIndex)
if(range.RowIndex==first)
if(range.SheetIndex==last)
return index;
}
CellAddress added=new CellAddress(sheetIndex,first,last);
InnerList.Add(added);
return InnerList.Count-1;
}
internal int AddRange(ushort sheetIndex,ushort first,ushort last){
CellAddress range=new CellAddress(sheetIndex,first,last);
InnerList.Add(range);
return Count-1;
}
internal void AdjustAfterRemoval(ushort removed,int sheetIndex){
for(int i=0;i<Count;i++){
CellAddress range=(CellAddress)(InnerList[i]);
if(range.ColumnIndex!=sheetIndex)
continue;
if(removed>=range.RowIndex&&removed<=range.SheetIndex){
range.RowIndex=65535;
range.SheetIndex=65535;
}else
if(removed<range.RowIndex&&removed<range.SheetIndex&&range.RowIndex<65534&&range.SheetIndex<65534){
range.RowIndex=(ushort)(range.RowIndex-1);
range.SheetIndex=(ushort)(range.SheetIndex-1);
}
}
}
internal void ExtendRange(int sheetIndex,	int inserted,	int limit){
for(int i=0;i<Count;i++)
{
CellAddress range=(CellAddress)(InnerList[i]);
if(range.ColumnIndex!=sheetIndex)
continue;
if(range.RowIndex<limit&&range.RowIndex>=inserted)
range.RowIndex=(ushort)((int)range.RowIndex + 1);
if(range.SheetIndex<limit&&range.SheetIndex>=inserted)
range.SheetIndex=(ushort)((int)range.SheetIndex + 1);
}
CellAddress added=new CellAddress((ushort)sheetIndex,(ushort)inserted,(ushort)inserted);
InnerList.Add(added);
}
internal void ResizeRange(int sheetIndex,int from,int to){
for(int i=0;i<Count;i++){
CellAddress range=(CellAddress)(InnerList[i]);
if(range.ColumnIndex!=sheetIndex)
continue;
if(from==range.RowIndex){
if(from==range.SheetIndex){
range.RowIndex=(ushort)to;
range.SheetIndex=(ushort)to;
}else if(to<range.SheetIndex){
range.RowIndex=(ushort)to;
}else{
range.SheetIndex=(ushort)(range.SheetIndex-1);
}
}else if(from<range.RowIndex){
if(to>=range.RowIndex){
range.RowIndex=(ushort)(range.RowIndex-1);
if(to>=range.SheetIndex)
range.SheetIndex=(ushort)(range.SheetIndex-1);
}
}else if(from<range.SheetIndex){
if(to>=range.SheetIndex)
{
range.SheetIndex=(ushort)(range.SheetIndex-1);
}else if(to<=range.RowIndex)
{
range.RowIndex=(ushort)(range.RowIndex+1);
}
}else if(from==range.SheetIndex){
if(to>range.RowIndex)
{
range.SheetIndex=(ushort)to;
}else
{
range.RowIndex=(ushort)(range.RowIndex+1);
}
}else if(to<=range.SheetIndex){
range.SheetIndex=(ushort)(range.SheetIndex+1);
if(to<=range.RowIndex)
range.RowIndex=(ushort)(range.RowIndex+1);
}
}
}
internal int FindOrAddCell(int sheetIndex,	int first,	int last){
for(int index=0;index<Count;index++){
CellAddress range=(CellAddress)(InnerList[index]);
if(range.ColumnIndex==sheetIndex&&range.RowIndex==first&&range.SheetIndex==last)
{
return index;
}
}
CellAddress added=new CellAddress((ushort)sheetIndex,(ushort)first,(ushort)last);
InnerList.Add(added);
return Count-1;
}
internal int GetOrAddIndex(Boolean addMissing,int sheetIndex,int row){
int found=FindOrAddRow(sheetIndex,row);
if(addMissing)
if(found==-1){
CellAddress added=new CellAddress((ushort)sheetIndex,(ushort)row,(ushort)row);
InnerList.Add(added);
return Count-1;
}
return found;
}
internal int FindOrAddRow(int sheetIndex,	int row){
CellAddress range=null;
if(row==-1)
row=65535;
for(int index=0;index<Count;index++){range=(CellAddress)(InnerList[index]);
if(range.ColumnIndex==sheetIndex)
if(row==range.RowIndex)
if(row==range.SheetIndex)
return index;
}
if(row!=65535)
return -1;
CellAddress added=new CellAddress((ushort)sheetIndex,(ushort)row,(ushort)row);
InnerList.Add(added);
return Count-1;
}
internal int[] FindAllIndices(int sheetIndex,int row)
{
CellAddress range=null;
ArrayList arraylist=null;
if(row==-1)
row=65535;
arraylist=new ArrayList();
for(int index=0;index<Count;index++)
{
range=(CellAddress)(InnerList[index]);
if(range.ColumnIndex==sheetIndex)
if(row==range.RowIndex && row==range.SheetIndex)
{
arraylist.Add(index);
}
}
if(arraylist.Count==0)
{
if(row!=65535)
return new int[]{-1};
int[] _out=new int[1];
_out[0]=InnerList.Add(new CellAddress((ushort)sheetIndex,(ushort)row,(ushort)row));
return _out;
}
int[] _out1=new int[arraylist.Count];
for(int i=0;i<_out1.Length;i++)
{
_out1[i]=(int)arraylist[i];
}
return _out1;
}
internal int IndexOfRange(int sheetIndex,	int first,	int last){
CellAddress range=null;
for(int index=0;index<Count;index++){range=(CellAddress)(InnerList[index]);
if(range.ColumnIndex==sheetIndex)
if(range.RowIndex==first)
if(range.SheetIndex==last)
return index;
}
return -1;
}
internal int FindOrAddEntry(int sheetIndex	,int first	,int last ,Boolean addMissing){
CellAddress range=null;
for(int index=0;index<Count;index++){range=(CellAddress)(InnerList[index]);
if(range.ColumnIndex==sheetIndex)
if(first==range.RowIndex)
if(last ==range.SheetIndex)
return index;
}
if(addMissing)
return AddRange((ushort)sheetIndex,(ushort)first,(ushort)last);
else
return -1;
}
internal int GetFirstValue(int index){
return this[index].ColumnIndex;
}
internal int GetSecondValue(int index){
return this[index].RowIndex;
}
internal void ApplyColumnMap(int sheetIndex,	Hashtable map){
int index;
CellAddress range;
for(index=0;index<Count;index++){range=(CellAddress)(InnerList[index]);
if(range.ColumnIndex!=sheetIndex)
continue;
int first=range.RowIndex;
int last=range.SheetIndex;
if(map[first]!=null)
range.RowIndex=(ushort)(int)map[first];
if(map[last]!=null)
range.SheetIndex=(ushort)(int)map[last];
}
}
internal int FindValueByKey(Workbook2 workbook,int index){
CellAddress range=this[index];
if(range.ColumnIndex==workbook.ffe())
if(range.RowIndex==range.SheetIndex)
return range.RowIndex;
return -1;
}
}
#endif
internal partial class	NamedValue{string label;Object value;public string GetLabel(){return label;}public void SetLabel(string text){label=text;}public string GetValue(){return value.ToString();}public void SetValue(string text){value=text;}public string GetDisplay(){return value.ToString();}public void SetDisplay(string text){value=text;}}
internal class DefinedName2
{
internal string ColorName;
internal int Position=-1;
internal NamedItemCollection2 Sheet;internal string Alias;internal ArrayList Entries;internal string Comment;
internal DefinedName2(NamedItemCollection2 sheet)
{int key=3;Sheet=sheet;Entries=new ArrayList();
ColorName=CellsColor.b("",key);
}
internal int FindNameIndex()
{
ArrayList names=Sheet.itemList;
for(int i=0;i<names.Count;i++)
{
string z=(string)names[i];
if(ColorName==z){
return i;
}
}return -1;
}
string title;public string GetTitle()
{
return title;
}
public void SetTitle(string text)
{
title=text;
}
Object tag;
public string GetTag(){
if(tag!=null){
return tag.ToString();}
return "";
}
public void SetTag(string text){
tag=text;
}
}
