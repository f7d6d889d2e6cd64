/*
 * Splits a string into tokens for reading in sequence. MoveNext moves start and end across the
 * text, treats space, CR, LF, parentheses and square brackets as separators, and keeps a
 * double-quoted run, escaped quotes included, as one token. ScanToken instead takes a whole
 * balanced parenthesised group as the current token and ignores parentheses inside quotes. The
 * Current properties and IsNil read the slice between start and end, so they are meaningful only
 * after MoveNext or ScanToken succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class TokenEnumerator : System.Collections.Generic.IEnumerator<string>
{
    private readonly string text;
    private int start;

    private int end;

    public TokenEnumerator(string A_0)
    {
        this.start = 0;
        this.end = 0;
        this.text = A_0;
    }

    string System.Collections.Generic.IEnumerator<string>.Current
    {
        get
        {
            // One pair of enclosing quotes is stripped and \" becomes ": the quoted token a\"b
            // reads as a"b. A group taken by ScanToken loses only its outer parentheses.
            string token = this.text.Substring(this.start, this.end - this.start);
            if (token.Length > 1 && token[0] == '"' && token[token.Length - 1] == '"')
            {
                return token.Substring(1, token.Length - 2).Replace("\\\"", "\"");
            }

            if (token.Length > 1 && token[0] == '(' && token[token.Length - 1] == ')')
            {
                return token.Substring(1, token.Length - 2);
            }

            return token;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNil()
    {
        return this.text.Substring(this.start, this.end - this.start).Equals("NIL");
    }

    object System.Collections.IEnumerator.Current
    {
        get
        {
            string token = this.text.Substring(this.start, this.end - this.start);
            // Unlike the generic Current, this needs more than two characters, so an empty quoted
            // pair is returned with its quotes, and it neither unescapes quotes nor strips
            // parentheses.
            if (token.Length > 2 && token[0] == '"' && token[token.Length - 1] == '"')
            {
                return token.Substring(1, token.Length - 2);
            }

            return token;
        }
    }

    public char CurrentChar()
    {
        // Reads the character just past the current token, and throws when the token ends the
        // text.
        return this.text[this.end];
    }

    public char PeekChar(int A_0)
    {
        return this.text[this.end + A_0];
    }

    public int CopyTokens(int A_0, string[] A_1)
    {
        int num = 0;
        // Stops after A_0 tokens or at the end of the text and returns how many were stored; A_1
        // needs room for A_0 entries.
        while (A_0 > 0 && MoveNext())
        {
            A_1[num] = this.CurrentToken();
            A_0--;
            num++;
        }

        return num;
    }

    public bool MoveNext()
    {
        // Scanning resumes where the last token ended, and leading separators are skipped, so
        // MoveNext never returns a bracket or parenthesis as a token.
        this.start = this.end++;
        while (this.start < this.text.Length && this.IsDelimiter(this.text[this.start]))
        {
            this.start++;
        }

        if (this.start >= this.text.Length)
        {
            return false;
        }

        this.end = this.start;
        if (this.text[this.start] == '"')
        {
            this.end = this.text.IndexOf('"', this.end + 1);
            while (this.end > 0 && this.text[this.end - 1] == '\\')
            {
                this.end = this.text.IndexOf('"', this.end + 1);
            }

            // The search skips quotes preceded by a backslash; if no closing quote is found, the
            // token runs to the end of the text.
            if (this.end >= 0)
            {
                this.end++;
            }
            else
            {
                this.end = this.text.Length;
            }

            return true;
        }

        char[] array = new char[] { '\r', '\n', ')', '(', '[', ']', ' ' };
        // An unquoted token ends at the next separator: in "A1 OK" the first token is "A1", with
        // end left on the space.
        this.end = this.text.IndexOfAny(array, this.end + 1);
        if (this.end < 0)
        {
            this.end = this.text.Length;
        }

        return true;
    }

    public bool ScanToken()
    {
        int num = this.end;
        // Only separators other than '(' are skipped; if anything else comes next, the method
        // returns false and start and end are not changed.
        while (num < this.text.Length && this.IsDelimiter(this.text[num]) && this.text[num] != '(')
        {
            num++;
        }

        if (num >= this.text.Length || this.text[num] != '(')
        {
            return false;
        }

        // depth counts open parentheses, and inside quotes only the closing quote is searched for.
        // For (a (b) "c)") depth goes 1, 2, 1, the quoted ")" is skipped, and the last ")" brings
        // depth to 0 with end just past it.
        int depth = 1;
        int num2 = num + 1;
        bool outsideQuotes = true;
        char[] array = new char[] { '(', ')', '"' };
        while (depth > 0)
        {
            if (num2 >= this.text.Length)
            {
                // Unbalanced or unterminated input returns false and leaves start and end as they
                // were.
                return false;
            }

            int num3 = outsideQuotes ? this.text.IndexOfAny(array, num2) : this.text.IndexOf('"', num2);
            if (num3 < 0)
            {
                return false;
            }

            char c = this.text[num3];
            if (c == '"')
            {
                // A quote preceded by a backslash is escaped and does not switch the quoted state.
                if (this.text[num3 - 1] != '\\')
                {
                    outsideQuotes = !outsideQuotes;
                }
            }
            else if (c == '(')
            {
                depth++;
            }
            else if (c == ')')
            {
                depth--;
            }

            num2 = num3 + 1;
        }

        this.start = num;
        this.end = num2;
        return true;
    }

    public void Reset()
    {
        this.start = 0;
        this.end = 0;
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// The same seven characters that end an unquoted token in MoveNext.
    /// </summary>
    private bool IsDelimiter(char A_0)
    {
        switch (A_0)
        {
            case ' ':
            case '\r':
            case '\n':
            case '(':
            case ')':
            case '[':
            case ']':
                return true;
            default:
                return false;
        }
    }
}
