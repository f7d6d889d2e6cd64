/// <summary>
/// Interprets a token stream: ApplyState wraps the data in a PostScriptTokenReader, and
/// CacheBase.Run then calls ExecuteObject for each token. Integer and real tokens are both pushed
/// onto the operand stack as reals. A non-null name is handed to the ForwardingNode given through
/// Session, so Session must be called before Run meets a name. Token types without a case leave the
/// stack unchanged.
/// </summary>
internal class PostScriptEvaluator : CacheBase
{
    protected override void ExecuteObject(CharStringReader reader)
    {
        PostScriptTokenReader obj = (PostScriptTokenReader)reader;
        LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum pSObjectTypeEnum = obj.ReadObjectType();
        string name;
        switch (pSObjectTypeEnum)
        {
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name:
                name = obj.ReadName();
                if (name != null)
                {
                    Clip().WriteText(name);
                    return;
                }
                RegisterOnce(name);
                break;
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int:
                operandStack.PushReal(obj.ReadNumber());
                break;
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real:
                operandStack.PushReal(obj.ReadReal());
                break;
        }
    }

    protected override CharStringReader ApplyState(SegmentedByteArray data)
    {
        return new PostScriptTokenReader(data);
    }
}
