/// <summary>
/// Values run 0 to 8 without gaps. default(ErrorValue2) is Value0.
/// </summary>
internal enum ErrorValue2
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    // The callers' names, on the codes the code gives: CodeConverter.ByteToToken turns the file's error codes 0 (#NULL!),
    // 7 (#DIV/0!), 15 (#VALUE!), 23 (#REF!), 29 (#NAME?), 36 (#NUM!), 42 (#N/A) into 4, 0, 8, 6, 3, 5, 2 and
    // PageTableBuilder.WriteErrorCode writes them back by name; 1 is what the parsers return for no error; 7 is the one
    // left of the eight errors FormulaEvaluator7.ApplyArrayFunction lists (GettingData).
    DivisionByZero = Value0,
    Div0 = Value0,
    DivideByZero = Value0,
    None = Value1,
    NotAvailable = Value2,
    NA = Value2,
    Name = Value3,
    Null = Value4,
    Number = Value5,
    Num = Value5,
    NUM = Value5,
    InvalidNumber = Value5,
    Reference = Value6,
    Ref = Value6,
    GettingData = Value7,
    Value = Value8,
    VALUE = Value8,
    InvalidValue = Value8,
    // FIND/SEARCH and LOOKUP (FormulaEvaluator3.EvaluateFind): abex where the text is not found or the start is past its end
    // (#VALUE!), abey where LOOKUP finds no match (#N/A).
    abex = Value8,
    abey = Value2,
    // The upper-case names and the solvers' name for a result that does not converge (#NUM!, as Excel shows it).
    DIV0 = Value0,
    NAME = Value3,
    NULL = Value4,
    REF = Value6,
    NoConvergence = Value5,
    NotConverged = Value5,
    // The formula error token's names (ErrorPtg): the seven error texts. Its ErrorNull, ErrorNullIntersection and
    // ErrorSingleValue have no code of their own in the code and get none here.
    ErrorDivisionByZero = Value0,
    ErrorNotAvailable = Value2,
    ErrorNamedName = Value3,
    ErrorNumber = Value5,
    ErrorReferenceField = Value6,
    ErrorValue = Value8,
    // Names with no code in the code: values of their own outside 0-8. No writer writes the number itself (PageTableBuilder
    // and CodeConverter write errors by name and skip these; PackedRecord.ToNibble gives Spill the nibble 2 by name).
    Spill = 1000,
    Circular = 1001,
    Unknown = 1002,
    // ErrorToken's and the evaluators' other names of the same errors (#DIV/0!, #NAME?, #REF!)
    DivByZero = Value0,
    InvalidName = Value3,
    InvalidReference = Value6,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    ErrorNull = 1003,
    ErrorNullIntersection = 1004,
    ErrorSingleValue = 1005,
    InvalidArgument = 1006,
    NullRef = 1007
}
