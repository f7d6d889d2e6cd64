using System;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Reads lines, tokens and characters from a string.
/// </summary>
internal class TextScanner
{
	#region field
	public const char SpaceChar = ' ';
	public const char TabChar = '\t';
	public const char DashChar = '-';

	private const RegexOptions WhitespaceOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
	private const string WhitespacePattern = "^[ \\t-]+$";

	public static readonly char[] WhitespaceChars;
	private static Regex whitespaceRegex;

	#region properties
	private string line;
	private int linePos;
	#endregion
	#endregion

	static TextScanner()
	{
		WhitespaceChars = new char[] { SpaceChar, TabChar, DashChar };
		whitespaceRegex = new Regex( WhitespacePattern, WhitespaceOptions );
	}

	#region method
	public bool IsAtEnd
	{
		get { return linePos == line.Length; }
	}

	public int Length
	{
		get { return line.Length; }
	}

	public int Position
	{
		get { return linePos; }
		set { linePos = value; }
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TextScanner"/> class.
	/// </summary>
	public TextScanner( string value )
	{
		if ( value == null )
			throw new ArgumentNullException( "value" );
		this.line = value;
	}

	/// <summary>
	/// Counts the specified char in this string
	/// </summary>
	public static int CountChar ( string value, char c )
	{
		int count = 0, i=0;

		if ( value == null ) {
			throw new ArgumentNullException( "value" );
		}

		while ( (i = value.IndexOf ( c, i )) != -1) {
			++count;
			++i;
		}

		return count;
	}

	/// <summary>
	/// Counts the specified chars in this string
	/// </summary>
	public static int CountAnyOf( string value, char[] c )
	{
		if ( value == null ) {
			throw new ArgumentNullException( "value" );
		}
		if ( c == null ) {
			throw new ArgumentNullException( "c" );
		}

		int count = 0, i = 0, end = value.Length;
		while ( i < end )
		{
			if ( IsAnyChar( c, value[ i ] ) )
				++count;
			++i;
		}
		return count;
	}

	/// <summary>
	/// Reads a line from the string.
	/// <p>A new line may be indicated by \r, \r\n or \n</p>
	/// </summary>
	public string ReadLine ()
	{
		int pos = linePos;
		while ( pos < Length ) {
			char c = line[ pos ];
			if ( c == '\n' || c == '\r' ) {
				String ret = line.Substring( linePos, pos - linePos );
				linePos = pos + 1;
				if ( c == '\r' && linePos < Length && line[ linePos ] == '\n' )
					linePos++;
				return ret;
			}
			pos++;
		}

		if ( pos > linePos ) {
			String rest = line.Substring( linePos, pos - linePos );
			linePos = pos;
			return rest;
		}

		if ( pos > 0 && pos == linePos && pos == Length
			&& ( line[ pos - 1 ] == '\n' || line[ pos - 1 ] == '\r' ) )
			return string.Empty;

		return null;
	}

	/// <summary>
	/// Peeks the next line without changing the position.
	/// </summary>
	public string PeekLine ()
	{
		int pos = linePos;
		String returnString = ReadLine ();
		linePos = pos;
		return returnString;
	}

	/// <summary>
	/// Reads the next token. Tokens are separated by spaces, tabs and new lines;
	/// a space or tab at the current position is returned as a token of its own.
	/// </summary>
	public string ReadToken ()
	{
		int pos = linePos;
		while ( pos < Length ) {
			char c = line[ pos ];
			switch ( c ) {
				case SpaceChar:
				case TabChar:
				{
					if ( pos == linePos )
						pos++;
					String token = line.Substring( linePos, pos - linePos );
					linePos = pos;
					return token;
				}
				case '\n':
				case '\r':
				{
					String token = line.Substring( linePos, pos - linePos );
					linePos = pos + 1;
					if ( c == '\r' && linePos < Length && line[ linePos ] == '\n' )
						linePos++;
					return token;
				}
			}
			pos++;
		}

		if ( pos <= linePos )
			return null;

		String retString = line.Substring( linePos, pos - linePos );
		linePos = pos;
		return retString;
	}

	/// <summary>
	/// Peeks the next token without changing the position.
	/// </summary>
	public string PeekToken ()
	{
		int pos = linePos;
		String returnString = ReadToken ();
		linePos = pos;
		return returnString;
	}

	/// <summary>
	/// Reads the next char.
	/// </summary>
	public char ReadChar ()
	{
		char c = '\0';
		if ( !IsAtEnd )
		{
			c = line[ linePos ];
			linePos++;
		}
		return c;
	}

	/// <summary>
	/// Reads the next <c>count</c> chars.
	/// </summary>
	public String ReadChars ( int count )
	{
		StringBuilder sb = new StringBuilder () ;
		int i = 0;
		while ( !IsAtEnd && i < count )
		{
			char nextChar = ReadChar ();
			sb.Append( nextChar );
			i++;
		}
		return sb.ToString();
	}

	/// <summary>
	/// Reads until the given char is encountered or the end is reached.
	/// </summary>
	/// <param name="c">the char to stop at</param>
	/// <param name="includeChar">indicates if the found char is consumed and appended to the result</param>
	public String ReadUntil ( char c, Boolean includeChar )
	{
		StringBuilder sb = new StringBuilder ();
		while ( !IsAtEnd ) {
			char next = PeekChar ();
			if ( next == c ) {
				if ( includeChar ) {
					ReadChar ();
					sb.Append( next );
				}
				break;
			}
			sb.Append( next );
			ReadChar ();
		}
		return sb.ToString();
	}

	/// <summary>
	/// Peeks the next char.
	/// </summary>
	public char PeekChar ()
	{
		char c = '\0';
		if ( !IsAtEnd )
			c = line [ linePos ];
		return c;
	}

	/// <summary>
	/// Releases the underlying string.
	/// </summary>
	public void Close ()
	{
		line = null;
	}

	/// <summary>
	/// Reads the rest of the string.
	/// </summary>
	public string ReadToEnd ()
	{
		string result;
		if ( linePos == 0 )
			result = line;
		else
			result = line.Substring( linePos, Length - linePos );
		linePos = Length;
		return result;
	}

	/// <summary>
	/// Returns if the specified string consists only of spaces, tabs and dashes.
	/// </summary>
	/// <param name="input">string to validate</param>
	/// <returns>true if pattern matches otherwise false</returns>
	internal static bool IsWhitespace( string input )
	{
		if (input != null)
		{
			try
			{
				return whitespaceRegex.Match(input).Success;
			}
			catch
			{
				return false;
			}
		}
		return false;
	}

	#region WhiteSpace Methods

	/// <summary>
	/// Returns if the specified char is a Space
	/// </summary>
	internal static bool IsSpace( char c )
	{
		return c == SpaceChar;
	}

	/// <summary>
	/// Returns if the specified char is a Tab
	/// </summary>
	internal static bool IsTab( char c )
	{
		return c == TabChar;
	}

	/// <summary>
	/// Returns the number of spaces and tabs at the start or at the end of a string.
	/// </summary>
	/// <param name="line">string to be tested</param>
	/// <param name="fromStart">count from the start if true, otherwise from the end</param>
	/// <returns>count of leading or trailing spaces and tabs</returns>
	internal static int IndexOfNonBlank( string line, bool fromStart )
	{
		if (line == null)
			throw new ArgumentNullException("line");

		int count = 0;
		if (line.Length > 0)
		{
			int pos = fromStart ? 0 : line.Length - 1;
			while (pos >= 0 && pos < line.Length)
			{
				char c = line[pos];
				if (!IsSpace(c) && !IsTab(c))
					break;
				count++;
				pos = fromStart ? pos + 1 : pos - 1;
			}
		}
		return count;
	}
	#endregion
	#endregion

	#region private
	private static bool IsAnyChar( char[] c, char cc )
	{
		if ( c == null )
			throw new ArgumentNullException( "c" );

		int i = 0;
		while ( i < c.Length )
		{
			if ( c[ i ] == cc )
				return true;
			i++;
		}
		return false;
	}
	#endregion
}
