internal partial class Limits
{
    /// <summary>
    /// Fixed item limit of 1000, shared through the partial Limits class.
    /// </summary>
    public const int MaxItems = 1000;
}
