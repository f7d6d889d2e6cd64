/*
 * Interprets a small stack language. Parse turns program text into a flat array of operation
 * objects, and Execute runs them in order on a shared Stack<object>, returning its contents bottom
 * first. Brace blocks are not run while parsing: their text is kept whole as one operation that
 * others, such as IfOperator, can run later. Bare words are looked up in a lazily built static
 * name table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using mshtml;
using LanvoDex.Actions;

internal class ProgramInterpreter
{
	/// <summary>
	/// These characters split program text into tokens; a run of them yields empty tokens, which
	/// Parse skips.
	/// </summary>
	private static readonly char[] Separators;

	/// <summary>
	/// Built when Parse meets its first bare top-level token, then reused by every later call.
	/// </summary>
	private static Dictionary<string, int> operatorCodes;

	public static object[] Run(string program)
	{
		OperationBase[] programSource = Parse(program);
		return Execute(programSource, new Stack<object>());
	}

	/// <summary>
	/// The caller's stack is changed in place, and anything already on it appears at the start of
	/// the returned array.
	/// </summary>
	public static object[] Run(string program, Stack<object> stack)
	{
		OperationBase[] programSource = Parse(program);
		return Execute(programSource, stack);
	}

	public static OperationBase[] Parse(string program)
	{
		ArrayList operations = new ArrayList();
		int depth = 0;
		string block = string.Empty;
		// When text opens with a brace but has characters after its last closing brace, those
		// characters are cut off, so "{1 2} x" parses as "{1 2}".
		if (!program.EndsWith("}") && program.StartsWith("{"))
		{
			int lastBrace = program.LastIndexOf('}');
			if (lastBrace > 0 && lastBrace < program.Length)
			{
				program = program.Substring(0, lastBrace + 1);
			}
		}
		program = program.Replace("\r\n", "{").Replace("\n", "{");
		program = program.Trim();
		// Stripping the outer braces makes the program's body tokenised, instead of wrapped as one
		// block.
		string[] tokens = program.Trim(new char[2] { '{', '}' }).Split(Separators);
		for (int index = 0; index < tokens.Length; index++)
		{
			string token = tokens[index];
			if (token == string.Empty || token == null)
			{
				continue;
			}
			// A token starting with a brace opens a block, whose text is gathered unparsed until
			// depth returns to zero.
			if (token[0] == '{')
			{
				depth++;
				// Nested openings and later tokens inside a block are appended after the text from
				// PdfNamedAction.DecryptString; the outermost opening token is appended without
				// it.
				if (depth > 1)
				{
					block += PdfNamedAction.DecryptString("", 16);
				}
				block += token;
				// A token such as "{2}" opens and closes at once; for "{2" then "3}" the second
				// token closes it, and the whole text becomes one sprᮚ.
				if (token[token.Length - 1] == '}')
				{
					depth--;
					if (depth == 0)
					{
						operations.Add(new sprᮚ(new sprἝ(block)));
						block = "";
					}
				}
				continue;
			}
			if (depth != 0)
			{
				block = string.Concat(block, PdfNamedAction.DecryptString("", 16), token);
				if (token[token.Length - 1] == '}')
				{
					depth--;
					if (depth == 0)
					{
						operations.Add(new sprᮚ(new sprἝ(block)));
						block = "";
					}
				}
				continue;
			}
			// Every name added below must be distinct, since Dictionary.Add throws on a duplicate
			// key.
			if (operatorCodes == null)
			{
				Dictionary<string, int> codes = new Dictionary<string, int>(45);
				codes.Add("", 0);
				codes.Add(PdfNamedAction.DecryptString("", 16), 1);
				codes.Add(PdfNamedAction.DecryptString("", 16), 2);
				codes.Add(PdfNamedAction.DecryptString("", 16), 3);
				codes.Add("dup", 4);
				codes.Add("pop", 5);
				codes.Add("neg", 6);
				codes.Add("exit", 7);
				codes.Add(PdfNamedAction.DecryptString("", 16), 8);
				codes.Add(PdfNamedAction.DecryptString("", 16), 9);
				codes.Add(PdfNamedAction.DecryptString("", 16), 10);
				codes.Add(PdfNamedAction.DecryptString("", 16), 11);
				codes.Add(PdfNamedAction.DecryptString("", 16), 12);
				codes.Add(PdfNamedAction.DecryptString("", 16), 13);
				codes.Add(PdfNamedAction.DecryptString("", 16), 14);
				codes.Add(PdfNamedAction.DecryptString("", 16), 15);
				codes.Add("log", 16);
				codes.Add("exp", 17);
				codes.Add(PdfNamedAction.DecryptString("", 16), 18);
				codes.Add(PdfNamedAction.DecryptString("", 16), 19);
				codes.Add(PdfNamedAction.DecryptString("", 16), 20);
				codes.Add(PdfNamedAction.DecryptString("", 16), 21);
				codes.Add(PdfNamedAction.DecryptString("", 16), 22);
				codes.Add(PdfNamedAction.DecryptString("", 16), 23);
				codes.Add("sub", 24);
				codes.Add("for", 25);
				codes.Add(PdfNamedAction.DecryptString("", 16), 26);
				codes.Add(PdfNamedAction.DecryptString("", 16), 27);
				codes.Add(PdfNamedAction.DecryptString("", 16), 28);
				codes.Add(PdfNamedAction.DecryptString("", 16), 29);
				codes.Add(PdfNamedAction.DecryptString("", 16), 30);
				codes.Add("div", 31);
				codes.Add(PdfNamedAction.DecryptString("", 16), 32);
				codes.Add("add", 33);
				codes.Add(PdfNamedAction.DecryptString("", 16), 34);
				codes.Add(PdfNamedAction.DecryptString("", 16), 35);
				codes.Add(PdfNamedAction.DecryptString("", 16), 36);
				codes.Add("mod", 37);
				codes.Add("not", 38);
				codes.Add(PdfNamedAction.DecryptString("", 16), 39);
				codes.Add("def", 40);
				codes.Add(PdfNamedAction.DecryptString("", 16), 41);
				codes.Add(PdfNamedAction.DecryptString("", 16), 42);
				codes.Add(PdfNamedAction.DecryptString("", 16), 43);
				codes.Add(PdfNamedAction.DecryptString("", 16), 44);
				operatorCodes = codes;
			}
			int code;
			// Words missing from the table become sprᢹ operations holding the raw token.
			if (!operatorCodes.TryGetValue(token, out code))
			{
				operations.Add(new sprᢹ(token));
				continue;
			}
			// Codes 0, 43 and 44 match a name but add no operation, so those words are dropped.
			switch (code)
			{
			case 0:
				break;
			case 1:
				operations.Add(new sprᴀ());
				break;
			case 2:
				operations.Add(new sprᷭ());
				break;
			case 3:
				operations.Add(new po());
				break;
			case 4:
				operations.Add(new sprᜊ());
				break;
			case 5:
				operations.Add(new sprᴲ());
				break;
			case 6:
				operations.Add(new spr᩼());
				break;
			case 7:
				operations.Add(new sprᴒ());
				break;
			case 8:
				operations.Add(new sprᴀ());
				break;
			case 9:
				operations.Add(new sprᮾ());
				break;
			case 10:
				operations.Add(new sprῙ());
				break;
			case 11:
				operations.Add(new RoundOperator());
				break;
			case 12:
				operations.Add(new sprᥡ());
				break;
			case 13:
				operations.Add(new sprᩍ());
				break;
			case 14:
				operations.Add(new sprἈ());
				break;
			case 15:
				operations.Add(new sprᜍ());
				break;
			case 16:
				operations.Add(new uq());
				break;
			case 17:
				operations.Add(new ExpOperator());
				break;
			case 18:
				operations.Add(new sprᣇ());
				break;
			case 19:
				operations.Add(new gu());
				break;
			case 20:
				operations.Add(new sprằ());
				break;
			case 21:
				operations.Add(new cv());
				break;
			case 22:
				operations.Add(new fe());
				break;
			case 23:
				operations.Add(new sprẾ());
				break;
			case 24:
				operations.Add(new sprᲸ());
				break;
			case 25:
				operations.Add(new spr᬴());
				break;
			case 26:
				operations.Add(new sprἃ());
				break;
			case 27:
				operations.Add(new sprỊ());
				break;
			case 28:
				operations.Add(new pp());
				break;
			case 29:
				operations.Add(new eg());
				break;
			case 30:
				operations.Add(new sprῒ());
				break;
			case 31:
				operations.Add(new ur());
				break;
			case 32:
				operations.Add(new spr᪔());
				break;
			case 33:
				operations.Add(new sprᪧ());
				break;
			case 34:
				operations.Add(new sprᴯ());
				break;
			case 35:
				operations.Add(new IfOperator());
				break;
			case 36:
				operations.Add(new sprṣ());
				break;
			case 37:
				operations.Add(new sprᶥ());
				break;
			case 38:
				operations.Add(new sprᠼ());
				break;
			case 39:
				operations.Add(new sprᢨ());
				break;
			case 40:
				operations.Add(new sprẓ());
				break;
			case 41:
				operations.Add(new StackArrayBuilder());
				break;
			case 42:
				operations.Add(new sprᲝ());
				break;
			case 43:
			case 44:
				break;
			}
		}
		// ToArray with a type throws unless every element is an OperationBase, so each class added
		// above must derive from it.
		return (OperationBase[])operations.ToArray(typeof(OperationBase));
	}

	/// <summary>
	/// Operations that do not implement sprᾑ are skipped without error.
	/// </summary>
	public static object[] Execute(OperationBase[] operations, Stack<object> stack)
	{
		for (int index = 0; index < operations.Length; index++)
		{
			object item = operations[index];
			sprᾑ operation = item as sprᾑ;
			if (operation != null)
			{
				operation.Serialize(stack);
			}
		}
		// CopyTo writes the top of the stack first, so the copy is reversed: pushes of 1, 2, 3
		// give items [3, 2, 1] and a result of [1, 2, 3].
		object[] items = new object[stack.Count];
		stack.CopyTo(items, 0);
		object[] result = new object[items.Length];
		for (int index = 0; index < items.Length; index++)
		{
			result[index] = items[items.Length - index - 1];
		}
		return result;
	}

	static ProgramInterpreter()
	{
		Separators = new char[4] { ' ', '\r', '\n', '\t' };
	}
}
