/// <summary>
/// Holds four 64-bit values and serializes them as a fixed run of four longs through the shared
/// binary helper. ReadFields and WriteFields are overrides called by the base record, and they must
/// keep the same field order so that a written record reads back unchanged.
/// </summary>
internal class LongQuadRecord : RecordBase {
    private long first;
    private long second;
    private long third;
    private long fourth;

    [System.Runtime.CompilerServices.SpecialName]
    internal long First() {
        return first;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFirst(long value) {
        first = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long Second() {
        return second;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSecond(long value) {
        second = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long Third() {
        return third;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetThird(long value) {
        third = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long Fourth() {
        return fourth;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFourth(long value) {
        fourth = value;
    }

    /// <summary>
    /// The stream stores the values in the order fourth, second, third, first, not in declaration
    /// order.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        SetFourth(BinaryHelper.hyn(reader));
        SetSecond(BinaryHelper.hyn(reader));
        SetThird(BinaryHelper.hyn(reader));
        SetFirst(BinaryHelper.hyn(reader));
    }

    /// <summary>
    /// Mirrors ReadFields exactly; changing one order without the other swaps values on a round
    /// trip.
    /// </summary>
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        BinaryHelper.hym(writer, Fourth());
        BinaryHelper.hym(writer, Second());
        BinaryHelper.hym(writer, Third());
        BinaryHelper.hym(writer, First());
    }
}
