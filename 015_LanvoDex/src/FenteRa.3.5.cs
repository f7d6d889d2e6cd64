/// <summary>
/// Provides four small helpers: a comparer that orders strings while ignoring case, hashing helpers
/// that produce a Guid or an int, a read-only view over a dictionary's keys, and a Base64 encoder
/// that splits its output into lines. The comparer handles ASCII characters itself and sends any
/// other characters through CharFolding. ToGuid hands the byte range to ByteHasher, while
/// HashString runs its own two-lane mixing loop. Base64LineReader encodes all of its input up front
/// and then hands out 76-character slices in order.
/// </summary>
internal class OrdinalIgnoreCaseComparer : System.Collections.IComparer
{
    public static readonly System.Collections.IComparer Instance;

    private OrdinalIgnoreCaseComparer()
    {
    }

    public int Compare(object x, object y)
    {
        // Reference equality covers both arguments being null, which returns 0. A null sorts
        // before any string. A non-string argument fails at the casts below.
        if (x == y)
        {
            return 0;
        }
        if (x == null)
        {
            return -1;
        }
        if (y == null)
        {
            return 1;
        }

        string first = (string)x;
        string second = (string)y;
        int firstLength = first.Length;
        int secondLength = second.Length;
        int firstIndex = 0;
        int secondIndex = 0;

        while (firstIndex < firstLength && secondIndex < secondLength)
        {
            int left = first[firstIndex];
            int right = second[secondIndex];

            // True if either character is above ASCII. Identical characters skip folding, and
            // differing ones go through wfr and then wft before they count as unequal.
            if ((left | right) > 127)
            {
                if (left != right)
                {
                    left = CharFolding.wfr((char)left);
                    right = CharFolding.wfr((char)right);
                    if (left != right)
                    {
                        left = CharFolding.wft((char)left);
                        right = CharFolding.wft((char)right);
                        if (left != right)
                        {
                            return left - right;
                        }
                    }
                }
            }
            else
            {
                if (left >= 97 && left <= 122)
                {
                    // Folds a-z onto A-Z, so 'a' (97) ^ 32 gives 'A' (65). For example, "abc"
                    // against "ABD" compares 'C' (67) with 'D' (68) and returns -1.
                    left ^= 32;
                }
                if (right >= 97 && right <= 122)
                {
                    right ^= 32;
                }
                if (left != right)
                {
                    return left - right;
                }
            }

            firstIndex++;
            secondIndex++;
        }

        // With one string a prefix of the other, the shorter sorts first, so "ab" against "ABC"
        // gives -1.
        return firstLength - secondLength;
    }

    static OrdinalIgnoreCaseComparer()
    {
        Instance = new OrdinalIgnoreCaseComparer();
    }
}

internal class HashHelper
{
    public static System.Guid ToGuid(byte[] data)
    {
        return ToGuid(data, 0, data.Length);
    }

    public static System.Guid ToGuid(byte[] data, int offset, int count)
    {
        ByteHasher hasher = new ByteHasher();
        return new System.Guid(hasher.irc(data, offset, count));
    }

    /// <summary>
    /// A null value throws on Length. An empty string skips the loop and mixes the seed with
    /// itself.
    /// </summary>
    public static int HashString(string value)
    {
        int hash1 = 352654597;
        int hash2 = hash1;
        int index = 0;
        int remaining = value.Length;

        while (remaining > 0)
        {
            // Each pass consumes four characters, two packed into each lane. Characters past the
            // end read as 0.
            int char0 = value[index];
            int char1 = remaining > 1 ? value[index + 1] : 0;
            int char2 = remaining > 2 ? value[index + 2] : 0;
            int char3 = remaining > 3 ? value[index + 3] : 0;

            int low = (char1 << 16) + char0;
            int high = (char3 << 16) + char2;

            // Addition binds tighter than XOR, so the shifted sum is formed first and then XORed
            // with low.
            hash1 = (hash1 << 5) + hash1 + (hash1 >> 27) ^ low;
            // With two or fewer characters left, high would hold only padding, so hash2 is left
            // unchanged. For "abc", hash2 is still mixed with 'c'.
            if (remaining <= 2)
            {
                break;
            }
            hash2 = (hash2 << 5) + hash2 + (hash2 >> 27) ^ high;

            index += 4;
            remaining -= 4;
        }

        return hash1 + hash2 * 1566083941;
    }

    public HashHelper()
    {
    }
}

internal class ReadOnlyDictionaryView : ICollectionEx
{
    private readonly System.Collections.IDictionary dictionary;

    internal ReadOnlyDictionaryView(System.Collections.IDictionary dictionary)
    {
        this.dictionary = dictionary;
    }

    public bool Add(object item)
    {
        throw new System.NotSupportedException();
    }

    public void Clear()
    {
        throw new System.NotSupportedException();
    }

    public bool Contains(object item)
    {
        // Contains and enumeration act on the stored dictionary's keys, so later changes to that
        // dictionary show through. Add, Clear and Remove always throw.
        return dictionary.Contains(item);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return dictionary.Keys.GetEnumerator();
    }

    public bool Remove(object item)
    {
        throw new System.NotSupportedException();
    }

    public int Count
    {
        get { return dictionary.Count; }
    }
}

internal class Base64LineReader
{
    private const int MaxLineLength = 76;
    private readonly string encoded;
    private int position;

    public Base64LineReader(byte[] data, int offset, int count)
    {
        encoded = System.Convert.ToBase64String(data, offset, count);
    }

    public bool IsAtEnd
    {
        get { return position >= encoded.Length; }
    }

    public string NextLine()
    {
        // The final line may be shorter: 100 bytes encode to 136 characters, returned as 76 and
        // then 60.
        int length = System.Math.Min(MaxLineLength, encoded.Length - position);
        string line = encoded.Substring(position, length);
        position += length;
        return line;
    }

    public static string EncodeLines(byte[] data, string separator)
    {
        Base64LineReader reader = new Base64LineReader(data, 0, data.Length);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // The do-while emits at least one line, so empty data yields only the separator. A
        // separator also follows the last line.
        do
        {
            builder.Append(reader.NextLine());
            builder.Append(separator);
        }
        while (!reader.IsAtEnd);
        return builder.ToString();
    }
}
