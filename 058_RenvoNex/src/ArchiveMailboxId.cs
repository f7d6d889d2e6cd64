#pragma warning disable
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[DebuggerStepThrough]
[System.Serializable]
internal class ArchiveMailboxId : FormatSettingsBase
{
	private string id;

	private string mailbox;

	private bool isArchive;

	private bool isArchiveSpecified;

	[XmlAttribute]
	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	[XmlAttribute]
	public string Mailbox
	{
		get
		{
			return mailbox;
		}
		set
		{
			mailbox = value;
		}
	}

	[XmlAttribute]
	public bool IsArchive
	{
		get
		{
			return isArchive;
		}
		set
		{
			isArchive = value;
		}
	}

	[XmlIgnore]
	public bool IsArchiveSpecified
	{
		get
		{
			return isArchiveSpecified;
		}
		set
		{
			isArchiveSpecified = value;
		}
	}
}
