/// <summary>
/// Single-method contract that turns an spr237 value into a double.
/// </summary>
internal interface IMeasurer {
    double Measure(spr237 value);
}
