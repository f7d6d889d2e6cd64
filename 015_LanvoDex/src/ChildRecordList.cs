/*
 * Holds an ordered list of SprmEntry items and serializes it behind a 16-bit byte count. ReadBody
 * reads the count and then decodes entries until the stream reaches the end offset. WriteBody
 * writes a placeholder count, writes each entry, then seeks back to patch in the real count. The
 * ArrayList created in the constructor is the one GetChildren returns and ReadBody appends to.
 */
using System.Collections;
using System.IO;

/// <summary>
/// 子记录列表
/// </summary>
internal partial class ChildRecordList : RecordBase
{
    /// <summary>
    /// 获取保存SprmEntry值的ArrayList
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList GetChildren()
    {
        return children;
    }

    /// <summary>
    /// 构造子记录列表
    /// </summary>
    internal ChildRecordList()
    {
        children = new ArrayList();
    }

    /// <summary>
    /// 读取子记录列表
    /// </summary>
    /// <param name="reader">具备读入从对象支持的数据流Method的BinaryReader</param>
    protected override void ReadBody(BinaryReader reader)
    {
        // 记录数据大小
        short dataLength = reader.ReadInt16();
        // The end offset is measured from just after the count field; a negative count puts it
        // behind the current position, so no entries are read.
        long position = reader.BaseStream.Position + dataLength;

        while (reader.BaseStream.Position < position)
        {
            // 新SprmEntry
            SprmEntry tempObject = new SprmEntry();
            tempObject.__n5feceb66ffc86f38d952786c(reader);

            // 添加SprmEntry
            GetChildren().Add(tempObject);
        }
    }

    /// <summary>
    /// 写入子记录列表
    /// </summary>
    /// <param name="writer">具备写从对象支持的数据流Method的BinaryWriter</param>
    protected override void WriteBody(BinaryWriter writer)
    {
        long start = writer.BaseStream.Position;
        // Placeholder count, overwritten once the real size is known; the stream must be seekable.
        writer.Write((short)0);

        foreach (SprmEntry tempObject in GetChildren())
        {
            tempObject.__nf747870ae666c39b589f5778(writer);
        }

        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The count excludes its own 2 bytes: start 10 and end 30 give 18.
        writer.Write((short)(end - start - 2));
        // Return to the end so later writes follow the list instead of overwriting it.
        writer.BaseStream.Position = end;
    }
}
