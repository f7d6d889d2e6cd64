/// <summary>
/// Two formula flags, both turned on when an instance is created.
/// </summary>
internal class FormulaOptions
{
    internal bool AllowLiterals;

    internal bool AllowUnresolved;

    internal FormulaOptions() 
    {
        AllowLiterals = true;
        AllowUnresolved = true;
    }
}
