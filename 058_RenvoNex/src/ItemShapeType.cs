using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough, Serializable, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")] 
internal class ItemShapeType : FolderTarget 
{ 
	private string name; 
	[XmlAttribute] 
	public string Name 
	{ 
		get 
		{ 
			return this.name; 
		} 
		set 
		{ 
			this.name = value; 
		} 
	} 
} 
