/// <summary>
/// Builds record 0x0163 sized at two bytes per character plus four, filled by
/// BinaryCodec.WriteString.
/// </summary>
internal class StringRecord4 : RecordBase2
{
    #region 构造函数

    internal StringRecord4(string text)
    {
        iws = 0x0163;
        iwr = new byte[(text.Length << 1) + 4];
        int offset = 0;
        BinaryCodec.WriteString(iwr, ref offset, text);
    }
    #endregion
}
