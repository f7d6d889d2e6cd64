/*
 * Holds one index entry made of a header node id, a previous and a next block reference, and a
 * trailer node id. It is built either by parsing a raw header or from given values. The raw layout
 * depends on the mode: Unicode reads a 4-byte id at 0, two 8-byte references at 8 and 16, and an
 * id at 24. Any other mode reads four 4-byte fields at 0, 4, 8 and 12. Identifier returns the
 * header id's packed form.
 */
using System;

/// <summary> Index entry linking a node to its block references.</summary>
internal class EntryRecord2 : EntryBase3
{
 private readonly NodeId trailerId;
 private NodeId headerId;
 private BlockReference prevBlock;
 private BlockReference nextBlock;
 /// <summary>
 /// No constructor sets this, so it stays 0 until Timestamp(value) is called.
 /// </summary>
 private ulong timestamp;

 public EntryRecord2(byte[] header, EncryptionMode pstType)
 {
  if (pstType == EncryptionMode.Unicode)
  {
   headerId = new NodeId(BitConverter.ToUInt32(header, 0));
   // Bytes 4 to 7 of the header are not read in this layout.
   prevBlock = new BlockReference(BitConverter.ToUInt64(header, 8), pstType);
   nextBlock = new BlockReference(BitConverter.ToUInt64(header, 16), pstType);
   trailerId = new NodeId(BitConverter.ToUInt32(header, 24));
  }
  else
  {
   headerId = new NodeId(BitConverter.ToUInt32(header, 0));
   prevBlock = new BlockReference(BitConverter.ToUInt32(header, 4), pstType);
   nextBlock = new BlockReference(BitConverter.ToUInt32(header, 8), pstType);
   trailerId = new NodeId(BitConverter.ToUInt32(header, 12));
  }
 }

 public EntryRecord2(NodeId nid, BlockReference bid, ulong offsetIndex, NodeId index, EncryptionMode pstType)
 {
  headerId = nid;
  prevBlock = bid;
  // Unlike the uint/ulong overload, a zero offsetIndex is not special-cased here.
  nextBlock = new BlockReference(offsetIndex, pstType);
  trailerId = index;
 }

 public EntryRecord2(uint nid, ulong bid, ulong offsetIndex, uint index, EncryptionMode pstType)
 {
  headerId = new NodeId(nid);
  // A zero bid gives a default-constructed reference rather than one built from 0 with the mode.
  prevBlock = bid == 0 ? new BlockReference() : new BlockReference(bid, pstType);
  nextBlock = offsetIndex == 0 ? new BlockReference() : new BlockReference(offsetIndex, pstType);
  trailerId = new NodeId(index);
 }

 [System.Runtime.CompilerServices.SpecialName]
 public NodeId Trailer()
 {
  return trailerId;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public BlockReference Next()
 {
  return nextBlock;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Next(BlockReference value)
 {
  nextBlock = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public BlockReference Prev()
 {
  return prevBlock;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Prev(BlockReference value)
 {
  prevBlock = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public NodeId Header()
 {
  return headerId;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public RecordKind __n5feceb66ffc86f38d952786c()
 {
  return RecordKind.Node;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ulong Identifier()
 {
  return Header().Packed();
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Header(ulong value)
 {
  // The uint cast keeps only the low 32 bits, so 0x100000005 becomes node id 5.
  headerId = new NodeId((uint)value);
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ulong Timestamp()
 {
  return this.timestamp;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Timestamp(ulong value)
 {
  this.timestamp = value;
 }
}
