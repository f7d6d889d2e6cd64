/*
 * Wraps one external-name record that belongs to an external workbook and tracks the entry's
 * position in its owning list. The constructor stores the record and position, then walks up the
 * parent chain to find the enclosing XlsExternWorkbook and fails if there is none. SetIndex
 * changes the position and raises NameIndexChanged with the old and new values, so holders of the
 * old index can follow renumbering. WriteRecord appends the wrapped record unchanged to an output
 * list for saving.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Exceptions;

internal class ExternName : XlsObject, INamedEntry, ICloneParent
{
    // Fields
    protected ExternNameRecord record;
    protected int index;
    protected XlsExternWorkbook externWorkbook;
    /// <summary>
    /// Backing delegate for NameIndexChanged; the explicit add and remove accessors route every
    /// subscription through this field.
    /// </summary>
    protected XlsName.NameIndexChangedEventHandler nameIndexChanged;

    public event XlsName.NameIndexChangedEventHandler NameIndexChanged
    {
        add
        {
            this.nameIndexChanged += value;
        }
        remove
        {
            this.nameIndexChanged -= value;
        }
    }

    private void FireNameIndexChanged(NameIndexChangedEventArgs args)
    {
        // With no subscribers the delegate is null, so it is invoked only when someone is
        // listening.
        if (this.nameIndexChanged != null)
        {
            this.nameIndexChanged(this, args);
        }
    }

    internal ExternName(IApplicationContext application, object parent, ExternNameRecord record, int index)
        : base(application, parent)
    {
        this.record = record;
        this.index = index;
        // The parent is already set by the base constructor, so the external workbook can be
        // resolved here; a missing one throws before the object is usable.
        this.FindParents();
    }

    private void FindParents()
    {
        this.externWorkbook = (this.FindParent(typeof(XlsExternWorkbook)) as XlsExternWorkbook);
        if (this.externWorkbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
    }

    public int Index
    {
        get
        {
            return this.index;
        }
    }

    public void SetIndex(int value)
    {
        // Setting the same index is a no-op, so SetIndex(3) on an entry at 3 raises no event.
        if (value == this.index)
        {
            return;
        }
        int oldIndex = this.index;
        this.index = value;
        NameIndexChangedEventArgs args = new NameIndexChangedEventArgs(oldIndex, this.index);
        this.FireNameIndexChanged(args);
    }

    public string Name
    {
        get
        {
            return this.record.Name();
        }
    }

    public int WorkbookIndex
    {
        get
        {
            // Read live from the workbook resolved by FindParents rather than stored, so it
            // follows that workbook's own index.
            return this.externWorkbook.Index;
        }
    }

    internal ExternNameRecord Record
    {
        get
        {
            return this.record;
        }
    }

    internal void WriteRecord(RecordArrayList records)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        records.AddRecord(this.record);
    }

    public object Clone(object parent)
    {
        // MemberwiseClone is shallow, so the copy starts with this entry's index and the same
        // event subscribers.
        ExternName obj = (ExternName)base.MemberwiseClone();
        obj.SetParent(parent);
        // The clone must re-resolve its external workbook after reparenting, otherwise it would
        // still point at the source parent's workbook.
        obj.FindParents();
        this.record = (ExternNameRecord)ArrayCloner.CloneObject(this.record);
        return obj;
    }
}
