/*
 * XML-serializable string list in the Exchange types namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), Serializable]
internal class StringList2
{
    private string[] itemsField;

    /// <summary>
    /// Written as repeated Value elements directly inside the parent, with no wrapping array
    /// element; a null array writes none.
    /// </summary>
    [XmlElement("Value")]
    public string[] Items
    {
        get
        {
            return this.itemsField;
        }
        set
        {
            this.itemsField = value;
        }
    }
}
