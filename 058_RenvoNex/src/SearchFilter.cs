using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[Serializable]
internal class SearchFilter
{
	/// <remarks />
	[XmlElement("True", typeof(string))]
	[XmlChoiceIdentifier("ItemsElementName")]
	[XmlElement("RecipientIs", typeof(RecipientIsFilter))]
	[XmlElement("AllInternal", typeof(string))]
	[XmlElement("And", typeof(SearchFilter))]
	[XmlElement("SenderDepartments", typeof(SenderDepartmentsFilter))]
	public object[] Items
	{
		get
		{
			return this.items;
		}
		set
		{
			this.items = value;
		}
	}

	/// <remarks />
	[XmlElement("ItemsElementName")]
	[XmlIgnore]
	public RecordKind2[] ItemsElementName
	{
		get
		{
			return this.itemsElementName;
		}
		set
		{
			this.itemsElementName = value;
		}
	}

	private object[] items;

	private RecordKind2[] itemsElementName;
}
