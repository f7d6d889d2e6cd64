using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DebuggerStepThrough]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class Duration
{
    // Fields
    private DateTime start;
    private DateTime end;

    // Methods
    public Duration()
    {
    }

    // Properties
    public DateTime Start
    {
        get
        {
            return this.start;
        }
        set
        {
            this.start = value;
        }
    }

    public DateTime End
    {
        get
        {
            return this.end;
        }
        set
        {
            this.end = value;
        }
    }
}
