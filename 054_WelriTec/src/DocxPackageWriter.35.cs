/*
 * Writes shape, text-wrapping and border markup through one shared MarkupWriter, taking element
 * names from the tagNames dictionary. WriteShapeProperties opens one element, adds one attribute
 * for each property key the shape holds, and closes it. The Format helpers turn enum values into
 * attribute text. WriteTextWrapping writes nothing for front or behind placement, and WriteBorders
 * writes one child element for each side that has a border. Each start element written here is
 * closed before the method returns, so nesting depends only on what the caller has open.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : System.IDisposable
{
	
	/// <summary>
	/// Shared output sink; each method here appends to whatever element is open on it, so the order
	/// of calls decides nesting.
	/// </summary>
	private MarkupWriter writer;

	
	/// <summary>
	/// Looked up through the indexer, so a key that is not present throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string, string> tagNames;

	
	/// <summary>
	/// Each numeric key is checked with HasKey before GetShapeProperty reads it, so absent
	/// properties add no attribute. Attributes come out in the order of the checks, 470 first and
	/// 452 last. A stored value whose type does not match its cast throws InvalidCastException.
	/// </summary>
	private void WriteShapeProperties(ShapeObject shape)
	{
		this.writer.WriteStartElement("", this.tagNames[""]);
		if (shape.ShapePr.HasKey(470))
		{
			this.writer.WriteAttribute("", this.ToAttributeValue((BorderStyle3)shape.GetShapeProperty(470)));
		}
		if (shape.ShapePr.HasKey(462))
		{
			this.writer.WriteAttribute("", this.FormatLineDashing((LineDashing)shape.GetShapeProperty(462)));
		}
		if (shape.ShapePr.HasKey(461))
		{
			this.writer.WriteAttribute("", this.FormatShapeLineStyle((WelriTec.Documents.ShapeLineStyle)shape.GetShapeProperty(461)));
		}
		if (shape.ShapePr.HasKey(471))
		{
			this.writer.WriteAttribute("", this.FormatArrowHeadStyle((ArrowHeadStyle)shape.GetShapeProperty(471)));
		}
		if (shape.ShapePr.HasKey(464))
		{
			this.writer.WriteAttribute("", this.ToAttributeValue((DashStyleKind)shape.GetShapeProperty(464)));
		}
		if (shape.ShapePr.HasKey(466))
		{
			this.writer.WriteAttribute("", this.ToAttributeValue((CropUnit)shape.GetShapeProperty(466)));
		}
		if (shape.ShapePr.HasKey(467))
		{
			this.writer.WriteAttribute("", this.ToAttributeValue((ArrowType)shape.GetShapeProperty(467)));
		}
		if (shape.ShapePr.HasKey(465))
		{
			this.writer.WriteAttribute("", this.ToAttributeValue((DashStyleKind)shape.GetShapeProperty(465)));
		}
		if (shape.ShapePr.HasKey(468))
		{
			this.writer.WriteAttribute("", this.ToAttributeValue((CropUnit)shape.GetShapeProperty(468)));
		}
		if (shape.ShapePr.HasKey(469))
		{
			this.writer.WriteAttribute("", this.ToAttributeValue((ArrowType)shape.GetShapeProperty(469)));
		}
		if (shape.ShapePr.HasKey(449))
		{
			// Key 449 is written through the value's own ToString, so no cast is needed.
			this.writer.WriteAttribute("", shape.GetShapeProperty(449).ToString() + "");
		}
		if (shape.ShapePr.HasKey(450))
		{
			this.writer.WriteAttribute("", "" + this.FormatColor((Color)shape.GetShapeProperty(450)));
		}
		if (shape.ShapePr.HasKey(452))
		{
			this.writer.WriteAttribute("", this.ToAttributeValue((ScaleMode)shape.GetShapeProperty(452)));
		}
		// Runs even when no key matched, which leaves an element with no attributes.
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Four multi-line styles get their own text, and any other value falls to the default branch.
	/// </summary>
	private string FormatTextBoxLineStyle(TextBoxLineStyle style)
	{
		switch (style)
		{
		case TextBoxLineStyle.Double:
			return "";
		case TextBoxLineStyle.ThickThin:
			return "";
		case TextBoxLineStyle.ThinThick:
			return "";
		case TextBoxLineStyle.Triple:
			return "";
		default:
			return "";
		}
	}

	/// <summary>
	/// Same case set as the text-box mapping, applied to key 461 of a shape.
	/// </summary>
	private string FormatShapeLineStyle(WelriTec.Documents.ShapeLineStyle style)
	{
		switch (style)
		{
		case WelriTec.Documents.ShapeLineStyle.Double:
			return "";
		case WelriTec.Documents.ShapeLineStyle.ThickThin:
			return "";
		case WelriTec.Documents.ShapeLineStyle.ThinThick:
			return "";
		case WelriTec.Documents.ShapeLineStyle.Triple:
			return "";
		default:
			return "";
		}
	}

	/// <summary>
	/// Has the same cases and branches as FormatTextBoxLineStyle.
	/// </summary>
	private string FormatTextBoxLine(TextBoxLineStyle style)
	{
		switch (style)
		{
		case TextBoxLineStyle.Double:
			return "";
		case TextBoxLineStyle.ThickThin:
			return "";
		case TextBoxLineStyle.ThinThick:
			return "";
		case TextBoxLineStyle.Triple:
			return "";
		default:
			return "";
		}
	}

	/// <summary>
	/// Flat shares the default branch, so any value not listed is written as flat.
	/// </summary>
	private string FormatArrowHeadStyle(ArrowHeadStyle style)
	{
		switch (style)
		{
		case ArrowHeadStyle.Square:
			return "";
		case ArrowHeadStyle.Round:
			return "";
		case ArrowHeadStyle.Flat:
		default:
			return "";
		}
	}

	/// <summary>
	/// Most branches cover a pair, for example Dash with DashGEL, while DashDot pairs with
	/// LongDashDotGEL and DashDotGEL has its own branch.
	/// </summary>
	private string FormatLineDashing(LineDashing dashing)
	{
		switch (dashing)
		{
		case LineDashing.Dash:
		case LineDashing.DashGEL:
			return "";
		case LineDashing.Dot:
		case LineDashing.DotGEL:
			return "";
		case LineDashing.DashDot:
		case LineDashing.LongDashDotGEL:
			return "";
		case LineDashing.DashDotDot:
		case LineDashing.LongDashDotDotGEL:
			return "";
		case LineDashing.LongDashGEL:
			return "";
		case LineDashing.DashDotGEL:
			return "";
		default:
			return "";
		}
	}

	/// <summary>
	/// For example, Square with Left writes the style attribute and then the side attribute, while
	/// Square with Both writes only the style.
	/// </summary>
	private void WriteTextWrapping(TextWrappingStyle style, TextWrappingType type)
	{
		if (style == TextWrappingStyle.InFrontOfText || style == TextWrappingStyle.Behind)
		{
			return;
		}
		this.writer.WriteStartElement("", this.tagNames[""]);
		this.writer.WriteAttribute("", this.FormatTextWrappingStyle(style));
		if (type != TextWrappingType.Both)
		{
			this.writer.WriteAttribute("", this.FormatWrappingSide(type));
		}
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Inline and InFrontOfText take the default text.
	/// </summary>
	private string FormatTextWrappingStyle(TextWrappingStyle style)
	{
		switch (style)
		{
		case TextWrappingStyle.TopAndBottom:
			return "";
		case TextWrappingStyle.Square:
			return "";
		case TextWrappingStyle.Tight:
			return "";
		case TextWrappingStyle.Through:
			return "";
		case TextWrappingStyle.Inline:
		case TextWrappingStyle.InFrontOfText:
		default:
			return "";
		}
	}

	/// <summary>
	/// Called only when the type is not Both, so Both reaches the default branch only if another
	/// caller passes it.
	/// </summary>
	private string FormatWrappingSide(TextWrappingType type)
	{
		switch (type)
		{
		case TextWrappingType.Left:
			return "";
		case TextWrappingType.Right:
			return "";
		case TextWrappingType.Largest:
			return "";
		default:
			return "";
		}
	}

	private string FormatWrappingType(TextWrappingType type)
	{
		switch (type)
		{
		case TextWrappingType.Left:
			return "";
		case TextWrappingType.Right:
			return "";
		case TextWrappingType.Largest:
			return "";
		case TextWrappingType.Both:
		default:
			return "";
		}
	}

	/// <summary>
	/// Sides are written top, bottom, right, left, and a side whose type is None is skipped, so
	/// four None sides write nothing.
	/// </summary>
	private void WriteBorders(Borders borders)
	{
		if (borders.Top.BorderType != BorderStyle.None)
		{
			this.WriteBorder(borders.Top, "");
		}
		if (borders.Bottom.BorderType != BorderStyle.None)
		{
			this.WriteBorder(borders.Bottom, "");
		}
		if (borders.Right.BorderType != BorderStyle.None)
		{
			this.WriteBorder(borders.Right, "");
		}
		if (borders.Left.BorderType != BorderStyle.None)
		{
			this.WriteBorder(borders.Left, "");
		}
	}

	/// <summary>
	/// The caller's elementName becomes the element name. The style goes through BorderStyleToCss
	/// with false, and the width is written as the float's ToString.
	/// </summary>
	private void WriteBorder(Border border, string elementName)
	{
		this.writer.WriteStartElement(elementName, this.tagNames[""]);
		this.writer.WriteAttribute("", this.BorderStyleToCss(border.BorderType, false));
		float lineWidth = border.LineWidth;
		this.writer.WriteAttribute("", lineWidth.ToString());
		// Shadow is written only when it is true, and then as the Boolean's ToString.
		if (border.Shadow)
		{
			this.writer.WriteAttribute("", border.Shadow.ToString());
		}
		this.writer.WriteEndElement();
	}
}
