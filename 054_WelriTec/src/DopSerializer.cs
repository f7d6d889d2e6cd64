/*
 * Reads and writes a document's DOP settings block. ReadSettings seeks to the offset in dopInfo
 * and unpacks bit fields into document.Settings, the footnote and endnote options, the view setup
 * and the compatibility options. WriteSettings packs the same fields in the same order and returns
 * the number of bytes it wrote. On reading, a fixed base part is always consumed, and further
 * sections are read only once the block size reaches 500, 544, 594, 616 and 674 bytes.
 * Compatibility defaults are chosen from that size before any compatibility bit is read, so
 * options a smaller block lacks keep those defaults.
 */
using System;
using System.IO;
using WelriTec;

/// <summary>
/// Holds no state: both entry points get the stream and the Document as arguments, and the private
/// constructor keeps the class from being instantiated.
/// </summary>
internal class DopSerializer
{
	/// <summary>
	/// Block sizes in bytes for each successive layout; they equal the thresholds that ReadSettings
	/// and ApplyCompatibilityDefaults compare dopSize with, each one enabling one more trailing
	/// section.
	/// </summary>
	private const int Dop97Size = 500;

	private const int Dop2000Size = 544;

	private const int Dop2002Size = 594;

	private const int Dop2003Size = 616;

	/// <summary>
	/// The largest size handled; only a block of at least this size brings in the trailing layout
	/// block read by ReadLayoutOptions.
	/// </summary>
	private const int Dop2007Size = 674;

	/// <summary>
	/// Fixed char capacity of the following-punctuation field; the string is cut to at most this
	/// many characters on both read and write, and the full array is always stored.
	/// </summary>
	private const int FollowingPunctuationLength = 101;

	/// <summary>
	/// Fixed char capacity of the leading-punctuation field, handled the same way as the following
	/// one.
	/// </summary>
	private const int LeadingPunctuationLength = 51;

	/// <summary>
	/// Reads strictly in sequence from dopInfo.int_0, so every discarded Read call must stay in
	/// place to keep later fields aligned. dopInfo.int_1 only decides which optional sections
	/// follow the base part. Settings whose section is absent, or whose gate bit is clear, keep the
	/// values they had before the call.
	/// </summary>
	internal static void ReadSettings(BinaryReader reader, spr㐽 dopInfo, Document document)
	{
		DocumentSettings settings = document.Settings;
		int dopOffset = dopInfo.int_0;
		int dopSize = dopInfo.int_1;
		// Absolute seek from the start of the stream; the offset is used as given.
		reader.BaseStream.Seek(dopOffset, SeekOrigin.Begin);
		// First word: bits 0 and 1 go to bool_38 and bool_68, and bits 5-6 hold the footnote
		// position. Bit 2, which the writer sets from class58_0, is not read back.
		int bits = reader.ReadUInt16();
		settings.bool_38 = (bits & 1) != 0;
		settings.bool_68 = (bits & 2) != 0;
		document.FootnoteOptions.method_68((FootnotePosition)((uint)(bits & 0x60) >> 5));
		// Restart rule in bits 0-1, start number in bits 2-15. For example, 0x000D gives rule 1
		// and start number 3.
		bits = reader.ReadUInt16();
		document.FootnoteOptions.method_69((FootnoteRestartRule)(bits & 3));
		document.FootnoteOptions.method_70((bits & 0xFFFC) >> 2);
		bits = reader.ReadUInt16();
		// This flag is stored inverted: a clear bit means true. The writer mirrors it by adding
		// 2048 only when bool_28 is false.
		settings.bool_28 = (bits & 0x800) == 0;
		settings.bool_27 = (bits & 0x1000) != 0;
		settings.bool_16 = (bits & 0x4000) != 0;
		settings.bool_21 = (bits & 0x8000) != 0;
		bits = reader.ReadUInt16();
		settings.bool_64 = (bits & 4) != 0;
		settings.bool_65 = (bits & 8) != 0;
		settings.bool_35 = (bits & 0x10) != 0;
		// Bit 0x20 sets bool_11 and picks CompatibilityMode.const_1. Later sections can assign
		// enum277_0 again, so the last mode bit found wins, while bool_11 stays true.
		if ((bits & 0x20) != 0)
		{
			settings.bool_11 = true;
			settings.enum277_0 = CompatibilityMode.const_1;
		}
		settings.bool_36 = (bits & 0x200) != 0;
		settings.bool_0 = (bits & 0x400) != 0;
		settings.method_7((bits & 0x800) != 0);
		settings.bool_66 = (bits & 0x1000) != 0;
		settings.bool_37 = (bits & 0x4000) != 0;
		settings.bool_7 = (bits & 0x8000) != 0;
		bits = reader.ReadUInt16();
		// float_0 is stored as a whole ushort, so any fraction is lost on write and reading yields
		// 0 to 65535.
		settings.float_0 = reader.ReadUInt16();
		// These fields are discarded here, although the writer fills them with dates, the revision
		// number, editing time and counts. They still have to be consumed so that the endnote word
		// lands at the right place.
		reader.ReadUInt16();
		settings.int_16 = reader.ReadUInt16();
		settings.int_15 = reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt16();
		reader.ReadInt32();
		// Same packing as the footnote restart word: rule in bits 0-1, start number in bits 2-15.
		bits = reader.ReadUInt16();
		document.EndnoteOptions.RestartRule = (FootnoteRestartRule)(bits & 3);
		document.EndnoteOptions.StartNumber = (bits & 0xFFFC) >> 2;
		// Endnote position in bits 0-1. Bits 0x1000 and 0x8000 are inverted, like bool_28.
		bits = reader.ReadUInt16();
		document.EndnoteOptions.method_68((FootnotePosition)(bits & 3));
		settings.bool_6 = (bits & 0x400) != 0;
		settings.bool_10 = (bits & 0x800) != 0;
		settings.bool_42 = (bits & 0x1000) == 0;
		settings.bool_73 = (bits & 0x8000) == 0;
		// Six more skipped fields come first. The hash is then reinterpreted as uint, keeping the
		// bit pattern, and WriteSettings casts it back to int unchanged.
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		document.LegacyHash = (uint)reader.ReadInt32();
		// View word: view type in bits 0-2, zoom in bits 3-11, zoom type in bits 12-13 and bool_15
		// in bit 15.
		bits = reader.ReadUInt16();
		document.ViewSetup.DocumentViewType = (DocumentViewType)(bits & 7);
		int zoomPercent = (bits & 0xFF8) >> 3;
		// The 9-bit zoom (0-511) is clamped. 0 stays 0, 1-9 becomes 10 and anything above 500
		// becomes 500. For example, a raw 5 becomes 10 and a raw 511 becomes 500.
		zoomPercent = ((zoomPercent <= 0) ? 0 : ((zoomPercent < 10) ? 10 : ((zoomPercent <= 500) ? zoomPercent : 500)));
		// A zero zoom leaves the existing ZoomPercent untouched instead of storing 0.
		if (zoomPercent > 0)
		{
			document.ViewSetup.ZoomPercent = zoomPercent;
		}
		document.ViewSetup.ZoomType = (ZoomType)((bits & 0x3000) >> 12);
		settings.bool_15 = (bits & 0x8000) != 0;
		// Must run before any compatibility flag is read, so that options a smaller block cannot
		// carry start from the preset that matches its size.
		ApplyCompatibilityDefaults(settings, dopSize);
		// Taken only after ApplyCompatibilityDefaults, so it refers to whatever object method_11
		// left in settings. The flags read below then overwrite the preset values.
		CompatibilityOptions compatibilityOptions = settings.method_10();
		// The 500-byte section: 32-bit compatibility flags, punctuation strings, spacing values
		// and footnote/endnote number formats.
		if (dopSize >= 500)
		{
			// This copy is overwritten again by the second full copy in the 544 section when that
			// section is present.
			bits = reader.ReadInt32();
			ReadCompatibilityFlags(bits, compatibilityOptions);
			// Raw cast with no range check; an unknown value is kept as is.
			settings.amm = (Strategy)reader.ReadUInt16();
			bits = reader.ReadUInt16();
			settings.bool_43 = (bits & 1) != 0;
			// Character spacing in bits 1-2, so values 0-3.
			settings.characterSpacing_0 = (CharacterSpacing)((uint)(bits & 6) >> 1);
			if ((bits & 0x20) != 0)
			{
				settings.enum277_0 = CompatibilityMode.const_2;
			}
			// Either bit 3 or bit 4 turns bool_45 on, but the writer sets only bit 3 (value 8).
			settings.bool_45 = (bits & 0x18) != 0;
			// Same bit as the const_2 mode check above; bool_44 and the mode are read together.
			settings.bool_44 = (bits & 0x20) != 0;
			// The two stored lengths precede both char arrays, matching the order WriteSettings
			// uses.
			int followingLength = reader.ReadInt16();
			int leadingLength = reader.ReadInt16();
			// Locale in bits 7-9, giving 0-7, which spr㐼.smethod_24 maps to a value. The writer
			// shifts the result of smethod_25 back into the same position.
			int localeID = (bits & 0x380) >> 7;
			settings.localeIDs_0 = spr㐼.smethod_24(localeID);
			// The full 101 and 51 chars are always consumed, whatever the stored lengths, so the
			// fields after them stay aligned.
			char[] followingChars = spr㐼.smethod_16(reader, needswap: true, 101);
			char[] leadingChars = spr㐼.smethod_16(reader, needswap: true, 51);
			// Lengths are capped at the array size; a stored 120 yields 101 chars. A negative
			// stored length makes the string constructor throw ArgumentOutOfRangeException.
			settings.string_2 = new string(followingChars, 0, Math.Min(followingLength, 101));
			settings.string_1 = new string(leadingChars, 0, Math.Min(leadingLength, 51));
			settings.int_23 = reader.ReadInt16();
			settings.int_24 = reader.ReadInt16();
			settings.int_19 = reader.ReadInt16();
			settings.int_20 = reader.ReadInt16();
			// int_22 in bits 0-6, bool_69 in bit 7, int_21 in bits 8-14 and bool_41 in bit 15, so
			// each number ranges 0-127.
			bits = reader.ReadUInt16();
			settings.int_22 = bits & 0x7F;
			settings.bool_69 = (bits & 0x80) != 0;
			settings.int_21 = (bits & 0x7F00) >> 8;
			settings.bool_41 = (bits & 0x8000) != 0;
			bits = reader.ReadUInt16();
			// int_28 comes from bits 1-4, so 0-15.
			settings.int_28 = (bits & 0x1E) >> 1;
			// Bit 0x20 marks a non-default link kind and bit 0x40 then picks Value1 over Value2.
			// With 0x20 clear, 0x40 is ignored and Value0 results.
			if ((bits & 0x20) != 0)
			{
				settings.enum58_1 = (((bits & 0x40) != 0) ? LinkKind.Value1 : LinkKind.Value2);
			}
			else
			{
				settings.enum58_1 = LinkKind.Value0;
			}
			settings.bool_9 = (bits & 0x80) != 0;
			settings.bool_70 = (bits & 0x100) != 0;
			settings.bool_67 = (bits & 0x200) != 0;
			settings.bool_12 = (bits & 0x800) != 0;
			// Bits 0x1000 and 0x2000 are inverted: clear means true.
			settings.bool_13 = (bits & 0x1000) == 0;
			settings.bool_14 = (bits & 0x2000) == 0;
			bits = reader.ReadUInt16();
			settings.bool_71 = (bits & 1) != 0;
			settings.bool_72 = (bits & 2) != 0;
			// A 12-byte run, two ints, a raw event mask, another int and 30 bytes are consumed.
			// Only VbaDocumentEvents is kept, as an unchecked cast.
			reader.ReadBytes(12);
			reader.ReadInt32();
			reader.ReadInt32();
			document.VbaDocumentEvents = (Capabilities)reader.ReadInt32();
			bits = reader.ReadInt32();
			reader.ReadBytes(30);
			reader.ReadUInt32();
			reader.ReadUInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadUInt32();
			// Both number formats are raw shorts cast without validation.
			document.FootnoteOptions.method_67((FootnoteNumberFormat)reader.ReadInt16());
			document.EndnoteOptions.method_67((FootnoteNumberFormat)reader.ReadInt16());
			reader.ReadUInt16();
			reader.ReadUInt16();
		}
		// The 544-byte section: section-break settings, a second full copy of the compatibility
		// flags and the extended compatibility flags.
		if (dopSize >= 544)
		{
			reader.ReadUInt16();
			settings.int_30 = reader.ReadUInt16();
			// Bit 0x10000000 gates bits 9-27. When it is clear, bool_49 through int_25 keep their
			// earlier values; the writer always sets this bit.
			bits = reader.ReadInt32();
			settings.bool_29 = (bits & 2) != 0;
			settings.bool_30 = (bits & 8) == 0;
			if ((bits & 0x10000000) != 0)
			{
				settings.bool_49 = (bits & 0x200) == 0;
				settings.bool_47 = (bits & 0x400) != 0;
				settings.bool_48 = (bits & 0x800) != 0;
				settings.enum20_1 = (SectionBreakKind)((uint)(bits & 0xF000) >> 12);
				settings.bool_51 = (bits & 0x10000) == 0;
				settings.bool_52 = (bits & 0x20000) == 0;
				// int_25 takes bits 18-27, so 0-1023.
				settings.int_25 = (bits & 0xFFC0000) >> 18;
			}
			bits = reader.ReadInt32();
			// A second 32-bit copy that replaces every flag set from the copy in the 500 section.
			ReadCompatibilityFlags(bits, compatibilityOptions);
			// Extended flags: bits 0-9 apply to any block of 544 bytes or more, bits 10-15 need
			// 594, bits 16-17 need 616 and bits 18-31 need 674. Bits beyond the block's tier keep
			// the defaults from ApplyCompatibilityDefaults.
			bits = reader.ReadInt32();
			compatibilityOptions.method_68((bits & 1) != 0);
			compatibilityOptions.method_70((bits & 2) != 0);
			compatibilityOptions.method_72((bits & 4) != 0);
			compatibilityOptions.method_74((bits & 8) != 0);
			compatibilityOptions.method_76((bits & 0x10) != 0);
			compatibilityOptions.method_78((bits & 0x20) != 0);
			compatibilityOptions.method_80((bits & 0x40) != 0);
			compatibilityOptions.method_82((bits & 0x80) != 0);
			compatibilityOptions.method_84((bits & 0x100) != 0);
			compatibilityOptions.method_86((bits & 0x200) != 0);
			if (dopSize >= 594)
			{
				compatibilityOptions.method_88((bits & 0x400) != 0);
				compatibilityOptions.method_90((bits & 0x800) != 0);
				compatibilityOptions.method_92((bits & 0x1000) != 0);
				compatibilityOptions.method_94((bits & 0x2000) != 0);
				compatibilityOptions.method_96((bits & 0x4000) != 0);
				compatibilityOptions.method_98((bits & 0x8000) != 0);
			}
			if (dopSize >= 616)
			{
				compatibilityOptions.method_100((bits & 0x10000) != 0);
				compatibilityOptions.method_102((bits & 0x20000) != 0);
			}
			if (dopSize >= 674)
			{
				compatibilityOptions.method_104((bits & 0x40000) != 0);
				compatibilityOptions.method_106((bits & 0x80000) != 0);
				compatibilityOptions.method_108((bits & 0x100000) != 0);
				compatibilityOptions.method_110((bits & 0x200000) != 0);
				compatibilityOptions.method_112((bits & 0x400000) != 0);
				compatibilityOptions.method_114((bits & 0x800000) != 0);
				compatibilityOptions.method_116((bits & 0x1000000) != 0);
				compatibilityOptions.method_118((bits & 0x2000000) != 0);
				compatibilityOptions.method_120((bits & 0x4000000) != 0);
				compatibilityOptions.method_122((bits & 0x8000000) != 0);
				compatibilityOptions.method_124((bits & 0x10000000) != 0);
				compatibilityOptions.method_126((bits & 0x20000000) != 0);
				compatibilityOptions.method_128((bits & 0x40000000) != 0);
				compatibilityOptions.method_130((bits & 0x80000000u) != 0);
			}
			// The next dword is always consumed, but its bit 0 is applied only for 674-byte
			// blocks.
			bits = reader.ReadInt32();
			if (dopSize >= 674)
			{
				compatibilityOptions.method_132((bits & 1) != 0);
			}
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			// Page boundaries come from bit 17 and bool_3 from bit 23. Bit 0x8000000 gates bits
			// 28-31, and the writer always sets it.
			bits = reader.ReadInt32();
			document.ViewSetup.DoNotDisplayPageBoundaries = (bits & 0x20000) != 0;
			settings.bool_3 = (bits & 0x800000) != 0;
			if ((bits & 0x8000000) != 0)
			{
				settings.bool_53 = (bits & 0x10000000) != 0;
				settings.bool_54 = (bits & 0x20000000) != 0;
				settings.bool_59 = (bits & 0x40000000) == 0;
				settings.bool_61 = (bits & (-2147483648)) != 0;
			}
		}
		// The 594-byte section starts by skipping the zero dword that WriteSettings emits after
		// the view flags.
		if (dopSize >= 594)
		{
			reader.ReadInt32();
			bits = reader.ReadUInt16();
			settings.bool_8 = (bits & 1) != 0;
			settings.bool_62 = (bits & 8) == 0;
			settings.bool_63 = (bits & 0x10) != 0;
			// Checked in order, so when both 0x40 and 0x80 are set, const_4 wins. The same two
			// bits are copied to bool_40 and bool_39 below.
			if ((bits & 0x40) != 0)
			{
				settings.enum277_0 = CompatibilityMode.const_3;
			}
			if ((bits & 0x80) != 0)
			{
				settings.enum277_0 = CompatibilityMode.const_4;
			}
			settings.bool_40 = (bits & 0x40) != 0;
			settings.bool_39 = (bits & 0x80) != 0;
			settings.bool_19 = (bits & 0x800) != 0;
			settings.bool_22 = (bits & 0x1000) != 0;
			settings.bool_23 = (bits & 0x2000) != 0;
			settings.bool_24 = (bits & 0x4000) != 0;
			settings.bool_25 = (bits & 0x8000) != 0;
			// Three counters kept as ushort with one skipped ushort between them. int_27 and
			// int_26 frame seven skipped dwords.
			settings.int_31 = reader.ReadUInt16();
			reader.ReadUInt16();
			settings.int_32 = reader.ReadUInt16();
			settings.int_18 = reader.ReadUInt16();
			settings.int_27 = reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			settings.int_26 = reader.ReadInt32();
		}
		// The 616-byte section: protection-related flags, plus a word whose bits 4-6 hold the
		// protection code written by the switch in WriteSettings.
		if (dopSize >= 616)
		{
			bits = reader.ReadInt32();
			settings.bool_34 = (bits & 1) != 0;
			bool firstFlag = (bits & 2) != 0;
			settings.bool_2 = (bits & 4) != 0;
			settings.bool_55 = (bits & 8) != 0;
			settings.bool_60 = (bits & 0x10) != 0;
			bool secondFlag = (bits & 0x20) != 0;
			// bool_1 is true only when both bit 0x2 and bit 0x20 are set. The writer emits both
			// bits for it.
			settings.bool_1 = firstFlag && secondFlag;
			settings.bool_57 = (bits & 0x80) != 0;
			settings.bool_58 = (bits & 0x100) != 0;
			settings.bool_18 = (bits & 0x800) != 0;
			settings.bool_17 = (bits & 0x1000) != 0;
			// int_17 is bits 4-6. For example, a document saved with AllowOnlyComments gives 16 >>
			// 4 = 1.
			bits = reader.ReadUInt16();
			settings.bool_31 = (bits & 1) != 0;
			settings.bool_26 = (bits & 2) != 0;
			settings.bool_32 = (bits & 4) != 0;
			settings.bool_33 = (bits & 8) != 0;
			settings.int_17 = (bits & 0x70) >> 4;
			document.ViewSetup.DisplayBackgroundShape = (bits & 0x80) != 0;
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadInt32();
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadInt32();
		}
		// The 674-byte section: six skipped dwords, then the layout options block.
		if (dopSize >= 674)
		{
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			ReadLayoutOptions(reader, document);
		}
	}

	/// <summary>
	/// Unpacks the layout dword into class59_0: mode in bits 0-1, justify in bits 2-3, alignment in
	/// bits 4-6, then single flags and unit bits at 8-12. After that come a font index, two ints,
	/// four skipped ints and a final int.
	/// </summary>
	private static void ReadLayoutOptions(BinaryReader reader, Document document)
	{
		DocumentSettings settings = document.Settings;
		int bits = reader.ReadInt32();
		settings.class59_0.method_3((LayoutModes)(bits & 3));
		settings.class59_0.method_5((JustifyModes)((bits & 0xC) >> 2));
		settings.class59_0.method_7((AlignmentMode2)((bits & 0x70) >> 4));
		settings.class59_0.method_29((bits & 0x100) >> 8 != 0);
		int firstUnit = (bits & 0x200) >> 9;
		settings.class59_0.method_15((SpacingUnit)firstUnit);
		int secondUnit = (bits & 0x400) >> 10;
		settings.class59_0.method_23((SpacingUnit)secondUnit);
		settings.class59_0.method_33((bits & 0x800) >> 11 != 0);
		settings.class59_0.method_9((bits & 0x1000) >> 12 != 0);
		int fontIndex = reader.ReadInt16();
		// An index at or past the count given by method_4 is ignored, so the previous value in
		// class59_0 stays.
		if (fontIndex < document.FontInfoList.method_4())
		{
			settings.class59_0.method_21(document.FontInfoList.method_6(fontIndex).method_34());
		}
		settings.class59_0.method_17(reader.ReadInt32());
		settings.class59_0.method_19(reader.ReadInt32());
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		settings.class59_0.method_31(reader.ReadInt32());
	}

	/// <summary>
	/// Maps each bit of a 32-bit flag word to one setter, from method_4 for bit 0 up to method_66
	/// for bit 31. GetCompatibilityFlags reads the same bits through the getter numbered one lower.
	/// </summary>
	private static void ReadCompatibilityFlags(int flags, CompatibilityOptions options)
	{
		options.method_4((flags & 1) != 0);
		options.method_6((flags & 2) != 0);
		options.method_8((flags & 4) != 0);
		options.method_10((flags & 8) != 0);
		options.method_12((flags & 0x10) != 0);
		options.method_14((flags & 0x20) != 0);
		options.method_16((flags & 0x40) != 0);
		options.method_18((flags & 0x80) != 0);
		options.method_20((flags & 0x100) != 0);
		options.method_22((flags & 0x200) != 0);
		options.method_24((flags & 0x400) != 0);
		options.method_26((flags & 0x800) != 0);
		// Bits 12-15 and bit 20 are inverted: a clear bit sets the option to true.
		// GetCompatibilityFlags applies the same inversion when writing.
		options.method_28((flags & 0x1000) == 0);
		options.method_30((flags & 0x2000) == 0);
		options.method_32((flags & 0x4000) == 0);
		options.method_34((flags & 0x8000) == 0);
		options.method_36((flags & 0x10000) != 0);
		options.method_38((flags & 0x20000) != 0);
		options.method_40((flags & 0x40000) != 0);
		options.method_42((flags & 0x80000) != 0);
		options.method_44((flags & 0x100000) == 0);
		options.method_46((flags & 0x200000) != 0);
		options.method_48((flags & 0x400000) != 0);
		options.method_50((flags & 0x800000) != 0);
		options.method_52((flags & 0x1000000) != 0);
		options.method_54((flags & 0x2000000) != 0);
		options.method_56((flags & 0x4000000) != 0);
		options.method_58((flags & 0x8000000) != 0);
		options.method_60((flags & 0x10000000) != 0);
		options.method_62((flags & 0x20000000) != 0);
		options.method_64((flags & 0x40000000) != 0);
		options.method_66((flags & int.MinValue) != 0);
	}

	/// <summary>
	/// Writes every section that the reader gates by size, including the layout block that is read
	/// only at 674 bytes. Fields the reader skips get fixed values. Returns the byte count measured
	/// from the stream position on entry.
	/// </summary>
	internal static int WriteSettings(Document document, BinaryWriter writer)
	{
		DocumentSettings settings = document.Settings;
		// Start position, used at the end to compute the number of bytes written.
		int position = (int)writer.BaseStream.Position;
		int flags = 0;
		flags = 0 | (settings.bool_38 ? 1 : 0);
		flags |= (settings.bool_68 ? 2 : 0);
		// Bit 2 reflects class58_0.method_27() differing from const_0. ReadSettings does not read
		// this bit back.
		flags |= ((settings.class58_0.method_27() != Enum1.const_0) ? 4 : 0);
		// Position shifted to bits 5-6, where ReadSettings takes it with mask 0x60.
		flags |= (int)((uint)document.FootnoteOptions.Position << 5);
		writer.Write((ushort)flags);
		flags = 0;
		flags = 0 | (int)document.FootnoteOptions.RestartRule;
		flags |= document.FootnoteOptions.StartNumber << 2;
		writer.Write((ushort)flags);
		flags = 0;
		// Bits 0x01 and 0x10-0x80 are always set. The reader looks only at bits 11-15 of this
		// word.
		flags = 0xF1;
		flags = 0xF1 | (settings.bool_28 ? 0 : 2048);
		flags |= (settings.bool_27 ? 4096 : 0);
		flags |= (settings.bool_16 ? 16384 : 0);
		flags |= (settings.bool_21 ? 32768 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		// Bit 0x80 is always set; the reader takes no value from it.
		flags = 128;
		flags = 128 | (settings.bool_64 ? 4 : 0);
		flags |= (settings.bool_65 ? 8 : 0);
		flags |= (settings.bool_35 ? 16 : 0);
		flags |= ((settings.enum277_0 == CompatibilityMode.const_1) ? 32 : 0);
		flags |= (settings.bool_36 ? 512 : 0);
		flags |= (settings.bool_0 ? 1024 : 0);
		flags |= (settings.method_6() ? 2048 : 0);
		flags |= (settings.bool_66 ? 4096 : 0);
		flags |= (settings.bool_37 ? 16384 : 0);
		flags |= (settings.bool_7 ? 32768 : 0);
		writer.Write((ushort)flags);
		CompatibilityOptions compatibilityOptions = settings.method_10();
		// Only the low 16 bits survive the ushort cast. The full 32-bit value is written again
		// later.
		flags = GetCompatibilityFlags(compatibilityOptions);
		writer.Write((ushort)flags);
		writer.Write((ushort)settings.float_0);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.int_16);
		writer.Write((ushort)settings.int_15);
		writer.Write((ushort)0);
		// Three dates are written through smethod_4; ReadSettings skips these fields.
		spr㐵.smethod_4(document.BuiltinDocumentProperties.CreateDate, writer);
		spr㐵.smethod_4(document.BuiltinDocumentProperties.LastSaveDate, writer);
		spr㐵.smethod_4(document.BuiltinDocumentProperties.LastPrinted, writer);
		if (!string.IsNullOrEmpty(document.BuiltinDocumentProperties.RevisionNumber))
		{
			// short.Parse throws FormatException for non-numeric text and OverflowException
			// outside -32768 to 32767. A null or empty revision writes 1.
			writer.Write(short.Parse(document.BuiltinDocumentProperties.RevisionNumber));
		}
		else
		{
			writer.Write((short)1);
		}
		// The cast truncates, so 90.7 minutes is written as 90.
		writer.Write((int)document.BuiltinDocumentProperties.TotalEditingTime.TotalMinutes);
		writer.Write(document.BuiltinDocumentProperties.WordCount);
		writer.Write(document.BuiltinDocumentProperties.CharCount);
		writer.Write((short)1);
		writer.Write(document.BuiltinDocumentProperties.ParagraphCount);
		flags = 0;
		flags = 0 | (int)document.EndnoteOptions.RestartRule;
		flags |= document.EndnoteOptions.StartNumber << 2;
		writer.Write((ushort)flags);
		flags = 0;
		flags = 0 | (int)document.EndnoteOptions.Position;
		flags |= (settings.bool_6 ? 1024 : 0);
		flags |= (settings.bool_10 ? 2048 : 0);
		flags |= (settings.bool_42 ? 0 : 4096);
		flags |= (settings.bool_73 ? 0 : 32768);
		writer.Write((ushort)flags);
		// Fixed values occupy the fields that ReadSettings skips before the hash.
		writer.Write(1);
		writer.Write(0);
		writer.Write(0);
		writer.Write((short)1);
		writer.Write(1);
		writer.Write(1);
		writer.Write((int)document.LegacyHash);
		flags = 0;
		flags = 0 | (int)document.ViewSetup.DocumentViewType;
		// The zoom shifts into bits 3-11. For example, view type 1 at 100% gives 1 | 800 = 801.
		flags |= document.ViewSetup.ZoomPercent << 3;
		flags |= (int)document.ViewSetup.ZoomType << 12;
		flags |= (settings.bool_15 ? 32768 : 0);
		writer.Write((ushort)flags);
		flags = GetCompatibilityFlags(compatibilityOptions);
		// The uint cast keeps the bit pattern, so bit 31 round-trips through ReadInt32.
		writer.Write((uint)flags);
		writer.Write((ushort)settings.amm);
		flags = 0;
		flags = 0 | (settings.bool_43 ? 1 : 0);
		flags |= (int)((uint)settings.characterSpacing_0 << 1);
		flags |= (settings.bool_45 ? 8 : 0);
		flags |= ((settings.enum277_0 == CompatibilityMode.const_2) ? 32 : 0);
		int lcid = spr㐼.smethod_25(settings.localeIDs_0);
		// The locale code goes into bits 7-9, where the reader masks 0x380.
		flags |= lcid << 7;
		writer.Write((ushort)flags);
		// The arrays start zero-filled, so slots past the copied text are written as '\0'.
		char[] followingChars = new char[101];
		int followingLength = 0;
		if (settings.string_2 != null)
		{
			followingLength = Math.Min(101, settings.string_2.Length);
			settings.string_2.CopyTo(0, followingChars, 0, followingLength);
		}
		char[] leadingChars = new char[51];
		int leadingLength = 0;
		if (settings.string_1 != null)
		{
			leadingLength = Math.Min(51, settings.string_1.Length);
			settings.string_1.CopyTo(0, leadingChars, 0, leadingLength);
		}
		writer.Write((short)followingLength);
		writer.Write((short)leadingLength);
		writer.Write(followingChars);
		writer.Write(leadingChars);
		writer.Write((short)settings.int_23);
		writer.Write((short)settings.int_24);
		writer.Write((short)settings.int_19);
		writer.Write((short)settings.int_20);
		flags = 0;
		flags = 0 | settings.int_22;
		flags |= (settings.bool_69 ? 128 : 0);
		flags |= settings.int_21 << 8;
		flags |= (settings.bool_41 ? 32768 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		flags = 0 | (settings.int_28 << 1);
		// Writes 32 for any kind other than Value0 and adds 64 for Value1, matching the reader's
		// two-bit decoding.
		flags |= ((settings.enum58_1 != LinkKind.Value0) ? 32 : 0);
		flags |= ((settings.enum58_1 == LinkKind.Value1) ? 64 : 0);
		flags |= (settings.bool_9 ? 128 : 0);
		flags |= (settings.bool_70 ? 256 : 0);
		flags |= (settings.bool_67 ? 512 : 0);
		// Bit 0x400 is always set; the reader does not read it.
		flags |= 1024;
		flags |= (settings.bool_12 ? 2048 : 0);
		flags |= (settings.bool_13 ? 0 : 4096);
		flags |= (settings.bool_14 ? 0 : 8192);
		writer.Write((ushort)flags);
		flags = 0;
		// Fixed values fill the word, the 12-byte run and the ints that ReadSettings consumes
		// around VbaDocumentEvents.
		writer.Write((ushort)0);
		writer.Write((ushort)16);
		writer.Write((ushort)25);
		writer.Write(100);
		writer.Write(25);
		writer.Write(0);
		writer.Write(0);
		writer.Write((int)document.VbaDocumentEvents);
		writer.Write(0);
		byte[] value = new byte[30];
		writer.Write(value);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		writer.Write((short)document.FootnoteOptions.NumberFormat);
		writer.Write((short)document.EndnoteOptions.NumberFormat);
		// Three zero ushorts: the reader consumes two at the end of its 500 section and one at the
		// start of its 544 section, just before int_30.
		writer.Write((ushort)0);
		writer.Write((ushort)0);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.int_30);
		flags = 0;
		flags = 0 | (settings.bool_29 ? 2 : 0);
		flags |= (settings.bool_30 ? 0 : 8);
		flags |= (settings.bool_49 ? 0 : 512);
		flags |= (settings.bool_47 ? 1024 : 0);
		flags |= (settings.bool_48 ? 2048 : 0);
		flags |= (int)settings.enum20_1 << 12;
		flags |= (settings.bool_51 ? 0 : 65536);
		flags |= (settings.bool_52 ? 0 : 131072);
		// int_25 lands in bits 18-27. Bit 0x10000000 is always set so that the reader applies the
		// bits it gates.
		flags |= settings.int_25 << 18;
		flags |= 268435456;
		writer.Write(flags);
		flags = GetCompatibilityFlags(compatibilityOptions);
		writer.Write((uint)flags);
		flags = 0;
		// Extended compatibility getters method_67 to method_129 fill bits 0-31 in order; the
		// reader's matching setters are numbered one higher.
		flags = 0 | (compatibilityOptions.method_67() ? 1 : 0);
		flags |= (compatibilityOptions.method_69() ? 2 : 0);
		flags |= (compatibilityOptions.method_71() ? 4 : 0);
		flags |= (compatibilityOptions.method_73() ? 8 : 0);
		flags |= (compatibilityOptions.method_75() ? 16 : 0);
		flags |= (compatibilityOptions.method_77() ? 32 : 0);
		flags |= (compatibilityOptions.method_79() ? 64 : 0);
		flags |= (compatibilityOptions.method_81() ? 128 : 0);
		flags |= (compatibilityOptions.method_83() ? 256 : 0);
		flags |= (compatibilityOptions.method_85() ? 512 : 0);
		flags |= (compatibilityOptions.method_87() ? 1024 : 0);
		flags |= (compatibilityOptions.method_89() ? 2048 : 0);
		flags |= (compatibilityOptions.method_91() ? 4096 : 0);
		flags |= (compatibilityOptions.method_93() ? 8192 : 0);
		flags |= (compatibilityOptions.method_95() ? 16384 : 0);
		flags |= (compatibilityOptions.method_97() ? 32768 : 0);
		flags |= (compatibilityOptions.method_99() ? 65536 : 0);
		flags |= (compatibilityOptions.method_101() ? 131072 : 0);
		flags |= (compatibilityOptions.method_103() ? 262144 : 0);
		flags |= (compatibilityOptions.method_105() ? 524288 : 0);
		flags |= (compatibilityOptions.method_107() ? 1048576 : 0);
		flags |= (compatibilityOptions.method_109() ? 2097152 : 0);
		flags |= (compatibilityOptions.method_111() ? 4194304 : 0);
		flags |= (compatibilityOptions.method_113() ? 8388608 : 0);
		flags |= (compatibilityOptions.method_115() ? 16777216 : 0);
		flags |= (compatibilityOptions.method_117() ? 33554432 : 0);
		flags |= (compatibilityOptions.method_119() ? 67108864 : 0);
		flags |= (compatibilityOptions.method_121() ? 134217728 : 0);
		flags |= (compatibilityOptions.method_123() ? 268435456 : 0);
		flags |= (compatibilityOptions.method_125() ? 536870912 : 0);
		flags |= (compatibilityOptions.method_127() ? 1073741824 : 0);
		flags |= (compatibilityOptions.method_129() ? int.MinValue : 0);
		writer.Write((uint)flags);
		flags = 0;
		// Only bit 0 of this dword is used, from method_131, and it is read back for 674-byte
		// blocks.
		flags = 0 | (compatibilityOptions.method_131() ? 1 : 0);
		writer.Write((uint)flags);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		flags = 0;
		flags = 0 | (document.ViewSetup.DoNotDisplayPageBoundaries ? 131072 : 0);
		flags |= (settings.bool_3 ? 8388608 : 0);
		// Always sets the gate bit 0x8000000, so the reader applies bool_53 through bool_61.
		flags |= 134217728;
		flags |= (settings.bool_53 ? 268435456 : 0);
		flags |= (settings.bool_54 ? 536870912 : 0);
		flags |= (settings.bool_59 ? 0 : 1073741824);
		flags |= (settings.bool_61 ? int.MinValue : 0);
		writer.Write((uint)flags);
		// A zero dword that the reader skips at the start of its 594 section.
		writer.Write(0u);
		flags = 0;
		flags = 0 | (settings.bool_8 ? 1 : 0);
		flags |= (settings.bool_62 ? 0 : 8);
		flags |= (settings.bool_63 ? 16 : 0);
		flags |= (settings.bool_40 ? 64 : 0);
		flags |= (settings.bool_39 ? 128 : 0);
		flags |= (settings.bool_19 ? 2048 : 0);
		flags |= (settings.bool_22 ? 4096 : 0);
		flags |= (settings.bool_23 ? 8192 : 0);
		flags |= (settings.bool_24 ? 16384 : 0);
		flags |= (settings.bool_25 ? 32768 : 0);
		writer.Write((ushort)flags);
		writer.Write((ushort)settings.int_31);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.int_32);
		writer.Write((ushort)settings.int_18);
		writer.Write((uint)settings.int_27);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write((uint)settings.int_26);
		flags = 0;
		// Bit 0 is set only for AllowOnlyReading; ReadSettings stores that bit in bool_34.
		flags = 0 | ((document.ProtectionType == ProtectionType.AllowOnlyReading) ? 1 : 0);
		// 34 is 0x22, which sets both bits that the reader requires together for bool_1.
		flags |= (settings.bool_1 ? 34 : 0);
		flags |= (settings.bool_2 ? 4 : 0);
		flags |= (settings.bool_55 ? 8 : 0);
		flags |= (settings.bool_60 ? 16 : 0);
		flags |= (settings.bool_57 ? 128 : 0);
		flags |= (settings.bool_58 ? 256 : 0);
		flags |= (settings.bool_18 ? 2048 : 0);
		flags |= (settings.bool_17 ? 4096 : 0);
		writer.Write((uint)flags);
		flags = 0;
		flags = 0 | (settings.bool_31 ? 1 : 0);
		flags |= (settings.bool_26 ? 2 : 0);
		flags |= (settings.bool_32 ? 4 : 0);
		flags |= (settings.bool_33 ? 8 : 0);
		// The protection code goes into bits 4-6 of this word. An unknown type throws
		// InvalidOperationException after earlier fields have already been written to the stream.
		switch (document.ProtectionType)
		{
		default:
			throw new InvalidOperationException("Unknown document protection type.");
		case ProtectionType.NoProtection:
			// NoProtection writes code 3, or 7 when bool_33 is set. Code 3 is the same value that
			// AllowOnlyReading writes.
			flags |= ((!settings.bool_33) ? 48 : 112);
			break;
		case ProtectionType.AllowOnlyRevisions:
			flags |= 0;
			break;
		case ProtectionType.AllowOnlyComments:
			flags |= 16;
			break;
		case ProtectionType.AllowOnlyFormFields:
			flags |= 32;
			break;
		case ProtectionType.AllowOnlyReading:
			flags |= 48;
			break;
		}
		flags |= (document.ViewSetup.DisplayBackgroundShape ? 128 : 0);
		writer.Write((ushort)flags);
		writer.Write((ushort)0);
		writer.Write((ushort)0);
		writer.Write(0u);
		writer.Write((ushort)0);
		writer.Write((ushort)0);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		// The layout block is always appended, so the output always reaches the 674-byte tier's
		// fields.
		WriteLayoutOptions(writer, document);
		// Bytes written since entry, computed from the stream position rather than from the size
		// constants.
		return (int)(writer.BaseStream.Position - position);
	}

	/// <summary>
	/// Packs class59_0 with the same shifts and masks that ReadLayoutOptions decodes, then writes
	/// the font index, two ints, four zero dwords and the final int.
	/// </summary>
	private static void WriteLayoutOptions(BinaryWriter writer, Document document)
	{
		DocumentSettings settings = document.Settings;
		int bits = 0;
		bits = 0 | (int)settings.class59_0.method_2();
		int justifyMode = (int)settings.class59_0.method_4();
		bits |= justifyMode << 2;
		int alignmentMode = (int)settings.class59_0.method_6();
		bits |= alignmentMode << 4;
		bits |= ((settings.class59_0.method_28() ? 1 : 0) << 8);
		int firstUnit = (int)settings.class59_0.method_14();
		bits |= firstUnit << 9;
		int secondUnit = (int)settings.class59_0.method_22();
		bits |= secondUnit << 10;
		bits |= ((settings.class59_0.method_32() ? 1 : 0) << 11);
		bits |= ((settings.class59_0.method_8() ? 1 : 0) << 12);
		writer.Write((uint)bits);
		// The font index is looked up through FontInfoList.method_8 and written as ushort. The
		// reader reads it back as Int16 and checks it against the list count.
		writer.Write((ushort)document.FontInfoList.method_8(settings.class59_0.method_20()));
		writer.Write(settings.class59_0.method_16());
		writer.Write(settings.class59_0.method_18());
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(settings.class59_0.method_30());
	}

	/// <summary>
	/// Inverse of ReadCompatibilityFlags: getter method_3 gives bit 0 and method_65 gives bit 31.
	/// Bits 12-15 and bit 20 are set when the option is false.
	/// </summary>
	private static int GetCompatibilityFlags(CompatibilityOptions options)
	{
		int flags = 0;
		flags |= (options.method_3() ? 1 : 0);
		flags |= (options.method_5() ? 2 : 0);
		flags |= (options.method_7() ? 4 : 0);
		flags |= (options.method_9() ? 8 : 0);
		flags |= (options.method_11() ? 16 : 0);
		flags |= (options.method_13() ? 32 : 0);
		flags |= (options.method_15() ? 64 : 0);
		flags |= (options.method_17() ? 128 : 0);
		flags |= (options.method_19() ? 256 : 0);
		flags |= (options.method_21() ? 512 : 0);
		flags |= (options.method_23() ? 1024 : 0);
		flags |= (options.method_25() ? 2048 : 0);
		flags |= (options.method_27() ? 0 : 4096);
		flags |= (options.method_29() ? 0 : 8192);
		flags |= (options.method_31() ? 0 : 16384);
		flags |= (options.method_33() ? 0 : 32768);
		flags |= (options.method_35() ? 65536 : 0);
		flags |= (options.method_37() ? 131072 : 0);
		flags |= (options.method_39() ? 262144 : 0);
		flags |= (options.method_41() ? 524288 : 0);
		flags |= (options.method_43() ? 0 : 1048576);
		flags |= (options.method_45() ? 2097152 : 0);
		flags |= (options.method_47() ? 4194304 : 0);
		flags |= (options.method_49() ? 8388608 : 0);
		flags |= (options.method_51() ? 16777216 : 0);
		flags |= (options.method_53() ? 33554432 : 0);
		flags |= (options.method_55() ? 67108864 : 0);
		flags |= (options.method_57() ? 134217728 : 0);
		flags |= (options.method_59() ? 268435456 : 0);
		flags |= (options.method_61() ? 536870912 : 0);
		flags |= (options.method_63() ? 1073741824 : 0);
		// int.MinValue stands for bit 31, so the sign bit carries the last option.
		return flags | (options.method_65() ? int.MinValue : 0);
	}

	/// <summary>
	/// Picks a preset from the size tier: method_149 for 674 and up, then method_147, method_146
	/// and method_145, with method_144 below 544. It installs the preset through method_11, then
	/// calls method_138(true) for every size.
	/// </summary>
	private static void ApplyCompatibilityDefaults(DocumentSettings settings, int dopSize)
	{
		if (dopSize >= 674)
		{
			settings.method_11(settings.method_10().method_149());
		}
		else if (dopSize >= 616)
		{
			settings.method_11(settings.method_10().method_147());
		}
		else if (dopSize >= 594)
		{
			settings.method_11(settings.method_10().method_146());
		}
		else if (dopSize >= 544)
		{
			settings.method_11(settings.method_10().method_145());
		}
		else
		{
			settings.method_11(settings.method_10().method_144());
		}
		settings.method_10().method_138(true);
	}

	/// <summary>
	/// Private, so the class is used only through its static members.
	/// </summary>
	private DopSerializer()
	{
	}
}
