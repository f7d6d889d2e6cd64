/*
 * Turns a content-stream byte array into an OperationCollection. PdfContentLexer supplies tokens,
 * and operand tokens are gathered as strings in the shared operands list until an operator token
 * arrives. The operator name is then checked against the static operators table and recorded as a
 * ContentOperation, and the list is cleared for the next one. Parse drives ParseUntil to the end
 * of the data. Inline images take a separate path: ParseInlineImage reads key/value pairs into a
 * ContentStream, then ReadInlineImageBytes scans raw characters up to a confirmed 'E','I'
 * terminator, looking ahead and then restoring the lexer position before it commits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Render.PdfElement;
// The content lexer's token kinds (062 PdfContentLexer, 024 ContentTokenizer: LanvoDex.Exporting.TokenType); the global
// using of the CSS parser brings in another TokenType.
using TokenType = LanvoDex.Exporting.TokenType;

internal class ContentStreamParser
{
	public ContentStreamParser(byte[] A_0)
	{
		// The lexer owns the read position over the bytes, and every helper below advances it, so
		// helpers must run in the order the content appears.
		this.lexer = new PdfContentLexer(A_0);
		// After each NextToken call, token is read as the text of the token just lexed; it is
		// overwritten with "EI" before an end-of-image operation is recorded.
		this.token = this.lexer.Text;
		this.operations = new OperationCollection();
	}

	internal bool Active
	{
		set
		{
			// Also passes the flag to the lexer as DecodeStrings, so it takes effect only if set
			// before Parse lexes any string tokens.
			this.isActive = value;
			this.lexer.DecodeStrings = this.isActive;
		}
	}

	/// <summary>
	/// Reads raw characters until the pair 'E','I' and adds each non-terminator character as its
	/// own one-character operand. For example, "ab EI" adds "a", "b" and " ", then records the
	/// operation named "EI" with those operands.
	/// </summary>
	private void ReadInlineImageOperands()
	{
		while (true)
		{
			char first = this.lexer.ReadChar();
			if (first != 'E')
			{
				// A lone character other than 'E' is kept as data.
				this.operands.Add(first.ToString());
				continue;
			}
			char second = this.lexer.ReadChar();
			if (second != 'I')
			{
				// An 'E' not followed by 'I' is kept along with the character read after it.
				this.operands.Add(first.ToString());
				this.operands.Add(second.ToString());
				continue;
			}
			this.token.Length = 0;
			this.token.Append(first);
			this.token.Append(second);
			this.AddOperation();
			// Cleared only after AddOperation has copied the operands into the new operation.
			this.operands.Clear();
			// Consumes the character just after "EI" so that tokenizing resumes after the
			// terminator.
			this.lexer.ReadChar();
			return;
		}
	}

	/// <summary>
	/// True for NUL, CR, LF, space, tab and backslash; the inline-image scan uses these to decide
	/// whether an 'E','I' pair stands alone.
	/// </summary>
	private bool IsSeparator(char A_0)
	{
		switch (A_0)
		{
		case '\0':
		case '\r':
		case '\n':
		case ' ':
		case '\t':
			return true;
		}
		return A_0 == '\\';
	}

	/// <summary>
	/// Collects inline image bytes until an 'E','I' pair is accepted as the terminator. A pair is a
	/// candidate when the next character is a separator and either the previous character is also a
	/// separator or the data ends right after it. For example, "\nEI\n" qualifies, while "xEI\n" is
	/// kept as image data unless it sits at the end of the data.
	/// </summary>
	private byte[] ReadInlineImageBytes()
	{
		char previous = default(char);
		List<byte> data = new List<byte>();
		int lastEndIndex = -1;
		// Starting with a space makes "EI" at the very first position count as preceded by a
		// separator.
		char first = ' ';
		while (true)
		{
			previous = first;
			first = this.lexer.ReadChar();
			if (first != 'E')
			{
				// Each char is cast to byte, so only its low 8 bits are kept.
				data.Add((byte)first);
				continue;
			}
			char second = this.lexer.ReadChar();
			if (second != 'I')
			{
				data.Add((byte)first);
				data.Add((byte)second);
				continue;
			}
			bool candidate;
			if (this.IsSeparator(this.lexer.NextChar) && this.IsSeparator(previous))
			{
				candidate = true;
			}
			else
			{
				candidate = this.IsSeparator(this.lexer.NextChar) && this.lexer.Position + 1 >= this.lexer.Data.Length;
			}
			if (!candidate)
			{
				data.Add((byte)first);
				data.Add((byte)second);
				continue;
			}
			if (string.IsNullOrEmpty(this.contentText))
			{
				// ASCII copy of the whole content, built once per Parse and reused for every later
				// candidate.
				this.contentText = Encoding.ASCII.GetString(this.lexer.Data);
			}
			// Lookahead runs only when the candidate lies before the last occurrence of this
			// marker in the content; a candidate at or after it is accepted without checking.
			lastEndIndex = this.contentText.LastIndexOf(PdfNamedAction.DecryptString("", 3));
			char current = this.lexer.NextChar;
			bool accepted = true;
			int position = this.lexer.Position;
			this.lexer.ReadChar();
			if (position < lastEndIndex)
			{
				int checkedTokens = 0;
				// Checks up to three following tokens: a None token or an operator missing from
				// the operators table means the pair was image data.
				while (checkedTokens < 3)
				{
					TokenType type = this.NextToken();
					if (type == TokenType.None)
					{
						accepted = false;
						break;
					}
					if (type == TokenType.Operator && Array.IndexOf<string>(ContentStreamParser.operators, this.lexer.Text.ToString()) < 0)
					{
						accepted = false;
						break;
					}
					checkedTokens++;
				}
			}
			// Restores the lexer state saved before the lookahead, so the tokens peeked above are
			// read again by the normal parse.
			this.lexer.CurrentChar = second;
			this.lexer.NextChar = current;
			this.lexer.Position = position;
			if (!accepted)
			{
				data.Add((byte)first);
				data.Add((byte)second);
				continue;
			}
			this.token.Length = 0;
			this.token.Append(first);
			this.token.Append(second);
			// Steps past the terminator, as ReadInlineImageOperands does.
			this.lexer.ReadChar();
			// Drops one trailing whitespace byte, the separator that came before "EI".
			if (ImageUtils.IsWhiteSpace(data[data.Count - 1]))
			{
				data.RemoveAt(data.Count - 1);
			}
			return data.ToArray();
		}
	}

	/// <summary>
	/// Records the operator held in token with a copy of the current operands. A name missing from
	/// the operators table throws InvalidOperationException.
	/// </summary>
	private void AddOperation()
	{
		string name = this.token.ToString();
		if (Array.IndexOf<string>(ContentStreamParser.operators, name) < 0)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 12));
		}
		ContentOperation operation = new ContentOperation(name, this.operands.ToArray());
		this.operations.Add(operation);
	}

	/// <summary>
	/// Same as AddOperation but with the given name, and it attaches the parsed inline image stream
	/// to the operation.
	/// </summary>
	private void AddOperation(string A_0, ContentStream A_1)
	{
		string name = A_0;
		if (Array.IndexOf<string>(ContentStreamParser.operators, name) < 0)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 6));
		}
		ContentOperation operation = new ContentOperation(name, this.operands.ToArray(), A_1);
		this.operations.Add(operation);
	}

	private TokenType NextToken()
	{
		return this.lexer.NextToken();
	}

	/// <summary>
	/// Reads tokens until Eof or the given type. Operand tokens are appended as text, and each
	/// operator becomes an operation that consumes and clears the operands. Any exception from one
	/// token is caught, and the loop continues with the next token.
	/// </summary>
	private void ParseUntil(TokenType A_0)
	{
		TokenType type;
		// When Parse passes Eof as the stop type, this loop condition is what ends the scan.
		while ((type = this.NextToken()) != TokenType.Eof)
		{
			try
			{
				if (type == A_0)
				{
					return;
				}
				switch (type)
				{
				case TokenType.Integer:
				case TokenType.Real:
				case TokenType.String:
				case TokenType.HexString:
				case TokenType.UnicodeString:
				case TokenType.UnicodeHexString:
				case TokenType.Name:
					this.operands.Add(this.token.ToString());
					break;
				case TokenType.Operator:
				{
					string name = this.token.ToString();
					if (name == PdfNamedAction.DecryptString("", 13))
					{
						this.AddOperation();
						this.operands.Clear();
						// Characters up to the 'E','I' terminator become the operands of a
						// separate "EI" operation.
						this.ReadInlineImageOperands();
					}
					else if (name == PdfNamedAction.DecryptString("", 13))
					{
						this.AddOperation(name, this.ParseInlineImage());
						this.operands.Clear();
					}
					else
					{
						this.AddOperation();
						this.operands.Clear();
					}
					break;
				}
				case TokenType.EndArray:
					// EndArray has no matching array start in this flat operand model, so it is
					// thrown and then dropped by the catch below.
					throw new InvalidOperationException(PdfNamedAction.DecryptString("", 13));
				}
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// Reads one token as an inline image value and returns its type, so the caller can choose
	/// between int, float and string storage. Unlike ParseUntil, it also keeps operator text as an
	/// operand.
	/// </summary>
	private TokenType ReadOperand()
	{
		TokenType type = this.NextToken();
		switch (type)
		{
		case TokenType.Integer:
		case TokenType.Real:
		case TokenType.String:
		case TokenType.HexString:
		case TokenType.UnicodeString:
		case TokenType.UnicodeHexString:
		case TokenType.Name:
		case TokenType.Operator:
			this.operands.Add(this.token.ToString());
			break;
		case TokenType.EndArray:
			throw new InvalidOperationException("Unexpected Token.");
		}
		return type;
	}

	/// <summary>
	/// Builds the inline image dictionary from alternating key and value tokens until the
	/// terminating operator is read. The image bytes that follow are then attached as the stream
	/// data.
	/// </summary>
	private ContentStream ParseInlineImage()
	{
		PdfDictionary dictionary = new ContentStream();
		while (true)
		{
			TokenType type = this.NextToken();
			if (type == TokenType.Operator && this.token.ToString().Equals(PdfNamedAction.DecryptString("", 10)))
			{
				break;
			}
			// Key text is normalised by removing a substring and then mapping it through the chain
			// below before it is stored.
			string key = this.token.ToString().Replace(PdfNamedAction.DecryptString("", 10), string.Empty);
			if (key.Equals(PdfNamedAction.DecryptString("", 10)))
			{
				key = PdfNamedAction.DecryptString("", 10);
			}
			else if (key.Equals(PdfNamedAction.DecryptString("", 10)))
			{
				key = PdfNamedAction.DecryptString("", 10);
			}
			else if (key.Equals(PdfNamedAction.DecryptString("", 10)))
			{
				key = PdfNamedAction.DecryptString("", 10);
			}
			else if (key.Equals(PdfNamedAction.DecryptString("", 10)))
			{
				key = PdfNamedAction.DecryptString("", 10);
			}
			else if (key.Equals(PdfNamedAction.DecryptString("", 10)))
			{
				key = PdfNamedAction.DecryptString("", 10);
			}
			else if (key.Equals(PdfNamedAction.DecryptString("", 10)))
			{
				key = PdfNamedAction.DecryptString("", 10);
			}
			else if (key.Equals(PdfNamedAction.DecryptString("", 10)))
			{
				key = PdfNamedAction.DecryptString("", 10);
			}
			else if (key.Equals(PdfNamedAction.DecryptString("", 10)))
			{
				key = PdfNamedAction.DecryptString("", 10);
			}
			else if (key.Equals(PdfNamedAction.DecryptString("", 10)))
			{
				key = PdfNamedAction.DecryptString("", 10);
			}
			TokenType valueType = this.ReadOperand();
			// Only the first operand is used; the list is cleared after each pair so the next key
			// starts empty.
			if (this.operands.Count > 0)
			{
				if (valueType == TokenType.Integer)
				{
					// Integer values go through int.Parse and real values through float.Parse, and
					// both use the current culture.
					dictionary.ᜀ(key, int.Parse(this.operands[0]));
				}
				else if (valueType == TokenType.Real)
				{
					dictionary.ᜀ(key, float.Parse(this.operands[0]));
				}
				else
				{
					dictionary.ᜂ(key, this.operands[0]);
				}
			}
			this.operands.Clear();
		}
		PdfString imageMask = dictionary.ᜉ(PdfNamedAction.DecryptString("", 10));
		bool maskValue;
		// Runs only when this entry's text parses as a .NET bool ("true" or "false", any case);
		// the decode pair then defaults to 0 and 1.
		if (imageMask != null && bool.TryParse(imageMask.Text, out maskValue))
		{
			double[] decode = new double[] { 0d, 1d };
			PdfObject decodeObject = dictionary.ᜈ(PdfNamedAction.DecryptString("", 10));
			if (decodeObject is PdfArray)
			{
				decode[0] = ((decodeObject as PdfArray).ᜂ(0) as PdfNumber).GetIndex();
				decode[1] = ((decodeObject as PdfArray).ᜂ(1) as PdfNumber).GetIndex();
			}
			else if (decodeObject is PdfString)
			{
				// Handles a decode value kept as text. For example, "[1 0]" loses its brackets, is
				// trimmed and is split on spaces into "1" and "0", giving 1 and 0. Any other
				// number of parts keeps the defaults.
				string text = (decodeObject as PdfString).Text;
				string trimmed = text.TrimStart(new char[] { '[' });
				text = trimmed.TrimEnd(new char[] { ']' });
				text = text.Replace(PdfNamedAction.DecryptString("", 10), PdfNamedAction.DecryptString("", 10));
				text = text.Trim();
				string[] parts = text.Split(new char[] { ' ' });
				if (parts.Length == 2)
				{
					// double.TryParse writes 0 into the slot when a part fails to parse.
					double.TryParse(parts[0], out decode[0]);
					double.TryParse(parts[1], out decode[1]);
				}
			}
			PdfArray decodeArray = new PdfArray(decode);
			dictionary.ᜀ(PdfNamedAction.DecryptString("", 10), new PdfObject[] { decodeArray });
		}
		byte[] data = this.ReadInlineImageBytes();
		// An empty result leaves the stream without written data.
		if (data.Length > 0)
		{
			(dictionary as ContentStream).WriteBytes(data);
		}
		return dictionary as ContentStream;
	}

	/// <summary>
	/// Parses the whole stream, clears the cached text so it is rebuilt for new data, and returns
	/// the collection that the AddOperation calls filled.
	/// </summary>
	public OperationCollection Parse()
	{
		this.ParseUntil(TokenType.Eof);
		this.contentText = "";
		return this.operations;
	}

	static ContentStreamParser()
	{
		// Lookup table for operator names, searched with Array.IndexOf, a linear case-sensitive
		// match, both when recording operations and during the inline-image lookahead.
		ContentStreamParser.operators = new string[]
		{
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7),
			PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7)
		};
	}

	private PdfContentLexer lexer;

	/// <summary>
	/// Lazily built ASCII copy of the lexer data that the end-of-image check searches; empty until
	/// the first candidate terminator is found.
	/// </summary>
	private string contentText;

	private StringBuilder token;

	private OperationCollection operations;

	private static string[] operators;

	private bool isActive;

	/// <summary>
	/// Operands collected since the last operator; AddOperation copies them with ToArray, so
	/// clearing this list does not alter recorded operations.
	/// </summary>
	private List<string> operands = new List<string>();
}
