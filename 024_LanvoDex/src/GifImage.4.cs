/*
 * Parses a GIF byte stream into a list of frames, each holding palette indices packed into bytes
 * plus the color table that goes with them. The constructor parses everything up front: ReadHeader
 * must run before ReadContents because it sets colorBits and the global table that image
 * descriptors fall back on. ReadContents then walks extension and image blocks in order. The
 * transparency state set by a graphic control extension carries over to the next image that
 * ReadImage reads. Save later turns the frame chosen by CurrentFrame into an indexed-color image
 * stream, once per frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class GifImage : PdfImage {

	/// <summary>
	/// Pixel rows are rowBytes long with bitsPerPixel-wide indices packed from the high bit down;
	/// Save sets isSaved and calls Clear, so the arrays are gone after a frame is written.
	/// </summary>
	internal class GifFrame {
		public byte[] pixelData;
		public int left;
		public int top;
		public int bitsPerPixel;
		public byte[] colorTable;
		public bool isSaved;

		internal void Clear() {
			pixelData = null;
			colorTable = null;
		}
	}

	/// <summary>
	/// Shared by every read helper, so parsing depends on strictly sequential reads.
	/// </summary>
	private System.IO.Stream reader;
	private int screenWidth;
	private int screenHeight;
	private bool hasGlobalColorTable;
	private int backgroundIndex;
	private int pixelAspect;
	private bool hasLocalColorTable;
	private bool isInterlaced;
	private int localColorTableSize;
	private int frameLeft;
	private int frameTop;
	private int frameWidth;
	private int frameHeight;
	/// <summary>
	/// Holds one data sub-block, whose size byte is at most 255.
	/// </summary>
	private byte[] blockBuffer;
	private int blockSize;
	private int disposalMethod;
	private bool hasTransparency;
	private int frameDelay;
	private int transparentIndex;
	/// <summary>
	/// LZW dictionary of up to 4096 codes, allocated on the first frame and reused; pixelStack has
	/// one extra slot for the byte pushed after a full prefix chain.
	/// </summary>
	private short[] prefixTable;
	private byte[] suffixTable;
	private byte[] pixelStack;
	private byte[] pixels;
	private int bitsPerPixel;
	private int colorBits;
	private byte[] globalColorTable;
	private byte[] colorTable;
	private int rowBytes;
	private int currentFrame;
	private List<GifFrame> frames;

	public GifImage(string A_0)
		 : this(System.IO.File.ReadAllBytes(A_0)) {
	}

	public GifImage(byte[] A_0)
		 : this(new MemoryStream(A_0)) {
	}

	public GifImage(System.IO.Stream A_0) {
		blockBuffer = new byte[256];
		frames = new List<GifFrame>();
		this.LoadStream(TextHelper.CopyToMemoryStream(A_0));
	}

	public override int FrameCount {
		get {
			return frames.Count;
		}
	}

	public override int CurrentFrame {
		get {
			return currentFrame;
		}
		set {
			// With 3 frames only 0, 1 and 2 are accepted.
			if (value < 0 || value > frames.Count - 1) {
				throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
			}
			currentFrame = value;
		}
	}

	internal override Image Thumbnail {
		get {
			return null;
		}
	}

	public override int Width {
		get {
			return screenWidth;
		}
	}

	public override int Height {
		get {
			return screenHeight;
		}
	}

	public override float HorizontalResolution {
		get {
			return PdfUnitConvertor.cnl;
		}
	}

	public override float VerticalResolution {
		get {
			return PdfUnitConvertor.cnm;
		}
	}

	internal void LoadStream(System.IO.Stream A_0) {
		reader = new System.IO.BufferedStream(A_0);
		ReadHeader();
		ReadContents();
		// No frames means the block loop ended before any image descriptor.
		if (frames.Count == 0) {
			throw new System.IO.IOException(PdfNamedAction.b("", 0));
		}
	}

	private void ReadHeader() {
		StringBuilder signature = new StringBuilder();
		for (int i = 0; i < 6; i++) {
			signature.Append((char)reader.ReadByte());
		}
		// Compared with StartsWith, so the six bytes need only begin with the expected text.
		if (!signature.ToString().StartsWith(PdfNamedAction.b("", 14))) {
			throw new System.IO.IOException(PdfNamedAction.b("", 14));
		}
		ReadLogicalScreenDescriptor();
		if (hasGlobalColorTable) {
			globalColorTable = ReadColorTable(colorBits);
		}
	}

	private void ReadLogicalScreenDescriptor() {
		screenWidth = ReadShort();
		screenHeight = ReadShort();
		int packed = reader.ReadByte();
		// Low three bits N give 2^(N+1) table entries; packed 0xF7 sets the flag and gives
		// colorBits 8, a 256-entry table.
		hasGlobalColorTable = (packed & 128) != 0;
		colorBits = (packed & 7) + 1;
		backgroundIndex = reader.ReadByte();
		pixelAspect = reader.ReadByte();
	}

	private int ReadShort() {
		// Little-endian: bytes 0x40, 0x01 give 320.
		return reader.ReadByte() | reader.ReadByte() << 8;
	}

	private int ReadBlock() {
		blockSize = reader.ReadByte();
		// Both the zero terminator and end of stream (-1) leave blockSize 0, which ends SkipBlocks
		// and the decoder; Read may fill fewer bytes than requested.
		if (blockSize <= 0) {
			return blockSize = 0;
		}
		blockSize = reader.Read(blockBuffer, 0, blockSize);
		return blockSize;
	}

	private byte[] ReadColorTable(int A_0) {
		// Only 2^bits entries are read, but the table is sized for the padded depth: 3 bits reads
		// 24 bytes into a 48-byte table, leaving zeros at the end.
		int colorCount = 1 << A_0;
		int length = 3 * colorCount;
		A_0 = GetBitsPerPixel(A_0);
		byte[] table = new byte[(1 << A_0) * 3];
		this.ReadBytes(table, 0, length);
		return table;
	}

	/// <summary>
	/// Rounds a depth up to 1, 2, 4 or 8 bits, which divide a byte evenly.
	/// </summary>
	private static int GetBitsPerPixel(int A_0) {
		switch (A_0) {
		case 1:
		case 2:
		case 4:
			return A_0;
		case 3:
			return 4;
		default:
			return 8;
		}
	}

	private void ReadContents() {
		bool done = false;
		while (!done) {
			// 33 starts an extension and 44 an image; any other byte, including the trailer or end
			// of stream, stops the loop. For label 255 the identifier block is read before its
			// data blocks are skipped.
			int code = reader.ReadByte();
			if (code == 33) {
				int label = reader.ReadByte();
				if (label == 249) {
					ReadGraphicControlExtension();
				} else if (label == 255) {
					ReadBlock();
					SkipBlocks();
				} else {
					SkipBlocks();
				}
			} else if (code == 44) {
				ReadImage();
			} else {
				done = true;
			}
		}
	}

	private void ReadImage() {
		frameLeft = ReadShort();
		frameTop = ReadShort();
		frameWidth = ReadShort();
		frameHeight = ReadShort();
		int packed = reader.ReadByte();
		hasLocalColorTable = (packed & 128) != 0;
		isInterlaced = (packed & 64) != 0;
		localColorTableSize = 2 << (packed & 7);
		// Without a local table the depth follows the global colorBits.
		bitsPerPixel = GetBitsPerPixel(colorBits);
		if (hasLocalColorTable) {
			colorTable = ReadColorTable((packed & 7) + 1);
			bitsPerPixel = GetBitsPerPixel((packed & 7) + 1);
		} else {
			colorTable = globalColorTable;
		}
		// An index outside the palette drops transparency; index 5 with a 2-entry table (6 bytes /
		// 3) is cleared.
		if (hasTransparency && transparentIndex >= colorTable.Length / 3) {
			hasTransparency = false;
		}
		// A transparent 1-bit frame is widened to 2 bits: the two entries are copied into a
		// 4-entry table whose last two entries stay zero.
		if (hasTransparency && bitsPerPixel == 1) {
			byte[] expanded = new byte[12];
			Array.Copy(colorTable, 0, expanded, 0, 6);
			colorTable = expanded;
			bitsPerPixel = 2;
		}
		// False means decoding stopped before the zero-length terminator, so the remaining
		// sub-blocks are skipped to reach the next block; the frame is still added.
		if (!DecodeImageData()) {
			SkipBlocks();
		}
		GifFrame frame = new GifFrame();
		frame.pixelData = pixels;
		frame.left = frameLeft;
		frame.top = frameTop;
		frame.bitsPerPixel = bitsPerPixel;
		frame.colorTable = colorTable;
		frames.Add(frame);
	}

	private bool DecodeImageData() {
		int nullCode = -1;
		int pixelCount = frameWidth * frameHeight;
		bool reachedTerminator = false;
		if (prefixTable == null) {
			prefixTable = new short[4096];
		}
		if (suffixTable == null) {
			suffixTable = new byte[4096];
		}
		if (pixelStack == null) {
			pixelStack = new byte[4097];
		}
		// Width 10 at 4 bits per pixel gives (40 + 7) / 8 = 5 bytes per row.
		rowBytes = (frameWidth * bitsPerPixel + 7) / 8;
		pixels = new byte[rowBytes * frameHeight];
		int pass = 1;
		int increment = isInterlaced ? 8 : 1;
		int line = 0;
		int column = 0;
		int dataSize = reader.ReadByte();
		// A minimum code size above 11 could not fit the 4096-entry table.
		if (dataSize < 0 || dataSize > 11) {
			return false;
		}
		// For dataSize 8: clear code 256, end code 257, first free code 258, 9-bit codes with mask
		// 511.
		int clearCode = 1 << dataSize;
		int endOfInformation = clearCode + 1;
		int available = clearCode + 2;
		int oldCode = nullCode;
		int codeSize = dataSize + 1;
		int codeMask = (1 << codeSize) - 1;
		int code;
		for (code = 0; code < clearCode; code++) {
			prefixTable[code] = 0;
			suffixTable[code] = (byte)code;
		}
		int datum = 0;
		int bits = 0;
		int count = 0;
		int first = 0;
		int stackTop = 0;
		int blockIndex = 0;
		int inCode = 0;
		int pixelIndex = 0;
		while (pixelIndex < pixelCount) {
			// An empty stack means a new code is needed; bytes are added to datum low bits first
			// until at least codeSize bits are held.
			if (stackTop == 0) {
				if (bits < codeSize) {
					if (count == 0) {
						count = ReadBlock();
						if (count <= 0) {
							reachedTerminator = true;
							break;
						}
						blockIndex = 0;
					}
					datum += (blockBuffer[blockIndex] & 255) << bits;
					bits += 8;
					blockIndex++;
					count--;
					continue;
				}
				code = datum & codeMask;
				datum >>= codeSize;
				bits -= codeSize;
				if (code > available || code == endOfInformation) {
					break;
				}
				if (code == clearCode) {
					codeSize = dataSize + 1;
					codeMask = (1 << codeSize) - 1;
					available = clearCode + 2;
					oldCode = nullCode;
					continue;
				}
				// The first code after a clear is emitted as its single byte and adds no entry.
				if (oldCode == nullCode) {
					pixelStack[stackTop++] = suffixTable[code];
					oldCode = code;
					first = code;
					continue;
				}
				inCode = code;
				// A code equal to the next free slot stands for the previous string plus its own
				// first byte.
				if (code == available) {
					pixelStack[stackTop++] = (byte)first;
					code = oldCode;
				}
				// Suffixes are pushed walking the prefix chain backwards, so popping yields them
				// in order.
				while (code > clearCode) {
					pixelStack[stackTop++] = suffixTable[code];
					code = prefixTable[code];
				}
				first = suffixTable[code] & 255;
				if (available >= 4096) {
					break;
				}
				pixelStack[stackTop++] = (byte)first;
				prefixTable[available] = (short)oldCode;
				suffixTable[available] = (byte)first;
				available++;
				// Code width grows when available reaches a power of two: at 512 with mask 511 it
				// becomes 10 bits, mask 1023, up to 12 bits.
				if ((available & codeMask) == 0 && available < 4096) {
					codeSize++;
					codeMask += available;
				}
				oldCode = inCode;
			}
			stackTop--;
			pixelIndex++;
			this.SetPixel(column, line, pixelStack[stackTop]);
			column++;
			if (column >= frameWidth) {
				column = 0;
				// Interlaced passes start at rows 0, 4, 2, 1 with steps 8, 8, 4, 2; past the last
				// pass, line is pinned to the final row with step 0.
				line += increment;
				if (line >= frameHeight) {
					if (!isInterlaced) {
						line = frameHeight - 1;
						increment = 0;
					} else {
						// Passes whose start row is past the height are skipped; height 3 skips
						// pass 2 at row 4.
						do {
							pass++;
							switch (pass) {
							case 2:
								line = 4;
								break;
							case 3:
								line = 2;
								increment = 4;
								break;
							case 4:
								line = 1;
								increment = 2;
								break;
							default:
								line = frameHeight - 1;
								increment = 0;
								break;
							}
						} while (line >= frameHeight);
					}
				}
			}
		}
		return reachedTerminator;
	}

	private void SetPixel(int A_0, int A_1, int A_2) {
		// At 8 bits the index is one byte at x + width * y.
		if (bitsPerPixel == 8) {
			int position = A_0 + frameWidth * A_1;
			pixels[position] = (byte)A_2;
			return;
		}
		int index = rowBytes * A_1 + A_0 / (8 / bitsPerPixel);
		// At 4 bits, x = 3 lands in byte 1 of the row with shift 8 - 4 - 4 = 0, the low nibble; OR
		// works because the row starts zeroed.
		int shifted = A_2 << 8 - bitsPerPixel * (A_0 % (8 / bitsPerPixel)) - bitsPerPixel;
		pixels[index] |= (byte)shifted;
	}

	private void ReadGraphicControlExtension() {
		reader.ReadByte();
		int packed = reader.ReadByte();
		// Disposal is bits 2 to 4, with 0 treated as 1; the delay in hundredths of a second is
		// scaled by 10.
		disposalMethod = (packed & 28) >> 2;
		if (disposalMethod == 0) {
			disposalMethod = 1;
		}
		hasTransparency = (packed & 1) != 0;
		frameDelay = ReadShort() * 10;
		transparentIndex = reader.ReadByte();
		reader.ReadByte();
	}

	private void SkipBlocks() {
		do {
			ReadBlock();
		} while (blockSize > 0);
	}

	private void ReadBytes(byte[] A_0, int A_1, int A_2) {
		// Read may return fewer bytes than asked, so it loops; end of stream throws.
		while (A_2 > 0) {
			int read = reader.Read(A_0, A_1, A_2);
			if (read <= 0) {
				throw new System.IO.IOException(PdfNamedAction.b("", 2));
			}
			A_2 -= read;
			A_1 += read;
		}
	}

	internal override void Save() {
		GifFrame frame = frames[currentFrame];
		if (frame.isSaved) {
			return;
		}
		Stream = new DecodingStream();
		Stream.jqd(PdfNamedAction.b("", 15), new PdfName(PdfNamedAction.b("", 15)));
		Stream.jqd(PdfNamedAction.b("", 15), new PdfName(PdfNamedAction.b("", 15)));
		Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(screenWidth));
		Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(screenHeight));
		Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(frame.bitsPerPixel));
		// Whichever of the raw bytes or alkw's output is shorter is stored, and only the alkw
		// branch adds the extra name entry.
		byte[] compressed = BitHelper.alkw(frame.pixelData);
		if (compressed.Length >= frame.pixelData.Length) {
			Stream.smz(frame.pixelData);
			Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(frame.pixelData.Length));
		} else {
			Stream.smz(compressed);
			Stream.jqd(PdfNamedAction.b("", 15), new PdfName(PdfNamedAction.b("", 15)));
			Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(compressed.Length));
		}
		PdfArray colorSpace = new PdfArray();
		colorSpace.Add(new PdfName(PdfNamedAction.b("", 15)));
		colorSpace.Add(new PdfName(PdfNamedAction.b("", 15)));
		int tableLength = frame.colorTable.Length;
		// The entry count minus one: a 48-byte table gives 15.
		colorSpace.Add(new PdfNumber(tableLength / 3 - 1));
		colorSpace.Add(new FontNameChecker(frame.colorTable));
		Stream.jqd(PdfNamedAction.b("", 15), colorSpace);
		frame.isSaved = true;
		// Once written, isSaved makes later calls return without rebuilding Stream.
		frame.Clear();
		Stream.smx(false);
	}

	internal override void Save(int A_0) {
		Save();
	}

	private void ReleaseResources() {
		// Run from the finalizer; disposes the reader and drops all frame data.
		if (reader != null) {
			reader.Dispose();
			reader = null;
		}
		if (frames != null) {
			foreach (GifFrame frame in frames) {
				frame.Clear();
			}
			frames.Clear();
			frames = null;
		}
	}

	~GifImage() {
		this.ReleaseResources();
	}
}
