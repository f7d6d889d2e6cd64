/*
 * Reads and writes four fields in the same fixed order: code, count, length and payload. Count is
 * handled by BinaryReader.ReadInt32 and BinaryWriter.Write(int), both 4-byte little-endian. The
 * other fields go through BinaryHelper, so the read and write orders must stay matched.
 */
using System.IO;

/// <summary>
/// 数值记录
/// </summary>
internal partial class ValueRecord : RecordBase
{
    /// <summary>
    /// 获取计数
    /// </summary>
    /// <returns>计数</returns>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetCount()
    {
        return count;
    }

    /// <summary>
    /// 写入计数
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCount(int value)
    {
        count = value;
    }

    /// <summary>
    /// 读取数值记录
    /// </summary>
    /// <param name="reader">具备读入从对象支持的数据流Method的BinaryReader</param>
    protected override void ReadBody(BinaryReader reader)
    {
        code = BinaryHelper.hmg(reader);
        // Count is exposed through GetCount and SetCount, and reading replaces any earlier value.
        SetCount(reader.ReadInt32());
        length = BinaryHelper.hmg(reader);
        payload = BinaryHelper.hmf(reader);
    }

    /// <summary>
    /// 写入数值记录
    /// </summary>
    /// <param name="writer">具备写从对象支持的数据流Method的BinaryWriter</param>
    protected override void WriteBody(BinaryWriter writer)
    {
        BinaryHelper.hme(writer, code);
        writer.Write(GetCount());
        BinaryHelper.hme(writer, length);
        BinaryHelper.hme(writer, payload);
    }
}
