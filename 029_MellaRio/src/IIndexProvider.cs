/// <summary>
/// GetIndex takes no arguments and returns an int.
/// </summary>
internal interface IIndexProvider
{
    int GetIndex();
}
