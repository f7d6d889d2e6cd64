internal class ContentStreamParser
{
	/// <summary>
	/// Supplies characters and tokens; CheckEndOfImage saves and restores its position and its
	/// current and next characters around a lookahead.
	/// </summary>
	private ContentReader reader;

	/// <summary>
	/// ASCII text of the whole input, built on first use by CheckEndOfImage and reset to "" when
	/// Parse finishes.
	/// </summary>
	private string contentText;

	/// <summary>
	/// Holds the text of the last token; ReadRawInlineData and CheckEndOfImage also overwrite it to
	/// set the name of the next operation.
	/// </summary>
	private System.Text.StringBuilder token;

	private OperationList operations;

	private static string[] knownOperators;

	/// <summary>
	/// Only stored and forwarded to the reader; nothing else here reads it.
	/// </summary>
	private bool encrypted;

	/// <summary>
	/// Pending operands for the next operator; cleared after each Operation is built, and by
	/// ReadInlineImage after each key/value pair.
	/// </summary>
	private System.Collections.Generic.List<string> operands = new System.Collections.Generic.List<string>();

	/// <summary>
	/// Stores the flag and forwards it to the reader.
	/// </summary>
	internal void SetEncrypted(bool value)
	{
		encrypted = value;
		reader.SetEncrypted(encrypted);
	}

	public ContentStreamParser(byte[] data)
	{
		reader = new ContentReader(data);
		// Taken from the reader once; later token text is read through this field.
		token = reader.GetToken();
		operations = new OperationList();
	}

	/// <summary>
	/// Runs after the opening operation has been emitted. It adds each character as a one-character
	/// operand until it finds 'E' followed directly by 'I'. For "AEEI", A, E and E are added, and
	/// the loop continues past the I, because only the first E of a pair is tested.
	/// </summary>
	private void ReadRawInlineData()
	{
		while (true)
		{
			char current = reader.ReadChar();
			if (current != 'E')
			{
				operands.Add(current.ToString());
				continue;
			}
			char next = reader.ReadChar();
			if (next != 'I')
			{
				operands.Add(current.ToString());
				operands.Add(next.ToString());
				continue;
			}
			// Names the closing operation with the two matched characters; the pending character
			// operands are attached to it, then cleared.
			token.Length = 0;
			token.Append(current);
			token.Append(next);
			AddOperation();
			operands.Clear();
			// Steps the reader past the closing pair.
			reader.ReadChar();
			return;
		}
	}

	/// <summary>
	/// Counts NUL, CR, LF, space and tab; form feed does not count.
	/// </summary>
	private bool IsWhiteSpace(char c)
	{
		return c == '\0' || c == '\r' || c == '\n' || c == ' ' || c == '\t';
	}

	private void CheckEndOfImage(System.Collections.Generic.List<byte> data, char current, char previous, ref int lastIndex)
	{
		if (string.IsNullOrEmpty(contentText))
		{
			contentText = System.Text.Encoding.ASCII.GetString(reader.GetData());
		}
		if (lastIndex < 0)
		{
			// Found once per image: the caller starts lastIndex at -1 and passes it by ref.
			lastIndex = contentText.LastIndexOf(LanvoDex.Annotations.Pdf3DActivation.b("", 8));
		}
		char nextChar = reader.GetNextChar();
		bool isEnd = true;
		int position = reader.GetPosition();
		reader.ReadChar();
		// At or past lastIndex no lookahead runs, so isEnd stays true.
		if (position < lastIndex)
		{
			for (int i = 0; i < 3; i++)
			{
				LanvoDex.General.Render.PdfElement.TokenType tokenType = NextToken();
				if (tokenType == default(LanvoDex.General.Render.PdfElement.TokenType))
				{
					isEnd = false;
					break;
				}
				if (tokenType == LanvoDex.General.Render.PdfElement.TokenType.Operator && System.Array.IndexOf(knownOperators, reader.GetToken().ToString()) < 0)
				{
					isEnd = false;
					break;
				}
			}
		}
		// Undoes the lookahead so the reader resumes exactly after the candidate pair.
		reader.SetCurrentChar(current);
		reader.SetNextChar(nextChar);
		reader.SetPosition(position);
		if (!isEnd)
		{
			data.Add((byte)previous);
			data.Add((byte)current);
			return;
		}
		token.Length = 0;
		token.Append(previous);
		token.Append(current);
		reader.ReadChar();
		if (BitmapConverter.IsWhiteSpace(data[data.Count - 1]))
		{
			data.RemoveAt(data.Count - 1);
		}
	}

	private byte[] ReadInlineImageData()
	{
		System.Collections.Generic.List<byte> data = new System.Collections.Generic.List<byte>();
		int lastIndex = -1;
		char beforePrevious;
		char previous = ' ';
		char current;
		if (reader.GetCurrentChar() == '\r')
		{
			reader.ReadChar();
		}
		while (true)
		{
			// This is the character taken as previous in the prior pass. After an E pair was
			// stored as data, it is that E, not the character just before.
			beforePrevious = previous;
			previous = reader.ReadChar();
			if (previous != 'E')
			{
				data.Add((byte)previous);
				continue;
			}
			current = reader.ReadChar();
			// "EX" or an "EI" not followed by whitespace is plain data; both characters are kept.
			if (current != 'I' || !IsWhiteSpace(reader.GetNextChar()))
			{
				data.Add((byte)previous);
				data.Add((byte)current);
				continue;
			}
			// Stops at the end of the input: when fewer than two bytes remain, no Q lookahead is
			// attempted.
			if (IsWhiteSpace(beforePrevious) || reader.GetPosition() + 1 >= reader.GetData().Length)
			{
				CheckEndOfImage(data, current, previous, ref lastIndex);
				return data.ToArray();
			}
			char following = reader.ReadChar();
			if (reader.GetNextChar() != 'Q')
			{
				data.Add((byte)previous);
				data.Add((byte)current);
				continue;
			}
			// Moves back one character so the character just read is read again, then checks for
			// the end.
			reader.SetNextChar(following);
			reader.SetCurrentChar(current);
			reader.SetPosition(reader.GetPosition() - 1);
			CheckEndOfImage(data, current, previous, ref lastIndex);
			return data.ToArray();
		}
	}

	private void AddOperation()
	{
		string name = token.ToString();
		Operation value = new Operation(name, operands.ToArray());
		operations.Add(value);
	}

	/// <summary>
	/// Same as AddOperation(), but the name comes from the caller and the inline image stream is
	/// attached.
	/// </summary>
	private void AddOperation(string name, PdfStream stream)
	{
		string operatorName = name;
		Operation value = new Operation(operatorName, operands.ToArray(), stream);
		operations.Add(value);
	}

	private LanvoDex.General.Render.PdfElement.TokenType NextToken()
	{
		return reader.ReadToken();
	}

	/// <summary>
	/// Reads tokens until endToken or Eof. Value tokens join operands, and operators emit
	/// operations. Tokens of other types are ignored. An exception raised while handling one token,
	/// including the EndArray case and failures inside ReadInlineImage, is caught. Parsing then
	/// goes on with the next token, and any operands already collected are kept.
	/// </summary>
	private void ParseUntil(LanvoDex.General.Render.PdfElement.TokenType endToken)
	{
		LanvoDex.General.Render.PdfElement.TokenType tokenType;
		while ((tokenType = NextToken()) != LanvoDex.General.Render.PdfElement.TokenType.Eof)
		{
			try
			{
				if (tokenType == endToken)
				{
					return;
				}
				switch (tokenType)
				{
				case LanvoDex.General.Render.PdfElement.TokenType.Integer:
				case LanvoDex.General.Render.PdfElement.TokenType.Real:
				case LanvoDex.General.Render.PdfElement.TokenType.String:
				case LanvoDex.General.Render.PdfElement.TokenType.HexString:
				case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
				case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
				case LanvoDex.General.Render.PdfElement.TokenType.Name:
					operands.Add(token.ToString());
					break;
				case LanvoDex.General.Render.PdfElement.TokenType.Operator:
				{
					string text = token.ToString();
					if (text == LanvoDex.Annotations.Pdf3DActivation.b("", 14))
					{
						// The operator is emitted before the raw characters are read, so it
						// carries only the operands that came before it.
						AddOperation();
						operands.Clear();
						ReadRawInlineData();
					}
					else if (text == LanvoDex.Annotations.Pdf3DActivation.b("", 14))
					{
						// ReadInlineImage runs before operands.ToArray, so the raw text it appends
						// is included in this operation.
						AddOperation(text, ReadInlineImage());
						operands.Clear();
					}
					else
					{
						AddOperation();
						operands.Clear();
					}
					break;
				}
				case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
					throw new System.InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 14));
				}
			}
			catch (System.Exception)
			{
			}
		}
	}

	/// <summary>
	/// Reads one token and appends its text for value types; unlike ParseUntil, an Operator token
	/// also counts as a value here. EndArray throws out to ParseUntil's handler.
	/// </summary>
	private LanvoDex.General.Render.PdfElement.TokenType ReadOperand()
	{
		LanvoDex.General.Render.PdfElement.TokenType tokenType = NextToken();
		switch (tokenType)
		{
		case LanvoDex.General.Render.PdfElement.TokenType.Integer:
		case LanvoDex.General.Render.PdfElement.TokenType.Real:
		case LanvoDex.General.Render.PdfElement.TokenType.String:
		case LanvoDex.General.Render.PdfElement.TokenType.HexString:
		case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
		case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
		case LanvoDex.General.Render.PdfElement.TokenType.Name:
		case LanvoDex.General.Render.PdfElement.TokenType.Operator:
			operands.Add(token.ToString());
			break;
		case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
			throw new System.InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 11));
		}
		return tokenType;
	}

	/// <summary>
	/// Reads key/value pairs until a particular operator token. Each key has a substring removed
	/// and is then renamed through a fixed chain of matches. Only the first collected operand is
	/// stored: Integer is parsed as int, Real as float with invariant culture, and anything else as
	/// text. A failed int.Parse throws out to ParseUntil.
	/// </summary>
	private PdfStream ReadInlineImage()
	{
		int start = reader.GetPosition();
		PdfStream stream = new PdfStream();
		while (true)
		{
			LanvoDex.General.Render.PdfElement.TokenType keyType = NextToken();
			if (keyType == LanvoDex.General.Render.PdfElement.TokenType.Operator && token.ToString().Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				break;
			}
			string key = token.ToString().Replace(LanvoDex.Annotations.Pdf3DActivation.b("", 12), string.Empty);
			if (key.Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				key = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
			}
			else if (key.Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				key = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
			}
			else if (key.Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				key = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
			}
			else if (key.Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				key = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
			}
			else if (key.Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				key = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
			}
			else if (key.Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				key = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
			}
			else if (key.Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				key = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
			}
			else if (key.Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				key = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
			}
			else if (key.Equals(LanvoDex.Annotations.Pdf3DActivation.b("", 12)))
			{
				key = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
			}
			LanvoDex.General.Render.PdfElement.TokenType valueType = ReadOperand();
			if (operands.Count > 0)
			{
				if (valueType == LanvoDex.General.Render.PdfElement.TokenType.Integer)
				{
					stream.SetInteger(key, int.Parse(operands[0]));
				}
				else if (valueType == LanvoDex.General.Render.PdfElement.TokenType.Real)
				{
					stream.SetFloat(key, float.Parse(operands[0], System.Globalization.CultureInfo.InvariantCulture));
				}
				else
				{
					stream.SetText(key, operands[0]);
				}
			}
			operands.Clear();
		}
		// When this entry parses as boolean true, a two-value array defaulting to [0, 1] is built
		// and stored back under a key.
		PdfString maskValue = stream.GetTextValue(LanvoDex.Annotations.Pdf3DActivation.b("", 12));
		bool isMask;
		if (maskValue != null && bool.TryParse(maskValue.GetValue(), out isMask) && isMask)
		{
			double[] decode = new double[2];
			decode[1] = 1d;
			PdfObject decodeValue = stream.GetObject(LanvoDex.Annotations.Pdf3DActivation.b("", 12));
			if (decodeValue is PdfArray)
			{
				decode[0] = ((decodeValue as PdfArray).Get(0) as PdfNumber).ToDouble();
				decode[1] = ((decodeValue as PdfArray).Get(1) as PdfNumber).ToDouble();
			}
			else if (decodeValue is PdfString)
			{
				// A text value such as "[1 0]" is trimmed to "1 0" and split into {1, 0}. Any
				// count other than two parts keeps [0, 1]. A failed TryParse sets that entry to 0.
				string decodeText = (decodeValue as PdfString).GetValue();
				decodeText = decodeText.TrimStart('[').TrimEnd(']');
				decodeText = decodeText.Replace(LanvoDex.Annotations.Pdf3DActivation.b("", 12), LanvoDex.Annotations.Pdf3DActivation.b("", 12));
				decodeText = decodeText.Trim();
				string[] parts = decodeText.Split(' ');
				if (parts.Length == 2)
				{
					double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decode[0]);
					double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decode[1]);
				}
			}
			PdfArray decodeArray = new PdfArray(decode);
			// Stored as a one-element array that wraps the two-value array.
			stream.SetArray(LanvoDex.Annotations.Pdf3DActivation.b("", 12), new PdfObject[1] { decodeArray });
		}
		byte[] imageData = ReadInlineImageData();
		// Empty data leaves the stream without data.
		if (imageData.Length > 0)
		{
			stream.SetData(imageData);
		}
		// Copies the source bytes from the dictionary start to the current position, one char per
		// byte. Start 100 and end 150 give a 50-character operand.
		int end = reader.GetPosition();
		System.Text.StringBuilder raw = new System.Text.StringBuilder();
		for (int i = start; i < end; i++)
		{
			raw.Append((char)reader.GetData()[i]);
		}
		operands.Add(raw.ToString());
		return stream;
	}

	/// <summary>
	/// Parses the whole input, then clears the cached text; the returned list is the one this
	/// instance has filled.
	/// </summary>
	public OperationList Parse()
	{
		ParseUntil(LanvoDex.General.Render.PdfElement.TokenType.Eof);
		contentText = "";
		return operations;
	}

	/// <summary>
	/// Fills knownOperators with 79 entries; CheckEndOfImage matches against them by exact string
	/// equality through Array.IndexOf.
	/// </summary>
	static ContentStreamParser()
	{
		string[] array = new string[79];
		array[0] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[1] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[2] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[3] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[4] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[5] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[6] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[7] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[8] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[9] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[10] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[11] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[12] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[13] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[14] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[15] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[16] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[17] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[18] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[19] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[20] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[21] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[22] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[23] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[24] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[25] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[26] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[27] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[28] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[29] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[30] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[31] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[32] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[33] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[34] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[35] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[36] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[37] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[38] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[39] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[40] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[41] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[42] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[43] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[44] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[45] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[46] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[47] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[48] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[49] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[50] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[51] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[52] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[53] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[54] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[55] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[56] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[57] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[58] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[59] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[60] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[61] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[62] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[63] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[64] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[65] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[66] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[67] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[68] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[69] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[70] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[71] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[72] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[73] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[74] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[75] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[76] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[77] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		array[78] = LanvoDex.Annotations.Pdf3DActivation.b("", 18);
		knownOperators = array;
	}
}
