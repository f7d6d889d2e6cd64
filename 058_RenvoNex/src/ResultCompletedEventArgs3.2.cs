/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
internal class ResultCompletedEventArgs3 : System.ComponentModel.AsyncCompletedEventArgs {

    private object[] results;

    internal ResultCompletedEventArgs3(object[] results, System.Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
        this.results = results;
    }

    /// <remarks/>
    public ResponseMessageType GetResult() {
        this.RaiseExceptionIfNecessary();
        return ((ResponseMessageType)(this.results[0]));
    }
}
