using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[DebuggerStepThrough]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[Serializable]
internal class KeyValueItem : BaseSubscriptionRequest
{
	/// <remarks />
	public int Ordinal
	{
		get
		{
			return this.ordinal;
		}
		set
		{
			this.ordinal = value;
		}
	}

	/// <remarks />
	public string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}

	private int ordinal;

	private string label;
}
