/*
 * Turns formula text into a flat list of tokens in postfix order, using a recursive-descent
 * parser: each operator's token is added only after the tokens of its operands. Precedence runs
 * from comparison (loosest) through concatenation, addition, multiplication, power, percent, unary
 * signs, union and intersection down to single operands, with one method per level and each level
 * calling the next tighter one. All methods share one scanner, the token list and a few flags,
 * such as whether function arguments are being read, so the parse only works through ParseFormula.
 * Every syntax error ends in an ArgumentException from ThrowError. The token list is never
 * cleared, so a second call on the same instance returns the earlier tokens as well.
 */
using System;
using System.Collections;
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.ResourceMgr;
using Spire.DataExport.XLS;
using Spire.DataExport.XLS.Formula;

internal class FormulaParser
{
	/// <summary>
	/// Builds the names that count as boolean literals. ParseOperand looks up the upper-cased
	/// identifier here, so a match ignores case only if the entries are stored in upper case.
	/// </summary>
	static FormulaParser()
	{
		booleanNames = new ArrayList(new string[]
			{
				HyperlinksCollectionEditor.b("this.GetType", 2),
				HyperlinksCollectionEditor.b("FALSE", 2)
			});
	}

	private Scanner scanner;

	/// <summary>
	/// Holds the parsed tokens in postfix order. LastTokenCode also reads the last entry to decide
	/// whether ',' or ' ' may act as a range operator.
	/// </summary>
	private ArrayList tokens = new ArrayList();

	/// <summary>
	/// True while a function's argument list is being read. It stops ',' and ' ' from being taken
	/// as union and intersection, and it picks the Name1, Ref3d1 and Area3d1 codes over Name2,
	/// Ref3d2 and Area3d2.
	/// </summary>
	private bool parsingArguments;

	/// <summary>
	/// Registry data of the function whose arguments are being read. It is saved and restored
	/// around nested calls, and its TokenClass goes into the function token.
	/// </summary>
	private FormulaTokenData currentFunction;

	private WorkSheet sheet;

	/// <summary>
	/// Scanner position, after whitespace, where the latest right-hand operand began. CheckOperand
	/// compares the current position with it.
	/// </summary>
	private int operandStart;

	/// <summary>
	/// Set only while the operand after '%' is parsed, so that ParseUnknown accepts nothing after
	/// the percent sign instead of throwing.
	/// </summary>
	private bool afterPercent;

	private static readonly ArrayList booleanNames;

	public FormulaParser(WorkSheet sheet)
	{
		this.sheet = sheet;
	}

	public FormulaTokenBase[] ParseFormula(string formula)
	{
		StartScanner(formula);
		ParseRoot();
		return (FormulaTokenBase[]) tokens.ToArray(typeof(FormulaTokenBase));
	}

	public void AddToken(FormulaTokenBase token)
	{
		tokens.Add(token);
	}

	public void AddTokenCode(FormulaTokenCode code)
	{
		tokens.Add(FormulaTokenFactory.CreateToken(sheet, code));
	}

	public void AddTokenWithArg(FormulaTokenCode code, object argument)
	{
		AddTokenWithArgs(code, new object[]
			{
				argument
			});
	}

	/// <summary>
	/// The token is added to the list before SetFromArguments runs, so if that call throws, the
	/// token is already in the list.
	/// </summary>
	public void AddTokenWithArgs(FormulaTokenCode code, object[] arguments)
	{
		FormulaTokenBase token = FormulaTokenFactory.CreateToken(sheet, code);
		tokens.Add(token);
		token.SetFromArguments(arguments);
	}

	/// <summary>
	/// The text must begin with '=', and a '{' array constant is rejected. Leftover text also
	/// fails: in "=1 2", the space is not an intersection because Int is not an area token, so "2"
	/// is left over.
	/// </summary>
	private void ParseRoot()
	{
		Expect('=');
		if (TryRead('{'))
		{
			ThrowError(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case168", 8)));
		}
		ParseExpression();
		if (!scanner.IsAtEnd())
		{
			ThrowError(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case168", 8)));
		}
	}

	/// <summary>
	/// With no leading '(', this is just a comparison. After a parenthesized part, it keeps reading
	/// operators from the IntegerToken table and parses each right side recursively, adding the
	/// operator token after it.
	/// </summary>
	private void ParseExpression()
	{
		if (!TryRead('('))
		{
			ParseComparison();
			return;
		}
		ParseComparison();
		Expect(')');
		AddTokenCode(FormulaTokenCode.Paren);
		// The loop stops at ',' so that ParseArguments can take the argument separator. It also
		// ends when ReadOperator finds no operator.
		while (scanner.Peek() != ',')
		{
			FormulaTokenCode code = ReadOperator();
			if (code == FormulaTokenCode.Empty)
			{
				return;
			}
			MarkOperandStart();
			ParseExpression();
			CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case170", 16)));
			AddTokenCode(code);
		}
	}

	/// <summary>
	/// The operators are left-associative. "=A1&lt;&gt;B1" yields Ref2 A1, Ref2 B1, NE.
	/// </summary>
	private void ParseComparison()
	{
		ParseConcatenation();
		while (true)
		{
			if (scanner.Peek() == '=')
			{
				scanner.Advance();
				MarkOperandStart();
				ParseConcatenation();
				CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case174", 0)));
				AddTokenCode(FormulaTokenCode.EQ);
			}
			else if (scanner.Peek() == '<')
			{
				char op = '<';
				scanner.Advance();
				// A '<' followed at once by '>' or '=' forms the two-character operator "<>" or
				// "<=".
				if (scanner.Peek() == '>' || scanner.Peek() == '=')
				{
					op = scanner.Peek();
					scanner.Advance();
				}
				MarkOperandStart();
				ParseConcatenation();
				CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case172", 0)));
				if (op == '=')
				{
					AddTokenCode(FormulaTokenCode.LE);
				}
				else if (op == '>')
				{
					AddTokenCode(FormulaTokenCode.NE);
				}
				else
				{
					AddTokenCode(FormulaTokenCode.LT);
				}
			}
			else if (scanner.Peek() == '>')
			{
				char op = '>';
				scanner.Advance();
				if (scanner.Peek() == '=')
				{
					op = '=';
					scanner.Advance();
				}
				MarkOperandStart();
				ParseConcatenation();
				CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case171", 0)));
				if (op == '=')
				{
					AddTokenCode(FormulaTokenCode.GE);
				}
				else
				{
					AddTokenCode(FormulaTokenCode.GT);
				}
			}
			else
			{
				return;
			}
		}
	}

	private void ParseConcatenation()
	{
		ParseAdditive();
		while (TryRead('&'))
		{
			MarkOperandStart();
			ParseAdditive();
			CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case169", 12)));
			AddTokenCode(FormulaTokenCode.Concat);
		}
	}

	/// <summary>
	/// The loop makes these operators left-associative: "=1-2+3" yields Int 1, Int 2, Sub, Int 3,
	/// Add.
	/// </summary>
	private void ParseAdditive()
	{
		ParseMultiplicative();
		while (scanner.Peek() == '+' || scanner.Peek() == '-')
		{
			char op = scanner.Peek();
			scanner.Advance();
			MarkOperandStart();
			ParseMultiplicative();
			CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case175", 9)));
			if (op == '+')
			{
				AddTokenCode(FormulaTokenCode.Add);
			}
			else
			{
				AddTokenCode(FormulaTokenCode.Sub);
			}
		}
	}

	private void ParseMultiplicative()
	{
		ParsePower();
		while (scanner.Peek() == '*' || scanner.Peek() == '/')
		{
			char op = scanner.Peek();
			scanner.Advance();
			MarkOperandStart();
			ParsePower();
			CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case177", 5)));
			if (op == '*')
			{
				AddTokenCode(FormulaTokenCode.Mul);
			}
			else
			{
				AddTokenCode(FormulaTokenCode.Div);
			}
		}
	}

	/// <summary>
	/// This loop is also left-associative, so "=2^3^2" yields 2, 3, Power, 2, Power, that is
	/// (2^3)^2.
	/// </summary>
	private void ParsePower()
	{
		ParsePercent();
		while (TryRead('^'))
		{
			MarkOperandStart();
			ParsePercent();
			CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case179", 10)));
			AddTokenCode(FormulaTokenCode.Power);
		}
	}

	/// <summary>
	/// The Percent token comes right after its operand. The extra ParseUnary call may find nothing,
	/// and afterPercent keeps that from being an error.
	/// </summary>
	private void ParsePercent()
	{
		ParseUnary();
		while (TryRead('%'))
		{
			afterPercent = true;
			AddTokenCode(FormulaTokenCode.Percent);
			ParseUnary();
			afterPercent = false;
		}
	}

	/// <summary>
	/// All leading signs are read first, then one operand, then the signs are emitted in reverse
	/// order, innermost first. In "=-+A1" the signs ['-','+'] reverse to give Ref2, Uplus, Uminus.
	/// At end of input this adds nothing, and the caller's CheckOperand reports it.
	/// </summary>
	private void ParseUnary()
	{
		if (scanner.IsAtEnd())
		{
			return;
		}
		ArrayList signs = new ArrayList();
		while (ReadSign(signs))
		{
		}
		MarkOperandStart();
		ParseUnion();
		if (signs.Count > 0)
		{
			// Applies only when a sign was read, so "=-" with nothing after it fails here.
			CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case180", 10)));
		}
		signs.Reverse();
		for (int i = 0; i < signs.Count; i++)
		{
			if ((char) signs[i] == '+')
			{
				AddTokenCode(FormulaTokenCode.Uplus);
			}
			else
			{
				AddTokenCode(FormulaTokenCode.Uminus);
			}
		}
	}

	private bool ReadSign(ArrayList signs)
	{
		bool found = false;
		if (TryRead('+'))
		{
			signs.Add('+');
			found = true;
		}
		else if (TryRead('-'))
		{
			signs.Add('-');
			found = true;
		}
		return found;
	}

	/// <summary>
	/// ',' is a union only when the last token is an area and no arguments are being read.
	/// Otherwise it is left for ParseArguments.
	/// </summary>
	private void ParseUnion()
	{
		ParseIntersection();
		while (ReferenceToken.IsAreaToken(LastTokenCode()) && !parsingArguments && TryRead(','))
		{
			MarkOperandStart();
			ParseIntersection();
			CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case181", 0)));
			AddTokenCode(FormulaTokenCode.Union);
		}
	}

	private void ParseIntersection()
	{
		ParseOperand();
		// The space is read without skipping whitespace, so only a space directly after an area
		// counts as intersection.
		while (ReferenceToken.IsAreaToken(LastTokenCode()) && !parsingArguments && TryRead(' ', false))
		{
			MarkOperandStart();
			ParseOperand();
			CheckOperand(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case182", 10)));
			AddTokenCode(FormulaTokenCode.Isect);
		}
	}

	/// <summary>
	/// The order of checks decides what an identifier becomes. A matching sheet name wins over a
	/// boolean, and a boolean wins over a function. The quote and '#' checks come after the
	/// identifier read, so they only see text the identifier read did not take.
	/// </summary>
	private void ParseOperand()
	{
		if (scanner.IsAtEnd())
		{
			return;
		}
		if (scanner.Peek() == '{')
		{
			ThrowError(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case183", 19)));
			return;
		}
		if (TryRead('('))
		{
			ParseParenthesized();
			return;
		}
		string text = scanner.ReadIdentifier(false);
		// Computed before the name and sheet checks, but used only after both have failed.
		bool isBoolean = booleanNames.Contains(text.ToUpper());
		if (IsDefinedName(text))
		{
			ParseName(text);
			return;
		}
		if (IsSheetName(text))
		{
			ParseSheetReference(text);
			return;
		}
		if (isBoolean)
		{
			ParseBoolean(text);
			return;
		}
		if (IsFunctionName(text))
		{
			ParseFunction(text);
			return;
		}
		if (IsCellReference(text))
		{
			ParseCellReference(text);
			return;
		}
		if (IsNumber(text))
		{
			ParseNumber(text);
			return;
		}
		if (TryReadQuote())
		{
			ParseString();
			return;
		}
		if (TryReadHash())
		{
			ParseError(text);
			return;
		}
		ParseUnknown(text);
	}

	/// <summary>
	/// Counts the arguments. A ',' with nothing before it adds MissArg, and any other argument
	/// counts only if the scanner moved. "(1,,2)" gives 1, MissArg, 2, so a count of 3. "()" and a
	/// trailing empty argument add nothing.
	/// </summary>
	private byte ParseArguments()
	{
		byte count = 0;
		bool missing;
		do
		{
			missing = false;
			scanner.SkipWhitespace();
			int start = scanner.Position();
			if (TryRead(','))
			{
				AddTokenCode(FormulaTokenCode.MissArg);
				count++;
				missing = true;
			}
			else
			{
				ParseExpression();
				if (scanner.Position() > start)
				{
					count++;
				}
			}
		}
		while (missing || TryRead(','));
		return count;
	}

	/// <summary>
	/// An empty argument just before ')' and an empty operand after '%' return quietly. Every other
	/// case throws, and the message depends on the next character: '(' after the text, '@', the
	/// unknown text itself, or the next character.
	/// </summary>
	private void ParseUnknown(string text)
	{
		if (parsingArguments && text.Length == 0 && scanner.Peek() == ')')
		{
			return;
		}
		if (afterPercent)
		{
			return;
		}
		if (scanner.Peek() == '(')
		{
			ThrowError(HyperlinksCollectionEditor.b("case185", 13) + text + HyperlinksCollectionEditor.b("case185", 13));
		}
		else if (scanner.Peek() == '@')
		{
			ThrowError(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case184", 13)));
		}
		else if (text.Length > 0)
		{
			ThrowError(HyperlinksCollectionEditor.b("case186", 13) + text + HyperlinksCollectionEditor.b("case186", 13));
		}
		else
		{
			ThrowError(HyperlinksCollectionEditor.b("case186", 13) + scanner.Peek() + HyperlinksCollectionEditor.b("case186", 13));
		}
	}

	/// <summary>
	/// Must be called just before an operand is parsed, so that CheckOperand can tell whether
	/// anything was consumed.
	/// </summary>
	private void MarkOperandStart()
	{
		scanner.SkipWhitespace();
		operandStart = scanner.Position();
	}

	private void CheckOperand(string message)
	{
		if (scanner.Position() == operandStart)
		{
			ThrowExpected(message);
		}
	}

	/// <summary>
	/// Whole values become an Int token cast to ushort, others a Num token. "3" yields Int 3, and
	/// "2.5" yields Num 2.5.
	/// </summary>
	private void ParseNumber(string text)
	{
		if (text.Length == 0)
		{
			return;
		}
		double value = NumberParser.ParseDouble(text);
		if (NumberParser.IsWholeNumber(value))
		{
			AddTokenWithArg(FormulaTokenCode.Int, (ushort) value);
		}
		else
		{
			AddTokenWithArg(FormulaTokenCode.Num, value);
		}
	}

	private void ParseError(string text)
	{
		// The '#' was already consumed. The code reads up to '!' or '?' and appends the terminator
		// that Advance returns, so "#DIV/0!" is rebuilt whole before the upper-case lookup in
		// AllNames.
		text = "#" + scanner.ReadUntilAny(new char[]
			{
				'!', '?'
			}) + scanner.Advance();
		if (!ErrorCodeToken.AllNames.Contains(text.ToUpper()))
		{
			ThrowError(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case187", 6)));
		}
		AddTokenWithArg(FormulaTokenCode.Err, text);
	}

	private bool TryReadHash()
	{
		return TryRead('#');
	}

	private void ParseString()
	{
		// The opening quote was already consumed by TryReadQuote. The text up to the next quote
		// becomes the Str token, and then the closing quote is required.
		AddTokenWithArg(FormulaTokenCode.Str, scanner.ReadUntil('"'));
		Expect('"');
	}

	private bool TryReadQuote()
	{
		return TryRead('"');
	}

	/// <summary>
	/// Only the first character is checked, so "1abc" is passed on to NumberParser.ParseDouble.
	/// </summary>
	private static bool IsNumber(string text)
	{
		if (text.Length > 0)
		{
			if (char.IsDigit(text[0]))
			{
				return true;
			}
			return text[0] == '.';
		}
		return false;
	}

	/// <summary>
	/// A following ':' makes an Area1 token from both parts and a separator, and only a valid
	/// second part is accepted. Without ':', the text becomes a Ref2 token.
	/// </summary>
	private void ParseCellReference(string reference)
	{
		if (scanner.Peek() == CellReferenceToken.AbsoluteMarker)
		{
			reference = ReadReferencePart();
		}
		if (TryRead(':'))
		{
			string second = ReadReferencePart();
			if (CellReferenceToken.IsValidReference(second))
			{
				AddAreaToken(reference + HyperlinksCollectionEditor.b("case188", 4) + second);
			}
			else
			{
				ThrowError(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("GetResourceManager", 4)));
			}
			return;
		}
		AddTokenWithArg(FormulaTokenCode.Ref2, reference);
	}

	private bool IsDefinedName(string text)
	{
		return false;
	}

	/// <summary>
	/// The registry lookup has a side effect: when the name is found, the '(' must follow at once
	/// and is consumed here, and a missing '(' throws.
	/// </summary>
	private bool IsFunctionName(string text)
	{
		if (text == null)
		{
			return false;
		}
		if (text.Length == 0)
		{
			return false;
		}
		bool found = TokenRegistry.Instance().Contains(text);
		if (found)
		{
			Expect('(', false);
		}
		return found;
	}

	/// <summary>
	/// When the absolute marker comes next, this returns true without checking the text.
	/// </summary>
	private bool IsCellReference(string text)
	{
		if (scanner.Peek() != CellReferenceToken.AbsoluteMarker)
		{
			return CellReferenceToken.IsValidReference(text);
		}
		return true;
	}

	/// <summary>
	/// The outer flag and outer function are saved and restored, so nested calls such as F(G(1),2)
	/// keep their own state. The closing ')' is optional here. A registry SubCode other than
	/// byte.MaxValue is a fixed argument count, and any other count throws.
	/// </summary>
	private void ParseFunction(string name)
	{
		bool outerParsingArguments = parsingArguments;
		FormulaTokenData outerFunction = currentFunction;
		parsingArguments = true;
		currentFunction = TokenRegistry.Instance().cgq(name);
		byte count = ParseArguments();
		parsingArguments = outerParsingArguments;
		TryRead(')');
		FormulaTokenData data = TokenRegistry.Instance().cgq(name);
		byte expected = data.SubCode();
		if (expected != byte.MaxValue)
		{
			string suffix;
			if (expected == 1)
			{
				suffix = HyperlinksCollectionEditor.b("out where", 5);
			}
			else
			{
				suffix = HyperlinksCollectionEditor.b("out where", 5);
			}
			if (count != expected)
			{
				ThrowError(HyperlinksCollectionEditor.b("space3", 5) + TokenRegistry.Instance().cgq(data.Position()).Text() + HyperlinksCollectionEditor.b("space3", 5) + expected + suffix);
			}
		}
		AddToken(FormulaTokenFactory.CreateToken(name, currentFunction.TokenClass(), count));
		currentFunction = outerFunction;
	}

	/// <summary>
	/// A boolean name followed by "()" becomes a zero-argument token of class Reference. Otherwise
	/// bool.Parse turns the text into a Bool token.
	/// </summary>
	private void ParseBoolean(string text)
	{
		if (TryRead('('))
		{
			Expect(')');
			AddToken(FormulaTokenFactory.CreateToken(text, FormulaTokenClass.Reference, (byte) 0));
			return;
		}
		AddTokenWithArg(FormulaTokenCode.Bool, bool.Parse(text));
	}

	private void ParseName(string name)
	{
		if (parsingArguments)
		{
			AddTokenWithArgs(FormulaTokenCode.Name1, new object[]
				{
					name, sheet
				});
		}
		else
		{
			AddTokenWithArgs(FormulaTokenCode.Name2, new object[]
				{
					name, sheet
				});
		}
	}

	/// <summary>
	/// The '!' was already consumed by IsSheetName. A reference with a ':' becomes an area 3D
	/// token, anything else a single 3D reference. The variant depends on parsingArguments.
	/// </summary>
	private void ParseSheetReference(string sheetName)
	{
		string first = ReadReferencePart();
		if (first == string.Empty)
		{
			ThrowError(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case189", 16)));
		}
		sheetName = sheetName + HyperlinksCollectionEditor.b("case189", 16) + first;
		if (TryRead(':'))
		{
			string second = ReadReferencePart();
			if (!CellReferenceToken.IsValidReference(second))
			{
				ThrowError(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case189", 16)));
				return;
			}
			FormulaTokenCode areaCode = parsingArguments ? FormulaTokenCode.Area3d1 : FormulaTokenCode.Area3d2;
			AddTokenWithArgs(areaCode, new object[]
				{
					sheetName + HyperlinksCollectionEditor.b("case189", 16) + second,
					sheet
				});
			return;
		}
		FormulaTokenCode refCode = parsingArguments ? FormulaTokenCode.Ref3d1 : FormulaTokenCode.Ref3d2;
		AddTokenWithArgs(refCode, new object[]
			{
				sheetName, sheet
			});
	}

	/// <summary>
	/// A sheet matches by case-sensitive Equals. When the sheet collection is null or empty, only
	/// the single SheetName is tried. A match counts only if '!' follows, and that '!' is consumed.
	/// </summary>
	private bool IsSheetName(string text)
	{
		if (sheet == null)
		{
			return false;
		}
		if (sheet.dsb == null)
		{
			return false;
		}
		if (sheet.dsb.Sheets == null || sheet.dsb.Sheets.Count <= 0)
		{
			if (sheet.dsb.SheetName.Equals(text))
			{
				return TryRead('!');
			}
			return false;
		}
		foreach (WorkSheet item in sheet.dsb.Sheets)
		{
			if (item.SheetName.Equals(text))
			{
				return TryRead('!');
			}
		}
		return false;
	}

	/// <summary>
	/// The '(' was already read. The Paren token follows the inner tokens, so the grouping stays in
	/// the postfix output.
	/// </summary>
	private void ParseParenthesized()
	{
		ParseComparison();
		Expect(')');
		AddTokenCode(FormulaTokenCode.Paren);
	}

	/// <summary>
	/// Reads an optional leading marker, an identifier, then a marker with no whitespace before it
	/// and another identifier, joining them in that order. An invalid result throws.
	/// </summary>
	private string ReadReferencePart()
	{
		string part;
		if (TryRead(CellReferenceToken.AbsoluteMarker))
		{
			part = CellReferenceToken.AbsoluteMarker + scanner.ReadIdentifier(false);
		}
		else
		{
			part = scanner.ReadIdentifier(false);
		}
		if (TryRead(CellReferenceToken.AbsoluteMarker, false))
		{
			part = part + CellReferenceToken.AbsoluteMarker + scanner.ReadIdentifier(false);
		}
		if (!CellReferenceToken.IsValidReference(part))
		{
			ThrowError(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("case190", 6)));
		}
		return part;
	}

	/// <summary>
	/// Returns 0 for an empty list, so the union and intersection loops do not start.
	/// </summary>
	private ushort LastTokenCode()
	{
		if (tokens.Count != 0)
		{
			return (tokens[tokens.Count - 1] as FormulaTokenBase).ByteCode();
		}
		return 0;
	}

	private void AddAreaToken(string area)
	{
		AddTokenWithArg(FormulaTokenCode.Area1, area);
	}

	/// <summary>
	/// The single character is looked up in IntegerToken.asa first, then the two-character pair.
	/// The code comes from IntegerToken.arz. When no match is found, nothing is consumed and Empty
	/// is returned.
	/// </summary>
	private FormulaTokenCode ReadOperator()
	{
		if (scanner.PeekAhead(1) == '@')
		{
			return FormulaTokenCode.Empty;
		}
		char first = scanner.Peek();
		if (IntegerToken.asa.Contains(first.ToString()))
		{
			FormulaTokenCode code = (FormulaTokenCode) (byte) (int) IntegerToken.arz[first.ToString()];
			scanner.Advance();
			return code;
		}
		if (scanner.PeekAhead(1) == '@')
		{
			return FormulaTokenCode.Empty;
		}
		string pair = first.ToString() + scanner.PeekAhead(1);
		if (IntegerToken.asa.Contains(pair))
		{
			FormulaTokenCode code = (FormulaTokenCode) (byte) (int) IntegerToken.arz[pair];
			scanner.Advance();
			scanner.Advance();
			return code;
		}
		return FormulaTokenCode.Empty;
	}

	private bool TryRead(char expected)
	{
		return TryRead(expected, true);
	}

	private bool TryRead(char expected, bool skipWhitespace)
	{
		// The scanner returns '@' when the expected character is not there, so '@' means that
		// nothing was read.
		return scanner.ReadChar(expected, skipWhitespace) != '@';
	}

	private void Expect(char expected)
	{
		Expect(expected, true);
	}

	private void Expect(char expected, bool skipWhitespace)
	{
		if (skipWhitespace)
		{
			scanner.SkipWhitespace();
		}
		if (scanner.Peek() == expected)
		{
			scanner.Advance();
		}
		else
		{
			ThrowExpected(expected);
		}
	}

	private void StartScanner(string formula)
	{
		// A new scanner is made for each call, but tokens and the flags are kept from earlier
		// calls.
		scanner = new Scanner(formula);
		scanner.SkipWhitespace();
	}

	private void ThrowError(string message)
	{
		// Every error message includes the whole source text.
		throw new ArgumentException(HyperlinksCollectionEditor.b("case191", 11) + scanner.Source() + HyperlinksCollectionEditor.b("case191", 11) + message);
	}

	private void ThrowExpected(char expected)
	{
		ThrowExpected(expected.ToString());
	}

	private void ThrowExpected(string expected)
	{
		ThrowError(HyperlinksCollectionEditor.b("case192", 2) + expected);
	}
}
