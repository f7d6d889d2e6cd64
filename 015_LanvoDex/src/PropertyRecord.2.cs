/*
 * Binary record pairing a PropertyKey with a long value; the constructor fills the key's id and
 * flags, and reading and writing handle the key, then the value.
 */
using System.IO;

internal class PropertyRecord : BinaryRecord
{
  private long value;
  private PropertyKey key = new PropertyKey();

  public PropertyRecord()
  {
  }

  public PropertyRecord(long value, int id, bool isBlip, bool isComplex)
  {
    this.value = value;
    this.key.Id(id);
    this.key.IsBlip(isBlip);
    this.key.IsComplex(isComplex);
  }

  public long Value() => this.value;

  public void Value(long value) => this.value = value;

  public PropertyKey Key() => this.key;

  public void Key(PropertyKey value) => this.key = value;

  protected override void Read(BinaryReader reader)
  {
    // The key must be deserialized first because Write emits it before the value.
    this.Key().Deserialize(reader);
    this.Value(BinaryHelper.ReadValue(reader));
  }

  protected override void Write(BinaryWriter writer)
  {
    this.Key().Serialize(writer);
    BinaryHelper.WriteValue(writer, this.Value());
  }
}
