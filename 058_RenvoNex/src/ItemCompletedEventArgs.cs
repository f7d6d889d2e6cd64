using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

[DesignerCategory("code")]
[DebuggerStepThrough]
[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal class ItemCompletedEventArgs : AsyncCompletedEventArgs
{
	internal ItemCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	/// <remarks />
	public ResponseDiagnostics Result
	{
		get
		{
			RaiseExceptionIfNecessary();
			return (ResponseDiagnostics)this.results[0];
		}
	}

	private object[] results;
}
