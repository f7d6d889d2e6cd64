/*
 * Carries the outcome of an asynchronous result-set call as a raw array, plus the error, cancel
 * flag and user state from the base class.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
[DebuggerStepThrough, GeneratedCode("System.Web.Services", "2.0.50727.3053"), DesignerCategory("code")]
internal class ResultSetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
	private object[] results;

	internal ResultSetCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public ResultSet GetResultSet()
	{
		// Throws on a failed or cancelled call before the first element is cast to ResultSet.
		base.RaiseExceptionIfNecessary();
		return (ResultSet)this.results[0];
	}
}
