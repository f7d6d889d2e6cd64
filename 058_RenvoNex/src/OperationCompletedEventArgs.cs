using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

[GeneratedCode("System.Web.Services", "2.0.50727.3053")]
[DesignerCategory("code")]
[DebuggerStepThrough]
internal class OperationCompletedEventArgs : AsyncCompletedEventArgs
{
	internal OperationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	/// <remarks />
	public ServiceResponse Result
	{
		get
		{
			RaiseExceptionIfNecessary();
			return (ServiceResponse)this.results[0];
		}
	}

	private object[] results;
}
