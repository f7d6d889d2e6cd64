/// <summary>
/// Single-method contract for anything that can supply one double value.
/// </summary>
internal interface IValueProvider {
    double GetValue();
}
