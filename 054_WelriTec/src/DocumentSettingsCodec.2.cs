/*
 * Reads and writes one binary block of document settings, packed as words and 32-bit integers with
 * many single-bit flags, between a stream and a Document's options, footnote, endnote and view
 * objects. ReadSettings seeks to the offset in the record, reads a fixed header, and then reads
 * further sections only when the record's version reaches each threshold below, in order from 500
 * to 674. It skips fields it does not keep by reading and discarding them, so later fields stay in
 * place. WriteSettings writes every section with no version check and returns the byte count. The
 * same 32 layout bits are packed by GetLayoutFlags and unpacked by ReadLayoutFlags.
 */
using WelriTec;
using System;
using System.IO;
internal class DocumentSettingsCodec
{
    /// <summary>
    /// Version thresholds. ReadSettings reads a section only when the record version is at least
    /// its threshold, and ApplyVersionLayout uses the same values to choose a layout.
    /// </summary>
    private const int MinVersionWithNames = 500;

    private const int MinVersionWithCompatFlags = 544;

    private const int MinVersionWithViewFlags = 594;

    private const int MinVersionWithProtection = 616;

    private const int MinVersionWithFontSettings = 674;

    /// <summary>
    /// Fixed slot sizes for title and author. The stored length only trims the decoded text; the
    /// slot size decides how many characters are requested and written.
    /// </summary>
    private const int TitleLength = 101;

    private const int AuthorLength = 51;

    /// <summary>
    /// Reads in stream order, so each read must stay in step with the matching write in
    /// WriteSettings. Unknown or unused fields are read and discarded rather than skipped by
    /// seeking.
    /// </summary>
    internal static void ReadSettings(BinaryReader reader, IntPairRecord2 record, Document document)
    {
        DocumentOptions settings = document.Settings;
        // The record gives the absolute position of the block and the version that decides which
        // optional sections follow the header.
        int offset = record.affe;
        int version = record.afff;
        reader.BaseStream.Seek((long)offset, SeekOrigin.Begin);
        int flags = reader.ReadUInt16();
        settings.ShowPageBreaks = ((flags & 1) != 0);
        settings.UseCompression = ((flags & 2) != 0);
        // Bits 5-6 (mask 96) give a position from 0 to 3; for example flags 0x0040 yields 2.
        document.FootnoteOptions.azt((FootnotePosition)((flags & 96) >> 5));
        flags = reader.ReadUInt16();
        document.FootnoteOptions.azt((FootnoteRestartRule)(flags & 3));
        // Bits 0-1 hold the restart rule and bits 2-15 the start number (0 to 16383); for example
        // 0x0005 gives rule 1 and start number 1.
        document.FootnoteOptions.azs((flags & 65532) >> 2);
        flags = reader.ReadUInt16();
        // Inverted sense: a cleared bit 11 means borders are used.
        settings.UseBorders = ((flags & 2048) == 0);
        settings.IsCompact = ((flags & 4096) != 0);
        settings.AllowSpellCheck = ((flags & 16384) != 0);
        settings.CompatibilityMode = ((flags & 32768) != 0);
        flags = reader.ReadUInt16();
        settings.ShowBorders = ((flags & 4) != 0);
        settings.UseCustomTabs = ((flags & 8) != 0);
        settings.FormsLocked = ((flags & 16) != 0);
        settings.ReadOnlyRecommended = ((flags & 32) != 0);
        settings.RevisionsLocked = ((flags & 512) != 0);
        settings.AutoHyphenate = ((flags & 1024) != 0);
        settings.SetAllOptions((flags & 2048) != 0);
        settings.IsPrinted = ((flags & 4096) != 0);
        settings.FormFieldsLocked = ((flags & 16384) != 0);
        settings.ShowObjects = ((flags & 32768) != 0);
        // This word is read only to advance the stream; the writer stores the low 16 bits of the
        // layout flags here.
        flags = reader.ReadUInt16();
        settings.DefaultPageHeightPoints = reader.ReadUInt16();
        reader.ReadUInt16();
        settings.DefaultHalfWidth = reader.ReadUInt16();
        settings.ZoomPercent = reader.ReadUInt16();
        // Skipped region; on write it holds the built-in document properties (dates, revision
        // number, editing time and counts), none of which are restored here.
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
        document.EndnoteOptions.RestartRule = (FootnoteRestartRule)(flags & 3);
        // Same split as the footnote word: rule in bits 0-1, start number in bits 2-15.
        document.EndnoteOptions.StartNumber = (flags & 65532) >> 2;
        flags = reader.ReadUInt16();
        document.EndnoteOptions.azt((FootnotePosition)(flags & 3));
        settings.ShowSpaces = ((flags & 1024) != 0);
        settings.ShowTextBoundaries = ((flags & 2048) != 0);
        // Inverted sense: IsEmbedded is true when bit 12 is clear.
        settings.IsEmbedded = ((flags & 4096) == 0);
        // Skipped; the writer puts the fixed values 1, 0, 0, 1, 1, 1 here.
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt32();
        // The signed value is reinterpreted as unsigned, so the bit pattern is kept as it is,
        // including the sign bit.
        document.LegacyHash = (uint)reader.ReadInt32();
        flags = reader.ReadUInt16();
        document.ViewSetup.DocumentViewType = (DocumentViewType)(flags & 7);
        // Zoom sits in bits 3-11 (mask 4088, range 0-511). For flags 0x0321 the view type is 1,
        // the zoom is 800 >> 3 = 100 and the zoom type is 0. A zoom of 0 leaves the current zoom
        // unchanged.
        int zoom = (flags & 4088) >> 3;
        if (zoom > 0)
        {
            document.ViewSetup.ZoomPercent = zoom;
        }
        document.ViewSetup.ZoomType = (ZoomType)((flags & 12288) >> 12);
        settings.UseGridSnap = ((flags & 32768) != 0);
        // The layout object is replaced here according to the version, so GetLayout must be called
        // afterwards; taking it earlier would send the flags below to the replaced object.
        ApplyVersionLayout(settings, version);
        LayoutSettings layout = settings.GetLayout();

        if (version >= MinVersionWithNames)
        {
            // The full 32-bit layout word, which the writer produces with GetLayoutFlags.
            flags = reader.ReadInt32();
            ReadLayoutFlags(flags, layout);
            settings.Background = (BackgroundFill)reader.ReadUInt16();
            flags = reader.ReadUInt16();
            settings.UseAutoFormat = ((flags & 1) != 0);
            // Bits 1-2 give the spacing value. Either bit 3 or bit 4 (mask 24) turns AutoFit on,
            // while the writer sets only bit 3.
            settings.Spacing = (CharacterSpacing)((flags & 6) >> 1);
            settings.AutoFit = ((flags & 24) != 0);
            settings.IsDraft = ((flags & 32) != 0);
            // Both lengths come before the two character slots and are applied only after the
            // slots are read.
            int titleLength = reader.ReadInt16();
            int authorLength = reader.ReadInt16();
            // Bits 7-9 carry a locale index from 0 to 7, which StringCodec2.urk turns into the
            // setting.
            int locale = (flags & 896) >> 7;
            settings.Locale = StringCodec2.urk(locale);
            char[] title = StringCodec2.urk(reader, true, TitleLength);
            char[] author = StringCodec2.urk(reader, true, AuthorLength);
            // Math.Min clamps the stored length to the slot size, so a length above 101 or 51
            // still yields at most a full slot.
            settings.Title = new string(title, 0, Math.Min(titleLength, TitleLength));
            settings.Author = new string(author, 0, Math.Min(authorLength, AuthorLength));
            settings.DefaultMarginWidth = reader.ReadInt16();
            settings.DefaultMarginHeight = reader.ReadInt16();
            settings.DefaultHeaderHeight = reader.ReadInt16();
            settings.DefaultFooterHeight = reader.ReadInt16();
            flags = reader.ReadUInt16();
            // Bits 0-6 hold paragraph spacing (0-127), bit 7 hyperlinks, bits 8-14 (mask 0x7F00)
            // line spacing (0-127), and bit 15 snap to margins.
            settings.DefaultParagraphSpacing = flags & 127;
            settings.UseHyperlinks = ((flags & 128) != 0);
            settings.DefaultLineSpacing = (flags & 32512) >> 8;
            settings.UseSnapToMargins = ((flags & 32768) != 0);
            flags = reader.ReadUInt16();
            // Bits 1-4 (mask 30) give an outline level from 0 to 15.
            settings.DefaultOutlineLevel = (flags & 30) >> 1;
            // Bit 5 clear means style 0. When bit 5 is set, bit 6 chooses style 1 and its absence
            // chooses style 2. For example 0x60 gives 1 and 0x20 gives 2. The writer encodes it
            // the same way.
            if ((flags & 32) == 0)
            {
                settings.FooterStyle = (BlockLink)0;
            }
            else
            {
                settings.FooterStyle = (BlockLink)(((flags & 64) != 0) ? 1 : 2);
            }
            settings.ShowDrawings = ((flags & 128) != 0);
            settings.ShowNotes = ((flags & 256) != 0);
            settings.ShowCharts = ((flags & 512) != 0);
            settings.EnforceProtection = ((flags & 2048) != 0);
            // Both revision settings use inverted bits: a cleared bit means true.
            settings.TrackRevisions = ((flags & 4096) == 0);
            settings.ShowRevisions = ((flags & 8192) == 0);
            flags = reader.ReadUInt16();
            settings.IsPreview = ((flags & 1) != 0);
            settings.UseSnapToGrid = ((flags & 2) != 0);
            // The 12 skipped bytes match the writer's two words (16, 25) and two integers (100,
            // 25).
            reader.ReadBytes(12);
            reader.ReadInt32();
            reader.ReadInt32();
            document.VbaDocumentEvents = (VbaEventFlags)reader.ReadInt32();
            // This integer is read only to move the stream on; flags is overwritten before any
            // use.
            flags = reader.ReadInt32();
            reader.ReadBytes(30);
            reader.ReadUInt32();
            reader.ReadUInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadUInt32();
            // Number formats are stored as 16-bit values and cast to the enum.
            document.FootnoteOptions.azt((FootnoteNumberFormat)(int)reader.ReadInt16());
            document.EndnoteOptions.azt((FootnoteNumberFormat)(int)reader.ReadInt16());
            reader.ReadUInt16();
            reader.ReadUInt16();
        }

        if (version >= MinVersionWithCompatFlags)
        {
            // Skipped word; the writer puts a zero here before LeftIndent.
            reader.ReadUInt16();
            settings.LeftIndent = reader.ReadUInt16();
            flags = reader.ReadInt32();
            settings.UseTableGrid = ((flags & 2) != 0);
            // Bit 28 marks the remaining bits of this word as valid; when it is clear these
            // settings keep their current values. The writer always sets it.
            if ((flags & 268435456) != 0)
            {
                settings.ShowLineNumbers = ((flags & 512) == 0);
                settings.ShowGutter = ((flags & 1024) != 0);
                settings.UseNumbering = ((flags & 2048) != 0);
                // Bits 12-15 give the numbering style; bits 18-27 (mask 0x0FFC0000) give a value
                // from 0 to 1023.
                settings.DefaultNumberingStyle = (LineStyle2)((flags & 61440) >> 12);
                // AutoCorrect and kerning use inverted bits: a cleared bit means true.
                settings.UseAutoCorrect = ((flags & 65536) == 0);
                settings.UseKerning = ((flags & 131072) == 0);
                settings.DefaultDpiScale = (flags & 268173312) >> 18;
            }
            flags = reader.ReadInt32();
            // A second copy of the layout word, unpacked the same way, so it overrides what was
            // applied from the first copy.
            ReadLayoutFlags(flags, layout);
            flags = reader.ReadInt32();
            // Bits 0-9 are applied for any version from 544 up; higher bits are applied only when
            // the version reaches the matching threshold and are otherwise ignored.
            layout.zmi((flags & 1) != 0);
            layout.zkp((flags & 2) != 0);
            layout.zli((flags & 4) != 0);
            layout.zmm((flags & 8) != 0);
            layout.zmn((flags & 16) != 0);
            layout.zlx((flags & 32) != 0);
            layout.zmp((flags & 64) != 0);
            layout.zkr((flags & 128) != 0);
            layout.zmo((flags & 256) != 0);
            layout.zkj((flags & 512) != 0);
            if (version >= MinVersionWithViewFlags)
            {
                layout.zmk((flags & 1024) != 0);
                layout.zlo((flags & 2048) != 0);
                layout.zmu((flags & 4096) != 0);
                layout.zmw((flags & 8192) != 0);
                layout.zmy((flags & 16384) != 0);
                layout.zna((flags & 32768) != 0);
            }
            if (version >= MinVersionWithProtection)
            {
                layout.znb((flags & 65536) != 0);
                layout.zlr((flags & 131072) != 0);
            }
            if (version >= MinVersionWithFontSettings)
            {
                layout.zkk((flags & 262144) != 0);
                layout.zmq((flags & 524288) != 0);
                layout.zml((flags & 1048576) != 0);
                layout.zmz((flags & 2097152) != 0);
                layout.zng((flags & 4194304) != 0);
                layout.znh((flags & 8388608) != 0);
                layout.znc((flags & 16777216) != 0);
                layout.zkw((flags & 33554432) != 0);
                layout.zmg((flags & 67108864) != 0);
                layout.zne((flags & 134217728) != 0);
                layout.zlg((flags & 268435456) != 0);
                layout.zni((flags & 536870912) != 0);
                layout.znj((flags & 1073741824) != 0);
                layout.znk((flags & int.MinValue) != 0);
            }
            // Only bit 0 of this word is used, and only from version 674.
            flags = reader.ReadInt32();
            if (version >= MinVersionWithFontSettings)
            {
                layout.zmx((flags & 1) != 0);
            }
            // Five reserved integers; the writer puts zeros here.
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            flags = reader.ReadInt32();
            // Bit 17 sets the page-boundary display and bit 23 shows field codes.
            document.ViewSetup.DoNotDisplayPageBoundaries = ((flags & 131072) != 0);
            settings.ShowFieldCodes = ((flags & 8388608) != 0);
            // Bit 27 marks bits 28-31 as valid, the same gating used with bit 28 above; the writer
            // always sets it.
            if ((flags & 134217728) != 0)
            {
                settings.UseDefaultStyles = ((flags & 268435456) != 0);
                settings.UseTextWrap = ((flags & 536870912) != 0);
                settings.PrintHidden = ((flags & 1073741824) == 0);
                settings.IsLandscape = ((flags & int.MinValue) != 0);
            }
        }

        if (version >= MinVersionWithViewFlags)
        {
            // Skipped; matches the zero integer the writer puts before this flag word.
            reader.ReadInt32();
            flags = reader.ReadUInt16();
            settings.zfx = ((flags & 1) != 0);
            // Inverted: UseTwoPages is true when bit 3 is clear.
            settings.UseTwoPages = ((flags & 8) == 0);
            settings.UseBookFold = ((flags & 16) != 0);
            settings.ShowHeaderFooter = ((flags & 64) != 0);
            settings.ShowSectionBreaks = ((flags & 128) != 0);
            settings.ShowMarkup = ((flags & 2048) != 0);
            settings.ShowInkMarks = ((flags & 4096) != 0);
            settings.ShowMoveMarks = ((flags & 8192) != 0);
            settings.ShowFormatMarks = ((flags & 16384) != 0);
            settings.ShowInsertMarks = ((flags & 32768) != 0);
            settings.DefaultLineWidth = reader.ReadUInt16();
            reader.ReadUInt16();
            settings.DefaultTwipsWidth = reader.ReadUInt16();
            settings.PageCount = reader.ReadUInt16();
            settings.Gutter = reader.ReadInt32();
            // Seven reserved integers between Gutter and Columns.
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            settings.Columns = reader.ReadInt32();
        }

        if (version >= MinVersionWithProtection)
        {
            flags = reader.ReadInt32();
            // On write, bit 0 is derived from the document protection type being AllowOnlyReading,
            // not from ProtectionPending.
            settings.ProtectionPending = ((flags & 1) != 0);
            bool bookmarksEnabled = ((flags & 2) != 0);
            settings.ShowHiddenText = ((flags & 4) != 0);
            settings.zip = ((flags & 8) != 0);
            settings.PrintDrafts = ((flags & 16) != 0);
            bool showBookmarks = ((flags & 32) != 0);
            // Bookmarks are shown only when both bit 1 and bit 5 are set.
            settings.ShowBookmarks = bookmarksEnabled && showBookmarks;
            settings.ShowWatermark = ((flags & 128) != 0);
            settings.UseMirrorMargins = ((flags & 256) != 0);
            settings.ShowComments = ((flags & 2048) != 0);
            settings.AllowGrammarCheck = ((flags & 4096) != 0);
            flags = reader.ReadUInt16();
            settings.ShowRuler = ((flags & 1) != 0);
            settings.ShowDeleteMarks = ((flags & 2) != 0);
            settings.ShowStatusBar = ((flags & 4) != 0);
            settings.HasProtectionRestriction = ((flags & 8) != 0);
            // Bits 4-6 give a protection kind from 0 to 7, which WriteSettings derives from the
            // document protection type.
            settings.ProtectionKind = (flags & 112) >> 4;
            document.ViewSetup.DisplayBackgroundShape = ((flags & 128) != 0);
            // Reserved fields, in the same order as the writer's word, word, integer, word, word,
            // integer.
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadInt32();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadInt32();
        }

        if (version >= MinVersionWithFontSettings)
        {
            // Six reserved integers precede the font settings, matching six zero integers on
            // write.
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            ReadFontSettings(reader, document);
        }
    }

    /// <summary>
    /// Unpacks one flag word into ImageSettings, then a 16-bit font index and several integers.
    /// This is the last part of the block and is read only for version 674 and above.
    /// </summary>
    private static void ReadFontSettings(BinaryReader reader, Document document)
    {
        DocumentOptions settings = document.Settings;
        int flags = reader.ReadInt32();
        // Bits 0-1, 2-3 and 4-6 hold three small enum values; bits 8, 11 and 12 are booleans; bits
        // 9 and 10 are one-bit positions.
        settings.ImageSettings.dbo((FontFamily2)(flags & 3));
        settings.ImageSettings.dbo((FontPitch2)((flags & 12) >> 2));
        settings.ImageSettings.dbo((FontCharset)((flags & 112) >> 4));
        settings.ImageSettings.dby(!((flags & 256) >> 8 == 0));
        int position = (flags & 512) >> 9;
        settings.ImageSettings.dbo((FieldPosition)position);
        int secondPosition = (flags & 1024) >> 10;
        settings.ImageSettings.dby((FieldPosition)secondPosition);
        settings.ImageSettings.dbo(!((flags & 2048) >> 11 == 0));
        settings.ImageSettings.dbs(!((flags & 4096) >> 12 == 0));
        // The font index is used only when it is below the count from FontInfoList.aduh();
        // otherwise the setting is left unchanged.
        int fontIndex = reader.ReadInt16();
        if (fontIndex < document.FontInfoList.aduh())
        {
            settings.ImageSettings.dbo(document.FontInfoList.aduj(fontIndex).jbz());
        }
        settings.ImageSettings.dbl(reader.ReadInt32());
        settings.ImageSettings.dbx(reader.ReadInt32());
        // Four reserved integers, written as zeros by WriteFontSettings.
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        settings.ImageSettings.dbv(reader.ReadInt32());
    }

    /// <summary>
    /// Sends each of the 32 bits to its own layout setter. Bits 12-15 and bit 20 are inverted, so a
    /// cleared bit passes true, matching the negations in GetLayoutFlags.
    /// </summary>
    private static void ReadLayoutFlags(int flags, LayoutSettings layout)
    {
        layout.zkm((flags & 1) != 0);
        layout.zko((flags & 2) != 0);
        layout.zkq((flags & 4) != 0);
        layout.zks((flags & 8) != 0);
        layout.zku((flags & 16) != 0);
        layout.zkv((flags & 32) != 0);
        layout.zkx((flags & 64) != 0);
        layout.zkz((flags & 128) != 0);
        layout.zlb((flags & 256) != 0);
        layout.zld((flags & 512) != 0);
        layout.zlf((flags & 1024) != 0);
        layout.zlh((flags & 2048) != 0);
        layout.zlj((flags & 4096) == 0);
        layout.zlk((flags & 8192) == 0);
        layout.zky((flags & 16384) == 0);
        layout.zln((flags & 32768) == 0);
        layout.zkl((flags & 65536) != 0);
        layout.zlq((flags & 131072) != 0);
        layout.zls((flags & 262144) != 0);
        layout.zlt((flags & 524288) != 0);
        layout.zkt((flags & 1048576) == 0);
        layout.zlm((flags & 2097152) != 0);
        layout.zlw((flags & 4194304) != 0);
        layout.zlc((flags & 8388608) != 0);
        layout.zly((flags & 16777216) != 0);
        layout.zlv((flags & 33554432) != 0);
        layout.zmb((flags & 67108864) != 0);
        layout.zma((flags & 134217728) != 0);
        layout.zmd((flags & 268435456) != 0);
        layout.zme((flags & 536870912) != 0);
        layout.zmf((flags & 1073741824) != 0);
        layout.zll((flags & int.MinValue) != 0);
    }

    /// <summary>
    /// Writes the full block for the highest version with no version check and returns the number
    /// of bytes written, measured as the change in stream position from the start.
    /// </summary>
    internal static int WriteSettings(Document document, BinaryWriter writer)
    {
        DocumentOptions settings = document.Settings;
        int start = (int)writer.BaseStream.Position;
        int flags = 0;
        flags |= (settings.ShowPageBreaks ? 1 : 0);
        flags |= (settings.UseCompression ? 2 : 0);
        // Bit 2 comes from the color scheme; ReadSettings does not read it back.
        flags |= (((int)settings.ColorScheme.kgr() != 0) ? 4 : 0);
        flags |= (int)document.FootnoteOptions.Position << 5;
        writer.Write((ushort)flags);
        flags = 0;
        flags |= (int)document.FootnoteOptions.RestartRule;
        // StartNumber is shifted into bits 2-15, so only values up to 16383 survive the cast to
        // ushort.
        flags |= document.FootnoteOptions.StartNumber << 2;
        writer.Write((ushort)flags);
        flags = 0;
        // Constant bits 0 and 4-7 (241) are always set in this word.
        flags |= 241;
        flags |= ((!settings.UseBorders) ? 2048 : 0);
        flags |= (settings.IsCompact ? 4096 : 0);
        flags |= (settings.AllowSpellCheck ? 16384 : 0);
        flags |= (settings.CompatibilityMode ? 32768 : 0);
        writer.Write((ushort)flags);
        flags = 0;
        flags |= 128;
        flags |= (settings.ShowBorders ? 4 : 0);
        flags |= (settings.UseCustomTabs ? 8 : 0);
        flags |= (settings.FormsLocked ? 16 : 0);
        flags |= (settings.ReadOnlyRecommended ? 32 : 0);
        flags |= (settings.FormFieldsLocked ? 512 : 0);
        flags |= (settings.AutoHyphenate ? 1024 : 0);
        flags |= (settings.AllOptionsEnabled() ? 2048 : 0);
        flags |= (settings.IsPrinted ? 4096 : 0);
        flags |= (settings.RevisionsLocked ? 16384 : 0);
        flags |= (settings.ShowObjects ? 32768 : 0);
        writer.Write((ushort)flags);
        LayoutSettings layout = settings.GetLayout();
        flags = GetLayoutFlags(layout);
        // The header keeps only the low 16 bits of the layout word; the full 32 bits are written
        // twice further on.
        writer.Write((ushort)flags);
        writer.Write((ushort)settings.DefaultPageHeightPoints);
        writer.Write((ushort)0);
        writer.Write((ushort)settings.DefaultHalfWidth);
        writer.Write((ushort)settings.ZoomPercent);
        writer.Write((ushort)0);
        DateWriter.ibi(document.BuiltinDocumentProperties.CreateDate, writer);
        DateWriter.ibi(document.BuiltinDocumentProperties.LastSaveDate, writer);
        DateWriter.ibi(document.BuiltinDocumentProperties.LastPrinted, writer);
        // A non-empty revision number goes through short.Parse, which throws FormatException for
        // non-numeric text and OverflowException outside the short range. Null or empty writes 1.
        if (!string.IsNullOrEmpty(document.BuiltinDocumentProperties.RevisionNumber))
        {
            writer.Write(short.Parse(document.BuiltinDocumentProperties.RevisionNumber));
        }
        else
        {
            writer.Write((short)1);
        }
        // Editing time is stored as whole minutes, with the fraction dropped by the cast.
        writer.Write((int)document.BuiltinDocumentProperties.TotalEditingTime.TotalMinutes);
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
        flags |= (settings.ShowSpaces ? 1024 : 0);
        flags |= (settings.ShowTextBoundaries ? 2048 : 0);
        flags |= ((!settings.IsEmbedded) ? 4096 : 0);
        writer.Write((ushort)flags);
        // Fixed values that ReadSettings skips.
        writer.Write(1);
        writer.Write(0);
        writer.Write(0);
        writer.Write((short)1);
        writer.Write(1);
        writer.Write(1);
        writer.Write((int)document.LegacyHash);
        flags = 0;
        flags |= (int)document.ViewSetup.DocumentViewType;
        // Zoom must fit in 9 bits (0-511); larger values would run into the zoom-type bits 12-13.
        flags |= document.ViewSetup.ZoomPercent << 3;
        flags |= (int)document.ViewSetup.ZoomType << 12;
        flags |= (settings.UseGridSnap ? 32768 : 0);
        writer.Write((ushort)flags);
        flags = GetLayoutFlags(layout);
        writer.Write((uint)flags);
        writer.Write((ushort)(int)settings.Background);
        flags = 0;
        flags |= (settings.UseAutoFormat ? 1 : 0);
        flags |= (int)settings.Spacing << 1;
        flags |= (settings.AutoFit ? 8 : 0);
        flags |= (settings.IsDraft ? 32 : 0);
        int locale = StringCodec2.urk(settings.Locale);
        // The locale index from StringCodec2.urk goes into bits 7-9, where ReadSettings reads it.
        flags |= locale << 7;
        writer.Write((ushort)flags);
        // Zero-filled arrays of the slot size. Text longer than the slot is cut off, and shorter
        // text leaves trailing zero characters.
        char[] title = new char[TitleLength];
        int titleLength = 0;
        if (settings.Title != null)
        {
            titleLength = Math.Min(TitleLength, settings.Title.Length);
            settings.Title.CopyTo(0, title, 0, titleLength);
        }
        char[] author = new char[AuthorLength];
        int authorLength = 0;
        if (settings.Author != null)
        {
            authorLength = Math.Min(AuthorLength, settings.Author.Length);
            settings.Author.CopyTo(0, author, 0, authorLength);
        }
        // Lengths are written before the slots, the same order ReadSettings expects.
        writer.Write((short)titleLength);
        writer.Write((short)authorLength);
        writer.Write(title);
        writer.Write(author);
        writer.Write((short)settings.DefaultMarginWidth);
        writer.Write((short)settings.DefaultMarginHeight);
        writer.Write((short)settings.DefaultHeaderHeight);
        writer.Write((short)settings.DefaultFooterHeight);
        flags = 0;
        flags |= settings.DefaultParagraphSpacing;
        flags |= (settings.UseHyperlinks ? 128 : 0);
        flags |= settings.DefaultLineSpacing << 8;
        flags |= (settings.UseSnapToMargins ? 32768 : 0);
        writer.Write((ushort)flags);
        flags = 0;
        flags |= settings.DefaultOutlineLevel << 1;
        flags |= (((int)settings.FooterStyle != 0) ? 32 : 0);
        // FooterStyle 1 sets bits 5 and 6; any other non-zero style sets only bit 5.
        flags |= ((settings.FooterStyle == (BlockLink)1) ? 64 : 0);
        flags |= (settings.ShowDrawings ? 128 : 0);
        flags |= (settings.ShowNotes ? 256 : 0);
        flags |= (settings.ShowCharts ? 512 : 0);
        // Bit 10 is always set and is not read back.
        flags |= 1024;
        flags |= (settings.EnforceProtection ? 2048 : 0);
        flags |= (settings.TrackRevisions ? 0 : 4096);
        flags |= (settings.ShowRevisions ? 0 : 8192);
        writer.Write((ushort)flags);
        flags = 0;
        writer.Write((ushort)flags);
        // Fixed filler matching the 12 bytes ReadSettings skips.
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
        writer.Write((short)(int)document.FootnoteOptions.NumberFormat);
        writer.Write((short)(int)document.EndnoteOptions.NumberFormat);
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write((ushort)settings.LeftIndent);
        flags = 0;
        flags |= (settings.UseTableGrid ? 2 : 0);
        flags |= ((!settings.ShowLineNumbers) ? 512 : 0);
        flags |= (settings.ShowGutter ? 1024 : 0);
        flags |= (settings.UseNumbering ? 2048 : 0);
        flags |= (int)settings.DefaultNumberingStyle << 12;
        flags |= ((!settings.UseAutoCorrect) ? 65536 : 0);
        flags |= ((!settings.UseKerning) ? 131072 : 0);
        flags |= settings.DefaultDpiScale << 18;
        // Bit 28 tells ReadSettings to trust the preceding bits of this word.
        flags |= 268435456;
        writer.Write(flags);
        flags = GetLayoutFlags(layout);
        writer.Write((uint)flags);
        // Builds the third layout word from 32 layout getters; ReadSettings applies its bits in
        // stages by version.
        flags = 0;
        flags |= (layout.zmh() ? 1 : 0);
        flags |= (layout.zmj() ? 2 : 0);
        flags |= (layout.zmk() ? 4 : 0);
        flags |= (layout.zml() ? 8 : 0);
        flags |= (layout.zly() ? 16 : 0);
        flags |= (layout.zmn() ? 32 : 0);
        flags |= (layout.zmo() ? 64 : 0);
        flags |= (layout.zmq() ? 128 : 0);
        flags |= (layout.zmr() ? 256 : 0);
        flags |= (layout.zkv() ? 512 : 0);
        flags |= (layout.zms() ? 1024 : 0);
        flags |= (layout.zmt() ? 2048 : 0);
        flags |= (layout.zko() ? 4096 : 0);
        flags |= (layout.zmv() ? 8192 : 0);
        flags |= (layout.zmx() ? 16384 : 0);
        flags |= (layout.zmz() ? 32768 : 0);
        flags |= (layout.zna() ? 65536 : 0);
        flags |= (layout.znc() ? 131072 : 0);
        flags |= (layout.znd() ? 262144 : 0);
        flags |= (layout.zne() ? 524288 : 0);
        flags |= (layout.zmm() ? 1048576 : 0);
        flags |= (layout.zlf() ? 2097152 : 0);
        flags |= (layout.znf() ? 4194304 : 0);
        flags |= (layout.zmb() ? 8388608 : 0);
        flags |= (layout.zng() ? 16777216 : 0);
        flags |= (layout.zlw() ? 33554432 : 0);
        flags |= (layout.zme() ? 67108864 : 0);
        flags |= (layout.zmp() ? 134217728 : 0);
        flags |= (layout.zln() ? 268435456 : 0);
        flags |= (layout.zlj() ? 536870912 : 0);
        flags |= (layout.zku() ? 1073741824 : 0);
        flags |= (layout.zmd() ? int.MinValue : 0);
        writer.Write((uint)flags);
        flags = 0;
        flags |= (layout.znj() ? 1 : 0);
        writer.Write((uint)flags);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        flags = 0;
        flags |= (document.ViewSetup.DoNotDisplayPageBoundaries ? 131072 : 0);
        flags |= (settings.ShowFieldCodes ? 8388608 : 0);
        // Bit 27 tells ReadSettings to apply bits 28-31.
        flags |= 134217728;
        flags |= (settings.UseDefaultStyles ? 268435456 : 0);
        flags |= (settings.UseTextWrap ? 536870912 : 0);
        flags |= ((!settings.PrintHidden) ? 1073741824 : 0);
        flags |= (settings.IsLandscape ? int.MinValue : 0);
        writer.Write((uint)flags);
        writer.Write(0u);
        flags = 0;
        flags |= (settings.zfx ? 1 : 0);
        flags |= ((!settings.UseTwoPages) ? 8 : 0);
        flags |= (settings.UseBookFold ? 16 : 0);
        flags |= (settings.ShowHeaderFooter ? 64 : 0);
        flags |= (settings.ShowSectionBreaks ? 128 : 0);
        flags |= (settings.ShowMarkup ? 2048 : 0);
        flags |= (settings.ShowInkMarks ? 4096 : 0);
        flags |= (settings.ShowMoveMarks ? 8192 : 0);
        flags |= (settings.ShowFormatMarks ? 16384 : 0);
        flags |= (settings.ShowInsertMarks ? 32768 : 0);
        writer.Write((ushort)flags);
        writer.Write((ushort)settings.DefaultLineWidth);
        writer.Write((ushort)0);
        writer.Write((ushort)settings.DefaultTwipsWidth);
        writer.Write((ushort)settings.PageCount);
        writer.Write((uint)settings.Gutter);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write((uint)settings.Columns);
        flags = 0;
        // Bit 0 records whether the document allows only reading.
        flags |= ((document.ProtectionType == ProtectionType.AllowOnlyReading) ? 1 : 0);
        flags |= (settings.ShowBookmarks ? 2 : 0);
        flags |= (settings.ShowHiddenText ? 4 : 0);
        flags |= (settings.zip ? 8 : 0);
        flags |= (settings.PrintDrafts ? 16 : 0);
        flags |= (settings.ShowWatermark ? 128 : 0);
        flags |= (settings.UseMirrorMargins ? 256 : 0);
        flags |= (settings.ShowComments ? 2048 : 0);
        flags |= (settings.AllowGrammarCheck ? 4096 : 0);
        writer.Write((uint)flags);
        flags = 0;
        flags |= (settings.ShowRuler ? 1 : 0);
        flags |= (settings.ShowDeleteMarks ? 2 : 0);
        flags |= (settings.ShowStatusBar ? 4 : 0);
        flags |= (settings.HasProtectionRestriction ? 8 : 0);
        // Bits 4-6 encode the protection type: no protection gives 7 (112) when restricted and 3
        // (48) otherwise; revisions give 0, comments 1, form fields 2, reading only 3. Any other
        // value throws.
        ProtectionType protectionType = document.ProtectionType;
        switch (protectionType)
        {
            case ProtectionType.NoProtection:
                flags |= (settings.HasProtectionRestriction ? 112 : 48);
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
                throw new InvalidOperationException(BookmarkStart.b("\u9377\u2E3C\u5439\u103B\u2309\u57BD\u2861\uF980\u6E95\uFB41\ucfebꊴ剻듳", 9));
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
        // Font settings close the block, so the returned size includes them.
        WriteFontSettings(writer, document);
        return (int)writer.BaseStream.Position - start;
    }

    /// <summary>
    /// Packs ImageSettings into the bit layout ReadFontSettings unpacks: bits 0-1, 2-3 and 4-6 for
    /// enums, bit 8 for a flag, bits 9 and 10 for positions, and bits 11-12 for flags.
    /// </summary>
    private static void WriteFontSettings(BinaryWriter writer, Document document)
    {
        DocumentOptions settings = document.Settings;
        int flags = 0;
        flags |= (int)settings.ImageSettings.dbn();
        int pitch = (int)settings.ImageSettings.dbp();
        flags |= pitch << 2;
        int charset = (int)settings.ImageSettings.dbq();
        flags |= charset << 4;
        flags |= (settings.ImageSettings.dcb() ? 256 : 0);
        int position = (int)settings.ImageSettings.dbv();
        flags |= position << 9;
        int secondPosition = (int)settings.ImageSettings.dbs();
        flags |= secondPosition << 10;
        flags |= (settings.ImageSettings.dby() ? 2048 : 0);
        flags |= (settings.ImageSettings.dbr() ? 4096 : 0);
        writer.Write((uint)flags);
        // The index comes from FontInfoList.aduj and is written as 16 bits, matching the Int16
        // ReadFontSettings reads.
        writer.Write((ushort)document.FontInfoList.aduj(settings.ImageSettings.dbo()));
        writer.Write((uint)settings.ImageSettings.dbw());
        writer.Write((uint)settings.ImageSettings.dbx());
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write(0u);
        writer.Write((uint)settings.ImageSettings.dcc());
    }

    /// <summary>
    /// Packs 32 layout getters into one integer. Bits 12-15 and 20 are set when their getter is
    /// false, the inverse of ReadLayoutFlags. WriteSettings uses the result three times.
    /// </summary>
    private static int GetLayoutFlags(LayoutSettings layout)
    {
        int flags = 0;
        flags |= (layout.zkl() ? 1 : 0);
        flags |= (layout.zkn() ? 2 : 0);
        flags |= (layout.zkp() ? 4 : 0);
        flags |= (layout.zkr() ? 8 : 0);
        flags |= (layout.zkt() ? 16 : 0);
        flags |= (layout.zks() ? 32 : 0);
        flags |= (layout.zkw() ? 64 : 0);
        flags |= (layout.zky() ? 128 : 0);
        flags |= (layout.zla() ? 256 : 0);
        flags |= (layout.zlc() ? 512 : 0);
        flags |= (layout.zle() ? 1024 : 0);
        flags |= (layout.zlg() ? 2048 : 0);
        flags |= ((!layout.zli()) ? 4096 : 0);
        flags |= ((!layout.zlb()) ? 8192 : 0);
        flags |= ((!layout.zll()) ? 16384 : 0);
        flags |= ((!layout.zlm()) ? 32768 : 0);
        flags |= (layout.zlo() ? 65536 : 0);
        flags |= (layout.zlp() ? 131072 : 0);
        flags |= (layout.zlr() ? 262144 : 0);
        flags |= (layout.zls() ? 524288 : 0);
        flags |= ((!layout.zlu()) ? 1048576 : 0);
        flags |= (layout.zkm() ? 2097152 : 0);
        flags |= (layout.zlv() ? 4194304 : 0);
        flags |= (layout.zlh() ? 8388608 : 0);
        flags |= (layout.zlx() ? 16777216 : 0);
        flags |= (layout.zlz() ? 33554432 : 0);
        flags |= (layout.zma() ? 67108864 : 0);
        flags |= (layout.zmc() ? 134217728 : 0);
        flags |= (layout.zkz() ? 268435456 : 0);
        flags |= (layout.zlk() ? 536870912 : 0);
        flags |= (layout.zlt() ? 1073741824 : 0);
        flags |= (layout.zmg() ? int.MinValue : 0);
        return flags;
    }

    /// <summary>
    /// Chooses one layout by the highest threshold the version reaches. For example, version 600
    /// meets 594 but not 616, so znb() is used. The new layout is stored, and znm(true) is then
    /// called on it.
    /// </summary>
    private static void ApplyVersionLayout(DocumentOptions settings, int version)
    {
        if (version >= MinVersionWithFontSettings)
        {
            settings.SetLayout(settings.GetLayout().znp());
        }
        else if (version >= MinVersionWithProtection)
        {
            settings.SetLayout(settings.GetLayout().zno());
        }
        else if (version >= MinVersionWithViewFlags)
        {
            settings.SetLayout(settings.GetLayout().znb());
        }
        else if (version >= MinVersionWithCompatFlags)
        {
            settings.SetLayout(settings.GetLayout().zmi());
        }
        else
        {
            settings.SetLayout(settings.GetLayout().zkx());
        }
        settings.GetLayout().znm(true);
    }

    /// <summary>
    /// The class has only static members, and the private constructor keeps it from being created.
    /// </summary>
    private DocumentSettingsCodec()
    {
    }
}
