/// <summary>
/// Lets an object return the next object in a chain of the same interface.
/// </summary>
internal interface IChainable
{
    IChainable Next();
}
