/*
 * Models the ftCmo object sub-record. ParseBits unpacks an object type, an object id, an options
 * word and 12 reserved bytes from a byte array, and the properties read and edit those values.
 * WriteBody and GetStoreSize then produce the same layout again. An empty input array switches the
 * record to a form where only a type and a zero length are written. IsLocked, IsPrintable,
 * IsAutoFill, IsDefaultSize and IsHidden each map to one bit of the shared options field, so
 * changing one flag leaves the others as they were.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal class CmoSubRecord : ObjSubRecord, ICloneable
{
    #region Fields

    private TObjType objectType;
    private ushort objectId;
    private ushort options;
    private byte[] reservedData;
    /// <summary>
    /// Set only by ParseBits when it receives an empty array. It makes WriteBody emit a 4-byte
    /// header with length 0, and GetStoreSize return 4 instead of 22.
    /// </summary>
    private bool hasRawData;

    #endregion

    #region Properties

    public bool IsLocked
    {
        get { return (options & 0x0001) > 0; }
        set
        {
            // Each flag setter ORs its bit in to set it and ANDs with the complement to clear it.
            // For example, with options 0x0011, clearing IsLocked gives 0x0011 & 0xfffe = 0x0010,
            // and IsPrintable stays set.
            if (value)
                options |= 0x0001; 
            else
                options &= 0xfffe;
        }
    }

    public bool IsPrintable
    {
        get { return (options & 0x0010) > 0; }
        set
        {
            if (value)
                options |= 0x0010;
            else
                options &= 0xffef;
        }
    }

    public bool IsAutoFill
    {
        get { return (options & 0x2000) > 0; }
        set
        {
            if (value)
                options |= 0x2000;
            else
                options &= 0xDFFF;
        }
    }

    public bool IsDefaultSize
    {
        get { return (options & 0x4000) > 0; }
        set
        {
            if (value)
                options |= 0x4000;
            else
                options &= 0xBFFF;
        }
    }

    public bool IsHidden
    {
        get { return (options & 0x0100) > 0; }
        set
        {
            if (value)
                options |= 0x0100;
            else
                options &= 0xfeff;
        }
    }

    public ushort ObjectId
    {
        get { return objectId; }
        set { objectId = value; }
    }

    public TObjType ObjectType
    {
        get { return objectType; }
        set { objectType = value; }
    }

    public byte[] ReservedData
    { 
        get { return reservedData; }
        internal set { reservedData = value; } 
    }

    public ushort Options
    {
        get { return options; }
        internal set { options = value; }
    }

    #endregion

    public CmoSubRecord()
        : base(TObjSubRecordType.ftCmo)
    {
        // The reserved buffer is allocated here because ParseBits copies into it rather than
        // creating it, and WriteBody writes its full length.
        reservedData = new byte[12];
    }

    public CmoSubRecord(TObjSubRecordType type, ushort iSize, byte[] arrData)
        : base(type, iSize, arrData)
    {
        reservedData = new byte[12];
    }

    protected override void ParseBits(byte[] arrData)
    {
        if (arrData != null)
        {
            if (arrData.Length != 0)
            {
                // Layout read here: bytes 0-1 hold the object type, 2-3 the object id, 4-5 the
                // options and 6-17 the reserved bytes. Only a zero length is checked, so a
                // non-empty array shorter than 18 bytes throws while being read.
                objectType = (TObjType)BitConverter.ToInt16(arrData, 0);
                objectId = BitConverter.ToUInt16(arrData, 2);
                options = BitConverter.ToUInt16(arrData, 4);
                // j walks source bytes 6 through 17 while i fills reservedData 0 through 11.
                for (int i = 0, j = 6; j < 18; i++, j++)
                {
                    reservedData[i] = arrData[j];
                }
            }
            else
            {
                hasRawData = true;
            }
        }
        else
        {
            throw new ArgumentNullException("arrData");
        }
    }

    #region Methods

    public override void WriteBody(DataProvider provider, int iOffset)
    {
        if (!hasRawData)
        {
            provider.WriteInt16(iOffset, (Int16)SubRecordType);
            iOffset += 2;
            // The length field is the fixed body size 18 (2 type + 2 id + 2 options + 12
            // reserved). Adding the 4-byte header gives the 22 that GetStoreSize reports, which
            // holds only while reservedData stays 12 bytes long.
            provider.WriteInt16(iOffset, 18);
            iOffset += 2;
            provider.WriteInt16(iOffset, (Int16)objectType);
            iOffset += 2;
            provider.WriteUInt16(iOffset, objectId);
            iOffset += 2;
            provider.WriteUInt16(iOffset, options);
            iOffset += 2;
            provider.WriteBytes(iOffset, reservedData, 0, reservedData.Length);
        }
        else
        {
            // With no parsed body, only the type and a zero length are written, matching the 4
            // that GetStoreSize reports.
            provider.WriteInt16(iOffset, (Int16)SubRecordType);
            iOffset += 2;
            provider.WriteInt16(iOffset, 0);
        }
    }

    /// <summary>
    /// Creates a deep copy of this object.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
        // base.Clone supplies the copy of the remaining fields. reservedData is then reassigned
        // through ArrayCloner so that the clone's reserved bytes are handled apart from the
        // source's.
        CmoSubRecord res = (CmoSubRecord)base.Clone();
        res.reservedData = ArrayCloner.CloneByteArray(reservedData);

        return res;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        if (hasRawData)
        {
            return 4;
        }
        else
        {
            return 22;
        }
    }
    #endregion
}
