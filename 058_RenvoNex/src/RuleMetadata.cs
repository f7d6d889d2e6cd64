using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

[DebuggerStepThrough]
[Serializable]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DesignerCategory("code")]
internal class RuleMetadata {
    
    private string titleField;
    
    private string subjectField;
    
    private string ownerField;
    
    private bool isEnabledField;
    
    private bool isHiddenField;
    
    private bool isRequiredField;
    
    private bool isLockedField;
    
    private bool isDefaultField;
    
    public string Title {
        get {
            return titleField;
        }
        set {
            titleField = value;
        }
    }
    
    public string Subject {
        get {
            return subjectField;
        }
        set {
            subjectField = value;
        }
    }
    
    public string Owner {
        get {
            return ownerField;
        }
        set {
            ownerField = value;
        }
    }
    
    public bool IsEnabled {
        get {
            return isEnabledField;
        }
        set {
            isEnabledField = value;
        }
    }
    
    public bool IsHidden {
        get {
            return isHiddenField;
        }
        set {
            isHiddenField = value;
        }
    }
    
    public bool IsRequired {
        get {
            return isRequiredField;
        }
        set {
            isRequiredField = value;
        }
    }
    
    public bool IsLocked {
        get {
            return isLockedField;
        }
        set {
            isLockedField = value;
        }
    }
    
    public bool IsDefault {
        get {
            return isDefaultField;
        }
        set {
            isDefaultField = value;
        }
    }
}
