/// <summary>
/// Byte constants named for their values, covering every number from 0 through 20; the class holds
/// no state and its constructor does nothing.
/// </summary>
internal class ProtocolConstants
{
    internal const byte Value10A = 0xa;

    internal const byte Value2 = 2;

    internal const byte Value1 = 1;

    internal const byte Value6 = 6;

    internal const byte Value20 = 0x14;

    internal const byte Value13 = 0xd;

    internal const byte Value5 = 5;

    internal const byte Value14 = 0xe;

    /// <summary>
    /// Same byte as Value10A (0xa), so the two names are interchangeable.
    /// </summary>
    internal const byte Value10B = 0xa;

    internal const byte Value8 = 8;

    internal const byte Value15 = 0xf;

    internal const byte Value7 = 7;

    internal const byte Value19 = 0x13;

    internal const byte Value17A = 0x11;

    internal const byte Value18 = 0x12;

    /// <summary>
    /// Duplicates Value17A (0x11); a switch could not use both as case labels.
    /// </summary>
    internal const byte Value17B = 0x11;

    internal const byte Value4 = 4;

    internal const byte Value0 = 0;

    internal const byte Value9 = 9;

    internal const byte Value12 = 0xc;

    internal const byte Value16 = 0x10;

    internal const byte Value11 = 0xb;

    internal const byte Value3 = 3;

    public ProtocolConstants()
    {
    }
}
