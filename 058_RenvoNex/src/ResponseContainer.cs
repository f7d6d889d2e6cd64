using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053"), Serializable, DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ResponseContainer
{
    private ResponseMessageBase3 responseField;
    private FreeBusyResult requestField;

    [System.Runtime.CompilerServices.SpecialName]
    public ResponseMessageBase3 GetResponse()
    {
        return this.responseField;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetResponse(ResponseMessageBase3 value)
    {
        this.responseField = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FreeBusyResult GetRequest()
    {
        return this.requestField;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRequest(FreeBusyResult value)
    {
        this.requestField = value;
    }
}
