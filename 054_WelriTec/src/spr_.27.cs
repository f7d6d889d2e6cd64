/*
 * Reads and writes one fixed-layout binary block of document-wide settings: footnote and endnote
 * options, view and zoom, many boolean switches, compatibility flags, two punctuation strings,
 * protection bits and math properties. The reader seeks to the offset taken from fib and reads
 * fields in a fixed order. The block size, also from fib, decides how many later sections are
 * read: 500, 544, 594, 616 and 674 bytes each unlock one more. The writer always emits every
 * section and returns the number of bytes it wrote. Both sides pack booleans into 16- and 32-bit
 * words with bit masks, and some bits are stored inverted.
 */
using spr⃨;
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using System.Collections.Generic;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Caculation;

/// <summary>
/// Only static members; the private constructor below keeps the class from being instantiated.
/// </summary>
internal class spr⃥
{
	/// <summary>
	/// Block-size thresholds in bytes. The reader reads a section only when the block is at least
	/// this long. The sizes increase, so each section read implies that all the earlier ones were
	/// read too.
	/// </summary>
	private const int Dop97Size = 500;

	private const int Dop2000Size = 544;

	private const int Dop2002Size = 594;

	private const int Dop2003Size = 616;

	private const int Dop2007Size = 674;

	/// <summary>
	/// Fixed capacities in chars of the two punctuation arrays. Both directions always move the
	/// full array and clamp the stored length to these capacities.
	/// </summary>
	private const int FollowingPunctuationLength = 101;

	private const int LeadingPunctuationLength = 51;

	private spr⃥()
	{
	}

	/// <summary>
	/// Fills document settings from the block. Every field is read in sequence, and values that are
	/// not kept are still read so the stream position stays in step with the layout. Reading stops
	/// after the last section whose threshold the block size reaches. There is no length check
	/// beyond those thresholds.
	/// </summary>
	internal static void ᜀ(BinaryReader reader, ade fib, Document document)
	{
		wy settings = document.Settings;
		int offset = fib.lcw;
		int dopSize = fib.ᜁ;
		// Absolute seek. The reads below depend on starting exactly at the block's first byte.
		reader.BaseStream.Seek(offset, SeekOrigin.Begin);
		int flags = reader.ReadUInt16();
		settings.ᝃ = ((flags & 1) != 0);
		settings.izk = ((flags & 2) != 0);
		// Mask 96 is bits 5-6, so the footnote position is a value from 0 to 3. The writer places
		// it at the same shift.
		document.FootnoteOptions.ᜀ((FootnotePosition)((flags & 96) >> 5));
		flags = reader.ReadUInt16();
		document.FootnoteOptions.ᜀ((FootnoteRestartRule)(flags & 3));
		// Bits 0-1 hold the restart rule and bits 2-15 the start number. For example, 0x0029 gives
		// restart rule 1 and start number 41 with the low two bits cleared and shifted right by 2,
		// which is 10.
		document.FootnoteOptions.ᜁ((flags & 65532) >> 2);
		flags = reader.ReadUInt16();
		// Stored inverted: the setting is true when bit 11 is clear. The writer sets the bit only
		// when the setting is false.
		settings.iyg = ((flags & 2048) == 0);
		settings.iyd = ((flags & 4096) != 0);
		settings.ᜧ = ((flags & 16384) != 0);
		settings.ᜮ = ((flags & 32768) != 0);
		flags = reader.ReadUInt16();
		settings.izg = ((flags & 4) != 0);
		settings.izh = ((flags & 8) != 0);
		settings.ᝀ = ((flags & 16) != 0);
		settings.ᜟ = ((flags & 32) != 0);
		settings.ᝁ = ((flags & 512) != 0);
		settings.ixp = ((flags & 1024) != 0);
		settings.ᜀ((flags & 2048) != 0);
		settings.izi = ((flags & 4096) != 0);
		settings.ᝂ = ((flags & 16384) != 0);
		settings.ixw = ((flags & 32768) != 0);
		flags = reader.ReadUInt16();
		settings.iyc = reader.ReadUInt16();
		// Discarded. The writer puts a zero at this position.
		reader.ReadUInt16();
		settings.iyf = reader.ReadUInt16();
		settings.iye = reader.ReadUInt16();
		reader.ReadUInt16();
		// These values are read only to advance past them. Nothing here is stored into the
		// document.
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt16();
		reader.ReadInt32();
		flags = reader.ReadUInt16();
		// Same layout as the footnote word: restart rule in bits 0-1, start number in bits 2-15.
		document.EndnoteOptions.RestartRule = (FootnoteRestartRule)(flags & 3);
		document.EndnoteOptions.StartNumber = (flags & 65532) >> 2;
		flags = reader.ReadUInt16();
		// Unlike footnotes, the endnote position sits in bits 0-1 of this word.
		document.EndnoteOptions.ᜀ((FootnotePosition)(flags & 3));
		settings.ixv = ((flags & 1024) != 0);
		settings.ixz = ((flags & 2048) != 0);
		// Inverted like the one at the third word: true when bit 12 is clear.
		settings.ᝎ = ((flags & 4096) == 0);
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		// The cast keeps the 32-bit pattern in the default unchecked context, so negative ints
		// become large uints.
		document.LegacyHash = (uint)reader.ReadInt32();
		flags = reader.ReadUInt16();
		document.ViewSetup.DocumentViewType = (DocumentViewType)(flags & 7);
		// Bits 3-11 hold a 9-bit zoom, 0 to 511. For example, 0x0321 gives view type 1, zoom 0x320
		// >> 3 = 100, and zoom type 0.
		int zoomPercent = (flags & 0xFF8) >> 3;
		// A zero zoom leaves the view's existing ZoomPercent in place instead of storing 0.
		if (zoomPercent > 0)
		{
			document.ViewSetup.ZoomPercent = zoomPercent;
		}
		document.ViewSetup.ZoomType = (ZoomType)((flags & 0x3000) >> 12);
		settings.ᜣ = ((flags & 0x8000) != 0);
		// Must run before any compatibility bit is read, so the flags below apply on top of a
		// baseline. Blocks shorter than 500 bytes still get that baseline.
		InitializeCompatibility(settings, dopSize);
		// Fetched only after InitializeCompatibility has run, so it reflects whatever that call
		// set up.
		wz compatibility = settings.ᜃ();
		if (dopSize >= Dop97Size)
		{
			flags = reader.ReadInt32();
			// Sets all 32 compatibility switches. If the block reaches 544 bytes, the second call
			// further down overwrites every one of them.
			ReadCompatibilityFlags(flags, compatibility);
			settings.ᜬ = (AutoFormatDocumentType)reader.ReadUInt16();
			flags = reader.ReadUInt16();
			settings.ᝏ = ((flags & 1) != 0);
			// Bits 1-2 give the character-spacing enum value, 0 to 3.
			settings.ᝐ = (CharacterSpacing)((flags & 6) >> 1);
			// True if either bit 3 or bit 4 is set. The writer sets only bit 3.
			settings.iyo = ((flags & 0x18) != 0);
			settings.ᝑ = ((flags & 0x20) != 0);
			// The two stored lengths come before the fixed arrays, in the same order the writer
			// emits them.
			int followingLength = reader.ReadInt16();
			int leadingLength = reader.ReadInt16();
			// Bits 7-9 give a value from 0 to 7.
			int customKinsoku = (flags & 0x380) >> 7;
			settings.iyp = sprᢌ.ᜀ(customKinsoku);
			char[] following = sprᢌ.ᜀ(reader, true, FollowingPunctuationLength);
			char[] leading = sprᢌ.ᜀ(reader, true, LeadingPunctuationLength);
			// The stored length is clamped to the array capacity. A stored length of 120 therefore
			// takes only the 101 chars that were read.
			settings.iyr = new string(following, 0, Math.Min(followingLength, FollowingPunctuationLength));
			settings.iyq = new string(leading, 0, Math.Min(leadingLength, LeadingPunctuationLength));
			settings.ᝌ = reader.ReadInt16();
			settings.ᝍ = reader.ReadInt16();
			settings.ᝇ = reader.ReadInt16();
			settings.ᝈ = reader.ReadInt16();
			flags = reader.ReadUInt16();
			// One word holds four fields: bits 0-6 (0-127), bit 7, bits 8-14 (0-127) and bit 15.
			settings.ᝊ = (flags & 0x7F);
			settings.izl = ((flags & 0x80) != 0);
			settings.ᝉ = (flags & 0x7F00) >> 8;
			settings.ᝋ = ((flags & 0x8000) != 0);
			flags = reader.ReadUInt16();
			// Bits 1-4 give a value from 0 to 15.
			settings.izf = (flags & 0x1E) >> 1;
			// Bit 5 says whether a state is present and bit 6 chooses between Clean and Dirty. For
			// example, 0x20 gives Dirty, 0x60 gives Clean, and 0x40 alone gives None.
			if ((flags & 0x20) == 0)
			{
				settings.ᜥ = ProofState.None;
			}
			else
			{
				settings.ᜥ = (((flags & 0x40) != 0) ? ProofState.Clean : ProofState.Dirty);
			}
			settings.ixy = ((flags & 0x80) != 0);
			settings.izm = ((flags & 0x100) != 0);
			settings.izj = ((flags & 0x200) != 0);
			settings.ᜠ = ((flags & 0x800) != 0);
			// Both settings are stored inverted: each is true when its bit is clear.
			settings.ᜡ = ((flags & 0x1000) == 0);
			settings.ᜢ = ((flags & 0x2000) == 0);
			flags = reader.ReadUInt16();
			settings.izn = ((flags & 1) != 0);
			settings.izo = ((flags & 2) != 0);
			// Skipped bytes keep the position aligned with the layout.
			reader.ReadBytes(12);
			reader.ReadInt32();
			reader.ReadInt32();
			// Raw int cast with no range check. Any 32-bit value becomes the enum value.
			document.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();
			flags = reader.ReadInt32();
			reader.ReadBytes(30);
			reader.ReadUInt32();
			reader.ReadUInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadUInt32();
			// Number formats are raw int16 casts. Footnote comes first, then endnote, matching the
			// writer.
			document.FootnoteOptions.ᜀ((FootnoteNumberFormat)reader.ReadInt16());
			document.EndnoteOptions.ᜀ((FootnoteNumberFormat)reader.ReadInt16());
			reader.ReadUInt16();
			reader.ReadUInt16();
		}
		// Second section. Later sections are read after this one, and their thresholds are larger.
		if (dopSize >= Dop2000Size)
		{
			reader.ReadUInt16();
			settings.izq = reader.ReadUInt16();
			flags = reader.ReadInt32();
			settings.iyh = ((flags & 2) != 0);
			// Bit 28 gates the group below; when it is clear, those settings keep their current
			// values. The writer always sets this bit.
			if ((flags & 0x10000000) != 0)
			{
				settings.iyw = ((flags & 0x200) == 0);
				settings.iyu = ((flags & 0x400) != 0);
				settings.iyv = ((flags & 0x800) != 0);
				settings.izb = (ScreenSize)((flags & 0xF000) >> 12);
				settings.iyy = ((flags & 0x10000) == 0);
				settings.iyz = ((flags & 0x20000) == 0);
				// Mask 0x0FFC0000 is bits 18-27, a 10-bit value. For example, 0x00140000 >> 18
				// gives 5.
				settings.iza = (flags & 268173312) >> 18;
			}
			flags = reader.ReadInt32();
			// Overwrites all 32 switches set by the first call, so this word wins whenever the
			// block is at least 544 bytes.
			ReadCompatibilityFlags(flags, compatibility);
			// This word is always read here, but its upper bits apply only for larger blocks: bits
			// 0-9 always, 10-15 from 594 bytes, 16-17 from 616 and 18-31 from 674. A 600-byte
			// block applies bits 0-15.
			flags = reader.ReadInt32();
			compatibility.ᜩ((flags & 1) != 0);
			compatibility.ᜰ((flags & 2) != 0);
			compatibility.jai((flags & 4) != 0);
			compatibility.jag((flags & 8) != 0);
			compatibility.ᜠ((flags & 0x10) != 0);
			compatibility.ᜢ((flags & 0x20) != 0);
			compatibility.jau((flags & 0x40) != 0);
			compatibility.ᜮ((flags & 0x80) != 0);
			compatibility.izy((flags & 0x100) != 0);
			compatibility.ᜯ((flags & 0x200) != 0);
			if (dopSize >= Dop2002Size)
			{
				compatibility.ᜤ((flags & 0x400) != 0);
				compatibility.jav((flags & 0x800) != 0);
				compatibility.ᜧ((flags & 0x1000) != 0);
				compatibility.ᜄ((flags & 0x2000) != 0);
				compatibility.jad((flags & 0x4000) != 0);
				compatibility.jaa((flags & 0x8000) != 0);
			}
			if (dopSize >= Dop2003Size)
			{
				compatibility.izw((flags & 0x10000) != 0);
				compatibility.ᜃ((flags & 0x20000) != 0);
			}
			if (dopSize >= Dop2007Size)
			{
				compatibility.ᜣ((flags & 0x40000) != 0);
				compatibility.ᝁ((flags & 0x80000) != 0);
				compatibility.ᜍ((flags & 0x100000) != 0);
				compatibility.ᜉ((flags & 0x200000) != 0);
				compatibility.jax((flags & 0x400000) != 0);
				compatibility.izx((flags & 0x800000) != 0);
				compatibility.jaw((flags & 0x1000000) != 0);
				compatibility.jao((flags & 0x2000000) != 0);
				compatibility.ᜇ((flags & 0x4000000) != 0);
				compatibility.ᜏ((flags & 0x8000000) != 0);
				compatibility.ᜱ((flags & 0x10000000) != 0);
				compatibility.ᜡ((flags & 0x20000000) != 0);
				compatibility.ᜅ((flags & 0x40000000) != 0);
				// The mask int.MinValue is bit 31.
				compatibility.ᜬ((flags & int.MinValue) != 0);
			}
			// Read at every size in this section to keep alignment, but bit 0 applies only for
			// blocks of 674 bytes or more.
			flags = reader.ReadInt32();
			if (dopSize >= Dop2007Size)
			{
				compatibility.jay((flags & 1) != 0);
			}
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			flags = reader.ReadInt32();
			document.ViewSetup.DoNotDisplayPageBoundaries = ((flags & 0x20000) != 0);
			settings.ixs = ((flags & 0x800000) != 0);
			// Bit 27 gates the four settings in bits 28-31. The writer always sets bit 27.
			if ((flags & 0x8000000) != 0)
			{
				settings.ᝠ = ((flags & 0x10000000) != 0);
				settings.ᝡ = ((flags & 0x20000000) != 0);
				// Inverted: true when bit 30 is clear.
				settings.ᝦ = ((flags & 0x40000000) == 0);
				settings.ᝩ = ((flags & int.MinValue) != 0);
			}
		}
		// Third section. The writer emits a zero int at the matching position before this word.
		if (dopSize >= Dop2002Size)
		{
			reader.ReadInt32();
			flags = reader.ReadUInt16();
			settings.ixx = ((flags & 1) != 0);
			// Inverted: true when bit 3 is clear.
			settings.ᝪ = ((flags & 8) == 0);
			settings.ᝫ = ((flags & 0x10) != 0);
			settings.ᝅ = ((flags & 0x40) != 0);
			settings.ᝄ = ((flags & 0x80) != 0);
			settings.ᜪ = ((flags & 0x800) != 0);
			settings.ᜯ = ((flags & 0x1000) != 0);
			settings.ᜰ = ((flags & 0x2000) != 0);
			settings.ᜱ = ((flags & 0x4000) != 0);
			settings.iya = ((flags & 0x8000) != 0);
			settings.izr = reader.ReadUInt16();
			reader.ReadUInt16();
			settings.ក = reader.ReadUInt16();
			settings.ᝆ = reader.ReadUInt16();
			settings.izc = reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			settings.ᝬ = reader.ReadInt32();
		}
		// Fourth section.
		if (dopSize >= Dop2003Size)
		{
			flags = reader.ReadInt32();
			settings.iym = ((flags & 1) != 0);
			bool firstFlag = (flags & 2) != 0;
			settings.ixr = ((flags & 4) != 0);
			settings.ᝢ = ((flags & 8) != 0);
			settings.ᝧ = ((flags & 0x10) != 0);
			bool secondFlag = (flags & 0x20) != 0;
			// True only when both bit 1 and bit 5 are set.
			settings.ixq = (firstFlag && secondFlag);
			settings.ᝤ = ((flags & 0x80) != 0);
			settings.ᝥ = ((flags & 0x100) != 0);
			settings.ᜩ = ((flags & 0x800) != 0);
			settings.ᜨ = ((flags & 0x1000) != 0);
			flags = reader.ReadUInt16();
			settings.iyi = ((flags & 1) != 0);
			settings.iyb = ((flags & 2) != 0);
			settings.iyj = ((flags & 4) != 0);
			settings.iyk = ((flags & 8) != 0);
			// Bits 4-6 give a value from 0 to 7. The writer fills these bits from ProtectionType
			// rather than from this setting.
			settings.iyl = (flags & 0x70) >> 4;
			document.ViewSetup.DisplayBackgroundShape = ((flags & 0x80) != 0);
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadInt32();
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadInt32();
		}
		// Six ints are skipped, then the math properties end the block.
		if (dopSize >= Dop2007Size)
		{
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			ReadMathProperties(reader, document);
		}
	}

	/// <summary>
	/// Reads a 32-bit flag word, a 16-bit font index and several 32-bit values, in the same order
	/// WriteMathProperties writes them.
	/// </summary>
	private static void ReadMathProperties(BinaryReader reader, Document document)
	{
		wy settings = document.Settings;
		int flags = reader.ReadInt32();
		// Overloads of the same setter are told apart by the enum type cast here. Bits 0-1 hold
		// the first value and bits 2-3 the second.
		settings.izd.ᜀ((MathBreakOnBinary)(flags & 3));
		settings.izd.ᜀ((MathBreakOnBinarySubtraction)((flags & 12) >> 2));
		// Bits 4-6 give a justification value from 0 to 7.
		settings.izd.ᜀ((MathJustification)((flags & 0x70) >> 4));
		settings.izd.ᜂ((flags & 0x100) >> 8 != 0);
		// Bits 9 and 10 are single-bit limit locations, so each is 0 or 1.
		int integralLimitLocation = (flags & 0x200) >> 9;
		settings.izd.ᜀ((MathLimitLocation)integralLimitLocation);
		int naryLimitLocation = (flags & 0x400) >> 10;
		settings.izd.ᜁ((MathLimitLocation)naryLimitLocation);
		settings.izd.ᜀ((flags & 0x800) >> 11 != 0);
		settings.izd.ᜁ((flags & 0x1000) >> 12 != 0);
		int fontIndex = reader.ReadInt16();
		// The font is set only when the index is below the value FontInfoList.ᜃ() returns;
		// otherwise the current font stays.
		if (fontIndex < document.FontInfoList.ᜃ())
		{
			settings.izd.ᜀ(document.FontInfoList.ᜁ(fontIndex).ᜅ());
		}
		settings.izd.ᜁ(reader.ReadInt32());
		settings.izd.ᜄ(reader.ReadInt32());
		// Four ints are skipped. The writer puts zeros here.
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		settings.izd.ᜅ(reader.ReadInt32());
	}

	/// <summary>
	/// Maps each of the 32 bits to exactly one compatibility setter. Bits 12-15 and bit 20 are
	/// inverted. Every call sets all 32, so a flag word of 0 leaves those five true and the other
	/// 27 false.
	/// </summary>
	private static void ReadCompatibilityFlags(int flags, wz compatibility)
	{
		compatibility.ᜂ((flags & 1) != 0);
		compatibility.ᜌ((flags & 2) != 0);
		compatibility.izz((flags & 4) != 0);
		compatibility.jab((flags & 8) != 0);
		compatibility.jac((flags & 0x10) != 0);
		compatibility.ᜑ((flags & 0x20) != 0);
		compatibility.ᜈ((flags & 0x40) != 0);
		compatibility.ᜨ((flags & 0x80) != 0);
		compatibility.jae((flags & 0x100) != 0);
		compatibility.jaf((flags & 0x200) != 0);
		compatibility.ᜎ((flags & 0x400) != 0);
		compatibility.ᜪ((flags & 0x800) != 0);
		compatibility.ᜆ((flags & 0x1000) == 0);
		compatibility.ᜫ((flags & 0x2000) == 0);
		compatibility.ᜊ((flags & 0x4000) == 0);
		compatibility.ᝃ((flags & 0x8000) == 0);
		compatibility.jaj((flags & 0x10000) != 0);
		compatibility.jak((flags & 0x20000) != 0);
		compatibility.ᜋ((flags & 0x40000) != 0);
		compatibility.jam((flags & 0x80000) != 0);
		compatibility.ᝂ((flags & 0x100000) == 0);
		compatibility.ᜀ((flags & 0x200000) != 0);
		compatibility.ᜁ((flags & 0x400000) != 0);
		compatibility.ᜦ((flags & 0x800000) != 0);
		compatibility.jan((flags & 0x1000000) != 0);
		compatibility.ᝀ((flags & 0x2000000) != 0);
		compatibility.ᜭ((flags & 0x4000000) != 0);
		compatibility.jap((flags & 0x8000000) != 0);
		compatibility.jal((flags & 0x10000000) != 0);
		compatibility.jaq((flags & 0x20000000) != 0);
		compatibility.jar((flags & 0x40000000) != 0);
		// The mask int.MinValue selects bit 31.
		compatibility.jas((flags & int.MinValue) != 0);
	}

	/// <summary>
	/// Writes the whole block with every section, with no size gating. It returns the byte count as
	/// the stream position after writing minus the position at entry, so it also works when the
	/// block starts mid-stream. The stream must support reading Position.
	/// </summary>
	internal static int ᜀ(Document document, BinaryWriter writer)
	{
		wy settings = document.Settings;
		int start = (int)writer.BaseStream.Position;
		int flags = 0;
		flags |= (settings.ᝃ ? 1 : 0);
		flags |= (settings.izk ? 2 : 0);
		// Bit 2 comes from ᜭ.ege(). The reader does not look at this bit.
		flags |= (((int)settings.ᜭ.ege() != 0) ? 4 : 0);
		flags |= (int)document.FootnoteOptions.Position << 5;
		writer.Write((ushort)flags);
		flags = 0;
		flags |= (int)document.FootnoteOptions.RestartRule;
		// The ushort cast keeps only 16 bits, so start numbers above 16383 lose their high bits.
		flags |= document.FootnoteOptions.StartNumber << 2;
		writer.Write((ushort)flags);
		flags = 0;
		// 241 is a fixed pattern, bits 0 and 4-7, written on every save.
		flags |= 241;
		flags |= ((!settings.iyg) ? 2048 : 0);
		flags |= (settings.iyd ? 4096 : 0);
		flags |= (settings.ᜧ ? 16384 : 0);
		flags |= (settings.ᜮ ? 32768 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		// Fixed bit 7 is always written.
		flags |= 128;
		flags |= (settings.izg ? 4 : 0);
		flags |= (settings.izh ? 8 : 0);
		flags |= (settings.ᝀ ? 16 : 0);
		flags |= (settings.ᜟ ? 32 : 0);
		flags |= (settings.ᝂ ? 512 : 0);
		flags |= (settings.ixp ? 1024 : 0);
		flags |= (settings.ᜅ() ? 2048 : 0);
		flags |= (settings.izi ? 4096 : 0);
		flags |= (settings.ᝁ ? 16384 : 0);
		flags |= (settings.ixw ? 32768 : 0);
		writer.Write((ushort)flags);
		wz compatibility = settings.ᜃ();
		// The ushort cast keeps only the low 16 bits of the packed compatibility word.
		flags = PackCompatibilityFlags(compatibility);
		writer.Write((ushort)flags);
		writer.Write((ushort)settings.iyc);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.iyf);
		writer.Write((ushort)settings.iye);
		writer.Write((ushort)0);
		sprᝄ.ᜀ(document.BuiltinDocumentProperties.CreateDate, writer);
		sprᝄ.ᜀ(document.BuiltinDocumentProperties.LastSaveDate, writer);
		sprᝄ.ᜀ(document.BuiltinDocumentProperties.LastPrinted, writer);
		// A null or empty revision number is written as 1. Otherwise short.Parse throws
		// FormatException for non-numeric text and OverflowException outside the short range.
		if (string.IsNullOrEmpty(document.BuiltinDocumentProperties.RevisionNumber))
		{
			writer.Write((short)1);
		}
		else
		{
			writer.Write(short.Parse(document.BuiltinDocumentProperties.RevisionNumber));
		}
		// The Minutes value goes through a string into an int before being written as 32 bits.
		writer.Write(int.Parse(document.BuiltinDocumentProperties.TotalEditingTime.Minutes.ToString()));
		writer.Write(document.BuiltinDocumentProperties.WordCount);
		writer.Write(document.BuiltinDocumentProperties.CharCount);
		// Fixed value of 1.
		writer.Write((short)1);
		writer.Write(document.BuiltinDocumentProperties.ParagraphCount);
		flags = 0;
		flags |= (int)document.EndnoteOptions.RestartRule;
		flags |= document.EndnoteOptions.StartNumber << 2;
		writer.Write((ushort)flags);
		flags = 0;
		// The endnote position goes in bits 0-1, where the reader looks for it.
		flags |= (int)document.EndnoteOptions.Position;
		flags |= (settings.ixv ? 1024 : 0);
		flags |= (settings.ixz ? 2048 : 0);
		flags |= ((!settings.ᝎ) ? 4096 : 0);
		writer.Write((ushort)flags);
		// Fixed filler values at positions the reader skips.
		writer.Write(1);
		writer.Write(0);
		writer.Write(0);
		writer.Write((short)1);
		writer.Write(1);
		writer.Write(1);
		writer.Write((int)document.LegacyHash);
		flags = 0;
		flags |= (int)document.ViewSetup.DocumentViewType;
		// Bits 3-11 fit zoom values from 0 to 511. ZoomPercent 100 with view type 1 and zoom type
		// 0 packs to 0x321, the reader's example.
		flags |= document.ViewSetup.ZoomPercent << 3;
		flags |= (int)document.ViewSetup.ZoomType << 12;
		flags |= (settings.ᜣ ? 32768 : 0);
		writer.Write((ushort)flags);
		// The full 32-bit packed compatibility word, written again.
		flags = PackCompatibilityFlags(compatibility);
		writer.Write((uint)flags);
		writer.Write((ushort)settings.ᜬ);
		flags = 0;
		flags |= (settings.ᝏ ? 1 : 0);
		flags |= (int)settings.ᝐ << 1;
		flags |= (settings.iyo ? 8 : 0);
		flags |= (settings.ᝑ ? 32 : 0);
		// The kinsoku selector goes in bits 7-9, where the reader extracts it.
		int customKinsoku = sprᢌ.ᜀ(settings.iyp);
		flags |= customKinsoku << 7;
		writer.Write((ushort)flags);
		// Unused tail chars stay '\0' because new arrays are zero-filled. The full 101 and 51
		// chars are always written, so later offsets do not move with the string length.
		char[] following = new char[FollowingPunctuationLength];
		int followingLength = 0;
		if (settings.iyr != null)
		{
			followingLength = Math.Min(FollowingPunctuationLength, settings.iyr.Length);
			settings.iyr.CopyTo(0, following, 0, followingLength);
		}
		char[] leading = new char[LeadingPunctuationLength];
		int leadingLength = 0;
		if (settings.iyq != null)
		{
			leadingLength = Math.Min(LeadingPunctuationLength, settings.iyq.Length);
			settings.iyq.CopyTo(0, leading, 0, leadingLength);
		}
		// Lengths are written first, clamped to the capacities. A 150-char string records 101.
		writer.Write((short)followingLength);
		writer.Write((short)leadingLength);
		// BinaryWriter.Write(char[]) encodes with the writer's encoding, so bytes per char follow
		// that encoding.
		writer.Write(following);
		writer.Write(leading);
		writer.Write((short)settings.ᝌ);
		writer.Write((short)settings.ᝍ);
		writer.Write((short)settings.ᝇ);
		writer.Write((short)settings.ᝈ);
		flags = 0;
		flags |= settings.ᝊ;
		flags |= (settings.izl ? 128 : 0);
		flags |= settings.ᝉ << 8;
		flags |= (settings.ᝋ ? 32768 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		flags |= settings.izf << 1;
		// Any proof state with a nonzero integer value sets bit 5, and Clean also sets bit 6. The
		// reader maps a clear bit 5 to None.
		flags |= (((int)settings.ᜥ != 0) ? 32 : 0);
		flags |= ((settings.ᜥ == ProofState.Clean) ? 64 : 0);
		flags |= (settings.ixy ? 128 : 0);
		flags |= (settings.izm ? 256 : 0);
		flags |= (settings.izj ? 512 : 0);
		// Fixed bit 10 is always written.
		flags |= 1024;
		flags |= (settings.ᜠ ? 2048 : 0);
		flags |= ((!settings.ᜡ) ? 4096 : 0);
		flags |= ((!settings.ᜢ) ? 8192 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		writer.Write((ushort)flags);
		// Fixed constants at positions the reader reads and discards.
		writer.Write((ushort)16);
		writer.Write((ushort)25);
		writer.Write(100);
		writer.Write(25);
		writer.Write(0);
		writer.Write(0);
		// Written at the same position the reader takes VbaDocumentEvents from.
		writer.Write((int)document.VbaDocumentEvents);
		writer.Write(0);
		writer.Write(new byte[30]);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		writer.Write((short)document.FootnoteOptions.NumberFormat);
		writer.Write((short)document.EndnoteOptions.NumberFormat);
		writer.Write((ushort)0);
		writer.Write((ushort)0);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.izq);
		flags = 0;
		flags |= (settings.iyh ? 2 : 0);
		flags |= ((!settings.iyw) ? 512 : 0);
		flags |= (settings.iyu ? 1024 : 0);
		flags |= (settings.iyv ? 2048 : 0);
		flags |= (int)settings.izb << 12;
		flags |= ((!settings.iyy) ? 65536 : 0);
		flags |= ((!settings.iyz) ? 131072 : 0);
		flags |= settings.iza << 18;
		// Bit 28 is always set, so the reader applies the gated group on the next load.
		flags |= 268435456;
		writer.Write(flags);
		flags = PackCompatibilityFlags(compatibility);
		writer.Write((uint)flags);
		// Second compatibility word. Each of the 32 bits comes from one getter.
		flags = 0;
		flags |= (compatibility.ᝁ() ? 1 : 0);
		flags |= (compatibility.jat() ? 2 : 0);
		flags |= (compatibility.ᝐ() ? 4 : 0);
		flags |= (compatibility.ᝂ() ? 8 : 0);
		flags |= (compatibility.ᝉ() ? 16 : 0);
		flags |= (compatibility.ᜍ() ? 32 : 0);
		flags |= (compatibility.ᝏ() ? 64 : 0);
		flags |= (compatibility.jas() ? 128 : 0);
		flags |= (compatibility.ᜐ() ? 256 : 0);
		flags |= (compatibility.ᜋ() ? 512 : 0);
		flags |= (compatibility.ᝅ() ? 1024 : 0);
		flags |= (compatibility.jaf() ? 2048 : 0);
		flags |= (compatibility.ᝆ() ? 4096 : 0);
		flags |= (compatibility.jan() ? 8192 : 0);
		flags |= (compatibility.jau() ? 16384 : 0);
		flags |= (compatibility.jaw() ? 32768 : 0);
		flags |= (compatibility.ᜅ() ? 65536 : 0);
		flags |= (compatibility.ᜯ() ? 131072 : 0);
		flags |= (compatibility.ᝃ() ? 262144 : 0);
		flags |= (compatibility.jav() ? 524288 : 0);
		flags |= (compatibility.ᜱ() ? 1048576 : 0);
		flags |= (compatibility.jam() ? 2097152 : 0);
		flags |= (compatibility.jar() ? 4194304 : 0);
		flags |= (compatibility.ᜠ() ? 8388608 : 0);
		flags |= (compatibility.ᜤ() ? 16777216 : 0);
		flags |= (compatibility.ᝎ() ? 33554432 : 0);
		flags |= (compatibility.ᜈ() ? 67108864 : 0);
		flags |= (compatibility.jak() ? 134217728 : 0);
		flags |= (compatibility.jap() ? 268435456 : 0);
		flags |= (compatibility.ᝄ() ? 536870912 : 0);
		flags |= (compatibility.ᜏ() ? 1073741824 : 0);
		flags |= (compatibility.ᝀ() ? int.MinValue : 0);
		writer.Write((uint)flags);
		flags = 0;
		flags |= (compatibility.ᜄ() ? 1 : 0);
		writer.Write((uint)flags);
		// Five zero ints match the five ints the reader skips.
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		flags = 0;
		flags |= (document.ViewSetup.DoNotDisplayPageBoundaries ? 131072 : 0);
		flags |= (settings.ixs ? 8388608 : 0);
		// Bit 27 is always set so the reader applies bits 28-31.
		flags |= 134217728;
		flags |= (settings.ᝠ ? 268435456 : 0);
		flags |= (settings.ᝡ ? 536870912 : 0);
		// Inverted: written when the setting is false.
		flags |= ((!settings.ᝦ) ? 1073741824 : 0);
		flags |= (settings.ᝩ ? int.MinValue : 0);
		writer.Write((uint)flags);
		// Zero int at the position the reader skips at the start of its third section.
		writer.Write(0u);
		flags = 0;
		flags |= (settings.ixx ? 1 : 0);
		flags |= ((!settings.ᝪ) ? 8 : 0);
		flags |= (settings.ᝫ ? 16 : 0);
		flags |= (settings.ᝅ ? 64 : 0);
		flags |= (settings.ᝄ ? 128 : 0);
		flags |= (settings.ᜪ ? 2048 : 0);
		flags |= (settings.ᜯ ? 4096 : 0);
		flags |= (settings.ᜰ ? 8192 : 0);
		flags |= (settings.ᜱ ? 16384 : 0);
		flags |= (settings.iya ? 32768 : 0);
		writer.Write((ushort)flags);
		writer.Write((ushort)settings.izr);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.ក);
		writer.Write((ushort)settings.ᝆ);
		writer.Write((uint)settings.izc);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write((uint)settings.ᝬ);
		flags = 0;
		// Bit 0 comes from ProtectionType being read-only, not from a setting.
		flags |= ((document.ProtectionType == ProtectionType.AllowOnlyReading) ? 1 : 0);
		flags |= (settings.ixq ? 2 : 0);
		flags |= (settings.ixr ? 4 : 0);
		flags |= (settings.ᝢ ? 8 : 0);
		flags |= (settings.ᝧ ? 16 : 0);
		flags |= (settings.ᝤ ? 128 : 0);
		flags |= (settings.ᝥ ? 256 : 0);
		flags |= (settings.ᜩ ? 2048 : 0);
		flags |= (settings.ᜨ ? 4096 : 0);
		writer.Write((uint)flags);
		flags = 0;
		flags |= (settings.iyi ? 1 : 0);
		flags |= (settings.iyb ? 2 : 0);
		flags |= (settings.iyj ? 4 : 0);
		flags |= (settings.iyk ? 8 : 0);
		// Bits 4-6 come from ProtectionType. NoProtection writes 3, or 7 if iyk is set; revisions
		// write 0, comments 1, form fields 2, read-only 3. For example, comments gives 16 >> 4 = 1
		// on reading.
		switch (document.ProtectionType)
		{
		case ProtectionType.NoProtection:
			flags |= (settings.iyk ? 112 : 48);
			break;
		case ProtectionType.AllowOnlyRevisions:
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
		default:
			// An unknown protection type throws after the earlier bytes are already in the stream,
			// leaving a partial block.
			throw new InvalidOperationException("Unknown document type");
		}
		flags |= (document.ViewSetup.DisplayBackgroundShape ? 128 : 0);
		writer.Write((ushort)flags);
		// Zero fillers at the positions the reader skips before the math properties.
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
		// Math properties are written last, as the reader expects.
		WriteMathProperties(writer, document);
		return (int)writer.BaseStream.Position - start;
	}

	/// <summary>
	/// Mirrors ReadMathProperties: the flag word, a 16-bit font index, two values, four zero ints,
	/// and one final value.
	/// </summary>
	private static void WriteMathProperties(BinaryWriter writer, Document document)
	{
		wy settings = document.Settings;
		int flags = 0;
		flags |= (int)settings.izd.ᜈ();
		int breakOnBinarySubtraction = (int)settings.izd.ᜃ();
		flags |= breakOnBinarySubtraction << 2;
		int justification = (int)settings.izd.ᜆ();
		flags |= justification << 4;
		flags |= (settings.izd.ᜇ() ? 256 : 0);
		int integralLimitLocation = (int)settings.izd.ᜑ();
		flags |= integralLimitLocation << 9;
		int naryLimitLocation = (int)settings.izd.ᜎ();
		flags |= naryLimitLocation << 10;
		flags |= (settings.izd.ᜐ() ? 2048 : 0);
		flags |= (settings.izd.ᜂ() ? 4096 : 0);
		writer.Write((uint)flags);
		// The font index comes from FontInfoList.ᜁ and is truncated to 16 bits by the ushort cast.
		writer.Write((ushort)document.FontInfoList.ᜁ(settings.izd.ᜀ()));
		writer.Write((uint)settings.izd.ᜏ());
		writer.Write((uint)settings.izd.ᜅ());
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write((uint)settings.izd.ᜉ());
	}

	/// <summary>
	/// Packs 32 compatibility getters into one int. Bits 12-15 and bit 20 are inverted, so a false
	/// getter sets the bit. Bit 31 makes the int negative, which is why callers cast it to uint or
	/// ushort.
	/// </summary>
	private static int PackCompatibilityFlags(wz compatibility)
	{
		int flags = 0;
		flags |= (compatibility.izw() ? 1 : 0);
		flags |= (compatibility.izx() ? 2 : 0);
		flags |= (compatibility.izy() ? 4 : 0);
		flags |= (compatibility.jaa() ? 8 : 0);
		flags |= (compatibility.ᝑ() ? 16 : 0);
		flags |= (compatibility.ᜢ() ? 32 : 0);
		flags |= (compatibility.jad() ? 64 : 0);
		flags |= (compatibility.ᜥ() ? 128 : 0);
		flags |= (compatibility.ᜉ() ? 256 : 0);
		flags |= (compatibility.ᜮ() ? 512 : 0);
		flags |= (compatibility.jag() ? 1024 : 0);
		flags |= (compatibility.jac() ? 2048 : 0);
		flags |= ((!compatibility.ᝍ()) ? 4096 : 0);
		flags |= ((!compatibility.jah()) ? 8192 : 0);
		flags |= ((!compatibility.jai()) ? 16384 : 0);
		flags |= ((!compatibility.jaj()) ? 32768 : 0);
		flags |= (compatibility.ᜇ() ? 65536 : 0);
		flags |= (compatibility.ᜑ() ? 131072 : 0);
		flags |= (compatibility.jal() ? 262144 : 0);
		flags |= (compatibility.ᜬ() ? 524288 : 0);
		flags |= ((!compatibility.ᜆ()) ? 1048576 : 0);
		flags |= (compatibility.izz() ? 2097152 : 0);
		flags |= (compatibility.ᜨ() ? 4194304 : 0);
		flags |= (compatibility.ᜣ() ? 8388608 : 0);
		flags |= (compatibility.ᜊ() ? 16777216 : 0);
		flags |= (compatibility.jab() ? 33554432 : 0);
		flags |= (compatibility.jao() ? 67108864 : 0);
		flags |= (compatibility.ᝊ() ? 134217728 : 0);
		flags |= (compatibility.ᜰ() ? 268435456 : 0);
		flags |= (compatibility.jae() ? 536870912 : 0);
		flags |= (compatibility.ᝇ() ? 1073741824 : 0);
		flags |= (compatibility.ᝋ() ? int.MinValue : 0);
		return flags;
	}

	/// <summary>
	/// Picks one baseline by testing the largest threshold first. For example, a 600-byte block
	/// fails the 674 and 616 tests and takes the 594 branch. A block under 544 bytes takes the last
	/// branch.
	/// </summary>
	private static void InitializeCompatibility(wy settings, int dopSize)
	{
		if (dopSize >= Dop2007Size)
		{
			settings.ᜀ(settings.ᜃ().ᝌ());
		}
		else if (dopSize >= Dop2003Size)
		{
			settings.ᜀ(settings.ᜃ().ᜎ());
		}
		else if (dopSize >= Dop2002Size)
		{
			settings.ᜀ(settings.ᜃ().ᜪ());
		}
		else if (dopSize >= Dop2000Size)
		{
			settings.ᜀ(settings.ᜃ().ᜫ());
		}
		else
		{
			settings.ᜀ(settings.ᜃ().jay());
		}
		// Runs after every branch, whatever the block size.
		settings.ᜃ().ᜟ(true);
	}
}
