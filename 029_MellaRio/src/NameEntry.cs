/*
 * Wraps one ExternNameRecord together with its position in the owning collection and the external
 * workbook found among its parents. The name is read from the record on each call, so it follows
 * any change to the record. Changing Index raises IndexChanged with the old and new values. Clone
 * gives the copy a new parent, finds that parent's workbook and takes its record from
 * ArrayCloner.qxt.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class NameEntry : XlsObject, INameEntry, ICloneParent
{
  private XlsExternWorkbook workbookRef;
  private ExternNameRecord nameRecord;
  private int index;

  public event XlsName.NameIndexChangedEventHandler IndexChanged;

  internal NameEntry(AppHost application, object parent, ExternNameRecord record, int index)
    : base(application, parent)
  {
    this.nameRecord = record;
    this.index = index;
    this.FindParentWorkbook();
  }

  private void FindParentWorkbook()
  {
    this.workbookRef = this.FindParent(typeof (XlsExternWorkbook)) as XlsExternWorkbook;
    if (this.workbookRef != null)
      return;
    // A name with no external workbook above it is rejected when it is built, so WorkbookIndex can
    // read workbookRef without a null check.
    throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
  }

  public int Index
  {
    get
    {
      return this.index;
    }
    set
    {
      // Assigning the current value raises no event.
      if (value == this.index)
        return;
      int oldIndex = this.index;
      this.index = value;
      this.OnIndexChanged(new NameIndexChangedEventArgs(oldIndex, this.index));
    }
  }

  public string Name
  {
    get
    {
      return this.nameRecord.GetName();
    }
  }

  public int WorkbookIndex
  {
    get
    {
      return this.workbookRef.Index;
    }
  }

  internal ExternNameRecord NameRecord
  {
    get
    {
      return this.nameRecord;
    }
  }

  private void OnIndexChanged(NameIndexChangedEventArgs args)
  {
    if (this.IndexChanged == null)
      return;
    this.IndexChanged(this, args);
  }

  internal void RegisterRecord(RecordArrayList records)
  {
    if (records == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
    records.AddRecord((IRecordStorage) this.nameRecord);
  }

  public object Clone(object parent)
  {
    // MemberwiseClone also copies the IndexChanged delegate field, so the clone starts with the
    // source's subscribers.
    NameEntry nameEntry = (NameEntry) this.MemberwiseClone();
    nameEntry.SetParent(parent);
    // This must come after SetParent, or workbookRef would still point at the source's workbook.
    nameEntry.FindParentWorkbook();
    nameEntry.nameRecord = (ExternNameRecord) ArrayCloner.qxt((ICloneable) this.nameRecord);
    return nameEntry;
  }
}
