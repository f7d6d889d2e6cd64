/*
 * Carries an asynchronous service call's outcome: the results array, plus the error, cancel flag
 * and user state kept by AsyncCompletedEventArgs.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

[DebuggerStepThrough, GeneratedCode("System.Web.Services", "2.0.50727.3053"), DesignerCategory("code")]
internal class ServiceCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ServiceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    /// <summary>
    /// RaiseExceptionIfNecessary throws when the call failed or was cancelled, so the cast runs
    /// only for a completed call; a first element of another type throws InvalidCastException.
    /// </summary>
    [SpecialName]
    public ExtendedResponseMessage GetResult()
    {
        base.RaiseExceptionIfNecessary();
        return (ExtendedResponseMessage) this.results[0];
    }
}
