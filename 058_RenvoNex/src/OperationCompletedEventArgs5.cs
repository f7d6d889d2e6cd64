using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
[DesignerCategory("code")]
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
[DebuggerStepThrough]
internal class OperationCompletedEventArgs5 : AsyncCompletedEventArgs {
	private object[] results;
	internal OperationCompletedEventArgs5(object[] A_0, Exception A_1, bool A_2, object A_3) : base(A_1, A_2, A_3) {
		this.results = A_0;
	}
	public OperationResult2 GetResult() {
		base.RaiseExceptionIfNecessary();
		return (OperationResult2)this.results[0];
	}
}
