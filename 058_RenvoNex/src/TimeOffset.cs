using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DesignerCategory("code"), DebuggerStepThrough, Serializable] 
internal class TimeOffset 
{ 
	private string offset; 
	private object item; 
	private DateTime time; 
	private string timeZoneName; 
	[XmlElement(DataType="duration")] 
	public string Offset 
	{ 
		get 
		{ 
			return this.offset; 
		} 
		set 
		{ 
			this.offset = value; 
		} 
	} 
	[XmlElement("AbsoluteDate", typeof(DateTime), DataType="date")] 
	public object Item 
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
	[XmlElement(DataType="time")] 
	public DateTime Time 
	{ 
		get 
		{ 
			return this.time; 
		} 
		set 
		{ 
			this.time = value; 
		} 
	} 
	[XmlAttribute] 
	public string TimeZoneName 
	{ 
		get 
		{ 
			return this.timeZoneName; 
		} 
		set 
		{ 
			this.timeZoneName = value; 
		} 
	} 
} 
