/*
 * Decodes big-endian UTF-32 bytes into chars and keeps name-based symbol tables. Utf32DecoderBase
 * lets a 4-byte code unit span two GetChars calls: trailing bytes wait in utf32Buffer and are
 * joined with the first bytes of the next call. The subclass turns complete 4-byte groups into
 * chars. SymbolTable holds a dictionary of symbols that LoadSymbols fills and FindSymbol reads.
 * TryResolve checks a name against its exclude and include lists, then asks its ScopeStack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using WelriTec;

internal abstract class Utf32DecoderBase : Decoder
{
    /// <summary>
    /// Number of bytes, 0 to 3, held in utf32Buffer from an earlier call that did not end on a
    /// 4-byte boundary.
    /// </summary>
    internal int bufferedByteCount;

    internal byte[] utf32Buffer = new byte[4];

    protected Utf32DecoderBase()
    {
    }

    /// <summary>
    /// Subclasses decode only complete 4-byte groups starting at byteIndex and return how many
    /// chars they wrote at charIndex. Any trailing partial group is left for the caller to buffer.
    /// </summary>
    internal abstract int DecodeFullChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex);

    public override int GetCharCount(byte[] bytes, int index, int count)
    {
        // Counts buffered and new bytes together in whole 4-byte units, e.g. 3 buffered plus 5 new
        // gives 8 / 4 = 2.
        return (count + bufferedByteCount) / 4;
    }

    public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
    {
        int count = bufferedByteCount;
        // A partial unit from the last call is completed first, using the leading bytes of this
        // input. Its char is written before the rest, so the output keeps byte order.
        if (bufferedByteCount > 0)
        {
            while (count < 4)
            {
                utf32Buffer[count] = bytes[byteIndex];
                byteIndex++;
                byteCount--;
                count++;
            }
            count = 1;
            DecodeFullChars(utf32Buffer, 0, 4, chars, charIndex);
            charIndex++;
        }
        else
        {
            count = 0;
        }

        // The total adds the char from the completed buffer, if any, to the chars from the full
        // groups in the new input.
        count = DecodeFullChars(bytes, byteIndex, byteCount, chars, charIndex) + count;

        // With nothing buffered this is byteCount % 4. For 10 new bytes, 2 chars are decoded and
        // leftover is 2.
        int leftover = (bufferedByteCount + byteCount) % 4;
        byteCount += byteIndex;
        // byteCount now holds the end index, so byteIndex points at the first byte of the trailing
        // partial unit. The loop below copies those bytes into utf32Buffer for the next call.
        byteIndex = byteCount - leftover;
        // The buffer is refilled from position 0, so any earlier buffered bytes are dropped at
        // this point.
        bufferedByteCount = 0;
        if (byteIndex < 0)
        {
            return count;
        }
        while (byteIndex < byteCount)
        {
            utf32Buffer[bufferedByteCount] = bytes[byteIndex];
            bufferedByteCount++;
            byteIndex++;
        }
        return count;
    }

    internal static char ToSurrogateChar(uint codePoint)
    {
        byte high = (byte)(0xD7C0u + (codePoint >> 10));
        byte low = (byte)(0xDC00u | (codePoint & 0x3FFu));
        return (char)(low << 8 | high);
    }
}

internal class BigEndianUtf32Decoder : Utf32DecoderBase
{
    /// <summary>
    /// Works from an end index rather than a count, so the loop goes on only while four bytes
    /// remain, and a tail of 1 to 3 bytes is not read.
    /// </summary>
    internal override int DecodeFullChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
    {
        byteCount += byteIndex;
        int i = byteIndex;
        int j = charIndex;
        for (; i + 3 < byteCount; i += 4)
        {
            // Builds the code point with the first byte most significant, e.g. 00 01 F6 00 gives
            // 0x1F600.
            uint code = (uint)bytes[i] << 24 | (uint)bytes[i + 1] << 16 | (uint)bytes[i + 2] << 8 | bytes[i + 3];
            // Values above 0x10FFFF are outside the Unicode range and cause a PatternException.
            if (code > 0x10FFFFu)
            {
                throw new PatternException(string.Format(CultureInfo.CurrentUICulture, BookmarkStart.b("", 14), code));
            }
            if (code > 0xFFFFu)
            {
                chars[j] = ToSurrogateChar(code);
                j++;
            }
            else
            {
                // A lone value from 0xD800 to 0xDFFF is a surrogate, not a scalar value, so it is
                // rejected, not copied into the output.
                if (code >= 0xD800u && code <= 0xDFFFu)
                {
                    throw new PatternException(string.Format(CultureInfo.CurrentUICulture, BookmarkStart.b("", 14), code));
                }
                chars[j] = (char)code;
            }
            j++;
        }
        // Returns how many char slots were advanced past charIndex.
        return j - charIndex;
    }
}

internal class SymbolTable
{
    private string name;
    private bool isPublic;
    private bool isStatic;
    private ScopeStack scope;
    private string[] includedNames;
    private string[] excludedNames;
    /// <summary>
    /// Stays null until LoadSymbols is first called. FindSymbol throws until then.
    /// </summary>
    private Dictionary<string, Symbol2> symbols;

    public SymbolTable(string name, bool isPublic, bool isStatic, ScopeStack scope, string[] includedNames, string[] excludedNames)
    {
        this.name = name;
        this.isPublic = isPublic;
        this.isStatic = isStatic;
        this.scope = scope;
        this.includedNames = includedNames;
        this.excludedNames = excludedNames;
    }

    public string Name
    {
        get { return name; }
    }

    public ScopeStack Scope
    {
        get { return scope; }
    }

    public bool IsStatic
    {
        get { return isStatic; }
    }

    public bool IsPublic
    {
        get { return isPublic; }
    }

    public Symbol2 FindSymbol(string symbolName)
    {
        if (symbols == null)
        {
            throw new InvalidOperationException(BookmarkStart.b("", 19));
        }
        Symbol2 symbol;
        // Looks up the upper-invariant form of the name and returns null when no entry matches.
        symbols.TryGetValue(symbolName.ToUpperInvariant(), out symbol);
        return symbol;
    }

    /// <summary>
    /// The first call keeps the given dictionary itself, so later changes to it by the caller are
    /// seen here. Later calls merge entries keyed by pre(); where a key is already present, the
    /// existing symbol is kept.
    /// </summary>
    public void LoadSymbols(Dictionary<string, Symbol2> newSymbols)
    {
        if (newSymbols == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 10));
        }
        if (symbols == null)
        {
            symbols = newSymbols;
            return;
        }
        foreach (Symbol2 symbol in newSymbols.Values)
        {
            if (!symbols.ContainsKey(symbol.pre()))
            {
                symbols.Add(symbol.pre(), symbol);
            }
        }
    }

    /// <summary>
    /// The exclude list is checked first, so a name in both lists resolves false. All list checks
    /// ignore case. A name in neither list is passed to the scope pattern.
    /// </summary>
    public bool TryResolve(string symbolName, LookupContext context)
    {
        if (excludedNames != null)
        {
            foreach (string excluded in excludedNames)
            {
                if (string.Equals(excluded, symbolName, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
        }
        if (includedNames != null)
        {
            foreach (string included in includedNames)
            {
                if (string.Equals(included, symbolName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
        }
        return scope.Matches(symbolName, context);
    }
}
