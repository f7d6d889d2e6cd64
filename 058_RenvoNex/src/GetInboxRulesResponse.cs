using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[System.Xml.Serialization.XmlRootAttribute("GetInboxRulesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", IsNullable=false)]
internal class GetInboxRulesResponse : ResponseBase {
    
    private bool outlookRuleBlobExistsField;
    
    private bool outlookRuleBlobExistsFieldSpecified;
    
    private RuleType[] inboxRulesField;
    
    public bool OutlookRuleBlobExists {
        get {
            return this.outlookRuleBlobExistsField;
        }
        set {
            this.outlookRuleBlobExistsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool OutlookRuleBlobExistsSpecified {
        get {
            return this.outlookRuleBlobExistsFieldSpecified;
        }
        set {
            this.outlookRuleBlobExistsFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Rule", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public RuleType[] InboxRules {
        get {
            return this.inboxRulesField;
        }
        set {
            this.inboxRulesField = value;
        }
    }
}
