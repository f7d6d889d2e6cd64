using System;
using System.Xml;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[global::System.SerializableAttribute()]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.ComponentModel.DesignerCategoryAttribute("code")]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal partial class ScalarItem : DataRecord
{
    /// <summary>
    /// Gets the amount.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetAmount()
    {
        return this.jqh;
    }

    /// <summary>
    /// Sets the amount.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetAmount(int value)
    {
        // Any int is accepted, including zero and negative values.
        this.jqh = value;
    }

    internal override RecurrenceRuleBase Build()
    {
        // The amount (the day of the month) is passed as is with no range check; the second
        // argument is the count the interval record base holds.
        return new RecurrenceDayRule(this.GetAmount(), GetCount());
    }
}
