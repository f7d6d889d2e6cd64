using System.Xml.Serialization;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

[DebuggerStepThrough]
[Serializable]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("wsdl", "2.0.50727.42")]
[DesignerCategory("code")]
internal class RuleSyncState {
    
    private RuleSet sourceRulesField;
    
    private TypedValue targetRulesField;
    
    public RuleSet SourceRules {
        get {
            return this.sourceRulesField;
        }
        set {
            this.sourceRulesField = value;
        }
    }
    
    public TypedValue TargetRules {
        get {
            return this.targetRulesField;
        }
        set {
            this.targetRulesField = value;
        }
    }
}
