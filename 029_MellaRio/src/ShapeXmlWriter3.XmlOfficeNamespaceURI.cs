// Written from its callers (ShapeXmlWriter3's VML writers of a form control's client data, fill and stroke;
// the out twin ShapeXmlWriter.2 has a placeholder in place of every one of these names): the VML element, attribute
// and value names each of them stands for by its one use (ECMA-376 Part 4, 19.1.2.5 fill, 19.1.2.21 stroke,
// 19.2.2.16 o:fill, 19.2.2.39 x:ClientData and its Anchor/MoveWithCells/SizeWithCells; o:relid/o:title in the office
// namespace; VML fixed-point numbers end in "f"), and the pattern bitmap of a pattern fill, written as the line
// pattern is. Not here: NamespaceURI and TagName (each stands for several names: the excel, vml and office
// namespaces; the client data element and the fill type values), XmlTagGradientPlus, XmlAttrPresetName,
// defaultTransparency and LightDown (nothing fixes their values).
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal abstract partial class ShapeXmlWriter3
{
    protected const string XmlOfficeNamespaceURI = "urn:schemas-microsoft-com:office:office";
    protected const string MsOfficeRelationNamespaceUrl = XmlOfficeNamespaceURI;

    protected const string XmlAttrName = "ObjectType";
    protected const string XmlTagMoveWithCells = "MoveWithCells";
    protected const string XmlTagSizeWithCells = "SizeWithCells";
    protected const string XmlTagRange = "Anchor";

    protected const string XmlTagFill = "fill";
    protected const string XmlAttrFillOn = "on";
    protected const string XmlAttrType = "type";
    protected const string XmlTagPattern = "pattern";
    protected const string XmlTagGradient = "gradient";
    protected const string XmlTagGradientRadial = "gradientRadial";
    protected const string XmlAttrColor = "color";
    protected const string XmlAttrColor2 = "color2";
    protected const string XmlAttrOpacity = "opacity";
    protected const string XmlAttrOpacity2 = "opacity2";
    protected const string XmlAttrRotate = "rotate";
    protected const string XmlAttrMethod = "method";
    protected const string XmlAttrAngle = "angle";
    protected const string XmlAttrFocus = "focus";
    protected const string XmlAttrRelationId = "relid";
    protected const string XmlAttrTitle = "title";
    protected const string XmlTagTrue = TrueValue;
    protected const string XmlTagMethodNone = "none";

    protected const string XmlTagFillFocus = "fill";
    protected const string XmlAttrExtension = "ext";
    protected const string XmlTagView = "view";
    protected const string XmlTagGradientCenter = "gradientCenter";

    protected const string XmlTagBorders = "stroke";
    protected const string XmlAttrDashstyle = "dashstyle";
    protected const string XmlAttrLinestyle = "linestyle";

    // The end of a "fill lighten(n)"/"fill darken(n)" colour; a colour as six hex digits; a VML fixed-point number.
    protected const string rightTransparency = ")";
    protected const string tulStringFormatPattern = "x6";
    protected const string OneValue = "f";

    protected virtual void WritePatternFill(XmlWriter writer, TextBoxShapeBase fill, WorkbookDataHolder dataHolder, RelationsCollection itemRelations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (fill == null)
            throw new ArgumentNullException("fill");
        if (dataHolder == null)
            throw new ArgumentNullException("dataHolder");
        if (itemRelations == null)
            throw new ArgumentNullException("itemRelations");

        GradientPatternType pattern = fill.Fill.Pattern;
        byte[] data = XlsShapeFill.GetResData("GradientPattern" + ((int)pattern).ToString());
        byte[] fileData = new byte[data.Length - 25];
        Array.Copy(data, 25, fileData, 0, fileData.Length);
        MemoryStream ms = new MemoryStream();
        XlsShapeFill.ddm(ms, data);
        ms.Write(fileData, 0, fileData.Length);
        Image i = UnitConverter.LoadImage(ms);
        string s = GetPatternType(pattern);

        string path = dataHolder.AddImage(i, null);
        string attackmentId = itemRelations.GenerateRelationId();
        itemRelations[attackmentId] = new NamedFlag("/" + path, CellTokenMapper.ImageRelationship);
        writer.WriteAttributeString(XmlAttrRelationId, MsOfficeRelationNamespaceUrl, attackmentId);
        writer.WriteAttributeString(XmlAttrTitle, XmlOfficeNamespaceURI, s);
    }
}
