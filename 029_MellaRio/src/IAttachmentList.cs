// Interface held by no folder: the base of the function operand-kind source BitSource, written from its callers
// (ArrayConstant reads the kind of each operand through it); every implementer (ModeCode, PackedCode, PackedBitVector,
// BytePairWrapper) declares the member.
internal interface IAttachmentList
{
    OperandKind DetailAt(int index);
}
