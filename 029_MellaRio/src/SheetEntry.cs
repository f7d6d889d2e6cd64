/*
 * Holds one entry of three 16-bit values followed by a string, and moves it to and from storage,
 * padding each entry to an even byte count. ReadFrom returns the offset after the entry, GetSize
 * predicts the bytes WriteTo uses, and Clone gives a copy whose fields can be changed on their
 * own.
 */
using MellaRio.Core.Parser.Biff_Records;

internal class SheetEntry
{
    #region Fields
    private short m_sFirstValue;
    private short m_sSecondValue;
    private short m_sThirdValue;
    private string m_strText;
    #endregion

    #region Constructors
    public SheetEntry()
    {
    }
    #endregion

    #region Properties
    public short FirstValue
    {
        get
        {
            return m_sFirstValue;
        }
        set
        {
            m_sFirstValue = value;
        }
    }

    public short SecondValue
    {
        get
        {
            return m_sSecondValue;
        }
        set
        {
            m_sSecondValue = value;
        }
    }

    public short ThirdValue
    {
        get
        {
            return m_sThirdValue;
        }
        set
        {
            m_sThirdValue = value;
        }
    }

    public string Text
    {
        get
        {
            return m_strText;
        }
        set
        {
            m_strText = value;
        }
    }
    #endregion

    #region Methods
    public void WriteTo(DataProvider storage, int iOffset)
    {
        int iStart = iOffset;
        storage.WriteInt16(iOffset, m_sFirstValue);
        iOffset += 2;
        storage.WriteInt16(iOffset, m_sSecondValue);
        iOffset += 2;
        storage.WriteInt16(iOffset, m_sThirdValue);
        iOffset += 2;
        storage.WriteString16BitUpdateOffset(ref iOffset, m_strText);
        int iSize = iOffset - iStart;
        if (iSize % 2 != 0)
        {
            // Pads an odd-sized entry with one byte of value 10, so the next entry starts an even
            // distance from this one's start. The offset is not returned, so callers use GetSize
            // to advance.
            storage.WriteByte(iOffset, 10);
        }
    }

    public int ReadFrom(DataProvider storage, int iOffset)
    {
        int iStart = iOffset;
        m_sFirstValue = storage.ReadInt16(iOffset);
        iOffset += 2;
        m_sSecondValue = storage.ReadInt16(iOffset);
        iOffset += 2;
        // Needs more than two bytes beyond the offset. With capacity 6 and a start of 0 the check
        // is 6 > 6, so the third value and the text are skipped and keep their previous values.
        if (storage.Capacity > iOffset + 2)
        {
            m_sThirdValue = storage.ReadInt16(iOffset);
            iOffset += 2;
            if (storage.Capacity > iOffset + 2)
            {
                m_strText = storage.ReadString16BitUpdateOffset(ref iOffset);
            }
        }
        int iSize = iOffset - iStart;
        if (iSize % 2 != 0)
        {
            iOffset++;
        }
        return iOffset;
    }

    public int GetSize()
    {
        int iSize = 0;
        if (m_strText != null)
        {
            iSize += m_strText.Length * 2;
            // Three bytes beyond the characters. With the text "abc" the size is 6 + 6 + 3 = 15,
            // rounded up to 16.
            iSize += 3;
        }
        iSize += 6;
        if (iSize % 2 != 0)
        {
            iSize++;
        }
        return iSize;
    }

    public SheetEntry Clone()
    {
        return (SheetEntry)MemberwiseClone();
    }
    #endregion
}
