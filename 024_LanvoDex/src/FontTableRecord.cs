/*
 * A plain value record with no behavior: font names, unsigned vertical metrics, four spr4739
 * geometry values, a native handle, a checksum, a label and a length.
 */
using System;

/// <summary>
/// Marked non-CLS-compliant because its public fields use uint.
/// </summary>
[CLSCompliant(false)]
internal struct FontTableRecord
	{
		public uint Sequence;

		public string FamilyName;

		public string StyleName;

		public uint Ascent;

		public uint Descent;

		public uint LineGap;

		public uint CapHeight;

		public uint XHeight;

		public spr4739 BoundsMin;

		public spr4739 BoundsMax;

		public spr4739 Origin;

		public spr4739 Extent;

		public IntPtr Handle;

		public uint Checksum;

		public string Label;

		public uint Length;
	}
