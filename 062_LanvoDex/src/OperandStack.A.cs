// The names the charstring interpreters (PdfContentProcessor, 015 ContentStreamProcessor) use for the operand
// stack: Pop takes the top number, Push puts a number, Clear empties the stack.
internal partial class OperandStack
{
    public double Pop()
    {
        return PopNumber();
    }

    public void Push(double value)
    {
        PushReal(value);
    }

    public void Clear()
    {
        Reset();
    }
}
