/*
 * Holds an attachment's content id, data kind and content type under the Exchange messages
 * namespace, each read and written only through a get and set method pair.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class AttachmentContent : AbstractItemBase
{
	private string contentId;

	private SourceKind2 dataType;

	private bool dataTypeSpecified;

	private string contentType;

	public string GetContentId()
	{
		return this.contentId;
	}

	public void SetContentId(string value)
	{
		this.contentId = value;
	}

	public SourceKind2 GetDataType()
	{
		return this.dataType;
	}

	public void SetDataType(SourceKind2 value)
	{
		this.dataType = value;
	}

	/// <summary>
	/// XmlIgnore keeps this flag out of the XML. It records whether a data kind was given, because
	/// the enum field cannot be null and so cannot show that on its own.
	/// </summary>
	[XmlIgnore]
	public bool DataTypeSpecified
	{
		get
		{
			return this.dataTypeSpecified;
		}
		set
		{
			this.dataTypeSpecified = value;
		}
	}

	public string GetContentType()
	{
		return this.contentType;
	}

	public void SetContentType(string value)
	{
		this.contentType = value;
	}
}
