/*
 * Wraps a BinaryInput and records the stream position at construction, so later seeks count from
 * that start. Its read methods pass straight through to the input. ReadTypedArray reads count
 * values whose width is chosen by a type code, and CreateSubReader hands this reader to
 * DataReader.Create.
 */
using System.Runtime.CompilerServices;

internal class PositionedReader
{
    private readonly long startPosition;
    private readonly BinaryInput input;
    public PositionedReader(BinaryInput source)
    {
        input = source;
        startPosition = source.BaseStream().Position;
    }
    [SpecialName]
    public System.IO.Stream BaseStream()
    {
        return input.BaseStream();
    }
    public byte[] ReadBytes(int count)
    {
        return input.ReadBytes(count);
    }
    public short ReadInt16()
    {
        return input.ReadInt16();
    }
    public ushort ReadUInt16()
    {
        return input.ReadUInt16();
    }
    public short ReadShort()
    {
        short result = input.ReadInt16();
        return result;
    }
    /// <summary>
    /// Type code 1 reads Int16, 2 reads UInt16, 3 reads Int32 and 4 reads UInt32. Any other code
    /// reads nothing and leaves every element zero. For example, type 2 with count 3 consumes six
    /// bytes.
    /// </summary>
    public int[] ReadTypedArray(short valueType, int count)
    {
        int[] array = new int[count];
        int num = 0;
        for (int i = 0; i < count; i++)
        {
            switch (valueType)
            {
                case 4:
                    // In the default unchecked context, UInt32 values above int.MaxValue wrap to
                    // negative ints.
                    array[num] = (int)input.ReadUInt32();
                    break;
                case 3:
                    array[num] = input.ReadInt32();
                    break;
                case 1:
                    array[num] = input.ReadInt16();
                    break;
                case 2:
                    array[num] = input.ReadUInt16();
                    break;
            }
            num++;
        }
        return array;
    }
    public DataReader CreateSubReader()
    {
        return DataReader.Create(this);
    }
    /// <summary>
    /// The offset counts from the position at construction. For example, if the reader was created
    /// at position 100, Seek(8) moves the stream to 108.
    /// </summary>
    public void Seek(int offset)
    {
        input.BaseStream().Position = startPosition + offset;
    }
}
