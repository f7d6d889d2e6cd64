internal partial class DocumentXmlReader : global::System.IDisposable
{
	/// <summary>
	/// Reads a flat XML package from the start of the stream, so the stream must be seekable; a
	/// null stream throws ArgumentNullException. Each matching top-level element is copied out by
	/// ReadElementStream and parsed again on its own. Every content element found inside it becomes
	/// one StreamBuffer, and all buffers go into a new DocxPackage2 only after the whole input has
	/// been read.
	/// </summary>
	internal DocxPackage2 ReadFlatOpc(global::System.IO.Stream stream)
	{
		int num = 7;
		if (stream == null)
		{
			throw new global::System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("\uebf8捥ᐡ", num));
		}
		DocxPackage2 result = new DocxPackage2();
		global::System.Collections.Generic.List<StreamBuffer> list = new global::System.Collections.Generic.List<StreamBuffer>();
		stream.Position = 0L;
		global::System.Xml.XmlReader xmlReader = global::System.Xml.XmlReader.Create(stream);
		xmlReader.Read();
		// Each pass moves forward either by ReadElementStream consuming a whole matching element
		// or by a single Read, and then calls SkipNonElementNodes before EOF is tested again.
		while (!xmlReader.EOF)
		{
			if (xmlReader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("\uebe5揖ᐡ", num))
			{
				// The name and path are reset for each part, so a content element that comes
				// before its attribute-bearing element gets empty strings.
				string name = string.Empty;
				string path = string.Empty;
				global::System.IO.MemoryStream partStream = ReadElementStream(xmlReader);
				try
				{
					partStream.Position = 0L;
					global::System.Xml.XmlReader partReader = global::System.Xml.XmlReader.Create((global::System.IO.Stream)partStream);
					partReader.Read();
					while (!partReader.EOF)
					{
						string localName = partReader.LocalName;
						if (localName == Spire.CompoundFile.Doc.ClipboardData.b("\uebf7掛ᐡ", num))
						{
							// These values carry over to whichever content element follows within
							// the same part.
							name = partReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\uebe6捤ᐡ", num), partReader.NamespaceURI);
							path = partReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\uebe6捤ᐡ", num), partReader.NamespaceURI);
						}
						else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("\uebd2掜ᐡ", num))
						{
							// The inner markup is stored as UTF-8 bytes, so the buffer holds XML
							// text rather than the original byte encoding.
							string xml = partReader.ReadInnerXml();
							global::System.IO.MemoryStream xmlStream = new global::System.IO.MemoryStream(global::System.Text.Encoding.UTF8.GetBytes(xml));
							StreamBuffer item = new StreamBuffer(xmlStream);
							item.Name = name;
							item.Path = path;
							list.Add(item);
						}
						else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("\uebf1捥ᐡ", num))
						{
							// Trimming drops the whitespace around the encoded text; invalid
							// base64 still makes FromBase64String throw FormatException.
							string base64 = partReader.ReadInnerXml().Trim();
							byte[] data = global::System.Convert.FromBase64String(base64);
							global::System.IO.MemoryStream dataStream = new global::System.IO.MemoryStream(data);
							StreamBuffer item = new StreamBuffer(dataStream);
							item.Name = name;
							item.Path = path;
							list.Add(item);
						}
						partReader.Read();
						SkipNonElementNodes(partReader);
					}
					partReader.Close();
				}
				finally
				{
					// The copied part stream is disposed even when parsing or decoding throws.
					if (partStream != null)
					{
						((global::System.IDisposable)partStream).Dispose();
					}
				}
			}
			else
			{
				xmlReader.Read();
			}
			SkipNonElementNodes(xmlReader);
		}
		result.AddParts(list);
		list.Clear();
		return result;
	}

	/// <summary>
	/// Opens the input as a compound package and decrypts it with either the Standard or the Agile
	/// handler, using document.Password. A wrong password throws inside the try, and the package is
	/// still disposed. Any other encryption type leaves encrypted false, which raises an
	/// ApplicationException after disposal.
	/// </summary>
	private global::System.IO.Stream DecryptStream(global::System.IO.Stream stream, global::WelriTec.Document document)
	{
		int num = 5;
		if (stream == null)
		{
			throw new global::System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("\uebf8捥ᐡ", num));
		}
		global::System.IO.Stream result = new global::System.IO.MemoryStream();
		bool encrypted = false;
		IPackage package = document.OpenCompoundPackage(stream);
		try
		{
			IPathStore storage = package.GetStorage();
			AgileCipher cipher = new AgileCipher();
			switch (cipher.GetEncryptionType(storage))
			{
			case AgileCipher.EncrytionType.Standard:
			{
				encrypted = true;
				DocumentDecryptor decryptor = new DocumentDecryptor();
				decryptor.Load(storage);
				if (!decryptor.Unlock(document.Password))
				{
					throw new global::System.Exception(Spire.CompoundFile.Doc.ClipboardData.b("\uebd8捨ᐡ", num));
				}
				result = decryptor.DecryptPackage();
				break;
			}
			case AgileCipher.EncrytionType.Agile:
			{
				encrypted = true;
				EncryptionHandler handler = new EncryptionHandler();
				handler.Load(storage);
				if (!handler.VerifyPassword(document.Password))
				{
					throw new global::System.Exception(Spire.CompoundFile.Doc.ClipboardData.b("\uebd4捨ᐡ", num));
				}
				result = handler.DecryptToStream();
				break;
			}
			}
		}
		finally
		{
			if (package != null)
			{
				package.Dispose();
			}
		}
		if (!encrypted)
		{
			throw new global::System.ApplicationException(Spire.CompoundFile.Doc.ClipboardData.b("\uebb8捩ᐡ", num));
		}
		return result;
	}

	private void LoadFromContext(global::WelriTec.Document document)
	{
		// The package must be assigned to the document before DetectFormatType runs, because
		// detection reads document.DocxPackage.
		DocxPackage2 package = new DocxPackage2();
		package.Load(packageContext);
		document.DocxPackage = package;
		DetectFormatType(document);
		InitializeParts(package);
		LoadDocumentParts(package);
		packageContext.Close();
	}

	private void LoadPackage(DocxPackage2 package, global::WelriTec.Document document)
	{
		document.DocxPackage = package;
		DetectFormatType(document);
		InitializeParts(package);
		LoadDocumentParts(package);
	}

	/// <summary>
	/// Defaults to Docx, then scans the attributed elements of one package part. A match on
	/// partName prefix and contentType suffix records partName in currentValue and marks the
	/// package as recognised. Three exact content types switch the format and end the scan. Any
	/// other match keeps Docx and lets the scan go on, so a later match overwrites currentValue. If
	/// nothing matches, a part found by FindPart is also accepted; otherwise an XmlException is
	/// thrown.
	/// </summary>
	private void DetectFormatType(global::WelriTec.Document document)
	{
		int num = 18;
		if (isFormatDetectionNeeded)
		{
			return;
		}
		bool found = false;
		document.DetectedFormatType = global::WelriTec.FileFormat.Docx;
		global::System.Xml.XmlReader reader = global::System.Xml.XmlReader.Create(document.DocxPackage.GetParts()[Spire.CompoundFile.Doc.ClipboardData.b("\uebd2掜ᐡ", num)].BaseStream);
		// Skips the declaration and any other leading nodes so that the root element can be
		// checked.
		while (reader.NodeType != global::System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\uebbd捲ᐡ", num))
		{
			throw new global::System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("\uebf4捩ᐡ", num));
		}
		reader.Read();
		while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\uebbf捲ᐡ", num))
		{
			if (reader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("\uebda捤ᐡ", num) && reader.HasAttributes)
			{
				string partName = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\uebdf捺ᐡ", num));
				string contentType = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("\uebc1捩ᐡ", num));
				if (partName.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("\uebc4掜ᐡ", num)) && contentType.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("\uebe8揖ᐡ", num)))
				{
					currentValue = partName;
					found = true;
					if (contentType == Spire.CompoundFile.Doc.ClipboardData.b("\uebab掖ᐡ", num))
					{
						document.DetectedFormatType = global::WelriTec.FileFormat.Dotx2010;
						break;
					}
					if (contentType == Spire.CompoundFile.Doc.ClipboardData.b("\uebc7捲ᐡ", num))
					{
						document.DetectedFormatType = global::WelriTec.FileFormat.Dotm2010;
						break;
					}
					if (contentType == Spire.CompoundFile.Doc.ClipboardData.b("\uebdc捩ᐡ", num))
					{
						document.DetectedFormatType = global::WelriTec.FileFormat.Docm2010;
						break;
					}
				}
			}
			reader.Read();
		}
		// Rewinds the shared part stream so that later readers of the same part start at its
		// beginning.
		document.DocxPackage.GetParts()[Spire.CompoundFile.Doc.ClipboardData.b("\uebd2掜ᐡ", num)].BaseStream.Position = 0L;
		if (!found && document.DocxPackage.FindPart(Spire.CompoundFile.Doc.ClipboardData.b("\uebe1捤ᐡ", num)) != null)
		{
			found = true;
		}
		if (!found)
		{
			throw new global::System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("\uebde捤ᐡ", num));
		}
	}

	/// <summary>
	/// Keeps the context and document in fields for the part loaders, then loads the parts without
	/// format detection. Afterwards it attaches sub-packages to the document when their parts or
	/// content type match, and finally closes the context.
	/// </summary>
	internal void ReadPackage(PackageContext context, DocxPackage2 package, global::WelriTec.Document document)
	{
		int num = 3;
		packageContext = context;
		this.document = document;
		InitializeParts(package);
		LoadDocumentParts(package);
		OpcPackage part = package.GetPackage(Spire.CompoundFile.Doc.ClipboardData.b("\uebe1捤ᐡ", num));
		if (part.GetParts().ContainsKey(Spire.CompoundFile.Doc.ClipboardData.b("\uebe1捤ᐡ", num)))
		{
			this.document.CustomUIPartContainer = part;
		}
		// The sub-package is fetched again, so the content-type check is independent of the
		// earlier parts check.
		part = package.GetPackage(Spire.CompoundFile.Doc.ClipboardData.b("\uebe1捤ᐡ", num));
		if (part.GetContentType() == Spire.CompoundFile.Doc.ClipboardData.b("\uebb9揖ᐡ", num))
		{
			this.document.CustomXMLContainer = part;
		}
		packageContext.Close();
	}
}
