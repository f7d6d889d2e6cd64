using System;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
internal class ResultCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal ResultCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public ResponseMessage Result() {
        base.RaiseExceptionIfNecessary();
        return ((ResponseMessage)(this.results[0]));
    }
}
