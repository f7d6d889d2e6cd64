/// <summary>
/// Reads and writes a packed binary block of document settings, footnote and endnote options, view
/// setup, compatibility options and math properties, decoding most fields with bit masks and
/// shifts. Read seeks to the offset held in fib and uses fib's size value to decide how far the
/// block goes. It applies version defaults chosen by that size, then decodes each later section
/// only when the size reaches the matching threshold constant. Write emits every section in the
/// same order with no size check, fills the fields Read skips with zeros, fixed numbers or document
/// properties, and returns the number of bytes written. Both directions share the 32-bit
/// compatibility mapping and hand the final math section to ReadMathProperties or
/// WriteMathProperties.
/// </summary>
internal class DopSerializer {
    /// <summary>
    /// Size thresholds that Read compares against the block size. Each later section is decoded
    /// only when the size is at least its constant, and ApplyVersionDefaults chooses one preset for
    /// each band between them.
    /// </summary>
    private const int Dop97Size = 500;
    private const int Dop2000Size = 544;
    private const int Dop2002Size = 594;
    private const int Dop2003Size = 616;
    private const int Dop2007Size = 674;
    /// <summary>
    /// Fixed character counts of the two punctuation arrays. The stored length fields may be
    /// shorter, and both Read and Write clamp lengths to these counts.
    /// </summary>
    private const int FollowingPunctuationLength = 101;
    private const int LeadingPunctuationLength = 51;

    /// <summary>
    /// Decodes the block field by field in stream order, so every discarded read is needed to keep
    /// the later fields aligned: dropping or reordering one shifts every field after it. Sections
    /// past the leading fields are gated by size, and a short block simply leaves their settings
    /// unassigned.
    /// </summary>
    internal static void Read(System.IO.BinaryReader reader, acr fib, WelriTec.Document document)
    {
        wh settings = document.Settings;
        int offset = fib.lde;
        int size = fib.ᜁ;

        // Seeks to an absolute position, so earlier reads on the same stream do not affect where
        // decoding starts.
        reader.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);

        int flags = reader.ReadUInt16();
        // Each flag tests a single bit, and a set bit gives true. Bits 0x60 hold the footnote
        // position as a two-bit value, so 0x40 gives position 2.
        settings.ᝃ = ((flags & 0x1) == 0) ? false : true;
        settings.izs = ((flags & 0x2) == 0) ? false : true;

        document.FootnoteOptions.ᜀ((WelriTec.FootnotePosition)((flags & 0x60) >> 5));

        flags = reader.ReadUInt16();

        // The low two bits are the restart rule and the other fourteen are the start number. For
        // example, 0x0005 gives rule 1 and start 1, and the largest start number is 16383.
        document.FootnoteOptions.ᜀ((WelriTec.FootnoteRestartRule)(flags & 0x3));
        document.FootnoteOptions.ᜁ((flags & 0xFFFC) >> 2);

        flags = reader.ReadUInt16();

        // This bit is stored inverted: a clear 0x800 yields true, and Write sets 0x800 only when
        // iyo is false. The low bits of this word are not decoded.
        settings.iyo = ((flags & 0x800) == 0);
        settings.iyl = ((flags & 0x1000) == 0) ? false : true;

        settings.ᜧ = ((flags & 0x4000) == 0) ? false : true;
        settings.ᜮ = ((flags & 0x8000) == 0) ? false : true;

        flags = reader.ReadUInt16();
        settings.izo = ((flags & 0x4) == 0) ? false : true;
        settings.izp = ((flags & 0x8) == 0) ? false : true;

        settings.ᝀ = ((flags & 0x10) == 0) ? false : true;
        settings.ᜟ = ((flags & 0x20) == 0) ? false : true;
        settings.ᝁ = ((flags & 0x200) == 0) ? false : true;

        settings.ixx = ((flags & 0x400) == 0) ? false : true;
        settings.ᜀ(((flags & 0x800) == 0) ? false : true);
        settings.izq = ((flags & 0x1000) == 0) ? false : true;

        settings.ᝂ = ((flags & 0x4000) == 0) ? false : true;
        settings.iye = ((flags & 0x8000) == 0) ? false : true;

        // This word is read and discarded; Write stores the low 16 bits of the compatibility flags
        // here.
        flags = reader.ReadUInt16();

        // Three settings come from whole 16-bit words, and the reserved words between them are
        // skipped.
        settings.iyk = reader.ReadUInt16();
        reader.ReadUInt16();
        settings.iyn = reader.ReadUInt16();
        settings.iym = reader.ReadUInt16();
        reader.ReadUInt16();

        // Skips the fields Write fills from document properties: the three dates, revision number,
        // editing minutes, word, character and paragraph counts. This method does not restore any
        // of them.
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

        // Uses the same packing as the footnote restart word: two bits of rule, then fourteen bits
        // of start number.
        document.EndnoteOptions.RestartRule = (WelriTec.FootnoteRestartRule)(flags & 0x3);
        document.EndnoteOptions.StartNumber = (flags & 0xFFFC) >> 2;

        flags = reader.ReadUInt16();

        // The endnote position uses the low two bits here, unlike the footnote position in bits
        // 5–6 of the first word.
        document.EndnoteOptions.ᜀ((WelriTec.FootnotePosition)(flags & 0x3));

        settings.iyd = ((flags & 0x400) == 0) ? false : true;
        settings.iyh = ((flags & 0x800) == 0) ? false : true;

        // Stored inverted like iyo: a clear 0x1000 means true.
        settings.ᝎ = ((flags & 0x1000) == 0);

        // Skips six fields that Write fills with fixed values.
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt32();

        // Read as a signed int and reinterpreted as uint, so all 32 bits are kept unchanged.
        document.LegacyHash = (uint)reader.ReadInt32();

        flags = reader.ReadUInt16();

        // Bits 0–2 hold the view type, bits 3–11 the zoom, bits 12–13 the zoom type and bit 15 a
        // flag. For example, 0x0321 gives view type 1, zoom 100 and zoom type 0.
        document.ViewSetup.DocumentViewType = (WelriTec.DocumentViewType)(flags & 0x0007);

        int zoom = (flags & 0x0FF8) >> 3;

        // A zero zoom field leaves the existing ZoomPercent in place instead of setting it to 0.
        if (zoom > 0) {
            document.ViewSetup.ZoomPercent = zoom;
        }

        document.ViewSetup.ZoomType = (WelriTec.ZoomType)((flags & 0x3000) >> 12);
        settings.ᜣ = ((flags & 0x8000) == 0) ? false : true;

        // Runs after the leading fields and before the compatibility object is fetched and its
        // bitfields decoded, so every per-bit call below comes after the preset chosen for this
        // size.
        ApplyVersionDefaults(settings, size);

        wi compatibility = settings.ᜃ();

        // Everything from here on exists only in blocks of at least Dop97Size bytes; a smaller
        // size stops after the view word. The thresholds rise in order, so a size that passes a
        // later gate has passed every earlier one, which keeps the sections in stream order.
        if (size >= Dop97Size) {
            // This is the first 32-bit compatibility word. A block of at least Dop2000Size carries
            // a second word that goes through the same mapping, and that second call replaces
            // every value this one set.
            flags = reader.ReadInt32();
            ReadCompatibilityOptions(flags, compatibility);

            settings.ᜬ = (WelriTec.Documents.Converters.AutoFormatDocumentType)reader.ReadUInt16();

            flags = reader.ReadUInt16();

            settings.ᝏ = ((flags & 0x1) == 0) ? false : true;
            // Bits 1–2 give a character spacing value from 0 to 3. iyw is true when either bit of
            // 0x18 is set, while Write only ever sets 0x8.
            settings.ᝐ = (WelriTec.CharacterSpacing)((flags & 0x6) >> 1);
            settings.iyw = ((flags & 0x18) == 0) ? false : true;
            settings.ᝑ = ((flags & 0x20) == 0) ? false : true;

            // The stored lengths come before both arrays and are clamped to the array sizes when
            // the strings are built, so a stored length of 120 yields a 101-character string. A
            // negative stored length makes the string constructor throw
            // ArgumentOutOfRangeException.
            int followingLength = reader.ReadInt16();
            int leadingLength = reader.ReadInt16();
            // Bits 7–9 give a value from 0 to 7, which sprᢇ.ᜀ translates before it is stored.
            int customLevel = (flags & 0x380) >> 7;
            settings.iyx = sprᢇ.ᜀ(customLevel);

            // Both arrays are fetched with the fixed counts whatever the stored lengths are; only
            // the string construction uses the lengths.
            char[] following = sprᢇ.ᜀ(reader, true, FollowingPunctuationLength);
            char[] leading = sprᢇ.ᜀ(reader, true, LeadingPunctuationLength);
            settings.iyz = new string(following, 0, System.Math.Min(followingLength, FollowingPunctuationLength));
            settings.iyy = new string(leading, 0, System.Math.Min(leadingLength, LeadingPunctuationLength));

            settings.ᝌ = reader.ReadInt16();
            settings.ᝍ = reader.ReadInt16();
            settings.ᝇ = reader.ReadInt16();
            settings.ᝈ = reader.ReadInt16();

            flags = reader.ReadUInt16();

            // The low seven bits and bits 8–14 each hold a number up to 127. For example, 0x8505
            // gives ᝊ 5, izt false, ᝉ 5 and ᝋ true.
            settings.ᝊ = flags & 0x7f;
            settings.izt = ((flags & 0x80) == 0) ? false : true;
            settings.ᝉ = (flags & 0x7f00) >> 8;
            settings.ᝋ = ((flags & 0x8000) == 0) ? false : true;

            flags = reader.ReadUInt16();

            // Bits 1–4 hold a number from 0 to 15.
            settings.izn = (flags & 0x1e) >> 1;

            // Two bits encode three proof states. 0x20 clear means None, 0x20 with 0x40 means
            // Clean, and 0x20 alone means Dirty; 0x40 without 0x20 still gives None.
            if ((flags & 0x20) == 0) {
                settings.ᜥ = WelriTec.ProofState.None;
            } else if ((flags & 0x40) != 0) {
                settings.ᜥ = WelriTec.ProofState.Clean;
            } else {
                settings.ᜥ = WelriTec.ProofState.Dirty;
            }

            settings.iyg = ((flags & 0x80) == 0) ? false : true;
            settings.izu = ((flags & 0x100) == 0) ? false : true;
            settings.izr = ((flags & 0x200) == 0) ? false : true;
            settings.ᜠ = ((flags & 0x800) == 0) ? false : true;
            // Both flags are stored inverted: a clear bit means true.
            settings.ᜡ = (flags & 0x1000) == 0;
            settings.ᜢ = (flags & 0x2000) == 0;

            flags = reader.ReadUInt16();

            settings.izv = ((flags & 0x1) == 0) ? false : true;
            settings.izw = ((flags & 0x2) == 0) ? false : true;

            // Skips twelve bytes and two ints that Write fills with fixed numbers and zeros.
            reader.ReadBytes(12);

            reader.ReadInt32();

            reader.ReadInt32();

            document.VbaDocumentEvents = (WelriTec.Documents.Converters.VbaDocumentEvents)reader.ReadInt32();

            // The fields from here up to the note number formats are skipped; Write fills them
            // with zeros.
            flags = reader.ReadInt32();
            reader.ReadBytes(30);
            reader.ReadUInt32();
            reader.ReadUInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadUInt32();

            document.FootnoteOptions.ᜀ((WelriTec.FootnoteNumberFormat)reader.ReadInt16());
            document.EndnoteOptions.ᜀ((WelriTec.FootnoteNumberFormat)reader.ReadInt16());

            // Skips two words. Write emits three zero words here, and the third is consumed as the
            // first read of the Dop2000Size section.
            reader.ReadUInt16();
            reader.ReadUInt16();
        }

        if (size >= Dop2000Size) {
            reader.ReadUInt16();
            settings.izy = reader.ReadUInt16();

            flags = reader.ReadInt32();

            settings.iyp = ((flags & 2) == 0) ? false : true;
            // The screen options below are applied only when 0x10000000 is set, and Write always
            // sets it. izj takes the four bits 12–15, and izi the ten bits 18–27, so izi ranges
            // from 0 to 1023.
            bool hasScreenOptions = ((flags & 0x10000000) == 0) ? false : true;

            if (hasScreenOptions) {
                // ize, izg and izh are inverted: a clear bit means true.
                settings.ize = ((flags & 0x200) == 0);
                settings.izc = ((flags & 0x400) == 0) ? false : true;
                settings.izd = ((flags & 0x800) == 0) ? false : true;
                settings.izj = (WelriTec.ScreenSize)((flags & 0xF000) >> 12);
                settings.izg = ((flags & 0x10000) == 0);
                settings.izh = ((flags & 0x20000) == 0);
                settings.izi = (flags & 0xffc0000) >> 18;
            }

            flags = reader.ReadInt32();
            ReadCompatibilityOptions(flags, compatibility);

            // This extra compatibility word is applied in bands. Bits 0x1–0x200 apply to any block
            // that reaches this section, and the higher bits apply only once the size reaches
            // Dop2002Size, Dop2003Size and Dop2007Size. An older block leaves those later options
            // untouched by this word.
            flags = reader.ReadInt32();

            compatibility.ᜩ(((flags & 0x1) == 0) ? false : true);
            compatibility.ᜰ(((flags & 0x2) == 0) ? false : true);
            compatibility.jaq(((flags & 0x4) == 0) ? false : true);
            compatibility.jao(((flags & 0x8) == 0) ? false : true);
            compatibility.ᜠ(((flags & 0x10) == 0) ? false : true);
            compatibility.ᜢ(((flags & 0x20) == 0) ? false : true);
            compatibility.jbc(((flags & 0x40) == 0) ? false : true);
            compatibility.ᜮ(((flags & 0x80) == 0) ? false : true);
            compatibility.jag(((flags & 0x100) == 0) ? false : true);
            compatibility.ᜯ(((flags & 0x200) == 0) ? false : true);

            if (size >= Dop2002Size) {
                compatibility.ᜤ(((flags & 0x400) == 0) ? false : true);
                compatibility.jbd(((flags & 0x800) == 0) ? false : true);
                compatibility.ᜧ(((flags & 0x1000) == 0) ? false : true);
                compatibility.ᜄ(((flags & 0x2000) == 0) ? false : true);
                compatibility.jal(((flags & 0x4000) == 0) ? false : true);
                compatibility.jai(((flags & 0x8000) == 0) ? false : true);
            }

            if (size >= Dop2003Size) {
                compatibility.jae(((flags & 0x10000) == 0) ? false : true);
                compatibility.ᜃ(((flags & 0x20000) == 0) ? false : true);
            }

            if (size >= Dop2007Size) {
                compatibility.ᜣ(((flags & 0x40000) == 0) ? false : true);
                compatibility.ᝁ(((flags & 0x80000) == 0) ? false : true);
                compatibility.ᜍ(((flags & 0x100000) == 0) ? false : true);
                compatibility.ᜉ(((flags & 0x200000) == 0) ? false : true);

                compatibility.jbf(((flags & 0x400000) == 0) ? false : true);
                compatibility.jaf(((flags & 0x800000) == 0) ? false : true);
                compatibility.jbe(((flags & 0x1000000) == 0) ? false : true);
                compatibility.jaw(((flags & 0x2000000) == 0) ? false : true);

                compatibility.ᜇ(((flags & 0x4000000) == 0) ? false : true);
                compatibility.ᜏ(((flags & 0x8000000) == 0) ? false : true);
                compatibility.ᜱ(((flags & 0x10000000) == 0) ? false : true);
                compatibility.ᜡ(((flags & 0x20000000) == 0) ? false : true);
                compatibility.ᜅ(((flags & 0x40000000) == 0) ? false : true);
                compatibility.ᜬ((flags & 0x80000000) == 0 ? false : true);
            }

            // Only bit 0x1 of this word is used, and only for the largest size band.
            flags = reader.ReadInt32();

            if (size >= Dop2007Size) {
                compatibility.jbg(((flags & 0x1) == 0) ? false : true);
            }

            // Five skipped words come before the word that holds the page-boundary and extended
            // flags.
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            flags = reader.ReadInt32();

            document.ViewSetup.DoNotDisplayPageBoundaries = ((flags & 0x20000) == 0) ? false : true;
            settings.iya = ((flags & 0x800000) == 0) ? false : true;
            // The extended flags are applied only when 0x8000000 is set, which Write always does.
            // ᝦ is inverted.
            bool hasExtendedOptions = ((flags & 0x8000000) == 0) ? false : true;

            if (hasExtendedOptions) {
                settings.ᝠ = ((flags & 0x10000000) == 0) ? false : true;
                settings.ᝡ = ((flags & 0x20000000) == 0) ? false : true;
                settings.ᝦ = (flags & 0x40000000) == 0;
                settings.ᝩ = (flags & 0x80000000) == 0 ? false : true;
            }
        }

        // Present when the size is at least Dop2002Size. Any such size also passed the earlier
        // gates, so the sections before it have already been consumed.
        if (size >= Dop2002Size) {
            reader.ReadInt32();

            flags = reader.ReadUInt16();

            settings.iyf = ((flags & 1) == 0) ? false : true;
            // ᝪ is inverted: a clear 0x8 means true.
            settings.ᝪ = (flags & 8) == 0;
            settings.ᝫ = ((flags & 0x10) == 0) ? false : true;
            settings.ᝅ = ((flags & 0x40) == 0) ? false : true;
            settings.ᝄ = ((flags & 0x80) == 0) ? false : true;
            settings.ᜪ = ((flags & 0x800) == 0) ? false : true;
            settings.ᜯ = ((flags & 0x1000) == 0) ? false : true;
            settings.ᜰ = ((flags & 0x2000) == 0) ? false : true;
            settings.ᜱ = ((flags & 0x4000) == 0) ? false : true;
            settings.iyi = ((flags & 0x8000) == 0) ? false : true;

            // These are whole-word settings, with one reserved word skipped between izz and ក. izk
            // and ᝬ are full 32-bit values separated by seven skipped ints.
            settings.izz = reader.ReadUInt16();

            reader.ReadUInt16();

            settings.ក = reader.ReadUInt16();
            settings.ᝆ = reader.ReadUInt16();
            settings.izk = reader.ReadInt32();

            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();

            settings.ᝬ = reader.ReadInt32();
        }

        if (size >= Dop2003Size) {
            flags = reader.ReadInt32();
            settings.iyu = ((flags & 0x1) == 0) ? false : true;
            // ixy ends up true only when both 0x2 and 0x20 are set; either bit alone gives false.
            bool styleLock = ((flags & 0x2) == 0) ? false : true;
            settings.ixz = ((flags & 0x4) == 0) ? false : true;
            settings.ᝢ = ((flags & 0x8) == 0) ? false : true;
            settings.ᝧ = ((flags & 0x10) == 0) ? false : true;
            bool styleLockEnforced = ((flags & 0x20) == 0) ? false : true;

            settings.ixy = styleLock && styleLockEnforced;
            settings.ᝤ = ((flags & 0x80) == 0) ? false : true;
            settings.ᝥ = ((flags & 0x100) == 0) ? false : true;
            settings.ᜩ = ((flags & 0x800) == 0) ? false : true;
            settings.ᜨ = ((flags & 0x1000) == 0) ? false : true;

            flags = reader.ReadUInt16();

            settings.iyq = ((flags & 1) == 0) ? false : true;
            settings.iyj = ((flags & 2) == 0) ? false : true;
            settings.iyr = ((flags & 4) == 0) ? false : true;
            settings.iys = ((flags & 8) == 0) ? false : true;
            // Bits 4–6 give a number from 0 to 7; Write fills these bits from the document's
            // ProtectionType.
            settings.iyt = (flags & 0x70) >> 4;
            document.ViewSetup.DisplayBackgroundShape = ((flags & 0x80) == 0) ? false : true;
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadInt32();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadInt32();
        }

        // Only the largest size band carries the math section, which follows six skipped ints.
        if (size >= Dop2007Size) {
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
    /// Decodes the math options word, a font index and three 32-bit values into settings.izl. It
    /// reads straight on from the reader's current position, so it only decodes correctly when
    /// called where Read calls it, after the six skipped ints.
    /// </summary>
    private static void ReadMathProperties(System.IO.BinaryReader reader, WelriTec.Document document) {
        wh settings = document.Settings;

        // Bits 0–1, 2–3 and 4–6 hold the three enum values, bits 8–12 hold single options, and bit
        // 7 is not used. For example, 0x0125 gives break 1, subtraction 1, justification 2 and bit
        // 8 true.
        int flags = reader.ReadInt32();
        settings.izl.ᜀ((WelriTec.Fields.Caculation.MathBreakOnBinary)(flags & 3));

        settings.izl.ᜀ((WelriTec.Fields.Caculation.MathBreakOnBinarySubtraction)((flags & 12) >> 2));

        settings.izl.ᜀ((WelriTec.Fields.Caculation.MathJustification)((flags & 112) >> 4));

        settings.izl.ᜂ(((flags & 256) >> 8) == 0 ? false : true);

        int integralLimit = (flags & 512) >> 9;

        settings.izl.ᜀ((WelriTec.Fields.Caculation.MathLimitLocation)integralLimit);

        int naryLimit = (flags & 1024) >> 10;

        settings.izl.ᜁ((WelriTec.Fields.Caculation.MathLimitLocation)naryLimit);
        settings.izl.ᜀ(((flags & 2048) >> 11) == 0 ? false : true);
        settings.izl.ᜁ(((flags & 4096) >> 12) == 0 ? false : true);

        // The index is applied only when it is less than the value of FontInfoList.ᜃ(); otherwise
        // the font setting keeps its previous value.
        int fontIndex = reader.ReadInt16();

        if (fontIndex < document.FontInfoList.ᜃ()) {
            settings.izl.ᜀ(document.FontInfoList.ᜁ(fontIndex).ᜅ());
        }

        // The values are read in a fixed order, with four ints skipped before the last one; Write
        // writes zeros in that gap.
        settings.izl.ᜁ(reader.ReadInt32());
        settings.izl.ᜄ(reader.ReadInt32());

        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();

        settings.izl.ᜅ(reader.ReadInt32());
    }

    /// <summary>
    /// Maps each of the 32 bits to one setter on options. A set bit means true, except for 0x1000,
    /// 0x2000, 0x4000, 0x8000 and 0x100000, which are inverted. Every setter is called on each
    /// invocation, so a second call overwrites everything the first one set.
    /// </summary>
    private static void ReadCompatibilityOptions(int flags, wi options) {
        options.ᜂ(((flags & 1) == 0) ? false : true);
        options.ᜌ(((flags & 2) == 0) ? false : true);
        options.jah(((flags & 4) == 0) ? false : true);
        options.jaj(((flags & 8) == 0) ? false : true);
        options.jak(((flags & 0x10) == 0) ? false : true);
        options.ᜑ(((flags & 0x20) == 0) ? false : true);
        options.ᜈ(((flags & 0x40) == 0) ? false : true);
        options.ᜨ(((flags & 0x80) == 0) ? false : true);
        options.jam(((flags & 0x100) == 0) ? false : true);
        options.jan(((flags & 0x200) == 0) ? false : true);
        options.ᜎ(((flags & 0x400) == 0) ? false : true);
        options.ᜪ(((flags & 0x800) == 0) ? false : true);
        options.ᜆ((flags & 0x1000) == 0);
        options.ᜫ((flags & 0x2000) == 0);
        options.ᜊ((flags & 0x4000) == 0);
        options.ᝃ((flags & 0x8000) == 0);
        options.jar(((flags & 0x10000) == 0) ? false : true);
        options.jas(((flags & 0x20000) == 0) ? false : true);
        options.ᜋ(((flags & 0x40000) == 0) ? false : true);
        options.jau(((flags & 0x80000) == 0) ? false : true);
        options.ᝂ((flags & 0x100000) == 0);
        options.ᜀ(((flags & 0x200000) == 0) ? false : true);
        options.ᜁ(((flags & 0x400000) == 0) ? false : true);
        options.ᜦ(((flags & 0x800000) == 0) ? false : true);
        options.jav(((flags & 0x1000000) == 0) ? false : true);
        options.ᝀ(((flags & 0x2000000) == 0) ? false : true);
        options.ᜭ(((flags & 0x4000000) == 0) ? false : true);
        options.jax(((flags & 0x8000000) == 0) ? false : true);
        options.jat(((flags & 0x10000000) == 0) ? false : true);
        options.jay(((flags & 0x20000000) == 0) ? false : true);
        options.jaz(((flags & 0x40000000) == 0) ? false : true);
        options.jba((flags & 0x80000000) == 0 ? false : true);
    }

    /// <summary>
    /// Writes the whole block in the layout Read decodes, with no size branching. It returns the
    /// byte count as the difference between the stream positions before and after writing, so the
    /// stream must support Position.
    /// </summary>
    internal static int Write(WelriTec.Document document, System.IO.BinaryWriter writer) {
        wh settings = document.Settings;
        int start = (int)writer.BaseStream.Position;
        int bits = 0;

        bits |= settings.ᝃ ? 0x0001 : 0;
        bits |= settings.izs ? 0x0002 : 0;
        // Read does not decode bit 0x4 of this word.
        bits |= (int)settings.ᜭ.egc() != 0 ? 0x0004 : 0;

        // Position is shifted into bits 5–6 to match the 0x60 mask Read uses.
        bits |= (int)document.FootnoteOptions.Position << 5;

        writer.Write((ushort)bits);

        bits = 0;

        bits |= (int)document.FootnoteOptions.RestartRule;
        // StartNumber shifted left by two sits above the two-bit restart rule, and the ushort cast
        // keeps only the low 16 bits.
        bits |= document.FootnoteOptions.StartNumber << 2;

        writer.Write((ushort)bits);

        bits = 0;

        // These fixed bits are always set; Read ignores the low bits of this word.
        bits |= 0x00F1;
        // Inverted storage: 0x800 is set when iyo is false.
        bits |= !settings.iyo ? 0x0800 : 0;
        bits |= settings.iyl ? 0x1000 : 0;

        bits |= settings.ᜧ ? 0x4000 : 0;
        bits |= settings.ᜮ ? 0x8000 : 0;

        writer.Write((ushort)bits);

        bits = 0;

        // 0x0080 is always set; Read does not decode it.
        bits |= 0x0080;
        bits |= settings.izo ? 0x0004 : 0;
        bits |= settings.izp ? 0x0008 : 0;

        bits |= settings.ᝀ ? 0x0010 : 0;
        bits |= settings.ᜟ ? 0x0020 : 0;
        bits |= settings.ᝂ ? 0x0200 : 0;

        bits |= settings.ixx ? 0x0400 : 0;
        bits |= settings.ᜅ() ? 0x0800 : 0;
        bits |= settings.izq ? 0x1000 : 0;

        bits |= settings.ᝁ ? 0x4000 : 0;
        bits |= settings.iye ? 0x8000 : 0;

        writer.Write((ushort)bits);

        // The same compatibility flags are written three times: here cut to their low 16 bits,
        // then twice more as full 32-bit words.
        wi compatibility = settings.ᜃ();
        bits = GetCompatibilityFlags(compatibility);

        writer.Write((ushort)bits);

        writer.Write((ushort)settings.iyk);
        writer.Write((ushort)0);
        writer.Write((ushort)settings.iyn);
        writer.Write((ushort)settings.iym);
        writer.Write((ushort)0);

        // The three dates are written through sprᝃ.ᜀ; Read skips these fields.
        sprᝃ.ᜀ(document.BuiltinDocumentProperties.CreateDate, writer);

        sprᝃ.ᜀ(document.BuiltinDocumentProperties.LastSaveDate, writer);

        sprᝃ.ᜀ(document.BuiltinDocumentProperties.LastPrinted, writer);

        // RevisionNumber is parsed as a short, so non-numeric text throws FormatException and
        // values outside −32768 to 32767 throw OverflowException. A null or empty value writes 1.
        if (!string.IsNullOrEmpty(document.BuiltinDocumentProperties.RevisionNumber)) {
            writer.Write(short.Parse(document.BuiltinDocumentProperties.RevisionNumber));
        } else {
            writer.Write((short)1);
        }

        // Editing time is stored as whole minutes, truncated toward zero, so 90.9 minutes writes
        // 90.
        writer.Write((int)document.BuiltinDocumentProperties.TotalEditingTime.TotalMinutes);
        writer.Write(document.BuiltinDocumentProperties.WordCount);
        writer.Write(document.BuiltinDocumentProperties.CharCount);

        writer.Write((short)1);

        writer.Write(document.BuiltinDocumentProperties.ParagraphCount);

        bits = 0;

        bits |= (int)document.EndnoteOptions.RestartRule;
        bits |= document.EndnoteOptions.StartNumber << 2;

        writer.Write((ushort)bits);
        bits = 0;
        bits |= (int)document.EndnoteOptions.Position;

        bits |= settings.iyd ? 0x0400 : 0;
        bits |= settings.iyh ? 0x0800 : 0;

        // Inverted: 0x1000 is written when ᝎ is false.
        bits |= settings.ᝎ ? 0 : 0x1000;

        writer.Write((ushort)bits);
        // Fixed values go into fields that Read skips.
        writer.Write(1);
        writer.Write(0);
        writer.Write(0);
        writer.Write((short)1);
        writer.Write(1);
        writer.Write(1);
        writer.Write((int)document.LegacyHash);

        bits = 0;

        bits |= (int)document.ViewSetup.DocumentViewType;
        // Zoom goes into bits 3–11 and zoom type into bits 12–13. ZoomPercent 100 with view type 1
        // and zoom type 0 gives 0x0321.
        bits |= document.ViewSetup.ZoomPercent << 3;
        bits |= (int)document.ViewSetup.ZoomType << 12;

        bits |= settings.ᜣ ? 0x8000 : 0;

        writer.Write((ushort)bits);

        bits = GetCompatibilityFlags(compatibility);

        writer.Write((uint)bits);

        writer.Write((ushort)settings.ᜬ);

        bits = 0;

        bits |= settings.ᝏ ? 0x0001 : 0;
        bits |= (int)settings.ᝐ << 1;

        bits |= settings.iyw ? 0x0008 : 0;

        bits |= settings.ᝑ ? 0x0020 : 0;

        // The three-bit custom level from sprᢇ.ᜀ is placed in bits 7–9.
        int customLevel = sprᢇ.ᜀ(settings.iyx);

        bits |= customLevel << 7;

        writer.Write((ushort)bits);

        // The punctuation strings are copied into fixed-size, zero-initialised arrays. Longer
        // strings are cut to the array size, shorter ones leave trailing zero chars, and a null
        // string writes length 0 with an all-zero array.
        char[] following = new char[FollowingPunctuationLength];
        int followingLength = 0;

        if (settings.iyz != null) {
            followingLength = System.Math.Min(FollowingPunctuationLength, settings.iyz.Length);
            settings.iyz.CopyTo(0, following, 0, followingLength);
        }

        char[] leading = new char[LeadingPunctuationLength];
        int leadingLength = 0;

        if (settings.iyy != null) {
            leadingLength = System.Math.Min(LeadingPunctuationLength, settings.iyy.Length);
            settings.iyy.CopyTo(0, leading, 0, leadingLength);
        }

        // Both lengths are written before both arrays, in the order Read expects.
        writer.Write((short)followingLength);
        writer.Write((short)leadingLength);

        // The arrays are written in full regardless of the string lengths.
        writer.Write(following);
        writer.Write(leading);

        writer.Write((short)settings.ᝌ);
        writer.Write((short)settings.ᝍ);
        writer.Write((short)settings.ᝇ);
        writer.Write((short)settings.ᝈ);

        bits = 0;

        // ᝊ and ᝉ are ORed in without masking, so they must stay within 0–127 to keep the other
        // bits intact.
        bits |= settings.ᝊ;
        bits |= settings.izt ? 0x0080 : 0;
        bits |= settings.ᝉ << 8;
        bits |= settings.ᝋ ? 0x8000 : 0;

        writer.Write((ushort)bits);

        bits = 0;

        bits |= settings.izn << 1;
        // Proof state packs as None to no bits, Dirty to 0x20 and Clean to 0x20 plus 0x40, which
        // are the three cases Read decodes.
        bits |= (settings.ᜥ != WelriTec.ProofState.None) ? 0x0020 : 0;
        bits |= (settings.ᜥ == WelriTec.ProofState.Clean) ? 0x0040 : 0;

        bits |= settings.iyg ? 0x0080 : 0;
        bits |= settings.izu ? 0x0100 : 0;
        bits |= settings.izr ? 0x0200 : 0;

        // 0x0400 is always set; Read does not decode it.
        bits |= 0x0400;
        bits |= settings.ᜠ ? 0x0800 : 0;
        // ᜡ and ᜢ are inverted: their bits are set when the value is false.
        bits |= !settings.ᜡ ? 0x1000 : 0;
        bits |= !settings.ᜢ ? 0x2000 : 0;

        writer.Write((ushort)bits);

        bits = 0;

        // The word Read decodes into izv and izw is always written as 0. It is followed by fixed
        // numbers in the twelve bytes Read skips.
        writer.Write((ushort)bits);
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

        // The third zero word is the first field of the section Read gates on Dop2000Size.
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write((ushort)0);

        writer.Write((ushort)settings.izy);

        bits = 0;

        bits |= settings.iyp ? 0x0002 : 0;

        // ize, izg and izh are inverted. izj sits in bits 12–15 and izi in bits 18–27.
        bits |= !settings.ize ? 0x0200 : 0;
        bits |= settings.izc ? 0x0400 : 0;
        bits |= settings.izd ? 0x0800 : 0;

        bits |= (int)settings.izj << 12;

        bits |= !settings.izg ? 0x10000 : 0;
        bits |= !settings.izh ? 0x20000 : 0;

        bits |= settings.izi << 18;

        // Always marks the screen options as present, so Read applies them.
        bits |= 0x10000000;

        writer.Write(bits);

        bits = GetCompatibilityFlags(compatibility);

        writer.Write((uint)bits);

        // The second compatibility word is built bit by bit from the options; Read applies its
        // bits in bands by size.
        bits = 0;

        bits |= compatibility.ᝁ() ? 0x00000001 : 0;
        bits |= compatibility.jbb() ? 0x00000002 : 0;
        bits |= compatibility.ᝐ() ? 0x00000004 : 0;
        bits |= compatibility.ᝂ() ? 0x00000008 : 0;
        bits |= compatibility.ᝉ() ? 0x00000010 : 0;
        bits |= compatibility.ᜍ() ? 0x00000020 : 0;
        bits |= compatibility.ᝏ() ? 0x00000040 : 0;
        bits |= compatibility.jba() ? 0x00000080 : 0;
        bits |= compatibility.ᜐ() ? 0x00000100 : 0;
        bits |= compatibility.ᜋ() ? 0x00000200 : 0;
        bits |= compatibility.ᝅ() ? 0x00000400 : 0;
        bits |= compatibility.jan() ? 0x00000800 : 0;
        bits |= compatibility.ᝆ() ? 0x00001000 : 0;
        bits |= compatibility.jav() ? 0x00002000 : 0;
        bits |= compatibility.jbc() ? 0x00004000 : 0;
        bits |= compatibility.jbe() ? 0x00008000 : 0;
        bits |= compatibility.ᜅ() ? 0x00010000 : 0;
        bits |= compatibility.ᜯ() ? 0x00020000 : 0;
        bits |= compatibility.ᝃ() ? 0x00040000 : 0;
        bits |= compatibility.jbd() ? 0x00080000 : 0;
        bits |= compatibility.ᜱ() ? 0x00100000 : 0;
        bits |= compatibility.jau() ? 0x00200000 : 0;
        bits |= compatibility.jaz() ? 0x00400000 : 0;
        bits |= compatibility.ᜠ() ? 0x00800000 : 0;
        bits |= compatibility.ᜤ() ? 0x01000000 : 0;
        bits |= compatibility.ᝎ() ? 0x02000000 : 0;
        bits |= compatibility.ᜈ() ? 0x04000000 : 0;
        bits |= compatibility.jas() ? 0x08000000 : 0;
        bits |= compatibility.jax() ? 0x10000000 : 0;
        bits |= compatibility.ᝄ() ? 0x20000000 : 0;
        bits |= compatibility.ᜏ() ? 0x40000000 : 0;
        bits |= compatibility.ᝀ() ? unchecked((int)0x80000000) : 0;

        writer.Write((uint)bits);

        // Only bit 0x1 is used in this word.
        bits = 0;

        bits |= compatibility.ᜄ() ? 0x00000001 : 0;

        writer.Write((uint)bits);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);

        bits = 0;

        bits |= document.ViewSetup.DoNotDisplayPageBoundaries ? 0x00020000 : 0;
        bits |= settings.iya ? 0x00800000 : 0;
        // Always sets 0x08000000 so that Read applies the extended flags. ᝦ is inverted.
        bits |= 0x08000000;

        bits |= settings.ᝠ ? 0x10000000 : 0;
        bits |= settings.ᝡ ? 0x20000000 : 0;
        bits |= !settings.ᝦ ? 0x40000000 : 0;
        bits |= settings.ᝩ ? unchecked((int)0x80000000) : 0;

        writer.Write((uint)bits);
        writer.Write(0u);

        bits = 0;

        bits |= settings.iyf ? 0x0001 : 0;
        // ᝪ is inverted: 0x8 is set when the value is false.
        bits |= !settings.ᝪ ? 0x0008 : 0;
        bits |= settings.ᝫ ? 0x0010 : 0;
        bits |= settings.ᝅ ? 0x0040 : 0;
        bits |= settings.ᝄ ? 0x0080 : 0;
        bits |= settings.ᜪ ? 0x0800 : 0;
        bits |= settings.ᜯ ? 0x1000 : 0;
        bits |= settings.ᜰ ? 0x2000 : 0;
        bits |= settings.ᜱ ? 0x4000 : 0;
        bits |= settings.iyi ? 0x8000 : 0;

        writer.Write((ushort)bits);
        writer.Write((ushort)settings.izz);
        writer.Write((ushort)0);
        writer.Write((ushort)settings.ក);
        writer.Write((ushort)settings.ᝆ);
        writer.Write((uint)settings.izk);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write((uint)settings.ᝬ);

        bits = 0;

        // Bit 0x1 of this word comes from the protection type, not from a setting.
        bits |= document.ProtectionType == WelriTec.ProtectionType.AllowOnlyReading ? 0x0001 : 0;
        bits |= settings.ixy ? 0x0002 : 0;
        bits |= settings.ixz ? 0x0004 : 0;
        bits |= settings.ᝢ ? 0x0008 : 0;
        bits |= settings.ᝧ ? 0x0010 : 0;
        bits |= settings.ᝤ ? 0x0080 : 0;
        bits |= settings.ᝥ ? 0x0100 : 0;
        bits |= settings.ᜩ ? 0x0800 : 0;
        bits |= settings.ᜨ ? 0x1000 : 0;

        writer.Write((uint)bits);

        bits = 0;

        bits |= settings.iyq ? 0x0001 : 0;
        bits |= settings.iyj ? 0x0002 : 0;
        bits |= settings.iyr ? 0x0004 : 0;
        bits |= settings.iys ? 0x0008 : 0;

        // The protection type is encoded in bits 4–6. NoProtection gives 0x70 when iys is set and
        // 0x30 otherwise; AllowOnlyRevisions gives 0, AllowOnlyComments 0x10, AllowOnlyFormFields
        // 0x20 and AllowOnlyReading 0x30. Any other value throws InvalidOperationException, and
        // the stream keeps the bytes already written before the throw.
        switch (document.ProtectionType)
        {
            case WelriTec.ProtectionType.NoProtection:
                bits |= settings.iys ? 0x0070 : 0x0030;
                break;
            case WelriTec.ProtectionType.AllowOnlyRevisions:
                break;
            case WelriTec.ProtectionType.AllowOnlyComments:
                bits |= 0x0010;
                break;
            case WelriTec.ProtectionType.AllowOnlyFormFields:
                bits |= 0x0020;
                break;
            case WelriTec.ProtectionType.AllowOnlyReading:
                bits |= 0x0030;
                break;
            default:
                throw new System.InvalidOperationException("");
        }

        bits |= document.ViewSetup.DisplayBackgroundShape ? 0x0080 : 0;

        writer.Write((ushort)bits);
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
        // The math section comes last, matching where Read decodes it.
        WriteMathProperties(writer, document);
        // The length counts only the bytes this call wrote, measured from its starting position.
        int length = (int)writer.BaseStream.Position - start;
        return length;
    }

    /// <summary>
    /// Packs the math options into the bit positions ReadMathProperties decodes, then writes the
    /// font value, three values and four zero ints between them. Enum values are shifted without
    /// masking, so each must fit its field: two bits for the first two, three for justification and
    /// one for each limit location.
    /// </summary>
    private static void WriteMathProperties(System.IO.BinaryWriter writer, WelriTec.Document document) {
        wh settings = document.Settings;
        int bits = 0;

        bits |= (int)settings.izl.ᜈ();

        int binarySubtraction = (int)settings.izl.ᜃ();

        bits |= binarySubtraction << 2;

        int justification = (int)settings.izl.ᜆ();

        bits |= justification << 4;

        bits |= settings.izl.ᜇ() ? 0x0100 : 0;

        int integralLimit = (int)settings.izl.ᜑ();

        bits |= integralLimit << 9;

        int naryLimit = (int)settings.izl.ᜎ();

        bits |= naryLimit << 10;

        bits |= settings.izl.ᜐ() ? 0x0800 : 0;

        bits |= settings.izl.ᜂ() ? 0x1000 : 0;

        writer.Write((uint)bits);

        writer.Write((ushort)document.FontInfoList.ᜁ(settings.izl.ᜀ()));

        writer.Write((uint)settings.izl.ᜏ());
        writer.Write((uint)settings.izl.ᜅ());
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write((uint)settings.izl.ᜉ());
    }

    /// <summary>
    /// Builds a 32-bit compatibility word with one bit per getter. Bits 0x1000, 0x2000, 0x4000,
    /// 0x8000 and 0x100000 are set when their getter is false. Write calls it three times on the
    /// same object.
    /// </summary>
    private static int GetCompatibilityFlags(wi options) {
        int flags = 0;

        flags |= options.jae() ? 0x00000001 : 0;
        flags |= options.jaf() ? 0x00000002 : 0;
        flags |= options.jag() ? 0x00000004 : 0;
        flags |= options.jai() ? 0x00000008 : 0;
        flags |= options.ᝑ() ? 0x00000010 : 0;
        flags |= options.ᜢ() ? 0x00000020 : 0;
        flags |= options.jal() ? 0x00000040 : 0;
        flags |= options.ᜥ() ? 0x00000080 : 0;
        flags |= options.ᜉ() ? 0x00000100 : 0;
        flags |= options.ᜮ() ? 0x00000200 : 0;
        flags |= options.jao() ? 0x00000400 : 0;
        flags |= options.jak() ? 0x00000800 : 0;
        flags |= !options.ᝍ() ? 0x00001000 : 0;
        flags |= !options.jap() ? 0x00002000 : 0;
        flags |= !options.jaq() ? 0x00004000 : 0;
        flags |= !options.jar() ? 0x00008000 : 0;
        flags |= options.ᜇ() ? 0x00010000 : 0;
        flags |= options.ᜑ() ? 0x00020000 : 0;
        flags |= options.jat() ? 0x00040000 : 0;
        flags |= options.ᜬ() ? 0x00080000 : 0;
        flags |= !options.ᜆ() ? 0x00100000 : 0;
        flags |= options.jah() ? 0x00200000 : 0;
        flags |= options.ᜨ() ? 0x00400000 : 0;
        flags |= options.ᜣ() ? 0x00800000 : 0;
        flags |= options.ᜊ() ? 0x01000000 : 0;
        flags |= options.jaj() ? 0x02000000 : 0;
        flags |= options.jaw() ? 0x04000000 : 0;
        flags |= options.ᝊ() ? 0x08000000 : 0;
        flags |= options.ᜰ() ? 0x10000000 : 0;
        flags |= options.jam() ? 0x20000000 : 0;
        flags |= options.ᝇ() ? 0x40000000 : 0;
        // The unchecked cast is needed because 0x80000000 does not fit in a positive int; the
        // result sets the sign bit.
        flags |= options.ᝋ() ? unchecked((int)0x80000000) : 0;

        return flags;
    }

    /// <summary>
    /// Chooses one of five calls on the object from settings.ᜃ() by size band and passes its result
    /// to settings.ᜀ. The bands are below Dop2000Size, below Dop2002Size, below Dop2003Size, below
    /// Dop2007Size and everything else. For example, size 600 is not below 544 or 594 but is below
    /// 616, so the ᜪ result is used.
    /// </summary>
    private static void ApplyVersionDefaults(wh settings, int size) {
        if (size < Dop2000Size) {
            settings.ᜀ(settings.ᜃ().jbg());
        } else if (size < Dop2002Size) {
            settings.ᜀ(settings.ᜃ().ᜫ());
        } else if (size < Dop2003Size) {
            settings.ᜀ(settings.ᜃ().ᜪ());
        } else if (size < Dop2007Size) {
            settings.ᜀ(settings.ᜃ().ᜎ());
        } else {
            settings.ᜀ(settings.ᜃ().ᝌ());
        }

        // Whatever the band, ᜟ(true) is then applied to the object from settings.ᜃ().
        settings.ᜃ().ᜟ(true);
    }

    /// <summary>
    /// The private constructor prevents instances; every member is static.
    /// </summary>
    private DopSerializer() {
    }
}
