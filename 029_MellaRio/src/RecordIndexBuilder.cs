/*
 * Reorders a workbook's named ranges by a text key and returns a Hashtable from each range's old
 * position to its new one; the collection is reset and refilled in sorted order.
 */
using System;
using System.Collections.Generic;

using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
internal class RecordIndexBuilder
{
internal static System.Collections.Hashtable BuildKeyIndexMap(WorkbookContext A_0)
{
System.Collections.SortedList sortedEntries = new System.Collections.SortedList();
System.Collections.Hashtable indexMap = new System.Collections.Hashtable();
NamedRangeCollection ranges = A_0.GetNamedRanges();
int oldIndex = 0;
for (;oldIndex<ranges.Count;oldIndex++)
{
CellRecord record = ranges.GetItem(oldIndex);
string key;
// A nonzero Index is one-based, so Index 2 reads sheet 1.
if (record.Index()!=0)
{
string sheetName=A_0.GetSheet(record.Index()-1).GetName().ToUpper();
key=record.Text()+RecordTableEnumerator.GetString("",1)+sheetName;
}
else
{
key=record.Text()+RecordTableEnumerator.GetString("",1);
}
CursorState state=new CursorState(record);
state.Index=oldIndex;
// Equal keys overwrite, so the later record alone is kept and mapped.
sortedEntries[key]=state;
}
ranges.Reset();
int newIndex = 0;
for (;newIndex<sortedEntries.Count;newIndex++)
{
CursorState state = (CursorState)sortedEntries.GetByIndex(newIndex);
ranges.AddItem(state.Record,false);
indexMap[state.Index]=newIndex;
}
return indexMap;
}
}
