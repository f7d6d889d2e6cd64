/*
 * Represents an Escher shape record whose body is eight bytes: a 32-bit shape id followed by a
 * 32-bit flag word. Reading splits bits 0 to 11 of the flag word into twelve booleans, and each
 * boolean has a get/set pair. Writing sets those twelve bits of the stored word from the booleans
 * before emitting it, so the booleans, not the stored word, decide what is written. Only the
 * constructor that takes just a parent sets the record version to 2.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[MsoRecordsAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtSp)]
internal partial class ShapeRecord3 : EscherRecord
{
    #region Properties

    public int GetShapeId()
    {
        return dwc;
    }

    public void SetShapeId(int A_0)
    {
        dwc = A_0;
    }

    /// <summary>
    /// This value can be stale: the setters change only the booleans, and dwd is refreshed only in
    /// WriteRecordBody.
    /// </summary>
    public uint GetShapeFlags()
    {
        return dwd;
    }

    public bool GetGroup()
    {
        return dwe;
    }

    public void SetGroup(bool A_0)
    {
        dwe = A_0;
    }

    public bool GetChild()
    {
        return dwf;
    }

    public void SetChild(bool A_0)
    {
        dwf = A_0;
    }

    public bool GetPatriarch()
    {
        return dwg;
    }

    public void SetPatriarch(bool A_0)
    {
        dwg = A_0;
    }

    public bool GetDeleted()
    {
        return dwh;
    }

    public void SetDeleted(bool A_0)
    {
        dwh = A_0;
    }

    public bool GetOleShape()
    {
        return dwi;
    }

    public void SetOleShape(bool A_0)
    {
        dwi = A_0;
    }

    public bool GetHaveMaster()
    {
        return dwj;
    }

    public void SetHaveMaster(bool A_0)
    {
        dwj = A_0;
    }

    public bool GetFlipH()
    {
        return dwk;
    }

    public void SetFlipH(bool A_0)
    {
        dwk = A_0;
    }

    public bool GetFlipV()
    {
        return dwl;
    }

    public void SetFlipV(bool A_0)
    {
        dwl = A_0;
    }

    public bool GetConnector()
    {
        return dwm;
    }

    public void SetConnector(bool A_0)
    {
        dwm = A_0;
    }

    public bool GetHaveAnchor()
    {
        return dwn;
    }

    public void SetHaveAnchor(bool A_0)
    {
        dwn = A_0;
    }

    public bool GetBackground()
    {
        return dwo;
    }

    public void SetBackground(bool A_0)
    {
        dwo = A_0;
    }

    public bool GetHaveSpt()
    {
        return dwp;
    }

    public void SetHaveSpt(bool A_0)
    {
        dwp = A_0;
    }
    #endregion

    #region Constructors
    public ShapeRecord3(EscherRecord A_0)
        : base(A_0)
    {
        Version(2);
    }

    public ShapeRecord3(EscherRecord A_0, byte[] A_1, int A_2)
        : base(A_0, A_1, A_2)
    {
    }

    #endregion

    #region Functions

    public override void WriteRecordBody(Stream A_0, int A_1,
                            List<int> A_2, List<List<BiffRecordRaw>> A_3)
    {
        EscherRecord.WriteInt32(A_0, dwc);
        // The bit order must match ReadRecordBody: 0 group, 1 child, 2 patriarch, 3 deleted, 4
        // OLE, 5 master, 6 flipH, 7 flipV, 8 connector, 9 anchor, 10 background, 11 spt.
        SetBitInVar(ref dwd, dwe, 0);
        SetBitInVar(ref dwd, dwf, 1);
        SetBitInVar(ref dwd, dwg, 2);
        SetBitInVar(ref dwd, dwh, 3);
        SetBitInVar(ref dwd, dwi, 4);
        SetBitInVar(ref dwd, dwj, 5);
        SetBitInVar(ref dwd, dwk, 6);
        SetBitInVar(ref dwd, dwl, 7);
        SetBitInVar(ref dwd, dwm, 8);
        SetBitInVar(ref dwd, dwn, 9);
        SetBitInVar(ref dwd, dwo, 10);
        SetBitInVar(ref dwd, dwp, 11);
        EscherRecord.WriteUInt32(A_0, dwd);
        // The body length is fixed at 8, matching the two 4-byte writes above and GetRecordSize3.
        m_iLength = 8;
    }


    /// <summary>
    /// The id is read first, then the flag word, so eight bytes are consumed from the stream.
    /// </summary>
    public override void ReadRecordBody(Stream A_0)
    {
        dwc = EscherRecord.ReadInt32(A_0);
        dwd = EscherRecord.ReadUInt32(A_0);
        // Example: a flag word of 0x5 sets group and patriarch and clears the other ten flags.
        dwe = BiffRecordRaw.GetBitFromVar(dwd, 0);
        dwf = BiffRecordRaw.GetBitFromVar(dwd, 1);
        dwg = BiffRecordRaw.GetBitFromVar(dwd, 2);
        dwh = BiffRecordRaw.GetBitFromVar(dwd, 3);
        dwi = BiffRecordRaw.GetBitFromVar(dwd, 4);
        dwj = BiffRecordRaw.GetBitFromVar(dwd, 5);
        dwk = BiffRecordRaw.GetBitFromVar(dwd, 6);
        dwl = BiffRecordRaw.GetBitFromVar(dwd, 7);
        dwm = BiffRecordRaw.GetBitFromVar(dwd, 8);
        dwn = BiffRecordRaw.GetBitFromVar(dwd, 9);
        dwo = BiffRecordRaw.GetBitFromVar(dwd, 10);
        dwp = BiffRecordRaw.GetBitFromVar(dwd, 11);
    }

    public override int GetRecordSize3(MellaRio.ExcelVersion A_0)
    {
        return 8;
    }
    #endregion
}
