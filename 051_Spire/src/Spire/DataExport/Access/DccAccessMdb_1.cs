/*
 * Declares value types whose field order and packing fix a byte layout, plus two COM interfaces,
 * three event delegates, a static pair of lookup tables and the public AccessVersion enum. None of
 * the types has behaviour of its own. Layout is set by StructLayout: Pack = 1 or 2 puts fields on
 * odd or two-byte offsets and drops padding, while structs without the attribute use C# default
 * sequential layout. The only shared state is the two static dictionaries in CacheTables.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// A struct with no StructLayout attribute still lays its fields out in order. A struct made only
/// of ushort fields, like this and the other Short types, has no padding, so this one is 8 bytes.
/// </summary>
internal struct ShortRect {
	public ushort Left;
	public ushort Top;
	public ushort Right;
	public ushort Bottom;
}

internal struct ShortQuintet {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
	public ushort Fifth;
}

/// <summary>
/// Pack = 2 caps alignment at two bytes, so the two ints and three ushorts sit back to back in 14
/// bytes. Default packing would pad the tail to 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedTimedRecord {
	public int StartTicks;
	public int EndTicks;
	public ushort Kind;
	public ushort Flags;
	public ushort Reserved;
}

internal struct ShortPair {
	public ushort Major;
	public ushort Minor;
}

internal struct ShortWrapper {
	public ushort Value;
}

/// <summary>
/// With Pack = 2 the five doubles take offsets 0 to 39 and Mode sits at 40, giving 42 bytes instead
/// of the 48 that eight-byte alignment would produce.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct DoubleBlock {
	public double Minimum;
	public double Maximum;
	public double Scale;
	public double Offset;
	public double Weight;
	public ushort Mode;
}

internal struct ShortPairAlt {
	public ushort Low;
	public ushort High;
}

internal struct ShortTriple {
	public ushort Alpha;
	public ushort Beta;
	public ushort Gamma;
}

internal struct ShortQuad {
	public ushort Width;
	public ushort Height;
	public ushort Depth;
	public ushort Layer;
}

/// <summary>
/// Seven ushorts fill offsets 0 to 13, so Payload starts at 14 rather than 16. Checksum ends the
/// record at 20 bytes, where default packing gives 24.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedHeaderRecord {
	public ushort Signature;
	public ushort Revision;
	public ushort Section;
	public ushort Entry;
	public ushort Status;
	public ushort Priority;
	public ushort Category;
	public int Payload;
	public ushort Checksum;
}

[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedDescriptorRecord {
	public ushort Identifier;
	public ushort Version;
	public uint Length;
	public ushort Column;
	public ushort Row;
	public ushort Left;
	public ushort Top;
	public ushort Right;
	public ushort Bottom;
}

/// <summary>
/// Pack = 2 lets FirstSize start at offset 2 right after Kind, so the record is 2 + 4 × 4 = 18
/// bytes instead of 20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedSizeRecord {
	public ushort Kind;
	public uint FirstSize;
	public uint SecondSize;
	public uint ThirdSize;
	public uint FourthSize;
}

/// <summary>
/// Pack = 1 keeps the record at exactly the sum of its fields: three ushorts and two bytes, 8
/// bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedByteRecord {
	public ushort Code;
	public ushort Index;
	public ushort Count;
	public byte FlagA;
	public byte FlagB;
}

/// <summary>
/// Offsets traced: Id 0, Group 2, Parent 4, ByteA to ByteH 6 to 13, Extra 14, FlagA to FlagD 16 to
/// 19, Tail 20. The total is 22 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedRowRecord {
	public ushort Id;
	public ushort Group;
	public ushort Parent;
	public byte ByteA;
	public byte ByteB;
	public byte ByteC;
	public byte ByteD;
	public byte ByteE;
	public byte ByteF;
	public byte ByteG;
	public byte ByteH;
	public ushort Extra;
	public byte FlagA;
	public byte FlagB;
	public byte FlagC;
	public byte FlagD;
	public ushort Tail;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedOffsetRecord {
	public int Offset;
	public byte ByteA;
	public byte ByteB;
	public byte ByteC;
	public byte ByteD;
}

/// <summary>
/// InterfaceIsIUnknown places these methods in the native table right after the three IUnknown
/// slots, in declaration order. Moving a method therefore changes which native slot a call reaches.
/// </summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("0000000d-0000-0000-c000-000000000046")]
internal interface IComEnumerator {
	int Clone(out IComEnumerator enumerator);
	int Next([In] uint count, out ClassStorageInfo info, out uint fetched);
	int Fetch([In] uint count, out ClassStorageInfo info, out uint fetched);
	int Reset();
	int Skip([In] uint count);
}

internal struct ShortPairB {
	public ushort Start;
	public ushort Length;
}

internal struct ShortSextet {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
	public ushort Fifth;
	public ushort Sixth;
}

/// <summary>
/// Ticks lands at offset 4 and Span at 12, both already four-byte aligned, so Pack = 2 yields the
/// same 16 bytes as default layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedStampRecord {
	public ushort Year;
	public ushort Month;
	public uint Ticks;
	public ushort Day;
	public ushort Hour;
	public uint Span;
}

internal struct ShortSingle {
	public ushort Value;
}

internal struct ShortQuartet {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
}

/// <summary>
/// Pack = 2 lets the embedded LongPair start at offset 2 instead of 8. The record is 18 bytes
/// rather than 24.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedLinkRecord {
	public ushort Index;
	public LongPair Span;
}

internal struct ShortTrio {
	public ushort X;
	public ushort Y;
	public ushort Z;
}

/// <summary>
/// Bottom starts at offset 6 and Total at 14, giving 18 bytes. Default packing would move Bottom to
/// 8 and make the record 20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedBoundsRecord {
	public ushort Left;
	public ushort Top;
	public ushort Right;
	public int Bottom;
	public ushort Min;
	public ushort Max;
	public int Total;
}

internal struct ShortFlag {
	public ushort Value;
}

internal struct ShortMarker {
	public ushort Value;
}

internal struct ShortSeptet {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
	public ushort Fifth;
	public ushort Sixth;
	public ushort Seventh;
}

internal struct ShortTag {
	public ushort Value;
}

[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedCountRecord {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
	public int Total;
	public int Remainder;
}

/// <summary>
/// Offsets under Pack = 1: Ratio 6, Code 14, Offset 16, Size 20, FlagA 22, Left 23, Right 25, FlagB
/// to FlagG 27 to 32, Tail 33. The total is 35 bytes, and several fields sit on odd offsets.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedMixedRecord {
	public ushort Alpha;
	public ushort Beta;
	public ushort Gamma;
	public double Ratio;
	public ushort Code;
	public int Offset;
	public ushort Size;
	public byte FlagA;
	public ushort Left;
	public ushort Right;
	public byte FlagB;
	public byte FlagC;
	public byte FlagD;
	public byte FlagE;
	public byte FlagF;
	public byte FlagG;
	public ushort Tail;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedPairRecord {
	public ushort Id;
	public byte FlagA;
	public byte FlagB;
}

/// <summary>
/// Scale follows the three ushorts at offset 6, so the record is 14 bytes instead of 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedScaleRecord {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public double Scale;
}

internal struct ShortTriplet {
	public ushort First;
	public ushort Second;
	public ushort Third;
}

internal struct ShortBit {
	public ushort Value;
}

/// <summary>
/// Eight ushorts take 16 bytes, the doubles sit at 16 and 24, and Mode sits at 32. That gives 34
/// bytes, where eight-byte alignment would pad to 40.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedGeometryRecord {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
	public ushort Fifth;
	public ushort Sixth;
	public ushort Seventh;
	public ushort Eighth;
	public double MinValue;
	public double MaxValue;
	public ushort Mode;
}

internal struct ShortNonet {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
	public ushort Fifth;
	public ushort Sixth;
	public ushort Seventh;
	public ushort Eighth;
	public ushort Ninth;
}

internal struct ShortPairC {
	public ushort Low;
	public ushort High;
}

/// <summary>
/// The 16-byte LongPair is followed by two ushorts for 20 bytes. Default layout would round up to
/// 24.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedLocatorRecord {
	public LongPair Span;
	public ushort Index;
	public ushort Kind;
}

internal struct ShortQuad2 {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
}

internal struct ShortWrapper2 {
	public ushort Value;
}

internal struct ShortNonet2 {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
	public ushort Fifth;
	public ushort Sixth;
	public ushort Seventh;
	public ushort Eighth;
	public ushort Ninth;
}

internal struct ShortTag2 {
	public ushort Value;
}

internal struct ShortPairD {
	public ushort Low;
	public ushort High;
}

internal delegate void StatusChangedHandler(object sender, StatusChangedEventArgs e);

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedFlagRecord {
	public ushort Code;
	public byte FlagA;
	public byte FlagB;
}

/// <summary>
/// Four uints, two flag bytes and a ushort make exactly 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedQuadRecord {
	public uint First;
	public uint Second;
	public uint Third;
	public uint Fourth;
	public byte FlagA;
	public byte FlagB;
	public ushort Tail;
}

internal struct UIntPair {
	public uint Low;
	public uint High;
}

/// <summary>
/// Five ushorts and six bytes make exactly 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedCodeRecord {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
	public ushort Fifth;
	public byte FlagA;
	public byte FlagB;
	public byte FlagC;
	public byte FlagD;
	public byte FlagE;
	public byte FlagF;
}

[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedWideRecord {
	public uint First;
	public uint Second;
	public ushort Third;
	public ushort Fourth;
	public ushort Fifth;
	public ushort Sixth;
}

internal struct ShortTriplet2 {
	public ushort First;
	public ushort Second;
	public ushort Third;
}

internal struct ShortTag3 {
	public ushort Value;
}

internal struct ShortTriplet3 {
	public ushort First;
	public ushort Second;
	public ushort Third;
}

/// <summary>
/// Standalone this is 16 bytes with eight-byte alignment. Inside the Pack = 1 and Pack = 2 records
/// above, its alignment is lowered to the pack size.
/// </summary>
internal struct LongPair {
	public long First;
	public long Second;
}

/// <summary>
/// The string field is a reference, so this struct has no fixed byte image like the packed records.
/// Copying an entry copies the reference, not the text.
/// </summary>
internal struct TextEntry {
	internal int Code;
	internal int Index;
	internal string Text;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedTagRecord {
	public ushort Value;
	public byte Flag;
}

/// <summary>
/// Neither dictionary has an initializer here, so both stay null until assigned. Being static, they
/// are shared by all code in the process.
/// </summary>
internal class CacheTables {
	internal static Dictionary<string, int> PrimaryIndex;
	internal static Dictionary<string, int> SecondaryIndex;
}

/// <summary>
/// Total starts at offset 6 under Pack = 2, making the record 10 bytes instead of 12.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedValueRecord {
	public ushort First;
	public ushort Second;
	public ushort Third;
	public int Total;
}

[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedSpanRecord {
	public ushort First;
	public ushort Second;
	public uint Third;
	public uint Fourth;
	public uint Fifth;
	public uint Sixth;
}

internal struct ShortTag4 {
	public ushort Value;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedSlotRecord {
	public byte FlagA;
	public byte FlagB;
	public ushort First;
	public ushort Second;
	public ushort Third;
}

/// <summary>
/// The leading byte puts First at offset 1 and every later ushort on an odd offset. FlagB sits at
/// 15, for 16 bytes in all.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedFieldRecord {
	public byte FlagA;
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
	public ushort Fifth;
	public ushort Sixth;
	public ushort Seventh;
	public byte FlagB;
}

internal struct UIntQuad {
	public uint First;
	public uint Second;
	public uint Third;
	public uint Fourth;
}

internal struct ShortTag5 {
	public ushort Value;
}

/// <summary>
/// Pack = 4 caps the long's alignment at four, so Ticks and Code take 12 bytes with no tail
/// padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
internal struct PackedLongRecord {
	public long Ticks;
	public int Code;
}

[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedIdRecord {
	public uint Id;
	public ushort First;
	public ushort Second;
	public ushort Third;
	public ushort Fourth;
}

internal struct ShortTag6 {
	public ushort Value;
}

/// <summary>
/// The Guid is the IID of the COM IStorage interface, and the methods follow IStorage's native slot
/// order after IUnknown. That order must be kept for calls to reach the right entries.
/// </summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComConversionLoss]
[Guid("0000000b-0000-0000-c000-000000000046")]
internal interface IStreamStorage {
	int CreateStream([In] string name, [In] uint mode, [In] uint reserved1, [In] uint reserved2, out UCOMIStream stream);
	int OpenStream([In] string name, [In] IntPtr reserved1, [In] uint mode, [In] uint reserved2, out UCOMIStream stream);
	int CreateStorage([In] string name, [In] uint mode, [In] uint reserved1, [In] uint reserved2, out IStreamStorage storage);
	int OpenStorage([In] string name, [In] IStreamStorage priority, [In] uint mode, [In] ref HandleRecord exclude, [In] uint reserved, out IStreamStorage storage);
	int CopyTo([In] uint excludeCount, [In] ref Guid excludeIids, [In] ref HandleRecord exclude, [In] IStreamStorage destination);
	int MoveElementTo([In] string name, [In] IStreamStorage destination, [In] string newName, [In] uint flags);
	int Commit([In] uint flags);
	int Revert();
	int EnumElements([In] uint reserved1, [In] IntPtr reserved2, [In] uint reserved3, out IComEnumerator enumerator);
	int DestroyElement([In] string name);
	int RenameElement([In] string oldName, [In] string newName);
	int SetElementTimes([In] string name, [In] ref UIntPair2 created, [In] ref UIntPair2 accessed, [In] ref UIntPair2 modified);
	int SetClass([In] ref Guid classId);
	int SetStateBits([In] uint stateBits, [In] uint mask);
	int Stat(out ClassStorageInfo info, [In] uint flags);
}

/// <summary>
/// Under Pack = 1, Code sits at offset 2, the five uints fill 4 to 23 and the four ushorts fill 24
/// to 31, for 32 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedMetaRecord {
	public byte FlagA;
	public byte FlagB;
	public ushort Code;
	public uint First;
	public uint Second;
	public uint Third;
	public uint Fourth;
	public uint Fifth;
	public ushort Sixth;
	public ushort Seventh;
	public ushort Eighth;
	public ushort Ninth;
}

/// <summary>
/// The embedded ShortTrio fills offsets 4 to 9 and Total starts at 14, giving 18 bytes. Default
/// layout would pad Total to 16 and the size to 20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PackedNestedRecord {
	public ushort First;
	public ushort Second;
	public ShortTrio Inner;
	public ushort Third;
	public ushort Fourth;
	public uint Total;
}

/// <summary>
/// Id starts at offset 4, Span fills 8 to 23 and the three ushorts end the record at 30 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PackedDetailRecord {
	public byte FlagA;
	public byte FlagB;
	public byte FlagC;
	public byte FlagD;
	public uint Id;
	public LongPair Span;
	public ushort First;
	public ushort Second;
	public ushort Third;
}

namespace Spire.DataExport.Access {
	/// <summary>
	/// Values are implicit: Mdb is 0 and Accdb is 1, so default(AccessVersion) is Mdb. Inserting a
	/// member before Accdb would renumber it.
	/// </summary>
	public enum AccessVersion {
		Mdb,
		Accdb
	}

	public delegate void TableCreatedEventHandler(object sender, TableCreatedEventArgs e);

	public delegate void TableColumnCreatingEventHandler(object sender, TableColumnCreatingEventArgs e);
}
