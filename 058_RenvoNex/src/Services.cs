using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Web.Services.Description;
using System.Web.Services;

/// <remarks/>

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
internal class ResponseCompletedEventArgs3 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal ResponseCompletedEventArgs3(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }

    /// <remarks/>
    public ServiceResponseBase Result() {
        base.RaiseExceptionIfNecessary();
        return ((ServiceResponseBase)(this.results[0]));
    }
}

/// <remarks/>

