using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

internal partial class TokenReader : IEnumerator<ComponentValue>
{
	private ITextSource _source;
	private IEnumerator<ComponentValue> myEnum;
	private bool _skipComments;
	private char[] _chars;
	private IList<CssTokenPattern> _patterns = new List<CssTokenPattern>();

	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="TokenReader"/> class.
	/// </summary>
	/// <param name="source">The source to tokenize.</param>
	public TokenReader(string source)
		: this(new SourceBase(source))
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TokenReader"/> class.
	/// </summary>
	/// <param name="source">The source to tokenize.</param>
	public TokenReader(ITextSource source)
	{
		_chars = source.ReadAll().ToCharArray();
		_source = source;
	}

	/// <summary>
	/// Gets the <see cref="ITextSource"/> being used by this instance.
	/// </summary>
	/// <returns>The instance of <see cref="ITextSource"/>.</returns>
	public ITextSource GetSource()
	{
		return _source;
	}

	#endregion

	public void AddPattern(CssTokenPattern pattern)
	{
		_patterns.Add(pattern);
	}

	public void RemovePattern(CssTokenPattern pattern)
	{
		_patterns.Remove(pattern);
	}

	public bool MatchToken(TokenType tokenType)
	{
		foreach (CssTokenPattern pattern in _patterns)
		{
			if (pattern.TokenType() == tokenType)
				return true;
		}

		return false;
	}

	public void SetPatterns(IList<CssTokenPattern> patterns)
	{
		if (_patterns.Count == 0)
		{
			_patterns = new List<CssTokenPattern>(patterns);
			return;
		}

		foreach (CssTokenPattern pattern in patterns)
		{
			_patterns.Add(pattern);
		}
	}

	public void ClearPatterns()
	{
		_patterns.Clear();
	}

	#region Token Returning / Scanning Logic

	/// <summary>
	/// Sets a value indicating whether the first matching pattern is taken.
	/// </summary>
	public void SetSkipComments(bool value)
	{
		_skipComments = value;
	}

	/// <summary>
	/// Gets a value indicating whether the first matching pattern is taken.
	/// </summary>
	public bool GetSkipComments()
	{
		return _skipComments;
	}

	private IEnumerator<ComponentValue> GetEnumerator()
	{
		if (myEnum == null)
			myEnum = new TokenEnumerator(this);

		return myEnum;
	}

	/// <summary>
	/// Advances the enumerator to the next element of the collection.
	/// </summary>
	/// <returns>
	/// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
	/// </returns>
	public bool MoveNext()
	{
		return ReadToken(false);
	}

	/// <summary>
	/// Gets the token from the source.
	/// </summary>
	/// <param name="skipWhiteSpace">If set to <c>true</c>, skip white space and comments.</param>
	/// <returns></returns>
	public bool ReadToken(bool skipWhiteSpace)
	{
		while (GetEnumerator().MoveNext())
		{
			if (!skipWhiteSpace)
				return true;

			switch (GetCurrentToken().GetTokenType())
			{
				case TokenType.S:
				case TokenType.Comment:
				case TokenType.BadComment:
					// try again
					continue;
				default:
					return true;
			}
		}

		// nothing left here, sorry...
		return false;
	}

	public bool NextIsOneOf(params TokenType[] tokenTypes)
	{
		IList<TokenType> checks = new List<TokenType>(tokenTypes);

		while (MoveNext())
		{
			if (checks.Contains(GetCurrentToken().GetTokenType()))
				return true;
		}

		return false;

	}

	#endregion

	public void Reset()
	{
		myEnum = null;
	}

	ComponentValue IEnumerator<ComponentValue>.Current
	{
		get
		{
			return GetEnumerator().Current;
		}
	}

	object IEnumerator.Current
	{
		get
		{
			return GetCurrentToken();
		}
	}

	public void Dispose()
	{
		if (myEnum != null)
			myEnum.Dispose();
		myEnum = null;
	}

	private partial class TokenEnumerator : IEnumerator<ComponentValue>
	{
		private const int LookAhead = 200;

		private int _position;
		private int _column;
		private string _text;
		private char[] _chars;
		private TokenReader _reader;
		private ComponentValue _current;
		private static readonly Regex NewLineRegex;
		private int _limit;
		private int _line = 1;

		static TokenEnumerator()
		{
			NewLineRegex = new Regex("", RegexOptions.Compiled);
		}

		public TokenEnumerator(TokenReader reader)
		{
			_reader = reader;
			_text = reader._source.ReadAll();
			_chars = reader._chars;
			if (_chars.Length > LookAhead)
				_limit = _chars.Length - LookAhead;
		}

		public bool MoveNext()
		{
			if (_position >= _text.Length)
				return false;

			CssTokenPattern bestPattern = null;
			Match bestMatch = null;
			int length;
			string text;

			foreach (CssTokenPattern pattern in _reader._patterns)
			{
				Match match;
				if (pattern.TokenType() == TokenType.Comment || _limit == 0 || _limit <= _position)
					match = pattern.Regex().Match(_text, _position);
				else
					match = pattern.Regex().Match(_text, _position, LookAhead);

				// only matches that start at the current position count
				if (!match.Success || match.Index != _position)
					continue;

				if (bestMatch == null)
				{
					bestMatch = match;
					bestPattern = pattern;
					if (_reader._skipComments)
						break;
				}
				else if (match.Length > bestMatch.Length)
				{
					bestMatch = match;
					bestPattern = pattern;
				}
			}

			if (bestPattern != null)
			{
				length = bestMatch.Length;
				text = new string(_chars, _position, length);
				_current = new ComponentValue(text, bestPattern.TokenType(), new TokenPosition(_reader._source, _position, _line, _column));
			}
			else
			{
				Match ident = CssTokenPattern.GetPattern(TokenType.Ident).Regex().Match(_text, _position);
				length = ident.Success ? ident.Length : 1;
				text = new string(_reader._chars, _position, length);
				_current = new ComponentValue(text, TokenType.Invalid, new TokenPosition(_reader._source, _position, _line, _column));
			}

			Match newLine = NewLineRegex.Match(text);
			if (newLine.Success)
			{
				_line++;
				_column = text.Length - (newLine.Index + newLine.Length);
			}
			else
			{
				_column += length;
			}

			_position += length;
			return true;
		}

		public void Reset()
		{
			_position = 0;
			_line = 1;
			_column = 0;
			_current = null;
		}

		ComponentValue IEnumerator<ComponentValue>.Current
		{
			get
			{
				return _current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return GetCurrentToken();
			}
		}

		public void Dispose()
		{
			_text = null;
			_current = null;
		}
	}
}
