using System;
using System.Collections.Generic;
using System.Text;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// String value with formatting runs
/// </summary>
internal class RichTextString2 : IComparable, ICloneable
{
    private const byte UnicodeFlag = 1;
    private const byte RichTextFlag = 8;
    internal const int FarEastFlag = 4;
    private const byte FlagsSize = 1;
    private const byte UnicodeRichTextFlags = 9;

    SortedList<int, int> m_runs;
    int m_font;
    public int Tag;
    string m_extensionPhoneticText;
    string m_value = String.Empty;
    StringType m_type = StringType.Unicode;
    bool m_isSortRequired = true;

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="RichTextString2"/> class.
    /// </summary>
    public RichTextString2()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RichTextString2"/> class.
    /// </summary>
    /// <param name="font">Font.</param>
    public RichTextString2(int font)
        : this()
    {
        m_font = font;
    }

    /// <summary>
    /// Gets the text of a string with formatting runs.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string ToStringValue(RichTextString2 value)
    {
        return value.GetText();
    }
    /// <summary>
    /// Creates a string with formatting runs from a plain string.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static RichTextString2 FromString(string value)
    {
        RichTextString2 rst = new RichTextString2();
        rst.SetText(value);
        return rst;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets phonetic text.
    /// </summary>
    internal string GetPhoneticText()
    {
        return m_extensionPhoneticText;
    }

    /// <summary>
    /// Sets phonetic text.
    /// </summary>
    internal void SetPhoneticText(string value)
    {
        m_extensionPhoneticText = value;
    }

    /// <summary>
    /// Gets string instance.
    /// </summary>
    public string GetText()
    {
        return m_value;
    }

    /// <summary>
    /// Sets string instance.
    /// </summary>
    public void SetText(string value)
    {
        m_value = value;
    }

    /// <summary>
    /// Gets runs.
    /// </summary>
    public SortedList<int, int> GetRuns()
    {
        if (m_runs == null)
            m_runs = new SortedList<int, int>();
        return m_runs;
    }

    /// <summary>
    /// Gets runs without creating them.
    /// </summary>
    internal SortedList<int, int> PeekRuns()
    {
        return m_runs;
    }

    /// <summary>
    /// Gets default font index.
    /// </summary>
    public int GetTotalCount()
    {
        return m_font;
    }

    /// <summary>
    /// Sets default font index.
    /// </summary>
    public void SetTotalCount(int value)
    {
        m_font = value;
    }

    /// <summary>
    /// Gets count of formatting runs of the string.
    /// </summary>
    public int GetRunCount()
    {
        if (m_runs == null)
            return 0;

        return m_runs.Count;
    }
    #endregion

    #region Run access
    /// <summary>
    /// Applies font to the characters from start to end inclusive.
    /// </summary>
    public void InsertRun(int start, int end, int font)
    {
        m_isSortRequired = true;
        SetRunsCounter();

        if (start < 0 || start >= m_value.Length)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19));
        if (end < 0 || end >= m_value.Length)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19));
        if (start > end)
            throw new ArgumentException(RecordTableEnumerator.b("", 19));

        int iStartRun = GetNearestRun(start);
        int iEndRun = GetNearestRun(end);
        int iEndFont = iEndRun >= 0 ? m_runs[iEndRun] : m_font;

        RemoveRunRange(iStartRun, iEndRun);
        m_runs[start] = font;

        if (end < m_value.Length - 1 && !m_runs.ContainsKey(end + 1))
            m_runs[end + 1] = iEndFont;
    }

    /// <summary>
    /// Gets font index under character location.
    /// </summary>
    public int FindRunIndex(int charIndex)
    {
        if (m_runs == null)
            return m_font;

        int iFont = m_font;
        int iRunStart = GetNearestRun(charIndex);
        if (iRunStart >= 0)
            iFont = m_runs[iRunStart];

        return iFont;
    }

    /// <summary>
    /// Gets font index of formatting run.
    /// </summary>
    public int GetRunFont(int index)
    {
        if (m_runs == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));

        ValidateRange(m_runs.Count, index);
        return m_runs.Values[index];
    }

    /// <summary>
    /// Gets character index at which formatting run starts.
    /// </summary>
    /// <param name="index">Run index.</param>
    public int GetRunPosition(int index)
    {
        if (m_runs.Count <= index || index < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("熠牳敤偩刷䆻", 14));

        return m_runs.Keys[index];
    }

    /// <summary>
    /// Sets font of formatting run.
    /// </summary>
    public void SetRunFont(int index, int font)
    {
        SetRunsCounter();
        int iCharIndex = m_runs.Keys[index];
        m_runs[iCharIndex] = font;
    }

    /// <summary>
    /// Removes all formatting runs.
    /// </summary>
    public void ClearRuns()
    {
        if (m_runs != null)
            m_runs.Clear();
    }
    #endregion

    #region IComparable Members
    /// <summary>
    /// Compares the instance with other object.
    /// </summary>
    /// <param name="obj">Object to compare.</param>
    public int CompareTo(object obj)
    {
        int iResult = 0;
        RichTextString2 rts = obj as RichTextString2;

        if (rts == null)
            return iResult;

        iResult = string.CompareOrdinal(rts.m_value, m_value);
        if (iResult != 0)
            return iResult;

        if (GetRunCount() == 0 && rts.GetRunCount() == 0)
            return 0;

        NormalizeRuns();
        rts.NormalizeRuns();
        return CompareRuns(m_runs, rts.m_runs);
    }

    /// <summary>
    /// Compares two lists of formatting runs.
    /// </summary>
    /// <param name="thisRuns">First list</param>
    /// <param name="objRuns">Second list</param>
    public static int CompareRuns(SortedList<int, int> thisRuns, SortedList<int, int> objRuns)
    {
        if (thisRuns == null) return objRuns == null ? 0 : -1;
        if (objRuns == null) return 1;

        int iMinLength = Math.Min(thisRuns.Count, objRuns.Count);

        IList<int> iThisRunChars = thisRuns.Keys;
        IList<int> iObjRunChars = objRuns.Keys;

        IList<int> iThisRunFonts = thisRuns.Values;
        IList<int> iObjRunFonts = objRuns.Values;

        int iCounter = 0;
        int iResult;
        while (iCounter < iMinLength)
        {
            iResult = iThisRunChars[iCounter] - iObjRunChars[iCounter];
            if (iResult != 0) return iResult;

            iResult = iThisRunFonts[iCounter] - iObjRunFonts[iCounter];
            if (iResult != 0) return iResult;

            iCounter++;
        }

        return thisRuns.Count - objRuns.Count;
    }
    #endregion

    #region Internal utilities
    private void SetRunsCounter()
    {
        if (m_runs == null) m_runs = new SortedList<int, int>();
    }

    /// <summary>
    /// Gets start position of the run that contains character, or -1.
    /// </summary>
    private int GetNearestRun(int index)
    {
        int iLow = 0;
        int iHigh = GetRunCount() - 1;

        if (iHigh < 0)
            return -1;

        IList<int> keys = m_runs.Keys;
        int iMid = (iLow + iHigh) / 2;
        int iMidResult = keys[iMid];

        while (iLow < iHigh - 1)
        {
            if (iMidResult == index)
                return iMidResult;

            if (iMidResult >= index)
                iHigh = Math.Max(iLow, iMid);
            else
                iLow = Math.Min(iHigh, iMid);

            iMid = (iLow + iHigh) / 2;
            iMidResult = keys[iMid];
        }

        int iHighResult = keys[iHigh];
        if (iHighResult <= index)
            return iHighResult;

        if (iMidResult > index)
            return -1;

        return iMidResult;
    }

    /// <summary>
    /// Removes runs between two run start positions.
    /// </summary>
    internal void RemoveRunRange(int startRun, int endRun)
    {
        int iCount = m_runs.Count;
        if (iCount == 0)
            return;

        IList<int> iRunsTable = m_runs.Keys;
        int[] iRunPositions = new int[iCount];
        iRunsTable.CopyTo(iRunPositions, 0);

        int iFirst = startRun == -1 ? 0 : Array.BinarySearch<int>(iRunPositions, startRun);
        int iLast = endRun == -1 ? iRunPositions.Length - 1 : Array.BinarySearch<int>(iRunPositions, endRun);

        if (iRunsTable[iFirst] == startRun)
            iFirst++;

        for (int i = iFirst; i <= iLast; i++)
            m_runs.RemoveAt(iFirst);
    }

    /// <summary>
    /// Deletes runs, which does not affect string output.
    /// </summary>
    public void NormalizeRuns()
    {
        if (m_runs == null)
        {
            m_isSortRequired = false;
            return;
        }

        if (!m_isSortRequired)
            return;

        int iCount = m_runs.Count;
        IList<int> iRunsTable = m_runs.Values;
        int iCounter = 0;
        while (iCounter < iCount - 1)
        {
            if (iRunsTable[iCounter] != iRunsTable[iCounter + 1])
            {
                iCounter++;
            }
            else
            {
                m_runs.RemoveAt(iCounter + 1);
                iCount--;
            }
        }

        m_isSortRequired = false;
    }

    /// <summary>
    /// Checks that position does not exceed length.
    /// </summary>
    public static void ValidateRange(int length, int position)
    {
        if (position < 0 || position > length)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
    }

    /// <summary>
    /// Copies runs into another string.
    /// </summary>
    public void CopyRunsTo(RichTextString2 destination)
    {
        if (destination == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

        if (m_runs == null || m_runs.Count == 0)
        {
            destination.m_runs = null;
            return;
        }

        destination.m_runs = new SortedList<int, int>();
        IList<int> iRunsKeyList = m_runs.Keys;
        IList<int> iRunsValues = m_runs.Values;

        int index = 0;
        int iRunCount = m_runs.Count;
        while (index < iRunCount)
        {
            destination.m_runs.Add(iRunsKeyList[index], iRunsValues[index]);
            index++;
        }
    }
    #endregion

    #region Object overrides
    /// <summary>
    /// Converts the value of the instance to its equivalent string representation.
    /// </summary>
    /// <returns>Returns the value of the instance to its equivalent string representation.</returns>
    public override string ToString()
    {
        StringBuilder sReturn = new StringBuilder(m_value + Environment.NewLine);
        sReturn.Append(RecordTableEnumerator.b("杀湸潏牣", 14) + m_font);

        if (m_runs != null)
        {
            IList<int> iKeyList = m_runs.Keys;
            int iValue;
            for (int iCounter = 0, KeysCount = m_runs.Count; iCounter < KeysCount; iCounter++)
            {
                iValue = iKeyList[iCounter];
                sReturn.AppendFormat(RecordTableEnumerator.b("睬獯潬畳潲剟數散塁敲摡牬整䝯湵㭴档丠散吠搠剏偐剃溥敲摡牬佳整牜畮整䔠畬", 14), iValue, m_runs[iValue]);
            }
        }

        return sReturn.ToString();
    }

    /// <summary>
    /// Equalses the specified obj.
    /// </summary>
    /// <param name="obj">The obj.</param>
    /// <returns>Flag, indicating if objects are equal.</returns>
    public override bool Equals(object obj)
    {
        if (!(obj is RichTextString2))
            return false;

        return CompareTo(obj) == 0;
    }

    /// <summary>
    /// GetHashCode implementation
    /// </summary>
    /// <returns>Returns the hash code for this instance.</returns>
    public override int GetHashCode()
    {
        return m_value.GetHashCode();
    }
    #endregion

    #region Parsing
    /// <summary>
    /// Reads data from array of bytes.
    /// </summary>
    /// <param name="data">Byte array to read data from.</param>
    /// <param name="offset">Offset to start reading data from.</param>
    /// <returns>Length of data being read (in bytes).</returns>
    public virtual int ParseRecord(byte[] data, int offset)
    {
        if (data == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        int iLength = data.Length;
        ValidateRange(iLength, offset);

        if (offset < 0 || offset > iLength)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));

        int iOffset = offset;
        ValidateRange(iLength, iOffset + 2);
        ushort iCharCount = BitConverter.ToUInt16(data, iOffset);
        iOffset += 2;

        ValidateRange(iLength, iOffset + 1);
        m_type = (StringType)data[iOffset];
        iOffset++;

        bool bUnicode = 0 != ((byte)m_type & UnicodeFlag);
        bool bExtended = 0 != ((byte)m_type & FarEastFlag);
        bool bRich = 0 != ((byte)m_type & RichTextFlag);

        int iFormattingRunCount = 0;
        int iExtendedLength = 0;

        if (bRich)
        {
            ValidateRange(iLength, iOffset + 2);
            iFormattingRunCount = BitConverter.ToUInt16(data, iOffset);
            iOffset += 2;
        }

        if (bExtended)
        {
            ValidateRange(iLength, iOffset + 4);
            iExtendedLength = BitConverter.ToInt32(data, iOffset);
            iOffset += 4;
        }

        SetText(ParseValue(data, iCharCount, bUnicode, ref iOffset));

        if (iFormattingRunCount > 0)
            ParseRuns(data, iOffset, iFormattingRunCount);

        if (iExtendedLength > 0)
            ParseExtendedData(data, iOffset, iExtendedLength);

        return iOffset - offset;
    }

    /// <summary>
    /// Gets size of the string data in bytes.
    /// </summary>
    public int GetDataSize()
    {
        int iSize = Encoding.Unicode.GetByteCount(m_value);
        return iSize + 3;
    }

    /// <summary>
    /// Gets size of the runs data in bytes.
    /// </summary>
    public int GetRunsDataSize()
    {
        NormalizeRuns();
        int iRunCount = GetRunCount();

        if (iRunCount > 0)
            m_type = (StringType)((byte)m_type | RichTextFlag);

        return iRunCount * 4;
    }

    /// <summary>
    /// Exports runs into array of bytes.
    /// </summary>
    public byte[] ToBytes()
    {
        byte[] data = CreateRunArray();

        if (data != null && data.Length > 0)
            m_type = (StringType)((byte)m_type | RichTextFlag);

        return data;
    }

    /// <summary>
    /// Writes runs into array of bytes.
    /// </summary>
    public int ReadString(byte[] data, int offset, bool normalize)
    {
        int iSize = FillArray(data, offset, normalize);

        if (iSize > 0)
            m_type = (StringType)((byte)m_type | RichTextFlag);

        return iSize;
    }

    /// <summary>
    /// Gets flags describing the content of a string.
    /// </summary>
    public StringType GetFlags()
    {
        return m_type;
    }

    private string ParseValue(byte[] data, ushort length, bool isUnicodeString, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        int iLength;
        string sValue;

        if (isUnicodeString)
        {
            iLength = length * 2;
            ValidateRange(data.Length, offset + iLength);
            sValue = Encoding.Unicode.GetString(data, offset, iLength);
        }
        else
        {
            iLength = length;
            ValidateRange(data.Length, offset + iLength);
            sValue = BiffRecordRaw.LatinEncoding.GetString(data, offset, iLength);
        }

        offset += iLength;
        return sValue;
    }

    /// <summary>
    /// Imports string runs from array of bytes.
    /// </summary>
    /// <param name="data">Array of bytes that contains runs definition.</param>
    /// <param name="offset">Offset in byte array where to start reading runs data.</param>
    /// <param name="count">Count of runs in array.</param>
    private void ParseRuns(byte[] data, int offset, int count)
    {
        if (data == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (offset >= data.Length && count > 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("獴牳牯币", 14));

        SetRunsCounter();
        int iLength = data.Length;

        for (int iCounter = 0; iCounter < count; iCounter++)
        {
            ValidateRange(iLength, offset + 4);

            int iKey = BitConverter.ToUInt16(data, offset);
            int iValue = BitConverter.ToUInt16(data, offset + 2);

            m_runs[iKey] = iValue;
            offset += 4;
        }
    }

    /// <summary>
    /// Imports string runs from array of bytes.
    /// </summary>
    /// <param name="data">Byte array to read data from.</param>
    internal void LoadRuns(byte[] data)
    {
        if (data != null && data.Length != 0)
            ParseRuns(data, 0, data.Length / 4);
    }

    private void ParseExtendedData(byte[] data, int offset, int length)
    {
    }

    /// <summary>
    /// Exports runs into array of bytes.
    /// </summary>
    /// <returns>Byte array containing all runs data.</returns>
    private byte[] CreateRunArray()
    {
        NormalizeRuns();

        int iRunCount = GetRunCount();
        if (0 == iRunCount)
            return null;

        byte[] data = new byte[iRunCount * 4];
        FillArray(data, 0, true);

        return data;
    }

    private int FillArray(byte[] data, int offset, bool normalize)
    {
        if (normalize)
            NormalizeRuns();

        int iRunCount = GetRunCount();
        if (iRunCount == 0)
            return 0;

        if (data == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        int iSize = iRunCount * 4;

        if (offset < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("牯", 14));
        if (offset + iSize > data.Length)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("牯", 14));

        IList<int> iKeyList = m_runs.Keys;
        IList<int> iValueList = m_runs.Values;

        int iCounter = 0;
        while (iCounter < iRunCount)
        {
            byte[] data2;

            data2 = BitConverter.GetBytes((ushort)iKeyList[iCounter]);
            data[offset] = data2[0];
            data[offset + 1] = data2[1];

            int iValue = iValueList[iCounter];
            data2 = BitConverter.GetBytes((ushort)iValue);
            data[offset + 2] = data2[0];
            data[offset + 3] = data2[1];

            ++iCounter;
            offset += 4;
        }

        return iSize;
    }
    #endregion

    #region ICloneable Members
    /// <summary>
    /// Implementation of the <see cref="ICloneable"/> interface.
    /// </summary>
    /// <returns>Returns the copy of this <see cref="RichTextString2"/> object.</returns>
    public object Clone()
    {
        return ShallowCopy();
    }

    /// <summary>
    /// Returns the copy of the string.
    /// </summary>
    /// <returns>Copy of the string.</returns>
    public RichTextString2 ShallowCopy()
    {
        RichTextString2 result = MemberwiseClone() as RichTextString2;

        if (m_runs != null)
            CopyRunsTo(result);

        return result;
    }

    /// <summary>
    /// Returns the copy of the string.
    /// </summary>
    /// <param name="hashNewFonts">Dictionary with replaced font indexes.</param>
    /// <returns>Copy of the string.</returns>
    public RichTextString2 CloneMapped(Dictionary<int, int> hashNewFonts)
    {
        RichTextString2 rtsResult = ShallowCopy();

        if (hashNewFonts != null)
            rtsResult.SetFontRuns(hashNewFonts);

        return rtsResult;
    }

    /// <summary>
    /// Replaces font indexes of the formatting runs.
    /// </summary>
    /// <param name="hashNewFonts"></param>
    private void SetFontRuns(Dictionary<int, int> hashNewFonts)
    {
        if (hashNewFonts == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (GetRunCount() <= 0) return;

        IList<int> valueList = m_runs.Values;
        IList<int> keyList = m_runs.Keys;

        int count = GetRunCount();
        for (int i = 0; i < count; i++)
        {
            int key = keyList[i];
            int value = valueList[i];
            value = XlsFont.MapFontIndex(value, hashNewFonts, ExcelParseOptions.Default);
            m_runs[key] = value;
        }
    }
    #endregion

    #region Manipulation functions
    /// <summary>
    /// Replaces one font index by another in all runs.
    /// </summary>
    internal void ReplaceFontIndex(int oldFont, int newFont)
    {
        SortedList<int, int> sNewRunsTable = new SortedList<int, int>();

        foreach (KeyValuePair<int, int> kvp in m_runs)
        {
            int iValue = kvp.Value;
            if (iValue == oldFont)
                iValue = newFont;

            sNewRunsTable.Add(kvp.Key, iValue);
        }

        m_runs = sNewRunsTable;
    }

    /// <summary>
    /// Removes characters from the start of the string.
    /// </summary>
    internal void RemoveLeadingChars(int count)
    {
        int iRunStart = GetNearestRun(count);

        if (iRunStart >= 0)
        {
            int iFormatting = m_runs[iRunStart];
            int iIndex = m_runs.IndexOfKey(iRunStart);

            while (iIndex >= 0)
            {
                m_runs.RemoveAt(iIndex);
                iIndex--;
            }

            m_runs[count] = iFormatting;

            SortedList<int, int> sNewRunsTable = new SortedList<int, int>();
            foreach (KeyValuePair<int, int> kvp in m_runs)
                sNewRunsTable[kvp.Key - count] = kvp.Value;

            m_runs = sNewRunsTable;
        }

        SetText(GetText().Substring(count));
    }

    /// <summary>
    /// Removes characters from the end of the string.
    /// </summary>
    internal void RemoveTrailingChars(int count)
    {
        int iNewLength = GetText().Length - count;
        int iLastIndex = iNewLength - 1;
        int iRunStart = GetNearestRun(iLastIndex);

        if (iRunStart < 0)
        {
            ClearRuns();
        }
        else
        {
            int iFirstRemoved = m_runs.IndexOfKey(iRunStart) + 1;
            for (int i = m_runs.Count - 1; i >= iFirstRemoved; i--)
                m_runs.RemoveAt(i);
        }

        SetText(GetText().Substring(0, iNewLength));
    }
    #endregion

    /// <summary>
    /// Flags describing the content of a string.
    /// </summary>
    [Flags]
    public enum StringType : byte
    {
        /// <summary>
        /// String does not use Unicode encoding or formatting.
        /// </summary>
        NonUnicode = 0,

        /// <summary>
        /// String uses Unicode encoding.
        /// </summary>
        Unicode = 1,

        /// <summary>
        /// String has Far-Eastern-specific information.
        /// </summary>
        FarEast = 4,

        /// <summary>
        /// String has rich formatting.
        /// </summary>
        RichText = 8,
    }
}
