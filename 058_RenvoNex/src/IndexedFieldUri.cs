/*
 * XML-serializable path in the Exchange types namespace that names a dictionary field URI and the
 * index of one entry in it, both written as attributes.
 */
using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[Serializable, DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053"), DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class IndexedFieldUri : PathBase
{
    private DictionaryURIType fieldURIField;
    private string fieldIndexField;

    [XmlAttribute]
    public DictionaryURIType FieldURI
    {
        get
        {
            return this.fieldURIField;
        }
        set
        {
            this.fieldURIField = value;
        }
    }

    /// <summary>
    /// The index is kept as a raw string and never parsed here; a null value leaves the attribute
    /// out.
    /// </summary>
    [XmlAttribute]
    public string FieldIndex
    {
        get
        {
            return this.fieldIndexField;
        }
        set
        {
            this.fieldIndexField = value;
        }
    }
}
