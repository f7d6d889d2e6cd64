/*
 * Holds one entry of kind, name, value and description, and reads or writes it as a
 * length-prefixed binary record. The size field counts the kind and the three encoded strings but
 * not itself.
 */
using System.IO;
using WelriTec.Collections;

internal class ProfileEntry
{
  internal int Kind;
  internal string Name;
  internal string Value;
  internal string Description;

  internal ProfileEntry(int kind, string name, string value)
  {
    // Description stays empty with this constructor; null name or value arguments replace the
    // empty defaults.
    this.Name = "";
    this.Value = "";
    this.Description = "";
    this.Kind = kind;
    this.Name = name;
    this.Value = value;
  }

  internal ProfileEntry(BinaryReader reader)
  {
    this.Name = "";
    this.Value = "";
    this.Description = "";
    // The size prefix is read and discarded.
    reader.ReadInt32();
    // Only the low 16 bits are kept, so a stored 0x00010005 reads as 5.
    this.Kind = reader.ReadInt32() & ushort.MaxValue;
    this.Name = StringIO.Read(reader);
    this.Value = StringIO.Read(reader);
    this.Description = StringIO.Read(reader);
  }

  internal void Write(BinaryWriter writer)
  {
    // The 4 is the Kind int; the size field itself is not counted.
    int size = 4 + StringIO.GetSize(this.Name) + StringIO.GetSize(this.Value) + StringIO.GetSize(this.Description);
    writer.Write(size);
    writer.Write(this.Kind);
    StringIO.Write(writer, this.Name);
    StringIO.Write(writer, this.Value);
    StringIO.Write(writer, this.Description);
  }

  public override string ToString()
  {
    return string.Format(ColumnCollection.b("", 16), (object) this.Kind, (object) this.Name, (object) this.Value, (object) this.Description);
  }
}
