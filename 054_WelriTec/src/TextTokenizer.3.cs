using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Spire.Utils.Text;

/// <summary>
/// Splits text into word, white space and punctuation tokens.
/// </summary>
internal class TextTokenizer
{
	/// <summary>
	/// Horizontal space. SPACE in ISO/IEC 6429 (1992).
	/// </summary>
	public const char SpaceChar = '\x0020';

	/// <summary>
	/// Horizontal tab.
	/// </summary>
	public const char TabChar = '\x0009';

    /// <summary>
    /// Represents the regular expression matching options.
    /// </summary>
    private const RegexOptions DefaultRegexOptions = RegexOptions.IgnoreCase
                                                     | RegexOptions.Compiled;

    /// <summary>
    /// Represents a regular expression that matches empty (whitespace-only) strings.
    /// </summary>
    private const string s_emptyString = @"^[ \t]+$";

	/// <summary>
	/// Horizontal white space characters.
	/// </summary>
	public readonly static char[] WhitespaceChars = new char[] { SpaceChar, TabChar };

    /// <summary>
    /// The regular expression for empty strings.
    /// </summary>
    private static Regex s_emptyStringRegEx = new Regex(s_emptyString, DefaultRegexOptions);

	/// <summary>
	/// Input text.
	/// </summary>
	private string m_text;

    /// <summary>
    /// Token reading index.
    /// </summary>
    private int m_index;

	/// <summary>
	/// Initializes a new instance of TextTokenizer class.
	/// </summary>
	/// <param name="text">Input text.</param>
	public TextTokenizer( string text )
	{
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}

		this.m_text = text;
	}
	#region Public Methods

    /// <summary>
    /// Total number of characters in text data.
    /// </summary>
    private int Length
    {
        get
        {
            return m_text.Length;
        }
    }

    /// <summary>
    /// Gets the current position within a text data.
    /// </summary>
    /// <returns>Current position.</returns>
    public int GetPosition()
    {
        return m_index;
    }

    /// <summary>
    /// Sets the current position within a text data.
    /// </summary>
    /// <param name="value">New position.</param>
    public void SetPosition(int value)
    {
        m_index = value;
    }

	/// <summary>
	/// Gets the next token within a text. If there is no more token, 
	/// returns null.
	/// </summary>
	/// <returns>Next token or null.</returns>
	public string NextToken()
	{
		int offset = m_index;
		bool isOpening = false;

		while (offset < Length)
		{
			char c = m_text[offset];

			// Spaces and tabs end a token or form a token of their own.
			if (c == TabChar || c == SpaceChar)
			{
				if (offset == m_index)
					offset++;
				return TakeToken(offset);
			}

			// Line breaks end a token and belong to it.
			if (c == '\n' || c == '\r')
			{
				if (c == '\r' && offset + 1 < Length && m_text[offset + 1] == '\n')
					offset++;
				return TakeToken(offset + 1);
			}

			Separator separator = ClassifySeparator(c);
			switch (separator)
			{
				case Separator.Separator:
					return TakeToken(offset + 1);

				case Separator.InitialQuotePunctuation:
					if (offset <= m_index)
						isOpening = true;
					else if (!isOpening)
						return TakeToken(offset);
					break;

				case Separator.G7FFLetter:
					if (offset > m_index && !isOpening)
						return TakeToken(offset);
					if (offset + 1 < Length && ClassifySeparator(m_text[offset + 1]) == Separator.Separator)
						offset++;
					return TakeToken(offset + 1);

				default:
					isOpening = false;
					break;
			}

			offset++;
		}

		if (offset <= m_index)
			return null;

		return TakeToken(offset);
	}

    /// <summary>
    /// Gets the next token but doesn't change object state.
    /// </summary>
    /// <returns>Next token or null if there is no more tokens.</returns>
    public string PeekToken()
    {
        Int32 x = m_index;
        String result = NextToken();
        m_index = x;
        return result;
    }

	#endregion
	#region Helper Methods

	/// <summary>
	/// Returns the text from the current position up to the specified end
	/// and moves the current position there.
	/// </summary>
	/// <param name="end">End of the token (exclusive).</param>
	/// <returns>The token.</returns>
	private string TakeToken(int end)
	{
		string token = m_text.Substring(m_index, end - m_index);
		m_index = end;
		return token;
	}

	/// <summary>
	/// Detects the separator kind of a char.
	/// </summary>
	/// <param name="c">Char to check.</param>
	/// <returns>Separator kind of the char.</returns>
	internal static Separator ClassifySeparator(char c)
	{
		// Letters and digits: only characters from U+0800 on (e.g. Chinese, Japanese) are separate tokens.
		if (char.IsLetterOrDigit(c))
			return (c < '\x0800' ? Separator.None : Separator.G7FFLetter);

		UnicodeCategory category = char.GetUnicodeCategory(c);

		// Opening brackets and quotes.
		if (category == UnicodeCategory.InitialQuotePunctuation ||
			category == UnicodeCategory.OpenPunctuation)
			return Separator.InitialQuotePunctuation;

		return Separator.Separator;
	}

    /// <summary>
    /// Checks whether a char is a separator.
    /// </summary>
    /// <param name="c">Char to check.</param>
    /// <returns>True if a char is a separator; false otherwise.</returns>
    internal static Boolean IsSeparatorChar(char c)
    {
        return ClassifySeparator(c) != Separator.None;
    }

	#endregion
}
