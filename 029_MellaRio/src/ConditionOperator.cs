/// <summary>
/// Four contiguous codes, 0 to 3, under placeholder names only.
/// </summary>
internal enum ConditionOperator : int
{
    Operator0 = 0,
    Operator1 = 1,
    Operator2 = 2,
    Operator3 = 3
}
