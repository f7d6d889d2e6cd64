using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class SetUserOofSettingsRequest : AbstractItemBase {
    
    private MailboxAddress mailboxField;
    
    private SyncRequest userOofSettingsField;
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public MailboxAddress Mailbox {
        get {
            return this.mailboxField;
        }
        set {
            this.mailboxField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public SyncRequest UserOofSettings {
        get {
            return this.userOofSettingsField;
        }
        set {
            this.userOofSettingsField = value;
        }
    }
}
