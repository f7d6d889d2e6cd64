using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel;
using System;
using System.CodeDom.Compiler;
using RenvoNex.Implementation.Webservice.Data;

[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
internal class RuleError {
    
    private RuleFieldURIType fieldUriField;
    
    private RuleValidationErrorCodeType errorCodeField;
    
    private string fieldValueField;
    
    private string errorMessageField;
    
    public RuleFieldURIType GetFieldUri() {
        return this.fieldUriField;
    }
    
    public void SetFieldUri(RuleFieldURIType value) {
        this.fieldUriField = value;
    }
    
    public RuleValidationErrorCodeType GetErrorCode() {
        return this.errorCodeField;
    }
    
    public void SetErrorCode(RuleValidationErrorCodeType value) {
        this.errorCodeField = value;
    }
    
    public string GetFieldValue() {
        return this.fieldValueField;
    }
    
    public void SetFieldValue(string value) {
        this.fieldValueField = value;
    }
    
    public string GetErrorMessage() {
        return this.errorMessageField;
    }
    
    public void SetErrorMessage(string value) {
        this.errorMessageField = value;
    }
}
