/*
 * Interprets a byte stream as PostScript-style tokens. ParseTable wraps the stream in a
 * PSTokenizer, and AddTable routes each token by its type, sending decoded operator names to
 * Host() and numbers to hmtxTable.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class ObjectInterpreter : sprẾ
{
	public ObjectInterpreter()
	{
	}
	public ObjectInterpreter(ItemCollection2 items) : base(items)
	{
	}
	protected override void AddTable(spr⃗ token)
	{
		PSTokenizer tokenizer = (PSTokenizer)token;
		PSObjectTypeEnum pSObjectTypeEnum = tokenizer.GetTokenType();
		switch (pSObjectTypeEnum)
		{
		case PSObjectTypeEnum.Name:
		{
			string str = tokenizer.ReadCommand();
			if (str != null)
			{
				Host().ᜀ(str);
				return;
			}
			RegisterName(str);
			return;
		}
		case PSObjectTypeEnum.Int:
			// Integers are widened to double to match the real-number path.
			hmtxTable.ᜀ((double)tokenizer.ReadInteger());
			return;
		case PSObjectTypeEnum.Real:
			hmtxTable.ᜀ(tokenizer.ReadReal());
			return;
		}
	}
	protected override spr⃗ ParseTable(ByteArrayStream stream)
	{
		return new PSTokenizer(stream);
	}
}
