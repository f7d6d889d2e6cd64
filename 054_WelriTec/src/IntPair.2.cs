/// <summary>
/// Holds two integers and stores them as two consecutive Int32 values, first then second, so the
/// reader constructor and Write must keep matching order. ToString passes both values as arguments
/// to string.Format.
/// </summary>
internal class IntPair {

    internal int first;

    internal int second;

    internal IntPair(int first, int second) {

        this.first = first;

        this.second = second;
    }

    public override string ToString() {

        int formatIndex = 5;

        return string.Format(WelriTec.Collections.ColumnCollection.b(
            "", formatIndex), this.first, this.second);
    }

    internal IntPair(System.IO.BinaryReader reader) {

        this.first = reader.ReadInt32();

        this.second = reader.ReadInt32();
    }

    internal void Write(
        System.IO.BinaryWriter writer) {

        writer.Write(this.first);

        writer.Write(this.second);
    }
}
