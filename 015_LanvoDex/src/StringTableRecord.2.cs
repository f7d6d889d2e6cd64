/*
 * Serializes a fixed table of 18 strings. Both directions start with three header values through
 * BinaryHelper: 65535, 18 and 0. Each entry then follows as a character count and its UTF-16
 * little-endian bytes. ReadBody rejects any other header. WriteBody overwrites slots 6 and 7 with
 * a fixed string before writing, and a null slot is written as count 0.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// 字符串表记录（18项）
/// </summary>
internal partial class StringTableRecord : RecordBase
{
    /// <summary>
    /// 构造字符串表记录
    /// </summary>
    public StringTableRecord()
    {
        // All 18 slots start null, and on reading, zero-length entries stay null.
        nameTable = new string[18];
    }

    /// <summary>
    /// 获取属性
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal string[] GetNames()
    {
        return nameTable;
    }

    /// <summary>
    /// 更新属性
    /// </summary>
    /// <param name="strings">属性</param>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetNames(string[] strings)
    {
        // The array is stored as given; WriteBody indexes slots 0 through 17, so it needs at least
        // 18 elements.
        nameTable = strings;
    }

    /// <summary>
    /// 读取字符串表
    /// </summary>
    /// <param name="reader">具备读入从对象支持的数据流Method的BinaryReader</param>
    protected override void ReadBody(BinaryReader reader)
    {
        int i;
        int strLen;
        byte[] buff;

        if (65535 != BinaryHelper.hmg(reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        if (18 != BinaryHelper.hmg(reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        if (0 != BinaryHelper.hmg(reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        for (i = 0; i < 18; i++)
        {
            strLen = BinaryHelper.hmg(reader);

            if (strLen == 0)
            {
                continue;
            }

            // The count is in characters, so 5 means 10 bytes.
            buff = reader.ReadBytes(strLen * 2);
            nameTable[i] = Encoding.Unicode.GetString(buff);
        }
    }

    /// <summary>
    /// 写入字符串表
    /// </summary>
    /// <param name="writer">具备写从对象支持的数据流Method的BinaryWriter</param>
    protected override void WriteBody(BinaryWriter writer)
    {
        // Extend ID 设置
        BinaryHelper.hme(writer, 0xffff);

        // Extend ID 的 GUID 大小
        BinaryHelper.hme(writer, 18);

        // Extend ID 的 GUID 前两个成员值
        BinaryHelper.hme(writer, 0);

        // 重置第6和第7项
        nameTable[6] = nameTable[7] = LanvoDex.Actions.PdfNamedAction.b("", 15);

        // 18项字符串
        int i;
        for (i = 0; i < 18; i++)
        {
            // A null slot is written as count 0 and read back as null, so an empty string and null
            // cannot be told apart after a round trip.
            if (nameTable[i] == null)
            {
                // 空字符串写入长度0
                BinaryHelper.hme(writer, 0);
                continue;
            }

            // 写入他们的长度
            BinaryHelper.hme(writer, nameTable[i].Length);

            // 写入字符串
            writer.Write(Encoding.Unicode.GetBytes(nameTable[i]));
        }
    }
}
