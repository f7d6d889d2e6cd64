using System;
using System.Web.Services;
using System.Diagnostics;
using RenvoNex.Implementation.Webservice;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
internal class OperationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal OperationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public DeleteItemOperation Result() {
        this.RaiseExceptionIfNecessary();
        return ((DeleteItemOperation)(this.results[0]));
    }
}
