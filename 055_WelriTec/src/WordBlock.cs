/*
 * Wraps a resizable array of 16-bit words. The array is filled from raw bytes, read and changed
 * through fixed-position word properties, and copied back into a byte buffer. LoadBytes, Allocate,
 * the Length setter or the Data setter must run before any Word property is used, because the
 * array starts empty and each Word property reads or writes one fixed slot from 0 to 13. LoadBytes
 * and WriteTo move bytes with Buffer.BlockCopy, so the words keep the machine's byte order in both
 * directions.
 */
using System;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.CLSCompliant(false)]
internal class WordBlock
{
    /// <summary>
    /// Starts empty, so any WordN access before the array is sized throws IndexOutOfRangeException.
    /// </summary>
    private short[] totals = new short[0];

    private const Int32 INDEX_TOTALS = 0;

    private const Int32 INDEX_ASC = 1;

    private const Int32 INDEX_CONDITION = 2;

    private const Int32 INDEX_DESC = 3;

    private const Int32 INDEX_ICON = 4;

    private const Int32 INDEX_PAD = 5;

    private const Int32 INDEX_NUMBERFORMAT = 6;

    private const Int32 INDEX_PATMASK = 7;

    private const Int32 INDEX_PARENT = 8;

    private const Int32 INDEX_CONDOVERRIDE = 9;

    private const Int32 INDEX_DEPENDENTS = 10;

    private const Int32 INDEX_BORDER = 11;

    private const Int32 INDEX_GENERAL = 12;

    private const Int32 INDEX_MODNUM = 13;

    /// <summary>
    /// Number of named slots, 0 through 13; FieldCount reports this value whatever the current
    /// Length is.
    /// </summary>
    private const Int32 MAX_BASIC_XFS = 14;

    internal int Length
    {
        get
        {
            return totals.Length;
        }
        set
        {
            // Assigning a length replaces the array with a new zero-filled one, so existing words
            // are lost even when the size does not change.
            Allocate(value);
        }
    }

    internal int ByteLength
    {
        get
        {
            // Two bytes per word: for example, 14 words give 28 bytes, which is the amount WriteTo
            // copies.
            return this.Length * 2;
        }
    }

    internal int FieldCount
    {
        get
        {
            return MAX_BASIC_XFS;
        }
    }

    internal short[] Data
    {
        get
        {
            return totals;
        }
        set
        {
            if (value == null)
                throw new System.ArgumentNullException("");

            // Keeps the caller's array itself, so a later change made through either reference is
            // seen through the other.
            totals = value;
        }
    }

    internal ushort Word0
    {
        get
        {
            // The cast reinterprets the bits rather than converting the value, so a stored -1
            // reads back as 65535; the setter reverses this.
            return (ushort)(totals[INDEX_TOTALS]);
        }
        set
        {
            totals[INDEX_TOTALS] = (short)value;
        }
    }

    internal ushort Word1
    {
        get
        {
            return (ushort)(totals[INDEX_ASC]);
        }
        set
        {
            totals[INDEX_ASC] = (short)value;
        }
    }

    internal ushort Word2
    {
        get
        {
            return (ushort)(totals[INDEX_CONDITION]);
        }
        set
        {
            totals[INDEX_CONDITION] = (short)value;
        }
    }

    internal ushort Word3
    {
        get
        {
            return (ushort)(totals[INDEX_DESC]);
        }
        set
        {
            totals[INDEX_DESC] = (short)value;
        }
    }

    internal short Word4
    {
        get
        {
            return totals[INDEX_ICON];
        }
        set
        {
            totals[INDEX_ICON] = value;
        }
    }

    internal short Word5
    {
        get
        {
            return totals[INDEX_PAD];
        }
        set
        {
            totals[INDEX_PAD] = value;
        }
    }

    internal short Word6
    {
        get
        {
            return (totals[INDEX_NUMBERFORMAT]);
        }
        set
        {
            totals[INDEX_NUMBERFORMAT] = value;
        }
    }

    internal short Word7
    {
        get
        {
            return (totals[INDEX_PATMASK]);
        }
        set
        {
            totals[INDEX_PATMASK] = value;
        }
    }

    internal short Word8
    {
        get
        {
            return (totals[INDEX_PARENT]);
        }
        set
        {
            totals[INDEX_PARENT] = value;
        }
    }

    internal short Word9
    {
        get
        {
            return (totals[INDEX_CONDOVERRIDE]);
        }
        set
        {
            totals[INDEX_CONDOVERRIDE] = value;
        }
    }

    internal short Word10
    {
        get
        {
            return (totals[INDEX_DEPENDENTS]);
        }
        set
        {
            totals[INDEX_DEPENDENTS] = value;
        }
    }

    internal short Word11
    {
        get
        {
            return (totals[INDEX_BORDER]);
        }
        set
        {
            totals[INDEX_BORDER] = value;
        }
    }

    internal short Word12
    {
        get
        {
            return (totals[INDEX_GENERAL]);
        }
        set
        {
            totals[INDEX_GENERAL] = value;
        }
    }

    internal short Word13
    {
        get
        {
            return totals[INDEX_MODNUM];
        }
        set
        {
            totals[INDEX_MODNUM] = value;
        }
    }

    public void Allocate(int size)
    {
        if (size < 0)
            throw new System.ArgumentOutOfRangeException("");

        // A size of 0 is allowed and gives an empty array.
        totals = new short[size];
    }

    public void LoadBytes(byte[] bytes)
    {
        if (bytes == null)
            throw new System.ArgumentNullException("");
        // Each word takes two bytes, so the array gets half the byte count; with an odd count the
        // copy is one byte longer than the array and BlockCopy throws.
        Allocate(bytes.Length / 2);
        System.Buffer.BlockCopy(bytes, 0, totals, 0, bytes.Length);
    }

    public int WriteTo(byte[] buffer, int offset)
    {
        int totalBytes;
        if ((null == buffer))
        {
            throw new System.ArgumentNullException("");
        }
        else
        {
            if ((offset < 0))
            {
                throw new System.ArgumentOutOfRangeException("");
            }
            else if ((offset >= buffer.Length))
            {
                // An offset equal to the buffer length is rejected even when there are no words to
                // write.
                throw new System.ArgumentOutOfRangeException("");
            }
            else
            {
                totalBytes = totals.Length * 2;
                // Example: 14 words (28 bytes) at offset 10 in a 36-byte buffer need 38 bytes, so
                // this throws and nothing is copied.
                if (((offset + totalBytes) > buffer.Length))
                {
                    throw new System.ArgumentOutOfRangeException("");
                }
                else
                {
                    System.Buffer.BlockCopy(totals, 0, buffer, offset, totalBytes);
                    // Returns the number of bytes written, which a caller can add to offset for
                    // the next write.
                    return totalBytes;
                }
            }
        }
    }
}
