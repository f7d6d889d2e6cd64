/*
 * Reads and writes a packed binary record of document settings, moving bit fields and scalar
 * values between a stream and the document's settings, footnote, endnote, view, compatibility and
 * math option objects. ReadDocumentSettings seeks to the record's offset and decodes a fixed base
 * block. It then applies compatibility defaults chosen by the record length, and after that
 * decodes each further block whose length threshold the record meets, so values from the stream
 * override the defaults. WriteDocumentSettings emits every block in the same order with no length
 * checks and returns the number of bytes written. The helper pairs
 * ReadCompatibilityFlags/GetCompatibilityFlags and ReadMathProperties/WriteMathProperties use the
 * same bit positions on both sides.
 */
using System;
using System.IO;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Caculation;
using WelriTec;

internal class DocumentSettingsCodec
{
	/// <summary>
	/// Record lengths at which the reader starts decoding each further block; they rise strictly
	/// from this one to Word2007SettingsSize, and every size check below compares the record length
	/// against them with &gt;=.
	/// </summary>
	private const int Word97SettingsSize = 500;

	private const int Word2000SettingsSize = 544;

	private const int Word2002SettingsSize = 594;

	private const int Word2003SettingsSize = 616;

	private const int Word2007SettingsSize = 674;

	/// <summary>
	/// Fixed capacities of the two punctuation character arrays. The writer always emits arrays of
	/// exactly these lengths, and the reader clamps the stored lengths to them.
	/// </summary>
	private const int FollowingPunctuationLength = 101;

	private const int LeadingPunctuationLength = 51;

	/// <summary>
	/// Private constructor, so the class is used only through its static methods.
	/// </summary>
	private DocumentSettingsCodec()
	{
	}

	/// <summary>
	/// Fields are read strictly in stream order, so every skipped value must still be consumed with
	/// a read of the right width, or all later fields shift. The record length in range decides how
	/// many trailing blocks are read; the stream itself is never checked against that length.
	/// </summary>
	internal static void ReadDocumentSettings(BinaryReader reader, RecordRange range, Document document)
	{
		SettingsModel settings = document.Settings;
		int offset = range.Offset;
		int size = range.Length;
		reader.BaseStream.Seek(offset, SeekOrigin.Begin);
		int flags = reader.ReadUInt16();
		settings.FacingPages = (flags & 1) != 0;
		settings.WidowControl = (flags & 2) != 0;
		// Bits 5-6 hold the footnote position, giving a value from 0 to 3.
		document.FootnoteOptions.SetPosition((FootnotePosition)((flags & 0x60) >> 5));
		flags = reader.ReadUInt16();
		document.FootnoteOptions.SetRestartRule((FootnoteRestartRule)(flags & 3));
		// Bits 0-1 are the restart rule and bits 2-15 the start number; for example 0x0005 gives
		// restart rule 1 and start number 1.
		document.FootnoteOptions.SetStartNumber((flags & 0xFFFC) >> 2);
		flags = reader.ReadUInt16();
		// The stored bit has the opposite sense: DoNotHyphenateCaps is true when bit 11 is clear,
		// and the writer clears it in that case.
		settings.DoNotHyphenateCaps = (flags & 0x800) == 0;
		settings.AutoHyphenation = (flags & 0x1000) != 0;
		settings.LinkStyles = (flags & 0x4000) != 0;
		settings.TrackRevisions = (flags & 0x8000) != 0;
		flags = reader.ReadUInt16();
		settings.PaginateHiddenText = (flags & 4) != 0;
		settings.PaginateFieldResults = (flags & 8) != 0;
		settings.LockAnnotations = (flags & 0x10) != 0;
		settings.MirrorMargins = (flags & 0x20) != 0;
		settings.ProtectionEnabled = (flags & 0x200) != 0;
		settings.DisplayFormFieldSelection = (flags & 0x400) != 0;
		settings.SetShowRevisionsOnScreen((flags & 0x800) != 0);
		settings.PrintRevisionMarks = (flags & 0x1000) != 0;
		settings.LockRevisions = (flags & 0x4000) != 0;
		settings.EmbedTrueTypeFonts = (flags & 0x8000) != 0;
		// This word is consumed but not decoded; compatibility options are taken from the 32-bit
		// words read in the later blocks instead.
		flags = reader.ReadUInt16();
		settings.DefaultTabStop = reader.ReadUInt16();
		// The zero words and the block of integers that follow are skipped only to keep the reader
		// aligned with the layout the writer emits.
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
		flags = reader.ReadUInt16();
		// Unlike the footnote options, the endnote restart rule and start number are assigned
		// through properties; the bit split is the same, bits 0-1 and 2-15.
		document.EndnoteOptions.RestartRule = (FootnoteRestartRule)(flags & 3);
		document.EndnoteOptions.StartNumber = (flags & 0xFFFC) >> 2;
		flags = reader.ReadUInt16();
		document.EndnoteOptions.SetPosition((FootnotePosition)(flags & 3));
		settings.PrintFormData = (flags & 0x400) != 0;
		settings.SaveFormData = (flags & 0x800) != 0;
		// Inverted sense again: shading is on when bit 12 is set.
		settings.DoNotShadeFormData = (flags & 0x1000) == 0;
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		// The signed 32-bit value is reinterpreted as unsigned; in the default unchecked context
		// the bit pattern is kept as is.
		document.LegacyHash = (uint)reader.ReadInt32();
		flags = reader.ReadUInt16();
		document.ViewSetup.DocumentViewType = (DocumentViewType)(flags & 7);
		// Bits 0-2 are the view type and bits 3-11 the zoom, up to 511; for example 0x0321 gives
		// view type 1 and zoom (0x320 >> 3) = 100. A zoom of 0 leaves the existing ZoomPercent
		// unchanged.
		int zoomPercent = (flags & 0xFF8) >> 3;
		if (zoomPercent > 0)
		{
			document.ViewSetup.ZoomPercent = zoomPercent;
		}
		document.ViewSetup.ZoomType = (ZoomType)((flags & 0x3000) >> 12);
		settings.GutterAtTop = (flags & 0x8000) != 0;
		// Defaults must be applied before any compatibility bits are read, because the reads below
		// overwrite them; records too short for a given block keep the defaults for the options in
		// it.
		ApplyVersionDefaults(settings, size);
		CompatibilityOptions compatibility = settings.GetCompatibilityOptions();
		if (size >= Word97SettingsSize)
		{
			// First full 32-bit copy of the compatibility bits, read only when the record reaches
			// Word97SettingsSize.
			flags = reader.ReadInt32();
			ReadCompatibilityFlags(flags, compatibility);
			settings.AutoFormatType = (AutoFormatDocumentType)reader.ReadUInt16();
			flags = reader.ReadUInt16();
			settings.KerningPunctuation = (flags & 1) != 0;
			settings.CharacterSpacingControl = (CharacterSpacing)((flags & 6) >> 1);
			// Bits 3-4 form a two-bit field and either bit makes the flag true; the writer sets
			// only bit 3.
			settings.UseKinsokuLevel = (flags & 0x18) != 0;
			settings.TwoLinesInOne = (flags & 0x20) != 0;
			int followingLength = reader.ReadInt16();
			int leadingLength = reader.ReadInt16();
			// Bits 7-9 give a three-bit code that StringCodec.GetLocale turns into the language
			// setting.
			int kinsokuLanguage = (flags & 0x380) >> 7;
			settings.KinsokuLanguage = StringCodec.GetLocale(kinsokuLanguage);
			char[] followingPunctuation = StringCodec.ReadCharArray(reader, bStartWithPrefix: true, FollowingPunctuationLength);
			char[] leadingPunctuation = StringCodec.ReadCharArray(reader, bStartWithPrefix: true, LeadingPunctuationLength);
			// The stored lengths are clamped to the array capacity, so a corrupt length larger
			// than the array cannot overrun it.
			settings.NoLineBreaksBefore = new string(followingPunctuation, 0, Math.Min(followingLength, FollowingPunctuationLength));
			settings.NoLineBreaksAfter = new string(leadingPunctuation, 0, Math.Min(leadingLength, LeadingPunctuationLength));
			settings.GridOriginX = reader.ReadInt16();
			settings.GridOriginY = reader.ReadInt16();
			settings.GridHorizontalSpacing = reader.ReadInt16();
			settings.GridVerticalSpacing = reader.ReadInt16();
			flags = reader.ReadUInt16();
			// Bits 0-6 hold the vertical grid count, bit 7 display-off, bits 8-14 the horizontal
			// count and bit 15 follows-margins.
			settings.GridVerticalEvery = flags & 0x7F;
			settings.GridDisplayOff = (flags & 0x80) != 0;
			settings.GridHorizontalEvery = (flags & 0x7F00) >> 8;
			settings.GridFollowsMargins = (flags & 0x8000) != 0;
			flags = reader.ReadUInt16();
			// Bits 1-4 hold the outline level, 0 to 15.
			settings.OutlineLevel = (flags & 0x1E) >> 1;
			// Bit 5 marks that a grammar state is recorded and bit 6 that it is clean; with bit 5
			// clear the state is None whatever bit 6 holds.
			if ((flags & 0x20) != 0)
			{
				settings.GrammarState = ((flags & 0x40) != 0) ? ProofState.Clean : ProofState.Dirty;
			}
			else
			{
				settings.GrammarState = ProofState.None;
			}
			settings.SubsetFonts = (flags & 0x80) != 0;
			settings.HideLastVersion = (flags & 0x100) != 0;
			settings.HtmlDocument = (flags & 0x200) != 0;
			settings.AlignBordersAndEdges = (flags & 0x800) != 0;
			// Header and footer border flags use inverted bits 12 and 13.
			settings.BordersDoNotSurroundHeader = (flags & 0x1000) == 0;
			settings.BordersDoNotSurroundFooter = (flags & 0x2000) == 0;
			flags = reader.ReadUInt16();
			settings.ForcePageSize = (flags & 1) != 0;
			settings.MinimumFontSize = (flags & 2) != 0;
			// The 12 bytes and two integers mirror fixed values the writer emits at this position.
			reader.ReadBytes(12);
			reader.ReadInt32();
			reader.ReadInt32();
			document.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();
			// Read only to advance the stream; the value is overwritten before use.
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
		}
		// Read only when the record reaches Word2000SettingsSize; the nested checks below decode
		// more bits of the same words for larger records.
		if (size >= Word2000SettingsSize)
		{
			reader.ReadUInt16();
			settings.ClickAndTypeStyle = reader.ReadUInt16();
			flags = reader.ReadInt32();
			settings.MailEnvelopeVisible = (flags & 2) != 0;
			// Bit 28 says the web option bits are present; when it is clear those settings keep
			// their current values. The writer always sets this bit.
			bool webOptionsInitialized = (flags & 0x10000000) != 0;
			if (webOptionsInitialized)
			{
				settings.DoNotRelyOnCss = (flags & 0x200) == 0;
				settings.RelyOnVml = (flags & 0x400) != 0;
				settings.AllowPng = (flags & 0x800) != 0;
				settings.TargetScreenSize = (ScreenSize)((flags & 0xF000) >> 12);
				settings.DoNotOrganizeInFolder = (flags & 0x10000) == 0;
				settings.DoNotUseLongFileNames = (flags & 0x20000) == 0;
				// Bits 18-27 hold the pixels-per-inch value, up to 1023; for example 96 is stored
				// as 96 << 18.
				settings.PixelsPerInch = (flags & 0xFFC0000) >> 18;
			}
			flags = reader.ReadInt32();
			// Second copy of the compatibility bits; it overrides whatever the first copy at the
			// Word97 block set.
			ReadCompatibilityFlags(flags, compatibility);
			flags = reader.ReadInt32();
			// Bits 0-9 of this word are decoded for any record of Word2000SettingsSize or more;
			// higher bits are only decoded when the record reaches the larger thresholds below.
			compatibility.SetSpaceLayoutLikeWord8((flags & 1) != 0);
			compatibility.SetFootnoteLayoutLikeWord8((flags & 2) != 0);
			compatibility.SetDoNotUseHtmlParagraphAutoSpacing((flags & 4) != 0);
			compatibility.SetDoNotAdjustLineHeightInTable((flags & 8) != 0);
			compatibility.SetForgetLastTabAlignment((flags & 0x10) != 0);
			compatibility.SetAutoSpaceLikeWord95((flags & 0x20) != 0);
			compatibility.SetAlignTablesRowByRow((flags & 0x40) != 0);
			compatibility.SetLayoutRawTableWidth((flags & 0x80) != 0);
			compatibility.SetLayoutTableRowsApart((flags & 0x100) != 0);
			compatibility.SetUseWord97LineBreakRules((flags & 0x200) != 0);
			if (size >= Word2002SettingsSize)
			{
				compatibility.SetDoNotBreakWrappedTables((flags & 0x400) != 0);
				compatibility.SetDoNotSnapToGridInCell((flags & 0x800) != 0);
				compatibility.SetDoNotAllowFieldEndSelect((flags & 0x1000) != 0);
				compatibility.SetApplyBreakingRules((flags & 0x2000) != 0);
				compatibility.SetDoNotWrapTextWithPunctuation((flags & 0x4000) != 0);
				compatibility.SetDoNotUseEastAsianBreakRules((flags & 0x8000) != 0);
			}
			if (size >= Word2003SettingsSize)
			{
				compatibility.SetUseWord2002TableStyleRules((flags & 0x10000) != 0);
				compatibility.SetGrowAutofit((flags & 0x20000) != 0);
			}
			if (size >= Word2007SettingsSize)
			{
				compatibility.SetUseNormalStyleForList((flags & 0x40000) != 0);
				compatibility.SetDoNotUseIndentAsNumberingTabStop((flags & 0x80000) != 0);
				compatibility.SetUseEastAsianLineBreakRules11((flags & 0x100000) != 0);
				compatibility.SetAllowSpaceOfSameStyleInTable((flags & 0x200000) != 0);
				compatibility.SetWord11IndentRules((flags & 0x400000) != 0);
				compatibility.SetDoNotAutofitConstrainedTables((flags & 0x800000) != 0);
				compatibility.SetAutofitLikeWord11((flags & 0x1000000) != 0);
				compatibility.SetUnderlineTabInNumberedList((flags & 0x2000000) != 0);
				compatibility.SetHangulWidthLikeWord11((flags & 0x4000000) != 0);
				compatibility.SetSplitPageBreakAndParagraphMark((flags & 0x8000000) != 0);
				compatibility.SetDoNotVerticallyAlignCellWithShape((flags & 0x10000000) != 0);
				compatibility.SetDoNotBreakConstrainedForcedTable((flags & 0x20000000) != 0);
				compatibility.SetDoNotVerticallyAlignInTextBox((flags & 0x40000000) != 0);
				// int.MinValue is the mask for the sign bit, bit 31.
				compatibility.SetWord11KerningPairs((flags & int.MinValue) != 0);
			}
			// This word is always consumed in the Word2000 block, but its bit 0 is applied only
			// for records of Word2007SettingsSize or more.
			flags = reader.ReadInt32();
			if (size >= Word2007SettingsSize)
			{
				compatibility.SetCachedColumnBalance((flags & 1) != 0);
			}
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			flags = reader.ReadInt32();
			document.ViewSetup.DoNotDisplayPageBoundaries = (flags & 0x20000) != 0;
			settings.RemovePersonalInformation = (flags & 0x800000) != 0;
			// Bit 27 says the XML option bits 28-31 are present; the writer always sets it.
			bool hasXmlOptions = (flags & 0x8000000) != 0;
			if (hasXmlOptions)
			{
				settings.ValidateXml = (flags & 0x10000000) != 0;
				settings.SaveInvalidXml = (flags & 0x20000000) != 0;
				settings.DoNotDemarcateInvalidXml = (flags & 0x40000000) == 0;
				// Bit 31 is tested with an unsigned mask; the int operand is promoted so the
				// comparison still sees the sign bit.
				settings.AlwaysMergeEmptyNamespace = (flags & 0x80000000u) != 0;
			}
		}
		// This block is read only after the whole Word2000 block above, since it follows that
		// block in the stream.
		if (size >= Word2002SettingsSize)
		{
			reader.ReadInt32();
			flags = reader.ReadUInt16();
			settings.DoNotEmbedSystemFonts = (flags & 1) != 0;
			// Smart tags are embedded when bit 3 is set, so DoNotEmbedSmartTags is its inverse.
			settings.DoNotEmbedSmartTags = (flags & 8) == 0;
			settings.SaveSmartTagsAsXml = (flags & 0x10) != 0;
			settings.BookFoldPrinting = (flags & 0x40) != 0;
			settings.BookFoldReversePrinting = (flags & 0x80) != 0;
			settings.HideFormattingInconsistencies = (flags & 0x800) != 0;
			settings.ShowMarkup = (flags & 0x1000) != 0;
			settings.ShowComments = (flags & 0x2000) != 0;
			settings.ShowInsertionsAndDeletions = (flags & 0x4000) != 0;
			settings.ShowFormatting = (flags & 0x8000) != 0;
			settings.DefaultTableStyle = reader.ReadUInt16();
			reader.ReadUInt16();
			settings.FormattingFilter = reader.ReadUInt16();
			settings.BookFoldPrintingSheets = reader.ReadUInt16();
			settings.TextCodePage = reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			settings.RsidRoot = reader.ReadInt32();
		}
		if (size >= Word2003SettingsSize)
		{
			flags = reader.ReadInt32();
			settings.TreatLockedAnnotationsAsReadOnly = (flags & 1) != 0;
			bool styleLock = (flags & 2) != 0;
			settings.AutoFormatOverride = (flags & 4) != 0;
			settings.RemoveWordML = (flags & 8) != 0;
			settings.ApplyCustomTransform = (flags & 0x10) != 0;
			bool styleLockEnforced = (flags & 0x20) != 0;
			// Style locking is enforced only when both bit 1 and bit 5 are set.
			settings.EnforceStyleLock = styleLock && styleLockEnforced;
			settings.IgnoreMixedContent = (flags & 0x80) != 0;
			settings.ShowPlaceholderText = (flags & 0x100) != 0;
			settings.StyleLockTheme = (flags & 0x800) != 0;
			settings.StyleLockQuickStyles = (flags & 0x1000) != 0;
			flags = reader.ReadUInt16();
			settings.ReadingModeInkLockDown = (flags & 1) != 0;
			settings.ShowInkAnnotations = (flags & 2) != 0;
			settings.RemoveDateAndTime = (flags & 4) != 0;
			settings.EnforceDocumentProtection = (flags & 8) != 0;
			// Bits 4-6 give a protection code from 0 to 7; the writer derives it from the
			// document's ProtectionType.
			settings.CurrentProtectionType = (flags & 0x70) >> 4;
			document.ViewSetup.DisplayBackgroundShape = (flags & 0x80) != 0;
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadInt32();
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadInt32();
		}
		if (size >= Word2007SettingsSize)
		{
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			// Math properties come after six skipped integers and are present only in the longest
			// record form.
			ReadMathProperties(reader, document);
		}
	}

	/// <summary>
	/// Called only by ReadDocumentSettings for records of Word2007SettingsSize or more, with the
	/// stream positioned at the start of the math fields.
	/// </summary>
	private static void ReadMathProperties(BinaryReader reader, Document document)
	{
		SettingsModel settings = document.Settings;
		// Bits 0-1 break-on-binary, 2-3 subtraction break, 4-6 justification, 8 small fraction, 9
		// integral limit, 10 n-ary limit, 11 wrap-align-left and 12 display defaults;
		// WriteMathProperties packs the same positions.
		int flags = reader.ReadInt32();
		settings.MathProperties.SetBreakOnBinary((MathBreakOnBinary)(flags & 3));
		settings.MathProperties.SetBreakOnBinarySubtraction((MathBreakOnBinarySubtraction)((flags & 0xC) >> 2));
		settings.MathProperties.SetJustification((MathJustification)((flags & 0x70) >> 4));
		settings.MathProperties.SetSmallFraction((flags & 0x100) >> 8 != 0);
		int integralLimit = (flags & 0x200) >> 9;
		settings.MathProperties.SetIntegralLimitLocation((MathLimitLocation)integralLimit);
		int naryLimit = (flags & 0x400) >> 10;
		settings.MathProperties.SetNaryLimitLocation((MathLimitLocation)naryLimit);
		settings.MathProperties.SetWrapAlignLeft((flags & 0x800) >> 11 != 0);
		settings.MathProperties.SetUseDisplayDefaults((flags & 0x1000) >> 12 != 0);
		int fontIndex = reader.ReadInt16();
		// The font name is taken from the document's font table only when the stored index is
		// below its count; otherwise the existing name is left unchanged. The font table must
		// already be loaded when this runs.
		if (fontIndex < document.FontInfoList.GetCount())
		{
			settings.MathProperties.SetFontName(document.FontInfoList.GetFontInfo(fontIndex).GetName());
		}
		settings.MathProperties.SetLeftMargin(reader.ReadInt32());
		settings.MathProperties.SetRightMargin(reader.ReadInt32());
		// Four integers are skipped to match the zero fields WriteMathProperties writes.
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		settings.MathProperties.SetWrapIndent(reader.ReadInt32());
	}

	/// <summary>
	/// Decodes the 32 compatibility bits in order from bit 0 to bit 31. Bits 12-15 and 20 are
	/// stored inverted, so their options are true when the bit is clear; GetCompatibilityFlags
	/// packs the same inversions, so a round trip keeps each value.
	/// </summary>
	private static void ReadCompatibilityFlags(int flags, CompatibilityOptions options)
	{
		options.SetNoTabHangIndent((flags & 1) != 0);
		options.SetNoSpaceRaiseLower((flags & 2) != 0);
		options.SetSuppressSpacingBeforeAfterPageBreak((flags & 4) != 0);
		options.SetWrapTrailingSpaces((flags & 8) != 0);
		options.SetPrintColorBlack((flags & 0x10) != 0);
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
		options.SetSuppressTopSpacingWP((flags & 0x10000) != 0);
		options.SetTruncateExpandedSpacing((flags & 0x20000) != 0);
		options.SetPrintBodyTextBeforeHeader((flags & 0x40000) != 0);
		options.SetNoExtraLineSpacing((flags & 0x80000) != 0);
		options.SetMakeSpaceForUnderline((flags & 0x100000) == 0);
		options.SetMacWordSmallCaps((flags & 0x200000) != 0);
		options.SetTwoPointExtraLeadingOnly((flags & 0x400000) != 0);
		options.SetTruncateFontHeight((flags & 0x800000) != 0);
		options.SetSubFontBySize((flags & 0x1000000) != 0);
		options.SetLineWrapLikeWord6((flags & 0x2000000) != 0);
		options.SetWord6BorderRules((flags & 0x4000000) != 0);
		options.SetExactOnTop((flags & 0x8000000) != 0);
		options.SetExtraAfter((flags & 0x10000000) != 0);
		options.SetWordPerfectSpaceWidth((flags & 0x20000000) != 0);
		options.SetWordPerfectJustification((flags & 0x40000000) != 0);
		options.SetUsePrinterMetrics((flags & int.MinValue) != 0);
	}

	/// <summary>
	/// Emits every block, up to and including the math properties, with no version checks, so a
	/// record it writes carries all the blocks the reader decodes by size. Returns the byte count,
	/// taken as the difference between the stream positions after and before writing.
	/// </summary>
	internal static int WriteDocumentSettings(Document document, BinaryWriter writer)
	{
		SettingsModel settings = document.Settings;
		int start = (int)writer.BaseStream.Position;
		int flags = 0;
		// Bit 2 is set when the mail merge main document type is nonzero; the reader does not
		// decode this bit.
		flags |= ((settings.FacingPages ? 1 : 0) | (settings.WidowControl ? 2 : 0) | (((int)settings.MailMerge.GetMainDocumentType() != 0) ? 4 : 0) | ((int)document.FootnoteOptions.Position << 5));
		writer.Write((ushort)flags);
		flags = 0;
		flags |= (int)document.FootnoteOptions.RestartRule;
		// The start number occupies bits 2-15, so after the cast to ushort only values up to 16383
		// survive.
		flags |= document.FootnoteOptions.StartNumber << 2;
		writer.Write((ushort)flags);
		flags = 0;
		// 241 sets fixed bits 0 and 4-7 regardless of the settings.
		flags |= 241;
		flags |= (settings.DoNotHyphenateCaps ? 0 : 2048);
		flags |= (settings.AutoHyphenation ? 4096 : 0);
		flags |= (settings.LinkStyles ? 16384 : 0);
		flags |= (settings.TrackRevisions ? 32768 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		// Bit 7 is always set in this word.
		flags |= 128;
		flags |= (settings.PaginateHiddenText ? 4 : 0);
		flags |= (settings.PaginateFieldResults ? 8 : 0);
		flags |= (settings.LockAnnotations ? 16 : 0);
		flags |= (settings.MirrorMargins ? 32 : 0);
		flags |= (settings.ProtectionEnabled ? 512 : 0);
		flags |= (settings.DisplayFormFieldSelection ? 1024 : 0);
		flags |= (settings.GetShowRevisionsOnScreen() ? 2048 : 0);
		flags |= (settings.PrintRevisionMarks ? 4096 : 0);
		flags |= (settings.LockRevisions ? 16384 : 0);
		flags |= (settings.EmbedTrueTypeFonts ? 32768 : 0);
		writer.Write((ushort)flags);
		CompatibilityOptions compatibility = settings.GetCompatibilityOptions();
		flags = GetCompatibilityFlags(compatibility);
		// Only the low 16 compatibility bits fit here; the reader skips this word and uses the
		// full 32-bit copies written later.
		writer.Write((ushort)flags);
		writer.Write((ushort)settings.DefaultTabStop);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.HyphenationZone);
		writer.Write((ushort)settings.ConsecutiveHyphenLimit);
		writer.Write((ushort)0);
		DocumentDateCodec.WriteDate(document.BuiltinDocumentProperties.CreateDate, writer);
		DocumentDateCodec.WriteDate(document.BuiltinDocumentProperties.LastSaveDate, writer);
		DocumentDateCodec.WriteDate(document.BuiltinDocumentProperties.LastPrinted, writer);
		// A missing revision number is written as 1. Any other text must parse as a short, or
		// short.Parse throws FormatException or OverflowException.
		if (string.IsNullOrEmpty(document.BuiltinDocumentProperties.RevisionNumber))
		{
			writer.Write((short)1);
		}
		else
		{
			writer.Write(short.Parse(document.BuiltinDocumentProperties.RevisionNumber));
		}
		// Editing time is stored as whole minutes; the cast drops the fraction, so 90.7 minutes
		// becomes 90.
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
		flags |= (settings.PrintFormData ? 1024 : 0);
		flags |= (settings.SaveFormData ? 2048 : 0);
		flags |= ((!settings.DoNotShadeFormData) ? 4096 : 0);
		writer.Write((ushort)flags);
		// Fixed values filling the integers the reader skips before LegacyHash.
		writer.Write(1);
		writer.Write(0);
		writer.Write(0);
		writer.Write((short)1);
		writer.Write(1);
		writer.Write(1);
		writer.Write((int)document.LegacyHash);
		flags = 0;
		flags |= (int)document.ViewSetup.DocumentViewType;
		// ZoomPercent must fit in nine bits, 0 to 511, or it spills into the zoom type bits
		// starting at bit 12.
		flags |= document.ViewSetup.ZoomPercent << 3;
		flags |= (int)document.ViewSetup.ZoomType << 12;
		flags |= (settings.GutterAtTop ? 32768 : 0);
		writer.Write((ushort)flags);
		// Full 32-bit compatibility word, the one the reader decodes first in the Word97 block.
		flags = GetCompatibilityFlags(compatibility);
		writer.Write((uint)flags);
		writer.Write((ushort)settings.AutoFormatType);
		flags = 0;
		flags |= (settings.KerningPunctuation ? 1 : 0);
		flags |= (int)settings.CharacterSpacingControl << 1;
		flags |= (settings.UseKinsokuLevel ? 8 : 0);
		flags |= (settings.TwoLinesInOne ? 32 : 0);
		int kinsokuLanguage = StringCodec.GetLcid(settings.KinsokuLanguage);
		// The code from StringCodec.GetLcid must fit in three bits, bits 7-9, or it spills into
		// higher bits.
		flags |= kinsokuLanguage << 7;
		writer.Write((ushort)flags);
		// Both arrays keep their fixed capacities and are zero-padded past the copied text. Longer
		// strings are cut to the capacity, and a null string gives length 0.
		char[] followingPunctuation = new char[FollowingPunctuationLength];
		int followingLength = 0;
		if (settings.NoLineBreaksBefore != null)
		{
			followingLength = Math.Min(FollowingPunctuationLength, settings.NoLineBreaksBefore.Length);
			settings.NoLineBreaksBefore.CopyTo(0, followingPunctuation, 0, followingLength);
		}
		char[] leadingPunctuation = new char[LeadingPunctuationLength];
		int leadingLength = 0;
		if (settings.NoLineBreaksAfter != null)
		{
			leadingLength = Math.Min(LeadingPunctuationLength, settings.NoLineBreaksAfter.Length);
			settings.NoLineBreaksAfter.CopyTo(0, leadingPunctuation, 0, leadingLength);
		}
		writer.Write((short)followingLength);
		writer.Write((short)leadingLength);
		// The arrays are written after the two lengths, matching the reader, which reads both
		// lengths before the arrays.
		writer.Write(followingPunctuation);
		writer.Write(leadingPunctuation);
		writer.Write((short)settings.GridOriginX);
		writer.Write((short)settings.GridOriginY);
		writer.Write((short)settings.GridHorizontalSpacing);
		writer.Write((short)settings.GridVerticalSpacing);
		flags = 0;
		// GridVerticalEvery and GridHorizontalEvery must each fit in seven bits to stay in their
		// fields.
		flags |= settings.GridVerticalEvery;
		flags |= (settings.GridDisplayOff ? 128 : 0);
		flags |= settings.GridHorizontalEvery << 8;
		flags |= (settings.GridFollowsMargins ? 32768 : 0);
		writer.Write((ushort)flags);
		flags = 0;
		flags |= settings.OutlineLevel << 1;
		// Bit 5 marks a recorded grammar state and bit 6 a clean one, so Clean writes both bits,
		// Dirty only bit 5 and None neither.
		flags |= ((settings.GrammarState != ProofState.None) ? 32 : 0);
		flags |= ((settings.GrammarState == ProofState.Clean) ? 64 : 0);
		flags |= (settings.SubsetFonts ? 128 : 0);
		flags |= (settings.HideLastVersion ? 256 : 0);
		flags |= (settings.HtmlDocument ? 512 : 0);
		// Bit 10 is always set.
		flags |= 1024;
		flags |= (settings.AlignBordersAndEdges ? 2048 : 0);
		flags |= ((!settings.BordersDoNotSurroundHeader) ? 4096 : 0);
		flags |= ((!settings.BordersDoNotSurroundFooter) ? 8192 : 0);
		writer.Write((ushort)flags);
		// Cleared flags word followed by fixed values; the reader skips them as 12 bytes and two
		// integers after reading this word.
		flags = 0;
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
		writer.Write((short)document.FootnoteOptions.NumberFormat);
		writer.Write((short)document.EndnoteOptions.NumberFormat);
		writer.Write((ushort)0);
		writer.Write((ushort)0);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.ClickAndTypeStyle);
		flags = 0;
		flags |= (settings.MailEnvelopeVisible ? 2 : 0);
		flags |= (settings.DoNotRelyOnCss ? 0 : 512);
		flags |= (settings.RelyOnVml ? 1024 : 0);
		flags |= (settings.AllowPng ? 2048 : 0);
		flags |= (int)settings.TargetScreenSize << 12;
		flags |= ((!settings.DoNotOrganizeInFolder) ? 65536 : 0);
		flags |= ((!settings.DoNotUseLongFileNames) ? 131072 : 0);
		flags |= settings.PixelsPerInch << 18;
		// Always sets bit 28 so the reader applies the web option bits above.
		flags |= 268435456;
		writer.Write(flags);
		// Second full copy of the compatibility bits, which the reader decodes again in the
		// Word2000 block.
		flags = GetCompatibilityFlags(compatibility);
		writer.Write((uint)flags);
		flags = 0;
		flags |= (compatibility.GetSpaceLayoutLikeWord8() ? 1 : 0);
		flags |= (compatibility.GetFootnoteLayoutLikeWord8() ? 2 : 0);
		flags |= (compatibility.GetDoNotUseHtmlParagraphAutoSpacing() ? 4 : 0);
		flags |= (compatibility.GetDoNotAdjustLineHeightInTable() ? 8 : 0);
		flags |= (compatibility.GetForgetLastTabAlignment() ? 16 : 0);
		flags |= (compatibility.GetAutoSpaceLikeWord95() ? 32 : 0);
		flags |= (compatibility.GetAlignTablesRowByRow() ? 64 : 0);
		flags |= (compatibility.GetLayoutRawTableWidth() ? 128 : 0);
		flags |= (compatibility.GetLayoutTableRowsApart() ? 256 : 0);
		flags |= (compatibility.GetUseWord97LineBreakRules() ? 512 : 0);
		flags |= (compatibility.GetDoNotBreakWrappedTables() ? 1024 : 0);
		flags |= (compatibility.GetDoNotSnapToGridInCell() ? 2048 : 0);
		flags |= (compatibility.GetDoNotAllowFieldEndSelect() ? 4096 : 0);
		flags |= (compatibility.GetApplyBreakingRules() ? 8192 : 0);
		flags |= (compatibility.GetDoNotWrapTextWithPunctuation() ? 16384 : 0);
		flags |= (compatibility.GetDoNotUseEastAsianBreakRules() ? 32768 : 0);
		flags |= (compatibility.GetUseWord2002TableStyleRules() ? 65536 : 0);
		flags |= (compatibility.GetGrowAutofit() ? 131072 : 0);
		flags |= (compatibility.GetUseNormalStyleForList() ? 262144 : 0);
		flags |= (compatibility.GetDoNotUseIndentAsNumberingTabStop() ? 524288 : 0);
		flags |= (compatibility.GetUseEastAsianLineBreakRules11() ? 1048576 : 0);
		flags |= (compatibility.GetAllowSpaceOfSameStyleInTable() ? 2097152 : 0);
		flags |= (compatibility.GetWord11IndentRules() ? 4194304 : 0);
		flags |= (compatibility.GetDoNotAutofitConstrainedTables() ? 8388608 : 0);
		flags |= (compatibility.GetAutofitLikeWord11() ? 16777216 : 0);
		flags |= (compatibility.GetUnderlineTabInNumberedList() ? 33554432 : 0);
		flags |= (compatibility.GetHangulWidthLikeWord11() ? 67108864 : 0);
		flags |= (compatibility.GetSplitPageBreakAndParagraphMark() ? 134217728 : 0);
		flags |= (compatibility.GetDoNotVerticallyAlignCellWithShape() ? 268435456 : 0);
		flags |= (compatibility.GetDoNotBreakConstrainedForcedTable() ? 536870912 : 0);
		flags |= (compatibility.GetDoNotVerticallyAlignInTextBox() ? 1073741824 : 0);
		// int.MinValue sets bit 31.
		flags |= (compatibility.GetWord11KerningPairs() ? int.MinValue : 0);
		writer.Write((uint)flags);
		flags = 0;
		flags |= (compatibility.GetCachedColumnBalance() ? 1 : 0);
		writer.Write((uint)flags);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		flags = 0;
		flags |= (document.ViewSetup.DoNotDisplayPageBoundaries ? 131072 : 0);
		flags |= (settings.RemovePersonalInformation ? 8388608 : 0);
		// Always sets bit 27 so the reader applies the XML option bits.
		flags |= 134217728;
		flags |= (settings.ValidateXml ? 268435456 : 0);
		flags |= (settings.SaveInvalidXml ? 536870912 : 0);
		flags |= ((!settings.DoNotDemarcateInvalidXml) ? 1073741824 : 0);
		flags |= (settings.AlwaysMergeEmptyNamespace ? int.MinValue : 0);
		writer.Write((uint)flags);
		writer.Write(0u);
		flags = 0;
		flags |= (settings.DoNotEmbedSystemFonts ? 1 : 0);
		flags |= ((!settings.DoNotEmbedSmartTags) ? 8 : 0);
		flags |= (settings.SaveSmartTagsAsXml ? 16 : 0);
		flags |= (settings.BookFoldPrinting ? 64 : 0);
		flags |= (settings.BookFoldReversePrinting ? 128 : 0);
		flags |= (settings.HideFormattingInconsistencies ? 2048 : 0);
		flags |= (settings.ShowMarkup ? 4096 : 0);
		flags |= (settings.ShowComments ? 8192 : 0);
		flags |= (settings.ShowInsertionsAndDeletions ? 16384 : 0);
		flags |= (settings.ShowFormatting ? 32768 : 0);
		writer.Write((ushort)flags);
		writer.Write((ushort)settings.DefaultTableStyle);
		writer.Write((ushort)0);
		writer.Write((ushort)settings.FormattingFilter);
		writer.Write((ushort)settings.BookFoldPrintingSheets);
		writer.Write((uint)settings.TextCodePage);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write((uint)settings.RsidRoot);
		flags = 0;
		// Bit 0 is set from the document's protection type, and the reader decodes this bit into
		// TreatLockedAnnotationsAsReadOnly.
		flags |= ((document.ProtectionType == ProtectionType.AllowOnlyReading) ? 1 : 0);
		flags |= (settings.EnforceStyleLock ? 2 : 0);
		flags |= (settings.AutoFormatOverride ? 4 : 0);
		flags |= (settings.RemoveWordML ? 8 : 0);
		flags |= (settings.ApplyCustomTransform ? 16 : 0);
		flags |= (settings.IgnoreMixedContent ? 128 : 0);
		flags |= (settings.ShowPlaceholderText ? 256 : 0);
		flags |= (settings.StyleLockTheme ? 2048 : 0);
		flags |= (settings.StyleLockQuickStyles ? 4096 : 0);
		writer.Write((uint)flags);
		flags = 0;
		flags |= (settings.ReadingModeInkLockDown ? 1 : 0);
		flags |= (settings.ShowInkAnnotations ? 2 : 0);
		flags |= (settings.RemoveDateAndTime ? 4 : 0);
		flags |= (settings.EnforceDocumentProtection ? 8 : 0);
		// Maps the protection type into bits 4-6: revisions 0, comments 1 (16), form fields 2
		// (32), read-only 3 (48), and no protection 3 (48), or 7 (112) when protection is
		// enforced. Any other enum value throws InvalidOperationException.
		switch (document.ProtectionType)
		{
		case ProtectionType.NoProtection:
			flags |= (settings.EnforceDocumentProtection ? 112 : 48);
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
			throw new InvalidOperationException(BookmarkStart.DecodeString("=o]16<e\u0006^jZ4)\u0004Zp\u007f,3\u0011Wo|(2\u000fJ", 15));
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
		// Math properties come last, matching the reader's order for the longest record form.
		WriteMathProperties(writer, document);
		return (int)writer.BaseStream.Position - start;
	}

	/// <summary>
	/// Packs the same bit positions ReadMathProperties decodes; each enum value must fit its field,
	/// for example justification in three bits starting at bit 4.
	/// </summary>
	private static void WriteMathProperties(BinaryWriter writer, Document document)
	{
		SettingsModel settings = document.Settings;
		int flags = 0;
		flags |= (int)settings.MathProperties.GetBreakOnBinary();
		int subtraction = (int)settings.MathProperties.GetBreakOnBinarySubtraction();
		flags |= subtraction << 2;
		int justification = (int)settings.MathProperties.GetJustification();
		flags |= justification << 4;
		flags |= (settings.MathProperties.GetSmallFraction() ? 256 : 0);
		int integralLimit = (int)settings.MathProperties.GetIntegralLimitLocation();
		flags |= integralLimit << 9;
		int naryLimit = (int)settings.MathProperties.GetNaryLimitLocation();
		flags |= naryLimit << 10;
		flags |= (settings.MathProperties.GetWrapAlignLeft() ? 2048 : 0);
		flags |= (settings.MathProperties.GetUseDisplayDefaults() ? 4096 : 0);
		writer.Write((uint)flags);
		// The math font is stored as its index in the document's font table, truncated to 16 bits.
		writer.Write((ushort)document.FontInfoList.IndexOf(settings.MathProperties.GetFontName()));
		writer.Write((uint)settings.MathProperties.GetLeftMargin());
		writer.Write((uint)settings.MathProperties.GetRightMargin());
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write(0u);
		writer.Write((uint)settings.MathProperties.GetWrapIndent());
	}

	/// <summary>
	/// Inverse of ReadCompatibilityFlags, so each bit position and inversion must stay in step with
	/// that method.
	/// </summary>
	private static int GetCompatibilityFlags(CompatibilityOptions options)
	{
		int flags = 0;
		flags |= (options.GetNoTabHangIndent() ? 1 : 0);
		flags |= (options.GetNoSpaceRaiseLower() ? 2 : 0);
		flags |= (options.GetSuppressSpacingBeforeAfterPageBreak() ? 4 : 0);
		flags |= (options.GetWrapTrailingSpaces() ? 8 : 0);
		flags |= (options.GetPrintColorBlack() ? 16 : 0);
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
		flags |= (options.GetSuppressTopSpacingWP() ? 65536 : 0);
		flags |= (options.GetTruncateExpandedSpacing() ? 131072 : 0);
		flags |= (options.GetPrintBodyTextBeforeHeader() ? 262144 : 0);
		flags |= (options.GetNoExtraLineSpacing() ? 524288 : 0);
		flags |= ((!options.GetMakeSpaceForUnderline()) ? 1048576 : 0);
		flags |= (options.GetMacWordSmallCaps() ? 2097152 : 0);
		flags |= (options.GetTwoPointExtraLeadingOnly() ? 4194304 : 0);
		flags |= (options.GetTruncateFontHeight() ? 8388608 : 0);
		flags |= (options.GetSubFontBySize() ? 16777216 : 0);
		flags |= (options.GetLineWrapLikeWord6() ? 33554432 : 0);
		flags |= (options.GetWord6BorderRules() ? 67108864 : 0);
		flags |= (options.GetExactOnTop() ? 134217728 : 0);
		flags |= (options.GetExtraAfter() ? 268435456 : 0);
		flags |= (options.GetWordPerfectSpaceWidth() ? 536870912 : 0);
		flags |= (options.GetWordPerfectJustification() ? 1073741824 : 0);
		// Multiplying 1 by int.MinValue yields int.MinValue, setting only bit 31, and multiplying
		// 0 yields 0.
		return flags | ((options.GetUsePrinterMetrics() ? 1 : 0) * int.MinValue);
	}

	/// <summary>
	/// Picks the largest threshold the size reaches; for example a size of 600 meets
	/// Word2002SettingsSize but not Word2003SettingsSize, so the Word2002 defaults apply. Any size
	/// below Word2000SettingsSize, including 0, falls through to the Word97 defaults.
	/// </summary>
	private static void ApplyVersionDefaults(SettingsModel settings, int size)
	{
		if (size >= Word2007SettingsSize)
		{
			settings.SetCompatibilityDefaults(settings.GetCompatibilityOptions().GetWord2007Defaults());
		}
		else if (size >= Word2003SettingsSize)
		{
			settings.SetCompatibilityDefaults(settings.GetCompatibilityOptions().GetWord2003Defaults());
		}
		else if (size >= Word2002SettingsSize)
		{
			settings.SetCompatibilityDefaults(settings.GetCompatibilityOptions().GetWord2002Defaults());
		}
		else if (size >= Word2000SettingsSize)
		{
			settings.SetCompatibilityDefaults(settings.GetCompatibilityOptions().GetWord2000Defaults());
		}
		else
		{
			settings.SetCompatibilityDefaults(settings.GetCompatibilityOptions().GetWord97Defaults());
		}
		// Marks the compatibility options as having had defaults applied, whichever branch ran.
		settings.GetCompatibilityOptions().SetDefaultsApplied(true);
	}
}
