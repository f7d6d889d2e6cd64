using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

/// <summary>
/// Base for paging settings. MaxEntriesReturned is an XML attribute whose presence is governed by
/// MaxEntriesReturnedSpecified.
/// </summary>
[Serializable, DebuggerStepThrough, DesignerCategory("code"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053")]
internal abstract class PagingBase
{
	private int maxEntriesReturned;

	private bool maxEntriesReturnedField;

	[XmlAttribute]
	public int MaxEntriesReturned
	{
		get
		{
			return this.maxEntriesReturned;
		}
		set
		{
			this.maxEntriesReturned = value;
		}
	}

	/// <summary>
	/// XmlSerializer writes MaxEntriesReturned only when this is true, so a zero limit is sent only
	/// if this flag is set.
	/// </summary>
	[XmlIgnore]
	public bool MaxEntriesReturnedSpecified
	{
		get
		{
			return this.maxEntriesReturnedField;
		}
		set
		{
			this.maxEntriesReturnedField = value;
		}
	}

	protected PagingBase()
	{
	}
}
