internal interface IProviderFactory
{
    /// <summary>
    /// Provides a transform matrix.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    TransformMatrix Effect();
}
