/// <summary>
/// Three consecutive limit codes from 32763 to 32765; the default, zero, is unnamed.
/// </summary>
internal enum LimitKind : int
{
    Limit32763 = 32763,

    Limit32764 = 32764,

    Limit32765 = 32765
}
