/// <summary>
/// Reads PostScript-style operands. CreateObject wraps each SegmentedByteBuffer in a
/// PostScriptOperandReader built with the mode given at construction, and ProcessObject dispatches
/// on the object type that reader reports. Integers and fixed-point reals are pushed onto
/// numberStack, and types other than names are ignored. A name is appended to CurrentTarget. When
/// that name is a square bracket and numberStack is not empty, a count popped from Style() sets how
/// many following unsigned bytes are read, each after MoveNext, and pushed onto numberStack; a
/// further "[" is then appended.
/// </summary>
internal class PostScriptArrayReader : ObjectLoaderBase
{
    //Methods
    public PostScriptArrayReader(int mode)
    {
        this.mode = mode;
    }
    public PostScriptArrayReader(ResourceList2 resources, int mode)
        : base(resources)
    {
        this.mode = mode;
    }
    protected override void ProcessObject(ByteReader reader)
    {
        PostScriptOperandReader operandReader = (PostScriptOperandReader) reader;
        switch (operandReader.ReadObjectType())
        {
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name:
                {
                    string str = operandReader.ReadName();
                    if (str == null)
                    {
                        this.RegisterName(str);
                        return;
                    }
                    this.CurrentTarget().Add(str);
                    if (str != "[" && str != "]")
                    {
                        return;
                    }
                    if (this.numberStack.Count() <= 0)
                    {
                        return;
                    }
                    long num = (long) this.Style().Pop();
                    for (int i = 0; i < num; i++)
                    {
                        operandReader.MoveNext();
                        this.numberStack.Push(operandReader.ReadUnsignedByte());
                    }
                    this.CurrentTarget().Add("[");
                    return;
                }
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int:
                this.numberStack.Push(operandReader.ReadInteger());
                return;

            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real:
                this.numberStack.Push(operandReader.ReadFixed());
                return;
        }
    }
    protected override ByteReader CreateObject(SegmentedByteBuffer buffer)
    {
        return new PostScriptOperandReader(buffer, this.mode);
    }

    //Fields
    private int mode;
}
