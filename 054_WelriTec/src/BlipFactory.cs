/*
 * Wraps an int in a writer object that emits it as a single byte. The base constructor receives 1.
 */
using System.IO;

internal partial class BlipFactory : RecordFactory
{
    internal BlipFactory() : base(1)
    {
    }

    protected override object __n5feceb66ffc86f38d952786c(int value)
    {
        return new BlipFactory.BlipTypeMarker(value);
    }

    private partial class BlipTypeMarker : IRecordWriter
    {
        internal BlipTypeMarker(int value)
        {
            this.afel = value;
        }

        void IRecordWriter.__n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
        {
            // The cast keeps the low eight bits, so 300 is written as 44.
            writer.Write((byte) this.afel);
        }
    }
}
