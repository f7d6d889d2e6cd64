using System;
using System.Xml.Serialization;
using System.Diagnostics;
using RenvoNex.Implementation.Webservice;
using RenvoNex.Implementation.Webservice.Reference;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class CalendarPermission2 : CalendarPermissionBase2 {
    
    private RenvoNex.Implementation.Webservice.Reference.CalendarPermissionReadAccessType readAccess;
    
    private bool readItemsSpecified;
    
    private RenvoNex.Implementation.Webservice.Reference.CalendarPermissionLevelType level;
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public RenvoNex.Implementation.Webservice.Reference.CalendarPermissionReadAccessType GetReadAccess() {
        return this.readAccess;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public void SetReadAccess(RenvoNex.Implementation.Webservice.Reference.CalendarPermissionReadAccessType value) {
        this.readAccess = value;
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ReadItemsSpecified {
        get {
            return this.readItemsSpecified;
        }
        set {
            this.readItemsSpecified = value;
        }
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public RenvoNex.Implementation.Webservice.Reference.CalendarPermissionLevelType GetLevel() {
        return this.level;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public void SetLevel(RenvoNex.Implementation.Webservice.Reference.CalendarPermissionLevelType value) {
        this.level = value;
    }
}
