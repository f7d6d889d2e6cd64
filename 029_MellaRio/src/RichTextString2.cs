/*
 * Holds a text with formatting runs: a sorted map from a 0-based start position to a font index,
 * where each run lasts until the next start and characters before the first start use the default
 * font. SetFormatRun, RemoveLeadingChars and TruncateText edit the text and the runs together, and
 * each of them relies on the binary search in FindRunKey to find the run covering a position.
 * ReadRecord parses a record laid out as character count, flag byte, optional run count and
 * FarEast size, then the characters and the 4-byte run pairs. WriteRuns and BuildRunsData emit the
 * runs after NormalizeRuns merges equal neighbours, and their callers add the RichText flag.
 * Equality and ordering compare the text first, then the normalized runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// A string with rich text formatting runs (start character position and font index pairs).
/// </summary>
internal class RichTextString2 : IComparable, ICloneable
{
    #region Const

    private const byte STR_COMPRESSED = 0x01;
    private const byte STR_BIG_RICH = 0x08;
    /// <summary>
    /// Has the same value as StringType.FarEast.
    /// </summary>
    internal const int FarEastFlag = 4;
    private const byte STR_16_BIT = 0x01;
    private const byte STR_FORMATTING_INFO = 0x09;

    #endregion

    #region Var

    /// <summary>
    /// Keys are run start positions and values are font indexes; the list may be null until a run
    /// is created or read, so readers check for null or call CreateRunsIfNeeded.
    /// </summary>
    private SortedList<int, int> _fonts;
    /// <summary>
    /// Font for positions that no run covers; GetCharCount and SetCharCount read and write this
    /// same field.
    /// </summary>
    private int _defaultFontIndex;
    public int Tag;
    /// <summary>
    /// Only touched by GetAnnotation and SetAnnotation.
    /// </summary>
    private string m_key;
    private string _str = string.Empty;

    /// <summary>
    /// Starts as Unicode, is replaced wholesale by ReadRecord, and only gains the RichText bit in
    /// GetDataLength, Serialize and ReadFrom; nothing here clears that bit.
    /// </summary>
    private StringType _type = StringType.Unicode;

    /// <summary>
    /// shows, whether the runs were changed and should be normalized
    /// </summary>
    private bool _bRunsModified = true;

    #endregion

    #region  Construcrors

    public RichTextString2() { }

    /// <summary>
    /// iDefaultFont becomes the font of every character not covered by a run.
    /// </summary>
    public RichTextString2(int iDefaultFont)
        : this()
    {
        _defaultFontIndex = iDefaultFont;
    }

    #endregion

    #region Accessors

    public static string ToText(RichTextString2 str)
    {
        return str.GetText();
    }

    /// <summary>
    /// The new instance has no runs, default font 0 and the Unicode flag.
    /// </summary>
    public static RichTextString2 FromText(string str)
    {
        RichTextString2 rich = new RichTextString2();
        rich.SetText(str);
        return rich;
    }

    internal string GetAnnotation()
    {
        return this.m_key;
    }

    internal void SetAnnotation(string value)
    {
        this.m_key = value;
    }

    /// <summary>
    /// original String
    /// </summary>
    public string GetText()
    {
        return _str;
    }

    public void SetText(string value)
    {
        _str = value;
    }

    /// <summary>
    /// Returns the live list, so changes made by the caller change this string's runs directly.
    /// </summary>
    public SortedList<int, int> EnsureRuns()
    {
        if (_fonts == null)
            _fonts = new SortedList<int, int>();

        return _fonts;
    }

    /// <summary>
    /// Unlike EnsureRuns, this may return null when no runs exist.
    /// </summary>
    internal SortedList<int, int> PeekRuns()
    {
        return _fonts;
    }

    /// <summary>
    /// Returns the default font index field, the same value the constructor sets.
    /// </summary>
    public int GetCharCount()
    {
        return _defaultFontIndex;
    }

    public void SetCharCount(int value)
    {
        _defaultFontIndex = value;
    }

    public int GetRunCount()
    {
        if (_fonts == null)
            return 0;
        return _fonts.Count;
    }

    #endregion

    #region Public

    /// <summary>
    /// Applies a font to the characters from iPos to iEndPos (both inclusive).
    /// </summary>
    /// <param name="iPos">start position.</param>
    /// <param name="iEndPos">end position.</param>
    /// <param name="iFontIndex">font index.</param>
    public void SetFormatRun(int iPos, int iEndPos, int iFontIndex)
    {
        _bRunsModified = true;
        CreateRunsIfNeeded();

        if (iPos < 0)
            throw new ArgumentOutOfRangeException("iPos");
        if (iPos >= _str.Length)
            throw new ArgumentOutOfRangeException("iPos");
        if (iEndPos < 0)
            throw new ArgumentOutOfRangeException("iPos");
        if (iEndPos >= _str.Length)
            throw new ArgumentOutOfRangeException("iPos");
        if (iPos > iEndPos)
            throw new ArgumentException("iPos");

        // startKey and endKey are the starts of the runs covering the two ends, or -1 when the
        // position lies before every run.
        int startKey = FindRunKey(iPos);
        int endKey = FindRunKey(iEndPos);

        // Captured before any removal so the characters after iEndPos can keep the font they had.
        // Example: text of length 8 with runs {0:1, 4:2} and a call (2, 5, 7): startKey 0, endKey
        // 4, fontAfter 2.
        int fontAfter = (endKey >= 0) ? _fonts[endKey] : _defaultFontIndex;

        // Continuing the example, the run at 4 is dropped and the run at 0 is kept, leaving {0:1};
        // the next line adds 2:7.
        RemoveRunsBetween(startKey, endKey);
        _fonts[iPos] = iFontIndex;

        // When the range reaches the last character there is nothing after it to restore.
        if (iEndPos >= _str.Length - 1)
            return;

        // An existing run at iEndPos + 1 already fixes the following font; otherwise the example
        // gains 6:2, giving {0:1, 2:7, 6:2}.
        if (!_fonts.ContainsKey(iEndPos + 1))
            _fonts[iEndPos + 1] = fontAfter;
    }

    /// <summary>
    /// Returns the index of the font for the character at the 0-based position.
    /// </summary>
    /// <param name="iPos">character position</param>
    /// <returns>font index - the default font if no run covers the position</returns>
    public int GetFontAt(int iPos)
    {
        if (_fonts == null)
            return _defaultFontIndex;

        int font = _defaultFontIndex;
        // A position before the first run start yields -1, which leaves the default font.
        int key = FindRunKey(iPos);

        if (key >= 0)
            font = _fonts[key];

        return font;
    }

    /// <summary>
    /// Returns the font index of the run by its order.
    /// </summary>
    public int GetRunFont(int index)
    {
        if (_fonts == null)
            throw new ArgumentOutOfRangeException("index");

        CheckRange(_fonts.Count, index);

        return _fonts.Values[index];
    }

    /// <summary>
    /// Returns a position of the run by its order
    /// </summary>
    /// <param name="iIndex">run index</param>
    /// <returns>char position, indexing starts from 0</returns>
    public int GetRunStart(int iIndex)
    {
        if (_fonts.Count > iIndex && iIndex >= 0)
            return _fonts.Keys[iIndex];

        throw new ArgumentOutOfRangeException("iIndex");
    }

    /// <summary>
    /// Set the font index by order
    /// </summary>
    /// <param name="iIndex">font format run index</param>
    /// <param name="iFontIndex">font index</param>
    public void SetRunFont(int iIndex, int iFontIndex)
    {
        CreateRunsIfNeeded();

        int key = _fonts.Keys[iIndex];
        _fonts[key] = iFontIndex;
    }

    public void ClearRuns()
    {
        if (_fonts != null)
            _fonts.Clear();
    }

    /// <summary>
    /// Merges neighbouring runs that use the same font.
    /// </summary>
    public void NormalizeRuns()
    {
        if (_fonts == null)
            _bRunsModified = false;

        if (!_bRunsModified)
            return;

        int count = _fonts.Count;
        IList<int> values = _fonts.Values;
        int i = 0;

        // values is a live view of the list, so after RemoveAt it already holds the shifted
        // values; i stays put after a removal so a third equal run is also merged. Example: {0:1,
        // 3:1, 5:2} becomes {0:1, 5:2}.
        while (i < count - 1)
        {
            if (values[i] != values[i + 1])
            {
                i++;
            }
            else
            {
                _fonts.RemoveAt(i + 1);
                count--;
            }
        }

        // The flag starts true and only SetFormatRun sets it again, so later calls skip the merge
        // until the next SetFormatRun.
        _bRunsModified = false;
    }

    public static void CheckRange(int length, int position)
    {
        // position may equal length because callers pass an end offset, such as pos + 2, that must
        // not pass the array end.
        if (position < 0 || position > length)
            throw new ArgumentOutOfRangeException("Position is not within the array size.");
    }

    /// <summary>
    /// Copies the runs of this string into the target string.
    /// </summary>
    public void CopyRunsTo(RichTextString2 target)
    {
        if (target == null)
            throw new ArgumentNullException("target");

        // An empty source leaves the target with a null list rather than an empty one.
        if (_fonts == null || _fonts.Count == 0)
        {
            target._fonts = null;
            return;
        }

        // A fresh list is built so the target never shares the source's run list.
        target._fonts = new SortedList<int, int>();

        IList<int> keys = _fonts.Keys;
        IList<int> values = _fonts.Values;
        int count = _fonts.Count;

        for (int i = 0; i < count; i++)
            target._fonts.Add(keys[i], values[i]);
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(_str + Environment.NewLine);
        builder.Append("Default font: " + _defaultFontIndex);

        if (_fonts != null)
        {
            IList<int> keys = _fonts.Keys;
            int count = _fonts.Count;

            for (int i = 0; i < count; i++)
            {
                int key = keys[i];
                builder.AppendFormat("\r\n{0}: {1}", key, _fonts[key]);
            }
        }

        return builder.ToString();
    }

    public override bool Equals(object obj)
    {
        if (!(obj is RichTextString2))
            return false;
        return CompareTo(obj) == 0;
    }

    public override int GetHashCode()
    {
        // Uses only the text, which agrees with Equals because equal strings must have equal text.
        return _str.GetHashCode();
    }

    /// <summary>
    /// Reads the string, its flags and its runs from the record data.
    /// </summary>
    /// <returns>count of bytes read</returns>
    public virtual int ReadRecord(byte[] arr, int iOffset)
    {
        if (arr == null)
            throw new ArgumentNullException("arr");

        int length = arr.Length;
        CheckRange(length, iOffset);

        if (iOffset < 0)
            throw new ArgumentOutOfRangeException("iOffset");
        if (iOffset > arr.Length)
            throw new ArgumentOutOfRangeException("iOffset");

        int pos = iOffset;

        // Each CheckRange checks that the field's end offset lies within the array before
        // BitConverter reads it.
        CheckRange(length, pos + 2);
        ushort cch = BitConverter.ToUInt16(arr, pos);
        pos += 2;

        CheckRange(length, pos + 1);
        _type = (StringType)arr[pos];
        pos++;

        // The flag byte is cast straight to StringType, so each bit is tested on its own.
        bool fHighByte = ((_type & StringType.Unicode) != 0);
        bool fFarEast = ((_type & StringType.FarEast) != 0);
        bool fRichText = ((_type & StringType.RichText) != 0);

        int cRun = 0;
        int cbExtRst = 0;

        // The run count comes before the FarEast size when both flags are set.
        if (fRichText)
        {
            CheckRange(length, pos + 2);
            cRun = BitConverter.ToUInt16(arr, pos);
            pos += 2;
        }
        if (fFarEast)
        {
            CheckRange(length, pos + 4);
            cbExtRst = BitConverter.ToInt32(arr, pos);
            pos += 4;
        }

        // ReadString advances pos past the characters: one byte each through the Latin encoding,
        // or two bytes each in UTF-16.
        SetText(ReadString(arr, cch, fHighByte, ref pos));

        if (cRun > 0)
            ReadRuns(arr, pos, cRun);

        if (cbExtRst > 0)
            ReadFarEastData(arr, pos, cbExtRst);

        // ReadRuns and ReadFarEastData take pos by value, so the count covers the header and
        // characters only. Example: bytes 03 00, flag 00 and "abc" in one byte each give 2 + 1 + 3
        // = 6; with flag 09 the header grows by the 2-byte run count and the characters take 6
        // bytes, giving 11.
        return pos - iOffset;
    }

    public int GetRecordSize()
    {
        // Always counts two bytes per character, whatever the flag says; "abc" gives 6 + 3 = 9,
        // the 3 being the count and flag bytes.
        int iSize = Encoding.Unicode.GetByteCount(_str);
        return iSize + 3;
    }

    /// <summary>
    /// Returns the size of the runs data.
    /// </summary>
    public int GetDataLength()
    {
        NormalizeRuns();
        int count = GetRunCount();

        if (count > 0)
            _type = _type | StringType.RichText;

        // Each run takes 4 bytes: a 16-bit position and a 16-bit font index.
        return count * 4;
    }

    public byte[] Serialize()
    {
        // BuildRunsData returns null when no runs remain after normalization.
        byte[] data = BuildRunsData();

        if (data != null && data.Length > 0)
            _type = _type | StringType.RichText;

        return data;
    }

    public int ReadFrom(byte[] arrData, int iStartPos, bool bNormalize)
    {
        // Writes this string's runs into arrData starting at iStartPos and returns the number of
        // bytes written, 0 when there are no runs.
        int size = WriteRuns(arrData, iStartPos, bNormalize);

        if (size > 0)
            _type = _type | StringType.RichText;

        return size;
    }

    public StringType GetFlags()
    {
        return _type;
    }

    internal void LoadFormatRuns(byte[] arr)
    {
        if (arr == null)
            return;
        if (arr.Length == 0)
            return;

        // Integer division drops trailing bytes that do not form a full 4-byte pair; a 10-byte
        // array gives 2 runs.
        ReadRuns(arr, 0, arr.Length / 4);
    }

    /// <summary>
    /// Removes the runs after startKey up to and including endKey.
    /// </summary>
    internal void RemoveRunsBetween(int startKey, int endKey)
    {
        int count = _fonts.Count;
        if (count == 0)
            return;

        IList<int> keys = _fonts.Keys;
        int[] arrKeys = new int[count];
        keys.CopyTo(arrKeys, 0);

        // -1 stands for "from the first run" or "to the last run"; otherwise the given keys are
        // expected to exist, so BinarySearch returns their indexes.
        int first = (startKey == -1)
            ? 0
            : Array.BinarySearch<int>(arrKeys, startKey);
        int last = (endKey == -1)
            ? arrKeys.Length - 1
            : Array.BinarySearch<int>(arrKeys, endKey);

        // The run at startKey itself is kept; removal begins with the run after it.
        if (keys[first] == startKey)
            first++;

        for (int i = first; i <= last; i++)
            _fonts.RemoveAt(first);
    }

    /// <summary>
    /// Replaces every use of a font index in the runs by another one.
    /// </summary>
    internal void ReplaceFontIndex(int iOldFont, int iNewFont)
    {
        // A new list is built so the enumeration of _fonts is never changed while it runs.
        SortedList<int, int> replaced = new SortedList<int, int>();

        foreach (KeyValuePair<int, int> pair in _fonts)
        {
            int font = pair.Value;
            if (font == iOldFont)
                font = iNewFont;
            replaced.Add(pair.Key, font);
        }

        _fonts = replaced;
    }

    /// <summary>
    /// Removes the first characters and shifts the runs to the left.
    /// </summary>
    internal void RemoveLeadingChars(int iCount)
    {
        // Finds the run covering the first character that stays. Example: runs {0:1, 2:5, 6:3} and
        // iCount 4 give key 2 and font 5.
        int key = FindRunKey(iCount);

        if (key >= 0)
        {
            int font = _fonts[key];

            // Removes the covering run and every earlier run, walking down so each index is still
            // valid; the example leaves {6:3}.
            for (int i = _fonts.IndexOfKey(key); i >= 0; i--)
                _fonts.RemoveAt(i);

            // Restarts the covering font exactly at the new first character, giving {4:5, 6:3}.
            _fonts[iCount] = font;

            SortedList<int, int> shifted = new SortedList<int, int>();
            foreach (KeyValuePair<int, int> pair in _fonts)
                shifted[pair.Key - iCount] = pair.Value;

            _fonts = shifted;
        }

        SetText(GetText().Substring(iCount));
    }

    /// <summary>
    /// Deletes last n characters together with the runs starting in them.
    /// </summary>
    internal void TruncateText(int charCount)
    {
        int uncutStrLength = GetText().Length - charCount;
        // Looks up the run covering the last kept character. Example: "abcdefgh" with runs {0:1,
        // 5:2, 7:3} and charCount 2 give length 6 and key 5.
        int key = FindRunKey(uncutStrLength - 1);

        if (key < 0)
        {
            // No run covers the kept text, so every run would start in the removed part.
            ClearRuns();
        }
        else
        {
            int first = _fonts.IndexOfKey(key) + 1;

            // Drops runs after the covering one, from the end; the example leaves {0:1, 5:2} and
            // the text "abcdef".
            for (int i = _fonts.Count - 1; i >= first; i--)
                _fonts.RemoveAt(i);
        }

        SetText(GetText().Substring(0, uncutStrLength));
    }

    #endregion

    #region IComparable Members

    public int CompareTo(object o)
    {
        RichTextString2 other = o as RichTextString2;

        // Anything that is not a RichTextString2 compares as 0.
        if (other == null)
            return 0;

        int n = string.CompareOrdinal(other._str, _str);

        if (n != 0)
            return n;

        // With no runs on either side the texts alone decide.
        if (GetRunCount() == 0 && other.GetRunCount() == 0)
            return 0;

        // Both sides are normalized, which may change their run lists, so that runs merged
        // differently still compare equal.
        NormalizeRuns();
        other.NormalizeRuns();

        return CompareRuns(_fonts, other._fonts);
    }

    /// <summary>
    /// A null list sorts before any list. Otherwise the first differing start position or font at
    /// the same index decides, then the run count. Example: {0:1, 3:2} against {0:1, 4:2} gives 3 -
    /// 4 = -1.
    /// </summary>
    public static int CompareRuns(SortedList<int, int> x, SortedList<int, int> y)
    {
        if (x == null && y == null)
            return 0;
        if (x == null)
            return -1;
        if (y == null)
            return 1;

        int min = Math.Min(x.Count, y.Count);

        IList<int> keysX = x.Keys;
        IList<int> keysY = y.Keys;
        IList<int> valuesX = x.Values;
        IList<int> valuesY = y.Values;

        int cmp;    // result of compare
        for (int i = 0; i < min; i++)
        {
            cmp = keysX[i] - keysY[i];
            if (cmp != 0) return cmp;

            cmp = valuesX[i] - valuesY[i];
            if (cmp != 0) return cmp;
        }

        return x.Count - y.Count;
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
        return CloneDeep();
    }

    public RichTextString2 CloneDeep()
    {
        // MemberwiseClone shares the run list with this string, so CopyRunsTo then gives the clone
        // its own copy.
        RichTextString2 cloned = MemberwiseClone() as RichTextString2;

        if (_fonts != null)
            CopyRunsTo(cloned);

        return cloned;
    }

    /// <summary>
    /// Clones the current string with the specified shared font index dictionary.
    /// </summary>
    /// <param name="dictUsedFonts"></param>
    /// <returns></returns>
    public RichTextString2 CloneWithFonts(Dictionary<int, int> dictUsedFonts)
    {
        // Remapping works on the deep copy, so this string's runs are not changed.
        RichTextString2 cloned = CloneDeep();

        if (dictUsedFonts != null)
            cloned.RemapFonts(dictUsedFonts);

        return cloned;
    }

    #endregion

    #region Private

    private void CreateRunsIfNeeded()
    {
        if (_fonts == null)
            _fonts = new SortedList<int, int>();
    }

    /// <summary>
    /// Finds the start position of the run that covers the character position.
    /// </summary>
    /// <returns>run start position or -1</returns>
    private int FindRunKey(int iPos)
    {
        // Returns the largest run start that is not greater than iPos, or -1. While more than two
        // candidates remain, the range narrows around iPos. Once one or two remain, the upper key
        // is tried first, then the lower one. Example: keys [0, 4, 9] and iPos 6: middle key 4 < 6
        // moves low to 1; then 9 > 6, and keys[1] = 4 is returned.
        int low = 0;
        int high = GetRunCount() - 1;

        if (high < 0)
            return -1;

        IList<int> keys = _fonts.Keys;

        while (true)
        {
            int middle = (low + high) / 2;
            int key = keys[middle];

            if (low < high - 1)
            {
                if (key == iPos)
                    return key;

                if (key < iPos)
                    low = Math.Min(high, middle);
                else
                    high = Math.Max(low, middle);

                continue;
            }

            int lastKey = keys[high];
            if (lastKey <= iPos)
                return lastKey;

            // Here middle equals low, so key is the lowest candidate; it is above iPos only when
            // iPos lies before the first run, e.g. keys [2, 5] with iPos 1.
            if (key > iPos)
                return -1;

            return key;
        }
    }

    private void RemapFonts(Dictionary<int, int> dictUsedFonts)
    {
        if (dictUsedFonts == null)
            throw new ArgumentNullException("dictUsedFonts");

        int count = GetRunCount();
        if (count <= 0)
            return;

        IList<int> values = _fonts.Values;
        IList<int> keys = _fonts.Keys;

        for (int i = 0; i < count; i++)
        {
            int key = keys[i];
            int iFontIndex = values[i];
            iFontIndex = XlsFont.MapFontIndex(iFontIndex, dictUsedFonts, ExcelParseOptions.Default);
            // Assigning to an existing key only replaces its value, so the keys and values views
            // used by the loop stay aligned.
            _fonts[key] = iFontIndex;
        }
    }

    private string ReadString(byte[] source, ushort cch, bool fHighByte, ref int offset)
    {
        if (source == null)
            throw new ArgumentNullException("source");

        string converted;
        int length;

        if (fHighByte)
        {
            length = cch * 2;
            // The end offset of the characters must lie within the array before they are decoded.
            CheckRange(source.Length, offset + length);
            converted = Encoding.Unicode.GetString(source, offset, length);
        }
        else
        {
            length = cch;
            CheckRange(source.Length, offset + length);
            converted = BiffRecordRaw.LatinEncoding.GetString(source, offset, length);
        }

        // Advances the caller's offset past the bytes just decoded.
        offset = offset + length;
        return converted;
    }

    /// <summary>
    /// Reads font formatting information (charPos, iFont pairs).
    /// </summary>
    private void ReadRuns(byte[] source, int start, int fontsCount)
    {
        if (source == null)
            throw new ArgumentNullException("source");

        // A start at or past the end is allowed only when no runs are expected.
        if (start >= source.Length && fontsCount > 0)
            throw new ArgumentOutOfRangeException("source");

        CreateRunsIfNeeded();
        int length = source.Length;

        for (int i = 0; i < fontsCount; i++)
        {
            CheckRange(length, start + 4);
            int pos = BitConverter.ToUInt16(source, start);
            int font = BitConverter.ToUInt16(source, start + 2);
            // Runs are added to any runs already present, and a repeated position keeps the last
            // font read for it.
            _fonts[pos] = font;
            start += 4;
        }
    }

    private void ReadFarEastData(byte[] source, int start, int size)
    {
    }

    private byte[] BuildRunsData()
    {
        NormalizeRuns();

        int count = GetRunCount();
        if (count == 0)
            return null;

        byte[] frunData = new byte[count * 4];
        // The array is sized exactly for the runs, so the bounds checks in WriteRuns pass.
        WriteRuns(frunData, 0, true);
        return frunData;
    }

    private int WriteRuns(byte[] arrData, int iStartPos, bool bNormalize)
    {
        if (bNormalize)
            NormalizeRuns();

        int n = GetRunCount();
        if (n == 0)
            return 0;

        // The array is checked only when there is something to write, so null is accepted when no
        // runs exist.
        if (arrData == null)
            throw new ArgumentNullException("arrData");

        int len = n * 4;

        if (iStartPos < 0)
            throw new ArgumentOutOfRangeException("arrData");
        if (iStartPos + len > arrData.Length)
            throw new ArgumentOutOfRangeException("arrData");

        IList<int> keys = _fonts.Keys;
        IList<int> values = _fonts.Values;

        for (int i = 0; i < n; i++)
        {
            // Position and font are each cast to ushort and written in BitConverter's byte order,
            // the same order ReadRuns reads them back with ToUInt16.
            byte[] temp = BitConverter.GetBytes((ushort)keys[i]);
            arrData[iStartPos] = temp[0];
            arrData[iStartPos + 1] = temp[1];

            int iFont = values[i];
            temp = BitConverter.GetBytes((ushort)iFont);
            arrData[iStartPos + 2] = temp[0];
            arrData[iStartPos + 3] = temp[1];
            iStartPos += 4;
        }

        return len;
    }

    #endregion

    /// <summary>
    /// Containts the flag that shows string types.
    /// </summary>
    [Flags]
    public enum StringType : byte
    {
        /// <summary>
        /// One byte in each character
        /// </summary>
        NonUnicode = 0x00,
        /// <summary>
        ///  Two bytes in each character (Unicode)
        /// </summary>
        Unicode = 0x01,

        /// <summary>
        /// Phonetic and rich text string
        /// </summary>
        FarEast = 0x04,

        /// <summary>
        /// With the rich flag setted
        /// </summary>
        RichText = 0x08
    }
}
