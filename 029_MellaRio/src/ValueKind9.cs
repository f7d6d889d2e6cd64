/// <summary>
/// Values run 0 to 3 without gaps. default(ValueKind9) is Kind0.
/// </summary>
internal enum ValueKind9
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    // The formula value kinds under the names the formula engine gives them, where the code numbers them: kind 0
    // is the error (FormulaEvaluator5.ReadDoubleMatrix/ReadDoubleCube test a range for kind 0 and return its
    // first cell as the ErrorPtg; the operand twins ScalarExpression/ConcatOperatorToken pass data type 0 on).
    Error = Kind0,
}
