using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[System.Xml.Serialization.XmlRootAttribute("GetInboxRules", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", IsNullable=false)]
internal class GetInboxRulesRequest : AbstractItemBase {
    
    private string mailboxSmtpAddressField;
    
    public string MailboxSmtpAddress {
        get {
            return this.mailboxSmtpAddressField;
        }
        set {
            this.mailboxSmtpAddressField = value;
        }
    }
}
