using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[GeneratedCode("System.Web.Services", "2.0.50727.3053"), DebuggerStepThrough, DesignerCategory("code")]
internal class OperationCompletedEventArgs4 : AsyncCompletedEventArgs
{
    private object[] results;

    internal OperationCompletedEventArgs4(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ServiceResponse GetResult()
    {
        base.RaiseExceptionIfNecessary();
        return (ServiceResponse) this.results[0];
    }
}
