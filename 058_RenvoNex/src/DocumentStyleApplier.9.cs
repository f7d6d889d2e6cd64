/*
 * Defines mutable state records nested in DocumentStyleApplier. CellInfo and ApuState each hold
 * three RegisterGroup banks that are written by index: indices 4 through 9 select the First
 * through Sixth member, and any other index is ignored. Each also owns a lazily created array
 * (ChannelSlot entries for CellInfo, CharFormatState entries for ApuState) that grows by copying
 * its first Count entries and resetting every entry after them. Reset returns a record to its
 * starting values but keeps any allocated array, resetting each entry in it. ChannelSlot is reset
 * through Clear, and the remaining structs are plain data.
 */
using System;

internal partial class DocumentStyleApplier : RtfParserBase, System.IDisposable
{
    /// <summary>
    /// CellInfo is a value type, so WriteRegister, Reset and EnsureSlots change only the instance
    /// they are called on. Calling them on a copy leaves the original unchanged.
    /// </summary>
    internal struct CellInfo
    {
        internal bool IsEnabled;
        internal bool IsHalted;
        internal short Timer;
        internal short Period;
        internal short Position;
        internal int Limit;
        /// <summary>
        /// This bank is written by WriteSecondary; WriteRegister writes Controls instead.
        /// </summary>
        internal DocumentStyleApplier.RegisterGroup<byte> Registers;
        internal DocumentStyleApplier.RegisterGroup<int> Timers;
        internal DocumentStyleApplier.RegisterGroup<byte> Controls;
        internal short Count;
        /// <summary>
        /// Created by EnsureSlots on first use. Entries below Count are the ones kept when the
        /// array grows.
        /// </summary>
        internal DocumentStyleApplier.ChannelSlot[] Slots;
        internal short Index;
        internal ContainerNode Primary;
        internal ContainerNode Secondary;
        internal ContainerNode Tertiary;

        internal void WriteRegister(byte index, byte value)
        {
            // Index 4 maps to First and 9 to Sixth, so index 6 writes Controls.Third. Indices 0–3
            // and above 9 fall to default and change nothing.
            switch (index)
            {
                case 9:
                    this.Controls.Sixth = value;
                    return;
                case 8:
                    this.Controls.Fifth = value;
                    return;
                case 7:
                    this.Controls.Fourth = value;
                    return;
                case 6:
                    this.Controls.Third = value;
                    return;
                case 5:
                    this.Controls.Second = value;
                    return;
                case 4:
                    this.Controls.First = value;
                    return;
                default:
                    return;
            }
        }

        internal void WriteSecondary(byte index, byte value)
        {
            switch (index)
            {
                case 9:
                    this.Registers.Sixth = value;
                    return;
                case 8:
                    this.Registers.Fifth = value;
                    return;
                case 7:
                    this.Registers.Fourth = value;
                    return;
                case 6:
                    this.Registers.Third = value;
                    return;
                case 5:
                    this.Registers.Second = value;
                    return;
                case 4:
                    this.Registers.First = value;
                    return;
                default:
                    return;
            }
        }

        internal void WriteTimer(byte index, int value)
        {
            switch (index)
            {
                case 9:
                    this.Timers.Sixth = value;
                    return;
                case 8:
                    this.Timers.Fifth = value;
                    return;
                case 7:
                    this.Timers.Fourth = value;
                    return;
                case 6:
                    this.Timers.Third = value;
                    return;
                case 5:
                    this.Timers.Second = value;
                    return;
                case 4:
                    this.Timers.First = value;
                    return;
                default:
                    return;
            }
        }

        internal void Reset()
        {
            this.IsEnabled = true;
            this.IsHalted = false;
            this.Timer = 0;
            this.Period = 0;
            this.Position = 0;
            // This is the same value that ChannelSlot.Clear and ApuState.Period use on reset.
            this.Limit = 16777215;
            this.Registers.FillAll(0);
            this.Timers.FillAll(0);
            this.Controls.FillAll(0);
            this.Count = 0;
            // The array is kept, so its capacity survives the reset. Every entry is cleared
            // because Count is now 0.
            if (this.Slots != null)
            {
                this.ResetSlots(0);
            }
        }

        /// <summary>
        /// Guarantees at least minSize entries. A null array gets max(minSize, 4) entries. A short
        /// array grows to max(minSize, Length*2): with Length 4, Count 4 and minSize 5, it becomes
        /// 8 entries, copies entries 0–3 and clears 4–7. A large enough array is left untouched.
        /// </summary>
        internal void EnsureSlots(int minSize)
        {
            if (this.Slots == null)
            {
                this.Slots = new DocumentStyleApplier.ChannelSlot[Math.Max(minSize, 4)];
                this.ResetSlots(0);
                return;
            }
            if (this.Slots.Length < minSize)
            {
                DocumentStyleApplier.ChannelSlot[] array = new DocumentStyleApplier.ChannelSlot[Math.Max(minSize, this.Slots.Length * 2)];
                // Only the first Count entries survive the copy. ResetSlots then clears everything
                // from Count upward.
                Array.Copy(this.Slots, 0, array, 0, (int)this.Count);
                this.Slots = array;
                this.ResetSlots((int)this.Count);
            }
        }

        /// <summary>
        /// Clears entries from start to the end of Slots. Callers only invoke it once Slots is
        /// non-null.
        /// </summary>
        private void ResetSlots(int start)
        {
            for (int i = start; i < this.Slots.Length; i++)
            {
                this.Slots[i].Clear();
            }
        }
    }

    internal struct ChannelSlot
    {
        internal short Level;
        internal short Phase;
        internal short Duty;
        internal int Limit;
        internal MimeNode Source;

        internal void Clear()
        {
            this.Level = 0;
            this.Phase = 0;
            this.Duty = 0;
            this.Limit = 16777215;
            // The source is set to MimeNode.Empty rather than null, so a cleared slot holds that
            // shared value.
            this.Source = MimeNode.Empty;
        }
    }

    /// <summary>
    /// ApuState is a reference type, so its methods change the shared instance that every holder
    /// sees.
    /// </summary>
    internal class ApuState
    {
        internal DocumentStyleApplier.RegisterGroup<int> Timers;

        internal DocumentStyleApplier.RegisterGroup<byte> Registers;

        internal DocumentStyleApplier.RegisterGroup<byte> Controls;

        internal short Count;

        internal DocumentStyleApplier.Counter<short> Counter;

        internal DocumentStyleApplier.CharFormatState[] Envelopes;

        internal bool IsStarted;

        internal short Offset;

        internal bool IsLooping;

        internal bool IsMuted;

        internal short Volume;

        /// <summary>
        /// Points to another ApuState; Reset leaves this link unchanged.
        /// </summary>
        internal DocumentStyleApplier.ApuState Next;

        internal short Divider;

        internal bool IsActive;

        internal short Sweep;

        internal byte Shift;

        /// <summary>
        /// Starts at the same value that Reset restores.
        /// </summary>
        internal int Period = 16777215;

        /// <summary>
        /// Makes room for one more envelope without changing Count, which the caller is left to
        /// advance. A null array gets 4 reset entries. A full array (Count equal to Length) doubles
        /// in size, keeping the first Count entries and resetting the rest. The method returns true
        /// when there is room and false at the cap.
        /// </summary>
        internal bool TryGrow()
        {
            if (this.Envelopes == null)
            {
                this.Envelopes = new DocumentStyleApplier.CharFormatState[4];
                this.ResizeEnvelopes(0);
                return true;
            }
            if (this.Count == this.Envelopes.Length)
            {
                // Doubling from 4 gives 8, 16, 32 and 64 entries. Once 64 entries are full, the
                // method refuses to grow and returns false.
                if (this.Count >= 64)
                {
                    return false;
                }
                DocumentStyleApplier.CharFormatState[] array = new DocumentStyleApplier.CharFormatState[this.Envelopes.Length * 2];
                Array.Copy(this.Envelopes, 0, array, 0, (int)this.Count);
                this.Envelopes = array;
                this.ResizeEnvelopes((int)this.Count);
            }
            return true;
        }

        /// <summary>
        /// Count goes back to 0 and every existing envelope is reset, but the array keeps its
        /// current length.
        /// </summary>
        internal void Reset()
        {
            this.Count = 0;
            if (this.Envelopes != null)
            {
                this.ResizeEnvelopes(0);
            }
            this.IsActive = false;
            this.IsStarted = false;
            this.IsMuted = false;
            this.Volume = 0;
            this.Divider = 0;
            this.Sweep = 0;
            this.Shift = 0;
            this.Offset = 0;
            this.IsLooping = false;
            this.Period = 16777215;
            this.Counter.SetAll(0);
            this.Controls.FillAll(0);
            this.Timers.FillAll(0);
            this.Registers.FillAll(0);
        }

        internal void WriteTimer(byte index, int value)
        {
            // Uses the same 4–9 mapping as the other writers: index 4 writes Timers.First and
            // index 9 writes Timers.Sixth. Other indices are ignored.
            switch (index)
            {
                case 9:
                    this.Timers.Sixth = value;
                    return;
                case 8:
                    this.Timers.Fifth = value;
                    return;
                case 7:
                    this.Timers.Fourth = value;
                    return;
                case 6:
                    this.Timers.Third = value;
                    return;
                case 5:
                    this.Timers.Second = value;
                    return;
                case 4:
                    this.Timers.First = value;
                    return;
                default:
                    return;
            }
        }

        internal void WriteRegister(byte index, byte value)
        {
            switch (index)
            {
                case 9:
                    this.Registers.Sixth = value;
                    return;
                case 8:
                    this.Registers.Fifth = value;
                    return;
                case 7:
                    this.Registers.Fourth = value;
                    return;
                case 6:
                    this.Registers.Third = value;
                    return;
                case 5:
                    this.Registers.Second = value;
                    return;
                case 4:
                    this.Registers.First = value;
                    return;
                default:
                    return;
            }
        }

        internal void WriteControl(byte index, byte value)
        {
            switch (index)
            {
                case 9:
                    this.Controls.Sixth = value;
                    return;
                case 8:
                    this.Controls.Fifth = value;
                    return;
                case 7:
                    this.Controls.Fourth = value;
                    return;
                case 6:
                    this.Controls.Third = value;
                    return;
                case 5:
                    this.Controls.Second = value;
                    return;
                case 4:
                    this.Controls.First = value;
                    return;
                default:
                    return;
            }
        }

        private void ResizeEnvelopes(int start)
        {
            for (int i = start; i < this.Envelopes.Length; i++)
            {
                this.Envelopes[i].Reset();
            }
        }
    }

    private struct CellPosition
    {
        internal short Flags;

        internal byte Mode;

        internal byte Rate;

        internal bool IsEnabled;

        internal short Start;

        internal short Stop;

        internal short Step;
    }

    internal struct ColumnInfo
    {
        internal int Length;

        internal byte Kind;

        /// <summary>
        /// A variable-length list of value/delay pairs stored alongside Length and Kind.
        /// </summary>
        internal DocumentStyleApplier.CellSpec[] Pairs;
    }

    internal struct CellSpec
    {
        internal byte Value;

        internal short Delay;
    }
}
