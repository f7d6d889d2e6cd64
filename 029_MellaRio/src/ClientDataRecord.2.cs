/*
 * Keeps the list of BIFF records that belong to a drawing client-data record. The list is filled
 * from a resolver delegate, either at construction or later by RemoveMatching, and trailing
 * NoteRecord entries are dropped; the Add methods can also extend it. The record writes no bytes
 * itself. CollectOffsets gives callers its live list together with the offset they passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecord(MsoRecords.msofbtClientData)]
internal partial class ClientDataRecord : MsoRecordBase
{
    public ChildRecord GetLeader()
    {
        if (ahcf.Count > 0 && ahcf[0] is ChildRecord)
            return ahcf[0] as ChildRecord;
        else
            return null;
    }

    public BiffRecordRaw[] Records
    {
        get
        {
            if (ahcf == null)
                return null;
            return ahcf.ToArray();
        }
    }

    public ClientDataRecord(MsoRecordBase parent)
        :base(parent)
    {
        ahcf = new List<BiffRecordRaw>();
    }

    public ClientDataRecord(MsoRecordBase parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
        ahcf = new List<BiffRecordRaw>();
    }

    public ClientDataRecord(MsoRecordBase parent, byte[] data, int offset, BlipOptions recordResolver)
      : base(parent, data, offset, recordResolver)
    {
        ahcf = new List<BiffRecordRaw>();
        // The resolver must return an array. Trailing NoteRecord entries are then removed from the
        // end only, so [Child, X, Note, Note] keeps [Child, X], and a note in the middle stays.
        BiffRecordRaw[] objs = recordResolver();
        if (objs == null)
            throw new ArgumentException("recordResolver cannot resolve record.");
        ahcf.Clear();
        ahcf.AddRange(objs);
        int i = ahcf.Count - 1;
        while (i >= 0)
        {
            if (ahcf[i] is NoteRecord)
            {
                ahcf.RemoveAt(i);
                i--;
            }
            else
                break;
        }
    }

    public override void CollectOffsets(Stream stream, int offset, List<int> offsets, List<List<BiffRecordRaw>> records)
    {
        // The length is zero, so the recorded offset is the one passed in. The list itself is
        // added, not a copy, so later changes to it show through.
        m_iLength = 0;
        if (offsets != null && records != null)
        {
            offsets.Add(m_iLength+offset);
            records.Add(ahcf);
        }
    }

    public override void SaveTo(Stream stream)
    {
        //Do nothing
    }

    protected override object __nef2d127de37b942baad06145()
    {
        ClientDataRecord shape = base.__nef2d127de37b942baad06145() as ClientDataRecord;
        // The clone's list is replaced with the result of ArrayCopier.was applied to this record's
        // list.
        shape.ahcf = ArrayCopier.was(ahcf);
        return shape;
    }

    public override void RemoveMatching()
    {
        // Works the same way as the resolver constructor, using the delegate from esd(). The old
        // contents are discarded.
        BiffRecordRaw[] objs = esd()();
        if (objs == null)
            throw new ArgumentException("recordResolver cannot resolve record.");
        ahcf.Clear();
        ahcf.AddRange(objs);
        int i = ahcf.Count - 1;
        while (i >= 0)
        {
            if (ahcf[i] is NoteRecord)
            {
                ahcf.RemoveAt(i);
                i--;
            }
            else
                break;
        }
    }

    public void Add(BiffRecordRaw record)
    {
        ahcf.Add(record);
    }

    public void AddRange(ICollection<BiffRecordRaw> records)
    {
        ahcf.AddRange(records);
    }

    public void AddItems(IList records)
    {
        int i = 0;
        int length = records.Count;
        while (i < length)
        {
            // Items that are not a BiffRecordRaw are added as null.
            ahcf.Add(records[i] as BiffRecordRaw);
            i++;
        }
    }
}
