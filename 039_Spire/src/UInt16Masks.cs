/// <summary>
/// Integer masks for a full 16-bit value and for its highest bit.
/// </summary>
internal class UInt16Masks
{
    public const int AllBitsUInt16 = 0xffff;
    public const int HighBitUInt16 = 0x8000;
}
