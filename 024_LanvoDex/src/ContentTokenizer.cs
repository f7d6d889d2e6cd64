using System;

internal class ContentTokenizer {
	private LanvoDex.Exporting.TokenType currentToken;

	private char currentChar;

	private char nextChar;

	/// <summary>
	/// Text of the token most recently read; NextToken empties it first, so callers must copy it
	/// before calling again.
	/// </summary>
	private System.Text.StringBuilder buffer = new System.Text.StringBuilder();

	private byte[] data;

	private int position;

	private static string[] lookaheadOperators;

	internal LanvoDex.Exporting.TokenType CurrentToken {
		get {
			return this.currentToken;
		}
	}

	internal System.Text.StringBuilder Buffer {
		get {
			return this.buffer;
		}
	}

	/// <summary>
	/// Changing Position only moves where Advance reads its next byte; CurrentChar and NextChar
	/// keep stale values until Advance has run twice.
	/// </summary>
	public int Position {
		get {
			return this.position;
		}
		set {
			this.position = value;
		}
	}

	public char CurrentChar {
		get {
			return this.currentChar;
		}
		set {
			this.currentChar = value;
		}
	}

	public char NextChar {
		get {
			return this.nextChar;
		}
		set {
			this.nextChar = value;
		}
	}

	public byte[] Data {
		get {
			return this.data;
		}
	}

	/// <summary>
	/// The window is not primed here: both chars start as '\0', which counts as whitespace, so the
	/// first SkipWhitespace advances twice and data[0] becomes current.
	/// </summary>
	public ContentTokenizer(byte[] A_0) {
		this.data = A_0;
	}

	/// <summary>
	/// '+', '-', '.' and digits all go to ReadNumber, and quote characters start an operator
	/// because IsOperatorChar accepts them.
	/// </summary>
	public LanvoDex.Exporting.TokenType NextToken() {
		this.ClearBuffer();
		char c = this.SkipWhitespace();
		switch (c) {
		case '%':
			return this.currentToken = this.ReadComment();
		case '(':
		case '[':
			return this.currentToken = this.ReadString();
		case '+':
		case '-':
		case '.':
			return this.currentToken = this.ReadNumber();
		case '/':
			return this.currentToken = this.ReadName();
		case '"':
		case '\'':
			return this.currentToken = this.ReadOperator();
		case '<':
			return this.currentToken = this.ReadHexString();
		}
		if (char.IsDigit(c)) {
			return this.currentToken = this.ReadNumber();
		}
		if (char.IsLetter(c)) {
			return this.currentToken = this.ReadOperator();
		}
		if (c == '\uffff') {
			this.currentToken = LanvoDex.Exporting.TokenType.EOF;
			return LanvoDex.Exporting.TokenType.EOF;
		}
		// Other characters, such as ')' or '>', are consumed one at a time and reported as None,
		// without updating currentToken.
		this.Advance();
		return LanvoDex.Exporting.TokenType.None;
	}

	private void ClearBuffer() {
		this.buffer.Length = 0;
	}

	private char SkipWhitespace() {
		while (this.currentChar != '\uffff') {
			char c = this.currentChar;
			// DEL is skipped along with the whitespace set.
			if (!this.IsWhitespace(c) && c != '\u007f') {
				return this.currentChar;
			}
			this.Advance();
		}
		return this.currentChar;
	}

	internal char Advance() {
		if (this.data.Length > this.position) {
			this.currentChar = this.nextChar;
			this.nextChar = (char)this.data[this.position++];
		} else {
			this.currentChar = '\uffff';
			this.nextChar = '\uffff';
		}
		return this.currentChar;
	}

	private LanvoDex.Exporting.TokenType ReadComment() {
		this.ClearBuffer();
		char c;
		// The loop stops as soon as the new current char is a newline, so the newline is not
		// appended and is later skipped as whitespace.
		do {
			c = this.AppendAndAdvance();
		} while (c != '\n' && c != '\uffff');
		return LanvoDex.Exporting.TokenType.Comment;
	}

	private LanvoDex.Exporting.TokenType ReadName() {
		this.ClearBuffer();
		char c;
		// The leading '/' is appended before the delimiter test, so it never ends the name; '/F1
		// 12' yields '/F1' with the space left current.
		do {
			c = this.AppendAndAdvance();
		} while (c != '\uffff' && !this.IsWhitespace(c) && !this.IsDelimiter(c));
		return LanvoDex.Exporting.TokenType.Name;
	}

	/// <summary>
	/// Relies on NextToken having cleared the buffer. An optional sign, then any run of digits and
	/// dots, is taken, so '-1.5' and '1.2.3' are kept whole and both reported as Integer.
	/// </summary>
	private LanvoDex.Exporting.TokenType ReadNumber() {
		char c = this.currentChar;
		if (c == '+' || c == '-') {
			this.buffer.Append(this.currentChar);
			c = this.Advance();
		}
		while (char.IsDigit(c) || c == '.') {
			this.buffer.Append(this.currentChar);
			c = this.Advance();
		}
		return LanvoDex.Exporting.TokenType.Integer;
	}

	private LanvoDex.Exporting.TokenType ReadString() {
		this.ClearBuffer();
		char opening = this.currentChar;
		char c = this.AppendAndAdvance();
		string text;
		// ReadLiteral returns everything through the matching ')' without moving past it, so this
		// Advance steps over that ')'.
		if (opening == '(') {
			text = this.ReadLiteral(c);
			this.buffer.Append(text);
			this.Advance();
			return LanvoDex.Exporting.TokenType.String;
		}
		// Array case: characters are copied up to ']', but parenthesised parts go through
		// ReadLiteral, so '[(a]) 2]' stays one token.
		while (true) {
			if (c == '(') {
				c = this.AppendAndAdvance();
				text = this.ReadLiteral(c);
				this.buffer.Append(text);
				c = this.Advance();
			} else if (c == ']') {
				this.AppendAndAdvance();
				return LanvoDex.Exporting.TokenType.String;
			} else if (c == '\uffff') {
				return LanvoDex.Exporting.TokenType.String;
			} else {
				c = this.AppendAndAdvance();
			}
		}
	}

	/// <summary>
	/// Depth counts nested '(' so '(a(b)c)' stops at the final ')', which is appended but left
	/// current. A backslash and the next character are copied as a pair, so an escaped ')' never
	/// closes, and escapes stay undecoded. It returns early at end of data.
	/// </summary>
	private string ReadLiteral(char A_0) {
		int depth = 0;
		string text = "";
		while (true) {
			if (A_0 == '\\') {
				text += A_0.ToString();
				A_0 = this.Advance();
				text += A_0.ToString();
				A_0 = this.Advance();
			} else if (A_0 == '(') {
				depth++;
				text += A_0.ToString();
				A_0 = this.Advance();
			} else if (A_0 == ')') {
				if (depth == 0) {
					text += A_0.ToString();
					return text;
				}
				text += A_0.ToString();
				A_0 = this.Advance();
				depth--;
			} else if (A_0 == '\uffff') {
				return text;
			} else {
				text += A_0.ToString();
				A_0 = this.Advance();
			}
		}
	}

	/// <summary>
	/// Nested '&lt;' and '&gt;' are balanced, so '&lt;&lt;/A 1&gt;&gt;' becomes one HexString token
	/// and the final '&gt;' is consumed.
	/// </summary>
	private LanvoDex.Exporting.TokenType ReadHexString() {
		char open = '<';
		char close = '>';
		int depth = 0;
		char c = this.AppendAndAdvance();
		while (true) {
			if (c == open) {
				depth++;
				c = this.AppendAndAdvance();
			} else if (c == close) {
				if (depth == 0) {
					this.AppendAndAdvance();
					return LanvoDex.Exporting.TokenType.HexString;
				}
				c = this.AppendAndAdvance();
				depth--;
			} else if (c == '\uffff') {
				return LanvoDex.Exporting.TokenType.HexString;
			} else {
				c = this.AppendAndAdvance();
			}
		}
	}

	/// <summary>
	/// Reads letters, quotes and '*', so 'T*' is one token and 'BT/F1' stops before '/'.
	/// </summary>
	private LanvoDex.Exporting.TokenType ReadOperator() {
		this.ClearBuffer();
		char c = this.currentChar;
		while (this.IsOperatorChar(c)) {
			c = this.AppendAndAdvance();
		}
		return LanvoDex.Exporting.TokenType.Operator;
	}

	private bool IsOperatorChar(char A_0) {
		if (char.IsLetter(A_0)) {
			return true;
		}
		char c = A_0;
		return c == '"' || c == '\'' || c == '*';
	}

	/// <summary>
	/// Stores the current char, then shifts the window and returns the new current char.
	/// </summary>
	private char AppendAndAdvance() {
		this.buffer.Append(this.currentChar);
		return this.Advance();
	}

	private bool IsWhitespace(char A_0) {
		switch (A_0) {
		case '\0':
		case '\t':
		case '\n':
		case '\f':
		case '\r':
		case ' ':
			return true;
		default:
			return false;
		}
	}

	private bool IsDelimiter(char A_0) {
		switch (A_0) {
		case '%':
		case '(':
		case ')':
		case '/':
		case '<':
		case '>':
		case '[':
		case ']':
			return true;
		default:
			return false;
		}
	}

	private bool IsOperatorAhead() {
		char c = this.nextChar;
		int offset = 0;
		if (System.Array.IndexOf<string>(ContentTokenizer.lookaheadOperators, c.ToString()) >= 0) {
			return true;
		}
		if (this.IsWhitespace(c)) {
			c = (char)this.data[this.position];
			offset++;
		}
		string text = c.ToString();
		c = (char)this.data[this.position + offset];
		text += c.ToString();
		return System.Array.IndexOf<string>(ContentTokenizer.lookaheadOperators, text) >= 0;
	}

	static ContentTokenizer() {
		int num = 4;
		ContentTokenizer.lookaheadOperators = new string[]
		{
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num)
		};
	}
}
