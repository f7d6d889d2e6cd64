/*
 * Extends ResponseBase with one response item held in a private field.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("wsdl", "2.0.50727.42"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ResponseMessageWithItem : ResponseBase
{
    private belsarel736 responseItem;

    /// <summary>
    /// A plain accessor pair over responseItem with no checks; a null item is stored and returned
    /// unchanged.
    /// </summary>
    [SpecialName]
    public belsarel736 GetResponseItem()
    {
        return this.responseItem;
    }

    [SpecialName]
    public void SetResponseItem(belsarel736 value)
    {
        this.responseItem = value;
    }
}
