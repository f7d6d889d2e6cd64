/// <summary>
/// Receives IssueRecord values one at a time through a single Handle method.
/// </summary>
internal interface IMessageHandler
{
    void Handle(IssueRecord issue);
}
