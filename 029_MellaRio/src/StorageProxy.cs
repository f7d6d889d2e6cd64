/*
 * Provides a COM-visible object that keeps StreamBinding entries in an EntryEnumerator. The set
 * method copies the given format and medium, takes its own reference on the medium's first pointer
 * and stores the pair. The get method hands back the first stored pair, and enumeration returns
 * the list object itself, so callers share its cursor. The other methods return fixed nonzero
 * codes.
 */
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Native;

[ClassInterface(ClassInterfaceType.None)]
[Guid("0000010e-0000-0000-C000-000000000046")]
[CLSCompliant(false)]
[ComVisible(true)]
internal class StorageProxy : IRootStorage
{
  private EntryEnumerator bindings = new EntryEnumerator();

  public uint GetBinding(
    ref ClipboardData2 format,
    ref ComStreamRef medium)
  {
    if (this.bindings.Count > 0)
    {
      StreamBinding binding = (StreamBinding) this.bindings[0];
      format = binding.StorageRef();
      medium = binding.StreamRef();
      return 0;
    }
    return 2147745892;
  }

  public uint GetBindingHere(
    ref ClipboardData2 format,
    ref ComStreamRef medium)
  {
    return 2147483649;
  }

  public uint __n5feceb66ffc86f38d952786c(ref ClipboardData2 format) => 2147483649;

  public uint __n5feceb66ffc86f38d952786c(ref ClipboardData2 format, ref ClipboardData2 result) => 2147483649;

  public uint __n5feceb66ffc86f38d952786c(
    ref ClipboardData2 format,
    ref ComStreamRef medium,
    int release)
  {
    ClipboardData2 storedFormat = format;
    ComStreamRef storedMedium = medium;
    // The stored copy adds its own reference to zsy and clears zsz, keeping no second pointer; a
    // positive release then drops the caller's references on both pointers.
    if (IntPtr.Zero != storedMedium.zsy)
      Marshal.AddRef(storedMedium.zsy);
    storedMedium.zsz = IntPtr.Zero;
    if (release > 0)
    {
      if (IntPtr.Zero != medium.zsy)
        Marshal.Release(medium.zsy);
      if (IntPtr.Zero != medium.zsz)
        Marshal.Release(medium.zsz);
    }
    this.bindings.Add((object) new StreamBinding(DATADIR.DATADIR_SET, storedMedium, storedFormat));
    return 0;
  }

  public uint __n5feceb66ffc86f38d952786c(
    uint direction,
    ref IEntryCollection enumerator)
  {
    enumerator = (IEntryCollection) this.bindings;
    return 0;
  }

  public uint __n5feceb66ffc86f38d952786c(
    ref ClipboardData2 format,
    uint flags,
    IntPtr sink,
    ref uint connection)
  {
    return 2147745795;
  }

  public uint __n5feceb66ffc86f38d952786c(uint connection) => 2147745795;

  public uint __n5feceb66ffc86f38d952786c(ref IntPtr enumerator) => 2147745795;
}
