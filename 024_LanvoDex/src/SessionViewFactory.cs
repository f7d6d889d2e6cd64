/// <summary>
/// Holds a Session, created at construction and replaceable by SetSession, and builds each
/// SessionView from that session's alhd() result.
/// </summary>
internal class SessionViewFactory : ViewFactoryBase
{
    private Session session;

    [System.Runtime.CompilerServices.SpecialName]
    public Session GetSession()
    {
        return session;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSession(Session A_0)
    {
        session = A_0;
    }

    public override View CreateView()
    {
        // Uses whichever session is set at call time, so SetSession affects only later views.
        return new SessionView(session.alhd());
    }

    public SessionViewFactory()
    {
        session = new Session();
    }
}
