using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

/// <summary>
/// Reference to a mailbox through a single ReferenceItem, which is omitted from the XML when null.
/// </summary>
[Serializable, DesignerCategory("code"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types"), DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class MailboxReference : ReferenceBase
{
	private ReferenceItem referenceField;

	public ReferenceItem Reference
	{
		get
		{
			return this.referenceField;
		}
		set
		{
			this.referenceField = value;
		}
	}
}
