/// <summary>
/// Supplies an IEnabledState through a getter-style method.
/// </summary>
internal interface IProvider2
{
    [System.Runtime.CompilerServices.SpecialName]
    IEnabledState Content();
}
