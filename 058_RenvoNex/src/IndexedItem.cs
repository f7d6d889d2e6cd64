using System;
using System.Xml;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]

internal partial class IndexedItem : DataObject
{
    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetIndex()
    {
        return this.jqc;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetIndex(int value)
    {
        this.jqc = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public MonthName GetKind()
    {
        return this.jqd;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetKind(MonthName value)
    {
        this.jqd = value;
    }

    internal override RecurrenceRuleBase Build()
    {
        return new YearlyRecurrence(this.GetIndex(), (PermissionMask)((int)this.GetKind() + 1));
    }
}
