// Other names under which the pivot-table writers, readers and the pivot model call members of the pivot field list
// RecordList2: each forwards to the member of RecordList2.cs (Count(), the field at an index, the list of fields).
internal partial class RecordList2
{
  internal int anyp() => this.Count();

  internal int GetCount() => this.Count();

  internal PivotField2 anyq(int index) => this[index];

  internal PivotField2 ItemAt(int index) => this[index];

  internal PivotField2 GetItem(int index) => this[index];

  internal PivotField2 GetField(int index) => this[index];

  internal PivotField2 GetAt(int index) => this[index];

  internal System.Collections.ArrayList anyl => this.items;

  internal System.Collections.ArrayList Items => this.items;
}
