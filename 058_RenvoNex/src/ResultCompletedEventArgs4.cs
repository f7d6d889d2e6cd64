using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
internal class ResultCompletedEventArgs4 : System.ComponentModel.AsyncCompletedEventArgs
{
    private object[] results;
    
    internal ResultCompletedEventArgs4(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState)
    {
        this.results = results;
    }
    
    public UpdateInboxRulesResponse GetResult()
    {
        this.RaiseExceptionIfNecessary();
        return ((UpdateInboxRulesResponse)(this.results[0]));
    }
}
