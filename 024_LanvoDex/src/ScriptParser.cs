/// <summary>
/// Turns a whitespace-separated script into a sequence of segment objects and runs them against a
/// stack of values. Tokenize splits the text, groups brace-delimited runs into TextSegment objects
/// and maps each other token to a segment type. ResolveSegments then applies each stack-aware
/// segment to a shared stack in order and returns the stack contents from bottom to top. The two
/// Parse methods chain these steps.
/// </summary>
internal class ScriptParser
{
	private static readonly char[] Separators;

	public static object[] ParseScript(string script)
	{
		// A fresh empty stack means the result holds only what the script's own segments leave
		// behind.
		return ResolveSegments(Tokenize(script), new System.Collections.Generic.Stack<object>());
	}

	/// <summary>
	/// The caller's stack is used as the starting state and is changed in place by the segments.
	/// </summary>
	public static object[] ParseWithStack(string script, System.Collections.Generic.Stack<object> stack)
	{
		return ResolveSegments(Tokenize(script), stack);
	}

	public static OpcodeBase[] Tokenize(string script)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		int num = 0;
		string text = string.Empty;
		// A script that opens with a brace but has trailing text after its last closing brace is
		// cut just after that brace, so "{a b} x" becomes "{a b}".
		if (script.StartsWith("{") && !script.EndsWith("}"))
		{
			int lastBrace = script.LastIndexOf('}');
			if (lastBrace > 0 && lastBrace < script.Length)
			{
				script = script.Substring(0, lastBrace + 1);
			}
		}
		script = script.Replace("\\", "{").Replace("\\", "}");
		script = script.Trim();
		// Outer braces are stripped before splitting. Runs of separators yield empty tokens, which
		// the loop skips.
		string[] tokens = script.Trim(new char[2] { '{', '}' }).Split(Separators);
		for (int i = 0; i < tokens.Length; i++)
		{
			string token = tokens[i];
			if (token == string.Empty || token == null)
			{
				continue;
			}
			// num tracks brace depth. A token opening a group starts accumulating text, and a
			// token that both opens and closes, such as "{x}", is emitted at once when depth
			// returns to zero.
			if (token[0] == '{')
			{
				num++;
				if (num > 1)
				{
					text += "{";
				}
				text += token;
				if (token[token.Length - 1] == '}')
				{
					num--;
					if (num == 0)
					{
						arrayList.Add(new TextSegment(new ExecutableNode(text)));
					}
				}
				continue;
			}
			// Inside an open group, tokens are joined with "{" rather than a space. For example,
			// "{a" then "b}" builds "{a{b}", which becomes one TextSegment when depth reaches
			// zero.
			if (num != 0)
			{
				text = text + "{" + token;
				if (token[token.Length - 1] == '}')
				{
					num--;
					if (num == 0)
					{
						arrayList.Add(new TextSegment(new ExecutableNode(text)));
						text = "";
					}
				}
				continue;
			}
			// Outside any group, each token that is not listed maps to its own segment type. The
			// "W" and "W*" tokens produce nothing.
			switch (token)
			{
				case "":
				case "W":
				case "W*":
					break;
				case "Q":
					arrayList.Add(new ImportSegment());
					break;
				case "BMC":
					arrayList.Add(new BreakSegment());
					break;
				case "ID":
					arrayList.Add(new IfSegment());
					break;
				case "cm":
					arrayList.Add(new ParenSegment());
					break;
				case "b":
					arrayList.Add(new DivideOperation());
					break;
				case "Tm":
					arrayList.Add(new LoopSegment());
					break;
				case ">>":
					arrayList.Add(new IdentifierSegment());
					break;
				case "b*":
					arrayList.Add(new AbsoluteOperator());
					break;
				case "EX":
					arrayList.Add(new CeilingOperator());
					break;
				case "Tc":
					arrayList.Add(new InstanceofSegment());
					break;
				case "J":
					arrayList.Add(new RoundOperator());
					break;
				case "s":
					arrayList.Add(new ReturnSegment());
					break;
				case "T*":
					arrayList.Add(new InSegment());
					break;
				case "h":
					arrayList.Add(new AssignSegment());
					break;
				case "BT":
					arrayList.Add(new SuperSegment());
					break;
				case "BI":
					arrayList.Add(new ConstSegment());
					break;
				case "BDC":
					arrayList.Add(new ExpOperator());
					break;
				case "ET":
					arrayList.Add(new BooleanSegment());
					break;
				case "cs":
					arrayList.Add(new DeleteSegment());
					break;
				case "ri":
					arrayList.Add(new FunctionSegment());
					break;
				case "B":
					arrayList.Add(new ToNumberOperation());
					break;
				case "BX":
					arrayList.Add(new VoidSegment());
					break;
				case "]":
					arrayList.Add(new NotEqualOperation());
					break;
				case "d":
					arrayList.Add(new ExportSegment());
					break;
				case "g":
					arrayList.Add(new GreaterEqualOperation());
					break;
				case "{}":
					arrayList.Add(new ObjectSegment());
					break;
				case "SCN":
					arrayList.Add(new LessOrEqualOperation());
					break;
				case "q":
					arrayList.Add(new ThrowSegment());
					break;
				case "CS":
					arrayList.Add(new NewSegment());
					break;
				case "TL":
					arrayList.Add(new ElseSegment());
					break;
				case "Ts":
					arrayList.Add(new OperatorSegment());
					break;
				case "scn":
					arrayList.Add(new SwitchSegment());
					break;
				case "Td":
					arrayList.Add(new SemicolonSegment());
					break;
				case "[":
					arrayList.Add(new BraceSegment());
					break;
				case "sc":
					arrayList.Add(new IfOperator());
					break;
				case "n":
					arrayList.Add(new ConditionalBranch());
					break;
				case "M":
					arrayList.Add(new WhileSegment());
					break;
				case "Tj":
					arrayList.Add(new NullSegment());
					break;
				case ">":
					arrayList.Add(new CommentSegment());
					break;
				case "<":
					arrayList.Add(new StringSegment());
					break;
				case "f":
					arrayList.Add(new RollOperator());
					break;
				case "<<":
					arrayList.Add(new ForSegment());
					break;
				// Unrecognised tokens become ParseFailure entries carrying the token text. If that
				// constructor throws, the token is dropped silently.
				default:
					try
					{
						arrayList.Add(new ParseFailure(token));
					}
					catch
					{
					}
					break;
			}
		}
		return (OpcodeBase[])arrayList.ToArray(typeof(OpcodeBase));
	}

	/// <summary>
	/// Segments are applied strictly in array order. Entries that do not implement IStackOperation
	/// are skipped and leave the stack unchanged.
	/// </summary>
	public static object[] ResolveSegments(OpcodeBase[] segments, System.Collections.Generic.Stack<object> stack)
	{
		int num = 0;
		while (num < segments.Length)
		{
			object obj = segments[num];
			if (obj is IStackOperation item)
			{
				item.__nb17ef6d19c7a5b1ee83b907c(stack);
			}
			num++;
		}
		// CopyTo fills the array from the top of the stack down, so the loop reverses it. For
		// example, pushes of 1, 2 and 3 copy as [3,2,1] and return as [1,2,3].
		object[] snapshot = new object[stack.Count];
		stack.CopyTo(snapshot, 0);
		object[] result = new object[snapshot.Length];
		for (int i = 0; i < snapshot.Length; i++)
		{
			result[i] = snapshot[snapshot.Length - i - 1];
		}
		return result;
	}

	static ScriptParser()
	{
		// Braces are not separators, so they stay attached to the tokens that Tokenize inspects.
		Separators = new char[4] { ' ', '\r', '\n', '\t' };
	}
}
