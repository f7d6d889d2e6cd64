using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// Message-namespace response base that adds a mailbox address to the common response fields.
/// </summary>
[Serializable, DesignerCategory("code")]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough]
internal abstract class ItemResponseBase2 : ResponseMessageBase
{
    private MailboxAddress responseAddressField;

    protected ItemResponseBase2()
    {
    }

    public MailboxAddress GetResponseAddress()
    {
        return this.responseAddressField;
    }

    public void SetResponseAddress(MailboxAddress value)
    {
        this.responseAddressField = value;
    }
}
