using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
internal class RangeCollection3:CollectionBase{
internal void SortByFirstValue(int sheetIndex){
int index,insertAt;CellRange3 range;
insertAt=0;
for(index=0;index<Count;index++){range=(CellRange3)(InnerList[index]);
if(range.artf!=sheetIndex)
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
CellRange3 range;
for(index=0;index<Count;index++){range=(CellRange3)(InnerList[index]);
values.Add(range.artf);
values.Add(range.artg);
values.Add(range.arth);
}
}
public CellRange3 this[int index]{
get{
if(index>=InnerList.Count){
return null;}
return (CellRange3)(InnerList[index]);
}
}
internal void CloneFrom(RangeCollection3 source){
InnerList.Clear();
for(int i=0;i<source.Count;i++){
CellRange3 range=source[i];
CellRange3 copy=new CellRange3(range.artf,range.artg,range.arth);
InnerList.Add(copy);
}
}
internal int FindOrAddRange(ushort sheetIndex,ushort first,ushort last){
CellRange3 range=null;
for(int index=0;index<Count;index++){range=(CellRange3)(InnerList[index]);
if(range.artf==sheetIndex)
if(range.artg==first)
if(range.arth==last)
return index;
}
CellRange3 added=new CellRange3(sheetIndex,first,last);
InnerList.Add(added);
return InnerList.Count-1;
}
internal int AddRange(ushort sheetIndex,ushort first,ushort last){
CellRange3 range=new CellRange3(sheetIndex,first,last);
InnerList.Add(range);
return Count-1;
}
internal void AdjustAfterRemoval(ushort removed,int sheetIndex){
for(int i=0;i<Count;i++){
CellRange3 range=(CellRange3)(InnerList[i]);
if(range.artf!=sheetIndex)
continue;
if(removed>=range.artg&&removed<=range.arth){
range.artg=65535;
range.arth=65535;
}else
if(removed<range.artg&&removed<range.arth&&range.artg<65534&&range.arth<65534){
range.artg=(ushort)(range.artg-1);
range.arth=(ushort)(range.arth-1);
}
}
}
internal void ExtendRange(int sheetIndex,	int inserted,	int limit){
for(int i=0;i<Count;i++)
{
CellRange3 range=(CellRange3)(InnerList[i]);
if(range.artf!=sheetIndex)
continue;
if(range.artg<limit&&range.artg>=inserted)
range.artg=(ushort)((int)range.artg + 1);
if(range.arth<limit&&range.arth>=inserted)
range.arth=(ushort)((int)range.arth + 1);
}
CellRange3 added=new CellRange3((ushort)sheetIndex,(ushort)inserted,(ushort)inserted);
InnerList.Add(added);
}
internal void ResizeRange(int sheetIndex,int from,int to){
for(int i=0;i<Count;i++){
CellRange3 range=(CellRange3)(InnerList[i]);
if(range.artf!=sheetIndex)
continue;
if(from==range.artg){
if(from==range.arth){
range.artg=(ushort)to;
range.arth=(ushort)to;
}else if(to<range.arth){
range.artg=(ushort)to;
}else{
range.arth=(ushort)(range.arth-1);
}
}else if(from<range.artg){
if(to>=range.artg){
range.artg=(ushort)(range.artg-1);
if(to>=range.arth)
range.arth=(ushort)(range.arth-1);
}
}else if(from<range.arth){
if(to>=range.arth)
{
range.arth=(ushort)(range.arth-1);
}else if(to<=range.artg)
{
range.artg=(ushort)(range.artg+1);
}
}else if(from==range.arth){
if(to>range.artg)
{
range.arth=(ushort)to;
}else
{
range.artg=(ushort)(range.artg+1);
}
}else if(to<=range.arth){
range.arth=(ushort)(range.arth+1);
if(to<=range.artg)
range.artg=(ushort)(range.artg+1);
}
}
}
internal int FindOrAddCell(int sheetIndex,	int first,	int last){
for(int index=0;index<Count;index++){
CellRange3 range=(CellRange3)(InnerList[index]);
if(range.artf==sheetIndex&&range.artg==first&&range.arth==last)
{
return index;
}
}
CellRange3 added=new CellRange3((ushort)sheetIndex,(ushort)first,(ushort)last);
InnerList.Add(added);
return Count-1;
}
internal int GetOrAddIndex(Boolean addMissing,int sheetIndex,int row){
int found=FindOrAddRow(sheetIndex,row);
if(addMissing)
if(found==-1){
CellRange3 added=new CellRange3((ushort)sheetIndex,(ushort)row,(ushort)row);
InnerList.Add(added);
return Count-1;
}
return found;
}
internal int FindOrAddRow(int sheetIndex,	int row){
CellRange3 range=null;
if(row==-1)
row=65535;
for(int index=0;index<Count;index++){range=(CellRange3)(InnerList[index]);
if(range.artf==sheetIndex)
if(row==range.artg)
if(row==range.arth)
return index;
}
if(row!=65535)
return -1;
CellRange3 added=new CellRange3((ushort)sheetIndex,(ushort)row,(ushort)row);
InnerList.Add(added);
return Count-1;
}
internal int[] FindAllIndices(int sheetIndex,int row)
{
CellRange3 range=null;
ArrayList arraylist=null;
if(row==-1)
row=65535;
arraylist=new ArrayList();
for(int index=0;index<Count;index++)
{
range=(CellRange3)(InnerList[index]);
if(range.artf==sheetIndex)
if(row==range.artg && row==range.arth)
{
arraylist.Add(index);
}
}
if(arraylist.Count==0)
{
if(row!=65535)
return new int[]{-1};
int[] _out=new int[1];
_out[0]=InnerList.Add(new CellRange3((ushort)sheetIndex,(ushort)row,(ushort)row));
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
CellRange3 range=null;
for(int index=0;index<Count;index++){range=(CellRange3)(InnerList[index]);
if(range.artf==sheetIndex)
if(range.artg==first)
if(range.arth==last)
return index;
}
return -1;
}
internal int FindOrAddEntry(int sheetIndex	,int first	,int last ,Boolean addMissing){
CellRange3 range=null;
for(int index=0;index<Count;index++){range=(CellRange3)(InnerList[index]);
if(range.artf==sheetIndex)
if(first==range.artg)
if(last ==range.arth)
return index;
}
if(addMissing)
return AddRange((ushort)sheetIndex,(ushort)first,(ushort)last);
else
return -1;
}
internal int GetFirstValue(int index){
return this[index].artf;
}
internal int GetSecondValue(int index){
return this[index].artg;
}
internal void ApplyColumnMap(int sheetIndex,	Hashtable map){
int index;
CellRange3 range;
for(index=0;index<Count;index++){range=(CellRange3)(InnerList[index]);
if(range.artf!=sheetIndex)
continue;
int first=range.artg;
int last=range.arth;
if(map[first]!=null)
range.artg=(ushort)(int)map[first];
if(map[last]!=null)
range.arth=(ushort)(int)map[last];
}
}
internal int FindValueByKey(Workbook2 workbook,int index){
CellRange3 range=this[index];
if(range.artf==workbook.ffe())
if(range.artg==range.arth)
return range.artg;
return -1;
}
}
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
ArrayList names=Sheet.anam;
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
