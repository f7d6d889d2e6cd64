/*
 * XML-serializable text in the Exchange types namespace, tagged with a language attribute.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

[DebuggerStepThrough, Serializable, GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DesignerCategory("code")]
internal class LocalizedString
{
    private string textField;
    private string langField;

    /// <summary>
    /// Plain accessor pair for the text; no serialization attribute is attached to it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string GetText()
    {
        return this.textField;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetText(string value)
    {
        this.textField = value;
    }

    /// <summary>
    /// Qualified in the XML namespace, so this is written as the standard xml:lang attribute rather
    /// than a plain lang.
    /// </summary>
    [XmlAttribute(Namespace="http://www.w3.org/XML/1998/namespace", Form=XmlSchemaForm.Qualified)]
    public string lang
    {
        get
        {
            return this.langField;
        }
        set
        {
            this.langField = value;
        }
    }
}
