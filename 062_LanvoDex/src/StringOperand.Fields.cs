// The field half of 015 StringOperand (the calculator's { ... } procedure operand; its other half is held nowhere): the procedure body as the instructions StringTable.Tokenize makes of it, which ProcessStack runs on the stack.
internal partial class StringOperand
{
    private ArgumentConverterBase[] pName;
}
