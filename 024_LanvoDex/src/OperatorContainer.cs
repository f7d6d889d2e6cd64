/// <summary>
/// Holds a ByteBuffer5 array that starts out empty rather than null.
/// </summary>
internal class OperatorContainer
{
    public ByteBuffer5[] Operators;

    public OperatorContainer()
    {
        Operators = new ByteBuffer5[0];
    }
}
