/*
 * Holds n+1 32-bit positions followed by n eight-byte piece descriptors, read from and written to
 * byte arrays. WriteTo prefixes them with a one-byte tag and a four-byte length. ComputeSize gives
 * the total that WriteTo writes.
 */
using System;

[System.CLSCompliant(false)]
internal class StyleSheetStruchedDocumentCfoData: EscherRecordBase
{
	private uint[] rgfcStyle;
	private PieceDescriptor[] stylesArray;

	internal StyleSheetStruchedDocumentCfoData() {}
	internal StyleSheetStruchedDocumentCfoData(byte[] data): base(data) {}

	internal override void ReadFrom(byte[] data)
	{
		int dataLen = data.Length;
		// Each entry takes 12 bytes, a position plus a descriptor, and one extra position takes 4.
		// For example, 28 bytes give count 2, three positions in bytes 0 to 11, and descriptors at
		// 12 and 20.
		int count = (dataLen - 4) / 12;
		rgfcStyle = new uint [count + 1];
		stylesArray = new PieceDescriptor [count];
		int len = (count + 1) * 4;
		// BlockCopy moves raw bytes, so the positions take the machine's byte order.
		Buffer.BlockCopy (data, 0, rgfcStyle, 0, len);
		int offset = len;

		for (int i = 0; i < count; i++) {
			stylesArray[i] = new PieceDescriptor();
			stylesArray[i].ReadFrom(data, offset);
			offset += 8;
		}
	} // ReadFrom

	internal override int WriteTo (byte[] data, int startPos)
	{
		if (data == null) {
			throw new ArgumentNullException ();
		}

		int len = ComputeSize();

		if (startPos < 0) {
			throw new ArgumentOutOfRangeException ();
		}

		if (startPos + len > data.Length) {
			throw new ArgumentOutOfRangeException ();
		}

		int startingOffset = startPos;
		data [startPos++] = 2;
		// The length excludes the tag byte and itself.
		BitConverter.GetBytes (len - 1 - 4).CopyTo (data, startPos);
		startPos += 4;

		if (EntryCount > 0) {
			int offsetsLen = rgfcStyle.Length * 4;
			Buffer.BlockCopy (rgfcStyle, 0, data, startPos, offsetsLen);
			startPos += offsetsLen;

			int count = EntryCount;
			for (int fcPos = 0; fcPos < count; fcPos++) {
				startPos += stylesArray [fcPos].WriteTo (data, startPos);
			}
		}

		return startPos - startingOffset;
	} // WriteTo

	internal uint[] Offsets
	{
		get
		{
			// Returns the stored array, so changes by the caller alter this record.
			return rgfcStyle;
		}
	}

	internal PieceDescriptor[] Entries
	{
		get
		{
			return stylesArray;
		}
	}

	internal override int ComputeSize()
	{
		int size = rgfcStyle.Length * 4 + 1 + 4;
		int sizeStyleArray = stylesArray.Length;

		for (int i = 0; i < sizeStyleArray; i++) {
			size += stylesArray[i].GetBitLength();
		}

		return size;
	} // ComputeSize

	internal int EntryCount
	{
		get
		{
			if (stylesArray == null) {
				return 0;
			}
			return stylesArray.Length;
		}
	}

	internal void Resize(int size)
	{
		if (size < 0) {
			throw new ArgumentOutOfRangeException ("SPIRE.DOC");
		}

		if (size == EntryCount) {
			return;
		}

		// Any other size discards the current entries. For example, Resize(3) gives three new
		// descriptors and four zeroed positions.
		stylesArray = new PieceDescriptor[size];
		rgfcStyle = new uint [size + 1];

		for (int j = 0; j < size; j++) {
			stylesArray[j] = new PieceDescriptor();
		}
	} // Resize
} // StyleSheetStruchedDocumentCfoData
