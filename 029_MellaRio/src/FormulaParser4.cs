/*
 * Turns formula text into a tree of DocumentNode objects. Parse and ParseParenthesized scan
 * characters one at a time. Pending operand text builds up in a StringBuilder and is handed to a
 * RecordList7 together with operator records. Parentheses, function calls and array constants are
 * parsed recursively into their own nodes. Each reader helper returns the index of the last
 * character it consumed, so the caller's position++ lands just past it. BuildTreeNode then splits
 * the flat record list at operators to form the tree.
 */
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaParser4
{
	/// <summary>
	/// Characters that count as operator neighbours. A run of spaces that touches one of these is
	/// dropped. A run between two operands becomes its own record.
	/// </summary>
	private const string OperatorChars = " %&()*+,-/:<=>^";

	/// <summary>
	/// Used only by IsUnknownName, to look up a name that comes before a colon.
	/// </summary>
	private WorkbookContext context;

	/// <summary>
	/// Message for every InvalidFormula exception thrown here, except the ragged-array one in
	/// ReadArrayConstant. The static constructor sets it once.
	/// </summary>
	private static string invalidFormulaMessage;

	static FormulaParser4()
	{
		invalidFormulaMessage = RecordTableEnumerator.b("", 18);
	}

	internal FormulaParser4(WorkbookContext context)
	{
		this.context = context;
	}

	/// <summary>
	/// Tokenizes formula from position to the end. It returns null when nothing was recorded, the
	/// single node when there is one, and otherwise a tree built with a starting minimum of 1.
	/// </summary>
	internal DocumentNode Parse(string formula, int position)
	{
		int stringKey = 4;
		RecordList7 records = new RecordList7();
		char[] chars = formula.ToCharArray();
		int lookahead = 0;
		StringBuilder text = new StringBuilder();
		while (position < chars.Length)
		{
			char current = chars[position];
			// Characters above '>' include letters, '[', '^' and '{'. Letters and anything not
			// handled below go into the pending operand text.
			if (current > '>')
			{
				if (current == '[')
				{
					position = this.ReadBracketedName(text, chars, position);
				}
				else if (current == '^')
				{
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 5, ByteConstants.Tag7);
				}
				else if (current == '{')
				{
					// An array constant must start a token. Text such as "A{1}" throws.
					if (text.Length != 0)
					{
						throw new CriteriaException(StatusCode.InvalidFormula, invalidFormulaMessage);
					}
					DocumentNode arrayNode = new DocumentNode();
					position = this.ReadArrayConstant(arrayNode, chars, position);
					records.Insert(arrayNode);
				}
				else
				{
					text.Append(chars[position]);
				}
			}
			else if (current != '\n' && current != '\r')
			{
				switch (current)
				{
				case ' ':
				{
					// Collapses a run of spaces. In "A1 B1" the space has operands on both sides,
					// so it is recorded. In "A1 + B1" the next character is '+', so the space is
					// dropped.
					lookahead = position + 1;
					while (lookahead < chars.Length && chars[lookahead] == ' ')
					{
						lookahead++;
					}
					bool adjacentToOperator = position == 0
						|| OperatorChars.IndexOf(chars[position - 1]) >= 0
						|| lookahead == chars.Length
						|| OperatorChars.IndexOf(chars[lookahead]) >= 0;
					if (!adjacentToOperator)
					{
						records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 15, null);
					}
					// Leaves position on the last space, so the loop increment resumes at the
					// first non-space.
					position = lookahead - 1;
					break;
				}
				case '"':
					position = this.ReadStringLiteral(chars, text, position);
					break;
				case '#':
					// A '#' inside pending text stays part of that text. At the start of a token
					// it must begin an error literal.
					if (text.Length != 0)
					{
						text.Append(chars[position]);
					}
					else
					{
						position = this.ReadErrorLiteral(text, chars, position);
					}
					break;
				case '%':
					// If TryAddText reports failure, the percent sign is rejected as invalid.
					if (!records.TryAddText(text))
					{
						throw new CriteriaException(StatusCode.InvalidFormula, invalidFormulaMessage);
					}
					break;
				case '&':
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 2, ByteConstants.Tag8);
					break;
				case '\'':
					position = this.ReadQuotedString(chars, text, position);
					break;
				case '(':
				{
					DocumentNode group = new DocumentNode();
					// Any pending text is passed as the name. ParseParenthesized turns it into a
					// function node and clears it, so "SUM(" yields a function and a bare "("
					// yields a group.
					position = this.ParseParenthesized(group, text, chars, position);
					records.Insert(group);
					break;
				}
				case '*':
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 4, ByteConstants.Tag5);
					break;
				case '+':
					// In "1E+5" the plus is part of a number. It is neither recorded nor appended,
					// so the text becomes "1E5".
					if (!IsExponentSign(chars, position))
					{
						records.AddText(text, RecordTableEnumerator.b("", stringKey), true);
					}
					break;
				case ',':
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 9, null);
					break;
				case '-':
					// An exponent minus, as in "1E-5", is kept in the number text. Any other minus
					// goes to AddText with false, where '+' passes true.
					if (!IsExponentSign(chars, position))
					{
						records.AddText(text, RecordTableEnumerator.b("", stringKey), false);
					}
					else
					{
						text.Append(chars[position]);
					}
					break;
				case '/':
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 4, ByteConstants.Tag6);
					break;
				case ':':
					// In "A1:B2" the scan ahead meets the end of the formula, IsUnknownName
					// returns false, and the colon joins the text, making "A1:B2" one token.
					// Otherwise the colon becomes its own record.
					if (text.Length != 0 && !this.IsUnknownName(chars, position, text))
					{
						text.Append(chars[position]);
					}
					else
					{
						records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 17, null);
					}
					break;
				case '<':
					// "<=" and "<>" consume both characters through position++. A lone '<' gets
					// its own tag.
					if (position + 1 != chars.Length)
					{
						char next = chars[position + 1];
						if (next == '=')
						{
							records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag10);
							position++;
						}
						else if (next == '>')
						{
							records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag14);
							position++;
						}
						else
						{
							records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag9);
						}
					}
					break;
				case '=':
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag11);
					break;
				case '>':
					// ">=" consumes two characters. A lone '>' gets a different tag.
					if (position + 1 != chars.Length && chars[position + 1] == '=')
					{
						records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag12);
						position++;
					}
					else
					{
						records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag13);
					}
					break;
				default:
					text.Append(chars[position]);
					break;
				}
			}
			// Helpers return the index of their last consumed character, so this increment always
			// moves past it.
			position++;
		}
		// Text still pending at the end of input, such as the final operand, has to be flushed or
		// it would be lost.
		if (text.Length != 0)
		{
			records.FlushText(text);
		}
		int count = records.Count;
		if (count == 0)
		{
			return null;
		}
		if (count == 1)
		{
			return records[0];
		}
		DocumentNode[] nodes = new DocumentNode[records.Count];
		for (int i = 0; i < nodes.Length; i++)
		{
			nodes[i] = records[i];
		}
		return this.BuildTreeNode(nodes, 0, nodes.Length - 1, 1);
	}

	/// <summary>
	/// True only when the sign follows 'E' or 'e' that itself follows a digit, as in "1E-5"
	/// (position 2, chars[0] is '1'). Positions 0 and 1 never qualify.
	/// </summary>
	private static bool IsExponentSign(char[] chars, int position)
	{
		if (position - 1 <= 0)
		{
			return false;
		}
		char previous = chars[position - 1];
		if (previous != 'E' && previous != 'e')
		{
			return false;
		}
		return char.IsDigit(chars[position - 2]);
	}

	/// <summary>
	/// Copies a bracketed name, including nested brackets and any quoted or string parts inside,
	/// into text. It returns the index of the matching ']', or chars.Length when the brackets never
	/// close. In "[a[b]]" the depth goes 1, 2, 1, 0.
	/// </summary>
	private int ReadBracketedName(StringBuilder text, char[] chars, int position)
	{
		int depth = 1;
		text.Append(chars[position]);
		position++;
		while (position < chars.Length)
		{
			char current = chars[position];
			if (current == '"')
			{
				position = this.ReadStringLiteral(chars, text, position);
			}
			else if (current == '\'')
			{
				position = this.ReadQuotedString(chars, text, position);
			}
			else if (current == '[')
			{
				text.Append(chars[position]);
				depth++;
			}
			else if (current == ']')
			{
				text.Append(chars[position]);
				depth--;
				if (depth == 0)
				{
					return position;
				}
			}
			else
			{
				text.Append(chars[position]);
			}
			position++;
		}
		return position;
	}

	/// <summary>
	/// Recognizes #REF!, #VALUE!, #DIV/0!, #N/A, #NAME?, #NULL! and #NUM!. The text appended in
	/// place of the literal comes from RecordTableEnumerator.b, not from the input. Any other text
	/// after '#' throws.
	/// </summary>
	private int ReadErrorLiteral(StringBuilder text, char[] chars, int position)
	{
		int stringKey = 15;
		char first = chars[position + 1];
		// Splits on the letter after '#'. Above 'N' the candidates are R and V; otherwise they are
		// D or N.
		if (first > 'N')
		{
			if (first == 'R')
			{
				if (chars[position + 2] == 'E' && chars[position + 3] == 'F' && chars[position + 4] == '!')
				{
					text.Append(RecordTableEnumerator.b("", stringKey));
					// Advances to the final '!' of "#REF!", so position + 4 is the last consumed
					// index.
					position += 4;
					return position;
				}
			}
			else if (first == 'V')
			{
				if (chars[position + 2] == 'A' && chars[position + 3] == 'L' && chars[position + 4] == 'U' && chars[position + 5] == 'E' && chars[position + 6] == '!')
				{
					text.Append(RecordTableEnumerator.b("", stringKey));
					position += 6;
					return position;
				}
			}
		}
		else if (first == 'D')
		{
			if (chars[position + 2] == 'I' && chars[position + 3] == 'V' && chars[position + 4] == '/' && chars[position + 5] == '0' && chars[position + 6] == '!')
			{
				text.Append(RecordTableEnumerator.b("", stringKey));
				position += 6;
				return position;
			}
		}
		else if (first == 'N')
		{
			char second = chars[position + 2];
			if (second == '/')
			{
				if (chars[position + 3] == 'A')
				{
					text.Append(RecordTableEnumerator.b("", stringKey));
					// For "#N/A" the last character 'A' is at position + 3.
					position += 3;
					return position;
				}
			}
			else if (second == 'A')
			{
				if (chars[position + 3] == 'M' && chars[position + 4] == 'E' && chars[position + 5] == '?')
				{
					text.Append(RecordTableEnumerator.b("", stringKey));
					position += 5;
					return position;
				}
			}
			else if (second == 'U')
			{
				if (chars[position + 3] == 'L' && chars[position + 4] == 'L' && chars[position + 5] == '!')
				{
					text.Append(RecordTableEnumerator.b("", stringKey));
					position += 5;
					return position;
				}
				if (chars[position + 3] == 'M' && chars[position + 4] == '!')
				{
					text.Append(RecordTableEnumerator.b("", stringKey));
					position += 4;
					return position;
				}
			}
		}
		// Reached when no known literal matched.
		throw new CriteriaException(StatusCode.InvalidFormula, invalidFormulaMessage);
	}

	/// <summary>
	/// Builds an Array node whose children form a rows-by-columns grid of Operand nodes. Each
	/// child's Name is the raw cell text, quotes included. "{1,2;3,4}" gives two rows of two.
	/// </summary>
	private int ReadArrayConstant(DocumentNode node, char[] chars, int position)
	{
		int stringKey = 5;
		ArrayList rows = new ArrayList();
		position = this.ReadArrayRows(rows, chars, position);
		int columnCount = -1;
		// The first row fixes the column count. "{1,2;3}" throws because the second row has one
		// cell.
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			ArrayList row = (ArrayList)rows[rowIndex];
			if (columnCount == -1)
			{
				columnCount = row.Count;
			}
			else if (row.Count != columnCount)
			{
				throw new CriteriaException(StatusCode.InvalidFormula, RecordTableEnumerator.b("", stringKey));
			}
		}
		node.Name(RecordTableEnumerator.b("", stringKey));
		node.Kind(OperandKind2.Array);
		DocumentNode[][] items = new DocumentNode[rows.Count][];
		for (int rowIndex = 0; rowIndex < items.Length; rowIndex++)
		{
			ArrayList row = (ArrayList)rows[rowIndex];
			items[rowIndex] = new DocumentNode[row.Count];
			for (int columnIndex = 0; columnIndex < row.Count; columnIndex++)
			{
				string value = (string)row[columnIndex];
				DocumentNode item = new DocumentNode();
				item.Parent(node);
				item.Name(value);
				item.Kind(OperandKind2.Operand);
				items[rowIndex][columnIndex] = item;
			}
		}
		node.AddChildren(items);
		return position;
	}

	/// <summary>
	/// Starts at '{' and splits cells on ',' and rows on ';', stopping at '}'. Quoted and string
	/// parts are copied whole, so separators inside them do not split. Line breaks are dropped and
	/// spaces are kept.
	/// </summary>
	private int ReadArrayRows(ArrayList rows, char[] chars, int position)
	{
		ArrayList row = new ArrayList();
		rows.Add(row);
		StringBuilder cell = new StringBuilder();
		position++;
		while (position < chars.Length)
		{
			char current = chars[position];
			if (current > '"')
			{
				if (current > ',')
				{
					if (current == ';')
					{
						row.Add(cell.ToString());
						cell.Remove(0, cell.Length);
						row = new ArrayList();
						rows.Add(row);
					}
					else if (current == '}')
					{
						row.Add(cell.ToString());
						cell.Remove(0, cell.Length);
						// Returns the index of '}' so the caller's increment steps past it.
						return position;
					}
					else
					{
						cell.Append(chars[position]);
					}
				}
				else if (current == '\'')
				{
					position = this.ReadQuotedString(chars, cell, position);
				}
				else if (current == ',')
				{
					row.Add(cell.ToString());
					cell.Remove(0, cell.Length);
				}
				else
				{
					cell.Append(chars[position]);
				}
			}
			else if (current == '"')
			{
				position = this.ReadStringLiteral(chars, cell, position);
			}
			else if (current != '\n' && current != '\r')
			{
				cell.Append(chars[position]);
			}
			position++;
		}
		// Without a closing brace, the last cell is never added and chars.Length is returned.
		return position;
	}

	/// <summary>
	/// Parses from '(' to the matching ')'. It uses the same token rules as Parse, except that a
	/// top-level comma closes an argument: that argument's records are built into a tree, attached
	/// as a child, and cleared. It returns the index of ')'.
	/// </summary>
	private int ParseParenthesized(DocumentNode node, StringBuilder name, char[] chars, int position)
	{
		int stringKey = 16;
		// Name is stored upper-cased for matching, while Title keeps the original spelling.
		if (name.Length != 0)
		{
			node.Kind(OperandKind2.Function);
			node.Name(name.ToString().ToUpper());
			node.Title = name.ToString();
			name.Remove(0, name.Length);
		}
		else
		{
			node.Name(RecordTableEnumerator.b("", stringKey));
			node.Kind(OperandKind2.Parenthesis);
		}
		RecordList7 records = new RecordList7();
		int lookahead = 0;
		StringBuilder text = new StringBuilder();
		// argumentStart is the index of the '(' or ',' that opened the current argument. skipped
		// counts whitespace consumed since then, so an empty argument can be detected by position
		// alone.
		int skipped = 0;
		int argumentStart = position;
		position++;
		while (position < chars.Length)
		{
			char current = chars[position];
			if (current > '>')
			{
				if (current == '[')
				{
					position = this.ReadBracketedName(text, chars, position);
				}
				else if (current == '^')
				{
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 5, ByteConstants.Tag7);
				}
				else if (current == '{')
				{
					if (text.Length != 0)
					{
						throw new CriteriaException(StatusCode.InvalidFormula, invalidFormulaMessage);
					}
					DocumentNode arrayNode = new DocumentNode();
					position = this.ReadArrayConstant(arrayNode, chars, position);
					records.Insert(arrayNode);
				}
				else
				{
					text.Append(chars[position]);
				}
			}
			else if (current != '\n' && current != '\r')
			{
				switch (current)
				{
				case ' ':
				{
					int spaceStart = position;
					// Steps back over line breaks just before the space so the operator check sees
					// the real previous character. It then skips forward over spaces and line
					// breaks.
					lookahead = position - 1;
					while (lookahead >= 0 && (chars[lookahead] == '\r' || chars[lookahead] == '\n'))
					{
						position--;
						lookahead--;
					}
					lookahead = spaceStart + 1;
					while (lookahead < chars.Length && (chars[lookahead] == ' ' || chars[lookahead] == '\r' || chars[lookahead] == '\n'))
					{
						lookahead++;
					}
					// Adds the whole span covered, line breaks included, to skipped.
					skipped += lookahead - position;
					bool adjacentToOperator = position == 0
						|| OperatorChars.IndexOf(chars[position - 1]) >= 0
						|| lookahead == chars.Length
						|| OperatorChars.IndexOf(chars[lookahead]) >= 0;
					if (!adjacentToOperator)
					{
						records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 15, null);
					}
					position = lookahead - 1;
					break;
				}
				case '"':
					position = this.ReadStringLiteral(chars, text, position);
					break;
				case '#':
					if (text.Length != 0)
					{
						text.Append(chars[position]);
					}
					else
					{
						position = this.ReadErrorLiteral(text, chars, position);
					}
					break;
				case '%':
					if (!records.TryAddText(text))
					{
						throw new CriteriaException(StatusCode.InvalidFormula, invalidFormulaMessage);
					}
					break;
				case '&':
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 2, ByteConstants.Tag8);
					break;
				case '\'':
					position = this.ReadQuotedString(chars, text, position);
					break;
				case '(':
				{
					DocumentNode inner = new DocumentNode();
					position = this.ParseParenthesized(inner, text, chars, position);
					records.Insert(inner);
					break;
				}
				case ')':
					// A ')' directly after a comma with only whitespace between, as in "F(1,)",
					// adds an empty trailing argument. "F()" is not after a comma, so it gets no
					// children.
					if (text.Length == 0)
					{
						if (argumentStart + skipped + 1 == position && chars[argumentStart] == ',')
						{
							DocumentNode emptyArgument = new DocumentNode();
							emptyArgument.Kind(OperandKind2.Operand);
							node.AddChild(emptyArgument);
							if (node.Kind() == OperandKind2.Parenthesis && node.Children().Count == 1)
							{
								node.Kind(OperandKind2.Operand);
							}
							return position;
						}
					}
					else
					{
						records.FlushText(text);
					}
					// Attaches the last argument's tree, if it had any tokens.
					if (records.Count != 0)
					{
						node.AddChild(this.BuildTokenTree(records));
					}
					// A plain group with exactly one child is reclassified as Operand.
					if (node.Kind() == OperandKind2.Parenthesis && node.Children().Count == 1)
					{
						node.Kind(OperandKind2.Operand);
					}
					return position;
				case '*':
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 4, ByteConstants.Tag5);
					break;
				case '+':
					if (!IsExponentSign(chars, position))
					{
						records.AddText(text, RecordTableEnumerator.b("", stringKey), true);
					}
					break;
				case ',':
					// An empty argument sits directly after the opener. In "F(1, ,2)" the comma at
					// 3 is followed by one skipped space, so the comma at 5 satisfies 3 + 1 + 1
					// and adds an empty Operand.
					if (text.Length == 0 && argumentStart + skipped + 1 == position)
					{
						DocumentNode emptyArgument = new DocumentNode();
						emptyArgument.Kind(OperandKind2.Operand);
						node.AddChild(emptyArgument);
						argumentStart = position;
						skipped = 0;
					}
					else
					{
						if (text.Length != 0)
						{
							records.FlushText(text);
						}
						argumentStart = position;
						skipped = 0;
						// Records are cleared after each argument so the next argument starts
						// fresh.
						if (records.Count != 0)
						{
							node.AddChild(this.BuildTokenTree(records));
							records.Clear();
						}
					}
					break;
				case '-':
					if (!IsExponentSign(chars, position))
					{
						records.AddText(text, RecordTableEnumerator.b("", stringKey), false);
					}
					else
					{
						text.Append(chars[position]);
					}
					break;
				case '/':
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 4, ByteConstants.Tag6);
					break;
				case ':':
					if (text.Length != 0 && !this.IsUnknownName(chars, position, text))
					{
						text.Append(chars[position]);
					}
					else
					{
						records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 17, null);
					}
					break;
				case '<':
					if (position + 1 != chars.Length)
					{
						char next = chars[position + 1];
						if (next == '=')
						{
							records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag10);
							position++;
						}
						else if (next == '>')
						{
							records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag14);
							position++;
						}
						else
						{
							records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag9);
						}
					}
					break;
				case '=':
					records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag11);
					break;
				case '>':
					if (position + 1 != chars.Length && chars[position + 1] == '=')
					{
						records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag12);
						position++;
					}
					else
					{
						records.AddRecord(text, RecordTableEnumerator.b("", stringKey), 1, ByteConstants.Tag13);
					}
					break;
				default:
					text.Append(chars[position]);
					break;
				}
			}
			position++;
		}
		// Reached only when no ')' closes the group. The same reclassification applies, and
		// chars.Length is returned.
		if (node.Kind() == OperandKind2.Parenthesis && node.Children().Count == 1)
		{
			node.Kind(OperandKind2.Operand);
		}
		return position;
	}

	/// <summary>
	/// Decides whether a colon after name splits tokens. It scans forward for the first significant
	/// character. '!' or '\'' means a sheet-style reference, so the upper-cased name is looked up
	/// and true means it was not found. '"', '(' or ':' give true. An operator, a brace or the end
	/// of input gives false.
	/// </summary>
	internal bool IsUnknownName(char[] chars, int position, StringBuilder name)
	{
		position++;
		while (position < chars.Length)
		{
			switch (chars[position])
			{
			case '!':
			case '\'':
				return this.context.FindByName(name.ToString().ToUpper()) == null;
			case '"':
			case '(':
			case ':':
				return true;
			case ' ':
			case '%':
			case '&':
			case ')':
			case '*':
			case '+':
			case ',':
			case '-':
			case '/':
			case '<':
			case '=':
			case '>':
			case '^':
			case '{':
			case '}':
				return false;
			}
			position++;
		}
		return false;
	}

	internal int ReadQuotedString(char[] chars, StringBuilder text, int position)
	{
		// After a quote, '#' not followed by "REF" leaves position on the quote unchanged. Nothing
		// is copied, and the caller resumes at '#'.
		if (chars[position + 1] == '#')
		{
			if (chars[position + 2] != 'R' || chars[position + 3] != 'E' || chars[position + 4] != 'F')
			{
				return position;
			}
		}
		text.Append(chars[position]);
		position++;
		while (position < chars.Length)
		{
			text.Append(chars[position]);
			// A doubled quote '' is an escaped quote. Both are copied and scanning continues. A
			// single quote ends the name, and its index is returned.
			if (chars[position] == '\'')
			{
				if (position + 1 == chars.Length || chars[position + 1] != '\'')
				{
					return position;
				}
				position++;
			}
			position++;
		}
		// An unterminated quoted name returns chars.Length without throwing.
		return position;
	}

	/// <summary>
	/// Copies a double-quoted literal, including the quotes, into text. A doubled "" is an escaped
	/// quote. It returns the index of the closing quote.
	/// </summary>
	internal int ReadStringLiteral(char[] chars, StringBuilder text, int position)
	{
		text.Append(chars[position]);
		position++;
		while (position < chars.Length)
		{
			text.Append(chars[position]);
			if (chars[position] == '"')
			{
				if (position + 1 == chars.Length || chars[position + 1] != '"')
				{
					break;
				}
				position++;
			}
			position++;
		}
		// position reaches chars.Length only if no closing quote was found, so an unterminated
		// literal throws.
		if (position == chars.Length)
		{
			throw new CriteriaException(StatusCode.InvalidFormula, invalidFormulaMessage);
		}
		return position;
	}

	/// <summary>
	/// Turns one argument's records into a subtree. The shape rules match the end of Parse.
	/// </summary>
	internal DocumentNode BuildTokenTree(RecordList7 records)
	{
		int count = records.Count;
		if (count == 0)
		{
			return null;
		}
		if (count == 1)
		{
			return records[0];
		}
		DocumentNode[] nodes = new DocumentNode[records.Count];
		for (int i = 0; i < nodes.Length; i++)
		{
			nodes[i] = records[i];
		}
		return this.BuildTreeNode(nodes, 0, nodes.Length - 1, 1);
	}

	/// <summary>
	/// Picks the split point by scanning right to left over Operator nodes and keeping the one with
	/// the smallest Index. Left and right parts are built recursively. Ties keep the rightmost
	/// operator, so [a, op4, b, op4, c] becomes ((a op b) op c).
	/// </summary>
	internal DocumentNode BuildTreeNode(DocumentNode[] nodes, int start, int end, int minPrecedence)
	{
		int lowest = 255;
		int splitIndex = -1;
		for (int i = end; i >= start; i--)
		{
			DocumentNode candidate = nodes[i];
			if (candidate.Kind() != OperandKind2.Operator)
			{
				continue;
			}
			// An operator whose Index equals the caller's minimum cannot be beaten, so the scan
			// stops at the rightmost one.
			if (candidate.Index == minPrecedence)
			{
				lowest = minPrecedence;
				splitIndex = i;
				break;
			}
			// Strict less-than keeps the first, that is rightmost, operator of equal Index found
			// during the backward scan.
			if (candidate.Index < lowest)
			{
				lowest = candidate.Index;
				splitIndex = i;
			}
		}
		// With no operator in the range, only the first node is returned.
		if (splitIndex == -1)
		{
			return nodes[start];
		}
		DocumentNode operatorNode = nodes[splitIndex];
		// A side with a single node is attached directly. A longer side is built recursively, with
		// this operator's Index as its minimum.
		if (splitIndex - 1 != start)
		{
			operatorNode.AddChild(this.BuildTreeNode(nodes, start, splitIndex - 1, lowest));
		}
		else
		{
			operatorNode.AddChild(nodes[splitIndex - 1]);
		}
		if (splitIndex + 1 != end)
		{
			operatorNode.AddChild(this.BuildTreeNode(nodes, splitIndex + 1, end, lowest));
		}
		else
		{
			operatorNode.AddChild(nodes[splitIndex + 1]);
		}
		return operatorNode;
	}
}
