/// <summary>
/// Serializes a short followed by a ValueEncoder body; a second short is read only when the first
/// is zero.
/// </summary>
internal class ValuePairCodec : SerializableBase {
    private short firstValue;
    private short secondValue;
    private ValueEncoder valueEncoder;

    internal short FirstValue {
        get { return firstValue; }
        set { firstValue = value; }
    }

    internal short SecondValue {
        get { return secondValue; }
        set { secondValue = value; }
    }

    protected override void Read(System.IO.BinaryReader reader) {
        FirstValue = BinaryHelpers.hnt(reader);
        if (FirstValue == 0) {
            SecondValue = BinaryHelpers.hnt(reader);
        }

        // Sets the encoder's size: a FirstValue of 3 gives 5 (2*3-1), and a FirstValue of 0 uses
        // twice SecondValue, so 4 gives 8.
        valueEncoder.aifc(FirstValue != 0 ? 2 * FirstValue - 1 : 2 * SecondValue);
        valueEncoder.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer) {
        // Recomputes FirstValue from aife() by integer division, so 5 gives 3; SecondValue is
        // never written.
        FirstValue = (short)(valueEncoder.aife() / 2 + 1);

        BinaryHelpers.hnt(writer, FirstValue);
        valueEncoder.__n353767b239099863e13ca954(writer);
    }

    public ValuePairCodec() {
        valueEncoder = new ValueEncoder();
    }
}
