using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053")]
[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal partial class IndexedValue : IndexedEntity
{
    [SpecialName]
    public int Number()
    {
        while (true)
        {
            while (true)
            {
                return this.number;
            }
        }
    }

    [SpecialName]
    public void SetNumber(int value)
    {
        while (true)
        {
            while (true)
            {
                this.number = value;
                return;
            }
        }
    }

    internal override RecurrencePattern ToIndexedValue()
    {
        while (true)
        {
            while (true)
            {
                return new DayRecurrenceRule(this.Number(), this.GetIndex());
            }
        }
    }
}
