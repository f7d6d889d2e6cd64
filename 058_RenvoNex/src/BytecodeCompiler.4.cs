internal partial class BytecodeCompiler : CodeEmitter, System.IDisposable {
    /// <summary>
    /// Chooses the node that becomes ActiveLayer, reusing nodes kept in a singly linked free list
    /// that starts at Context and is chained through Parent. The node held until now (Pending when
    /// the primary token is Deferred, otherwise Candidate) is pushed onto that list and then popped
    /// straight back. For example, with Candidate = A and Context = B, A.Parent becomes B, then A
    /// is popped, detached, reset and stored again as Candidate, and Context is B again.
    /// </summary>
    private void RecycleNodes() {
        if (this.Operands.Primary() != TokenKind.Deferred) {
            if (this.Candidate != null) {
                this.Candidate.Parent = this.Context;
                this.Context = this.Candidate;
            }
        } else {
            if (this.Pending != null) {
                this.Pending.Parent = this.Context;
                this.Context = this.Pending;
            }
        }
        // A new node is allocated only when the free list is empty, which also covers the first
        // call, when neither Candidate nor Pending is set.
        if (this.Context == null) {
            this.ActiveLayer = new BytecodeCompiler.Node();
        } else {
            this.ActiveLayer = this.Context;
            // Context moves to the next free node, and Parent is cleared so the reused node no
            // longer links into the free list before Reset runs.
            this.Context = this.ActiveLayer.Parent;
            this.ActiveLayer.Parent = null;
            this.ActiveLayer.Reset();
        }
        if (this.Operands.Primary() == TokenKind.Deferred) {
            this.Pending = this.ActiveLayer;
            return;
        }
        this.Candidate = this.ActiveLayer;
    }

    /// <summary>
    /// Opens a cell in the innermost table record and requires Depth2 ≥ 1. ValidateRecord sets Mode
    /// to -1, so the first cell of a row gets 0, the next 1, and so on. Tertiary keeps the cell's
    /// instruction.
    /// </summary>
    private void CompleteRecord() {
        this.Entries[this.Depth2 - 1].Mode = ((short) (this.Entries[this.Depth2 - 1].Mode + 1));
        this.Entries[this.Depth2 - 1].Tertiary = this.EmitInstruction(ByteCategory.Cell, false);
    }

    /// <summary>
    /// Starts a list level from the current operands. Span, Hyperlink, Paragraph and ListItem are
    /// each closed at most once, in that order, and each check sees the stack left by the previous
    /// step.
    /// </summary>
    private void ReadEntries() {
        short fontIndex;
        if (this.Last().Kind() == ByteCategory.Span) {
            this.TrimStack();
        }
        if (this.Last().Kind() == ByteCategory.Hyperlink) {
            this.TrimStack();
        }
        if (this.Last().Kind() == ByteCategory.Paragraph) {
            this.TrimStack();
        }
        if (this.Last().Kind() == ByteCategory.ListItem) {
            this.TrimStack();
        }
        // If a List is already on top, the method returns at once: no list instruction is emitted,
        // no attributes are written and IsReady stays unchanged.
        if (this.Last().Kind() == ByteCategory.List) {
            return;
        }
        // Inside a table, a row and a cell are opened first, so the list is placed inside a cell.
        if (this.Last().Kind() == ByteCategory.Table) {
            this.ValidateRecord();
        }
        if (this.Last().Kind() == ByteCategory.Row) {
            this.CompleteRecord();
        }

        this.EmitInstruction(ByteCategory.List, false);
        // CurrentRef keeps the list's identity. Size and Kind select the counter in Sections that
        // ReadRecord raises for each list item.
        this.CurrentRef.Size = this.Operands.Delay();
        this.CurrentRef.Kind = this.Operands.Gain();
        this.CurrentRef.Flags = this.Operands.Offset();
        this.CurrentRef.Start = this.Operands.Height();
        this.CurrentRef.End = this.Operands.Depth();
        this.CurrentRef.Length = this.Operands.Width();
        this.CurrentRef.IsSet = this.Operands.ByteFlag1();

        // The item counter is written only when it differs from 1. After two items have raised it
        // to 3, property 43 carries 3.
        if (this.Sections[this.CurrentRef.Size].Entries[this.CurrentRef.Kind].Offset != 1) {
            this.Top().WriteItems(PriorityLevel.Normal, 43, new OperandValue((byte) 7, this.Sections[this.CurrentRef.Size].Entries[this.CurrentRef.Kind].Offset));
        }

        if (this.Operands.Sequence() != 16777215) {
            this.Top().WriteItems(PriorityLevel.Normal, 25, new OperandValue(new UIntValue((uint) this.Operands.Sequence())));
        }
        // CurrentOffset always takes the new Sequence, even when the value is not written.
        this.CurrentOffset = this.Operands.Sequence();

        if (this.Operands.Offset() != 1) {
            this.Top().WriteItems(PriorityLevel.Normal, 42, new OperandValue((ElementKind) this.Operands.Offset()));
        }
        if (this.Operands.Height() != 0) {
            this.Top().WriteItems(PriorityLevel.Normal, 28, new OperandValue(ValueKind.Integer, this.Operands.Height()));
        }
        if (this.Operands.Depth() != 0) {
            this.Top().WriteItems(PriorityLevel.Normal, 29, new OperandValue(ValueKind.Integer, this.Operands.Depth()));
        }
        // Only nonzero Channel values below 4 are written. Zero and any value of 4 or more are
        // skipped.
        if (this.Operands.Channel() != 0 && this.Operands.Channel() < 4) {
            this.Top().WriteItems(PriorityLevel.Normal, 23, new OperandValue((FlagKind) this.Operands.Channel()));
        }
        if (this.Operands.ByteFlag1()) {
            this.Top().WriteItems(PriorityLevel.Normal, 11, new OperandValue(this.Operands.ByteFlag1()));
        }

        // The font falls back to Cursor when the index is -1, equals Cursor, or names no font, or
        // a font named Symbol or starting with Wingdings (case-insensitive). The conditions
        // short-circuit, so Fonts is never indexed with -1.
        fontIndex = this.Operands.FontIndex();
        if (this.Operands.FontIndex() == -1
                || this.Operands.FontIndex() == this.Cursor
                || this.Fonts[this.Operands.FontIndex()].Name == null
                || this.Fonts[this.Operands.FontIndex()].Name.StartsWith("Wingdings", System.StringComparison.OrdinalIgnoreCase)
                || this.Fonts[this.Operands.FontIndex()].Name.Equals("Symbol", System.StringComparison.OrdinalIgnoreCase)) {
            fontIndex = this.Cursor;
        } else {
            // The font's name segment is built lazily the first time that font is written.
            if (this.Fonts[this.Operands.FontIndex()].NameSegment.IsEmpty()) {
                this.ApplyFontSetting(this.Operands.FontIndex());
            }
            this.Top().WriteSegment(PriorityLevel.Normal, 22, this.Fonts[this.Operands.FontIndex()].NameSegment);
        }
        // LastOperand keeps the font index that is in effect, which is the fallback or the one
        // written.
        this.LastOperand = fontIndex;

        // Size is compared with Anchor, the baseline set in ReadRecord. LastSize is always
        // updated.
        if (this.Operands.FontSize() != this.Anchor) {
            this.Top().WriteItems(PriorityLevel.Normal, 21, new OperandValue(ValueKind.Integer, this.Operands.FontSize()));
        }
        this.LastSize = this.Operands.FontSize();

        if (this.Operands.Total() != 0) {
            this.Top().WriteItems(PriorityLevel.Normal, 20, new OperandValue(new UIntValue((uint) this.Operands.Total())));
        }
        this.BlockLength = this.Operands.Total();
        // Clearing IsReady keeps ReadRecord from setting up the font and size baseline again on
        // its next call.
        this.IsReady = false;
    }

    /// <summary>
    /// Opens a row. It first starts a new table record when all of these hold: only one table level
    /// exists, that entry is not Enabled, and Candidate has a nonzero ActiveCount whose count, Rank
    /// or Order - Rank differs from the entry's Count, Left or Top. For example, Count 3 against
    /// ActiveCount 4 starts a new table.
    /// </summary>
    private void ValidateRecord() {
        if (this.Depth2 == 1
                && !this.Entries[this.Depth2 - 1].Enabled
                && this.Candidate != null
                && this.Candidate.ActiveCount != 0
                && (this.Candidate.ActiveCount != this.Entries[this.Depth2 - 1].Count
                    || this.Candidate.Rank != this.Entries[this.Depth2 - 1].Left
                    || this.Candidate.Order - this.Candidate.Rank != this.Entries[this.Depth2 - 1].Top)) {
            this.FlushPending();
            this.GrowRecords();
        }

        this.Entries[this.Depth2 - 1].Secondary = this.EmitInstruction(ByteCategory.Row, false);
        // Setting Mode to -1 makes the next CompleteRecord number the first cell 0.
        this.Entries[this.Depth2 - 1].Mode = -1;
    }

    /// <summary>
    /// Pushes a table record. The array is created with 4 slots and doubles when full: at Depth2 =
    /// 4 it grows to 8 and the 4 existing records are copied. The new top record is reset and keeps
    /// its Table instruction in Primary.
    /// </summary>
    private void GrowRecords() {
        if ((this.Entries != null)) {
            
            if ((this.Depth2 == this.Entries.Length)) {
                BytecodeCompiler.Canvas[] grown = new BytecodeCompiler.Canvas[this.Depth2 * 2];
                System.Array.Copy(this.Entries, 0, grown, 0, this.Depth2);
                this.Entries = grown;
            }
        } else {
            this.Entries = new BytecodeCompiler.Canvas[4];
        }
        
        this.Depth2++;
        this.Entries[this.Depth2 - 1].Reset();
        this.Entries[this.Depth2 - 1].Primary = this.EmitInstruction(ByteCategory.Table, false);
    }

    /// <summary>
    /// Dispatches on kind. Only 1, 2, 3, 4, 5 and 7 do anything, and other values are ignored. For
    /// 4, Source.History() is still evaluated before SkipSource, which returns immediately.
    /// </summary>
    private void HandleKind(ushort kind) {
        if ((kind == 1)) {
            this.ReadOperandPair();
        } else if ((kind == 2)) {
            this.BeginSection();
        } else if ((kind == 3)) {
            this.EndSection();
        } else if ((kind == 4)) {
            this.SkipSource(this.Source.History());
        } else if ((kind == 5)) {
            this.Compile(this.Source.History());
        } else if ((kind == 7)) {
            this.ProcessStream(this.Source.History());
        }
    }

    /// <summary>
    /// With Length nonzero, nesting is tracked by raising Address. Otherwise the operand state is
    /// pushed and the section is marked busy and not dirty.
    /// </summary>
    private void BeginSection() {
        if ((this.Operands.Length != 0)) {
            this.Operands.Address++;
        } else {
            this.Operands.Push();
            this.Busy = true;
            this.Dirty2 = false;
        }
    }

    private void SkipSource(
            EscapeDecoder decoder) {
        return;
    }

    /// <summary>
    /// While Address has not yet come back to Length, a nested end only lowers Address. For
    /// example, with Length 2 and Address 3, the first call lowers Address to 2 and returns. The
    /// next call clears Length, clears Busy and, because Address is 2, calls ParseFieldBody.
    /// </summary>
    private void EndSection() {
        if (this.Operands.Length != 0) {
            if (this.Operands.Address != this.Operands.Length) {
                this.Operands.Address--;
                return;
            }
            this.Operands.Length = 0;
        }
        
        this.Busy = false;
        
        if ((this.Operands.Address > 0)) {
            this.ParseFieldBody();
        }
    }

    /// <summary>
    /// Closes everything above the nearest Body, then marks the compiler dirty and sets Faulted.
    /// </summary>
    private void ReadOperandPair() {
        while (this.Last().Kind() != ByteCategory.Body) {
            this.TrimStack();
        }
        if (this.Listener != null && this.Listener.HasMessage()) {
            while (this.Last().Kind() != ByteCategory.Body) {
                this.TrimStack();
            }
        }
        this.MarkDirty();
        this.Faulted = true;
    }

    /// <summary>
    /// Starts a paragraph-level record. When IsReady is set, it first fixes the baseline font
    /// (Cursor) and size (Anchor) that the later comparisons here and in ReadEntries use.
    /// </summary>
    private void ReadRecord() {
        short fontIndex;
        short selectedFont;

        if (this.IsReady) {
            fontIndex = this.Operands.FontIndex();
            // An index of -1 is replaced by font 0 only while font 0's segment is still empty.
            // Otherwise the block is skipped, and Cursor becomes -1.
            if (this.Operands.FontIndex() != -1 || this.Fonts[0].NameSegment.IsEmpty()) {
                if (fontIndex == -1) {
                    fontIndex = 0;
                }
                if (this.Fonts[fontIndex].Name == null
                        || this.Fonts[fontIndex].Name.StartsWith("Wingdings", System.StringComparison.OrdinalIgnoreCase)
                        || this.Fonts[fontIndex].Name.Equals("Symbol", System.StringComparison.OrdinalIgnoreCase)) {
                    // A font that is unnamed, named Symbol, or starting with Wingdings is never
                    // written as the baseline and leaves Cursor at -1.
                    fontIndex = -1;
                } else {
                    if (this.Fonts[fontIndex].NameSegment.IsEmpty()) {
                        this.ApplyFontSetting(fontIndex);
                    }
                    this.Top().WriteSegment(PriorityLevel.Normal, 22, this.Fonts[fontIndex].NameSegment);
                }
            }
            if (this.Operands.FontSize() != BytecodeCompiler.DefaultSize) {
                this.Top().WriteItems(PriorityLevel.Normal, 21, new OperandValue(ValueKind.Integer, this.Operands.FontSize()));
            }
            this.Cursor = fontIndex;
            this.Anchor = this.Operands.FontSize();
            this.IsReady = false;
        }

        this.Advance();
        // Opens the container that the top of the stack calls for: a paragraph in Body, a row and
        // a cell in a Table, a cell in a Row, or an item in a List.
        if (this.Last().Kind() == ByteCategory.Body) {
            this.EmitInstruction(ByteCategory.Paragraph, false);
        } else if (this.Last().Kind() == ByteCategory.Table) {
            this.ValidateRecord();
            this.CompleteRecord();
        } else if (this.Last().Kind() == ByteCategory.Row) {
            this.CompleteRecord();
        } else if (this.Last().Kind() == ByteCategory.List) {
            this.EmitInstruction(ByteCategory.ListItem, false);
            // Raises the current list level's item counter, which ReadEntries writes out as
            // property 43.
            this.Sections[this.CurrentRef.Size].Entries[this.CurrentRef.Kind].Offset = ((short) (this.Sections[this.CurrentRef.Size].Entries[this.CurrentRef.Kind].Offset + 1));
        }

        // In a cell whose last child is not the root, a paragraph is opened as well.
        if (this.Last().Kind() == ByteCategory.Cell && !this.Last().Reference().GetLastChild().IsRoot()) {
            this.EmitInstruction(ByteCategory.Paragraph, false);
        }

        // Font, size, Total and Sequence are written here only outside list items. In a list item,
        // ReadEntries already wrote them for the list.
        if (this.Last().Kind() != ByteCategory.ListItem) {
            selectedFont = this.Operands.FontIndex();
            if (this.Operands.FontIndex() == -1
                    || this.Operands.FontIndex() == this.Cursor
                    || this.Fonts[this.Operands.FontIndex()].Name == null
                    || this.Fonts[this.Operands.FontIndex()].Name.StartsWith("Wingdings", System.StringComparison.OrdinalIgnoreCase)
                    || this.Fonts[this.Operands.FontIndex()].Name.Equals("Symbol", System.StringComparison.OrdinalIgnoreCase)) {
                selectedFont = this.Cursor;
            } else {
                if (this.Fonts[this.Operands.FontIndex()].NameSegment.IsEmpty()) {
                    this.ApplyFontSetting(this.Operands.FontIndex());
                }
                this.Top().WriteSegment(PriorityLevel.Normal, 22, this.Fonts[this.Operands.FontIndex()].NameSegment);
            }
            this.LastOperand = selectedFont;

            if (this.Operands.FontSize() != this.Anchor) {
                this.Top().WriteItems(PriorityLevel.Normal, 21, new OperandValue(ValueKind.Integer, this.Operands.FontSize()));
            }
            this.LastSize = this.Operands.FontSize();

            if (this.Operands.Total() != 0) {
                this.Top().WriteItems(PriorityLevel.Normal, 20, new OperandValue(new UIntValue((uint) this.Operands.Total())));
            }
            this.BlockLength = this.Operands.Total();

            if (this.Operands.Sequence() != 16777215) {
                this.Top().WriteItems(PriorityLevel.Normal, 25, new OperandValue(new UIntValue((uint) this.Operands.Sequence())));
            }
            this.CurrentOffset = this.Operands.Sequence();
        }

        // Spacing and Rate are written in every container kind, but only when nonzero.
        if (this.Operands.Spacing() != 0) {
            this.Top().WriteItems(PriorityLevel.Normal, 30, new OperandValue(ValueKind.Integer, this.Operands.Spacing()));
        }
        if (this.Operands.Rate() != 0) {
            this.Top().WriteItems(PriorityLevel.Normal, 31, new OperandValue(ValueKind.Integer, this.Operands.Rate()));
        }

        if (this.Last().Kind() != ByteCategory.ListItem) {
            if (this.Operands.Height() != 0) {
                this.Top().WriteItems(PriorityLevel.Normal, 32, new OperandValue(ValueKind.Integer, this.Operands.Height()));
            }
            if (this.Operands.Depth() != 0) {
                this.Top().WriteItems(PriorityLevel.Normal, 33, new OperandValue(ValueKind.Integer, this.Operands.Depth()));
            }
            if (this.Operands.Width() != 0) {
                this.Top().WriteItems(PriorityLevel.Normal, 24, new OperandValue(ValueKind.Integer, this.Operands.Width()));
            }
            if (this.Operands.Channel() != 0 && this.Operands.Channel() < 4) {
                this.Top().WriteItems(PriorityLevel.Normal, 23, new OperandValue((FlagKind) this.Operands.Channel()));
            }
            if (this.Operands.ByteFlag1()) {
                this.Top().WriteItems(PriorityLevel.Normal, 11, new OperandValue(this.Operands.ByteFlag1()));
            }
        }

        // Marks the operands as applied and ends skipping, whichever branch was taken.
        this.Operands.SetApplied(true);
        this.IsSkipping = false;
    }
}
