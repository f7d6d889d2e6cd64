using System;

internal class BlockRecord : BiffRecord
{

    internal BlockRecord()
    {
        recordId = 175;
    }

    internal void BuildRecord(Element2 A_0)
    {
        payload = new byte[24];

        // 将 A_0.vnt() 的 2 字节转换为 byte[] 并复制到 payload 的起始位置（索引 0）
        Array.Copy(BitConverter.GetBytes((ushort)A_0.vnt()), 0, payload, 0, 2);

        // 将 A_0.vnu() 的 2 字节转换为 byte[] 并复制到 payload 的索引 2
        Array.Copy(BitConverter.GetBytes((ushort)A_0.vnu()), 0, payload, 2, 2);

        // 将 A_0.vnw() 的 4 字节转换为 byte[] 并复制到 payload 的索引 4
        Array.Copy(BitConverter.GetBytes(A_0.vnw()), 0, payload, 4, 4);

        // 将 A_0.vnx() 的 2 字节转换为 byte[] 并复制到 payload 的索引 8
        Array.Copy(BitConverter.GetBytes((ushort)A_0.vnx()), 0, payload, 8, 2);

        // 将 A_0.vnv() 的 2 字节转换为 byte[] 并复制到 payload 的索引 10
        Array.Copy(BitConverter.GetBytes((ushort)A_0.vnv()), 0, payload, 10, 2);

        // 将 A_0.vnq() 的 2 字节转换为 byte[] 并复制到 payload 的索引 12
        Array.Copy(BitConverter.GetBytes((ushort)A_0.vnq()), 0, payload, 12, 2);

        // 将 A_0.vns() 经 ByteCodec 转换后的 4 个字节复制到 payload 的索引 20
        Array.Copy(BitConverter.GetBytes(ByteCodec.ayln(A_0.vns())), 0, payload, 20, 4);
    }
}
