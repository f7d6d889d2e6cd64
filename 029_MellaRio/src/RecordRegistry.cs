/*
 * Builds one blank prototype per drawing record type when the class is first used and keeps them
 * in a static table keyed by type code. Every ReadRecord overload ends in the same step: look up
 * the prototype, falling back to the entry under 0xFFFF, clone it, then fill the clone from a byte
 * array or a stream. The byte-array overloads move the caller's offset past the record, and the
 * stream overloads peek at the header and leave the stream where it was. Overloads that take a
 * parent container also set Context and call Reset after reading.
 */
using System;
using System.IO;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Creates records based on a record type.
/// </summary>
[System.CLSCompliant(false)]
internal class RecordRegistry
{
    /// <summary>
    /// Shared by all callers and never replaced after the static constructor, so records are always
    /// read into clones, never into these instances.
    /// </summary>
    private static Dictionary<int, EscherRecord> prototypes;

    private RecordRegistry()
    {

    }

    static RecordRegistry()
    {
        prototypes = new Dictionary<int, EscherRecord>();
        // Dictionary.Add throws on a repeated key, so two record types with the same numeric value
        // would make the static constructor fail and the whole class unusable.
        RegisterRecords();
    }

    /// <summary>
    /// Creates the record for a type code and fills it from the data.
    /// </summary>
    public static EscherRecord ReadRecord(EscherRecord data, MsoRecords typeCode, Byte[] recordData, ref int offset)
    {
        EscherRecord newObj = null;

        int key = (int)typeCode;

        // Unregistered type codes fall through to the 0xFFFF entry, so any code still yields a
        // record object.
        if (prototypes.ContainsKey(key))
            newObj = prototypes[key];
        else
            newObj = prototypes[0xFFFF];
        newObj = (EscherRecord)newObj.Clone();
        newObj.ReadRecord(recordData, offset);
        // Skips the 8-byte header plus the payload length; for example, offset 40 and a Length of
        // 100 leave offset at 148, the start of the next record.
        offset += newObj.Length + 8;

        return newObj;
    }
    public static EscherRecord ReadRecord(EscherRecord data, MsoRecords typeCode, byte[] recordData, ref int offset, BiffRecordProvider parentContainer)
    {
        EscherRecord newObj = null;

        int key = (int)typeCode;

        if (prototypes.ContainsKey(key))
            newObj = prototypes[key];
        else
            newObj = prototypes[0xFFFF];
        newObj = (EscherRecord)newObj.Clone();
        // Context is set before reading so that ReadRecord can already use the parent container.
        newObj.Context = parentContainer;
        newObj.ReadRecord(recordData, offset);
        newObj.Reset();
        offset += newObj.Length + 8;

        return newObj;
    }
    public static EscherRecord ReadRecord(EscherRecord data, byte[] recordData, ref int offset)
    {

        // The record type is the 16-bit value at bytes 2 and 3 of the header, read with
        // BitConverter and cast to MsoRecords before the lookup.
        uint typeCode = System.BitConverter.ToUInt16(recordData, offset + 2);

        return ReadRecord(data, (MsoRecords)typeCode, recordData, ref offset);
    }
    public static EscherRecord ReadRecord(EscherRecord data, byte[] recordData, ref int offset, BiffRecordProvider parentContainer)
    {
        uint typeCode = System.BitConverter.ToUInt16(recordData, offset + 2);

        return ReadRecord(data, (MsoRecords)typeCode, recordData, ref offset, parentContainer);
    }

    public static EscherRecord ReadRecord(EscherRecord data, Stream stream)
    {
        // Only the first 4 header bytes are needed to find the type code.
        byte[] hdr = new Byte[4];
        stream.Read(hdr, 0, 4);
        // Rewinds so that Parse sees the whole record, header included; the stream must therefore
        // support seeking.
        stream.Position -= 4;
        uint typeCode = System.BitConverter.ToUInt16(hdr, 2);

        return ReadRecord(data, (MsoRecords)typeCode, stream);
    }

    public static EscherRecord ReadRecord(EscherRecord data, MsoRecords typeCode, Stream stream)
    {

        EscherRecord newObj = null;
        if (prototypes.ContainsKey((int)typeCode))
            newObj = prototypes[(int)typeCode];
        else
            newObj = prototypes[0xFFFF];
        // Parse fills the clone rather than the shared prototype, and unlike the byte-array
        // overloads no offset is returned, so the stream position carries progress.
        newObj = (EscherRecord)newObj.Clone();
        newObj.Parse(stream);
        return newObj;
    }

    public static EscherRecord ReadRecord(EscherRecord data, Stream stream, BiffRecordProvider parentContainer)
    {
        byte[] hdr = new Byte[4];
        stream.Read(hdr, 0, 4);
        stream.Position -= 4;
        uint typeCode = System.BitConverter.ToUInt16(hdr, 2);
        return ReadRecord(data, (MsoRecords)typeCode, stream, parentContainer);
    }

    public static EscherRecord ReadRecord(EscherRecord data, MsoRecords typeCode, Stream stream, BiffRecordProvider parentContainer)
    {

        EscherRecord newObj = null;
        int key = (int)typeCode;

        if (prototypes.ContainsKey(key))
            newObj = prototypes[key];
        else
            newObj = prototypes[0xFFFF];

        newObj = (EscherRecord)newObj.Clone();
        newObj.Context = parentContainer;
        newObj.Parse(stream);
        // Reset runs only after Parse has filled the record, matching the order in the byte-array
        // overload with a parent container.
        newObj.Reset();
        return newObj;
    }

    public static EscherRecord GetRecord(MsoRecords type)
    {
        // Unlike ReadRecord there is no 0xFFFF fallback here; the dictionary indexer throws
        // KeyNotFoundException for a type that was never registered.
        EscherRecord MSODrawingPtg = prototypes[(int)type];
        if (MSODrawingPtg != null)
        {
            MSODrawingPtg = ((EscherRecord)MSODrawingPtg.Clone());
        }
        return MSODrawingPtg;
    }

    private static void RegisterRecords()
    {
        EscherRecord MSODrawingPtg;

        MSODrawingPtg = new RecordContainer(null);
        prototypes.Add((int)MsoRecords.msofbtClientTextbox, MSODrawingPtg);
        MSODrawingPtg = new ShapeRecord3(null);
        prototypes.Add((int)MsoRecords.msofbtSp, MSODrawingPtg);
        MSODrawingPtg = new SpgrContainerRecord(null);
        prototypes.Add((int)MsoRecords.msofbtSpgrContainer, MSODrawingPtg);
        MSODrawingPtg = new ClientAnchorRecord(null);
        prototypes.Add((int)MsoRecords.msofbtAnchor, MSODrawingPtg);
        MSODrawingPtg = new ClientAnchor2(null);
        prototypes.Add((int)MsoRecords.msofbtClientAnchor, MSODrawingPtg);
        MSODrawingPtg = new DrawingContainerRecord(null);
        prototypes.Add((int)MsoRecords.msofbtDgContainer, MSODrawingPtg);
        MSODrawingPtg = new RawPayloadRecord(null);
        prototypes.Add((int)MsoRecords.msofbtRegroupItems, MSODrawingPtg);
        MSODrawingPtg = new MsoDrawingRecord(null);
        prototypes.Add((int)MsoRecords.msofbtDg, MSODrawingPtg);
        MSODrawingPtg = new DrawingGroupContainer(null);
        prototypes.Add((int)MsoRecords.msofbtDggContainer, MSODrawingPtg);
        MSODrawingPtg = new OptionTable(null);
        prototypes.Add((int)MsoRecords.msofbtOPT, MSODrawingPtg);
        MSODrawingPtg = new SpContainerRecord(null);
        prototypes.Add((int)MsoRecords.msofbtSpContainer, MSODrawingPtg);
        MSODrawingPtg = new SplitMenuColorsRecord(null);
        prototypes.Add((int)MsoRecords.msofbtSplitMenuColors, MSODrawingPtg);
        MSODrawingPtg = new DrawingGroupRecord(null);
        prototypes.Add((int)MsoRecords.msofbtDgg, MSODrawingPtg);
        MSODrawingPtg = new BlipStoreEntry(null);
        prototypes.Add((int)MsoRecords.msofbtBSE, MSODrawingPtg);
        MSODrawingPtg = new GroupShapeRecord(null);
        prototypes.Add((int)MsoRecords.msofbtSpgr, MSODrawingPtg);
        MSODrawingPtg = new BlipStoreContainer(null);
        prototypes.Add((int)MsoRecords.msofbtBstoreContainer, MSODrawingPtg);
        MSODrawingPtg = new ObjectDataContainer(null);
        prototypes.Add((int)MsoRecords.msofbtClientData, MSODrawingPtg);
        MSODrawingPtg = new UnknownObjRecord(null);
        // Catch-all entry for type codes without their own class; ReadRecord relies on this key
        // being present.
        prototypes.Add(0xFFFF, MSODrawingPtg);
        MSODrawingPtg = new ChildAnchorRecord(null);
        prototypes.Add((int)MsoRecords.msofbtChildAnchor, MSODrawingPtg);


    }

}
