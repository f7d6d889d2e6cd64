internal partial class DocxWordMlReader : DocumentWriterBase
{
	/// <summary>
	/// Creates empty tables for images, embedded objects, list style names, list level names and
	/// style keys, then wraps the stream in an XML reader that reports warnings through the
	/// settings' callback.
	/// </summary>
	internal DocxWordMlReader(System.IO.Stream A_0, WelriTec.Document A_1, ReaderSettings A_2) : base(A_1, A_2, WelriTec.Documents.Convertors.Warning.WarningSource.WordML)
	{
		imageData = new System.Collections.Generic.Dictionary<string, byte[]>();
		embeddedObjectData = new System.Collections.Generic.Dictionary<string, byte[]>();
		listStyleNameMap = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
		listLevelNameMap = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
		styleKeys = new System.Collections.Generic.Dictionary<string, string>();
		documentReader = new WordMlXmlReader(A_0, A_2.GetWarningCallback(), WelriTec.Documents.Convertors.Warning.WarningSource.WordML);
	}

	/// <summary>
	/// Runs the three-argument constructor, then stores the flag that ShouldKeepNames returns.
	/// </summary>
	internal DocxWordMlReader(System.IO.Stream A_0, WelriTec.Document A_1, ReaderSettings A_2, bool A_3) : this(A_0, A_1, A_2)
	{
		keepNames = A_3;
	}

	/// <summary>
	/// Builds the same empty tables as the settings constructor, but uses the base constructor that
	/// takes only the document and an XML reader made from the stream alone.
	/// </summary>
	internal DocxWordMlReader(System.IO.Stream A_0, WelriTec.Document A_1) : base(A_1)
	{
		imageData = new System.Collections.Generic.Dictionary<string, byte[]>();
		embeddedObjectData = new System.Collections.Generic.Dictionary<string, byte[]>();
		listStyleNameMap = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
		listLevelNameMap = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
		styleKeys = new System.Collections.Generic.Dictionary<string, string>();
		documentReader = new WordMlXmlReader(A_0);
	}

	/// <summary>
	/// Marks the document as not loaded and sets an option from whether an attribute of the current
	/// element equals the string from ColumnCollection.b. It then walks each child element and
	/// dispatches on its local name through an index table. After the loop the document is marked
	/// loaded, and FinishReading and then CompleteLoading run.
	/// </summary>
	internal void LoadContent()
	{
		int stringId = 17;
		GetDocument().IsLoadCompleted = false;
		SetOption(documentReader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringId), "") == WelriTec.Collections.ColumnCollection.b("", stringId));
		while (documentReader.ReadChildElement(WelriTec.Collections.ColumnCollection.b("", stringId)))
		{
			string name = documentReader.GetLocalName();
			// An element with no local name is skipped so the reader moves past it.
			if (name == null)
			{
				documentReader.Skip();
				continue;
			}
			// The name-to-index table is built on first use and kept in a static field, so later
			// readers reuse it.
			if (SharedStateHolder.elementIndexMap == null)
			{
				System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(13);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 0);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 1);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 2);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 3);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 4);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 5);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 6);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 7);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 8);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 9);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 10);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 11);
				map.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 12);
				SharedStateHolder.elementIndexMap = map;
			}
			int index;
			// A name that is not in the table is skipped rather than treated as an error.
			if (!SharedStateHolder.elementIndexMap.TryGetValue(name, out index))
			{
				documentReader.Skip();
				continue;
			}
			// Case 6 reads the body and then the section properties, in that order. Cases 4 and 10
			// leave the reader where it is, and case 9 and the default skip the element.
			switch (index)
			{
				case 0:
					ReadStyleKeys();
					break;
				case 1:
					ObjectWriter.ReadDefinitions(this);
					break;
				case 2:
					ObjectWriter.ReadObjects(this);
					break;
				case 3:
					StyleSectionWriter.ReadStyles(this);
					break;
				case 4:
					break;
				case 5:
					PropertyWriter.ReadDocumentProperties(this);
					break;
				case 6:
					ContentWriter.ReadBody(this);
					PropertyWriter.ReadSectionProperties(this);
					break;
				case 7:
					ReadEmbeddedObjects();
					break;
				case 8:
					ReadVbaProject();
					break;
				case 9:
					documentReader.Skip();
					break;
				case 10:
					break;
				case 11:
					SettingsWriter.ReadSettings(this);
					break;
				case 12:
					NumberingWriter.ReadLists(this);
					break;
				default:
					documentReader.Skip();
					break;
			}
		}
		GetDocument().IsLoadCompleted = true;
		FinishReading();
		CompleteLoading();
	}

	/// <summary>
	/// True only when the current node's namespace and name are not a recorded style key and the
	/// element is not empty.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool HasNoPendingContent()
	{
		if (!this.HasStyleKey())
		{
			return !documentReader.IsEmptyElement();
		}
		return false;
	}

	/// <summary>
	/// Scans the current element's attributes and keeps the values of the ones it matches, using an
	/// empty string for any that is absent. It stores their concatenation in styleKeys as both key
	/// and value, so a repeated result just overwrites the entry. HasStyleKey later matches the
	/// current node against these keys.
	/// </summary>
	private void ReadStyleKeys()
	{
		int stringId = 3;
		string first = "";
		string second = "";
		while (documentReader.MoveToNextAttribute())
		{
			string name = documentReader.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.Collections.ColumnCollection.b("", stringId))
			{
				first = documentReader.GetValue();
			}
			else if (name == WelriTec.Collections.ColumnCollection.b("", stringId))
			{
				second = documentReader.GetValue();
			}
		}
		string key = string.Concat(first, second);
		styleKeys[key] = key;
	}

	/// <summary>
	/// Collects the binary-data children and then opens one blob from them as a storage. Each
	/// entry's bytes are stored in embeddedObjectData under the entry name, where FillOleObject
	/// later finds them.
	/// </summary>
	private void ReadEmbeddedObjects()
	{
		int stringId = 9;
		ReadBinaryDataElements();
		byte[] data = GetBinaryData(WelriTec.Collections.ColumnCollection.b("", stringId));
		// An empty blob leaves embeddedObjectData unchanged.
		if (data.Length <= 0)
		{
			return;
		}
		System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
		VbaStorageReader storage = new VbaStorageReader(stream);
		System.Collections.IDictionaryEnumerator enumerator = storage.ReadEntries().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
				byte[] content = ReadStoredEntry((System.IO.Stream)entry.Value);
				embeddedObjectData[(string)entry.Key] = content;
			}
		}
		finally
		{
			// The enumerator is disposed only when it implements IDisposable, matching what
			// foreach does.
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Skips the first four bytes of the entry stream and passes the rest to the codec with the
	/// Stored method and a size argument of 0.
	/// </summary>
	private static byte[] ReadStoredEntry(System.IO.Stream A_0)
	{
		A_0.Position = 4L;
		byte[] a = ZipEntryCodec.Decompress(A_0, 0, Spire.Compression.Zip.CompressionMethod.Stored);
		return a;
	}

	/// <summary>
	/// After a 10-byte header, reads the blob as a run of records that each start with a 32-bit
	/// tag; the tag decides how many more bytes are read. One tag carries the document events, an
	/// optional signature and a payload whose storage entries become VbaMacros.
	/// </summary>
	private void ReadVbaProject()
	{
		int stringId = 10;
		WelriTec.Document document = GetDocument();
		ReadBinaryDataElements();
		System.IO.MemoryStream stream = new System.IO.MemoryStream(GetBinaryData(WelriTec.Collections.ColumnCollection.b("", stringId)));
		System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
		reader.ReadBytes(10);
		while (stream.Position < stream.Length)
		{
			int recordType = reader.ReadInt32();
			// A tag with no branch here consumes only its own four bytes, so the next pass reads
			// the following four bytes as a tag.
			if (recordType > -267976704)
			{
				if (recordType == -267714560)
				{
					// These tags are followed by eight bytes that are read and dropped.
					reader.ReadInt32();
					reader.ReadInt32();
				}
				else if (recordType == -267583488)
				{
					// A length-prefixed record; ReadCountedBytes clips the length to what the
					// stream still holds.
					int length = reader.ReadInt32();
					byte[] record = ReadCountedBytes(reader, length);
					this.ReadVbaRecord(record);
				}
			}
			else if (recordType == -268369920)
			{
				reader.ReadInt32();
				reader.ReadInt32();
			}
			else if (recordType == -267976704)
			{
				// After the tag come the total size, 8 skipped bytes, the signature size, the
				// event flags, the signature, the uncompressed size and then the payload. The
				// payload length is the total minus the signature size minus 20. For example, a
				// total of 120 and a signature of 40 give a 60-byte payload, and a result of 0 or
				// less reads no payload.
				int totalSize = reader.ReadInt32();
				reader.ReadBytes(8);
				int signatureSize = reader.ReadInt32();
				document.VbaDocumentEvents = (WelriTec.Documents.Convertors.WordXml.Input.VbaDocumentEvents)reader.ReadInt32();
				if (signatureSize > 0)
				{
					document.VbaSignature = ReadCountedBytes(reader, signatureSize);
				}
				int uncompressedSize = reader.ReadInt32();
				int compressedSize = totalSize - signatureSize - 20;
				if (compressedSize > 0)
				{
					byte[] compressed = ReadCountedBytes(reader, compressedSize);
					// If the declared size is negative or larger than the bytes actually read, an
					// InvalidDataException is thrown before decoding.
					if (uncompressedSize < 0 || uncompressedSize > compressed.Length)
					{
						throw new System.IO.InvalidDataException();
					}
					byte[] decompressed = ZipEntryCodec.Decompress(compressed, uncompressedSize, Spire.Compression.Zip.CompressionMethod.Stored);
					System.IO.MemoryStream macroStream = new System.IO.MemoryStream(decompressed);
					VbaStorageReader macroStorage = new VbaStorageReader(macroStream);
					document.VbaMacros = macroStorage.ReadEntries();
				}
			}
		}
	}

	/// <summary>
	/// Rejects a negative count, then reads at most the bytes left in the stream, so a count past
	/// the end returns a shorter array; for example, a count of 100 with 30 bytes left returns 30
	/// bytes.
	/// </summary>
	private static byte[] ReadCountedBytes(System.IO.BinaryReader A_0, int A_1)
	{
		if (A_1 < 0)
		{
			throw new System.IO.InvalidDataException();
		}
		long remaining = A_0.BaseStream.Length - A_0.BaseStream.Position;
		return A_0.ReadBytes((int)System.Math.Min((long)A_1, System.Math.Max(0L, remaining)));
	}

	private void ReadVbaRecord(byte[] A_0)
	{
		System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
		a.Position = 16L;
	}

	/// <summary>
	/// Moves from any attribute back to the owning element and walks its children. Each child with
	/// the matching name goes to StoreImage, and other children get no handling here.
	/// </summary>
	private void ReadBinaryDataElements()
	{
		int stringId = 8;
		documentReader.MoveToElement();
		string parent = documentReader.GetLocalName();
		while (documentReader.ReadChildElement(parent))
		{
			string name = documentReader.GetLocalName();
			if (name != null && name == WelriTec.Collections.ColumnCollection.b("", stringId))
			{
				StoreImage();
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override XmlContentReader ContentReader()
	{
		return documentReader;
	}

	/// <summary>
	/// Derives the storage name by removing a substring from the key. It then parses the bytes that
	/// ReadEmbeddedObjects stored under that key as an OLE storage and sets the serialized storage
	/// as both native and OLE data. Package objects also get the package name and content. A key
	/// that was never loaded makes the dictionary lookup throw KeyNotFoundException.
	/// </summary>
	public override WelriTec.Fields.DocOleObject FillOleObject(string A_0, WelriTec.Fields.DocOleObject A_1)
	{
		int stringId = 19;
		A_1.OleStorageName = A_0.Replace(WelriTec.Collections.ColumnCollection.b("", stringId), string.Empty);
		byte[] data = null;
		System.IO.MemoryStream stream = new System.IO.MemoryStream(embeddedObjectData[A_0]);
		OleStreamReader oleReader = null;
		oleReader = new OleStreamReader(stream);
		OleStorageData storage = new OleStorageData();
		storage.Load(oleReader.ReadStorage());
		data = storage.ToArray();
		if (A_1.OleObjectType == WelriTec.Documents.OleObjectType.Package)
		{
			A_1.SetPackageInfo(storage.GetPackageName(), storage.GetPackageContent());
		}
		stream.Position = 0L;
		A_1.SetNativeData(data);
		A_1.SetOleData(data, string.Empty);
		return A_1;
	}

	/// <summary>
	/// Returns bytes stored by StoreImage; a name that was never stored throws
	/// KeyNotFoundException.
	/// </summary>
	public override byte[] GetImageData(string A_0)
	{
		return imageData[A_0];
	}

	/// <summary>
	/// References are returned exactly as given, with no base path applied.
	/// </summary>
	public override string ResolveUri(string A_0)
	{
		return A_0;
	}

	/// <summary>
	/// Any reference that does not start with the string from ColumnCollection.b counts as
	/// external.
	/// </summary>
	public override bool IsExternalLink(string A_0)
	{
		int a = 10;
		return !A_0.StartsWith(WelriTec.Collections.ColumnCollection.b("", a));
	}

	/// <summary>
	/// Reads the element's name attribute and its base64 text and decodes the text. It applies a
	/// step chosen by the lower-cased extension of the name, normalizes the result and stores it
	/// under the name, replacing any earlier image with that name. With no name it returns without
	/// reading the text.
	/// </summary>
	public override void StoreImage()
	{
		int stringId = 3;
		string name = documentReader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringId), "");
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		string text = documentReader.ReadElementString();
		// Text that is not valid base64 makes Convert.FromBase64String throw FormatException.
		byte[] data = System.Convert.FromBase64String(text);
		string extension = System.IO.Path.GetExtension(name).ToLower();
		if (extension != null)
		{
			if (extension == WelriTec.Collections.ColumnCollection.b("", stringId) || extension == WelriTec.Collections.ColumnCollection.b("", stringId))
			{
				data = ImageDataDecoder.Decompress(data);
			}
			else if (extension == WelriTec.Collections.ColumnCollection.b("", stringId))
			{
				data = ImageDataDecoder.ConvertFormat(data);
			}
		}
		imageData[name] = NormalizeImage(data);
	}

	/// <summary>
	/// The shape is flagged as a text box before TextboxHelper reads its content.
	/// </summary>
	public override void AddTextboxShape(WelriTec.Fields.Shape.ShapeBase A_0)
	{
		A_0.IsTextbox = true;
		TextboxHelper.ReadTextbox(this, A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool HasStyleKey()
	{
		// The key is the current node's namespace URI followed by its local name, the same form of
		// concatenation that ReadStyleKeys stores.
		return styleKeys.ContainsKey(string.Concat(documentReader.GetNamespaceUri(), documentReader.GetLocalName()));
	}

	/// <summary>
	/// This reader does not handle footnotes or comments; these three overrides always throw
	/// InvalidOperationException.
	/// </summary>
	internal override WelriTec.Fields.Footnote CreateFootnote(WelriTec.FootnoteType A_0, int A_1)
	{
		int a = 1;
		throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", a));
	}

	internal override void AddComment(WelriTec.Fields.Comment A_0)
	{
		int a = 14;
		throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", a));
	}

	internal override WelriTec.Fields.Comment GetComment(int A_0)
	{
		int a = 14;
		throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", a));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool SupportsNesting()
	{
		return false;
	}

	/// <summary>
	/// These return the live dictionaries created in the constructor, so callers that add entries
	/// change this reader's state.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string> ListStyleNames()
	{
		return listStyleNameMap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string> ListLevelNames()
	{
		return listLevelNameMap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool ShouldKeepNames()
	{
		return keepNames;
	}
}
