/// <summary>
/// Contract for passing a text message along with the object that sent it.
/// </summary>
internal interface INotifier {
    void Notify(object sender, string message);
}
