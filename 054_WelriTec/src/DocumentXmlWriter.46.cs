/*
 * Writes a node's line settings as one LineActor XML element, reading each setting from a table
 * keyed by number that is reached through lin.vnn().lol().tuj(). A key is written only when it is
 * present, and lop fetches its stored unsigned value. The Convert helpers above turn cast enum
 * values into the attribute or element text. Attributes of LineActor come first, then child
 * elements for the fill, dashing, join and the start and end decorations, all inside the one
 * LineActor element.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser;

internal partial class DocumentXmlWriter : IDisposable
{
	/// <summary>
	/// Square and any value outside the enum share the default branch, so a cast from an arbitrary
	/// stored number still yields a string.
	/// </summary>
	private string ConvertLineCap(LineCap lineCap)
	{
		switch (lineCap)
		{
			case LineCap.Round:
				return "";
			case LineCap.Flat:
				return "";
			case LineCap.Square:
			default:
				return "";
		}
	}

	/// <summary>
	/// Miter shares the default branch with unlisted values; WriteLineProperties compares the cast
	/// enum itself, not this string, when it decides whether to write a miter limit.
	/// </summary>
	private string ConvertLineJoin(LineJoin lineJoin)
	{
		switch (lineJoin)
		{
			case LineJoin.Bevel:
				return "";
			case LineJoin.Round:
				return "";
			case LineJoin.Miter:
			default:
				return "";
		}
	}

	/// <summary>
	/// Only the five arrow kinds get their own branch; every other value, including an undefined
	/// one, takes the default.
	/// </summary>
	private string ConvertLineEnd(LineEnd lineEnd)
	{
		switch (lineEnd)
		{
			case LineEnd.ArrowEnd:
				return "";
			case LineEnd.ArrowStealthEnd:
				return "";
			case LineEnd.ArrowDiamondEnd:
				return "";
			case LineEnd.ArrowOvalEnd:
				return "";
			case LineEnd.ArrowOpenEnd:
				return "";
			default:
				return "";
		}
	}

	/// <summary>
	/// MediumWidthArrow and any unlisted value share the default branch.
	/// </summary>
	private string ConvertLineEndWidth(LineEndWidth lineEndWidth)
	{
		switch (lineEndWidth)
		{
			case LineEndWidth.NarrowArrow:
				return "";
			case LineEndWidth.WideArrow:
				return "";
			case LineEndWidth.MediumWidthArrow:
			default:
				return "";
		}
	}

	/// <summary>
	/// MediumLenArrow and any unlisted value share the default branch.
	/// </summary>
	private string ConvertLineEndLength(LineEndLength lineEndLength)
	{
		switch (lineEndLength)
		{
			case LineEndLength.ShortArrow:
				return "";
			case LineEndLength.LongArrow:
				return "";
			case LineEndLength.MediumLenArrow:
			default:
				return "";
		}
	}

	private void WriteLineProperties(FieldSeparatorNode lin)
	{
		xmlWriter.WriteStartElement("LineActor", "");

		if (lin.vnn().lol().tug().dxv())
		{
			if (lin.vnn().lol().tug().dxw())
			{
				xmlWriter.WriteAttributeString("", "");
			}
		}

		// These attribute writes must stay ahead of the first child element, because XmlWriter
		// throws once an element's content has begun.
		if (lin.vnn().lol().tuj().ContainsKey(471))
		{
			xmlWriter.WriteAttributeString("", this.ConvertLineCap((LineCap)lin.vnn().lop(471)));
		};

		if (lin.vnn().lol().tuj().ContainsKey(461))
		{
			xmlWriter.WriteAttributeString("", GetLineStyleValue((TextBoxLineStyle)lin.vnn().lop(461)));
		}

		if (lin.vnn().lol().tuj().ContainsKey(459))
		{
			UInt32 limit = lin.vnn().lop(459);
			xmlWriter.WriteAttributeString("", limit.ToString());
		}

		// Only one fill form is written: a LineFill when key 448 exists, otherwise the shape from
		// lin.vnk() if its voa list is non-empty, otherwise an empty Rectangle.
		if (lin.vnn().lol().tuj().ContainsKey(448))
		{
			xmlWriter.WriteStartElement("LineFill", ""); //start LineFill

			xmlWriter.WriteStartElement("FillType", "");
			Color color = IndexedColor.FromUint(lin.vnn().lop(448));
			xmlWriter.WriteAttributeString("", this.ColorToHex(color));

			if (lin.vnn().lol().tuj().ContainsKey(449))
			{
				UInt32 numer = lin.vnn().lol().tuk(449);
				// The value is scaled from a 65536 base to a percentage, rounded, then multiplied
				// by 1000; for example, 32768 gives 3276800 / 65536 = 50, then 50000.
				numer = (uint)Math.Round(numer * 100u / 65536d);
				numer = numer * 1000;
				xmlWriter.WriteStartElement("Width", "");
				xmlWriter.WriteAttributeString("", numer.ToString());
				xmlWriter.WriteEndElement();//end Width
			}

			xmlWriter.WriteEndElement();//end FillType
			xmlWriter.WriteEndElement();//end LineFill
		}
		else if (lin.vnk().voa().Count > 0)
		{
			WriteShape(lin.vnk());
		}
		else
		{
			xmlWriter.WriteStartElement("Rectangle", "");
			xmlWriter.WriteEndElement();
		}

		if (lin.vnn().lol().tuj().ContainsKey(462))
		{
			xmlWriter.WriteStartElement("LineDashing", "");//start LineDashing
			xmlWriter.WriteAttributeString("", GetLineDashingValue((WelriTec.LineDashing)lin.vnn().lop(462)));
			xmlWriter.WriteEndElement();//end LineDashing
		}

		if (lin.vnn().lol().tuj().ContainsKey(470))
		{
			LineJoin join = (LineJoin)lin.vnn().lop(470);
			// The join value chooses the element name itself, so the element differs per join
			// kind.
			xmlWriter.WriteStartElement(this.ConvertLineJoin(join), "");

			if (join == LineJoin.Miter && lin.vnn().lol().tuj().ContainsKey(460))
			{
				UInt32 miter = lin.vnn().lop(460);
				// The same 65536-based scaling is used, but the cast truncates instead of
				// rounding; for example, 98304 gives 1.5 * 100 * 1000 = 150000.
				miter = (uint)(((double)miter / 65536) * 100 * 1000);
				xmlWriter.WriteAttributeString("", miter.ToString());
			}

			xmlWriter.WriteEndElement();
		}

		// LineStart is written when any of keys 464, 466 or 467 is present, and it holds one
		// attribute for each key found.
		if (lin.vnn().lol().tuj().ContainsKey(464)
			|| lin.vnn().lol().tuj().ContainsKey(467)
			|| lin.vnn().lol().tuj().ContainsKey(466))
		{
			xmlWriter.WriteStartElement("LineStart", ""); //start LineStart
			if (lin.vnn().lol().tuj().ContainsKey(464))
			{
				LineEnd start = (LineEnd)lin.vnn().lop(464);
				string length = this.ConvertLineEnd(start);
				if (length != null)
				{
					xmlWriter.WriteAttributeString("", length);
				}
			}
			if (lin.vnn().lol().tuj().ContainsKey(466))
			{
				LineEndWidth end = (LineEndWidth)lin.vnn().lop(466);
				xmlWriter.WriteAttributeString("", this.ConvertLineEndWidth(end));
			};
			if (lin.vnn().lol().tuj().ContainsKey(467))
			{
				LineEndLength width = (LineEndLength)lin.vnn().lop(467);
				xmlWriter.WriteAttributeString("", this.ConvertLineEndLength(width));
			};
			xmlWriter.WriteEndElement();//end LineStart
		}

		// LineEnd mirrors LineStart, using keys 465, 468 and 469 for the kind, width and length.
		if (lin.vnn().lol().tuj().ContainsKey(465)
			|| lin.vnn().lol().tuj().ContainsKey(469)
			|| lin.vnn().lol().tuj().ContainsKey(468))
		{
			xmlWriter.WriteStartElement("LineEnd", ""); //start LineEnd

			if (lin.vnn().lol().tuj().ContainsKey(465))
			{
				LineEnd end = (LineEnd)lin.vnn().lop(465);
				string length = this.ConvertLineEnd(end);
				if (length != null)
				{
					xmlWriter.WriteAttributeString("", length);
				}
			}

			if (lin.vnn().lol().tuj().ContainsKey(468))
			{
				LineEndWidth width = (LineEndWidth)lin.vnn().lop(468);
				xmlWriter.WriteAttributeString("", this.ConvertLineEndWidth(width));
			};

			if (lin.vnn().lol().tuj().ContainsKey(469))
			{
				LineEndLength length1 = (LineEndLength)lin.vnn().lop(469);
				xmlWriter.WriteAttributeString("", this.ConvertLineEndLength(length1));
			};
			xmlWriter.WriteEndElement();//end LineEnd
		}

		xmlWriter.WriteEndElement();//end LineActor
	}
}
