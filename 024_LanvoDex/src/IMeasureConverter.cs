/// <summary>
/// Extends CurveTerm with scaling a double and checking whether a value is valid.
/// </summary>
internal interface IMeasureConverter : CurveTerm
{
    double Scale(double value);

    bool IsValid(double value);
}
