/*
 * Turns an Escher shape's line settings into XML written through xmlWriter. Each method opens one
 * stroke element and closes it at its end, so the caller gets one balanced element.
 * WriteLineDetails reads numbered properties and writes an attribute or child only when its key is
 * present, using the two lookup methods to name arrow sizes. WriteLineStyle works from a
 * BorderData value and a derived dashing instead. Both hand the shape's child node list to
 * WriteNode when it is non-empty.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;

internal partial class WordXmlWriter : IDisposable
{
	/// <summary>
	/// Any width not listed falls back to "med", the same as the medium case, so a name is always
	/// returned.
	/// </summary>
	private string ToLineEndWidthName(LineEndWidth width)
	{
		switch (width)
		{
		case LineEndWidth.NarrowArrow:
			return "small";
		case LineEndWidth.MediumWidthArrow:
			return "med";
		case LineEndWidth.WideArrow:
			return "large";
		default:
			return "med";
		}
	}

	/// <summary>
	/// Lengths use the same mapping, and any unlisted value also gives "med".
	/// </summary>
	private string ToLineEndLengthName(LineEndLength length)
	{
		switch (length)
		{
		case LineEndLength.ShortArrow:
			return "small";
		case LineEndLength.MediumLenArrow:
			return "med";
		case LineEndLength.LongArrow:
			return "large";
		default:
			return "med";
		}
	}

	private void WriteLineDetails(EscherShape shape)
	{
		this.xmlWriter.WriteStartElement("stroke", "");
		// Stroked is set to false only when both flags hold. All attributes are written here,
		// before any child element opens, because XML attributes must precede child content.
		if (shape.ᜁ().ᜌ().ᜃ().ᜌ() && shape.ᜁ().ᜌ().ᜃ().ᜉ())
		{
			this.xmlWriter.WriteAttributeString("stroked", "false");
		}
		if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(471))
		{
			this.xmlWriter.WriteAttributeString("linecap", this.ConvertLineCap((LineCap)shape.ᜁ().ᜁ(471)));
		}
		if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(461))
		{
			this.xmlWriter.WriteAttributeString("on", this.LineStyleToString((TextBoxLineStyle)shape.ᜁ().ᜁ(461)));
		}
		if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(459))
		{
			uint weight = shape.ᜁ().ᜁ(459);
			this.xmlWriter.WriteAttributeString("weight", weight.ToString());
		}
		// Key 448 takes priority over the child nodes. The empty fill in the last branch keeps a
		// fill element present when neither source exists.
		if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(448))
		{
			this.xmlWriter.WriteStartElement("fill", "");
			this.xmlWriter.WriteStartElement("color", "");
			Color color = ColorConverter2.ᜀ(shape.ᜁ().ᜁ(448));
			this.xmlWriter.WriteAttributeString("v:color2", this.ToRgbString(color));
			if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(449))
			{
				uint num = shape.ᜁ().ᜌ().ᜀ(449);
				// The value is multiplied by 100 as a uint, divided by 65536, rounded, and then
				// multiplied by 1000. For example, a stored 32768 gives 50 and then 50000.
				num = (uint)Math.Round((double)(num * 100U / 65536.0));
				num *= 1000U;
				this.xmlWriter.WriteStartElement("ext", "");
				this.xmlWriter.WriteAttributeString("v:ext", num.ToString());
				this.xmlWriter.WriteEndElement();
			}
			this.xmlWriter.WriteEndElement();
			this.xmlWriter.WriteEndElement();
		}
		else if (shape.ᜉ().ᜂ().Count > 0)
		{
			this.WriteNode(shape.ᜉ());
		}
		else
		{
			this.xmlWriter.WriteStartElement("fill", "");
			this.xmlWriter.WriteEndElement();
		}
		if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(462))
		{
			this.xmlWriter.WriteStartElement("dashstyle", "");
			this.xmlWriter.WriteAttributeString("dashstyle", this.DashToString((LineDashing)shape.ᜁ().ᜁ(462)));
			this.xmlWriter.WriteEndElement();
		}
		if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(470))
		{
			LineJoin lineJoin = (LineJoin)shape.ᜁ().ᜁ(470);
			// The converted join value becomes the element name itself, not an attribute.
			this.xmlWriter.WriteStartElement(this.ConvertLineJoin(lineJoin), "");
			if (lineJoin == LineJoin.Miter && shape.ᜁ().ᜌ().ᜅ().ContainsKey(460))
			{
				uint num2 = shape.ᜁ().ᜁ(460);
				// The cast truncates rather than rounds. For example, 131072 becomes 2.0 and then
				// 200000.
				num2 = (uint)(num2 / 65536.0 * 100.0 * 1000.0);
				this.xmlWriter.WriteAttributeString("miterlimit", num2.ToString());
			}
			this.xmlWriter.WriteEndElement();
		}
		// The element is written when any of its three keys is present; each absent key just
		// leaves its attribute out.
		if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(464) || shape.ᜁ().ᜌ().ᜅ().ContainsKey(467) || shape.ᜁ().ᜌ().ᜅ().ContainsKey(466))
		{
			this.xmlWriter.WriteStartElement("endarrow", "");
			if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(464))
			{
				string text = this.ConvertLineEnd((LineEnd)shape.ᜁ().ᜁ(464));
				// A null result from ConvertLineEnd leaves the type attribute off instead of
				// writing an empty one.
				if (text != null)
				{
					this.xmlWriter.WriteAttributeString("type", text);
				}
			}
			if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(466))
			{
				LineEndWidth lineEndWidth = (LineEndWidth)shape.ᜁ().ᜁ(466);
				this.xmlWriter.WriteAttributeString("startarrowwidth", this.ToLineEndWidthName(lineEndWidth));
			}
			if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(467))
			{
				LineEndLength lineEndLength = (LineEndLength)shape.ᜁ().ᜁ(467);
				this.xmlWriter.WriteAttributeString("endarrowlength", this.ToLineEndLengthName(lineEndLength));
			}
			this.xmlWriter.WriteEndElement();
		}
		if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(465) || shape.ᜁ().ᜌ().ᜅ().ContainsKey(469) || shape.ᜁ().ᜌ().ᜅ().ContainsKey(468))
		{
			this.xmlWriter.WriteStartElement("startarrow", "");
			if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(465))
			{
				string text2 = this.ConvertLineEnd((LineEnd)shape.ᜁ().ᜁ(465));
				if (text2 != null)
				{
					this.xmlWriter.WriteAttributeString("type", text2);
				}
			}
			if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(468))
			{
				LineEndWidth lineEndWidth2 = (LineEndWidth)shape.ᜁ().ᜁ(468);
				this.xmlWriter.WriteAttributeString("endarrowwidth", this.ToLineEndWidthName(lineEndWidth2));
			}
			if (shape.ᜁ().ᜌ().ᜅ().ContainsKey(469))
			{
				LineEndLength lineEndLength2 = (LineEndLength)shape.ᜁ().ᜁ(469);
				this.xmlWriter.WriteAttributeString("endarrowlength", this.ToLineEndLengthName(lineEndLength2));
			}
			this.xmlWriter.WriteEndElement();
		}
		this.xmlWriter.WriteEndElement();
	}

	private void WriteLineStyle(EscherShape shape)
	{
		BorderData fill = shape.ᜊ().ᜃ();
		TextBoxLineStyle textBoxLineStyle = TextBoxLineStyle.Simple;
		// textBoxLineStyle is filled by ref while the dashing is returned. Starting it at Simple
		// means an unchanged style writes no dashstyle attribute.
		LineDashing dashing = shape.ᜀ((BorderStyle)fill.ᜄ(), ref textBoxLineStyle);
		this.xmlWriter.WriteStartElement("stroke", "");
		if (textBoxLineStyle != TextBoxLineStyle.Simple)
		{
			this.xmlWriter.WriteAttributeString("dashstyle", this.LineStyleToString(textBoxLineStyle));
		}
		// The value from fill.ᜊ() is divided by 8, scaled by 12700 and rounded; for example, 4
		// gives 6350. A result of zero omits the weight attribute.
		uint value = (uint)Math.Round(fill.ᜊ() / 8.0 * 12700.0);
		if (value > 0U)
		{
			this.xmlWriter.WriteAttributeString("weight", value.ToString());
		}
		if (shape.ᜉ().ᜂ().Count > 0)
		{
			this.WriteNode(shape.ᜉ());
		}
		else
		{
			Color color = shape.ᜊ().ᜃ().ᜅ();
			// When key 924 is present, it overrides the border colour. An empty colour still
			// yields a bare fill element.
			if (shape.ᜁ().gpy().fpq().ContainsKey(924))
			{
				color = ColorConverter2.ᜀ(shape.ᜁ().gpy().ᜀ(924));
			}
			if (!color.IsEmpty)
			{
				this.xmlWriter.WriteStartElement("fill", "");
				this.xmlWriter.WriteStartElement("color", "");
				this.xmlWriter.WriteAttributeString("val", this.ToRgbString(color));
				this.xmlWriter.WriteEndElement();
				this.xmlWriter.WriteEndElement();
			}
			else
			{
				this.xmlWriter.WriteStartElement("fill", "");
				this.xmlWriter.WriteEndElement();
			}
		}
		// Written only for a nonzero style value, reusing the dashing computed at the start.
		if (fill.ᜄ() != 0)
		{
			this.xmlWriter.WriteStartElement("color", "");
			this.xmlWriter.WriteAttributeString("color", this.DashToString(dashing));
			this.xmlWriter.WriteEndElement();
		}
		// Closes the stroke opened at the start; each nested element above is already closed.
		this.xmlWriter.WriteEndElement();
	}
}
