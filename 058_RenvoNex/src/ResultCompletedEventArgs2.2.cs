using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[GeneratedCode("wsdl", "2.0.50727.42"), DesignerCategory("code"), DebuggerStepThrough]
internal class ResultCompletedEventArgs2 : AsyncCompletedEventArgs
{
	private object[] results;

	internal ResultCompletedEventArgs2(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public SearchMailboxesResponseMessageType Result
	{
		get
		{
			base.RaiseExceptionIfNecessary();
			return (SearchMailboxesResponseMessageType)this.results[0];
		}
	}
}
