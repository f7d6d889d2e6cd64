/*
 * Carries the outcome of an asynchronous folder call as a raw result array, plus the error, cancel
 * flag and user state kept by the base class.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
[DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal class FolderResultCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
	private object[] results;

	internal FolderResultCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public FolderResult GetFolderResult()
	{
		// Throws if the call failed or was cancelled, so the cast below is reached only after a
		// call that did neither.
		base.RaiseExceptionIfNecessary();
		return (FolderResult)this.results[0];
	}
}
