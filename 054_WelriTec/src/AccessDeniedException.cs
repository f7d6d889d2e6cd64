/// <summary>
/// Exception that passes a caller-supplied message and inner exception unchanged to
/// ApplicationException, and is marked serializable.
/// </summary>
[System.Serializable]
internal class AccessDeniedException : System.ApplicationException
{
    private const string LockedMessage =
        "Access denied because another caller has the file open and locked.";

    private const string LockedMessageFormat =
        "Access denied because another caller has the file open and locked. {0}.";

    public AccessDeniedException(string A_0, System.Exception A_1)
        : base(A_0, A_1)
    {
    }
}
