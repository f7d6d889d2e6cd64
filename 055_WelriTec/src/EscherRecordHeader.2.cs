/*
 * Reads and writes the 8-byte header of an Escher record and turns it into a record object. Read
 * unpacks the first 32-bit word into version (bits 0–3), instance (bits 4–15) and record type
 * (bits 16–31), then reads the length word, and Write packs the same fields back. Load reads a
 * header, has CreateRecord pick a record class from the type, then lets that record read its own
 * body from the stream together with the header. The Document passed in is handed on to every
 * record the header creates.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class EscherRecordHeader : BinaryStreamHelper
{
    internal EscherRecordHeader(Document document)
    {
        this.document = document;
    }

    internal EscherRecordHeader(Stream stream, Document document)
    {
        this.document = document;
        this.Read(stream);
    }

    internal void Read(Stream stream)
    {
        // Example: a first word of 0xF002000F gives version 15, instance 0 and record type 0xF002.
        int num = ReadInt32(stream);
        this.version = (num & 15);
        this.instance = (num & 65520) >> 4;
        // The mask does not fit in an int, so num is widened to long first. Masking after the sign
        // extension still yields a type from 0 to 65535 when num is negative.
        this.recordType = (int)((num & 4294901760L) >> 16);
        this.length = ReadInt32(stream);
    }

    internal void Write(Stream stream)
    {
        // The fields are OR'd in unmasked, so version must fit in 4 bits and instance in 12, or
        // they spill into the neighbouring fields.
        int value = 0;
        value |= this.version;
        value |= this.instance << 4;
        value |= this.recordType << 16;
        WriteInt32(stream, value);
        WriteInt32(stream, this.length);
    }

    /// <summary>
    /// Only creates an empty record of the class that matches RecordType. The record reads no data
    /// until its Read is called, as Load does.
    /// </summary>
    internal EscherRecord CreateRecord()
    {
        MSOFBT msofbt = this.RecordType;
        switch (msofbt)
        {
            case MSOFBT.msofbtDggContainer:
                return new DrawingGroupContainer(this.document);
            case MSOFBT.msofbtBstoreContainer:
                return new BlipStoreContainer(this.document);
            case MSOFBT.msofbtDgContainer:
                return new DrawingContainerRecord(this.document);
            case MSOFBT.msofbtSpgrContainer:
                return new ShapeGroupContainer(this.document);
            case MSOFBT.msofbtSpContainer:
                return new ShapeContainer3(this.document);
            case MSOFBT.msofbtSolverContainer:
                return new SolverContainerRecord(this.document);
            case MSOFBT.msofbtDgg:
                return new DrawingGroupRecord(this.document);
            case MSOFBT.msofbtBSE:
                return new BlipStoreEntryRecord(this.document);
            case MSOFBT.msofbtDg:
                return new DrawingRecord(this.document);
            case MSOFBT.msofbtSpgr:
                return new ShapeGroupRecord(this.document);
            case MSOFBT.msofbtSp:
                return new ShapeRecord(this.document);
            case MSOFBT.msofbtOPT:
                return new OptionsRecord2(this.document);
            case MSOFBT.msofbtClientTextbox:
                return new ClientTextboxRecord(this.document);
            case MSOFBT.msofbtChildAnchor:
                return new ChildAnchorRecord(this.document);
            case MSOFBT.msofbtClientAnchor:
                return new BinaryDataRecord(this.document);
            case MSOFBT.msofbtClientData:
                return new ClientDataRecord(this.document);
            case MSOFBT.msofbtBlipEMF:
            case MSOFBT.msofbtBlipWMF:
                return new MetafileBlipRecord(this.document);
            case MSOFBT.msofbtBlipJPEG:
            case MSOFBT.msofbtBlipPNG:
            case MSOFBT.msofbtBlipDIB:
                return new BitmapBlipRecord(this.document);
            case MSOFBT.msofbtREGROUPItems:
                return new UnknownRecord(this.document);
            case MSOFBT.msofbtSecondaryFOPT:
                return new SecondaryOptionsRecord(this.document);
            case MSOFBT.msofbtTertiaryFOPT:
                return new TertiaryOptionsRecord(this.document);
        }
        // An unlisted type becomes a generic ContainerRecord when version is 15. Otherwise it
        // becomes an UnknownRecord.
        if (!this.IsContainer)
        {
            return new UnknownRecord(this.document);
        }
        return new ContainerRecord(this.document);
    }

    internal EscherRecordHeader Clone()
    {
        // MemberwiseClone copies the four int fields. The clone ends up referring to the same
        // Document as the original.
        EscherRecordHeader clone = (EscherRecordHeader)this.MemberwiseClone();
        clone.document = this.document;
        return clone;
    }

    /// <summary>
    /// The header's 8 bytes are consumed before the record reads its body. Null is returned
    /// whenever the record's Read reports false.
    /// </summary>
    internal static EscherRecord Load(Stream stream, Document document)
    {
        EscherRecordHeader header = new EscherRecordHeader(stream, document);
        EscherRecord record = header.CreateRecord();
        bool flag = record.Read(header, stream);
        EscherRecord result;
        if (!flag)
        {
            result = null;
        }
        else
        {
            result = record;
        }
        return result;
    }

    internal int Instance
    {
        get
        {
            return this.instance;
        }
        set
        {
            this.instance = value;
        }
    }

    internal bool IsContainer
    {
        get
        {
            return this.version == 15;
        }
        // Assigning false leaves version unchanged, so this setter can mark a header as a
        // container but never unmark it.
        set
        {
            if (value)
            {
                this.version = 15;
            }
        }
    }

    internal int Length
    {
        get
        {
            return this.length;
        }
        set
        {
            this.length = value;
        }
    }

    internal MSOFBT RecordType
    {
        get
        {
            return (MSOFBT)this.recordType;
        }
        set
        {
            this.recordType = (int)value;
        }
    }

    internal int Version
    {
        get
        {
            return this.version;
        }
        set
        {
            this.version = value;
        }
    }

    private int version;
    private int instance;
    private int recordType;
    private int length;
    /// <summary>
    /// A version equal to this full 4-bit mask is what IsContainer treats as a container.
    /// </summary>
    internal const int VersionMask = 15;
    internal Document document;
}
