using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DebuggerStepThrough, Serializable, DesignerCategory("code")] 
internal class ValueContainer 
{ 
	private TenLevelCode item; 
	private string[] values; 
	public TenLevelCode Item 
	{ 
		get 
		{ 
			return this.item; 
		} 
		set 
		{ 
			this.item = value; 
		} 
	} 
	[XmlElement("Value", typeof(string))] 
	public string[] Value 
	{ 
		get 
		{ 
			return this.values; 
		} 
		set 
		{ 
			this.values = value; 
		} 
	} 
} 
