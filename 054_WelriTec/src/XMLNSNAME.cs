// Written from its callers (055 ShapeElement.2 XDLS attributes): the attribute-name lookup by name key and namespace. Its names are
// hidden strings in the twins (ShapeItem.cs, WelriTec.ShapeObject2.cs call the string helper there), so the lookup returns "".
internal enum ColXMLNS
{
    JM5b8b61d0fd74ac4fe114e9b53e
}

internal sealed class XMLNSNAME
{
    internal static readonly XMLNSNAME DocumentObjectType = new XMLNSNAME();
    internal static readonly XMLNSNAME PositionAbsoluteH = new XMLNSNAME();
    internal static readonly XMLNSNAME PositionAbsoluteV = new XMLNSNAME();
    internal static readonly XMLNSNAME pageAbsoluteHPosition = new XMLNSNAME();
    internal static readonly XMLNSNAME pageAbsoluteVPosition = new XMLNSNAME();
    internal static readonly XMLNSNAME ShapeTextWrappingStyle = new XMLNSNAME();
    internal static readonly XMLNSNAME ShapeTextWrappingType = new XMLNSNAME();
    internal static readonly XMLNSNAME ShapeHorizontalAlignment = new XMLNSNAME();
    internal static readonly XMLNSNAME ShapeVerticalAlignment = new XMLNSNAME();
    internal static readonly XMLNSNAME OrderIndex = new XMLNSNAME();
    internal static readonly XMLNSNAME HorizontalOrigin = new XMLNSNAME();
    internal static readonly XMLNSNAME VerticalOrigin = new XMLNSNAME();
    internal static readonly XMLNSNAME IsInShape = new XMLNSNAME();
    internal static readonly XMLNSNAME Textbox = new XMLNSNAME();
    internal static readonly XMLNSNAME CharFormat = new XMLNSNAME();

    private XMLNSNAME()
    {
    }

    internal static string ᜀ(XMLNSNAME name, ColXMLNS ns)
    {
        return "";
    }
}
