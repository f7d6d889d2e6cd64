/*
 * Turns spreadsheet shapes into vector-markup XML: concrete subclasses implement Serialize and
 * WriteShapeType, and this base supplies the shared pieces for client data, fills, gradients and
 * line formats. Fill helpers read the shape's Fill settings and write attributes onto whichever
 * element the caller has open. Picture, texture and line-pattern paths add an image to the package
 * from partWriter.Package and record a new relation in the caller's RelationsCollection, whose id
 * is written into the XML. Several helpers briefly change Fill.FillType before reading
 * Transparency, so the order of those calls matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Xml;
using LanvoDex;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal abstract partial class ShapeXmlWriter
{
	public const string FalseText = "f";

	public const string TrueText = "t";

	/// <summary>
	/// Entry point each concrete writer implements to emit one shape, using partWriter and
	/// relations for any images the shape needs.
	/// </summary>
	public abstract void Serialize(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter partWriter, RelationsCollection relations);

	public abstract void WriteShapeType(XmlWriter writer, Type shapeType);

	/// <summary>
	/// Builds the eight-number anchor text from the client anchor. Each edge's cell index is read,
	/// and its offset is recomputed by GetAnchorOffset against the following cell (index + 1). Only
	/// the right and bottom edges check merged cells. The parts go out in the order right column,
	/// right offset, left column, left offset, bottom row, bottom offset, top row, top offset.
	/// </summary>
	protected static string GetAnchorString(XlsShape shape)
	{
		ClientAnchorRecord anchor = shape.ClientAnchor;
		int num = anchor.RightColumn();
		int num2 = shape.GetAnchorOffset(num + 1, anchor.RightOffset(), check_merge_cell: true);
		string text = num.ToString();
		string text2 = num2.ToString();
		num = anchor.BottomRow();
		num2 = shape.GetAnchorOffset(num + 1, anchor.BottomOffset(), check_merge_cell: true);
		string text3 = num.ToString();
		string text4 = num2.ToString();
		num = anchor.LeftColumn();
		num2 = shape.GetAnchorOffset(num + 1, anchor.LeftOffset(), check_merge_cell: false);
		string text5 = num.ToString();
		string text6 = num2.ToString();
		num = anchor.TopRow();
		num2 = shape.GetAnchorOffset(num + 1, anchor.TopOffset(), check_merge_cell: false);
		string text7 = num.ToString();
		string text8 = num2.ToString();
		string[] value = new string[8] { text, text2, text5, text6, text3, text4, text7, text8 };
		// The values are joined with the separator literal, so eight numbers give seven separators
		// and no trailing one.
		string result = string.Join("f", value);
		return result;
	}

	/// <summary>
	/// Writes the client-data element tagged with objectType. The two flags are written inverted,
	/// so a shape that moves with cells writes False for the first. The anchor text follows them.
	/// </summary>
	protected void WriteClientData(XmlWriter writer, XlsShape shape, string objectType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		writer.WriteStartElement("t", "t");
		writer.WriteAttributeString("t", objectType);
		writer.WriteElementString("t", "t", (!shape.IsMoveWithCell).ToString());
		writer.WriteElementString("t", "t", (!shape.IsSizeWithCell).ToString());
		string value = GetAnchorString(shape);
		writer.WriteElementString("t", "t", value);
		// The subclass hook runs before WriteEndElement, so any extras land inside the client-data
		// element after the anchor.
		WriteClientDataExtras(writer, shape);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Empty by default; overrides add shape-specific children to the client data.
	/// </summary>
	protected virtual void WriteClientDataExtras(XmlWriter writer, XlsShape shape)
	{
	}

	/// <summary>
	/// Writes nothing unless the shape has a fill. Otherwise it opens one fill element and picks a
	/// branch by FillType, with the shape viewed as a TextBoxShapeBase. Fill types not listed leave
	/// the element empty.
	/// </summary>
	protected virtual void WriteFillElement(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter partWriter, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape.HasFill)
		{
			TextBoxShapeBase textBoxShapeBase = shape as TextBoxShapeBase;
			writer.WriteStartElement("t", "t");
			ShapeFillType fillType = textBoxShapeBase.Fill.FillType;
			switch (fillType)
			{
			case ShapeFillType.SolidColor:
				WriteSolidFill(writer, textBoxShapeBase);
				break;
			case ShapeFillType.Gradient:
				WriteGradientFill(writer, textBoxShapeBase);
				break;
			// Attributes are written before WritePatternFill and WriteFillOpacity, because
			// XmlWriter takes attributes only while the start tag is still open.
			case ShapeFillType.Pattern:
			{
				AnchorInfo package = partWriter.Package;
				writer.WriteAttributeString("t", "t");
				writer.WriteAttributeString("t", FormatHtmlColor(textBoxShapeBase.Fill.BackColor));
				writer.WriteAttributeString("t", FormatHtmlColor(textBoxShapeBase.Fill.ForeColor));
				WritePatternFill(writer, textBoxShapeBase, package, relations);
				WriteFillOpacity(writer, textBoxShapeBase);
				break;
			}
			case ShapeFillType.Picture:
			{
				writer.WriteAttributeString("t", "t");
				AnchorInfo package = partWriter.Package;
				WritePictureFill(writer, textBoxShapeBase, package, relations);
				break;
			}
			case ShapeFillType.Texture:
			{
				writer.WriteAttributeString("t", "t");
				AnchorInfo package = partWriter.Package;
				WriteTextureFill(writer, textBoxShapeBase, package, relations);
				WriteFillOpacity(writer, textBoxShapeBase);
				break;
			}
			default:
				break;
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// A transparent fore color writes opacity attributes in place of a color. Any other color is
	/// written as an HTML-style value.
	/// </summary>
	protected virtual void WriteSolidFill(XmlWriter writer, TextBoxShapeBase shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		if (IsTransparent(shape.Fill.ForeColor))
		{
			WriteFillOpacity(writer, shape);
			return;
		}
		string value = FormatHtmlColor(shape.Fill.ForeColor);
		writer.WriteAttributeString("t", value);
	}

	/// <summary>
	/// The color attributes depend on GradientColorType: one color uses the back color plus an
	/// alpha taken from GradientDegree, two colors use back and fore, and a preset uses the
	/// resource color list. WriteGradientStyle then runs for every type.
	/// </summary>
	protected virtual void WriteGradientFill(XmlWriter writer, TextBoxShapeBase shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		GradientColorType gradientColorType = shape.Fill.GradientColorType;
		switch (gradientColorType)
		{
		case GradientColorType.OneColor:
			writer.WriteAttributeString("t", FormatHtmlColor(shape.Fill.BackColor));
			writer.WriteAttributeString("t", FormatAlphaValue(shape.Fill.GradientDegree));
			break;
		case GradientColorType.TwoColor:
			writer.WriteAttributeString("t", FormatHtmlColor(shape.Fill.BackColor));
			writer.WriteAttributeString("t", FormatHtmlColor(shape.Fill.ForeColor));
			break;
		case GradientColorType.Preset:
			writer.WriteAttributeString("t", "t");
			writer.WriteAttributeString("t", GetPresetGradientColors(shape.Fill.PresetGradientType));
			break;
		}
		WriteGradientStyle(writer, shape);
	}

	/// <summary>
	/// A user-defined texture is re-registered through CustomTexture and written as a picture
	/// relation. A built-in texture is loaded from an embedded resource whose name ends with the
	/// enum's integer value.
	/// </summary>
	protected virtual void WriteTextureFill(XmlWriter writer, TextBoxShapeBase shape, AnchorInfo package, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		if (package == null)
		{
			throw new ArgumentNullException("t");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("t");
		}
		GradientTextureType texture = shape.Fill.Texture;
		if (texture == GradientTextureType.UserDefined)
		{
			Image picture = shape.Fill.Picture;
			string pictureName = shape.Fill.PictureName;
			shape.Fill.CustomTexture(picture, pictureName);
			WritePictureFillRelation(writer, shape, package, relations);
			return;
		}
		string name = "t" + (int)texture;
		byte[] resData = XlsShapeFill.GetResData(name);
		// The resource's first 25 bytes are a header. The payload after them is copied out, so a
		// 125-byte resource gives a 100-byte payload. WriteImageHeader writes the stream's header
		// from the full resource data before the payload is appended.
		byte[] array = new byte[resData.Length - 25];
		Array.Copy(resData, 25, array, 0, array.Length);
		MemoryStream memoryStream = new MemoryStream();
		XlsShapeFill.WriteImageHeader(memoryStream, resData);
		memoryStream.Write(array, 0, array.Length);
		Image image = Image.FromStream(memoryStream, useEmbeddedColorManagement: true, validateImageData: true);
		// The written texture name is the enum name with underscores turned into spaces.
		string text = texture.ToString().Replace('_', ' ').Trim();
		// The image is added to the package, which returns its path. A new relation id then maps
		// to that path with a leading slash, and the XML refers to that id.
		string text2 = package.AddImage(image, null);
		string text3 = relations.GenerateRelationId();
		relations[text3] = new NamedFlag("/" + text2, "t");
		writer.WriteAttributeString("t", "t", text3);
		writer.WriteAttributeString("t", "t", text);
	}

	/// <summary>
	/// The picture and its name are captured first. The fill is then switched to solid, so
	/// Transparency is read as a solid-fill value and written as opacity. CustomPicture is then
	/// called with the captured values before the relation is written.
	/// </summary>
	protected virtual void WritePictureFill(XmlWriter writer, TextBoxShapeBase shape, AnchorInfo package, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		if (package == null)
		{
			throw new ArgumentNullException("t");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("t");
		}
		Image picture = shape.Fill.Picture;
		string pictureName = shape.Fill.PictureName;
		ShapeFillType fillType = shape.Fill.FillType;
		shape.Fill.FillType = ShapeFillType.SolidColor;
		writer.WriteAttributeString("t", FormatOpacity(shape.Fill.Transparency));
		shape.Fill.CustomPicture(picture, pictureName);
		WritePictureFillRelation(writer, shape, package, relations);
	}

	/// <summary>
	/// Adds the fill picture to the package, registers a fresh relation pointing at its path, and
	/// writes the relation id plus the picture name as a title.
	/// </summary>
	protected virtual void WritePictureFillRelation(XmlWriter writer, TextBoxShapeBase shape, AnchorInfo package, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		if (package == null)
		{
			throw new ArgumentNullException("t");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("t");
		}
		Image picture = shape.Fill.Picture;
		string pictureName = shape.Fill.PictureName;
		string text = package.AddImage(picture, null);
		string text2 = relations.GenerateRelationId();
		relations[text2] = new NamedFlag("/" + text, "t");
		writer.WriteAttributeString("t", "t", text2);
		writer.WriteAttributeString("t", "t", pictureName);
	}

	/// <summary>
	/// Writes the start and end opacities from TransparencyFrom and TransparencyTo, then the angle
	/// for the gradient style: horizontal writes none, vertical -90, diagonal up -135, and diagonal
	/// down, from corner and from center -45. From corner also adds a nested child element.
	/// </summary>
	protected virtual void WriteGradientStyle(XmlWriter writer, TextBoxShapeBase shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		writer.WriteAttributeString("t", FormatOpacity(shape.Fill.TransparencyFrom));
		writer.WriteAttributeString("t", "t");
		writer.WriteAttributeString("t", "t");
		writer.WriteAttributeString("t", "t", FormatOpacity(shape.Fill.TransparencyTo));
		double angle;
		switch (shape.Fill.GradientStyle)
		{
		case GradientStyleType.Horizontal:
			writer.WriteAttributeString("t", "t");
			break;
		case GradientStyleType.Vertical:
			angle = -90.0;
			writer.WriteAttributeString("t", "t");
			writer.WriteAttributeString("t", angle.ToString());
			break;
		case GradientStyleType.Diagonl_Up:
			angle = -135.0;
			writer.WriteAttributeString("t", angle.ToString());
			writer.WriteAttributeString("t", "t");
			break;
		case GradientStyleType.Diagonl_Down:
			angle = -45.0;
			writer.WriteAttributeString("t", angle.ToString());
			writer.WriteAttributeString("t", "t");
			break;
		case GradientStyleType.From_Corner:
			angle = -45.0;
			writer.WriteAttributeString("t", angle.ToString());
			writer.WriteAttributeString("t", "t");
			writer.WriteStartElement("t", "t");
			writer.WriteAttributeString("t", "t", "t");
			writer.WriteAttributeString("t", "t");
			writer.WriteEndElement();
			break;
		case GradientStyleType.From_Center:
			angle = -45.0;
			writer.WriteAttributeString("t", angle.ToString());
			writer.WriteAttributeString("t", "t");
			break;
		}
		// Only variants 1, 3 and 4 write a focus value (100, 50 and -50). Any other variant writes
		// nothing.
		GradientVariantsType gradientVariant = shape.Fill.GradientVariant;
		switch (gradientVariant)
		{
		case GradientVariantsType.ShadingVariants1:
			writer.WriteAttributeString("t", 100 + "t");
			break;
		case GradientVariantsType.ShadingVariants3:
			writer.WriteAttributeString("t", 50 + "t");
			break;
		case GradientVariantsType.ShadingVariants4:
			writer.WriteAttributeString("t", -50 + "t");
			break;
		}
	}

	/// <summary>
	/// FillType is set to solid only while Transparency is read, then put back. This way callers on
	/// the pattern and texture paths keep their fill type.
	/// </summary>
	protected virtual void WriteFillOpacity(XmlWriter writer, TextBoxShapeBase shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		ShapeFillType fillType = shape.Fill.FillType;
		shape.Fill.FillType = ShapeFillType.SolidColor;
		writer.WriteAttributeString("t", FormatOpacity(shape.Fill.Transparency));
		shape.Fill.FillType = fillType;
		writer.WriteAttributeString("t", "t");
		writer.WriteAttributeString("t", "t");
	}

	/// <summary>
	/// The package and relations are used only on the pattern path. Without a pattern, dash style,
	/// line style and color are written directly.
	/// </summary>
	protected virtual void WriteLineFormat(XmlWriter writer, TextBoxShapeBase shape, AnchorInfo package, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		writer.WriteStartElement("t", "t");
		if (shape.Line.HasPattern)
		{
			WriteLinePattern(writer, shape, package, relations);
			writer.WriteAttributeString("t", FormatHtmlColor(shape.Line.ForeColor));
		}
		else
		{
			writer.WriteAttributeString("t", GetDashStyleName(shape.Line.DashStyle));
			writer.WriteAttributeString("t", GetLineStyleName(shape.Line.Style));
			writer.WriteAttributeString("t", FormatHtmlColor(shape.Line.ForeColor));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Works like the built-in texture path: the same 25-byte resource header split and relation
	/// registration. The image is loaded through UnitConverter.LoadImage, and the title comes from
	/// GetPatternName.
	/// </summary>
	protected virtual void WriteLinePattern(XmlWriter writer, TextBoxShapeBase shape, AnchorInfo package, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("t");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("t");
		}
		if (package == null)
		{
			throw new ArgumentNullException("t");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("t");
		}
		GradientPatternType pattern = shape.Line.Pattern;
		string name = "t" + (int)pattern;
		byte[] resData = XlsShapeFill.GetResData(name);
		byte[] array = new byte[resData.Length - 25];
		Array.Copy(resData, 25, array, 0, array.Length);
		MemoryStream memoryStream = new MemoryStream();
		XlsShapeFill.WriteImageHeader(memoryStream, resData);
		memoryStream.Write(array, 0, array.Length);
		Image image = UnitConverter.LoadImage(memoryStream);
		string text = GetPatternName(pattern);
		string text2 = package.AddImage(image, null);
		string text3 = relations.GenerateRelationId();
		relations[text3] = new NamedFlag("/" + text2, "t");
		writer.WriteAttributeString("t", "t", text3);
		writer.WriteAttributeString("t", "t", text);
	}

	/// <summary>
	/// Scales a 0–1 value to 0–255. Values above 0.5 round half up, and the rest truncate: 0.9
	/// gives 229.5 + 0.5, which is 230, while 0.3 gives 76.5, which truncates to 76.
	/// </summary>
	protected string FormatAlphaValue(double value)
	{
		string result = null;
		if (value > 0.5)
		{
			result = "t";
			result = result + (int)(value * 255.0 + 0.5) + "t";
		}
		else
		{
			result = "t";
			result = result + (int)(value * 255.0) + "t";
		}
		return result;
	}

	/// <summary>
	/// Masking with 0xFFFFFF drops the alpha byte, so only red, green and blue are formatted. The
	/// result passes through TrimLeadingZeros and gets a '#' prefix.
	/// </summary>
	protected string FormatHtmlColor(Color color)
	{
		int argb = color.ToArgb() & 0xFFFFFF;
		return '#' + TrimLeadingZeros(argb.ToString("t"));
	}

	protected string GetPresetGradientColors(GradientPresetType presetType)
	{
		// A new ResourceManager is built on each call, and the preset's enum name is looked up in
		// the current UI-independent culture. ResourceManager.GetString returns null when no entry
		// has that name.
		ResourceManager resourceManager = new ResourceManager("t", typeof(ShapeXmlWriter2).Assembly);
		return resourceManager.GetString(presetType.ToString(), CultureInfo.CurrentCulture);
	}

	protected string GetPatternName(GradientPatternType pattern)
	{
		string text = null;
		text = pattern.ToString();
		// Removes a prefix one character shorter than the literal, then turns underscores into
		// spaces and trims.
		text = text.Remove(0, "t".ToString().Length - 1);
		text = text.Replace('_', ' ');
		return text.Trim();
	}

	/// <summary>
	/// Converts transparency to an opacity scaled by 65536 and truncated: transparency 0.25 gives
	/// 0.75 × 65536, which is 49152, and 0 gives 65536.
	/// </summary>
	protected string FormatOpacity(double transparency)
	{
		transparency = 1.0 - transparency;
		return (int)(transparency * 65536.0) + "t";
	}

	/// <summary>
	/// Removes matching leading characters one at a time. The counter rises as the string shrinks,
	/// so removal also stops once the count reaches the remaining length: six matching characters
	/// keep three.
	/// </summary>
	protected string TrimLeadingZeros(string value)
	{
		int num = 0;
		while (num < value.Length && value.StartsWith("t"))
		{
			value = value.Remove(0, 1);
			num++;
		}
		return value;
	}

	/// <summary>
	/// Reverse lookup from dash style to name. The shared dictionary is filled on first use. Keys
	/// and values are walked in step, which works because a Dictionary enumerates both in the same
	/// order. The first key whose value matches is returned.
	/// </summary>
	protected string GetDashStyleName(ShapeDashLineStyleType dashStyle)
	{
		Dictionary<string, ShapeDashLineStyleType> dictionary;
		if ((dictionary = LineStyleLookup.DashStyles) == null)
		{
			LineStyleLookup.InitDashStyles();
			dictionary = LineStyleLookup.DashStyles;
		}
		Dictionary<string, ShapeDashLineStyleType>.KeyCollection.Enumerator enumerator = dictionary.Keys.GetEnumerator();
		Dictionary<string, ShapeDashLineStyleType>.ValueCollection.Enumerator enumerator2 = dictionary.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator2.MoveNext();
			if (enumerator2.Current == dashStyle)
			{
				break;
			}
		}
		return enumerator.Current;
	}

	/// <summary>
	/// Same reverse lookup as GetDashStyleName, over the line-style dictionary, which is filled on
	/// first use.
	/// </summary>
	protected string GetLineStyleName(ShapeLineStyleType lineStyle)
	{
		Dictionary<string, ShapeLineStyleType> dictionary;
		if ((dictionary = LineStyleLookup.LineStyles) == null)
		{
			LineStyleLookup.InitLineStyles();
			dictionary = LineStyleLookup.LineStyles;
		}
		Dictionary<string, ShapeLineStyleType>.KeyCollection.Enumerator enumerator = dictionary.Keys.GetEnumerator();
		Dictionary<string, ShapeLineStyleType>.ValueCollection.Enumerator enumerator2 = dictionary.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator2.MoveNext();
			if (enumerator2.Current == lineStyle)
			{
				break;
			}
		}
		return enumerator.Current;
	}

	/// <summary>
	/// Compares the whole Color to the preset transparent color with Color equality, not just the
	/// alpha channel.
	/// </summary>
	public static bool IsTransparent(Color color)
	{
		return color == PresetColors.Transparent;
	}
}
