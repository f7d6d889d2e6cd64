/// <summary>
/// Holds one embedded picture: a kind code, pixel width and height, a resolution, a PictureOptions
/// header and a PictureRecord that carries the image bytes. Load, reached through the byte-array
/// constructor or SetImage, uses ReadDimensions to classify and size raw image data. It then
/// compresses metafiles, keeps JPEG and PNG as they are, and re-encodes every other kind as PNG.
/// The header payload is set to a ByteConverter digest of the stored bytes. WriteBytes and
/// SerializeRecord write the header and record fields into a byte layout, and LoadFromBytes parses
/// SerializeRecord's layout back. ExportData and GetFormat turn the stored bytes back into a usable
/// image.
/// </summary>
internal class Picture2 {
	/// <summary>
	/// Compared with the first four bytes of a WMF in ReadDimensions; on a match the stream is left
	/// at byte 22 instead of being rewound.
	/// </summary>
	private const int PlaceableWmfKey = -1698247209;

	private PictureOptions options;

	private PictureRecord record;

	private int width;

	private int height;

	/// <summary>
	/// Comes from the source DpiX in Load or from the dpi argument in LoadFromBytes, and is
	/// recomputed there for kind 3; WriteBytes scales kind-3 bounds by resolution/96.
	/// </summary>
	private int resolution;

	/// <summary>
	/// Kind code that drives every switch here; it starts at 5, which GetFormat reports as JPEG,
	/// until Load, LoadFromBytes or SetKind changes it.
	/// </summary>
	private byte kind = 5;

	/// <summary>
	/// Uses one dpi for both axes; Load derives kind, size, payload and record from the bytes.
	/// </summary>
	internal Picture2(byte[] data, int dpi) {
		this.Load(data, dpi, dpi);
	}

	/// <summary>
	/// Builds a picture at 96 dpi with a new header and record and no loaded image; kind keeps its
	/// initial value.
	/// </summary>
	internal Picture2() {
		resolution = 96;
		options = new PictureOptions();
		record = new PictureRecord(this);
	}

	/// <summary>
	/// With no record or no bytes the result is Bmp, as it is for unlisted kinds. Kinds 0, 1, 32
	/// and 255 map to no single format, so the bytes are decoded by DetectFormat, which throws when
	/// System.Drawing cannot read them.
	/// </summary>
	public System.Drawing.Imaging.ImageFormat GetFormat()
	{
		if (GetRecord() == null || GetRecord().ImageBytes() == null)
		{
			return System.Drawing.Imaging.ImageFormat.Bmp;
		}
		switch (GetKind())
		{
		case 0:
		case 1:
		case 32:
		case 255:
			return DetectFormat(GetRecord().ImageBytes());
		case 2:
		case 4:
			return System.Drawing.Imaging.ImageFormat.Emf;
		case 3:
			return System.Drawing.Imaging.ImageFormat.Wmf;
		case 5:
			return System.Drawing.Imaging.ImageFormat.Jpeg;
		case 6:
			return System.Drawing.Imaging.ImageFormat.Png;
		case 253:
			return System.Drawing.Imaging.ImageFormat.Gif;
		default:
			return System.Drawing.Imaging.ImageFormat.Bmp;
		}
	}

	/// <summary>
	/// Kinds that store a whole image return the stored bytes. Kinds 2, 3 and 4 hold bytes that
	/// Load compressed, so MetafileEncoder rebuilds them with two flags choosing the variant, plus
	/// size, resolution and record Position. Kind 7 gets a bitmap file header, and any other kind
	/// gives null.
	/// </summary>
	internal byte[] ExportData()
	{
		if (GetRecord().ImageBytes() == null)
		{
			return null;
		}
		switch (GetKind())
		{
		case 0:
		case 1:
		case 5:
		case 6:
		case 32:
		case 252:
		case 253:
		case 254:
		case 255:
			return GetRecord().ImageBytes();
		case 2:
			return MetafileEncoder.WrapMetafileHeader(false, false, this.GetWidth(), GetHeight(), GetResolution(), GetRecord().ImageBytes(), GetRecord().Position);
		case 3:
			return MetafileEncoder.WrapMetafileHeader(true, false, this.GetWidth(), GetHeight(), GetResolution(), GetRecord().ImageBytes(), GetRecord().Position);
		case 4:
			return MetafileEncoder.WrapMetafileHeader(false, true, this.GetWidth(), GetHeight(), GetResolution(), GetRecord().ImageBytes(), GetRecord().Position);
		case 7:
			return EnsureBmpHeader(GetRecord().ImageBytes());
		default:
			return null;
		}
	}

	/// <summary>
	/// Loads at a fixed 96 dpi on both axes.
	/// </summary>
	internal void SetImage(byte[] data)
	{
		this.Load(data, 96, 96);
	}

	/// <summary>
	/// Replaces all picture state from raw image file bytes. length starts as the input length and
	/// changes only for metafiles, where it becomes the count of bytes after the position
	/// ReadDimensions left; PictureRecord receives it with the stored bytes.
	/// </summary>
	internal void Load(byte[] data, int horizontalDpi, int verticalDpi)
	{
		int length = data.Length;
		System.IO.MemoryStream input = new System.IO.MemoryStream(data);
		// ReadDimensions reads the whole stream, then rewinds it, or leaves it at byte 22 for a
		// WMF that starts with PlaceableWmfKey.
		int[] info = Picture2.ReadDimensions(input, horizontalDpi, verticalDpi);
		byte imageKind = (byte)info[0];
		int imageWidth = info[1];
		int imageHeight = info[2];
		switch (imageKind)
		{
		case 2:
		case 3:
		case 4:
			// Only the bytes after the current position are kept, so the 22-byte prefix of a
			// matching WMF is dropped before compression.
			length = (int)(input.Length - input.Position);
			data = new byte[length];
			input.Read(data, 0, data.Length);
			data = MetafileEncoder.CompressData(data);
			break;
		case 5:
		case 6:
			// The stream was rewound, so the complete JPEG or PNG file is stored.
			data = new byte[(int)input.Length];
			input.Read(data, 0, data.Length);
			break;
		// GIF is re-encoded as PNG and stored as kind 6. info[4] is 0 when the source reported 96
		// dpi; the bitmap is then set to 96 dpi and the size is recomputed from the new PNG bytes,
		// e.g. a physical width of 144 at 96 dpi gives (int)(144*96/72+0.5) = 192.
		case 253:
		{
			imageKind = 6;
			System.IO.MemoryStream pngStream = new System.IO.MemoryStream();
			System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(input);
			if (info[4] == 0)
			{
				bitmap.SetResolution(96f, 96f);
			}
			bitmap.Save(pngStream, System.Drawing.Imaging.ImageFormat.Png);
			bitmap.Dispose();
			if (info[4] == 0)
			{
				ImageBounds bounds = ImageHelper.ParseWmfMetadata(pngStream.ToArray());
				imageWidth = (int)(bounds.PhysicalWidth() * horizontalDpi / 72.0 + 0.5);
				imageHeight = (int)(bounds.PhysicalHeight() * verticalDpi / 72.0 + 0.5);
			}
			// Rewound so PngStreamWriter reads the PNG from its start; it also receives the
			// original GIF bytes, and its output becomes the stored data.
			pngStream.Position = 0L;
			System.IO.MemoryStream output = new System.IO.MemoryStream();
			PngStreamWriter writer = new PngStreamWriter(data, output);
			writer.chunk_handle_OnChunk(pngStream);
			pngStream.Close();
			data = output.ToArray();
			output.Close();
			break;
		}
		// Unknown, TIFF and BMP codes all arrive here and are converted to PNG the same way,
		// without PngStreamWriter.
		default:
		{
			imageKind = 6;
			System.IO.MemoryStream pngStream = new System.IO.MemoryStream();
			System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(input);
			if (info[4] == 0)
			{
				bitmap.SetResolution(96f, 96f);
			}
			bitmap.Save(pngStream, System.Drawing.Imaging.ImageFormat.Png);
			bitmap.Dispose();
			data = pngStream.ToArray();
			if (info[4] == 0)
			{
				ImageBounds bounds = ImageHelper.ParseWmfMetadata(data);
				imageWidth = (int)(bounds.PhysicalWidth() * horizontalDpi / 72.0 + 0.5);
				imageHeight = (int)(bounds.PhysicalHeight() * verticalDpi / 72.0 + 0.5);
			}
			pngStream.Close();
			break;
		}
		}
		// The digest is taken from the final stored bytes, not the input; WriteBytes and
		// SerializeRecord copy 16 bytes from it, so it must be at least 16 long.
		byte[] digest = ByteConverter.ConvertBytes(data);
		this.options = new PictureOptions();
		this.options.Payload = digest;
		this.kind = imageKind;
		// Both header bytes mirror the kind; WriteBytes emits them at offsets 8 and 9.
		this.options.Major = imageKind;
		this.options.Minor = imageKind;
		this.record = new PictureRecord(this, data, length);
		this.resolution = info[3];
		this.height = imageHeight;
		this.width = imageWidth;
		this.resolution = info[3];
	}

	/// <summary>
	/// Returns five ints: kind code, width, height, horizontal dpi, and a flag that is 0 only when
	/// that dpi is exactly 96. Sizes convert the physical size with the given dpi, e.g. 72 at 150
	/// dpi gives 150. Any exception returns the array as filled so far, with kind 1 preset, after
	/// rewinding a seekable stream.
	/// </summary>
	internal static int[] ReadDimensions(System.IO.Stream stream, int horizontalDpi, int verticalDpi)
	{
		int[] info = new int[5];
		info[0] = 1;
		byte[] buffer = null;
		try
		{
			// Reads from the current position into a buffer sized to the full length, so callers
			// pass a stream at position 0.
			buffer = new byte[(int)stream.Length];
			stream.Read(buffer, 0, buffer.Length);
			ImageEncoding encoding = ImageHelper.DetectFormatFromBytes(buffer);
			ImageBounds bounds = ImageHelper.ParseMetadata(buffer);
			// Unknown and TIFF share kind 1; encodings not listed keep the preset 1.
			switch (encoding)
			{
			case ImageEncoding.Unknown:
				info[0] = 1;
				break;
			case ImageEncoding.Emf:
				info[0] = 2;
				break;
			case ImageEncoding.Wmf:
				info[0] = 3;
				break;
			case ImageEncoding.Pict:
				info[0] = 4;
				break;
			case ImageEncoding.Jpeg:
				info[0] = 5;
				break;
			case ImageEncoding.Png:
				info[0] = 6;
				break;
			case ImageEncoding.Bmp:
				info[0] = 254;
				break;
			case ImageEncoding.Gif:
				info[0] = 253;
				break;
			case ImageEncoding.Tiff:
				info[0] = 1;
				break;
			}
			info[1] = (int)(bounds.PhysicalWidth() * horizontalDpi / 72.0 + 0.5);
			info[2] = (int)(bounds.PhysicalHeight() * verticalDpi / 72.0 + 0.5);
			info[3] = (int)bounds.DpiX();
			info[4] = (info[3] == 96) ? 0 : 1;
		}
		catch (System.Exception)
		{
			if (stream.CanSeek)
			{
				stream.Seek(0L, System.IO.SeekOrigin.Begin);
			}
			return info;
		}
		// A non-seekable stream is returned where the read left it.
		if (!stream.CanSeek)
		{
			return info;
		}
		// Anything but a WMF is rewound to 0; a WMF is left at byte 22 only if its first four
		// bytes equal PlaceableWmfKey.
		if (info[0] != 3)
		{
			stream.Seek(0L, System.IO.SeekOrigin.Begin);
			return info;
		}
		if (buffer == null || System.BitConverter.ToInt32(buffer, 0) == PlaceableWmfKey)
		{
			stream.Seek(22L, System.IO.SeekOrigin.Begin);
		}
		else
		{
			stream.Seek(0L, System.IO.SeekOrigin.Begin);
		}
		return info;
	}

	/// <summary>
	/// Rescales the width and height in a ReadDimensions-style array in place by target/source,
	/// e.g. width 200 with target 50 and source 100 becomes 100. A zero source size returns the
	/// array unchanged, which avoids dividing by zero. Kinds 2, 4 and 7 are never scaled, and kinds
	/// 3 and 254 only when scaleMetafile is true.
	/// </summary>
	internal static int[] ScaleDimensions(int[] dimensions, bool scaleMetafile, double sourceWidth, double sourceHeight, int targetWidth, int targetHeight)
	{
		if (sourceWidth == 0.0 || sourceHeight == 0.0)
		{
			return dimensions;
		}
		int imageKind = dimensions[0];
		switch (imageKind)
		{
		case 2:
		case 4:
		case 7:
			return dimensions;
		case 3:
		case 254:
			if (!scaleMetafile)
			{
				return dimensions;
			}
			break;
		}
		dimensions[1] = (int)(dimensions[1] * targetWidth / sourceWidth + 0.5);
		dimensions[2] = (int)(dimensions[2] * targetHeight / sourceHeight + 0.5);
		return dimensions;
	}

	/// <summary>
	/// Reports the format System.Drawing recognised; both the image and the stream are disposed
	/// before returning.
	/// </summary>
	internal static System.Drawing.Imaging.ImageFormat DetectFormat(byte[] data)
	{
		using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
		using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
		{
			return image.RawFormat;
		}
	}

	/// <summary>
	/// Prepends a 14-byte bitmap file header to bytes that begin with an info header, unless the
	/// first two bytes are already 66 and 77. That check sits outside the try, so data needs at
	/// least two bytes; later reads past the end return the input unchanged.
	/// </summary>
	internal static byte[] EnsureBmpHeader(byte[] data)
	{
		if (data[0] == 66 && data[1] == 77)
		{
			return data;
		}
		byte[] result;
		try
		{
			// Reads an int at offset 20 so that input shorter than 24 bytes throws and takes the
			// unchanged-return path.
			System.BitConverter.ToInt32(data, 20);
			byte[] array = new byte[data.Length + 14];
			array[0] = 66;
			array[1] = 77;
			System.Array.Copy(System.BitConverter.GetBytes(array.Length), 0, array, 2, 4);
			// Pixel data starts after the 14-byte file header and the info header, whose size is
			// the first int of the input.
			int pixelOffset = 14 + System.BitConverter.ToInt32(data, 0);
			int bitCount = System.BitConverter.ToUInt16(data, 14);
			// A palette exists for 1 to 8 bits per pixel, and a count of 0 means 2^bits entries,
			// e.g. 8 bits gives 256 entries of 4 bytes, which moves the offset 1024 bytes further.
			if (bitCount > 0 && bitCount <= 8)
			{
				int colours = System.BitConverter.ToInt32(data, 32);
				if (colours == 0)
				{
					colours = 1 << bitCount;
				}
				pixelOffset += colours * 4;
			}
			System.Array.Copy(System.BitConverter.GetBytes(pixelOffset), 0, array, 10, 4);
			System.Array.Copy(data, 0, array, 14, data.Length);
			result = array;
		}
		catch
		{
			result = data;
		}
		return result;
	}

	/// <summary>
	/// Creates a new header and record for this picture, fills them through their own CopyFrom,
	/// then copies kind, size and resolution.
	/// </summary>
	internal void CopyFrom(Picture2 other)
	{
		this.options = new PictureOptions();
		this.options.CopyFrom(other.GetHeader());
		this.kind = other.kind;
		this.record = new PictureRecord(this);
		this.record.CopyFrom(other.record);
		this.height = other.height;
		this.width = other.width;
		this.resolution = other.resolution;
	}

	/// <summary>
	/// Returns 36 for a zero-size record, otherwise the record size plus 8 plus 36, e.g. 1000 gives
	/// 1044, the same value WriteBytes puts at offset 4.
	/// </summary>
	internal uint GetPayloadSize()
	{
		uint num = this.record.TotalSize();
		if (num != 0)
		{
			return num + 8u + 36u;
		}
		return 36u;
	}

	/// <summary>
	/// Decides on whether image bytes exist and uses PayloadSize instead of TotalSize; otherwise it
	/// follows the same 36 plus 8 layout.
	/// </summary>
	internal int GetTotalSize()
	{
		if (GetRecord().ImageBytes() == null)
		{
			return 36;
		}
		return this.record.PayloadSize() + 8 + 36;
	}

	/// <summary>
	/// Writes the header and, when image bytes exist, the record fields, but not the image bytes,
	/// which only SerializeRecord appends. The first ushort has 2 in its low four bits and the kind
	/// above them, e.g. kind 6 gives 0x62.
	/// </summary>
	internal void WriteBytes(byte[] buffer)
	{
		ushort header = 2;
		header |= (ushort)(this.kind << 4);
		System.Array.Copy(System.BitConverter.GetBytes(header), 0, buffer, 0, 2);
		buffer[2] = 7;
		buffer[3] = 240;
		// The size at offset 4 counts the 36-byte body plus, for a non-empty record, its 8-byte
		// header and content.
		uint recordSize = GetRecord().TotalSize();
		if (recordSize != 0)
		{
			System.Array.Copy(System.BitConverter.GetBytes(recordSize + 8u + 36u), 0, buffer, 4, 4);
		}
		else
		{
			System.Array.Copy(System.BitConverter.GetBytes(recordSize + 36u), 0, buffer, 4, 4);
		}
		// The body holds the kind bytes, 16 digest bytes, flags, record size plus 8, and RefCount.
		// Four bytes are left as they were, followed by Reserved1 and a zero, so offset reaches
		// 44.
		int offset = 8;
		buffer[offset] = this.options.Major;
		buffer[offset + 1] = this.options.Minor;
		offset += 2;
		System.Array.Copy(this.options.Payload, 0, buffer, offset, 16);
		offset += 16;
		System.Array.Copy(System.BitConverter.GetBytes(this.options.Flags), 0, buffer, offset, 2);
		System.Array.Copy(System.BitConverter.GetBytes(recordSize + 8u), 0, buffer, offset + 2, 4);
		System.Array.Copy(System.BitConverter.GetBytes(this.options.RefCount), 0, buffer, offset + 6, 4);
		buffer[offset + 14] = this.options.Reserved1;
		buffer[offset + 15] = 0;
		offset += 18;
		if (GetRecord().ImageBytes() == null)
		{
			return;
		}
		// The version fills the upper 12 bits of the first ushort; record type and size follow.
		ushort recordHeader = (ushort)(GetRecord().RecordVersion() << 4);
		System.Array.Copy(System.BitConverter.GetBytes(recordHeader), 0, buffer, offset, 2);
		recordHeader = GetRecord().RecordType();
		System.Array.Copy(System.BitConverter.GetBytes(recordHeader), 0, buffer, offset + 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes(recordSize), 0, buffer, offset + 4, 4);
		offset += 8;
		if (this.record.ExtraData() != null)
		{
			System.Array.Copy(this.record.ExtraData(), 0, buffer, offset, this.record.ExtraData().Length);
			offset += this.record.ExtraData().Length;
		}
		System.Array.Copy(this.options.Payload, 0, buffer, offset, 16);
		offset += 16;
		// A record without extra data ends with one marker byte. Otherwise the fields are
		// Position, a bounds rectangle of 0, 0, width, height, the scaled sizes, the image length,
		// then priority and status.
		if (!GetRecord().HasExtraData())
		{
			buffer[offset] = GetRecord().Marker;
			offset++;
			return;
		}
		System.Array.Copy(System.BitConverter.GetBytes(GetRecord().Position), 0, buffer, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(0), 0, buffer, offset, 4);
		System.Array.Copy(System.BitConverter.GetBytes(0), 0, buffer, offset + 4, 4);
		int value = this.GetWidth();
		// Kind 3 at a resolution other than 96 has its bounds scaled, e.g. width 200 at 144 gives
		// 300; LoadFromBytes inverts this as 300*96/200 = 144.
		if (GetKind() == 3 && this.resolution != 96)
		{
			value = (int)(value * this.resolution / 96f + 0.5);
		}
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, offset + 8, 4);
		value = GetHeight();
		if (GetKind() == 3 && this.resolution != 96)
		{
			value = (int)(value * this.resolution / 96f + 0.5);
		}
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, offset + 12, 4);
		offset += 16;
		// Sizes are also written as pixels/96*914400, e.g. 96 gives 914400; LoadFromBytes divides
		// by 914400 and multiplies by its dpi.
		value = (int)(this.GetWidth() / 96f * 914400f + 0.5);
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, offset, 4);
		value = (int)(GetHeight() / 96f * 914400f + 0.5);
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, offset + 4, 4);
		offset += 8;
		value = GetRecord().ImageBytes().Length;
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, offset, 4);
		offset += 4;
		buffer[offset] = GetRecord().Priority;
		buffer[offset + 1] = GetRecord().Status;
		offset += 2;
	}

	/// <summary>
	/// Builds the record alone, header, fields and image bytes, in an array of TotalSize plus 8,
	/// with the same field layout WriteBytes uses; TotalSize must cover all of it or Array.Copy
	/// throws.
	/// </summary>
	internal byte[] SerializeRecord()
	{
		uint recordSize = GetRecord().TotalSize();
		byte[] array = new byte[(int)recordSize + 8];
		int offset = 0;
		ushort recordHeader = (ushort)(GetRecord().RecordVersion() << 4);
		System.Array.Copy(System.BitConverter.GetBytes(recordHeader), 0, array, offset, 2);
		recordHeader = GetRecord().RecordType();
		System.Array.Copy(System.BitConverter.GetBytes(recordHeader), 0, array, offset + 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes(recordSize), 0, array, offset + 4, 4);
		offset += 8;
		if (this.record.ExtraData() != null)
		{
			System.Array.Copy(this.record.ExtraData(), 0, array, offset, this.record.ExtraData().Length);
			offset += this.record.ExtraData().Length;
		}
		System.Array.Copy(this.options.Payload, 0, array, offset, 16);
		offset += 16;
		if (!GetRecord().HasExtraData())
		{
			array[offset] = GetRecord().Marker;
			offset++;
		}
		else
		{
			System.Array.Copy(System.BitConverter.GetBytes(GetRecord().Position), 0, array, offset, 4);
			offset += 4;
			System.Array.Copy(System.BitConverter.GetBytes(0), 0, array, offset, 4);
			System.Array.Copy(System.BitConverter.GetBytes(0), 0, array, offset + 4, 4);
			int value = this.GetWidth();
			if (GetKind() == 3 && this.resolution != 96)
			{
				value = (int)(value * this.resolution / 96f + 0.5);
			}
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, array, offset + 8, 4);
			value = GetHeight();
			if (GetKind() == 3 && this.resolution != 96)
			{
				value = (int)(value * this.resolution / 96f + 0.5);
			}
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, array, offset + 12, 4);
			offset += 16;
			value = (int)(this.GetWidth() / 96f * 914400f + 0.5);
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, array, offset, 4);
			value = (int)(GetHeight() / 96f * 914400f + 0.5);
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, array, offset + 4, 4);
			offset += 8;
			value = GetRecord().ImageBytes().Length;
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, array, offset, 4);
			offset += 4;
			array[offset] = GetRecord().Priority;
			array[offset + 1] = GetRecord().Status;
			offset += 2;
		}
		if (GetRecord().ImageBytes() != null)
		{
			System.Array.Copy(GetRecord().ImageBytes(), 0, array, offset, GetRecord().ImageBytes().Length);
		}
		return array;
	}

	/// <summary>
	/// Parses the layout SerializeRecord writes into a new header and record. Versions not listed
	/// leave the kind as it was, and the digest is recomputed from the parsed image bytes instead
	/// of being read.
	/// </summary>
	internal void LoadFromBytes(byte[] data, int dpi)
	{
		this.resolution = dpi;
		this.options = new PictureOptions();
		this.record = new PictureRecord(this);
		int offset = 0;
		PictureRecord current = this.record;
		current.RecordVersion((short)(System.BitConverter.ToUInt16(data, offset) >> 4));
		current.RecordType(System.BitConverter.ToUInt16(data, offset + 2));
		short instance = current.RecordVersion();
		switch (instance)
		{
		case 534:
		case 535:
			this.SetKind(3);
			break;
		case 980:
		case 981:
			this.SetKind(2);
			break;
		case 1130:
		case 1131:
			this.SetKind(5);
			break;
		case 1346:
		case 1347:
			this.SetKind(4);
			break;
		case 1760:
		case 1761:
			this.SetKind(6);
			break;
		case 1960:
		case 1961:
			this.SetKind(7);
			break;
		}
		System.BitConverter.ToInt32(data, offset + 4);
		offset += 8;
		// Each listed pair differs by one, so XOR with the even value is 1 only for the odd
		// version, e.g. 1347 ^ 1346 = 1; that version carries an extra 16-byte id. Kinds 2, 3 and
		// 5 never do.
		bool hasSecondId = false;
		switch (GetKind())
		{
		case 4:
			hasSecondId = (current.RecordVersion() ^ 1346) == 1;
			break;
		case 6:
			hasSecondId = (current.RecordVersion() ^ 1760) == 1;
			break;
		case 7:
			hasSecondId = (current.RecordVersion() ^ 1960) == 1;
			break;
		}
		if (!current.HasExtraData())
		{
			if (hasSecondId)
			{
				current.ExtraData(new byte[16]);
				System.Array.Copy(data, offset, current.ExtraData(), 0, 16);
				offset += 16;
			}
			// Skips the 16 digest bytes and reads the marker after them.
			current.Marker = data[offset + 16];
			offset += 17;
		}
		else
		{
			if (hasSecondId)
			{
				current.ExtraData(new byte[16]);
				System.Array.Copy(data, offset, current.ExtraData(), 0, 16);
				offset += 16;
			}
			offset += 16;
			current.Position = System.BitConverter.ToInt32(data, offset);
			offset += 4;
			// The bounds width is right minus left; the scaled sizes after it convert back to
			// pixels, e.g. 914400 at dpi 96 gives 96.
			int boundsWidth = System.BitConverter.ToInt32(data, offset + 8) - System.BitConverter.ToInt32(data, offset);
			offset += 16;
			this.SetWidth((int)(System.BitConverter.ToInt32(data, offset) * (double)dpi / 914400 + 0.5));
			this.SetHeight((int)(System.BitConverter.ToInt32(data, offset + 4) * (double)dpi / 914400 + 0.5));
			// Skipped for zero width, since the division would fail.
			if (GetKind() == 3 && this.GetWidth() != 0)
			{
				SetResolution(boundsWidth * 96 / this.GetWidth());
			}
			// Skips the scaled sizes and the stored image length; the length is taken from the
			// remaining data instead.
			offset += 8;
			offset += 4;
			current.Priority = data[offset];
			current.Status = data[offset + 1];
			offset += 2;
		}
		// Everything after the fields is treated as image bytes, so the data must end where the
		// image does.
		int length = data.Length - offset;
		current.ImageBytes(new byte[length]);
		System.Array.Copy(data, offset, current.ImageBytes(), 0, length);
		byte[] digest = ByteConverter.ConvertBytes(current.ImageBytes());
		GetHeader().Payload = digest;
		// With extra data the size came from the fields. Otherwise kind 7 reads ints at image
		// offsets 4 and 8, and other kinds ask GraphicsUtilities, keeping the previous size if
		// that throws.
		if (GetRecord().HasExtraData())
		{
			return;
		}
		if (GetKind() != 7)
		{
			try
			{
				int[] size = GraphicsUtilities.GetImagePixelSize(GetKind() == 254, current.ImageBytes(), dpi);
				this.SetWidth(size[0]);
				this.SetHeight(size[1]);
			}
			catch
			{
			}
			return;
		}
		this.SetWidth(System.BitConverter.ToInt32(current.ImageBytes(), 4));
		this.SetHeight(System.BitConverter.ToInt32(current.ImageBytes(), 8));
	}

	internal PictureRecord GetRecord()
	{
		return record;
	}

	internal PictureOptions GetHeader()
	{
		return this.options;
	}

	/// <summary>
	/// Returns the header's digest, not the image bytes held by the record.
	/// </summary>
	internal byte[] GetData()
	{
		return options.Payload;
	}

	/// <summary>
	/// Like MarkRevised, raises the header's RefCount by one; WriteBytes writes it after the record
	/// size.
	/// </summary>
	internal void IncrementRevision()
	{
		GetHeader().RefCount++;
	}

	internal void MarkRevised()
	{
		GetHeader().RefCount++;
	}

	internal int GetWidth()
	{
		return this.width;
	}

	internal void SetWidth(int value)
	{
		this.width = value;
	}

	internal int GetHeight()
	{
		return height;
	}

	internal void SetHeight(int value)
	{
		height = value;
	}

	internal int GetResolution()
	{
		return this.resolution;
	}

	internal void SetResolution(int value)
	{
		resolution = value;
	}

	internal byte GetKind()
	{
		return kind;
	}

	internal void SetKind(byte value)
	{
		this.kind = value;
	}
}
