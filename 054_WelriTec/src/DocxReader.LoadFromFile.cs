/*
 * Loads a Word document into a Document, either from a ZIP-based package (which may first need
 * decrypting from a compound file) or from a flat XML file whose Part elements carry each package
 * part inline. The stream path loads this.archive and builds an OpcPackage from it. The flat XML
 * path builds the OpcPackage directly and sets isDirty. Both paths store the package on doc,
 * detect the format from the content types, then load custom XML, glossary, custom parts and
 * settings in that order. The file-name overloads only open a read-only FileStream and dispose it
 * once the stream overload returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using WelriTec;

internal partial class DocxReader : IDisposable
{
	internal Document LoadFromFile( string fileName, Document doc )
	{
		FileStream fileStream = null;
		try
		{
			// A null or empty name throws before anything is opened, so the finally block sees a
			// null stream and does nothing.
			if ( fileName == null || fileName.Length == 0 )
				throw new ArgumentOutOfRangeException( "filename" );
			fileStream = new FileStream( fileName, FileMode.Open, FileAccess.Read );
			// The finally block runs after LoadFromStream returns, and LoadOpcPackage closes the
			// archive before that.
			return this.LoadFromStream( fileStream, doc );
		}
		
		finally
		{
			if ( fileStream != null )
				fileStream.Dispose();
		}
	}

	internal Document LoadFromStream( Stream stream, Document doc )
	{
		// Each load creates a new archive, replacing any earlier one held by this reader.
		this.archive = new ZipArchive();
		if ( doc.IsEncryptedStream( stream ))
		{
			// When the stream is encrypted, the archive reads the decrypted package instead of the
			// input stream.
			Stream decryptedStream = this.DecryptIfEncrypted( stream, doc );
			this.archive.Load( decryptedStream, false );
		}
		else
		{
			this.archive.Load( stream, false );
		}
		this.document = doc;
		// this.document is assigned before the package is processed, so the later steps can reach
		// the target document.
		this.LoadOpcPackage( doc );
		return doc;
	}

	internal Document LoadFlatXmlFromFile( string fileName, Document doc )
	{
		FileStream fileStream = null;
		try
		{
			if ( fileName == null || fileName.Length == 0 )
				throw new ArgumentOutOfRangeException( "filename" );
			fileStream = new FileStream( fileName, FileMode.Open, FileAccess.Read );
			return this.LoadFlatXmlFromStream( fileStream, doc );
		}
		
		finally
		{
			if ( fileStream != null )
				fileStream.Dispose();
		}
	}

	internal Document LoadFlatXmlFromStream( Stream stream, Document doc )
	{
		// Marks the flat XML path, so DetectFormat reports WordXml without reading the content
		// types.
		this.isDirty = true;
		OpcPackage package = this.ParseFlatXml( stream );
		this.document = doc;
		this.ApplyPackage( package, doc );
		return doc;
	}
	
	internal OpcPackage ParseFlatXml(Stream stream)
	{
		OpcPackage package;
		
		if ( stream == null )
			throw new ArgumentNullException("src");
		
		package = new OpcPackage();
		List<AltChunkPart> partList = new List<AltChunkPart>();

		// Rewinding requires a seekable stream.
		stream.Position = 0;
		XmlReader reader = XmlReader.Create( stream );
		reader.Read();
		
		while( !reader.EOF )
		{
			if( reader.LocalName == "Part" )
			{
				// These are reset for every part, so a data element never inherits the name of an
				// earlier part.
				string name = string.Empty;
				string contentType = string.Empty;
				
				// The whole Part node is copied out and read again with its own reader, so the
				// name and contentType taken from the Part element apply to the data element
				// nested inside it.
				MemoryStream partStream = this.CaptureNodeToStream(reader);
				try
				{
					partStream.Position = 0;
					XmlReader partReader = XmlReader.Create( partStream );
					partReader.Read();
					while ( !partReader.EOF )
					{
						string localName = partReader.LocalName;
						if ( localName == "Part" )
						{
							name = partReader.GetAttribute( "name", partReader.NamespaceURI );
							contentType = partReader.GetAttribute( "contentType", partReader.NamespaceURI );
						}
						else if ( localName == "xmlData" )
						{
							// The inner markup is kept as text and re-encoded as UTF-8 bytes to
							// form the part's content.
							string xml = partReader.ReadInnerXml();
							MemoryStream dataStream = new MemoryStream( Encoding.UTF8.GetBytes( xml ));
							AltChunkPart part = new AltChunkPart( dataStream );
							part.SetName( name );
							part.SetContentType( contentType );
							partList.Add( part );
						}
						else if ( localName == "binaryData" )
						{
							// Surrounding whitespace is trimmed before decoding; text that is not
							// valid base64 makes FromBase64String throw a FormatException.
							string base64 = partReader.ReadInnerXml().Trim();
							byte[] data = Convert.FromBase64String( base64 );
							MemoryStream dataStream = new MemoryStream( data );
							AltChunkPart part = new AltChunkPart( dataStream );
							part.SetName( name );
							part.SetContentType( contentType );
							partList.Add( part );
						}
						partReader.Read();
						this.SkipWhitespaceNodes( partReader );
					}
					partReader.Close();
				}
				finally
				{
					if ( partStream != null )
						partStream.Dispose();
				}
			}
			else
				reader.Read();
			this.SkipWhitespaceNodes( reader );
		}
		
		package.AddParts( partList );
		partList.Clear();
		return package;
	}

	/// <summary>
	/// Opens the stream as a compound file and picks a decryptor from the encryption type found in
	/// its root. A wrong password throws PasswordErrorException, and any other type throws after
	/// the compound reader is disposed.
	/// </summary>
	private Stream DecryptIfEncrypted(Stream stream, Document doc)
	{
		Stream result;
		bool isSupported;
		CompoundFile2 compoundReader;
		
		if (stream == null)
			throw new ArgumentNullException("src");
		
		// This placeholder is replaced by the decrypted stream when a supported type unlocks.
		result = new MemoryStream();

		isSupported = false;
		compoundReader = new CompoundFile2( stream );
		
		try
		{
			IPathStore header = compoundReader.Root();
			AgileCipher info = new AgileCipher();
			switch ( info.GetEncryptionType( header ) )
			{
				case AgileCipher.EncrytionType.Standard:
					isSupported = true;
					DocumentDecryptor standardDecryptor = new DocumentDecryptor();
					standardDecryptor.Load( header );
					if ( !standardDecryptor.Unlock( doc.Password ))
						throw new PasswordErrorException("This is not the correct password. Please try again. If you have any questions, you can view Help for more informaton");
					else
						result = standardDecryptor.DecryptPackage();
					break;

				case AgileCipher.EncrytionType.Agile:
					isSupported = true;
					EncryptionHandler agileDecryptor = new EncryptionHandler();
					agileDecryptor.Load( header );
					if ( !agileDecryptor.VerifyPassword( doc.Password ))
						throw new PasswordErrorException("This is not the correct password. Please try again. If you have any questions, you can view Help for more informaton");
					else
						result = agileDecryptor.DecryptToStream();
					break;
			}
		}
		finally
		{
			if ( compoundReader != null )
				compoundReader.Dispose();
		}

		// isSupported stays false for every type other than Standard and Agile.
		if (!isSupported)
			throw new ApplicationException("Unsupported document type");
		return result;
	}
	
	private void LoadOpcPackage(Document doc)
	{
		OpcPackage package = new OpcPackage();
		package.VisitItems( this.archive );
		// DocxPackage must be set before DetectFormat, which reads [Content_Types].xml from it;
		// the archive is closed only after all the parts have been read.
		doc.DocxPackage = package;
		this.DetectFormat( doc );
		this.LoadCustomXmlParts( package );
		this.ReadGlossary( package );
		this.ReadCustomParts( package );
		this.ProcessSettingsPackage( package );
		this.archive.Close();
		return;
	}
	
	private void ApplyPackage(OpcPackage package, Document doc)
	{
		// Same steps as LoadOpcPackage, but there is no archive to close on the flat XML path.
		doc.DocxPackage = package;
		this.DetectFormat( doc );
		this.LoadCustomXmlParts( package );
		this.ReadGlossary( package );
		this.ReadCustomParts( package );
		this.ProcessSettingsPackage( package );
		return;
	}
	
	/// <summary>
	/// The format defaults to Docx. Each Override whose PartName starts with /word/ and whose type
	/// ends in main+xml records documentPartName. A template or macro type sets its own format and
	/// stops the scan. For example, "/word/document.xml" with the plain document type marks the
	/// part as found, keeps Docx and goes on scanning.
	/// </summary>
	private void DetectFormat(Document doc)
	{
		bool found;
		XmlReader reader;
		string partName = null;
		string contentType = null;

		if ( this.isDirty )
		{
			doc.DetectedFormatType = FileFormat.WordXml;
			return;
		}

		found = false;
		doc.DetectedFormatType = FileFormat.Docx;
		reader = XmlReader.Create( doc.DocxPackage.GetParts()["[Content_Types].xml"].GetStream() );

		while ( reader.NodeType != XmlNodeType.Element )
			reader.Read();

		if ( reader.LocalName != "Types" )
			throw new XmlException("Invalid document");
		reader.Read();

		while ( reader.LocalName != "Types" )
		{
			if ( reader.LocalName == "Override" && reader.HasAttributes )
			{
				partName = reader.GetAttribute( "PartName" );
				contentType = reader.GetAttribute( "ContentType" );
				if ( partName.StartsWith( "/word/" ) && contentType.EndsWith( "main+xml" ))
				{
					this.documentPartName = partName;
					found = true;
					if ( contentType == "application/vnd.openxmlformats-officedocument.wordprocessingml.template.main+xml" )
					{
						doc.DetectedFormatType = FileFormat.Dotx2010;
						break;
					}
					if ( contentType == "application/vnd.ms-word.template.macroEnabledTemplate.main+xml" )
					{
						doc.DetectedFormatType = FileFormat.Dotm2010;
						break;
					}
					if ( contentType == "application/vnd.ms-word.document.macroEnabled.main+xml" )
					{
						doc.DetectedFormatType = FileFormat.Docm2010;
						break;
					}
				}
			}
			reader.Read();
		}

		// Rewinds the shared content-types stream so later readers start at its beginning.
		doc.DocxPackage.GetParts()["[Content_Types].xml"].GetStream().Position = 0;
		// Falls back to the default main part name when no Override matched.
		if ( !found && doc.DocxPackage.GetEntry( "/word/document.xml" ) != null )
			found = true;
		if ( !found )
			throw new XmlException("Invalid document");
	}

	/// <summary>
	/// Uses an archive and package supplied by the caller, skips format detection and the glossary,
	/// and closes that archive when done.
	/// </summary>
	internal void LoadFromParts(ZipArchive contentParts, OpcPackage package, Document doc)
	{
		this.archive = contentParts;
		this.document = doc;
		this.LoadCustomXmlParts( package );
		this.ReadCustomParts( package );
		this.ProcessSettingsPackage( package );
		this.archive.Close();
		return;
	}	
}
