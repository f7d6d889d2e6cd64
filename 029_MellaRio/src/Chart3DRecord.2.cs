/*
 * Holds a chart's 3-D view settings as a fixed 14-byte structure. The first six entries are 16-bit
 * values: rotation, signed elevation, perspective, gap depth, gap width and height percent. A
 * 16-bit option word follows, and its bits 0, 1, 2, 4 and 5 mirror five boolean fields.
 * ParseStructure fills the fields from a DataProvider in that order, and InfillInternalData writes
 * them back in the same order and sets m_iLength from GetStoreSize. The Rotation and Elevation
 * setters range-check their input and clear the matching IsDefault flag. AreEqual compares the six
 * numeric fields and four of the flags one by one.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record defines the 3-D view of the chart when it's "on".
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Chart3D)]
internal class Chart3DRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants
	/// <summary>
	/// Send to storage size of structure 
	/// </summary>
	private const Int32 StoreSize = 14;
	#endregion

	#region Fields
	/// <summary>
	/// The offsets and sizes in these FieldLayout attributes match the read and write order in
	/// ParseStructure and InfillInternalData. The initializers are the values a new record keeps
	/// until it is parsed or set.
	/// </summary>
	[FieldLayout(0, 2)]
	private UInt16 rotation = 20;

	/// <summary>
	/// This is the only signed field, and the only one whose FieldLayout carries a third true
	/// argument. It is read with ReadInt16 and written with WriteInt16.
	/// </summary>
	[FieldLayout(2, 2, true)]
	private Int16 elevation = 15;

	[FieldLayout(4, 2)]
	private UInt16 perspective = 30;

	[FieldLayout(6, 2)]
	private UInt16 gapDepth = 100;

	[FieldLayout(8, 2)]
	private UInt16 gapWidth = 100;

	[FieldLayout(10, 2)]
	private UInt16 heightPercent = 150;

	[FieldLayout(12, 2)]
	private UInt16 optionFlags;

	/// <summary>
	/// The flag fields share offset 12 with optionFlags, and the second argument is the bit index
	/// inside that word. No field here uses bit 3.
	/// </summary>
	[FieldLayout(12, 0, TFieldType.Bit)]
	private bool isAutoScale;

	[FieldLayout(12, 1, TFieldType.Bit)]
	private bool isRightAngled;

	[FieldLayout(12, 2, TFieldType.Bit)]
	private bool isClustered = true;

	[FieldLayout(12, 4, TFieldType.Bit)]
	private bool proportionsFlag = true;

	[FieldLayout(12, 5, TFieldType.Bit)]
	private bool hasShading;

	/// <summary>
	/// These two flags are not part of the stored bytes. They start true and become false once
	/// Rotation or Elevation is assigned, or they can be set directly through their properties;
	/// parsing and writing leave them alone.
	/// </summary>
	private bool isDefaultElevation = true;

	private bool isDefaultRotation = true;
	#endregion

	#region Rotation
	/// <summary>
	/// [0,360]Rotation angle about the z-axis(degrees)
	/// </summary>
	public UInt16 Rotation
	{
		get {return rotation;}
		set
		{
			// Accepts 0 to 360 inclusive, so 360 is kept and 361 throws.
			if ((value < 0)||(value > 360))
				throw new ArgumentOutOfRangeException("RotationAngle", "RotationAngle");
			rotation = value;
			// Any assignment marks the rotation as explicit, even one that equals the default of
			// 20.
			isDefaultRotation = false;
		}
	}
	#endregion

	#region Elevation
	/// <summary>
	/// [-90,90]Elevation angle
	/// </summary>
	public short Elevation
	{
		get {return elevation;}
		set
		{
			// Accepts -90 to 90 inclusive. As with Rotation, any assignment marks elevation as
			// explicit.
			if ((value < -90)||(value > 90))
				throw new ArgumentOutOfRangeException("Elevation", "Elevation");
			elevation = value;
			isDefaultElevation = false;
		}
	}
	#endregion

	#region IsDefaultRotation
	public bool IsDefaultRotation
	{
		get {return isDefaultRotation;}
		set
		{
			if(isDefaultRotation != value)
				isDefaultRotation = value;
		}
	}
	#endregion

	#region IsDefaultElevation
	public bool IsDefaultElevation
	{
		get {return isDefaultElevation;}
		set
		{
			if(isDefaultElevation != value)
				isDefaultElevation = value;
		}
	}
	#endregion

	#region Perspective
	/// <summary>
	/// [0,100]
	/// </summary>
	public UInt16 Perspective
	{
		get {return perspective;}
		set
		{
			// Accepts 0 to 100 inclusive, so 101 throws.
			if ((value < 0)||(value > 100))
				throw new ArgumentOutOfRangeException("Scale", "Scale");

			perspective = value;
		}
	}
	#endregion

	#region GapDepth
	public UInt16 GapDepth
	{
		get {return gapDepth;}
		set
		{
			gapDepth = value;
		}
	}
	#endregion

	#region GapWidth
	public UInt16 GapWidth
	{
		get {return gapWidth;}
		set
		{
			if (gapWidth != value)
				gapWidth = value;
		}
	}
	#endregion

	#region HeightPercent
	public UInt16 HeightPercent
	{
		get {return heightPercent;}
		set
		{
			if (heightPercent != value)
				heightPercent = value;
		}
	}
	#endregion

	#region OptionFlags
	public UInt16 OptionFlags
	{
		// There is no setter. The word is replaced during parsing and masked during writing, and
		// its individual bits are changed through the separate flag properties.
		get {return optionFlags;}
	}
	#endregion

	#region IsAutoScale
	public bool IsAutoScale
	{
		get {return isAutoScale;}
		set
		{
			if (isAutoScale != value)
				isAutoScale = value;
		}
	}
	#endregion

	#region IsRightAngled
	/// <summary>
	/// If 1, the axes MUST be at right angles to each other.
	/// </summary>
	public bool IsRightAngled
	{
		get {return isRightAngled;}
		set
		{
			if (isRightAngled != value)
				isRightAngled = value;
		}
	}
	#endregion

	#region IsClustered
	public bool IsClustered
	{
		get {return isClustered;}
		set
		{
			if (isClustered != value)
				isClustered = value;
		}
	}
	#endregion

	#region HasShading
	public bool HasShading
	{
		get {return hasShading;}
		set
		{
			if(value != hasShading)
			{
				hasShading = value;
			}
		}
	}
	#endregion

	/// <summary>
	/// Determines store size.
	/// </summary>
	/// <param name="version"></param>
	/// <returns></returns>
	public override int GetStoreSize(ExcelVersion version)
	{
		// Six 2-byte values plus the 2-byte flag word give 7 × 2 = 14 bytes, whatever the version.
		return 14;
	}

	public Chart3DRecord()
	{
	}

	public Chart3DRecord(Stream itemStream, out Int32 length) : base(itemStream, out length)
	{
	}

	public Chart3DRecord(int biffRecordCode) : base(biffRecordCode)
	{
	}

	#region HelperMethods
	/// <summary>
	/// Parses the structure.
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <param name="offset">The offset.</param>
	public override void ParseStructure(DataProvider provider, Int32 offset, Int32 itemSize, ExcelVersion version)
	{
		// Each value advances offset by 2, so after six reads offset points at the flag word, 12
		// bytes past where it started.
		rotation = provider.ReadUInt16(offset);
		offset += 2;
		elevation = provider.ReadInt16(offset);
		offset += 2;
		perspective = provider.ReadUInt16(offset);
		offset += 2;
		gapDepth = provider.ReadUInt16(offset);
		offset += 2;
		gapWidth = provider.ReadUInt16(offset);
		offset += 2;
		heightPercent = provider.ReadUInt16(offset);
		offset += 2;
		optionFlags = provider.ReadUInt16(offset);

		// The flags are taken bit by bit from the same word just stored in optionFlags.
		isAutoScale			= provider.ReadBit(offset, 0);
		isRightAngled		= provider.ReadBit(offset, 1);
		isClustered			= provider.ReadBit(offset, 2);
		proportionsFlag	= provider.ReadBit(offset, 4);
		hasShading			= provider.ReadBit(offset, 5);
	}

	/// <summary>
	/// Writes the structure.
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <param name="offset">The offset.</param>
	public override void InfillInternalData(DataProvider provider, Int32 offset, ExcelVersion version)
	{
		// 55 is binary 110111, so the mask keeps bits 0, 1, 2, 4 and 5 and clears bit 3 and bits 6
		// to 15. For example, 0xFFFF becomes 0x0037 before the word is written.
		optionFlags &= (ushort)55;
		m_iLength = GetStoreSize(version);

		provider.WriteUInt16(offset, rotation);
		offset += 2;
		provider.WriteInt16(offset, elevation);
		offset += 2;
		provider.WriteUInt16(offset, perspective);
		offset += 2;
		provider.WriteUInt16(offset, gapDepth);
		offset += 2;
		provider.WriteUInt16(offset, gapWidth);
		offset += 2;
		provider.WriteUInt16(offset, heightPercent);
		offset += 2;
		provider.WriteUInt16(offset, optionFlags);

		// These writes replace the flag bits of the word just written with the current boolean
		// fields. After a property change, the stored bits therefore follow the fields rather than
		// the older optionFlags bits.
		provider.WriteBit(offset, isAutoScale,	0);
		provider.WriteBit(offset, isRightAngled,	1);
		provider.WriteBit(offset, isClustered,	2);
		provider.WriteBit(offset, proportionsFlag,	4);
		provider.WriteBit(offset, hasShading,	5);
	}

	/// <summary>
	/// Determines whether two <see cref="Chart3DRecord"/> instances are equal.
	/// </summary>
	/// <param name="left">The first record.</param>
	/// <param name="other">The second record.</param>
	/// <returns></returns>
	public static bool AreEqual(Chart3DRecord left, Chart3DRecord other)
	{
		// Two null arguments count as equal, while one null and one instance do not.
		if (ReferenceEquals(left, null))
			return ReferenceEquals(other, null);
		if (ReferenceEquals(other, null))
			return false;
		// The comparison stops at the first differing field. optionFlags, proportionsFlag and the
		// IsDefault flags are not compared, so records that differ only there count as equal.
		if (left.rotation != other.rotation)
			return false;
		else if (left.elevation != other.elevation)
			return false;
		else if (left.perspective != other.perspective)
			return false;
		else if (left.gapDepth != other.gapDepth)
			return false;
		else if (left.gapWidth != other.gapWidth)
			return false;
		else if (left.heightPercent != other.heightPercent)
			return false;
		else if (left.isAutoScale != other.isAutoScale)
			return false;
		else if (left.isRightAngled != other.isRightAngled)
			return false;
		else if (left.isClustered != other.isClustered)
			return false;
		else if (left.hasShading != other.hasShading)
			return false;

		return true;
	}

	/// <summary>
	/// Determines whether two <see cref="Chart3DRecord"/> instances differ.
	/// </summary>
	/// <param name="left">The first record.</param>
	/// <param name="other">The second record.</param>
	/// <returns></returns>
	public static bool AreNotEqual(Chart3DRecord left, Chart3DRecord other)
	{
		// This is the plain negation of AreEqual, including its null handling.
		return !AreEqual(left, other);
	}
	#endregion
}
