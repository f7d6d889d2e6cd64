// The operand stack under the names the 015 char-string interpreters call (PdfPageContentProcessor,
// RecordWriter, ActionDispatcher): their readable copies (ContentStreamProcessor) call Pop() and Push(value)
// there; the obfuscated names line up with the stack's declaration order (Count, Reset = ailu, PushReal = ailv,
// PeekType, PopNumber = ailx), so ailu is the reset of the stack (the DICT reader's ignored operators).
internal partial class OperandStack
{
    public void ailu()
    {
        Reset();
    }

    public double ailx()
    {
        return Pop();
    }

    public void ailv(double value)
    {
        Push(value);
    }
}
