/*
 * Holds one EmailAddressType mailbox under the Exchange messages namespace, reached only through a
 * get and set method pair.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class MailboxResponse : AbstractItemBase
{
	private EmailAddressType mailbox;

	public EmailAddressType GetMailbox()
	{
		return this.mailbox;
	}

	public void SetMailbox(EmailAddressType value)
	{
		this.mailbox = value;
	}
}
