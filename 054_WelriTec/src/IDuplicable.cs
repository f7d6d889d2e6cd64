#nullable disable

internal interface IDuplicable
{
    /// <summary>
    /// <para>Gets empty DataReader.</para>
    /// </summary>
    IDuplicable Duplicate();
}
