/*
 * Splits a server response into tokens, with the current token being the span from _index to
 * _endIndex in _data. MoveNext skips separators, then takes either a quoted string up to its
 * unescaped closing quote or a bare word up to the next delimiter. ScanNextToken instead takes one
 * whole balanced parenthesised group. The Current getters trim the surrounding quotes or
 * parentheses from that span. ReadStrings pulls several tokens in one call.
 */
using System;
using System.Collections.Generic;
using System.Collections;

partial class ResponseTokenEnumerator : System.Collections.Generic.IEnumerator<string>
{
    #region constructors
    public ResponseTokenEnumerator(string data)
    {
        _index = 0;
        _endIndex = 0;
        _data = data;
    }
    #endregion

    #region IEnumerator
    string System.Collections.Generic.IEnumerator<string>.Current
    {
        get
        {
            string data = _data.Substring(_index, _endIndex - _index);
            // A quoted token loses its outer quotes and has \" unescaped, so "a\"b" becomes a"b; a
            // lone quote char is returned as it is.
            if (data.Length > 1 && data[0] == '"' && data[data.Length - 1] == '"')
            {
                return data.Substring(1, data.Length - 2).Replace("\\\"", "\"");
            }
            // This strips the outer parentheses from a group taken by ScanNextToken.
            if (data.Length > 1 && data[0] == '(' && data[data.Length - 1] == ')')
            {
                return data.Substring(1, data.Length - 2);
            }
            return data;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNil()
    {
        return (_data.Substring(_index, _endIndex - _index).Equals("NIL"));
    }
    object System.Collections.IEnumerator.Current
    {
        get
        {
            string data = _data.Substring(_index, _endIndex - _index);
            // Unlike the generic getter, this needs more than two chars and does not unescape, so
            // "" comes back as two quote chars here but empty there.
            if (data.Length > 2 && data[0] == '"' && data[data.Length - 1] == '"')
            {
                return data.Substring(1, data.Length - 2);
            }
            return data;
        }
    }
    public char CurrentChar()
    {
        // Returns the char just after the current token and throws IndexOutOfRangeException once
        // the token reaches the end of the data.
        return _data[_endIndex];
    }
    public char PeekChar(int index)
    {
        return _data[_endIndex + index];
    }
    /// <summary>
    /// Fills words from slot 0 with at most count tokens and returns how many were stored; words
    /// must have room for them.
    /// </summary>
    public int ReadStrings(int count, string[] words)
    {
        int index = 0;
        while (count > 0 && MoveNext())
        {
            words[index++] = ((System.Collections.Generic.IEnumerator<string>)this).Current;
            count--;
        }
        return index;
    }
    public bool MoveNext()
    {
        // The scan restarts at the end of the previous token; the increment of _endIndex only
        // lasts when no token is left, since it is reassigned below.
        _index = _endIndex++;
        while (_index < _data.Length && IsSeparator(_data[_index]))
        {
            _index++;
        }
        if (_index >= _data.Length)
        {
            return false;
        }
        _endIndex = _index;
        if (_data[_index] == '"')
        {
            do
            {
                // Skips quotes preceded by a backslash, so in "a\"b" the search passes the inner
                // quote and stops at the last one.
                _endIndex = _data.IndexOf('"', _endIndex + 1);
            } while (_endIndex > 0 && _data[_endIndex - 1] == '\\');
            if (_endIndex >= 0)
            {
                _endIndex++;
            }
            else
            {
                // An unclosed quote makes the token run to the end of the data.
                _endIndex = _data.Length;
            }
            return true;
        }
        // A bare word ends at the next space, bracket, parenthesis or line break, so the input OK]
        // yields OK.
        _endIndex = _data.IndexOfAny(new char[] { '\r', '\n', ')', '(', '[', ']', ' ' }, _endIndex + 1);
        if (_endIndex < 0)
        {
            _endIndex = _data.Length;
        }
        return true;
    }
    public bool ScanNextToken()
    {
        // Stops at the first open parenthesis; any other non-separator char means no group
        // follows, and false is returned with the position unchanged.
        int startOfFirstLevel = _endIndex;
        while (startOfFirstLevel < _data.Length && IsSeparator(_data[startOfFirstLevel]) && _data[startOfFirstLevel] != '(')
        {
            startOfFirstLevel++;
        }
        if (startOfFirstLevel >= _data.Length || _data[startOfFirstLevel] != '(')
        {
            return false;
        }
        int level = 1;
        int startIndex = startOfFirstLevel + 1;
        bool outsideQuotes = true;
        char[] delimiters = { '(', ')', '"' };
        while (level > 0)
        {
            if (startIndex >= _data.Length)
            {
                // Unbalanced input returns false and leaves _index and _endIndex as they were.
                return false;
            }
            // Inside quotes only the closing quote matters, so parentheses in quoted text do not
            // change the level.
            int endIndex = outsideQuotes ? _data.IndexOfAny(delimiters, startIndex) : _data.IndexOf('"', startIndex);
            if (endIndex < 0)
            {
                return false;
            }
            switch (_data[endIndex])
            {
                case '"':
                    if (_data[endIndex - 1] != '\\')
                    {
                        outsideQuotes = !outsideQuotes;
                    }
                    break;
                case '(':
                    level++;
                    break;
                case ')':
                    level--;
                    break;
            }
            startIndex = endIndex + 1;
        }
        // For " (A (B) C) D" the level goes 1, 2, 1, 0, and the token becomes "(A (B) C)" with
        // _endIndex just past its closing parenthesis.
        _index = startOfFirstLevel;
        _endIndex = startIndex;
        return true;
    }

    public void Reset()
    {
        _index = 0;
        _endIndex = 0;
    }

    public void Dispose()
    {
        // nothing to dispose
    }
    #endregion

    /// <summary>
    /// Parentheses and brackets count as separators here, so MoveNext skips them instead of
    /// returning them as tokens.
    /// </summary>
    private bool IsSeparator(char current)
    {
        switch (current)
        {
            case ' ':
            case '[':
            case ']':
            case '\r':
            case '\n':
            case '(':
            case ')':
                return true;
            default:
                return false;
        }
    }

    private readonly string _data;
    private int _index;
    private int _endIndex;
}
