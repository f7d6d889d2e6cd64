/// <summary>
/// Takes one IssueRecord per call and returns nothing, so a handler cannot report a result back.
/// </summary>
internal interface IMessageHandler
{
#if WELRITEC_IMESSAGEHANDLER_UNUSED // implemented and called by nothing built; IssueRecord is declared nowhere and settled by no twin (WT322 S32)
    void Handle(IssueRecord issue);
#endif
}
