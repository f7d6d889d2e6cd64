using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class RuleResponseInfo {

    private MailboxAddress responseRecipientField;

    private RenvoNex.Implementation.Webservice.Reference.ResponseTypeType responseTypeField;

    private bool responseTypeFieldSpecified;

    private System.DateTime lastResponseTimeField;

    private bool lastResponseTimeFieldSpecified;

    public MailboxAddress GetResponseRecipient() {
        return this.responseRecipientField;
    }

    public void SetResponseRecipient(MailboxAddress value) {
        this.responseRecipientField = value;
    }

    public RenvoNex.Implementation.Webservice.Reference.ResponseTypeType GetResponseType() {
        return this.responseTypeField;
    }

    public void SetResponseType(RenvoNex.Implementation.Webservice.Reference.ResponseTypeType value) {
        this.responseTypeField = value;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ResponseTypeSpecified {
        get {
            return this.responseTypeFieldSpecified;
        }
        set {
            this.responseTypeFieldSpecified = value;
        }
    }

    public System.DateTime GetLastResponseTime() {
        return this.lastResponseTimeField;
    }

    public void SetLastResponseTime(System.DateTime value) {
        this.lastResponseTimeField = value;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool LastResponseTimeSpecified {
        get {
            return this.lastResponseTimeFieldSpecified;
        }
        set {
            this.lastResponseTimeFieldSpecified = value;
        }
    }
}
