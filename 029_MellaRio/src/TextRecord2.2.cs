internal class TextRecord2 : BiffRecord
{
    internal TextRecord2(string A_0)
    {
        recordId = 550;

        payload = new byte[4 + (A_0.Length * 2)];

        // 初始化本地变量 num，用来跟踪写入的字节位置
        int num = 0;

        // 将字符串 A_0 转换为字节形式并存储到 payload 数组中
        BinarySerializer.WriteString(payload, ref num, A_0);
    }
}
