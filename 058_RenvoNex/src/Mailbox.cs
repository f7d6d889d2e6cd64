using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

/// <summary>
/// Mailbox address. The string members and ItemId are omitted when null, and MailboxType is written
/// only when flagged.
/// </summary>
[Serializable, GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types"), DebuggerStepThrough, DesignerCategory("code")]
internal class Mailbox : AddressBase
{
	private string nameField;

	private string emailAddressField;

	private string routingTypeField;

	private MailboxKind mailboxTypeField;

	private bool mailboxTypeFieldSpecified;

	private ItemIdentifier itemIdField;

	public string Name
	{
		get
		{
			return this.nameField;
		}
		set
		{
			this.nameField = value;
		}
	}

	public string EmailAddress
	{
		get
		{
			return this.emailAddressField;
		}
		set
		{
			this.emailAddressField = value;
		}
	}

	public string RoutingType
	{
		get
		{
			return this.routingTypeField;
		}
		set
		{
			this.routingTypeField = value;
		}
	}

	public MailboxKind MailboxType
	{
		get
		{
			return this.mailboxTypeField;
		}
		set
		{
			this.mailboxTypeField = value;
		}
	}

	/// <summary>
	/// MailboxType is value-typed, so this flag is the only way to leave it out of the XML. Set it
	/// together with MailboxType.
	/// </summary>
	[XmlIgnore]
	public bool MailboxTypeSpecified
	{
		get
		{
			return this.mailboxTypeFieldSpecified;
		}
		set
		{
			this.mailboxTypeFieldSpecified = value;
		}
	}

	public ItemIdentifier ItemId
	{
		get
		{
			return this.itemIdField;
		}
		set
		{
			this.itemIdField = value;
		}
	}
}
