/// <summary>
/// Three consecutive reserved codes from 1950 to 1952; zero is unnamed.
/// </summary>
internal enum ReservedCode : int
{
    Code1950 = 1950,

    Code1951 = 1951,

    Code1952 = 1952
}
