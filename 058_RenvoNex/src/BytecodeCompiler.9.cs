/*
 * Declares the nested structs for sections, block slots and cursor state, and gives Node the code
 * to grow its child array, reset its state and set single slots in three recorders. EnsureCapacity
 * creates a four-entry array on first use and doubles it when full, up to 64 entries. Each time,
 * ResetGroups resets the new entries. Reset clears counters and flags, resets every child entry
 * but keeps the array, and calls Push(0) on the three recorders. The setters map slot codes 4 to 9
 * onto positions from Oldest to Latest.
 */
using System;

internal partial class BytecodeCompiler : CodeEmitter, IDisposable
{
    internal struct Section
    {
        internal int Position;
        internal byte Flags;
        internal BlockSlot[] Entries;
    }

    internal struct BlockSlot
    {
        internal byte Kind;
        internal short Offset;
    }

    private struct CursorState
    {
        internal short Size;
        internal byte Kind;
        internal byte Flags;
        internal bool IsSet;
        internal short Start;
        internal short End;
        internal short Length;
    }

    internal partial class Node
    {
        /// <summary>
        /// 16,777,215 is the largest 24-bit value, and Reset restores this same bound.
        /// </summary>
        internal int InitialBound = (1 << 24) - 1;

        /// <summary>
        /// Returns false only when the array is full and already holds 64 or more entries.
        /// Otherwise it returns true, and the entry at index ActiveCount exists. ActiveCount itself
        /// is not changed here.
        /// </summary>
        internal bool EnsureCapacity()
        {
            if (Children == null)
            {
                // initialize
                Children = new ChipState[4];
                ResetGroups(0);
                return true;
            }

            if (ActiveCount == Children.Length)
            {
                // The size grows 4, 8, 16, 32, 64. Once 64 entries are full, it refuses to grow,
                // so the array never exceeds 64.
                if (ActiveCount >= 64)
                {
                    return false;
                }

                ChipState[] ext = new ChipState[Children.Length << 1];
                // Only the first ActiveCount entries are copied, which here equals the whole old
                // array.
                Array.Copy(Children, 0, ext, 0, ActiveCount);
                Children = ext;

                // Resets only the new upper half, for example entries 8 to 15 after growing from 8
                // to 16.
                ResetGroups(ActiveCount); // initialize
            }
            return true;
        }

        internal void Reset()
        {
            ActiveCount = 0;
            if (Children != null)
            {
                // The array is kept rather than dropped, so its capacity is reused and every entry
                // starts clean.
                ResetGroups(0);
            }
            IsReady = false;
            HasPending = false;
            HasBlock = false;
            Rank = 0;
            Order = 0;
            ShortValue = 0;
            ByteValue = 0;
            Depth = 0;
            IsDirty = false;
            InitialBound = (1 << 24) - 1;

            Lookup.Assign(0);

            SecondByteCoder.Push(0);
            Index.Push(0);
            FirstByteCoder.Push(0);
        }

        internal void SetIntSlot(byte A_0, int A_1)
        {
            // Slot codes outside 4 to 9 fall through the switch, and the value is ignored.
            switch (A_0)
            {
                case 4:
                    Index.Oldest = A_1;
                    break;
                case 5:
                    Index.Older = A_1;
                    break;
                case 6:
                    Index.Old = A_1;
                    break;
                case 7:
                    Index.Recent = A_1;
                    break;
                case 8:
                    Index.Previous = A_1;
                    break;
                case 9:
                    Index.Latest = A_1;
                    break;
            }
        }

        internal void SetFirstByteSlot(byte A_0, byte A_1)
        {
            switch (A_0)
            {
                case 4:
                    FirstByteCoder.Oldest = A_1;
                    break;
                case 5:
                    FirstByteCoder.Older = A_1;
                    break;
                case 6:
                    FirstByteCoder.Old = A_1;
                    break;
                case 7:
                    FirstByteCoder.Recent = A_1;
                    break;
                case 8:
                    FirstByteCoder.Previous = A_1;
                    break;
                case 9:
                    FirstByteCoder.Latest = A_1;
                    break;
            }
        }

        internal void SetSecondByteSlot(byte A_0, byte A_1)
        {
            switch (A_0)
            {
                case 4:
                    SecondByteCoder.Oldest = A_1;
                    break;
                case 5:
                    SecondByteCoder.Older = A_1;
                    break;
                case 6:
                    SecondByteCoder.Old = A_1;
                    break;
                case 7:
                    SecondByteCoder.Recent = A_1;
                    break;
                case 8:
                    SecondByteCoder.Previous = A_1;
                    break;
                case 9:
                    SecondByteCoder.Latest = A_1;
                    break;
            }
        }

        private void ResetGroups(int A_0)
        {
            // Starting at A_0 leaves the entries below it untouched, which keeps the data just
            // copied in EnsureCapacity.
            for (int i = A_0; i < Children.Length; i++)
            {
                Children[i].Reset();
            }
        }
    }
}
