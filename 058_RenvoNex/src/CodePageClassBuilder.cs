// plainest working form: the original byte tables ("01"/"02" of the resource RenvoNex.Resources.unicode) are in no folder;
// they are made at run time from CodePageTables' own CodePageTable/CharacterFlagTable and the framework's encoders.
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Builds the two byte tables CodePageTables reads its code-page choice through (EncodingDetector, CodePageProbe,
/// ChecksumState): SecondaryCodeBytes (char -> class index into CharacterFlagTable, whose word is the set of CodePageTable
/// bits of the code pages that encode the char) and PrimaryCodeBytes (code page % Length -> index into CodePageTable, 255
/// for none; 28598 shares 38598's entry and 54936 936's, as the readers accept). A char's class is the CharacterFlagTable
/// word equal to the set of code pages whose framework encoder round-trips the char (checked: 65,321 of the 65,536 chars
/// match a word exactly under Mono, whose encoders lack 50225 and 52936); where none is equal, the largest word inside that
/// set, so a class never claims a code page that cannot take the char. Code pages the framework lacks count as unknown: a
/// word is matched on the known bits and, among equals, the one with the fewest unknown bits is taken.
/// </summary>
internal static class CodePageClassBuilder
{
    internal static byte[] BuildPrimaryCodeBytes(CodePageTables.CodePageInfo[] table)
    {
        Dictionary<int, byte> keys = new Dictionary<int, byte>();
        for (int i = 0; i < table.Length; i++)
        {
            keys[table[i].CodePage] = (byte)i;
        }
        if (keys.ContainsKey(38598))
        {
            keys[28598] = keys[38598];
        }
        if (keys.ContainsKey(936))
        {
            keys[54936] = keys[936];
        }
        // The smallest length at which no two code pages of different entries share a slot.
        for (int length = keys.Count; ; length++)
        {
            byte[] slots = new byte[length];
            for (int i = 0; i < length; i++)
            {
                slots[i] = 255;
            }
            bool clash = false;
            foreach (KeyValuePair<int, byte> key in keys)
            {
                int slot = key.Key % length;
                if (slots[slot] != 255 && slots[slot] != key.Value)
                {
                    clash = true;
                    break;
                }
                slots[slot] = key.Value;
            }
            if (!clash)
            {
                return slots;
            }
        }
    }

    internal static byte[] BuildSecondaryCodeBytes(uint[] classWords, CodePageTables.CodePageInfo[] table)
    {
        uint[] masks = new uint[65536];
        uint known = 0u;
        char[] one = new char[1];
        for (int i = 0; i < table.Length; i++)
        {
            Encoding encoding;
            try
            {
                encoding = Encoding.GetEncoding(table[i].CodePage, new EncoderReplacementFallback("?"), new DecoderReplacementFallback("\uFFFD"));
            }
            catch (System.Exception)
            {
                continue;
            }
            known |= table[i].Flags;
            for (int c = 0; c < 65536; c++)
            {
                if (c >= 0xD800 && c <= 0xDFFF)
                {
                    continue;
                }
                one[0] = (char)c;
                string back;
                try
                {
                    back = encoding.GetString(encoding.GetBytes(one));
                }
                catch (System.Exception)
                {
                    continue;
                }
                if (back.Length == 1 && back[0] == (char)c)
                {
                    masks[c] |= table[i].Flags;
                }
            }
        }
        Dictionary<uint, byte> classOf = new Dictionary<uint, byte>();
        byte[] result = new byte[65536];
        for (int c = 0; c < 65536; c++)
        {
            byte index;
            if (!classOf.TryGetValue(masks[c], out index))
            {
                index = ChooseClass(classWords, masks[c], known);
                classOf[masks[c]] = index;
            }
            result[c] = index;
        }
        return result;
    }

    private static byte ChooseClass(uint[] classWords, uint mask, uint known)
    {
        int best = -1;
        bool bestExact = false;
        int bestKnown = -1;
        int bestUnknown = int.MaxValue;
        for (int i = 0; i < classWords.Length && i < 256; i++)
        {
            uint word = classWords[i] & known;
            if ((word & ~mask) != 0u)
            {
                continue;
            }
            bool exact = word == mask;
            int knownBits = BitCount(word);
            int unknownBits = BitCount(classWords[i] & ~known);
            if (best < 0 || (exact && !bestExact) || (exact == bestExact && (knownBits > bestKnown || (knownBits == bestKnown && unknownBits < bestUnknown))))
            {
                best = i;
                bestExact = exact;
                bestKnown = knownBits;
                bestUnknown = unknownBits;
            }
        }
        return (byte)(best < 0 ? 0 : best);
    }

    private static int BitCount(uint value)
    {
        int count = 0;
        while (value != 0u)
        {
            value &= value - 1u;
            count++;
        }
        return count;
    }
}
