/*
 * Writes one picture as nested XML. It looks up the image's relationship id, stamps the picture
 * with a new shape id, and writes a pict element carrying that id, the optional alt text and the
 * picture field. It then writes the image data (transparency, brightness and contrast, chromakey,
 * crop), the scaled size, and an optional border outline. The Convert helpers map line cap, join
 * and end enums to the strings written for outlines, with a fixed fallback for unlisted values.
 */
using System;
using System.Drawing;

using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocXmlWriter
{
	private void WritePicture2(DocPicture docPicture)
	{
		string rel1 = string.Empty;
		// This relationship id is written later as the r:id attribute of imagedata, linking the
		// markup to the stored image.
		rel1 = GetPictureSource(docPicture, false, null);

		// The id is assigned before the pid attribute is written, so the element and the picture
		// object carry the same value.
		docPicture.ShapeId = NextBookmarkId();

		xmlWriter.WriteStartElement( "w", "pict", "" );
		xmlWriter.WriteAttributeString( "pid", docPicture.ShapeId.ToString() );
		xmlWriter.WriteAttributeString( "anchorId", "" );

		#region Alt Text
		// Null alt text writes no alt attribute, but an empty string still writes an empty one.
		if (docPicture.AlternativeText != null)
			xmlWriter.WriteAttributeString("alt",docPicture.AlternativeText);
		#endregion

		WritePictureField(docPicture);
		xmlWriter.WriteEndElement();

		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteAttributeString( "", "" );
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteAttributeString( "", "" );
		xmlWriter.WriteAttributeString( "", "" );
		xmlWriter.WriteAttributeString( "", "" );
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteAttributeString( "", "" );
		xmlWriter.WriteAttributeString( "", "" );
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();

		#region Write Image
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteStartElement( "w", "imagedata", "" );
		xmlWriter.WriteAttributeString( "r", "id", "", rel1 );

		// Only values from 0 up to but not including 100 are written, scaled by 1000; for example,
		// 50 becomes "50000".
		if (docPicture.AlphaModFix >= 0f && docPicture.AlphaModFix < 100f)
		{
			xmlWriter.WriteStartElement( "", "", "" );
			xmlWriter.WriteAttributeString( "", (docPicture.AlphaModFix * 1000f).ToString() );
			xmlWriter.WriteEndElement();
		}

		// Each of the two values is written only when non-zero, as its number followed by "%".
		if (docPicture.Contrast != 0f || docPicture.Brightness != 0f)
		{
			xmlWriter.WriteStartElement( "w", "imageProperties", "" );
			if (docPicture.Brightness != 0f)
				xmlWriter.WriteAttributeString("w:percentage",docPicture.Brightness + "%");
			if (docPicture.Contrast != 0f)
				xmlWriter.WriteAttributeString("w:percentage",docPicture.Contrast + "%");
			xmlWriter.WriteEndElement();
		}

		Color chromakey = docPicture.Chromakey;
		// An empty Color writes nothing; otherwise the same RGB string is written in two nested
		// places.
		if (!chromakey.IsEmpty)
		{
			string color = ToRgbString(docPicture.Chromakey);
			xmlWriter.WriteStartElement( "", "", "" );
			xmlWriter.WriteStartElement( "", "", "" );
			xmlWriter.WriteStartElement( "", "", "" );
			xmlWriter.WriteAttributeString( "", color );
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement( "", "", "" );
			xmlWriter.WriteStartElement( "", "", "" );
			xmlWriter.WriteAttributeString( "", color );
			xmlWriter.WriteStartElement( "", "", "" );
			xmlWriter.WriteAttributeString( "", "" );
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();

		// Each non-zero crop side is scaled by 100000 and rounded; for example, 0.25 becomes 25000
		// and 0.123456 becomes 12346.
		if (docPicture.IsCrop)
		{
			xmlWriter.WriteStartElement( "", "", "" );
			if (docPicture.CropFromLeft != 0f)
				xmlWriter.WriteAttributeString( "", ((int)Math.Round(docPicture.CropFromLeft * 100000f)).ToString() );
			if (docPicture.CropFromTop != 0f)
				xmlWriter.WriteAttributeString( "", ((int)Math.Round(docPicture.CropFromTop * 100000f)).ToString() );
			if (docPicture.CropFromRight != 0f)
				xmlWriter.WriteAttributeString("cropright",((int)Math.Round(docPicture.CropFromRight * 100000f)).ToString());
			if (docPicture.CropFromBottom != 0f)
				xmlWriter.WriteAttributeString("cropbottom",((int)Math.Round(docPicture.CropFromBottom * 100000f)).ToString());
			xmlWriter.WriteEndElement();
		}

		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		#endregion

		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteAttributeString( "", "" );
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteAttributeString( "", "" );
		xmlWriter.WriteAttributeString( "", "" );
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement( "", "", "" );
		// The size is the base size times its percentage scale, times 12700; for example, Width
		// 100 at WidthScale 50 gives 100 × 50 / 100 × 12700 = 635000.
		int w = (int)Math.Round(docPicture.Width * docPicture.WidthScale / 100f * 12700f);
		xmlWriter.WriteAttributeString( "width", w.ToString());
		int h = (int)Math.Round(docPicture.Height * docPicture.HeightScale / 100f * 12700f);
		xmlWriter.WriteAttributeString( "height", h.ToString());
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement( "w", "bounds", "" );
		xmlWriter.WriteAttributeString("type","");
		xmlWriter.WriteStartElement( "", "", "" );
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();

		if (docPicture.HasBorder)
		{
			// A non-inline picture gets the full line details, while an inline one gets only the
			// line style; both read from PictureShape.
			if (docPicture.TextWrappingStyle != TextWrappingStyle.Inline)
				WriteLineDetails(docPicture.PictureShape);
			else
				WriteLineStyle(docPicture.PictureShape);
		}

		// These four calls close the element opened before the size block and the three still open
		// from the start of the nested sequence.
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}
	

	#region Return Value
	private string ConvertLineCap(LineCap lineCap)
	{
		switch(lineCap)
		{
			case (LineCap.Round):
				return "b";
			case(LineCap.Flat):
				return "sq";
			case(LineCap.Square):
				return "sqr";
		}
		// Any LineCap value not matched above also yields "sqr", the same as Square.
		return "sqr";
	}
	
	private string ConvertLineJoin(LineJoin lineJoin)
	{
		switch(lineJoin)
		{
			case (LineJoin.Round):
				return "round";
			case(LineJoin.Bevel):
				return "bevel";
			case(LineJoin.Miter):
				return "miter";
		}
		// Unmatched LineJoin values fall back to "miter".
		return "miter";
	}
	
	private string ConvertLineEnd(LineEnd lineEnd)
	{
		switch(lineEnd)
		{
			case(LineEnd.ArrowEnd):
				return "triangle";
			case(LineEnd.ArrowOpenEnd):
				return "open";
			case(LineEnd.ArrowDiamondEnd):
				return "diamond";
			case(LineEnd.ArrowOvalEnd):
				return "oval";
			case(LineEnd.ArrowStealthEnd):
				return "stealth";
		}
		// Any LineEnd value without an arrow case, including one meaning no arrow, yields "open".
		return "open";
	}
	#endregion
}
