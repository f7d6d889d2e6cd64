#pragma warning disable
using System;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

[System.Serializable]
[DebuggerStepThrough]
[GeneratedCode("wsdl", "2.0.50727.42")]
[DesignerCategory("code")]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemAttachment
{
	private FolderIdType source;

	private ItemId destination;

	private byte[] data;

	private ShareMode action;

	private bool isAssociated;

	private bool isAssociatedSpecified;

	public FolderIdType GetSource()
	{
		return source;
	}

	public void SetSource(FolderIdType A_0)
	{
		source = A_0;
	}

	public ItemId GetDestination()
	{
		return destination;
	}

	public void SetDestination(ItemId A_0)
	{
		destination = A_0;
	}

	[XmlElement(DataType="base64Binary")]
	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	[XmlAttribute]
	public ShareMode Action
	{
		get
		{
			return action;
		}
		set
		{
			action = value;
		}
	}

	[XmlAttribute]
	public bool IsAssociated
	{
		get
		{
			return isAssociated;
		}
		set
		{
			isAssociated = value;
		}
	}

	[XmlIgnore]
	public bool IsAssociatedSpecified
	{
		get
		{
			return isAssociatedSpecified;
		}
		set
		{
			isAssociatedSpecified = value;
		}
	}
}
