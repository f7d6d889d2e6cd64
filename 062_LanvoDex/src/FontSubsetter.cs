/*
 * Reads a font's table directory from a stream, finds up to three tables by comparing each
 * four-byte tag with strings from PdfNamedAction.DecryptString, and copies chosen values and up to
 * four name strings into a FontOutputFile, which WriteTo then serializes. The nested reader
 * classes each wrap the stream in a new BinaryReader and consume their fields in a fixed order
 * from the current position, so BuildSubsetFont seeks to a table's offset before every read. Every
 * offset and size is checked against the declared font length, and a failed check makes
 * BuildSubsetFont return null instead of a partial result.
 */
using System;
using System.IO;
using System.Text;

internal class FontSubsetter
{
	/// <summary>
	/// Record that BuildSubsetFont fills and WriteTo emits; its fixed fields take 100 bytes,
	/// followed by four optional byte blocks whose length fields hold byte counts.
	/// </summary>
	internal class FontOutputFile
	{
		/// <summary>
		/// Set to 100 plus the four name byte counts plus the font length passed to
		/// BuildSubsetFont.
		/// </summary>
		internal uint TotalSize;

		internal uint StartOffset;

		internal uint Version;

		internal uint Flags;

		/// <summary>
		/// Receives the ten PanoseBytes read by FontHeaderTable.
		/// </summary>
		internal readonly byte[] Padding = new byte[10];

		internal byte FormatType;

		internal byte Style;

		/// <summary>
		/// Filled from FontHeaderTable.UnitsPerEm, not from any ascender value.
		/// </summary>
		internal uint Ascender;

		/// <summary>
		/// Filled from FontHeaderTable.MacStyle.
		/// </summary>
		internal ushort Descender;

		internal ushort LineGap;

		internal readonly uint[] Offsets = new uint[4];

		/// <summary>
		/// Filled from GlyphTable.LocaOffset.
		/// </summary>
		internal uint CreatedTime;

		internal ushort ContourCount;

		/// <summary>
		/// Holds the byte count of GlyphData, taken from the name record whose YOffset is 1, not a
		/// count of glyphs.
		/// </summary>
		internal ushort GlyphCount;

		internal byte[] GlyphData;

		internal ushort MaxPoints;

		internal ushort LocationLength;

		internal byte[] LocationData;

		internal ushort StartIndex;

		internal ushort StringLength;

		internal byte[] StringData;

		internal ushort HintCount;

		internal ushort NameCount;

		internal byte[] NameData;

		internal ushort Checksum1;

		internal ushort Checksum2;

		internal readonly uint[] Ranges = new uint[2];

		internal readonly uint[] Indices = new uint[4];

		public FontOutputFile()
		{
		}

		/// <summary>
		/// BinaryWriter writes every multi-byte value little-endian. Each data array is written
		/// only when its count is nonzero, so an array left null by BuildSubsetFont is never
		/// touched as long as its count is zero.
		/// </summary>
		internal void WriteTo(BinaryWriter writer)
		{
			writer.Write(TotalSize);
			writer.Write(StartOffset);
			writer.Write(Version);
			writer.Write(Flags);
			writer.Write(Padding);
			writer.Write(FormatType);
			writer.Write(Style);
			writer.Write(Ascender);
			writer.Write(Descender);
			writer.Write(LineGap);
			foreach (uint offset in Offsets)
			{
				writer.Write(offset);
			}
			// Ranges are written between Offsets and CreatedTime, not in declaration order, so
			// reordering these loops changes the byte layout.
			foreach (uint range in Ranges)
			{
				writer.Write(range);
			}
			writer.Write(CreatedTime);
			foreach (uint index in Indices)
			{
				writer.Write(index);
			}
			// The fixed part ends here: 4+4+4+4+10+1+1+4+2+2+16+8+4+16 = 80 bytes so far, plus ten
			// two-byte fields = 100, the constant used for TotalSize.
			writer.Write(ContourCount);
			writer.Write(GlyphCount);
			if (GlyphCount != 0)
			{
				writer.Write(GlyphData);
			}
			writer.Write(MaxPoints);
			writer.Write(LocationLength);
			if (LocationLength != 0)
			{
				writer.Write(LocationData);
			}
			writer.Write(StartIndex);
			writer.Write(StringLength);
			if (StringLength != 0)
			{
				writer.Write(StringData);
			}
			writer.Write(HintCount);
			writer.Write(NameCount);
			if (NameCount != 0)
			{
				writer.Write(NameData);
			}
			writer.Write(Checksum1);
			writer.Write(Checksum2);
		}
	}

	/// <summary>
	/// One 16-byte directory record: FirstOffset holds the tag, ThirdOffset the table offset and
	/// FourthOffset the table length.
	/// </summary>
	private class TableOffsets
	{
		internal BigEndianUInt32 FirstOffset;

		private BigEndianUInt32 SecondOffset;

		internal BigEndianUInt32 ThirdOffset;

		internal BigEndianUInt32 FourthOffset;

		public TableOffsets()
		{
		}

		/// <summary>
		/// Consumes exactly 16 bytes, so repeated calls walk consecutive directory records.
		/// </summary>
		internal void ReadOffsetsFrom(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			FirstOffset = BigEndianUInt32.ᜀ(binaryReader.ReadUInt32());
			SecondOffset = BigEndianUInt32.ᜀ(binaryReader.ReadUInt32());
			ThirdOffset = BigEndianUInt32.ᜀ(binaryReader.ReadUInt32());
			FourthOffset = BigEndianUInt32.ᜀ(binaryReader.ReadUInt32());
		}
	}

	/// <summary>
	/// The 12-byte directory header followed by SubtableCount directory records.
	/// </summary>
	private class CmapHeader
	{
		private uint ScalerType;

		internal SwappedUInt16 SubtableCount;

		private SwappedUInt16 SearchRange;

		private SwappedUInt16 EntrySelector;

		private SwappedUInt16 RangeShift;

		internal TableOffsets[] Subtables;

		public CmapHeader()
		{
		}

		/// <summary>
		/// Leaves the stream just past the last record, 12 + 16 * SubtableCount bytes after where
		/// it started.
		/// </summary>
		internal void ReadHeaderFrom(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			ScalerType = binaryReader.ReadUInt32();
			SubtableCount = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			SearchRange = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			EntrySelector = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			RangeShift = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			// The array is sized to SubtableCount, and the loop fills every slot in stream order.
			Subtables = new TableOffsets[(int)SwappedUInt16.ToUInt16(SubtableCount)];
			for (int i = 0; i < SwappedUInt16.ToUInt16(SubtableCount); i++)
			{
				TableOffsets tableOffsets = new TableOffsets();
				tableOffsets.ReadOffsetsFrom(stream);
				Subtables[i] = tableOffsets;
			}
		}
	}

	private class FontHeaderTable
	{
		private SwappedUInt16 TableVersion;

		private SwappedUInt16 AverageCharWidth;

		internal SwappedUInt16 UnitsPerEm;

		private SwappedUInt16 WidthClass;

		internal SwappedUInt16 MacStyle;

		private SwappedUInt16 SubscriptXSize;

		private SwappedUInt16 SubscriptYSize;

		private SwappedUInt16 SubscriptXOffset;

		private SwappedUInt16 SubscriptYOffset;

		private SwappedUInt16 SuperscriptXSize;

		private SwappedUInt16 SuperscriptYSize;

		private SwappedUInt16 SuperscriptXOffset;

		private SwappedUInt16 SuperscriptYOffset;

		private SwappedUInt16 StrikeoutSize;

		private SwappedUInt16 StrikeoutPosition;

		private SwappedUInt16 FamilyClass;

		internal SwappedUInt16 AscentHint;

		private SwappedUInt16 FirstCharIndex;

		private SwappedUInt16 LastCharIndex;

		private SwappedUInt16 TypoAscender;

		private SwappedUInt16 TypoDescender;

		private SwappedUInt16 TypoLineGap;

		private SwappedUInt16 WinAscent;

		private SwappedUInt16 WinDescent;

		private SwappedUInt16 XHeight;

		private SwappedUInt16 CapHeight;

		private SwappedUInt16 DefaultChar;

		private SwappedUInt16 BreakChar;

		private SwappedUInt16 MaxContext;

		internal byte[] PanoseBytes = new byte[10];

		internal readonly BigEndianUInt32[] TableChecksums = new BigEndianUInt32[4];

		private char[] VendorId = new char[4];

		internal readonly BigEndianUInt32[] Timestamps = new BigEndianUInt32[2];

		public FontHeaderTable()
		{
		}

		/// <summary>
		/// Reads 96 bytes, counting the four chars as one byte each: 32 for the first sixteen
		/// values, 10 + 16 + 4 for the byte, checksum and char blocks, 16 for eight more values, 8
		/// for Timestamps and 10 for the last five.
		/// </summary>
		internal void ReadFontHeaderFrom(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			TableVersion = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			AverageCharWidth = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			UnitsPerEm = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			WidthClass = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			MacStyle = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			SubscriptXSize = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			SubscriptYSize = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			SubscriptXOffset = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			SubscriptYOffset = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			SuperscriptXSize = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			SuperscriptYSize = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			SuperscriptXOffset = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			SuperscriptYOffset = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			StrikeoutSize = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			StrikeoutPosition = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			FamilyClass = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			// ReadBytes returns a new array, replacing the one allocated by the field initializer.
			PanoseBytes = binaryReader.ReadBytes(10);
			for (int i = 0; i < 4; i++)
			{
				TableChecksums[i] = BigEndianUInt32.ᜀ(binaryReader.ReadUInt32());
			}
			VendorId = binaryReader.ReadChars(4);
			AscentHint = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			FirstCharIndex = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			LastCharIndex = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			TypoAscender = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			TypoDescender = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			TypoLineGap = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			WinAscent = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			WinDescent = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			for (int j = 0; j < 2; j++)
			{
				Timestamps[j] = BigEndianUInt32.ᜀ(binaryReader.ReadUInt32());
			}
			XHeight = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			CapHeight = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			DefaultChar = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			BreakChar = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			MaxContext = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
		}
	}

	private class GlyphTable
	{
		private uint TableVersion;

		private uint FontRevision;

		internal BigEndianUInt32 LocaOffset;

		private BigEndianUInt32 MagicNumber;

		private SwappedUInt16 HeaderFlags;

		private SwappedUInt16 UnitsPerEm;

		private SwappedUInt16 XMin;

		private SwappedUInt16 YMin;

		private SwappedUInt16 XMax;

		private SwappedUInt16 YMax;

		private SwappedUInt16 MacStyle;

		private SwappedUInt16 LowestRecPpem;

		private SwappedUInt16 FontDirectionHint;

		private SwappedUInt16 IndexToLocFormat;

		private SwappedUInt16 GlyphDataFormat;

		private readonly uint[] Created = new uint[2];

		private readonly uint[] Modified = new uint[2];

		public GlyphTable()
		{
		}

		/// <summary>
		/// Reads 54 bytes: four 32-bit values, two 16-bit values, the two Created and two Modified
		/// words, then nine 16-bit values.
		/// </summary>
		internal void ReadGlyphTableFrom(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			TableVersion = binaryReader.ReadUInt32();
			FontRevision = binaryReader.ReadUInt32();
			LocaOffset = BigEndianUInt32.ᜀ(binaryReader.ReadUInt32());
			MagicNumber = BigEndianUInt32.ᜀ(binaryReader.ReadUInt32());
			HeaderFlags = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			UnitsPerEm = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			for (int i = 0; i < 2; i++)
			{
				Created[i] = binaryReader.ReadUInt32();
			}
			for (int i = 0; i < 2; i++)
			{
				Modified[i] = binaryReader.ReadUInt32();
			}
			XMin = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			YMin = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			XMax = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			YMax = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			MacStyle = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			LowestRecPpem = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			FontDirectionHint = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			IndexToLocFormat = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			GlyphDataFormat = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
		}
	}

	private class MetricsRecord
	{
		internal SwappedUInt16 Width;

		internal SwappedUInt16 Height;

		internal SwappedUInt16 XOffset;

		internal SwappedUInt16 YOffset;

		internal SwappedUInt16 HorizontalAdvance;

		internal SwappedUInt16 VerticalAdvance;

		public MetricsRecord()
		{
		}

		/// <summary>
		/// Each record is six 16-bit values, 12 bytes.
		/// </summary>
		internal void ReadMetricsFrom(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			Width = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			Height = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			XOffset = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			YOffset = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			HorizontalAdvance = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			VerticalAdvance = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
		}
	}

	private class MetricsTable
	{
		internal SwappedUInt16 Format;

		internal SwappedUInt16 EntryCount;

		internal SwappedUInt16 DefaultValue;

		internal MetricsRecord[] Entries;

		public MetricsTable()
		{
		}

		/// <summary>
		/// Reads a 6-byte header, then reads every one of EntryCount records straight after it.
		/// </summary>
		internal void ReadEntriesFrom(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			Format = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			EntryCount = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			DefaultValue = SwappedUInt16.FromUInt16(binaryReader.ReadUInt16());
			Entries = new MetricsRecord[(int)SwappedUInt16.ToUInt16(EntryCount)];
			for (int i = 0; i < SwappedUInt16.ToUInt16(EntryCount); i++)
			{
				MetricsRecord record = new MetricsRecord();
				record.ReadMetricsFrom(stream);
				Entries[i] = record;
			}
		}
	}

	public FontSubsetter()
	{
	}

	/// <summary>
	/// Writes byteCount / 2 values, so an odd count drops its last byte: 7 writes three values, 6
	/// bytes. A count of zero returns an empty array without reading values, so null is accepted
	/// then.
	/// </summary>
	private static byte[] ToByteArray(SwappedUInt16[] values, ushort byteCount)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				uint count = (uint)(byteCount / 2);
				for (int i = 0; i < count; i++)
				{
					binaryWriter.Write(SwappedUInt16.ToUInt16(values[i]));
				}
				return memoryStream.ToArray();
			}
		}
	}

	/// <summary>
	/// Builds a string with one char per value and, when the separator from DecryptString occurs
	/// after index 0, returns every value after it, ignoring byteCount. If the separator is absent
	/// or first, it returns the same result as ToByteArray.
	/// </summary>
	private static byte[] ToByteArrayAfterSeparator(SwappedUInt16[] values, ushort byteCount)
	{
		string text = "";
		for (int i = 0; i < values.Length; i++)
		{
			char c = (char)SwappedUInt16.ToUInt16(values[i]);
			text = string.Concat(text, c);
		}
		int separatorIndex = text.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
		if (separatorIndex <= 0)
		{
			return ToByteArray(values, byteCount);
		}
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				for (int j = separatorIndex + 1; j < text.Length; j++)
				{
					binaryWriter.Write(SwappedUInt16.ToUInt16(values[j]));
				}
				return memoryStream.ToArray();
			}
		}
	}

	/// <summary>
	/// The directory is read from the stream's current position, but tables are reached with seeks
	/// from SeekOrigin.Begin, so the font must start at position 0. Returns null whenever a length
	/// check fails.
	/// </summary>
	internal static FontOutputFile BuildSubsetFont(Stream stream, uint length)
	{
		uint fontLength = length;
		FontOutputFile output = new FontOutputFile();
		// StartOffset records the declared font length.
		output.StartOffset = fontLength;
		output.Version = 131073u;
		output.Flags = 0u;
		// 12 bytes is the size of the directory header read next.
		if (fontLength < 12u)
		{
			return null;
		}
		CmapHeader header = new CmapHeader();
		header.ReadHeaderFrom(stream);
		// Each directory record is 16 bytes, so a font with 10 tables needs at least 12 + 160 =
		// 172 bytes.
		if (fontLength < 12 + SwappedUInt16.ToUInt16(header.SubtableCount) * 16)
		{
			return null;
		}
		bool fontHeaderFound = false;
		bool glyphTableFound = false;
		bool namesFound = false;
		// Each name array stays null, with a length of zero, when no matching record is found.
		SwappedUInt16[] familyName = null;
		ushort familyNameLength = 0;
		SwappedUInt16[] styleName = null;
		ushort styleNameLength = 0;
		SwappedUInt16[] fullName = null;
		ushort fullNameLength = 0;
		SwappedUInt16[] versionName = null;
		ushort versionNameLength = 0;
		for (int tableIndex = 0; tableIndex < SwappedUInt16.ToUInt16(header.SubtableCount); tableIndex++)
		{
			uint tableOffset = BigEndianUInt32.ᜁ(header.Subtables[tableIndex].ThirdOffset);
			uint tableLength = BigEndianUInt32.ᜁ(header.Subtables[tableIndex].FourthOffset);
			// The third check catches an offset and a length that each fit but whose sum runs past
			// the end.
			if (fontLength < tableOffset || fontLength < tableLength || fontLength < tableOffset + tableLength)
			{
				return null;
			}
			string tag = Encoding.ASCII.GetString(BigEndianUInt32.ᜀ(header.Subtables[tableIndex].FirstOffset));
			if (tag == LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
			{
				// 96 is the number of bytes ReadFontHeaderFrom consumes.
				if (fontLength < tableOffset + 96u)
				{
					return null;
				}
				fontHeaderFound = true;
				FontHeaderTable fontHeader = new FontHeaderTable();
				stream.Seek(tableOffset, SeekOrigin.Begin);
				fontHeader.ReadFontHeaderFrom(stream);
				for (int i = 0; i < 10; i++)
				{
					output.Padding[i] = fontHeader.PanoseBytes[i];
				}
				// Only the lowest bit of AscentHint is kept.
				output.Style = (byte)(SwappedUInt16.ToUInt16(fontHeader.AscentHint) & 1);
				output.Ascender = SwappedUInt16.ToUInt16(fontHeader.UnitsPerEm);
				output.Descender = SwappedUInt16.ToUInt16(fontHeader.MacStyle);
				for (int i = 0; i < 4; i++)
				{
					output.Offsets[i] = BigEndianUInt32.ᜁ(fontHeader.TableChecksums[i]);
				}
				for (int i = 0; i < 2; i++)
				{
					output.Ranges[i] = BigEndianUInt32.ᜁ(fontHeader.Timestamps[i]);
				}
			}
			else if (tag == LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
			{
				// 54 is the number of bytes ReadGlyphTableFrom consumes.
				if (fontLength < tableOffset + 54u)
				{
					return null;
				}
				glyphTableFound = true;
				GlyphTable glyphTable = new GlyphTable();
				stream.Seek(tableOffset, SeekOrigin.Begin);
				glyphTable.ReadGlyphTableFrom(stream);
				output.CreatedTime = BigEndianUInt32.ᜁ(glyphTable.LocaOffset);
			}
			else if (tag == LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
			{
				// 6 is the size of the MetricsTable header.
				if (fontLength < tableOffset + 6u)
				{
					return null;
				}
				namesFound = true;
				MetricsTable names = new MetricsTable();
				stream.Seek(tableOffset, SeekOrigin.Begin);
				names.ReadEntriesFrom(stream);
				for (int recordIndex = 0; recordIndex < SwappedUInt16.ToUInt16(names.EntryCount); recordIndex++)
				{
					// Record n ends at 6 + 12 * (n + 1) bytes into the table; the long cast keeps
					// the sum from wrapping.
					if (fontLength < (long)(tableOffset + 6u) + (recordIndex + 1) * 12)
					{
						return null;
					}
					MetricsRecord record = names.Entries[recordIndex];
					// Only records whose Width is 3, Height is 1 and XOffset is 1033 are kept.
					if (SwappedUInt16.ToUInt16(record.Width) != 3 || SwappedUInt16.ToUInt16(record.Height) != 1 || SwappedUInt16.ToUInt16(record.XOffset) != 1033)
					{
						continue;
					}
					// The string starts at DefaultValue plus the record's VerticalAdvance past the
					// table start and spans HorizontalAdvance bytes.
					if (fontLength < tableOffset + SwappedUInt16.ToUInt16(names.DefaultValue) + SwappedUInt16.ToUInt16(record.VerticalAdvance) + SwappedUInt16.ToUInt16(record.HorizontalAdvance))
					{
						return null;
					}
					ushort byteCount = SwappedUInt16.ToUInt16(record.HorizontalAdvance);
					stream.Seek(tableOffset + SwappedUInt16.ToUInt16(names.DefaultValue) + SwappedUInt16.ToUInt16(record.VerticalAdvance), SeekOrigin.Begin);
					BinaryReader reader = new BinaryReader(stream);
					// One 16-bit value is read per byte of the length, so a length of 20 reads 20
					// values, though ToByteArray later writes only the first 10 (20 bytes).
					SwappedUInt16[] text = new SwappedUInt16[byteCount];
					for (int i = 0; i < byteCount; i++)
					{
						// Near the end of the stream the position is pulled back to the last two
						// bytes, so later reads repeat that value instead of throwing
						// EndOfStreamException.
						if (stream.Position >= stream.Length - 2L)
						{
							stream.Position = stream.Length - 2L;
						}
						text[i] = SwappedUInt16.FromUInt16(reader.ReadUInt16());
					}
					// YOffset picks the slot; a later matching record with the same YOffset
					// replaces an earlier one.
					switch (SwappedUInt16.ToUInt16(record.YOffset))
					{
					case 1:
						familyNameLength = byteCount;
						familyName = text;
						break;
					case 2:
						styleNameLength = byteCount;
						styleName = text;
						break;
					case 4:
						fullNameLength = byteCount;
						fullName = text;
						break;
					case 5:
						versionNameLength = byteCount;
						versionName = text;
						break;
					}
				}
			}
			// Scanning stops once all three tables have been read; later directory records are not
			// checked.
			if (fontHeaderFound && glyphTableFound && namesFound)
			{
				break;
			}
		}
		output.FormatType = 1;
		output.LineGap = 20556;
		// Indices, ContourCount, Flags and the fields never set here, such as MaxPoints,
		// StartIndex, HintCount and both checksums, are written as zero.
		output.Indices[0] = 0u;
		output.Indices[1] = 0u;
		output.Indices[2] = 0u;
		output.Indices[3] = 0u;
		output.ContourCount = 0;
		output.GlyphCount = familyNameLength;
		// The null arrays of unmatched names cause no read here, because their lengths are zero.
		output.GlyphData = ToByteArray(familyName, familyNameLength);
		output.LocationLength = styleNameLength;
		output.LocationData = ToByteArray(styleName, styleNameLength);
		output.StringLength = versionNameLength;
		// The YOffset 5 string goes to StringData and the YOffset 4 string to NameData, which is
		// not the order of the switch cases.
		output.StringData = ToByteArray(versionName, versionNameLength);
		output.NameCount = fullNameLength;
		output.NameData = ToByteArray(fullName, fullNameLength);
		// With name lengths 10, 8, 12 and 20 and a font length of 5000, TotalSize is 100 + 50 +
		// 5000 = 5150.
		output.TotalSize = 100u + familyNameLength + styleNameLength + versionNameLength + fullNameLength + length;
		return output;
	}
}
