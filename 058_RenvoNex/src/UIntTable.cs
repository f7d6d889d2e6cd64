/*
 * Keeps a uint array sized one slot larger than the count, together with a capacity value stored
 * as given.
 */
using System;

/// <summary> Growable table of unsigned integers.</summary>
internal class UIntTable
{
 private readonly ushort capacity;
 private ushort count;
 private uint[] table;

 public UIntTable(ushort pageMapOffset, ushort fillLevel)
 {
  capacity = pageMapOffset;
  count = fillLevel;
  // Allocates fillLevel + 1 slots, so fillLevel 3 gives 4 entries.
  table = new uint[fillLevel + 1];
 }

 [System.Runtime.CompilerServices.SpecialName]
 public uint[] Table()
 {
  return this.table;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ushort Capacity()
 {
  return capacity;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ushort Count()
 {
  return count;
 }

 /// <summary>
 /// An array returned earlier by Table() is not the table after Grow, because Grow replaces it with
 /// a larger copy.
 /// </summary>
 public void Grow()
 {
  count++;

  uint[] newArray = new uint[count + 1];
  table.CopyTo(newArray, 0);
  table = newArray;
 }
}
