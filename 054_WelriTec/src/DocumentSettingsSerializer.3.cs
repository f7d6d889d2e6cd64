/*
 * Reads and writes a fixed-layout binary settings block, moving bit-packed flags, counters, two
 * fixed-length text fields, compatibility switches and math options between a byte stream and the
 * settings, footnote, endnote and view objects of a document. ReadDocumentSettings seeks to the
 * offset taken from the FileInformationBlock and decodes fields strictly in stream order, using
 * the block size to decide how many version-specific sections follow the common base part.
 * WriteDocumentSettings emits the same layout with every section present, filling skipped slots
 * with constants, and returns the number of bytes it wrote. Both directions depend on the private
 * helpers sharing the same bit positions. When reading, the compatibility preset from
 * ApplyVersionCompatibility is applied before the stored compatibility bits.
 */
using System;
using System.IO;

internal class DocumentSettingsSerializer
{
    /// <summary>
    /// Size thresholds of the settings block (500, 544, 594, 616 and 674 bytes): when reading, each
    /// one a block reaches unlocks one more section, and ApplyVersionCompatibility uses the same
    /// values to pick a compatibility preset.
    /// </summary>
    private const int Dop97Size = 500;
    private const int Dop2000Size = 0x220;
    private const int Dop2002Size = 0x252;
    private const int Dop2003Size = 0x268;
    private const int Dop2007Size = 0x2a2;
    /// <summary>
    /// Fixed character capacities of the two text fields (101 and 51). Both directions clamp the
    /// stored length to these and always transfer the whole array, so the fields after them stay at
    /// fixed positions.
    /// </summary>
    private const int LongTextLength = 0x65;
    private const int ShortTextLength = 0x33;

    /// <summary>
    /// The constructor is private and every member is static, so the class is never instantiated.
    /// </summary>
    private DocumentSettingsSerializer()
    {
    }

    /// <summary>
    /// Seeks to fib.ldt and treats fib.ᜁ as the block size. The base part is always read; the later
    /// sections are read only when the size reaches their threshold. Reads whose results are
    /// discarded still consume their bytes, so the call order must match the layout exactly.
    /// </summary>
    internal static void ReadDocumentSettings(BinaryReader reader, FileInformationBlock fib, WelriTec.Document document)
    {
        WordSettings settings = document.Settings;
        int dopOffset = fib.ldt;
        int dopSize = fib.ᜁ;
        reader.BaseStream.Seek((long)dopOffset, SeekOrigin.Begin);
        // First word: bits 0 and 1 are single flags and bits 5–6 hold the footnote position. For
        // example, 0x0041 gives ᝃ true, jak false and position (0x40 >> 5) = 2.
        int flags = reader.ReadUInt16();
        settings.ᝃ = (flags & 1) != 0;
        settings.jak = (flags & 2) != 0;
        document.FootnoteOptions.ᜀ((WelriTec.FootnotePosition)((flags & 0x60) >> 5));
        flags = reader.ReadUInt16();
        // The low two bits hold the restart rule and the upper fourteen bits hold the start
        // number. For example, 0x0005 gives rule 1 and start number (0x4 >> 2) = 1.
        document.FootnoteOptions.ᜀ((WelriTec.FootnoteRestartRule)(flags & 3));
        document.FootnoteOptions.ᜁ((flags & 0xfffc) >> 2);
        flags = reader.ReadUInt16();
        // This bit is stored inverted: izg is true when 0x800 is clear, and the writer sets 0x800
        // only when izg is false.
        settings.izg = (flags & 0x800) == 0;
        settings.izd = (flags & 0x1000) != 0;
        settings.ᜧ = (flags & 0x4000) != 0;
        settings.ᜮ = (flags & 0x8000) != 0;
        flags = reader.ReadUInt16();
        settings.jag = (flags & 4) != 0;
        settings.jah = (flags & 8) != 0;
        settings.ᝀ = (flags & 0x10) != 0;
        settings.ᜟ = (flags & 0x20) != 0;
        settings.ᝁ = (flags & 0x200) != 0;
        settings.iyp = (flags & 0x400) != 0;
        settings.ᜀ((flags & 0x800) != 0);
        settings.jai = (flags & 0x1000) != 0;
        settings.ᝂ = (flags & 0x4000) != 0;
        settings.iyw = (flags & 0x8000) != 0;
        flags = reader.ReadUInt16();
        settings.izc = reader.ReadUInt16();
        // Discarded reads still advance the stream. Removing or resizing one would shift every
        // later field off its position.
        reader.ReadUInt16();
        settings.izf = reader.ReadUInt16();
        settings.ize = reader.ReadUInt16();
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
        flags = reader.ReadUInt16();
        document.EndnoteOptions.RestartRule = (WelriTec.FootnoteRestartRule)(flags & 3);
        document.EndnoteOptions.StartNumber = (flags & 0xfffc) >> 2;
        flags = reader.ReadUInt16();
        document.EndnoteOptions.ᜀ((WelriTec.FootnotePosition)(flags & 3));
        settings.iyv = (flags & 0x400) != 0;
        settings.iyz = (flags & 0x800) != 0;
        settings.ᝎ = (flags & 0x1000) == 0;
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt32();
        // Read as a signed 32-bit value and cast to uint, so the bit pattern is kept unchanged.
        document.LegacyHash = (uint)reader.ReadInt32();
        flags = reader.ReadUInt16();
        document.ViewSetup.DocumentViewType = (WelriTec.DocumentViewType)(flags & 7);
        // Bits 0–2 hold the view type, bits 3–11 the zoom and bits 12–13 the zoom type. For
        // example, 0x0323 gives view type 3, zoom 0x320 >> 3 = 100 and zoom type 0.
        int zoomPercent = (flags & 0xff8) >> 3;
        // A stored zoom of zero leaves the document's existing ZoomPercent in place.
        if (zoomPercent > 0)
        {
            document.ViewSetup.ZoomPercent = zoomPercent;
        }
        document.ViewSetup.ZoomType = (WelriTec.ZoomType)((flags & 0x3000) >> 12);
        settings.ᜣ = (flags & 0x8000) != 0;
        // The preset is chosen before the compatibility object is fetched, so the stored bits
        // below are applied on top of whatever the preset set up.
        ApplyVersionCompatibility(settings, dopSize);
        CompatibilityOptions compatibility = settings.ᜃ();

        // The sections are cumulative. A 594-byte block goes through the 97, 2000 and 2002
        // sections and stops before the 2003 one.
        if (dopSize >= Dop97Size)
        {
            flags = reader.ReadInt32();
            // ApplyCompatibilityFlags sets all 32 options. When the block also has a 2000 section,
            // the call there overwrites every value set here.
            ApplyCompatibilityFlags(flags, compatibility);
            settings.ᜬ = (WelriTec.Documents.Converters.AutoFormatDocumentType)reader.ReadUInt16();
            flags = reader.ReadUInt16();
            settings.ᝏ = (flags & 1) != 0;
            settings.ᝐ = (WelriTec.CharacterSpacing)((flags & 6) >> 1);
            settings.izo = (flags & 0x18) != 0;
            settings.ᝑ = (flags & 0x20) != 0;
            // The stored lengths come before the arrays and are used only to trim the decoded text
            // afterwards.
            int longTextSize = reader.ReadInt16();
            int shortTextSize = reader.ReadInt16();
            // Bits 7–9 carry a 0–7 code that FixedTextCodec.ᜀ turns into izp; the writer converts
            // it back with the matching overload.
            int codeValue = (flags & 0x380) >> 7;
            settings.izp = FixedTextCodec.ᜀ(codeValue);
            char[] longText = FixedTextCodec.ᜀ(reader, true, LongTextLength);
            char[] shortText = FixedTextCodec.ᜀ(reader, true, ShortTextLength);
            // A stored length of 20 keeps the first 20 characters. A length above 101 is clamped
            // to 101, so the string never runs past the array.
            settings.izr = new string(longText, 0, Math.Min(longTextSize, LongTextLength));
            settings.izq = new string(shortText, 0, Math.Min(shortTextSize, ShortTextLength));
            settings.ᝌ = reader.ReadInt16();
            settings.ᝍ = reader.ReadInt16();
            settings.ᝇ = reader.ReadInt16();
            settings.ᝈ = reader.ReadInt16();
            flags = reader.ReadUInt16();
            // ᝊ comes from bits 0–6 and ᝉ from bits 8–14. For example, 0x0A85 gives ᝊ = 5, jal =
            // true and ᝉ = 0x0A00 >> 8 = 10.
            settings.ᝊ = flags & 0x7f;
            settings.jal = (flags & 0x80) != 0;
            settings.ᝉ = (flags & 0x7f00) >> 8;
            settings.ᝋ = (flags & 0x8000) != 0;
            flags = reader.ReadUInt16();
            // Bits 1–4 give jaf a range of 0 to 15.
            settings.jaf = (flags & 0x1e) >> 1;
            // Two bits encode three states. With 0x20 clear the state is None; with 0x20 set, 0x40
            // selects Clean and its absence selects Dirty. The writer uses the same table.
            if ((flags & 0x20) == 0)
            {
                settings.ᜥ = WelriTec.ProofState.None;
            }
            else if ((flags & 0x40) != 0)
            {
                settings.ᜥ = WelriTec.ProofState.Clean;
            }
            else
            {
                settings.ᜥ = WelriTec.ProofState.Dirty;
            }
            settings.iyy = (flags & 0x80) != 0;
            settings.jam = (flags & 0x100) != 0;
            settings.jaj = (flags & 0x200) != 0;
            settings.ᜠ = (flags & 0x800) != 0;
            // Both flags are stored inverted: each setting is true when its bit is clear.
            settings.ᜡ = (flags & 0x1000) == 0;
            settings.ᜢ = (flags & 0x2000) == 0;
            flags = reader.ReadUInt16();
            settings.jan = (flags & 1) != 0;
            settings.jao = (flags & 2) != 0;
            reader.ReadBytes(12);
            reader.ReadInt32();
            reader.ReadInt32();
            // The raw 32-bit value is cast to the enum without range checking.
            document.VbaDocumentEvents = (WelriTec.Documents.Converters.VbaDocumentEvents)reader.ReadInt32();
            flags = reader.ReadInt32();
            reader.ReadBytes(30);
            reader.ReadUInt32();
            reader.ReadUInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadUInt32();
            // The footnote and endnote number formats are stored as signed 16-bit values and cast
            // straight to the enum.
            document.FootnoteOptions.ᜀ((WelriTec.FootnoteNumberFormat)reader.ReadInt16());
            document.EndnoteOptions.ᜀ((WelriTec.FootnoteNumberFormat)reader.ReadInt16());
            reader.ReadUInt16();
            reader.ReadUInt16();
        }

        if (dopSize >= Dop2000Size)
        {
            reader.ReadUInt16();
            settings.jaq = reader.ReadUInt16();
            flags = reader.ReadInt32();
            settings.izh = (flags & 2) != 0;
            // The screen-related fields are taken only when bit 28 is set; otherwise those
            // settings keep the values they had before. The writer always sets this bit.
            bool hasScreenSettings = (flags & 0x10000000) != 0;
            if (hasScreenSettings)
            {
                settings.izw = (flags & 0x200) == 0;
                settings.izu = (flags & 0x400) != 0;
                settings.izv = (flags & 0x800) != 0;
                settings.jab = (WelriTec.ScreenSize)((flags & 0xf000) >> 12);
                settings.izy = (flags & 0x10000) == 0;
                settings.izz = (flags & 0x20000) == 0;
                // Bits 18–27 give jaa ten bits, a range of 0 to 1023.
                settings.jaa = (flags & 0x0ffc0000) >> 18;
            }
            flags = reader.ReadInt32();
            ApplyCompatibilityFlags(flags, compatibility);
            // This word is applied in stages by block size. Bits 0–9 always apply, bits 10–15
            // apply from 594 bytes, bits 16–17 from 616, and bits 18–31 from 674. A 594-byte block
            // therefore applies only bits 0–15.
            flags = reader.ReadInt32();
            compatibility.ᜩ((flags & 1) != 0);
            compatibility.ᜰ((flags & 2) != 0);
            compatibility.jbi((flags & 4) != 0);
            compatibility.jbg((flags & 8) != 0);
            compatibility.ᜠ((flags & 0x10) != 0);
            compatibility.ᜢ((flags & 0x20) != 0);
            compatibility.jbu((flags & 0x40) != 0);
            compatibility.ᜮ((flags & 0x80) != 0);
            compatibility.jay((flags & 0x100) != 0);
            compatibility.ᜯ((flags & 0x200) != 0);
            if (dopSize >= Dop2002Size)
            {
                compatibility.ᜤ((flags & 0x400) != 0);
                compatibility.jbv((flags & 0x800) != 0);
                compatibility.ᜧ((flags & 0x1000) != 0);
                compatibility.ᜄ((flags & 0x2000) != 0);
                compatibility.jbd((flags & 0x4000) != 0);
                compatibility.jba((flags & 0x8000) != 0);
            }
            if (dopSize >= Dop2003Size)
            {
                compatibility.jaw((flags & 0x10000) != 0);
                compatibility.ᜃ((flags & 0x20000) != 0);
            }
            if (dopSize >= Dop2007Size)
            {
                compatibility.ᜣ((flags & 0x40000) != 0);
                compatibility.ᝁ((flags & 0x80000) != 0);
                compatibility.ᜍ((flags & 0x100000) != 0);
                compatibility.ᜉ((flags & 0x200000) != 0);
                compatibility.jbx((flags & 0x400000) != 0);
                compatibility.jax((flags & 0x800000) != 0);
                compatibility.jbw((flags & 0x1000000) != 0);
                compatibility.jbo((flags & 0x2000000) != 0);
                compatibility.ᜇ((flags & 0x4000000) != 0);
                compatibility.ᜏ((flags & 0x8000000) != 0);
                compatibility.ᜱ((flags & 0x10000000) != 0);
                compatibility.ᜡ((flags & 0x20000000) != 0);
                compatibility.ᜅ((flags & 0x40000000) != 0);
                // The long mask makes the int sign-extend, so the top bit still tests correctly.
                // For example, flags = int.MinValue becomes 0xFFFFFFFF80000000 as a long, and the
                // AND gives 0x80000000, which is not zero.
                compatibility.ᜬ((flags & 0x80000000L) != 0);
            }
            flags = reader.ReadInt32();
            // Only bit 0 of this word is used, and only for blocks of at least 674 bytes; the word
            // is consumed either way.
            if (dopSize >= Dop2007Size)
            {
                compatibility.jby((flags & 1) != 0);
            }
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            flags = reader.ReadInt32();
            document.ViewSetup.DoNotDisplayPageBoundaries = (flags & 0x20000) != 0;
            settings.iys = (flags & 0x800000) != 0;
            // Bits 28–31 are read only when bit 27 marks them as present. The writer always sets
            // bit 27.
            bool hasExtendedFlags = (flags & 0x8000000) != 0;
            if (hasExtendedFlags)
            {
                settings.ᝠ = (flags & 0x10000000) != 0;
                settings.ᝡ = (flags & 0x20000000) != 0;
                // ᝦ is stored inverted: it is true when 0x40000000 is clear.
                settings.ᝦ = (flags & 0x40000000) == 0;
                settings.ᝩ = (flags & 0x80000000L) != 0;
            }
        }

        // The 2002 section: one flag word, four 16-bit values (one discarded), jac, seven skipped
        // ints and ᝬ.
        if (dopSize >= Dop2002Size)
        {
            reader.ReadInt32();
            flags = reader.ReadUInt16();
            settings.iyx = (flags & 1) != 0;
            settings.ᝪ = (flags & 8) == 0;
            settings.ᝫ = (flags & 0x10) != 0;
            settings.ᝅ = (flags & 0x40) != 0;
            settings.ᝄ = (flags & 0x80) != 0;
            settings.ᜪ = (flags & 0x800) != 0;
            settings.ᜯ = (flags & 0x1000) != 0;
            settings.ᜰ = (flags & 0x2000) != 0;
            settings.ᜱ = (flags & 0x4000) != 0;
            settings.iza = (flags & 0x8000) != 0;
            settings.jar = reader.ReadUInt16();
            reader.ReadUInt16();
            settings.ក = reader.ReadUInt16();
            settings.ᝆ = reader.ReadUInt16();
            settings.jac = reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            settings.ᝬ = reader.ReadInt32();
        }

        if (dopSize >= Dop2003Size)
        {
            // The 2003 section covers the lock-related flags and a second word holding a 3-bit
            // field and the background-shape flag.
            flags = reader.ReadInt32();
            settings.izm = (flags & 1) != 0;
            bool styleLock = (flags & 2) != 0;
            settings.iyr = (flags & 4) != 0;
            settings.ᝢ = (flags & 8) != 0;
            settings.ᝧ = (flags & 0x10) != 0;
            bool styleLockEnforced = (flags & 0x20) != 0;
            // iyq is set only when both bit 1 and bit 5 are present; either bit alone leaves it
            // false.
            settings.iyq = styleLock && styleLockEnforced;
            settings.ᝤ = (flags & 0x80) != 0;
            settings.ᝥ = (flags & 0x100) != 0;
            settings.ᜩ = (flags & 0x800) != 0;
            settings.ᜨ = (flags & 0x1000) != 0;
            flags = reader.ReadUInt16();
            settings.izi = (flags & 1) != 0;
            settings.izb = (flags & 2) != 0;
            settings.izj = (flags & 4) != 0;
            settings.izk = (flags & 8) != 0;
            // Bits 4–6 give izl a range of 0 to 7. The writer fills this field from the document's
            // protection type.
            settings.izl = (flags & 0x70) >> 4;
            document.ViewSetup.DisplayBackgroundShape = (flags & 0x80) != 0;
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadInt32();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadInt32();
        }

        // Math settings exist only in blocks of at least 674 bytes. The six skipped ints must be
        // consumed first so that ReadMathSettings starts at its own word.
        if (dopSize >= Dop2007Size)
        {
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            ReadMathSettings(reader, document);
        }
    }

    /// <summary>
    /// Expects the stream to be positioned at the math options. It reads a flag word, a 16-bit font
    /// index, two ints, four skipped ints and a final int, in the order WriteMathSettings writes
    /// them.
    /// </summary>
    private static void ReadMathSettings(BinaryReader reader, WelriTec.Document document)
    {
        WordSettings settings = document.Settings;
        // Layout: bits 0–1 break on binary, 2–3 break on subtraction, 4–6 justification, 8 a flag,
        // 9 the integral limit location, 10 the n-ary limit location, and 11 and 12 two more
        // flags. For example, 0x0215 gives 1, 1, 1 and an integral limit of 1.
        int flags = reader.ReadInt32();
        settings.jad.ᜀ((WelriTec.Fields.Caculation.MathBreakOnBinary)(flags & 3));
        settings.jad.ᜀ((WelriTec.Fields.Caculation.MathBreakOnBinarySubtraction)((flags & 12) >> 2));
        settings.jad.ᜀ((WelriTec.Fields.Caculation.MathJustification)((flags & 112) >> 4));
        settings.jad.ᜂ(((flags & 256) >> 8) != 0);
        int integralLimit = (flags & 512) >> 9;
        settings.jad.ᜀ((WelriTec.Fields.Caculation.MathLimitLocation)integralLimit);
        int naryLimit = (flags & 1024) >> 10;
        settings.jad.ᜁ((WelriTec.Fields.Caculation.MathLimitLocation)naryLimit);
        settings.jad.ᜀ(((flags & 2048) >> 11) != 0);
        settings.jad.ᜁ(((flags & 4096) >> 12) != 0);
        // The index is signed 16-bit. It is applied only when it is below FontInfoList.ᜃ();
        // otherwise the math font setting stays unchanged.
        int fontIndex = reader.ReadInt16();
        if (fontIndex < document.FontInfoList.ᜃ())
        {
            settings.jad.ᜀ(document.FontInfoList.ᜁ(fontIndex).ᜅ());
        }
        settings.jad.ᜁ(reader.ReadInt32());
        settings.jad.ᜄ(reader.ReadInt32());
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        settings.jad.ᜅ(reader.ReadInt32());
    }

    /// <summary>
    /// Maps each of the 32 bits to one compatibility setter. Bits 12–15 and bit 20 are inverted,
    /// setting their option when the bit is clear. Every call sets all 32 options, so a later call
    /// fully replaces an earlier one.
    /// </summary>
    private static void ApplyCompatibilityFlags(int flags, CompatibilityOptions compatibility)
    {
        compatibility.ᜂ((flags & 1) != 0);
        compatibility.ᜌ((flags & 2) != 0);
        compatibility.jaz((flags & 4) != 0);
        compatibility.jbb((flags & 8) != 0);
        compatibility.jbc((flags & 0x10) != 0);
        compatibility.ᜑ((flags & 0x20) != 0);
        compatibility.ᜈ((flags & 0x40) != 0);
        compatibility.ᜨ((flags & 0x80) != 0);
        compatibility.jbe((flags & 0x100) != 0);
        compatibility.jbf((flags & 0x200) != 0);
        compatibility.ᜎ((flags & 0x400) != 0);
        compatibility.ᜪ((flags & 0x800) != 0);
        compatibility.ᜆ((flags & 0x1000) == 0);
        compatibility.ᜫ((flags & 0x2000) == 0);
        compatibility.ᜊ((flags & 0x4000) == 0);
        compatibility.ᝃ((flags & 0x8000) == 0);
        compatibility.jbj((flags & 0x10000) != 0);
        compatibility.jbk((flags & 0x20000) != 0);
        compatibility.ᜋ((flags & 0x40000) != 0);
        compatibility.jbm((flags & 0x80000) != 0);
        compatibility.ᝂ((flags & 0x100000) == 0);
        compatibility.ᜀ((flags & 0x200000) != 0);
        compatibility.ᜁ((flags & 0x400000) != 0);
        compatibility.ᜦ((flags & 0x800000) != 0);
        compatibility.jbn((flags & 0x1000000) != 0);
        compatibility.ᝀ((flags & 0x2000000) != 0);
        compatibility.ᜭ((flags & 0x4000000) != 0);
        compatibility.jbp((flags & 0x8000000) != 0);
        compatibility.jbl((flags & 0x10000000) != 0);
        compatibility.jbq((flags & 0x20000000) != 0);
        compatibility.jbr((flags & 0x40000000) != 0);
        compatibility.jbs((flags & 0x80000000L) != 0);
    }

    /// <summary>
    /// Writes every section up to the largest layout, plus the math settings, whatever the
    /// document's origin. Field order mirrors ReadDocumentSettings. Returns the bytes written,
    /// measured from the stream position at entry, so the stream must support Position.
    /// </summary>
    internal static int WriteDocumentSettings(WelriTec.Document document, BinaryWriter writer)
    {
        WordSettings settings = document.Settings;
        int startPosition = (int)writer.BaseStream.Position;
        int flags = 0;
        flags |= settings.ᝃ ? 1 : 0;
        flags |= settings.jak ? 2 : 0;
        // Bit 2 comes from settings.ᜭ.egu(); the footnote position is shifted into bits 5 and up.
        flags |= (int)settings.ᜭ.egu() != 0 ? 4 : 0;
        flags |= (int)document.FootnoteOptions.Position << 5;
        writer.Write((ushort)flags);
        flags = 0;
        flags |= (int)document.FootnoteOptions.RestartRule;
        flags |= document.FootnoteOptions.StartNumber << 2;
        writer.Write((ushort)flags);
        flags = 0;
        // Bits in 0xf1 are always set alongside the setting bits; the reader tests none of them.
        flags |= 0xf1;
        flags |= !settings.izg ? 0x800 : 0;
        flags |= settings.izd ? 0x1000 : 0;
        flags |= settings.ᜧ ? 0x4000 : 0;
        flags |= settings.ᜮ ? 0x8000 : 0;
        writer.Write((ushort)flags);
        flags = 0;
        // Bit 7 is always set; the reader tests none of these constant bits.
        flags |= 0x80;
        flags |= settings.jag ? 4 : 0;
        flags |= settings.jah ? 8 : 0;
        flags |= settings.ᝀ ? 0x10 : 0;
        flags |= settings.ᜟ ? 0x20 : 0;
        flags |= settings.ᝂ ? 0x200 : 0;
        flags |= settings.iyp ? 0x400 : 0;
        flags |= settings.ᜅ() ? 0x800 : 0;
        flags |= settings.jai ? 0x1000 : 0;
        flags |= settings.ᝁ ? 0x4000 : 0;
        flags |= settings.iyw ? 0x8000 : 0;
        writer.Write((ushort)flags);
        CompatibilityOptions compatibility = settings.ᜃ();
        // The ushort cast keeps only the low 16 compatibility bits here. The full 32-bit word is
        // written again later in the 97 and 2000 sections.
        flags = GetCompatibilityFlags(compatibility);
        writer.Write((ushort)flags);
        writer.Write((ushort)settings.izc);
        writer.Write((ushort)0);
        writer.Write((ushort)settings.izf);
        writer.Write((ushort)settings.ize);
        writer.Write((ushort)0);
        DateTimeWriter.ᜀ(document.BuiltinDocumentProperties.CreateDate, writer);
        DateTimeWriter.ᜀ(document.BuiltinDocumentProperties.LastSaveDate, writer);
        DateTimeWriter.ᜀ(document.BuiltinDocumentProperties.LastPrinted, writer);
        string revision = document.BuiltinDocumentProperties.RevisionNumber;
        short revisionNumber;
        // A numeric revision within short range is written as-is. Empty, non-numeric or
        // out-of-range text such as "40000" makes TryParse fail, so 1 is written; "12" writes 12.
        if (string.IsNullOrEmpty(revision) || !short.TryParse(revision, out revisionNumber))
        {
            writer.Write((short)1);
        }
        else
        {
            writer.Write(revisionNumber);
        }
        // TimeSpan.Minutes is only the minutes component (0–59), so 2 h 5 min writes 5, as a
        // 32-bit int.
        writer.Write(document.BuiltinDocumentProperties.TotalEditingTime.Minutes);
        writer.Write(document.BuiltinDocumentProperties.WordCount);
        writer.Write(document.BuiltinDocumentProperties.CharCount);
        // Constants fill slots that the reader consumes and discards.
        writer.Write((short)1);
        writer.Write(document.BuiltinDocumentProperties.ParagraphCount);
        flags = 0;
        flags |= (int)document.EndnoteOptions.RestartRule;
        flags |= document.EndnoteOptions.StartNumber << 2;
        writer.Write((ushort)flags);
        flags = 0;
        flags |= (int)document.EndnoteOptions.Position;
        flags |= settings.iyv ? 0x400 : 0;
        flags |= settings.iyz ? 0x800 : 0;
        flags |= !settings.ᝎ ? 0x1000 : 0;
        writer.Write((ushort)flags);
        // Six constant values occupy the slots the reader skips before LegacyHash.
        writer.Write(1);
        writer.Write(0);
        writer.Write(0);
        writer.Write((short)1);
        writer.Write(1);
        writer.Write(1);
        writer.Write((int)document.LegacyHash);
        flags = 0;
        flags |= (int)document.ViewSetup.DocumentViewType;
        // Inverse of the reader's layout: view type 3 with zoom 100 gives 3 | (100 << 3) = 0x323.
        flags |= document.ViewSetup.ZoomPercent << 3;
        flags |= (int)document.ViewSetup.ZoomType << 12;
        flags |= settings.ᜣ ? 0x8000 : 0;
        writer.Write((ushort)flags);
        flags = GetCompatibilityFlags(compatibility);
        writer.Write((uint)flags);
        writer.Write((ushort)settings.ᜬ);
        flags = 0;
        flags |= settings.ᝏ ? 1 : 0;
        flags |= (int)settings.ᝐ << 1;
        flags |= settings.izo ? 8 : 0;
        flags |= settings.ᝑ ? 0x20 : 0;
        // The 0–7 code from FixedTextCodec.ᜀ goes into bits 7–9.
        int codeValue = FixedTextCodec.ᜀ(settings.izp);
        flags |= codeValue << 7;
        writer.Write((ushort)flags);
        // New char arrays are zero-filled, so shorter text is padded with '\0'. The whole array is
        // written through the writer's encoding, which decides the byte width.
        char[] longText = new char[LongTextLength];
        int longTextSize = 0;
        if (settings.izr != null)
        {
            longTextSize = Math.Min(LongTextLength, settings.izr.Length);
            settings.izr.CopyTo(0, longText, 0, longTextSize);
        }
        char[] shortText = new char[ShortTextLength];
        int shortTextSize = 0;
        if (settings.izq != null)
        {
            shortTextSize = Math.Min(ShortTextLength, settings.izq.Length);
            settings.izq.CopyTo(0, shortText, 0, shortTextSize);
        }
        // The lengths precede the arrays, matching the order the reader expects.
        writer.Write((short)longTextSize);
        writer.Write((short)shortTextSize);
        writer.Write(longText);
        writer.Write(shortText);
        writer.Write((short)settings.ᝌ);
        writer.Write((short)settings.ᝍ);
        writer.Write((short)settings.ᝇ);
        writer.Write((short)settings.ᝈ);
        flags = 0;
        flags |= settings.ᝊ;
        flags |= settings.jal ? 0x80 : 0;
        flags |= settings.ᝉ << 8;
        flags |= settings.ᝋ ? 0x8000 : 0;
        writer.Write((ushort)flags);
        flags = 0;
        flags |= settings.jaf << 1;
        // Encodes the proof state by the same table the reader uses: None clears both bits, Dirty
        // sets only 0x20, and Clean sets 0x20 and 0x40.
        flags |= settings.ᜥ != WelriTec.ProofState.None ? 0x20 : 0;
        flags |= settings.ᜥ == WelriTec.ProofState.Clean ? 0x40 : 0;
        flags |= settings.iyy ? 0x80 : 0;
        flags |= settings.jam ? 0x100 : 0;
        flags |= settings.jaj ? 0x200 : 0;
        // Bit 10 is always set; the reader does not test it.
        flags |= 0x400;
        flags |= settings.ᜠ ? 0x800 : 0;
        flags |= !settings.ᜡ ? 0x1000 : 0;
        flags |= !settings.ᜢ ? 0x2000 : 0;
        writer.Write((ushort)flags);
        flags = 0;
        writer.Write((ushort)flags);
        // Fixed values fill the 12 bytes and two ints that the reader skips before
        // VbaDocumentEvents.
        writer.Write((ushort)16);
        writer.Write((ushort)25);
        writer.Write(100);
        writer.Write(25);
        writer.Write(0);
        writer.Write(0);
        writer.Write((int)document.VbaDocumentEvents);
        writer.Write(0);
        writer.Write(new byte[30]);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        writer.Write((short)document.FootnoteOptions.NumberFormat);
        writer.Write((short)document.EndnoteOptions.NumberFormat);
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write((ushort)settings.jaq);
        flags = 0;
        flags |= settings.izh ? 2 : 0;
        flags |= !settings.izw ? 0x200 : 0;
        flags |= settings.izu ? 0x400 : 0;
        flags |= settings.izv ? 0x800 : 0;
        // jab occupies bits 12–15 and jaa starts at bit 18, matching the reader's masks.
        flags |= (int)settings.jab << 12;
        flags |= !settings.izy ? 0x10000 : 0;
        flags |= !settings.izz ? 0x20000 : 0;
        flags |= settings.jaa << 18;
        // The marker bit is always set, so a reader applies the screen fields that precede it.
        flags |= 0x10000000;
        writer.Write(flags);
        flags = GetCompatibilityFlags(compatibility);
        writer.Write((uint)flags);
        flags = 0;
        // The second compatibility word is built from different getters. Its bit positions line up
        // with the staged setters the reader applies to the same word.
        flags |= compatibility.ᝁ() ? 1 : 0;
        flags |= compatibility.jbt() ? 2 : 0;
        flags |= compatibility.ᝐ() ? 4 : 0;
        flags |= compatibility.ᝂ() ? 8 : 0;
        flags |= compatibility.ᝉ() ? 0x10 : 0;
        flags |= compatibility.ᜍ() ? 0x20 : 0;
        flags |= compatibility.ᝏ() ? 0x40 : 0;
        flags |= compatibility.jbs() ? 0x80 : 0;
        flags |= compatibility.ᜐ() ? 0x100 : 0;
        flags |= compatibility.ᜋ() ? 0x200 : 0;
        flags |= compatibility.ᝅ() ? 0x400 : 0;
        flags |= compatibility.jbf() ? 0x800 : 0;
        flags |= compatibility.ᝆ() ? 0x1000 : 0;
        flags |= compatibility.jbn() ? 0x2000 : 0;
        flags |= compatibility.jbu() ? 0x4000 : 0;
        flags |= compatibility.jbw() ? 0x8000 : 0;
        flags |= compatibility.ᜅ() ? 0x10000 : 0;
        flags |= compatibility.ᜯ() ? 0x20000 : 0;
        flags |= compatibility.ᝃ() ? 0x40000 : 0;
        flags |= compatibility.jbv() ? 0x80000 : 0;
        flags |= compatibility.ᜱ() ? 0x100000 : 0;
        flags |= compatibility.jbm() ? 0x200000 : 0;
        flags |= compatibility.jbr() ? 0x400000 : 0;
        flags |= compatibility.ᜠ() ? 0x800000 : 0;
        flags |= compatibility.ᜤ() ? 0x1000000 : 0;
        flags |= compatibility.ᝎ() ? 0x2000000 : 0;
        flags |= compatibility.ᜈ() ? 0x4000000 : 0;
        flags |= compatibility.jbk() ? 0x8000000 : 0;
        flags |= compatibility.jbp() ? 0x10000000 : 0;
        flags |= compatibility.ᝄ() ? 0x20000000 : 0;
        flags |= compatibility.ᜏ() ? 0x40000000 : 0;
        // int.MinValue supplies the top bit; the uint cast writes it as 0x80000000.
        flags |= compatibility.ᝀ() ? int.MinValue : 0;
        writer.Write((uint)flags);
        flags = 0;
        // Only bit 0 carries a value, matching the single bit the reader takes from this word.
        flags |= compatibility.ᜄ() ? 1 : 0;
        writer.Write((uint)flags);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        flags = 0;
        flags |= document.ViewSetup.DoNotDisplayPageBoundaries ? 0x20000 : 0;
        flags |= settings.iys ? 0x800000 : 0;
        // The presence bit for bits 28–31 is always set, so the reader decodes them.
        flags |= 0x8000000;
        flags |= settings.ᝠ ? 0x10000000 : 0;
        flags |= settings.ᝡ ? 0x20000000 : 0;
        // ᝦ is written inverted, matching the reader.
        flags |= !settings.ᝦ ? 0x40000000 : 0;
        flags |= settings.ᝩ ? int.MinValue : 0;
        writer.Write((uint)flags);
        writer.Write(0U);
        flags = 0;
        flags |= settings.iyx ? 1 : 0;
        // ᝪ is written inverted, matching the reader.
        flags |= !settings.ᝪ ? 8 : 0;
        flags |= settings.ᝫ ? 0x10 : 0;
        flags |= settings.ᝅ ? 0x40 : 0;
        flags |= settings.ᝄ ? 0x80 : 0;
        flags |= settings.ᜪ ? 0x800 : 0;
        flags |= settings.ᜯ ? 0x1000 : 0;
        flags |= settings.ᜰ ? 0x2000 : 0;
        flags |= settings.ᜱ ? 0x4000 : 0;
        flags |= settings.iza ? 0x8000 : 0;
        writer.Write((ushort)flags);
        writer.Write((ushort)settings.jar);
        writer.Write((ushort)0);
        writer.Write((ushort)settings.ក);
        writer.Write((ushort)settings.ᝆ);
        writer.Write((uint)settings.jac);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write((uint)settings.ᝬ);
        flags = 0;
        // Bit 0 is derived from the protection type rather than from a stored setting; the reader
        // places this bit in izm.
        flags |= document.ProtectionType == WelriTec.ProtectionType.AllowOnlyReading ? 1 : 0;
        flags |= settings.iyq ? 2 : 0;
        flags |= settings.iyr ? 4 : 0;
        flags |= settings.ᝢ ? 8 : 0;
        flags |= settings.ᝧ ? 0x10 : 0;
        flags |= settings.ᝤ ? 0x80 : 0;
        flags |= settings.ᝥ ? 0x100 : 0;
        flags |= settings.ᜩ ? 0x800 : 0;
        flags |= settings.ᜨ ? 0x1000 : 0;
        writer.Write((uint)flags);
        flags = 0;
        flags |= settings.izi ? 1 : 0;
        flags |= settings.izb ? 2 : 0;
        flags |= settings.izj ? 4 : 0;
        flags |= settings.izk ? 8 : 0;
        // Fills the 3-bit field in bits 4–6. NoProtection gives 7 when izk is set and 3 otherwise,
        // AllowOnlyRevisions 0, AllowOnlyComments 1, AllowOnlyFormFields 2 and AllowOnlyReading 3.
        // For example, form fields give 0x20, which the reader decodes as izl = 2.
        WelriTec.ProtectionType protectionType = document.ProtectionType;
        switch (protectionType)
        {
            case WelriTec.ProtectionType.NoProtection:
                flags |= settings.izk ? 0x70 : 0x30;
                break;
            case WelriTec.ProtectionType.AllowOnlyRevisions:
                break;
            case WelriTec.ProtectionType.AllowOnlyComments:
                flags |= 0x10;
                break;
            case WelriTec.ProtectionType.AllowOnlyFormFields:
                flags |= 0x20;
                break;
            case WelriTec.ProtectionType.AllowOnlyReading:
                flags |= 0x30;
                break;
            default:
                // Any other protection value throws after earlier fields are already written, so
                // the stream holds a partial block.
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("낓녕뇗눙뎛녉눅눘", 2));
        }
        flags |= document.ViewSetup.DisplayBackgroundShape ? 0x80 : 0;
        writer.Write((ushort)flags);
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write(0U);
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        WriteMathSettings(writer, document);
        // The size of the block just written, as counted from the starting position.
        int length = (int)writer.BaseStream.Position - startPosition;
        return length;
    }

    /// <summary>
    /// Packs the math options with the same bit layout ReadMathSettings decodes, then writes the
    /// font index and the trailing ints in reader order.
    /// </summary>
    private static void WriteMathSettings(BinaryWriter writer, WelriTec.Document document)
    {
        WordSettings settings = document.Settings;
        int flags = 0;
        flags |= (int)settings.jad.ᜈ();
        int breakOnSubtraction = (int)settings.jad.ᜃ();
        flags |= breakOnSubtraction << 2;
        int justification = (int)settings.jad.ᜆ();
        flags |= justification << 4;
        flags |= settings.jad.ᜇ() ? 256 : 0;
        int integralLimit = (int)settings.jad.ᜑ();
        flags |= integralLimit << 9;
        int naryLimit = (int)settings.jad.ᜎ();
        flags |= naryLimit << 10;
        flags |= settings.jad.ᜐ() ? 2048 : 0;
        flags |= settings.jad.ᜂ() ? 4096 : 0;
        writer.Write((uint)flags);
        // The font is written as the 16-bit index that FontInfoList.ᜁ returns for the math font
        // value.
        writer.Write((ushort)document.FontInfoList.ᜁ(settings.jad.ᜀ()));
        writer.Write((uint)settings.jad.ᜏ());
        writer.Write((uint)settings.jad.ᜅ());
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write(0U);
        writer.Write((uint)settings.jad.ᜉ());
    }

    /// <summary>
    /// Packs 32 compatibility getters into one word. Bits 12–15 and bit 20 are set when their
    /// option is false. The result is written three times by WriteDocumentSettings: once truncated
    /// to 16 bits and twice in full.
    /// </summary>
    private static int GetCompatibilityFlags(CompatibilityOptions compatibility)
    {
        int flags = 0;
        flags |= compatibility.jaw() ? 1 : 0;
        flags |= compatibility.jax() ? 2 : 0;
        flags |= compatibility.jay() ? 4 : 0;
        flags |= compatibility.jba() ? 8 : 0;
        flags |= compatibility.ᝑ() ? 16 : 0;
        flags |= compatibility.ᜢ() ? 32 : 0;
        flags |= compatibility.jbd() ? 64 : 0;
        flags |= compatibility.ᜥ() ? 128 : 0;
        flags |= compatibility.ᜉ() ? 256 : 0;
        flags |= compatibility.ᜮ() ? 512 : 0;
        flags |= compatibility.jbg() ? 1024 : 0;
        flags |= compatibility.jbc() ? 2048 : 0;
        flags |= !compatibility.ᝍ() ? 4096 : 0;
        flags |= !compatibility.jbh() ? 8192 : 0;
        flags |= !compatibility.jbi() ? 16384 : 0;
        flags |= !compatibility.jbj() ? 32768 : 0;
        flags |= compatibility.ᜇ() ? 65536 : 0;
        flags |= compatibility.ᜑ() ? 131072 : 0;
        flags |= compatibility.jbl() ? 262144 : 0;
        flags |= compatibility.ᜬ() ? 524288 : 0;
        flags |= !compatibility.ᜆ() ? 1048576 : 0;
        flags |= compatibility.jaz() ? 2097152 : 0;
        flags |= compatibility.ᜨ() ? 4194304 : 0;
        flags |= compatibility.ᜣ() ? 8388608 : 0;
        flags |= compatibility.ᜊ() ? 16777216 : 0;
        flags |= compatibility.jbb() ? 33554432 : 0;
        flags |= compatibility.jbo() ? 67108864 : 0;
        flags |= compatibility.ᝊ() ? 134217728 : 0;
        flags |= compatibility.ᜰ() ? 268435456 : 0;
        flags |= compatibility.jbe() ? 536870912 : 0;
        flags |= compatibility.ᝇ() ? 1073741824 : 0;
        flags |= compatibility.ᝋ() ? int.MinValue : 0;
        return flags;
    }

    /// <summary>
    /// Picks one of five presets by testing the largest threshold first, so exactly one branch
    /// runs. For example, a size of 600 is at least 594 but below 616, so ᜪ is used. ᜟ(true) is
    /// then applied in every case.
    /// </summary>
    private static void ApplyVersionCompatibility(WordSettings settings, int dopSize)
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
            settings.ᜀ(settings.ᜃ().jby());
        }
        settings.ᜃ().ᜟ(true);
    }
}
