/*
 * Defines an exception whose message and inner exception are passed unchanged to
 * ApplicationException.
 */
using System;

[Serializable]
internal class AccessDeniedException: ApplicationException
{
    const string ACCESS_DENIED_MSG_FULLPATH = "Access denied because another caller has the file open and locked.";
    const string ACCESS_DENIED_MSG = "Access denied because another caller has the file open and locked. {0}.";
    public AccessDeniedException(string message, Exception exception)
        : base(message, exception)
    { 
    }
}
