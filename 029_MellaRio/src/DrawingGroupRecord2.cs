/*
 * Stores four integer values for a shape-group drawing record and moves them to or from a stream.
 * Both WriteContent overloads handle the values in the same order, so a stream written by one can
 * be read back by the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordType(MsoRecords.msofbtSpgr)]
[CLSCompliant(false)]
internal class DrawingGroupRecord2 : MsoRecordBase
{
    #region 	Properties
    public int FirstValue
    {
        get { return m_iFirstValue; }
        set { m_iFirstValue = value; }
    }

    public int SecondValue
    {
        get { return m_iSecondValue; }
        set { m_iSecondValue = value; }
    }

    public int ThirdValue
    {
        get { return m_iThirdValue; }
        set { m_iThirdValue = value; }
    }

    public int FourthValue
    {
        get { return m_iFourthValue; }
        set { m_iFourthValue = value; }
    }
    #endregion

    #region 	Constructor Declarations
    public DrawingGroupRecord2(MsoRecordBase parent)
        : base(parent)
    {
        dtd(1);
    }

    public DrawingGroupRecord2(MsoRecordBase parent, byte[] arrData, int pos)
        : base(parent, arrData, pos)
    {
    }
    #endregion

    #region IMsoRecord Members

    /// <summary>
    /// Writes the four values in order and fixes the content length at 16, whatever the values are.
    /// </summary>
    public override void WriteContent(System.IO.Stream iStream, int iArrayCount, List<int> maxListCount, List<List<BiffRecordRaw>> lstTotalShapes)
    {
        m_iLength = 16;

        MsoRecordBase.dth(iStream, m_iFirstValue);
        MsoRecordBase.dth(iStream, m_iSecondValue);
        MsoRecordBase.dth(iStream, m_iThirdValue);
        MsoRecordBase.dth(iStream, m_iFourthValue);
    }

    /// <summary>
    /// Reads four values from the stream into the fields, in the same order the other overload
    /// writes them.
    /// </summary>
    public override void WriteContent(System.IO.Stream iStream)
    {
        m_iFirstValue = MsoRecordBase.dtk(iStream);
        m_iSecondValue = MsoRecordBase.dtk(iStream);
        m_iThirdValue = MsoRecordBase.dtk(iStream);
        m_iFourthValue = MsoRecordBase.dtk(iStream);
    }
    #endregion

    #region 	Fields
    private int m_iFirstValue;
    private int m_iSecondValue;
    private int m_iThirdValue;
    private int m_iFourthValue;
    #endregion
}
