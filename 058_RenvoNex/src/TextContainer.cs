/*
 * Holds one string in a private field behind a plain Get/Set method pair with no checks; null is
 * stored as given.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough, DesignerCategory("code")]
internal class TextContainer
{
    private string text;

    [SpecialName]
    public string GetText()
    {
        return this.text;
    }

    [SpecialName]
    public void SetText(string value)
    {
        this.text = value;
    }
}
