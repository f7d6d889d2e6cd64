/*
 * Parses a CID range block. Each value that the child CidValueParser finishes is wrapped as a
 * string-typed PostScript object and appended to the result array. The block closes on
 * endcidrange. Reset must run before children complete, because it creates the array that
 * OnChildCompleted appends to.
 */
using System.Text;

internal class CidRangeParser : BlockParser
{
	private ObjectArray result;

	public CidRangeParser(ParserContext context, BlockParser parent)
		: base(context, parent)
	{
		endTokens = new byte[1][] { Encoding.ASCII.GetBytes("endcidrange") };
		stopTokens = new byte[3][]
		{
			Encoding.ASCII.GetBytes("endcidchar"),
			Encoding.ASCII.GetBytes("endcidrange"),
			Encoding.ASCII.GetBytes("endcidchar")
		};
		SetChildParsers(new TokenParser[1] { new CidValueParser(context, this) });
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ObjectArray GetResult()
	{
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetResult(ObjectArray value)
	{
		result = value;
	}

	public override void Reset()
	{
		// A new array on each reset keeps values from a previous block out of this block's result.
		result = new ObjectArray();
		base.Reset();
	}

	protected override void OnToken(int token)
	{
		base.OnToken(token);
	}

	public override void OnChildCompleted(object child)
	{
		CidValueParser cidValueParser;
		// Other kinds of child go straight to the base handler and add nothing to the result.
		if ((cidValueParser = child as CidValueParser) != null)
		{
			PostScriptObject postScriptObject = new PostScriptObject();
			postScriptObject.SetValue(cidValueParser.GetValue());
			postScriptObject.SetType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
			GetResult().GetItems().Add(postScriptObject);
		}
		base.OnChildCompleted(child);
	}
}
