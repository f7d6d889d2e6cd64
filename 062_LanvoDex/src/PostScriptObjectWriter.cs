/*
 * Runs charstring tokens by reading them through PostScriptObject. Integers are pushed as doubles
 * on the operand stack, and names are passed on for execution.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PostScriptObjectWriter : CacheBase
{
	public PostScriptObjectWriter()
	{
	}

	public PostScriptObjectWriter(InterpreterState state)
		: base(state)
	{
	}

	protected override void ExecuteObject(CharStringReader reader)
	{
		// The cast needs the reader to be a PostScriptObject, such as one made by ApplyState. Any
		// other reader throws InvalidCastException.
		PostScriptObject postScriptObject = (PostScriptObject)reader;
		PSObjectTypeEnum objectType = postScriptObject.GetObjectType();
		switch (objectType)
		{
		case PSObjectTypeEnum.Name:
		{
			string text = postScriptObject.ReadString();
			// A non-null name runs as an operator. Only a null result reaches RegisterOnce.
			if (text != null)
			{
				Clip().Execute(text);
				return;
			}
			RegisterOnce(text);
			break;
		}
		case PSObjectTypeEnum.Int:
			operandStack.Push((double)postScriptObject.ReadInteger());
			break;
		case PSObjectTypeEnum.Real:
			operandStack.Push(postScriptObject.ReadReal());
			break;
		}
	}

	protected override CharStringReader ApplyState(SegmentedByteArray data)
	{
		return new PostScriptObject(data);
	}
}
