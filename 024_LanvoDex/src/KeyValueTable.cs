/*
 * A keyed table whose keys are long values and whose values are EntryRecord objects, each value
 * kept in a fixed-width slot whose width is fer(). Reading a value always moves the stream to the
 * slot's end, and writing one pads with zero bytes up to that width. Both constructors call
 * fes(26L). FindValue looks a key up by position, so the keys and values lists must stay parallel.
 */
using System.Collections;
using System.IO;

internal partial class KeyValueTable : KeyedBase
{
  public KeyValueTable(long value)
    : base(value)
  {
    this.fes(26L);
  }

  public KeyValueTable()
  {
    this.fes(26L);
  }

  internal ArrayList get_Keys()
  {
    return this.keys;
  }

  internal ArrayList get_Values()
  {
    return this.values;
  }

  protected override object ReadKey(BinaryReader reader)
  {
    return (object) StreamHelper.fgf(reader);
  }

  protected override object ReadValue(BinaryReader reader)
  {
    long position = reader.BaseStream.Position;
    EntryRecord entry = new EntryRecord();
    entry.__n19581e27de7ced00ff1ce50b(reader);
    // The stream is moved to start plus fer() whatever the entry consumed: with a start of 40 and
    // fer() of 26, the next read begins at 66.
    reader.BaseStream.Position = position + this.fer();
    return (object) entry;
  }

  protected override void WriteKey(BinaryWriter writer, object key)
  {
    // The key must be a boxed long; any other type makes the unboxing cast throw
    // InvalidCastException.
    StreamHelper.fge(writer, (long) key);
  }

  protected override void WriteValue(BinaryWriter writer, object value)
  {
    long start = writer.BaseStream.Position;
    EntryRecord entry = (EntryRecord) value;
    entry.__n19581e27de7ced00ff1ce50b(writer);
    long written = writer.BaseStream.Position - start;
    // Fills the slot with zero bytes, so 20 bytes written with fer() at 26 adds 6. Nothing is
    // added when written already reaches fer().
    if (written < this.fer())
      writer.Write(new byte[this.fer() - written]);
  }

  /// <summary>
  /// A linear scan that returns the value at the first matching key, so a duplicate key only ever
  /// yields its first entry. Returns null when no key matches or when that value is not an
  /// EntryRecord.
  /// </summary>
  internal EntryRecord FindValue(long key)
  {
    int found = -1;
    for (int index = 0; index < this.keys.Count; index++)
    {
      if ((long) this.keys[index] == key)
      {
        found = index;
        break;
      }
    }
    if (found == -1)
      return (EntryRecord) null;
    return this.get_Values()[found] as EntryRecord;
  }
}
