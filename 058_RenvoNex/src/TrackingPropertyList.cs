#pragma warning disable
using System;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

[GeneratedCode("wsdl", "2.0.50727.42")]
[DesignerCategory("code")]
[DebuggerStepThrough]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[System.Serializable]
internal class TrackingPropertyList
{
	private TextPair[] items;

	[XmlElement("TrackingPropertyType")]
	public TextPair[] Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}
}
