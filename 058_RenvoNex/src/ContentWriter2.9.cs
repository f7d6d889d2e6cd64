internal partial class BytecodeCompiler : BaseCodec, System.IDisposable
{
    private struct CursorState
    {
        internal short Code;
        internal byte Kind;
        internal byte Level;
        internal bool Enabled;
        internal short Start;
        internal short End;
        internal short Step;
    }
    internal partial struct DisplayState
    {
        /// <summary>
        /// Allocates the array on first use with at least 4 slots; later it grows only when Length
        /// is below capacity, to the larger of capacity and double the old length. Only the first
        /// Count entries are copied and every slot from Count onward is reset. Example: Length 4,
        /// Count 3, capacity 5 gives a new length of 8, copies entries 0 to 2 and resets slots 3 to
        /// 7. Nothing shrinks, and a capacity at or below Length changes nothing.
        /// </summary>
        internal void EnsureCapacity(int capacity)
        {
            BytecodeCompiler.Layer[] grown;
            if (Layers == null)
            {
                Layers = new BytecodeCompiler.Layer[System.Math.Max(capacity, 4)];
                // A fresh array holds default structs, but Reset sets Limit and Source to
                // non-default values, so every slot is reset before use.
                ResetFrom(0);
            }
            else
            {
                if (Layers.Length < capacity)
                {
                    grown = new BytecodeCompiler.Layer[System.Math.Max(capacity, Layers.Length * 2)];
                    // With Count zero the copy is skipped and the reset below covers the whole new
                    // array.
                    if (Count != 0)
                    {
                        System.Array.Copy(Layers, 0, grown, 0, Count);
                    }
                    Layers = grown;
                    ResetFrom(Count);
                }
            }
        }
        /// <summary>
        /// Resets each slot from start to the end of the array; callers pass the first index that
        /// holds no live data.
        /// </summary>
        private void ResetFrom(int start)
        {
            for (int i = start; i < Layers.Length; i++)
            {
                Layers[i].Reset();
            }
        }
    }
    /// <summary>
    /// A reset Layer has Mark, Weight and Depth at zero, Limit at 16777215 and Source at
    /// TreeCursor.Empty, which is not the all-zero default of a new array element.
    /// </summary>
    internal struct Layer
    {
        internal short Mark;
        internal short Weight;
        internal short Depth;
        internal int Limit;
        internal TreeCursor Source;
        internal void Reset()
        {
            this.Mark = 0;
            this.Weight = 0;
            this.Depth = 0;
            this.Limit = 16777215;
            this.Source = TreeCursor.Empty;
        }
    }
    internal struct Pair
    {
        internal byte Symbol;
        internal short Length;
    }
    internal struct Block
    {
        internal int Size;
        internal byte Flag;
        internal BytecodeCompiler.Pair[] Pairs;
    }
    /// <summary>
    /// Holds a growable array of ChannelState nodes, with Used counting the occupied slots, plus a
    /// queue and three counter sets addressed by codes 4 to 9. Reset returns every field to its
    /// starting value while keeping the allocated node array.
    /// </summary>
    internal class ChannelState2
    {
        internal BytecodeCompiler.Counter<int> intCounters;
        internal BytecodeCompiler.Counter<byte> byteCountersA;
        internal BytecodeCompiler.Counter<byte> byteCountersB;
        internal short Used;
        internal BytecodeCompiler.Channel<short> shortQueue;
        internal BytecodeCompiler.ChannelState[] Nodes;
        internal bool IsActive;
        internal short Position;
        internal bool Flushed;
        internal bool Finished;
        internal short Pending;
        internal BytecodeCompiler.ChannelState2 Parent;
        internal short Offset;
        internal bool Reading;
        internal short Remaining;
        internal byte Mode;
        /// <summary>
        /// Returns true when at least one free slot exists after the call. It does not change Used,
        /// so the caller must still advance it. Capacity runs 4, 8, 16, 32, 64. Once Used is 64 and
        /// the array is full, it returns false and the array stays at 64 slots. When Used is below
        /// Length, it returns true without allocating.
        /// </summary>
        internal bool TryExpand()
        {
            if (this.Nodes == null)
            {
                this.Nodes = new BytecodeCompiler.ChannelState[4];
                this.ResetNodes(0);
            }
            else
            {
                if (this.Used == this.Nodes.Length)
                {
                    if (this.Used < 64)
                    {
                        BytecodeCompiler.ChannelState[] grown = new BytecodeCompiler.ChannelState[this.Nodes.Length * 2];
                        // Used equals Nodes.Length at this point, so this copies the whole old
                        // array.
                        System.Array.Copy(this.Nodes, 0, grown, 0, (int)this.Used);
                        this.Nodes = grown;
                        // Only the newly added upper half needs resetting; the copied slots keep
                        // their state.
                        this.ResetNodes((int)this.Used);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Starts at the same value that Reset restores, so a new instance and a reset instance
        /// agree.
        /// </summary>
        internal int Threshold = 16777215;
        /// <summary>
        /// The node array keeps its size. Each slot is reset and Used goes to zero, so TryExpand
        /// can reuse the slots without allocating. If Nodes is still null, it stays null until
        /// TryExpand allocates it.
        /// </summary>
        internal void Reset()
        {
            if (this.Nodes != null)
            {
                this.ResetNodes(0);
            }
            this.Used = 0;
            this.Reading = false;
            this.IsActive = false;
            this.Finished = false;
            this.Pending = 0;
            this.Offset = 0;
            this.Remaining = 0;
            this.Mode = 0;
            this.Position = 0;
            this.Flushed = false;
            this.Threshold = 16777215;
            // The queue and all three counter sets get SetAll(0), so no value from a previous use
            // survives.
            this.shortQueue.SetAll(0);
            this.byteCountersB.SetAll(0);
            this.intCounters.SetAll(0);
            this.byteCountersA.SetAll(0);
        }
        /// <summary>
        /// Maps code 4 to First, up through code 9 to Sixth. Codes 7 to 9 are reached through the
        /// nested switch in default. Any other code returns without storing anything. Example: code
        /// 7 writes Fourth, and code 3 or 10 is ignored.
        /// </summary>
        internal void SetIntCounter(byte code, int value)
        {
            byte kind = code;
            switch (kind)
            {
                case 4:
                {
                    this.intCounters.First = value;
                    return;
                }
                case 5:
                {
                    this.intCounters.Second = value;
                    return;
                }
                case 6:
                {
                    this.intCounters.Third = value;
                    return;
                }
                default:
                {
                    switch (kind)
                    {
                        case 7:
                        {
                            this.intCounters.Fourth = value;
                            return;
                        }
                        case 8:
                        {
                            this.intCounters.Fifth = value;
                            return;
                        }
                        case 9:
                        {
                            this.intCounters.Sixth = value;
                            return;
                        }
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// Uses the same code-to-slot mapping as SetIntCounter, but writes into byteCountersA;
        /// codes outside 4 to 9 are dropped.
        /// </summary>
        internal void SetByteCounter(byte code, byte value)
        {
            byte kind = code;
            switch (kind)
            {
                case 4:
                {
                    this.byteCountersA.First = value;
                    return;
                }
                case 5:
                {
                    this.byteCountersA.Second = value;
                    return;
                }
                case 6:
                {
                    this.byteCountersA.Third = value;
                    return;
                }
                default:
                {
                    switch (kind)
                    {
                        case 7:
                        {
                            this.byteCountersA.Fourth = value;
                            return;
                        }
                        case 8:
                        {
                            this.byteCountersA.Fifth = value;
                            return;
                        }
                        case 9:
                        {
                            this.byteCountersA.Sixth = value;
                            return;
                        }
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// Uses the same 4-to-9 mapping again, this time writing into byteCountersB, which is a
        /// separate set from the one SetByteCounter fills.
        /// </summary>
        internal void SetPriorityCounter(byte code, byte value)
        {
            byte kind = code;
            switch (kind)
            {
                case 4:
                {
                    this.byteCountersB.First = value;
                    return;
                }
                case 5:
                {
                    this.byteCountersB.Second = value;
                    return;
                }
                case 6:
                {
                    this.byteCountersB.Third = value;
                    return;
                }
                default:
                {
                    switch (kind)
                    {
                        case 7:
                        {
                            this.byteCountersB.Fourth = value;
                            return;
                        }
                        case 8:
                        {
                            this.byteCountersB.Fifth = value;
                            return;
                        }
                        case 9:
                        {
                            this.byteCountersB.Sixth = value;
                            return;
                        }
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// Resets each node from start to the end of the array. Both TryExpand and Reset use it, so
        /// every slot at or past Used is in its reset state.
        /// </summary>
        private void ResetNodes(int start)
        {
            for (int i = start; i < this.Nodes.Length; i++)
            {
                this.Nodes[i].Reset();
            }
        }
    }
}
