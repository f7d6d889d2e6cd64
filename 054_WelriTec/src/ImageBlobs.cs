using System;
using System.Xml;

/// <summary>
/// Holds the image byte data.
/// </summary>
[CLSCompliant(false)]
internal class ImageBlobs
{
	private byte[] m_pixelData;

    private byte[] m_alphaData;

	/// <summary>
	/// Gets the pixel data.
	/// </summary>
	internal byte[] PixelData
	{
		get { return m_pixelData; }
	}

	/// <summary>
	/// Sets the pixel data.
	/// </summary>
	/// <param name="value">The data.</param>
	internal void SetPixelData( byte[] value )
	{
		m_pixelData = value;
	}

	/// <summary>
	/// Gets the alpha data.
	/// </summary>
	internal byte[] AlphaData
	{
		get { return m_alphaData; }
	}

	/// <summary>
	/// Sets the alpha data.
	/// </summary>
	/// <param name="value">The data.</param>
	internal void SetAlphaData( byte[] value )
	{
		m_alphaData = value;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ImageBlobs"/> class.
	/// </summary>
	internal ImageBlobs()
	{ 
	}

	/// <summary>
	/// Reads the data from the specified XML reader.
	/// </summary>
    /// <param name="reader">The XML reader.</param>
	internal void ReadXml( XmlReader reader )
	{
		m_pixelData = Convert.FromBase64String( reader.GetAttribute( "ImgByteData" ) );
		m_alphaData = Convert.FromBase64String( reader.GetAttribute( "ImageByteData" ) );
	}

	/// <summary>
	/// Writes the data to the specified XML writer.
	/// </summary>
	/// <param name="writer">The XML writer.</param>
	internal void WriteXml(XmlWriter writer)
	{
		writer.WriteStartElement( "Data" );
		writer.WriteAttributeString( "ImgByteData", Convert.ToBase64String( m_pixelData ) );
		writer.WriteAttributeString( "ImageByteData", Convert.ToBase64String( m_alphaData ) );
		writer.WriteEndElement();
	}
}
