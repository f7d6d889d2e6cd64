using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
internal class OperationCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
	
	private object[] results;
	
	internal OperationCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
			base(exception, cancelled, userState) {
		this.results = results;
	}
	
	public OperationResult Result {
		get {
			this.RaiseExceptionIfNecessary();
			return ((OperationResult)(this.results[0]));
		}
	}
}
