using System;
using System.ComponentModel;

// Completed-event arguments of an asynchronous web-service proxy call, missing from the library's generated proxy;
// named only by the ChangeHandler delegate (Delegates.3.cs). Which call's result it carries no copy says, so it holds the
// results as its siblings (ResultSetCompletedEventArgs, ...) do and has no typed Result.
internal class GetResultCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal GetResultCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }
}
