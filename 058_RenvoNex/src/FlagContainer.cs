/// <summary>
/// Groups byte constants inside a nested private class, each a single bit value: 1, 2, 4, 8, 16, 32
/// and 64.
/// </summary>
internal class FlagContainer
{
    private class Flags2
    {
        private const byte Bit2 = 2;

        private const byte Bit4 = 4;

        private const byte Bit8 = 8;

        private const byte Bit16 = 16;

        private const byte Bit1 = 1;

        private const byte Bit32 = 32;

        private const byte Bit64 = 64;
    }
}
