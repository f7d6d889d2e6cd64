/*
 * Turns a stream of text, symbols, tag names and spacing calls into plain output on an
 * HtmlEscapingWriter, and can pass itself to that writer as the escaper so characters become
 * entity or hex references. With Formatted set, the unwritten part of the current line is held in
 * Buffer while a break opportunity is pending. PrepareWrite then wraps the line at that
 * opportunity once it would grow past its limit, starting each line with Depth '>' marks when
 * SkipLeading is set. Without Formatted, requested spaces stay pending and go straight to Output
 * just before the next text. Position, FlushedLength, PendingSpaces, PendingBreakPos and WrapLimit
 * are shared by every write method and ReflowLine, and formatted writes call PrepareWrite before
 * placing characters.
 */
using System;
using System.Text;

partial class ElementWriter : CharBufferSink, EscapeOptions, System.IDisposable
{
    protected HtmlEscapingWriter Output;
    protected bool Formatted;
    private string tagName;
    protected int MaxWidth;
    protected int LineWidth;
    protected int WrapLimit;
    /// <summary>
    /// Holds the characters of the current line not yet written, starting at index 0; their count
    /// is Position minus FlushedLength.
    /// </summary>
    protected char[] Buffer;
    /// <summary>
    /// Set whenever a CRLF goes out through a wrap or a deferred newline; EndLine then adds no
    /// further CRLF.
    /// </summary>
    protected bool LineBreakWritten;
    /// <summary>
    /// Sum of the lengths cut off by wraps since Reset; AlignTo adds it to Position when computing
    /// the column.
    /// </summary>
    protected int LineBase;
    protected bool SkipLeading;
    protected int Depth;
    protected bool Active;
    /// <summary>
    /// Units on the current line so far, including pending spaces once they have been materialized.
    /// </summary>
    protected int Position;
    /// <summary>
    /// How many of the Position units have already gone to Output.
    /// </summary>
    protected int FlushedLength;
    /// <summary>
    /// When set, the next write first emits CRLF; FlushPending sets it.
    /// </summary>
    protected bool NeedsNewline;
    /// <summary>
    /// Characters counted as emitted by wraps and deferred newlines, read by GetOutputOffset.
    /// </summary>
    private int outputLength;
    /// <summary>
    /// When set, every write passes this object to Output as the escaper; otherwise it passes null.
    /// </summary>
    private bool escapeEnabled;
    /// <summary>
    /// Spaces requested but not yet written or buffered.
    /// </summary>
    protected int PendingSpaces;
    /// <summary>
    /// Position of the space after which the line may be wrapped; 0 means no break is pending.
    /// </summary>
    protected int PendingBreakPos;
    protected bool BreakEnabled;
    protected bool IndentEnabled;
    protected bool SpacingEnabled;
    /// <summary>
    /// Stays true only while formatted output since Reset has been at most two '-' units, as
    /// checked in the write methods.
    /// </summary>
    protected bool IsValid = true;
    /// <summary>
    /// Set after the first wrap; it makes PrepareWrite use LineLimit instead of FirstLineLimit.
    /// </summary>
    protected bool Wrapped;
    /// <summary>
    /// Optional handler that WriteTagValue calls with a name and the output offset.
    /// </summary>
    private ValidateHandler cache;
    /// <summary>
    /// Selects named entity escaping in TryEscape and switches on GetCharTable, EscapesNonAscii and
    /// ShouldEscape.
    /// </summary>
    private bool namedEntities;

    public ElementWriter(HtmlEscapingWriter output, bool xhtml, bool htmlState, int lineThreshold, int lineThresholdMax, ValidateHandler nextSpace, bool asciiQuotes, bool cjk, bool addNewlines, System.IO.Stream arg)
    {
        SkipLeading = htmlState;
        Formatted = xhtml;
        MaxWidth = lineThreshold;
        LineWidth = lineThresholdMax;
        // Only unformatted output honors addNewlines; in formatted mode the three flags stay
        // false, so AddSpaces and AlignTo always go through pending spaces.
        if (!Formatted)
        {
            BreakEnabled = addNewlines;
            IndentEnabled = addNewlines;
            SpacingEnabled = addNewlines;
        }
        Output = output;
        escapeEnabled = asciiQuotes;
        namedEntities = cjk;
        cache = nextSpace;
        // Sized at five times one line plus one; for example, LineWidth 78 gives 395 chars.
        Buffer = new char[(LineWidth + 1) * 5];
    }

    /// <summary>
    /// Escape callback handed to Output. It writes the replacement for ch at buffer[index] and
    /// advances index, or returns false without writing when fewer places than needed remain before
    /// limit.
    /// </summary>
    bool EscapeOptions.TryEscape(char ch, char[] buffer, ref int index, int limit)
    {
        // Without named entities, CustomEncoderFallback.yfi supplies the replacement, and null
        // means the character is copied unchanged.
        if (!this.namedEntities)
        {
            string replacement = CustomEncoderFallback.yfi(ch);
            if (replacement == null)
            {
                buffer[index++] = ch;
                return true;
            }
            if (limit - index < replacement.Length)
                return false;
            replacement.CopyTo(0, buffer, index, replacement.Length);
            index += replacement.Length;
            return true;
        }

        NamedCharCode code = 0;
        if (ch > '>')
        {
            // The range U+00A0..U+00FF maps through AlignNames.gaw, indexed from 0 as ch - 160;
            // any other character above '>' gets code 0 and falls through to the hex form.
            if (ch >= '\x00A0' && ch <= '\x00FF')
                code = AlignNames.gaw[ch - 160];
        }
        else
        {
            switch (ch)
            {
                case '>':
                    code = NamedCharCode.Gt;
                    break;
                case '<':
                    code = NamedCharCode.Lt;
                    break;
                case '&':
                    code = NamedCharCode.Amp;
                    break;
                case '"':
                    code = NamedCharCode.Quot;
                    break;
            }
        }

        // A named entity needs its name length plus two places for '&' and ';'.
        if (code != 0)
        {
            string entityName = EntityTable.oxp[(int)code].oxz;
            if (limit - index < entityName.Length + 2)
                return false;
            buffer[index++] = '&';
            entityName.CopyTo(0, buffer, index, entityName.Length);
            index += entityName.Length;
            buffer[index++] = ';';
            return true;
        }

        // With no named entity the character becomes a hex reference "&#x...;". Example: U+2014
        // needs four digits, so eight places in all, and is written as "&#x2014;".
        uint value = ch;
        // The digit count is the number of hex digits up to the highest nonzero one. For example,
        // U+0101 (257) is at least 256 but below 4096, so it takes three digits and is written as
        // "&#x101;" in seven places.
        int digits;
        if (value < 16u)
            digits = 1;
        else if (value < 256u)
            digits = 2;
        else if (value < 4096u)
            digits = 3;
        else
            digits = 4;
        if (limit - index < digits + 4)
            return false;
        buffer[index++] = '&';
        buffer[index++] = '#';
        buffer[index++] = 'x';
        // Digits are filled right to left from index + digits, lowest nibble first, in uppercase
        // hex.
        int pos = index + digits;
        while (value != 0u)
        {
            uint digit = value & 15u;
            buffer[--pos] = (char)(digit < 10u ? '0' + digit : 'A' + digit - 10u);
            value >>= 4;
        }
        index += digits;
        buffer[index++] = ';';
        return true;
    }

    /// <summary>
    /// With named entities this returns AlignNames.gaz and sets the flag to 1; otherwise it returns
    /// null and 0.
    /// </summary>
    byte[] EscapeOptions.GetCharTable(out byte isAttAfterEquals)
    {
        if (namedEntities)
        {
            isAttAfterEquals = 1;
            return AlignNames.gaz;
        }
        else
        {
            isAttAfterEquals = 0;
            return null;
        }
    }

    bool EscapeOptions.EscapesNonAscii()
    {
        return namedEntities;
    }

    /// <summary>
    /// True when either byte of ch equals '&lt;' (0x3C), for example '&lt;' itself or any char in
    /// U+3C00..U+3CFF; always false without named entities.
    /// </summary>
    bool EscapeOptions.ShouldEscape(char ch)
    {
        if (!namedEntities)
            return false;
        return (ch & 0xff) == '<' || ((ch >> 8) & 0xff) == '<';
    }

    /// <summary>
    /// Delegates when Output also implements CharBufferSink; otherwise reports false.
    /// </summary>
    bool CharBufferSink.CanReset()
    {
        if (this.Output is CharBufferSink)
            return ((CharBufferSink)this.Output).CanReset();
        else
            return false;
    }

    /// <summary>
    /// Forwards the flush only when Output is a CharBufferSink; otherwise nothing happens.
    /// </summary>
    void CharBufferSink.Flush()
    {
        if (this.Output is CharBufferSink)
        {
            ((CharBufferSink)this.Output).Flush();
        }
    }

    /// <summary>
    /// Expects Output to implement CharBufferSink, since the cast throws InvalidCastException
    /// otherwise. It clears all line and wrap state but keeps the constructor's configuration:
    /// Formatted, widths, SkipLeading, the enabled flags and the escaping choices.
    /// </summary>
    void CharBufferSink.Reset()
    {
        ((CharBufferSink)this.Output).Reset();

        tagName = null;
        outputLength = 0;
        Position = 0;
        LineBase = 0;
        FlushedLength = 0;
        PendingSpaces = 0;
        PendingBreakPos = 0;
        Depth = 0;
        Active = false;
        WrapLimit = 0;
        Wrapped = false;
        IsValid = true;
        NeedsNewline = false;
        LineBreakWritten = false;
    }

    public void ClearTag()
    {
        tagName = null;
    }

    /// <summary>
    /// Writes the remembered tag name as "&lt;name&gt;" and then forgets it; nothing is written
    /// when no name is set.
    /// </summary>
    public void WriteOpenTag()
    {
        if (tagName != null)
        {
            // PendingSpaces is read before the writes because WriteText consumes it. If spaces
            // preceded the tag, ReflowLine(1) queues one after it so the tag stays separated from
            // the text that follows.
            bool hadPendingSpaces = PendingSpaces != 0;
            WriteText("<", CharsetKind.Unicode);
            WriteText(tagName, CharsetKind.Unicode);
            WriteText(">", CharsetKind.Unicode);
            if (hadPendingSpaces)
            {
                ReflowLine(1);
            }
        }
        tagName = null;
    }

    /// <summary>
    /// Skips the CRLF when one already went out through a wrap or a deferred newline, then cancels
    /// any deferred newline.
    /// </summary>
    public void EndLine()
    {
        if (!LineBreakWritten)
        {
            this.Output.Write("\r\n");
        }
        this.NeedsNewline = false;
    }

    /// <summary>
    /// Ends a nonempty line through WriteLineBreak, then asks the next write to start with a CRLF.
    /// </summary>
    public void FlushPending()
    {
        if (Position != 0 || PendingSpaces != 0)
        {
            WriteLineBreak();
        }
        this.NeedsNewline = true;
    }

    /// <summary>
    /// In formatted mode this writes the quote prefix if nothing of the line is out yet, sends the
    /// unwritten characters and ends the line. Unformatted output only ends a nonempty line. Output
    /// is flushed in both cases.
    /// </summary>
    public void WriteBufferedText()
    {
        if (Formatted)
        {
            if (Position != 0)
            {
                if (FlushedLength == 0 && SkipLeading)
                {
                    int i = 0;
                    while (i < Depth)
                    {
                        this.Output.Write('>');
                        i++;
                    }
                    // One space separates the '>' marks from the text; it is also written at depth
                    // 0 when the line itself starts with '>' or a space.
                    if (Depth != 0 || Buffer[0] == '>' || Buffer[0] == ' ')
                        this.Output.Write(' ');
                }
                if (Position > FlushedLength)
                {
                    this.Output.Write(Buffer, 0, Position - FlushedLength,
                                                         escapeEnabled ? this : null);
                    this.FlushedLength = Position;
                }
                WriteLineBreak();
            }
        }
        else if (Position != 0)
        {
            WriteLineBreak();
        }
        this.Output.Flush();
    }

    /// <summary>
    /// Width for the first line is LineWidth less a prefix of Depth '&gt;' marks plus one space;
    /// for example, LineWidth 76 with Depth 2 and SkipLeading gives 73.
    /// </summary>
    private int FirstLineLimit()
    {
        return this.LineWidth - (SkipLeading ? Depth + 1 : 0);
    }

    /// <summary>
    /// Whitespace passes through as Unicode. In the Wingdings charset some codes map to fixed text,
    /// and every other character, in any non-Unicode charset, becomes a bullet.
    /// </summary>
    private void WriteSymbol(char ch, CharsetKind charset)
    {
        string s;

        switch (ch)
        {
            case ' ':
            case '\t':
            case '\r':
            case '\n':
                WriteCodePoint(ch, CharsetKind.Unicode);
                return;
        }

        s = null;
        if (charset == CharsetKind.Wingdings)
        {
            switch (ch)
            {
                case 'J':
                    s = "☺";
                    break;
                case 'K':
                    s = ":|";
                    break;
                case 'L':
                    s = "☹";
                    break;
                case '\x00D8':
                    s = ">";
                    break;
                case '\x00DF':
                    s = "<--";
                    break;
                case '\x00E0':
                    s = "-->";
                    break;
                case '\x00E7':
                    s = "<==";
                    break;
                case '\x00E8':
                    s = "==>";
                    break;
                case '\x00F0':
                    s = "=>";
                    break;
                case '\x00F3':
                    s = "<=>";
                    break;
            }
        }
        if (s == null)
            s = "•";
        WriteText(s, CharsetKind.Unicode);
    }

    public void SetTag(string tag)
    {
        tagName = tag;
    }

    public void Discard()
    {
    }

    public void SetLevel(int depth)
    {
        this.Depth = depth;
    }

    /// <summary>
    /// If the validate handler accepts the name at the current output offset, only a pending space
    /// is queued. Otherwise "[name]", or "[X]" for a null name, is written unless a width or height
    /// is below 8 and not zero. For example, 4 by 20 writes nothing, while 0 by 0 writes the
    /// bracket text.
    /// </summary>
    public void WriteTagValue(string name, string text, int width, int height)
    {
        if (cache != null && cache.Invoke(name, GetOutputOffset()))
        {
            ReflowLine(1);
            return;
        }
        if ((width == 0 || width >= 8) && (height == 0 || height >= 8))
        {
            bool hadPendingSpaces = PendingSpaces != 0;
            WriteText("[", CharsetKind.Unicode);
            if (name == null)
                WriteText("X", CharsetKind.Unicode);
            else
                WriteText(name, CharsetKind.Unicode);
            WriteText("]", CharsetKind.Unicode);
            if (hadPendingSpaces)
                ReflowLine(1);
        }
    }

    /// <summary>
    /// With SpacingEnabled each space is written at once as a no-break space through WriteText;
    /// otherwise the spaces are only counted and appear before the next text.
    /// </summary>
    public void AddSpaces(int count)
    {
        if (SpacingEnabled)
        {
            while (count != 0)
            {
                WriteText("\u00A0", CharsetKind.Unicode);
                count--;
            }
        }
        else
        {
            PendingSpaces += count;
        }
    }

    /// <summary>
    /// Writes one code point of one or two UTF-16 units; a non-Unicode charset goes through
    /// WriteSymbol instead.
    /// </summary>
    public void WriteCodePoint(int codePoint, CharsetKind charset)
    {
        if (charset != CharsetKind.Unicode)
        {
            WriteSymbol((char)codePoint, charset);
            return;
        }
        // A deferred newline goes out before any text and counts as two characters of output.
        if (this.NeedsNewline)
        {
            this.Output.Write("\r\n");
            this.outputLength += 2;
            this.LineBreakWritten = true;
            this.NeedsNewline = false;
        }
        if (this.Formatted)
        {
            int l = PieceTable.CodePointUnitCount(codePoint);
            // PrepareWrite wraps the line if needed and materializes pending spaces, so Position
            // is final before the character is placed.
            PrepareWrite(l);
            // While a break is pending the character is buffered, because it may still move to the
            // next line. With no break pending, everything buffered is sent first, then the
            // character itself.
            if (this.PendingBreakPos != 0)
            {
                this.Buffer[this.Position - this.FlushedLength] = PieceTable.ToHighSurrogate(codePoint);
                if (l != 1)
                    this.Buffer[this.Position - this.FlushedLength + 1] = PieceTable.ToLowSurrogate(codePoint);
            }
            else
            {
                // The quote prefix is written once per line, when nothing of that line has reached
                // Output yet.
                if (this.FlushedLength == 0 && this.SkipLeading)
                {
                    int k = 0;
                    while (k < this.Depth)
                    {
                        this.Output.Write('>');
                        k++;
                    }
                    char a = this.Position == 0 ? PieceTable.ToHighSurrogate(codePoint) : this.Buffer[0];
                    if (this.Depth != 0 || a == '>' || a == ' ')
                        this.Output.Write(' ');
                }
                if (this.Position != this.FlushedLength)
                {
                    this.Output.Write(Buffer, 0, Position - FlushedLength,
                                                         escapeEnabled ? this : null);
                    this.FlushedLength = this.Position;
                }
                this.Output.Write(codePoint, escapeEnabled ? this : null);
                this.FlushedLength += l;
            }
            this.Position += l;
            // IsValid survives only a single-unit '-' within the first two positions; for example,
            // "--" keeps it, while "-a" or a third character clears it.
            if (this.Position > 2 || l != 1 || codePoint != '-')
            {
                this.IsValid = false;
            }
            return;
        }
        // In unformatted mode, pending spaces become real spaces ahead of the character and are
        // counted in Position.
        if (this.PendingSpaces != 0)
        {
            this.Position += this.PendingSpaces;
            do
            {
                this.Output.Write(' ');
                this.PendingSpaces--;
            }
            while (this.PendingSpaces != 0);
        }
        this.Output.Write(codePoint, escapeEnabled ? this : null);
        this.Position += PieceTable.CodePointUnitCount(codePoint);
    }

    /// <summary>
    /// Follows the same flow as WriteCodePoint for a whole string; non-Unicode strings go through
    /// WriteSymbol one character at a time.
    /// </summary>
    public void WriteText(string s, CharsetKind charset)
    {
        if (charset != CharsetKind.Unicode)
        {
            int i = 0;
            while (i < s.Length)
            {
                WriteSymbol(s[i], charset);
                i++;
            }
            return;
        }
        if (this.NeedsNewline)
        {
            this.Output.Write("\r\n");
            this.outputLength += 2;
            this.LineBreakWritten = true;
            this.NeedsNewline = false;
        }
        if (!this.Formatted)
        {
            if (this.PendingSpaces != 0)
            {
                this.Position += this.PendingSpaces;
                do
                {
                    this.Output.Write(' ');
                    this.PendingSpaces--;
                }
                while (this.PendingSpaces != 0);
            }
            this.Output.Write(s, escapeEnabled ? this : null);
            this.Position += s.Length;
            return;
        }
        int j = 0;
        int k = s.Length;
        // In formatted mode an empty string returns here, after any deferred newline has already
        // been written.
        if (k == 0)
            return;
        PrepareWrite(k);
        if (this.PendingBreakPos != 0)
        {
            s.CopyTo(j, this.Buffer, this.Position - this.FlushedLength, k);
        }
        else
        {
            if (this.FlushedLength == 0 && this.SkipLeading)
            {
                int l = 0;
                while (l < this.Depth)
                {
                    this.Output.Write('>');
                    l++;
                }
                char d = this.Position == 0 ? s[0] : this.Buffer[0];
                if (this.Depth != 0 || d == '>' || d == ' ')
                    this.Output.Write(' ');
            }
            if (this.Position != this.FlushedLength)
            {
                this.Output.Write(Buffer, 0, Position - FlushedLength,
                                                     escapeEnabled ? this : null);
                this.FlushedLength = this.Position;
            }
            this.Output.Write(s, j, k,
                                                 escapeEnabled ? this : null);
            this.FlushedLength += k;
        }
        this.Position += k;
        // Only the first one or two characters of this chunk are checked, so IsValid stays true
        // only while the line so far is "-" or "--".
        if (this.Position > 2 || s[j] != '-' || (k == 2 && s[j + 1] != '-'))
        {
            this.IsValid = false;
        }
    }

    /// <summary>
    /// Fast path: unformatted Unicode text with no deferred newline goes straight to Output, and
    /// every other case goes to WriteCharsFormatted.
    /// </summary>
    public void WriteChars(char[] cs, int offset, int length, CharsetKind charset)
    {
        if (!this.Formatted &&
            !this.NeedsNewline && charset == CharsetKind.Unicode)
        {
            if (this.PendingSpaces != 0)
            {
                this.Position += this.PendingSpaces;
                do
                {
                    this.Output.Write(' ');
                    this.PendingSpaces--;
                }
                while (this.PendingSpaces != 0);
            }
            this.Output.Write(cs, offset, length, escapeEnabled ? this : null);
            this.Position += length;
        }
        else
            WriteCharsFormatted(cs, offset, length, charset);
    }

    /// <summary>
    /// Char-array twin of WriteText. Its unformatted branch is reached here when a newline is
    /// deferred.
    /// </summary>
    private void WriteCharsFormatted(char[] cs, int offset, int length, CharsetKind charset)
    {
        if (charset != CharsetKind.Unicode)
        {
            int n = 0;
            while (n < length)
            {
                WriteSymbol(cs[offset++], charset);
                n++;
            }
            return;
        }
        if (this.NeedsNewline)
        {
            this.Output.Write("\r\n");
            this.outputLength += 2;
            this.LineBreakWritten = true;
            this.NeedsNewline = false;
        }
        if (!this.Formatted)
        {
            if (this.PendingSpaces != 0)
            {
                this.Position += this.PendingSpaces;
                do
                {
                    this.Output.Write(' ');
                    this.PendingSpaces--;
                }
                while (this.PendingSpaces != 0);
            }
            this.Output.Write(cs, offset, length,
                                                 escapeEnabled ? this : null);
            this.Position += length;
            return;
        }
        if (length == 0)
            return;
        PrepareWrite(length);
        if (this.PendingBreakPos != 0)
        {
            // BlockCopy counts bytes, so the offsets and the length are scaled by sizeof(char),
            // which is 2.
            System.Buffer.BlockCopy(cs, offset * sizeof(char), Buffer,
                (this.Position - this.FlushedLength) * sizeof(char), length * sizeof(char));
        }
        else
        {
            if (this.FlushedLength == 0 && this.SkipLeading)
            {
                int i = 0;
                while (i < this.Depth)
                {
                    this.Output.Write('>');
                    i++;
                }
                char a = this.Position == 0 ? cs[offset] : this.Buffer[0];
                if (this.Depth != 0 || a == '>' || a == ' ')
                    this.Output.Write(' ');
            }
            if (this.Position != this.FlushedLength)
            {
                this.Output.Write(Buffer, 0, Position - FlushedLength,
                                                     escapeEnabled ? this : null);
                this.FlushedLength = this.Position;
            }
            this.Output.Write(cs, offset, length,
                                                 escapeEnabled ? this : null);
            this.FlushedLength += length;
        }
        this.Position += length;
        if (this.Position > 2 || cs[offset] != '-' || (length == 2 && cs[offset + 1] != '-'))
        {
            this.IsValid = false;
        }
    }

    /// <summary>
    /// Queues count spaces and, in formatted mode, records a break opportunity at the first of
    /// them. If a break is already pending and the line is over its limit, the old break is kept
    /// and WrapLimit marks where the new spaces end. Otherwise the break moves to these spaces and
    /// is extended by up to count - 1 while the line fits. For example, limit 69, Position 60 and
    /// count 4 give PendingBreakPos 63, while Position 68 gives 69 with WrapLimit 71.
    /// </summary>
    public void ReflowLine(int count)
    {
        if (this.Formatted)
        {
            if (this.PendingBreakPos != 0 && this.Position + this.PendingSpaces > LineLimit())
            {
                this.WrapLimit = this.Position + this.PendingSpaces + count - 1;
            }
            else
            {
                this.PendingBreakPos = this.Position + this.PendingSpaces;
                if (this.Position + this.PendingSpaces < LineLimit() && count > 1)
                {
                    this.PendingBreakPos += Math.Min(LineLimit() - (this.Position + this.PendingSpaces), count - 1);
                }
                if (this.PendingBreakPos < this.Position + this.PendingSpaces + count - 1)
                {
                    this.WrapLimit = this.Position + this.PendingSpaces + count - 1;
                }
                // Everything before the new break stays on this line, so the buffered characters
                // can go to Output now.
                if (this.Position > this.FlushedLength)
                {
                    if (this.FlushedLength == 0 && this.SkipLeading)
                    {
                        int k = 0;
                        while (k < Depth)
                        {
                            this.Output.Write('>');
                            k++;
                        }
                        if (Depth != 0 || Buffer[0] == '>' || Buffer[0] == ' ')
                            this.Output.Write(' ');
                    }
                    this.Output.Write(
                        Buffer, 0, Position - FlushedLength,
                        escapeEnabled ? this : null);
                    this.FlushedLength = this.Position;
                }
            }
        }
        this.PendingSpaces += count;
    }

    /// <summary>
    /// IndentEnabled writes count tabs. Otherwise spaces are queued up to the count-th multiple of
    /// 8 after the column; for example, column 13 with count 1 gives target 16 and ReflowLine(3),
    /// and column 16 gives 24.
    /// </summary>
    public void AlignTo(int count)
    {
        if (this.IndentEnabled)
        {
            while (count != 0)
            {
                WriteText("\t", CharsetKind.Unicode);
                count--;
            }
        }
        else
        {
            int column = LineBase + Position + PendingSpaces;
            int target = column / 8 * 8 + 8 * count;
            ReflowLine(target - column);
        }
    }

    /// <summary>
    /// outputLength covers wrapped lines and deferred newlines, and Position plus PendingSpaces add
    /// the current line.
    /// </summary>
    private int GetOutputOffset()
    {
        return this.outputLength + this.Position + this.PendingSpaces;
    }

    public void SetDepth(int i)
    {
        this.Depth = i;
    }

    /// <summary>
    /// Disposes Output through IDisposable and drops the references to Output and Buffer.
    /// </summary>
    void System.IDisposable.Dispose()
    {
        if (this.Output != null)
        {
            ((System.IDisposable)this.Output).Dispose();
        }
        this.Output = null;
        this.Buffer = null;
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Limit for wrapped lines: MaxWidth less the same prefix width that FirstLineLimit subtracts.
    /// </summary>
    private int LineLimit()
    {
        return this.MaxWidth - (SkipLeading ? Depth + 1 : 0);
    }

    /// <summary>
    /// Makes room for length more units. While the line plus pending spaces plus length would pass
    /// the current limit, each pass wraps at PendingBreakPos and derives the next break from
    /// WrapLimit. Afterwards, any remaining pending spaces are put into Buffer if a break is
    /// pending, or written at once if not.
    /// </summary>
    private void PrepareWrite(int length)
    {
        while (this.PendingBreakPos != 0 &&
               this.Position + PendingSpaces + length > (this.Wrapped ? this.LineLimit() : this.FirstLineLimit()))
        {
            if (this.FlushedLength == 0 && this.SkipLeading)
            {
                int i = 0;
                while (i < this.Depth)
                {
                    this.Output.Write('>');
                    i++;
                }
                if (Depth != 0 || Buffer[0] == '>' || Buffer[0] == ' ')
                    this.Output.Write(' ');
            }
            // When the break lies inside still-pending spaces, those spaces are put into Buffer up
            // to and including the break position, and a full buffer is written out first.
            if (this.PendingBreakPos >= this.Position)
            {
                do
                {
                    if (this.Position - this.FlushedLength == this.Buffer.Length)
                    {
                        this.Output.Write(
                            Buffer, 0, Buffer.Length,
                            escapeEnabled ? this : null);
                        this.FlushedLength += Buffer.Length;
                    }
                    this.Buffer[this.Position - this.FlushedLength] = ' ';
                    this.Position++;
                    this.PendingSpaces--;
                }
                while (this.Position != this.PendingBreakPos + 1);
            }

            // The space at the break ends the old line. For example, PendingBreakPos 63 gives
            // breakAt 64, so 64 positions go out before the CRLF, and a Position of 70 leaves 6
            // units for the new line.
            int breakAt = this.PendingBreakPos + 1;
            this.Output.Write(Buffer, 0, breakAt - FlushedLength,
                                                 escapeEnabled ? this : null);
            this.LineBreakWritten = true;
            this.Output.Write("\r\n");
            this.Wrapped = true;
            this.LineBase += breakAt;
            this.outputLength += breakAt + 2;
            this.Position -= breakAt;
            int flushed = this.FlushedLength;
            this.FlushedLength = 0;

            // Leftover units stay buffered, moved to index 0, when WrapLimit still lies inside
            // them; otherwise they are written at once behind a new prefix.
            if (this.Position != 0)
            {
                int rest = this.WrapLimit - breakAt;
                if (this.WrapLimit != 0 && rest < this.Position && rest != 0)
                {
                    System.Buffer.BlockCopy(Buffer, (breakAt - flushed) * sizeof(char),
                        Buffer, 0, Position * sizeof(char));
                }
                else
                {
                    if (this.SkipLeading)
                    {
                        int i = 0;
                        while (i < this.Depth)
                        {
                            this.Output.Write('>');
                            i++;
                        }
                        char first = this.Buffer[breakAt - flushed];
                        if (Depth != 0 || first == '>' || first == ' ')
                            this.Output.Write(' ');
                    }
                    this.Output.Write(Buffer, breakAt - flushed, Position,
                                                         escapeEnabled ? this : null);
                    this.FlushedLength = this.Position;
                }
            }

            // The shifted WrapLimit becomes the next break, and WrapLimit is cleared if that break
            // fits the limit. If it does not fit, the break goes to the limit when Position is
            // below it, or else to Position, and WrapLimit keeps the rest. WrapLimit is also
            // cleared when the break lies within units already on the line. For example, WrapLimit
            // 71 with breakAt 64 gives break 7 and clears WrapLimit.
            if (this.WrapLimit == 0)
            {
                this.PendingBreakPos = 0;
            }
            else
            {
                this.PendingBreakPos = this.WrapLimit - breakAt;
                if (this.PendingBreakPos <= this.LineLimit())
                {
                    this.WrapLimit = 0;
                }
                else if (this.Position < this.LineLimit())
                {
                    this.WrapLimit = this.PendingBreakPos;
                    this.PendingBreakPos = this.LineLimit();
                }
                else if (this.PendingBreakPos <= this.Position)
                {
                    this.WrapLimit = 0;
                }
                else
                {
                    this.WrapLimit = this.PendingBreakPos;
                    this.PendingBreakPos = this.Position;
                }
            }
        }

        if (this.PendingSpaces == 0)
            return;

        // With a break pending the spaces are buffered; otherwise they are written immediately.
        if (this.PendingBreakPos != 0)
        {
            do
            {
                this.Buffer[this.Position - this.FlushedLength] = ' ';
                this.Position++;
                this.PendingSpaces--;
            }
            while (this.PendingSpaces != 0);
        }
        else
        {
            // Here the prefix is always followed by a space, because the line is about to start
            // with a space.
            if (this.FlushedLength == 0 && this.SkipLeading)
            {
                int i = 0;
                while (i < this.Depth)
                {
                    this.Output.Write('>');
                    i++;
                }
                this.Output.Write(' ');
            }
            do
            {
                this.Output.Write(' ');
                this.Position++;
                this.FlushedLength++;
                this.PendingSpaces--;
            }
            while (this.PendingSpaces != 0);
        }
    }

    /// <summary>
    /// True when nothing, not even a pending space, is on the current line.
    /// </summary>
    public bool IsAtLineStart
    {
        get
        {
            return this.Position == 0 && this.PendingSpaces == 0;
        }
    }

    /// <summary>
    /// True only when Output is a CharStreamWriter whose AutoFlush is set.
    /// </summary>
    public bool HasEncoding
    {
        get
        {
            if (this.Output is CharStreamWriter)
                return ((CharStreamWriter)this.Output).AutoFlush;
            else
                return false;
        }
    }

    /// <summary>
    /// Only a CharStreamWriter Output accepts an encoding; any other Output makes the setter throw
    /// InvalidOperationException.
    /// </summary>
    public Encoding Encoding
    {
        set
        {
            if (!(this.Output is CharStreamWriter))
                throw new System.InvalidOperationException();
            ((CharStreamWriter)this.Output).CurrentEncoding = value;
        }
    }
}
