/// <summary>
/// Values run 0 to 3 without gaps. default(BindingMode) is Mode0.
/// </summary>
internal enum BindingMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
}
