// 024 XmpSimpleValue (the language alternative, built on this class under its copy's name XmpNode) calls the
// array's container element lwp(): GetContainerElement here.
using System.Xml;

internal abstract partial class XmpNodeBase
{
    protected XmlElement lwp()
    {
        return this.GetContainerElement();
    }
}
