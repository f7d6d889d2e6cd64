/*
 * Holds one byte and presents it as a leaf node: no children and one named attribute whose text is
 * the byte passed through a fixed format string.
 */
using LanvoDex.Actions;

internal class ByteValueAttribute : PropertyBase, AttributeValue
{
  private byte value;

  public byte GetByteValue()
  {
    return this.value;
  }

  public void SetByteValue(byte A_1)
  {
    this.value = A_1;
  }

  internal ByteValueAttribute()
  {
  }

  internal ByteValueAttribute(byte data)
  {
    this.value = data;
  }

  public string __n5feceb66ffc86f38d952786c()
  {
    return string.Format(PdfNamedAction.b("r\u0000>h_e", 11), (object) this.value);
  }

  public ChildNode[] GetChildren()
  {
    return new ChildNode[0];
  }

  public NamedActionItem[] GetAttributes()
  {
    // The attribute's text comes from the formatting method above, so changing that format changes
    // the value emitted here.
    return new NamedActionItem[1]
    {
      new NamedActionItem(PdfNamedAction.b("_\u001A?r\\", 7), this.__n5feceb66ffc86f38d952786c())
    };
  }
}
