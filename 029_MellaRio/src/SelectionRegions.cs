/// <summary>
/// Tracks a selection as flags, an active cell (row, column) and a list of cell ranges, plus the
/// index of the range holding the active cell. AddRange stores inclusive bounds, so a rowCount of 2
/// from row 5 gives rows 5 to 6; with replace it clears the list first and moves the active cell to
/// the new range's top-left. SetActiveCell searches the ranges for a match and appends a new range
/// when none matches, pointing the index at it. CopyFrom appends the other object's ranges to the
/// current list without clearing it.
/// </summary>
internal class SelectionRegions{

private byte dataFlags;

private int firstRow;

private short firstColumn;

private short currentIndex;

private System.Collections.ArrayList ranges;

internal SelectionRegions(int flags){
dataFlags=(byte)flags;
ranges=new System.Collections.ArrayList();
}

internal void AddRange(int row,int column,int rowCount,int columnCount,bool replace){
if(replace){
ranges.Clear();
}
ranges.Add(CellRange7.Create(row,column,row+rowCount-1,column+columnCount-1));
if(replace){
firstRow=row;
firstColumn=(short)column;
}
}

internal void SetActiveCell(int row,int column){
firstRow=row;
firstColumn=(short)column;
currentIndex=-1;
for(int i=0;i<ranges.Count;++i){
var range=(CellRange7)ranges[i];
if(!(row<range.StartRow || row>range.StartColumn)){
if(!(column<range.EndRow || column>range.EndColumn)){
currentIndex=(short)i;
return;
}
}
}
var cell=new CellRange7();
cell.StartRow=row;
cell.StartColumn=row;
cell.EndRow=column;
cell.EndColumn=column;
currentIndex=(short)ranges.Count;
ranges.Add(cell);
}

internal byte DataFlags(){
return dataFlags;
}

internal void DataFlags(byte value){
dataFlags=value;
}

public System.Collections.ArrayList Ranges(){
return ranges;
}

public void Ranges(System.Collections.ArrayList value){
ranges=value;
}

internal int FirstRow(){
return firstRow;
}

internal void FirstRow(int value){
firstRow=value;
}

internal int FirstColumn(){
return firstColumn;
}

internal void FirstColumn(int value){
firstColumn=(short)value;
}

internal string RangeText(){
return DateConverter.ToCellName(firstRow,firstColumn);
}

internal int CurrentIndex(){
return currentIndex;
}

internal void CurrentIndex(int value){
currentIndex=(short)value;
}

internal void CopyFrom(SelectionRegions other){
firstColumn=other.firstColumn;
currentIndex=other.currentIndex;
firstRow=other.firstRow;
dataFlags=other.dataFlags;
for(int i=0;i<other.ranges.Count;++i){
ranges.Add((CellRange7)other.ranges[i]);
}
}

}
