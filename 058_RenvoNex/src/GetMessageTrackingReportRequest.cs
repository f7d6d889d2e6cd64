using System.Xml.Serialization;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Security;
using System.Xml;
using System.Diagnostics;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class GetMessageTrackingReportRequest : RequestBase {
    
    private string subjectField;
    
    private RenvoNex.Outlook.MessageTrackingReportTemplateType messageTrackingReportTemplateTypeField;
    
    private Mailbox filterField;
    
    private string reasonField;
    
    private bool flagField;
    
    private bool returnQueueEventsField;
    
    private string labelField;
    
    private ExtendedProperty[] propertiesField;
    
    /// <remarks/>
    public string GetSubject() {
        return this.subjectField;
    }
    
    /// <remarks/>
    public void SetSubject(string value) {
        this.subjectField = value;
    }
    
    /// <remarks/>
    public RenvoNex.Outlook.MessageTrackingReportTemplateType GetTemplateType() {
        return this.messageTrackingReportTemplateTypeField;
    }
    
    /// <remarks/>
    public void SetTemplateType(RenvoNex.Outlook.MessageTrackingReportTemplateType value) {
        this.messageTrackingReportTemplateTypeField = value;
    }
    
    /// <remarks/>
    public Mailbox GetFilter() {
        return this.filterField;
    }
    
    /// <remarks/>
    public void SetFilter(Mailbox value) {
        this.filterField = value;
    }
    
    /// <remarks/>
    public string GetReason() {
        return this.reasonField;
    }
    
    /// <remarks/>
    public void SetReason(string value) {
        this.reasonField = value;
    }
    
    /// <remarks/>
    public bool GetFlag() {
        return this.flagField;
    }
    
    /// <remarks/>
    public void SetFlag(bool value) {
        this.flagField = value;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ReturnQueueEventsSpecified {
        get {
            return this.returnQueueEventsField;
        }
        set {
            this.returnQueueEventsField = value;
        }
    }
    
    /// <remarks/>
    public string GetLabel() {
        return this.labelField;
    }
    
    /// <remarks/>
    public void SetLabel(string value) {
        this.labelField = value;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public ExtendedProperty[] Properties {
        get {
            return this.propertiesField;
        }
        set {
            this.propertiesField = value;
        }
    }
}
