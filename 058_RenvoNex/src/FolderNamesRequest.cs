using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053"), DesignerCategory("code"), DebuggerStepThrough, Serializable, XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class FolderNamesRequest : RequestBase
{
	private string[] folderNamesField;

	private Mailbox mailboxField;

	[XmlArrayItem("FolderName", Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	public string[] FolderNames
	{
		get
		{
			return this.folderNamesField;
		}
		set
		{
			this.folderNamesField = value;
		}
	}

	public Mailbox Mailbox
	{
		get
		{
			return this.mailboxField;
		}
		set
		{
			this.mailboxField = value;
		}
	}
}
