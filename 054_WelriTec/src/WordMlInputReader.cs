/*
 * Reads a WordML-style XML document into a Document and also defines a string list that wraps a
 * StringTable. ProcessDocument walks the root element's children and picks a handler for each from
 * a keyword table built once and shared by every reader; each handler receives this reader and
 * reads through the shared contentReader. Image parts arrive as base64 text and are stored in
 * partBytes. Embedded parts and macros are read from binary parts that hold compound files.
 * StringList forwards every list operation to its items table and adds string-typed and
 * non-generic IList entry points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Documents.Convertors.WordXml.Input;
using WelriTec.Fields.Shape;
using WelriTec.Collections;

using System.Reflection;



partial class WordMlInputReader : WordMlConverterBase
	{
		/// <summary>
		/// Sets up all five dictionaries and the content reader; the content reader takes its
		/// warning callback from the options, tagged with the WordML source, so XML-level problems
		/// are reported the same way as conversion problems.
		/// </summary>
		internal WordMlInputReader( Stream A_0, Document A_1,  ConversionOptions A_2 ) : base( A_1, A_2, WelriTec.Documents.Convertors.Warning.WarningSource.WordML )
		{
			partBytes = new Dictionary< string, byte[] >();
			embeddedParts = new Dictionary< string, byte[] >();
			listStyleNames = new Dictionary< ListStyle, string >();
			listLevelNames = new Dictionary< ListLevel, string >();
			styleKeys = new Dictionary< string, string >();
			contentReader = new WordMlContentReader( A_0, A_2.GetWarningCallback(), WelriTec.Documents.Convertors.Warning.WarningSource.WordML );
		}
		
		/// <summary>
		/// Runs the options constructor first, then stores the flag that IsSettingEnabled later
		/// returns.
		/// </summary>
		internal WordMlInputReader( Stream A_0, Document A_1,  ConversionOptions A_2,  bool A_3 ) : this( A_0, A_1, A_2 )
		{
			isSettingEnabled = A_3 ;
		}
		
		/// <summary>
		/// Creates the content reader without a warning callback and passes only the document to
		/// the base; the dictionary setup here must match the options constructor.
		/// </summary>
		internal WordMlInputReader( Stream A_0, Document A_1 ) : base( A_1 )
		{
			partBytes = new Dictionary< string, byte[] >();
			embeddedParts = new Dictionary< string, byte[] >();
			listStyleNames = new Dictionary< ListStyle, string >();
			listLevelNames = new Dictionary< ListLevel, string >();
			styleKeys = new Dictionary< string, string >();
			contentReader = new WordMlContentReader( A_0 );
		}
		
		/// <summary>
		/// IsLoaded stays false while child elements are read and becomes true only after the loop;
		/// ProcessPending and Finish then run on the fully read content.
		/// </summary>
		internal void ProcessDocument()
		{
			string text;
			int num;
			int num2;
			num2 = 14;
			GetDocument().IsLoaded = false;
			// The flag comes from comparing an attribute of the current element with a fixed
			// value, and it is set before the child loop moves the reader.
			SetOptionFlag(contentReader.GetAttribute(ColumnCollection.b("\x0FE0", num2), "") == ColumnCollection.b("\x0FE0", num2));
			while (contentReader.ReadToNextChild(ColumnCollection.b("\x0FE0", num2)))
			{
				// A node without a local name is skipped so that the loop still advances.
				if ((text = contentReader.GetLocalName()) == null)
				{
					contentReader.SkipElement();
					continue;
				}
				// The static table is filled only once, on the first child element, and every
				// later reader reuses it; its 13 values are the case numbers of the switch below.
				if (KeywordIndex.Keywords == null)
				{
					KeywordIndex.Keywords = new Dictionary< string, int >(13)
					{
						{
							"\x0FE0",
							0
						},
						{
							"\x0FE0",
							1
						},
						{
							"\x0FE0",
							2
						},
						{
							"\x0FE0",
							3
						},
						{
							"\x0FE0",
							4
						},
						{
							"\x0FE0",
							5
						},
						{
							"\x0FE0",
							6
						},
						{
							"\x0FE0",
							7
						},
						{
							"\x0FE0",
							8
						},
						{
							"\x0FE0",
							9
						},
						{
							"\x0FE0",
							10
						},
						{
							"\x0FE0",
							11
						},
						{
							"\x0FE0",
							12
						}
					};
				}
				// An unrecognised element name has its whole subtree skipped.
				if (!KeywordIndex.Keywords.TryGetValue(text, out num))
				{
					contentReader.SkipElement();
					continue;
				}
				// Each handler consumes its own element; cases 4 and 10 neither read nor skip,
				// leaving the reader where it is for the next ReadToNextChild call.
				switch (num)
				{
				case 0:
					ReadStyleKeys();
					break;
				case 1:
					TableProcessor.ReadDefinitions(this);
					break;
				case 2:
					TableProcessor.Read(this);
					break;
				case 3:
					SectionProcessor.Read(this);
					break;
				case 4:
					break;
				case 5:
					WordMlPostProcessor.ReadProperties(this);
					break;
				case 6:
					// Apply runs right after the styles are read, so it sees the styles from this
					// element.
					StyleProcessor.Read(this);
					WordMlPostProcessor.Apply(this);
					break;
				case 7:
					ReadEmbeddedParts();
					break;
				case 8:
					ReadMacros();
					break;
				case 9:
					contentReader.SkipElement();
					break;
				case 10:
					break;
				case 11:
					ReferenceResolver.Resolve(this);
					break;
				case 12:
					ParagraphProcessor.ReadBody(this);
					break;
				default:
					contentReader.SkipElement();
					break;
				}
			}
			GetDocument().IsLoaded = true;
			ProcessPending();
			Finish();
		}
		
		/// <summary>
		/// While the reader sits on an element registered in styleKeys, the stream is never
		/// reported as ended; otherwise it ends when the content reader can no longer read.
		/// </summary>
		internal override bool IsEndOfStream()
		{
			if (!HasStyleEntry())
			{
				return !contentReader.CanRead();
			}
			return false;
		}
		
		/// <summary>
		/// Reads every remaining node until ReadNext fails, keeps the text of the matching elements
		/// and registers their joined value as a style key.
		/// </summary>
		private void ReadStyleKeys()
		{
			string a;
			string b;
			string c;
			string name;
			int num = 11;
			a = "";
			b = "";
			while (contentReader.ReadNext())
			{
				if ((name = contentReader.GetLocalName()) == null)
				{
					continue;
				}
				if (name == ColumnCollection.b("\x0FE0", num))
				{
					a = contentReader.ReadString();
				}
				else if (name == ColumnCollection.b("\x0FE0", num))
				{
					b = contentReader.ReadString();
				}
			}
			// The two parts are joined with no separator to match HasStyleEntry, which joins
			// namespace and local name; for example "ns" and "elem" give the key "nselem".
			c = a + b;
			styleKeys[c] = c;
		}
		
		/// <summary>
		/// Loads the parts, then opens one part as a compound file and decompresses each of its
		/// streams into embeddedParts under the stream's name; a later stream with the same name
		/// overwrites an earlier one.
		/// </summary>
		private void ReadEmbeddedParts()
		{
			int num = 10;
			ReadParts();
			byte[] array = FindPart(ColumnCollection.b("\x0FE0", num));
			// A zero-length part leaves embeddedParts unchanged.
			if (array.Length <= 0)
			{
				return;
			}
			MemoryStream stream = new MemoryStream(array);
			CompoundFileReader compoundFileReader = new CompoundFileReader(stream);
			IDictionaryEnumerator enumerator = compoundFileReader.GetStreams().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
					byte[] value = DecompressPart((MemoryStream)dictionaryEntry.Value);
					embeddedParts[(string)dictionaryEntry.Key] = value;
				}
			}
			finally
			{
				// The enumerator is disposed only if it implements IDisposable, as a foreach loop
				// would do.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Skips the first four bytes of the stream and decompresses the rest from that position,
		/// so the stream must be seekable.
		/// </summary>
		private static byte[] DecompressPart( Stream A_0 )
		{
			A_0.Position = 4L;
			byte[] result = ZipCompressor.Decompress( A_0, 0, Spire.Compression.Zip.CompressionMethod.Stored );
			
			return result;
		}
		
		/// <summary>
		/// Skips a 10-byte header, then reads records, each starting with a 32-bit type, until the
		/// stream ends; a type that matches no branch consumes only its 4 type bytes.
		/// </summary>
		private void ReadMacros()
		{
			Document document = GetDocument();
			ReadParts();
			MemoryStream stream = new MemoryStream(FindPart(ColumnCollection.b("\x0FE0", 13)));
			BinaryReader binaryReader = new BinaryReader(stream);
			binaryReader.ReadBytes(10);
			while (stream.Position < stream.Length)
			{
				int recordType = binaryReader.ReadInt32();
				if (recordType > -267976704)
				{
					// This record type and the one checked below are each followed by two 32-bit
					// values, which are read and discarded.
					if (recordType == -267714560)
					{
						binaryReader.ReadInt32();
						binaryReader.ReadInt32();
					}
					else if (recordType == -267583488)
					{
						// The length is checked against the bytes left before ReadBytes, so a
						// truncated part throws instead of returning a short array.
						int length = CheckRecordLength(binaryReader.ReadInt32(), stream);
						byte[] data = binaryReader.ReadBytes(length);
						this.ReadSignatureData(data);
					}
				}
				else if (recordType == -268369920)
				{
					binaryReader.ReadInt32();
					binaryReader.ReadInt32();
				}
				else if (recordType == -267976704)
				{
					// The record holds a block size, 8 skipped bytes, a signature length, the
					// events value, the signature bytes, an uncompressed size and then the
					// compressed data.
					int blockSize = binaryReader.ReadInt32();
					binaryReader.ReadBytes(8);
					int signatureLength = binaryReader.ReadInt32();
					document.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();
					if (signatureLength > 0)
					{
						CheckRecordLength(signatureLength, stream);
					}
					if (signatureLength > 0)
					{
						document.VbaSignature = binaryReader.ReadBytes(signatureLength);
					}
					int uncompressedSize = binaryReader.ReadInt32();
					// The 20 is the 8 skipped bytes plus three 32-bit fields read after the block
					// size; for example, a block size of 120 with a 30-byte signature leaves 70
					// bytes of data.
					int compressedSize = blockSize - signatureLength - 20;
					if (compressedSize > 0)
					{
						CheckRecordLength(compressedSize, stream);
						// An uncompressed size below zero or above the compressed size is rejected
						// with the same exception as truncated input.
						if (uncompressedSize < 0 || uncompressedSize > compressedSize)
						{
							throw new EndOfStreamException();
						}
						byte[] array = binaryReader.ReadBytes(compressedSize);
						byte[] array2 = ZipCompressor.Decompress(array, uncompressedSize, Spire.Compression.Zip.CompressionMethod.Stored);
						MemoryStream stream2 = new MemoryStream(array2);
						CompoundFileReader compoundFileReader = new CompoundFileReader(stream2);
						document.VbaMacros = compoundFileReader.GetStreams();
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the length unchanged when it lies between zero and the bytes left; for example,
		/// a length of 100 at position 40 of a 120-byte stream leaves only 80 bytes and throws.
		/// </summary>
		private static int CheckRecordLength( int A_0, Stream A_1 )
		{
			if (A_0 < 0 || A_0 > A_1.Length - A_1.Position)
			{
				throw new EndOfStreamException();
			}
			return A_0;
		}
		
		private void ReadSignatureData( byte[] A_0 )
		{
			MemoryStream memoryStream = new MemoryStream(A_0);
			memoryStream.Position = 16L;
		}
		
		/// <summary>
		/// Uses the current element's local name as the parent and calls ReadPart for each matching
		/// child; other children are not skipped here.
		/// </summary>
		private void ReadParts()
		{
			string text;
			string text2;
			int num = 14;
			contentReader.MoveToContent();
			text = contentReader.GetLocalName();
			while (contentReader.ReadToNextChild(text))
			{
				if ((text2 = contentReader.GetLocalName()) == null)
				{
					continue;
				}
				if (text2 == ColumnCollection.b("\x0FE0", num))
				{
					ReadPart();
				}
			}
		}
		
		public override DocumentReader GetReader()
		{
			return contentReader;
		}
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a name that LoadImageParts never
		/// stored.
		/// </summary>
		public override byte[] GetPart( string A_0 )
		{
			return partBytes[A_0];
		}
		
		public override string ResolvePath( string A_0 )
		{
			return A_0;
		}
		
		/// <summary>
		/// Any path that does not start with the fixed prefix counts as external.
		/// </summary>
		public override bool IsExternalPath( string A_0 )
		{
			return !A_0.StartsWith("\x0FE0");
		}
		
		/// <summary>
		/// Returns without reading content when the name attribute is missing or empty; otherwise
		/// it decodes the element text, transforms it according to the lower-cased extension, runs
		/// ProcessImageData and stores the result, so a repeated name overwrites the earlier entry.
		/// </summary>
		public override void LoadImageParts()
		{
			int num = 1;
			byte[] array;
			string extension;
			string text = contentReader.GetAttribute(ColumnCollection.b("\x0FE0", num), "");
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			string text2 = contentReader.ReadContentAsString();
			// FromBase64String throws FormatException when the text is not valid base64.
			array = System.Convert.FromBase64String(text2);
			extension = Path.GetExtension(text).ToLower();
			if (extension == ColumnCollection.b("\x0FE0", num) || extension == ColumnCollection.b("\x0FE0", num))
			{
				array = ByteTransformer.Normalize(array);
			}
			else if (extension == ColumnCollection.b("\x0FE0", num))
			{
				array = ByteTransformer.Transform(array);
			}
			partBytes[text] = ProcessImageData(array);
		}
		
		public override void ProcessTextbox( ShapeBase A_0 )
		{
			// The flag is set before the textbox content is read.
			A_0.IsTextbox = true;
			ShapeHelper.ReadTextbox(this, A_0);
		}
		
		internal override bool HasStyleEntry()
		{
			return styleKeys.ContainsKey(contentReader.GetNamespace() + contentReader.GetLocalName());
		}
		
		/// <summary>
		/// Footnotes and comments are not supported by this reader, and all three members throw
		/// InvalidOperationException.
		/// </summary>
		internal override Footnote CreateFootnote( FootnoteType A_0,  int A_1 )
		{
			throw new InvalidOperationException("\x0FE0");
		}
		
		internal override void AddComment( Comment A_0 )
		{
			throw new InvalidOperationException("\x0FE0");
		}
		
		internal override Comment GetComment( int A_0 )
		{
			throw new InvalidOperationException("\x0FE0");
		}
		
		internal override bool HasNoContent()
		{
			return false;
		}
		
		/// <summary>
		/// Returns the field itself, so any change a caller makes is seen by this reader.
		/// </summary>
		internal Dictionary<ListStyle, string> ListStyleNames()
		{
			return listStyleNames;
		}
		
		internal Dictionary<ListLevel, string> ListLevelNames()
		{
			return listLevelNames;
		}
		
		internal bool IsSettingEnabled()
		{
			return isSettingEnabled;
		}
	}
[DefaultMember("Item")]
partial class StringList : IList
	{
		/// <summary>
		/// Every member forwards to the StringTable held in items.
		/// </summary>
		public int Add( string A_0 )
		{
			return items.Add(A_0);
		}
		
		public void AddRange( string[] A_0 )
		{
			// A null array is rejected before anything reaches items.
			if (A_0 == null)
			{
				throw new ArgumentNullException("\x0FE0");
			}
			items.AddRange(A_0);
		}
		
		public void Clear()
		{
			items.Clear();
		}
		
		public bool Contains( string A_0 )
		{
			return items.Contains(A_0);
		}
		
		public void CopyTo( string[] A_0,  int A_1 )
		{
			items.CopyTo(A_0, A_1);
		}
		
		public StringListEnumerator GetEnumerator()
		{
			return new StringListEnumerator(this);
		}
		
		public int IndexOf( string A_0 )
		{
			return items.IndexOf(A_0);
		}
		
		public void Insert( int A_0,  string A_1 )
		{
			items.Insert(A_0, A_1);
		}
		
		public void Remove( string A_0 )
		{
			items.Remove(A_0);
		}
		
		public void RemoveAt( int A_0 )
		{
			items.RemoveAt(A_0);
		}
		
		void ICollection.CopyTo( Array A_0,  int A_1 )
		{
			items.CopyTo(A_0, A_1);
		}
		
		/// <summary>
		/// Non-generic enumeration uses the table's own enumerator, while the public GetEnumerator
		/// returns a StringListEnumerator over this list.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
		
		/// <summary>
		/// The non-generic members cast object to string, so a value that is not a string throws
		/// InvalidCastException, while null passes through.
		/// </summary>
		int IList.Add( object A_0 )
		{
			return Add((string)A_0);
		}
		
		bool IList.Contains( object A_0 )
		{
			return Contains((string)A_0);
		}
		
		int IList.IndexOf( object A_0 )
		{
			return IndexOf((string)A_0);
		}
		
		void IList.Insert( int A_0,  object A_1 )
		{
			Insert(A_0, (string)A_1);
		}
		
		void IList.Remove( object A_0 )
		{
			Remove((string)A_0);
		}
		
		public int Count
		{
			get
			{
				return items.Count;
			}
		}
		
		public bool AllowsModification()
		{
			return false;
		}
		
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// The stored item is cast to string on the way out.
		/// </summary>
		public string GetValueAt( int A_0 )
		{
			return (string)items.GetItem(A_0);
		}
		
		public void SetValueAt( int A_0,  string A_1 )
		{
			items.SetItem(A_0, A_1);
		}
		
		public object SyncRoot
		{
			get
			{
				return items.SyncRoot;
			}
		}
		
		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}
		
		bool IList.IsReadOnly
		{
			get
			{
				return false;
			}
		}
		
		object IList.this[int A_0]
		{
			get
			{
				return GetValueAt(A_0);
			}
			set
			{
				SetValueAt(A_0, (string)value);
			}
		}
		
		public StringList()
		{
			// Every member depends on items, which is created only here.
			items = new StringTable();
		}
	}
