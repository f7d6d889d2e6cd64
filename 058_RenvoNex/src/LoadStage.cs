/// <summary>
/// NotStarted is 0, so a new field starts in that state.
/// </summary>
internal enum LoadStage
{
    NotStarted,
    Loading,
    Loaded,
    Failed,
    // The kinds of an IMAP server reply line the reply readers name: "* ..." (untagged), "A001 ..." (tagged), "+ ..." (continuation).
    Untagged = NotStarted,
    Tagged = Loading,
    Continuation = Loaded,
}
