using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

[GeneratedCode("System.Web.Services", "2.0.50727.3053"), DebuggerStepThrough, DesignerCategory("code")]
internal class ResultCompletedEventArgs5 : AsyncCompletedEventArgs
{
    private object[] results;

    internal ResultCompletedEventArgs5(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CreateItemResponseMessage GetResult()
    {
        base.RaiseExceptionIfNecessary();
        return (CreateItemResponseMessage) this.results[0];
    }
}
