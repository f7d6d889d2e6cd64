using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

/// <summary>
/// Adds an offset and base point to the paging limit. Both are written on every serialization.
/// </summary>
[Serializable, GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types"), DebuggerStepThrough, DesignerCategory("code")]
internal class IndexedPageView : PagingBase
{
	private int offsetField;

	private IndexBasePointType basePointField;

	/// <summary>
	/// No Specified flag exists here, so Offset is always written, even when it is zero.
	/// </summary>
	[XmlAttribute]
	public int Offset
	{
		get
		{
			return this.offsetField;
		}
		set
		{
			this.offsetField = value;
		}
	}

	[XmlAttribute]
	public IndexBasePointType BasePoint
	{
		get
		{
			return this.basePointField;
		}
		set
		{
			this.basePointField = value;
		}
	}
}
