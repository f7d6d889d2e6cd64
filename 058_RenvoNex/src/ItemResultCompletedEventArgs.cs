/*
 * Carries the outcome of an asynchronous item call as a raw result array, plus the error, cancel
 * flag and user state held by the base class.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
[DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal class ItemResultCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
	private object[] results;

	internal ItemResultCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public ItemResult GetItemResult()
	{
		// Throws if the call failed or was cancelled, before the first result is cast.
		base.RaiseExceptionIfNecessary();
		return (ItemResult)this.results[0];
	}
}
