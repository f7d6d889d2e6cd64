/*
 * XML-serializable entry in the Exchange types namespace that adds an integer sort order to the
 * inherited TimePeriodBase fields; the order is 0 until set.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[DebuggerStepThrough, Serializable, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class OrderedEntry : TimePeriodBase
{
    private int sortOrderField;

    [System.Runtime.CompilerServices.SpecialName]
    public int GetSortOrder()
    {
        return this.sortOrderField;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSortOrder(int value)
    {
        this.sortOrderField = value;
    }
}
