/// <summary>
/// Answers IsStListing with a boolean.
/// </summary>
internal interface IFlagProvider
{
    bool IsStListing();
}
