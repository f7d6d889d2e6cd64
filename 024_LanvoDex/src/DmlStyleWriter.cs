/*
 * Reads a drawing-markup style element through the inherited reader and hands each child to a
 * sub-reader chosen by the child's local name, adding the result to an output object. The six
 * sub-readers sit in fields and are built from Provider() on first access, unless a caller sets
 * one first through its property. Execute and WriteShape both call Enter(context) before touching
 * the reader. WriteShape also turns attribute values into a DmlBWMode before it walks the
 * children.
 */
using System;
using LanvoDex.Graphics;
using LanvoDex.General.Paper;
using LanvoDex.General;
using LanvoDex.Tagging;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Common;
internal class DmlStyleWriter : ActionParserBase, IDmlWriter
{
	/// <summary>
	/// Backing fields for the sub-readers below; null means not yet created.
	/// </summary>
	BrushElement fillStyle;
	LineStyleReader lineStyle;
	LineElement textStyle;
	TextHandle imageStyle;
	IFormatter shadowStyle;
	IObjectReader outlineStyle;
	public DmlStyleWriter(IComponentProvider renderDevice)
		: base(renderDevice)
	{
	}
	internal LineStyleReader LineStyle
	{
		get
		{
			// The first read builds a LinePainter from the provider and later reads return that
			// same instance; setting the property replaces it, and setting null makes the next
			// read build a fresh one.
			while (this.lineStyle == null)
			{
				this.lineStyle = new LinePainter(this.Provider());
			}
			return this.lineStyle;
		}
		set { this.lineStyle = value; }
	}
	public BrushElement FillStyle
	{
		get
		{
			while (this.fillStyle == null)
			{
				this.fillStyle = new FillPainter(this.Provider());
			}
			return this.fillStyle;
		}
		set { this.fillStyle = value; }
	}
	public TextHandle ImageStyle
	{
		get
		{
			while (this.imageStyle == null)
			{
				this.imageStyle = new ImagePainter(this.Provider());
			}
			return this.imageStyle;
		}
		set { this.imageStyle = value; }
	}
	public LineElement TextStyle
	{
		get
		{
			while (this.textStyle == null)
			{
				this.textStyle = new TextPainter(this.Provider());
			}
			return this.textStyle;
		}
		set { this.textStyle = value; }
	}
	/// <summary>
	/// Matches the exact, case-sensitive name; null or any unlisted text, such as "gray", falls
	/// back to Automatic.
	/// </summary>
	DmlBWMode ToBWMode(string value)
	{
		switch (value)
		{
			case "Automatic":
				return DmlBWMode.Automatic;
			case "Black":
				return DmlBWMode.Black;
			case "BlackTextLine":
				return DmlBWMode.BlackTextLine;
			case "HighContrast":
				return DmlBWMode.HighContrast;
			case "Color":
				return DmlBWMode.Color;
			case "GrayScale":
				return DmlBWMode.GrayScale;
			case "GrayOutline":
				return DmlBWMode.GrayOutline;
			case "DontShow":
				return DmlBWMode.DontShow;
			case "InverseGray":
				return DmlBWMode.InverseGray;
			case "LightGrayScale":
				return DmlBWMode.LightGrayScale;
			case "White":
				return DmlBWMode.White;
		}
		return DmlBWMode.Automatic;
	}
	public IFormatter ShadowStyle
	{
		get
		{
			while (this.shadowStyle == null)
			{
				this.shadowStyle = new ShapeEffectsReader(this.Provider());
			}
			return this.shadowStyle;
		}
		set { this.shadowStyle = value; }
	}
	public IObjectReader OutlineStyle
	{
		get
		{
			while (this.outlineStyle == null)
			{
				this.outlineStyle = new ScenePropertyReader(this.Provider());
			}
			return this.outlineStyle;
		}
		set { this.outlineStyle = value; }
	}
	/// <summary>
	/// Each child's local name picks the sub-reader: Automatic goes to Add, the six listed modes go
	/// to AddFill, and DontShow writes into the output's effects collection.
	/// </summary>
	public void Execute(ActionContext context, DmlOutput level)
	{
		Enter(context);
		while (reader.MoveToChild("Type"))
		{
			switch (reader.LocalName())
			{
				case "Automatic":
					level.Add(this.ImageStyle.Read(reader));
					break;
				case "Black":
				case "BlackTextLine":
				case "HighContrast":
				case "Color":
				case "GrayScale":
				case "GrayOutline":
					level.AddFill(this.FillStyle.Read(reader));
					break;
				case "DontShow":
					this.ShadowStyle.Read(level.Effects(), Current());
					break;
				case "InverseGray":
				case "LightGrayScale":
				case "White":
					Leave();
					break;
				// Children with any other name are passed to Skip rather than read.
				default:
					Skip();
					break;
			}
		}
	}
	public void WriteShape(ActionContext context, DmlOutputSink sink)
	{
		Enter(context);
		// Attributes are handled before the children; a matching attribute is converted with
		// ToBWMode and added to the sink, and the others are skipped.
		while (Current().MoveToNextAttribute())
		{
			if (Current().LocalName() == "")
			{
				sink.Add(ToBWMode(Current().Value()));
			}
			else
			{
				Skip();
			}
		}
		while (reader.MoveToChild("Type"))
		{
			switch (reader.LocalName())
			{
				case "Automatic":
					sink.Add(this.LineStyle.Read(reader));
					break;
				case "Black":
					sink.Add(this.ImageStyle.ReadReference(reader));
					break;
				case "BlackTextLine":
					sink.Add(this.LineStyle.Read(reader));
					break;
				case "CatalogValues":
				case "GrayOutline":
				case "GrayScale":
				case "HighContrast":
				case "InverseGray":
				case "LightGrayScale":
					sink.AddFill(this.FillStyle.Read(reader));
					break;
				case "Invert":
					// The cast means a non-null result of a type other than PathResource throws
					// InvalidCastException here.
					sink.Add((PathResource)this.TextStyle.Read(reader));
					break;
				case "BlackDrawingOnly":
					this.ShadowStyle.Read(sink.Effects(), Current());
					break;
				case "CustomColor":
					// The outline cases pass the current node rather than the reader, unlike the
					// line, image and fill cases.
					sink.Add(this.OutlineStyle.Read(Current()));
					break;
				case "NamedColor":
					sink.Add(this.OutlineStyle.ReadAnnotationAction(Current()));
					break;
				case "Round":
				case "White":
					Leave();
					break;
				default:
					Skip();
					break;
			}
		}
	}
}
