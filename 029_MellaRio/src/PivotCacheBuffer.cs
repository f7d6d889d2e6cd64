/*
 * Holds the raw byte buffers and record collection for a pivot cache and computes their serialized
 * size. Buffers and DataBlock create their containers on first access. The Peek methods return the
 * current field, possibly null, without creating anything. The length methods read the fields
 * directly, so asking for a size never allocates an empty collection. The size calculator is
 * created in the constructor and is passed this instance, so it is available for every later call.
 */
using System;
using System.Collections;
using System.IO;

internal class PivotCacheBuffer
{
    private Workbook2 m_owner;
    private RecordCollection2 m_dataBlock;
    private SizeCalculator m_sizeCalculator;
    private ArrayList m_buffers;
    private NullValueRef m_recordInfo;

    internal PivotCacheBuffer(Workbook2 owner, NullValueRef recordInfo)
    {
        m_owner = owner;
        m_sizeCalculator = new SizeCalculator(this);
        m_recordInfo = recordInfo;
    }

    /// <summary>
    /// Makes a deep copy: each byte array is duplicated and the record collection is cloned into a
    /// new collection owned by this buffer. Null sources stay null instead of becoming empty
    /// containers.
    /// </summary>
    internal void CopyFrom(PivotCacheBuffer source)
    {
        if (source.m_buffers != null)
        {
            m_buffers = new ArrayList();
            foreach (byte[] data in source.m_buffers)
            {
                byte[] copy = new byte[data.Length];
                Array.Copy(data, 0, copy, 0, data.Length);
                m_buffers.Add(copy);
            }
        }
        else
        {
            m_buffers = null;
        }

        if (source.m_dataBlock != null)
        {
            m_dataBlock = new RecordCollection2(this);
            m_dataBlock.CloneFrom(source.m_dataBlock);
        }
        else
        {
            m_dataBlock = null;
        }
    }

    internal NullValueRef RecordInfo
    {
        get
        {
            return m_recordInfo;
        }
    }

    internal RecordCollection2 DataBlock
    {
        get
        {
            if (m_dataBlock == null)
            {
                m_dataBlock = new RecordCollection2(this);
            }
            return m_dataBlock;
        }
    }

    internal RecordCollection2 PeekDataBlock()
    {
        return m_dataBlock;
    }

    internal SizeCalculator SizeCalculator
    {
        get
        {
            return m_sizeCalculator;
        }
    }

    /// <summary>
    /// Both helpers forward to the size calculator's pot overloads.
    /// </summary>
    internal RecordBuilder CreateRecord(CellBuffer cellBuffer, PivotCacheBuffer cacheBuffer)
    {
        return SizeCalculator.pot(cellBuffer, cacheBuffer);
    }

    internal int GetSizeOf(int value)
    {
        return SizeCalculator.pot(value);
    }

    internal ArrayList Buffers
    {
        get
        {
            if (m_buffers == null)
            {
                m_buffers = new ArrayList();
            }
            return m_buffers;
        }
    }

    internal ArrayList PeekBuffers()
    {
        return m_buffers;
    }

    internal int ComputeBufferLength()
    {
        // Eight bytes plus the calculator's figure, then either 50 bytes when there are no buffers
        // or the sum of their lengths. For example, with pot() = 10 and buffers of 100 and 20
        // bytes the result is 138; with none it is 68.
        int length = 8 + SizeCalculator.pot();

        if (m_buffers == null || m_buffers.Count == 0)
        {
            length += 50;
        }
        else
        {
            foreach (byte[] data in m_buffers)
            {
                length += data.Length;
            }
        }

        return length;
    }

    internal uint ComputeLength()
    {
        // Summed as a long and only cast to uint at the end. An empty or absent data block adds
        // nothing; otherwise its TotalLength plus 8 is added.
        long length = ComputeBufferLength();

        if (m_dataBlock != null && m_dataBlock.Count != 0)
        {
            length += m_dataBlock.TotalLength + 8u;
        }

        return (uint)length;
    }

    internal int WriteTo(Stream stream)
    {
        // Goes through DataBlock, so it creates the collection if none exists, and returns the
        // result of its ReadFrom plus one.
        return DataBlock.ReadFrom(stream) + 1;
    }

    internal Workbook2 Owner
    {
        get
        {
            return m_owner;
        }
    }
}
