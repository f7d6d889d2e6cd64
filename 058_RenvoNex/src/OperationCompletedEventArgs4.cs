using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

[GeneratedCode("System.Web.Services", "2.0.50727.3053"), DesignerCategory("code"), DebuggerStepThrough]
internal class OperationCompletedEventArgs4 : AsyncCompletedEventArgs
{
    // Fields
    private object[] results;

    // Methods
    internal OperationCompletedEventArgs4(object[] args, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = args;
    }

    // Properties
    public OperationResponse Result
    {
        get
        {
            base.RaiseExceptionIfNecessary();
            return (OperationResponse)this.results[0];
        }
    }
}
