using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

/// <summary>
/// Size bounds. Either end may be left out, giving an open-ended range.
/// </summary>
[Serializable, GeneratedCode("xsd", "2.0.50727.42"), DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class SizeRange
{
	private int minimumSizeField;

	private bool minimumSizeFieldSpecified;

	private int maximumSizeField;

	private bool maximumSizeFieldSpecified;

	public int MinimumSize
	{
		get
		{
			return this.minimumSizeField;
		}
		set
		{
			this.minimumSizeField = value;
		}
	}

	/// <summary>
	/// Must be set for MinimumSize to serialize, so a zero minimum and no minimum stay distinct.
	/// </summary>
	[XmlIgnore]
	public bool MinimumSizeSpecified
	{
		get
		{
			return this.minimumSizeFieldSpecified;
		}
		set
		{
			this.minimumSizeFieldSpecified = value;
		}
	}

	public int MaximumSize
	{
		get
		{
			return this.maximumSizeField;
		}
		set
		{
			this.maximumSizeField = value;
		}
	}

	/// <summary>
	/// Leave this false to omit the upper bound, even when MaximumSize holds a value.
	/// </summary>
	[XmlIgnore]
	public bool MaximumSizeSpecified
	{
		get
		{
			return this.maximumSizeFieldSpecified;
		}
		set
		{
			this.maximumSizeFieldSpecified = value;
		}
	}
}
