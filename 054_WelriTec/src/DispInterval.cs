/*
 * Holds two byte buffers, two lists of integer positions and two ProofState values, with the
 * buffers and states exposed through plain properties. CollapseRange uses FindIndex to locate the
 * span of list entries between two positions. It overwrites that span with Fill, then moves every
 * later entry down with Shift. Dispose zeroes both byte arrays and empties both lists before
 * releasing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTec;

[CLSCompliant(false)]
internal class DispInterval : IDisposable
{
    private byte[] primaryBytes;
    private byte[] secondaryBytes;
    private List<int> primaryPositions;
    private List<int> secondaryPositions;
    private ProofState state;
    private ProofState pendingState;

    internal DispInterval()
    {
    }

    //
    // Methods
    //

    public void Dispose()
    {
        if (this.primaryBytes != null)
        {
            // Zeroing before dropping the reference also clears the contents for any other holder
            // of this same array.
            Array.Clear(this.primaryBytes, 0, this.primaryBytes.Length);
            this.primaryBytes = null;
        }
        if (this.secondaryBytes != null)
        {
            Array.Clear(this.secondaryBytes, 0, this.secondaryBytes.Length);
            this.secondaryBytes = null;
        }
        if (this.primaryPositions != null)
        {
            this.primaryPositions.Clear();
            this.primaryPositions = null;
        }
        if (this.secondaryPositions != null)
        {
            this.secondaryPositions.Clear();
            this.secondaryPositions = null;
        }
    }



    internal byte[] PrimaryBytes
    {
        get
        {
            return this.primaryBytes;
        }
        set
        {
            this.primaryBytes = value;
        }
    }



    internal byte[] SecondaryBytes
    {
        get
        {
            return this.secondaryBytes;
        }
        set
        {
            this.secondaryBytes = value;
        }
    }



    internal ProofState State
    {
        get
        {
            return this.state;
        }
        set
        {
            this.state = value;
        }
    }



    internal ProofState PendingState
    {
        get
        {
            return this.pendingState;
        }
        set
        {
            this.pendingState = value;
        }
    }



    /// <summary>
    /// Example: with positions [2,5,9,14], start=4, end=9 and length=5, the indices are 1 and 2,
    /// and the end index becomes 3. Fill sets indices 1–2 to 4 and Shift lowers index 3 by 5,
    /// giving [2,4,4,9]. Returns false and changes nothing when either position is beyond every
    /// entry.
    /// </summary>
    private bool CollapseRange(bool primary, int start, int end, int length)
    {
        int num = this.FindIndex(primary, start);
        int num2 = this.FindIndex(primary, end);
        if (num != 2147483647 && num2 != 2147483647)
        {
            // Fill's upper bound is exclusive, so this increment makes the entry matched for end
            // part of the filled span.
            num2++;
            this.Fill(start, num, num2, primary);
            this.Shift(num2, length, primary);
            return true;
        }
        return false;
    }



    private void Fill(int value, int from, int to, bool primary)
    {
        List<int> list = primary ? this.primaryPositions : this.secondaryPositions;
        int i = from;
        // Covers indices from inclusive to to exclusive, and writes nothing when from >= to.
        while (i < to)
        {
            list[i] = value;
            i++;
        }
    }



    private int FindIndex(bool primary, int position)
    {
        List<int> list;
        if (primary)
        {
            list = this.primaryPositions;
        }
        else
        {
            list = this.secondaryPositions;
        }
        // int.MaxValue means no entry is at or past position; the scan returns the first such
        // index from the front.
        int result = 2147483647;
        int count = list.Count;
        for (int num = 0; num < count; num++)
        {
            if (list[num] >= position)
            {
                result = num;
                break;
            }
        }
        return result;
    }



    private void Shift(int from, int amount, bool primary)
    {
        List<int> list = primary ? this.primaryPositions : this.secondaryPositions;
        int num = from;
        int count = list.Count;
        // Every entry from index from to the end of the list is lowered by amount.
        while (num < count)
        {
            list[num] -= amount;
            num++;
        }
    }
}
