/*
 * Reads and writes a document's settings block as a fixed sequence of packed bit fields, counters
 * and packed dates, followed by optional sub-blocks and any leftover bytes. The stream constructor
 * reads fields in a set order, and Write emits them in that same order, so the two must change
 * together. Section, style, font, list, view, compatibility and shape data live in store objects
 * that are created on first access and read or write their own parts of the block. The Protection
 * property keeps three lock flags in step with codes held by the view store. A password verifier
 * routine and packed date helpers complete the encoding.
 */
using System;
using System.IO;
using WelriTec;

/// <summary>
/// Every field below has a default that a default-constructed instance writes as is; the stream
/// constructor overwrites them from the block.
/// </summary>
internal class DocumentSettings : BinaryHelper
{
    #region Constants

    /// <summary>
    /// Version.
    /// </summary>
    internal const int CurrentVersion = 15;
    /// <summary>
    /// XOR password verifier.
    /// </summary>
    private const ushort XorStoredPasswordConstant = 0xCE4B;
    #endregion

    #region Page and notes
    /// <summary>
    /// Note settings are kept unpacked here and are re-packed into endnoteFlags and noteFormatFlags
    /// by Write.
    /// </summary>
    private byte endnoteNumberFormat = 2;
    private byte footnoteNumberFormat;
    private byte endnotePosition = 3;
    private int endnoteStartNumber = 1;
    private byte endnoteRestart;
    private int footnoteStartNumber = 1;
    private byte footnoteRestart;
    private bool facingPages;
    private bool widowControl = true;
    private bool mailMergeMainDoc;
    private int suppression;
    private byte footnotePosition = 1;
    private int unusedBit;
    private int headerFooterFlags;
    /// <summary>
    /// Kept as the whole byte so that Write can send back bits this class does not interpret; only
    /// the positions passed to dvw in Write change.
    /// </summary>
    private byte outlineFlags = 49;
    private byte optionFlags = 8;
    #endregion

    #region flags
    private bool backup;
    private bool exactWordCount = true;
    private bool paginateHidden = true;
    private bool paginateResults;
    private bool lockComments;
    private bool mirrorMargins;
    private bool readOnlyRecommended;
    private bool defaultTrueType = true;
    private bool suppressTopSpacing;
    private bool protectionEnabled;
    private bool displayFormFieldSelection;
    private bool showRevisions = true;
    private bool printRevisions = true;
    private bool lockVbaProject;
    private bool lockRevisions;
    private bool embedFonts;
    #endregion

    #region Hyphenation and statistics
    private ShapeStore shapeStore;
    private ushort defaultTabStop = 720;
    private int webCodePage = 1251;
    private int hyphenationZone = 360;
    private int consecutiveHyphenLimit;
    private int spare;
    /// <summary>
    /// The raw packed date words are kept even when ignoreDates replaces the decoded times.
    /// </summary>
    private uint createdValue;
    private uint revisedValue;
    private uint lastPrintedValue;
    private int revisionNumber;
    private int editingMinutes;
    private int wordCount;
    private int charCount;
    private int pageCount;
    private int paragraphCount;
    /// <summary>
    /// Bits 0-1 hold endnoteRestart and bits 2-15 hold endnoteStartNumber; the default 4 decodes to
    /// restart 0 and start number 1, matching the field defaults.
    /// </summary>
    private ushort endnoteFlags = 4;
    /// <summary>
    /// Bits 0-1 hold endnotePosition, bits 2-5 the footnote number format, bits 6-9 the endnote
    /// number format, and bit 12 shadeFormFields; the default 4099 is 4096 + 3, which gives
    /// position 3 and shading on.
    /// </summary>
    private ushort noteFormatFlags = 4099;
    private int lineCount;
    private int wordCountWithSubdocs;
    private int charCountWithSubdocs;
    private int pageCountWithSubdocs;
    private int paragraphCountWithSubdocs;
    private int lineCountWithSubdocs;
    private uint protectionKey;
    /// <summary>
    /// Bits 0-2 hold ViewKind, bits 3-11 ZoomPercent, bits 12-13 ZoomType and bit 15
    /// GutterPosition; the default 801 is 100 &lt;&lt; 3 plus 1, which is zoom 100 with view kind
    /// 1.
    /// </summary>
    private ushort viewFlags = 801;
    private bool shadeFormFields = true;
    private bool trackRevisions;
    #endregion

    #region Others
    /// <summary>
    /// Holds whatever bytes follow the known fields, so that Write can copy them back out
    /// unchanged.
    /// </summary>
    internal byte[] CustomData;
    private DateTime createdTime = DateTime.Now;
    private DateTime lastModifiedTime = DateTime.Now;
    private DateTime lastPrinted = DateTime.MinValue;
    /// <summary>
    /// MinValue tells Write that no editing time was set and that the stored editingMinutes should
    /// be written instead.
    /// </summary>
    private TimeSpan totalEditingTime = TimeSpan.MinValue;
    private SectionStore sectionStore;
    private StyleStore styleStore;
    private FontTable2 fontTable;
    private ListStore listStore;
    private ViewStore viewStore;
    private CompatStore compatStore;
    /// <summary>
    /// Proof state(spell/grammer).
    /// </summary>
    private ProofState proofState;
    #endregion

    internal DocumentSettings()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentSettings"/> class.
    /// </summary>
    /// <param name="stream">Stream to read from.</param>
    /// <param name="offset">Offset in a stream.</param>
    /// <param name="totalSize">Total size of the settings block.</param>
    /// <param name="ignoreDates">Whether the stored dates are replaced by the current time.</param>
    internal DocumentSettings(Stream stream, int offset, int totalSize, bool ignoreDates) : this()
    {
        // Reads start at the given offset; every later read depends on the exact field order
        // below.
        stream.Position = offset;

        // First word: bit 0 facing pages, bit 1 widow control, bit 2 mail merge, bits 3-4
        // suppression, bits 5-6 footnote position, bit 7 kept as is, and the high byte kept as
        // header/footer flags.
        int fibBase = BinaryHelper.dvy(stream);

        facingPages = (fibBase & 0x0001) != 0;
        widowControl = (fibBase & 0x0002) != 0;
        mailMergeMainDoc = (fibBase & 0x0004) != 0;
        suppression = (fibBase & 0x0018) >> 3;
        footnotePosition = (byte)((fibBase & 0x0060) >> 5);
        unusedBit = (fibBase & 0x0080) >> 7;
        headerFooterFlags = (fibBase & 0xFF00) >> 8;

        // Low 2 bits are the footnote restart mode and the upper 14 bits the start number, so
        // 0x0005 gives restart 1 and start number 1.
        fibBase = BinaryHelper.dvy(stream);
        footnoteRestart = (byte)(fibBase & 0x3);
        footnoteStartNumber = (fibBase & 0xFFFC) >> 2;

        // Bit 6 set gives Clean; otherwise bit 7 set gives Dirty; with neither set the state is
        // None.
        outlineFlags = (byte)stream.ReadByte();
        if ((outlineFlags >> 6 & 0x1) != 0)
        {
            proofState = ProofState.Clean;
        }
        else if ((outlineFlags >> 6 & 0x2) != 0)
        {
            proofState = ProofState.Dirty;
        }
        else
        {
            proofState = ProofState.None;
        }

        // Bit 7 of this byte is the track-revisions flag; bits 3 and 4 back HyphenateCaps and
        // AutoHyphenation.
        optionFlags = (byte)stream.ReadByte();
        trackRevisions = (optionFlags & 0x80) != 0;

        // Sixteen single-bit options, one per bit from bit 0 to bit 15; Write rebuilds this word
        // with the same bit assignments.
        int flags = BinaryHelper.dvy(stream);
        backup = (flags & 0x0001) != 0;
        exactWordCount = (flags & 0x0002) != 0;
        paginateHidden = (flags & 0x0004) != 0;
        paginateResults = (flags & 0x0008) != 0;
        lockComments = (flags & 0x0010) != 0;
        mirrorMargins = (flags & 0x0020) != 0;
        readOnlyRecommended = (flags & 0x0040) != 0;
        defaultTrueType = (flags & 0x0080) != 0;
        suppressTopSpacing = (flags & 0x0100) != 0;
        protectionEnabled = (flags & 0x0200) != 0;
        displayFormFieldSelection = (flags & 0x0400) != 0;
        showRevisions = (flags & 0x0800) != 0;
        printRevisions = (flags & 0x1000) != 0;
        lockVbaProject = (flags & 0x2000) != 0;
        lockRevisions = (flags & 0x4000) != 0;
        embedFonts = (flags & 0x8000) != 0;

        // The shape store reads its own part here, between the flag words and the tab stop;
        // created lazily by the ShapeData property.
        ShapeData.roy(stream);

        defaultTabStop = BinaryHelper.dvy(stream);
        webCodePage = BinaryHelper.dvy(stream);
        hyphenationZone = BinaryHelper.dvy(stream);
        consecutiveHyphenLimit = BinaryHelper.dvy(stream);
        spare = BinaryHelper.dvy(stream);

        // With ignoreDates set, the current time replaces each decoded date, but the raw value is
        // still consumed so that the stream position stays correct.
        createdValue = BinaryHelper.dvz(stream);
        if (!ignoreDates)
            createdTime = ReadDateTime(createdValue);
        else
            createdTime = DateTime.Now;

        revisedValue = BinaryHelper.dvz(stream);
        if (ignoreDates)
            lastModifiedTime = DateTime.Now;
        else
            lastModifiedTime = ReadDateTime(revisedValue);

        lastPrintedValue = BinaryHelper.dvz(stream);
        if (!ignoreDates)
            lastPrinted = ReadDateTime(lastPrintedValue);
        else
            lastPrinted = DateTime.Now;

        revisionNumber = BinaryHelper.dwa(stream);
        editingMinutes = BinaryHelper.dvx(stream);
        // Editing time is derived from the whole minutes just read, so a later Write writes back
        // the same minute count.
        totalEditingTime = TimeSpan.FromMinutes(editingMinutes);
        wordCount = BinaryHelper.dvx(stream);
        charCount = BinaryHelper.dvx(stream);
        pageCount = BinaryHelper.dwa(stream);
        paragraphCount = BinaryHelper.dvx(stream);

        // Unpacked the same way as the footnote word: 0x0009 gives restart 1 and start number 2.
        endnoteFlags = BinaryHelper.dvy(stream);
        endnoteRestart = (byte)(endnoteFlags & 3);
        endnoteStartNumber = (endnoteFlags & 0xFFFC) >> 2;

        // Example: 0x1046 gives endnote position 2, footnote format 1, endnote format 1 and
        // shading on.
        noteFormatFlags = BinaryHelper.dvy(stream);
        footnoteNumberFormat = (byte)((noteFormatFlags & 0x003C) >> 2);
        endnoteNumberFormat = (byte)((noteFormatFlags & 0x03C0) >> 6);
        endnotePosition = (byte)(noteFormatFlags & 3);
        shadeFormFields = (noteFormatFlags & 4096) == 4096;

        lineCount = BinaryHelper.dvx(stream);
        wordCountWithSubdocs = BinaryHelper.dvx(stream);
        charCountWithSubdocs = BinaryHelper.dvx(stream);
        pageCountWithSubdocs = BinaryHelper.dwa(stream);
        paragraphCountWithSubdocs = BinaryHelper.dvx(stream);
        lineCountWithSubdocs = BinaryHelper.dvx(stream);
        protectionKey = BinaryHelper.dvz(stream);
        viewFlags = BinaryHelper.dvy(stream);

        // Each later sub-block is read only when totalSize reaches its threshold; the checks run
        // in ascending order because the sub-blocks follow one another in the stream.
        if (totalSize >= 88)
        {
            SectionData.rdg(stream);
        }

        if (totalSize >= 500)
        {
            StyleData.rep(stream);
        }

        if (totalSize >= 544)
        {
            FontData.rfz(stream);
        }

        if (totalSize >= 594)
        {
            ListData.rhq(stream);
        }

        // When the block is too short to hold view data, view protection is derived from the lock
        // flags instead. lockComments wins over protectionEnabled, which wins over lockRevisions,
        // and the codes 1, 2 and 0 match those the Protection setter uses.
        if (totalSize >= 616)
        {
            ViewData.rja(stream);
        }
        else if (lockComments)
        {
            ViewData.rjr(true);
            ViewData.rja((byte)1);
        }
        else if (protectionEnabled)
        {
            ViewData.rjr(true);
            ViewData.rja((byte)2);
        }
        else if (lockRevisions)
        {
            ViewData.rjr(true);
            ViewData.rja((byte)0);
        }

        if (totalSize > 674)
        {
            CompatData.rjx(stream);
        }

        // Bytes left between the current position and offset + totalSize are kept in CustomData. A
        // block of 700 bytes whose known fields end after 690 bytes keeps the last 10.
        if (totalSize > (int)stream.Position - offset)
        {
            int length = totalSize - ((int)stream.Position - offset);
            CustomData = new byte[length];
            stream.Read(CustomData, 0, length);
        }
    }

    #region Properties

    /// <summary>
    /// Created on first access with this instance as owner; the same lazy pattern is used by every
    /// store property below.
    /// </summary>
    internal SectionStore SectionData
    {
        get
        {
            if (sectionStore == null)
                sectionStore = new SectionStore(this);
            return sectionStore;
        }
    }

    internal StyleStore StyleData
    {
        get
        {
            if (styleStore == null)
                styleStore = new StyleStore(this);
            return styleStore;
        }
    }

    internal FontTable2 FontData
    {
        get
        {
            if (fontTable == null)
                fontTable = new FontTable2(this);
            return fontTable;
        }
    }

    internal ListStore ListData
    {
        get
        {
            if (listStore == null)
                listStore = new ListStore(this);
            return listStore;
        }
    }

    internal ViewStore ViewData
    {
        get
        {
            if (viewStore == null)
                viewStore = new ViewStore(this);
            return viewStore;
        }
    }

    internal CompatStore CompatData
    {
        get
        {
            if (compatStore == null)
                compatStore = new CompatStore(this);
            return compatStore;
        }
    }

    internal ShapeStore ShapeData
    {
        get
        {
            if (shapeStore == null)
                shapeStore = new ShapeStore(this);
            return shapeStore;
        }
    }

    /// <summary>
    /// Read and written through the style store.
    /// </summary>
    internal byte BulletLevel
    {
        get { return (byte)StyleData.rfb(); }
        set
        {
            // The guard tests the current value from rfb, not the incoming one, so the new value
            // itself is not range-checked.
            if (StyleData.rfb() >= 0 && StyleData.rfb() < 5)
                StyleData.res((ushort)value);
        }
    }

    internal byte NumberingLevel
    {
        get { return (byte)StyleData.rfl(); }
        set
        {
            if (StyleData.rfl() >= 0 && StyleData.rfl() < 5)
                StyleData.rey((ushort)value);
        }
    }

    internal byte EndnotePosition
    {
        get { return endnotePosition; }
        set { endnotePosition = value; }
    }

    internal int EndnoteStartNumber
    {
        get { return endnoteStartNumber; }
        set { endnoteStartNumber = value; }
    }

    internal byte EndnoteRestart
    {
        get { return endnoteRestart; }
        set
        {
            // The condition checks the current endnoteRestart, not the incoming value.
            if (endnoteRestart < 3 && endnoteRestart >= 0)
                endnoteRestart = value;
        }
    }

    internal ProofState ProofingState
    {
        get { return proofState; }
        set { proofState = value; }
    }

    internal int FootnoteStartNumber
    {
        get { return footnoteStartNumber; }
        set { footnoteStartNumber = value; }
    }

    internal byte FootnoteRestart
    {
        get { return footnoteRestart; }
        set
        {
            // Values of 3 and above are ignored without an error, keeping the value within its
            // 2-bit field.
            if (value >= 0 && value < 3)
                footnoteRestart = value;
        }
    }

    internal byte FootnotePosition
    {
        get { return footnotePosition; }
        set
        {
            if (value >= 0 && value < 3)
                footnotePosition = value;
        }
    }

    /// <summary>
    /// Decodes the protection type from the three lock flags together with the view store's state.
    /// </summary>
    internal ProtectionType Protection
    {
        get
        {
            // A 7 from rjs, or rjo returning false, means no protection whatever the flags say.
            // After that, form fields are checked first, then reading or comments under
            // lockComments, then revisions.
            if (!ViewData.rjo() || ViewData.rjs() == 7)
                return ProtectionType.NoProtection;
            if (protectionEnabled && ViewData.rjs() == 2)
                return ProtectionType.AllowOnlyFormFields;
            if (lockComments)
            {
                if (ViewData.rix() && ViewData.rjs() == 3)
                    return ProtectionType.AllowOnlyReading;
                if (ViewData.rjs() == 1)
                    return ProtectionType.AllowOnlyComments;
            }
            if (lockRevisions && ViewData.rjs() == 0)
                return ProtectionType.AllowOnlyRevisions;
            return ProtectionType.NoProtection;
        }
        set
        {
            // All flags are cleared and the view store reset to code 3 before the chosen type is
            // applied, so only one protection mode is set afterwards.
            lockComments = false;
            protectionEnabled = false;
            lockRevisions = false;
            ViewData.rjr(false);
            ViewData.rja((byte)3);

            switch (value)
            {
                case ProtectionType.NoProtection:
                    break;
                case ProtectionType.AllowOnlyRevisions:
                    ViewData.rjr(true);
                    ViewData.rja((byte)0);
                    lockRevisions = true;
                    break;
                case ProtectionType.AllowOnlyComments:
                    ViewData.rjr(true);
                    ViewData.rja((byte)1);
                    lockComments = true;
                    break;
                case ProtectionType.AllowOnlyFormFields:
                    ViewData.rjr(true);
                    ViewData.rja((byte)2);
                    protectionEnabled = true;
                    break;
                case ProtectionType.AllowOnlyReading:
                    lockComments = true;
                    ViewData.riy(true);
                    ViewData.rjr(true);
                    ViewData.rja((byte)3);
                    break;
                default:
                    // By this point the flags have already been cleared, so an invalid value
                    // leaves the settings unprotected as well as throwing.
                    throw new ArgumentException("Invalid protection type.");
            }

            if (Protection != ProtectionType.NoProtection && protectionKey == 0u)
                protectionKey = 0u;
        }
    }

    internal uint ProtectionKey
    {
        get { return protectionKey; }
    }

    internal bool FacingPages
    {
        get { return facingPages; }
        set { facingPages = value; }
    }

    internal byte ViewKind
    {
        // The setters below clear their bit field and then add the new value, so a value wider
        // than its field carries into the neighbouring bits.
        get { return (byte)(viewFlags & 7); }
        set
        {
            viewFlags &= 65528;
            viewFlags += value;
        }
    }

    internal ushort ZoomPercent
    {
        // Mask 4088 selects bits 3-11, so the zoom ranges from 0 to 511; 801 reads as 100.
        get { return (ushort)((viewFlags & 4088) >> 3); }
        set
        {
            viewFlags &= 61447;
            viewFlags += (ushort)(value << 3);
        }
    }

    internal byte ZoomType
    {
        // Mask 12288 selects bits 12-13, giving values 0 to 3.
        get { return (byte)((viewFlags & 12288) >> 12); }
        set
        {
            viewFlags &= 53247;
            viewFlags += (ushort)(value << 12);
        }
    }

    internal byte GutterPosition
    {
        get { return (byte)((viewFlags & 32768) >> 15); }
        set
        {
            // The mask -32769 clears only bit 15 before the new gutter bit is added.
            viewFlags = (ushort)(viewFlags & -32769);
            viewFlags += (ushort)(value << 15);
        }
    }

    internal ushort DefaultTabStop
    {
        get { return defaultTabStop; }
        set { defaultTabStop = value; }
    }

    internal byte OptionFlags
    {
        get { return optionFlags; }
        set { optionFlags = value; }
    }

    internal int HyphenationZone
    {
        get { return hyphenationZone; }
        set { hyphenationZone = value; }
    }

    internal int ConsecutiveHyphenLimit
    {
        get { return consecutiveHyphenLimit; }
        set { consecutiveHyphenLimit = value; }
    }

    internal bool HyphenateCaps
    {
        // HyphenateCaps uses bit 3 of optionFlags, so the default value 8 starts with it on.
        get { return ((optionFlags & 8) >> 3) != 0; }
        set { optionFlags = (byte)((optionFlags & 247) | ((value ? 1 : 0) << 3)); }
    }

    internal bool AutoHyphenation
    {
        get { return ((optionFlags & 16) >> 4) != 0; }
        // AutoHyphenation uses bit 4; the masks 247 and 239 clear just that one bit before it is
        // set again.
        set { optionFlags = (byte)((optionFlags & 239) | ((value ? 1 : 0) << 4)); }
    }

    internal byte[] ExtraData
    {
        get { return CustomData; }
        set { CustomData = value; }
    }

    internal bool MirrorMargins
    {
        get { return mirrorMargins; }
        set { mirrorMargins = value; }
    }

    internal bool ShadeFormFields
    {
        get { return shadeFormFields; }
        set { shadeFormFields = value; }
    }

    internal bool TrackRevisions
    {
        get { return trackRevisions; }
        set { trackRevisions = value; }
    }

    #endregion

    /// <summary>
    /// The ticks are copied into new DateTime values; Write later packs these, and the editing
    /// time, into the block.
    /// </summary>
    internal void UpdateFromDocument(BuiltinDocumentProperties builtinDocumentProperties)
    {
        createdTime = new DateTime(builtinDocumentProperties.CreateDate.Ticks);
        lastModifiedTime = new DateTime(builtinDocumentProperties.LastSaveDate.Ticks);
        lastPrinted = new DateTime(builtinDocumentProperties.LastPrinted.Ticks);
        totalEditingTime = builtinDocumentProperties.TotalEditingTime;
    }

    /// <summary>
    /// Writes the block at the stream's current position and returns the number of bytes written,
    /// including the sub-stores and CustomData.
    /// </summary>
    internal int Write(Stream stream)
    {
        // Widow control is always written as on, whatever was read.
        widowControl = true;
        long startOffset = stream.Position;

        // The local names are swapped compared with the constructor, but the bit layout of each
        // word matches what it reads.
        int flags = 0;
        flags |= facingPages ? 0x0001 : 0;
        flags |= widowControl ? 0x0002 : 0;
        flags |= mailMergeMainDoc ? 0x0004 : 0;
        flags |= suppression << 3;
        flags |= footnotePosition << 5;
        flags |= unusedBit << 7;
        flags |= headerFooterFlags << 8;
        BinaryHelper.dvw(stream, (ushort)flags);

        flags = 0;
        flags |= footnoteRestart;
        // The start number is shifted into bits 2-15 and cast to ushort, so only values up to
        // 16383 survive.
        flags |= footnoteStartNumber << 2;
        BinaryHelper.dvw(stream, (ushort)flags);

        // Position 6 always passes through dvw with false; position 7 gets false for None and true
        // for Dirty, and Clean leaves it as it is.
        outlineFlags = (byte)BinaryHelper.dvw((int)outlineFlags, 6, false);
        if (proofState == ProofState.None)
        {
            outlineFlags = (byte)BinaryHelper.dvw((int)outlineFlags, 7, false);
        }
        else if (proofState == ProofState.Dirty)
        {
            outlineFlags = (byte)BinaryHelper.dvw((int)outlineFlags, 7, true);
        }

        stream.WriteByte(outlineFlags);

        // Bit 7 of optionFlags is set or cleared to match trackRevisions, and all other bits are
        // written as they were read.
        if (trackRevisions)
        {
            optionFlags |= 128;
        }
        else
        {
            optionFlags = (byte)BinaryHelper.dvw((int)optionFlags, 128, 0);
        }

        stream.WriteByte(optionFlags);

        int fibBase = 0;
        fibBase |= backup ? 0x0001 : 0;
        fibBase |= exactWordCount ? 0x0002 : 0;
        fibBase |= paginateHidden ? 0x0004 : 0;
        fibBase |= paginateResults ? 0x0008 : 0;
        fibBase |= lockComments ? 0x0010 : 0;
        fibBase |= mirrorMargins ? 0x0020 : 0;
        fibBase |= readOnlyRecommended ? 0x0040 : 0;
        fibBase |= defaultTrueType ? 0x0080 : 0;
        fibBase |= suppressTopSpacing ? 0x0100 : 0;
        fibBase |= protectionEnabled ? 0x0200 : 0;
        fibBase |= displayFormFieldSelection ? 0x0400 : 0;
        fibBase |= showRevisions ? 0x0800 : 0;
        fibBase |= printRevisions ? 0x1000 : 0;
        fibBase |= lockVbaProject ? 0x2000 : 0;
        fibBase |= lockRevisions ? 0x4000 : 0;
        fibBase |= embedFonts ? 0x8000 : 0;
        BinaryHelper.dvw(stream, (ushort)fibBase);

        // The shape store writes at the same point where the constructor had it read, keeping the
        // two sides aligned.
        ShapeData.rpb(stream);
        BinaryHelper.dvw(stream, defaultTabStop);
        // These int fields are cast to ushort, so values outside 0-65535 lose their high bits.
        BinaryHelper.dvw(stream, (ushort)webCodePage);
        BinaryHelper.dvw(stream, (ushort)hyphenationZone);
        BinaryHelper.dvw(stream, (ushort)consecutiveHyphenLimit);
        BinaryHelper.dvw(stream, (ushort)spare);
        BinaryHelper.dvw(stream, WriteDateTime(createdTime));
        BinaryHelper.dvw(stream, WriteDateTime(lastModifiedTime));

        // A never-set last-printed date is written as zero instead of being packed.
        if (lastPrinted != DateTime.MinValue)
        {
            BinaryHelper.dvw(stream, WriteDateTime(lastPrinted));
        }
        else
        {
            BinaryHelper.dvx(stream, 0);
        }

        BinaryHelper.dvw(stream, (short)revisionNumber);

        // For a default-constructed instance with no editing time set, the default editingMinutes
        // of 0 is written.
        if (totalEditingTime != TimeSpan.MinValue)
            editingMinutes = (int)totalEditingTime.TotalMinutes;

        BinaryHelper.dvx(stream, editingMinutes);
        BinaryHelper.dvx(stream, wordCount);
        BinaryHelper.dvx(stream, charCount);
        BinaryHelper.dvw(stream, (short)pageCount);
        BinaryHelper.dvx(stream, paragraphCount);

        // endnoteFlags is rebuilt from scratch, so bits outside the restart and start-number
        // fields are dropped.
        endnoteFlags = 0;
        endnoteFlags |= endnoteRestart;
        endnoteFlags |= (ushort)(endnoteStartNumber << 2);
        BinaryHelper.dvw(stream, endnoteFlags);

        // The masks 3, 60 and 960 are the endnote-position, footnote-format and endnote-format
        // fields that the constructor reads, and other bits of noteFormatFlags are kept.
        noteFormatFlags = (ushort)BinaryHelper.dvw((int)noteFormatFlags, 3, (int)endnotePosition);
        noteFormatFlags = (ushort)BinaryHelper.dvw((int)noteFormatFlags, 60, (int)footnoteNumberFormat);
        noteFormatFlags = (ushort)BinaryHelper.dvw((int)noteFormatFlags, 960, (int)endnoteNumberFormat);

        if (shadeFormFields)
        {
            noteFormatFlags |= 4096;
        }
        else
        {
            noteFormatFlags = (ushort)BinaryHelper.dvw((int)noteFormatFlags, 4096, 0);
        }

        BinaryHelper.dvw(stream, noteFormatFlags);
        BinaryHelper.dvx(stream, lineCount);
        BinaryHelper.dvx(stream, wordCountWithSubdocs);
        BinaryHelper.dvx(stream, charCountWithSubdocs);
        BinaryHelper.dvw(stream, (short)pageCountWithSubdocs);
        BinaryHelper.dvx(stream, paragraphCountWithSubdocs);
        BinaryHelper.dvx(stream, lineCountWithSubdocs);
        BinaryHelper.dvw(stream, protectionKey);
        BinaryHelper.dvw(stream, viewFlags);

        // Unlike reading, every store is written whatever the original size; the lazy properties
        // create any store that was never read.
        SectionData.rdh(stream);
        StyleData.rel(stream);
        FontData.rfx(stream);
        ListData.rht(stream);
        ViewData.rjl(stream);
        CompatData.rkb(stream);

        if (CustomData != null)
        {
            stream.Write(CustomData, 0, CustomData.Length);
        }

        // The count covers only what this call wrote, so it may differ from the totalSize
        // originally read.
        return (int)(stream.Position - startOffset);
    }

    internal DocumentSettings Clone()
    {
        // A shallow copy: the clone shares the same store objects, which still refer to the
        // original owner, and the same CustomData array.
        return (DocumentSettings)MemberwiseClone();
    }

    internal void SetProtection(ProtectionType type, string password)
    {
        // The type is applied first; an empty or null password then clears the key even when
        // protection is on.
        Protection = type;
        if (String.IsNullOrEmpty(password))
        {
            protectionKey = 0u;
            return;
        }

        // For NoProtection with a password, the existing key is left as it was.
        if (type != ProtectionType.NoProtection)
            protectionKey = ChunkWriter3.veu(password);
    }

    /// <summary>
    /// Decodes a packed date: bits 0-5 minute, 6-10 hour, 11-15 day, 16-19 month and 20-28 years
    /// since 1900. Any field out of range returns the current time.
    /// </summary>
    private DateTime ReadDateTime(uint origin)
    {
        // num1 is the low word and num2 the high word.
        ushort num1 = (ushort)(origin & 65535u);
        ushort num2 = (ushort)((origin & 4294901760u) >> 16);
        int min = num1 & 0x3F;
        if (min < 0 || min > 59)
            return DateTime.Now;
        int hour = (num1 & 1984) >> 6;
        if (hour < 0 || hour > 23)
            return DateTime.Now;
        int day = (num1 & 0xF800) >> 11;
        if (day < 1 || day > 31)
            return DateTime.Now;
        int month = num2 & 0xF;
        if (month < 1 || month > 12)
            return DateTime.Now;
        // Nine bits give years from 1900 to 2411; the day-of-week bits 29-31 that WriteDateTime
        // sets are ignored here.
        int year = ((num2 & 8176) >> 4) + 1900;
        if (year < 1900 || year > 2411)
            return DateTime.Now;
        // The range checks do not cover a day past the month's end, such as day 31 in month 2; the
        // DateTime constructor throws for those.
        return new DateTime(year, month, day, hour, min, 0, 0);
    }

    /// <summary>
    /// Packs the layout that ReadDateTime decodes. Minute 30 and hour 14 give 30 | (14 &lt;&lt; 6)
    /// = 926 in the low bits.
    /// </summary>
    private uint WriteDateTime(DateTime date)
    {
        uint value = (uint)date.Minute;
        value |= (uint)(date.Hour << 6);
        value |= (uint)(date.Day << 11);
        value |= (uint)(date.Month << 16);
        value |= (uint)(date.Year - 1900 << 20);
        // The day of week is packed into bits 29-31.
        value |= GetDayNumber(date.DayOfWeek) << 29;
        return value;
    }

    private uint GetDayNumber(DayOfWeek day)
    {
        // Maps Monday to 1 through Saturday to 6; Sunday falls to the default and gives 0.
        switch (day)
        {
            case DayOfWeek.Monday:
                return 1u;
            case DayOfWeek.Tuesday:
                return 2u;
            case DayOfWeek.Wednesday:
                return 3u;
            case DayOfWeek.Thursday:
                return 4u;
            case DayOfWeek.Friday:
                return 5u;
            case DayOfWeek.Saturday:
                return 6u;
            default:
                return 0u;
        }
    }

    /// <summary>
    /// Create a XOR password verifier.
    /// </summary>
    /// <param name="pass">A string of password.</param>
    /// <returns>A ushort XOR password verifier.</returns>
    internal static ushort CreatePasswordVerifierByMethod1(string pass)
    {
        ushort XOR = 0;
        // Null throws and more than 15 characters throws; an empty string skips the loop and
        // returns 0 ^ 0 ^ XorStoredPasswordConstant.
        if (null == pass)
            throw new ArgumentNullException("s");
        if (pass.Length > 15)
            throw new ArgumentOutOfRangeException("encryptionKey" + 15.ToString());
        // Each character's low 15 bits are rotated left by its 1-based position and XORed in. For
        // "A" (0x41), bits 0 and 6 move to bits 1 and 7, giving 0x82; then 0x82 ^ 1 ^ 0xCE4B =
        // 0xCEC8.
        for (int i = 0; i < pass.Length; i++)
        {
            bool[] val = CreateByte(pass[i]);

            //inverting
            val = ByteSwitch(val, i + 1);
            ushort encryptedChar = CreatePasswordVerifier(val);

            //XOR
            XOR = (ushort)(XOR ^ encryptedChar);
        }

        //Difference generation
        return (ushort)(XOR ^ pass.Length ^ XorStoredPasswordConstant);
    }

    /// <summary>
    /// Create an array of boolean representing bit values of a char.
    /// </summary>
    /// <param name="tempchar">Character to be converted to boolean array.</param>
    /// <returns>boolean array representing the bit values of a char.</returns>
    private static bool[] CreateByte(char tempchar)
    {
        //I) Creation of Password byte

        bool[] ByteArray = new bool[15];
        // Only bits 0-14 are taken, so bit 15 of a character never affects the verifier.
        ushort temp = Convert.ToUInt16(tempchar);
        ushort Filter = 1;
        // Index i of the array holds bit i, least significant first.
        for (int i = 0; i < 15; i++)
        {
            ByteArray[i] = ((temp & Filter) == Filter) ? true : false;
            Filter = (ushort)(Filter << 1);
        }
        return ByteArray;
    }

    /// <summary>
    /// Returns the ushort value of bool array.
    /// </summary>
    /// <param name="bool_Array">Bool array containing the bit values.</param>
    /// <returns>A ushort value repesenting 16 bit value.</returns>
    private static ushort CreatePasswordVerifier(bool[] bool_Array)
    {
        ushort wordChar = 0;
        ushort multiplier = 1;
        if (bool_Array == null)
            throw new ArgumentNullException("bool_Array");
        // Arrays of up to 16 entries fit in a ushort; entry i adds 2 to the power of i.
        if (bool_Array.Length > 16)
            throw new ArgumentOutOfRangeException("bool_Array");
        for (int i = 0; i < bool_Array.Length; i++)
        {
            if (bool_Array[i])
            {
                wordChar = (ushort)(wordChar + multiplier);
            }
            multiplier = (ushort)(multiplier << 1);
        }
        return wordChar;
    }

    /// <summary>
    /// Switching of bits.
    /// </summary>
    /// <param name="bool_Array">A bool array of character.</param>
    /// <param name="k">Number of bits to be swiched.</param>
    /// <returns>A bool array representing the bit values of a character.</returns>
    private static bool[] ByteSwitch(bool[] bool_Array, int k)
    {
        if (bool_Array == null)
            throw new ArgumentNullException("bool_Array");
        // number of bits to be switched.
        bool[] temparray;
        // An empty array is returned as it is, before k is checked.
        if (bool_Array.Length == 0)
            return bool_Array;
        if (k < 0)
            throw new ArgumentOutOfRangeException("k");
        temparray = new bool[bool_Array.Length];
        for (int i = 0; i < bool_Array.Length; i++)
        {
            // Element i moves to (i + k) mod length, a left rotation. With 15 bits and k = 1, bit
            // 14 wraps round to bit 0, and k values of length or more wrap too.
            int index = (i + k) % bool_Array.Length;
            temparray[index] = bool_Array[i];
        }
        return temparray;
    }

    /// <summary>
    /// Rounds up to the next multiple of the alignment value.
    /// </summary>
    /// <param name="startbit">Value to align.</param>
    /// <param name="alignVal">Alignment value.</param>
    /// <returns>The aligned value.</returns>
    internal static int AlignNum(int startbit, int alignVal)
    {
        int tempVal;
        if (alignVal == 0)
            throw new ArgumentOutOfRangeException("alignVal");
        // An exact multiple still moves up a full step: AlignNum(8, 4) is 12, and AlignNum(10, 4)
        // is 10 - 2 + 4 = 12.
        tempVal = startbit % alignVal;
        return startbit - tempVal + alignVal;
    }
}
