/// <summary>
/// Implicit values Mode0 to Mode4 run 0 to 4.
/// </summary>
internal enum AlignMode
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4,
}
