/*
 * Serializes a floating DocPicture as a DrawingML wp:anchor element through the shared xmlWriter.
 * WriteAnchor writes the anchor attributes first. It then writes the children in the order the
 * schema fixes: simplePos, the horizontal and vertical positions, the extent, any stored raw
 * properties from WriteDocxProperties, the wrap element, and finally the graphic from
 * WritePicture2. Lengths are multiplied by 12700, the number of EMUs in a point.
 */
using System;
using System.IO;
using System.Xml;

using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// Writes the anchor of a floating DocPicture.
/// </summary>
internal partial class DocxSerializer : IDisposable
{
	#region Serialization

	/// <summary>
	/// All anchor attributes are written before the first child element, because starting a child
	/// closes the start tag and no attribute can be added after that.
	/// </summary>
	private void WriteAnchor ( DocPicture picture )
	{
		//Start shape
		xmlWriter . WriteStartElement ( "wp" , "anchor" );
		// A wrap distance of 2 becomes 25400 here.
		xmlWriter . WriteAttributeString ( "distT" , ( picture . WrapDistanceTop * 12700f ) . ToString ( ) );
		xmlWriter . WriteAttributeString ( "distB" , ( picture . WrapDistanceBottom * 12700f ) . ToString ( ) );
		xmlWriter . WriteAttributeString ( "distL" , ( picture . WrapDistanceLeft * 12700f ) . ToString ( ) );
		xmlWriter . WriteAttributeString ( "distR" , ( picture . WrapDistanceRight * 12700f ) . ToString ( ) );
		// With simplePos set to 0 the consumer uses positionH and positionV; the simplePos child
		// below is still written because the schema requires it.
		xmlWriter . WriteAttributeString ( "simplePos" , "0" );
		// OrderIndex orders overlapping anchored objects against each other.
		xmlWriter . WriteAttributeString ( "relativeHeight" , picture . OrderIndex . ToString ( ) );

		//behind text
		string behindDoc;
		if ( picture . IsUnderText )
			behindDoc = "1";
		else
			behindDoc = "0";
		xmlWriter . WriteAttributeString ( "behindDoc" , behindDoc );
		xmlWriter.WriteAttributeString("locked","1");

		//layout cell
		if ( !picture.LayoutInCell )
			xmlWriter . WriteAttributeString ( "layoutInCell" , "0");
		else
			xmlWriter . WriteAttributeString ( "layoutInCell" , "1");

		//allow overlap
		if ( !picture.AllowOverlap)
			xmlWriter . WriteAttributeString ( "allowOverlap" , "0");
		else 
			xmlWriter . WriteAttributeString ( "allowOverlap" , "1");

		//Simple position
		xmlWriter . WriteStartElement ( "wp" , "simplePos" );
		xmlWriter . WriteAttributeString ( "x" , "0" );
		xmlWriter . WriteAttributeString ( "y" , "0" );
		xmlWriter . WriteEndElement ( );

		//Position for horizontal
		xmlWriter . WriteStartElement ( "wp" , "positionH" );
		// The origin enum name is lowercased to form the attribute value.
		xmlWriter.WriteAttributeString("relativeFrom", picture.HorizontalOrigin.ToString().ToLower());
		//Horizontal Position
		if ( picture.HorizontalAlignment == ShapeHorizontalAlignment.None )
		{
			xmlWriter . WriteStartElement ( "wp" , "posOffset" );
			// The offset is rounded to a whole EMU, so a position of 10.5 gives 133350.
			int offsetH = ( int ) Math . Round ( picture . HorizontalPosition * 12700f );
			xmlWriter . WriteString ( offsetH . ToString ( ) );
			xmlWriter . WriteEndElement ( );
		}
		else
		{
			//horizontal alignment
			xmlWriter . WriteStartElement ( "wp" , "align" );
			string hAlign = picture.HorizontalAlignment.ToString ( ).ToLower ( );
			xmlWriter . WriteString ( hAlign );
			xmlWriter . WriteEndElement ( );

		}

		xmlWriter . WriteEndElement ( );

		//Position for vertical
		xmlWriter . WriteStartElement ( "wp" , "positionV" );
		xmlWriter . WriteAttributeString ( "relativeFrom", picture.VerticalOrigin.ToString().ToLower());
		//Vertical Position
		if ( picture . VerticalAlignment ==ShapeVerticalAlignment.None )
		{
			xmlWriter . WriteStartElement ( "wp" , "posOffset" );
			int offsetV = (int)Math.Round(picture.VerticalPosition * 12700f);
			xmlWriter . WriteString ( offsetV . ToString() );
			xmlWriter . WriteEndElement ( );
		}
		else
		{
			//vertical alignment
			xmlWriter . WriteStartElement ( "wp" , "align" );
			string vAlign = picture.VerticalAlignment.ToString().ToLower( );
			xmlWriter . WriteString ( vAlign );
			xmlWriter . WriteEndElement ( );
		}
		//End position
		xmlWriter . WriteEndElement ( );

		//Start extent
		xmlWriter . WriteStartElement ( "wp" , "extent" );
		// Scale is a percentage, so a width of 100 at scale 50 gives 100*50/100*12700 = 635000.
		int width = ( int ) Math . Round ( picture . Width * picture . WidthScale / 100 * 12700f );
		xmlWriter . WriteAttributeString ( "cx" , width . ToString() );
		int height = ( int ) Math . Round ( picture . Height * picture . HeightScale / 100 * 12700f );
		xmlWriter . WriteAttributeString ( "cy" , height . ToString ( ) );
		//End extent
		xmlWriter . WriteEndElement ( );

		//Output docx props
		WriteDocxProperties ( picture );

		//Wrapping text
		switch ( picture . TextWrappingStyle )
		{
			//top and bottom
			case TextWrappingStyle . TopAndBottom:
				xmlWriter . WriteStartElement ( "wp" , "wrapTopAndBottom" );
				xmlWriter . WriteEndElement ( );
				break;
			//square
			case TextWrappingStyle . Square:
				xmlWriter . WriteStartElement ( "wp", "wrapSquare" );
				xmlWriter.WriteAttributeString("wrapText", WrapSideToString(picture.TextWrappingType));
				xmlWriter . WriteEndElement ( );
				break;
			//tight
			case TextWrappingStyle . Tight:
				xmlWriter . WriteStartElement ( "wp" , "wrapTight" );
				xmlWriter . WriteAttributeString ( "wrapText" , WrapSideToString ( picture . TextWrappingType ) );

				// The polygon is written only when it is present and non-empty; otherwise
				// wrapTight carries just its wrapText attribute.
				if (picture.WrapPolygon != null && picture.WrapPolygon.Count > 0)
				{
					WritePoints(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
				}

				xmlWriter . WriteEndElement ( );
				break;
			//through
			case TextWrappingStyle . Through:
				xmlWriter . WriteStartElement ( "wp" , "wrapThrough" );
				xmlWriter . WriteAttributeString ( "wrapText" , WrapSideToString ( picture . TextWrappingType ) );

				if (picture.WrapPolygon != null && picture.WrapPolygon.Count > 0)
				{
					WritePoints(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
				}

				xmlWriter . WriteEndElement ( );
				break;
			//in front of text and others
			case TextWrappingStyle . InFrontOfText:
			// InFrontOfText and any style not matched above fall back to wrapNone.
			default:
				xmlWriter.WriteStartElement("wp", "wrapNone");
				xmlWriter.WriteEndElement();
				break;
		}

		//Output Graphic
		WritePicture2 ( picture );

		//End shape
		xmlWriter . WriteEndElement ( );

	}

	/// <summary>
	/// Copies each stored property stream, in list order, into the output as parsed XML. WriteNode
	/// with false leaves out default attributes, and an empty list writes nothing.
	/// </summary>
	private void WriteDocxProperties ( DocPicture picture )
	{
		if ( picture . DocxProps . Count > 0 )
		{
			foreach ( Stream stream in picture . DocxProps )
			{
				XmlReader reader = CreateReader ( stream );
				xmlWriter . WriteNode ( reader , false );
			}
		}
	}

	#endregion
}
