internal sealed partial class JpegImage : LanvoDex.Graphics.PdfImage {
	/// <summary>
	/// Reads the whole file into memory and passes it on through the byte-array constructor, so the
	/// file is not held open after construction.
	/// </summary>
	public JpegImage(string path) : this(System.IO.File.ReadAllBytes(path)) {
	}

	public JpegImage(byte[] data) : this(new System.IO.MemoryStream(data)) {
	}
	/// <summary>
	/// Copies the entire stream into the PDF content stream first, then parses the header from the
	/// same stream. The stream must be seekable because ReadHeader rewinds it to position 0, and
	/// Save later disposes it, so this object owns the stream from here on.
	/// </summary>
	public JpegImage(System.IO.Stream stream) {
		int stringKey = 12;
		// NaN physical sizes and -1 for frame index and component count mark values not yet known;
		// ReadHeader overwrites componentCount only when it reaches a supported frame segment.
		physicalWidth = float.NaN;
		physicalHeight = float.NaN;
		frameIndex = -1;
		componentCount = -1;
		bitsPerComponent = 1;
		formatName = LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey);
		formatId = System.Guid.Empty;
		quality = 100f;
		imageStream = stream;
		Stream = new ContentStream(BufferStreams.ReadAll(stream));
		ReadHeader();
	}

	/// <summary>
	/// A positive horizontalDpi is one ReadHeader found in the file's metadata; zero or less falls
	/// back to the converter's default resolution. VerticalResolution follows the same rule.
	/// </summary>
	public override float HorizontalResolution {
		get {
			if (horizontalDpi > 0) {
				return horizontalDpi;
			}
			return LanvoDex.Graphics.PdfUnitConvertor.HorizontalResolution;
		}
	}

	public override float VerticalResolution {
		get {
			if (verticalDpi > 0) {
				return verticalDpi;
			}
			return LanvoDex.Graphics.PdfUnitConvertor.VerticalResolution;
		}
	}

	public override int Width {
		get {
			return (int)pixelWidth;
		}
	}

	public override int Height {
		get {
			return (int)pixelHeight;
		}
	}

	internal override System.Drawing.Image ToImage {
		get {
			return null;
		}
	}

	/// <summary>
	/// Baseline frame markers are checked first, so a marker in that list is classified 0 even if
	/// another list held it too. Standalone markers give 2, unsupported frame markers give 1, and
	/// anything else gives -1, which ReadHeader treats as a segment to skip by its length.
	/// </summary>
	private static int ClassifyMarker(int marker) {
		for (int index = 0; index < BaselineFrameMarkers.Length; index++) {
			if (marker == BaselineFrameMarkers[index]) {
				return 0;
			}
		}
		for (int index = 0; index < StandaloneMarkers.Length; index++) {
			if (marker == StandaloneMarkers[index]) {
				return 2;
			}
		}
		for (int index = 0; index < UnsupportedFrameMarkers.Length; index++) {
			if (marker == UnsupportedFrameMarkers[index]) {
				return 1;
			}
		}
		return -1;
	}

	private void ReadHeader() {
		int stringKey = 4;
		// Rewinds because the constructor's ReadAll left the stream at its end.
		imageStream.Position = 0L;
		try {
			// Every IOException thrown inside this try is swallowed by the catch below, so a
			// malformed file ends parsing quietly and keeps whatever fields were already set.
			if (imageStream.ReadByte() != 255) {
				throw new System.IO.IOException(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey));
			}
			if (imageStream.ReadByte() != 216) {
				throw new System.IO.IOException(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey));
			}
			bool firstMarker = true;
			// Scans byte by byte for a 255 and then takes the following byte as the marker, so
			// padding or stray bytes between segments are passed over.
			while (true) {
				int value = imageStream.ReadByte();
				if (value < 0) {
					throw new System.IO.IOException(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey));
				}
				if (value != 255) {
					continue;
				}
				int marker = imageStream.ReadByte();
				// Only a 224 segment that comes before any other segment is read for density. Its
				// length field counts its own two bytes, which is why the remaining skips subtract
				// 2.
				if (firstMarker && marker == 224) {
					firstMarker = false;
					int length = StreamHelper.ReadUInt16(imageStream);
					if (length < 16) {
						StreamHelper.Skip(imageStream, length - 2);
						continue;
					}
					byte[] signature = new byte[JfifSignature.Length];
					int read = imageStream.Read(signature, 0, signature.Length);
					if (read != signature.Length) {
						throw new System.IO.IOException(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey));
					}
					bool isJfif = true;
					for (int index = 0; index < signature.Length; index++) {
						if (signature[index] != JfifSignature[index]) {
							isJfif = false;
							break;
						}
					}
					if (!isJfif) {
						StreamHelper.Skip(imageStream, length - 2 - signature.Length);
						continue;
					}
					// After two skipped bytes come a units byte and two 16-bit densities. Units 1
					// are used as given, units 2 are scaled by 2.54 and rounded, and any other
					// unit leaves the dpi fields untouched. For example, a density of 118 becomes
					// (int)(299.72 + 0.5) = 300.
					StreamHelper.Skip(imageStream, 2);
					int units = imageStream.ReadByte();
					int xDensity = StreamHelper.ReadUInt16(imageStream);
					int yDensity = StreamHelper.ReadUInt16(imageStream);
					if (units == 1) {
						horizontalDpi = xDensity;
						verticalDpi = yDensity;
					} else if (units == 2) {
						horizontalDpi = (int)(xDensity * 2.54f + 0.5f);
						verticalDpi = (int)(yDensity * 2.54f + 0.5f);
					}
					// The 7 covers the two skipped bytes, the units byte and the two 2-byte
					// densities, so the stream lands on the next segment.
					StreamHelper.Skip(imageStream, length - 2 - signature.Length - 7);
					continue;
				}
				if (marker == 238) {
					int length = StreamHelper.ReadUInt16(imageStream) - 2;
					byte[] data = new byte[length];
					for (int index = 0; index < length; index++) {
						data[index] = (byte)imageStream.ReadByte();
					}
					if (data.Length < 12) {
						continue;
					}
					// The first five bytes are compared without regard to case, using the current
					// culture, and a match sets isAdobe, which Save uses for four-component
					// images.
					string identifier = System.Text.Encoding.ASCII.GetString(data, 0, 5);
					if (identifier.Equals(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), System.StringComparison.CurrentCultureIgnoreCase)) {
						isAdobe = true;
					}
					continue;
				}
				if (marker == 226) {
					int length = StreamHelper.ReadUInt16(imageStream) - 2;
					byte[] chunk = new byte[length];
					for (int index = 0; index < length; index++) {
						chunk[index] = (byte)imageStream.ReadByte();
					}
					if (chunk.Length < 14) {
						continue;
					}
					// Chunks carry a 14-byte header: an 11-byte identifier, then a sequence number
					// at byte 12 and a total count at byte 13, both raised to at least 1. The
					// array is sized by the first chunk's count, and a chunk with sequence 2 of 3
					// lands in iccChunks[1].
					string identifier = System.Text.Encoding.ASCII.GetString(chunk, 0, 11);
					if (!identifier.Equals(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey))) {
						continue;
					}
					int sequence = chunk[12] & 255;
					int count = chunk[13] & 255;
					if (sequence < 1) {
						sequence = 1;
					}
					if (count < 1) {
						count = 1;
					}
					if (iccChunks == null) {
						iccChunks = new byte[count][];
					}
					iccChunks[sequence - 1] = chunk;
					continue;
				}
				if (marker == 237) {
					int length = StreamHelper.ReadUInt16(imageStream) - 2;
					byte[] data = new byte[length];
					for (int index = 0; index < length; index++) {
						data[index] = (byte)imageStream.ReadByte();
					}
					// Searches linearly for the signature. If it is not found before the last
					// signature-length bytes, offset ends too near the end and the segment is
					// ignored.
					int offset = 0;
					while (offset < length - ResolutionInfoSignature.Length) {
						bool found = true;
						for (int index = 0; index < ResolutionInfoSignature.Length; index++) {
							if (data[offset + index] != ResolutionInfoSignature[index]) {
								found = false;
								break;
							}
						}
						if (found) {
							break;
						}
						offset++;
					}
					offset += ResolutionInfoSignature.Length;
					if (offset >= length - ResolutionInfoSignature.Length) {
						continue;
					}
					// Skips a length-prefixed name padded to an even total: a length byte of 0
					// gives 0 + 1 = 1, which is odd, so 2 bytes are skipped; a length byte of 3
					// gives 4, already even.
					byte nameLength = data[offset];
					nameLength++;
					if (nameLength % 2 == 1) {
						nameLength++;
					}
					offset += nameLength;
					// Reads a big-endian 32-bit size; only a 16-byte block is parsed.
					int size = (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3];
					if (size != 16) {
						continue;
					}
					offset += 4;
					// Horizontal resolution is read at block offset 0 and its unit at offset 4,
					// vertical resolution at offset 8 and its unit at offset 12. The skipped bytes
					// in between are not read.
					int xResolution = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 2;
					offset += 2;
					int xUnit = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 2;
					offset += 2;
					int yResolution = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 2;
					offset += 2;
					int yUnit = (data[offset] << 8) + (data[offset + 1] & 255);
					if (xUnit == 1 || xUnit == 2) {
						xResolution = xUnit == 2 ? (int)(xResolution * 2.54f + 0.5f) : xResolution;
						// A value is stored only when no dpi is set yet or it equals the one
						// already set, so a conflicting density read earlier keeps priority.
						if (horizontalDpi == 0 || horizontalDpi == xResolution) {
							horizontalDpi = xResolution;
						}
					}
					if (yUnit == 1 || yUnit == 2) {
						yResolution = yUnit == 2 ? (int)(yResolution * 2.54f + 0.5f) : yResolution;
						if (verticalDpi == 0 || verticalDpi == yResolution) {
							verticalDpi = yResolution;
						}
					}
					continue;
				}
				firstMarker = false;
				int kind = ClassifyMarker(marker);
				// After skipping the 2-byte length, a precision other than 8 ends parsing. Height
				// is read before width, and reading this segment ends the marker loop.
				if (kind == 0) {
					StreamHelper.Skip(imageStream, 2);
					if (imageStream.ReadByte() != 8) {
						throw new System.IO.IOException(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey));
					}
					pixelHeight = StreamHelper.ReadUInt16(imageStream);
					pixelWidth = StreamHelper.ReadUInt16(imageStream);
					componentCount = imageStream.ReadByte();
					bitsPerComponent = 8;
					break;
				}
				if (kind == 1) {
					throw new System.IO.IOException(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey));
				}
				// Kind 2 markers have no length field, so nothing is skipped for them.
				if (kind != 2) {
					StreamHelper.Skip(imageStream, StreamHelper.ReadUInt16(imageStream) - 2);
				}
			}
		} catch (System.Exception) {
		}
		// If no frame segment was reached, these copy whatever pixel values the fields held
		// beforehand.
		imageWidth = Width;
		imageHeight = Height;
		if (iccChunks == null) {
			return;
		}
		// The profile is the chunks' payloads joined after their 14-byte headers; a missing
		// sequence discards all of them. For example, chunks of 1000 and 514 bytes give 986 + 500
		// = 1486 bytes.
		int total = 0;
		for (int index = 0; index < iccChunks.Length; index++) {
			if (iccChunks[index] == null) {
				iccChunks = null;
				return;
			}
			total += iccChunks[index].Length - 14;
		}
		byte[] profile = new byte[total];
		int position = 0;
		for (int index = 0; index < iccChunks.Length; index++) {
			System.Array.Copy(iccChunks[index], 14, profile, position, iccChunks[index].Length - 14);
			position += iccChunks[index].Length - 14;
		}
		try {
			// A profile that fails to decode is ignored, so this call leaves iccProfile unset.
			ImageDecoder decoder = ImageDecoder.Decode(profile, componentCount);
			iccProfile = decoder;
		} catch {
		}
		iccChunks = null;
	}

	internal override void Save() {
		int stringKey = 16;
		// Guards against writing the dictionary twice; after the first Save the source stream has
		// been released.
		if (isSaved) {
			return;
		}
		((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
		((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
		((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfNumber(Width));
		((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfNumber(Height));
		((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfNumber(bitsPerComponent));
		// With a decoded profile, the color space becomes an array of a name and a reference to a
		// separately compressed profile stream, whose entries depend on the component count (1, 3
		// or any other).
		if (iccProfile != null) {
			PdfArray colorSpace = new PdfArray();
			colorSpace.Add(new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
			byte[] profileData = StreamHelper.Compress(iccProfile.GetProfileData());
			ContentStream profileStream = new ContentStream();
			profileStream.SetData(profileData);
			switch (componentCount) {
			case 1:
				((IPdfDictionary)profileStream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
				break;
			case 3:
				((IPdfDictionary)profileStream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
				break;
			default:
				((IPdfDictionary)profileStream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
				break;
			}
			((IPdfDictionary)profileStream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfNumber(profileData.Length));
			((IPdfDictionary)profileStream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfNumber(iccProfile.GetComponentCount()));
			((IPdfDictionary)profileStream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
			// The profile data is already compressed above, so automatic compression is turned off
			// to avoid compressing it a second time.
			profileStream.SetCompression(false);
			colorSpace.Add(new PdfReferenceHolder(profileStream));
			((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfReferenceHolder(colorSpace));
		} else {
			switch (componentCount) {
			case 1:
				((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
				break;
			case 3:
				((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
				break;
			default:
				((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
				break;
			}
		}
		// Four-component images flagged isAdobe get an eight-value array alternating 1 and 0, one
		// pair per component.
		if (isAdobe && componentCount == 4) {
			((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfArray(new int[]{1, 0, 1, 0, 1, 0, 1, 0}));
		}
		// Compressed data is kept only when it is strictly smaller; otherwise the original bytes
		// stay and only one filter name is written. When it is kept, two filter names are listed.
		byte[] compressed = StreamHelper.Compress(Stream.GetData());
		if (compressed.Length >= Stream.GetData().Length) {
			((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)));
		} else {
			Stream.SetData(compressed);
			PdfArray filters = new PdfArray();
			filters.AddRange(new IPdfPrimitive[]{new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey)), new PdfName(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey))});
			((IPdfDictionary)Stream).SetItem(LanvoDex.Annotations.Pdf3DRendermode.b("", stringKey), filters);
		}
		Stream.SetCompression(false);
		isSaved = true;
		// Frees the source stream and the profile once the dictionary is final; the caller's
		// stream is closed at this point.
		ReleaseResources();
	}

	/// <summary>
	/// The page number is ignored; every page shares the single Save.
	/// </summary>
	internal override void Save(int page) {
		Save();
	}

	private void ReleaseResources() {
		if (imageStream != null) {
			imageStream.Dispose();
			imageStream = null;
		}
		if (iccProfile != null) {
			iccProfile = null;
		}
	}

	/// <summary>
	/// Marker tables used by ClassifyMarker, and signature bytes compared against segment data in
	/// ReadHeader.
	/// </summary>
	static JpegImage() {
		syncToken = 0L;
		BaselineFrameMarkers = new int[]{192, 193, 194};
		UnsupportedFrameMarkers = new int[]{195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207};
		StandaloneMarkers = new int[]{208, 209, 210, 211, 212, 213, 214, 215, 216, 1};
		JfifSignature = new byte[]{74, 70, 73, 70, 0};
		ResolutionInfoSignature = new byte[]{56, 66, 73, 77, 3, 237};
	}
}
