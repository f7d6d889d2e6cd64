using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("wsdl", "2.0.50727.42")]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[DesignerCategory("code")]
internal class TypedValue
{
    private string stringValue;
    private int intValue;
    private long longValue;

    public string GetStringValue()
    {
        return this.stringValue;
    }

    public void SetStringValue(string value)
    {
        this.stringValue = value;
    }

    public int GetIntValue()
    {
        return this.intValue;
    }

    public void SetIntValue(int value)
    {
        this.intValue = value;
    }

    public long GetLongValue()
    {
        return this.longValue;
    }

    public void SetLongValue(long value)
    {
        this.longValue = value;
    }
}
