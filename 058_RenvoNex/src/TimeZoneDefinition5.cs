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
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class TimeZoneDefinition5 {
    
    private Period[] periodsField;
    
    private TimeZoneDefinition4[] transitionsGroupsField;

    private TimeZoneDefinition4 firstTransitionsGroupField;
    
    private string idField;
    
    private string nameField;
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Period", IsNullable=false)]
    public Period[] Periods {
        get {
            return this.periodsField;
        }
        set {
            this.periodsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("TransitionsGroup", IsNullable=false)]
    public TimeZoneDefinition4[] TransitionsGroups {
        get {
            return this.transitionsGroupsField;
        }
        set {
            this.transitionsGroupsField = value;
        }
    }
    
    public TimeZoneDefinition4 DefaultTransitionsGroup() {
        return this.firstTransitionsGroupField;
    }
    
    public void SetTransitions(TimeZoneDefinition4 value) {
        this.firstTransitionsGroupField = value;
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
}
