/*
 * Splits CSS text into tokens by trying a list of regex patterns at the current offset and keeping
 * the longest match that starts exactly there. The outer enumerator holds the patterns, the text
 * as a char array and the SkipComments flag. A lazily built inner scanner produces the tokens and
 * reads those members on every step, so pattern changes affect the next token. Helpers built on
 * MoveNext skip whitespace and comment tokens or advance to a wanted token type.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Fonts;
using LanvoDex.Security;
using LanvoDex.Graphics.Documents.Import;
using LanvoDex.Graphics.Colorspace;
using LanvoDex.Graphics.Texts;
using LanvoDex.Actions;
using LanvoDex.Objects;
using LanvoDex.Graphics.Gsub;
using LanvoDex.Annotations;
using System.Drawing.Imaging;
using LanvoDex.Graphics.Layer;
using LanvoDex.CrossReference;
using LanvoDex.Xfa;
using LanvoDex.Endorsment;
using LanvoDex.Barcode;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Security.Utilities;
using LanvoDex.Table;
using LanvoDex.Grid;
using System.Collections;
using LanvoDex.General.Paper.Css.Parser.Helper;

internal class CssTokenEnumerator : IEnumerator<CssTokenReader>
{
	IEnumerator<CssTokenReader> scanner;
	ITextSource2 source;
	IList<TokenExpectation> patterns = new List<TokenExpectation>();
	bool skipComments;
	/// <summary>
	/// Copy of the source text taken once in the constructor; the scanner cuts token values out of
	/// it.
	/// </summary>
	private char[] chars;

	public CssTokenEnumerator(string text)
		: this(new SourceBase(text))
	{
	}

	public CssTokenEnumerator(ITextSource2 source)
	{
		chars = source.GetText().ToCharArray();
		this.source = source;
	}

	public ITextSource2 Source
	{
		get { return source; }
	}

	public void AddPattern(TokenExpectation pattern)
	{
		patterns.Add(pattern);
	}

	public void RemovePattern(TokenExpectation pattern)
	{
		patterns.Remove(pattern);
	}

	public bool ContainsType(LanvoDex.General.Paper.Css.Parser.TokenType type)
	{
		foreach (TokenExpectation pattern in patterns)
		{
			if (pattern.GetTokenType() == type)
				return true;
		}
		return false;
	}

	public void SetPatterns(IList<TokenExpectation> newPatterns)
	{
		// With no patterns yet, the list is replaced by a copy of newPatterns; otherwise they are
		// appended, so duplicates are kept and repeated calls grow the list.
		if (patterns.Count == 0)
		{
			patterns = new List<TokenExpectation>(newPatterns);
		}
		else
		{
			foreach (TokenExpectation pattern in newPatterns)
				patterns.Add(pattern);
		}
	}

    public void Clear()
    {
        patterns.Clear();
    }

    public bool SkipComments
    {
        get { return skipComments; }
        set { skipComments = value; }
    }

    private IEnumerator<CssTokenReader> Scanner
    {
        get
        {
            if (scanner == null)
            {
                scanner = new TokenScanner(this);
            }
            return scanner;
        }
    }

    public bool MoveNext()
    {
        return AdvanceToken(false);
    }

	public bool AdvanceToken(bool skipTrivia)
	{
		// At least one token is read; with skipTrivia, S, Comment and BadComment tokens are passed
		// over and the first other token becomes Current. Returns false once the text is used up.
		do
		{
			if (Scanner.MoveNext() == false)
				return false;
		} while (skipTrivia
				&& (Scanner.Current.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.S
					|| Scanner.Current.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Comment
					|| Scanner.Current.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.BadComment));

		return true;
	}

	public bool MoveTo(params LanvoDex.General.Paper.Css.Parser.TokenType[] types)
	{
		IList<LanvoDex.General.Paper.Css.Parser.TokenType> l = new List<LanvoDex.General.Paper.Css.Parser.TokenType>(types);
		// Tokens are consumed on the way, so on false the enumerator sits at the end of the text.
		while (MoveNext())
		{
			if (l.Contains(Scanner.Current.GetTokenType()))
				return true;
		}
		return false;
	}

	public void Reset()
	{
		scanner = null;
	}

	#region IEnumerator<CssTokenReader> Members

	CssTokenReader IEnumerator<CssTokenReader>.Current
	{
		get { return Scanner.Current; }
	}

	#endregion

	#region IEnumerator Members

	object System.Collections.IEnumerator.Current
	{
		get { return Scanner.Current; }
	}

	#endregion

	#region IDisposable Members

	public void Dispose()
	{
		if (scanner != null)
		{
			scanner.Dispose();
			scanner = null;
		}
	}

	#endregion

	private class TokenScanner : IEnumerator<CssTokenReader>
	{
		int position = 0;
		int line = 1;
		int column = 0;
		string text;
		char[] chars;
		CssTokenEnumerator owner;
		CssTokenReader current;

        static readonly System.Text.RegularExpressions.Regex lineBreak = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.b("", 18), System.Text.RegularExpressions.RegexOptions.Compiled);

		int limitStart = 0;

		public TokenScanner(CssTokenEnumerator owner)
		{
			this.owner = owner;
			text = owner.source.GetText();
			chars = owner.chars;
			// For texts over 200 chars, limitStart marks where the last 200 chars begin, and
			// before it non-comment patterns only see a 200-char window. For 1000 chars limitStart
			// is 800: at offset 100 the search covers 100 to 299, and at 850 it runs to the end.
			if (chars.Length > 200)
			{
				limitStart = chars.Length - 200;
			}
		}

		public bool MoveNext()
		{
			TokenExpectation found = null;
			System.Text.RegularExpressions.Match m = null;
			int length;
			String value;
			System.Text.RegularExpressions.Match m2, m3;

			if (position >= text.Length)
				return false;

			using (IEnumerator<TokenExpectation> en = owner.patterns.GetEnumerator())
			{
				while (en.MoveNext())
				{
					TokenExpectation pattern = en.Current;
					System.Text.RegularExpressions.Match m1 = null;
					if (pattern.GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.Comment && limitStart != 0 && limitStart > position)
					{
						m1 = pattern.GetRegex().Match(text, position, 200);
					}
					else
					{
						m1 = pattern.GetRegex().Match(text, position);
					}
					// Only a match beginning exactly at the current offset counts.
					if (!m1.Success || m1.Index != position)
						continue;

					if (m == null)
					{
						m = m1;
						found = pattern;
						// With SkipComments set, the first matching pattern wins outright and
						// later patterns are not tried.
						if (owner.skipComments)
							break;
					}
					else if (m1.Length > m.Length)
					{
						m = m1;
						found = pattern;
					}
				}
			}

			if (found != null)
			{
				length = m.Length;
				value = new string(chars, position, length);
				// The location records where the token starts, before position, line and column
				// are advanced.
				current = new CssTokenReader(value, found.GetTokenType(), new TokenLocation(owner.source, position, line, column));
			}
			else
			{
				// No pattern matched: an Invalid token is made, as long as the Ident regex match
				// or one char if that fails.
				m3 = TokenExpectation.ForType(LanvoDex.General.Paper.Css.Parser.TokenType.Ident).GetRegex().Match(text, position);
				length = m3.Success ? m3.Length : 1;
				value = new string(owner.chars, position, length);
				current = new CssTokenReader(value, LanvoDex.General.Paper.Css.Parser.TokenType.Invalid, new TokenLocation(owner.source, position, line, column));
			}

			// A token holding a line break adds one to line and sets column to the chars after the
			// break match; a break ending at index 3 of a 5-char token gives column 2.
			if ((m2 = lineBreak.Match(value)).Success)
			{
				line++;
				column = (value.Length - (m2.Index + m2.Length));
			}
			else
			{
				column += length;
			}

			position += length;
			return true;
		}

		public void Reset()
		{
			position = 0;
			line = 1;
			column = 0;
			current = null;
		}

		#region IEnumerator<CssTokenReader> Members

		CssTokenReader IEnumerator<CssTokenReader>.Current
		{
			get { return current; }
		}

		#endregion

		#region IEnumerator Members

		object System.Collections.IEnumerator.Current
		{
			get { return current; }
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			text = null;
			current = null;
		}

		#endregion
	}
}
