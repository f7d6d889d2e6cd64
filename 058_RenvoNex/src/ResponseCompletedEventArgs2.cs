using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

[DesignerCategory("code")]
[DebuggerStepThrough]
[GeneratedCode("wsdl", "2.0.50727.42")]
internal class ResponseCompletedEventArgs2 : AsyncCompletedEventArgs
{
	private object[] results;

	public UpdateInboxRulesResult GetResponse()
	{
		RaiseExceptionIfNecessary();
		return (UpdateInboxRulesResult)results[0];
	}

	internal ResponseCompletedEventArgs2(object[] results, Exception exception, bool cancelled, object userState)
		: base(exception, cancelled, userState)
	{
		this.results = results;
	}
}
