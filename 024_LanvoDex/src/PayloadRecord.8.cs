/*
 * Serializes a RecordList payload behind a marker byte that must equal 1. Read throws on any other
 * marker, and Write throws when the payload is null.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class PayloadRecord : RecordBase
{ 
    #region field
    private RecordList m_Payload;

    #endregion
    #region 属性
    internal RecordList GetPayload()
    {
        return m_Payload;
    }

    internal void SetPayload(RecordList value)
    {
        m_Payload = value;
    }
    #endregion

    #region 重写方法
    protected override void Read(BinaryReader binaryData)
    {
        byte flags = binaryData.ReadByte();
        if (flags != 1)
        {

            throw (new Exception(PdfNamedAction.b("",9)));
        }
        
        this.GetPayload().ReadData(binaryData);
    }

    protected override void Write(BinaryWriter binaryData)
    {
        if (this.GetPayload() == null)
        {
            throw (new Exception(PdfNamedAction.b("",14)));
        }

        binaryData.Write(Convert.ToByte(1));
        this.GetPayload().WriteData(binaryData);

    }

    /// <summary>
    /// Checks the marker byte. A 1 is consumed and true is returned; any other byte is undone by
    /// seeking back one position, so the stream must allow setting Position.
    /// </summary>
    public bool TryReadMarker(BinaryReader binaryData)
    {
        byte flags = binaryData.ReadByte();
        if (flags != 1)
        {
          
            binaryData.BaseStream.Position -= 1;
            return false;
        }

        // After true, the payload starts at the current position; calling Read here would read one
        // more byte as a marker.
        return true;
    }

    #endregion

    #region 构造函数
    public PayloadRecord()
    {
        m_Payload = new RecordList();
    }
    #endregion
}
