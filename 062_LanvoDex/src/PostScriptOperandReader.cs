/// <summary>
/// Reads PostScript tokens and pushes each integer or real onto the operand stack as a double,
/// adding every non-null name to Names(). The lexer is built with the option passed to the
/// constructor. When one particular decoded name arrives while operands are already on the stack,
/// it reads the next RepeatCount tokens as numbers, pushes them, and then records a second decoded
/// name.
/// </summary>
internal class PostScriptOperandReader : PostScriptInterpreterBase {
	private int lexerOption;

	public PostScriptOperandReader(int lexerOption)
	{
		this.lexerOption = lexerOption;
	}

	public PostScriptOperandReader(PostScriptContext context, int lexerOption)
		: base(context)
	{
		this.lexerOption = lexerOption;
	}

	protected override void ProcessToken(LexerBase token)
	{
		int b = 18;
		PostScriptLexer lexer = (PostScriptLexer)token;
		LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum pSObjectTypeEnum = lexer.TokenType();
		switch (pSObjectTypeEnum)
		{
		case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name:
		{
			string text = lexer.NameValue();
			if (text == null)
			{
				OnName(text);
				return;
			}
			Names().Add(text);
			// Both the name compared here and the one added after the loop are decoded with key
			// 18. The stack must already hold an operand for this branch to run.
			if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", b) && operandStack.Count() > 0)
			{
				long count = Context().RepeatCount();
				// The count comes from the context, so a zero or negative value reads no extra
				// tokens. Each pass advances the lexer before it takes the number.
				for (int i = 0; i < count; i++)
				{
					lexer.Next();
					operandStack.Push((double)lexer.NumberValue());
				}
				Names().Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", b));
			}
			break;
		}
		case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int:
			// Integers are widened to double so that the stack holds a single numeric type. Token
			// types other than names and numbers are ignored.
			operandStack.Push((double)lexer.IntValue());
			break;
		case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real:
			operandStack.Push(lexer.RealValue());
			break;
		}
	}

	protected override LexerBase CreateLexer(PostScriptSource source)
	{
		return new PostScriptLexer(source, lexerOption);
	}
}
