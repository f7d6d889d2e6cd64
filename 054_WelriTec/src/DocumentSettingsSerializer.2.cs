/*
 * Reads and writes a fixed-layout binary block of document settings, mapping packed bit fields
 * onto DocumentSettings, footnote and endnote options, view setup, compatibility options and math
 * properties. ReadDocumentSettings seeks to the block's offset, consumes fields strictly in
 * sequence, and stops at the first length threshold the recorded block length falls below, after
 * ApplyVersionCompatibility has installed defaults for that length. WriteDocumentSettings always
 * emits the whole longest layout, with fixed values or zeros in slots it does not model, and
 * returns the byte count. ApplyCompatibilityFlags and GetCompatibilityFlags are inverse mappings
 * of one 32-bit word used by both directions, and the two math methods handle the trailing math
 * section.
 */
using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Caculation;
using System;
using System.IO;

internal static class DocumentSettingsSerializer
{
	/// <summary>
	/// Block lengths in bytes; the reader compares the recorded length against them in ascending
	/// order to decide where to stop and which compatibility bits to honor, and
	/// ApplyVersionCompatibility maps the same thresholds to default option sets.
	/// </summary>
	private const int Dop97Length = 500;

	private const int Dop2000Length = 544;

	private const int Dop2002Length = 594;

	private const int Dop2003Length = 616;

	private const int Dop2007Length = 674;

	/// <summary>
	/// Fixed buffer sizes in characters for the two punctuation lists; both directions always
	/// transfer exactly this many characters whatever the stored count, so the stream position
	/// stays predictable.
	/// </summary>
	private const int FollowingPunctuationLength = 101;

	private const int LeadingPunctuationLength = 51;

	/// <summary>
	/// Fills the document's settings, note options, view setup and compatibility options from the
	/// block. Every read, including the unassigned ones, advances the stream, so removing or
	/// resizing any of them shifts all later fields. Returns early once the recorded length is
	/// below the next threshold, leaving later settings at their current values.
	/// </summary>
	internal static void ReadDocumentSettings(BinaryReader reader, CountedFlag fileInfo, Document document)
	{
		DocumentSettings settings = document.Settings;
		int dopOffset = fileInfo.DopOffset;
		int dopLength = fileInfo.DopLength;
		// Positions the stream at the block start; nothing here checks that dopLength bytes
		// actually follow.
		reader.BaseStream.Seek((long)dopOffset, SeekOrigin.Begin);
		int flags = reader.ReadUInt16();
		settings.FacingPages = ((flags & 1) != 0);
		settings.WidowControl = ((flags & 2) != 0);
		// Bits 5–6 hold the footnote position; for example flags 0x0040 gives (0x40 & 0x60) >> 5 =
		// 2.
		document.FootnoteOptions.SetPosition((FootnotePosition)((flags & 0x60) >> 5));
		flags = reader.ReadUInt16();
		// The low two bits are the restart rule and the upper 14 bits the start number; for
		// example 0x0005 gives rule 1 and start number (4 >> 2) = 1.
		document.FootnoteOptions.SetRestartRule((FootnoteRestartRule)(flags & 3));
		document.FootnoteOptions.SetStartNumber((flags & 0xFFFC) >> 2);
		flags = reader.ReadUInt16();
		// Inverted bit: a set 0x800 means capitals may be hyphenated, so DoNotHyphenateCaps is
		// true only when it is clear; the writer inverts the same way.
		settings.DoNotHyphenateCaps = ((flags & 0x800) == 0);
		settings.AutoHyphenation = ((flags & 0x1000) != 0);
		settings.LinkStyles = ((flags & 0x4000) != 0);
		settings.TrackRevisions = ((flags & 0x8000) != 0);
		flags = reader.ReadUInt16();
		settings.PaginateHiddenText = ((flags & 4) != 0);
		settings.PaginateFieldResults = ((flags & 8) != 0);
		settings.LockComments = ((flags & 0x10) != 0);
		settings.MirrorMargins = ((flags & 0x20) != 0);
		settings.ProtectionEnabled = ((flags & 0x200) != 0);
		settings.DisplayFormFieldSelection = ((flags & 0x400) != 0);
		settings.SetShowRevisionMarks((flags & 0x800) != 0);
		settings.PrintRevisionMarks = ((flags & 0x1000) != 0);
		settings.LockRevisions = ((flags & 0x4000) != 0);
		settings.EmbedTrueTypeFonts = ((flags & 0x8000) != 0);
		flags = reader.ReadUInt16();
		settings.DefaultTabStop = reader.ReadUInt16();
		// Reads whose result is not assigned only move the stream past fields that are not modeled
		// here.
		reader.ReadUInt16();
		settings.HyphenationZone = reader.ReadUInt16();
		settings.ConsecutiveHyphenLimit = reader.ReadUInt16();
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
		// Endnote restart rule and start number use the same packing as the footnote word above.
		flags = reader.ReadUInt16();
		document.EndnoteOptions.RestartRule = (FootnoteRestartRule)(flags & 3);
		document.EndnoteOptions.StartNumber = (flags & 0xFFFC) >> 2;
		flags = reader.ReadUInt16();
		document.EndnoteOptions.SetPosition((FootnotePosition)(flags & 3));
		settings.PrintFormData = ((flags & 0x400) != 0);
		settings.SaveFormData = ((flags & 0x800) != 0);
		// Inverted: form data shading is on when 0x1000 is set.
		settings.DoNotShadeFormData = ((flags & 0x1000) == 0);
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		// The signed value is reinterpreted as unsigned with the same bits, matching the writer's
		// cast back to int.
		document.LegacyHash = (uint)reader.ReadInt32();
		flags = reader.ReadUInt16();
		// View word: bits 0–2 view type, bits 3–11 zoom percent, bits 12–13 zoom type, bit 15
		// gutter position; for example 0x1320 gives view 0, zoom 0x320 >> 3 = 100 and zoom type 1.
		document.ViewSetup.DocumentViewType = (DocumentViewType)(flags & 7);
		int zoomPercent = (flags & 0xFF8) >> 3;
		// A stored zoom of zero leaves the existing ZoomPercent in place instead of setting it to
		// zero.
		if (zoomPercent > 0)
		{
			document.ViewSetup.ZoomPercent = zoomPercent;
		}
		document.ViewSetup.ZoomType = (ZoomType)((flags & 0x3000) >> 12);
		settings.GutterAtTop = ((flags & 0x8000) != 0);
		// Installs the default compatibility set chosen by block length before any compatibility
		// bits are read, so the flags below overwrite those defaults; this runs even for blocks
		// too short to carry flags.
		ApplyVersionCompatibility(settings, dopLength);
		// Fetched after ApplyVersionCompatibility so the setters below act on the options object
		// it installed.
		CompatibilityOptions options = settings.GetCompatibilityOptions();
		// Blocks shorter than Dop97Length end here; everything below exists only from that length
		// on.
		if (dopLength < Dop97Length)
		{
			return;
		}
		flags = reader.ReadInt32();
		// First copy of the compatibility word; for blocks of Dop2000Length or more a second copy
		// read later is applied again and wins.
		ApplyCompatibilityFlags(flags, options);
		settings.AutoFormatDocumentType = (AutoFormatDocumentType)reader.ReadUInt16();
		flags = reader.ReadUInt16();
		settings.KerningPunctuation = ((flags & 1) != 0);
		// Bits 1–2 hold the character spacing mode; 0x0004 gives (4 & 6) >> 1 = 2.
		settings.CharacterSpacing = (CharacterSpacing)((flags & 6) >> 1);
		// Either of bits 3 and 4 turns strict line breaking on; the writer only ever sets 0x8.
		settings.StrictLineBreaking = ((flags & 0x18) != 0);
		settings.PrintTwoOnOne = ((flags & 0x20) != 0);
		short followingCount = reader.ReadInt16();
		short leadingCount = reader.ReadInt16();
		// Uses the word read before the two counts, which flags still holds; the locale index sits
		// in bits 7–9.
		int localeIndex = (flags & 0x380) >> 7;
		settings.KinsokuLanguage = BinaryDocStrings.GetLocaleFromIndex(localeIndex);
		char[] followingPunctuation = BinaryDocStrings.ReadChars(reader, true, FollowingPunctuationLength);
		char[] leadingPunctuation = BinaryDocStrings.ReadChars(reader, true, LeadingPunctuationLength);
		// The stored count is capped at the buffer size, so a count of 120 yields 101 characters;
		// a negative count would make the string constructor throw ArgumentOutOfRangeException.
		settings.NoLineBreaksBefore = new string(followingPunctuation, 0, Math.Min((int)followingCount, FollowingPunctuationLength));
		settings.NoLineBreaksAfter = new string(leadingPunctuation, 0, Math.Min((int)leadingCount, LeadingPunctuationLength));
		settings.GridOriginHorizontal = reader.ReadInt16();
		settings.GridOriginVertical = reader.ReadInt16();
		settings.GridHorizontalSpacing = reader.ReadInt16();
		settings.GridVerticalSpacing = reader.ReadInt16();
		flags = reader.ReadUInt16();
		// Grid word: bits 0–6 vertical interval, bit 7 hidden, bits 8–14 horizontal interval, bit
		// 15 follow margins; for example 0x8203 gives vertical 3, horizontal 2, following margins
		// and not hidden.
		settings.GridVerticalEvery = (flags & 0x7F);
		settings.GridHidden = ((flags & 0x80) != 0);
		settings.GridHorizontalEvery = (flags & 0x7F00) >> 8;
		settings.GridFollowsMargins = ((flags & 0x8000) != 0);
		flags = reader.ReadUInt16();
		// Bits 1–4 hold the outline level, so it ranges from 0 to 15.
		settings.OutlineLevel = (flags & 0x1E) >> 1;
		// Bit 0x20 says whether a grammar proof state is recorded at all, and only then does 0x40
		// choose Clean over Dirty; 0x60 gives Clean, 0x20 Dirty, and 0x40 alone None.
		if ((flags & 0x20) == 0)
		{
			settings.GrammarProofState = ProofState.None;
		}
		else
		{
			settings.GrammarProofState = ((flags & 0x40) != 0) ? ProofState.Clean : ProofState.Dirty;
		}
		settings.SubsetFonts = ((flags & 0x80) != 0);
		settings.ReservedLayoutFlag = ((flags & 0x100) != 0);
		settings.HtmlDocument = ((flags & 0x200) != 0);
		settings.PageBorderSnapToText = ((flags & 0x800) != 0);
		// Both page-border bits are inverted: a set bit means the header or footer is included.
		settings.PageBorderExcludesHeader = ((flags & 0x1000) == 0);
		settings.PageBorderExcludesFooter = ((flags & 0x2000) == 0);
		flags = reader.ReadUInt16();
		settings.HasVersions = ((flags & 1) != 0);
		settings.AutoVersion = ((flags & 2) != 0);
		reader.ReadBytes(12);
		reader.ReadInt32();
		reader.ReadInt32();
		// The raw 32-bit value is cast straight to the enum with no range check.
		document.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();
		flags = reader.ReadInt32();
		reader.ReadBytes(30);
		reader.ReadUInt32();
		reader.ReadUInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadUInt32();
		document.FootnoteOptions.SetNumberFormat((FootnoteNumberFormat)reader.ReadInt16());
		document.EndnoteOptions.SetNumberFormat((FootnoteNumberFormat)reader.ReadInt16());
		reader.ReadUInt16();
		reader.ReadUInt16();
		// Blocks shorter than Dop2000Length end after the note number formats.
		if (dopLength < Dop2000Length)
		{
			return;
		}
		reader.ReadUInt16();
		settings.ClickAndTypeStyle = reader.ReadUInt16();
		flags = reader.ReadInt32();
		settings.EnvelopeVisible = ((flags & 2) != 0);
		// Web bits are applied only when 0x10000000 marks them initialized; otherwise the existing
		// web settings stay. The writer always sets that marker.
		bool webOptionsInitialized = ((flags & 0x10000000) != 0);
		if (webOptionsInitialized)
		{
			settings.DoNotRelyOnCss = ((flags & 0x200) == 0);
			settings.RelyOnVml = ((flags & 0x400) != 0);
			settings.AllowPng = ((flags & 0x800) != 0);
			// Bits 12–15 hold the screen size and bits 18–27 the pixels per inch; for example 96
			// ppi is stored as 96 << 18.
			settings.TargetScreenSize = (ScreenSize)((flags & 0xF000) >> 12);
			settings.DoNotOrganizeInFolder = ((flags & 0x10000) == 0);
			settings.DoNotUseLongFileNames = ((flags & 0x20000) == 0);
			settings.PixelsPerInch = (flags & 0xFFC0000) >> 18;
		}
		flags = reader.ReadInt32();
		ApplyCompatibilityFlags(flags, options);
		// Extended compatibility word: its low ten bits apply from Dop2000Length, and each higher
		// group is applied only when the length reaches the threshold that defines it, so shorter
		// blocks keep the defaults from ApplyVersionCompatibility for those options.
		flags = reader.ReadInt32();
		options.SetShapeLayoutLikeWord8((flags & 1) != 0);
		options.SetFootnoteLayoutLikeWord8((flags & 2) != 0);
		options.SetDoNotUseHtmlParagraphAutoSpacing((flags & 4) != 0);
		options.SetDoNotAdjustLineHeightInTable((flags & 8) != 0);
		options.SetForgetLastTabAlignment((flags & 0x10) != 0);
		options.SetAutoSpaceLikeWord95((flags & 0x20) != 0);
		options.SetAlignTablesRowByRow((flags & 0x40) != 0);
		options.SetLayoutRawTableWidth((flags & 0x80) != 0);
		options.SetLayoutTableRowsApart((flags & 0x100) != 0);
		options.SetUseWord97LineBreakRules((flags & 0x200) != 0);
		if (dopLength >= Dop2002Length)
		{
			options.SetDoNotBreakWrappedTables((flags & 0x400) != 0);
			options.SetDoNotSnapToGridInCell((flags & 0x800) != 0);
			options.SetSelectFieldWithFirstOrLastChar((flags & 0x1000) != 0);
			options.SetApplyBreakingRules((flags & 0x2000) != 0);
			options.SetDoNotWrapTextWithPunctuation((flags & 0x4000) != 0);
			options.SetDoNotUseEastAsianBreakRules((flags & 0x8000) != 0);
		}
		if (dopLength >= Dop2003Length)
		{
			options.SetUseWord2002TableStyleRules((flags & 0x10000) != 0);
			options.SetGrowAutofit((flags & 0x20000) != 0);
		}
		if (dopLength >= Dop2007Length)
		{
			options.SetUseNormalStyleForList((flags & 0x40000) != 0);
			options.SetDoNotUseIndentAsNumberingTabStop((flags & 0x80000) != 0);
			options.SetUseAltKinsokuLineBreakRules((flags & 0x100000) != 0);
			options.SetAllowSpaceOfSameStyleInTable((flags & 0x200000) != 0);
			options.SetDoNotSuppressIndentation((flags & 0x400000) != 0);
			options.SetDoNotAutofitConstrainedTables((flags & 0x800000) != 0);
			options.SetAutofitToFirstFixedWidthCell((flags & 0x1000000) != 0);
			options.SetUnderlineTabInNumberingList((flags & 0x2000000) != 0);
			options.SetDisplayHangulFixedWidth((flags & 0x4000000) != 0);
			options.SetSplitPageBreakAndParagraphMark((flags & 0x8000000) != 0);
			options.SetDoNotVerticallyAlignCellWithShape((flags & 0x10000000) != 0);
			options.SetDoNotBreakConstrainedForcedTable((flags & 0x20000000) != 0);
			options.SetDoNotVerticallyAlignInTextBox((flags & 0x40000000) != 0);
			// int.MinValue is the sign bit 0x80000000, the top flag of the word.
			options.SetUseAnsiKerningPairs((flags & int.MinValue) != 0);
		}
		// Read regardless of length so the stream advances; its single bit is applied only for
		// Dop2007Length blocks.
		flags = reader.ReadInt32();
		if (dopLength >= Dop2007Length)
		{
			options.SetCachedColumnBalance((flags & 1) != 0);
		}
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		flags = reader.ReadInt32();
		document.ViewSetup.DoNotDisplayPageBoundaries = ((flags & 0x20000) != 0);
		settings.EmbedSmartTags = ((flags & 0x800000) != 0);
		// Review display bits apply only when 0x8000000 marks them present, which the writer
		// always sets.
		bool reviewFlagsPresent = ((flags & 0x8000000) != 0);
		if (reviewFlagsPresent)
		{
			settings.ShowMarkup = ((flags & 0x10000000) != 0);
			settings.ShowComments = ((flags & 0x20000000) != 0);
			// Inverted: insertions and deletions are shown when 0x40000000 is set.
			settings.HideInsertionsAndDeletions = ((flags & 0x40000000) == 0);
			settings.ShowFormatting = ((flags & int.MinValue) != 0);
		}
		// Blocks between Dop2000Length and Dop2002Length stop here.
		if (dopLength < Dop2002Length)
		{
			return;
		}
		reader.ReadInt32();
		flags = reader.ReadUInt16();
		settings.TreatLockedCommentsAsReadOnly = ((flags & 1) != 0);
		// Inverted: a set 0x8 means XML markup is not saved.
		settings.SaveXmlMarkup = ((flags & 8) == 0);
		settings.ApplyCustomTransform = ((flags & 0x10) != 0);
		settings.FakeCommentLock = ((flags & 0x40) != 0);
		settings.IgnoreMixedContent = ((flags & 0x80) != 0);
		settings.StyleLockTheme = ((flags & 0x800) != 0);
		settings.StyleLockQuickStyles = ((flags & 0x1000) != 0);
		settings.ReadingModeInkLockDown = ((flags & 0x2000) != 0);
		settings.ShowInkAnnotations = ((flags & 0x4000) != 0);
		settings.FilterByDate = ((flags & 0x8000) != 0);
		settings.DefaultTableStyle = reader.ReadUInt16();
		reader.ReadUInt16();
		settings.ReadingLayoutPageWidth = reader.ReadUInt16();
		settings.ReadingLayoutPageHeight = reader.ReadUInt16();
		settings.ReadingLayoutFontScale = reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		settings.ListCleanupIndex = reader.ReadInt32();
		// Dop2002Length blocks end after the list cleanup index.
		if (dopLength < Dop2003Length)
		{
			return;
		}
		flags = reader.ReadInt32();
		settings.ReadOnlyRecommended = ((flags & 1) != 0);
		bool enforceProtection = ((flags & 2) != 0);
		settings.TrackFormatting = ((flags & 4) != 0);
		settings.TrackMoves = ((flags & 8) != 0);
		settings.ReadingModeActualPage = ((flags & 0x10) != 0);
		bool protectionFlag = ((flags & 0x20) != 0);
		// Protection counts as enforced only when both 0x2 and 0x20 are set.
		settings.ProtectionEnforced = enforceProtection && protectionFlag;
		settings.AutoCompressPictures = ((flags & 0x80) != 0);
		settings.EmbedLinguisticData = ((flags & 0x100) != 0);
		settings.DoNotValidateXml = ((flags & 0x800) != 0);
		settings.SaveInvalidXml = ((flags & 0x1000) != 0);
		flags = reader.ReadUInt16();
		settings.FormattingLocked = ((flags & 1) != 0);
		settings.FormsDesignMode = ((flags & 2) != 0);
		settings.StyleSetLocked = ((flags & 4) != 0);
		settings.DocumentProtectionEnforced = ((flags & 8) != 0);
		// Bits 4–6 give a protection mode from 0 to 7, which the writer derives from the
		// document's protection type.
		settings.ProtectionMode = (flags & 0x70) >> 4;
		document.ViewSetup.DisplayBackgroundShape = ((flags & 0x80) != 0);
		reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadInt32();
		reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadInt32();
		// Dop2003Length blocks end here; only blocks of full length carry the math section.
		if (dopLength < Dop2007Length)
		{
			return;
		}
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		// The math section follows directly after the six skipped words, so this call must stay
		// last.
		ReadMathProperties(reader, document);
	}

	/// <summary>
	/// Reads the math section at the current stream position, so the caller must have consumed
	/// everything before it. The font is stored as an index into the document's font list, which
	/// must already be loaded for the name to resolve.
	/// </summary>
	private static void ReadMathProperties(BinaryReader reader, Document document)
	{
		DocumentSettings settings = document.Settings;
		int flags = reader.ReadInt32();
		// Flag word: bits 0–1 break on binary, bits 2–3 break on subtraction, bits 4–6
		// justification, then single bits 8–12 for small fraction, integral and n-ary limit
		// locations, wrap right and display defaults.
		settings.MathProperties.SetBreakOnBinary((MathBreakOnBinary)(flags & 3));
		settings.MathProperties.SetBreakOnBinarySubtraction((MathBreakOnBinarySubtraction)((flags & 0xC) >> 2));
		settings.MathProperties.SetJustification((MathJustification)((flags & 0x70) >> 4));
		settings.MathProperties.SetSmallFraction((flags & 0x100) >> 8 != 0);
		int integralLimit = (flags & 0x200) >> 9;
		settings.MathProperties.SetIntegralLimitLocation((MathLimitLocation)integralLimit);
		int naryLimit = (flags & 0x400) >> 10;
		settings.MathProperties.SetNaryLimitLocation((MathLimitLocation)naryLimit);
		settings.MathProperties.SetWrapRight((flags & 0x800) >> 11 != 0);
		settings.MathProperties.SetUseDisplayDefaults((flags & 0x1000) >> 12 != 0);
		int fontIndex = reader.ReadInt16();
		// An index at or beyond the font count leaves the font name unchanged instead of failing.
		if (fontIndex < document.FontInfoList.GetCount())
		{
			settings.MathProperties.SetFontName(document.FontInfoList.GetFontInfo(fontIndex).GetName());
		}
		settings.MathProperties.SetLeftMargin(reader.ReadInt32());
		settings.MathProperties.SetRightMargin(reader.ReadInt32());
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		settings.MathProperties.SetWrapIndent(reader.ReadInt32());
	}

	/// <summary>
	/// Maps the 32-bit compatibility word onto options, bit for bit the inverse of
	/// GetCompatibilityFlags. Bits 0x1000, 0x2000, 0x4000, 0x8000 and 0x100000 are inverted, so a
	/// set bit turns the named option off; changing one side without the other breaks
	/// round-tripping.
	/// </summary>
	private static void ApplyCompatibilityFlags(int flags, CompatibilityOptions options)
	{
		options.SetNoTabHangIndent((flags & 1) != 0);
		options.SetNoSpaceRaiseLower((flags & 2) != 0);
		options.SetSuppressSpaceBeforeAfterPageBreak((flags & 4) != 0);
		options.SetWrapTrailSpaces((flags & 8) != 0);
		options.SetPrintColorsBlack((flags & 0x10) != 0);
		options.SetNoColumnBalance((flags & 0x20) != 0);
		options.SetConvertMailMergeEscape((flags & 0x40) != 0);
		options.SetSuppressTopSpacing((flags & 0x80) != 0);
		options.SetUseSingleBorderForContiguousCells((flags & 0x100) != 0);
		options.SetTransparentMetafiles((flags & 0x200) != 0);
		options.SetShowBreaksInFrames((flags & 0x400) != 0);
		options.SetSwapBordersFacingPages((flags & 0x800) != 0);
		options.SetDoNotLeaveBackslashAlone((flags & 0x1000) == 0);
		options.SetDoNotExpandShiftReturn((flags & 0x2000) == 0);
		options.SetUnderlineTrailingSpaces((flags & 0x4000) == 0);
		options.SetBalanceSingleByteDoubleByteWidth((flags & 0x8000) == 0);
		options.SetSuppressTopSpacingWordPerfect((flags & 0x10000) != 0);
		options.SetSpacingInWholePoints((flags & 0x20000) != 0);
		options.SetPrintBodyTextBeforeHeader((flags & 0x40000) != 0);
		options.SetNoExtraLineSpacing((flags & 0x80000) != 0);
		options.SetSpaceForUnderline((flags & 0x100000) == 0);
		options.SetMacWordSmallCaps((flags & 0x200000) != 0);
		options.SetTwoPointExtraLeadingOnly((flags & 0x400000) != 0);
		options.SetTruncateFontHeightsLikeWordPerfect((flags & 0x800000) != 0);
		options.SetSubstituteFontBySize((flags & 0x1000000) != 0);
		options.SetLineWrapLikeWord6((flags & 0x2000000) != 0);
		options.SetWord6BorderRules((flags & 0x4000000) != 0);
		options.SetExactLineHeightOnTop((flags & 0x8000000) != 0);
		options.SetSuppressBottomSpacing((flags & 0x10000000) != 0);
		options.SetWordPerfectSpaceWidth((flags & 0x20000000) != 0);
		options.SetWordPerfectJustification((flags & 0x40000000) != 0);
		options.SetUsePrinterMetrics((flags & int.MinValue) != 0);
	}

	/// <summary>
	/// Writes the block at the writer's current position and returns the number of bytes written.
	/// Unlike the reader it never stops early: it always emits the full layout through the math
	/// section. Field order mirrors ReadDocumentSettings, so the two must change together.
	/// </summary>
	internal static int WriteDocumentSettings(Document document, BinaryWriter writer)
	{
		DocumentSettings settings = document.Settings;
		// Remembered so the returned length covers only this block.
		int startPosition = (int)writer.BaseStream.Position;
		int flags = 0;
		flags |= (settings.FacingPages ? 1 : 0);
		flags |= (settings.WidowControl ? 2 : 0);
		// Bit 2 is set whenever the mail merge main document type is anything other than zero.
		flags |= (((int)settings.MailMerge.GetMainDocumentType() != 0) ? 4 : 0);
		flags |= (int)document.FootnoteOptions.Position << 5;
		writer.Write((ushort)flags);
		flags = 0;
		flags |= (int)document.FootnoteOptions.RestartRule;
		// StartNumber is shifted into bits 2–15 and the ushort cast then drops anything higher, so
		// values above 16383 lose their high bits.
		flags |= document.FootnoteOptions.StartNumber << 2;
		writer.Write((ushort)flags);
		flags = 0;
		flags |= 241;
		flags |= ((!settings.DoNotHyphenateCaps) ? 2048 : 0);
		flags |= (settings.AutoHyphenation ? 4096 : 0);
		flags |= (settings.LinkStyles ? 16384 : 0);
		flags |= (settings.TrackRevisions ? 32768 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		flags |= 128;
		flags |= (settings.PaginateHiddenText ? 4 : 0);
		flags |= (settings.PaginateFieldResults ? 8 : 0);
		flags |= (settings.LockComments ? 16 : 0);
		flags |= (settings.MirrorMargins ? 32 : 0);
		flags |= (settings.LockRevisions ? 512 : 0);
		flags |= (settings.DisplayFormFieldSelection ? 1024 : 0);
		flags |= (settings.GetShowRevisionMarks() ? 2048 : 0);
		flags |= (settings.PrintRevisionMarks ? 4096 : 0);
		flags |= (settings.ProtectionEnabled ? 16384 : 0);
		flags |= (settings.EmbedTrueTypeFonts ? 32768 : 0);
		writer.Write((ushort)flags);
		CompatibilityOptions options = settings.GetCompatibilityOptions();
		// Only the low 16 bits of the compatibility word fit this ushort slot; the full word is
		// written again later.
		flags = GetCompatibilityFlags(options);
		writer.Write((ushort)flags);
		writer.Write((ushort)settings.DefaultTabStop);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.HyphenationZone);
		writer.Write((ushort)settings.ConsecutiveHyphenLimit);
		writer.Write((ushort)0);
		DateTimeWriter.Write(document.BuiltinDocumentProperties.CreateDate, writer);
		DateTimeWriter.Write(document.BuiltinDocumentProperties.LastSaveDate, writer);
		DateTimeWriter.Write(document.BuiltinDocumentProperties.LastPrinted, writer);
		// A missing revision number is stored as 1; otherwise short.Parse needs a plain integer
		// and throws FormatException or OverflowException for anything else.
		if (string.IsNullOrEmpty(document.BuiltinDocumentProperties.RevisionNumber))
		{
			writer.Write((short)1);
		}
		else
		{
			writer.Write(short.Parse(document.BuiltinDocumentProperties.RevisionNumber));
		}
		TimeSpan totalEditingTime = document.BuiltinDocumentProperties.TotalEditingTime;
		// TimeSpan.Minutes is the minutes component only, 0 to 59, so hours and days are not part
		// of the written value.
		writer.Write(totalEditingTime.Minutes);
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
		flags |= (settings.PrintFormData ? 1024 : 0);
		flags |= (settings.SaveFormData ? 2048 : 0);
		flags |= ((!settings.DoNotShadeFormData) ? 4096 : 0);
		writer.Write((ushort)flags);
		// Fixed values fill slots the reader skips, keeping later fields at their offsets.
		writer.Write(1);
		writer.Write(0);
		writer.Write(0);
		writer.Write((short)1);
		writer.Write(1);
		writer.Write(1);
		writer.Write((int)document.LegacyHash);
		flags = 0;
		flags |= (int)document.ViewSetup.DocumentViewType;
		// ZoomPercent occupies bits 3–11, so values above 511 spill into the zoom type bits; 100
		// becomes 0x320.
		flags |= document.ViewSetup.ZoomPercent << 3;
		flags |= (int)document.ViewSetup.ZoomType << 12;
		flags |= (settings.GutterAtTop ? 32768 : 0);
		writer.Write((ushort)flags);
		// Full 32-bit compatibility word, which the reader's first ApplyCompatibilityFlags call
		// decodes.
		flags = GetCompatibilityFlags(options);
		writer.Write((uint)flags);
		writer.Write((ushort)(int)settings.AutoFormatDocumentType);
		flags = 0;
		flags |= (settings.KerningPunctuation ? 1 : 0);
		flags |= (int)settings.CharacterSpacing << 1;
		flags |= (settings.StrictLineBreaking ? 8 : 0);
		flags |= (settings.PrintTwoOnOne ? 32 : 0);
		// The locale index is placed in bits 7–9, the range the reader masks with 0x380.
		int localeIndex = BinaryDocStrings.GetIndexFromLocale(settings.KinsokuLanguage);
		flags |= localeIndex << 7;
		writer.Write((ushort)flags);
		// Buffers are always full length: unused tail slots stay '\0', and longer text is
		// truncated, so a 120-character list keeps its first 101.
		char[] followingPunctuation = new char[FollowingPunctuationLength];
		int followingCount = 0;
		if (settings.NoLineBreaksBefore != null)
		{
			followingCount = Math.Min(FollowingPunctuationLength, settings.NoLineBreaksBefore.Length);
			settings.NoLineBreaksBefore.CopyTo(0, followingPunctuation, 0, followingCount);
		}
		char[] leadingPunctuation = new char[LeadingPunctuationLength];
		int leadingCount = 0;
		if (settings.NoLineBreaksAfter != null)
		{
			leadingCount = Math.Min(LeadingPunctuationLength, settings.NoLineBreaksAfter.Length);
			settings.NoLineBreaksAfter.CopyTo(0, leadingPunctuation, 0, leadingCount);
		}
		// Counts precede the buffers, matching the read order.
		writer.Write((short)followingCount);
		writer.Write((short)leadingCount);
		writer.Write(followingPunctuation);
		writer.Write(leadingPunctuation);
		writer.Write((short)settings.GridOriginHorizontal);
		writer.Write((short)settings.GridOriginVertical);
		writer.Write((short)settings.GridHorizontalSpacing);
		writer.Write((short)settings.GridVerticalSpacing);
		flags = 0;
		// Grid intervals are not masked, so each must fit in 7 bits or it spills into the hidden
		// or follow-margins bit.
		flags |= settings.GridVerticalEvery;
		flags |= (settings.GridHidden ? 128 : 0);
		flags |= settings.GridHorizontalEvery << 8;
		flags |= (settings.GridFollowsMargins ? 32768 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		flags |= settings.OutlineLevel << 1;
		// GrammarProofState becomes two bits: None writes neither, Dirty writes 0x20, and Clean
		// writes 0x20 | 0x40, the inverse of the reader's decode.
		flags |= ((settings.GrammarProofState != ProofState.None) ? 32 : 0);
		flags |= ((settings.GrammarProofState == ProofState.Clean) ? 64 : 0);
		flags |= (settings.SubsetFonts ? 128 : 0);
		flags |= (settings.ReservedLayoutFlag ? 256 : 0);
		flags |= (settings.HtmlDocument ? 512 : 0);
		flags |= 1024;
		flags |= (settings.PageBorderSnapToText ? 2048 : 0);
		// Inverted like the reader: the bit is set when the header or footer is included.
		flags |= ((!settings.PageBorderExcludesHeader) ? 4096 : 0);
		flags |= ((!settings.PageBorderExcludesFooter) ? 8192 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		// Version flags are always written as zero, so HasVersions and AutoVersion read back
		// false.
		writer.Write((ushort)flags);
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
		writer.Write((ushort)settings.ClickAndTypeStyle);
		flags = 0;
		flags |= (settings.EnvelopeVisible ? 2 : 0);
		flags |= ((!settings.DoNotRelyOnCss) ? 512 : 0);
		flags |= (settings.RelyOnVml ? 1024 : 0);
		flags |= (settings.AllowPng ? 2048 : 0);
		flags |= (int)settings.TargetScreenSize << 12;
		flags |= ((!settings.DoNotOrganizeInFolder) ? 65536 : 0);
		flags |= ((!settings.DoNotUseLongFileNames) ? 131072 : 0);
		// PixelsPerInch goes into bits 18–27, and 268435456 (0x10000000) marks the web options
		// initialized so the reader applies them.
		flags |= settings.PixelsPerInch << 18;
		flags |= 268435456;
		writer.Write(flags);
		// Second copy of the compatibility word, which the reader applies for blocks of
		// Dop2000Length and up.
		flags = GetCompatibilityFlags(options);
		writer.Write((uint)flags);
		// Every extended bit is written here; the reader decides by block length which ones it
		// honors.
		flags = 0;
		flags |= (options.GetShapeLayoutLikeWord8() ? 1 : 0);
		flags |= (options.GetFootnoteLayoutLikeWord8() ? 2 : 0);
		flags |= (options.GetDoNotUseHtmlParagraphAutoSpacing() ? 4 : 0);
		flags |= (options.GetDoNotAdjustLineHeightInTable() ? 8 : 0);
		flags |= (options.GetForgetLastTabAlignment() ? 16 : 0);
		flags |= (options.GetAutoSpaceLikeWord95() ? 32 : 0);
		flags |= (options.GetAlignTablesRowByRow() ? 64 : 0);
		flags |= (options.GetLayoutRawTableWidth() ? 128 : 0);
		flags |= (options.GetLayoutTableRowsApart() ? 256 : 0);
		flags |= (options.GetUseWord97LineBreakRules() ? 512 : 0);
		flags |= (options.GetDoNotBreakWrappedTables() ? 1024 : 0);
		flags |= (options.GetDoNotSnapToGridInCell() ? 2048 : 0);
		flags |= (options.GetSelectFieldWithFirstOrLastChar() ? 4096 : 0);
		flags |= (options.GetApplyBreakingRules() ? 8192 : 0);
		flags |= (options.GetDoNotWrapTextWithPunctuation() ? 16384 : 0);
		flags |= (options.GetDoNotUseEastAsianBreakRules() ? 32768 : 0);
		flags |= (options.GetUseWord2002TableStyleRules() ? 65536 : 0);
		flags |= (options.GetGrowAutofit() ? 131072 : 0);
		flags |= (options.GetUseNormalStyleForList() ? 262144 : 0);
		flags |= (options.GetDoNotUseIndentAsNumberingTabStop() ? 524288 : 0);
		flags |= (options.GetUseAltKinsokuLineBreakRules() ? 1048576 : 0);
		flags |= (options.GetAllowSpaceOfSameStyleInTable() ? 2097152 : 0);
		flags |= (options.GetDoNotSuppressIndentation() ? 4194304 : 0);
		flags |= (options.GetDoNotAutofitConstrainedTables() ? 8388608 : 0);
		flags |= (options.GetAutofitToFirstFixedWidthCell() ? 16777216 : 0);
		flags |= (options.GetUnderlineTabInNumberingList() ? 33554432 : 0);
		flags |= (options.GetDisplayHangulFixedWidth() ? 67108864 : 0);
		flags |= (options.GetSplitPageBreakAndParagraphMark() ? 134217728 : 0);
		flags |= (options.GetDoNotVerticallyAlignCellWithShape() ? 268435456 : 0);
		flags |= (options.GetDoNotBreakConstrainedForcedTable() ? 536870912 : 0);
		flags |= (options.GetDoNotVerticallyAlignInTextBox() ? 1073741824 : 0);
		flags |= (options.GetUseAnsiKerningPairs() ? int.MinValue : 0);
		writer.Write((uint)flags);
		flags = 0;
		flags |= (options.GetCachedColumnBalance() ? 1 : 0);
		writer.Write((uint)flags);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		flags = 0;
		flags |= (document.ViewSetup.DoNotDisplayPageBoundaries ? 131072 : 0);
		flags |= (settings.EmbedSmartTags ? 8388608 : 0);
		// 134217728 (0x8000000) marks the review display bits present so the reader applies the
		// four that follow.
		flags |= 134217728;
		flags |= (settings.ShowMarkup ? 268435456 : 0);
		flags |= (settings.ShowComments ? 536870912 : 0);
		flags |= ((!settings.HideInsertionsAndDeletions) ? 1073741824 : 0);
		flags |= (settings.ShowFormatting ? int.MinValue : 0);
		writer.Write((uint)flags);
		writer.Write(0u);
		flags = 0;
		flags |= (settings.TreatLockedCommentsAsReadOnly ? 1 : 0);
		flags |= ((!settings.SaveXmlMarkup) ? 8 : 0);
		flags |= (settings.ApplyCustomTransform ? 16 : 0);
		flags |= (settings.FakeCommentLock ? 64 : 0);
		flags |= (settings.IgnoreMixedContent ? 128 : 0);
		flags |= (settings.StyleLockTheme ? 2048 : 0);
		flags |= (settings.StyleLockQuickStyles ? 4096 : 0);
		flags |= (settings.ReadingModeInkLockDown ? 8192 : 0);
		flags |= (settings.ShowInkAnnotations ? 16384 : 0);
		flags |= (settings.FilterByDate ? 32768 : 0);
		writer.Write((ushort)flags);
		writer.Write((ushort)settings.DefaultTableStyle);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.ReadingLayoutPageWidth);
		writer.Write((ushort)settings.ReadingLayoutPageHeight);
		writer.Write((uint)settings.ReadingLayoutFontScale);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write((uint)settings.ListCleanupIndex);
		flags = 0;
		// Bit 0 is set only for the read-only protection type.
		flags |= ((document.ProtectionType == ProtectionType.AllowOnlyReading) ? 1 : 0);
		flags |= (settings.ProtectionEnforced ? 2 : 0);
		flags |= (settings.TrackFormatting ? 4 : 0);
		flags |= (settings.TrackMoves ? 8 : 0);
		flags |= (settings.ReadingModeActualPage ? 16 : 0);
		flags |= (settings.AutoCompressPictures ? 128 : 0);
		flags |= (settings.EmbedLinguisticData ? 256 : 0);
		flags |= (settings.DoNotValidateXml ? 2048 : 0);
		flags |= (settings.SaveInvalidXml ? 4096 : 0);
		writer.Write((uint)flags);
		flags = 0;
		flags |= (settings.FormattingLocked ? 1 : 0);
		flags |= (settings.FormsDesignMode ? 2 : 0);
		flags |= (settings.StyleSetLocked ? 4 : 0);
		flags |= (settings.DocumentProtectionEnforced ? 8 : 0);
		// The protection type chooses the mode in bits 4–6: AllowOnlyRevisions 0,
		// AllowOnlyComments 1 (16), AllowOnlyFormFields 2 (32), AllowOnlyReading 3 (48), and
		// NoProtection 7 (112) when enforced or 3 (48) otherwise. Any other value throws
		// InvalidOperationException after the earlier fields have already been written.
		ProtectionType protectionType = document.ProtectionType;
		switch (protectionType)
		{
		case ProtectionType.NoProtection:
			flags |= (settings.DocumentProtectionEnforced ? 112 : 48);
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
			throw new InvalidOperationException();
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
		// The math section closes the block, at the position the reader reaches only for
		// Dop2007Length blocks.
		WriteMathProperties(writer, document);
		return (int)writer.BaseStream.Position - startPosition;
	}

	/// <summary>
	/// Writes the math section in the layout ReadMathProperties expects. Enum values are shifted
	/// without masking, so each must fit its field width, and the font is written as its index in
	/// the document's font list, cast to ushort.
	/// </summary>
	private static void WriteMathProperties(BinaryWriter writer, Document document)
	{
		DocumentSettings settings = document.Settings;
		int flags = 0;
		flags |= (int)settings.MathProperties.GetBreakOnBinary();
		flags |= (int)settings.MathProperties.GetBreakOnBinarySubtraction() << 2;
		flags |= (int)settings.MathProperties.GetJustification() << 4;
		flags |= (settings.MathProperties.GetSmallFraction() ? 256 : 0);
		flags |= (int)settings.MathProperties.GetIntegralLimitLocation() << 9;
		flags |= (int)settings.MathProperties.GetNaryLimitLocation() << 10;
		flags |= (settings.MathProperties.GetWrapRight() ? 2048 : 0);
		flags |= (settings.MathProperties.GetUseDisplayDefaults() ? 4096 : 0);
		writer.Write((uint)flags);
		writer.Write((ushort)document.FontInfoList.GetFontIndex(settings.MathProperties.GetFontName()));
		writer.Write((uint)settings.MathProperties.GetLeftMargin());
		writer.Write((uint)settings.MathProperties.GetRightMargin());
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write((uint)settings.MathProperties.GetWrapIndent());
	}

	/// <summary>
	/// Packs the options into the word ApplyCompatibilityFlags decodes; the same five bits are
	/// inverted, so an option that is false sets its bit.
	/// </summary>
	private static int GetCompatibilityFlags(CompatibilityOptions options)
	{
		int flags = 0;
		flags |= (options.GetNoTabHangIndent() ? 1 : 0);
		flags |= (options.GetNoSpaceRaiseLower() ? 2 : 0);
		flags |= (options.GetSuppressSpaceBeforeAfterPageBreak() ? 4 : 0);
		flags |= (options.GetWrapTrailSpaces() ? 8 : 0);
		flags |= (options.GetPrintColorsBlack() ? 16 : 0);
		flags |= (options.GetNoColumnBalance() ? 32 : 0);
		flags |= (options.GetConvertMailMergeEscape() ? 64 : 0);
		flags |= (options.GetSuppressTopSpacing() ? 128 : 0);
		flags |= (options.GetUseSingleBorderForContiguousCells() ? 256 : 0);
		flags |= (options.GetTransparentMetafiles() ? 512 : 0);
		flags |= (options.GetShowBreaksInFrames() ? 1024 : 0);
		flags |= (options.GetSwapBordersFacingPages() ? 2048 : 0);
		flags |= ((!options.GetDoNotLeaveBackslashAlone()) ? 4096 : 0);
		flags |= ((!options.GetDoNotExpandShiftReturn()) ? 8192 : 0);
		flags |= ((!options.GetUnderlineTrailingSpaces()) ? 16384 : 0);
		flags |= ((!options.GetBalanceSingleByteDoubleByteWidth()) ? 32768 : 0);
		flags |= (options.GetSuppressTopSpacingWordPerfect() ? 65536 : 0);
		flags |= (options.GetSpacingInWholePoints() ? 131072 : 0);
		flags |= (options.GetPrintBodyTextBeforeHeader() ? 262144 : 0);
		flags |= (options.GetNoExtraLineSpacing() ? 524288 : 0);
		flags |= ((!options.GetSpaceForUnderline()) ? 1048576 : 0);
		flags |= (options.GetMacWordSmallCaps() ? 2097152 : 0);
		flags |= (options.GetTwoPointExtraLeadingOnly() ? 4194304 : 0);
		flags |= (options.GetTruncateFontHeightsLikeWordPerfect() ? 8388608 : 0);
		flags |= (options.GetSubstituteFontBySize() ? 16777216 : 0);
		flags |= (options.GetLineWrapLikeWord6() ? 33554432 : 0);
		flags |= (options.GetWord6BorderRules() ? 67108864 : 0);
		flags |= (options.GetExactLineHeightOnTop() ? 134217728 : 0);
		flags |= (options.GetSuppressBottomSpacing() ? 268435456 : 0);
		flags |= (options.GetWordPerfectSpaceWidth() ? 536870912 : 0);
		flags |= (options.GetWordPerfectJustification() ? 1073741824 : 0);
		flags |= (options.GetUsePrinterMetrics() ? int.MinValue : 0);
		return flags;
	}

	/// <summary>
	/// Replaces the compatibility options with the default set for the highest threshold the length
	/// reaches. A length of 600 meets Dop2002Length but not Dop2003Length, so the 2002 defaults
	/// apply, and any length below Dop2000Length, including zero, gets the 97 defaults.
	/// </summary>
	private static void ApplyVersionCompatibility(DocumentSettings settings, int dopLength)
	{
		if (dopLength >= Dop2007Length)
		{
			settings.SetCompatibilityOptions(settings.GetCompatibilityOptions().CreateWord2007Defaults());
		}
		else if (dopLength >= Dop2003Length)
		{
			settings.SetCompatibilityOptions(settings.GetCompatibilityOptions().CreateWord2003Defaults());
		}
		else if (dopLength >= Dop2002Length)
		{
			settings.SetCompatibilityOptions(settings.GetCompatibilityOptions().CreateWord2002Defaults());
		}
		else if (dopLength >= Dop2000Length)
		{
			settings.SetCompatibilityOptions(settings.GetCompatibilityOptions().CreateWord2000Defaults());
		}
		else
		{
			settings.SetCompatibilityOptions(settings.GetCompatibilityOptions().CreateWord97Defaults());
		}
		// Runs after the replacement so the marker lands on the newly installed options object.
		settings.GetCompatibilityOptions().SetLoadedFromBinary(true);
	}
}
