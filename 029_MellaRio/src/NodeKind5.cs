// Class held by no folder: the kind of a formula operand (BoolValue, TextValue, ErrorValue,
// references, arrays, functions), written from the operand classes that return it and the code that tests it.
internal enum NodeKind5
{
    // 0 is the error kind: concatenation tests an evaluated operand for kind 0 and passes it through.
    Error = 0,
    Text = 1,
    String = 2,
    Boolean = 3,
    Number = 4,
    Reference = 5,
    Range = 6,
    Area = 7,
    Area3D = 8,
    CellArea = 9,
    Array = 10,
    ByteArray = 11,
    Name = 12,
    Function = 13,
    Binary = 14,
    ExactlyOne = 15,
}
