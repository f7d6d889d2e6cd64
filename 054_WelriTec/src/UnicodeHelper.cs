/*
 * Static helpers that convert between Unicode code points (0 to 1114111) and UTF-16 strings,
 * splitting supplementary code points into a high and low surrogate and joining pairs back. The
 * single-value conversions check IsValidCodePoint first and throw ArgumentOutOfRangeException
 * outside that range. The array builders call CodePointToString once per element, so one bad value
 * aborts the whole result. ToCodePoints and CopyUntilNull walk a string with a CodePointSequence
 * enumerator and dispose it in a finally block. Every member is static and no state is shared, so
 * call order does not matter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal static class UnicodeHelper {
    /// <summary>
    /// In hex, high surrogates span D800–DBFF and low surrogates DC00–DFFF, the supplementary
    /// planes start at 10000, and 10FFFF is the last code point.
    /// </summary>
    private const int HighSurrogateStart = 55296;
    private const int HighSurrogateEnd = 56319;
    private const int LowSurrogateStart = 56320;
    private const int LowSurrogateEnd = 57343;
    private const int SupplementaryStart = 65536;
    private const int MaxCodePoint = 1114111;
    public static string CodePointToString(int codePoint) {
        char high, low;
        if (!IsValidCodePoint(codePoint)) {
            throw new ArgumentOutOfRangeException("utf32Char");
        }
        if (IsSupplementary(codePoint)) {
            // The 20 bits above 65536 are split into the top ten for the high surrogate and the
            // low ten for the low surrogate. For 128512: 128512-65536=62976, and 62976/1024=61
            // gives a high surrogate of 55357, while 62976%1024=512 gives a low surrogate of
            // 56832.
            high = (char)((codePoint - SupplementaryStart) / 1024 + HighSurrogateStart);
            low = (char)((codePoint - SupplementaryStart) % 1024 + LowSurrogateStart);
            return new string(new char[]{high, low});
        }
        return new string((char)codePoint, 1);
    }
    public static void AppendCodePoint(StringBuilder builder, int codePoint) {
        char high, low;
        if (!IsValidCodePoint(codePoint)) {
            throw new ArgumentOutOfRangeException("utf32Char");
        }
        if (IsSupplementary(codePoint)) {
            high = (char)((codePoint - SupplementaryStart) / 1024 + HighSurrogateStart);
            low = (char)((codePoint - SupplementaryStart) % 1024 + LowSurrogateStart);
            builder.Append(high);
            builder.Append(low);
            return;
        }
        builder.Append((char)codePoint);
    }
    /// <summary>
    /// Returns how many UTF-16 chars CodePointToString produces for this value, either 1 or 2.
    /// </summary>
    public static int Utf16LengthOf(int codePoint) {
        if (!IsValidCodePoint(codePoint)) {
            throw new ArgumentOutOfRangeException("utf32Char");
        }
        if (!IsSupplementary(codePoint)) {
            return 1;
        }
        return 2;
    }
    public static int CombineSurrogates(char leadSurrogate, char tailSurrogate) {
        if (!IsHighSurrogate(leadSurrogate)) {
            throw new ArgumentOutOfRangeException("leadSurrogate");
        }
        if (!IsLowSurrogate(tailSurrogate)) {
            throw new ArgumentOutOfRangeException("tailSurrogate");
        }
        // This is the inverse of the split in CodePointToString: (55357-55296)*1024 +
        // (56832-56320) + 65536 = 128512.
        return (leadSurrogate - HighSurrogateStart) * 1024 + (tailSurrogate - LowSurrogateStart) + SupplementaryStart;
    }
    public static int CodePointAt(string s, int position) {
        if (s == null) {
            throw new ArgumentNullException("s");
        }
        if (position >= 0 && position < s.Length) {
            // A lone or unpaired surrogate is not combined; its raw char value is returned as the
            // code point.
            if (!IsSurrogatePairAt(s, position)) {
                return s[position];
            }
        } else {
            throw new ArgumentOutOfRangeException("position");
        }
        return CombineSurrogates(s[position], s[position + 1]);
    }
    public static bool IsSurrogatePairAt(string s, int position) {
        if (s == null) {
            throw new ArgumentNullException("s");
        }
        if (position >= 0 && position < s.Length) {
            // The bound check makes a high surrogate in the last slot count as unpaired instead of
            // reading past the end.
            if (IsHighSurrogate(s[position]) && position + 1 < s.Length) {
                return IsLowSurrogate(s[position + 1]);
            }
        } else {
            throw new ArgumentOutOfRangeException("position");
        }
        return false;
    }
    public static bool IsValidCodePoint(int codePoint) {
        return codePoint >= 0 && !(codePoint > MaxCodePoint);
    }
    public static bool IsSupplementary(int codePoint) {
        return codePoint >= SupplementaryStart && !(codePoint > MaxCodePoint);
    }
    public static bool IsSurrogate(char c) {
        return IsHighSurrogate(c) || IsLowSurrogate(c);
    }
    public static bool IsHighSurrogate(char c) {
        return c >= HighSurrogateStart && !(c > HighSurrogateEnd);
    }
    public static bool IsLowSurrogate(char c) {
        return c >= LowSurrogateStart && !(c > LowSurrogateEnd);
    }
    public static string FromCodePoints(int[] codePoints) {
        // A null or empty array yields an empty string instead of throwing.
        if (codePoints != null && codePoints.Length >= 1) {
            StringBuilder builder = new StringBuilder();
            foreach (int codePoint in codePoints) {
                builder.Append(CodePointToString(codePoint));
            }
            return builder.ToString();
        }
        return "";
    }
    public static int[] ToCodePoints(string s) {
        // A null or empty input returns an empty array rather than throwing.
        if (string.IsNullOrEmpty(s)) {
            return new int[0];
        }
        CodePointBuffer buffer = CodePointBuffer.Create();
        IEnumerator enumerator = new CodePointSequence(s).GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                int codePoint = (int)enumerator.Current;
                buffer.Add(codePoint);
            }
        } finally {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        return buffer.ToArray();
    }
    /// <summary>
    /// The end index is exclusive. For an array of length 3 with start 1 and end 3, elements 1 and
    /// 2 are emitted.
    /// </summary>
    public static string FromCodePointRange(int[] codePoints, int start, int end) {
        StringBuilder builder;
        int index;
        if (codePoints != null && codePoints.Length >= 1) {
            // Start must point at an existing element, so start equal to Length throws even when
            // end equals start. A null or empty array skips every index check and returns "".
            if (start >= 0 && start < codePoints.Length) {
                if (end >= start && end <= codePoints.Length) {
                    builder = new StringBuilder();
                    for (index = start; index < end; index++) {
                        builder.Append(CodePointToString(codePoints[index]));
                    }
                    return builder.ToString();
                }
                throw new ArgumentOutOfRangeException("end");
            }
            throw new ArgumentOutOfRangeException("start");
        }
        return "";
    }
    /// <summary>
    /// The first pass only looks for any char that CharMapper changes. If none changes, the same
    /// instance is returned and nothing is allocated. Mapping is done per UTF-16 char, so each half
    /// of a surrogate pair is mapped on its own. A null s throws at s.Length.
    /// </summary>
    public static string MapEachChar(string s) {
        bool changed = false;
        char[] mapped;
        for (int i = 0; i < s.Length; i++) {
            if (CharMapper.MapChar(s[i]) != s[i]) {
                changed = true;
                break;
            }
        }
        if (!changed) {
            return s;
        }
        mapped = new char[s.Length];
        for (int i = 0; i < s.Length; i++) {
            mapped[i] = CharMapper.MapChar(s[i]);
        }
        return new string(mapped);
    }
    public static bool IsThaiBlock(int codePoint) {
        // The Thai block is U+0E00–U+0E7F.
        return 3584 <= codePoint && !(codePoint > 3711);
    }
    public static bool IsMongolianBlock(int codePoint) {
        // The Mongolian block is U+1800–U+18FF.
        return 6144 <= codePoint && !(codePoint > 6399);
    }
    /// <summary>
    /// Code points are copied until the first U+0000, and everything after it is dropped, so
    /// "ab\0c" gives "ab".
    /// </summary>
    public static string CopyUntilNull(string s) {
        StringBuilder builder = new StringBuilder();
        IEnumerator enumerator = new CodePointSequence(s).GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                int codePoint = (int)enumerator.Current;
                if (codePoint == 0) {
                    break;
                }
                builder.Append(CodePointToString(codePoint));
            }
        } finally {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        return builder.ToString();
    }
}
