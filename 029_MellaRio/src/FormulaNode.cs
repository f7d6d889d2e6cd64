/*
 * Turns a formula string into a tree of FormulaNode objects and then checks that tree, recording
 * failures in each node's isValid flag instead of throwing. Parse is recursive: it splits text at
 * an operator index picked by FindOperator, treats name(...) as a function whose comma-separated
 * arguments become children, and keeps anything else as a leaf token. ValidateTree then visits
 * children before their parent; ValidateNode checks child counts for tokens found in a shared
 * lookup table and sends every other token through the operand, range, sheet and cell checks. The
 * WorkbookContext is passed to each child and is read only when a reference names a sheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaNode
{
	/// <summary>
	/// Handed unchanged to every child node and consulted only by ValidateReference to match sheet
	/// names.
	/// </summary>
	private WorkbookContext context;

	/// <summary>
	/// Created on the first AddChild, so leaves keep null here; the order is left then right
	/// operand, or arguments in their written order.
	/// </summary>
	private ArrayList children;

	/// <summary>
	/// Holds an operator, an upper-cased function name or operand, a quoted literal kept as
	/// written, or "" for empty input.
	/// </summary>
	private string token;

	/// <summary>
	/// Cleared on the first parse or check failure and never set back to true; most methods return
	/// early once it is false.
	/// </summary>
	internal bool isValid = true;

	/// <summary>
	/// Set to Function or Expression during parsing; Function makes the next Parse call on this
	/// node read its text as an argument list.
	/// </summary>
	private OperandKind2 kind = OperandKind2.Operand;

	internal FormulaNode(WorkbookContext context) 
	{
		this.context = context;
	}

	private void AddChild(FormulaNode child) 
	{
		if (this.children == null)
		{
			this.children = new ArrayList();
		}
		this.children.Add(child);
	}

	internal void Parse(string formula) 
	{
		if (!this.isValid)
		{
			return;
		}
		// Here formula is the text between a function's parentheses, passed in when Parse
		// re-enters this same node after setting kind to Function.
		if (this.kind == OperandKind2.Function)
		{
			if (formula == null || formula == "")
			{
				return;
			}
			string[] arguments = this.SplitArguments(formula);
			int index = 0;
			while (index < arguments.Length)
			{
				string argument = arguments[index];
				// An argument with exactly one quote was cut at a comma inside a string literal,
				// so the following pieces are rejoined until one holds the closing quote. Example:
				// SplitArguments gives "a, b" and 1 for "a,b",1; the first piece becomes "a,b",
				// index moves to 1, and the increment below moves on to 1.
				if (argument.IndexOf('"') != -1 && argument.IndexOf('"') == argument.LastIndexOf('"'))
				{
					string joined = argument + ",";
					// A lone quote in the last argument has no later piece that could close it.
					if (index > arguments.Length - 2)
					{
						this.isValid = false;
						return;
					}
					bool closed = false;
					int next = index + 1;
					while (next < arguments.Length)
					{
						joined += arguments[next];
						if (arguments[next].IndexOf('"') != -1)
						{
							closed = true;
							index = next;
							break;
						}
						joined += ",";
						next++;
					}
					if (!closed)
					{
						this.isValid = false;
						return;
					}
					argument = joined;
				}
				FormulaNode child = new FormulaNode(this.context);
				this.AddChild(child);
				child.Parse(argument);
				index++;
			}
			return;
		}
		// An empty operand keeps an empty token, which ValidateNode skips.
		if (formula == null || formula == "")
		{
			this.token = "";
			return;
		}
		if (formula[0] == '"' && formula[formula.Length - 1] == '"')
		{
			this.token = formula;
			return;
		}
		int open = formula.IndexOf('(');
		int position;
		if (open == -1)
		{
			if (!this.isValid)
			{
				return;
			}
			position = this.FindOperator(formula, 0, formula.Length);
			if (position != -1)
			{
				this.SplitAtOperator(formula, position);
				return;
			}
			if (!this.isValid)
			{
				return;
			}
			// A trailing percent sign becomes an operator node with the preceding text as its only
			// child.
			if (formula[formula.Length - 1] == '%')
			{
				this.SplitAtOperator(formula, formula.Length - 1);
				return;
			}
			// Upper-casing lets the cell and sheet checks compare letters in one case.
			this.token = formula.ToUpper();
			return;
		}
		// Finds the parenthesis that matches the first one by counting nested pairs; a nonzero
		// depth at the end means unbalanced parentheses.
		int close = -1;
		int depth = 0;
		for (int i = open + 1; i < formula.Length; i++)
		{
			if (formula[i] == '(')
			{
				depth++;
			}
			else if (formula[i] == ')')
			{
				if (depth == 0)
				{
					close = i;
					break;
				}
				depth--;
			}
		}
		if (depth != 0)
		{
			this.isValid = false;
			return;
		}
		// With a leading parenthesis, the text is one group only if its match is the last
		// character; otherwise an operator is sought after the group. Example: for (1+2)*3 close
		// is 4, the search from 5 finds the star, and the split gives (1+2) and 3.
		if (open == 0)
		{
			if (close == formula.Length - 1)
			{
				formula = formula.Substring(1, formula.Length - 2);
				// A group node takes its token from RecordTableEnumerator.b and gets the inner
				// text as its single child.
				this.token = RecordTableEnumerator.b("", 3);
				this.kind = OperandKind2.Expression;
				FormulaNode group = new FormulaNode(this.context);
				this.AddChild(group);
				group.Parse(formula);
				return;
			}
			position = this.FindOperator(formula, close + 1, formula.Length);
			if (position == -1)
			{
				this.isValid = false;
				return;
			}
			this.SplitAtOperator(formula, position);
			return;
		}
		string name = formula.Substring(0, open);
		position = -1;
		// The text before the parenthesis is searched for an operator only when it holds a
		// character of that same RecordTableEnumerator.b string.
		if (name.IndexOfAny(RecordTableEnumerator.b("", 3).ToCharArray()) != -1)
		{
			position = this.FindOperator(formula, 0, open);
		}
		if (position != -1)
		{
			this.SplitAtOperator(formula, position);
			return;
		}
		// For SUM(A1,B2) the token becomes SUM, and this node re-parses A1,B2 in function mode,
		// which adds two argument children.
		if (close == formula.Length - 1)
		{
			this.token = name.ToUpper();
			this.kind = OperandKind2.Function;
			this.Parse(formula.Substring(open + 1, close - open - 1));
			return;
		}
		// Reached only when exactly one character follows the closing parenthesis, which leaves no
		// room for both an operator and an operand.
		if (close >= formula.Length - 2)
		{
			this.isValid = false;
			return;
		}
		// Example: in SUM(A1)+1 close is 6, the plus at 7 is found, and the split gives SUM(A1)
		// and 1.
		position = this.FindOperator(formula, close + 1, formula.Length);
		if (position == -1)
		{
			this.isValid = false;
			return;
		}
		this.SplitAtOperator(formula, position);
	}

	private static bool IsArithmeticSign(char c)
	{
		return c == '+' || c == '-' || c == '*' || c == '/';
	}

	/// <summary>
	/// A sign at the last position before end also counts, so a trailing operator is rejected like
	/// a doubled one.
	/// </summary>
	private bool IsFollowedBySign(string formula, int position, int end)
	{
		return position + 1 >= end || IsArithmeticSign(formula[position + 1]);
	}

	/// <summary>
	/// Scans backward from end-1 down to position+2 and returns the last plus or minus, so a chain
	/// of sums splits at its right end and groups to the left; with none it returns position.
	/// </summary>
	private int FindLastSum(string formula, int position, int end)
	{
		for (int i = end - 1; i > position + 1; i--)
		{
			if (formula[i] == '+' || formula[i] == '-')
			{
				if (this.IsFollowedBySign(formula, i, end))
				{
					this.isValid = false;
					return -1;
				}
				return i;
			}
		}
		return position;
	}

	/// <summary>
	/// After a star or slash at position, the first plus found becomes the split point, a minus
	/// defers to FindLastSum, and with neither the product sign itself is returned. Example: for
	/// 2*3-4-5 the minus at 3 leads FindLastSum to index 5, giving 2*3-4 and 5.
	/// </summary>
	private int FindAfterProduct(string formula, int position, int end)
	{
		for (int i = position + 2; i < end; i++)
		{
			char c = formula[i];
			if (c == '+' || c == '-')
			{
				if (this.IsFollowedBySign(formula, i, end))
				{
					this.isValid = false;
					return -1;
				}
				if (c == '+')
				{
					return i;
				}
				return this.FindLastSum(formula, i, end);
			}
		}
		return position;
	}

	/// <summary>
	/// Returns the index to split at within start to end, or -1 when there is none or the text is
	/// rejected.
	/// </summary>
	private int FindOperator(string formula, int start, int end) 
	{
		if (!this.isValid)
		{
			return -1;
		}
		for (int i = start; i < end; i++)
		{
			char c = formula[i];
			// Text inside single quotes is skipped, so a quoted sheet name cannot supply an
			// operator; an unclosed quote fails.
			if (c == '\'')
			{
				int closing = formula.IndexOf('\'', i + 1);
				if (closing == -1)
				{
					this.isValid = false;
					return -1;
				}
				i = closing;
			}
			else if (c == '<' || c == '>' || c == '=' || c == '&')
			{
				return i;
			}
			else if (c == '+' || c == '-')
			{
				if (i < formula.Length - 1 && IsArithmeticSign(formula[i + 1]))
				{
					this.isValid = false;
					return -1;
				}
				if (formula[i + 1] == '(')
				{
					return i;
				}
				for (int j = end - 1; j > i + 1; j--)
				{
					char d = formula[j];
					if (d == '+' || d == '-' || d == '<')
					{
						return j;
					}
					if (d == '=')
					{
						if (formula[j - 1] == '<' || formula[j - 1] == '>')
						{
							return j - 1;
						}
						return j;
					}
					if (d == '>')
					{
						if (formula[j - 1] == '<')
						{
							return j - 1;
						}
						return j;
					}
				}
				return i;
			}
			else if (c == '*' || c == '/')
			{
				if (i < formula.Length - 1 && IsArithmeticSign(formula[i + 1]))
				{
					this.isValid = false;
					return -1;
				}
				return this.FindAfterProduct(formula, i, end);
			}
			else if (c == '^')
			{
				if (i < formula.Length - 1 && IsArithmeticSign(formula[i + 1]))
				{
					this.isValid = false;
					return -1;
				}
				for (int j = i + 2; j < end; j++)
				{
					char d = formula[j];
					if (IsArithmeticSign(d))
					{
						if (this.IsFollowedBySign(formula, j, end))
						{
							this.isValid = false;
							return -1;
						}
						if (d == '+')
						{
							return j;
						}
						if (d == '-')
						{
							return this.FindLastSum(formula, j, end);
						}
						return this.FindAfterProduct(formula, j, end);
					}
				}
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Splits on commas outside parentheses and trims each piece, so A1, SUM(B1,C1) yields A1 and
	/// SUM(B1,C1); commas inside quotes still split, which Parse repairs.
	/// </summary>
	private string[] SplitArguments(string arguments) 
	{
		string[] array = null;
		ArrayList arrayList = new ArrayList();
		int depth = 0;
		int start = 0;
		int i = 0;
		while (i < arguments.Length)
		{
			char c = arguments[i];
			if (c == ',') 
			{
				if (depth == 0)
				{
					arrayList.Add(arguments.Substring(start, i - start));
					start = i + 1;
				}
			} 
			else if (c == '(') 
			{
				depth++;
			} 
			else if (c == ')') 
			{
				depth--;
			}
			i++;
		}
		arrayList.Add(arguments.Substring(start));
		array = new string[arrayList.Count];
		int index = 0;
		while (index < array.Length)
		{
			array[index] = ((string)arrayList[index]).Trim();
			index++;
		}
		return array;
	}

	private void SplitAtOperator(string formula, int position) 
	{
		string left;
		string right;
		// The pairs <>, <= and >= become one two-character token; every other operator is one
		// character wide.
		if ((formula[position] == '<' && (formula[position + 1] == '>' || formula[position + 1] == '='))
			|| (formula[position] == '>' && formula[position + 1] == '='))
		{
			this.token = formula.Substring(position, 2);
			this.kind = OperandKind2.Expression;
			left = formula.Substring(0, position).Trim();
			right = formula.Substring(position + 2, formula.Length - position - 2).Trim();
		}
		else
		{
			this.token = formula[position].ToString();
			this.kind = OperandKind2.Expression;
			left = formula.Substring(0, position).Trim();
			right = formula.Substring(position + 1, formula.Length - position - 1).Trim();
		}
		// An empty side gets no child, so -5 gives a minus node with one child, 5.
		if (left != null && left != "")
		{
			FormulaNode leftNode = new FormulaNode(this.context);
			this.AddChild(leftNode);
			leftNode.Parse(left);
		}
		if (right != null && right != "")
		{
			FormulaNode rightNode = new FormulaNode(this.context);
			this.AddChild(rightNode);
			rightNode.Parse(right);
		}
	}

	/// <summary>
	/// Children are checked before their parent, and the parent's own check is skipped once its
	/// flag is false.
	/// </summary>
	internal void ValidateTree() 
	{
		if (!this.isValid)
		{
			return;
		}
		if (this.children != null && this.children.Count != 0) 
		{
			int i = 0;
			while (i < this.children.Count) 
			{
				FormulaNode item = (FormulaNode)this.children[i];
				item.ValidateTree();
				if (!this.isValid)
				{
					break;
				}
				i++;
			}
		}
		if (!this.isValid)
		{
			return;
		}
		this.ValidateNode();
	}

	private void ValidateNode() 
	{
		if (this.token == null || this.token == "") 
		{
			return;
		}
		// The table is built on first use and kept in the static LookupTables.LookupTable239,
		// shared by all nodes, with values 0 through 80.
		if (LookupTables.LookupTable239 == null) 
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(81);
			dictionary.Add(RecordTableEnumerator.b("", 15), 0);
			dictionary.Add(RecordTableEnumerator.b("", 15), 1);
			dictionary.Add(RecordTableEnumerator.b("", 15), 2);
			dictionary.Add(RecordTableEnumerator.b("", 15), 3);
			dictionary.Add(RecordTableEnumerator.b("", 15), 4);
			dictionary.Add(RecordTableEnumerator.b("", 15), 5);
			dictionary.Add(RecordTableEnumerator.b("", 15), 6);
			dictionary.Add(RecordTableEnumerator.b("", 15), 7);
			dictionary.Add(RecordTableEnumerator.b("", 15), 8);
			dictionary.Add(RecordTableEnumerator.b("", 15), 9);
			dictionary.Add(RecordTableEnumerator.b("", 15), 10);
			dictionary.Add(RecordTableEnumerator.b("", 15), 11);
			dictionary.Add(RecordTableEnumerator.b("", 15), 12);
			dictionary.Add(RecordTableEnumerator.b("", 15), 13);
			dictionary.Add(RecordTableEnumerator.b("", 15), 14);
			dictionary.Add(RecordTableEnumerator.b("", 15), 15);
			dictionary.Add(RecordTableEnumerator.b("", 15), 16);
			dictionary.Add(RecordTableEnumerator.b("", 15), 17);
			dictionary.Add(RecordTableEnumerator.b("", 15), 18);
			dictionary.Add(RecordTableEnumerator.b("", 15), 19);
			dictionary.Add(RecordTableEnumerator.b("", 15), 20);
			dictionary.Add(RecordTableEnumerator.b("", 15), 21);
			dictionary.Add(RecordTableEnumerator.b("", 15), 22);
			dictionary.Add(RecordTableEnumerator.b("", 15), 23);
			dictionary.Add(RecordTableEnumerator.b("", 15), 24);
			dictionary.Add(RecordTableEnumerator.b("", 15), 25);
			dictionary.Add(RecordTableEnumerator.b("", 15), 26);
			dictionary.Add(RecordTableEnumerator.b("", 15), 27);
			dictionary.Add(RecordTableEnumerator.b("", 15), 28);
			dictionary.Add(RecordTableEnumerator.b("", 15), 29);
			dictionary.Add(RecordTableEnumerator.b("", 15), 30);
			dictionary.Add(RecordTableEnumerator.b("", 15), 31);
			dictionary.Add(RecordTableEnumerator.b("", 15), 32);
			dictionary.Add(RecordTableEnumerator.b("", 15), 33);
			dictionary.Add(RecordTableEnumerator.b("", 15), 34);
			dictionary.Add(RecordTableEnumerator.b("", 15), 35);
			dictionary.Add(RecordTableEnumerator.b("", 15), 36);
			dictionary.Add(RecordTableEnumerator.b("", 15), 37);
			dictionary.Add(RecordTableEnumerator.b("", 15), 38);
			dictionary.Add(RecordTableEnumerator.b("", 15), 39);
			dictionary.Add(RecordTableEnumerator.b("", 15), 40);
			dictionary.Add(RecordTableEnumerator.b("", 15), 41);
			dictionary.Add(RecordTableEnumerator.b("", 15), 42);
			dictionary.Add(RecordTableEnumerator.b("", 15), 43);
			dictionary.Add(RecordTableEnumerator.b("", 15), 44);
			dictionary.Add(RecordTableEnumerator.b("", 15), 45);
			dictionary.Add(RecordTableEnumerator.b("", 15), 46);
			dictionary.Add(RecordTableEnumerator.b("", 15), 47);
			dictionary.Add(RecordTableEnumerator.b("", 15), 48);
			dictionary.Add(RecordTableEnumerator.b("", 15), 49);
			dictionary.Add(RecordTableEnumerator.b("", 15), 50);
			dictionary.Add(RecordTableEnumerator.b("", 15), 51);
			dictionary.Add(RecordTableEnumerator.b("", 15), 52);
			dictionary.Add(RecordTableEnumerator.b("", 15), 53);
			dictionary.Add(RecordTableEnumerator.b("", 15), 54);
			dictionary.Add(RecordTableEnumerator.b("", 15), 55);
			dictionary.Add(RecordTableEnumerator.b("", 15), 56);
			dictionary.Add(RecordTableEnumerator.b("", 15), 57);
			dictionary.Add(RecordTableEnumerator.b("", 15), 58);
			dictionary.Add(RecordTableEnumerator.b("", 15), 59);
			dictionary.Add(RecordTableEnumerator.b("", 15), 60);
			dictionary.Add(RecordTableEnumerator.b("", 15), 61);
			dictionary.Add(RecordTableEnumerator.b("", 15), 62);
			dictionary.Add(RecordTableEnumerator.b("", 15), 63);
			dictionary.Add(RecordTableEnumerator.b("", 15), 64);
			dictionary.Add(RecordTableEnumerator.b("", 15), 65);
			dictionary.Add(RecordTableEnumerator.b("", 15), 66);
			dictionary.Add(RecordTableEnumerator.b("", 15), 67);
			dictionary.Add(RecordTableEnumerator.b("", 15), 68);
			dictionary.Add(RecordTableEnumerator.b("", 15), 69);
			dictionary.Add(RecordTableEnumerator.b("", 15), 70);
			dictionary.Add(RecordTableEnumerator.b("", 15), 71);
			dictionary.Add(RecordTableEnumerator.b("", 15), 72);
			dictionary.Add(RecordTableEnumerator.b("", 15), 73);
			dictionary.Add(RecordTableEnumerator.b("", 15), 74);
			dictionary.Add(RecordTableEnumerator.b("", 15), 75);
			dictionary.Add(RecordTableEnumerator.b("", 15), 76);
			dictionary.Add(RecordTableEnumerator.b("", 15), 77);
			dictionary.Add(RecordTableEnumerator.b("", 15), 78);
			dictionary.Add(RecordTableEnumerator.b("", 15), 79);
			dictionary.Add(RecordTableEnumerator.b("", 15), 80);
			LookupTables.LookupTable239 = dictionary;
		}
		int index;
		// Tokens that are not table keys are checked as literals, numbers or references.
		if (LookupTables.LookupTable239.TryGetValue(this.token, out index) == false) 
		{
			this.ValidateOperand();
			return;
		}
		int count = this.children == null ? 0 : this.children.Count;
		int min;
		int max;
		// The value picks the allowed child count: for example 5 needs exactly two children, 40
		// allows 1 to 30, 65 allows none, and 17 or 18 skips the count check.
		if (index <= 1)
		{
			min = 1;
			max = 2;
		}
		else if (index <= 16)
		{
			min = 2;
			max = 2;
		}
		else if (index <= 18)
		{
			return;
		}
		else if (index <= 34)
		{
			min = 1;
			max = 1;
		}
		else if (index <= 44)
		{
			min = 1;
			max = 30;
		}
		else if (index <= 46)
		{
			min = 1;
			max = int.MaxValue;
		}
		else if (index <= 48)
		{
			min = 0;
			max = 1;
		}
		else if (index <= 63)
		{
			min = 3;
			max = 3;
		}
		else if (index <= 67)
		{
			min = 0;
			max = 0;
		}
		else if (index <= 71)
		{
			min = 3;
			max = 5;
		}
		else if (index <= 73)
		{
			min = 3;
			max = 4;
		}
		else if (index <= 76)
		{
			min = 2;
			max = 3;
		}
		else if (index <= 78)
		{
			min = 2;
			max = 30;
		}
		else if (index == 79)
		{
			min = 4;
			max = 4;
		}
		else if (index == 80)
		{
			min = 1;
			max = 2;
		}
		else
		{
			this.ValidateOperand();
			return;
		}
		if (count < min || count > max)
		{
			this.isValid = false;
		}
	}

	/// <summary>
	/// Quoted literals pass, digits with at most one dot pass as numbers, 1.2.3 fails, and any
	/// other token is checked as a reference, or as a range when it contains a colon.
	/// </summary>
	private void ValidateOperand() 
	{
		if (!this.isValid)
		{
			return;
		}
		if (this.token[0] == '"' && this.token[this.token.Length - 1] == '"')
		{
			return;
		}
		bool isNumber = true;
		int dots = 0;
		for (int i = 0; i < this.token.Length; i++)
		{
			char c = this.token[i];
			if (c >= '0' && c <= '9')
			{
				continue;
			}
			if (c != '.')
			{
				isNumber = false;
				break;
			}
			dots++;
			if (dots > 1)
			{
				this.isValid = false;
				return;
			}
		}
		if (isNumber)
		{
			return;
		}
		if (this.token.IndexOf(':') == -1)
		{
			this.ValidateReference(this.token);
			return;
		}
		this.ValidateRange();
	}

	/// <summary>
	/// A range must have exactly two ends, so A1:B2:C3 fails; each end is checked as a reference on
	/// its own.
	/// </summary>
	private void ValidateRange() 
	{
		if (!this.isValid)
		{
			return;
		}
		string[] array = this.token.Split(':');
		if (array.Length != 2)
		{
			this.isValid = false;
			return;
		}
		this.ValidateReference(array[0]);
		if (!this.isValid)
		{
			return;
		}
		this.ValidateReference(array[1]);
	}

	/// <summary>
	/// A reference with one exclamation mark needs its sheet part to equal the upper-cased
	/// context.rgm(index).jvp() for some index below context.Count; more than one mark fails.
	/// </summary>
	private void ValidateReference(string reference) 
	{
		if (!this.isValid)
		{
			return;
		}
		string[] array = reference.Split('!');
		if (array.Length == 1) 
		{
			this.ValidateCellToken(reference);
			return;
		}
		if (array.Length != 2) 
		{
			this.isValid = false;
			return;
		}
		bool found = false;
		int index = 0;
		while (index < this.context.Count) 
		{
			if (array[0] == this.context.rgm(index).jvp().ToUpper()) 
			{
				found = true;
				break;
			} 
			index++;
		}
		if (found == false) 
		{
			this.isValid = false;
			return;
		}
		this.ValidateCellToken(array[1]);
	}

	/// <summary>
	/// A purely numeric part passes, so the cell check runs only on text that is not a number.
	/// </summary>
	private void ValidateCellToken(string cell) 
	{
		bool isNumber = true;
		int dots = 0;
		for (int i = 0; i < cell.Length; i++)
		{
			char c = cell[i];
			if (c >= '0' && c <= '9')
			{
				continue;
			}
			if (c != '.')
			{
				isNumber = false;
				break;
			}
			dots++;
			if (dots > 1)
			{
				this.isValid = false;
				return;
			}
		}
		if (!isNumber)
		{
			this.ValidateCellReference(cell);
		}
	}

	private void ValidateCellReference(string reference) 
	{
		if (!this.isValid)
		{
			return;
		}
		// When the reference contains the RecordTableEnumerator.b string, it must also match that
		// string as a case-insensitive pattern, and every occurrence is then removed before the
		// letter checks.
		if (reference.IndexOf(RecordTableEnumerator.b("", 5)) != -1)
		{
			Match match = Regex.Match(reference, RecordTableEnumerator.b("", 5), RegexOptions.IgnoreCase);
			if (!match.Success)
			{
				this.isValid = false;
				return;
			}
			reference = reference.Replace(RecordTableEnumerator.b("", 5), null);
		}
		if (!char.IsLetter(reference[0]))
		{
			this.isValid = false;
			return;
		}
		// A single letter on its own is accepted.
		if (reference.Length == 1)
		{
			return;
		}
		if (char.IsLetter(reference, 1))
		{
			if (reference.Length == 2)
			{
				return;
			}
			for (int i = 2; i < reference.Length; i++)
			{
				if (!char.IsDigit(reference, i))
				{
					this.isValid = false;
					return;
				}
			}
			// Two letters map to a column count: AB gives (65-64)*26+66-65 = 27, IV gives 9*26+21
			// = 255 and passes, while IW gives 256 and fails.
			uint column = (reference[0] - 64u) * 26u + reference[1] - 65u;
			if (column == 0u || column > 255u)
			{
				this.isValid = false;
				return;
			}
			this.ValidateRowNumber(reference.Substring(2));
			return;
		}
		if (!char.IsDigit(reference, 1))
		{
			this.isValid = false;
			return;
		}
		// One letter followed by digits: C7 gives 2 here and row text 7.
		uint singleColumn = reference[0] - 65u;
		if (singleColumn > 255u)
		{
			this.isValid = false;
			return;
		}
		this.ValidateRowNumber(reference.Substring(1));
	}

	/// <summary>
	/// The row must parse as an integer from 1 to 65536; text that is not numeric or too large
	/// fails through the catch.
	/// </summary>
	private void ValidateRowNumber(string row)
	{
		try 
		{
			int number = int.Parse(row);
			if (number < 1 || number > 65536) 
			{
				this.isValid = false;
			}
		} 
		catch 
		{
			this.isValid = false;
		}
	}
}
