using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[GeneratedCode("wsdl", "2.0.50727.42"), DesignerCategory("code"), DebuggerStepThrough]
internal class ItemCompletedEventArgs3 : AsyncCompletedEventArgs
{
	private object[] results;

	internal ItemCompletedEventArgs3(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public GetUserSettingsResponseType Result
	{
		get
		{
			base.RaiseExceptionIfNecessary();
			return (GetUserSettingsResponseType)this.results[0];
		}
	}
}
