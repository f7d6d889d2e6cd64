/*
 * Converts a document's binary options block between its packed on-disk layout and the in-memory
 * settings, the footnote and endnote options, and the view setup. ReadDocumentSettings seeks to
 * the offset recorded in the DataSection. It decodes a fixed header, then applies version
 * defaults. It then reads each later section only when the stored length reaches that section's
 * size threshold. WriteDocumentSettings always emits every section in the same order and returns
 * the byte count. The compatibility bitmask and the math-properties block each have a matching
 * reader and builder pair, so the bit positions in each pair must change together.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Caculation;
using spr = WelriTec;

/// <summary>
/// Has only static members and a private constructor, so it is never instantiated and holds no
/// state between calls.
/// </summary>
internal class DocumentSettingsSerializer
{
    /// <summary>
    /// Stored lengths that mark each successively larger layout of the options block; the reader
    /// compares the stored length against these to decide which trailing sections exist.
    /// </summary>
    const int kDop97Size = 500;
    const int kDop2000Size = 544;
    const int kDop2002Size = 594;
    const int kDop2003Size = 616;
    const int kDop2007Size = 674;

    /// <summary>
    /// Fixed capacities of the two punctuation buffers; both directions always move exactly this
    /// many chars, so the section size does not depend on the string lengths.
    /// </summary>
    const int kMaxFollowingPunctuationChars = 101;
    const int kMaxLeadingPunctuationChars = 51;

    /// <summary>
    /// Parses the binary doc dop.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="segTable">The seg table.</param>
    /// <param name="document">The document.</param>
    /// <param name="converterOptions">The converter options.</param>
    internal static void ReadDocumentSettings(BinaryReader stream,
        DataSection segTable, spr.Document document, ConverterOptions converterOptions)
    {
        //  use document option to set its options
        SettingsData options = document.Settings;

        // Offset and byte length of the options block; the length, not the stream size, decides
        // which version sections are parsed below.
        int fc = segTable.DopOffset;
        int lcb = segTable.DopLength;

        //  move to document option
        stream.BaseStream.Seek(fc, SeekOrigin.Begin);

        //  document option common flags
        int flags = stream.ReadUInt16();
        // Each 16-bit word packs several options; each is tested with its own mask, and bits with
        // no mask here are ignored on read.
        options.FacingPages = (flags & 0x0001) != 0;
        options.ReservedFlag = (flags & 0x0002) != 0;
        // Footnote position occupies bits 5–6, so 0x0060 is masked and shifted down; for example
        // flags 0x0040 gives position 2.
        document.FootnoteOptions.Position = (FootnotePosition)((flags & 0x0060) >> 5);

        flags = stream.ReadUInt16();
        document.FootnoteOptions.RestartRule = (FootnoteRestartRule)(flags & 0x0003);
        // Restart rule is bits 0–1 and the start number the remaining 14 bits: for example 0x0009
        // gives rule 1 and start number 2, and the range is 0–16383.
        document.FootnoteOptions.StartNumber = (flags & 0xFFFC) >> 2;

        flags = stream.ReadUInt16();
        // This bit is stored inverted: a clear bit means caps are not hyphenated, and the writer
        // sets it only when DoNotHyphenateCaps is false.
        options.DoNotHyphenateCaps = (flags & 0x0800) == 0;
        options.AutoHyphenation = (flags & 0x1000) != 0;
        options.LinkStyles = (flags & 0x4000) != 0;
        options.TrackRevisions = (flags & 0x8000) != 0;

        flags = stream.ReadUInt16();
        options.PaginateHiddenText = (flags & 0x0004) != 0;
        options.PaginateResults = (flags & 0x0008) != 0;
        options.LockComments = (flags & 0x0010) != 0;
        options.MirrorMargins = (flags & 0x0020) != 0;
        options.ProtectionEnabled = (flags & 0x0200) != 0;
        document.SelectFormFieldsOnly = (flags & 0x0400) != 0;
        // ApplyVersionDefaults later calls SetRevisionView again, so the value set from bit 0x0800
        // here is replaced before the method returns.
        options.SetRevisionView((flags & 0x0800) != 0);
        options.PrintRevisions = (flags & 0x1000) != 0;
        options.LockRevisions = (flags & 0x4000) != 0;
        options.EmbedTrueTypeFonts = (flags & 0x8000) != 0;

        //  Word 6 compatibility options
        stream.ReadUInt16();

        // The ushort just skipped is where the writer puts the low 16 bits of the compatibility
        // bitmask; the full 32-bit form is read later.
        options.DefaultTabStop = stream.ReadUInt16();

        //  code page of the web options
        stream.ReadUInt16();

        // Hyphenation zone and consecutive-hyphen limit are plain unsigned 16-bit values with no
        // bit packing.
        options.HyphenationZone = stream.ReadUInt16();
        options.ConsecutiveHyphenLimit = stream.ReadUInt16();

        //  reserved
        stream.ReadUInt16();

        //  creation, revision and last print dates
        stream.ReadUInt32();
        stream.ReadUInt32();
        stream.ReadUInt32();

        //  revision number
        stream.ReadInt16();

        //  editing time, words, characters, pages and paragraphs
        stream.ReadInt32();
        stream.ReadInt32();
        stream.ReadInt32();
        stream.ReadInt16();
        stream.ReadInt32();

        // Endnote restart rule and start number share the footnote word's layout, with the rule in
        // bits 0–1 and the number in bits 2–15.
        flags = stream.ReadUInt16();
        document.EndnoteOptions.RestartRule = (FootnoteRestartRule)(flags & 0x0003);
        document.EndnoteOptions.StartNumber = (flags & 0xFFFC) >> 2;

        flags = stream.ReadUInt16();
        // Unlike the footnote position in bits 5–6, the endnote position sits in bits 0–1 of this
        // word.
        document.EndnoteOptions.Position = (FootnotePosition)(flags & 0x0003);
        options.PrintFormData = (flags & 0x0400) != 0;
        options.SaveFormData = (flags & 0x0800) != 0;
        // Stored inverted, like DoNotHyphenateCaps: a set 0x1000 bit means form data is shaded.
        options.DoNotShadeFormData = (flags & 0x1000) == 0;

        //  line count and the counts including sub-documents
        stream.ReadInt32();
        stream.ReadInt32();
        stream.ReadInt32();
        stream.ReadInt16();
        stream.ReadInt32();
        stream.ReadInt32();

        // Read as signed and cast to uint, which keeps the 32-bit pattern unchanged; the writer
        // casts back to int.
        document.LegacyHash = (uint)stream.ReadInt32();

        flags = stream.ReadUInt16();
        document.ViewSetup.DocumentViewType = (DocumentViewType)(flags & 0x7);
        // Zoom percent is the 9-bit field in bits 3–11 (0–511): for example flags 0x0320 gives
        // 0x320 >> 3 = 100. A stored zero leaves the existing ZoomPercent untouched.
        int value = (flags & 0x0FF8) >> 3;
        if (value > 0)
        {
            document.ViewSetup.ZoomPercent = value;
        }
        // Zoom type is bits 12–13; for example flags 0x1000 gives type 1.
        document.ViewSetup.ZoomType = (ZoomType)((flags & 0x3000) >> 12);
        options.GutterAtTop = (flags & 0x8000) != 0;

        // Runs after the fixed header and before any compatibility flags are read, so its layout
        // checks see the flags as they stood before this block's own compatibility bits are
        // applied.
        ApplyVersionDefaults(options, lcb);
        // This object is shared by every later flag setter in this method;
        // ReadCompatibilityOptions and the Set calls below all mutate it in place.
        DocumentOptionFlags optionFlags = options.GetOptionFlags();

        // Everything from here on exists only when the stored block is at least the smallest
        // extended size (500 bytes); shorter blocks stop after the header.
        if (lcb >= kDop97Size)
        {
            // Sets all 32 compatibility flags; when the block is 544 bytes or longer, they are set
            // a second time from the later copy.
            ReadCompatibilityOptions(stream.ReadInt32(), optionFlags);
            options.AutoFormatType = (AutoFormatDocumentType)stream.ReadUInt16();

            //  typography
            flags = stream.ReadUInt16();
            options.KerningPunctuation = (flags & 0x0001) != 0;
            // Character spacing control is the 2-bit field in bits 1–2, for example flags 0x0004
            // gives 2.
            options.CharacterSpacingControl = (CharacterSpacing)((flags & 0x0006) >> 1);
            // Either of bits 3–4 turns strict kinsoku on; the writer only ever sets 0x0008.
            options.StrictKinsoku = (flags & 0x0018) != 0;
            options.PrintTwoOnOne = (flags & 0x0020) != 0;
            // The two lengths precede the fixed-size char buffers, and each buffer is always read
            // in full so that the reader stays aligned.
            int followingLength = stream.ReadInt16();
            int leadingLength = stream.ReadInt16();
            // The language code is the 3-bit field in bits 7–9 (0–7), taken from the typography
            // word read above.
            options.CustomKinsokuLanguage = BitFieldHelper.ToKinsokuLanguage((flags & 0x0380) >> 7);
            char[] following = BitFieldHelper.ReadChars(stream, true, kMaxFollowingPunctuationChars);
            char[] leading = BitFieldHelper.ReadChars(stream, true, kMaxLeadingPunctuationChars);
            // The stored length is clamped to the buffer capacity: a length of 120 still yields at
            // most 101 chars.
            options.NoLineBreaksBefore = new string(following, 0, Math.Min(followingLength, kMaxFollowingPunctuationChars));
            options.NoLineBreaksAfter = new string(leading, 0, Math.Min(leadingLength, kMaxLeadingPunctuationChars));

            //  drawing grid
            options.GridOriginHorizontal = stream.ReadInt16();
            options.GridOriginVertical = stream.ReadInt16();
            options.GridHorizontalSpacing = stream.ReadInt16();
            options.GridVerticalSpacing = stream.ReadInt16();
            flags = stream.ReadUInt16();
            // Bits 0–6 give the vertical display interval (0–127), bit 7 turns the grid display
            // off, bits 8–14 give the horizontal interval, and bit 15 makes the grid follow the
            // margins.
            options.VerticalGridDisplayEvery = flags & 0x007F;
            options.GridDisplayOff = (flags & 0x0080) != 0;
            options.HorizontalGridDisplayEvery = (flags & 0x7F00) >> 8;
            options.GridFollowMargins = (flags & 0x8000) != 0;

            flags = stream.ReadUInt16();
            // Outline level is the 4-bit field in bits 1–4; for example flags 0x0006 gives 3.
            options.OutlineLevel = (flags & 0x001E) >> 1;
            // The grammar state has three values. With bit 0x0020 clear the state is None;
            // otherwise bit 0x0040 chooses Clean over Dirty. The writer produces the same pairs.
            if ((flags & 0x0020) == 0)
            {
                options.GrammarState = ProofState.None;
            }
            else
            {
                options.GrammarState = (flags & 0x0040) != 0 ? ProofState.Clean : ProofState.Dirty;
            }
            options.SaveSubsetFonts = (flags & 0x0080) != 0;
            options.UnusedFlag2 = (flags & 0x0100) != 0;
            options.HtmlDocument = (flags & 0x0200) != 0;
            options.SnapBorder = (flags & 0x0800) != 0;
            // Header and footer inclusion are stored inverted: a clear bit sets the corresponding
            // DoNotInclude option to true.
            options.DoNotIncludeHeader = (flags & 0x1000) == 0;
            options.DoNotIncludeFooter = (flags & 0x2000) == 0;

            flags = stream.ReadUInt16();
            options.ForcePageSizePagination = (flags & 0x0001) != 0;
            options.MinFontSizePagination = (flags & 0x0002) != 0;

            //  auto summary information
            stream.ReadBytes(12);

            //  white space character counts
            stream.ReadInt32();
            stream.ReadInt32();

            document.VbaDocumentEvents = (VbaDocumentEvents)stream.ReadInt32();

            //  virus flags
            stream.ReadInt32();

            // These bytes and ints are consumed without use only to keep the reader positioned on
            // the footnote and endnote number formats that follow.
            stream.ReadBytes(30);
            stream.ReadUInt32();
            stream.ReadUInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadUInt32();

            // Number formats are signed 16-bit values cast straight to the enum, without range
            // checking.
            document.FootnoteOptions.NumberFormat = (FootnoteNumberFormat)stream.ReadInt16();
            document.EndnoteOptions.NumberFormat = (FootnoteNumberFormat)stream.ReadInt16();

            stream.ReadUInt16();
            stream.ReadUInt16();
        }

        // This section is present only in blocks of at least 544 bytes.
        if (lcb >= kDop2000Size)
        {
            stream.ReadUInt16();
            options.ClickAndTypeStyle = stream.ReadUInt16();

            // Read as a 32-bit int so that bits above 15 are available; bit 0x0002 is independent
            // of the web-option marker below.
            flags = stream.ReadInt32();
            options.EnvelopeVisible = (flags & 0x0002) != 0;
            // Bit 0x10000000 marks the web options as present; without it, the web settings keep
            // their current values.
            if ((flags & 0x10000000) != 0)
            {
                //  web options
                options.DoNotRelyOnCss = (flags & 0x0200) == 0;
                options.RelyOnVml = (flags & 0x0400) != 0;
                options.AllowPng = (flags & 0x0800) != 0;
                options.TargetScreenSize = (ScreenSize)((flags & 0xF000) >> 12);
                options.DoNotOrganizeInFolder = (flags & 0x10000) == 0;
                options.DoNotUseLongFileNames = (flags & 0x20000) == 0;
                // Pixels per inch is the 10-bit field in bits 18–27 (0–1023); for example a value
                // of 96 is stored as 96 << 18 = 0x01800000.
                options.PixelsPerInch = (flags & 0x0FFC0000) >> 18;
            }

            // This second copy of the compatibility bitmask overwrites the values set from the
            // copy at the start of the 500-byte section.
            ReadCompatibilityOptions(stream.ReadInt32(), optionFlags);

            // One 32-bit word carries later layout flags; which bits are honoured depends on the
            // stored length. Bits up to 0x0200 need 544 bytes, 0x0400–0x8000 need 594,
            // 0x10000–0x20000 need 616, and the rest need 674.
            flags = stream.ReadInt32();
            optionFlags.SetShapeLayoutLikeWord8((flags & 0x00000001) != 0);
            optionFlags.SetFootnoteLayoutLikeWord8((flags & 0x00000002) != 0);
            optionFlags.SetDoNotUseHtmlParagraphAutoSpacing((flags & 0x00000004) != 0);
            optionFlags.SetDoNotAdjustLineHeightInTable((flags & 0x00000008) != 0);
            optionFlags.SetForgetLastTabAlignment((flags & 0x00000010) != 0);
            optionFlags.SetAutospaceForFullWidthAlpha((flags & 0x00000020) != 0);
            optionFlags.SetAlignTablesRowByRow((flags & 0x00000040) != 0);
            optionFlags.SetLayoutRawTableWidth((flags & 0x00000080) != 0);
            optionFlags.SetLayoutTableRowsApart((flags & 0x00000100) != 0);
            optionFlags.SetUseWord97LineBreakRules((flags & 0x00000200) != 0);
            // When the block is too short for these bits, the matching options keep their existing
            // values even if the bits are set.
            if (lcb >= kDop2002Size)
            {
                optionFlags.SetDoNotBreakWrappedTables((flags & 0x00000400) != 0);
                optionFlags.SetDoNotSnapToGridInCell((flags & 0x00000800) != 0);
                optionFlags.SetDoNotAllowFieldEndSelect((flags & 0x00001000) != 0);
                optionFlags.SetApplyBreakingRules((flags & 0x00002000) != 0);
                optionFlags.SetDoNotWrapTextWithPunctuation((flags & 0x00004000) != 0);
                optionFlags.SetDoNotUseEastAsianBreakRules((flags & 0x00008000) != 0);
            }
            if (lcb >= kDop2003Size)
            {
                optionFlags.SetUseWord2002TableStyleRules((flags & 0x00010000) != 0);
                optionFlags.SetGrowAutofit((flags & 0x00020000) != 0);
            }
            // Bit 0x80000000 is a uint literal, so the int is widened to long before masking; a
            // negative flags value still yields a nonzero test.
            if (lcb >= kDop2007Size)
            {
                optionFlags.SetUseNormalStyleForList((flags & 0x00040000) != 0);
                optionFlags.SetDoNotUseIndentAsNumberingTabStop((flags & 0x00080000) != 0);
                optionFlags.SetUseAlternateEastAsianLineBreakRules((flags & 0x00100000) != 0);
                optionFlags.SetAllowSpaceOfSameStyleInTable((flags & 0x00200000) != 0);
                optionFlags.SetDoNotSuppressIndentation((flags & 0x00400000) != 0);
                optionFlags.SetDoNotAutofitConstrainedTables((flags & 0x00800000) != 0);
                optionFlags.SetAutofitToFirstFixedWidthCell((flags & 0x01000000) != 0);
                optionFlags.SetUnderlineTabInNumberList((flags & 0x02000000) != 0);
                optionFlags.SetDisplayHangulFixedWidth((flags & 0x04000000) != 0);
                optionFlags.SetSplitPageBreakAndParagraphMark((flags & 0x08000000) != 0);
                optionFlags.SetDoNotVerticallyAlignCellWithShape((flags & 0x10000000) != 0);
                optionFlags.SetDoNotBreakConstrainedForcedTable((flags & 0x20000000) != 0);
                optionFlags.SetDoNotVerticallyAlignInTextBox((flags & 0x40000000) != 0);
                optionFlags.SetUseAnsiKerningPairs((flags & 0x80000000) != 0);
            }

            // The word is always consumed to stay aligned, but its bit 0 is applied only in
            // 674-byte blocks.
            flags = stream.ReadInt32();
            if (lcb >= kDop2007Size)
            {
                optionFlags.SetCachedColumnBalance((flags & 0x00000001) != 0);
            }

            //  reserved
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();

            // The page-boundary and personal-information bits apply unconditionally; the four XML
            // options depend on the marker bit below.
            flags = stream.ReadInt32();
            document.ViewSetup.DoNotDisplayPageBoundaries = (flags & 0x00020000) != 0;
            options.RemovePersonalInformation = (flags & 0x00800000) != 0;
            // Bit 0x08000000 marks the XML options as present; the writer always sets it.
            if ((flags & 0x08000000) != 0)
            {
                options.ValidateAgainstSchema = (flags & 0x10000000) != 0;
                options.SaveInvalidXml = (flags & 0x20000000) != 0;
                options.DoNotUnderlineInvalidXml = (flags & 0x40000000) == 0;
                options.AlwaysMergeEmptyNamespace = (flags & 0x80000000) != 0;
            }
        }

        // Present from 594 bytes; the int skipped first matches the zero that the writer emits
        // ahead of this flag word.
        if (lcb >= kDop2002Size)
        {
            //  reserved
            stream.ReadInt32();

            flags = stream.ReadUInt16();
            options.DoNotEmbedSystemFonts = (flags & 0x0001) != 0;
            // Smart-tag embedding is stored inverted: a clear 0x0008 bit sets DoNotEmbedSmartTags
            // to true.
            options.DoNotEmbedSmartTags = (flags & 0x0008) == 0;
            options.SaveSmartTagsAsXml = (flags & 0x0010) != 0;
            options.BookFoldPrinting = (flags & 0x0040) != 0;
            options.BookFoldReversePrinting = (flags & 0x0080) != 0;
            options.HideFormatChangeCallouts = (flags & 0x0800) != 0;
            options.ShowMarkup = (flags & 0x1000) != 0;
            options.ShowComments = (flags & 0x2000) != 0;
            options.ShowInsertionsAndDeletions = (flags & 0x4000) != 0;
            options.ShowFormatting = (flags & 0x8000) != 0;

            options.DefaultTableStyle = stream.ReadUInt16();
            stream.ReadUInt16();
            options.FormattingFilter = stream.ReadUInt16();
            options.BookFoldPrintingSheets = stream.ReadUInt16();
            // The code page is read as a signed int; the writer stores it as uint with the same
            // bit pattern.
            options.CodePage = stream.ReadInt32();

            //  minimum character positions of the revision marks
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();

            // The seven ints before this are skipped to reach the root rsid.
            options.RsidRoot = stream.ReadInt32();
        }

        // Present from 616 bytes.
        if (lcb >= kDop2003Size)
        {
            flags = stream.ReadInt32();
            options.TreatLockedCommentsAsReadOnly = (flags & 0x0001) != 0;
            bool styleLock = (flags & 0x0002) != 0;
            document.AutoFormatOverride = (flags & 0x0004) != 0;
            options.SaveXmlDataOnly = (flags & 0x0008) != 0;
            options.UseCustomTransform = (flags & 0x0010) != 0;
            bool styleLockEnforced = (flags & 0x0020) != 0;
            // Formatting is true only when both the style-lock bit 0x0002 and the enforcement bit
            // 0x0020 are set.
            document.Formatting = styleLock && styleLockEnforced;
            options.IgnoreMixedContent = (flags & 0x0080) != 0;
            options.AlwaysShowPlaceholderText = (flags & 0x0100) != 0;
            options.StyleLockTheme = (flags & 0x0800) != 0;
            options.StyleLockQuickStyleSet = (flags & 0x1000) != 0;

            flags = stream.ReadUInt16();
            options.ReadingModeInkLockDown = (flags & 0x0001) != 0;
            options.ShowInkAnnotations = (flags & 0x0002) != 0;
            options.RemoveDateAndTime = (flags & 0x0004) != 0;
            options.EnforceProtection = (flags & 0x0008) != 0;
            // Protection level is the 3-bit field in bits 4–6 (0–7); for example flags 0x0030
            // gives 3.
            options.ProtectionLevel = (flags & 0x0070) >> 4;
            document.ViewSetup.DisplayBackgroundShape = (flags & 0x0080) != 0;

            // These unused fields are read only to advance to the 674-byte section.
            stream.ReadUInt16();
            stream.ReadUInt16();
            stream.ReadInt32();
            stream.ReadUInt16();
            stream.ReadUInt16();
            stream.ReadInt32();
        }

        // Present only in blocks of at least 674 bytes; the math block follows six skipped ints.
        if (lcb >= kDop2007Size)
        {
            //  reserved
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();
            stream.ReadInt32();

            ReadMathProperties(stream, document);
        }
    }

    /// <summary>
    /// Parses the binary math properties.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="document">The document.</param>
    private static void ReadMathProperties(BinaryReader stream, spr.Document document)
    {
        // Fills the document's math properties from a flag word, a font index and several 32-bit
        // values. The layout must stay in step with WriteMathProperties.
        SettingsData settings = document.Settings;
        // Bits 0–1 are break-on-binary, 2–3 subtraction, 4–6 justification, 8 small fraction, 9
        // and 10 the limit locations, 11 and 12 two booleans. For example 0x0114 decodes to 0, 1,
        // 1 and small fraction true.
        int value = stream.ReadInt32();
        settings.MathProperties.SetBreakOnBinary((MathBreakOnBinary)(value & 0x3));
        settings.MathProperties.SetBreakOnBinarySubtraction((MathBreakOnBinarySubtraction)((value & 0xC) >> 2));
        settings.MathProperties.SetMathJustification((MathJustification)((value & 0x70) >> 4));
        settings.MathProperties.SetSmallFraction(((value & 0x100) >> 8) != 0);
        int locationValue = (value & 0x200) >> 9;
        settings.MathProperties.SetIntegralLimitLocation((MathLimitLocation)locationValue);
        int locationValue1 = (value & 0x400) >> 10;
        settings.MathProperties.SetNaryLimitLocation((MathLimitLocation)locationValue1);
        settings.MathProperties.SetDispDef(((value & 0x800) >> 11) != 0);
        settings.MathProperties.SetWrapRight(((value & 0x1000) >> 12) != 0);

        // The index is looked up in the document's font list; an index at or above the list count
        // leaves the math font unchanged.
        int fontIndex = stream.ReadInt16();
        if (fontIndex < document.FontInfoList.GetCount())
        {
            settings.MathProperties.SetMathFont(document.FontInfoList.GetItem(fontIndex).GetName());
        }

        settings.MathProperties.SetLeftMargin(stream.ReadInt32());
        settings.MathProperties.SetRightMargin(stream.ReadInt32());
        // Four ints between the margins and the wrap indent are skipped.
        stream.ReadInt32();
        stream.ReadInt32();
        stream.ReadInt32();
        stream.ReadInt32();
        settings.MathProperties.SetWrapIndent(stream.ReadInt32());
    }

    /// <summary>
    /// Parses the binary compatibility flags.
    /// </summary>
    /// <param name="flags">The flags.</param>
    /// <param name="source">The source.</param>
    private static void ReadCompatibilityOptions(int flags, DocumentOptionFlags source)
    {
        // Maps each of the 32 bits to one compatibility setter on the shared flags object, in bit
        // order. GetCompatibilityOptions packs the same positions on write.
        source.SetNoTabForIndent((flags & 0x00000001) != 0);
        source.SetNoSpaceRaiseLower((flags & 0x00000002) != 0);
        source.SetSuppressSpacingAtPageBreak((flags & 0x00000004) != 0);
        source.SetWrapTrailSpaces((flags & 0x00000008) != 0);
        source.SetMapPrintTextColor((flags & 0x00000010) != 0);
        source.SetNoColumnBalance((flags & 0x00000020) != 0);
        source.SetConvertMailMergeEscape((flags & 0x00000040) != 0);
        source.SetSuppressTopSpacing((flags & 0x00000080) != 0);
        source.SetOriginalWordTableRules((flags & 0x00000100) != 0);
        source.SetTransparentMetafiles((flags & 0x00000200) != 0);
        source.SetShowBreaksInFrames((flags & 0x00000400) != 0);
        source.SetSwapBordersFacingPages((flags & 0x00000800) != 0);
        // The only inverted bit in this mapping: a clear 0x1000 sets DoNotLeaveBackslashAlone to
        // true.
        source.SetDoNotLeaveBackslashAlone((flags & 0x00001000) == 0);
        source.SetExpandShiftReturn((flags & 0x00002000) != 0);
        source.SetDoNotUnderlineTrailingSpaces((flags & 0x00004000) != 0);
        source.SetDoNotBalanceSingleByteDoubleByteWidth((flags & 0x00008000) != 0);
        source.SetSuppressTopSpacingMac5((flags & 0x00010000) != 0);
        source.SetTruncateDxaExpand((flags & 0x00020000) != 0);
        source.SetPrintBodyTextBeforeHeader((flags & 0x00040000) != 0);
        source.SetNoLeading((flags & 0x00080000) != 0);
        source.SetDoNotMakeSpaceForUnderline((flags & 0x00100000) != 0);
        source.SetMWSmallCaps((flags & 0x00200000) != 0);
        source.SetTwoPointExtraLeadingOnly((flags & 0x00400000) != 0);
        source.SetTruncateFontHeight((flags & 0x00800000) != 0);
        source.SetSubFontBySize((flags & 0x01000000) != 0);
        source.SetLineWrapLikeWord6((flags & 0x02000000) != 0);
        source.SetWord6BorderRules((flags & 0x04000000) != 0);
        source.SetExactOnTop((flags & 0x08000000) != 0);
        source.SetExtraAfter((flags & 0x10000000) != 0);
        source.SetWPSpaceWidth((flags & 0x20000000) != 0);
        source.SetWPJustification((flags & 0x40000000) != 0);
        // Bit 0x80000000 is a uint literal, so the int is widened to long for this test; a
        // negative flags value still gives true.
        source.SetUsePrinterMetrics((flags & 0x80000000) != 0);
    }

    /// <summary>
    /// Writes the binary doc dop.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <param name="stream">The stream.</param>
    /// <param name="converterOptions">The converter options.</param>
    /// <returns>The number of bytes written.</returns>
    internal static int WriteDocumentSettings(spr.Document document, BinaryWriter stream, ConverterOptions converterOptions)
    {
        // Writes every section of the largest layout, regardless of version, in the order
        // ReadDocumentSettings reads them. Reserved and unmodelled fields are written as zeros or
        // fixed values.
        SettingsData options = document.Settings;
        // The start position is recorded so that the return value equals exactly the bytes written
        // by this call.
        int current = (int)stream.BaseStream.Position;
        int flags = 0;

        flags |= (options.FacingPages) ? 0x0001 : 0;
        flags |= (options.ReservedFlag) ? 0x0002 : 0;
        // Bit 0x0004 reflects whether a mail-merge main document type is set; ReadDocumentSettings
        // does not read this bit back.
        flags |= (options.MailMergeSettings.GetMainDocumentType() != 0) ? 0x0004 : 0;
        flags |= (int)document.FootnoteOptions.Position << 5;
        stream.Write((ushort)flags);

        flags = 0;
        flags |= (int)document.FootnoteOptions.RestartRule;
        // Only 14 bits fit after the shift and the ushort cast; start numbers above 16383 lose
        // their high bits.
        flags |= document.FootnoteOptions.StartNumber << 2;
        stream.Write((ushort)flags);

        flags = 0;
        // The fixed bits 0x00F1 are always set, whatever the settings hold.
        flags |= 0x00F1;
        flags |= (!options.DoNotHyphenateCaps) ? 0x0800 : 0;
        flags |= (options.AutoHyphenation) ? 0x1000 : 0;
        flags |= (options.LinkStyles) ? 0x4000 : 0;
        flags |= (options.TrackRevisions) ? 0x8000 : 0;
        stream.Write((ushort)flags);

        flags = 0;
        // Bit 0x0080 is always set in this word.
        flags |= 0x0080;
        flags |= (options.PaginateHiddenText) ? 0x0004 : 0;
        flags |= (options.PaginateResults) ? 0x0008 : 0;
        flags |= (options.LockComments) ? 0x0010 : 0;
        flags |= (options.MirrorMargins) ? 0x0020 : 0;
        flags |= (options.ProtectionEnabled) ? 0x0200 : 0;
        flags |= (document.SelectFormFieldsOnly) ? 0x0400 : 0;
        flags |= (options.GetRevisionView()) ? 0x0800 : 0;
        flags |= (options.PrintRevisions) ? 0x1000 : 0;
        flags |= (options.LockRevisions) ? 0x4000 : 0;
        flags |= (options.EmbedTrueTypeFonts) ? 0x8000 : 0;
        stream.Write((ushort)flags);

        DocumentOptionFlags optionFlags = options.GetOptionFlags();
        // Only the low 16 bits of the 32-bit compatibility mask fit in this slot; the full mask is
        // written twice later.
        flags = GetCompatibilityOptions(optionFlags);
        stream.Write((ushort)flags);
        stream.Write((ushort)options.DefaultTabStop);
        // Zero in the slot that the reader skips, between the tab stop and the hyphenation zone.
        stream.Write((ushort)0);
        stream.Write((ushort)options.HyphenationZone);
        stream.Write((ushort)options.ConsecutiveHyphenLimit);
        stream.Write((ushort)0);

        // The three dates are written by DateTimeWriter in the slots that the reader skips as
        // three 32-bit values.
        DateTimeWriter.WriteDateTime(document.BuiltinDocumentProperties.CreateDate, stream);
        DateTimeWriter.WriteDateTime(document.BuiltinDocumentProperties.LastSaveDate, stream);
        DateTimeWriter.WriteDateTime(document.BuiltinDocumentProperties.LastPrinted, stream);

        short revisionNumber;
        // Falls back to 1 when the revision text is null, empty or does not parse as a short: "7"
        // writes 7, while "abc" and "40000" write 1.
        if (string.IsNullOrEmpty(document.BuiltinDocumentProperties.RevisionNumber)
            || !short.TryParse(document.BuiltinDocumentProperties.RevisionNumber, out revisionNumber))
        {
            stream.Write((short)1);
        }
        else
        {
            stream.Write(revisionNumber);
        }

        stream.Write(document.BuiltinDocumentProperties.TotalEditingTime.Minutes);
        stream.Write(document.BuiltinDocumentProperties.WordCount);
        stream.Write(document.BuiltinDocumentProperties.CharCount);
        // The page count is always written as 1 rather than taken from the properties.
        stream.Write((short)1);
        stream.Write(document.BuiltinDocumentProperties.ParagraphCount);

        flags = 0;
        flags |= (int)document.EndnoteOptions.RestartRule;
        flags |= document.EndnoteOptions.StartNumber << 2;
        stream.Write((ushort)flags);

        flags = 0;
        flags |= (int)document.EndnoteOptions.Position;
        flags |= (options.PrintFormData) ? 0x0400 : 0;
        flags |= (options.SaveFormData) ? 0x0800 : 0;
        flags |= (!options.DoNotShadeFormData) ? 0x1000 : 0;
        stream.Write((ushort)flags);

        // Fixed placeholders for the line and sub-document counts that the reader skips.
        stream.Write(1);
        stream.Write(0);
        stream.Write(0);
        stream.Write((short)1);
        stream.Write(1);
        stream.Write(1);

        // The cast back to int keeps the hash's 32-bit pattern, matching the reader's uint cast.
        stream.Write((int)document.LegacyHash);

        flags = 0;
        flags |= (int)document.ViewSetup.DocumentViewType;
        // ZoomPercent occupies bits 3–11, so only values 0–511 stay out of the zoom-type bits at
        // 12–13.
        flags |= document.ViewSetup.ZoomPercent << 3;
        flags |= (int)document.ViewSetup.ZoomType << 12;
        flags |= (options.GutterAtTop) ? 0x8000 : 0;
        stream.Write((ushort)flags);

        // Full 32-bit compatibility mask for the 500-byte section; the same mask is written again
        // in the 544-byte section.
        flags = GetCompatibilityOptions(optionFlags);
        stream.Write((uint)flags);
        stream.Write((ushort)options.AutoFormatType);

        //  typography
        flags = 0;
        flags |= (options.KerningPunctuation) ? 0x0001 : 0;
        flags |= (int)options.CharacterSpacingControl << 1;
        flags |= (options.StrictKinsoku) ? 0x0008 : 0;
        flags |= (options.PrintTwoOnOne) ? 0x0020 : 0;
        // The 3-bit language code goes in bits 7–9, mirroring ToKinsokuLanguage on read.
        int language = BitFieldHelper.FromKinsokuLanguage(options.CustomKinsokuLanguage);
        flags |= language << 7;
        stream.Write((ushort)flags);

        // Both buffers are allocated at full capacity and zero-padded, so a null or short string
        // still writes 101 and 51 chars.
        char[] following = new char[kMaxFollowingPunctuationChars];
        int followingLength = 0;
        if (options.NoLineBreaksBefore != null)
        {
            followingLength = Math.Min(kMaxFollowingPunctuationChars, options.NoLineBreaksBefore.Length);
            options.NoLineBreaksBefore.CopyTo(0, following, 0, followingLength);
        }

        char[] leading = new char[kMaxLeadingPunctuationChars];
        int leadingLength = 0;
        if (options.NoLineBreaksAfter != null)
        {
            leadingLength = Math.Min(kMaxLeadingPunctuationChars, options.NoLineBreaksAfter.Length);
            options.NoLineBreaksAfter.CopyTo(0, leading, 0, leadingLength);
        }

        // Lengths precede the buffers, matching the reader's order: both lengths first, then both
        // char arrays.
        stream.Write((short)followingLength);
        stream.Write((short)leadingLength);
        stream.Write(following);
        stream.Write(leading);

        //  drawing grid
        stream.Write((short)options.GridOriginHorizontal);
        stream.Write((short)options.GridOriginVertical);
        stream.Write((short)options.GridHorizontalSpacing);
        stream.Write((short)options.GridVerticalSpacing);

        flags = 0;
        // The vertical interval is ORed without masking, so it needs to fit in bits 0–6.
        flags |= options.VerticalGridDisplayEvery;
        flags |= (options.GridDisplayOff) ? 0x0080 : 0;
        flags |= options.HorizontalGridDisplayEvery << 8;
        flags |= (options.GridFollowMargins) ? 0x8000 : 0;
        stream.Write((ushort)flags);

        flags = 0;
        // Grammar state maps to two bits: None writes neither, Dirty writes 0x0020 only, and Clean
        // writes both.
        flags |= options.OutlineLevel << 1;
        flags |= (options.GrammarState != ProofState.None) ? 0x0020 : 0;
        flags |= (options.GrammarState == ProofState.Clean) ? 0x0040 : 0;
        flags |= (options.SaveSubsetFonts) ? 0x0080 : 0;
        flags |= (options.UnusedFlag2) ? 0x0100 : 0;
        flags |= (options.HtmlDocument) ? 0x0200 : 0;
        // Bit 0x0400 is always set in this word; the reader ignores it.
        flags |= 0x0400;
        flags |= (options.SnapBorder) ? 0x0800 : 0;
        flags |= (!options.DoNotIncludeHeader) ? 0x1000 : 0;
        flags |= (!options.DoNotIncludeFooter) ? 0x2000 : 0;
        stream.Write((ushort)flags);

        flags = 0;
        stream.Write((ushort)flags);

        //  auto summary information
        stream.Write((ushort)16);
        stream.Write((ushort)25);
        stream.Write(100);
        stream.Write(25);

        //  white space character counts
        stream.Write(0);
        stream.Write(0);

        stream.Write((int)document.VbaDocumentEvents);
        stream.Write(0);

        // Zero bytes filling the 30-byte skip and the five values that follow it on read.
        stream.Write(new byte[30]);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0);
        stream.Write(0);
        stream.Write(0);

        stream.Write((short)document.FootnoteOptions.NumberFormat);
        stream.Write((short)document.EndnoteOptions.NumberFormat);
        stream.Write((ushort)0);
        stream.Write((ushort)0);

        // A zero ushort precedes the click-and-type style, matching the reader's skipped field.
        stream.Write((ushort)0);
        stream.Write((ushort)options.ClickAndTypeStyle);

        //  web options
        flags = 0;
        flags |= (options.EnvelopeVisible) ? 0x0002 : 0;
        flags |= (!options.DoNotRelyOnCss) ? 0x0200 : 0;
        flags |= (options.RelyOnVml) ? 0x0400 : 0;
        flags |= (options.AllowPng) ? 0x0800 : 0;
        flags |= (int)options.TargetScreenSize << 12;
        flags |= (!options.DoNotOrganizeInFolder) ? 0x10000 : 0;
        flags |= (!options.DoNotUseLongFileNames) ? 0x20000 : 0;
        flags |= options.PixelsPerInch << 18;
        // The web-options marker is always set, so on re-read the reader always applies the web
        // fields.
        flags |= 0x10000000;
        stream.Write(flags);

        // Second full copy of the compatibility mask; on read it overwrites the first copy.
        flags = GetCompatibilityOptions(optionFlags);
        stream.Write((uint)flags);

        // All 32 later layout flags are written, including those the reader honours only for
        // 674-byte blocks.
        flags = 0;
        flags |= (optionFlags.GetShapeLayoutLikeWord8()) ? 0x00000001 : 0;
        flags |= (optionFlags.GetFootnoteLayoutLikeWord8()) ? 0x00000002 : 0;
        flags |= (optionFlags.GetDoNotUseHtmlParagraphAutoSpacing()) ? 0x00000004 : 0;
        flags |= (optionFlags.GetDoNotAdjustLineHeightInTable()) ? 0x00000008 : 0;
        flags |= (optionFlags.GetForgetLastTabAlignment()) ? 0x00000010 : 0;
        flags |= (optionFlags.GetAutospaceForFullWidthAlpha()) ? 0x00000020 : 0;
        flags |= (optionFlags.GetAlignTablesRowByRow()) ? 0x00000040 : 0;
        flags |= (optionFlags.GetLayoutRawTableWidth()) ? 0x00000080 : 0;
        flags |= (optionFlags.GetLayoutTableRowsApart()) ? 0x00000100 : 0;
        flags |= (optionFlags.GetUseWord97LineBreakRules()) ? 0x00000200 : 0;
        flags |= (optionFlags.GetDoNotBreakWrappedTables()) ? 0x00000400 : 0;
        flags |= (optionFlags.GetDoNotSnapToGridInCell()) ? 0x00000800 : 0;
        flags |= (optionFlags.GetDoNotAllowFieldEndSelect()) ? 0x00001000 : 0;
        flags |= (optionFlags.GetApplyBreakingRules()) ? 0x00002000 : 0;
        flags |= (optionFlags.GetDoNotWrapTextWithPunctuation()) ? 0x00004000 : 0;
        flags |= (optionFlags.GetDoNotUseEastAsianBreakRules()) ? 0x00008000 : 0;
        flags |= (optionFlags.GetUseWord2002TableStyleRules()) ? 0x00010000 : 0;
        flags |= (optionFlags.GetGrowAutofit()) ? 0x00020000 : 0;
        flags |= (optionFlags.GetUseNormalStyleForList()) ? 0x00040000 : 0;
        flags |= (optionFlags.GetDoNotUseIndentAsNumberingTabStop()) ? 0x00080000 : 0;
        flags |= (optionFlags.GetUseAlternateEastAsianLineBreakRules()) ? 0x00100000 : 0;
        flags |= (optionFlags.GetAllowSpaceOfSameStyleInTable()) ? 0x00200000 : 0;
        flags |= (optionFlags.GetDoNotSuppressIndentation()) ? 0x00400000 : 0;
        flags |= (optionFlags.GetDoNotAutofitConstrainedTables()) ? 0x00800000 : 0;
        flags |= (optionFlags.GetAutofitToFirstFixedWidthCell()) ? 0x01000000 : 0;
        flags |= (optionFlags.GetUnderlineTabInNumberList()) ? 0x02000000 : 0;
        flags |= (optionFlags.GetDisplayHangulFixedWidth()) ? 0x04000000 : 0;
        flags |= (optionFlags.GetSplitPageBreakAndParagraphMark()) ? 0x08000000 : 0;
        flags |= (optionFlags.GetDoNotVerticallyAlignCellWithShape()) ? 0x10000000 : 0;
        flags |= (optionFlags.GetDoNotBreakConstrainedForcedTable()) ? 0x20000000 : 0;
        flags |= (optionFlags.GetDoNotVerticallyAlignInTextBox()) ? 0x40000000 : 0;
        // int.MinValue is used for bit 31 because 0x80000000 does not fit in an int.
        flags |= (optionFlags.GetUseAnsiKerningPairs()) ? int.MinValue : 0;
        stream.Write((uint)flags);

        // Only bit 0 of this word is used; the reader applies it only in 674-byte blocks.
        flags = 0;
        flags |= (optionFlags.GetCachedColumnBalance()) ? 0x00000001 : 0;
        stream.Write((uint)flags);

        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);

        flags = 0;
        flags |= (document.ViewSetup.DoNotDisplayPageBoundaries) ? 0x00020000 : 0;
        flags |= (options.RemovePersonalInformation) ? 0x00800000 : 0;
        // The XML-options marker is always set, so the four XML flags are always honoured on read.
        flags |= 0x08000000;
        flags |= (options.ValidateAgainstSchema) ? 0x10000000 : 0;
        flags |= (options.SaveInvalidXml) ? 0x20000000 : 0;
        flags |= (!options.DoNotUnderlineInvalidXml) ? 0x40000000 : 0;
        flags |= (options.AlwaysMergeEmptyNamespace) ? int.MinValue : 0;
        stream.Write((uint)flags);

        // This zero is the int that the reader skips at the start of the 594-byte section.
        stream.Write(0u);

        flags = 0;
        flags |= (options.DoNotEmbedSystemFonts) ? 0x0001 : 0;
        flags |= (!options.DoNotEmbedSmartTags) ? 0x0008 : 0;
        flags |= (options.SaveSmartTagsAsXml) ? 0x0010 : 0;
        flags |= (options.BookFoldPrinting) ? 0x0040 : 0;
        flags |= (options.BookFoldReversePrinting) ? 0x0080 : 0;
        flags |= (options.HideFormatChangeCallouts) ? 0x0800 : 0;
        flags |= (options.ShowMarkup) ? 0x1000 : 0;
        flags |= (options.ShowComments) ? 0x2000 : 0;
        flags |= (options.ShowInsertionsAndDeletions) ? 0x4000 : 0;
        flags |= (options.ShowFormatting) ? 0x8000 : 0;
        stream.Write((ushort)flags);

        stream.Write((ushort)options.DefaultTableStyle);
        stream.Write((ushort)0);
        stream.Write((ushort)options.FormattingFilter);
        stream.Write((ushort)options.BookFoldPrintingSheets);
        // The signed code page is written as uint with the same bit pattern.
        stream.Write((uint)options.CodePage);

        //  minimum character positions of the revision marks
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);

        stream.Write((uint)options.RsidRoot);

        flags = 0;
        // Bit 0x0001 is derived from the protection type here, while the reader stores that bit in
        // TreatLockedCommentsAsReadOnly.
        flags |= (document.ProtectionType == ProtectionType.AllowOnlyReading) ? 0x0001 : 0;
        flags |= (document.Formatting) ? 0x0002 : 0;
        flags |= (document.AutoFormatOverride) ? 0x0004 : 0;
        flags |= (options.SaveXmlDataOnly) ? 0x0008 : 0;
        flags |= (options.UseCustomTransform) ? 0x0010 : 0;
        flags |= (options.IgnoreMixedContent) ? 0x0080 : 0;
        flags |= (options.AlwaysShowPlaceholderText) ? 0x0100 : 0;
        flags |= (options.StyleLockTheme) ? 0x0800 : 0;
        flags |= (options.StyleLockQuickStyleSet) ? 0x1000 : 0;
        stream.Write((uint)flags);

        flags = 0;
        flags |= (options.ReadingModeInkLockDown) ? 0x0001 : 0;
        flags |= (options.ShowInkAnnotations) ? 0x0002 : 0;
        flags |= (options.RemoveDateAndTime) ? 0x0004 : 0;
        flags |= (options.EnforceProtection) ? 0x0008 : 0;

        // Selects the 3-bit protection level in bits 4–6: comments give 1, form fields 2 and
        // reading 3. Revisions give 0, and no protection gives 7 with enforcement or 3 without.
        ProtectionType protectionType = document.ProtectionType;
        switch (protectionType)
        {
            case ProtectionType.NoProtection:
                flags |= (options.EnforceProtection) ? 0x0070 : 0x0030;
                break;
            case ProtectionType.AllowOnlyRevisions:
                break;
            case ProtectionType.AllowOnlyComments:
                flags |= 0x0010;
                break;
            case ProtectionType.AllowOnlyFormFields:
                flags |= 0x0020;
                break;
            case ProtectionType.AllowOnlyReading:
                flags |= 0x0030;
                break;
            default:
                // Any other protection type throws after the earlier bytes have already been
                // written to the stream.
                throw new InvalidOperationException("ErrorInEnum");
        }

        flags |= (document.ViewSetup.DisplayBackgroundShape) ? 0x0080 : 0;
        stream.Write((ushort)flags);

        stream.Write((ushort)0);
        stream.Write((ushort)0);
        stream.Write(0u);
        stream.Write((ushort)0);
        stream.Write((ushort)0);
        stream.Write(0u);

        // Six zero ints matching the six reserved ints the reader skips before the math block.
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);

        WriteMathProperties(stream, document);

        // The count covers every byte written, including the math block, measured from the
        // recorded start position.
        return (int)stream.BaseStream.Position - current;
    }

    /// <summary>
    /// Writes the binary math properties.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="document">The document.</param>
    private static void WriteMathProperties(BinaryWriter stream, spr.Document document)
    {
        // Packs the math properties into the bit layout that ReadMathProperties decodes, followed
        // by the font index and the 32-bit values.
        SettingsData settings = document.Settings;
        int flags = 0;
        flags |= (int)settings.MathProperties.GetBreakOnBinary();
        flags |= (int)settings.MathProperties.GetBreakOnBinarySubtraction() << 2;
        flags |= (int)settings.MathProperties.GetMathJustification() << 4;
        flags |= (settings.MathProperties.GetSmallFraction()) ? 0x100 : 0;
        flags |= (int)settings.MathProperties.GetIntegralLimitLocation() << 9;
        flags |= (int)settings.MathProperties.GetNaryLimitLocation() << 10;
        flags |= (settings.MathProperties.GetDispDef()) ? 0x800 : 0;
        flags |= (settings.MathProperties.GetWrapRight()) ? 0x1000 : 0;
        stream.Write((uint)flags);

        // The font's list index from IndexOf is cast straight to ushort.
        stream.Write((ushort)document.FontInfoList.IndexOf(settings.MathProperties.GetMathFont()));
        stream.Write((uint)settings.MathProperties.GetLeftMargin());
        stream.Write((uint)settings.MathProperties.GetRightMargin());
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write(0u);
        stream.Write((uint)settings.MathProperties.GetWrapIndent());
    }

    /// <summary>
    /// Builds the binary compatibility flags.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <returns>The flags.</returns>
    private static int GetCompatibilityOptions(DocumentOptionFlags source)
    {
        // Builds the 32-bit compatibility mask with the same bit positions that
        // ReadCompatibilityOptions decodes.
        int flags = 0;
        flags |= (source.GetNoTabForIndent()) ? 0x00000001 : 0;
        flags |= (source.GetNoSpaceRaiseLower()) ? 0x00000002 : 0;
        flags |= (source.GetSuppressSpacingAtPageBreak()) ? 0x00000004 : 0;
        flags |= (source.GetWrapTrailSpaces()) ? 0x00000008 : 0;
        flags |= (source.GetMapPrintTextColor()) ? 0x00000010 : 0;
        flags |= (source.GetNoColumnBalance()) ? 0x00000020 : 0;
        flags |= (source.GetConvertMailMergeEscape()) ? 0x00000040 : 0;
        flags |= (source.GetSuppressTopSpacing()) ? 0x00000080 : 0;
        flags |= (source.GetOriginalWordTableRules()) ? 0x00000100 : 0;
        flags |= (source.GetTransparentMetafiles()) ? 0x00000200 : 0;
        flags |= (source.GetShowBreaksInFrames()) ? 0x00000400 : 0;
        flags |= (source.GetSwapBordersFacingPages()) ? 0x00000800 : 0;
        // Bits 0x1000 to 0x8000 are set when the named getter returns false.
        flags |= (!source.GetDoNotLeaveBackslashAlone()) ? 0x00001000 : 0;
        flags |= (!source.GetDoNotExpandShiftReturn()) ? 0x00002000 : 0;
        flags |= (!source.GetUnderlineTrailingSpaces()) ? 0x00004000 : 0;
        flags |= (!source.GetBalanceSingleByteDoubleByteWidth()) ? 0x00008000 : 0;
        flags |= (source.GetSuppressTopSpacingMac5()) ? 0x00010000 : 0;
        flags |= (source.GetTruncateDxaExpand()) ? 0x00020000 : 0;
        flags |= (source.GetPrintBodyTextBeforeHeader()) ? 0x00040000 : 0;
        flags |= (source.GetNoLeading()) ? 0x00080000 : 0;
        flags |= (source.GetDoNotMakeSpaceForUnderline()) ? 0x00100000 : 0;
        flags |= (source.GetMWSmallCaps()) ? 0x00200000 : 0;
        flags |= (source.GetTwoPointExtraLeadingOnly()) ? 0x00400000 : 0;
        flags |= (source.GetTruncateFontHeight()) ? 0x00800000 : 0;
        flags |= (source.GetSubFontBySize()) ? 0x01000000 : 0;
        flags |= (source.GetLineWrapLikeWord6()) ? 0x02000000 : 0;
        flags |= (source.GetWord6BorderRules()) ? 0x04000000 : 0;
        flags |= (source.GetExactOnTop()) ? 0x08000000 : 0;
        flags |= (source.GetExtraAfter()) ? 0x10000000 : 0;
        flags |= (source.GetWPSpaceWidth()) ? 0x20000000 : 0;
        flags |= (source.GetWPJustification()) ? 0x40000000 : 0;
        // int.MinValue sets bit 31, since 0x80000000 does not fit in an int literal.
        flags |= (source.GetUsePrinterMetrics()) ? int.MinValue : 0;
        return flags;
    }

    /// <summary>
    /// Applies the defaults that depend on the version of the stored document options.
    /// </summary>
    /// <param name="settings">The settings.</param>
    /// <param name="length">The length of the stored document options.</param>
    private static void ApplyVersionDefaults(SettingsData settings, int length)
    {
        // Picks the layout check for the largest threshold the length reaches; for example a
        // length of 600 passes 594 but not 616, so the 2002 check decides the revision view.
        if (length >= kDop2007Size)
        {
            settings.SetRevisionView(settings.GetOptionFlags().IsWord2007Layout());
        }
        else if (length >= kDop2003Size)
        {
            settings.SetRevisionView(settings.GetOptionFlags().IsWord2003Layout());
        }
        else if (length >= kDop2002Size)
        {
            settings.SetRevisionView(settings.GetOptionFlags().IsWord2002Layout());
        }
        else if (length >= kDop2000Size)
        {
            settings.SetRevisionView(settings.GetOptionFlags().IsWord2000Layout());
        }
        else
        {
            settings.SetRevisionView(settings.GetOptionFlags().IsWord97Layout());
        }

        // Marks the shared option flags once the version defaults have been applied.
        settings.GetOptionFlags().SetVersionDefaultsApplied(true);
    }

    /// <summary>
    /// Private constructor, so the class is used only through its static methods.
    /// </summary>
    private DocumentSettingsSerializer()
    {
    }
}
