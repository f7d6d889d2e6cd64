using System;
using System.IO;
using System.Collections.Generic;

using System.Drawing;
using LanvoDex.Graphics;

internal sealed class PngImage : PdfImage {

	internal override Image Thumbnail {
		get { return null; }
	}

	/// <summary>
	/// Gets the width of the image.
	/// </summary>
	public override int Width {
		get { return width; }
	}
	int width;

	/// <summary>
	/// Gets the height of the image.
	/// </summary>
	public override int Height {
		get { return height; }
	}
	int height;

	public override float HorizontalUnit {
		get { return PdfUnitConvertor.axfq; }
	}

	public override float VerticalUnit {
		get { return PdfUnitConvertor.axfr; }
	}

	Stream st;
	int length;
	int dataType;
	int components;
	List<PngRow> pngData;
	bool indexed;
	byte[] imageBytes;
	int metadatapos;
	int encoding;
	bool saved;

	///<summary>
	/// Creates a new instance of PngImage class from a specified file.
	/// </summary>
	///<param name="path">The file path from which to create the PngImage.</param>
	public PngImage(string path)
	: this(File.ReadAllBytes(path)) {

	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PngImage"/> class.
	/// </summary>
	/// <param name="array">The image as byte array.</param>
	public PngImage(byte[] array)
	: this(new MemoryStream(array)) { }

	/// <summary>
	/// Initializes a new instance of the <see cref="PngImage"/> class.
	/// </summary>
	/// <param name="stream">The image as stream.</param>
	public PngImage(Stream stream) {
		metadatapos = -1;
		st = stream;
		encoding = 1;
		Stream = new PdfStream(TextHelper.CopyToMemory(stream));
		ReadImageInformation();
	}

	/// <summary>
	/// Reads a binary coded number of a variable number of bytes from the stream.
	/// </summary>
	int ReadInt(int count) {
		int rval = 0;
		for (int biter = count - 1; biter >= 0; biter--)
			rval += st.ReadByte() << (biter << 3);
		return rval;
	}

	/// <summary>
	/// Reads the length and the type of the next box.
	/// </summary>
	void ReadBoxHeader() {
		length = ReadInt(4);
		dataType = ReadInt(4);
		if (length == 1) {
			if (ReadInt(4) != 0)
				throw new IOException("");
			length = ReadInt(4);
			if (length == 0)
				throw new ArgumentException("");
		} else if (length == 0) {
			throw new IOException("");
		}
	}

	/// <summary>
	/// Reads the image information and closes the source stream.
	/// </summary>
	void ReadImageInformation() {
		try {
			length = ReadInt(4);
			if (length == 12) {
				indexed = true;
				dataType = ReadInt(4);
				if (dataType != 1783636000)
					throw new IOException("");
				if (ReadInt(4) != 218793738)
					throw new IOException("");
				ReadBoxHeader();
				if (dataType != 1718909296)
					throw new IOException("");
				BitUtility.amfq(st, length - 8);
				ReadBoxHeader();
				while (dataType != 1785737832) {
					if (dataType == 1785737827)
						throw new IOException("");
					BitUtility.amfq(st, length - 8);
					ReadBoxHeader();
				}
				ReadBoxHeader();
				if (dataType != 1768449138)
					throw new IOException("");
				width = ReadInt(4);
				height = ReadInt(4);
				components = ReadInt(2);
				encoding = ReadInt(1);
				BitUtility.amfq(st, 3);
				ReadBoxHeader();
				if (dataType == 1651532643) {
					imageBytes = ReadBoxData(length - 8);
				} else if (dataType == 1668246642) {
					do {
						if (pngData == null)
							pngData = new List<PngRow>();
						pngData.Add(ReadData());
						try {
							ReadBoxHeader();
						} catch (Exception) {
						}
					} while (dataType == 1668246642);
				}
			} else if (length == -11534511) {
				BitUtility.amfq(st, 4);
				int ara = ReadInt(4);
				int araa = ReadInt(4);
				int araaa = ReadInt(4);
				int arara = ReadInt(4);
				BitUtility.amfq(st, 16);
				metadatapos = ReadInt(2);
				encoding = 8;
				width = araa - arara;
				height = ara - araaa;
			} else {
				throw new IOException("");
			}
		} finally {
			if (st != null) {
				try {
					st.Close();
				} catch {
				}
				st = null;
			}
		}
	}

	PngRow ReadData() {
		int num = 8;
		PngRow rr = new PngRow();
		for (int num1 = 0; num1 < 3; num1++) {
			rr.Add(ReadInt(1));
			num++;
		}
		if (rr.FirstValue() == 1) {
			rr.Add(ReadInt(4));
			num += 4;
		} else {
			rr.Add(0);
		}
		if (length - num > 0) {
			rr.SetBytes(ReadBoxData(length - num));
		}
		return rr;
	}

	/// <summary>
	/// Reads the given number of box data bytes, which must be present in the stream.
	/// </summary>
	private byte[] ReadBoxData(int count) {
		if (count < 0)
			throw new IOException("");
		if (st.CanSeek) {
			if (count > st.Length - st.Position)
				throw new IOException("");
			byte[] data = new byte[count];
			st.Read(data, 0, count);
			return data;
		}
		using (MemoryStream ms = new MemoryStream()) {
			byte[] buffer = new byte[4096];
			int remaining = count;
			while (remaining > 0) {
				int read = st.Read(buffer, 0, Math.Min(buffer.Length, remaining));
				if (read <= 0)
					throw new IOException("");
				ms.Write(buffer, 0, read);
				remaining -= read;
			}
			return ms.ToArray();
		}
	}

	private int ComponentCount() {
		return components;
	}

	private byte[] BinaryData() {
		return imageBytes;
	}

	private List<PngRow> RetrieveData() {
		return pngData;
	}

	private bool IsIndexed() {
		return indexed;
	}

	/// <summary>
	/// Closes the underlying image.
	/// </summary>
	void CloseImage()
	{
		if (st != null) {
			st.Dispose();
			st = null;
		}
		if (imageBytes != null)
			imageBytes = null;
		if (pngData != null) {
			pngData.Clear();
			pngData = null;
		}
	}

	/// <summary>
	/// Writes the image entries to the stream and releases the source data.
	/// </summary>
	internal override void Save() {
		if (saved)
			return;
		Stream.kkp("", new PdfName(""));
		Stream.kkp("", new PdfName(""));
		Stream.kkp("", new PdfNumber(Width));
		Stream.kkp("", new PdfNumber(Height));
		Stream.kkp("", new PdfName(""));
		if (metadatapos > 0) {
			switch (metadatapos) {
				case 1:
					Stream.kkp("", new PdfName(""));
					break;
				case 3:
					Stream.kkp("", new PdfName(""));
					break;
				default:
					Stream.kkp("", new PdfName(""));
					break;
			}
			Stream.kkp("", new PdfNumber(encoding));
		}
		saved = true;
		Stream.thk(false);
		CloseImage();
	}

	internal override void Save(int A_0) {
		Save();
	}

	internal class PngRow : List<System.Nullable<int>> {
		byte[] bytes;
		public System.Nullable<int> FirstValue() { return (Count > 0) ? this[0] : null; }
		public System.Nullable<int> SecondValue() { return (Count > 1) ? this[1] : null; }
		public System.Nullable<int> ThirdValue() { return (Count > 2) ? this[2] : null; }
		public System.Nullable<int> FourthValue() { return (Count > 3) ? this[3] : null; }
		public byte[] GetBytes() { return bytes; }
		internal void SetBytes(byte[] A_0) { bytes = A_0; }
	}
}
