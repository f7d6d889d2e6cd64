/*
 * Groups the tokens that DecoderBase produces into runs of one segment kind and keeps a nested
 * symbol and code state in step with them. DecodeNextSymbol copies tokens from afo into the shared
 * stats array until the kind changes, then hands the run's byte range to EscapeDecoder. On the way
 * it updates DecodeState when it meets a group opening (8192), a group closing (12288) or a
 * table-flagged control token (20480). ReadInput refills the base buffer from either a Stream or a
 * ByteSink. Control keywords fill a symbol table (entries plus symbolIndex), and SyncState turns
 * the selected entry into the code passed to afr. DecodeState keeps a copy-on-write frame stack so
 * that closing a group brings back the outer values, and Restart must run before the decoder is
 * reused.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// Builds on DecoderBase, reading its byte buffer through aga() and the token last produced through
/// afo, and adds run grouping, a symbol table and a nested state driven by control tokens.
/// </summary>
internal class StreamDecoder : DecoderBase
{
    /// <summary>
    /// Running total of bytes taken from either source in ReadInput; ResetState and Restart leave
    /// it unchanged.
    /// </summary>
    private int totalBytesRead = 0;
    /// <summary>
    /// Symbol given by keyword 279; when keyword 112 later defines an entry with this symbol, that
    /// entry's index becomes the state's primary code.
    /// </summary>
    private short preferredSymbol;
    /// <summary>
    /// Direct map from a small non-negative symbol to its entry index, with -1 for undefined;
    /// symbols at or above its length are found by a linear scan in FindEntryIndex instead.
    /// </summary>
    private short[] symbolIndex;
    /// <summary>
    /// Bytes gathered from kind-7 runs while the mode is Pending; CloseGroup and keyword 112 read a
    /// value from it with hgy() and then replace it with a default queue.
    /// </summary>
    private ByteQueue pendingBytes;
    /// <summary>
    /// Symbol table grown by doubling in keyword 112; ResetState puts a fallback entry (symbol -1,
    /// code 1252) at index 0, which primary code 0 and SyncState fall back to.
    /// </summary>
    private SymbolEntry[] entries;
    /// <summary>
    /// Number of used slots in entries; slots beyond it may still hold old data after ResetState,
    /// but lookups never reach them.
    /// </summary>
    private short entryCount = 0;
    /// <summary>
    /// True when afo holds a token that was read but kept out of the last run; the next
    /// DecodeNextSymbol stores it first instead of reading a new one.
    /// </summary>
    private bool hasCarry = false;
    /// <summary>
    /// Notified after each non-empty Read from the Stream source; the ByteSink path does not call
    /// it.
    /// </summary>
    private IFlushListener flushListener;
    /// <summary>
    /// Exactly one of input and sink is set by the constructors; ReadInput picks its source by
    /// testing sink for null.
    /// </summary>
    private Stream input;
    private ByteSink sink;
    /// <summary>
    /// Tokens of the current run, refilled from index 0 on every DecodeNextSymbol call;
    /// EscapeDecoder receives the same array reference, so it sees each new run without a copy.
    /// </summary>
    private FileStat[] stats;
    private int statCount = 0;
    /// <summary>
    /// A mutable struct kept in a field: calls such as state.SetIndex change the field in place, so
    /// copying it into a local would make changes that are silently lost.
    /// </summary>
    private DecodeState state;
    private bool compact = false;
    private EscapeDecoder escapeDecoder;

    /// <summary>
    /// fromSink tells the constructor to treat source as a ByteSink; the cast through object throws
    /// InvalidCastException at run time if the object is not one.
    /// </summary>
    internal StreamDecoder(Stream source, bool fromSink, int bufferSize, IFlushListener listener)
        : base(bufferSize)
    {
        this.flushListener = listener;

        if (fromSink)
        {
            this.sink = (ByteSink)(object)source;
        }
        else
        {
            this.input = source;
        }

        this.stats = new FileStat[this.compact ? 15 : 256];
        // EscapeDecoder is built from the base buffer and the stats array, so stats must be
        // allocated first.
        this.escapeDecoder = new EscapeDecoder(this.aga(), this.stats);
        this.entries = new SymbolEntry[this.compact ? 5 : 16];
        this.symbolIndex = new short[this.compact ? 9 : 65];
        // Must come last, because ResetState writes to escapeDecoder, entries and symbolIndex, all
        // created above.
        this.ResetState();
    }

    /// <summary>
    /// Variant that passes a parent to the base class, always reads from a Stream and always uses
    /// the full-size tables.
    /// </summary>
    internal StreamDecoder(Stream source, int bufferSize, IFlushListener listener, DecoderBase parent)
        : base(bufferSize, parent)
    {
        this.flushListener = listener;
        this.input = source;
        this.stats = new FileStat[256];
        this.escapeDecoder = new EscapeDecoder(this.aga(), this.stats);
        this.entries = new SymbolEntry[16];
        this.symbolIndex = new short[65];
        this.ResetState();
    }

    /// <summary>
    /// Keeps the loop in DecodeNextSymbol below stats.Length - 1; with 256 slots, a run gathers at
    /// most 255 tokens there before it is cut and continued on the next call.
    /// </summary>
    private bool HasRoom()
    {
        return this.statCount < this.stats.Length - 1;
    }

    /// <summary>
    /// These accessors index entries directly with no bounds check; callers must pass an index
    /// below entries.Length, and only indexes below entryCount refer to defined entries.
    /// </summary>
    internal byte GetEntryKind(short index)
    {
        return this.entries[index].Kind;
    }

    internal int GetEntryValue(short index)
    {
        return this.entries[index].Code;
    }

    internal EntryCategory GetEntryCategory(short index)
    {
        return this.entries[index].Category;
    }

    internal short GetEntrySymbol(short index)
    {
        return this.entries[index].Symbol;
    }

    /// <summary>
    /// Returns -1 for negative or unknown symbols. A symbol below symbolIndex.Length (65 in full
    /// size) is one array read, for example symbol 3 gives symbolIndex[3]. A larger symbol such as
    /// 200 is matched by scanning entries from the newest one back to index 0. Keyword 112 only
    /// adds a symbol when this returns a negative value, so each symbol appears at most once.
    /// </summary>
    internal short FindEntryIndex(short symbol)
    {
        if (symbol < 0)
        {
            return -1;
        }

        if (symbol < this.symbolIndex.Length)
        {
            return this.symbolIndex[symbol];
        }

        for (int i = this.entryCount - 1; i >= 0; i--)
        {
            if (this.entries[i].Symbol == symbol)
            {
                return (short)i;
            }
        }

        return -1;
    }

    internal EntryRecord GetEntryRecord(short index)
    {
        return this.entries[index].Record;
    }

    /// <summary>
    /// Returns the decoder to its initial symbol and state tables; callers that rely on a fresh
    /// table (the constructors and Restart) must call this after the base is ready.
    /// </summary>
    private void ResetState()
    {
        this.statCount = 0;
        this.hasCarry = false;
        this.escapeDecoder.Reset();

        // Creates the fallback entry at index 0 that primary code 0 points to, so a lookup has a
        // valid entry even before any keyword 112 runs.
        this.entries[0].Assign(-1, 1252);
        this.entryCount = 1;

        // Only symbolIndex needs clearing, because FindEntryIndex never scans past entryCount.
        for (int i = 0; i < this.symbolIndex.Length; i++)
        {
            this.symbolIndex[i] = -1;
        }

        // DecodeState.Reset clears the nesting depth, the frame stack and the codes, and it resets
        // Current through ResetFrame.
        this.state.Reset();
    }

    /// <summary>
    /// Returns the segment kind of the next run and sets EscapeDecoder and afv to its byte range. A
    /// return of 0 from the read-failure path means no input could be fetched. Kinds up to 4 (0
    /// included) close the run right after the token that set them, so such runs hold one token. A
    /// run of kind above 4 also takes kind-0 tokens and ends at the first token of a different
    /// non-zero kind, which is carried to the next call.
    /// </summary>
    internal ushort DecodeNextSymbol()
    {
        ushort trailing = 0;
        ushort kind = 0;
        int length;
        this.statCount = 0;

        // A token carried over from the last call is stored first and has its state effects
        // applied here, because it was not stored when it ended the previous run.
        if (this.hasCarry)
        {
            kind = EscapeDecoder.GetSegmentKind(this.afo.FileType);
            this.stats[this.statCount++] = this.afo;
            this.hasCarry = false;

            if (this.afo.FileType == 8192)
            {
                this.state.IncrementNesting();
            }
            else if (this.afo.FileType == 12288)
            {
                this.CloseGroup();
            }
            else if (this.afo.FileType == 20480 && ElementTable2.ecd[this.afo.Permissions].epe)
            {
                this.HandleControl();
            }

            // A carried token of kind 0 to 4 forms its own run at once; its length is age() -
            // agf(), and no trailing bytes are excluded.
            if (kind <= 4)
            {
                length = this.age() - this.agf();
                this.escapeDecoder.Initialize(kind, this.statCount, this.agf(), this.age() - this.agf());
                this.afv(length);
                return kind;
            }
        }

        // When more input is needed and ReadInput fails, a carried token stays in afo and hasCarry
        // is set again, so it is stored once more on the next call.
        if (!this.afx() && this.agc() && !this.ReadInput(true))
        {
            if (this.statCount != 0)
            {
                this.hasCarry = true;
            }

            this.escapeDecoder.Reset();
            return 0;
        }

        // Each pass reads the token in afo after a successful afu() call. The loop stops when
        // stats has no room, when afu() returns false, on a kind change, or after a token of kind
        // 4 or lower.
        while (this.HasRoom() && this.afu())
        {
            ushort current = EscapeDecoder.GetSegmentKind(this.afo.FileType);

            if (kind == 0)
            {
                kind = current;
            }
            else if (current != kind && current != 0)
            {
                this.hasCarry = true;
                trailing = this.afo.Device;
                break;
            }

            this.stats[this.statCount++] = this.afo;

            // The group and control handling here matches the carried-token path above, so a token
            // affects the state when it is stored, whatever its position in a run.
            if (this.afo.FileType == 8192)
            {
                this.state.IncrementNesting();
            }
            else if (this.afo.FileType == 12288)
            {
                this.CloseGroup();
            }
            else if (this.afo.FileType == 20480 && ElementTable2.ecd[this.afo.Permissions].epe)
            {
                this.HandleControl();
            }

            if (kind <= 4)
            {
                break;
            }
        }

        // A run whose kind stayed 0 is reported as kind 5; this also covers a call that stored no
        // tokens because afu() returned false at once.
        if (kind == 0)
        {
            kind = 5;
        }
        else if (kind == 7)
        {
            this.escapeDecoder.SetCodePage(this.afd, this.afe);

            // While Pending with an empty queue, the run's content goes into pendingBytes. For
            // each stored token, type 28672 copies its Device bytes from the buffer, and other
            // types except 0 and 40960 add one byte 255. The offset advances by every token's
            // Device. For example, tokens of sizes 3 (28672) and 5 (other) copy the bytes at
            // agf()..agf()+2, queue 255 and leave offset at agf()+8.
            if (this.state.GetMode() == StreamMode.Pending && !this.pendingBytes.hgz())
            {
                int offset = this.agf();

                for (int i = 0; i < this.statCount; i++)
                {
                    if (this.stats[i].FileType == 28672)
                    {
                        for (int j = 0; j < this.stats[i].Device; j++)
                        {
                            this.pendingBytes.hgy(this.aga()[offset + j]);
                        }
                    }
                    else if (this.stats[i].FileType != 0 && this.stats[i].FileType != 40960)
                    {
                        this.pendingBytes.hgy((byte)255);
                    }

                    offset += this.stats[i].Device;
                }
            }
            else if (!this.hasCarry && this.afi && this.stats[this.statCount - 1].FileType != 0)
            {
                this.hasCarry = true;
                trailing = this.afo.Device;
                this.statCount--;
            }
        }

        // Length covers the buffer from agf() to age(), minus a carried token's bytes; for example
        // agf() 100, age() 140 and trailing 6 give 34.
        length = this.age() - trailing - this.agf();
        this.escapeDecoder.Initialize(kind, this.statCount, this.agf(), length);
        this.afv(length);
        return kind;
    }

    /// <summary>
    /// Handles a group close. An unmatched close at depth 0 is ignored. Otherwise the mode and
    /// index of the closing frame are read before RestoreFrame replaces Current, because the
    /// decision below needs them.
    /// </summary>
    private void CloseGroup()
    {
        if (this.state.NestingDepth == 0)
        {
            return;
        }

        short index = this.state.GetIndex();
        StreamMode mode = this.state.GetMode();
        this.state.RestoreFrame();

        // A Pending frame whose outer frame is also Pending passes its entry index outward so that
        // the outer frame keeps building the same entry. When the outer frame is not Pending, the
        // entry is finalised instead.
        if (mode == StreamMode.Pending)
        {
            if (this.state.GetMode() == StreamMode.Pending)
            {
                this.state.SetIndex(index);
            }
            else
            {
                if (index >= 0)
                {
                    // The value queued from the group's kind-7 runs becomes the entry's ValueKind;
                    // an entry of kind 10 whose result is 0 gets 3 instead.
                    this.entries[index].ValueKind = this.pendingBytes.hgy();

                    if (this.entries[index].ValueKind == 0 && this.entries[index].Kind == 10)
                    {
                        this.entries[index].ValueKind = (CharsetKind)3;
                    }
                }

                this.pendingBytes = default(ByteQueue);
                this.state.SetIndex((short)0);
                this.state.SetOffset((short)0);

                // If aff is still 0, it is taken from the pending code or else the default code,
                // and either one is skipped when it is -1 or 1033.
                if (this.aff == 0)
                {
                    short pending = this.state.GetPendingCode();
                    short fallback = this.state.GetDefaultCode();

                    if (pending != -1 && pending != 1033)
                    {
                        this.aff = CharTable2.hcz(CharTable2.hcx(pending));
                    }
                    else if (fallback != -1 && fallback != 1033)
                    {
                        this.aff = CharTable2.hcz(CharTable2.hcx(fallback));
                    }
                }

                this.SyncState();
            }
        }

        // Whatever the branch, the restored frame's code, kind, status and mark are pushed back to
        // the base members, so output follows the outer group's settings.
        this.afr(this.state.GetCode(), this.state.GetKind());
        this.afc = this.state.GetStatus();
        this.afa = this.state.GetMark();
    }

    /// <summary>
    /// Dispatches the control keyword held in afo.Permissions, with afo.Position as its numeric
    /// parameter; keywords not listed are ignored. Many cases do something only in a given
    /// StreamMode or only for a token with IsSticky set.
    /// </summary>
    private void HandleControl()
    {
        int value = this.afo.Position;
        short keyword = this.afo.Permissions;
        short index;
        EncodingProvider provider;

        switch (keyword)
        {
            // Leaves Pending for Aborted; SetMode saves the frame first when it is shared with
            // outer groups.
            case 1:
                if (this.afo.IsSticky && this.state.GetMode() == StreamMode.Pending)
                {
                    this.state.SetMode(StreamMode.Aborted);
                }
                return;

            case 18:
            case 30:
            case 48:
            case 71:
            case 92:
            case 93:
            case 265:
            case 307:
                this.UpdateCategory();
                return;

            // In Pending with a current entry, sets the entry's Kind from the value and its Code
            // from that Kind. Unless the state is suspended or the code is 42, that code becomes
            // the active one and fills aff when aff is still unset.
            case 34:
                if (this.state.GetMode() != StreamMode.Pending)
                {
                    return;
                }

                index = this.state.GetIndex();

                if (index < 0)
                {
                    return;
                }

                this.entries[index].Kind = CharTable2.hcv(value);
                this.entries[index].Code = CharTable2.hcz(this.entries[index].Kind);

                if (!this.state.IsSuspended() && this.entries[index].Code != 42)
                {
                    this.state.SetCode(this.entries[index].Code);
                    this.state.SetKind((CharsetKind)0);

                    if (this.aff == 0)
                    {
                        this.aff = this.state.GetCode();
                    }

                    this.afr(this.state.GetCode(), this.state.GetKind());
                }

                // The entry's kind becomes the pending kind only when no kind accepted by hcw was
                // recorded before, so the first qualifying kind is kept.
                if (CharTable2.hcw(value) && !CharTable2.hcw(this.state.GetPendingKind()))
                {
                    this.state.SetPendingKind(this.entries[index].Kind);
                }
                return;

            // Marks the state finished, which makes CanContinue false once a stop has been seen,
            // unless a toggle was seen as well.
            case 37:
            case 291:
            case 328:
                this.state.Finish();
                return;

            // Outside Pending, selects a symbol through ApplySymbol, using the primary code when
            // the symbol is unknown. Inside Pending, a value from 0 to 2 is stored as the current
            // entry's Record.
            case 42:
                if (this.state.GetMode() != StreamMode.Pending)
                {
                    index = this.FindEntryIndex((short)value);

                    if (index == -1)
                    {
                        index = this.state.GetPrimaryCode();
                    }

                    this.ApplySymbol(ref index);
                }
                else if (this.state.GetIndex() >= 0 && value >= 0 && value <= 2)
                {
                    this.entries[this.state.GetIndex()].Record = (EntryRecord)value;
                }
                return;

            case 59:
            case 213:
                this.ApplyDefaultCode(value, out provider);
                return;

            case 70:
            case 237:
            case 280:
                this.ApplyPrimaryValue(value);
                return;

            // Only values from 0 to 2 that differ from the frame's mark are applied; the mark is
            // mirrored into afa.
            case 80:
                if (value >= 0 && value <= 2 && this.state.GetMark() != value)
                {
                    this.afa = (byte)value;
                    this.state.SetMark((byte)value);
                }
                return;

            case 94:
            case 136:
            case 221:
                this.ApplyTokenTarget();
                return;

            case 108:
            case 306:
                this.ApplyLowerFlags(value);
                return;

            // Outside Pending this selects a symbol, like keyword 42. Inside Pending it closes the
            // previous entry, finalising its ValueKind from the queue as CloseGroup does, and then
            // defines or reuses an entry for the value.
            case 112:
                if (this.state.GetMode() != StreamMode.Pending)
                {
                    index = this.FindEntryIndex((short)value);

                    if (index == -1)
                    {
                        index = this.state.GetPrimaryCode();
                    }

                    this.ApplySymbol(ref index);
                    return;
                }

                index = this.state.GetIndex();

                if (index >= 0)
                {
                    this.entries[index].ValueKind = this.pendingBytes.hgy();

                    if (this.entries[index].ValueKind == 0 && this.entries[index].Kind == 10)
                    {
                        this.entries[index].ValueKind = (CharsetKind)3;
                    }
                }

                this.pendingBytes = default(ByteQueue);

                // Values outside 0..32767 leave the current index unchanged and define nothing,
                // because the cast to short would wrap.
                if (value < 0 || value > 32767)
                {
                    return;
                }

                // An existing symbol just becomes current; otherwise this sets -1, and a new entry
                // is added below.
                this.state.SetIndex(this.FindEntryIndex((short)value));

                if (this.state.GetIndex() >= 0)
                {
                    return;
                }

                // The table doubles when full, for example from 16 to 32 slots; Array.Copy keeps
                // the used entries.
                if (this.entryCount == this.entries.Length)
                {
                    SymbolEntry[] grown = new SymbolEntry[this.entries.Length * 2];
                    Array.Copy(this.entries, grown, this.entryCount);
                    this.entries = grown;
                }

                // A symbol chosen earlier by keyword 279 becomes the primary code as soon as it is
                // defined; entryCount here is the index the new entry is about to get.
                if (this.preferredSymbol == (short)value)
                {
                    this.state.SetPrimaryCode(this.entryCount);
                }

                index = this.entryCount++;
                this.state.SetIndex(index);
                // The new entry starts with aff as its code and the default kind 9, which
                // SyncState and UpdateCategory treat as not yet specialised.
                this.entries[index].Assign((short)value, this.aff);
                this.entries[index].Symbol = (short)value;

                // Only small symbols go into the fast map; larger ones are found by the scan in
                // FindEntryIndex.
                if (this.entries[index].Symbol < this.symbolIndex.Length)
                {
                    this.symbolIndex[this.entries[index].Symbol] = index;
                }
                return;

            case 114:
            case 290:
                this.ApplyUpperFlags(value);
                return;

            case 133:
            case 163:
            case 286:
                this.ApplyToggleValue(value);
                return;

            // The value is recorded as the pending code only when tzf accepts it and hcy accepts
            // the kind hcx maps it to; ResetFrame prefers this code for Primary.
            case 148:
                if (EncodingProvider.tzf((short)value, out provider) && CharTable2.hcy(CharTable2.hcx((short)value)))
                {
                    this.state.SetPendingCode((short)value);
                }
                return;

            // aff takes values from 1 to 65534 unless keyword 270 has suspended code changes.
            case 164:
                if (value > 0 && value < 65535 && !this.state.IsSuspended())
                {
                    this.aff = (ushort)value;
                }
                return;

            case 168:
            case 184:
            case 264:
                this.ApplyStepValue(value);
                return;

            // Rebuilds the current frame from defaults and then recomputes the active code, so
            // values set earlier in this group are discarded.
            case 169:
                this.state.ResetFrame();
                this.SyncState();
                return;

            // Starts building entries: a sticky token in mode None switches to Pending with no
            // current entry (index -1), and a set aff is pushed to afr at once.
            case 174:
                if (this.afo.IsSticky && this.state.GetMode() == StreamMode.None)
                {
                    this.state.SetMode(StreamMode.Pending);
                    this.state.SetIndex((short)-1);

                    if (this.aff != 0 && !this.state.IsSuspended())
                    {
                        this.afr(this.aff, (CharsetKind)0);
                    }
                }
                return;

            // Keywords 209 and 267 finish Pending only when an entry is current, moving to Active
            // or Done respectively.
            case 209:
                if (this.afo.IsSticky && this.state.GetMode() == StreamMode.Pending && this.state.GetIndex() >= 0)
                {
                    this.state.SetMode(StreamMode.Active);
                }
                return;

            // Unlike keywords 42 and 112, this selects the symbol in every mode, Pending included.
            case 222:
                index = this.FindEntryIndex((short)value);

                if (index == -1)
                {
                    index = this.state.GetPrimaryCode();
                }

                this.ApplySymbol(ref index);
                return;

            // Accepts values from 1 to 65534. A value other than 42 that CodePageLookup cannot
            // resolve is replaced by aff. For example, an unknown 9999 with aff 1252 becomes 1252
            // below.
            case 239:
                if (value <= 0 || value >= 65535)
                {
                    return;
                }

                if (value != 42)
                {
                    Encoding encoding;

                    if (!CodePageLookup.TryGetEncodingByCodePage(value, out encoding))
                    {
                        value = this.aff;
                    }
                }

                if (!this.state.IsSuspended())
                {
                    this.state.SetCode((ushort)value);
                    this.state.SetKind((CharsetKind)0);

                    // Value 42 while Pending changes the state code but is not pushed to afr.
                    if (value != 42 || this.state.GetMode() != StreamMode.Pending)
                    {
                        this.afr((ushort)value, (CharsetKind)0);
                    }
                }

                if (this.state.GetMode() != StreamMode.Pending)
                {
                    return;
                }

                index = this.state.GetIndex();

                if (index < 0)
                {
                    return;
                }

                // Inside Pending the value is also stored on the current entry, and it fills aff
                // when aff is still 0, except for 42.
                this.entries[index].Code = (ushort)value;
                this.entries[index].Kind = CharTable2.hcw((ushort)value);

                if (this.aff == 0 && value != 42)
                {
                    this.aff = (ushort)value;
                }

                if (CharTable2.hcw(this.entries[index].Kind) && !CharTable2.hcw(this.state.GetPendingKind()))
                {
                    this.state.SetPendingKind(this.entries[index].Kind);
                }
                return;

            case 267:
                if (this.afo.IsSticky && this.state.GetMode() == StreamMode.Pending && this.state.GetIndex() >= 0)
                {
                    this.state.SetMode(StreamMode.Done);
                }
                return;

            // Only a sticky token at nesting depth 1 forces code 65001 into the state, aff and afr
            // and suspends the state. Only Reset clears the suspension, so keywords 34, 164 and
            // 239 and SyncState stop changing the code until ResetState.
            case 270:
                if (this.state.NestingDepth == 1 && this.afo.IsSticky)
                {
                    this.state.SetCode((ushort)65001);
                    this.state.SetKind((CharsetKind)0);
                    this.state.SetSuspended(true);
                    this.aff = (ushort)65001;
                    this.afr((ushort)65001, (CharsetKind)0);
                }
                return;

            // Remembers the symbol for keyword 112 and makes it the primary code at once if it is
            // already defined.
            case 279:
                if (value >= 0 && value <= 32767)
                {
                    this.preferredSymbol = (short)value;
                    index = this.FindEntryIndex((short)value);

                    if (index != -1)
                    {
                        this.state.SetPrimaryCode(index);
                    }
                }
                return;

            // Like keyword 222, but when the state is neither ready nor using token 255, only the
            // slot chosen by the current token is set. The token then goes back to 255 with no
            // SyncState, so the active code is not recomputed here.
            case 311:
                index = this.FindEntryIndex((short)value);

                if (index == -1)
                {
                    index = this.state.GetPrimaryCode();
                }

                if (this.state.IsReady() || this.state.GetToken() == (SizeUnit)255)
                {
                    this.ApplySymbol(ref index);
                    return;
                }

                if (this.state.GetToken() == (SizeUnit)4 && !CharTable2.hcy(this.GetEntryKind(index)))
                {
                    index = this.state.GetPrimaryCode();
                }

                this.state.SetTarget(index);
                this.state.SetToken((SizeUnit)255);
                return;
        }
    }

    /// <summary>
    /// Records the value as default code only when tzf accepts it; the provider goes back to the
    /// caller unused.
    /// </summary>
    private void ApplyDefaultCode(int value, out EncodingProvider provider)
    {
        if (EncodingProvider.tzf((short)value, out provider))
        {
            this.state.SetDefaultCode((short)value);
        }
    }

    /// <summary>
    /// Works only on the entry currently being built in Pending. The category comes from the
    /// keyword's table row, and keyword 265 turns the default kind 9 into 10.
    /// </summary>
    private void UpdateCategory()
    {
        if (this.state.GetMode() != StreamMode.Pending || this.state.GetIndex() < 0)
        {
            return;
        }

        this.entries[this.state.GetIndex()].Category = (EntryCategory)ElementTable2.ecd[this.afo.Permissions].epb;

        if (this.afo.Permissions == 265 && this.entries[this.state.GetIndex()].Kind == 9)
        {
            this.entries[this.state.GetIndex()].Kind = 10;
        }
    }

    /// <summary>
    /// The range keeps value * 10 within a short: 3276 gives 32760, while 3277 would give 32770 and
    /// overflow. The result is stored as both gap and step.
    /// </summary>
    private void ApplyStepValue(int value)
    {
        if (value < 0 || value > 3276)
        {
            return;
        }

        this.state.SetGap((short)(value * 10));
        this.state.SetStep(this.state.GetGap());
    }

    /// <summary>
    /// Keyword 163 records a toggle with value != 0; 286 records a stop with true and 133 with
    /// false, and each SetStop or SetToggle call flips its stored bit. The frame then reloads
    /// index, step and the active third and sixth flags from the side that HasMore selects. That
    /// side is width, span and the fourth and seventh flags when HasMore is true, or count, gap and
    /// the fifth and eighth flags otherwise.
    /// </summary>
    private void ApplyToggleValue(int value)
    {
        if (this.afo.Permissions != 163)
        {
            this.state.SetStop(this.afo.Permissions == 286);
        }
        else
        {
            this.state.SetToggle(value != 0);
        }

        if (this.state.HasMore())
        {
            if (this.state.GetWidth() != -1)
            {
                this.state.SetIndex(this.state.GetWidth());
            }

            if (this.state.GetSpan() != 0)
            {
                this.state.SetStep(this.state.GetSpan());
            }

            this.state.SetThirdFlag(this.state.IsFourthFlag());
            this.state.SetSixthFlag(this.state.IsSeventhFlag());
        }
        else
        {
            if (this.state.GetCount() != -1)
            {
                this.state.SetIndex(this.state.GetCount());
            }

            if (this.state.GetGap() != 0)
            {
                this.state.SetStep(this.state.GetGap());
            }

            this.state.SetThirdFlag(this.state.IsFifthFlag());
            this.state.SetSixthFlag(this.state.IsEighthFlag());
        }

        // Recomputes the active code, because the index may now point to another entry.
        this.SyncState();
    }

    /// <summary>
    /// Sets the token from the keyword's table row and makes the slot it selects current, when that
    /// slot is not -1. Step and the third and sixth flags come from the gap, fifth and eighth
    /// values; the active code is left to a later SyncState.
    /// </summary>
    private void ApplyTokenTarget()
    {
        this.state.SetToken((SizeUnit)ElementTable2.ecd[this.afo.Permissions].epb);

        if (this.state.ResolveTarget() != -1)
        {
            this.state.SetIndex(this.state.ResolveTarget());
        }

        if (this.state.GetGap() != 0)
        {
            this.state.SetStep(this.state.GetGap());
        }

        this.state.SetThirdFlag(this.state.IsFifthFlag());
        this.state.SetSixthFlag(this.state.IsEighthFlag());
    }

    /// <summary>
    /// Accepts values from 1 to 32767 that tzf knows and stores them as the frame's Primary. Only
    /// values that hdb accepts also set the pending kind, move token 0 to 1 and copy kinds above 20
    /// onto the current entry.
    /// </summary>
    private void ApplyPrimaryValue(int value)
    {
        if (value <= 0 || value > 32767)
        {
            return;
        }

        EncodingProvider provider;

        if (!EncodingProvider.tzf(value, out provider))
        {
            return;
        }

        this.state.SetPrimary((short)value);

        if (!CharTable2.hdb(value))
        {
            return;
        }

        this.state.SetPendingKind(CharTable2.hcx(value));

        if (this.state.GetToken() == 0)
        {
            this.state.SetToken((SizeUnit)1);
        }

        if (this.state.GetPendingKind() > 20 && this.state.GetIndex() >= 0)
        {
            this.entries[this.state.GetIndex()].Kind = this.state.GetPendingKind();
        }
    }

    /// <summary>
    /// With no stop or toggle in effect, both stored copies (fourth and fifth) are set; otherwise
    /// only the copy on the current HasMore side changes. The active third flag always follows the
    /// value.
    /// </summary>
    private void ApplyLowerFlags(int value)
    {
        bool enabled = value != 0;

        if (!this.state.CanContinue())
        {
            this.state.SetFifthFlag(enabled);
            this.state.SetFourthFlag(enabled);
        }
        else if (this.state.HasMore())
        {
            this.state.SetFourthFlag(enabled);
        }
        else
        {
            this.state.SetFifthFlag(enabled);
        }

        this.state.SetThirdFlag(enabled);
    }

    /// <summary>
    /// Mirrors ApplyLowerFlags for the seventh and eighth copies and the active sixth flag.
    /// </summary>
    private void ApplyUpperFlags(int value)
    {
        bool enabled = value != 0;

        if (!this.state.CanContinue())
        {
            this.state.SetEighthFlag(enabled);
            this.state.SetSeventhFlag(enabled);
        }
        else if (this.state.HasMore())
        {
            this.state.SetSeventhFlag(enabled);
        }
        else
        {
            this.state.SetEighthFlag(enabled);
        }

        this.state.SetSixthFlag(enabled);
    }

    /// <summary>
    /// Applies a selected entry index to the frame according to the current token and then makes it
    /// current. The ref parameter passes a primary-code replacement back to the caller. The index
    /// must be a valid entry, because GetEntryKind reads it unchecked.
    /// </summary>
    private void ApplySymbol(ref short symbol)
    {
        // With token 255 and both CanContinue and HasMore true, only width changes. Otherwise
        // offset always takes the index, and length or count takes it depending on whether hcy
        // accepts the entry's kind.
        if (this.state.GetToken() == (SizeUnit)255)
        {
            if (this.state.CanContinue() && this.state.HasMore())
            {
                this.state.SetWidth(symbol);
            }
            else
            {
                if (!this.state.CanContinue() && CharTable2.hcw(this.GetEntryKind(symbol)))
                {
                    this.state.SetWidth(symbol);
                }

                this.state.SetOffset(symbol);

                if (CharTable2.hcy(this.GetEntryKind(symbol)))
                {
                    this.state.SetLength(symbol);
                }
                else
                {
                    this.state.SetCount(symbol);
                }
            }
        }
        else
        {
            // For other tokens, token 4 only accepts entries whose kind hcy accepts and falls back
            // to the primary code. The slot chosen by the token gets the index, and the token goes
            // back to 255.
            if (this.state.GetToken() == (SizeUnit)4 && !CharTable2.hcy(this.GetEntryKind(symbol)))
            {
                symbol = this.state.GetPrimaryCode();
            }

            this.state.SetTarget(symbol);

            if (!this.state.CanContinue())
            {
                this.state.SetWidth(symbol);
            }

            this.state.SetToken((SizeUnit)255);
        }

        // Every path ends by making the symbol current and recomputing the active code through
        // SyncState.
        this.state.SetIndex(symbol);
        this.SyncState();
    }

    /// <summary>
    /// Refills the base buffer. afr(flush, out offset) gives how many bytes to request and where; 0
    /// means nothing is needed, and the call succeeds without reading. It returns false only when
    /// the sink reports failure, which makes DecodeNextSymbol return 0.
    /// </summary>
    internal bool ReadInput(bool flush)
    {
        int offset;
        int count = this.afr(flush, out offset);

        if (count == 0)
        {
            return true;
        }

        int read = 0;
        bool endOfData = false;

        if (this.sink == null)
        {
            // Stream.Read returning 0 is taken as the end of data; any other count is added to the
            // total and reported to the listener.
            read = this.input.Read(this.aga(), offset, count);

            if (read != 0)
            {
                endOfData = false;
                this.totalBytesRead += read;
                this.flushListener.__n5feceb66ffc86f38d952786c();
            }
            else
            {
                endOfData = true;
            }
        }
        else
        {
            byte[] data;
            int start;
            int available;

            if (!this.sink.__n5feceb66ffc86f38d952786c(out data, out start, out available, out endOfData))
            {
                return false;
            }

            // Copies at most what the buffer asked for and tells the sink how many bytes were
            // taken. For example, 4096 available and a count of 1024 copy 1024 bytes and leave
            // 3072 in the sink.
            read = Math.Min(available, count);

            if (read != 0)
            {
                Buffer.BlockCopy(data, start, this.aga(), offset, read);
                this.sink.__n6b86b273ff34fce19d6b804e(read);
                this.totalBytesRead += read;
            }
        }

        // Reports the bytes read and the end-of-data flag to the base, including a 0-byte read.
        this.afr(read, endOfData);
        return true;
    }

    /// <summary>
    /// afs() resets the base first, then ResetState clears this class's tables, so the decoder can
    /// start a new input from scratch.
    /// </summary>
    internal void Restart()
    {
        this.afs();
        this.ResetState();
    }

    /// <summary>
    /// Works out the active code from the current entry and pushes it to afr. An index of -1 falls
    /// back to the primary code. Outside Pending, the entry's kind becomes the status, unless it is
    /// the default 9 and a Primary maps through hcx to a kind above 20.
    /// </summary>
    private void SyncState()
    {
        if (this.state.GetIndex() == -1)
        {
            this.state.SetIndex(this.state.GetPrimaryCode());
        }

        short index = this.state.GetIndex();

        if (this.state.GetMode() != StreamMode.Pending)
        {
            byte status = this.entries[index].Kind;
            this.afc = status;
            this.state.SetStatus(status);

            if (this.state.GetStatus() == 9 && this.state.GetPrimary() != -1)
            {
                byte primaryKind = CharTable2.hcx(this.state.GetPrimary());

                if (primaryKind > 20)
                {
                    this.afc = primaryKind;
                    this.state.SetStatus(primaryKind);

                    if (primaryKind == this.state.GetPendingKind())
                    {
                        this.state.SetWidth(this.state.GetIndex());
                    }
                }
            }

            // An entry still holding the initial 1252 gets a code derived from its status when hcw
            // accepts the status.
            if (CharTable2.hcw(this.state.GetStatus()) && this.entries[index].Code == 1252)
            {
                this.entries[index].Code = CharTable2.hcz(this.state.GetStatus());
            }
        }

        // While suspended by keyword 270, the forced code stays as it is.
        if (this.state.IsSuspended())
        {
            return;
        }

        // A code of 0 on the entry means none of its own, so aff is used. If that is also 0, the
        // check below sets 1252; for example, entry code 0 with aff 0 gives 1252.
        if (this.entries[index].Code != 0)
        {
            this.state.SetCode(this.entries[index].Code);
            this.state.SetKind(this.entries[index].ValueKind);
        }
        else
        {
            this.state.SetCode(this.aff);
            this.state.SetKind((CharsetKind)0);
        }

        ushort code = this.state.GetCode();

        // On a ushort, <= 0 only matches 0.
        if (code <= 0)
        {
            this.state.SetCode((ushort)1252);
            this.state.SetKind((CharsetKind)0);
        }
        else if (code == 1255)
        {
            if (!CharTable2.hcz((int)this.state.GetPrimary()))
            {
                this.state.SetPrimary((short)13);
            }
        }
        else if (code == 1256)
        {
            if (!CharTable2.hda(this.state.GetPrimary()))
            {
                this.state.SetPrimary((short)1);
            }
        }
        else if (code == 874)
        {
            if (!CharTable2.hcy((int)this.state.GetPrimary()))
            {
                this.state.SetPrimary((short)30);
            }
        }

        // afr gets the result unless both CanContinue and IsReady are true.
        if (!this.state.CanContinue() || !this.state.IsReady())
        {
            this.afr(this.state.GetCode(), this.state.GetKind());
        }
    }

    /// <summary>
    /// Read-only views for callers: afc is the status last mirrored by SyncState or CloseGroup, and
    /// the rest read the base members or the current frame.
    /// </summary>
    internal byte LastByte()
    {
        return this.afc;
    }

    internal ushort LastWord()
    {
        return this.afd;
    }

    internal bool HasThirdFlag()
    {
        return this.state.IsThirdFlag();
    }

    internal short CurrentIndex()
    {
        return this.state.GetIndex();
    }

    internal bool HasSixthFlag()
    {
        return this.state.IsSixthFlag();
    }

    internal short CurrentStep()
    {
        return this.state.GetStep();
    }

    internal short CurrentPrimary()
    {
        return this.state.GetPrimary();
    }

    internal bool HasFirstFlag()
    {
        return this.state.IsFirstFlag();
    }

    internal bool HasSecondFlag()
    {
        return this.state.IsSecondFlag();
    }

    internal CharsetKind LastKind()
    {
        return this.afe;
    }

    internal short DefaultCode()
    {
        return this.state.GetDefaultCode();
    }

    internal short PendingCode()
    {
        return this.state.GetPendingCode();
    }

    /// <summary>
    /// Returns the decoder whose stats array is refilled on every DecodeNextSymbol, so its contents
    /// are valid only until the next call.
    /// </summary>
    internal EscapeDecoder History()
    {
        return this.escapeDecoder;
    }

    /// <summary>
    /// One symbol-table slot. Because it is a struct in an array, the code changes it in place
    /// through entries[index].Field, and a copy in a local would not update the table.
    /// </summary>
    internal struct SymbolEntry
    {
        internal short Symbol;
        internal ushort Code;
        internal byte Kind;
        internal EntryCategory Category;
        internal EntryRecord Record;
        internal CharsetKind ValueKind;

        /// <summary>
        /// Defines a slot with the default kind 9 and cleared category, record and value kind;
        /// callers set Symbol and Code through the arguments.
        /// </summary>
        internal void Assign(short symbol, ushort code)
        {
            this.Symbol = symbol;
            this.Code = code;
            this.Kind = 9;
            this.Category = 0;
            this.Record = 0;
            this.ValueKind = 0;
        }
    }

    /// <summary>
    /// Decoder state with copy-on-write nesting. Opening a group only raises Current.Counter, and
    /// the first setter that changes a value while the counter is above 1 saves a copy first. For
    /// example, at depth 1 with counter 1, opening a group gives depth 2 and counter 2. A SetCode
    /// then pushes a copy with counter 1 and changes the code, and the close brings the counter to
    /// 0 and pops the copy. Fields outside FrameState are not restored by a close.
    /// </summary>
    internal struct DecodeState
    {
        /// <summary>
        /// Counts open groups; CloseGroup ignores a close at 0, and RestoreFrame never takes it
        /// below 1.
        /// </summary>
        internal int NestingDepth;
        internal FrameState Current;
        private FrameState[] frames;
        private int frameCount;
        private bool suspended;
        private short primaryCode;
        private short defaultCode;
        private short pendingCode;
        private byte pendingKind;
        private bool finished;
        private bool stopSet;
        private bool toggleSet;
        private bool stopped;
        private bool toggled;

        /// <summary>
        /// Leaves frames allocated but empty (frameCount 0). Counter 1 means Current belongs only
        /// to the outermost level, so the SaveFrame inside ResetFrame saves nothing.
        /// </summary>
        internal void Reset()
        {
            this.NestingDepth = 0;
            this.frameCount = 0;
            this.primaryCode = 0;
            this.defaultCode = -1;
            this.pendingCode = -1;
            this.pendingKind = 0;
            this.suspended = false;
            this.Current.Counter = 1;
            this.Current.Mode = StreamMode.None;
            this.Current.Mark = 1;
            this.ResetFrame();
        }

        /// <summary>
        /// True once a toggle has been seen; otherwise true only when a stop has been seen and
        /// Finish has not run. False when neither has been seen.
        /// </summary>
        internal bool CanContinue()
        {
            if (this.toggleSet)
            {
                return true;
            }

            if (!this.stopSet)
            {
                return false;
            }

            return !this.finished;
        }

        /// <summary>
        /// Checks in order: both first and second flags set, then the first flag without a toggle,
        /// then the second flag without a stop. Any other case is false.
        /// </summary>
        internal bool HasMore()
        {
            if (this.IsFirstFlag() && this.IsSecondFlag())
            {
                return true;
            }

            if (this.IsFirstFlag() && !this.toggled)
            {
                return true;
            }

            if (!this.IsSecondFlag())
            {
                return false;
            }

            return !this.stopped;
        }

        internal bool IsReady()
        {
            return this.stopped || this.toggled;
        }

        internal void Finish()
        {
            this.finished = true;
        }

        /// <summary>
        /// Each call flips stopped whatever the value, and only the first flag takes the value;
        /// SetToggle does the same with toggled and the second flag.
        /// </summary>
        internal void SetStop(bool value)
        {
            this.stopSet = true;
            this.stopped = !this.stopped;
            this.SetFirstFlag(value);
        }

        internal void SetToggle(bool value)
        {
            this.toggleSet = true;
            this.toggled = !this.toggled;
            this.SetSecondFlag(value);
        }

        internal bool IsSuspended()
        {
            return this.suspended;
        }

        internal void SetSuspended(bool value)
        {
            this.suspended = value;
        }

        internal short GetPrimaryCode()
        {
            return this.primaryCode;
        }

        internal void SetPrimaryCode(short value)
        {
            this.primaryCode = value;
        }

        internal short GetDefaultCode()
        {
            return this.defaultCode;
        }

        internal void SetDefaultCode(short value)
        {
            this.defaultCode = value;
        }

        internal short GetPendingCode()
        {
            return this.pendingCode;
        }

        internal void SetPendingCode(short value)
        {
            this.pendingCode = value;
        }

        internal byte GetPendingKind()
        {
            return this.pendingKind;
        }

        internal void SetPendingKind(byte value)
        {
            this.pendingKind = value;
        }

        internal StreamMode GetMode()
        {
            return this.Current.Mode;
        }

        /// <summary>
        /// Each setter below only saves and writes when the value changes, so setting an unchanged
        /// value never copies the frame.
        /// </summary>
        internal void SetMode(StreamMode value)
        {
            if (this.Current.Mode != value)
            {
                this.SaveFrame();
                this.Current.Mode = value;
            }
        }

        internal bool IsFirstFlag()
        {
            return (this.Current.Flags & FlagSet.FirstFlag) != 0;
        }

        internal void SetFirstFlag(bool value)
        {
            if (this.IsFirstFlag() != value)
            {
                this.SaveFrame();
                this.Current.Flags ^= FlagSet.FirstFlag;
            }
        }

        internal bool IsSecondFlag()
        {
            return (this.Current.Flags & FlagSet.SecondFlag) != 0;
        }

        internal void SetSecondFlag(bool value)
        {
            if (this.IsSecondFlag() != value)
            {
                this.SaveFrame();
                this.Current.Flags ^= FlagSet.SecondFlag;
            }
        }

        internal bool IsThirdFlag()
        {
            return (this.Current.Flags & FlagSet.ThirdFlag) != 0;
        }

        internal void SetThirdFlag(bool value)
        {
            if (this.IsThirdFlag() != value)
            {
                this.SaveFrame();
                this.Current.Flags ^= FlagSet.ThirdFlag;
            }
        }

        internal bool IsFourthFlag()
        {
            return (this.Current.Flags & FlagSet.FourthFlag) != 0;
        }

        internal void SetFourthFlag(bool value)
        {
            if (this.IsFourthFlag() != value)
            {
                this.SaveFrame();
                this.Current.Flags ^= FlagSet.FourthFlag;
            }
        }

        internal bool IsFifthFlag()
        {
            return (this.Current.Flags & FlagSet.FifthFlag) != 0;
        }

        internal void SetFifthFlag(bool value)
        {
            if (this.IsFifthFlag() != value)
            {
                this.SaveFrame();
                this.Current.Flags ^= FlagSet.FifthFlag;
            }
        }

        internal bool IsSixthFlag()
        {
            return (this.Current.Flags & FlagSet.SixthFlag) != 0;
        }

        internal void SetSixthFlag(bool value)
        {
            if (this.IsSixthFlag() != value)
            {
                this.SaveFrame();
                this.Current.Flags ^= FlagSet.SixthFlag;
            }
        }

        internal bool IsSeventhFlag()
        {
            return (this.Current.Flags & FlagSet.SeventhFlag) != 0;
        }

        internal void SetSeventhFlag(bool value)
        {
            if (this.IsSeventhFlag() != value)
            {
                this.SaveFrame();
                this.Current.Flags ^= FlagSet.SeventhFlag;
            }
        }

        internal bool IsEighthFlag()
        {
            return (this.Current.Flags & FlagSet.EighthFlag) != 0;
        }

        internal void SetEighthFlag(bool value)
        {
            if (this.IsEighthFlag() != value)
            {
                this.SaveFrame();
                this.Current.Flags ^= FlagSet.EighthFlag;
            }
        }

        internal byte GetMark()
        {
            return this.Current.Mark;
        }

        internal void SetMark(byte value)
        {
            if (this.Current.Mark != value)
            {
                this.SaveFrame();
                this.Current.Mark = value;
            }
        }

        internal ushort GetCode()
        {
            return this.Current.Code;
        }

        internal void SetCode(ushort value)
        {
            if (this.Current.Code != value)
            {
                this.SaveFrame();
                this.Current.Code = value;
            }
        }

        internal CharsetKind GetKind()
        {
            return this.Current.Kind;
        }

        internal void SetKind(CharsetKind value)
        {
            if (this.Current.Kind != value)
            {
                this.SaveFrame();
                this.Current.Kind = value;
            }
        }

        internal byte GetStatus()
        {
            return this.Current.Status;
        }

        internal void SetStatus(byte value)
        {
            if (this.Current.Status != value)
            {
                this.SaveFrame();
                this.Current.Status = value;
            }
        }

        internal short GetPrimary()
        {
            return this.Current.Primary;
        }

        internal void SetPrimary(short value)
        {
            if (this.Current.Primary != value)
            {
                this.SaveFrame();
                this.Current.Primary = value;
            }
        }

        internal short GetIndex()
        {
            return this.Current.Index;
        }

        internal void SetIndex(short value)
        {
            if (this.Current.Index != value)
            {
                this.SaveFrame();
                this.Current.Index = value;
            }
        }

        internal short GetOffset()
        {
            return this.Current.Offset;
        }

        internal void SetOffset(short value)
        {
            if (this.Current.Offset != value)
            {
                this.SaveFrame();
                this.Current.Offset = value;
            }
        }

        internal short GetLength()
        {
            return this.Current.Length;
        }

        internal void SetLength(short value)
        {
            if (this.Current.Length != value)
            {
                this.SaveFrame();
                this.Current.Length = value;
            }
        }

        internal short GetWidth()
        {
            return this.Current.Width;
        }

        internal void SetWidth(short value)
        {
            if (this.Current.Width != value)
            {
                this.SaveFrame();
                this.Current.Width = value;
            }
        }

        internal short GetCount()
        {
            return this.Current.Count;
        }

        internal void SetCount(short value)
        {
            if (this.Current.Count != value)
            {
                this.SaveFrame();
                this.Current.Count = value;
            }
        }

        internal short GetStep()
        {
            return this.Current.Step;
        }

        internal void SetStep(short value)
        {
            if (this.Current.Step != value)
            {
                this.SaveFrame();
                this.Current.Step = value;
            }
        }

        internal short GetSpan()
        {
            return this.Current.Span;
        }

        internal void SetSpan(short value)
        {
            if (this.Current.Span != value)
            {
                this.SaveFrame();
                this.Current.Span = value;
            }
        }

        internal short GetGap()
        {
            return this.Current.Gap;
        }

        internal void SetGap(short value)
        {
            if (this.Current.Gap != value)
            {
                this.SaveFrame();
                this.Current.Gap = value;
            }
        }

        internal SizeUnit GetToken()
        {
            return this.Current.Token;
        }

        internal void SetToken(SizeUnit value)
        {
            if (this.Current.Token != value)
            {
                this.SaveFrame();
                this.Current.Token = value;
            }
        }

        /// <summary>
        /// Maps the token to the slot it names: 255 gives Index, 4 Length, 2 Offset and any other
        /// token Count. SetTarget below writes the same slot.
        /// </summary>
        internal short ResolveTarget()
        {
            if (this.Current.Token == (SizeUnit)255)
            {
                return this.Current.Index;
            }

            if (this.Current.Token == (SizeUnit)4)
            {
                return this.Current.Length;
            }

            if (this.Current.Token == (SizeUnit)2)
            {
                return this.Current.Offset;
            }

            return this.Current.Count;
        }

        internal void SetTarget(short value)
        {
            if (this.Current.Token == (SizeUnit)255)
            {
                this.SetIndex(value);
            }
            else if (this.Current.Token == (SizeUnit)4)
            {
                this.SetLength(value);
            }
            else if (this.Current.Token == (SizeUnit)2)
            {
                this.SetOffset(value);
            }
            else
            {
                this.SetCount(value);
            }
        }

        /// <summary>
        /// Saves first if the frame is shared, then resets the per-frame values; Mode, Mark and
        /// Counter are kept. Index and Count start at the primary code, and Primary prefers the
        /// pending code over the default code.
        /// </summary>
        internal void ResetFrame()
        {
            this.SaveFrame();
            this.Current.Flags = FlagSet.None;
            this.Current.Token = (SizeUnit)255;
            this.Current.Index = this.primaryCode;
            this.Current.Width = -1;
            this.Current.Offset = -1;
            this.Current.Length = -1;
            this.Current.Count = this.primaryCode;
            this.Current.Step = DecoderBase.afp;
            this.Current.Span = 0;
            this.Current.Gap = 0;
            this.Current.Code = 0;
            this.Current.Kind = (CharsetKind)0;
            this.Current.Primary = this.pendingCode != -1 ? this.pendingCode : this.defaultCode;
            this.Current.Status = 9;
        }

        /// <summary>
        /// Only the counter grows; no copy is made until a value in the new group changes.
        /// </summary>
        internal void IncrementNesting()
        {
            this.NestingDepth++;
            this.Current.Counter++;
        }

        /// <summary>
        /// A counter above 1 means outer groups share Current, so a copy is pushed before it
        /// changes.
        /// </summary>
        internal void SaveFrame()
        {
            if (this.Current.Counter > 1)
            {
                this.PushFrame();
            }
        }

        /// <summary>
        /// At depth 1 or less nothing changes. Otherwise the counter drops, and when it reaches 0
        /// the frame saved on entry to this group is popped. A group that changed nothing just
        /// brings the counter back down.
        /// </summary>
        internal void RestoreFrame()
        {
            if (this.NestingDepth <= 1)
            {
                return;
            }

            this.Current.Counter--;

            if (this.Current.Counter == 0 && this.frameCount != 0)
            {
                this.frameCount--;
                this.Current = this.frames[this.frameCount];
            }

            this.NestingDepth--;
        }

        /// <summary>
        /// The stack starts with 8 slots and doubles when full. The saved copy keeps one count
        /// fewer, for the outer levels, while Current becomes private to the innermost group with
        /// counter 1.
        /// </summary>
        private void PushFrame()
        {
            if (this.frames == null)
            {
                this.frames = new FrameState[8];
            }
            else if (this.frameCount == this.frames.Length)
            {
                FrameState[] grown = new FrameState[this.frameCount * 2];
                Array.Copy(this.frames, 0, grown, 0, this.frameCount);
                this.frames = grown;
            }

            this.frames[this.frameCount] = this.Current;
            this.frames[this.frameCount].Counter--;
            this.frameCount++;
            this.Current.Counter = 1;
        }

        internal struct FrameState
        {
            /// <summary>
            /// Number of nesting levels sharing this frame's values; PushFrame and RestoreFrame
            /// keep it consistent with the stack.
            /// </summary>
            internal short Counter;
            internal FlagSet Flags;
            internal StreamMode Mode;
            internal byte Mark;
            internal byte Status;
            internal ushort Code;
            internal CharsetKind Kind;
            internal short Primary;
            internal short Index;
            internal short Offset;
            internal short Length;
            internal short Width;
            internal short Count;
            internal short Step;
            internal short Span;
            internal short Gap;
            internal SizeUnit Token;
        }

        /// <summary>
        /// Bits are listed out of order; by value, First is 1, Second 2, Third 4 and so on up to
        /// Eighth 128, all fitting in one byte.
        /// </summary>
        [Flags]
        internal enum FlagSet : byte
        {
            FirstFlag = 1,
            ThirdFlag = 4,
            FourthFlag = 8,
            FifthFlag = 16,
            SecondFlag = 2,
            SixthFlag = 32,
            SeventhFlag = 64,
            EighthFlag = 128,
            None = 0,
        }
    }

    internal enum WorkState : byte
    {
        Idle = 0,
        Group = 2,
        Escape = 3,
        Text = 4,
        Reading = 1,
        Binary = 5,
        Skip = 6,
        Complete = 7,
    }

    /// <summary>
    /// Stored per frame, so a group close restores the outer mode. The transitions set in
    /// HandleControl run from None to Pending (keyword 174), then from Pending to Active, Done or
    /// Aborted.
    /// </summary>
    internal enum StreamMode : byte
    {
        Done = 3,
        None = 0,
        Pending = 1,
        Aborted = 4,
        Active = 2,
    }
}
