using System.Xml.Serialization;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

[DebuggerStepThrough]
[Serializable]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[XmlRoot("UpdateInboxRulesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", IsNullable=false)]
[GeneratedCode("xsd", "2.0.50727.42")]
[DesignerCategory("code")]
internal class UpdateInboxRulesResponse : ResponseMessageBase3 {
    
    private RuleOperationError[] ruleOperationErrorsField;
    
    [XmlArrayItem("RuleOperationError", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public RuleOperationError[] RuleOperationErrors {
        get {
            return ruleOperationErrorsField;
        }
        set {
            ruleOperationErrorsField = value;
        }
    }
}
