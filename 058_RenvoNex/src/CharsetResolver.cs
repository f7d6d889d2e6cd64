/*
 * Gathers character counts from strings, arrays and readers into one detector, then asks that
 * detector which code pages fit the text seen so far. Every Append overload checks its arguments
 * before adding to the same counts. So repeated calls build up one sample until Reset clears it.
 * Each detection method first picks a candidate code-page list: the default charset's list, that
 * list narrowed by a lookup, a provider's list, or a caller's array. It then asks the detector for
 * either one code page or an array of them. The static members pass straight through to the
 * detector's own tables and checks.
 */
using System;

internal partial class CharsetResolver {
    /// <summary>
    /// Holds the running counts that every Append overload adds to and every detection method
    /// reads, so results reflect all text appended since construction or the last Reset.
    /// </summary>
    private EncodingDetector detector;

    public CharsetResolver() {
        // Storage for the counts is set up here, before any Append call can add to it.
        this.detector.AllocateCounts();
    }

    public void Append(char value) {
        this.detector.CountChar(value);
    }

    public void Append(global::System.IO.TextReader reader) {
        if (reader == null) {
            throw new ArgumentNullException("reader");
        }
        // Passes int.MaxValue as the character cap, unlike the overload that takes a caller limit.
        this.detector.CountReader(reader, 2147483647);
    }

    public void Append(string value) {
        if (value == null) {
            throw new ArgumentNullException("value");
        }
        this.detector.CountString(value, 0, value.Length);
    }

    public void Append(char[] buffer) {
        if (buffer == null) {
            throw new ArgumentNullException("buffer");
        }
        this.detector.CountChars(buffer, 0, buffer.Length);
    }

    public void Append(global::System.IO.TextReader reader, int maxCharacters) {
        if (reader == null) {
            throw new ArgumentNullException("reader");
        }
        if (maxCharacters < 0) {
            throw new ArgumentOutOfRangeException("maxCharacters");
        }
        // A cap of zero is accepted; only negative caps are rejected.
        this.detector.CountReader(reader, maxCharacters);
    }

    public void Append(char[] buffer, int index, int count) {
        if (buffer == null) {
            throw new ArgumentNullException("buffer");
        }
        // The checks together keep the range inside the array: with a length of 10, index 8 and
        // count 3 pass the first two checks, but 10 - 8 = 2 is less than 3, so the third throws.
        if (index < 0 || index > buffer.Length) {
            throw new ArgumentOutOfRangeException("index");
        }
        if (count < 0 || count > buffer.Length) {
            throw new ArgumentOutOfRangeException("count");
        }
        if (buffer.Length - index < count) {
            throw new ArgumentOutOfRangeException("count");
        }
        this.detector.CountChars(buffer, index, count);
    }

    public void Append(string value, int index, int count) {
        if (value == null) {
            throw new ArgumentNullException("value");
        }
        // Same range rules as the char[] overload; an index equal to the length with count 0 is
        // allowed and counts nothing.
        if (index < 0 || index > value.Length) {
            throw new ArgumentOutOfRangeException("index");
        }
        if (count < 0 || count > value.Length) {
            throw new ArgumentOutOfRangeException("count");
        }
        if (value.Length - index < count) {
            throw new ArgumentOutOfRangeException("count");
        }
        this.detector.CountString(value, index, count);
    }

    public int CountMatches() {
        return this.detector.SelectCodePage(false, false);
    }

    public int ScanCurrent() {
        // Uses the default charset's full code-page list, with the fallback argument false.
        return this.detector.DetectCodePage(EncodingProvider.DefaultCharset.CodePages, false, false, true);
    }

    public int Analyze(CodePageLookup lookup, bool allowFallback) {
        int[] codePages = EncodingProvider.DefaultCharset.CodePages;
        if (lookup != null) {
            // A lookup narrows the default list through the registry; a null lookup keeps the
            // whole default list.
            codePages = EncodingRegistry.FilterCodePages(lookup, codePages);
        }
        return this.detector.DetectCodePage(codePages, allowFallback, false, true);
    }

    public int Analyze(EncodingProvider provider, bool allowFallback) {
        if (provider == null) {
            // A null provider falls back to the default charset rather than throwing.
            provider = EncodingProvider.DefaultCharset;
        }
        return this.detector.DetectCodePage(provider.CodePages, allowFallback, false, true);
    }

    internal int AnalyzeBytes(int[] codePages, DetectionFlags flags, bool allowFallback) {
        // Every supplied code page must pass the non-strict candidate check or the call throws; a
        // null array skips the check and goes to the detector as null.
        if (codePages != null) {
            for (int i = 0; i < codePages.Length; i++) {
                if (!EncodingDetector.IsCandidate(codePages[i], false)) {
                    throw new ArgumentException();
                }
            }
        }
        // The flags map to two switches: 0 turns both off, 1 turns on only the first, and 2 or
        // more turns on both.
        return this.detector.DetectCodePage(codePages, flags > 0, (int)flags > 1, allowFallback);
    }

    public int ClassifyCodePage(int codePage) {
        // These code pages return 100 at once, without checking candidacy or reading the counts.
        if (codePage == 65001 || codePage == 65000 || codePage == 1200 || codePage == 1201
            || codePage == 54936 || codePage == 12000 || codePage == 12001) {
            return 100;
        }
        // Any other code page must be a non-strict candidate; otherwise the detector's percentage
        // is never requested.
        if (!EncodingDetector.IsCandidate(codePage, false)) {
            throw new ArgumentException("codePage is not detectable");
        }
        return this.detector.GetConfidencePercent(codePage);
    }

    public int[] DetectDefault() {
        // Returns an array of code pages instead of one, over the same default list and settings
        // as ScanCurrent.
        return this.detector.DetectCodePages(EncodingProvider.DefaultCharset.CodePages, false, false, true);
    }

    public int[] Detect(CodePageLookup lookup, bool allowFallback) {
        int[] codePages = EncodingProvider.DefaultCharset.CodePages;
        if (lookup != null) {
            codePages = EncodingRegistry.FilterCodePages(lookup, codePages);
        }
        return this.detector.DetectCodePages(codePages, allowFallback, false, true);
    }

    public int[] Detect(EncodingProvider provider, bool allowFallback) {
        if (provider == null) {
            provider = EncodingProvider.DefaultCharset;
        }
        return this.detector.DetectCodePages(provider.CodePages, allowFallback, false, true);
    }

    internal int[] DetectBytes(int[] codePages, DetectionFlags flags, bool allowFallback) {
        if (codePages != null) {
            for (int i = 0; i < codePages.Length; i++) {
                if (!EncodingDetector.IsCandidate(codePages[i], false)) {
                    throw new ArgumentException();
                }
            }
        }
        // Same flag mapping as AnalyzeBytes, but the result is an array of code pages.
        return this.detector.DetectCodePages(codePages, flags > 0, (int)flags > 1, allowFallback);
    }

    internal static char[] GetDefaultChars() {
        return EncodingDetector.GetCharTable();
    }

    internal static int[] GetDefaultBytes() {
        return EncodingDetector.GetCodePages();
    }

    internal static bool IsDetectable(int codePage, bool strict) {
        return EncodingDetector.IsCandidate(codePage, strict);
    }

    public void Reset() {
        // Clears the counts so the same instance can be reused for a new sample.
        this.detector.ClearCounts();
    }
}
