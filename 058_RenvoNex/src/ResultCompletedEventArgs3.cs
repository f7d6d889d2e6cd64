/*
 * Carries the outcome of an asynchronous sharing-folder call as a raw result array, alongside the
 * error, cancel flag and user state kept by the base.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
[DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal class ResultCompletedEventArgs3 : System.ComponentModel.AsyncCompletedEventArgs
{
	private object[] results;

	internal ResultCompletedEventArgs3(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public GetSharingFolderResponseMessage GetResult()
	{
		// Throws if the call failed or was cancelled, so a result is cast only after a call that
		// did neither.
		base.RaiseExceptionIfNecessary();
		return (GetSharingFolderResponseMessage)this.results[0];
	}
}
