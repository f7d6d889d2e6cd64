/*
 * Walks an ArrayList of StreamBinding items with one shared cursor that starts before the first
 * item, handing out each binding's storage reference through ref parameters and returning zero on
 * success or a nonzero code once the cursor passes the end; reset and skip move the same cursor.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[ComVisible(true)]
internal class EntryEnumerator : ArrayList, IEntryCollection
{
  private int position = -1;

  public uint __n5feceb66ffc86f38d952786c(ref IEntryCollection clone) => 2147483649;

  public uint __n5feceb66ffc86f38d952786c(
    uint requested,
    ref ClipboardData2 item,
    ref uint fetched)
  {
    // Requests above one are clamped to one, so asking for 5 items still advances the cursor by a
    // single item.
    uint step = requested > 1U ? 1U : requested;
    int count = (int) step;
    position += count;
    if (position < this.Count)
    {
      item = ((StreamBinding) this[position]).StorageRef();
      fetched = (uint) count;
      return 0;
    }
    return 2147500037;
  }

  public uint __n5feceb66ffc86f38d952786c()
  {
    position = -1;
    return 0;
  }

  public uint __n5feceb66ffc86f38d952786c(uint count)
  {
    if ((long) this.position + (long) count <= (long) this.Count)
    {
      this.position += (int) count;
      return 0;
    }
    return 2147500037;
  }
}
