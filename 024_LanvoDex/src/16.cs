/*
 * Gathers small helpers used elsewhere: string and byte hashing, a read-only set view over a
 * dictionary's keys, Base64 text wrapped into 76-character lines, an operator-and-operands record,
 * culture-independent number and path formatting, and a collection of PdfElement2 items that
 * rejects null. The classes share no state and need no call order. The exception is
 * Base64LineReader, whose position advances with each NextLine call.
 */
using System;
using System.Text;
using System.Collections;
using System.Diagnostics;

internal class HashHelper
{
    public static Guid ToGuid(byte[] data)
    {
        return ToGuid(data, 0, data.Length);
    }

    /// <summary>
    /// Only the given range of the array is hashed into the Guid's bytes.
    /// </summary>
    public static Guid ToGuid(byte[] data, int start, int length)
    {
        var hash = new GuidHasher();
        return new Guid(hash.ComputeGuidBytes(data, start, length));
    }

    /// <summary>
    /// Reads the string four characters at a time in two interleaved lanes, then combines the lanes
    /// at the end. For "ab", hash1 mixes ('b' &lt;&lt; 16) + 'a' and the loop stops before hash2
    /// changes. An empty string skips the loop and returns the combination of the two starting
    /// values.
    /// </summary>
    public static int ComputeHash(string str)
    {
        int hash1 = (5381 << 16) + 5381;
        int hash2 = hash1;
        int index = 0;
        int remaining = str.Length;
        while (remaining > 0)
        {
            int c0 = str[index];
            int c1 = remaining > 1 ? str[index + 1] : 0;
            int c2 = remaining > 2 ? str[index + 2] : 0;
            int c3 = remaining > 3 ? str[index + 3] : 0;
            hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ ((c1 << 16) + c0);
            // When at most two characters are left, the third and fourth positions hold nothing
            // real, so hash2 is not updated.
            if (remaining <= 2)
                break;
            hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ ((c3 << 16) + c2);
            index += 4;
            remaining -= 4;
        }
        return hash1 + hash2 * 1566083941;
    }
}

/// <summary>
/// Presents a dictionary's keys as a read-only item list. Count and enumeration come from the
/// dictionary, and the mutating members throw.
/// </summary>
internal class DictionaryWrapper : IItemList
{
    private readonly IDictionary dict;

    internal DictionaryWrapper(IDictionary dict)
    {
        this.dict = dict;
    }

    public bool Add(object value)
    {
        throw new NotSupportedException(spr8915.adxi(149423236862811012L));
    }

    public void Clear()
    {
        throw new NotSupportedException(spr8915.adxi(149423236862790351L));
    }

    /// <summary>
    /// Nothing is added here. The result only reports whether the value is already a key of the
    /// dictionary.
    /// </summary>
    public bool TryAddItem(object value)
    {
        return dict.Contains(value);
    }

    public IEnumerator GetEnumerator()
    {
        return dict.Keys.GetEnumerator();
    }

    public bool RemoveItem(object value)
    {
        throw new NotSupportedException(spr8915.adxi(149423236862790387L));
    }

    public int Count
    {
        get { return dict.Count; }
    }
}

internal class Base64LineReader
{
    private const int MAX_LINE_LENGTH = 76;
    private readonly string _base64StringRepresentation;
    /// <summary>
    /// Index into the encoded string where the next line starts. It only moves forward.
    /// </summary>
    private int _currentLinePosition;

    public Base64LineReader(byte[] data, int offset, int length)
    {
        this._base64StringRepresentation = Convert.ToBase64String(data, offset, length);
    }

    public bool IsEnd
    {
        get { return this._currentLinePosition >= this._base64StringRepresentation.Length; }
    }

    /// <summary>
    /// Returns up to 76 characters and advances the position. For 60 bytes, the encoding is 80
    /// characters, so it returns 76 characters and then 4. Once IsEnd is true, it returns an empty
    /// string.
    /// </summary>
    public string NextLine()
    {
        int num = Math.Min(76, this._base64StringRepresentation.Length - this._currentLinePosition);
        string result = this._base64StringRepresentation.Substring(this._currentLinePosition, num);
        this._currentLinePosition += num;
        return result;
    }

    /// <summary>
    /// The first line is appended before the loop, so newLine goes only between lines plus once at
    /// the end. Empty data yields just newLine.
    /// </summary>
    public static string ToWrappedBase64(byte[] data, string newLine)
    {
        Base64LineReader reader = new Base64LineReader(data, 0, data.Length);
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(reader.NextLine());
        while (reader.IsEnd == false)
        {
            stringBuilder.Append(newLine);
            stringBuilder.Append(reader.NextLine());
        }
        stringBuilder.Append(newLine);
        return stringBuilder.ToString();
    }
}

[DebuggerDisplay("({OperatorName}, operands={Operands.Length})")]
internal class OperatorInstruction
{
    private string operatorName;
    private string[] operands;

    internal string OperatorName
    {
        get { return operatorName; }
        set { operatorName = value; }
    }

    internal string[] Operands
    {
        get { return operands; }
        set { operands = value; }
    }

    public OperatorInstruction(string operatorName, string[] operands)
    {
        this.operatorName = operatorName;
        this.operands = operands;
    }
}

internal class FormatHelper
{
    internal static readonly global::System.Globalization.CultureInfo InvariantCulture;

    static FormatHelper()
    {
        // Every number this class formats goes through this culture, so the output doesn't depend
        // on the machine's regional settings.
        InvariantCulture = new global::System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }

    private FormatHelper()
    {
    }

    public static string ToHtmlColor(global::System.Drawing.Color color)
    {
        return global::System.Drawing.ColorTranslator.ToHtml(color);
    }

    public static string FormatFloat(float val)
    {
        return val.ToString(InvariantCulture) + spr8915.adxi(149423236862811024L);
    }

    /// <summary>
    /// The cast truncates toward zero, so 12.9 becomes "12" and -1.5 becomes "-1", before the
    /// suffix is appended.
    /// </summary>
    public static string FormatPoints(float x)
    {
        return (int)x + spr8915.adxi(149423236862810941L);
    }

    public static string FormatInteger(float y)
    {
        return ((int)y).ToString();
    }

    internal static string GetAlternatePath(string path)
    {
        string directoryName = global::System.IO.Path.GetDirectoryName(path);
        string fileNameWithoutExtension = global::System.IO.Path.GetFileNameWithoutExtension(path);
        return global::System.IO.Path.Combine(directoryName, fileNameWithoutExtension + spr8915.adxi(149423236862810869L));
    }

    /// <summary>
    /// Only an underscore after the first character counts. If none exists, the file-name part is
    /// empty and the result is just the directory.
    /// </summary>
    internal static string ReplaceLastUnderscore(string path)
    {
        string directoryName = global::System.IO.Path.GetDirectoryName(path);
        string text = global::System.IO.Path.GetFileNameWithoutExtension(path);
        int num = text.LastIndexOf('_');
        string fileName = string.Empty;
        if (num > 0)
        {
            fileName = text.Substring(0, num) + spr8915.adxi(149423236862810858L) + text.Substring(num + 1, text.Length - num - 1);
        }
        return global::System.IO.Path.Combine(directoryName, fileName);
    }

    /// <summary>
    /// Keeps the last two backslash-separated segments with forward slashes. For example,
    /// "a\b\c.txt" finds the last backslash, then the one before it, and yields "b/c.txt".
    /// </summary>
    internal static string GetFileName(string path)
    {
        int num = path.LastIndexOf('\\');
        return path.Substring(path.LastIndexOf('\\', num - 1) + 1).Replace('\\', '/');
    }
}

internal class PdfElementCollection : LanvoDex.PdfCollection
{
    /// <summary>
    /// Null is rejected before the item reaches the list. The method returns whatever List.Add
    /// returns.
    /// </summary>
    public int AddItem(PdfElement2 value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(spr8915.adxi(149423236862810872L));
        }
        return List.Add((object)value);
    }
}
