/*
 * Writes the fill of a text box into the output as namespaced "div" elements. WriteFill picks one
 * path: a pattern fill is copied from its stored XML, and any other fill that is not fully opaque
 * becomes a div with opacity and flags plus picture or gradient content. For picture and pattern
 * fills the image is registered so the output can refer to it by key. TransformXml and
 * CopyElementAttributes copy the pattern XML node by node and put that key into its color
 * attributes.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// 渐变.
	/// </summary>
	private void WriteGradientStops( AttributePair[] gradientColors, bool isPattern )
	{
		// The outer div, typed "pattern" or "gradient", holds one child div per stop with its
		// position and color, in array order; an empty array writes only the outer element.
		writer.StartElementInNamespace( "div", namespaceMap["div"] );
		writer.WriteQualifiedAttribute( "type", isPattern ? "pattern" : "gradient" );
		for ( int i = 0, count = gradientColors.Length; i < count; ++i )
		{
			if ( i != 0 )
			{
				writer.StartElementInNamespace( "div", namespaceMap["div"] );
				writer.WriteQualifiedAttribute( "gradient_position", gradientColors[i].GetPosition().ToString() );
				writer.WriteQualifiedAttribute( "color", gradientColors[i].GetColor().ToString() );
				writer.EndElement();
			}
			else
			{
				writer.StartElementInNamespace( "div", namespaceMap["div"] );
				writer.WriteQualifiedAttribute( "gradient_position", gradientColors[i].GetPosition().ToString() );
				writer.WriteQualifiedAttribute( "color", gradientColors[i].GetColor().ToString() );
				writer.EndElement();
			}
		}
		writer.EndElement();
	}

	/// <summary>
	/// 生成唯一的编号.
	/// </summary>
	private string NextId()
	{
		// Returns the counter's value before incrementing, so the first call gives "0", the next
		// "1", and so on.
		string appendStr = hashTableSize.ToString();
		hashTableSize++;
		return appendStr;
	}

	/// <summary>
	/// 输出文本框的填充.
	/// </summary>
	private void WriteFill( TextBox textBox )
	{
		Background fill = textBox.Format.FillEfects;
		// The do/while(false) lets each early break skip the remaining steps, so that at most one
		// kind of fill is written.
		do
		{
			// A pattern fill wins over every other setting and is written without the wrapping
			// div.
			if ( fill.PatternFill != null )
			{
				bool isInHeaderFooter = textBox.OwnerParagraph != null && textBox.OwnerParagraph.Owner is HeaderFooter;
				WritePatternFill( textBox, isInHeaderFooter );
				break;
			}
			//无填充
			if ( fill.Type == BackgroundType.NoBackground )
				break;
			// A solid color at full opacity adds nothing here, so no element is written; a color
			// at 0.5 opacity still gets a div with only the opacity attribute.
			if ( fill.Type == BackgroundType.Color && fill.Opacity == 1 )
				break;
			writer.StartElementInNamespace( "div", namespaceMap["div"] );
			if ( fill.Opacity != 1 )
				writer.WriteQualifiedAttribute( "opacity", fill.Opacity.ToString() );
			if ( textBox.Format.FillEfects.Recolor )
				writer.WriteQualifiedAttribute( "recolor", "true" );
			if ( textBox.Format.FillEfects.Rotate )
				writer.WriteQualifiedAttribute( "rotate", "true" );
			// WritePictureFill adds attributes to this still-open div, so it must run before any
			// child content; a picture or texture type with no image bytes leaves the div with
			// only the attributes above.
			if ( ( fill.Type == BackgroundType.Picture || fill.Type == BackgroundType.Texture ) && fill.ImageBytes != null )
				WritePictureFill( textBox );
			else if ( fill.Type == BackgroundType.Gradient )
				WriteGradient2( textBox.Format.FillEfects.Gradient );
			writer.EndElement();
		} while ( false );
	}

	private void WriteGradient2( BackgroundGradient gradient )
	{
		WriteGradientSecondColor( gradient ); //渐变中的颜色
		WriteGradientShading( gradient );
	}

	/// <summary>
	/// 背景设置为图片.
	/// </summary>
	private void WritePictureFill( TextBox textBox )
	{
		//文本框的图片填充
		DocumentObject ownerObject = GetOwningStory( textBox );
		Background fill = textBox.Format.FillEfects;
		string fileName = NextGeneratedName();
		DocPicture picture = new DocPicture( textBox.Document );
		if ( fill.ImageBytes != null )
			picture.LoadImage( fill.ImageBytes );
		TrackImageType( picture );
		// Pictures in a header or footer go through GetHeaderPictureKey, pictures in a section are
		// added to ImageRecords under the new name, and an owner of any other kind registers
		// neither.
		if ( ownerObject is HeaderFooter )
		{
			GetHeaderPictureKey( ownerObject as HeaderFooter, picture );
		}
		else if ( ownerObject is Section )
		{
			ImageRecords().Add( fileName, picture.ImageRecord );
		}
		writer.WriteEncodedAttribute( "id", namespaceMap["id"], fileName );
		if ( fill.Type == BackgroundType.Picture )
			writer.WriteQualifiedAttribute( "type", "picture" );
		else
			writer.WriteQualifiedAttribute( "type", "texture" );
	}

	/// <summary>
	/// 输出文本框的图案填充值.
	/// </summary>
	/// <param name="textBox">文本框.</param>
	/// <param name="isInHeaderFooter">文本框是否位于页眉页脚中.</param>
	private void WritePatternFill( TextBox textBox, bool isInHeaderFooter )
	{
		Background fill = textBox.Format.FillEfects;
		string fromFileName = string.Empty;
		DocPicture picture;
		do
		{
			// Without image bytes the stored pattern stream is written as it is, with no key
			// substitution.
			if ( fill.PatternImageBytes == null )
			{
				WriteStreamPart( fill.PatternFill );
				return;
			}
			picture = new DocPicture( document );
			picture.LoadImage( fill.PatternImageBytes );
			// Outside headers and footers the key is the one already stored for this image record
			// in ImageRecords.
			if ( isInHeaderFooter == false )
			{
				fromFileName = FindImageKey( ImageRecords(), picture.ImageRecord );
				break;
			}
			HeaderFooter header = ( textBox.OwnerParagraph.Owner as HeaderFooter );
			GetHeaderPictureKey( header, picture );
		} while ( false );

		// Every pattern fill that has image bytes sets HasWatermark before its rewritten XML is
		// written.
		HasWatermark = true;
		Stream fromStream = TransformXml( fill.PatternFill, fromFileName );
		WriteStreamPart( fromStream );
	}

	/// <summary>
	/// 转换图案 XML, 并替换其中的图片引用.
	/// </summary>
	/// <param name="fromStream"></param>
	/// <param name="fileName"></param>
	private Stream TransformXml( Stream fromStream, string fileName )
	{
		// The source is rewound so it is read from the start, and the output buffer is sized from
		// the source length.
		fromStream.Position = 0;
		XmlReader orignalPattern = DocumentIoHelpers.CreateXmlReader( fromStream );
		MemoryStream toStream = new MemoryStream( (int)fromStream.Length );
		//写入的流
		XmlWriter fillWriter = DocumentIoHelpers.CreateXmlWriter( toStream, System.Text.Encoding.UTF8 );
		XmlNodeType theNodeType;
		do
		{
			theNodeType = orignalPattern.NodeType;
			switch ( theNodeType )
			{
				case XmlNodeType.Element:
					fillWriter.WriteStartElement( orignalPattern.Prefix, orignalPattern.LocalName, orignalPattern.NamespaceURI );
					CopyElementAttributes( orignalPattern, fillWriter, fileName );
					orignalPattern.MoveToElement();
					// A non-empty element stays open until its EndElement node arrives; an empty
					// one is closed at once.
					if ( orignalPattern.IsEmptyElement == false )
					{
						continue;
					}
					fillWriter.WriteEndElement();
					break;
				case XmlNodeType.Attribute:
					continue;
				case XmlNodeType.Text:
					fillWriter.WriteString( orignalPattern.Value );
					continue;
				case XmlNodeType.EndElement:
					fillWriter.WriteEndElement();
					break;
				// Insignificant whitespace, comments and other node kinds are dropped, while text
				// and significant whitespace are copied.
				case XmlNodeType.Whitespace:
					continue;
				case XmlNodeType.SignificantWhitespace:
					fillWriter.WriteWhitespace( orignalPattern.Value );
					continue;
				default:
					continue;
			}
		} while ( orignalPattern.Read() );

		// The returned stream's position is left at the end of the written data.
		fillWriter.Flush();
		toStream.Flush();
		return toStream;
	}

	/// <summary>
	/// 写入节点的属性，遇到指定属性则换为给定的值
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="writer"></param>
	/// <param name="colorValue"></param>
	private void CopyElementAttributes( XmlReader reader, XmlWriter writer, string colorValue )
	{
		string tagName;
		// The reader is moved off the element onto each attribute in turn, which is why the caller
		// calls MoveToElement afterward.
		for ( int i = 0; i < reader.AttributeCount; i++ )
		{
			reader.MoveToAttribute( i );

			switch ( tagName = reader.LocalName )
			{
				case "color1":
				case "color2":
					// A non-empty color1 or color2 is replaced by the given value, here the image
					// key from TransformXml, and an empty one is copied unchanged.
					if ( reader.Value != null && reader.Value.Length > 0 )
						writer.WriteAttributeString( reader.Prefix, reader.LocalName, reader.NamespaceURI, colorValue );
					else writer.WriteAttributeString( reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value );
					break;
				default:
					writer.WriteAttributeString( reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value );
					break;
			}
		}
	}
}
