using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

[DebuggerStepThrough]
[DesignerCategory("code")]
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal class ResultCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ResultCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) =>
        this.results = results;

    public ServiceMessageThree GetResult()
    {
        RaiseExceptionIfNecessary();
        return (ServiceMessageThree)this.results[0];
    }
}
