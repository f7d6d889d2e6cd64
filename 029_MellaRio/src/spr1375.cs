/// <summary>
/// Groups named integer constants; nothing here computes or changes them.
/// </summary>
internal class spr1375
{
    public const ushort BlockSize = 0x400;
    public const ulong MaxUInt32 = 0xffffffff;
    public const uint NibbleMask = 0x10;
    public const uint ByteRange = 0x100;
    public const int MaxInt32 = 0x7fffffff;
    public const uint NibbleCount = 0x10;
    public const uint WordBits = 0x40;
}
