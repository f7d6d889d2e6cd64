#nullable disable

internal interface ICountable
{
    /// <summary>
    /// <para>
    /// Gets the index of the last character in the range.
    /// </para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    int LastIndex();
}
