// Written from its callers: RowCollector.ReorderSegments and ReverseSegments take from it the
// embedding level of every character of a line (GetLevels), then reorder and mirror by those levels themselves. The
// levels are resolved by the Unicode Bidirectional Algorithm (UAX #9: explicit embeddings and overrides X1-X10, weak
// types W1-W7, neutrals N1-N2, implicit levels I1-I2, and the line rule L1); a paragraph level of -1 is found from
// the first strong character (P2-P3). The bidi class of a character is taken from its Unicode block and general
// category (the rules of the Unicode data for the classes the algorithm tells apart), not from a full class table.
using System;
using System.Globalization;

internal class CharClassifier
{
    private const sbyte L = 0;
    private const sbyte LRE = 1;
    private const sbyte LRO = 2;
    private const sbyte R = 3;
    private const sbyte AL = 4;
    private const sbyte RLE = 5;
    private const sbyte RLO = 6;
    private const sbyte PDF = 7;
    private const sbyte EN = 8;
    private const sbyte ES = 9;
    private const sbyte ET = 10;
    private const sbyte AN = 11;
    private const sbyte CS = 12;
    private const sbyte NSM = 13;
    private const sbyte BN = 14;
    private const sbyte B = 15;
    private const sbyte S = 16;
    private const sbyte WS = 17;
    private const sbyte ON = 18;

    private const int MaxDepth = 61;

    private readonly sbyte[] initialTypes;
    private sbyte paragraphLevel;
    private byte[] levels;

    internal CharClassifier(char[] text, int offset, int length, sbyte paragraphEmbeddingLevel)
    {
        initialTypes = new sbyte[length];
        for (int i = 0; i < length; i++)
        {
            initialTypes[i] = GetBidiClass(text[offset + i]);
        }
        paragraphLevel = paragraphEmbeddingLevel;
        Resolve();
    }

    internal byte[] GetLevels()
    {
        return levels;
    }

    private void Resolve()
    {
        int length = initialTypes.Length;
        if (paragraphLevel < 0)
        {
            // P2-P3: the first strong character sets the paragraph direction.
            paragraphLevel = 0;
            for (int i = 0; i < length; i++)
            {
                sbyte type = initialTypes[i];
                if (type == L)
                {
                    break;
                }
                if (type == R || type == AL)
                {
                    paragraphLevel = 1;
                    break;
                }
            }
        }

        levels = new byte[length];
        sbyte[] types = (sbyte[])initialTypes.Clone();
        ResolveExplicitLevels(types);

        // X9: the embedding and override codes and the boundary neutrals take no part in the rules below; they get
        // the level of the character before them afterwards.
        int kept = 0;
        int[] index = new int[length];
        for (int i = 0; i < length; i++)
        {
            sbyte type = initialTypes[i];
            if (type != LRE && type != RLE && type != LRO && type != RLO && type != PDF && type != BN)
            {
                index[kept++] = i;
            }
        }
        sbyte[] runTypes = new sbyte[kept];
        byte[] runLevels = new byte[kept];
        for (int k = 0; k < kept; k++)
        {
            runTypes[k] = types[index[k]];
            runLevels[k] = levels[index[k]];
        }

        // X10: each run of one level is resolved on its own, with its start and end types from the levels around it.
        int start = 0;
        while (start < kept)
        {
            int end = start + 1;
            while (end < kept && runLevels[end] == runLevels[start])
            {
                end++;
            }
            int before = start == 0 ? (int)paragraphLevel : (int)runLevels[start - 1];
            int after = end == kept ? (int)paragraphLevel : (int)runLevels[end];
            sbyte sor = (Math.Max(before, runLevels[start]) & 1) == 1 ? R : L;
            sbyte eor = (Math.Max(after, runLevels[start]) & 1) == 1 ? R : L;
            ResolveWeakTypes(runTypes, start, end, sor);
            ResolveNeutralTypes(runTypes, start, end, sor, eor, runLevels[start]);
            ResolveImplicitLevels(runTypes, runLevels, start, end);
            start = end;
        }

        // Back into the whole line: the removed characters take the level before them (the paragraph level first).
        byte[] resolved = new byte[length];
        int next = 0;
        byte previous = (byte)paragraphLevel;
        for (int i = 0; i < length; i++)
        {
            if (next < kept && index[next] == i)
            {
                previous = runLevels[next++];
            }
            resolved[i] = previous;
        }
        levels = resolved;
        ResetWhitespaceLevels();
    }

    // X1-X8: the embedding levels and override directions the explicit codes set.
    private void ResolveExplicitLevels(sbyte[] types)
    {
        int length = types.Length;
        byte[] levelStack = new byte[MaxDepth + 2];
        sbyte[] overrideStack = new sbyte[MaxDepth + 2];
        int depth = 0;
        levelStack[0] = (byte)paragraphLevel;
        overrideStack[0] = ON;
        int overflow = 0;
        for (int i = 0; i < length; i++)
        {
            sbyte type = types[i];
            byte current = levelStack[depth];
            switch (type)
            {
                case RLE:
                case RLO:
                case LRE:
                case LRO:
                    // The next odd (RLE, RLO) or even (LRE, LRO) level; a code past the deepest level is counted, so
                    // that its PDF is matched too, and changes nothing.
                    byte level = (type == RLE || type == RLO) ? (byte)((current + 1) | 1) : (byte)((current + 2) & ~1);
                    if (level <= MaxDepth && overflow == 0)
                    {
                        depth++;
                        levelStack[depth] = level;
                        overrideStack[depth] = type == RLO ? R : (type == LRO ? L : ON);
                    }
                    else
                    {
                        overflow++;
                    }
                    levels[i] = current;
                    break;
                case PDF:
                    if (overflow > 0)
                    {
                        overflow--;
                    }
                    else if (depth > 0)
                    {
                        depth--;
                    }
                    levels[i] = current;
                    break;
                case B:
                    depth = 0;
                    overflow = 0;
                    levels[i] = (byte)paragraphLevel;
                    break;
                default:
                    levels[i] = current;
                    if (overrideStack[depth] != ON && type != BN)
                    {
                        types[i] = overrideStack[depth];
                    }
                    break;
            }
        }
    }

    // W1-W7 over one level run [start, end).
    private static void ResolveWeakTypes(sbyte[] types, int start, int end, sbyte sor)
    {
        // W1: a mark takes the type before it.
        sbyte previous = sor;
        for (int i = start; i < end; i++)
        {
            if (types[i] == NSM)
            {
                types[i] = previous;
            }
            previous = types[i];
        }
        // W2: European digits after Arabic letters are Arabic digits. W3: Arabic letters are R.
        sbyte strong = sor;
        for (int i = start; i < end; i++)
        {
            sbyte type = types[i];
            if (type == L || type == R || type == AL)
            {
                strong = type;
            }
            else if (type == EN && strong == AL)
            {
                types[i] = AN;
            }
        }
        for (int i = start; i < end; i++)
        {
            if (types[i] == AL)
            {
                types[i] = R;
            }
        }
        // W4: one separator between two numbers of a kind joins them.
        for (int i = start + 1; i < end - 1; i++)
        {
            sbyte type = types[i];
            sbyte before = types[i - 1];
            sbyte after = types[i + 1];
            if (type == ES && before == EN && after == EN)
            {
                types[i] = EN;
            }
            else if (type == CS && before == after && (before == EN || before == AN))
            {
                types[i] = before;
            }
        }
        // W5: terminators next to European digits become digits.
        for (int i = start; i < end; i++)
        {
            if (types[i] != ET)
            {
                continue;
            }
            int runEnd = i;
            while (runEnd < end && types[runEnd] == ET)
            {
                runEnd++;
            }
            bool touchesDigit = (i > start && types[i - 1] == EN) || (runEnd < end && types[runEnd] == EN);
            if (touchesDigit)
            {
                for (int k = i; k < runEnd; k++)
                {
                    types[k] = EN;
                }
            }
            i = runEnd - 1;
        }
        // W6: the separators and terminators left are neutrals.
        for (int i = start; i < end; i++)
        {
            sbyte type = types[i];
            if (type == ES || type == ET || type == CS)
            {
                types[i] = ON;
            }
        }
        // W7: European digits after left-to-right text are L.
        strong = sor;
        for (int i = start; i < end; i++)
        {
            sbyte type = types[i];
            if (type == L || type == R)
            {
                strong = type;
            }
            else if (type == EN && strong == L)
            {
                types[i] = L;
            }
        }
    }

    // N1-N2 over one level run: neutrals between two strong types of one direction take it, the others take the
    // direction of the level.
    private static void ResolveNeutralTypes(sbyte[] types, int start, int end, sbyte sor, sbyte eor, byte level)
    {
        for (int i = start; i < end; i++)
        {
            if (!IsNeutral(types[i]))
            {
                continue;
            }
            int runEnd = i;
            while (runEnd < end && IsNeutral(types[runEnd]))
            {
                runEnd++;
            }
            sbyte before = i == start ? sor : StrongDirection(types[i - 1]);
            sbyte after = runEnd == end ? eor : StrongDirection(types[runEnd]);
            sbyte resolved = before == after ? before : ((level & 1) == 1 ? R : L);
            for (int k = i; k < runEnd; k++)
            {
                types[k] = resolved;
            }
            i = runEnd - 1;
        }
    }

    // I1-I2.
    private static void ResolveImplicitLevels(sbyte[] types, byte[] runLevels, int start, int end)
    {
        for (int i = start; i < end; i++)
        {
            sbyte type = types[i];
            if ((runLevels[i] & 1) == 0)
            {
                if (type == R)
                {
                    runLevels[i] += 1;
                }
                else if (type == AN || type == EN)
                {
                    runLevels[i] += 2;
                }
            }
            else if (type == L || type == EN || type == AN)
            {
                runLevels[i] += 1;
            }
        }
    }

    // L1: separators, and the blanks before them or at the end of the line, go back to the paragraph level.
    private void ResetWhitespaceLevels()
    {
        bool trailing = true;
        for (int i = initialTypes.Length - 1; i >= 0; i--)
        {
            sbyte type = initialTypes[i];
            if (type == B || type == S)
            {
                levels[i] = (byte)paragraphLevel;
                trailing = true;
            }
            else if (trailing && (type == WS || type == BN || type == LRE || type == RLE || type == LRO || type == RLO || type == PDF))
            {
                levels[i] = (byte)paragraphLevel;
            }
            else
            {
                trailing = false;
            }
        }
    }

    private static bool IsNeutral(sbyte type)
    {
        return type == B || type == S || type == WS || type == ON;
    }

    // The direction a resolved type stands for next to neutrals (digits count as right-to-left).
    private static sbyte StrongDirection(sbyte type)
    {
        return type == L ? L : R;
    }

    private static sbyte GetBidiClass(char ch)
    {
        switch (ch)
        {
            case '\u202A':
                return LRE;
            case '\u202B':
                return RLE;
            case '\u202C':
                return PDF;
            case '\u202D':
                return LRO;
            case '\u202E':
                return RLO;
            case '\u200E':
                return L;
            case '\u200F':
                return R;
            case '\u061C':
                return AL;
            case '\n':
            case '\r':
            case '\u001C':
            case '\u001D':
            case '\u001E':
            case '\u0085':
            case '\u2029':
                return B;
            case '\t':
            case '\u000B':
            case '\u001F':
                return S;
            case ' ':
            case '\f':
            case '\u1680':
            case '\u2028':
            case '\u205F':
            case '\u3000':
                return WS;
            case '+':
            case '-':
            case '\u207A':
            case '\u207B':
            case '\u208A':
            case '\u208B':
            case '\u2212':
            case '\uFB29':
            case '\uFE62':
            case '\uFE63':
            case '\uFF0B':
            case '\uFF0D':
                return ES;
            case '#':
            case '$':
            case '%':
            case '\u00B0':
            case '\u00B1':
            case '\u0609':
            case '\u060A':
            case '\u066A':
            case '\u212E':
            case '\u2213':
            case '\uFE5F':
            case '\uFE69':
            case '\uFE6A':
            case '\uFF03':
            case '\uFF04':
            case '\uFF05':
                return ET;
            case ',':
            case '.':
            case '/':
            case ':':
            case '\u00A0':
            case '\u060C':
            case '\u202F':
            case '\u2044':
            case '\uFE50':
            case '\uFE52':
            case '\uFE55':
            case '\uFF0C':
            case '\uFF0E':
            case '\uFF0F':
            case '\uFF1A':
                return CS;
            case '\u066B':
            case '\u066C':
            case '\u06DD':
                return AN;
            case '\u00B2':
            case '\u00B3':
            case '\u00B9':
                return EN;
        }
        if (ch >= '\u2000' && ch <= '\u200A')
        {
            return WS;
        }
        if ((ch >= '0' && ch <= '9') || (ch >= '\u06F0' && ch <= '\u06F9') || (ch >= '\u2070' && ch <= '\u2079')
            || (ch >= '\u2080' && ch <= '\u2089') || (ch >= '\uFF10' && ch <= '\uFF19'))
        {
            return EN;
        }
        if ((ch >= '\u0660' && ch <= '\u0669') || (ch >= '\u0600' && ch <= '\u0605'))
        {
            return AN;
        }
        if (ch >= '\u2030' && ch <= '\u2034')
        {
            return ET;
        }
        UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory(ch);
        if (category == UnicodeCategory.CurrencySymbol)
        {
            return ET;
        }
        if (category == UnicodeCategory.NonSpacingMark || category == UnicodeCategory.EnclosingMark)
        {
            return NSM;
        }
        if (category == UnicodeCategory.Control || category == UnicodeCategory.Format)
        {
            return BN;
        }
        if ((ch >= '\u0590' && ch <= '\u05FF') || (ch >= '\u07C0' && ch <= '\u085F') || (ch >= '\uFB1D' && ch <= '\uFB4F'))
        {
            return R;
        }
        if ((ch >= '\u0600' && ch <= '\u07BF') || (ch >= '\u0860' && ch <= '\u08FF') || (ch >= '\uFB50' && ch <= '\uFDFF')
            || (ch >= '\uFE70' && ch <= '\uFEFE'))
        {
            return (ch == '\uFD3E' || ch == '\uFD3F') ? ON : AL;
        }
        switch (category)
        {
            case UnicodeCategory.UppercaseLetter:
            case UnicodeCategory.LowercaseLetter:
            case UnicodeCategory.TitlecaseLetter:
            case UnicodeCategory.ModifierLetter:
            case UnicodeCategory.OtherLetter:
            case UnicodeCategory.SpacingCombiningMark:
            case UnicodeCategory.DecimalDigitNumber:
            case UnicodeCategory.LetterNumber:
            case UnicodeCategory.PrivateUse:
            case UnicodeCategory.Surrogate:
            case UnicodeCategory.OtherNotAssigned:
                return L;
        }
        return ON;
    }
}
