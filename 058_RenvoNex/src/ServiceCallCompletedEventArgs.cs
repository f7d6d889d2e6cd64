using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[DesignerCategory("code")]
[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
[DebuggerStepThrough]
internal class ServiceCallCompletedEventArgs : AsyncCompletedEventArgs
{
	internal ServiceCallCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public ItemResponseMessage GetResult()
	{
		base.RaiseExceptionIfNecessary();
		return (ItemResponseMessage)this.results[0];
	}

	private object[] results;
}
