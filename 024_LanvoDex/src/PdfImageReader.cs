/*
 * Reads the header of a JPEG 2000 image, either a JP2 file with a signature box or a raw
 * codestream, to learn its width, height, component count and bit depth. The path and byte
 * constructors chain down to the stream constructor. It builds the PDF Stream from the input and
 * then runs Parse, which always closes and drops the input. Save later writes the image entries
 * into Stream's dictionary once, then calls Release.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Graphics;

internal sealed class PdfImageReader : LanvoDex.Graphics.PdfImage {
	public PdfImageReader (String path) : this (System.IO.File.ReadAllBytes (path)) {
	}

	public PdfImageReader (byte[] data) : this (new System.IO.MemoryStream (data)) {
	}

	public PdfImageReader (System.IO.Stream stream) {
		// The value -1 marks an unknown component count. Only the raw-codestream branch of Parse
		// sets components, so Save adds its colour-space and bit-depth entries only for that kind
		// of input.
		components = -1;
		bitsPerComponent = 1;
		input = stream;
		// Stream is built before Parse, because Parse closes input and sets it to null.
		Stream = new sprᭉ (tv.ᜀ(stream));

		Parse ();
	}

	/// <summary>
	/// Holds one colr entry. First, Second and Third hold the three single-byte fields, and Fourth
	/// holds the four-byte value or 0. Each accessor returns null when the list is shorter.
	/// </summary>
	internal class NullableIntList : List<int?> {
		byte[] payload;

		public int? First() {
			return Count > 0 ? this[0] : null;
		}

		public int? Second() {
			return Count > 1 ? this[1] : null;
		}
		public int? Third() {
			return Count > 2 ? this[2] : null;
		}
		public int? Fourth() {
			return Count > 3 ? this[3] : null;
		}

		public byte[] GetPayload() {
			return payload;
		}
		internal void SetPayload(byte[] q) {
			payload = q;
		}
	}

	internal override System.Drawing.Image Preview {
		get {
			return null;
		}
	}

	/// <summary>
	/// Reads x bytes as a big-endian integer. For x = 4 and bytes 00 00 00 0C, the result is 12. A
	/// first byte of 0x80 or more gives a negative result, so four-byte markers can equal negative
	/// constants.
	/// </summary>
	private int ReadInt (int x) {
		Int32 l = 0;

		for (int i = x - 1; i >= 0; i--) {
			l += input.ReadByte () << (i << 3);
		}

		return l;
	}

	private int CheckPayloadLength (int length) {
		// Rejects negative lengths. On seekable streams it also rejects lengths larger than the
		// bytes left.
		if (length < 0 || (input.CanSeek && length > input.Length - input.Position))
			throw new IOException (LanvoDex.Actions.PdfNamedAction.b ("", 8));
		return length;
	}

	void ReadBoxHeader () {
		boxLength = ReadInt (4);
		boxType = ReadInt (4);

		// A length of 1 means an extended 8-byte length follows. Only lengths whose upper four
		// bytes are zero are accepted, and the lower four bytes become boxLength.
		if (boxLength == 1) {
			if (ReadInt (4) != 0)
				throw new IOException (LanvoDex.Actions.PdfNamedAction.b ("Expected %s chunk but found %s chunk", 8));
			boxLength = ReadInt (4);
			if (boxLength == 0)
				throw new ArgumentException (LanvoDex.Actions.PdfNamedAction.b ("Unexpected %s chunk", 8));
		} else if (boxLength == 0) {
			throw new IOException (LanvoDex.Actions.PdfNamedAction.b ("Expected %s chunk but found %s chunk", 8));
		}
	}

	void Parse () {
		try {
			// A first length of 12 selects the JP2 signature path. Any other value is tested below
			// as a codestream marker.
			boxLength = ReadInt (4);

			if (boxLength == 12) {
				hasSignatureBox = true;
				boxType = ReadInt (4);

				// 'jP  '
				if (boxType != 1783636000)
					throw new IOException (LanvoDex.Actions.PdfNamedAction.b ("", 8));
				// 0x0D0A870A
				if (ReadInt (4) != 218793738)
					throw new IOException (LanvoDex.Actions.PdfNamedAction.b ("", 8));

				ReadBoxHeader ();
				// 'ftyp'
				if (boxType != 1718909296)
					throw new IOException (LanvoDex.Actions.PdfNamedAction.b ("", 8));

				// This passes the ftyp payload size, which is the box length minus its 8-byte
				// header, to brt.ᜀ before the next header is read.
				brt.ᜀ (input, boxLength - 8);
				ReadBoxHeader ();

				// 'jp2h'
				while (boxType != 1785737832) {
					// 'jp2c'
					if (boxType == 1785737827)
						throw new IOException (LanvoDex.Actions.PdfNamedAction.b ("", 8));
					brt.ᜀ (input, boxLength - 8);
					ReadBoxHeader ();
				}

				ReadBoxHeader ();
				// 'ihdr'
				if (boxType != 1768449138)
					throw new IOException (LanvoDex.Actions.PdfNamedAction.b ("", 8));

				// The ihdr fields are read in their stored order: height, then width, then a
				// 2-byte component count and a 1-byte depth. The last 3 bytes are handed to brt.ᜀ.
				height = ReadInt (4);
				width = ReadInt (4);
				headerComponents = ReadInt (2);
				bitsPerComponent = -1;
				bitsPerComponent = ReadInt (1);
				brt.ᜀ (input, 3);
				ReadBoxHeader ();

				// 'bpcc'
				if (boxType == 1651532643) {
					int dataLength = CheckPayloadLength (boxLength - 8);
					bitsPerComponentData = new byte[dataLength];
					input.Read (bitsPerComponentData, 0, dataLength);
				} else {
					// 'colr'
					while (boxType == 1668246642) {
						// Every consecutive colr box is collected. Errors from reading the
						// following header are swallowed, so a bad trailing header does not fail
						// the parse.
						if (colorSpecifications == null)
							colorSpecifications = new List<NullableIntList> ();
						colorSpecifications.Add (ReadColorSpecification ());
						try {
							ReadBoxHeader ();
						} catch (Exception) {
						}
					}
				}
			} else if (boxLength == -11534511) {
				// SOC and SIZ markers of a raw codestream
				brt.ᜀ (input, 4);
				// Width and height are the image extents minus the offsets. For example, Xsiz 1000
				// with XOsiz 200 gives a width of 800. The depth is fixed at 8 on this path.
				int xSize = ReadInt (4);
				int ySize = ReadInt (4);
				int xOffset = ReadInt (4);
				int yOffset = ReadInt (4);
				brt.ᜀ (input, 16);
				components = ReadInt (2);
				bitsPerComponent = 8;
				height = ySize - yOffset;
				width = xSize - xOffset;
			} else {
				throw new IOException (LanvoDex.Actions.PdfNamedAction.b ("", 8));
			}
		} finally {
			// Runs on success and on failure, so the source stream is never left open after
			// construction.
			if (input != null) {
				try {
					input.Close ();
				} catch {
				}
				input = null;
			}
		}
	}

	private NullableIntList ReadColorSpecification () {
		// The count starts at 8 to include the box header. A method 1 box of length 15 then uses
		// exactly 8 + 3 + 4 bytes and has no payload. A method 2 box of length 11 + N leaves N
		// payload bytes.
		int read = 8;
		NullableIntList entry = new NullableIntList ();

		for (int i = 0; i < 3; i++) {
			entry.Add (ReadInt (1));
			read++;
		}

		int? method = entry.First ();
		if (method == 1) {
			entry.Add (ReadInt (4));
			read += 4;
		} else {
			// A 0 stands in for the four-byte value so that every entry has four items.
			entry.Add (0);
		}

		if (boxLength - read > 0) {
			int payloadLength = CheckPayloadLength (boxLength - read);
			byte[] payload = new byte[payloadLength];
			input.Read (payload, 0, payloadLength);
			entry.SetPayload (payload);
		}

		return entry;
	}

	private int GetHeaderComponents () {
		return headerComponents;
	}

	private byte[] GetBitsPerComponentData () {
		return bitsPerComponentData;
	}

	private List<NullableIntList> GetColorSpecifications () {
		return colorSpecifications;
	}

	private bool IsJp2 () {
		return hasSignatureBox;
	}

	private void Release () {
		if (input != null) {
			input.Dispose ();
			input = null;
		}

		if (bitsPerComponentData != null)
			bitsPerComponentData = null;

		if (colorSpecifications != null) {
			colorSpecifications.Clear ();
			colorSpecifications = null;
		}
	}

	public override int Width {
		get {
			return width;
		}
	}

	public override int Height {
		get {
			return height;
		}
	}

	public override float HorizontalDpi {
		get {
			return LanvoDex.Graphics.PdfUnitConvertor.dzq;
		}
	}

	public override float VerticalDpi {
		get {
			return LanvoDex.Graphics.PdfUnitConvertor.ᜁ;
		}
	}

	internal override void Save () {
		// The saved flag makes repeat calls do nothing, because Release has already dropped the
		// parsed data.
		if (saved)
			return;

		((PdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("Bx", 0), (IPdfPrimitive)new PdfName(LanvoDex.Actions.PdfNamedAction.b("Bx", 0)));
		((PdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("Bx", 0), (IPdfPrimitive)new PdfName(LanvoDex.Actions.PdfNamedAction.b("Bx", 0)));
		((PdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("Bx", 0), (IPdfPrimitive)new PdfNumber(Width));
		((PdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("Bx", 0), (IPdfPrimitive)new PdfNumber(Height));
		((PdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("Bx", 0), (IPdfPrimitive)new PdfName(LanvoDex.Actions.PdfNamedAction.b("Bx", 0)));

		if (components > 0) {
			switch (components) {
			case 1:
				((PdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("Bx", 0), (IPdfPrimitive)new PdfName(LanvoDex.Actions.PdfNamedAction.b("Bx", 0)));
				break;
			case 3:
				((PdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("Bx", 0), (IPdfPrimitive)new PdfName(LanvoDex.Actions.PdfNamedAction.b("Bx", 0)));
				break;
			default:
				((PdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("Bx", 0), (IPdfPrimitive)new PdfName(LanvoDex.Actions.PdfNamedAction.b("Bx", 0)));
				break;
			}
			((PdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("Bx", 0), (IPdfPrimitive)new PdfNumber(bitsPerComponent));
		}

		saved = true;
		// Release runs last, after Stream.ᜀ(false), so the fields are cleared only once the
		// dictionary entries are written.
		Stream.ᜀ(false);
		Release ();
	}

	/// <summary>
	/// The level argument is ignored.
	/// </summary>
	internal override void Save (int level) {
		Save ();
	}

	bool saved;

	bool hasSignatureBox;

	System.IO.Stream input;

	int boxLength;

	int boxType;

	int components;

	int width;

	int height;

	int bitsPerComponent;

	int headerComponents;

	byte[] bitsPerComponentData;

	List<NullableIntList> colorSpecifications;
}
