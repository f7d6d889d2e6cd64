/*
 * Wraps a ChildRecordList behind a single marker byte of value 1. ReadBody requires the marker and
 * then lets the list read itself. WriteBody writes the marker and then the list. TryReadMarker
 * lets a caller test for the marker without losing a byte when it is absent. The constructor
 * supplies an empty list, so ReadBody has a list to fill.
 */
using System;
using System.IO;

/// <summary>
/// 容器记录
/// </summary>
internal partial class ContainerRecord2 : RecordBase
{
    /// <summary>
    /// 获取子记录列表
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ChildRecordList GetContainer()
    {
        return container;
    }

    /// <summary>
    /// 写入子记录列表
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetContainer(ChildRecordList value)
    {
        container = value;
    }

    /// <summary>
    /// 读取容器记录
    /// </summary>
    /// <param name="reader">具备读入从对象支持的数据流Method的BinaryReader</param>
    protected override void ReadBody(BinaryReader reader)
    {
        // 标记字节
        if (1 != reader.ReadByte())
        {
            // Any byte other than 1 aborts the read before the list is touched.
            throw new Exception( LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        // Entries are appended to the current list, so reading twice into the same record
        // accumulates entries.
        GetContainer().__n5feceb66ffc86f38d952786c(reader);
        // 子记录列表
    }

    /// <summary>
    /// 写入容器记录
    /// </summary>
    /// <param name="writer">具备写从对象支持的数据流Method的BinaryWriter</param>
    protected override void WriteBody(BinaryWriter writer)
    {
        // SetContainer can replace the list with null, so writing checks for it first.
        if (GetContainer() == null)
        {
            throw new Exception( LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        // 标记字节
        writer.Write((byte)1);
        GetContainer().__nf747870ae666c39b589f5778(writer);
        // 子记录列表
    }

    /// <summary>
    /// 读取标记字节
    /// </summary>
    /// <param name="reader">字节流</param>
    /// <returns>不存在标记字节则返回false</returns>
    public bool TryReadMarker(BinaryReader reader)
    {
        if (1 != reader.ReadByte())
        {
            // Steps back over the byte so the stream is left unchanged when there is no marker;
            // this needs a seekable stream.
            reader.BaseStream.Position -= 1;
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// 构造容器记录
    /// </summary>
    public ContainerRecord2()
    {
        container = new ChildRecordList();
    }
}
