/*
 * Collects child records of eight accepted types in insertion order. Serialize writes an id, a
 * count, each child's bytes and an empty Rect, then wraps them under code 39. IsSupportedChild
 * both checks and stores, so calling it twice with the same child adds the child twice.
 */
using System;
using System.Collections;
internal class ContainerRecord
{
  public ushort Id;
  public ArrayList Items;
  public ContainerRecord(ushort id)
  {
    this.Id = id;
    this.Items = new ArrayList();
  }
  /// <summary>
  /// Any other type returns false and leaves Items unchanged; this includes null, because an 'is'
  /// test on null is false.
  /// </summary>
  public bool IsSupportedChild(object child)
  {
    bool supported = false;
    if (child is EndTag)
    {
      supported = true;
    }
    else if (child is FrameRecord)
    {
      supported = true;
    }
    else if (child is IdRecord)
    {
      supported = true;
    }
    else if (child is RefRecord)
    {
      supported = true;
    }
    else if (child is FlagsRecord)
    {
      supported = true;
    }
    else if (child is StringRecord)
    {
      supported = true;
    }
    else if (child is BorderRecord)
    {
      supported = true;
    }
    else if (child is ListRecord)
    {
      supported = true;
    }
    if (supported)
    {
      this.Items.Add(child);
    }
    return supported;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16(this.Id);
    // The count is one more than the number of stored items, so three items write 4.
    writer.WriteUInt16((uint) (this.Items.Count + 1));
    IEnumerator enumerator = this.Items.GetEnumerator();
    while (enumerator.MoveNext())
    {
      object item = enumerator.Current;
      // These branches test the same types as IsSupportedChild. An item of another type placed in
      // Items directly is skipped and writes no bytes.
      if (item is EndTag)
      {
        writer.WriteBytes(((EndTag) item).Serialize());
      }
      else if (item is FrameRecord)
      {
        writer.WriteBytes(((FrameRecord) item).Serialize());
      }
      else if (item is IdRecord)
      {
        writer.WriteBytes(((IdRecord) item).Serialize());
      }
      else if (item is RefRecord)
      {
        writer.WriteBytes(((RefRecord) item).Serialize());
      }
      else if (item is FlagsRecord)
      {
        writer.WriteBytes(((FlagsRecord) item).Serialize());
      }
      else if (item is StringRecord)
      {
        writer.WriteBytes(((StringRecord) item).Serialize());
      }
      else if (item is BorderRecord)
      {
        writer.WriteBytes(((BorderRecord) item).Serialize());
      }
      else if (item is ListRecord)
      {
        writer.WriteBytes(((ListRecord) item).Serialize());
      }
    }
    // A fresh Rect is appended after the children even when Items is empty.
    Rect frame = new Rect();
    writer.WriteBytes(frame.Serialize());
    return BitWriter.EncodeVariableLength(39u, writer.Buffer);
  }
}
