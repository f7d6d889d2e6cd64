using System;
using System.Collections.Generic;


/// <summary>
/// Splits response text into tokens.
/// </summary>
partial class ImapTokenReader : IEnumerator<System.String>
{
	private int m_lastPos = 0, m_currentPos = 0;

	/// <summary>
	/// Internal buffer.
	/// </summary>
	private readonly string m_buffer;

	/// <summary>
	/// Instantiates the object using the text string to tokenize.
	/// </summary>
	/// <param name="text"></param>
	public ImapTokenReader(string text)
	{
		m_buffer = text;
	}

	/// <summary>
	/// Get the character at the current position.
	/// </summary>
	public char PeekChar()
	{
		// Throws past the end of the buffer; there is no bounds check.
		return m_buffer[this.m_currentPos];
	}

	/// <summary>
	/// Gets the inner characters of the buffer <see cref="m_buffer"/> in a
	/// relative form.
	/// </summary>
	/// <param name="Index">The character to look for in the buffer,
	/// it can be any positive or negative value.</param>
	public char PeekAhead(int Index)
	{
		// A negative offset reads behind the current position; out-of-range offsets throw.
		return m_buffer[this.m_currentPos + Index];
	}

	///<summary>
	/// Reads up to count tokens into the array.
	/// </summary>
	///<param name="count"></param>
	///<param name="strings"></param>
	///<returns>The number of tokens read.</returns>
	public int ReadTokens(int count, System.String[] strings)
	{
		int i = 0;
		while (count > 0 && MoveNext())
		{
			strings[i] = ((System.Collections.Generic.IEnumerator<System.String>)this).Current;
			count--;
			i++;
		}
		return i;
	}

	/// <summary>
	/// Moves the enumerator onto the next token.
	/// </summary>
	public bool MoveNext()
	{
		// Starts scanning one character past the last token's start. This is harmless, since the
		// previous token ended at or after that point.
		this.m_lastPos = this.m_currentPos++;

		// Leading delimiters, brackets and line breaks are skipped, so "(a b)" yields "a" and "b".
		while (this.m_lastPos < m_buffer.Length && IsDelimiter(m_buffer[this.m_lastPos]))
			this.m_lastPos++;

		if (this.m_lastPos >= m_buffer.Length)
			return false;

		this.m_currentPos = this.m_lastPos + 1;

		// A quoted token extends to the closing quote, with no escape handling. An unclosed quote
		// runs to the end of the buffer.
		if (m_buffer[this.m_lastPos] == '\"')
		{
			while (this.m_currentPos < m_buffer.Length)
			{
				if (m_buffer[this.m_currentPos] == '\"')
				{
					this.m_currentPos++;
					break;
				}

				this.m_currentPos++;
			}

			return true;
		}

		while (this.m_currentPos < m_buffer.Length && !IsDelimiter(m_buffer[this.m_currentPos]))
			this.m_currentPos++;

		return true;
	}

	/// <summary>
	/// Resets the enumerator to null value.
	/// </summary>
	public void Reset()
	{
		// Goes back to the start of the buffer, so the next MoveNext reads the first token again.
		this.m_lastPos = 0;
		this.m_currentPos = 0;
	}

	object System.Collections.IEnumerator.Current
	{
		get
		{
			string c = m_buffer.Substring(m_lastPos, m_currentPos - m_lastPos);

			// Outer quotes are removed only when something is inside them: "\"ab\"" gives "ab",
			// but an empty quoted string stays as two quote characters.
			if (c.Length > 2 && c[0] == '\"' && c[c.Length - 1] == '\"') return c.Substring(1, c.Length - 2);

			return c;
		}
	}

	string System.Collections.Generic.IEnumerator<System.String>.Current
	{
		get
		{
			string c = m_buffer.Substring(m_lastPos, m_currentPos - m_lastPos);

			if (c.Length > 2 && c[0] == '\"' && c[c.Length - 1] == '\"') return c.Substring(1, c.Length - 2);

			return c;
		}
	}

	#region -Disposable-
	public void Dispose()
	{
	}
	#endregion

	#region -Helpers-
	/// <summary>
	/// Parentheses and brackets count as separators, so a bracketed or parenthesized group is split
	/// into its words.
	/// </summary>
	private bool IsDelimiter(char ch)
	{
		switch (ch)
		{
			case ' ':
			case '(':
			case ')':
			case '[':
			case ']':
			case '\r':
			case '\n':
				return true;
		}
		return false;
	}
	#endregion
}
