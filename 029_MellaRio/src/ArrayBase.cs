// Class held by no folder: the base of the operands that carry their value or reference themselves
// (BoolValue, TextValue, ErrorValue, ArrayConstant, ByteSegment, ReferenceFormula, Reference3D), written
// from them: an Operand that can say whether it is a single value.
internal abstract class ArrayBase : Operand
{
    public virtual bool IsScalar()
    {
        return false;
    }
}
