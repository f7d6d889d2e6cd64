/// <summary>
/// Holds a set of uint constants, each with only its highest byte set and its low 24 bits zero. A
/// value can be matched against them directly or by its top byte. The class has no state and its
/// constructor does nothing, so the constants are its only content.
/// </summary>
internal class CodeTable2
{
    internal const uint Code0F000000 = 0xf000000;
    /// <summary>
    /// CodeZero and CodeDefault are both 0, so the two cannot be told apart by value.
    /// </summary>
    internal const uint CodeZero = 0;
    internal const uint Code0E000000 = 0xe000000;
    internal const uint Code2E000000 = 0x2e000000;
    internal const uint Code34000000 = 0x34000000;
    internal const uint Code33000000 = 0x33000000;
    internal const uint Code36000000 = 0x36000000;
    internal const uint Code35000000 = 0x35000000;
    internal const uint Code0D000000 = 0xd000000;
    internal const uint Code2B000000 = 0x2b000000;
    internal const uint Code2A000000 = 0x2a000000;
    /// <summary>
    /// Because this repeats CodeZero's value, a C# switch cannot list both as separate case labels.
    /// </summary>
    internal const uint CodeDefault = 0;
    internal const uint Code30000000 = 0x30000000;
    internal const uint Code38000000 = 0x38000000;
    internal const uint Code2C000000 = 0x2c000000;
    internal const uint Code46000000 = 0x46000000;
    internal const uint Code48000000 = 0x48000000;
    internal const uint Code47000000 = 0x47000000;
    internal const uint Code2F000000 = 0x2f000000;
    internal const uint Code29000000 = 0x29000000;
    internal const uint Code28000000 = 0x28000000;
    internal const uint Code39000000 = 0x39000000;
    internal const uint Code1D000000 = 0x1d000000;
    internal const uint Code20000000 = 0x20000000;
    internal const uint Code1B000000 = 0x1b000000;
    internal const uint Code1E000000 = 0x1e000000;
    internal const uint Code1C000000 = 0x1c000000;
    internal const uint Code1A000000 = 0x1a000000;
    internal const uint Code19000000 = 0x19000000;
    internal const uint Code1F000000 = 0x1f000000;
    internal const uint Code16000000 = 0x16000000;
    internal const uint Code15000000 = 0x15000000;
    internal const uint Code11000000 = 0x11000000;
    internal const uint Code18000000 = 0x18000000;
    internal const uint Code17000000 = 0x17000000;
    internal const uint Code10000000 = 0x10000000;
    internal const uint Code13000000 = 0x13000000;
    internal const uint Code14000000 = 0x14000000;
    internal const uint Code12000000 = 0x12000000;
    internal const uint Code0C000000 = 0xc000000;
    internal const uint Code08000000 = 0x8000000;
    internal const uint Code37000000 = 0x37000000;
    internal const uint Code31000000 = 0x31000000;
    internal const uint Code01000000 = 0x1000000;
    internal const uint Code2D000000 = 0x2d000000;
    internal const uint Code32000000 = 0x32000000;
    internal const uint Code3A000000 = 0x3a000000;

    public CodeTable2()
    {
    }
}
