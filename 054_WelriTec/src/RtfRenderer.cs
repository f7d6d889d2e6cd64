/*
 * Converts document pictures, text boxes and list definitions into RTF control text. Small
 * builders return RtfBuilder or RtfGroup chunks or plain strings, and callers splice them
 * together. Picture groups share one scale and crop header. Text boxes combine shape bounds, wrap,
 * line and fill settings, all written through the shared sp/sn/sv property helper. List levels
 * derive their leveltext and levelnumbers from one number string. WriteTextBox and WriteListTable
 * append straight to the renderer's current chunks, and WriteListTable also records each list
 * style's name and index in the list style ID map.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// provide methods used to convert document to rtf
/// </summary>
internal partial class RtfRenderer : RtfWriterBase, IDisposable
{
    /// <summary>
    /// Builds a complete {\pict ...} group from the picture's stored bytes: the scale/crop header,
    /// the blip type, an optional bliptag, a newline, the uppercase hex dump of ImageBytes and the
    /// closing brace. Unlike WritePictureData, it returns a new chunk and keeps the source byte
    /// format.
    /// </summary>
    private RtfBuilder BuildPictureGroup(DocPicture picture)
    {
        RtfBuilder picChunk = new RtfBuilder(5000);
        picChunk.Append("{" + ControlWordPrefix + "pict");
        picChunk.AppendBuilder(BuildPictureScaleProperties(picture));
        picChunk.Append(ControlWordPrefix + GetBlipType(picture));
        // An OrderIndex of 0 gets no bliptag; any other value, negative included, is mapped
        // through ComputeBlipId.
        if (picture.OrderIndex != 0)
            picChunk.Append(ControlWordPrefix + "bliptag" + ComputeBlipId(picture.OrderIndex));
        picChunk.Append(RtfConstants.NewLine);
        picChunk.AppendBuilder(BuildHexBytes(picture.ImageBytes));
        picChunk.Append("}");
        picChunk.Append(RtfConstants.NewLine);
        return picChunk;
    }

    /// <summary>
    /// The metafile flag wins over byte sniffing. Among other data, only PNG is recognised from the
    /// bytes, and every other format is labelled JPEG.
    /// </summary>
    private string GetBlipType(DocPicture picture)
    {
        if (picture.IsMetaFile) return "wmetafile8";

        if (ImageUtils.GetImageFormat(picture.ImageBytes) == ImageUtils.ImageFormat2.Png)
            return "pngblip";
        return "jpegblip";
    }

    /// <summary>
    /// Moves an order index away from zero by BlipIdOffset and keeps its sign, so -3 becomes
    /// -(BlipIdOffset + 3). When the shifted magnitude lands exactly on Int64.MaxValue, the
    /// unshifted magnitude is used instead.
    /// </summary>
    private long ComputeBlipId(long currentId)
    {
        long tmpId = BlipIdOffset + Math.Abs(currentId);
        if (tmpId == Int64.MaxValue) tmpId = Math.Abs(currentId);
        if (currentId >= 0) return tmpId;
        return 0 - tmpId;
    }

    /// <summary>
    /// Writes every byte as two uppercase hex digits with no separators, so {0x0A, 0xFF} becomes
    /// "0AFF". Null input yields an empty chunk.
    /// </summary>
    private RtfBuilder BuildHexBytes(byte[] bytes)
    {
        RtfBuilder bytesChunk = new RtfBuilder();
        for (int i = 0; bytes != null && i < bytes.Length; i++)
        {
            bytesChunk.Append(bytes[i].ToString("X2"));
        }
        return bytesChunk;
    }

    /// <summary>
    /// Writes a picture group straight into parentChunk and always declares it wmetafile8, whatever
    /// the source. Metafile bytes go through BitmapUtil.PrepareWmfBytes first, and other pictures
    /// go through ConvertImageToBytes. The hex digits here are lowercase.
    /// </summary>
    private void WritePictureData(DocPicture docPicture, RtfBuilder parentChunk)
    {
        parentChunk.Append("{" + ControlWordPrefix + "pict");
        parentChunk.AppendBuilder(BuildPictureScaleProperties(docPicture));
        parentChunk.Append(ControlWordPrefix + "wmetafile8");
        if (docPicture.OrderIndex != 0)
            parentChunk.Append(ControlWordPrefix + "bliptag" + ComputeBlipId(docPicture.OrderIndex));

        parentChunk.Append(RtfConstants.NewLine);

        byte[] internBytes = null;
        if (docPicture.IsMetaFile)
        {
            internBytes = BitmapUtil.PrepareWmfBytes(docPicture.ImageBytes);
        }
        else if (docPicture.Image != null)
        {
            internBytes = ConvertImageToBytes(docPicture.Image);
        }

        // When no bytes are produced, the group is still closed, so braces stay balanced around
        // empty picture data.
        if (internBytes != null)
        {
            for (int i = 0; i < internBytes.Length; i++)
            {
                parentChunk.Append(internBytes[i].ToString("x2"));
            }
            internBytes = null;
        }
        parentChunk.Append("}");
        parentChunk.Append(RtfConstants.NewLine);
    }

    private byte[] ConvertImageToBytes(Image image)
    {
        return null;
    }

    /// <summary>
    /// Scales the shown size back up to the uncropped original. With Width 100 and both side crops
    /// at 0.1, dWidthBorg is 100 / 0.8 = 125, piccropl and piccropr are round(0.1 * 125 * 20) =
    /// 250, and picwgoal is 2500. The crop fractions on each axis must sum to less than 1 for the
    /// sizes to stay finite and positive.
    /// </summary>
    private RtfBuilder BuildPictureScaleProperties(DocPicture picture)
    {
        float dWidthBorg = picture.Width / (1.0f - picture.CropFromLeft - picture.CropFromRight);
        float dHeightBorg = picture.Height / (1.0f - picture.CropFromTop - picture.CropFromBottom);

        RtfBuilder picHeader = new RtfBuilder();
        picHeader.Append(ControlWordPrefix + "picscalex");
        // A scale of zero or below is written as 1 instead of being passed through.
        picHeader.AppendFloat(picture.WidthScale <= 0 ? 1f : picture.WidthScale);
        picHeader.Append(ControlWordPrefix + "picscaley");
        picHeader.AppendFloat(picture.HeightScale <= 0 ? 1f : picture.HeightScale);

        picHeader.Append(ControlWordPrefix + "piccropl");
        picHeader.AppendDouble(Math.Round((double)(picture.CropFromLeft * dWidthBorg * 20f)));

        picHeader.Append(ControlWordPrefix + "piccropr");
        picHeader.AppendDouble(Math.Round((double)(picture.CropFromRight * dWidthBorg * 20f)));

        picHeader.Append(ControlWordPrefix + "piccropt");
        picHeader.AppendDouble(Math.Round((double)(picture.CropFromTop * dHeightBorg * 20f)));

        picHeader.Append(ControlWordPrefix + "piccropb");
        picHeader.AppendDouble(Math.Round((double)(picture.CropFromBottom * dHeightBorg * 20f)));

        picHeader.Append(ControlWordPrefix + "picw");
        // picw and pich use PictureSizeFactor, while the crops and goal sizes use the factor 20.
        picHeader.AppendDouble(Math.Round((double)(dWidthBorg * PictureSizeFactor)));

        picHeader.Append(ControlWordPrefix + "pich");

        picHeader.AppendDouble(Math.Round((double)(dHeightBorg * PictureSizeFactor)));

        picHeader.Append(ControlWordPrefix + "picwgoal");
        picHeader.AppendDouble(Math.Round((double)(dWidthBorg * 20f)));

        picHeader.Append(ControlWordPrefix + "pichgoal");
        picHeader.AppendDouble(Math.Round((double)(dHeightBorg * 20f)));

        return picHeader;
    }

    /// <summary>
    /// Top-and-bottom and through wrapping carry no side, while square and tight append the side
    /// from GetWrapSide. Any style not listed falls back to shpwr3.
    /// </summary>
    string GetWrapControl(TextWrappingStyle style, TextWrappingType type)
    {
        switch (style)
        {
            case TextWrappingStyle.TopAndBottom:
                return ControlWordPrefix + "shpwr1";
            case TextWrappingStyle.Square:
                return ControlWordPrefix + "shpwr2" + GetWrapSide(type);
            case TextWrappingStyle.Tight:
                return ControlWordPrefix + "shpwr4" + GetWrapSide(type);
            case TextWrappingStyle.Through:
                return ControlWordPrefix + "shpwr5";
        }
        return ControlWordPrefix + "shpwr3";
    }

    /// <summary>
    /// Any type outside the four listed gives an empty string, so the wrap word is then written
    /// without a side.
    /// </summary>
    string GetWrapSide(TextWrappingType type)
    {
        switch (type)
        {
            case TextWrappingType.Both:
                return ControlWordPrefix + "shpwrk0";
            case TextWrappingType.Left:
                return ControlWordPrefix + "shpwrk1";
            case TextWrappingType.Right:
                return ControlWordPrefix + "shpwrk2";
            case TextWrappingType.Largest:
                return ControlWordPrefix + "shpwrk3";
        }
        return string.Empty;
    }

    /// <summary>
    /// Produces one shape property group, {\sp{\sn name}{\sv value}}, followed by a newline. Name
    /// and value are inserted verbatim, so callers must pass text that is already valid RTF.
    /// </summary>
    string BuildShapeProperty(string name, string value)
    {
        RtfBuilder chunk = new RtfBuilder();
        chunk.Append("{" + ControlWordPrefix + "sp");
        chunk.Append("{" + ControlWordPrefix + "sn ");
        chunk.Append(name);
        chunk.Append("}");
        chunk.Append("{" + ControlWordPrefix + "sv ");
        chunk.Append(value);
        chunk.Append("}}");
        chunk.Append(RtfConstants.NewLine);
        return chunk.ToString();
    }

    /// <summary>
    /// Uses the same layout as BuildShapeProperty, but the value is a prebuilt chunk, such as the
    /// fillBlip picture group, and the result stays a builder.
    /// </summary>
    RtfBuilder BuildShapeComplexProperty(string name, RtfBuilder value)
    {
        RtfBuilder chunk = new RtfBuilder();
        chunk.Append("{" + ControlWordPrefix + "sp");
        chunk.Append("{" + ControlWordPrefix + "sn ");
        chunk.Append(name);
        chunk.Append("}");
        chunk.Append("{" + ControlWordPrefix + "sv ");
        chunk.AppendBuilder(value);
        chunk.Append("}}");
        chunk.Append(RtfConstants.NewLine);
        return chunk;
    }

    /// <summary>
    /// Alignments not listed give an empty string, so the caller writes no posh property.
    /// </summary>
    string GetHorizontalPositionControl(ShapeHorizontalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeHorizontalAlignment.Left:
                return BuildShapeProperty("posh", "1");
            case ShapeHorizontalAlignment.Center:
                return BuildShapeProperty("posh", "2");
            case ShapeHorizontalAlignment.Right:
                return BuildShapeProperty("posh", "3");
            case ShapeHorizontalAlignment.Inside:
                return BuildShapeProperty("posh", "4");
            case ShapeHorizontalAlignment.Outside:
                return BuildShapeProperty("posh", "5");
        }
        return string.Empty;
    }

    string GetVerticalPositionControl(ShapeVerticalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeVerticalAlignment.Top:
                return BuildShapeProperty("posv", "1");
            case ShapeVerticalAlignment.Center:
                return BuildShapeProperty("posv", "2");
            case ShapeVerticalAlignment.Bottom:
                return BuildShapeProperty("posv", "3");
            case ShapeVerticalAlignment.Inside:
                return BuildShapeProperty("posv", "4");
            case ShapeVerticalAlignment.Outside:
                return BuildShapeProperty("posv", "5");
        }
        return string.Empty;
    }

    /// <summary>
    /// Origins other than margin, page, column and character give an empty string instead of a
    /// posrelh property.
    /// </summary>
    string GetHorizontalRelativeControl(HorizontalOrigin origin)
    {
        switch (origin)
        {
            case HorizontalOrigin.Margin:
                return BuildShapeProperty("posrelh", "0");
            case HorizontalOrigin.Page:
                return BuildShapeProperty("posrelh", "1");
            case HorizontalOrigin.Column:
                return BuildShapeProperty("posrelh", "2");
            case HorizontalOrigin.Character:
                return BuildShapeProperty("posrelh", "3");
        }
        return string.Empty;
    }

    /// <summary>
    /// Origins other than margin, page, paragraph and line give an empty string instead of a
    /// posrelv property.
    /// </summary>
    string GetVerticalRelativeControl(VerticalOrigin origin)
    {
        switch (origin)
        {
            case VerticalOrigin.Margin:
                return BuildShapeProperty("posrelv", "0");
            case VerticalOrigin.Page:
                return BuildShapeProperty("posrelv", "1");
            case VerticalOrigin.Paragraph:
                return BuildShapeProperty("posrelv", "2");
            case VerticalOrigin.Line:
                return BuildShapeProperty("posrelv", "3");
        }
        return string.Empty;
    }

    /// <summary>
    /// Left and top are multiplied by 20, while width and height must already be scaled by the
    /// caller. For example, left 10, top 5, width 2000 and height 1000 give shpleft 200, shptop
    /// 100, shpright 2200 and shpbottom 1100. When left and top are both zero, only shpright and
    /// shpbottom are written, and they take the width and height as the far edges.
    /// </summary>
    RtfBuilder BuildShapeBounds(float left, float top, int width, int height)
    {
        RtfBuilder chunk = new RtfBuilder();
        if (left == 0f && top == 0f)
        {
            chunk.Append(ControlWordPrefix + "shpright");
            chunk.AppendInt(width);
            chunk.Append(ControlWordPrefix + "shpbottom");
            chunk.AppendInt(height);
        }
        else
        {
            chunk.Append(ControlWordPrefix + "shpleft");
            chunk.AppendFloat(left * 20f);
            chunk.Append(ControlWordPrefix + "shptop");
            chunk.AppendFloat(top * 20f);
            chunk.Append(ControlWordPrefix + "shpright");
            chunk.AppendFloat(left * 20f + width);
            chunk.Append(ControlWordPrefix + "shpbottom");
            chunk.AppendFloat(top * 20f + height);
        }
        return chunk;
    }

    #region Init Textboxs
    /// <summary>
    /// Writes a text box as a shape whose shptxt group holds the box body, with character
    /// properties placed in the outer group ahead of the shape.
    /// </summary>
    void WriteTextBox(TextBox textBox)
    {
        RtfBuilder parentChunk = new RtfBuilder();
        parentChunk.Append("{");

        parentChunk.AppendBuilder(BuildCharacterProperties(textBox.CharacterFormat));

        parentChunk.Append("{" + ControlWordPrefix + "shp");
        parentChunk.Append("{" + ControlWordPrefix + "*" + ControlWordPrefix + "shpinst");

        // The int casts happen before the multiply, so a width of 10.7 becomes 10 * 20 = 200.
        parentChunk.AppendBuilder(BuildShapeBounds(textBox.Format.HorizontalPosition, 
            textBox.Format.VerticalPosition,
            (int)textBox.Format.Width * 20, 
            (int)textBox.Format.Height * 20));
        if (textBox.Format.IsHeaderTextBox)
            parentChunk.Append(ControlWordPrefix + "shpfhdr1");
        else
            parentChunk.Append(ControlWordPrefix + "shpfhdr0");

        // Origins other than page, margin and column write no shpbx word.
        if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Page)
            parentChunk.Append(ControlWordPrefix + "shpbxpage");
        else if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Margin)
            parentChunk.Append(ControlWordPrefix + "shpbxmargin");
        else if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Column)
            parentChunk.Append(ControlWordPrefix + "shpbxcolumn");

        // Likewise, a vertical origin other than page, margin or paragraph writes no shpby word.
        if (textBox.Format.VerticalOrigin == VerticalOrigin.Page)
            parentChunk.Append(ControlWordPrefix + "shpbypage");
        else if (textBox.Format.VerticalOrigin == VerticalOrigin.Margin)
            parentChunk.Append(ControlWordPrefix + "shpbymargin");
        else if (textBox.Format.VerticalOrigin == VerticalOrigin.Paragraph)
            parentChunk.Append(ControlWordPrefix + "shpbypara");

        parentChunk.Append(GetWrapControl(textBox.Format.TextWrappingStyle,
                                                textBox.Format.TextWrappingType));

        // IsBelowText drives both this word and the fBehindDocument property below, so the two
        // always agree.
        if (textBox.Format.IsBelowText)
            parentChunk.Append(ControlWordPrefix + "shpfblwtxt1");
        else
            parentChunk.Append(ControlWordPrefix + "shpfblwtxt0");

        parentChunk.Append(BuildShapeProperty("shapeType", "202"));

        // fLine is written only when NoLine is set; otherwise no fLine property appears.
        if (textBox.Format.NoLine)
            parentChunk.Append(BuildShapeProperty("fLine", "0"));    //不显示边框

        if (textBox.Format.IsBelowText)
            parentChunk.Append(BuildShapeProperty("fBehindDocument", "1"));      //文本框置于底层
        else
            parentChunk.Append(BuildShapeProperty("fBehindDocument", "0"));      //文本框置于顶层

        // The flow value comes from casting LayoutFlowAlt to Shape.LayoutFlow and mapping it
        // through ShapeLayoutConverter.
        parentChunk.Append(BuildShapeProperty("txflTextFlow", ShapeLayoutConverter.GetLayoutFlowValue((WelriTec.Fields.Shape.LayoutFlow)textBox.Format.LayoutFlowAlt)));     //textbox 的layout flow

        //水平对齐方式  5：向外对齐
        switch (textBox.Format.HorizontalAlignment)
        {
            // This uses the same posh mapping as GetHorizontalPositionControl, and unlisted
            // alignments write nothing.
            case ShapeHorizontalAlignment.Left:
                parentChunk.Append(BuildShapeProperty("posh", "1"));
                break;
            case ShapeHorizontalAlignment.Center:
                parentChunk.Append(BuildShapeProperty("posh", "2"));
                break;
            case ShapeHorizontalAlignment.Right:
                parentChunk.Append(BuildShapeProperty("posh", "3"));
                break;
            case ShapeHorizontalAlignment.Inside:
                parentChunk.Append(BuildShapeProperty("posh", "4"));
                break;
            case ShapeHorizontalAlignment.Outside:
                parentChunk.Append(BuildShapeProperty("posh", "5"));
                break;
        }

        // The line, line style and fill properties are written before {\shptxt, so they stay
        // properties of the shape instance and not of the body.
        parentChunk.AppendBuilder(BuildLineFormat(textBox.Format.LineColor, textBox.Format.LineDashing, textBox.Format.LineWidth));

        parentChunk.Append(GetLineStyleControl(textBox.Format.LineStyle));

        parentChunk.AppendBuilder(BuildBackgroundFill(textBox.Format.FillEfects));

        parentChunk.Append("{" + ControlWordPrefix + "shptxt");

        // The opening text is pushed to the current chunk before PrepareTextBodyItems handles the
        // body, and the closing braces are pushed after it. Reordering these steps would move the
        // body out of the shptxt group.
        GetCurrentChunk().AppendBuilder(parentChunk);
        PrepareTextBodyItems(textBox.Body.Items);

        parentChunk = new RtfBuilder();
        // The four braces close shptxt, shpinst, shp and the outer group opened at the start.
        parentChunk.Append("}}}}");
        parentChunk.Append(RtfConstants.NewLine);

        GetCurrentChunk().AppendBuilder(parentChunk);
    }
    #endregion
	
	
	/// <summary>
	/// Every call yields a lineStyle property, and styles other than the four listed are written as
	/// 0.
	/// </summary>
	string GetLineStyleControl(TextBoxLineStyle type)
	{
		switch(type)
		{
			case TextBoxLineStyle.Double: 
				return BuildShapeProperty("lineStyle", "1");
			case TextBoxLineStyle.ThickThin : 
				return BuildShapeProperty("lineStyle", "2");
			case TextBoxLineStyle.ThinThick: 
				return BuildShapeProperty("lineStyle", "3");
			case TextBoxLineStyle.Triple : 
				return BuildShapeProperty("lineStyle", "4");
		}
		return BuildShapeProperty("lineStyle", "0");
	}

    /// <summary>
    /// lineColor is skipped when the color is empty or its Name is "Black". The test compares
    /// names, so a black built from ARGB values has a different name and is still written. Dash
    /// styles not listed produce no lineDashing, while lineWidth is always written.
    /// </summary>
    RtfBuilder BuildLineFormat(System.Drawing.Color color, LineDashing style, float borderWidth)
	{
		RtfBuilder chunk = new RtfBuilder();
		if(!color.IsEmpty && !color.Name.Equals(System.Drawing.Color.Black.Name))
		{
            chunk.Append(BuildShapeProperty("lineColor", BuildColorValue(color)));
		}
		switch(style)
		{
			case LineDashing.Solid:
				chunk.Append(this.BuildShapeProperty("lineDashing", "0"));
				break;
			case LineDashing.Dash :
				chunk.Append(this.BuildShapeProperty("lineDashing", "1"));
				break;
			case LineDashing.Dot :
				chunk.Append(this.BuildShapeProperty("lineDashing", "2"));
				break;
			case LineDashing.DashDot :
				chunk.Append(this.BuildShapeProperty("lineDashing", "3"));
				break;
			case LineDashing.DashDotDot :
				chunk.Append(this.BuildShapeProperty("lineDashing", "4"));
				break;
			case LineDashing.DotGEL :
				chunk.Append(this.BuildShapeProperty("lineDashing", "6"));
				break;
			case LineDashing.DashGEL :
				chunk.Append(this.BuildShapeProperty("lineDashing", "7"));
				break;
			case LineDashing.LongDashGEL :
				chunk.Append(this.BuildShapeProperty("lineDashing", "8"));
				break;
			case LineDashing.DashDotGEL :
				chunk.Append(this.BuildShapeProperty("lineDashing", "10"));
				break;
			case LineDashing.LongDashDotGEL :
				chunk.Append(this.BuildShapeProperty("lineDashing", "9"));
				break;
			case LineDashing.LongDashDotDotGEL :
				chunk.Append(this.BuildShapeProperty("lineDashing", "11"));
				break;
		}
		// borderWidth is multiplied by 12700 and written with float.ToString, so 0.75 becomes
		// 9525.
		chunk.Append(BuildShapeProperty("lineWidth", (borderWidth * 12700f).ToString()));
		return chunk;
	}

    /// <summary>
    /// Gradient fills write fillType, plus the angle and focus for the linear styles, and then both
    /// colors. Picture and texture fills write fillType 3 or 2 and embed the picture as fillBlip.
    /// Color fills write fillColor unless the color is empty or white. Every handled type ends with
    /// fillOpacity, while any other type returns an empty chunk early, without opacity.
    /// </summary>
    RtfBuilder BuildBackgroundFill(Background background)
	{
		RtfBuilder chunk = new RtfBuilder();
		switch(background.Type)
		{
            case BackgroundType.Gradient:
				switch (background.Gradient.ShadingStyle) {
                    case GradientShadingStyle.Horizontal:
						chunk.Append(BuildShapeProperty("fillType", "7"));
						chunk.Append(GetGradientFocusControl(background.Gradient.ShadingVariant));
						break;
                    case GradientShadingStyle.Vertical:
						chunk.Append(BuildShapeProperty("fillType", "7"));
						chunk.Append(BuildShapeProperty("fillAngle", "-5898240"));
						chunk.Append(GetGradientFocusControl(background.Gradient.ShadingVariant));
						break;
                    case GradientShadingStyle.DiagonalUp:
						chunk.Append(BuildShapeProperty("fillType", "7"));
						chunk.Append(BuildShapeProperty("fillAngle", "-8847360"));
						chunk.Append(GetGradientFocusControl(background.Gradient.ShadingVariant));
						break;
                    case GradientShadingStyle.DiagonalDown:
						chunk.Append(BuildShapeProperty("fillType", "7"));
						chunk.Append(BuildShapeProperty("fillAngle", "-2949120"));
						chunk.Append(GetGradientFocusControl(background.Gradient.ShadingVariant));
						break;
                    case GradientShadingStyle.FromCorner:
						chunk.Append(BuildShapeProperty("fillType", "5"));
						chunk.Append(BuildShapeProperty("fillFocus", "100"));
                        // From-corner shading picks its fillTo sides from the variant; ShadingUp,
                        // or any other variant, adds none.
                        if (background.Gradient.ShadingVariant == GradientShadingVariant.ShadingDown)
						{
							chunk.Append(BuildShapeProperty("fillToLeft", "65536"));
							chunk.Append(BuildShapeProperty("fillToRight", "65536"));
						}
                        else if (background.Gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
						{
							chunk.Append(BuildShapeProperty("fillToLeft", "65536"));
							chunk.Append(BuildShapeProperty("fillToTop", "65536"));
							chunk.Append(BuildShapeProperty("fillToRight", "65536"));
							chunk.Append(BuildShapeProperty("fillToBottom", "65536"));
						}
                        else if (background.Gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
						{
							chunk.Append(BuildShapeProperty("fillToTop", "65536"));
							chunk.Append(BuildShapeProperty("fillToBottom", "65536"));
						}
						break;
                    case GradientShadingStyle.FromCenter:
						chunk.Append(BuildShapeProperty("fillType", "6"));
                        // From-center shading always writes the four 32768 fillTo values, and only
                        // ShadingUp adds fillFocus 100.
                        if (background.Gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
						{
							chunk.Append(BuildShapeProperty("fillFocus", "100"));
						}
						chunk.Append(BuildShapeProperty("fillToLeft", "32768"));
						chunk.Append(BuildShapeProperty("fillToRight", "32768"));
						chunk.Append(BuildShapeProperty("fillToTop", "32768"));
						chunk.Append(BuildShapeProperty("fillToBottom", "32768"));
						break;
				}
                // These run after the inner switch for every gradient, so a shading style the
                // switch does not handle still gets its colors, but no fillType.
                chunk.Append(BuildShapeProperty("fillColor", BuildColorValue(background.Gradient.Color1)));
                chunk.Append(BuildShapeProperty("fillBackColor", BuildColorValue(background.Gradient.Color2)));
				break;
            case BackgroundType.Picture:
            case BackgroundType.Texture:
                if (background.Type == BackgroundType.Picture)
					chunk.Append(BuildShapeProperty("fillType", "3"));
				else
					chunk.Append(BuildShapeProperty("fillType", "2"));
				// A new DocPicture tied to this document loads the background picture so
				// BuildPictureBlip can encode it. Without a picture, only fillType is written.
				if(background.Picture != null)
				{
					DocPicture picture = new DocPicture(this.document);
                    picture.LoadImage(background.Picture);
                    chunk.AppendBuilder(BuildShapeComplexProperty("fillBlip", BuildPictureBlip(picture)));
				} 
				break;
            case BackgroundType.Color:
                // The color is compared by name again. An empty or white color writes no fillColor
                // but still falls through to fillOpacity.
                if (!background.Color.IsEmpty && !background.Color.Name.Equals(System.Drawing.Color.White.Name))
				{
                    chunk.Append(BuildShapeProperty("fillColor", BuildColorValue(background.Color)));
				}
				else
				{
					chunk.Append(string.Empty);
				}
				break;

			default:
				chunk.Append(string.Empty);
				return chunk;
		}
		
		// Opacity is scaled by 65536, so 0.5 gives 32768.
		chunk.Append(BuildShapeProperty("fillOpacity", (background.Opacity * 65536f).ToString()));
		return chunk;
	}

    /// <summary>
    /// ShadingDown and any other variant return an empty string, so no fillFocus is written.
    /// </summary>
    string GetGradientFocusControl(GradientShadingVariant variant)
    {
        switch (variant)
        {
            case GradientShadingVariant.ShadingUp:
                return BuildShapeProperty("fillFocus", "100");
            case GradientShadingVariant.ShadingOut:
                return BuildShapeProperty("fillFocus", "-50");
            case GradientShadingVariant.ShadingMiddle:
                return BuildShapeProperty("fillFocus", "50");
        }

        return string.Empty;
    }

	/// <summary>
	/// list table
	/// </summary>
	void WriteListTable()
	{
        // An empty collection writes nothing, not even an empty listtable group.
        ListStyleCollection listStyles = this.document.ListStyles;
        if (listStyles.Count == 0)
            return;

        GetLastCurrentChunk().Append("{" + ControlWordPrefix + "*" + ControlWordPrefix + "listtable");
		// Each style's listid is its index in the collection, and the same index is stored against
		// its name through GetListStyleIds. Anything reading that map therefore depends on this
		// ordering.
		for(int i = 0, count = listStyles.Count; i < count; i++)
		{
            ListStyle listStyle = listStyles[i];
            GetLastCurrentChunk().Append(RtfConstants.NewLine);
            GetLastCurrentChunk().Append("{" + ControlWordPrefix + "list");
            if (listStyle.IsSimple)
                GetLastCurrentChunk().Append(ControlWordPrefix + "listsimple1");
            else
                GetLastCurrentChunk().Append(ControlWordPrefix + "listsimple0");
            if (listStyle.IsHybrid)
                GetLastCurrentChunk().Append(ControlWordPrefix + "listhybrid");
            for (int j = 0, levelCount = listStyle.Levels.Count; j < levelCount; j++)
			{
				ListLevel listLevel = listStyle.Levels[j];
                // Levels are written in collection order, each as its own listlevel group.
                GetLastCurrentChunk().AppendGroup(BuildListLevel(listLevel));
			}
            GetLastCurrentChunk().Append("{" + ControlWordPrefix + "listname ");
            GetLastCurrentChunk().Append(listStyle.Name);
            GetLastCurrentChunk().Append(" ;}");
            GetLastCurrentChunk().Append(ControlWordPrefix + "listid" + i.ToString());
            GetLastCurrentChunk().Append(RtfConstants.NewLine);

            GetLastCurrentChunk().Append("}");

            //store list style and id into list styles collection
            GetListStyleIds().Add(listStyle.Name, i);
		}
        GetLastCurrentChunk().Append("}");
	}

	/// <summary>
	/// Writes one listlevel group in a fixed order: pattern type, justification, follow character,
	/// start, legacy space and indent, then leveltext, levelnumbers, paragraph properties and
	/// character properties. Alignments other than left, center and right write no justification
	/// words, and any follow character other than tab or space maps to levelfollow2.
	/// </summary>
	RtfGroup BuildListLevel(ListLevel listLevel)
	{
		RtfGroup chunk = new RtfGroup();
		chunk.Append("{" + ControlWordPrefix + "listlevel");
		chunk.Append(GetPatternTypeControl(listLevel.PatternType));
        if (listLevel.NumberAlignment == ListNumberAlignment.Left)
            chunk.Append(ControlWordPrefix + "leveljc0" + ControlWordPrefix + "leveljcn0");
        else if (listLevel.NumberAlignment == ListNumberAlignment.Center)
            chunk.Append(ControlWordPrefix + "leveljc1" + ControlWordPrefix + "leveljcn1");
        else if (listLevel.NumberAlignment == ListNumberAlignment.Right)
            chunk.Append(ControlWordPrefix + "leveljc2" + ControlWordPrefix + "leveljcn2");

        if (listLevel.FollowCharacter == FollowCharacterType.Tab)
			chunk.Append(ControlWordPrefix + "levelfollow0");
        else if (listLevel.FollowCharacter == FollowCharacterType.Space)
			chunk.Append(ControlWordPrefix + "levelfollow1");
		else
			chunk.Append(ControlWordPrefix + "levelfollow2");
		chunk.Append(ControlWordPrefix + "levelstartat");
		chunk.Append(listLevel.StartAt.ToString());

		chunk.Append(ControlWordPrefix + "levelspace");
		chunk.AppendValue(listLevel.LegacySpace);

		chunk.Append(ControlWordPrefix + "levelindent");
		chunk.AppendValue(listLevel.LegacyIndent);
		chunk.AppendGroup(BuildLevelText(listLevel));
		chunk.AppendBuilder(BuildLevelNumbers(listLevel));
		chunk.AppendGroup(BuildParagraphProperties(listLevel.ParagraphFormat, null));
		chunk.AppendBuilder(BuildCharacterProperties(listLevel.CharacterFormat));
		chunk.Append("}");
		chunk.Append(RtfConstants.NewLine);
		return chunk;
	}

	/// <summary>
	/// Replaces characters 0x00 through 0x08 with hex escapes built on ControlWordPrefix, so char
	/// 0x03 becomes the prefix followed by '03. str must be non-null, which BuildNumberText checks
	/// before calling.
	/// </summary>
	private string EscapeControlChars(string str)
	{
		return str.Replace(((char)0x0).ToString(), ControlWordPrefix + "'00")
			.Replace(((char)0x1).ToString(), ControlWordPrefix + "'01")
			.Replace(((char)0x2).ToString(), ControlWordPrefix + "'02")
			.Replace(((char)0x3).ToString(), ControlWordPrefix + "'03")
			.Replace(((char)0x4).ToString(), ControlWordPrefix + "'04")
			.Replace(((char)0x5).ToString(), ControlWordPrefix + "'05")
			.Replace(((char)0x6).ToString(), ControlWordPrefix + "'06")
			.Replace(((char)0x7).ToString(), ControlWordPrefix + "'07")
			.Replace(((char)0x8).ToString(), ControlWordPrefix + "'08");
	}

	/// <summary>
	/// Writes the leveltext group as a one-byte length escape followed by the text. A bullet gets
	/// length \'01 and then its character. For a number with prefix "(", level number 0 and suffix
	/// ")", BuildNumberText gives "(\'00)", GetPatternLength counts "(0)" as 3, and the group reads
	/// \'03(\'00).
	/// </summary>
	RtfGroup BuildLevelText(ListLevel listLevel)
	{
		RtfGroup chunk = new RtfGroup();
        chunk.Append("{" + ControlWordPrefix + "leveltext");
        if (listLevel.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(listLevel.BulletCharacter))
        {
            chunk.Append(ControlWordPrefix + "'01");
            string str = listLevel.BulletCharacter;
            // When the helper can render the bullet as RTF, it replaces str, which is then written
            // as is.
            if (TryPickUnicodeCharacterAndParseToRtf(ref str))
            {
                chunk.Append(str);
            }
            else
            {
                byte bulletCode = (byte)listLevel.BulletCharacter[0];
                string fontName = listLevel.CharacterFormat.FontName.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                if (fontName.Equals("symbol") || fontName.StartsWith("wingdings"))
                {
                    int nb = 0x1000 - bulletCode;
                    chunk.Append(ControlWordPrefix + "u-" + nb + " ?");
                }
                else if ((bulletCode > 64 && bulletCode < 91) || (bulletCode > 96 && bulletCode < 123))//a-z or A-Z
                {
                    chunk.Append(listLevel.BulletCharacter[0].ToString());
                }
                else
                {
                    int nb = 0x1000 - bulletCode;
                    chunk.Append(ControlWordPrefix + "u-" + nb + " ?");
                }
            }
        }
        else
        {
            string numberString = BuildNumberText(listLevel);
            int i = GetPatternLength(numberString);

            chunk.Append(ControlWordPrefix + "'" + i.ToString("X2") + numberString);
        }
		chunk.Append(";}");
		return chunk;
	}

	RtfGroup BuildListText(ListLevel listLevel, string listTextString)
	{
		RtfGroup chunk = new RtfGroup();
        chunk.Append("{" + ControlWordPrefix + "listtext");
        chunk.AppendGroup(BuildParagraphProperties(listLevel.ParagraphFormat, null));
        chunk.AppendBuilder(BuildCharacterProperties(listLevel.CharacterFormat));
        chunk.Append(" ");

        if (listLevel.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(listTextString))
        {
            string str = listTextString;
            if (TryPickUnicodeCharacterAndParseToRtf(ref str))
            {
                chunk.Append(str);

            }
            else
            {
                byte bulletCode = (byte)listTextString[0];
                string fontName = listLevel.CharacterFormat.FontName.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                if (fontName.Equals("symbol") || fontName.StartsWith("wingdings"))
                {
                    int nb = 0x1000 - bulletCode;
                    chunk.Append("{" + ControlWordPrefix + "uc2" + ControlWordPrefix + "u-" + nb + " ?}");
                }
                else if ((bulletCode > 64 && bulletCode < 91) || (bulletCode > 96 && bulletCode < 123))//a-z or A-Z
                {
                    chunk.Append(listTextString);
                }
                else
                {
                    int nb = 0x1000 - bulletCode;
                    chunk.Append("{" + ControlWordPrefix + "uc2" + ControlWordPrefix + "u-" + nb + " ?}");
                }
            }
        }
        else
        {
            chunk.Append(listTextString);
        }
		chunk.Append(ControlWordPrefix + "tab}");
		return chunk;
	}

    /// <summary>
    /// Emits one \'NN position per level-number placeholder. With a prefix, the string is split on
    /// the literal \'0 and positions add up from 1 plus each piece's length, so "(\'00)" splits
    /// into "(" and "0)" and gives \'02. Without a prefix, positions run 1, 3, 5 and so on while
    /// they do not exceed the pattern length, so "\'00." (length 2) gives only \'01. Bullets yield
    /// an empty levelnumbers group.
    /// </summary>
    RtfBuilder BuildLevelNumbers(ListLevel listLevel)
    {
        RtfBuilder chunk = new RtfBuilder();
        string numberString = BuildNumberText(listLevel);

        chunk.Append("{" + ControlWordPrefix + "levelnumbers");
        if (listLevel.PatternType != ListPatternType.Bullet && numberString != string.Empty)
        {
            // The trim happens only here; BuildLevelText measures the untrimmed string.
            numberString = numberString.Trim();//clear up the space at head and tail   

            int i = GetPatternLength(numberString);

            if (!string.IsNullOrEmpty(listLevel.NumberPrefix))
            {
                string[] array = numberString.Split(new string[] { @"\'0" }, StringSplitOptions.None);
                int j = 1;
                for (int m = 0, count = array.Length; m < count - 1; m++)
                {
                    int charNum = array[m].Length;
                    j += charNum;
                    chunk.Append(ControlWordPrefix + "'" + j.ToString("X2"));
                }
            }
            else
            {
                for (int j = 1; j <= i; j += 2)
                {
                    chunk.Append(ControlWordPrefix + "'" + j.ToString("X2"));
                }
            }
        }
        chunk.Append(";}");
        return chunk;
    }

    /// <summary>
    /// Counts the characters left after removing every ControlWordPrefix + "'0" sequence, so
    /// "(\'00)" measures 3.
    /// </summary>
    int GetPatternLength(string numberString)
    {
        numberString = numberString.Replace(ControlWordPrefix + "'0", string.Empty);
        return numberString.Length;
    }

    /// <summary>
    /// Joins the prefix, the \'0 marker with the level number, and the suffix. Only the prefix
    /// passes through EscapeControlChars, and the suffix is appended raw. A null prefix or suffix
    /// concatenates as empty.
    /// </summary>
    string BuildNumberText(ListLevel listLevel)
    {
        string prefix = listLevel.NumberPrefix;
        if (!string.IsNullOrEmpty(prefix))
            prefix = EscapeControlChars(listLevel.NumberPrefix);

        return prefix + ControlWordPrefix + "'0" + listLevel.LevelNumber + listLevel.NumberSufix;
    }
}
