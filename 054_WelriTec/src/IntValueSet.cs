/// <summary>
/// Bundles three internal integer fields, with no logic or validation around them.
/// </summary>
internal class IntValueSet
{
    internal int FirstValue;
    internal int SecondValue;
    internal int ThirdValue;
}
