// Written from its callers (ShapeXmlWriter3.cs, the VML writers of a form control): the names its uses of
// NamespaceURI and TagName stand for, one name each (ECMA-376 Part 4, 19.2.2.39 x:ClientData and its children in the
// excel namespace; 19.1.2.5 v:fill, 19.1.2.21 v:stroke and the v:ext attribute in the vml namespace); o:title and
// o:opacity2 take XmlOfficeNamespaceURI (another ShapeXmlWriter3 partial) and fill on="t" takes XmlTagTrue.
internal abstract partial class ShapeXmlWriter3
{
    protected const string XmlExcelNamespaceURI = "urn:schemas-microsoft-com:office:excel";
    protected const string XmlVmlNamespaceURI = "urn:schemas-microsoft-com:vml";

    protected const string XmlTagClientData = "ClientData";
}
