using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[System.Xml.Serialization.XmlRootAttribute("GetInboxRulesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", IsNullable=false)]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
internal class GetInboxRulesResponse : ResponseMessageBase3 {

    private bool outlookRuleBlobExistsField;

    private bool outlookRuleBlobExistsFieldSpecified;
    private ResultStatus[] inboxRulesField;

    public bool GetOutlookRuleBlobExists() {
        return this.outlookRuleBlobExistsField;
    }

    public void SetOutlookRuleBlobExists(bool value) {
        this.outlookRuleBlobExistsField = value;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool OutlookRuleBlobExistsSpecified {
        get {
            return this.outlookRuleBlobExistsFieldSpecified;
        }
        set {
            this.outlookRuleBlobExistsFieldSpecified = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlArrayAttribute()]
    [System.Xml.Serialization.XmlArrayItemAttribute("Rule", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public ResultStatus[] InboxRules {
        get {
            return this.inboxRulesField;
        }
        set {
            this.inboxRulesField = value;
        }
    }
}
