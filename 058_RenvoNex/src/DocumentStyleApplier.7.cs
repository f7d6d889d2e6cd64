using System;
using RenvoNex.Implementation.IO.Rtf;

internal partial class DocumentStyleApplier : RtfParserBase, IDisposable
{
    /// <summary>
    /// Routes one byte to a destination chosen by TargetIndex: slots 0 to 3 go to the shared
    /// Properties shade setter, slots 4 to 9 to the working node's registers, and slots 10 to 13 to
    /// the envelope at the node's current Count. Any other index drops the byte silently, as does a
    /// null WorkingNode for slots 4 to 13.
    /// </summary>
    private void DispatchWrite(byte value)
    {
        switch (TargetIndex)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                // TargetIndex is passed through unchanged, so the receiving setter must interpret
                // 0 to 3 itself rather than a zero-based offset from this branch.
                Properties.SetShadeProperty(TargetIndex, value);
                return;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                if (WorkingNode != null)
                    WorkingNode.WriteRegister(TargetIndex, value);
                return;
            case 10:
            case 11:
            case 12:
            case 13:
                // The envelope write happens only when TryGrow reports true, so a refused grow
                // discards the value without error. The write lands at index Count, which is read
                // after TryGrow returns.
                if (WorkingNode != null && WorkingNode.TryGrow())
                    WorkingNode.Envelopes[WorkingNode.Count].SetShadeValue(TargetIndex, value);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Uses the same index layout as DispatchWrite, but sends bytes to the border property, the
    /// node's control slots and envelope opacity instead of shade, register and envelope shade.
    /// Keep the two switches aligned when adding slots.
    /// </summary>
    private void DispatchFlush(byte value)
    {
        switch (TargetIndex)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                Properties.SetBorderProperty(TargetIndex, value);
                return;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                if (WorkingNode != null)
                    WorkingNode.WriteControl(TargetIndex, value);
                return;
            case 10:
            case 11:
            case 12:
            case 13:
                if (WorkingNode != null && WorkingNode.TryGrow())
                    WorkingNode.Envelopes[WorkingNode.Count].SetOpacityValue(TargetIndex, value);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Holds four values of one type addressed by fixed field names rather than an index. The
    /// per-slot setters in CharFormatState map indices 10 to 13 onto First through Fourth.
    /// </summary>
    internal struct Counter<T0>
    {
        internal T0 First;
        internal T0 Second;
        internal T0 Third;
        internal T0 Fourth;

        /// <summary>
        /// Assigns every member, so after the call no earlier value survives in any slot.
        /// </summary>
        internal void SetAll(T0 value)
        {
            this.Fourth = value;
            this.Second = value;
            this.Third = value;
            this.First = value;
        }
    }

    /// <summary>
    /// Per-run character state stored in each envelope. Reset sets every field, so a reused
    /// instance carries nothing over from its previous use.
    /// </summary>
    internal struct CharFormatState
    {
        internal bool IsHidden;
        internal bool IsSmallCaps;
        internal short Spacing;
        internal short Scale;
        internal byte Underline2;
        internal int Color;
        internal DocumentStyleApplier.Counter<byte> Opacity;
        internal DocumentStyleApplier.Counter<int> Positions;
        internal DocumentStyleApplier.Counter<byte> Shade;
        internal DocumentStyleApplier.Counter<short> Offsets;
        internal RtfVertAlignment VerticalAlignment;

        internal void Reset()
        {
            // Color is reset to 16777215 rather than zero, so a zero colour that is later written
            // can be told apart from the reset value.
            this.Color = 16777215;
            this.Scale = (short)0;
            this.Underline2 = (byte)0;
            this.Spacing = (short)0;
            this.VerticalAlignment = RtfVertAlignment.Undefined;
            this.IsHidden = false;
            this.IsSmallCaps = false;
            // The four counters start at different defaults: -1 for Offsets and Positions, 255 for
            // Opacity and 0 for Shade. Code that checks for an unset slot must compare against the
            // default for that counter.
            this.Offsets.SetAll((short)-1);
            this.Opacity.SetAll((byte)byte.MaxValue);
            this.Positions.SetAll(-1);
            this.Shade.SetAll((byte)0);
        }

        /// <summary>
        /// Maps indices 10 to 13 onto the four Shade slots in order. Any other index leaves the
        /// struct unchanged, so out-of-range callers fail silently.
        /// </summary>
        internal void SetShadeValue(byte index, byte value)
        {
            switch (index)
            {
                case 10:
                    this.Shade.First = value;
                    break;
                case 11:
                    this.Shade.Second = value;
                    break;
                case 12:
                    this.Shade.Third = value;
                    break;
                case 13:
                    this.Shade.Fourth = value;
                    break;
            }
        }

        /// <summary>
        /// Mirrors SetShadeValue with the same 10 to 13 mapping but writes the Opacity counter.
        /// </summary>
        internal void SetOpacityValue(byte index, byte value)
        {
            switch (index)
            {
                case 10:
                    this.Opacity.First = value;
                    break;
                case 11:
                    this.Opacity.Second = value;
                    break;
                case 12:
                    this.Opacity.Third = value;
                    break;
                case 13:
                    this.Opacity.Fourth = value;
                    break;
            }
        }

        /// <summary>
        /// Uses the same 10 to 13 mapping for the int-typed Positions counter. Neither dispatcher
        /// shown here calls it.
        /// </summary>
        internal void SetPositionValue(byte index, int value)
        {
            switch (index)
            {
                case 10:
                    this.Positions.First = value;
                    break;
                case 11:
                    this.Positions.Second = value;
                    break;
                case 12:
                    this.Positions.Third = value;
                    break;
                case 13:
                    this.Positions.Fourth = value;
                    break;
            }
        }
    }

    /// <summary>
    /// A six-slot counterpart of Counter, addressed by named fields.
    /// </summary>
    internal struct RegisterGroup<T0>
    {
        internal T0 First;
        internal T0 Second;
        internal T0 Third;
        internal T0 Fourth;
        internal T0 Fifth;
        internal T0 Sixth;

        /// <summary>
        /// Writes all six members, so after the call every slot holds the value.
        /// </summary>
        internal void FillAll(T0 value)
        {
            this.Sixth = value;
            this.Fifth = value;
            this.Fourth = value;
            this.Second = value;
            this.Third = value;
            this.First = value;
        }
    }

    internal partial struct FormatState
    {
        /// <summary>
        /// Depth and SavedDepth are public counters, while the group, font and paragraph states
        /// each pair a current value with a backing array and a count.
        /// </summary>
        internal int Depth;
        internal int SavedDepth;
        /// <summary>
        /// CurrentGroup, CurrentFont and CurrentParagraph are what the properties below read and
        /// write. Before writing, the setters call the matching Ensure...Unique method.
        /// </summary>
        private GroupState CurrentGroup;
        private GroupState[] GroupStack;
        private int GroupCount;
        private CharacterProps CurrentFont;
        private CharacterProps[] FontStack;
        private int FontCount;
        private ParagraphProps CurrentParagraph;
        private ParagraphProps[] ParagraphStack;
        private int ParagraphCount;
        /// <summary>
        /// Backs IsDirty. None of the setters shown here assign it, so it changes only through
        /// IsDirty.
        /// </summary>
        private bool changed;

        internal bool IsDirty
        {
            get { return this.changed; }
            set { this.changed = value; }
        }

        /// <summary>
        /// Reads and writes the result type kept in the current group state.
        /// </summary>
        internal RtfResultType ResultType
        {
            get { return this.CurrentGroup.ResultType; }
            set
            {
                // Returning early on an unchanged value means EnsureGroupUnique runs only when the
                // group actually changes.
                if (this.CurrentGroup.ResultType == value)
                    return;
                this.EnsureGroupUnique();
                this.CurrentGroup.ResultType = value;
            }
        }

        /// <summary>
        /// Each flag property tests one bit of CurrentFont.Flags. Its setter flips that bit with
        /// XOR after the unchanged-value check.
        /// </summary>
        internal bool IsBold
        {
            get { return (this.CurrentFont.Flags & FontFlags.Bold) != 0; }
            set
            {
                if (this.IsBold == value)
                    return;
                // Runs before the flag is changed and only when the value differs, so
                // EnsureFontUnique is skipped when nothing changes.
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.Bold;
            }
        }

        internal bool IsItalic
        {
            get { return (this.CurrentFont.Flags & FontFlags.Italic) != 0; }
            set
            {
                if (this.IsItalic == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.Italic;
            }
        }

        internal bool IsUnderlined
        {
            get { return (this.CurrentFont.Flags & FontFlags.Underline) != 0; }
            set
            {
                if (this.IsUnderlined == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.Underline;
            }
        }

        internal bool IsStrikethrough
        {
            get { return (this.CurrentFont.Flags & FontFlags.Strikeout) != 0; }
            set
            {
                if (this.IsStrikethrough == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.Strikeout;
            }
        }

        internal bool IsHidden
        {
            get { return (this.CurrentFont.Flags & FontFlags.Hidden) != 0; }
            set
            {
                if (this.IsHidden == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.Hidden;
            }
        }

        /// <summary>
        /// All-caps and small-caps are kept mutually exclusive: turning either on turns the other
        /// off.
        /// </summary>
        internal bool IsAllCaps
        {
            get { return (this.CurrentFont.Flags & FontFlags.AllCaps) != 0; }
            set
            {
                if (this.IsAllCaps == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.AllCaps;
                // Clears small caps through its own property, so it goes through the same
                // early-return and EnsureFontUnique path. Because the nested call passes false, it
                // never calls back into IsAllCaps, and the recursion stops after one step.
                if (value)
                    this.IsSmallCaps = false;
            }
        }

        internal bool IsSmallCaps
        {
            get { return (this.CurrentFont.Flags & FontFlags.SmallCaps) != 0; }
            set
            {
                if (this.IsSmallCaps == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.SmallCaps;
                // Same rule from the other side: enabling small caps clears all caps. Setting
                // false changes only this bit.
                if (value)
                    this.IsAllCaps = false;
            }
        }

        internal bool IsOutline
        {
            get { return (this.CurrentFont.Flags & FontFlags.Outline) != 0; }
            set
            {
                if (this.IsOutline == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.Outline;
            }
        }

        internal bool IsShadow
        {
            get { return (this.CurrentFont.Flags & FontFlags.Shadow) != 0; }
            set
            {
                if (this.IsShadow == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.Shadow;
            }
        }

        internal bool IsEmboss
        {
            get { return (this.CurrentFont.Flags & FontFlags.Emboss) != 0; }
            set
            {
                if (this.IsEmboss == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.Emboss;
            }
        }

        internal bool IsEngrave
        {
            get { return (this.CurrentFont.Flags & FontFlags.Engrave) != 0; }
            set
            {
                if (this.IsEngrave == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Flags ^= FontFlags.Engrave;
            }
        }

        /// <summary>
        /// The scalar font properties below follow the same compare, ensure, then assign order as
        /// the flag properties, without XOR.
        /// </summary>
        internal short FontSize
        {
            get { return this.CurrentFont.Size; }
            set
            {
                if (this.CurrentFont.Size == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Size = value;
            }
        }

        /// <summary>
        /// Kerning reads and writes CurrentFont.FontIndex, not a separately named field.
        /// </summary>
        internal short Kerning
        {
            get { return this.CurrentFont.FontIndex; }
            set
            {
                if (this.CurrentFont.FontIndex == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.FontIndex = value;
            }
        }

        /// <summary>
        /// ColorIndex is stored in CurrentFont.Background, while BackColorIndex below is stored in
        /// CurrentFont.Foreground. Callers must use these property names rather than the field
        /// names.
        /// </summary>
        internal int ColorIndex
        {
            get { return this.CurrentFont.Background; }
            set
            {
                if (this.CurrentFont.Background == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Background = value;
            }
        }

        internal int BackColorIndex
        {
            get { return this.CurrentFont.Foreground; }
            set
            {
                if (this.CurrentFont.Foreground == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Foreground = value;
            }
        }

        /// <summary>
        /// Scale is stored in CurrentFont.Charset.
        /// </summary>
        internal short Scale
        {
            get { return this.CurrentFont.Charset; }
            set
            {
                if (this.CurrentFont.Charset == value)
                    return;
                this.EnsureFontUnique();
                this.CurrentFont.Charset = value;
            }
        }

        /// <summary>
        /// Paragraph flag properties follow the font pattern: an unchanged-value check, then
        /// EnsureParagraphUnique, then an XOR on one ParagraphFlags bit.
        /// </summary>
        internal bool IsKeepWithNext
        {
            get { return (this.CurrentParagraph.Flags & ParagraphFlags.KeepWithNext) != 0; }
            set
            {
                if (this.IsKeepWithNext == value)
                    return;
                this.EnsureParagraphUnique();
                this.CurrentParagraph.Flags ^= ParagraphFlags.KeepWithNext;
            }
        }

        internal bool IsInTable
        {
            get { return (this.CurrentParagraph.Flags & ParagraphFlags.InTable) != 0; }
            set
            {
                if (this.IsInTable == value)
                    return;
                this.EnsureParagraphUnique();
                this.CurrentParagraph.Flags ^= ParagraphFlags.InTable;
            }
        }

        /// <summary>
        /// Indent maps to CurrentParagraph.LeftIndent.
        /// </summary>
        internal short Indent
        {
            get { return this.CurrentParagraph.LeftIndent; }
            set
            {
                if (this.CurrentParagraph.LeftIndent == value)
                    return;
                this.EnsureParagraphUnique();
                this.CurrentParagraph.LeftIndent = value;
            }
        }

        /// <summary>
        /// FirstLineIndent reads and writes CurrentParagraph.RightIndent, and RightIndent below
        /// reads and writes CurrentParagraph.FirstLineIndent. The two properties map crosswise to
        /// their fields.
        /// </summary>
        internal short FirstLineIndent
        {
            get { return this.CurrentParagraph.RightIndent; }
            set
            {
                if (this.CurrentParagraph.RightIndent == value)
                    return;
                this.EnsureParagraphUnique();
                this.CurrentParagraph.RightIndent = value;
            }
        }

        internal short RightIndent
        {
            get { return this.CurrentParagraph.FirstLineIndent; }
            set
            {
                if (this.CurrentParagraph.FirstLineIndent == value)
                    return;
                this.EnsureParagraphUnique();
                this.CurrentParagraph.FirstLineIndent = value;
            }
        }

        internal short SpaceBefore
        {
            get { return this.CurrentParagraph.SpaceBefore; }
            set
            {
                if (this.CurrentParagraph.SpaceBefore == value)
                    return;
                this.EnsureParagraphUnique();
                this.CurrentParagraph.SpaceBefore = value;
            }
        }

        internal short SpaceAfter
        {
            get { return this.CurrentParagraph.SpaceAfter; }
            set
            {
                if (this.CurrentParagraph.SpaceAfter == value)
                    return;
                this.EnsureParagraphUnique();
                this.CurrentParagraph.SpaceAfter = value;
            }
        }

        /// <summary>
        /// Alignment is kept as a raw byte. No range check is made here, so any byte value is
        /// stored as given.
        /// </summary>
        internal byte Alignment
        {
            get { return this.CurrentParagraph.Alignment; }
            set
            {
                if (this.CurrentParagraph.Alignment == value)
                    return;
                this.EnsureParagraphUnique();
                this.CurrentParagraph.Alignment = value;
            }
        }

        /// <summary>
        /// Read-only, and it returns CurrentParagraph.ListId. Nothing shown here can set it through
        /// FormatState.
        /// </summary>
        internal short LineSpacing
        {
            get { return this.CurrentParagraph.ListId; }
        }
    }
}
