/// <summary>
/// Running MD5 state: block buffer and its fill count, digest words, and a split 64-bit bit count.
/// </summary>
internal class Md5State
{
    public uint[] Words = new uint[16];
    public uint Used = 0;
    public uint DigestA = 0x00000000;
    public uint DigestB;
    public uint DigestC;
    public uint DigestD;
    public uint BitCountLow;
    public uint BitCountHigh;
}
