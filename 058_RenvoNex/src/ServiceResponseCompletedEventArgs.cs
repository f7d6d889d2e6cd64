using System;
using System.Web.Services;
using System.Diagnostics;
using RenvoNex.Implementation.Webservice;
using RenvoNex.Implementation.Webservice.Reference;

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
internal class ServiceResponseCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal ServiceResponseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public DeleteItemResponseMessage Response() {
        this.RaiseExceptionIfNecessary();
        return ((DeleteItemResponseMessage)(this.results[0]));
    }
}
