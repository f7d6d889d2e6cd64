using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
internal class ConvertIdResponseMessage : ResponseBase
{
	public FormatSettingsBase GetResponseData()
	{
		return this.responseData;
	}

	public void SetResponseData(FormatSettingsBase value)
	{
		this.responseData = value;
	}

	private FormatSettingsBase responseData;
}
