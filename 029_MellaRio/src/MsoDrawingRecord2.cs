/*
 * Holds an MSO drawing record as a raw byte array, with its length tracked separately. The length
 * can be set directly or through a range-checked setter, and loading internal data resets it to
 * the array size. SetData replaces the array with a copy of a prefix of a given buffer, and the
 * store size is always the array length, not the tracked length.
 */
using System;
using System.IO;

[CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MSODrawing)]
internal class MsoDrawingRecord2 : RawDataRecord,
                        ICloneable,
                        IIndexSetter
{
    #region Properties

    public int GetDataLength()
    {
        return Length;
    }

    public void SetDataLength(int A_0)
    {
        // The allowed range is 0 through Data.Length inclusive: with a 10-byte array, 10 is
        // accepted and 11 throws.
        if (A_0 < 0)
        {
            throw new ArgumentOutOfRangeException("iLength");
        }
        if (A_0 > Data.Length)
        {
            throw new ArgumentOutOfRangeException("iLength");
        }

        m_iLength = A_0;
    }
    #endregion

    #region Constructors

    public MsoDrawingRecord2()
    {
    }

    public MsoDrawingRecord2(Stream A_0, out int A_1)
        : base(A_0, out A_1)
    {
    }

    public MsoDrawingRecord2(int A_0) : base(A_0)
    {
    }
    #endregion

    #region Functions

    public override void AfterDataLoaded()
    {
        // No fields are parsed from the loaded bytes, so Data stays as read.
        return;
    }

    public override void InfillInternalData(MellaRio.ExcelVersion A_0)
    {
        m_iLength = Data.Length;
    }

    public override bool NeedDataArray => true;

    /// <summary>
    /// Sets data
    /// </summary>
    /// <param name="A_0">Data array length</param>
    /// <param name="A_1">Data array</param>
    public void SetData(int A_0, byte[] A_1)
    {
        if (A_0 < 0)
        {
            throw new ArgumentOutOfRangeException("iDataLength");
        }
        // A_1 must hold at least A_0 bytes. Only its first A_0 bytes are copied, so a longer
        // buffer is cut short.
        if (A_1.Length < A_0)
        {
            throw new ArgumentOutOfRangeException("iDataLength");
        }

        Data = new byte[A_0];
        Array.Copy(A_1, 0, Data, 0, A_0);
    }

    /// <summary>
    /// Sets record length
    /// </summary>
    /// <param name="A_0">Record length</param>
    public void SetLength(int A_0)
    {
        // Unlike SetDataLength, this method does no range check, so the value may exceed
        // Data.Length.
        m_iLength = A_0;
    }

    public override int GetStoreSize(MellaRio.ExcelVersion A_0)
    {
        return Data.Length;
    }
    #endregion
}
