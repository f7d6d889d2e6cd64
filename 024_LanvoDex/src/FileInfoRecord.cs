/*
 * Reads and writes a fixed six-byte record made of a UInt32 followed by an Int16. Both are written
 * back in the same order, so a deserialized record round-trips unchanged.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class FileInfoRecord : FkpBase
{
    #region FIELDS
    private uint _clientWordDelimiter;
    private Int16 _padding;
    #endregion

    #region METHODS
    /// <summary>
    /// 读取文件流到对象
    /// </summary>
    /// <param name="reader">保存文件流的二进制读者</param>
    protected override void Deserialize(BinaryReader reader)
    {
        _clientWordDelimiter = reader.ReadUInt32();
        // The Int16 is kept and written back exactly as read, so the record keeps its size.
        _padding = reader.ReadInt16();
    }

    /// <summary>
    /// 把对象写入二进制写者中
    /// </summary>
    /// <param name="writer">保存文件流到对象的二进制保存者</param>
    protected override void Serialize(BinaryWriter writer)
    {
        writer.Write(_clientWordDelimiter);
        writer.Write(_padding);
    }
    #endregion
}
