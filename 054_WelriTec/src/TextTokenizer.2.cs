using System;
using System.Globalization;
using System.Text.RegularExpressions;

using WelriTec.Utilities.Text;

internal class TextTokenizer {

	public const char Space = ' ';
	public const char Tab = '\t';

	private const RegexOptions __WhiteSpaceRegexOptions = RegexOptions.Compiled | RegexOptions.IgnoreCase;
	private const string __WhiteSpaceRegexString = "^[ \\t]+$";

	/// <summary>The whitespaces that make words apart</summary>
	public static readonly char[] WhitespaceChars;

	private static Regex __WhiteSpaceRegex;

	private string _nextString;
	private int _precedingIndex;

	public int Position {
		get {
			return _precedingIndex;
		}
		set {
			this._precedingIndex = value;
		}
	}

	private int count {
		get {
			return _nextString.Length;
		}
	}

	/// <summary>Initializes a new instance of the tokenizer with the text to be parsed.</summary>
	/// <param name="text">The text to be parsed.</param>
	/// <exception cref="ArgumentNullException"><paramref name="text"/> is null.</exception>
	public TextTokenizer(string text) {
		if(text == null) {
			throw new ArgumentNullException("text");
		}
		_nextString = text;
	}

	///<summary>Returns the letters/words of source text in the exact same order as it occurs in the
	///text. The whitespaces also will be returned.</summary>
	///<returns>Returns null if at the end of source.</returns>
	public string NextToken() {
		int startsFrom = _precedingIndex;
		int endsAt = startsFrom;
		bool hasMeetInitialQuotePunctuation = false;

		while(endsAt < this.count) {
			char c = _nextString[endsAt];

			if(c == Space || c == Tab) {
				//Space and tab are returned as a token of their own.
				if(endsAt == startsFrom) {
					endsAt++;
				}
				string word = _nextString.Substring(startsFrom, endsAt - startsFrom);
				_precedingIndex = endsAt;
				return word;
			}

			if(c == '\n' || c == '\r') {
				//The line break, CR/LF included, ends the token.
				if(c == '\r' && endsAt + 1 < this.count && _nextString[endsAt + 1] == '\n') {
					endsAt++;
				}
				string line = _nextString.Substring(startsFrom, endsAt - startsFrom + 1);
				_precedingIndex = endsAt + 1;
				return line;
			}

			Separator separator = ClassifySeparator(c);
			switch(separator) {
			case Separator.Separator:
				endsAt++;
				string quote = _nextString.Substring(startsFrom, endsAt - startsFrom);
				_precedingIndex = endsAt;
				return quote;
			case Separator.InitialQuotePunctuation:
				if(endsAt <= startsFrom) {
					hasMeetInitialQuotePunctuation = true;
				} else if(!hasMeetInitialQuotePunctuation) {
					string beforeQuote = _nextString.Substring(startsFrom, endsAt - startsFrom);
					_precedingIndex = endsAt;
					return beforeQuote;
				}
				endsAt++;
				break;
			case Separator.G7FFLetter:
				if(endsAt > startsFrom && !hasMeetInitialQuotePunctuation) {
					string beforeLetter = _nextString.Substring(startsFrom, endsAt - startsFrom);
					_precedingIndex = endsAt;
					return beforeLetter;
				}
				//A following separator stays with the letter.
				if(endsAt + 1 < this.count && ClassifySeparator(_nextString[endsAt + 1]) == Separator.Separator) {
					endsAt++;
				}
				endsAt++;
				string letter = _nextString.Substring(startsFrom, endsAt - startsFrom);
				_precedingIndex = endsAt;
				return letter;
			default:
				hasMeetInitialQuotePunctuation = false;
				endsAt++;
				break;
			}
		}

		if(endsAt <= startsFrom) {
			return null;
		}
		string finalToken = _nextString.Substring(startsFrom, endsAt - startsFrom);
		_precedingIndex = endsAt;
		return finalToken;
	}

	///<summary>Returns the next token without moving the position.</summary>
	public string PeekToken() {
		int orecedingIndex = _precedingIndex;
		string token = NextToken();
		_precedingIndex = orecedingIndex;
		return token;
	}

	internal static Separator ClassifySeparator(char input) {
		if(char.IsLetterOrDigit(input)) {
			if(input >= '\u0800') {
				return Separator.G7FFLetter;
			}
			return Separator.None;
		}

		UnicodeCategory category = char.GetUnicodeCategory(input);
		if(category == UnicodeCategory.InitialQuotePunctuation) {
			return Separator.InitialQuotePunctuation;
		}
		if(category == UnicodeCategory.OpenPunctuation) {
			return Separator.InitialQuotePunctuation;
		}
		return Separator.Separator;
	}

	internal static bool IsSeparatorChar(char input) {
		bool tmp = (ClassifySeparator(input) == Separator.None);
		return !tmp;
	}

	static TextTokenizer() {
		WhitespaceChars = new char[] { ' ', '\t' };

		__WhiteSpaceRegex = new Regex(__WhiteSpaceRegexString, __WhiteSpaceRegexOptions);
	}
}
