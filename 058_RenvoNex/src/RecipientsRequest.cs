using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[DesignerCategory("code")]
[Serializable]
internal class RecipientsRequest : RequestBase
{
	/// <remarks />
	public FolderReference Mailbox
	{
		get
		{
			return this.mailbox;
		}
		set
		{
			this.mailbox = value;
		}
	}

	/// <remarks />
	public string Sender
	{
		get
		{
			return this.sender;
		}
		set
		{
			this.sender = value;
		}
	}

	/// <remarks />
	[XmlArrayItem("SmtpAddress", Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	public string[] Recipients
	{
		get
		{
			return this.recipients;
		}
		set
		{
			this.recipients = value;
		}
	}

	private FolderReference mailbox;

	private string sender;

	private string[] recipients;
}
