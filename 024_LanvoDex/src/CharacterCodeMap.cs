/*
 * Maps between single-byte codes 0 to 255 and chars, and optionally glyph names, built from a flat
 * list of code/char pairs. BuildTables fills a direct 256-entry table in each direction for chars
 * below U+0100, plus a sorted pair of arrays for higher chars that MapCharToCode searches by
 * halving. Glyph names come either from the names array given at construction or, when none was
 * given, from GetLines, which derives them per code through PairLookup.
 */
using System;
using System.Runtime.CompilerServices;

internal class CharacterCodeMap : ITextSource
{
    public const char UndefinedChar = '\uffff';

    private string name;

    private char[] charToCode;
    
    private char[] highChars;
    
    private char[] highCodes;
    
    private char[] codeToChar;
    
    private string[] glyphNames;
    
    private char defaultCode;

    public static string MissingName;

	public CharacterCodeMap(string name, int[] codes) : this(name, codes, null)
	{
	}

	public CharacterCodeMap(string name, int[] codes, string[] names)
	{
		this.name = name;
		this.BuildTables(codes);
        if (names != null)
        {
            // Only the first 256 entries of names are read, so it must hold at least 256; null
            // entries become the current MissingName.
            this.glyphNames = new string[256];
            for (int i = 0; i < 256; i++)
            {
                string text = names[i];
                if (text != null)
                {
                    this.glyphNames[i] = text;
                    continue;
                }
                this.glyphNames[i] = CharacterCodeMap.MissingName;
            }
        }
	}

    protected void BuildTables(int[] codes)
	{
        int highCount = 0;
        this.charToCode = new char[256];
        this.codeToChar = new char[256];
        for (int i = 0; i < this.codeToChar.Length; i++)
		{
			this.codeToChar[i] = CharacterCodeMap.UndefinedChar;
        }
        // codes holds pairs (code, char), and each code must be 0 to 255. In both tables the first
        // pair for a key wins and later duplicates are ignored.
        for (int i = 0; i < codes.Length; i += 2)
        {
            char c = (char)codes[i + 1];
            if (c >= '\u0100')
            {
                highCount++;
            }
            else if (this.charToCode[c] == '\0')
            {
                // A code of 0 is stored as '\0', the same as no entry, so MapCharToCode treats it
                // as unmapped.
                this.charToCode[c] = (char)codes[i];
            }
            if (this.codeToChar[codes[i]] == CharacterCodeMap.UndefinedChar)
            {
                this.codeToChar[codes[i]] = c;
            }
        }
        this.highChars = new char[highCount];
        this.highCodes = new char[highCount];
        int count = 0;
        for (int i = 0; i < codes.Length; i += 2)
        {
            char c = (char)codes[i + 1];
            if (c < '\u0100')
            {
                continue;
            }
            count++;
            int j = count - 1;
            while (j > 0 && this.highChars[j - 1] >= c)
            {
                this.highChars[j] = this.highChars[j - 1];
                this.highCodes[j] = this.highCodes[j - 1];
                j--;
            }
            this.highChars[j] = c;
            this.highCodes[j] = (char)codes[i];
        }
    }

	public string GetName()
	{
		return this.name;
	}

    public char MapCharToCode(char ch)
	{
        if (ch < '\u0100')
        {
            char code = this.charToCode[ch];
            if (code > '\0')
            {
                return code;
            }
        }
        // Chars below U+0100 with no direct entry also reach this search. It cannot match them,
        // because highChars holds only chars from U+0100 up, so they get defaultCode.
        int low = 0;
        int high = this.highChars.Length - 1;
        while (high >= low)
        {
            int mid = (low + high) / 2;
            char c = this.highChars[mid];
            if (ch == c)
            {
                return this.highCodes[mid];
            }
            if (ch >= c)
            {
                low = mid + 1;
            }
            else
            {
                high = mid - 1;
            }
        }
        return this.defaultCode;
    }

    public char MapCodeToChar(int code)
	{
        // Unmapped codes return UndefinedChar; codes outside 0 to 255 throw.
        return this.codeToChar[code];
	}

    public char[] GetChars()
	{
		// Returns a copy so that callers cannot change the map.
		char[] array = new char[this.codeToChar.Length];
        Array.Copy(this.codeToChar, 0, array, 0, this.codeToChar.Length);
        return array;
    }

    public short FindCodeByName(string glyphName)
	{
        // Linear search that returns the first matching code as a short, or -1. Without stored
        // names, GetLines rebuilds all 256 names on every call.
        string[] array = this.glyphNames;
        if (array == null)
        {
            array = this.GetLines();
        }
        short count = (short)array.Length;
        for (short i = 0; i < count; i++)
        {
            if (array[i].Equals(glyphName))
            {
                return i;
            }
        }
        return -1;
    }

    public string[] GetLines()
	{
        if (this.glyphNames != null)
        {
            string[] array2 = new string[this.glyphNames.Length];
            Array.Copy(this.glyphNames, 0, array2, 0, this.glyphNames.Length);
            return array2;
        }
		string[] array = new string[256];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = CharacterCodeMap.MissingName;
        }
        // A code gets a looked-up name only when its char is defined and PairLookup returns a
        // non-empty string; every other entry keeps MissingName.
        for (int i = 0; i < 256; i++)
        {
            char c = this.MapCodeToChar(i);
            if (c == CharacterCodeMap.UndefinedChar)
            {
                continue;
            }
            string text = PairLookup.FindValueForKey(c.ToString());
            if (text.Length > 0)
            {
                array[i] = text;
            }
        }
        return array;
    }

    public override string __n4e07408562bedb8b60ce05c1()
    {
        return this.GetName();
    }

    static CharacterCodeMap()
	{
        // MissingName is a public mutable field: maps built with names copy its value at
        // construction, while GetLines reads it on each call.
        CharacterCodeMap.MissingName = "";
	}
}
