using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using Image=System.Drawing.Image;

internal abstract partial class ShapeXmlWriter3
{
    #region Constants
    public const string FalseValue = "f";
    public const string TrueValue = "t";
    #endregion

    #region Abstract Methods
    public abstract void Serialize(XmlWriter writer, XlsShape shape, WorksheetPartWriter partWriter, RelationsCollection itemRelations);

    public abstract void Deserialize(XmlWriter writer, Type type);
    #endregion

    #region Method
    protected static string GetRange(XlsShape shape)
    {
        ClientAnchor2 clientAnchor = shape.ClientAnchor;

        int nIndex = clientAnchor.GetRightColumn();
        int nOffset = shape.ConvertUnitsToPixels(nIndex + 1, clientAnchor.GetRightOffset(), true);

        string strRightColumn = nIndex.ToString();
        string strRightColumnOffset = nOffset.ToString();

        nIndex = clientAnchor.GetBottomRow();
        nOffset = shape.ConvertUnitsToPixels(nIndex + 1, clientAnchor.GetBottomOffset(), true);

        string strBottomRow = nIndex.ToString();
        string strBottomRowOffset = nOffset.ToString();

        nIndex = clientAnchor.GetLeftColumn();
        nOffset = shape.ConvertUnitsToPixels(nIndex + 1, clientAnchor.GetLeftOffset(), false);

        string strLeftColumn = nIndex.ToString();
        string strLeftColumnOffset = nOffset.ToString();

        nIndex = clientAnchor.GetTopRow();
        nOffset = shape.ConvertUnitsToPixels(nIndex + 1, clientAnchor.GetTopOffset(), false);

        string strTopRow = nIndex.ToString();
        string strTopRowOffset = nOffset.ToString();

        string strRange = String.Join("," + "\t", new string[8] {strRightColumn, strRightColumnOffset, strLeftColumn, strLeftColumnOffset, 
                                            strBottomRow, strBottomRowOffset, strTopRow, strTopRowOffset});
        return strRange;
    }

    protected void SerializeShape(XmlWriter writer, XlsShape shape, string name)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        writer.WriteStartElement(XmlTagClientData, XmlExcelNamespaceURI);
        writer.WriteAttributeString(XmlAttrName, name);

        writer.WriteElementString(XmlTagMoveWithCells, XmlExcelNamespaceURI, (!shape.IsMoveWithCell).ToString());

        writer.WriteElementString(XmlTagSizeWithCells, XmlExcelNamespaceURI, (!shape.IsSizeWithCell).ToString());

        string strRange = GetRange(shape);
        writer.WriteElementString(XmlTagRange, XmlExcelNamespaceURI, strRange);
        SerializeShapeAdditionalProperty(writer,shape);
        writer.WriteEndElement();
    }

    protected virtual void SerializeShapeAdditionalProperty(XmlWriter writer, XlsShape shape)
    {
    }

    protected virtual void SerializeTextboxFill(XmlWriter writer, XlsShape textbox, WorksheetPartWriter partWriter, RelationsCollection itemRelations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (textbox == null)
            throw new ArgumentNullException("textbox");

        if (textbox.HasFill)
        {
            TextBoxShapeBase fill = textbox as TextBoxShapeBase;
            WorkbookDataHolder dataHolder;

            writer.WriteStartElement(XmlTagFill, XmlVmlNamespaceURI);
            
            ShapeFillType type = fill.Fill.FillType;
            switch(type)
            {
                case ShapeFillType.SolidColor:
                    SerializeSolidFill(writer, fill);
                    break;
                case ShapeFillType.Gradient:
                    WriteGradientFill(writer, fill);
                    break;
                case ShapeFillType.Texture:
                    writer.WriteAttributeString(XmlAttrFillOn, XmlTagTrue);
                    dataHolder = partWriter.GetContext();
                    WriteTextureFill(writer, fill, dataHolder, itemRelations);
                    SerializeFill(writer, fill);
                    break;
                case ShapeFillType.Picture:
                    writer.WriteAttributeString(XmlAttrFillOn, XmlTagTrue);
                    dataHolder = partWriter.GetContext();
                    SerializePictureFillType(writer, fill, dataHolder, itemRelations);
                    break;
                case ShapeFillType.Pattern:
                    dataHolder = partWriter.GetContext();
                    writer.WriteAttributeString(XmlAttrType, XmlTagPattern);
                    writer.WriteAttributeString(XmlAttrColor, FormatColor(fill.Fill.BackColor));
                    writer.WriteAttributeString(XmlAttrColor2, FormatColor(fill.Fill.ForeColor));
                    WritePatternFill(writer, fill, dataHolder, itemRelations);
                    SerializeFill(writer, fill);
                    break;
            }

            writer.WriteEndElement();
        }
    }

    protected virtual void SerializeSolidFill(XmlWriter writer, TextBoxShapeBase fill)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (fill == null)
            throw new ArgumentNullException("fill");

        if (!IsTransparent(fill.Fill.ForeColor))
        {
            writer.WriteAttributeString(XmlAttrColor, FormatColor(fill.Fill.ForeColor));
        }
        SerializeFill(writer, fill);
    }

    protected virtual void WriteGradientFill(XmlWriter writer, TextBoxShapeBase fill)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (fill == null)
            throw new ArgumentNullException("fill");

        switch (fill.Fill.GradientColorType)
        {
            case GradientColorType.OneColor:
                writer.WriteAttributeString(XmlAttrColor, FormatColor(fill.Fill.BackColor));
                writer.WriteAttributeString(XmlAttrColor2, FormatAlpha(fill.Fill.GradientDegree));
                break;
            case GradientColorType.TwoColor:
                writer.WriteAttributeString(XmlAttrColor, FormatColor(fill.Fill.BackColor));
                writer.WriteAttributeString(XmlAttrColor2, FormatColor(fill.Fill.ForeColor));
                break;
            case GradientColorType.Preset:
                // .xlsx save path (VML fill of a form control): the preset fill's type value and preset-name attribute are held in no file
#if MELLARIO_UNSETTLED_VML_PRESET_GRADIENT
                writer.WriteAttributeString(XmlAttrType, XmlTagGradientPlus);
                writer.WriteAttributeString(XmlAttrPresetName, GetPresetGradientType(fill.Fill.PresetGradientType));
#endif
                break;
        }

        WriteGradientStyle(writer, fill);
    }

    protected virtual void WriteTextureFill(XmlWriter writer, TextBoxShapeBase fill, WorkbookDataHolder dataHolder, RelationsCollection itemRelations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (fill == null)
            throw new ArgumentNullException("fill");
        if (dataHolder == null)
            throw new ArgumentNullException("dataHolder");
        if (itemRelations == null)
            throw new ArgumentNullException("itemRelations");

        Image i;
        string fileName;
        byte[] data;
        byte[] fileData;
        MemoryStream ms;
        GradientTextureType texture = fill.Fill.Texture;
        if (texture == GradientTextureType.UserDefined)
        {
            i = fill.Fill.Picture;
            fill.Fill.CustomTexture(i, fill.Fill.PictureName);
            WriteBlipFill(writer, fill, dataHolder, itemRelations);
            return;
        }

        data = XlsShapeFill.GetResData("GradientTextures" + ((int)texture).ToString());
        fileData = new byte[data.Length - 25];
        Array.Copy(data, 25, fileData, 0, fileData.Length);
        ms = new MemoryStream();
        XlsShapeFill.ddm(ms, data);
        ms.Write(fileData, 0, fileData.Length);
        i = System.Drawing.Image.FromStream(ms, true, true);
        fileName = texture.ToString();
        fileName = fileName.Replace('_', ' ').Trim();

        string filePath = dataHolder.AddImage(i, null);
        string attackmentId = itemRelations.GenerateRelationId();
        itemRelations[attackmentId] = new NamedFlag("/" + filePath, CellTokenMapper.ImageRelationship);
        writer.WriteAttributeString(XmlAttrRelationId, MsOfficeRelationNamespaceUrl, attackmentId);
        writer.WriteAttributeString(XmlAttrTitle, XmlOfficeNamespaceURI, fileName);
    }

    protected virtual void SerializePictureFillType(XmlWriter writer, TextBoxShapeBase fill, WorkbookDataHolder dataHolder, RelationsCollection itemRelations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (dataHolder == null)
            throw new ArgumentNullException("dataHolder");
        if (itemRelations == null)
            throw new ArgumentNullException("itemRelations");
        if (fill == null)
            throw new ArgumentNullException("fill");

        Image i = fill.Fill.Picture;
        string s = fill.Fill.PictureName;
        ShapeFillType temp = fill.Fill.FillType;
        fill.Fill.FillType = ShapeFillType.SolidColor;
        writer.WriteAttributeString(XmlAttrOpacity, DoubleToUniformString(fill.Fill.Transparency));
        fill.Fill.CustomPicture(i, s);
        WriteBlipFill(writer, fill, dataHolder, itemRelations);
    }

    protected virtual void WriteBlipFill(XmlWriter writer, TextBoxShapeBase fill, WorkbookDataHolder dataHolder, RelationsCollection itemRelations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (dataHolder == null)
            throw new ArgumentNullException("dataHolder");
        if (itemRelations == null)
            throw new ArgumentNullException("itemRelations");
        if (fill == null)
            throw new ArgumentNullException("fill");

        Image i = fill.Fill.Picture;
        string s = fill.Fill.PictureName;

        string path = dataHolder.AddImage(i, null);
        string attackmentId = itemRelations.GenerateRelationId();
        itemRelations[attackmentId] = new NamedFlag("/" + path, CellTokenMapper.ImageRelationship);
        writer.WriteAttributeString(XmlAttrRelationId, MsOfficeRelationNamespaceUrl, attackmentId);
        writer.WriteAttributeString(XmlAttrTitle, XmlOfficeNamespaceURI, s);
    }

    protected virtual void WriteGradientStyle(XmlWriter writer, TextBoxShapeBase fill)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (fill == null)
            throw new ArgumentNullException("fill");

        writer.WriteAttributeString(XmlAttrOpacity, DoubleToUniformString(fill.Fill.TransparencyFrom));
        writer.WriteAttributeString(XmlAttrRotate, XmlTagTrue);
        writer.WriteAttributeString(XmlAttrMethod, XmlTagMethodNone);
        writer.WriteAttributeString(XmlAttrOpacity2, XmlOfficeNamespaceURI, DoubleToUniformString(fill.Fill.TransparencyTo));

        double angle;
        switch (fill.Fill.GradientStyle)
        {
            case GradientStyleType.Horizontal:
                writer.WriteAttributeString(XmlAttrType, XmlTagGradient);
                break;
            case GradientStyleType.Vertical:
                angle = -90d;
                writer.WriteAttributeString(XmlAttrType, XmlTagGradient);
                writer.WriteAttributeString(XmlAttrAngle, angle.ToString());
                break;
            case GradientStyleType.Diagonl_Up:
                angle = -135d;
                writer.WriteAttributeString(XmlAttrAngle, angle.ToString());
                writer.WriteAttributeString(XmlAttrType, XmlTagGradient);
                break;
            case GradientStyleType.Diagonl_Down:
                angle = -45d;
                writer.WriteAttributeString(XmlAttrAngle, angle.ToString());
                writer.WriteAttributeString(XmlAttrType, XmlTagGradient);
                break;
            case GradientStyleType.From_Corner:
                angle = -45d;
                writer.WriteAttributeString(XmlAttrAngle, angle.ToString());
                writer.WriteAttributeString(XmlAttrType, XmlTagGradientRadial);
                writer.WriteStartElement(XmlTagFillFocus, XmlOfficeNamespaceURI);
                writer.WriteAttributeString(XmlAttrExtension, XmlVmlNamespaceURI, XmlTagView);
                writer.WriteAttributeString(XmlAttrType, XmlTagGradientCenter);
                writer.WriteEndElement();
                break;
            case GradientStyleType.From_Center:
                angle = -45d;
                writer.WriteAttributeString(XmlAttrAngle, angle.ToString());
                writer.WriteAttributeString(XmlAttrType, XmlTagGradientRadial);
                break;
        }

        switch (fill.Fill.GradientVariant)
        { 
            case GradientVariantsType.ShadingVariants1:
                writer.WriteAttributeString(XmlAttrFocus, Convert.ToString(100) + "%");
                break;
            case GradientVariantsType.ShadingVariants2:
                break;
            case GradientVariantsType.ShadingVariants3:
                writer.WriteAttributeString(XmlAttrFocus, Convert.ToString(50) + "%");
                break;
            case GradientVariantsType.ShadingVariants4:
                writer.WriteAttributeString(XmlAttrFocus, Convert.ToString(-50) + "%");
                break;
        }
    }

    protected virtual void SerializeFill(XmlWriter writer, TextBoxShapeBase fill)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (fill == null)
            throw new ArgumentNullException("fill");

        ShapeFillType type = fill.Fill.FillType;
        fill.Fill.FillType = ShapeFillType.SolidColor;
        writer.WriteAttributeString(XmlAttrOpacity, DoubleToUniformString(fill.Fill.Transparency));
        fill.Fill.FillType = type;
        writer.WriteAttributeString(XmlAttrRotate, XmlTagTrue);
        writer.WriteAttributeString(XmlAttrMethod, XmlTagMethodNone);
    }

    protected virtual void WriteLine(XmlWriter writer, TextBoxShapeBase textbox, WorkbookDataHolder dataHolder, RelationsCollection itemRelations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (textbox == null)
            throw new ArgumentNullException("textbox");

        writer.WriteStartElement(XmlTagBorders, XmlVmlNamespaceURI);
        if (textbox.Line.HasPattern)
        {
            WriteLinePattern(writer, textbox, dataHolder, itemRelations);
            writer.WriteAttributeString(XmlAttrColor, FormatColor(textbox.Line.ForeColor));
        }
        else
        {
            writer.WriteAttributeString(XmlAttrDashstyle, GetLineWidthType(textbox.Line.DashStyle));
            writer.WriteAttributeString(XmlAttrLinestyle, GetLineType(textbox.Line.Style));
            writer.WriteAttributeString(XmlAttrColor, FormatColor(textbox.Line.ForeColor));
        }
        writer.WriteEndElement();
    }

    protected virtual void WriteLinePattern(XmlWriter writer, TextBoxShapeBase textbox, WorkbookDataHolder dataHolder, RelationsCollection itemRelations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (textbox == null)
            throw new ArgumentNullException("textbox");
        if (dataHolder == null)
            throw new ArgumentNullException("dataHolder");
        if (itemRelations == null)
            throw new ArgumentNullException("itemRelations");

        GradientPatternType pattern = textbox.Line.Pattern;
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

    protected string FormatAlpha(double value)
    {
        string result = null;
        if (value <= 0.5)
        {
            result = defaultTransparency;
            result = result + ((int)(value * 255.0d));
            result = result + rightTransparency;
        }
        else
        {
            result = defaultTransparency;
            result = result + ((int)(value * 255.0d + 0.5d));
            result = result + rightTransparency;
        }
        return result;
    }

    protected string FormatColor(Color clr)
    {
        int value = 0;
        value = clr.ToArgb() & unchecked(0xffffff);
        return '#' + ColorToString(value.ToString(tulStringFormatPattern));
    }

    protected string GetPresetGradientType(GradientPresetType type)
    {
        ResourceManager dec = new ResourceManager("MellaRio.Resources.PresetGradientType", typeof(ShapeXmlSerializer).Assembly);
        return dec.GetString(type.ToString(), CultureInfo.CurrentCulture);
    }

    protected string GetPatternType(GradientPatternType type)
    {
        string s = type.ToString();
        // .xlsx save path (VML pattern fill title): the value whose name length fixes the prefix cut is held in no file
#if MELLARIO_UNSETTLED_VML_PATTERN_PREFIX
        s = s.Remove(0, LightDown.ToString().Length - 1);
#endif
        s = s.Replace('_', ' ');
        return s.Trim();
    }

    protected string DoubleToUniformString(double value)
    {
        value = 1 - value;
        return (int)(value * 65536) + OneValue;
    }

    protected string ColorToString(string value)
    {
        int position = 0;

        while (position < value.Length && value.StartsWith(FalseValue))
        {
            value = value.Remove(0, 1);
            position++;
        }
        return value;
    }

    protected string GetLineWidthType(ShapeDashLineStyleType type)
    {
        if (MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.DashStyles == null)
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.InitDashStyles();
        foreach (KeyValuePair<string, ShapeDashLineStyleType> pair in MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.DashStyles)
        {
            if (pair.Value == type)
                return pair.Key;
        }
        return null;
    }

    protected string GetLineType(ShapeLineStyleType type)
    {
        if (MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.LineStyles == null)
            MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.InitLineStyles();
        foreach (KeyValuePair<string, ShapeLineStyleType> pair in MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.LineStyles)
        {
            if (pair.Value == type)
                return pair.Key;
        }
        return null;
    }

    public static bool IsTransparent(Color color)
    {
        return color == PresetColors.Transparent;
    }
    #endregion
}
