/*
 * Reads and writes a fixed-layout binary block of document settings, moving values between a
 * stream and document.Settings, the footnote, endnote and view options and several built-in
 * document properties. Read seeks to the offset in fib.ldp, unpacks a base section of packed
 * 16-bit and 32-bit fields, then reads each further section only when the version from fib.ᜁ
 * reaches its MinVersion threshold. Write has no version checks: it emits every section at the
 * current stream position and returns the number of bytes written. Compatibility options pass
 * through ReadCompatibilityFlags and GetCompatibilityFlags, and math options through
 * ReadMathProperties and WriteMathProperties.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Holds only static members; the private constructor at the end keeps it from being instantiated.
/// </summary>
internal class DocumentSettingsSerializer
{
    /// <summary>
    /// Minimum values of the version read from fib.ᜁ that gate each optional section in Read. For
    /// example, version 600 reads the Dop95, Dop97 and Dop2000 sections but skips Dop2002 and
    /// Dop2007.
    /// </summary>
    private const int MinVersionDop95 = 500;
    private const int MinVersionDop97 = 544;
    private const int MinVersionDop2000 = 594;
    private const int MinVersionDop2002 = 616;
    private const int MinVersionDop2007 = 674;
    /// <summary>
    /// Fixed character-buffer sizes for the two text fields. Both sizes are always read and written
    /// in full, whatever the stored lengths are.
    /// </summary>
    private const int FirstTextLength = 101;
    private const int SecondTextLength = 51;

    /// <summary>
    /// Fills the document from the stream, starting at the absolute offset fib.ldp. Sections are
    /// consumed strictly in file order, so every discarded read below must stay to keep later
    /// fields aligned. A stream shorter than the block ends the method with the reader's
    /// end-of-stream exception, leaving earlier fields already assigned.
    /// </summary>
    internal static void Read(BinaryReader reader, ada fib, WelriTec.Document document)
    {
        wu settings = document.Settings;
        int offset = fib.ldp;
        int version = fib.ᜁ;
        // Seeking from the beginning makes the result independent of where the reader was left by
        // earlier parsing.
        reader.BaseStream.Seek((long)offset, SeekOrigin.Begin);
        int flags = reader.ReadUInt16();
        settings.ᝃ = (flags & 1) != 0;
        settings.jae = (flags & 2) != 0;
        // Bits 5-6 hold the footnote position. For example, flags 0x0040 gives (0x40 & 96) >> 5 =
        // 2.
        document.FootnoteOptions.ᜀ((WelriTec.FootnotePosition)((flags & 96) >> 5));
        flags = reader.ReadUInt16();
        document.FootnoteOptions.ᜀ((WelriTec.FootnoteRestartRule)(flags & 3));
        // Bits 0-1 are the restart rule and bits 2-15 the start number. For example, 0x0011 gives
        // rule 1 and start number 4.
        document.FootnoteOptions.ᜁ((flags & 65532) >> 2);
        flags = reader.ReadUInt16();
        // This bit is stored inverted: a clear bit means true.
        settings.iza = (flags & 2048) == 0;
        settings.iyx = (flags & 4096) != 0;
        settings.ᜧ = (flags & 16384) != 0;
        settings.ᜮ = (flags & 32768) != 0;
        flags = reader.ReadUInt16();
        settings.jaa = (flags & 4) != 0;
        settings.jab = (flags & 8) != 0;
        settings.ᝀ = (flags & 16) != 0;
        settings.ᜟ = (flags & 32) != 0;
        settings.ᝁ = (flags & 512) != 0;
        settings.iyj = (flags & 1024) != 0;
        settings.ᜀ((flags & 2048) != 0);
        settings.jac = (flags & 4096) != 0;
        settings.ᝂ = (flags & 16384) != 0;
        settings.iyq = (flags & 32768) != 0;
        // This word is discarded on read; Write puts the low 16 bits of the compatibility flags
        // here.
        flags = reader.ReadUInt16();
        settings.iyw = reader.ReadUInt16();
        reader.ReadUInt16();
        settings.iyz = reader.ReadUInt16();
        settings.iyy = reader.ReadUInt16();
        reader.ReadUInt16();
        // Read skips these date, count and revision fields, which Write fills from
        // BuiltinDocumentProperties.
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
        document.EndnoteOptions.RestartRule = (WelriTec.FootnoteRestartRule)(flags & 3);
        document.EndnoteOptions.StartNumber = (flags & 65532) >> 2;
        flags = reader.ReadUInt16();
        document.EndnoteOptions.ᜀ((WelriTec.FootnotePosition)(flags & 3));
        settings.iyp = (flags & 1024) != 0;
        settings.iyt = (flags & 2048) != 0;
        settings.ᝎ = (flags & 4096) == 0;
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt32();
        document.LegacyHash = (uint)reader.ReadInt32();
        flags = reader.ReadUInt16();
        // Bits 0-2 are the view type, bits 3-11 the zoom percent and bits 12-13 the zoom type. For
        // example, 0x0321 gives view type 1 and zoom (0x320 >> 3) = 100.
        document.ViewSetup.DocumentViewType = (WelriTec.DocumentViewType)(flags & 7);
        int zoom = (flags & 4088) >> 3;
        // A stored zoom of zero leaves the existing ZoomPercent unchanged instead of setting it to
        // 0.
        if (zoom > 0)
        {
            document.ViewSetup.ZoomPercent = zoom;
        }
        document.ViewSetup.ZoomType = (WelriTec.ZoomType)((flags & 12288) >> 12);
        settings.ᜣ = (flags & 32768) != 0;
        // Runs before either ReadCompatibilityFlags call, so any compatibility bits read from the
        // stream are applied after the version defaults.
        ApplyVersionDefaults(settings, version);
        wv compatibility = settings.ᜃ();
        if (version >= MinVersionDop95)
        {
            // This is the first of two full 32-bit compatibility words; the second, at the start
            // of the Dop97 section, goes through the same method, and its values are applied last.
            flags = reader.ReadInt32();
            ReadCompatibilityFlags(flags, compatibility);
            settings.ᜬ = (WelriTec.Documents.Converters.AutoFormatDocumentType)reader.ReadUInt16();
            flags = reader.ReadUInt16();
            settings.ᝏ = (flags & 1) != 0;
            settings.ᝐ = (WelriTec.CharacterSpacing)((flags & 6) >> 1);
            settings.izi = (flags & 24) != 0;
            settings.ᝑ = (flags & 32) != 0;
            int firstLength = reader.ReadInt16();
            int secondLength = reader.ReadInt16();
            // Bits 7-9 select the text kind, which is converted by sprᢈ.ᜀ before being stored in
            // izj.
            int textKind = (flags & 896) >> 7;
            settings.izj = sprᢈ.ᜀ(textKind);
            char[] firstText = sprᢈ.ᜀ(reader, true, FirstTextLength);
            char[] secondText = sprᢈ.ᜀ(reader, true, SecondTextLength);
            // The stored lengths are clamped to the buffer sizes, so an oversized length reads no
            // further than the buffer. A negative stored length makes the string constructor
            // throw.
            settings.izl = new string(firstText, 0, Math.Min(firstLength, FirstTextLength));
            settings.izk = new string(secondText, 0, Math.Min(secondLength, SecondTextLength));
            settings.ᝌ = reader.ReadInt16();
            settings.ᝍ = reader.ReadInt16();
            settings.ᝇ = reader.ReadInt16();
            settings.ᝈ = reader.ReadInt16();
            flags = reader.ReadUInt16();
            // Bits 0-6 go to ᝊ, bit 7 to jaf, and bits 8-14 (mask 0x7F00) to ᝉ. For example,
            // 0x0A05 gives ᝊ = 5 and ᝉ = 10.
            settings.ᝊ = flags & 127;
            settings.jaf = (flags & 128) != 0;
            settings.ᝉ = (flags & 32512) >> 8;
            settings.ᝋ = (flags & 32768) != 0;
            flags = reader.ReadUInt16();
            settings.izz = (flags & 30) >> 1;
            // Bit 5 says whether a proof state exists at all, and bit 6 chooses Clean or Dirty.
            // Write encodes None as neither bit, Dirty as bit 5 only, and Clean as both.
            if ((flags & 32) == 0)
            {
                settings.ᜥ = WelriTec.ProofState.None;
            }
            else
            {
                settings.ᜥ = (flags & 64) != 0 ? WelriTec.ProofState.Clean : WelriTec.ProofState.Dirty;
            }
            settings.iys = (flags & 128) != 0;
            settings.jag = (flags & 256) != 0;
            settings.jad = (flags & 512) != 0;
            settings.ᜠ = (flags & 2048) != 0;
            settings.ᜡ = (flags & 4096) == 0;
            settings.ᜢ = (flags & 8192) == 0;
            flags = reader.ReadUInt16();
            settings.jah = (flags & 1) != 0;
            settings.jai = (flags & 2) != 0;
            // These skipped bytes match the zeros and constants Write emits in the same positions.
            reader.ReadBytes(12);
            reader.ReadInt32();
            reader.ReadInt32();
            document.VbaDocumentEvents = (WelriTec.Documents.Converters.VbaDocumentEvents)reader.ReadInt32();
            flags = reader.ReadInt32();
            reader.ReadBytes(30);
            reader.ReadUInt32();
            reader.ReadUInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadUInt32();
            document.FootnoteOptions.ᜀ((WelriTec.FootnoteNumberFormat)reader.ReadInt16());
            document.EndnoteOptions.ᜀ((WelriTec.FootnoteNumberFormat)reader.ReadInt16());
            reader.ReadUInt16();
            reader.ReadUInt16();
        }
        if (version >= MinVersionDop97)
        {
            reader.ReadUInt16();
            settings.jak = reader.ReadUInt16();
            flags = reader.ReadInt32();
            settings.izb = (flags & 2) != 0;
            // Bit 28 says the fields below are present. When it is clear, those settings keep
            // their prior values. Write always sets this bit.
            if ((flags & 268435456) != 0)
            {
                settings.izq = (flags & 512) == 0;
                settings.izo = (flags & 1024) != 0;
                settings.izp = (flags & 2048) != 0;
                // Bits 12-15 hold the screen size, and bits 18-27 (mask 0x0FFC0000) hold izu.
                settings.izv = (WelriTec.ScreenSize)((flags & 61440) >> 12);
                settings.izs = (flags & 65536) == 0;
                settings.izt = (flags & 131072) == 0;
                settings.izu = (flags & 268173312) >> 18;
            }
            flags = reader.ReadInt32();
            ReadCompatibilityFlags(flags, compatibility);
            // Extra compatibility word. Its low ten bits are read at every Dop97-or-later version.
            // Higher bits are honored only from Dop2000, Dop2002 and Dop2007 on, so at lower
            // versions those options keep their version defaults.
            flags = reader.ReadInt32();
            compatibility.ᜩ((flags & 1) != 0);
            compatibility.ᜰ((flags & 2) != 0);
            compatibility.jbc((flags & 4) != 0);
            compatibility.jba((flags & 8) != 0);
            compatibility.ᜠ((flags & 16) != 0);
            compatibility.ᜢ((flags & 32) != 0);
            compatibility.jbo((flags & 64) != 0);
            compatibility.ᜮ((flags & 128) != 0);
            compatibility.jas((flags & 256) != 0);
            compatibility.ᜯ((flags & 512) != 0);
            if (version >= MinVersionDop2000)
            {
                compatibility.ᜤ((flags & 1024) != 0);
                compatibility.jbp((flags & 2048) != 0);
                compatibility.ᜧ((flags & 4096) != 0);
                compatibility.ᜄ((flags & 8192) != 0);
                compatibility.jax((flags & 16384) != 0);
                compatibility.jau((flags & 32768) != 0);
            }
            if (version >= MinVersionDop2002)
            {
                compatibility.jaq((flags & 65536) != 0);
                compatibility.ᜃ((flags & 131072) != 0);
            }
            if (version >= MinVersionDop2007)
            {
                compatibility.ᜣ((flags & 262144) != 0);
                compatibility.ᝁ((flags & 524288) != 0);
                compatibility.ᜍ((flags & 1048576) != 0);
                compatibility.ᜉ((flags & 2097152) != 0);
                compatibility.jbr((flags & 4194304) != 0);
                compatibility.jar((flags & 8388608) != 0);
                compatibility.jbq((flags & 16777216) != 0);
                compatibility.jbi((flags & 33554432) != 0);
                compatibility.ᜇ((flags & 67108864) != 0);
                compatibility.ᜏ((flags & 134217728) != 0);
                compatibility.ᜱ((flags & 268435456) != 0);
                compatibility.ᜡ((flags & 536870912) != 0);
                compatibility.ᜅ((flags & 1073741824) != 0);
                // The long mask tests bit 31. The int flags is sign-extended to long, so the top
                // bit is checked correctly, which an int literal 2147483648 could not express.
                compatibility.ᜬ((flags & 2147483648L) != 0L);
            }
            flags = reader.ReadInt32();
            // The next word is always consumed to keep alignment, but its bit 0 is applied only at
            // Dop2007 or later.
            if (version >= MinVersionDop2007)
            {
                compatibility.jbs((flags & 1) != 0);
            }
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            flags = reader.ReadInt32();
            document.ViewSetup.DoNotDisplayPageBoundaries = (flags & 131072) != 0;
            settings.iym = (flags & 8388608) != 0;
            // Bit 27 gates the four settings in bits 28-31, the same way bit 28 gated the view
            // fields above. Write always sets bit 27.
            if ((flags & 134217728) != 0)
            {
                settings.ᝠ = (flags & 268435456) != 0;
                settings.ᝡ = (flags & 536870912) != 0;
                settings.ᝦ = (flags & 1073741824) == 0;
                settings.ᝩ = (flags & 2147483648L) != 0L;
            }
        }
        // The Dop2000 section follows the Dop97 section in the stream, so these version checks
        // must keep this order for the reads to line up.
        if (version >= MinVersionDop2000)
        {
            reader.ReadInt32();
            flags = reader.ReadUInt16();
            settings.iyr = (flags & 1) != 0;
            settings.ᝪ = (flags & 8) == 0;
            settings.ᝫ = (flags & 16) != 0;
            settings.ᝅ = (flags & 64) != 0;
            settings.ᝄ = (flags & 128) != 0;
            settings.ᜪ = (flags & 2048) != 0;
            settings.ᜯ = (flags & 4096) != 0;
            settings.ᜰ = (flags & 8192) != 0;
            settings.ᜱ = (flags & 16384) != 0;
            settings.iyu = (flags & 32768) != 0;
            settings.jal = reader.ReadUInt16();
            reader.ReadUInt16();
            settings.ក = reader.ReadUInt16();
            settings.ᝆ = reader.ReadUInt16();
            settings.izw = reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            settings.ᝬ = reader.ReadInt32();
        }
        if (version >= MinVersionDop2002)
        {
            flags = reader.ReadInt32();
            settings.izg = (flags & 1) != 0;
            bool hasFlag2 = (flags & 2) != 0;
            settings.iyl = (flags & 4) != 0;
            settings.ᝢ = (flags & 8) != 0;
            settings.ᝧ = (flags & 16) != 0;
            bool hasFlag32 = (flags & 32) != 0;
            // iyk is true only when both bit 1 and bit 5 are set.
            settings.iyk = hasFlag2 ? hasFlag32 : false;
            settings.ᝤ = (flags & 128) != 0;
            settings.ᝥ = (flags & 256) != 0;
            settings.ᜩ = (flags & 2048) != 0;
            settings.ᜨ = (flags & 4096) != 0;
            flags = reader.ReadUInt16();
            settings.izc = (flags & 1) != 0;
            settings.iyv = (flags & 2) != 0;
            settings.izd = (flags & 4) != 0;
            settings.ize = (flags & 8) != 0;
            // Bits 4-6 hold izf, a value from 0 to 7.
            settings.izf = (flags & 112) >> 4;
            document.ViewSetup.DisplayBackgroundShape = (flags & 128) != 0;
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadInt32();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadInt32();
        }
        if (version >= MinVersionDop2007)
        {
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            // Math properties are the last thing read and exist only at Dop2007 or later.
            ReadMathProperties(reader, document);
        }
    }

    /// <summary>
    /// Unpacks the math options word, a font index and several integers into settings.izx. The
    /// field order must match WriteMathProperties.
    /// </summary>
    private static void ReadMathProperties(BinaryReader reader, WelriTec.Document document)
    {
        wu settings = document.Settings;
        // Layout: bits 0-1 and 2-3 are break options, bits 4-6 justification, bit 8 a flag, bits 9
        // and 10 the two limit locations, and bits 11 and 12 flags.
        int flags = reader.ReadInt32();
        settings.izx.ᜀ((WelriTec.Fields.Caculation.MathBreakOnBinary)(flags & 3));
        settings.izx.ᜀ((WelriTec.Fields.Caculation.MathBreakOnBinarySubtraction)((flags & 12) >> 2));
        settings.izx.ᜀ((WelriTec.Fields.Caculation.MathJustification)((flags & 112) >> 4));
        settings.izx.ᜂ((flags & 256) >> 8 != 0);
        int integralLimit = (flags & 512) >> 9;
        settings.izx.ᜀ((WelriTec.Fields.Caculation.MathLimitLocation)integralLimit);
        int naryLimit = (flags & 1024) >> 10;
        settings.izx.ᜁ((WelriTec.Fields.Caculation.MathLimitLocation)naryLimit);
        settings.izx.ᜀ((flags & 2048) >> 11 != 0);
        settings.izx.ᜁ((flags & 4096) >> 12 != 0);
        int fontIndex = reader.ReadInt16();
        // Only the upper bound is checked. An index at or beyond the count from FontInfoList.ᜃ()
        // leaves the current math font unchanged.
        if (fontIndex < document.FontInfoList.ᜃ())
        {
            settings.izx.ᜀ(document.FontInfoList.ᜁ(fontIndex).ᜅ());
        }
        settings.izx.ᜁ(reader.ReadInt32());
        settings.izx.ᜄ(reader.ReadInt32());
        // These four integers are skipped; Write emits zeros for them.
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        settings.izx.ᜅ(reader.ReadInt32());
    }

    /// <summary>
    /// Maps each of the 32 bits of one compatibility word to its own setter. Bits 12-15 and 20 are
    /// stored inverted, so a clear bit passes true. GetCompatibilityFlags builds the word written
    /// at the same positions.
    /// </summary>
    private static void ReadCompatibilityFlags(int flags, wv compatibility)
    {
        compatibility.ᜂ((flags & 1) != 0);
        compatibility.ᜌ((flags & 2) != 0);
        compatibility.jat((flags & 4) != 0);
        compatibility.jav((flags & 8) != 0);
        compatibility.jaw((flags & 16) != 0);
        compatibility.ᜑ((flags & 32) != 0);
        compatibility.ᜈ((flags & 64) != 0);
        compatibility.ᜨ((flags & 128) != 0);
        compatibility.jay((flags & 256) != 0);
        compatibility.jaz((flags & 512) != 0);
        compatibility.ᜎ((flags & 1024) != 0);
        compatibility.ᜪ((flags & 2048) != 0);
        compatibility.ᜆ((flags & 4096) == 0);
        compatibility.ᜫ((flags & 8192) == 0);
        compatibility.ᜊ((flags & 16384) == 0);
        compatibility.ᝃ((flags & 32768) == 0);
        compatibility.jbd((flags & 65536) != 0);
        compatibility.jbe((flags & 131072) != 0);
        compatibility.ᜋ((flags & 262144) != 0);
        compatibility.jbg((flags & 524288) != 0);
        compatibility.ᝂ((flags & 1048576) == 0);
        compatibility.ᜀ((flags & 2097152) != 0);
        compatibility.ᜁ((flags & 4194304) != 0);
        compatibility.ᜦ((flags & 8388608) != 0);
        compatibility.jbh((flags & 16777216) != 0);
        compatibility.ᝀ((flags & 33554432) != 0);
        compatibility.ᜭ((flags & 67108864) != 0);
        compatibility.jbj((flags & 134217728) != 0);
        compatibility.jbf((flags & 268435456) != 0);
        compatibility.jbk((flags & 536870912) != 0);
        compatibility.jbl((flags & 1073741824) != 0);
        // Bit 31 is tested through a long mask, as in Read, so the sign bit of flags is handled.
        compatibility.jbm((flags & 2147483648L) != 0L);
    }

    /// <summary>
    /// Writes the whole block at the writer's current position and returns its length in bytes,
    /// computed from the change in BaseStream.Position. The stream must therefore support Position.
    /// The layout mirrors Read at the highest version, because every section is written
    /// unconditionally.
    /// </summary>
    internal static int Write(WelriTec.Document document, BinaryWriter writer)
    {
        int start = (int)writer.BaseStream.Position;
        wu properties = document.Settings;
        int flags = (properties.ᝃ ? 1 : 0);
        flags |= (properties.jae ? 2 : 0);
        flags |= ((properties.ᜭ.egq() != 0) ? 4 : 0);
        // Position is shifted into bits 5-6 to match Read, which masks with 96.
        flags |= (int)document.FootnoteOptions.Position << 5;
        writer.Write((ushort)flags);
        flags = 0;
        flags |= (int)document.FootnoteOptions.RestartRule;
        // The StartNumber is shifted into bits 2-15. Values above 16383 lose their high bits when
        // cast to ushort.
        flags |= document.FootnoteOptions.StartNumber << 2;
        writer.Write((ushort)flags);
        flags = 0;
        // The bits in 241 are always set, whatever the settings hold.
        flags |= 241;
        // Stored inverted to match Read, which takes a clear 2048 bit as iza being true.
        flags |= (properties.iza ? 0 : 2048);
        flags |= (properties.iyx ? 4096 : 0);
        flags |= (properties.ᜧ ? 16384 : 0);
        flags |= (properties.ᜮ ? 32768 : 0);
        writer.Write((ushort)flags);
        flags = 0;
        flags |= 128;
        flags |= (properties.jaa ? 4 : 0);
        flags |= (properties.jab ? 8 : 0);
        flags |= (properties.ᝀ ? 16 : 0);
        flags |= (properties.ᜟ ? 32 : 0);
        flags |= (properties.ᝂ ? 512 : 0);
        flags |= (properties.iyj ? 1024 : 0);
        flags |= (properties.ᜅ() ? 2048 : 0);
        flags |= (properties.jac ? 4096 : 0);
        flags |= (properties.ᝁ ? 16384 : 0);
        flags |= (properties.iyq ? 32768 : 0);
        writer.Write((ushort)flags);
        wv compatibility = properties.ᜃ();
        flags = GetCompatibilityFlags(compatibility);
        // Only the low 16 bits of the compatibility word go here. Read discards this word and
        // reads the full 32-bit copy written later.
        writer.Write((ushort)flags);
        writer.Write((ushort)properties.iyw);
        writer.Write((ushort)0);
        writer.Write((ushort)properties.iyz);
        writer.Write((ushort)properties.iyy);
        writer.Write((ushort)0);
        sprᝄ.ᜀ(document.BuiltinDocumentProperties.CreateDate, writer);
        sprᝄ.ᜀ(document.BuiltinDocumentProperties.LastSaveDate, writer);
        sprᝄ.ᜀ(document.BuiltinDocumentProperties.LastPrinted, writer);
        // A non-empty RevisionNumber must parse as a 16-bit integer, or short.Parse throws. An
        // empty or null value writes 1.
        if (!string.IsNullOrEmpty(document.BuiltinDocumentProperties.RevisionNumber))
        {
            writer.Write(short.Parse(document.BuiltinDocumentProperties.RevisionNumber));
        }
        else
        {
            writer.Write((short)1);
        }
        writer.Write(int.Parse(document.BuiltinDocumentProperties.TotalEditingTime.Minutes.ToString()));
        writer.Write(document.BuiltinDocumentProperties.WordCount);
        writer.Write(document.BuiltinDocumentProperties.CharCount);
        writer.Write((short)1);
        writer.Write(document.BuiltinDocumentProperties.ParagraphCount);
        flags = 0;
        flags |= (int)document.EndnoteOptions.RestartRule;
        flags |= document.EndnoteOptions.StartNumber << 2;
        writer.Write((ushort)flags);
        flags = 0;
        flags |= (int)document.EndnoteOptions.Position;
        flags |= (properties.iyp ? 1024 : 0);
        flags |= (properties.iyt ? 2048 : 0);
        flags |= (properties.ᝎ ? 0 : 4096);
        writer.Write((ushort)flags);
        // These constants fill the fields that Read skips after the endnote words.
        writer.Write(1);
        writer.Write(0);
        writer.Write(0);
        writer.Write((short)1);
        writer.Write(1);
        writer.Write(1);
        writer.Write((int)document.LegacyHash);
        flags = 0;
        flags |= (int)document.ViewSetup.DocumentViewType;
        // ZoomPercent must fit in 9 bits (0-511). It is not masked, so a larger value would spill
        // into the zoom-type bits.
        flags |= document.ViewSetup.ZoomPercent << 3;
        flags |= (int)document.ViewSetup.ZoomType << 12;
        flags |= (properties.ᜣ ? 32768 : 0);
        writer.Write((ushort)flags);
        // The same compatibility word is written as a full 32-bit value. Read passes it to
        // ReadCompatibilityFlags in the Dop95 section.
        flags = GetCompatibilityFlags(compatibility);
        writer.Write((uint)flags);
        writer.Write((short)properties.ᜬ);
        flags = 0;
        flags |= (properties.ᝏ ? 1 : 0);
        flags |= (int)properties.ᝐ << 1;
        flags |= (properties.izi ? 8 : 0);
        flags |= (properties.ᝑ ? 32 : 0);
        int textKind = sprᢈ.ᜀ(properties.izj);
        flags |= textKind << 7;
        writer.Write((ushort)flags);
        // The buffers start zero-filled, so text shorter than the buffer is padded with zero
        // characters. Text longer than the buffer is cut to 101 or 51 characters.
        char[] firstText = new char[FirstTextLength];
        int firstLength = 0;
        if (properties.izl != null)
        {
            firstLength = Math.Min(FirstTextLength, properties.izl.Length);
            properties.izl.CopyTo(0, firstText, 0, firstLength);
        }
        char[] secondText = new char[SecondTextLength];
        int secondLength = 0;
        if (properties.izk != null)
        {
            secondLength = Math.Min(SecondTextLength, properties.izk.Length);
            properties.izk.CopyTo(0, secondText, 0, secondLength);
        }
        // The lengths written are the clamped copy lengths, so Read never finds a length beyond
        // the buffer it reads.
        writer.Write((short)firstLength);
        writer.Write((short)secondLength);
        writer.Write(firstText);
        writer.Write(secondText);
        writer.Write((short)properties.ᝌ);
        writer.Write((short)properties.ᝍ);
        writer.Write((short)properties.ᝇ);
        writer.Write((short)properties.ᝈ);
        flags = 0;
        flags |= properties.ᝊ;
        flags |= (properties.jaf ? 128 : 0);
        flags |= properties.ᝉ << 8;
        flags |= (properties.ᝋ ? 32768 : 0);
        writer.Write((ushort)flags);
        flags = 0;
        // izz is shifted into bits 1-4, matching the mask 30 in Read.
        flags |= properties.izz << 1;
        flags |= ((properties.ᜥ != WelriTec.ProofState.None) ? 32 : 0);
        flags |= ((properties.ᜥ == WelriTec.ProofState.Clean) ? 64 : 0);
        flags |= (properties.iys ? 128 : 0);
        flags |= (properties.jag ? 256 : 0);
        flags |= (properties.jad ? 512 : 0);
        flags |= 1024;
        flags |= (properties.ᜠ ? 2048 : 0);
        flags |= (properties.ᜡ ? 0 : 4096);
        flags |= (properties.ᜢ ? 0 : 8192);
        writer.Write((ushort)flags);
        flags = 0;
        writer.Write((ushort)flags);
        // These constants fill fields that Read skips with ReadBytes(12) and the two integer reads
        // that follow.
        writer.Write((ushort)16);
        writer.Write((ushort)25);
        writer.Write(100);
        writer.Write(25);
        writer.Write(0);
        writer.Write(0);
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
        writer.Write((ushort)properties.jak);
        flags = 0;
        flags |= (properties.izb ? 2 : 0);
        flags |= (properties.izq ? 0 : 512);
        flags |= (properties.izo ? 1024 : 0);
        flags |= (properties.izp ? 2048 : 0);
        flags |= (int)properties.izv << 12;
        flags |= (properties.izs ? 0 : 65536);
        flags |= (properties.izt ? 0 : 131072);
        flags |= properties.izu << 18;
        // Bit 28 is always set, so Read always applies the view fields packed above.
        flags |= 268435456;
        writer.Write(flags);
        // A second copy of the compatibility word, read back by the ReadCompatibilityFlags call in
        // the Dop97 section.
        flags = GetCompatibilityFlags(compatibility);
        writer.Write((uint)flags);
        // Builds the extra compatibility word bit by bit. Bit 31 is set through int.MinValue,
        // because 1 << 31 is negative in int.
        flags = 0;
        flags |= (compatibility.ᝁ() ? 1 : 0);
        flags |= (compatibility.jbn() ? 2 : 0);
        flags |= (compatibility.ᝐ() ? 4 : 0);
        flags |= (compatibility.ᝂ() ? 8 : 0);
        flags |= (compatibility.ᝉ() ? 16 : 0);
        flags |= (compatibility.ᜍ() ? 32 : 0);
        flags |= (compatibility.ᝏ() ? 64 : 0);
        flags |= (compatibility.jbm() ? 128 : 0);
        flags |= (compatibility.ᜐ() ? 256 : 0);
        flags |= (compatibility.ᜋ() ? 512 : 0);
        flags |= (compatibility.ᝅ() ? 1024 : 0);
        flags |= (compatibility.jaz() ? 2048 : 0);
        flags |= (compatibility.ᝆ() ? 4096 : 0);
        flags |= (compatibility.jbh() ? 8192 : 0);
        flags |= (compatibility.jbo() ? 16384 : 0);
        flags |= (compatibility.jbq() ? 32768 : 0);
        flags |= (compatibility.ᜅ() ? 65536 : 0);
        flags |= (compatibility.ᜯ() ? 131072 : 0);
        flags |= (compatibility.ᝃ() ? 262144 : 0);
        flags |= (compatibility.jbp() ? 524288 : 0);
        flags |= (compatibility.ᜱ() ? 1048576 : 0);
        flags |= (compatibility.jbg() ? 2097152 : 0);
        flags |= (compatibility.jbl() ? 4194304 : 0);
        flags |= (compatibility.ᜠ() ? 8388608 : 0);
        flags |= (compatibility.ᜤ() ? 16777216 : 0);
        flags |= (compatibility.ᝎ() ? 33554432 : 0);
        flags |= (compatibility.ᜈ() ? 67108864 : 0);
        flags |= (compatibility.jbe() ? 134217728 : 0);
        flags |= (compatibility.jbj() ? 268435456 : 0);
        flags |= (compatibility.ᝄ() ? 536870912 : 0);
        flags |= (compatibility.ᜏ() ? 1073741824 : 0);
        flags |= (compatibility.ᝀ() ? int.MinValue : 0);
        writer.Write((uint)flags);
        flags = 0;
        flags |= (compatibility.ᜄ() ? 1 : 0);
        writer.Write((uint)flags);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        flags = 0;
        flags |= (document.ViewSetup.DoNotDisplayPageBoundaries ? 131072 : 0);
        flags |= (properties.iym ? 8388608 : 0);
        // Bit 27 is always set, so Read applies the four settings in bits 28-31.
        flags |= 134217728;
        flags |= (properties.ᝠ ? 268435456 : 0);
        flags |= (properties.ᝡ ? 536870912 : 0);
        flags |= (properties.ᝦ ? 0 : 1073741824);
        flags |= (properties.ᝩ ? int.MinValue : 0);
        writer.Write((uint)flags);
        writer.Write(0u);
        flags = 0;
        flags |= (properties.iyr ? 1 : 0);
        flags |= (properties.ᝪ ? 0 : 8);
        flags |= (properties.ᝫ ? 16 : 0);
        flags |= (properties.ᝅ ? 64 : 0);
        flags |= (properties.ᝄ ? 128 : 0);
        flags |= (properties.ᜪ ? 2048 : 0);
        flags |= (properties.ᜯ ? 4096 : 0);
        flags |= (properties.ᜰ ? 8192 : 0);
        flags |= (properties.ᜱ ? 16384 : 0);
        flags |= (properties.iyu ? 32768 : 0);
        writer.Write((ushort)flags);
        writer.Write((ushort)properties.jal);
        writer.Write((ushort)0);
        writer.Write((ushort)properties.ក);
        writer.Write((ushort)properties.ᝆ);
        writer.Write((uint)properties.izw);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write((uint)properties.ᝬ);
        // Bit 0 comes from the protection type rather than from settings, and is set only for
        // AllowOnlyReading.
        flags = 0;
        flags |= ((document.ProtectionType == WelriTec.ProtectionType.AllowOnlyReading) ? 1 : 0);
        flags |= (properties.iyk ? 2 : 0);
        flags |= (properties.iyl ? 4 : 0);
        flags |= (properties.ᝢ ? 8 : 0);
        flags |= (properties.ᝧ ? 16 : 0);
        flags |= (properties.ᝤ ? 128 : 0);
        flags |= (properties.ᝥ ? 256 : 0);
        flags |= (properties.ᜩ ? 2048 : 0);
        flags |= (properties.ᜨ ? 4096 : 0);
        writer.Write((uint)flags);
        flags = 0;
        flags |= (properties.izc ? 1 : 0);
        flags |= (properties.iyv ? 2 : 0);
        flags |= (properties.izd ? 4 : 0);
        flags |= (properties.ize ? 8 : 0);
        // Encodes the protection type in bits 4-6: AllowOnlyRevisions sets no bits, comments 16,
        // form fields 32, reading 48, and NoProtection 48, or 112 when ize is set. Any other
        // ProtectionType value throws InvalidOperationException after the flags are computed, so
        // the block is left partly written.
        switch (document.ProtectionType)
        {
            default:
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 9));
            case WelriTec.ProtectionType.AllowOnlyRevisions:
                break;
            case WelriTec.ProtectionType.AllowOnlyComments:
                flags |= 16;
                break;
            case WelriTec.ProtectionType.AllowOnlyFormFields:
                flags |= 32;
                break;
            case WelriTec.ProtectionType.AllowOnlyReading:
                flags |= 48;
                break;
            case WelriTec.ProtectionType.NoProtection:
                flags = (flags | (properties.ize ? 112 : 48));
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
        // Math properties come last, matching the last step of Read.
        WriteMathProperties(writer, document);
        return (int)writer.BaseStream.Position - start;
    }

    /// <summary>
    /// Packs settings.izx into the layout ReadMathProperties expects: an options word, a 16-bit
    /// font index, then integers with four zero words between the second and the last.
    /// </summary>
    private static void WriteMathProperties(BinaryWriter writer, WelriTec.Document document)
    {
        wu properties = document.Settings;
        int flags = 0;
        flags |= (int)properties.izx.ᜈ();
        int breakOnSubtraction = (int)properties.izx.ᜃ();
        flags |= breakOnSubtraction << 2;
        int justification = (int)properties.izx.ᜆ();
        flags |= justification << 4;
        flags |= (properties.izx.ᜇ() ? 256 : 0);
        int integralLimit = (int)properties.izx.ᜑ();
        flags |= integralLimit << 9;
        int naryLimit = (int)properties.izx.ᜎ();
        flags |= naryLimit << 10;
        flags |= (properties.izx.ᜐ() ? 2048 : 0);
        flags |= (properties.izx.ᜂ() ? 4096 : 0);
        writer.Write((uint)flags);
        // The font index written is the result of FontInfoList.ᜁ applied to the math font value
        // from izx.ᜀ(), cast to ushort.
        writer.Write((ushort)document.FontInfoList.ᜁ(properties.izx.ᜀ()));
        writer.Write((uint)properties.izx.ᜏ());
        writer.Write((uint)properties.izx.ᜅ());
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write((uint)properties.izx.ᜉ());
    }

    /// <summary>
    /// Builds the 32-bit compatibility word from the compatibility getters. Bits 12-15 and 20 are
    /// set when their getter is false, matching the inverted reads in ReadCompatibilityFlags.
    /// </summary>
    private static int GetCompatibilityFlags(wv compatibility)
    {
        int result = 0;
        result |= (compatibility.jaq() ? 1 : 0);
        result |= (compatibility.jar() ? 2 : 0);
        result |= (compatibility.jas() ? 4 : 0);
        result |= (compatibility.jau() ? 8 : 0);
        result |= (compatibility.ᝑ() ? 16 : 0);
        result |= (compatibility.ᜢ() ? 32 : 0);
        result |= (compatibility.jax() ? 64 : 0);
        result |= (compatibility.ᜥ() ? 128 : 0);
        result |= (compatibility.ᜉ() ? 256 : 0);
        result |= (compatibility.ᜮ() ? 512 : 0);
        result |= (compatibility.jba() ? 1024 : 0);
        result |= (compatibility.jaw() ? 2048 : 0);
        result |= (compatibility.ᝍ() ? 0 : 4096);
        result |= (compatibility.jbb() ? 0 : 8192);
        result |= (compatibility.jbc() ? 0 : 16384);
        result |= (compatibility.jbd() ? 0 : 32768);
        result |= (compatibility.ᜇ() ? 65536 : 0);
        result |= (compatibility.ᜑ() ? 131072 : 0);
        result |= (compatibility.jbf() ? 262144 : 0);
        result |= (compatibility.ᜬ() ? 524288 : 0);
        result |= (compatibility.ᜆ() ? 0 : 1048576);
        result |= (compatibility.jat() ? 2097152 : 0);
        result |= (compatibility.ᜨ() ? 4194304 : 0);
        result |= (compatibility.ᜣ() ? 8388608 : 0);
        result |= (compatibility.ᜊ() ? 16777216 : 0);
        result |= (compatibility.jav() ? 33554432 : 0);
        result |= (compatibility.jbi() ? 67108864 : 0);
        result |= (compatibility.ᝊ() ? 134217728 : 0);
        result |= (compatibility.ᜰ() ? 268435456 : 0);
        result |= (compatibility.jay() ? 536870912 : 0);
        result |= (compatibility.ᝇ() ? 1073741824 : 0);
        // Shifting 1 left by 31 sets the sign bit, so the result is negative whenever that last
        // option is true.
        return result | ((compatibility.ᝋ() ? 1 : 0) << 31);
    }

    /// <summary>
    /// Chooses one of five version-specific calls on settings.ᜃ() by the same thresholds Read uses,
    /// checked from newest to oldest so only the first match runs. Its result is passed to
    /// settings.ᜀ. Versions below 544, including those below 500, take the final branch. ᜟ(true) is
    /// then applied in every case.
    /// </summary>
    private static void ApplyVersionDefaults(wu settings, int version)
    {
        if (version >= MinVersionDop2007)
        {
            settings.ᜀ(settings.ᜃ().ᝌ());
        }
        else if (version >= MinVersionDop2002)
        {
            settings.ᜀ(settings.ᜃ().ᜎ());
        }
        else if (version >= MinVersionDop2000)
        {
            settings.ᜀ(settings.ᜃ().ᜪ());
        }
        else if (version >= MinVersionDop97)
        {
            settings.ᜀ(settings.ᜃ().ᜫ());
        }
        else
        {
            settings.ᜀ(settings.ᜃ().jbs());
        }
        settings.ᜃ().ᜟ(true);
    }

    private DocumentSettingsSerializer()
    {
    }
}
