using System;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core;

internal partial class StringValue : ExprNode
{
	public StringValue(string arg)
	{
		text = arg;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Text(string value)
	{
		text = value;
	}

	public override SlotKind Kind
	{
		get { return SlotKind.Text; }
	}

	public override object Value
	{
		get { return text; }
	}

	public override byte Priority
	{
		get { return 23; }
	}

	public override bool AttachCell(Cell3 operand)
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool CreateContext()
	{
		return true;
	}

	public override DoubleConstant ToNumber(ParseContext dataEvaluator, Binding referenced)
	{
		if (FormulaEvaluator5.HasFlagOne(referenced))
		{
			return FormulaEvaluator5.ParseValue(text, dataEvaluator);
		}
		return null;
	}

	public override StringValue Lookup(ParseContext first)
	{
		return this;
	}

	public override BoolValue ToBoolean(ParseContext evaluator)
	{
		switch (text.ToUpper())
		{
			case "TRUE":
				return new BoolValue(true);
			case "FALSE":
				return new BoolValue(false);
		}
		return null;
	}

	/// <summary>
	/// Appends string representation.
	/// </summary>
	/// <param name="sb">string builder to append</param>
	/// <param name="evaluator">evaluator cell</param>
	public override void AppendTo(StringBuilder sb, ParseContext evaluator)
	{
		sb.Append('"');
		sb.Append(text.Replace(Replacement.DoubleQuote, Replacement.DoubleQuoteReplaced));
		sb.Append('"');
	}

	/// <summary>
	/// Builds the match pattern from the text.
	/// </summary>
	/// <param name="evaluator">context that creates the pattern</param>
	public void Prepare(ParseContext evaluator)
	{
		if (text != null && text != "")
		{
			pattern = evaluator.CreatePattern(text);
		}
	}

	/// <summary>
	/// Checks for equality.
	/// </summary>
	/// <param name="operand">operand to tst</param>
	/// <returns><c>true</c> if equal; otherwise, <c>false</c></returns>
	public bool IsSameAs(StringValue operand)
	{
		if (pattern != null)
		{
			return Matches(pattern, operand.text);
		}
		if (operand.pattern != null)
		{
			return Matches(operand.pattern, text);
		}
		return string.Compare(text, operand.text, true) == 0;
	}

	/// <summary>
	/// Checks for equality.
	/// </summary>
	/// <param name="pattern">pattern</param>
	/// <param name="text">text</param>
	/// <returns><c>true</c> if equal; otherwise, <c>false</c></returns>
	private static bool Matches(object pattern, string text)
	{
		if (pattern is Regex)
		{
			return ((Regex)pattern).IsMatch(text);
		}
		return string.Compare((string)pattern, text, true) == 0;
	}


	static StringValue()
	{
		empty = new StringValue("");
	}
}
