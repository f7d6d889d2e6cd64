// Enum held by no folder: the formula error values of the evaluators (ErrorValue holds one, the functions
// return one as their result). Written from its callers: the numbers follow the casts in the evaluators
// ((ErrorValue3)0 where a count is too small (#DIV/0!), 2 for arrays of different size (#N/A), 3 for an
// unknown function name (#NAME?), 5 for a MEDIAN of nothing or a bad DATEDIF unit (#NUM!), 8 for text that
// is no date (#VALUE!)), which is the errors in alphabetical order; the callers' other names for the same
// error are aliases. A solver that does not converge gives #NUM!, as Excel shows it.
internal enum ErrorValue3
{
    None = -1,
    DivisionByZero = 0,
    Div0 = DivisionByZero,
    DivideByZero = DivisionByZero,
    GettingData = 1,
    NotAvailable = 2,
    NA = NotAvailable,
    Name = 3,
    Null = 4,
    Num = 5,
    Number = Num,
    InvalidNumber = Num,
    NoConvergence = Num,
    Ref = 6,
    Reference = Ref,
    Spill = 7,
    Value = 8,
    Circular = 9,
    Unknown = 10
}
