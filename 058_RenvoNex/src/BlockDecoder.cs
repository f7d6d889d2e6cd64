using System;
using System.Text;

internal class BlockDecoder : RtfTokenizer
{
    private int bytesRead;
    private short lastEntryId;
    private short[] entryLookup;
    private AttributeSet attributes;
    private TableEntry[] entries;
    private short entryCount;
    private bool resumed;
    private IRefreshable refreshTarget;
    private System.IO.Stream inputStream;
    private BlockStream blockStream;
    private EntryMode[] tokens;
    private int tokenCount;
    private DecoderState state;
    private bool compact;
    private ChunkDecoder chunkDecoder;

    internal BlockDecoder(System.IO.Stream stream, bool isBlockStream, int bufferSize, IRefreshable refreshTarget) : base(bufferSize)
    {
        this.refreshTarget = refreshTarget;
        if (isBlockStream)
        {
            this.blockStream = (BlockStream)(object)stream;
        }
        else
        {
            this.inputStream = stream;
        }
        // Sizes are table capacities: 256 or 15 token slots, and 16 or 5 entries, which grow
        // later. Ids below 65 or 9 get direct lookup.
        this.tokens = new EntryMode[this.compact ? 15 : 256];
        this.chunkDecoder = new ChunkDecoder(this.Buffer(), this.tokens);
        this.entries = new TableEntry[this.compact ? 5 : 16];
        this.entryLookup = new short[this.compact ? 9 : 65];
        this.ResetTables();
    }

    internal BlockDecoder(System.IO.Stream stream, int bufferSize, IRefreshable refreshTarget, RtfTokenizer previous) : base(bufferSize, previous)
    {
        this.refreshTarget = refreshTarget;
        this.inputStream = stream;
        this.tokens = new EntryMode[256];
        this.chunkDecoder = new ChunkDecoder(this.Buffer(), this.tokens);
        this.entries = new TableEntry[16];
        this.entryLookup = new short[65];
        this.ResetTables();
    }

    private bool HasTokenRoom()
    {
        // One slot is always kept free in the token array.
        return this.tokenCount < this.tokens.Length - 1;
    }

    internal byte GetEntryKind(short index)
    {
        return this.entries[index].Kind;
    }

    internal int GetEntryLength(short index)
    {
        return this.entries[index].Code;
    }

    internal RenvoNex.Implementation.IO.Rtf.RtfFontFamily GetEntryMode(short index)
    {
        return this.entries[index].Mode;
    }

    internal short GetEntryIndex(short index)
    {
        return this.entries[index].Index;
    }

    /// <summary>
    /// Ids below the lookup table size are answered directly, and -1 there means not declared.
    /// Larger ids are searched from the newest entry back, so the latest matching entry wins.
    /// Negative ids never match.
    /// </summary>
    internal short FindEntry(short id)
    {
        if (id < 0)
        {
            return -1;
        }
        if (id < this.entryLookup.Length)
        {
            return this.entryLookup[id];
        }
        for (int i = this.entryCount - 1; i >= 0; i--)
        {
            if (this.entries[i].Index == id)
            {
                return (short)i;
            }
        }
        return -1;
    }

    internal RenvoNex.Implementation.IO.Rtf.RtfFontPitch GetEntryData(short index)
    {
        return this.entries[index].Data;
    }

    /// <summary>
    /// Entry 0 is a built-in default (id -1, code 1252), so start index 0 always refers to a valid
    /// entry. The lookup table is cleared to -1.
    /// </summary>
    private void ResetTables()
    {
        this.tokenCount = 0;
        this.resumed = false;
        this.chunkDecoder.Reset();
        this.entries[0].Initialize(-1, 1252);
        this.entryCount = 1;
        for (int i = 0; i < this.entryLookup.Length; i++)
        {
            this.entryLookup[i] = -1;
        }
        this.state.Reset();
    }

    /// <summary>
    /// Groups consecutive tokens of one class into a single chunk, with at most tokens.Length - 1
    /// tokens. Classes up to 4 always form one-token chunks. Returns 0 when more input is needed
    /// but none can be read yet.
    /// </summary>
    internal ushort DecodeSymbol()
    {
        ushort kind = 0;
        ushort trailing = 0;
        int length;
        this.tokenCount = 0;
        // The previous call stopped on a token of another class that was already read. That token
        // opens this chunk instead of being read again.
        if (this.resumed)
        {
            kind = ChunkDecoder.ClassifyNibble(this.Output.FileType);
            this.tokens[this.tokenCount++] = this.Output;
            this.resumed = false;
            if (this.Output.FileType == 8192)
            {
                this.state.Acquire();
            }
            else if (this.Output.FileType == 12288)
            {
                this.PopGroup();
            }
            else if (this.Output.FileType == 20480 && CodePageTable.ebj[this.Output.Permissions].eok)
            {
                this.ProcessControlWord();
            }
            if (kind <= 4)
            {
                length = this.ReadPosition() - this.MarkPosition();
                this.chunkDecoder.Begin(kind, this.tokenCount, this.MarkPosition(), this.ReadPosition() - this.MarkPosition());
                this.AdvanceMark(length);
                return kind;
            }
        }
        // With no input available, any held token is kept for the next call by leaving the resumed
        // flag set. The chunk decoder is cleared so a 0 result carries no stale chunk.
        if (!this.IsLastBlock() && this.NeedsMoreInput() && !this.TryWriteBlock(true))
        {
            if (this.tokenCount != 0)
            {
                this.resumed = true;
            }
            this.chunkDecoder.Reset();
            return 0;
        }
        while (this.HasTokenRoom() && this.ReadNext())
        {
            ushort next = ChunkDecoder.ClassifyNibble(this.Output.FileType);
            if (kind == 0)
            {
                kind = next;
            }
            else if (next != kind && next != 0)
            {
                this.resumed = true;
                trailing = this.Output.OwnerId;
                break;
            }
            this.tokens[this.tokenCount++] = this.Output;
            if (this.Output.FileType == 8192)
            {
                this.state.Acquire();
            }
            else if (this.Output.FileType == 12288)
            {
                this.PopGroup();
            }
            else if (this.Output.FileType == 20480 && CodePageTable.ebj[this.Output.Permissions].eok)
            {
                this.ProcessControlWord();
            }
            if (kind <= 4)
            {
                break;
            }
        }
        // A run made only of class-0 tokens is reported as class 5.
        if (kind == 0)
        {
            kind = 5;
        }
        else if (kind == 7)
        {
            this.chunkDecoder.SetCodePage(this.CurrentControlWord, this.CurrentMode);
            if (this.state.Mode() == Mode.Active && !this.attributes.IsComplete())
            {
                // In an active table group, the text bytes of type 28672 tokens are fed to the
                // attribute set one by one. Other tokens add a single 255 marker. Offset walks the
                // buffer by each token's length.
                int offset = this.MarkPosition();
                for (int i = 0; i < this.tokenCount; i++)
                {
                    if (this.tokens[i].FileType == 28672)
                    {
                        for (int j = 0; j < this.tokens[i].OwnerId; j++)
                        {
                            this.attributes.Add(this.Buffer()[offset + j]);
                        }
                    }
                    else if (this.tokens[i].FileType != 0 && this.tokens[i].FileType != 40960)
                    {
                        this.attributes.Add(255);
                    }
                    offset += this.tokens[i].OwnerId;
                }
            }
            else if (!this.resumed && this.IsDelimited && this.tokens[this.tokenCount - 1].FileType != 0)
            {
                this.resumed = true;
                trailing = this.Output.OwnerId;
                this.tokenCount--;
            }
        }
        // Example: read position 120, mark 100 and a held-back token of 4 bytes give a chunk
        // length of 16.
        length = this.ReadPosition() - trailing - this.MarkPosition();
        this.chunkDecoder.Begin(kind, this.tokenCount, this.MarkPosition(), length);
        this.AdvanceMark(length);
        return kind;
    }

    /// <summary>
    /// Closing the base group does nothing. When the group that built an entry closes and the outer
    /// level is no longer active, the collected attributes go to that entry and table building
    /// ends.
    /// </summary>
    private void PopGroup()
    {
        if (this.state.depth == 0)
        {
            return;
        }
        short index = this.state.Index();
        Mode mode = this.state.Mode();
        this.state.Release();
        if (mode == Mode.Active)
        {
            if (this.state.Mode() == Mode.Active)
            {
                this.state.SetIndex(index);
            }
            else
            {
                if (index >= 0)
                {
                    this.entries[index].Tag = this.attributes.Result();
                    // An entry of kind 10 that got no attribute value is given tag 3.
                    if (this.entries[index].Tag == 0 && this.entries[index].Kind == 10)
                    {
                        this.entries[index].Tag = (BodyFormat)3;
                    }
                }
                this.attributes = default(AttributeSet);
                this.state.SetIndex(0);
                this.state.SetLeft(0);
                // If no code page is set yet, it is taken from the secondary index, then from the
                // primary one. Values -1 and 1033 are skipped.
                if (this.CodePage == 0)
                {
                    if (this.state.SecondaryIndex() != -1 && this.state.SecondaryIndex() != 1033)
                    {
                        this.CodePage = CharCodes.hcf(CharCodes.hcd(this.state.SecondaryIndex()));
                    }
                    else if (this.state.PrimaryIndex() != -1 && this.state.PrimaryIndex() != 1033)
                    {
                        this.CodePage = CharCodes.hcf(CharCodes.hcd(this.state.PrimaryIndex()));
                    }
                }
                this.SyncState();
            }
        }
        // Restores the tokenizer's control, last char and skip count from the frame that is now
        // current.
        this.SetCurrentControl(this.state.Code(), this.state.Tag());
        this.LastChar = this.state.Kind();
        this.UnicodeSkipCount = this.state.Width();
    }

    private void ProcessControlWord()
    {
        int value = this.Output.Size;
        short keyword = this.Output.Permissions;
        short entry;
        short current;
        Charset charset;
        Encoding encoding;
        switch (keyword)
        {
            case 1:
                // Table building is only failed from the active state, and only for a sticky
                // token.
                if (this.Output.HasSticky && this.state.Mode() == Mode.Active)
                {
                    this.state.SetMode(Mode.Failed);
                }
                break;
            case 18:
            case 30:
            case 48:
            case 71:
            case 92:
            case 93:
            case 265:
            case 307:
                this.ApplyEntryMode();
                break;
            case 34:
                if (this.state.Mode() != Mode.Active || this.state.Index() < 0)
                {
                    break;
                }
                current = this.state.Index();
                // Both kind and code of the current entry come from this value. The frame code is
                // changed only while not aligned, and never to 42.
                this.entries[current].Kind = CharCodes.hcb(value);
                this.entries[current].Code = CharCodes.hcf(this.entries[current].Kind);
                if (!this.state.IsAligned() && this.entries[current].Code != 42)
                {
                    this.state.SetCode(this.entries[current].Code);
                    this.state.SetTag(0);
                    if (this.CodePage == 0)
                    {
                        this.CodePage = this.state.Code();
                    }
                    this.SetCurrentControl(this.state.Code(), this.state.Tag());
                }
                // The current byte is set once, by the first value that passes hcc. A later one
                // does not replace it.
                if (CharCodes.hcc(value) && !CharCodes.hcc(this.state.CurrentByte()))
                {
                    this.state.SetCurrentByte(this.entries[current].Kind);
                }
                break;
            case 37:
            case 291:
            case 328:
                this.state.MarkFinished();
                break;
            case 42:
                if (this.state.Mode() == Mode.Active && this.state.Index() >= 0 && value >= 0 && value <= 2)
                {
                    this.entries[this.state.Index()].Data = (RenvoNex.Implementation.IO.Rtf.RtfFontPitch)(byte)value;
                }
                break;
            case 59:
            case 213:
                this.SelectCharset(value, out charset);
                break;
            case 70:
            case 237:
            case 280:
                this.ApplyCodePage(value);
                break;
            case 80:
                // Only skip counts 0 to 2 are accepted, and a repeat of the current value is
                // ignored.
                if (value >= 0 && value <= 2 && this.state.Width() != value)
                {
                    this.UnicodeSkipCount = (byte)value;
                    this.state.SetWidth((byte)value);
                }
                break;
            case 94:
            case 136:
            case 221:
                this.ApplyStatus();
                break;
            case 108:
            case 306:
                this.ApplyPrimaryFlag(value);
                break;
            case 112:
                // Before a new entry starts, the attributes gathered so far are saved into the
                // previous entry. The set is then cleared, even when the value is out of range.
                if (this.state.Mode() == Mode.Active)
                {
                    if (this.state.Index() >= 0)
                    {
                        current = this.state.Index();
                        this.entries[current].Tag = this.attributes.Result();
                        if (this.entries[current].Tag == 0 && this.entries[current].Kind == 10)
                        {
                            this.entries[current].Tag = (BodyFormat)3;
                        }
                    }
                    this.attributes = default(AttributeSet);
                    if (value < 0 || value > 32767)
                    {
                        break;
                    }
                    // A known id only selects its existing entry, so no duplicate entry is made.
                    this.state.SetIndex(this.FindEntry((short)value));
                    if (this.state.Index() >= 0)
                    {
                        break;
                    }
                    // The entry array doubles when full. Example: 16 entries become a capacity of
                    // 32.
                    if (this.entryCount == this.entries.Length)
                    {
                        TableEntry[] grown = new TableEntry[this.entries.Length * 2];
                        Array.Copy(this.entries, grown, this.entryCount);
                        this.entries = grown;
                    }
                    // When the default id from case 279 was seen before its entry existed, the new
                    // entry becomes the start index here.
                    if (this.lastEntryId == (short)value)
                    {
                        this.state.SetStartIndex(this.entryCount);
                    }
                    current = this.entryCount;
                    this.entryCount++;
                    this.state.SetIndex(current);
                    this.entries[current].Initialize((short)value, this.CodePage);
                    this.entries[current].Index = (short)value;
                    // Only ids below the lookup size are cached. Larger ids depend on the backward
                    // search in FindEntry.
                    if (this.entries[current].Index < this.entryLookup.Length)
                    {
                        this.entryLookup[this.entries[current].Index] = this.state.Index();
                    }
                }
                else
                {
                    // Outside table building, an unknown id falls back to the start entry.
                    entry = this.FindEntry((short)value);
                    if (entry == -1)
                    {
                        entry = this.state.StartIndex();
                    }
                    this.AssignIndex(ref entry);
                }
                break;
            case 114:
            case 290:
                this.ApplySecondaryFlag(value);
                break;
            case 133:
            case 163:
            case 286:
                this.SwitchDirection(value);
                break;
            case 148:
                if (Charset.TryFromCodePage((short)value, out charset) && CharCodes.hce(CharCodes.hcd((short)value)))
                {
                    this.state.SetSecondaryIndex((short)value);
                }
                break;
            case 164:
                // Code pages in 1..65534 are taken, and they are ignored once aligned.
                if (value > 0 && value < 65535 && !this.state.IsAligned())
                {
                    this.CodePage = (ushort)value;
                }
                break;
            case 168:
            case 184:
            case 264:
                this.ApplySpan(value);
                break;
            case 169:
                this.state.InitializeFrame();
                this.SyncState();
                break;
            case 174:
                // Table building starts only from Unset and with a sticky token, so the table is
                // built at most once per frame lineage.
                if (!this.Output.HasSticky || this.state.Mode() != Mode.Unset)
                {
                    break;
                }
                this.state.SetMode(Mode.Active);
                this.state.SetIndex((-1));
                if (this.CodePage != 0 && !this.state.IsAligned())
                {
                    this.SetCurrentControl(this.CodePage, 0);
                }
                break;
            case 209:
                if (this.Output.HasSticky && this.state.Mode() == Mode.Active && this.state.Index() >= 0)
                {
                    this.state.SetMode(Mode.Pending);
                }
                break;
            case 222:
                entry = this.FindEntry((short)value);
                if (entry == -1)
                {
                    entry = this.state.StartIndex();
                }
                this.AssignIndex(ref entry);
                break;
            case 239:
                if (value <= 0 || value >= 65535)
                {
                    break;
                }
                // 42 is kept even though it may not resolve. Other code pages that do not resolve
                // fall back to the current code page. In active mode, 42 is not made the current
                // control.
                if (value != 42 && !CharsetResolver.TryGetEncoding(value, out encoding))
                {
                    value = this.CodePage;
                }
                if (!this.state.IsAligned())
                {
                    this.state.SetCode((ushort)value);
                    this.state.SetTag(0);
                    if (value != 42 || this.state.Mode() != Mode.Active)
                    {
                        this.SetCurrentControl((ushort)value, 0);
                    }
                }
                if (this.state.Mode() != Mode.Active || this.state.Index() < 0)
                {
                    break;
                }
                current = this.state.Index();
                this.entries[current].Code = (ushort)value;
                this.entries[current].Kind = CharCodes.hcc((ushort)value);
                if (this.CodePage == 0 && value != 42)
                {
                    this.CodePage = (ushort)value;
                }
                if (CharCodes.hcc(this.entries[current].Kind) && !CharCodes.hcc(this.state.CurrentByte()))
                {
                    this.state.SetCurrentByte(this.entries[current].Kind);
                }
                break;
            case 267:
                if (this.Output.HasSticky && this.state.Mode() == Mode.Active && this.state.Index() >= 0)
                {
                    this.state.SetMode(Mode.Closed);
                }
                break;
            case 270:
                // Only at the outermost group and for a sticky token: this forces 65001 and sets
                // aligned. After that, code changes are skipped wherever IsAligned is checked.
                if (this.state.depth == 1 && this.Output.HasSticky)
                {
                    this.state.SetCode(65001);
                    this.state.SetTag(0);
                    this.state.SetAligned(true);
                    this.CodePage = 65001;
                    this.SetCurrentControl((ushort)65001, (BodyFormat)0);
                }
                break;
            case 279:
                // Remembers the default id even before its entry exists, so case 112 can fix up
                // the start index later.
                if (value >= 0 && value <= 32767)
                {
                    this.lastEntryId = (short)value;
                    entry = this.FindEntry((short)value);
                    if (entry != -1)
                    {
                        this.state.SetStartIndex(entry);
                    }
                }
                break;
            case 311:
                entry = this.FindEntry((short)value);
                if (entry == -1)
                {
                    entry = this.state.StartIndex();
                }
                // With status 4, an entry whose kind fails hce is replaced by the start entry
                // before it is resolved. Status then becomes 255.
                if (this.state.IsRightActive() || this.state.Status() == (ConnectionState2)255)
                {
                    this.AssignIndex(ref entry);
                    break;
                }
                if (this.state.Status() == (ConnectionState2)4 && !CharCodes.hce(this.GetEntryKind(entry)))
                {
                    entry = this.state.StartIndex();
                }
                this.state.SetResolvedIndex(entry);
                this.state.SetStatus((ConnectionState2)255);
                break;
        }
    }

    private void SelectCharset(int codePage, out Charset charset)
    {
        if (Charset.TryFromCodePage((short)codePage, out charset))
        {
            this.state.SetPrimaryIndex((short)codePage);
        }
    }

    private void ApplyEntryMode()
    {
        if (this.state.Mode() != Mode.Active || this.state.Index() < 0)
        {
            return;
        }
        this.entries[(int)this.state.Index()].Mode = (RenvoNex.Implementation.IO.Rtf.RtfFontFamily)(byte)CodePageTable.ebj[(int)this.Output.Permissions].eoh;
        if (this.Output.Permissions == 265 && this.entries[this.state.Index()].Kind == 9)
        {
            this.entries[this.state.Index()].Kind = 10;
        }
    }

    private void ApplySpan(int value)
    {
        // Value is multiplied by 10 into a short. The limit 3276 keeps the result at 32760 or
        // less, which fits in a short.
        if (value >= 0 && value <= 3276)
        {
            this.state.SetSpan((short)(value * 10));
            this.state.SetLimit(this.state.Span());
        }
    }

    /// <summary>
    /// Token 163 flips the right side, 286 sets flag one, and other tokens clear it. The side then
    /// picks which stored index, limit and flag pair becomes current.
    /// </summary>
    private void SwitchDirection(int value)
    {
        if (this.Output.Permissions == 163)
        {
            this.state.ToggleRight(value != 0);
        }
        else
        {
            this.state.ToggleLeft(this.Output.Permissions == 286);
        }
        if (this.state.CanGoRight())
        {
            if (this.state.Offset() != -1)
            {
                this.state.SetIndex(this.state.Offset());
            }
            if (this.state.Gap() != 0)
            {
                this.state.SetLimit(this.state.Gap());
            }
            this.state.SetFlagFour(this.state.HasFlagEight());
            this.state.SetFlagFive(this.state.HasFlagSixtyFour());
        }
        else
        {
            if (this.state.Anchor() != -1)
            {
                this.state.SetIndex(this.state.Anchor());
            }
            if (this.state.Span() != 0)
            {
                this.state.SetLimit(this.state.Span());
            }
            this.state.SetFlagFour(this.state.HasFlagSixteen());
            this.state.SetFlagFive(this.state.HasFlagOneTwentyEight());
        }
        this.SyncState();
    }

    private void ApplyStatus()
    {
        this.state.SetStatus((ConnectionState2)(byte)CodePageTable.ebj[(int)this.Output.Permissions].eoh);
        if (this.state.ResolveIndex() != -1)
        {
            this.state.SetIndex(this.state.ResolveIndex());
        }
        if (this.state.Span() != 0)
        {
            this.state.SetLimit(this.state.Span());
        }
        this.state.SetFlagFour(this.state.HasFlagSixteen());
        this.state.SetFlagFive(this.state.HasFlagOneTwentyEight());
    }

    /// <summary>
    /// Only code pages 1..32767 with a charset are taken. Entry kind is updated only for current
    /// bytes above 20 and a valid index.
    /// </summary>
    private void ApplyCodePage(int value)
    {
        Charset charset;
        if (value <= 0 || value > 32767 || !Charset.TryFromCodePage(value, out charset))
        {
            return;
        }
        this.state.SetLength((short)value);
        if (!CharCodes.hch(value))
        {
            return;
        }
        this.state.SetCurrentByte(CharCodes.hcd(value));
        // Status 0 is moved to 1 once a byte value is set.
        if (this.state.Status() == 0)
        {
            this.state.SetStatus((ConnectionState2)1);
        }
        if (this.state.CurrentByte() > 20 && this.state.Index() >= 0)
        {
            this.entries[this.state.Index()].Kind = this.state.CurrentByte();
        }
    }

    /// <summary>
    /// With the left side not allowed, both stored flags change. Otherwise only the side in use
    /// changes. Flag four always follows the new value.
    /// </summary>
    private void ApplyPrimaryFlag(int value)
    {
        bool enabled = value != 0;
        if (!this.state.CanGoLeft())
        {
            this.state.SetFlagSixteen(enabled);
            this.state.SetFlagEight(enabled);
        }
        else if (this.state.CanGoRight())
        {
            this.state.SetFlagEight(enabled);
        }
        else
        {
            this.state.SetFlagSixteen(enabled);
        }
        this.state.SetFlagFour(enabled);
    }

    private void ApplySecondaryFlag(int value)
    {
        bool enabled = value != 0;
        if (!this.state.CanGoLeft())
        {
            this.state.SetFlagOneTwentyEight(enabled);
            this.state.SetFlagSixtyFour(enabled);
        }
        else if (this.state.CanGoRight())
        {
            this.state.SetFlagSixtyFour(enabled);
        }
        else
        {
            this.state.SetFlagOneTwentyEight(enabled);
        }
        this.state.SetFlagFive(enabled);
    }

    /// <summary>
    /// With status 255, the index goes to the slots of the side in use: offset, left, and right or
    /// anchor depending on hce. Other statuses resolve the index and then reset status to 255.
    /// </summary>
    private void AssignIndex(ref short index)
    {
        if (this.state.Status() == (ConnectionState2)255)
        {
            if (!this.state.CanGoLeft())
            {
                if (CharCodes.hcc(this.GetEntryKind(index)))
                {
                    this.state.SetOffset(index);
                }
                this.state.SetLeft(index);
                if (CharCodes.hce(this.GetEntryKind(index)))
                {
                    this.state.SetRight(index);
                }
                else
                {
                    this.state.SetAnchor(index);
                }
            }
            else if (this.state.CanGoRight())
            {
                this.state.SetOffset(index);
            }
            else
            {
                this.state.SetLeft(index);
                if (CharCodes.hce(this.GetEntryKind(index)))
                {
                    this.state.SetRight(index);
                }
                else
                {
                    this.state.SetAnchor(index);
                }
            }
        }
        else
        {
            if (this.state.Status() == (ConnectionState2)4 && !CharCodes.hce(this.GetEntryKind(index)))
            {
                index = this.state.StartIndex();
            }
            this.state.SetResolvedIndex(index);
            if (!this.state.CanGoLeft())
            {
                this.state.SetOffset(index);
            }
            this.state.SetStatus((ConnectionState2)255);
        }
        this.state.SetIndex(index);
        this.SyncState();
    }

    /// <summary>
    /// Returns false only when the block stream has no data yet. No free space counts as success
    /// without reading. A zero read from a plain stream marks end of input.
    /// </summary>
    internal bool TryWriteBlock(bool flush)
    {
        bool endOfInput = false;
        int count = 0;
        int offset;
        int space = this.CompactBuffer(flush, out offset);
        if (space == 0)
        {
            return true;
        }
        if (this.blockStream == null)
        {
            count = this.inputStream.Read(this.Buffer(), offset, space);
            if (count != 0)
            {
                endOfInput = false;
                this.bytesRead += count;
                this.refreshTarget.Refresh();
            }
            else
            {
                endOfInput = true;
            }
        }
        else
        {
            byte[] data;
            int start;
            int available;
            if (!this.blockStream.TryGetBlock(out data, out start, out available, out endOfInput))
            {
                return false;
            }
            count = Math.Min(available, space);
            if (count != 0)
            {
                // Only as many bytes as fit are copied, and exactly that count is consumed from
                // the block stream.
                System.Buffer.BlockCopy(data, start, this.Buffer(), offset, count);
                this.blockStream.Advance(count);
                this.bytesRead += count;
            }
        }
        this.ExtendBuffer(count, endOfInput);
        return true;
    }

    internal void Rewind()
    {
        this.Reset();
        this.ResetTables();
    }

    /// <summary>
    /// An index of -1 falls back to the start entry. Outside table building, the entry kind decides
    /// the last char. Kind 9 may take a kind derived from length when that kind is above 20.
    /// </summary>
    private void SyncState()
    {
        if (this.state.Index() == -1)
        {
            this.state.SetIndex(this.state.StartIndex());
        }
        if (this.state.Mode() != Mode.Active)
        {
            this.LastChar = this.entries[this.state.Index()].Kind;
            this.state.SetKind(this.LastChar);
            if (this.state.Kind() == 9 && this.state.Length() != -1)
            {
                byte kind = CharCodes.hcd(this.state.Length());
                if (kind > 20)
                {
                    this.LastChar = kind;
                    this.state.SetKind(kind);
                    if (kind == this.state.CurrentByte())
                    {
                        this.state.SetOffset(this.state.Index());
                    }
                }
            }
            // An entry still on the default 1252 takes the code derived from its kind.
            if (CharCodes.hcc(this.state.Kind()) && this.entries[this.state.Index()].Code == 1252)
            {
                this.entries[this.state.Index()].Code = CharCodes.hcf(this.state.Kind());
            }
        }
        if (this.state.IsAligned())
        {
            return;
        }
        if (this.entries[this.state.Index()].Code != 0)
        {
            this.state.SetCode(this.entries[this.state.Index()].Code);
            this.state.SetTag(this.entries[this.state.Index()].Tag);
        }
        else
        {
            this.state.SetCode(this.CodePage);
            this.state.SetTag(0);
        }
        // For 1255, 1256 and 874 an unsuitable length is replaced with 13, 1 or 30. A code of 0 or
        // less falls back to 1252.
        if (this.state.Code() > 0)
        {
            switch (this.state.Code())
            {
                case 1255:
                    if (!CharCodes.hcf(this.state.Length()))
                    {
                        this.state.SetLength(13);
                    }
                    break;
                case 1256:
                    if (!CharCodes.hcg(this.state.Length()))
                    {
                        this.state.SetLength(1);
                    }
                    break;
                case 874:
                    if (!CharCodes.hce(this.state.Length()))
                    {
                        this.state.SetLength(30);
                    }
                    break;
            }
        }
        else
        {
            this.state.SetCode(1252);
            this.state.SetTag(0);
        }
        // The control is not updated while the left side is allowed and a side is active.
        if (!this.state.CanGoLeft() || !this.state.IsRightActive())
        {
            this.SetCurrentControl(this.state.Code(), this.state.Tag());
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ByteValue()
    {
        return this.LastChar;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ushort CurrentCode()
    {
        return this.CurrentControlWord;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasPendingFlag()
    {
        return this.state.HasFlagFour();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short CurrentIndex()
    {
        return this.state.Index();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsWide()
    {
        return this.state.HasFlagFive();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short CurrentValue()
    {
        return this.state.Limit();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short Position()
    {
        return this.state.Length();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsMarked()
    {
        return this.state.HasFlagOne();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFinal()
    {
        return this.state.HasFlagTwo();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal BodyFormat CurrentMode2()
    {
        return this.CurrentMode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short PrimaryIndexValue()
    {
        return this.state.PrimaryIndex();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short SecondaryIndexValue()
    {
        return this.state.SecondaryIndex();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChunkDecoder TableSet()
    {
        return this.chunkDecoder;
    }

    /// <summary>
    /// One table entry. Initialize sets kind 9 and clears mode, data and tag.
    /// </summary>
    internal struct TableEntry
    {
        internal short Index;

        internal ushort Code;

        internal byte Kind;

        internal RenvoNex.Implementation.IO.Rtf.RtfFontFamily Mode;

        internal RenvoNex.Implementation.IO.Rtf.RtfFontPitch Data;

        internal BodyFormat Tag;

        internal void Initialize(short index, ushort code)
        {
            this.Index = index;
            this.Code = code;
            this.Kind = 9;
            this.Mode = 0;
            this.Data = 0;
            this.Tag = 0;
        }
    }

    /// <summary>
    /// Group state: a live frame plus a stack of saved frames, shared between groups through
    /// reference counts.
    /// </summary>
    internal struct DecoderState
    {
        internal int depth;

        internal StateFrame frame;

        private StateFrame[] savedFrames;

        private int savedCount;

        private bool aligned;

        private short startIndex;

        private short primaryIndex;

        private short secondaryIndex;

        private byte currentByte;

        private bool finished;

        private bool leftToggled;

        private bool rightToggled;

        private bool leftActive;

        private bool rightActive;

        internal void Reset()
        {
            this.depth = 0;
            this.savedCount = 0;
            this.startIndex = 0;
            this.primaryIndex = -1;
            this.secondaryIndex = -1;
            this.currentByte = 0;
            this.aligned = false;
            this.frame.refs = 1;
            this.frame.mode = BlockDecoder.Mode.Unset;
            this.frame.width = 1;
            this.InitializeFrame();
        }

        /// <summary>
        /// A right toggle always allows the left side. A left toggle allows it only until
        /// MarkFinished has run.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool CanGoLeft()
        {
            if (this.rightToggled)
            {
                return true;
            }
            if (!this.leftToggled)
            {
                return false;
            }
            return !this.finished;
        }

        /// <summary>
        /// True if flag one and flag two are both set. With only one of them set, the matching side
        /// must not be active.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool CanGoRight()
        {
            if (this.HasFlagOne())
            {
                if (this.HasFlagTwo())
                {
                    return true;
                }
                return !this.rightActive;
            }
            if (!this.HasFlagTwo())
            {
                return false;
            }
            return !this.leftActive;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsRightActive()
        {
            return this.leftActive || this.rightActive;
        }

        internal void MarkFinished()
        {
            this.finished = true;
        }

        /// <summary>
        /// Each call flips the active state, so two calls in a row cancel out. The toggled marker
        /// stays set.
        /// </summary>
        internal void ToggleLeft(bool value)
        {
            this.leftToggled = true;
            this.leftActive = !this.leftActive;
            this.SetFlagOne(value);
        }

        internal void ToggleRight(bool value)
        {
            this.rightToggled = true;
            this.rightActive = !this.rightActive;
            this.SetFlagTwo(value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsAligned()
        {
            return this.aligned;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetAligned(bool value)
        {
            this.aligned = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short StartIndex()
        {
            return this.startIndex;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetStartIndex(short value)
        {
            this.startIndex = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short PrimaryIndex()
        {
            return this.primaryIndex;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetPrimaryIndex(short value)
        {
            this.primaryIndex = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short SecondaryIndex()
        {
            return this.secondaryIndex;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetSecondaryIndex(short value)
        {
            this.secondaryIndex = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal byte CurrentByte()
        {
            return this.currentByte;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetCurrentByte(byte value)
        {
            this.currentByte = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal BlockDecoder.Mode Mode()
        {
            return this.frame.mode;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetMode(BlockDecoder.Mode value)
        {
            // An unchanged value returns early, so no frame is pushed. Every setter below follows
            // the same rule.
            if (this.frame.mode == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.mode = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasFlagOne()
        {
            return (byte)((byte)this.frame.flags & 1) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFlagOne(bool value)
        {
            if (this.HasFlagOne() == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.flags ^= StateFlags.FlagOne;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasFlagTwo()
        {
            return (byte)((byte)this.frame.flags & 2) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFlagTwo(bool value)
        {
            if (this.HasFlagTwo() == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.flags ^= StateFlags.FlagTwo;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasFlagFour()
        {
            return (byte)((byte)this.frame.flags & 4) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFlagFour(bool value)
        {
            if (this.HasFlagFour() == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.flags ^= StateFlags.FlagFour;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasFlagEight()
        {
            return (byte)((byte)this.frame.flags & 8) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFlagEight(bool value)
        {
            if (this.HasFlagEight() == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.flags ^= StateFlags.FlagEight;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasFlagSixteen()
        {
            return (byte)((byte)this.frame.flags & 16) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFlagSixteen(bool value)
        {
            if (this.HasFlagSixteen() == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.flags ^= StateFlags.FlagSixteen;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasFlagFive()
        {
            return (byte)((byte)this.frame.flags & 32) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFlagFive(bool value)
        {
            if (this.HasFlagFive() == value)
            {
                return;
            }
            this.Snapshot();
            // HasFlagFive tests bit 32, so this toggles FlagThirtyTwo; the names differ but the
            // bit matches.
            this.frame.flags ^= StateFlags.FlagThirtyTwo;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasFlagSixtyFour()
        {
            return (byte)((byte)this.frame.flags & 64) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFlagSixtyFour(bool value)
        {
            if (this.HasFlagSixtyFour() == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.flags ^= StateFlags.FlagSixtyFour;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasFlagOneTwentyEight()
        {
            return (byte)((byte)this.frame.flags & 128) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFlagOneTwentyEight(bool value)
        {
            if (this.HasFlagOneTwentyEight() == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.flags ^= StateFlags.FlagOneTwentyEight;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal byte Width()
        {
            return this.frame.width;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetWidth(byte value)
        {
            if (this.frame.width == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.width = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal ushort Code()
        {
            return this.frame.code;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetCode(ushort value)
        {
            if (this.frame.code == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.code = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal BodyFormat Tag()
        {
            return this.frame.tag;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetTag(BodyFormat value)
        {
            if (this.frame.tag == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.tag = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal byte Kind()
        {
            return this.frame.kind;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetKind(byte value)
        {
            if (this.frame.kind == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.kind = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short Length()
        {
            return this.frame.length;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetLength(short value)
        {
            if (this.frame.length == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.length = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short Index()
        {
            return this.frame.index;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetIndex(short value)
        {
            if (this.frame.index == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.index = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short Left()
        {
            return this.frame.left;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetLeft(short value)
        {
            if (this.frame.left == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.left = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short Right()
        {
            return this.frame.right;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetRight(short value)
        {
            if (this.frame.right == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.right = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short Offset()
        {
            return this.frame.offset;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetOffset(short value)
        {
            if (this.frame.offset == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.offset = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short Anchor()
        {
            return this.frame.anchor;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetAnchor(short value)
        {
            if (this.frame.anchor == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.anchor = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short Limit()
        {
            return this.frame.limit;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetLimit(short value)
        {
            if (this.frame.limit == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.limit = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short Gap()
        {
            return this.frame.gap;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetGap(short value)
        {
            if (this.frame.gap == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.gap = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short Span()
        {
            return this.frame.span;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetSpan(short value)
        {
            if (this.frame.span == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.span = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal ConnectionState2 Status()
        {
            return this.frame.status;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetStatus(ConnectionState2 value)
        {
            if (this.frame.status == value)
            {
                return;
            }
            this.Snapshot();
            this.frame.status = value;
        }

        /// <summary>
        /// Status picks which slot is "resolved": 255 gives index, 4 gives right, 2 gives left, and
        /// any other value gives anchor. SetResolvedIndex must keep the same mapping.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal short ResolveIndex()
        {
            if (this.frame.status == (ConnectionState2)255)
            {
                return this.frame.index;
            }
            if (this.frame.status == (ConnectionState2)4)
            {
                return this.frame.right;
            }
            if (this.frame.status == (ConnectionState2)2)
            {
                return this.frame.left;
            }
            return this.frame.anchor;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetResolvedIndex(short value)
        {
            if (this.frame.status == (ConnectionState2)255)
            {
                if (this.frame.index != value)
                {
                    this.Snapshot();
                    this.frame.index = value;
                }
            }
            else if (this.frame.status == (ConnectionState2)4)
            {
                if (this.frame.right != value)
                {
                    this.Snapshot();
                    this.frame.right = value;
                }
            }
            else if (this.frame.status == (ConnectionState2)2)
            {
                if (this.frame.left != value)
                {
                    this.Snapshot();
                    this.frame.left = value;
                }
            }
            else if (this.frame.anchor != value)
            {
                this.Snapshot();
                this.frame.anchor = value;
            }
        }

        /// <summary>
        /// The frame is reset to defaults, with index and anchor pointing at the start entry.
        /// Length is taken from the secondary index, or from the primary one when the secondary is
        /// -1.
        /// </summary>
        internal void InitializeFrame()
        {
            this.Snapshot();
            this.frame.flags = StateFlags.NoFlags;
            this.frame.status = (ConnectionState2)255;
            this.frame.index = this.startIndex;
            this.frame.offset = -1;
            this.frame.left = -1;
            this.frame.right = -1;
            this.frame.anchor = this.startIndex;
            this.frame.limit = RtfTokenizer.DefaultValue;
            this.frame.gap = 0;
            this.frame.span = 0;
            this.frame.code = 0;
            this.frame.tag = 0;
            this.frame.length = ((this.secondaryIndex != -1) ? this.secondaryIndex : this.primaryIndex);
            this.frame.kind = 9;
        }

        /// <summary>
        /// Opening a group copies nothing; it only adds a reference to the current frame. For
        /// example, two nested groups with no changes give depth 2 and refs 3, all on one frame.
        /// </summary>
        internal void Acquire()
        {
            this.depth++;
            this.frame.refs += 1;
        }

        /// <summary>
        /// Copy-on-write for group frames: a frame shared by several nesting levels (refs &gt; 1)
        /// is pushed before its first change, so the outer level keeps its values. Every setter
        /// calls this before writing.
        /// </summary>
        internal void Snapshot()
        {
            if (this.frame.refs > 1)
            {
                this.PushFrame();
            }
        }

        /// <summary>
        /// The outermost level is never released, so unbalanced closing groups cannot pop past the
        /// base frame. When the last reference to a pushed frame goes, the saved outer frame comes
        /// back.
        /// </summary>
        internal void Release()
        {
            if (this.depth <= 1)
            {
                return;
            }
            this.frame.refs -= 1;
            if (this.frame.refs == 0 && this.savedCount != 0)
            {
                this.savedCount--;
                this.frame = this.savedFrames[this.savedCount];
            }
            this.depth--;
        }

        /// <summary>
        /// The saved copy gives up the reference the current level took. The live frame then
        /// belongs only to this level (refs = 1). Example: refs 3, then a change in the inner group
        /// saves a copy with refs 2 and keeps a live frame with refs 1. Release drops the live
        /// frame to 0 and restores the copy.
        /// </summary>
        private void PushFrame()
        {
            // The stack starts at 8 frames and doubles when full, so nesting depth has no fixed
            // limit.
            if (this.savedFrames == null)
            {
                this.savedFrames = new StateFrame[8];
            }
            else if (this.savedCount == this.savedFrames.Length)
            {
                StateFrame[] grown = new StateFrame[this.savedCount * 2];
                Array.Copy(this.savedFrames, 0, grown, 0, this.savedCount);
                this.savedFrames = grown;
            }
            this.savedFrames[this.savedCount] = this.frame;
            this.savedFrames[this.savedCount].refs -= 1;
            this.savedCount++;
            this.frame.refs = 1;
        }

        internal enum Phase : byte
        {
            None = 0,
            Second = 2,
            Third = 3,
            Fourth = 4,
            First = 1,
            Fifth = 5,
            Sixth = 6,
            Seventh = 7,
        }

        internal struct StateFrame
        {
            internal short refs;

            internal StateFlags flags;

            internal BlockDecoder.Mode mode;

            internal byte width;

            internal byte kind;

            internal ushort code;

            internal BodyFormat tag;

            internal short length;

            internal short index;

            internal short left;

            internal short right;

            internal short offset;

            internal short anchor;

            internal short limit;

            internal short gap;

            internal short span;

            internal ConnectionState2 status;
        }

        [Flags]
        internal enum StateFlags : byte
        {
            FlagOne = 1,
            FlagFour = 4,
            FlagEight = 8,
            FlagSixteen = 16,
            FlagTwo = 2,
            FlagThirtyTwo = 32,
            FlagSixtyFour = 64,
            FlagOneTwentyEight = 128,
            NoFlags = 0,
        }
    }

    /// <summary>
    /// Table building states: Unset becomes Active, which may then become Failed, Pending or
    /// Closed.
    /// </summary>
    internal enum Mode : byte
    {
        Closed = 3,
        Unset = 0,
        Active = 1,
        Failed = 4,
        Pending = 2,
    }
}
