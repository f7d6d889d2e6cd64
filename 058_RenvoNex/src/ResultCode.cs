/*
 * XML-serializable holder in the Exchange types namespace for one integer result code, which stays
 * 0 until set.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), Serializable]
internal class ResultCode
{
    private int codeField;

    [System.Runtime.CompilerServices.SpecialName]
    public int GetCode()
    {
        return this.codeField;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCode(int value)
    {
        this.codeField = value;
    }
}
