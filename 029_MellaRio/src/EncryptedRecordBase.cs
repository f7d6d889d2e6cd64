using System;
using System.IO;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

// Built under the name ContinuedRecordBase: the base of the records whose data (in a DataProvider) runs on into
// CONTINUE records (SupBookRecord, PrinterSettingsRecord); the name EncryptedRecordBase stays with the class of
// MellaRio.Wpf.36.cs, the same base over RawDataRecord's data array.
[CLSCompliant(false)]
internal abstract class ContinuedRecordBase : RawRecordBase
{
    #region Fields
    private int CellMask = 0xFFFF;

    /// <summary>
    /// Collection of continue beginnings
    /// </summary>
    internal List<int> SegmentOffsets = new List<int>();

    protected int ContinueStart = -1;
    #endregion Fields

    #region Methods
    /// <summary>
    /// Gets Continue record code
    /// </summary>
    public virtual TBIFFRecord ContinueCode
    {
        get { return TBIFFRecord.Continue; }
    }

    protected virtual bool IsEncrypted
    {
        get { return false; }
    }

    /// <summary>
    /// Processes the record when the reader current position is on the record.
    /// </summary>
    /// <param name="reader">Binary reader to load data from. 
    /// The position of this reader must be at the begining of the record (first 4 bytes are record code and size).</param>
    /// <param name="provider">Data provider</param>
    /// <param name="decryptor">Decryptor (<c>null</c> if sheet has not password protection)</param>
    /// <param name="buffer">Unencrypted data buffer.</param>
    /// <returns>
    /// Total amount of bytes passed.
    /// </returns>
    public override int FillRecord(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
    {
        SegmentOffsets = new List<int>();

        Stream stream = reader.BaseStream;
        long pos = stream.Position;
        provider.Read(reader, 0, 4, buffer);

        int dwRecord = provider.ReadInt32(0);
        m_iCode = dwRecord & CellMask;
        dwRecord >>= 16;
        m_iLength = dwRecord & CellMask;

        int iLen = m_iLength;
        int iCode;
        int nTotalLen = 0;
        int iCountOfContinues = 0;
        int nContCode = (int)ContinueCode;

        do
        {
            if (iCountOfContinues > 0 && IsEncrypted)
                nTotalLen += 4;

            stream.Position += iLen;
            nTotalLen += iLen;
            iCountOfContinues++;
            SegmentOffsets.Add(nTotalLen);

            provider.Read(reader, 0, 4, buffer);
            dwRecord = provider.ReadInt32(0);
            iCode = dwRecord & CellMask;
            dwRecord >>= 16;
            iLen = dwRecord & CellMask;
        } while (iCode == 0x3c || iCode == nContCode);

        DataStore.EnsureCapacity(nTotalLen);
        stream.Position = pos;
        int iPos = 0;

        if (IsEncrypted)
        {
            stream.Position += 4;
            DataStore.Read(reader, 0, nTotalLen, buffer);

            #region decrypting
            if (decryptor != null)
            {
                int nPrevIndex = 0;
                long posDecrypt = pos + 4;
                int i = 0;
                while (i < iCountOfContinues)
                {
                    int nNextIndex = SegmentOffsets[i];
                    int nSizeOfDataToDecrypt = nNextIndex - nPrevIndex;

                    decryptor.Decrypt(DataStore, nPrevIndex, nSizeOfDataToDecrypt, posDecrypt);
                    posDecrypt += nSizeOfDataToDecrypt + 4;
                    nPrevIndex = nNextIndex + 4;
                    i++;
                }
            }
            #endregion
        }
        else
        {
            int iCont = 0;
            while (iCont < iCountOfContinues)
            {
                provider.Read(reader, 0, 4, buffer);
                iLen = provider.ReadInt16(2);
                DataStore.Read(reader, iPos, iLen, buffer, decryptor);
                iPos += iLen;
                iCont++;
            }
        }

        m_iLength = nTotalLen;
        ParseStructure();

        return (int)(stream.Position - pos);
    }

    /// <summary>
    /// Writes data to data stream from internal buffer.
    /// </summary>
    /// <param name="writer">Biff Writer to save data to.</param>
    /// <param name="provider">data provider</param>
    /// <param name="encryptor">Encryptor object to encrypt data</param>
    /// <param name="pos">Offset in <b>writer</b> stream to write data to.</param>
    /// <returns>Total amount of bytes written.</returns>
    public override int Serialize(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int pos)
    {
        int encryptOffset;
        byte[] chArray;

        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

        if (NeedInfill)
            InfillInternalData(ExcelVersion.Version97to2003);

        if (m_iLength < 0)
            throw new ApplicationException(RecordTableEnumerator.b("", 7));

        writer.Write((ushort)m_iCode);
        pos += 2;

        if (ContinueStart >= 0)
            writer.Write((ushort)ContinueStart);
        else
            writer.Write((ushort)m_iLength);

        pos += 2;

        if (encryptor != null)
        {
            encryptOffset = StartDecodingOffset;

            #region saving continues
            if (SegmentOffsets.Count > 0)
            {
                if (!IsEncrypted && SegmentOffsets[SegmentOffsets.Count - 1] != m_iLength)
                    SegmentOffsets.Add(m_iLength);

                encryptOffset = StartDecodingOffset;
                int i = 0;
                int count = SegmentOffsets.Count;
                while (i < count)
                {
                    int nNextIndex = SegmentOffsets[i];
                    int nSizeOfDataToEncrypt = nNextIndex - encryptOffset;
                    encryptor.Encrypt(DataStore, encryptOffset, nSizeOfDataToEncrypt, pos);

                    pos += nSizeOfDataToEncrypt + 4;
                    encryptOffset = nNextIndex + 4;
                    i++;
                }
            }
            else
            {
                encryptor.Encrypt(DataStore, encryptOffset, m_iLength - encryptOffset, (pos + encryptOffset));
            }
            #endregion
        }

        chArray = provider.Find();
        DataStore.WriteInto(writer, 0, m_iLength, chArray);

        if (!NeedDataArray)
            DataStore.Clear();

        NeedInfill = true;
        return m_iLength + 4;
    }
    #endregion // Methods

    #region ICloneable Members
    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public override object Clone()
    {
        ContinuedRecordBase obj = (ContinuedRecordBase)base.Clone();
        obj.SegmentOffsets = new List<int>(SegmentOffsets);

        if (DataStore != null)
        {
            obj.DataStore = new DataProvider();
            obj.DataStore.EnsureCapacity(DataStore.Capacity);
            DataStore.CopyTo(0, obj.DataStore, 0, DataStore.Capacity);
        }

        return obj;
    }

    #endregion
}
