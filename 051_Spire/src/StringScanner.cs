using System.Collections;
using System.Text;

/// <summary>
/// Reads characters, names and numbers from a string one step at a time.
/// </summary>
class StringScanner
{
	/// <summary>
	/// Returned when no matching character is available.
	/// </summary>
	public const char EndMarker = '@';
	/// <summary>
	/// Equal to int.MinValue.
	/// </summary>
	public const int MinimumIndex = -2147483648;

	string tparm;
	/// <summary>
	/// The text being scanned.
	/// </summary>
	public string GetText
	{
		get { return tparm; }
	}

	int tint;
	/// <summary>
	/// The index of the last character read, or -1 before the first read.
	/// </summary>
	public int GetIndex
	{
		get { return tint; }
	}

	public bool IsAtEnd
	{
		// The index points at the last character read, so the end is reached once it equals Length
		// - 1; empty text starts at the end.
		get { return tparm.Length == tint + 1; }
	}

	public StringScanner(string sb)
	{ 
		tparm= sb;
		tint = -1;
	}

	public void SkipSpaces()
	{
		while (!IsAtEnd && Peek() == ' ')
		{
			ReadChar();
		}
	}

	/// <summary>
	/// Returns the character at the current index.
	/// </summary>
	public char Current()
	{
		// Throws before the first read, because the index is still -1.
		return tparm[ tint ];
	}

	/// <summary>
	/// Skips spaces and reads the next character if it equals the given one.
	/// </summary>
	/// <param name="match">The character to match</param>
	/// <returns>The character read, or EndMarker if it did not match.</returns>
	public char ExpectChar( char match )
	{
		return ( ExpectCharSkipping( match, true ) );
	}

	/// <summary>
	/// Reads the next character if it equals the given one.
	/// </summary>
	/// <param name="match">The character to match</param>
	/// <param name="skipSpaces">Whether spaces are skipped first.</param>
	/// <returns>The character read, or EndMarker if it did not match.</returns>
	public char ExpectCharSkipping( char match, bool skipSpaces )
	{
		if (skipSpaces)
			SkipSpaces();
		if (Peek() == match)
			return ReadChar();
		return EndMarker;
	}

	/// <summary>
	/// The matches are tried in order, and spaces are skipped before each try, so the first
	/// character found in the list wins.
	/// </summary>
	public char ExpectAnyOf( char[] matches )
	{
		char retVal = EndMarker;
		for (int i = 0; i < matches.Length; i++)
		{
			retVal = ExpectChar( matches[i] );
			if (retVal != EndMarker)
				break;
		}
		return retVal;
	}

	/// <summary>
	/// Reads the next character and skips the spaces after it.
	/// </summary>
	public char TakeChar()
	{
		char c = ReadChar();
		SkipSpaces();
		return c;
	}

	/// <summary>
	/// Reads the next character.
	/// </summary>
	public char ReadChar()
	{
		if ( IsAtEnd )
			return ( EndMarker );
		tint++;
		return ( tparm[tint] );
	}

	/// <summary>
	/// Returns the next character without reading it.
	/// </summary>
	public char Peek()
	{
		if ( !IsAtEnd )
			return ( tparm[tint + 1] );
		else
			return ( EndMarker );
	}

	/// <summary>
	/// Returns the character the given number of positions after the next one,
	/// or EndMarker if there is no such position.
	/// </summary>
	/// <param name="nFwd">The number of characters to look past the next one.</param>
	public char PeekAhead(int nFwd )
	{
		if ( tint + 1 + nFwd < tparm.Length )
		{
			return ( tparm[tint + 1 + nFwd] );
		}
		else
			return ( EndMarker );
	}

	/// <summary>
	/// Reads characters up to the given one or the end of the text,
	/// then skips spaces.
	/// </summary>
	public string ReadUntil( char matchList )
	{
		System.Text.StringBuilder sb = new StringBuilder();
		// The matching character is left unread, so the next Peek still sees it.
		while (Peek() != matchList && !IsAtEnd)
		{
			sb.Append(ReadChar());
		}
		SkipSpaces();
		return sb.ToString();
	}

	public string ReadUntilAny( char[] lst )
	{
		System.Collections.ArrayList inList;
		inList = new System.Collections.ArrayList( lst );
		System.Text.StringBuilder sb = new StringBuilder();
		while (!IsAtEnd && !inList.Contains(Peek()))
		{
			sb.Append( ReadChar() );
		}
		SkipSpaces();
		return ( sb.ToString() );
	}

	/// <summary>
	/// Reads a name or a number and skips the spaces after it.
	/// </summary>
	public string ReadName()
	{
		return ( ReadNameOrNumber( true ) );
	}

	/// <summary>
	/// Reads a name (a letter followed by letters, digits or underscores)
	/// or a number (digits and single dots).
	/// </summary>
	/// <param name="skipSpaces">Whether spaces after the token are skipped.</param>
	public string ReadNameOrNumber( bool skipSpaces )
	{
		System.Text.StringBuilder sb = new StringBuilder();
		char c = Peek();
		// A leading dot starts a number such as ".5".
		bool bDotted = ( c == '.' );

		if (char.IsLetter(c))
		{
			do
			{
				sb.Append( c );
				ReadChar();
				c = Peek();
			}
			while (char.IsLetterOrDigit(c) || c == '_');
		}
		else if (char.IsDigit(c) || bDotted)
		{
			while (true)
			{
				sb.Append( c );
				ReadChar();
				c = Peek();
				// A second dot in a row ends the number, so "1..2" yields "1.", while "1.2.3" is
				// taken whole because each digit resets the flag.
				if (c == '.')
				{
					if (bDotted)
						break;
					bDotted = true;
				}
				else
				{
					bDotted = false;
					if (!char.IsDigit(c))
						break;
				}
			}
		}

		// If the next character is neither a letter, a digit nor a dot, nothing is read and an
		// empty string is returned.
		if (skipSpaces)
			SkipSpaces();
		return sb.ToString();
	}
}
