internal partial class BytecodeCompiler : CodeEmitter, System.IDisposable
{
    /// <summary>
    /// Handles the current field-related token: the switch acts on the kind returned by
    /// Operands.Primary(). Afterwards the shared tail pops one operand frame and may restore
    /// operand settings. Each case mostly acts only when GetCurrentGlyph() differs from the token,
    /// and then emits instructions or consumes Buffer or Scratch.
    /// </summary>
    private void ParseFieldBody()
    {
        // Only the GroupEnd/GroupStart case overwrites these defaults. For any other token, a
        // restore in the tail writes -1 and zeros.
        short delay = -1;
        byte gain = 0;
        byte offset = 0;
        int total = 0;
        short level = 0;
        short font = 0;
        TokenKind token = this.Operands.Primary();
        switch (token)
        {
            case TokenKind.Font:
                // When the glyph is not yet Font, the charset is parsed from Buffer into the
                // selected font entry. When the glyph is already Font, the font index is only
                // handed to SetLineWidth.
                if (this.Operands.GetCurrentGlyph() != TokenKind.Font)
                {
                    // A negative FontIndex means no font entry is selected, so Fonts is never
                    // indexed with it.
                    if (this.Operands.FontIndex() >= 0)
                    {
                        this.Fonts[this.Operands.FontIndex()].Charset = CharTable2.Parse(this.Buffer);
                        this.Buffer.Skip();
                    }
                }
                else if (this.Operands.FontIndex() >= 0)
                {
                    this.Operands.SetLineWidth(this.Operands.FontIndex());
                }
                break;
            case TokenKind.Color:
                // Color and Highlight get the same treatment: Scratch is skipped only when the
                // glyph differs and GetLineWidth() is non-negative.
                if (this.Operands.GetCurrentGlyph() != TokenKind.Color && this.Operands.GetLineWidth() >= 0)
                {
                    this.Scratch.Skip();
                }
                break;
            case TokenKind.Highlight:
                if (this.Operands.GetCurrentGlyph() != TokenKind.Highlight && this.Operands.GetLineWidth() >= 0)
                {
                    this.Scratch.Skip();
                }
                break;
            case TokenKind.Field:
                if (this.Operands.GetCurrentGlyph() != TokenKind.Field)
                {
                    // Anchor is checked before Span. If an Anchor sits on top of a Span, trimming
                    // the Anchor makes the Span the new Last, so both are closed.
                    this.IsOpen = false;
                    if (this.Last().Kind() == ByteCategory.Anchor)
                    {
                        this.TrimStack();
                    }
                    if (this.Last().Kind() == ByteCategory.Span)
                    {
                        this.TrimStack();
                    }
                }
                break;
            case TokenKind.FieldInstruction:
            {
                // Field instructions are only handled while the current glyph is Field; otherwise
                // the case just falls to the shared tail.
                if (this.Operands.GetCurrentGlyph() != TokenKind.Field)
                {
                    break;
                }
                bool isPicture;
                CharSpan target;
                // Up to three parses are tried in order: a link target, then an image target, then
                // a charset symbol. Only a successful first parse continues past this block to
                // emit an Anchor.
                if (!CharTable2.Parse(ref this.Buffer, out isPicture, out target))
                {
                    if (CharTable2.Parse(ref this.Buffer, out target))
                    {
                        if (this.IsSkipping)
                        {
                            this.ReadRecord();
                        }
                        target.TrimWhitespace();
                        // IsOpen is set so that a later Picture token reuses this Image instead of
                        // emitting a second Image.
                        this.EmitInstruction(ByteCategory.Image, true);
                        this.Top().WriteSegment(PriorityLevel.Normal, 49, target);
                        this.IsReady = false;
                        this.IsOpen = true;
                    }
                    else
                    {
                        CharsetKind charset;
                        char symbol;
                        short code;
                        // A symbol becomes a Span holding the one-character string and the
                        // charset's font name. The break sends this path to the shared tail rather
                        // than the early return below.
                        if (CharTable2.Parse(ref this.Buffer, out charset, out symbol, out code))
                        {
                            this.EmitInstruction(ByteCategory.Span, false);
                            this.Top().WriteString(PriorityLevel.Normal, 50, new string(symbol, 1));
                            this.Top().WriteString(PriorityLevel.Normal, 22, this.GetCharsetFontName(charset));
                            this.IsReady = false;
                            this.Buffer.Skip();
                            break;
                        }
                    }
                    // Reached after an image target is emitted or when none of the three parses
                    // succeeded.
                    this.Buffer.Skip();
                    TokenKind following = this.Operands.Primary();
                    this.Operands.Pop();
                    // Same restore as at the end of the method, done here because this path
                    // returns early and never reaches the shared anchor emission or the final
                    // pop.
                    if (following == TokenKind.GroupEnd && this.Operands.Primary() != TokenKind.GroupEnd)
                    {
                        this.Operands.SetStrokeWidth(delay);
                        this.Operands.SetGain(gain);
                        this.Operands.SetOffset(offset);
                        this.Operands.SetTotal(total);
                        this.Operands.SetLevel(level);
                        this.Operands.SetStrokeDash(font);
                    }
                    return;
                }
                // When not skipping, any open Anchor and Span are closed first, so the new Anchor
                // is not nested inside them.
                if (this.IsSkipping)
                {
                    this.ReadRecord();
                }
                else
                {
                    if (this.Last().Kind() == ByteCategory.Anchor)
                    {
                        this.TrimStack();
                    }
                    if (this.Last().Kind() == ByteCategory.Span)
                    {
                        this.TrimStack();
                    }
                }
                // Reached only after a successful link parse, so target holds the link target.
                target.TrimWhitespace();
                // The trimmed link target is written with key 46 on the new Anchor.
                this.EmitInstruction(ByteCategory.Anchor, false);
                this.Top().WriteSegment(PriorityLevel.Normal, 46, target);
                this.IsReady = false;
                this.Buffer.Skip();
                break;
            }
            case TokenKind.GroupEnd:
            case TokenKind.GroupStart:
                // The current operand values are captured here so that the tail can write them
                // back after the pop. This is the only case that saves real values.
                delay = this.Operands.Delay();
                gain = this.Operands.Gain();
                offset = this.Operands.Offset();
                total = this.Operands.Total();
                level = this.Operands.Level();
                font = this.Operands.FontIndex();
                break;
            case TokenKind.Picture:
                if (this.Operands.GetCurrentGlyph() != TokenKind.Picture)
                {
                    if (!this.IsOpen)
                    {
                        if (this.IsSkipping)
                        {
                            this.ReadRecord();
                        }
                        this.EmitInstruction(ByteCategory.Image, true);
                        this.Top().WriteString(PriorityLevel.Normal, 49, "rtfimage://");
                        this.IsReady = false;
                    }
                    // Count and Index are written only when non-zero, so zero values leave keys 36
                    // and 37 absent.
                    if (this.Top().Kind() == ByteCategory.Image)
                    {
                        if (this.Count != 0)
                        {
                            this.Top().WriteItems(PriorityLevel.Normal, 36, new OperandValue(ValueKind.Integer, this.Count));
                        }
                        if (this.Index != 0)
                        {
                            this.Top().WriteItems(PriorityLevel.Normal, 37, new OperandValue(ValueKind.Integer, this.Index));
                        }
                    }
                }
                // Both DPI values reset to 100 on every Picture token, whether or not the glyph
                // check passed.
                this.HorizontalDpi = 100;
                this.VerticalDpi = 100;
                break;
            case TokenKind.Bookmark:
                if (this.Operands.GetCurrentGlyph() != TokenKind.Bookmark)
                {
                    // The bookmark name is taken from Buffer and trimmed, and an empty name emits
                    // nothing. A non-empty name opens an Anchor and closes it at once, so the
                    // Anchor holds no content. Buffer is skipped in both cases.
                    CharSpan name = this.Buffer.Take();
                    name.TrimWhitespace();
                    if (name.get_Count() != 0)
                    {
                        this.EmitInstruction(ByteCategory.Anchor, false);
                        this.Top().WriteSegment(PriorityLevel.Normal, 48, name);
                        this.TrimStack();
                        this.IsReady = false;
                    }
                    this.Buffer.Skip();
                }
                break;
        }
        // Settings are restored only when the popped frame was GroupEnd and the new top is not.
        // For example, GroupEnd over Font restores them, while GroupEnd over GroupEnd returns
        // unchanged.
        TokenKind next = this.Operands.Primary();
        this.Operands.Pop();
        if (next != TokenKind.GroupEnd || this.Operands.Primary() == TokenKind.GroupEnd)
        {
            return;
        }
        this.Operands.SetStrokeWidth(delay);
        this.Operands.SetGain(gain);
        this.Operands.SetOffset(offset);
        this.Operands.SetTotal(total);
        this.Operands.SetLevel(level);
        this.Operands.SetStrokeDash(font);
    }

    public string GetCharsetFontName(CharsetKind charset)
    {
        switch (charset)
        {
            case CharsetKind.Unicode:
                return "Unicode";
            case CharsetKind.Symbol:
                return "Symbol";
            case CharsetKind.Wingdings:
                return "Wingdings";
            case CharsetKind.OtherSymbol:
                return "OtherSymbol";
        }
        return string.Empty;
    }

    /// <summary>
    /// Closes the current group's content and marks the entry end, then leaves IsSkipping set so
    /// that the next parse starts with ReadRecord.
    /// </summary>
    private void ParseGroupContent(bool inner)
    {
        if (this.IsSkipping)
        {
            this.ReadRecord();
        }
        int depth = this.Depth2;
        // Inner groups need a depth above 1, outer groups a depth above 0. For example, an inner
        // call at Depth2 1 returns with no change, while an outer call at Depth2 0 calls Finish(1)
        // and clears IsReady.
        int minimum = inner ? 1 : 0;
        if (depth <= minimum)
        {
            if (!inner)
            {
                this.Finish(1);
                this.IsReady = false;
            }
            return;
        }
        if (inner || this.Depth2 == 1)
        {
            // A Size of -1 makes the method close Anchor, Span and Paragraph top-down, each check
            // seeing the Last left by the trim before it. Any other Size hands the work to
            // ReadElement.
            if (this.CurrentRef.Size == -1)
            {
                if (this.Last().Kind() == ByteCategory.Anchor)
                {
                    this.TrimStack();
                }
                if (this.Last().Kind() == ByteCategory.Span)
                {
                    this.TrimStack();
                }
                if (this.Last().Kind() == ByteCategory.Paragraph)
                {
                    this.TrimStack();
                }
            }
            else
            {
                this.ReadElement();
            }
        }
        else
        {
            this.RunFrom(1);
        }
        // Table is checked before Row, so a Row left as Last after ValidateRecord is still
        // completed.
        if (this.Last().Kind() == ByteCategory.Table)
        {
            this.ValidateRecord();
        }
        if (this.Last().Kind() == ByteCategory.Row)
        {
            this.CompleteRecord();
        }
        this.MarkEntryEnd();
        this.IsSkipping = true;
    }

    /// <summary>
    /// Closes the element stack top-down through Anchor, Span, Paragraph and ListItem. Each check
    /// runs after the previous trim, so a full chain of these four is removed in one call.
    /// </summary>
    private void ParseFieldEnd()
    {
        if (this.IsSkipping)
        {
            this.ReadRecord();
        }
        if (this.Last().Kind() == ByteCategory.Anchor)
        {
            this.TrimStack();
        }
        if (this.Last().Kind() == ByteCategory.Span)
        {
            this.TrimStack();
        }
        if (this.Last().Kind() == ByteCategory.Paragraph)
        {
            this.TrimStack();
        }
        if (this.Last().Kind() == ByteCategory.ListItem)
        {
            this.TrimStack();
        }
        this.IsSkipping = true;
    }

    /// <summary>
    /// Like ParseGroupContent, but a Table gets both ValidateRecord and CompleteRecord,
    /// MarkEntryEnd runs only for a Cell, and BuildFragment(false) follows.
    /// </summary>
    private void ParsePictureField(bool inner)
    {
        if (this.IsSkipping)
        {
            // ReadRecord is skipped only when Last2 matches Depth2, Last is a Row, and that Row's
            // child reference is not the root. If any of these fails, the record is read.
            if (this.Last2 != this.Depth2
                || this.Last().Kind() != ByteCategory.Row
                || this.Last().Reference().GetChild().IsRoot())
            {
                this.ReadRecord();
            }
        }
        int depth = this.Depth2;
        int minimum = inner ? 1 : 0;
        if (depth <= minimum)
        {
            // ParseFieldEnd sets IsSkipping itself, so returning here leaves the same flag state
            // as the full path.
            this.ParseFieldEnd();
            return;
        }
        if (inner || this.Depth2 == 1)
        {
            if (this.CurrentRef.Size == -1)
            {
                if (this.Last().Kind() == ByteCategory.Anchor)
                {
                    this.TrimStack();
                }
                if (this.Last().Kind() == ByteCategory.Span)
                {
                    this.TrimStack();
                }
                if (this.Last().Kind() == ByteCategory.Paragraph)
                {
                    this.TrimStack();
                }
            }
            else
            {
                this.ReadElement();
            }
        }
        else
        {
            this.RunFrom(1);
        }
        if (this.Last().Kind() == ByteCategory.Table)
        {
            this.ValidateRecord();
            this.CompleteRecord();
        }
        if (this.Last().Kind() == ByteCategory.Cell)
        {
            this.MarkEntryEnd();
        }
        this.BuildFragment(false);
        this.IsSkipping = true;
    }

    /// <summary>
    /// Returns whether Host advanced. Dirty(false) is called only on success, so a failed advance
    /// leaves the dirty state untouched.
    /// </summary>
    private bool TryReadNext()
    {
        if (this.Host.Advance())
        {
            this.Dirty(false);
            return true;
        }
        return false;
    }
}
