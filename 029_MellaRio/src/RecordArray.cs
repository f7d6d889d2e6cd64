/*
 * Holds RecordTableWriter references in an indexable array. The array grows on demand when a slot
 * past the end is set, can be truncated, and can shift entries to open a run of null slots.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

class RecordArray {
    private RecordTableWriter[] _records;
    private int _size;

    // Methods
    public RecordArray()
    {
    }

    public RecordArray(int size)
    {
        if (size <= 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
        }
        this._size = size;
        this._records = new RecordTableWriter[this._size];
    }

    public RecordTableWriter GetRecord(int i)
    {
        // Out-of-range indices return null instead of throwing, as does every index when the array
        // was never allocated.
        if ((i >= 0) && (i < this._size))
        {
            return this._records[i];
        }
        return null;
    }

    public void SetRecord(int i, RecordTableWriter rec)
    {
        if (this._size <= i)
        {
            this.EnsureCapacity(i + 1);
        }
        this._records[i] = rec;
    }

    /// <summary>
    /// Grows to the larger of the requested size and double the current size. Size 4 with
    /// SetRecord(9) asks for 10, and 10 beats 8; from the parameterless constructor, size 0, the
    /// array becomes exactly i.
    /// </summary>
    public void EnsureCapacity(int i)
    {
        int num2;
        if (i > this._size)
        {
            num2 = this._size * 2;
            this._size = (i >= num2) ? i : num2;
            RecordTableWriter[] array = new RecordTableWriter[this._size];
            if (this._records != null)
            {
                this._records.CopyTo(array, 0);
            }
            this._records = array;
        }
    }

    public void Resize(int i)
    {
        RecordTableWriter[] array;
        if (i < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        }
        // Only shrinks; a size at or above the current one leaves the array unchanged.
        if (i < this._size)
        {
            array = new RecordTableWriter[i];
            System.Array.Copy(this._records, 0, array, 0, i);
            this._records = array;
            this._size = i;
        }
    }

    public void OpenGap(int i0, int count, int length)
    {
        // Shifts length entries from i0 up by count, with Array.Copy handling the overlap, then
        // nulls the vacated slots. It does not grow the array, so i0 + count + length must fit
        // within it.
        System.Array.Copy(this._records, i0, this._records, i0 + count, length);
        for (int i = i0; i < (i0 + count); i++)
        {
            this._records[i] = null;
        }
    }
}
