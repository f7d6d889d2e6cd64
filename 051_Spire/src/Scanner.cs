/*
 * Reads a string one character at a time through a cursor that starts at -1, before the first
 * character. Peek looks one ahead and Advance moves onto it, and both return '@' (EndMarker)
 * instead of failing once the cursor sits on the last character. The other methods build on these
 * two to skip spaces, match expected characters, and collect names, numbers or text up to a
 * terminator.
 */
using System.Collections;
using System.Text;

internal class Scanner {
    public const char EndMarker = '@';
    public const int MinimumValue = -2147483648;
    private string text;
    private int position;
    public string Source => text;
    public int Position => position;
    /// <summary>
    /// True once the cursor is on the final character; for "ab" that is position 1.
    /// </summary>
    public bool IsAtEnd => text.Length == position + 1;
    public Scanner(string source) {
        text = source;
        position = -1;
    }
    public void SkipWhitespace() {
        while (!IsAtEnd && Peek() == ' ') {
            Advance();
        }
    }
    public char Current() {
        return text[position];
    }
    public char PeekChar(char expected) {
        return ReadChar(expected, true);
    }
    /// <summary>
    /// Consumes the next character only when it equals expected. On a mismatch, the cursor stays
    /// put apart from any spaces already skipped, and '@' is returned.
    /// </summary>
    public char ReadChar(char expected, bool skipWhitespace) {
        if (!skipWhitespace) {
            if (Peek() == expected) {
                return Advance();
            }
            return '@';
        }
        SkipWhitespace();
        if (Peek() == expected) {
            return Advance();
        }
        return '@';
    }
    /// <summary>
    /// Tries the characters in array order and returns the first that matches, or '@' if none do;
    /// only the first attempt actually skips spaces.
    /// </summary>
    public char PeekAny(char[] expected) {
        char c = '@';
        for (int i = 0; i < expected.Length; i++) {
            c = PeekChar(expected[i]);
            if (c != '@') {
                break;
            }
        }
        return c;
    }
    /// <summary>
    /// Returns the character moved onto, then skips any spaces after it.
    /// </summary>
    public char Next() {
        char result = Advance();
        SkipWhitespace();
        return result;
    }
    public char Advance() {
        if (IsAtEnd) {
            return '@';
        }
        position++;
        return text[position];
    }
    public char Peek() => IsAtEnd ? '@' : text[position + 1];
    public char PeekAhead(int offset) {
        if (position + 1 + offset < text.Length) {
            return text[position + 1 + offset];
        }
        return '@';
    }
    public string ReadUntil(char terminator) {
        StringBuilder stringBuilder = new StringBuilder();
        while (Peek() != terminator && !IsAtEnd) {
            stringBuilder.Append(Advance());
        }
        SkipWhitespace();
        return stringBuilder.ToString();
    }
    public string ReadUntilAny(char[] terminators) {
        ArrayList arrayList = new ArrayList((ICollection)terminators);
        StringBuilder stringBuilder = new StringBuilder();
        while (!arrayList.Contains(Peek()) && !IsAtEnd) {
            stringBuilder.Append(Advance());
        }
        SkipWhitespace();
        return stringBuilder.ToString();
    }
    public string ReadName() => ReadIdentifier(true);
    /// <summary>
    /// Reads either a letter-led run of letters, digits and underscores, or a run of digits and
    /// dots that stops at a second dot in a row, so "12..3" yields "12.". Any other first character
    /// yields an empty string without moving.
    /// </summary>
    public string ReadIdentifier(bool skipWhitespace) {
        StringBuilder stringBuilder = new StringBuilder();
        char c = Peek();
        bool flag2 = c == '.';
        if (char.IsLetter(c)) {
            do {
                stringBuilder.Append(c);
                Advance();
                c = Peek();
            } while (char.IsLetterOrDigit(Peek()) || Peek() == '_');
        } else if (char.IsDigit(c) || flag2) {
            while (true) {
                stringBuilder.Append(c);
                Advance();
                c = Peek();
                if (c == '.' && flag2) {
                    break;
                }
                flag2 = c == '.';
                if (!char.IsDigit(c) && !flag2) {
                    break;
                }
            }
        }
        if (!skipWhitespace) {
            return stringBuilder.ToString();
        }
        SkipWhitespace();
        return stringBuilder.ToString();
    }
}
