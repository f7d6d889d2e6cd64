/*
 * Reads a WordML package stream into a Document. ProcessDocument walks the root element's
 * children, maps each local name through a shared 13-entry keyword table and hands the element to
 * a reader or helper, skipping names it does not know. Image and binary parts are base64-decoded
 * into partData, OLE storages are taken from one compound-file part into oleData, and VBA records
 * fill the document's macro, signature and event fields. Other converters call back through the
 * overrides for part bytes, OLE objects and registration checks.
 */
namespace WelriTec
{
	internal class WordMlReader : WelriTec.DocumentConverterBase
	{
		private WelriTec.WordMlPackage package;
		/// <summary>
		/// Decoded part bytes keyed by the part's name attribute, filled by ReadImageParts and read
		/// by GetPartData.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, byte[]> partData;
		/// <summary>
		/// Decoded OLE storages keyed by compound-file stream name, looked up by ProcessOleObject.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, byte[]> oleData;
		private System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string> listStyleNames;
		private System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string> listLevelNames;
		/// <summary>
		/// Used as a set, with each key mapped to itself and only ContainsKey queried.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> registeredParts;
		private bool isTemplate;
		
		/// <summary>
		/// The options supply the warning handler, so package problems are reported under the
		/// WordML warning source.
		/// </summary>
		internal WordMlReader(System.IO.Stream A_0, WelriTec.Document A_1, WelriTec.ConversionOptions A_2)
			: base(A_1, A_2, WelriTec.Documents.Convertors.Warning.WarningSource.WordML)
		{
			partData = new System.Collections.Generic.Dictionary<string, byte[]>();
			oleData = new System.Collections.Generic.Dictionary<string, byte[]>();
			listStyleNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
			listLevelNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
			registeredParts = new System.Collections.Generic.Dictionary<string, string>();
			package = new WelriTec.WordMlPackage(A_0, A_2.GetWarningHandler(), WelriTec.Documents.Convertors.Warning.WarningSource.WordML);
		}
		
		internal WordMlReader(System.IO.Stream A_0, WelriTec.Document A_1, WelriTec.ConversionOptions A_2, bool A_3)
			: this(A_0, A_1, A_2)
		{
			isTemplate = A_3;
		}
		
		/// <summary>
		/// Builds the same empty maps, but the package gets no warning handler.
		/// </summary>
		internal WordMlReader(System.IO.Stream A_0, WelriTec.Document A_1)
			: base(A_1)
		{
			partData = new System.Collections.Generic.Dictionary<string, byte[]>();
			oleData = new System.Collections.Generic.Dictionary<string, byte[]>();
			listStyleNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
			listLevelNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
			registeredParts = new System.Collections.Generic.Dictionary<string, string>();
			package = new WelriTec.WordMlPackage(A_0);
		}
		
		internal void ProcessDocument()
		{
			string a;
			int b = 0;
			int num = 7;
			// IsLoaded is set true only after the walk, before CompleteImport and FinishDocument
			// run.
			GetDocument().IsLoaded = false;
			// A missing attribute yields the empty default, so the macro flag is then false.
			SetMacrosPresent(package.GetAttribute(WelriTec.Collections.ColumnCollection.b("", num), "") == WelriTec.Collections.ColumnCollection.b("", num));
			while (package.ReadToNextChild(WelriTec.Collections.ColumnCollection.b("", num)))
			{
				if ((a = package.GetLocalName()) == null)
				{
					package.SkipElement();
					continue;
				}
				// The static table is built on first use and reused by later readers; each name
				// maps to a case number in the switch below.
				if (WelriTec.KeywordTable.ElementKeys == null)
				{
					System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(13);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 0);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 1);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 2);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 3);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 4);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 5);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 6);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 7);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 8);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 9);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 10);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 11);
					dictionary.Add(WelriTec.Collections.ColumnCollection.b("", num), 12);
					WelriTec.KeywordTable.ElementKeys = dictionary;
				}
				if (!WelriTec.KeywordTable.ElementKeys.TryGetValue(a, out b))
				{
					package.SkipElement();
					continue;
				}
				switch (b)
				{
				case 0:
					RegisterPart();
					break;
				case 1:
					WelriTec.FieldWriter.ReadFields(this);
					break;
				case 2:
					WelriTec.FieldWriter.ReadFieldData(this);
					break;
				case 3:
					WelriTec.ElementBinder.Bind(this);
					break;
				case 4:
				case 10:
					break;
				case 5:
					WelriTec.VbaMacroReader.Read(this);
					break;
				case 6:
					WelriTec.SectionFormatter.Format(this);
					WelriTec.VbaMacroReader.Apply(this);
					break;
				case 7:
					ReadOleObjects();
					break;
				case 8:
					ReadVbaProject();
					break;
				case 9:
					package.SkipElement();
					break;
				case 11:
					WelriTec.DocumentFinalizer.Complete(this);
					break;
				case 12:
					WelriTec.BodyReader.Read(this);
					break;
				default:
					package.SkipElement();
					break;
				}
			}
			GetDocument().IsLoaded = true;
			CompleteImport();
			FinishDocument();
		}
		
		/// <summary>
		/// Gives true only when the current element is not a registered part and the package is not
		/// at end of file.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsComplete()
		{
			if (!HasRegisteredPart())
			{
				return !package.IsEndOfFile();
			}
			return false;
		}
		
		/// <summary>
		/// Collects two attribute values, each left empty when missing, and registers their
		/// concatenation so that HasRegisteredPart, which joins namespace URI and local name in
		/// that order, can match later elements. Re-registering a key just overwrites it.
		/// </summary>
		private void RegisterPart()
		{
			string text;
			string a = "";
			string b = "";
			int num = 11;
			while (package.MoveToNextAttribute())
			{
				if ((text = package.GetLocalName()) == null)
				{
					continue;
				}
				if (text == WelriTec.Collections.ColumnCollection.b("", num))
				{
					a = package.GetValue();
				}
				else if (text == WelriTec.Collections.ColumnCollection.b("", num))
				{
					b = package.GetValue();
				}
			}
			string c = a + b;
			registeredParts[c] = c;
		}
		
		private void ReadOleObjects()
		{
			int num = 1;
			// ReadBinaryParts has to run first, because GetPartData's indexer throws
			// KeyNotFoundException for a part that was never loaded.
			ReadBinaryParts();
			byte[] array = GetPartData(WelriTec.Collections.ColumnCollection.b("", num));
			if (array.Length <= 0)
			{
				return;
			}
			System.IO.MemoryStream stream = new System.IO.MemoryStream(array);
			WelriTec.CompoundFileReader reader = new WelriTec.CompoundFileReader(stream);
			// Each compound-file stream becomes one oleData entry under its stream name.
			foreach (System.Collections.DictionaryEntry entry in reader.ReadStreams())
			{
				byte[] data = ReadOleStorage((System.IO.MemoryStream)entry.Value);
				oleData[(string)entry.Key] = data;
			}
		}
		
		/// <summary>
		/// Skips the first four bytes, then passes the rest to the decompressor with the Stored
		/// method and a length of zero.
		/// </summary>
		private static byte[] ReadOleStorage(System.IO.Stream A_0)
		{
			A_0.Position = 4L;
			byte[] array = WelriTec.ZipCompressor.Decompress(A_0, 0, Spire.Compression.Zip.CompressionMethod.Stored);
			return array;
		}
		
		/// <summary>
		/// Parses the VBA part as a series of records after a skipped 10-byte header, each starting
		/// with a 32-bit type. Two types carry two 32-bit values that are discarded, one carries a
		/// length-prefixed block, and one carries the events, the signature and the compressed
		/// macro storage.
		/// </summary>
		private void ReadVbaProject()
		{
			int num = 8;
			WelriTec.Document a = GetDocument();
			ReadBinaryParts();
			System.IO.MemoryStream b = new System.IO.MemoryStream(GetPartData(WelriTec.Collections.ColumnCollection.b("", num)));
			System.IO.BinaryReader c = new System.IO.BinaryReader(b);
			c.ReadBytes(10);
			// An unrecognised type consumes only its four type bytes, and a stream that ends
			// mid-value makes ReadInt32 throw EndOfStreamException.
			while (b.Position < b.Length)
			{
				int recordType = c.ReadInt32();
				if (recordType == -268369920)
				{
					c.ReadInt32();
					c.ReadInt32();
				}
				else if (recordType == -267976704)
				{
					int recordLength = c.ReadInt32();
					c.ReadBytes(8);
					int signatureLength = c.ReadInt32();
					a.VbaDocumentEvents = (WelriTec.Documents.Convertors.WordXml.Input.VbaDocumentEvents)c.ReadInt32();
					if (signatureLength > 0)
					{
						a.VbaSignature = ReadRecordBytes(c, signatureLength);
					}
					int decompressedLength = c.ReadInt32();
					// The 20 are the bytes read after the length: 8 skipped plus three 4-byte
					// values. For example, a length of 120 with a 40-byte signature leaves 60
					// compressed bytes.
					int compressedLength = recordLength - signatureLength - 20;
					if (compressedLength > 0)
					{
						byte[] array = ReadRecordBytes(c, compressedLength);
						// A declared size below zero or above the compressed byte count stops the
						// parse.
						if (decompressedLength < 0 || decompressedLength > array.Length)
						{
							throw new System.IO.EndOfStreamException();
						}
						byte[] buffer = WelriTec.ZipCompressor.Decompress(array, decompressedLength, Spire.Compression.Zip.CompressionMethod.Stored);
						System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer);
						WelriTec.CompoundFileReader macroReader = new WelriTec.CompoundFileReader(stream);
						// The decompressed bytes form a compound file whose streams become the
						// document's macros.
						a.VbaMacros = macroReader.ReadStreams();
					}
				}
				else if (recordType == -267714560)
				{
					c.ReadInt32();
					c.ReadInt32();
				}
				else if (recordType == -267583488)
				{
					int length = c.ReadInt32();
					byte[] data = ReadRecordBytes(c, length);
					ReadEmbeddedData(data);
				}
			}
		}
		
		/// <summary>
		/// BinaryReader.ReadBytes would return a short array at end of stream and throws on a
		/// negative count, so this check turns both cases into EndOfStreamException.
		/// </summary>
		private static byte[] ReadRecordBytes(System.IO.BinaryReader A_0, int A_1)
		{
			System.IO.Stream stream = A_0.BaseStream;
			if (A_1 < 0 || A_1 > stream.Length - stream.Position)
			{
				throw new System.IO.EndOfStreamException();
			}
			return A_0.ReadBytes(A_1);
		}
		
		private void ReadEmbeddedData(byte[] A_0)
		{
			System.IO.MemoryStream val_ = new System.IO.MemoryStream(A_0);
			val_.Position = 16L;
		}
		
		/// <summary>
		/// Visits the children of the current element and sends those with one specific local name
		/// to ReadImageParts.
		/// </summary>
		private void ReadBinaryParts()
		{
			string text;
			string a;
			int num = 2;
			package.MoveToContent();
			a = package.GetLocalName();
			while (package.ReadToNextChild(a))
			{
				if ((text = package.GetLocalName()) == null)
				{
					continue;
				}
				if (text == WelriTec.Collections.ColumnCollection.b("", num))
				{
					ReadImageParts();
				}
			}
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public override WelriTec.DocumentContext3 GetDocumentContext()
		{
			return package;
		}
		
		public override WelriTec.Fields.DocOleObject ProcessOleObject(string A_0, WelriTec.Fields.DocOleObject A_1)
		{
			int num = 17;
			// The unmodified key is still used for the oleData lookup, which throws
			// KeyNotFoundException if no storage was read under that name.
			A_1.OleStorageName = A_0.Replace(WelriTec.Collections.ColumnCollection.b("", num), string.Empty);
			byte[] nativeData = null;
			System.IO.MemoryStream input = new System.IO.MemoryStream(oleData[A_0]);
			WelriTec.OleStorageReader storageReader = null;
			storageReader = new WelriTec.OleStorageReader(input);
			WelriTec.OleStorageWriter storageWriter = new WelriTec.OleStorageWriter();
			// The storage is read and written out again, and the rewritten bytes become the native
			// data.
			storageWriter.Write(storageReader.ReadStorage());
			nativeData = storageWriter.ToArray();
			// For package objects, the package data and name are set before the native bytes are
			// set as object data with an empty name.
			if (A_1.OleObjectType == WelriTec.Documents.OleObjectType.Package)
			{
				A_1.SetObjectData(storageWriter.GetPackageData(), storageWriter.GetPackageName());
			}
			input.Position = 0L;
			A_1.SetNativeData(nativeData);
			A_1.SetObjectData(nativeData, string.Empty);
			return A_1;
		}
		
		public override byte[] GetPartData(string A_0)
		{
			return partData[A_0];
		}
		
		public override string NormalizePartName(string A_0)
		{
			return A_0;
		}
		
		/// <summary>
		/// A name counts as external unless it starts with one fixed prefix.
		/// </summary>
		public override bool IsExternalPart(string A_0)
		{
			int num = 14;
			return !A_0.StartsWith(WelriTec.Collections.ColumnCollection.b("", num));
		}
		
		/// <summary>
		/// Without a name attribute, the method returns before reading the content. Extensions are
		/// compared in lower case: two go through ImageDecoder.Decode, one through
		/// DecodeCompressed, and others stay as decoded from base64. Every result then goes through
		/// PrepareImageData, and a repeated name overwrites the earlier bytes. Malformed base64
		/// makes Convert.FromBase64String throw FormatException.
		/// </summary>
		public override void ReadImageParts()
		{
			string a;
			byte[] array;
			string text;
			int num = 6;
			a = package.GetAttribute(WelriTec.Collections.ColumnCollection.b("", num), "");
			if (string.IsNullOrEmpty(a))
			{
				return;
			}
			string b = package.ReadElementContent();
			array = System.Convert.FromBase64String(b);
			text = System.IO.Path.GetExtension(a).ToLower();
			if (text == WelriTec.Collections.ColumnCollection.b("", num) || text == WelriTec.Collections.ColumnCollection.b("", num))
			{
				array = WelriTec.ImageDecoder.Decode(array);
			}
			else if (text == WelriTec.Collections.ColumnCollection.b("", num))
			{
				array = WelriTec.ImageDecoder.DecodeCompressed(array);
			}
			partData[a] = PrepareImageData(array);
		}
		
		/// <summary>
		/// The flag is set before registration, so the registrar sees the shape as a textbox.
		/// </summary>
		public override void MarkAsTextbox(WelriTec.Fields.Shape.ShapeBase A_0)
		{
			A_0.IsTextbox = true;
			WelriTec.ShapeRegistrar.Register(this, A_0);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool HasRegisteredPart()
		{
			return registeredParts.ContainsKey(package.GetNamespaceUri() + package.GetLocalName());
		}
		
		/// <summary>
		/// Always throws, because footnotes cannot be created through this reader.
		/// </summary>
		internal override WelriTec.Fields.Footnote CreateFootnote(WelriTec.FootnoteType A_0, int A_1)
		{
			int num = 3;
			throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", num));
		}
		
		internal override void AddComment(WelriTec.Fields.Comment A_0)
		{
			int num = 6;
			throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", num));
		}
		
		internal override WelriTec.Fields.Comment GetComment(int A_0)
		{
			int num = 5;
			throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", num));
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool ShouldSkipPart()
		{
			return false;
		}
		
		/// <summary>
		/// Returns the live dictionary, so entries that callers add are kept here.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string> ListStyleNames()
		{
			return listStyleNames;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string> ListLevelNames()
		{
			return listLevelNames;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsTemplate()
		{
			return isTemplate;
		}
	}
}
