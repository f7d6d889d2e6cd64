/*
 * Event data for an asynchronous web-service call that completed, wrapping the raw results array
 * and exposing its first item as a FolderResponse.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

[DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal class ResponseCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ResponseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FolderResponse GetResponse()
    {
        // Throws if the call failed or was cancelled, so a failed call never reaches the cast
        // below.
        base.RaiseExceptionIfNecessary();
        // Only the first result is used; a value of another type makes the cast throw.
        return (FolderResponse) this.results[0];
    }
}
