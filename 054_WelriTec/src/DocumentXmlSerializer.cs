using System;
using System.IO;
using System.Xml;

/// <summary>
/// Reads and writes the clipboard document data as XML.
/// </summary>
[CLSCompliant(false)]
internal class DocumentXmlSerializer
{
	/// <summary>
	/// Name of the child XML stream.
	/// </summary>
	private const string XmlName = "xmlns";

	/// <summary>
	/// Gets the document properties.
	/// </summary>
	internal CryptoParams GetProperties()
	{
		return m_properties;
	}

	/// <summary>
	/// Sets the document properties.
	/// </summary>
	internal void SetProperties( CryptoParams value )
	{
		m_properties = value;
	}

	/// <summary>
	/// Gets the image data.
	/// </summary>
	internal ImageBlobs GetImages()
	{
		return m_images;
	}

	/// <summary>
	/// Sets the image data.
	/// </summary>
	internal void SetImages( ImageBlobs value )
	{
		m_images = value;
	}

	/// <summary>
	/// Gets the content types.
	/// </summary>
	internal ContentTypeTable GetContentTypes()
	{
		return m_contentTypes;
	}

	/// <summary>
	/// Sets the content types.
	/// </summary>
	internal void SetContentTypes( ContentTypeTable value )
	{
		m_contentTypes = value;
	}

    private CryptoParams m_properties = new CryptoParams();
    private ImageBlobs m_images = new ImageBlobs();
    private ContentTypeTable m_contentTypes = new ContentTypeTable();

	#region Public Methods

	/// <summary>
	/// Loads the model from the specified stream.
	/// </summary>
	/// <param name="source">The source.</param>
	public void Load( Stream source )
	{
		XmlReader reader = CreateReader( source );

		reader.Read();

		while (!reader.EOF && reader.LocalName != XmlName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "Body":
						m_properties.ReadXml( reader );
						break;
					case "PicturePropList":
						m_images.ReadXml( reader );
						break;
					case "FieldPropList":
						m_contentTypes.ReadXml( reader );
						break;
				}
			}

			reader.Read();
		}
	}

	/// <summary>
	/// Saves the model to the specified stream.
	/// </summary>
	/// <param name="dest">The destination stream.</param>
	public void Save( Stream dest )
	{
		XmlWriter xmlWriter = CreateXmlWriter( dest );
		xmlWriter.WriteStartElement( XmlName, XmlName );
		xmlWriter.WriteAttributeString( XmlName, XmlName );
		xmlWriter.WriteAttributeString( XmlName, XmlName, null, XmlName );

		m_properties.WriteXml( xmlWriter );
		m_images.WriteXml( xmlWriter );
		m_contentTypes.WriteXml( xmlWriter );

		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
	}

	/// <summary>
	/// Creates the XML writer.
	/// </summary>
	/// <param name="stream">The stream.</param>
	/// <returns></returns>
	private XmlWriter CreateXmlWriter( Stream stream )
	{
		XmlWriterSettings xmlSettings = new XmlWriterSettings();
		XmlWriter result = XmlWriter.Create(stream, xmlSettings);

		result.WriteProcessingInstruction( XmlName, XmlName );
		return result;
	}

	/// <summary>
	/// Creates the XML reader.
	/// </summary>
	/// <param name="inputStream">The input stream.</param>
	/// <returns></returns>
	public XmlReader CreateReader( Stream inputStream )
	{
		XmlReader reader = XmlReader.Create( inputStream );
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		return reader;
	}
	#endregion
}
