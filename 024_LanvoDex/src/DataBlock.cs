/// <summary>
/// Plain container of floats, byte flags and a scale, with no behaviour of its own;
/// RecordReader.ReadBlock fills only Value1, Value17, Value2 and Value18, in that read order, and
/// leaves every other field at zero.
/// </summary>
internal class DataBlock
{
    // Fields
    internal float Value1;
    internal float Value2;
    internal float Value3;
    internal float Value4;
    internal float Value5;
    internal float Value6;
    internal float Value7;
    internal float Value8;
    internal float Value9;
    internal float Value10;
    internal float Value11;
    internal float Value12;
    internal float Value13;
    internal float Value14;
    internal float Value15;
    internal float Value16;
    internal float Value17;
    internal float Value18;
    /// <summary>
    /// RecordReader never sets Extra1 to Extra13 or any flag, so they stay zero unless other code
    /// assigns them.
    /// </summary>
    internal float Extra1;

    internal float Extra2;

    internal float Extra3;

    internal float Extra4;

    internal float Extra5;

    internal float Extra6;

    internal float Extra7;

    internal float Extra8;

    internal float Extra9;

    internal float Extra10;

    internal float Extra11;

    internal float Extra12;

    internal float Extra13;
    internal byte Flag1;

    internal byte Flag2;

    internal byte Flag3;

    internal byte Flag4;

    internal byte Flag5;

    internal byte Flag6;

    internal byte Flag7;

    internal byte Flag8;

    internal byte Flag9;

    internal byte Flag10;

    internal byte Flag11;

    internal byte Flag12;
    /// <summary>
    /// Scale defaults to 0, not 1, when nothing assigns it.
    /// </summary>
    internal float Scale;
}
