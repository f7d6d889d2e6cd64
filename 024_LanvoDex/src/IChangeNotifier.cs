/// <summary>
/// Lets callers add and remove a ChangeArgs handler through a pair of subscribe and unsubscribe
/// methods.
/// </summary>
internal interface IChangeNotifier
{
    [System.Runtime.CompilerServices.SpecialName]
    void SubscribeChanged(ChangeArgs handler);

    [System.Runtime.CompilerServices.SpecialName]
    void UnsubscribeChanged(ChangeArgs handler);
}
