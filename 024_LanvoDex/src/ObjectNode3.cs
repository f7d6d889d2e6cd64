/// <summary>
/// Base for serialized object nodes that report their size and write themselves. Read builds a node
/// from a value already taken from a reader.
/// </summary>
internal abstract class ObjectNode3 {
    public abstract int Size { get; }
    public abstract int GetSize(int offset);
    public abstract void Write(ByteWriter writer);
    public static ObjectNode3 Read(ByteReader reader, int value) {
        if (IntegerObject2.CanHold(value)) {
            return new IntegerObject2(value);
        }
        // The value is pushed back so ObjectFactory.Create reads it again as the start of the
        // object it parses.
        reader.Unread(value);
        return ObjectFactory.Create(reader);
    }
    protected ObjectNode3() {
    }
}
