using System;

namespace TordeVio
{
    [Serializable]
    class FileLockedException : ApplicationException
{
    private const string AccessDeniedMessage = "Access denied because another caller has the file open and locked.";

    private const string AccessDeniedFormatMessage = "Access denied because another caller has the file open and locked. {0}.";

    public FileLockedException(string message, Exception innerException) : base(message, innerException)
    {
            // do nothing
    }
}
}
