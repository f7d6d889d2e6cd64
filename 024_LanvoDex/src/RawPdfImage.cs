/*
 * Reads an image header from a file, byte array or stream to get its size, bit depth and color
 * details, and writes image dictionary entries in Save. Parse picks one of two layouts from the
 * first four bytes. It reads sourceStream with big-endian ReadInt and with ReadBoxHeader, which
 * reads one box header at a time. Parse closes sourceStream on every exit, so the read helpers
 * only work during construction. Save runs once and then frees the parsed buffers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class RawPdfImage : PdfImage {
	public override int Width {
		get { return (int)this.width; }
	}

	public override int Height {
		get { return (int)this.height; }
	}

	public override float HorizontalResolution {
		get { return PdfUnitConvertor.ebb; }
	}

	public override float VerticalResolution {
		get { return PdfUnitConvertor.ᜁ; }
	}

	internal override Image Thumbnail {
		get { return null; }
	}

	/// <summary>
	/// Holds the three byte fields and the fourth value of one color-specification box, with any
	/// leftover payload in data; the accessors return null when an index is absent instead of
	/// throwing.
	/// </summary>
	internal class NullableIntList : List<int?> {

		private byte[] data;

		public int? First() {
			if (this.Count > 0)
				return this [0];
			return null;
		}

		public int? Second() {
			if (this.Count > 1)
				return this [1];
			return null;
		}

		public int? Third() {
			if (this.Count > 2)
				return this [2];
			return null;
		}

		public int? Fourth() {
			if (this.Count > 3)
				return this [3];
			return null;
		}

		public byte[] GetData() {
			return this.data;
		}

		internal void SetData(byte[] A_0) {
			this.data = A_0;
		}
	}

	public RawPdfImage (string A_0) : this (File.ReadAllBytes (A_0)) {
	}

	public RawPdfImage (byte[] A_0) : this ((Stream)new MemoryStream (A_0)) {
	}

	public RawPdfImage (Stream A_0) {
		// colorCount stays -1 unless the non-box layout sets it, and Save then skips the color
		// entries.
		this.colorCount = -1;
		this.bitDepth = 1;
		this.sourceStream = A_0;
		// Stream is built before Parse, because Parse closes and nulls sourceStream.
		this.Stream = new TiffOutputStream(TiffStreamReader.ᜀ(A_0));
		this.Parse ();
	}

	private int ReadInt(int A_0) {
		// Big-endian: ReadInt(2) on bytes 0x01 0x02 gives (1 << 8) + 2 = 258.
		int num = 0;
		for (int i = A_0 - 1; i >= 0; i--)
			num += this.sourceStream.ReadByte () << (i << 3);
		return num;
	}

	private void ReadBoxHeader() {
		this.chunkLength = this.ReadInt(4);
		this.chunkType = this.ReadInt(4);
		// A length of 1 means an extended length follows; its high four bytes must be zero, so
		// only 32-bit sizes are accepted.
		if (this.chunkLength == 1) {
			if (this.ReadInt(4) != 0)
				throw new IOException(PdfNamedAction.b("", 9));
			this.chunkLength = this.ReadInt(4);
			if (this.chunkLength == 0)
				throw new ArgumentException(PdfNamedAction.b("", 9));
		} else if (this.chunkLength == 0) {
			throw new IOException(PdfNamedAction.b("", 9));
		}
		// The length includes the 8-byte header, so callers use chunkLength - 8 as the payload
		// size.
		if (this.chunkLength < 8)
			throw new IOException(PdfNamedAction.b("", 9));
	}

	private byte[] ReadBytes(int A_0) {
		if (A_0 < 0)
			throw new IOException(PdfNamedAction.b("", 19));
		using (MemoryStream memoryStream = new MemoryStream()) {
			byte[] buffer = new byte[8192];
			int remaining = A_0;
			// Stops early at end of stream, so the result can be shorter than requested.
			while (remaining > 0) {
				int read = this.sourceStream.Read (buffer, 0, Math.Min (buffer.Length, remaining));
				if (read <= 0)
					break;
				memoryStream.Write (buffer, 0, read);
				remaining -= read;
			}
			return memoryStream.ToArray ();
		}
	}

	private void Parse() {
		try {
			this.chunkLength = this.ReadInt(4);
			// A first length of 12 selects the box layout; any other value must equal the fixed
			// value checked below.
			if (this.chunkLength == 12) {
				this.hasExtension = true;
				this.chunkType = this.ReadInt(4);
				if (this.chunkType != 1783636000)
					throw new IOException(PdfNamedAction.b("", 19));
				if (this.ReadInt(4) != 218793738)
					throw new IOException(PdfNamedAction.b("", 19));
				this.ReadBoxHeader ();
				if (this.chunkType != 1718909296)
					throw new IOException(PdfNamedAction.b("", 19));
				FlateEncoder.ᜀ (this.sourceStream, this.chunkLength - 8);
				this.ReadBoxHeader ();
				// Boxes are passed over until type 1785737832 appears; meeting 1785737827 first
				// aborts.
				while (this.chunkType != 1785737832) {
					if (this.chunkType == 1785737827)
						throw new IOException(PdfNamedAction.b("", 19));
					FlateEncoder.ᜀ (this.sourceStream, this.chunkLength - 8);
					this.ReadBoxHeader ();
				}
				this.ReadBoxHeader ();
				if (this.chunkType != 1768449138)
					throw new IOException(PdfNamedAction.b("", 19));
				this.height = this.ReadInt(4);
				this.width = this.ReadInt(4);
				this.version = this.ReadInt(2);
				this.bitDepth = this.ReadInt(1);
				FlateEncoder.ᜀ (this.sourceStream, 3);
				this.ReadBoxHeader ();
				if (this.chunkType == 1651532643) {
					this.chunkData = this.ReadBytes (this.chunkLength - 8);
				} else {
					while (this.chunkType == 1668246642) {
						if (this.entries == null)
							this.entries = new List<RawPdfImage.NullableIntList>();
						this.entries.Add (this.ReadColorSpecification ());
						// Errors are swallowed here; ReadBoxHeader assigns chunkType before it can
						// throw, so the loop continues only if that value still matches.
						try {
							this.ReadBoxHeader ();
						} catch (Exception) {
						}
					}
				}
			} else {
				if (this.chunkLength != -11534511)
					throw new IOException(PdfNamedAction.b("", 19));
				FlateEncoder.ᜀ (this.sourceStream, 4);
				int a_ = this.ReadInt(4);
				int num = this.ReadInt(4);
				int num2 = this.ReadInt(4);
				int num3 = this.ReadInt(4);
				FlateEncoder.ᜀ (this.sourceStream, 16);
				this.colorCount = this.ReadInt(2);
				this.bitDepth = 8;
				// Example: a_ = 100 and num2 = 20 give width 80.
				this.height = num - num3;
				this.width = a_ - num2;
			}
		} finally {
			if (this.sourceStream != null) {
				// Close errors are ignored so they cannot replace an exception already thrown by
				// the parse.
				try {
					this.sourceStream.Close ();
				} catch {
				}
				this.sourceStream = null;
			}
		}
	}

	private RawPdfImage.NullableIntList ReadColorSpecification() {
		int num = 8;
		RawPdfImage.NullableIntList list = new RawPdfImage.NullableIntList();
		for (int i = 0; i < 3; i++) {
			list.Add (this.ReadInt(1));
			num++;
		}
		// num counts the header plus the bytes read. A first byte other than 1 stores 0 without
		// reading, so with chunkLength 15 the remaining 4 bytes go to data.
		if (list.First () == 1) {
			list.Add (this.ReadInt(4));
			num += 4;
		} else {
			list.Add (0);
		}
		if (this.chunkLength - num > 0) {
			byte[] buffer = this.ReadBytes (this.chunkLength - num);
			list.SetData (buffer);
		}
		return list;
	}

	private void ReleaseResources() {
		// After Parse, sourceStream is normally already null.
		if (this.sourceStream != null) {
			this.sourceStream.Dispose ();
			this.sourceStream = null;
		}
		this.chunkData = null;
		if (this.entries != null) {
			this.entries.Clear ();
			this.entries = null;
		}
	}

	internal override void Save() {
		if (this.isWritten)
			return;
		((ImageObjectStream)this.Stream).ᜀ (PdfNamedAction.b("", 12), new PdfName (PdfNamedAction.b("", 12)));
		((ImageObjectStream)this.Stream).ᜀ (PdfNamedAction.b("", 12), new PdfName (PdfNamedAction.b("", 12)));
		((ImageObjectStream)this.Stream).ᜀ (PdfNamedAction.b("", 12), new PdfNumber (this.Width));
		((ImageObjectStream)this.Stream).ᜀ (PdfNamedAction.b("", 12), new PdfNumber (this.Height));
		((ImageObjectStream)this.Stream).ᜀ (PdfNamedAction.b("", 12), new PdfName (PdfNamedAction.b("", 12)));
		// The box layout never sets colorCount, so these entries come only from the other layout.
		if (this.colorCount > 0) {
			switch (this.colorCount) {
			case 1:
				((ImageObjectStream)this.Stream).ᜀ (PdfNamedAction.b("", 12), new PdfName (PdfNamedAction.b("", 12)));
				break;
			case 3:
				((ImageObjectStream)this.Stream).ᜀ (PdfNamedAction.b("", 12), new PdfName (PdfNamedAction.b("", 12)));
				break;
			default:
				((ImageObjectStream)this.Stream).ᜀ (PdfNamedAction.b("", 12), new PdfName (PdfNamedAction.b("", 12)));
				break;
			}
			((ImageObjectStream)this.Stream).ᜀ (PdfNamedAction.b("", 12), new PdfNumber (this.bitDepth));
		}
		// Setting isWritten here makes a repeated Save return at once.
		this.isWritten = true;
		this.Stream.ᜀ (false);
		this.ReleaseResources ();
	}

	internal override void Save(int A_0) {
		this.Save ();
	}
}
