/*
 * Abstract base carrying one ColorScheme value, serialized as the Format attribute on the element
 * a derived type produces; the accessor stores any value without checks.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class FormatSettingsBase
{
    private ColorScheme format;

    [XmlAttribute]
    public ColorScheme Format
    {
        get
        {
            return this.format;
        }
        set
        {
            this.format = value;
        }
    }
}
