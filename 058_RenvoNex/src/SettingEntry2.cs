using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class SettingEntry2 : ValueBase {
    
    private string nameField;
    
    private int positionField;
    
    public string Name() {
        return this.nameField;
    }
    
    public void SetLabel(string value) {
        this.nameField = value;
    }
    
    public int Position() {
        return this.positionField;
    }
    
    public void SetNumber(int value) {
        this.positionField = value;
    }
}
