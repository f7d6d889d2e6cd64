using System;
using System.IO;

[CLSCompliant(false)]
internal class SectorIndex : BinaryIoHelper
{
    private int[] rgOffsets;
    private SectionDescriptor[] rgFontDir;

    internal SectorIndex()
        : base()
    {
    }
    internal SectorIndex(byte[] remainingBytes)
        : base(remainingBytes)
    {
    }
    internal SectorIndex(Stream dataStream, int recordSize)
        : base(dataStream, recordSize)
    {
    }
    #region Properties
    /// <summary>
    /// Gets the array of the offsets
    /// </summary>
    internal int[] GetOffsets()
    {
        return this.rgOffsets;
    }
    /// <summary>
    /// Gets the array of the entries
    /// </summary>
    internal SectionDescriptor[] GetEntries()
    {
        return this.rgFontDir;
    }
    /// <summary>
    /// Gets the number of entries
    /// </summary>
    internal int Count
    {
        get
        {
            if (this.rgFontDir != null)
                return this.rgFontDir.Length;
            return 0;
        }
    }
    #endregion

    #region Overriden methods
    /// <summary>
    /// Populates this record properties from byte array
    /// </summary>
    /// <param name="data">The byte array to read data from</param>
    /// <param name="pos">Position to read from, must be zero</param>
    /// <param name="recordSize">Size of the record</param>
    internal override void WriteRange(byte[] data, int pos, int recordSize)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        if (pos != 0)
        {
            throw new ArgumentOutOfRangeException("pos");
        }

        if (recordSize < 0)
        {
            throw new ArgumentOutOfRangeException("recordSize");
        }

        if ((pos + recordSize) > data.Length)
        {
            throw new ArgumentOutOfRangeException("recordSize");
        }

        if (recordSize < 4)
        {
            throw new ArgumentOutOfRangeException("recordSize");
        }

        // Calculate array size to store array of the offsets
        int arrSize = (recordSize - 4) / 16;
        this.rgOffsets = new int[arrSize + 1];
        this.rgFontDir = new SectionDescriptor[arrSize];

        // Copy the offsets
        int count = (arrSize + 1) * 4;
        Buffer.BlockCopy(data, 0, this.rgOffsets, 0, count);
        pos = count;

        // Read the entries
        for (int i = 0; i < arrSize; i++)
        {
            this.rgFontDir[i] = new SectionDescriptor(data, pos);
            pos = pos + 12;
        }
    }

    /// <summary>
    /// Returns the size of this record's data
    /// </summary>
    internal override int ComputeSize()
    {
        // Get length of the offsets array
        int length = this.rgOffsets.Length * 4;

        // Get length of all entries
        for (int i = 0; i < this.rgFontDir.Length; i++)
            length = length + this.rgFontDir[i].ComputeSize();

        return length;
    }

    /// <summary>
    /// Converts the properties of this record into the data of record.
    /// </summary>
    /// <param name="data">The byte array to write data into</param>
    /// <param name="pos">Position to write recordData to</param>
    /// <returns>Size of data written</returns>
    internal override int CopyToBuffer(byte[] data, int pos)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        //Size must be set, otherwise array will be under/overwritten
        int recordSize = this.ComputeSize();
        if (pos < 0 || pos + recordSize > data.Length)
        {
            throw new ArgumentOutOfRangeException("recordSize");
        }

        int startLoc = pos;

        // Copying offsets to the byte array data
        int size = this.rgOffsets.Length * 4;
        Buffer.BlockCopy(this.rgOffsets, 0, data, pos, size);
        pos = pos + size;

        // Add all entries to the byte array
        for (int i = 0; i < this.rgFontDir.Length; i++)
        {
            this.rgFontDir[i].CopyToBuffer(data, pos);
            pos = pos + this.rgFontDir[i].ComputeSize();
        }

        //Return amount written
        return (pos - startLoc);
    }

    #endregion

    /// <summary>
    /// Sets the number of entries.
    /// </summary>
    /// <param name="number">Value which you want to set</param>
    internal void SetCount(int number)
    {
        if ((number < 0))
        {
            throw new ArgumentOutOfRangeException("number");
        }
        if (number != this.Count)
        {
            this.rgFontDir = new SectionDescriptor[number];
            this.rgOffsets = new int[number + 1];
            for (int i = 0; i < number; i++)
            {
                this.rgFontDir[i] = new SectionDescriptor();
            }
        }
    }
}
