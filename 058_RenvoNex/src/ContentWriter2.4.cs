/*
 * Turns token state into a stack of nested nodes (Table, Row, Cell, Paragraph, Run, Span, Style
 * and others) and writes formatting records to the output. A record is written only when a value
 * differs from its default or from a stored reference. ParseElements and ReadStyleRun first fit
 * the node stack: when a Table or Row is on top they open a Row and Cell through MatchCandidate
 * and AdvanceElement, and then they open a Style, Run or Span and write font, pitch and colour
 * records. ReferenceIndex and ReferenceStyle are set by ReadStyleRun while IsPending, and later
 * font and pitch records are compared against them. Dispatch routes control codes to EndRun,
 * UnwindLevels and AbortToParagraph, and RebuildChain recycles ChannelState2 objects through a
 * list linked by Parent.
 */
using System;

internal partial class BytecodeCompiler : BaseCodec, IDisposable 
  {
    /// <summary>
    /// Gives the slot chosen by Tokens.Timer (FreeNode when Closed, otherwise Candidate) a reset
    /// ChannelState2. A non-null slot node is pushed onto the Head list and then popped straight
    /// back, so the same object is reused after Reset. Only a null slot takes a node already on the
    /// list, or a new one when the list is empty.
    /// </summary>
    private void RebuildChain()
    {
      if ((this.Tokens.Timer == ItemStatus.Closed))
      {
        if ((this.FreeNode != null))
        {
          this.FreeNode.Parent = this.Head;
          this.Head = this.FreeNode;
        }
      }
      else
      {
        if ((this.Candidate != null))
        {
          this.Candidate.Parent = this.Head;
          this.Head = this.Candidate;
        }
      }
      if ((this.Head == null))
      {
        this.Current = new BytecodeCompiler.ChannelState2();
      }
      else
      {
        this.Current = this.Head;
        this.Head = this.Current.Parent;
        // Clearing Parent stops the handed-out node from still linking into the list.
        this.Current.Parent = null;
        this.Current.Reset();
      }
      if ((this.Tokens.Timer == ItemStatus.Closed))
      {
        this.FreeNode = this.Current;
        return;
      }      
      else
      {
        this.Candidate = this.Current;
      }
    }
    /// <summary>
    /// Moves the innermost table entry to its next cell. Tail counts cells in the row and starts at
    /// -1 (set by MatchCandidate), so the first call makes it 0; the new Cell node is kept in Font.
    /// </summary>
    private void AdvanceElement()
    {  
      this.Elements[ElementCount - 1].Tail = (short) (this.Elements[ElementCount - 1].Tail + 1);
      this.Elements[ElementCount - 1].Font = this.OpenNode(CalendarType.Cell, false);
    }
    /// <summary>
    /// Pops inline nodes first, each at most once and checked in the order Field, Hyperlink, Run,
    /// Span. If a Style is then on top, nothing more happens.
    /// </summary>
    private void ParseElements()
    {  
      short fontIndex;
      if ((this.PeekNode().GetKey() == CalendarType.Field))
      {
        this.PopNode();
      }
      if ((this.PeekNode().GetKey() == CalendarType.Hyperlink))
      {
        this.PopNode();
      }
      if ((this.PeekNode().GetKey() == CalendarType.Run))
      {
        this.PopNode();
      }
      if ((this.PeekNode().GetKey() == CalendarType.Span))
      {
        this.PopNode();
      }
      if ((this.PeekNode().GetKey() == CalendarType.Style))
      {
        return;
      }
      // A Table on top gets a Row through MatchCandidate. That Row is then on top, so the next
      // check also opens its first Cell.
      if ((this.PeekNode().GetKey() == CalendarType.Table))
      {
        this.MatchCandidate();
      }
      if ((this.PeekNode().GetKey() == CalendarType.Row))
      {
        this.AdvanceElement();
      }
      // CurrentPosition keeps the token values the Style was opened with. Code and Kind select the
      // Sections/Pairs entry whose Length ReadStyleRun raises for each Span it opens under a
      // Style.
      this.OpenNode(CalendarType.Style, false);
      this.CurrentPosition.Code = this.Tokens.Delay;
      this.CurrentPosition.Kind = this.Tokens.Index;
      this.CurrentPosition.Level = this.Tokens.Gain;
      this.CurrentPosition.Start = this.Tokens.Release;
      this.CurrentPosition.End = this.Tokens.Sustain;
      this.CurrentPosition.Step = this.Tokens.Attack;
      this.CurrentPosition.Enabled = this.Tokens.Stale;
      // A span count other than 1 for this section and kind is written as record 43.
      if ((this.Sections[(int) this.CurrentPosition.Code].Pairs[(int) this.CurrentPosition.Kind].Length != 1))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 43, new Operand((byte) 7, (int) this.Sections[(int) this.CurrentPosition.Code].Pairs[(int) this.CurrentPosition.Kind].Length));
      }
      // The records below are written only when a token differs from its default: Divider not
      // 0xffffff, Gain not 1, Release or Sustain nonzero, Shape nonzero and below 4, Stale true.
      // The state fields are updated whether or not a record was written.
      if ((this.Tokens.Divider != 0xffffff))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 25, new Operand(new Color((uint) this.Tokens.Divider)));
      }
      this.ColorValue = this.Tokens.Divider;
      if ((this.Tokens.Gain != 1))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 42, new Operand((ConnectionState3) this.Tokens.Gain));
      }
      if ((this.Tokens.Release != 0))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 28, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Release));
      }
      if ((this.Tokens.Sustain != 0))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 29, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Sustain));
      }
      if ((this.Tokens.Shape != 0) && (this.Tokens.Shape < 4))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 23, new Operand((ListKind) this.Tokens.Shape));
      }
      if ((this.Tokens.Stale))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 11, new Operand(this.Tokens.Stale));
      }
      fontIndex = this.Tokens.Volume;
      // Falls back to ReferenceIndex without writing a record when the font is unset (-1), is
      // already the reference, has no family name, or is a Wingdings or Symbol family (compared
      // ignoring case). Otherwise the descriptor is loaded if needed and written as record 22. For
      // example, Volume 5 with an ordinary family name gives record 22 and SavedIndex 5.
      if ((this.Tokens.Volume == -1) || (this.Tokens.Volume == this.ReferenceIndex) || (this.Fonts[(int) this.Tokens.Volume].FamilyName == null) || this.Fonts[(int) this.Tokens.Volume].FamilyName.StartsWith("Wingdings", StringComparison.OrdinalIgnoreCase) || this.Fonts[(int) this.Tokens.Volume].FamilyName.Equals("Symbol", StringComparison.OrdinalIgnoreCase))
      {
        fontIndex = this.ReferenceIndex;
      }
      else
      {
        if ((this.Fonts[(int) this.Tokens.Volume].Descriptor.RequiresLoad()))
        {
          this.Dispatch((ushort) this.Tokens.Volume);
        }
        this.GetOutput().WriteStream(ScanMode.Default, 22, this.Fonts[(int) this.Tokens.Volume].Descriptor);
      }
      this.SavedIndex = fontIndex;
      // Only a pitch that differs from ReferenceStyle, the baseline stored by ReadStyleRun, is
      // written as record 21.
      if ((this.Tokens.Pitch != this.ReferenceStyle))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 21, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Pitch));
      }
      this.StyleId = this.Tokens.Pitch;
      if ((this.Tokens.Elapsed != 0))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 20, new Operand(new Color((uint) this.Tokens.Elapsed)));
      }
      // Clearing IsPending stops ReadStyleRun from redoing its reference font and pitch setup.
      this.PendingCount = this.Tokens.Elapsed;
      this.IsPending = false;
    }
    /// <summary>
    /// Opens a Row under the current table. A new table entry is started first only when all of
    /// these hold: there is exactly one entry, it is not Ready, and Candidate is set with a nonzero
    /// Used. In addition, Used, Pending or Offset minus Pending must differ from the entry's Count,
    /// Left or Top. For example, Offset 10 and Pending 4 against Left 4 and Top 6, with Count equal
    /// to Used, all match, so no new table starts.
    /// </summary>
    private void MatchCandidate()
    {
      if (((this.ElementCount == 1) && !this.Elements[this.ElementCount - 1].Ready && (this.Candidate != null) && (this.Candidate.Used != 0) && ((this.Candidate.Used != this.Elements[this.ElementCount - 1].Count) || (this.Candidate.Pending != this.Elements[this.ElementCount - 1].Left) || (this.Candidate.Offset - this.Candidate.Pending != this.Elements[this.ElementCount - 1].Top))))
      {
        this.CloseFrame();
        this.AppendElement();
      }
      this.Elements[this.ElementCount - 1].Pen = this.OpenNode(CalendarType.Row, false);
      // -1 marks a row with no cells yet; AdvanceElement raises it to 0 on the first cell.
      this.Elements[this.ElementCount - 1].Tail = -1;
    }
    /// <summary>
    /// Pushes a table entry onto the Elements stack. The array is created with 4 slots on first use
    /// and doubled when full; for example, the fifth entry grows it from 4 to 8 by copying the
    /// ElementCount existing entries.
    /// </summary>
    private void AppendElement()
    {
BytecodeCompiler.DisplayState[] grown;
      if ((this.Elements == null))
      {
        this.Elements = new  BytecodeCompiler.DisplayState[4];
      }
      else
      {
        if ((this.ElementCount == this.Elements.Length))
        {
          grown = new  BytecodeCompiler.DisplayState[this.ElementCount * 2];
          Array.Copy(this.Elements, 0, grown, 0, this.ElementCount);
          this.Elements = grown;
        }
      }
      this.ElementCount ++;
      // The new top slot is reset before use because a slot past the old count may hold an earlier
      // entry.
      this.Elements[this.ElementCount - 1].Reset();
      this.Elements[this.ElementCount - 1].Brush = this.OpenNode(CalendarType.Table, false);
    }
    /// <summary>
    /// Starts a text run for the current tokens. It sets up the reference font and pitch if
    /// pending, reconciles, opens the node the stack needs, writes the run's formatting records,
    /// and marks Tokens pending.
    /// </summary>
    private void ReadStyleRun()
    {
      short fontIndex;
      short referenceIndex;
      // While IsPending, the reference font is the explicit Volume, or slot 0 when Volume is -1
      // but font 0 still needs loading. A null, Wingdings or Symbol family stores -1 as
      // ReferenceIndex. With Volume -1 the stored index also stays -1 even when font 0's
      // descriptor is written.
      if ((this.IsPending))
      {
        fontIndex = this.Tokens.Volume;
        if ((this.Tokens.Volume != -1) || this.Fonts[0].Descriptor.RequiresLoad())
        {
          int slot = (this.Tokens.Volume == -1) ? 0 : (int) this.Tokens.Volume;
          if ((this.Fonts[slot].FamilyName == null) || this.Fonts[slot].FamilyName.StartsWith("Wingdings", StringComparison.OrdinalIgnoreCase) || this.Fonts[slot].FamilyName.Equals("Symbol", StringComparison.OrdinalIgnoreCase))
          {
            fontIndex = -1;
          }
          else
          {
            if ((this.Fonts[slot].Descriptor.RequiresLoad()))
            {
              this.Dispatch((ushort) slot);
            }
            this.GetOutput().WriteStream(ScanMode.Default, 22, this.Fonts[slot].Descriptor);
          }
        }
        // Pitch is compared with BaseLevel here. It then becomes ReferenceStyle, the baseline that
        // later runs and styles compare their pitch against.
        if ((this.Tokens.Pitch != BaseLevel))
        {
          this.GetOutput().WriteStream(ScanMode.Default, 21, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Pitch));
        }
        this.ReferenceIndex = fontIndex;
        this.ReferenceStyle = this.Tokens.Pitch;
        this.IsPending = false;
      }
      this.Reconcile();
      // The node opened depends on the top of the stack. A Paragraph gets a Run, a Table gets a
      // Row and a Cell, a Row gets a Cell, and a Style gets a Span with its section's span count
      // raised by one.
      if ((this.PeekNode().GetKey() == CalendarType.Paragraph))
      {
        this.OpenNode(CalendarType.Run, false);
      }
      else
      {
        if ((this.PeekNode().GetKey() == CalendarType.Table))
        {
          this.MatchCandidate();
          this.AdvanceElement();
        }
        else
        {
          if ((this.PeekNode().GetKey() == CalendarType.Row))
          {
            this.AdvanceElement();
          }
          else
          {
            if ((this.PeekNode().GetKey() == CalendarType.Style))
            {
              this.OpenNode(CalendarType.Span, false);
              this.Sections[(int) this.CurrentPosition.Code].Pairs[(int) this.CurrentPosition.Kind].Length = (short) (this.Sections[(int) this.CurrentPosition.Code].Pairs[(int) this.CurrentPosition.Kind].Length + 1);
            }
          }
        }
      }
      // A Cell on top whose span has a non-root previous sibling also gets a Run.
      if ((this.PeekNode().GetKey() == CalendarType.Cell) && !this.PeekNode().GetSpan().PreviousSibling().IsRoot())
      {
        this.OpenNode(CalendarType.Run, false);
      }
      // A Span skips the font, pitch, colour, Release, Sustain, Attack, Shape and Stale records.
      // Every other top node gets them, with the same reference comparisons as ParseElements but
      // record codes 32, 33 and 24 for Release, Sustain and Attack.
      if ((this.PeekNode().GetKey() != CalendarType.Span))
      {
        referenceIndex = this.Tokens.Volume;
        if ((this.Tokens.Volume == -1) || (this.Tokens.Volume == this.ReferenceIndex) || (this.Fonts[(int) this.Tokens.Volume].FamilyName == null) || this.Fonts[(int) this.Tokens.Volume].FamilyName.StartsWith("Wingdings", StringComparison.OrdinalIgnoreCase) || this.Fonts[(int) this.Tokens.Volume].FamilyName.Equals("Symbol", StringComparison.OrdinalIgnoreCase))
        {
          referenceIndex = this.ReferenceIndex;
        }
        else
        {
          if ((this.Fonts[(int) this.Tokens.Volume].Descriptor.RequiresLoad()))
          {
            this.Dispatch((ushort) this.Tokens.Volume);
          }
          this.GetOutput().WriteStream(ScanMode.Default, 22, this.Fonts[(int) this.Tokens.Volume].Descriptor);
        }
        this.SavedIndex = referenceIndex;
        if ((this.Tokens.Pitch != this.ReferenceStyle))
        {
          this.GetOutput().WriteStream(ScanMode.Default, 21, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Pitch));
        }
        this.StyleId = this.Tokens.Pitch;
        if ((this.Tokens.Elapsed != 0))
        {
          this.GetOutput().WriteStream(ScanMode.Default, 20, new Operand(new Color((uint) this.Tokens.Elapsed)));
        }
        this.PendingCount = this.Tokens.Elapsed;
        if ((this.Tokens.Divider != 0xffffff))
        {
          this.GetOutput().WriteStream(ScanMode.Default, 25, new Operand(new Color((uint) this.Tokens.Divider)));
        }
        this.ColorValue = this.Tokens.Divider;
      }
      // Hold and Step are written for any top node when nonzero.
      if ((this.Tokens.Hold != 0))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 30, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Hold));
      }
      if ((this.Tokens.Step != 0))
      {
        this.GetOutput().WriteStream(ScanMode.Default, 31, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Step));
      }
      if ((this.PeekNode().GetKey() != CalendarType.Span))
      {
        if ((this.Tokens.Release != 0))
        {
          this.GetOutput().WriteStream(ScanMode.Default, 32, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Release));
        }
        if ((this.Tokens.Sustain != 0))
        {
          this.GetOutput().WriteStream(ScanMode.Default, 33, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Sustain));
        }
        if ((this.Tokens.Attack != 0))
        {
          this.GetOutput().WriteStream(ScanMode.Default, 24, new Operand(ImportanceScore.Absolute, (int) this.Tokens.Attack));
        }
        if ((this.Tokens.Shape != 0) && (this.Tokens.Shape < 4))
        {
          this.GetOutput().WriteStream(ScanMode.Default, 23, new Operand((ListKind) this.Tokens.Shape));
        }
        if ((this.Tokens.Stale))
        {
          this.GetOutput().WriteStream(ScanMode.Default, 11, new Operand(this.Tokens.Stale));
        }
      }
      this.Tokens.Pending = true;
      this.Finished = false;
    }
    /// <summary>
    /// Routes a control code: 1 aborts to the paragraph, 2 ends a run, and 3 unwinds a level. Codes
    /// 4 and 5 pass Source.TableSet() to SkipChunk or Decode, and 7 dispatches again on that value.
    /// Any other code, including 0 and 6, does nothing.
    /// </summary>
    private void Dispatch(ushort code)
    {
      switch (code)
      {
        case 1:
          this.AbortToParagraph();
          return;
        case 2:
          this.EndRun();
          return;
        case 3:
          this.UnwindLevels();
          return;
        case 4:
          this.SkipChunk(this.Source.TableSet());
          return;
        case 5:
          this.Decode(this.Source.TableSet());
          return;
        case 7:
          this.Dispatch(this.Source.TableSet());
          return;
      }
    }
    /// <summary>
    /// Inside a counted region (Tokens.Length nonzero), only Depth grows. Otherwise the token state
    /// is pushed, a flush is requested and IsOpen is cleared.
    /// </summary>
    private void EndRun()
    {      
      if ((this.Tokens.Length != 0))
      {
        this.Tokens.Depth ++;
        return;
      }
      this.Tokens.Push();
      this.NeedsFlush = true;
      this.IsOpen = false;
    }
    private void SkipChunk(ChunkDecoder chunk)
    {
    }
    /// <summary>
    /// Counts back down what EndRun counted up. With Length 3 and Depth 5, Depth drops to 4 and the
    /// method returns. Once Depth equals Length, Length resets to 0, the flush flag is cleared, and
    /// ParseDocument runs if Depth is still above 0, for example at Depth 3.
    /// </summary>
    private void UnwindLevels()
    {      
      if ((this.Tokens.Length != 0))
      {
        if ((this.Tokens.Depth != this.Tokens.Length))
        {
          this.Tokens.Depth --;
          return;
        }
        this.Tokens.Length = 0;
      }
      this.NeedsFlush = false;
      if ((this.Tokens.Depth > 0))
      {
        this.ParseDocument();
      }
    }
    /// <summary>
    /// Cuts the stack back to the nearest Paragraph, then closes all open nodes and records the
    /// failure in HasFailed.
    /// </summary>
    private void AbortToParagraph()
    {
      while ((this.PeekNode().GetKey() != CalendarType.Paragraph))
      {
        this.PopNode();
      }
      this.CloseAllNodes();
      this.HasFailed = true;
    }   
  }
