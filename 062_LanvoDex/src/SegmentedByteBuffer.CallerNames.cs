// The byte at an index of the current segment under the names the charstring byte readers call it by (015 WordDoc_.cs
// ReadAt, 015 IndulgeInNostalgianfooline.cs Type1Operand GetByte): the class's indexer.
internal partial class SegmentedByteBuffer
{
    public byte ReadAt(int index)
    {
        return this[index];
    }

    public byte GetByte(int index)
    {
        return this[index];
    }
}
