/*
 * XML-serializable response message in the Exchange messages namespace that adds a mailbox
 * identifier, held as an IdWrapper, to the common response fields of ResponseMessageBase.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[DebuggerStepThrough, DesignerCategory("code"), Serializable, GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class MailboxResponse : ResponseMessageBase
{
    private IdWrapper mailboxField;

    [System.Runtime.CompilerServices.SpecialName]
    public IdWrapper GetMailbox()
    {
        return this.mailboxField;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMailbox(IdWrapper value)
    {
        this.mailboxField = value;
    }
}
