/*
 * Converts MAPI properties between an in-memory, tag-sorted list and their stored node form. The
 * two reading constructors walk the records of a property context's root heap and resolve each
 * value inline, from the heap or from a subnode tree. Multi-value blobs are split into lists as
 * they are read. The bag constructor works the other way: it reserves a heap item for the record
 * table, then stores each value inline, as a heap item, or as new blocks plus a subnode entry in
 * the container's store, and finally writes the table into the reserved item. GetHeapBlock and
 * Table expose the built heap and the subnode entries.
 */
using RenvoNex.Implementation.Parsing.Outlook.Pst.Collections;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Blocks;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Pages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal class NodeWriter
{
/// <summary>
/// Property types whose data is an offset-table blob; SplitValues parses it and ReadMultiValue
/// replaces it with a length table.
/// </summary>
private const int MultiValueString8 = 0x101E;
private const int MultiValueUnicode = 0x101F;
private const int MultiValueBinary = 0x1102;
private const int ObjectType = 13;

private readonly PropertyContext context;
private readonly NdbRoots roots;
private readonly HeapOnNode heap;
/// <summary>
/// Keyed by tag and ordered by UpperWordComparer; SortedList.Add throws on a key the comparer
/// reports as equal, so the bag constructor checks ContainsKey first.
/// </summary>
private readonly System.Collections.Generic.SortedList<System.Int64, MapiProperty> properties = new System.Collections.Generic.SortedList<System.Int64, MapiProperty>(UpperWordComparer.GetInstance());
private readonly BlockTable blockTable = new BlockTable();

internal NdbRoots Roots
{
get
{
return roots;
}
}

internal System.Collections.Generic.IList<MapiProperty> Properties
{
// Returns the list's live Values view in comparer order, not a copy.
get
{
return properties.Values;
}
}

internal BlockTable Table
{
get
{
return blockTable;
}
}

public NodeWriter(PropertyContext context, BlockStore store)
{
// Leaves roots null, so ReadValue takes the subnode tree from the heap's own node record.
this.context = context;
ReadProperties(store);
}

public NodeWriter(PropertyBag2 bag, PstContainer container)
{
properties = new System.Collections.Generic.SortedList<System.Int64, MapiProperty>(UpperWordComparer.GetInstance());
blockTable = new BlockTable();
heap = new HeapOnNode(ClientSignature.TypePC, container.Store);
// Reserves the first heap item, 8 bytes per bag entry, so the record table comes before the value
// items; its content is overwritten at the end.
heap.AppendHeapItem(new byte[8 * bag.Count]);
foreach (MapiProperty property in bag.Properties)
{
// Keeps the first property for each tag and drops later duplicates.
if (!properties.ContainsKey(property.Tag))
{
properties.Add(property.Tag, property);
}
}

using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
{
System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
foreach (MapiProperty property in properties.Values)
{
// Properties without data get no record.
if (property.Data == null)
{
continue;
}

// Each record is 8 bytes: a 16-bit id, a 16-bit type, then a 32-bit inline value or reference.
writer.Write((ushort)property.Id);
writer.Write((ushort)property.Type);
switch (ClassifyValue(property.Type, property.Data.Length))
{
case HnidValueType.DataValue:
// Inline values take the first 4 bytes of Data; shorter data makes BitConverter throw.
writer.Write(System.BitConverter.ToUInt32(property.Data, 0));
break;
case HnidValueType.Hid:
case HnidValueType.HidVariable:
// Empty data gets reference 0 instead of an empty heap item.
if (property.Data.Length != 0)
{
NodeId heapId = heap.AppendHeapItem(property.Data);
writer.Write(heapId.Value);
}
else
{
writer.Write(0);
}

break;
case HnidValueType.NidSubnode:
{
EmbeddedStorage storage = null;
NidType nodeType;
// An object that is an EmbeddedStorage flagged as a message becomes a normal-message node, and any
// other object becomes an associated-message node. Large non-object values become LTP subnodes.
if (property.Type == ObjectType)
{
storage = property as EmbeddedStorage;
nodeType = storage != null && storage.IsMessage ? NidType.NID_TYPE_NORMAL_MESSAGE : NidType.NID_TYPE_ASSOC_MESSAGE;
}
else
{
nodeType = NidType.NID_TYPE_LTP;
}

if (nodeType == NidType.NID_TYPE_NORMAL_MESSAGE)
{
// The embedded message is written whole through the container, and its roots become a subnode
// entry. The heap item packs the data length in the high 32 bits and the node index in the low 32;
// e.g. length 100 and index 0x21 give 0x0000006400000021.
OutlookMessage message = OutlookMessage.Load(storage);
NdbRoots messageRoots = container.AddMessage(message);
blockTable.AddBlock(messageRoots);
NodeId messageId = heap.AppendHeapItem(System.BitConverter.GetBytes((ulong)property.Data.Length << 32 | messageRoots.Index.Value));
writer.Write(messageId.Value);
break;
}

BlockReference reference;
// Data size picks the writer: one data block with its own descriptor, a BlockWriter tree for the
// largest values, or a DataTree in between. The ushort cast is safe because this branch caps the
// length at 8176.
if (property.Data.Length <= 8176)
{
reference = container.Store.WriteBlock((byte[])property.Data.Clone(), true);
container.Store.AddDescriptor(new BlockDescriptor(reference, (ushort)property.Data.Length, (ushort)2));
}
else if (property.Data.Length > 8347696)
{
reference = BlockWriter.CreateFromBytes(property.Data, container.Store);
}
else
{
reference = DataTree.Create(property.Data, container.Store);
}

// Allocates a fresh node id and records a subnode entry that links it to the written block under
// the container's parent node.
NodeId2 nodeId = container.Store.AllocateNodeId(nodeType);
container.Store.IncrementNodeCounter(nodeType);
blockTable.AddBlock(new NdbRoots(nodeId.Value, reference.BlockId.GetRawValue(), 0UL, container.ParentNodeId));
// Object values point to a heap item that packs the length and node id, as in the message case;
// other values store the node id directly in the record.
if (property.Type == ObjectType)
{
NodeId valueId = heap.AppendHeapItem(System.BitConverter.GetBytes((ulong)property.Data.Length << 32 | nodeId.Value));
writer.Write(valueId.Value);
}
else
{
writer.Write(nodeId.Value);
}

break;
}
}
}

writer.Flush();
// Writes the finished table over the item reserved at the start. The table is shorter than the
// reserved size when entries were skipped for missing data or duplicate tags.
heap.TryReplaceItem(new NodeId(64U), stream.ToArray());
}
}

public NodeWriter(PropertyContext context, NdbRoots roots, BlockStore store)
{
// With roots given, ReadValue searches subnodes under roots.NodeTree rather than the heap node's
// own subnode block.
this.roots = roots;
this.context = context;
ReadProperties(store);
}

/// <summary>
/// Resolves one record's 32-bit value. Fixed types 2-4, 10 and 11 hold the value itself; every
/// other type is a heap id when its node id type is HID, and otherwise a subnode reference.
/// </summary>
public byte[] ReadValue(ushort type, uint value, BlockStore store)
{
HnidValueType valueType;
switch (type)
{
case 2:
case 3:
case 4:
case 10:
case 11:
valueType = HnidValueType.DataValue;
break;
case 5:
case 6:
case 7:
case 20:
case 64:
case 72:
// Eight-byte fixed types that are not heap ids become BlockOrSubnode, which the second switch does
// not handle, so they return null.
valueType = new NodeId2(value).Type == NidType.NID_TYPE_HID ? HnidValueType.Hid : HnidValueType.BlockOrSubnode;
break;
default:
valueType = new NodeId2(value).Type == NidType.NID_TYPE_HID ? HnidValueType.HidVariable : HnidValueType.NidSubnode;
break;
}

switch (valueType)
{
case HnidValueType.DataValue:
// Returns 8 bytes holding the unsigned value widened, so the upper 4 bytes are zero; e.g. 7 gives
// 07 00 00 00 00 00 00 00.
return System.BitConverter.GetBytes((System.Int64)value);
case HnidValueType.Hid:
case HnidValueType.HidVariable:
return context.Heap.ReadItem(new NodeId(value));
case HnidValueType.NidSubnode:
NodeId2 subnodeId = new HeapReference(value).SubnodeId;
NodeRecord node = store.FindNode(context.Heap.NodeId);
BlockId treeId = roots != null ? roots.NodeTree : node.SubnodeBlockId;
return ReadSubnode(treeId, subnodeId, store);
}

return null;
}

public BlockReference GetHeapBlock()
{
return heap.ReadBlockData();
}

public MapiProperty GetProperty(System.Int64 tag)
{
if (!properties.ContainsKey(tag))
{
return null;
}

return properties[tag];
}

/// <summary>
/// Fixed-size values up to 4 bytes are stored inline, and 8-byte fixed values go to the heap.
/// Variable values of 1000 bytes or less go to the heap, and larger ones go to a subnode.
/// Object values always go to a subnode.
/// </summary>
private static HnidValueType ClassifyValue(int type, int length)
{
switch (type)
{
case 2:
case 3:
case 4:
case 10:
case 11:
return HnidValueType.DataValue;
case 5:
case 6:
case 7:
case 20:
case 64:
case 72:
return HnidValueType.Hid;
}

if (type == ObjectType)
{
return HnidValueType.NidSubnode;
}

// Length is only consulted for variable types; e.g. a 1000-byte string stays in the heap, while a
// 1001-byte one becomes a subnode.
if (length <= 1000)
{
return HnidValueType.HidVariable;
}

return HnidValueType.NidSubnode;
}

/// <summary>
/// Searches a subnode tree depth-first. SL leaves are scanned for a matching entry, and SI blocks
/// recurse into each child until one returns data. Returns null when nothing matches, or when the
/// matching entry's data block is of another type.
/// </summary>
private byte[] ReadSubnode(BlockId treeId, NodeId2 nodeId, BlockStore store)
{
BlockDescriptor descriptor = store.FindBlock(treeId);
Block2 block = store.ReadBlock(descriptor);
if (block.Type == BlockType.SlBlock)
{
BlockTable table = block as BlockTable;
foreach (NdbRoots entry in table.Blocks)
{
if (entry.Index.Value != nodeId.Value)
{
continue;
}

BlockDescriptor dataDescriptor = store.FindBlock(entry.BlockTree);
Block2 dataBlock = store.ReadBlock(dataDescriptor);
switch (dataBlock.Type)
{
case BlockType.DataBlock:
return ((DataBlock2)dataBlock).Data;
case BlockType.XBlock:
case BlockType.XxBlock:
return ReadBlockData(dataBlock, store);
}
}

return null;
}

if (block.Type == BlockType.SiBlock)
{
IndexBlock index = block as IndexBlock;
foreach (BlockRecord record in index.Entries)
{
byte[] data = ReadSubnode(record.BlockId, nodeId, store);
if (data != null)
{
return data;
}
}
}

return null;
}

/// <summary>
/// Rebuilds a value split across blocks by joining the child data in list order. XX blocks recurse
/// into their children, and any other block type yields null.
/// </summary>
private byte[] ReadBlockData(Block2 block, BlockStore store)
{
byte[] chunk = null;
byte[] result = null;
if (block.Type == BlockType.XBlock)
{
DataTree tree = block as DataTree;
foreach (BlockId id in tree.BlockIds)
{
BlockDescriptor descriptor = store.FindBlock(id);
Block2 child = store.ReadBlock(descriptor);
if (child.Type == BlockType.DataBlock)
{
chunk = ((DataBlock2)child).Data;
}

result = result == null ? chunk : ByteArrayHelper.Concat(result, chunk);
}

return result;
}

if (block.Type == BlockType.XxBlock)
{
BlockWriter writer = block as BlockWriter;
foreach (BlockId id in writer.Children)
{
BlockDescriptor descriptor = store.FindBlock(id);
Block2 child = store.ReadBlock(descriptor);
chunk = ReadBlockData(child, store);
result = result == null ? chunk : ByteArrayHelper.Concat(result, chunk);
}

return result;
}

return null;
}

private void ReadProperties(BlockStore store)
{
foreach (PropertyRecord record in context.GetRecords(context.Header.RootHeapId))
{
ushort id = System.Convert.ToUInt16(record.PropertyId);
// Each record value holds a 2-byte type at offset 0 and the 4-byte value or reference at offset 2.
ushort type = System.BitConverter.ToUInt16((byte[])record.Value, 0);
uint value = System.BitConverter.ToUInt32((byte[])record.Value, 2);
long tag = ByteArrayHelper.MakeTag(id, type);
byte[] data = ReadValue(type, value, store);
if (data != null)
{
properties.Add(tag, type == MultiValueBinary || type == MultiValueUnicode || type == MultiValueString8 ? ReadMultiValue(tag, data) : new MapiProperty(tag, data));
continue;
}

// Unresolved values are dropped, except the EmptyValueTag property, which is kept with empty data.
if (tag != ConstantHolder.EmptyValueTag)
{
continue;
}

properties.Add(tag, new MapiProperty(tag, new byte[0]));
}
}

private MapiProperty ReadMultiValue(long tag, byte[] data)
{
// The property type is the low 16 bits of the tag.
int type = (int)(tag & 65535L);
System.Collections.IList values = SplitValues(data, type);
MapiProperty property = new MapiProperty(tag, values);
// The parsed list becomes the value, and the data is replaced by a length table. Binary gets
// 8-byte entries (the length, then 4 zero bytes) and strings get 4-byte lengths. Unicode counts
// UTF-16 bytes without a terminator, while String8 counts ASCII bytes plus one, so "ab" gives 4
// and 3.
byte[] sizes = null;
if (type == MultiValueBinary)
{
foreach (byte[] item in values)
{
byte[] entry = new byte[8];
System.Buffer.BlockCopy(System.BitConverter.GetBytes(item.Length), 0, entry, 0, 4);
sizes = ByteArrayHelper.Concat(sizes, entry);
}
}
else if (type == MultiValueUnicode || type == MultiValueString8)
{
foreach (string value in values)
{
byte[] bytes = type == MultiValueUnicode ? System.Text.Encoding.Unicode.GetBytes(value) : System.Text.Encoding.ASCII.GetBytes(value + "\0");
sizes = ByteArrayHelper.Concat(sizes, System.BitConverter.GetBytes(bytes.Length));
}
}

property.SetData(sizes);
return property;
}

private System.Collections.IList SplitValues(byte[] data, int type)
{
// The layout is a 32-bit count, that many 32-bit offsets, then the items. Each item runs to the
// next offset, and the last runs to the end of the data; e.g. 20 bytes with count 2 and offsets
// 12, 16 yield bytes 12-15 and 16-19.
System.Collections.IList values = null;
if (type == MultiValueString8 || type == MultiValueUnicode)
{
values = new System.Collections.Generic.List<string>();
}
else if (type == MultiValueBinary)
{
values = new System.Collections.Generic.List<byte[]>();
}

if (data.Length < 4)
{
throw new System.IO.InvalidDataException("Multi-value property data is too short.");
}

uint count = System.BitConverter.ToUInt32(data, 0);
// Rejects a count whose offset table would not fit after the count field, before the array is
// allocated.
if (count > (uint)(data.Length - 4) / 4)
{
throw new System.IO.InvalidDataException("Multi-value property count exceeds the data length.");
}

uint[] offsets = new uint[count];
for (int i = 0; i < count; i++)
{
offsets[i] = System.BitConverter.ToUInt32(data, 4 + 4 * i);
if (offsets[i] > (uint)data.Length)
{
throw new System.IO.InvalidDataException("Multi-value property offset is out of range.");
}
}

for (int i = 0; i < count; i++)
{
int end = i == count - 1U ? data.Length : (int)offsets[i + 1];
// Offsets must not decrease; equal neighbouring offsets give an empty item.
if ((uint)end < offsets[i])
{
throw new System.IO.InvalidDataException("Multi-value property offsets are out of order.");
}

uint length = (uint)end - offsets[i];
byte[] item = new byte[length];
System.Buffer.BlockCopy(data, (int)offsets[i], item, 0, (int)length);
switch (type)
{
case MultiValueString8:
values.Add(System.Text.Encoding.ASCII.GetString(item));
break;
case MultiValueUnicode:
values.Add(System.Text.Encoding.Unicode.GetString(item));
break;
case MultiValueBinary:
values.Add(item);
break;
}
}

return values;
}
}
