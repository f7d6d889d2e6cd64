/// <summary>
/// Exposes the next link of a chain, itself typed as IChainable.
/// </summary>
internal interface IChainable
{
    IChainable Chain();
}
