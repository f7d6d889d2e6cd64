/*
 * Holds a sender, a recipient list and a reply-to value typed as MessageFlags, all under the
 * Exchange messages namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class MessageAddresses : AbstractItemBase
{
	private EmailAddressType sender;

	private EmailAddressType[] recipients;

	private MessageFlags replyTo;

	public EmailAddressType GetSender()
	{
		return this.sender;
	}

	public void SetSender(EmailAddressType value)
	{
		this.sender = value;
	}

	/// <summary>
	/// Recipients are written as Mailbox elements in the types namespace, and null entries are
	/// skipped instead of written as nil.
	/// </summary>
	[XmlArrayItem("Mailbox", Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	public EmailAddressType[] Recipients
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

	public MessageFlags GetReplyTo()
	{
		return this.replyTo;
	}

	public void SetReplyTo(MessageFlags value)
	{
		this.replyTo = value;
	}
}
