/// <summary>
/// Two boolean enabled accessors, each paired with a method that applies a string value.
/// </summary>
internal interface IStringFlag
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsFirstEnabled();
    [System.Runtime.CompilerServices.SpecialName]
    bool IsSecondEnabled();
    void ApplyFirst(string value);
    void ApplySecond(string value);
}
