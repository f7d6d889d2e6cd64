/*
 * Keeps a fixed-capacity ring of object references in insertion order, where adding to a full ring
 * overwrites the oldest entry. The head and tail indices are the only shared state, and every
 * method keeps them in one of three layouts: empty, with items in one run, or with items wrapped
 * past the array's end. Callers can add at the back, remove by position, move an entry to the
 * back, squeeze out nulls, and walk the entries from newest to oldest with foreach.
 */
using System;
using System.Collections;

internal class CircularBuffer
{
    private object[] items;

    /// <summary>
    /// Physical slot of the oldest item; it is set to items.Length as the marker for an empty
    /// buffer.
    /// </summary>
    private int head;

    /// <summary>
    /// Physical slot the next Enqueue writes to; head == tail while head is in range means the
    /// buffer is full.
    /// </summary>
    private int tail;

    public CircularBuffer(int capacity)
    {
        this.items = new object[capacity];
        this.ResetIndices();
    }

    /// <summary>
    /// Maps a logical position (0 = oldest) to a slot with no range check, so index must be below
    /// Count(); with capacity 5 and head 3, index 2 reads slot 0.
    /// </summary>
    public object GetAt(int index)
    {
        return this.items[(this.head + index) % this.items.Length];
    }

    public void SetAt(int index, object value)
    {
        this.items[(this.head + index) % this.items.Length] = value;
    }

    /// <summary>
    /// Empty (head = Length, tail = 0) gives 0 and full (head == tail) gives Length; with capacity
    /// 5, head 3 and tail 1 the wrapped result is 5 - 2 = 3.
    /// </summary>
    public int Count()
    {
        if (this.tail <= this.head)
        {
            return this.items.Length - (this.head - this.tail);
        }
        return this.tail - this.head;
    }

    public object Front()
    {
        if (this.head >= this.items.Length)
        {
            return null;
        }
        return this.items[this.head];
    }

    public object Back()
    {
        // When tail has wrapped to 0 but items remain, the newest one sits in the array's last
        // slot.
        if (this.tail > 0)
        {
            return this.items[this.tail - 1];
        }
        if (this.head < this.items.Length)
        {
            return this.items[this.items.Length - 1];
        }
        return null;
    }

    public bool IsEmpty()
    {
        return this.head == this.items.Length;
    }

    public void ResetIndices()
    {
        this.head = this.items.Length;
        this.tail = 0;
    }

    /// <summary>
    /// Capacity 3 from empty fills slots 0, 1 and 2, leaving head and tail both 0; a fourth Enqueue
    /// overwrites slot 0 and moves both to 1.
    /// </summary>
    public void Enqueue(object item)
    {
        this.items[this.tail] = item;
        if (this.tail == this.head)
        {
            this.head++;
            if (this.head == this.items.Length)
            {
                this.head = 0;
                this.tail = 0;
                return;
            }
            this.tail = this.head;
            return;
        }
        if (this.head == this.items.Length)
        {
            this.head = 0;
        }
        this.tail++;
        if (this.tail == this.items.Length)
        {
            this.tail = 0;
        }
    }

    public void MoveToBack(int index)
    {
        // RemoveAt runs before Enqueue so the freed slot stops the re-added item from overwriting
        // the oldest one.
        if (index == this.Count() - 1)
        {
            return;
        }
        object item = this.GetAt(index);
        this.RemoveAt(index);
        this.Enqueue(item);
    }

    /// <summary>
    /// Moves the given item to the back rather than dropping it, keeping the order of the rest;
    /// matching is by reference, and an item that is absent leaves the buffer unchanged.
    /// </summary>
    public void Remove(object item)
    {
        if (item == this.Back())
        {
            return;
        }
        // In a full buffer the back is slot head - 1, so each case ends with the item there.
        if (this.head == this.tail)
        {
            for (int i = 0; i < this.items.Length; i++)
            {
                if (this.items[i] != item)
                {
                    continue;
                }
                // Moving head one slot forward makes the oldest entry the newest without moving
                // any data.
                if (i == this.head)
                {
                    this.head++;
                    if (this.head == this.items.Length)
                    {
                        this.head = 0;
                    }
                    this.tail = this.head;
                }
                else if (i > this.head)
                {
                    // Slides the entries before the item up by one slot, so that advancing head
                    // drops the item into the freed last position.
                    Array.Copy(this.items, this.head, this.items, this.head + 1, i - this.head);
                    this.items[this.head] = item;
                    this.head++;
                    this.tail = this.head;
                }
                else if (i < this.head - 1)
                {
                    Array.Copy(this.items, i + 1, this.items, i, this.head - 1 - i);
                    this.items[this.head - 1] = item;
                }
                return;
            }
            return;
        }
        // Single run: shift the later entries down and place the item at tail - 1.
        if (this.head < this.tail)
        {
            for (int i = this.head; i < this.tail; i++)
            {
                if (this.items[i] == item)
                {
                    Array.Copy(this.items, i + 1, this.items, i, this.tail - 1 - i);
                    this.items[this.tail - 1] = item;
                    return;
                }
            }
            return;
        }
        // Wrapped or empty layout: search the lower part first, because it holds the newest
        // entries.
        for (int i = 0; i < this.tail; i++)
        {
            if (this.items[i] == item)
            {
                Array.Copy(this.items, i + 1, this.items, i, this.tail - 1 - i);
                this.items[this.tail - 1] = item;
                return;
            }
        }
        // Empty buffer: nothing left to search.
        if (this.head >= this.items.Length)
        {
            return;
        }
        // The free slot at tail takes the item, and advancing head frees its old slot.
        if (this.items[this.head] == item)
        {
            this.items[this.tail] = item;
            this.tail++;
            this.head++;
            if (this.head == this.items.Length)
            {
                this.head = 0;
            }
            return;
        }
        for (int i = this.head + 1; i < this.items.Length; i++)
        {
            if (this.items[i] == item)
            {
                this.items[this.tail] = item;
                this.tail++;
                // Appends the item at tail, then closes its gap by sliding the older upper entries
                // up one slot.
                Array.Copy(this.items, this.head, this.items, this.head + 1, i - this.head);
                this.head++;
                return;
            }
        }
    }

    /// <summary>
    /// Capacity 5, head 3, tail 2 holding A,B,C,D: RemoveAt(2) finds 3 + 2 not below 5, so index
    /// becomes 2 + 3 - 5 + 1 = 1, slot 1 (D) moves to slot 0, and tail becomes 1, leaving A,B,D.
    /// </summary>
    public void RemoveAt(int index)
    {
        if (index == 0)
        {
            if (this.Count() == 1)
            {
                // A removal that leaves the buffer empty must restore the empty marker.
                this.ResetIndices();
                return;
            }
            this.head++;
            if (this.head == this.items.Length)
            {
                this.head = 0;
            }
            return;
        }
        // The target is in the upper part, so the older entries before it shift up and head
        // advances.
        if (this.head + index < this.items.Length)
        {
            Array.Copy(this.items, this.head, this.items, this.head + 1, index);
            this.head++;
            return;
        }
        // Converts to the physical slot of the target plus one, the first slot that has to move
        // down.
        index += this.head - this.items.Length + 1;
        if (this.tail > index)
        {
            Array.Copy(this.items, index, this.items, index - 1, this.tail - index);
        }
        this.tail--;
    }

    public void RemoveNulls()
    {
        // Single run: a forward compaction moves the tail back.
        if (this.tail > this.head)
        {
            int write = this.head;
            for (int read = this.head; read < this.tail; read++)
            {
                if (this.items[read] == null)
                {
                    continue;
                }
                if (write < read)
                {
                    this.items[write] = this.items[read];
                }
                write++;
            }
            if (write == this.head)
            {
                this.ResetIndices();
                return;
            }
            this.tail = write;
            return;
        }

        // Wrapped, full or empty: the upper part compacts toward the array's end so head can rise,
        // and the lower part compacts toward slot 0 so tail can fall.
        int upperWrite = this.items.Length - 1;
        for (int read = upperWrite; read >= this.head; read--)
        {
            if (this.items[read] == null)
            {
                continue;
            }
            if (upperWrite > read)
            {
                this.items[upperWrite] = this.items[read];
            }
            upperWrite--;
        }
        this.head = upperWrite + 1;

        int lowerWrite = 0;
        for (int read = 0; read < this.tail; read++)
        {
            if (this.items[read] == null)
            {
                continue;
            }
            if (lowerWrite < read)
            {
                this.items[lowerWrite] = this.items[read];
            }
            lowerWrite++;
        }
        this.tail = lowerWrite;

        // Equal indices after compaction mean no null was found in a full buffer.
        if (this.head == this.tail)
        {
            return;
        }
        // If the upper part emptied, the remaining run starts at slot 0; if that part is empty
        // too, head and tail meet at 0 and the empty marker is restored.
        if (this.head == this.items.Length)
        {
            this.head = 0;
        }
        if (this.head == this.tail)
        {
            this.ResetIndices();
        }
    }

    /// <summary>
    /// foreach works on this public method alone, yielding items from newest to oldest.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return new CircularBuffer.CircularBufferEnumerator(this);
    }

    private class CircularBufferEnumerator : IEnumerator
    {
        private CircularBuffer buffer;

        private int position;

        private bool contiguous;

        internal CircularBufferEnumerator(CircularBuffer buffer)
        {
            this.buffer = buffer;
            this.Reset();
        }

        /// <summary>
        /// Counts position down from tail, and negative values stand for slots counted back from
        /// the array's end.
        /// </summary>
        public bool MoveNext()
        {
            this.position--;
            if (this.contiguous)
            {
                return this.position >= this.buffer.head;
            }
            if (this.position >= 0)
            {
                return true;
            }
            // With capacity 5 and head 2, position -3 means slot 2, the last one returned.
            return this.buffer.items.Length + this.position >= this.buffer.head;
        }

        object IEnumerator.Current
        {
            get
            {
                if (this.position >= 0)
                {
                    return this.buffer.items[this.position];
                }
                return this.buffer.items[this.buffer.items.Length + this.position];
            }
        }

        public void Reset()
        {
            // An empty buffer counts as contiguous, so its first MoveNext gets -1 and fails the
            // head check.
            this.position = this.buffer.tail;
            if (this.buffer.head == this.buffer.items.Length)
            {
                this.contiguous = true;
            }
            else
            {
                this.contiguous = this.buffer.tail > this.buffer.head;
            }
        }
    }
}
