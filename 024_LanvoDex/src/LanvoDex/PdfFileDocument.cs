/*
 * Loads an existing PDF from a path, a byte array or a stream into a seekable in-memory copy with
 * trailing zero bytes removed. Load then builds the cross-reference table, authenticates and
 * installs an encryptor when the trailer points to an encryption dictionary, and wraps the catalog
 * and info dictionary. Getters for attachments, form, bookmarks and document information build
 * their objects on first use from catalog or trailer entries and cache them in fields. Save either
 * rewrites every object through a fresh cross-reference table or copies the original bytes and
 * appends an incremental update, and SaveToFile writes the result back into documentStream and the
 * source file. The signature members find signature fields by name and verify or extract data
 * using byte ranges read from documentStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;
namespace LanvoDex
{
	internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
	{
		/// <summary>
		/// loadedFlag is set to true by InspectCatalog during Load; nothing in this class clears it
		/// afterwards.
		/// </summary>
		internal bool GetLoadedFlag()
		{
			return this.loadedFlag;
		}

		internal void SetLoadedFlag(bool value)
		{
			this.loadedFlag = value;
		}

		public override PdfPageNumber GetPageNumber()
		{
			return this.pageNumber;
		}

		/// <summary>
		/// Setting pageNumbersChanged makes every later WriteDocument call RebuildPageTree, which
		/// pairs the i-th added page number with the i-th kid of the page tree.
		/// </summary>
		public override void AddPageNumber(PdfPageNumber value)
		{
			if (this.pageNumbers == null)
			{
				this.pageNumbers = new PdfPageNumberCollection();
			}
			this.pageNumbersChanged = true;
			this.pageNumbers.Add(value);
		}

		internal string GetTitle()
		{
			return this.title;
		}

		internal void SetTitle(string value)
		{
			this.title = value;
		}

		/// <summary>
		/// The collection is cached after the first call. When the catalog has no names dictionary,
		/// CreateAttachments builds an empty collection and registers it in freshly initialized
		/// catalog names; otherwise the existing dictionary is wrapped.
		/// </summary>
		public override PdfAttachmentCollection GetAttachments()
		{
			if (this.attachments == null)
			{
				ObjectDictionary names = this.GetNamesDictionary();
				if (names == null)
				{
					this.CreateAttachments();
				}
				else
				{
					this.attachments = new PdfAttachmentCollection(names, this.CrossTable);
					this.Catalog.Attach(this.attachments);
				}
			}
			return this.attachments;
		}

		/// <summary>
		/// Only RGB, CMYK and GrayScale are reported; any other stored value reads back as RGB.
		/// </summary>
		public override PdfColorSpace GetColorSpace()
		{
			if (this.colorSpace == PdfColorSpace.RGB || this.colorSpace == PdfColorSpace.CMYK || this.colorSpace == PdfColorSpace.GrayScale)
			{
				return this.colorSpace;
			}
			return PdfColorSpace.RGB;
		}

		/// <summary>
		/// The same three-value rule applies on write, so this setter stores RGB for every other
		/// value.
		/// </summary>
		public override void SetColorSpace(PdfColorSpace value)
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			{
				this.colorSpace = value;
				return;
			}
			this.colorSpace = PdfColorSpace.RGB;
		}

		public bool GetHasChanges()
		{
			return this.hasChanges;
		}

		public void SetHasChanges(bool value)
		{
			this.hasChanges = value;
		}

		/// <summary>
		/// Cached after the first successful build. An existing form dictionary is wrapped and,
		/// unless PdfPageBase.SkipFieldRefresh is set, the fields of each page are refreshed.
		/// Without a dictionary a new empty form is created and referenced from the catalog only
		/// when hasChanges is true; otherwise null is returned and the next call tries again.
		/// </summary>
		public override PdfForm GetFormWidget()
		{
			int index = 12;
			if (this.form == null)
			{
				ObjectDictionary acroForm = this.GetAcroFormDictionary();
				if (acroForm != null)
				{
					this.form = new PdfFormWidget(acroForm, this.CrossTable);
					this.Catalog.Attach(this.form);
					if (!PdfPageBase.SkipFieldRefresh)
					{
						// The document is taken from the form's cross-reference table rather than
						// from this; pages that are not PdfPageWidget are skipped.
						PdfFileDocument document = this.form.CrossTable.GetDocument() as PdfFileDocument;
						for (int i = 0; i < document.Pages.Count; i++)
						{
							PdfPageWidget page = document.Pages[i] as PdfPageWidget;
							if (page != null)
							{
								page.RefreshFields();
							}
						}
					}
				}
				else if (this.GetHasChanges())
				{
					this.form = new PdfFormWidget(this.CrossTable);
					this.Catalog.SetItem(PdfNamedAction.b("", index), new PdfReference(this.form));
					this.Catalog.Attach(this.form);
				}
			}
			return this.form;
		}

		/// <summary>
		/// An existing catalog entry is dereferenced, wrapped and loaded once. Without the entry,
		/// CreateBookmarks builds an empty collection and adds a reference to it in the catalog, so
		/// later calls take the first branch.
		/// </summary>
		public override PdfBookmarkCollection GetBookmarks()
		{
			int index = 8;
			if (this.Catalog.ContainsKey(PdfNamedAction.b("", index)) && this.bookmarks == null)
			{
				ObjectDictionary outlines = CrossReferenceTable.Dereference(this.Catalog.GetValue(PdfNamedAction.b("", index))) as ObjectDictionary;
				this.bookmarks = new PdfBookmarkCollection(outlines, this.CrossTable);
				this.bookmarks.Load();
			}
			else if (this.bookmarks == null)
			{
				this.bookmarks = this.CreateBookmarks();
			}
			return this.bookmarks;
		}

		internal CatalogHelper GetCatalogHelper()
		{
			if (this.catalogHelper == null)
			{
				this.catalogHelper = new CatalogHelper(this);
			}
			return this.catalogHelper;
		}

		public override void SetConformanceLevel(PdfConformanceLevel value)
		{
			this.conformanceLevel = value;
		}

		/// <summary>
		/// A level already cached in conformanceLevel, or set through the setter, is returned
		/// directly. Otherwise the level comes first from the dictionaries of an array in the
		/// catalog and then, when needed, from attributes or child elements in the XMP metadata,
		/// and the result is cached for the next call.
		/// </summary>
		public override PdfConformanceLevel GetConformanceLevel()
		{
			int index = 8;
			if (this.conformanceLevel != PdfConformanceLevel.None)
			{
				return this.conformanceLevel;
			}
			ArrayObject outputIntents = this.Catalog.GetValue(PdfNamedAction.b("", index)) as ArrayObject;
			if (outputIntents != null)
			{
				// Items that are not dictionaries are skipped; the first dictionary matching
				// either condition ends the loop.
				for (int i = 0; i < outputIntents.GetCount(); i++)
				{
					ObjectDictionary intent = outputIntents.GetItem(i) as ObjectDictionary;
					if (intent == null)
					{
						continue;
					}
					NameObject subtype = intent.GetValue(PdfNamedAction.b("", index)) as NameObject;
					if (subtype.GetName() == PdfNamedAction.b("", index))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					// Pdf_X1A2001 needs both the name match and a matching string in the document
					// information dictionary.
					if (subtype.GetName() == PdfNamedAction.b("", index) && this.DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", index)))
					{
						StringObject value = this.DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", index)) as StringObject;
						if (value.GetValue() == PdfNamedAction.b("", index))
						{
							this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// An array that gave no Pdf_A1B result ends the search here, so the XMP pass runs only
			// when the array is missing or yielded Pdf_A1B.
			if (outputIntents != null && this.conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			{
				return this.conformanceLevel;
			}
			string partName = PdfNamedAction.b("", index);
			string conformanceName = PdfNamedAction.b("", index);
			XmlElement xmpMetadata = this.DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Only the children of the root XMP element and their children are searched; a node
			// matches either through two attributes or through text in two child elements.
			foreach (XmlNode node in xmpMetadata.ChildNodes)
			{
				foreach (XmlNode description in node.ChildNodes)
				{
					XmlAttribute partAttribute = description.Attributes[partName];
					XmlAttribute conformanceAttribute = description.Attributes[conformanceName];
					if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b("", index) && conformanceAttribute.Value == PdfNamedAction.b("", index))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (description.InnerXml.Contains(PdfNamedAction.b("", index)) && description[partName].InnerText == PdfNamedAction.b("", index) && description[conformanceName].InnerText == PdfNamedAction.b("", index))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
				}
				if (found)
				{
					break;
				}
			}
			// The outcome of the XMP pass is the final result: without a match the cached level
			// becomes None.
			if (!found)
			{
				this.conformanceLevel = PdfConformanceLevel.None;
			}
			return this.conformanceLevel;
		}

		/// <summary>
		/// The file stream is copied by the chained constructor and then disposed; ownsStream
		/// refers to the in-memory copy, and filePath is kept so SaveToFile can write back to the
		/// file.
		/// </summary>
		public PdfFileDocument(string filePath) : this(PdfFileDocument.OpenFile(filePath), true)
		{
			this.ownsStream = true;
			this.filePath = filePath;
		}

		/// <summary>
		/// Chains to the stream and password constructor, which authenticates with the password
		/// during Load.
		/// </summary>
		public PdfFileDocument(string filePath, string password) : this(PdfFileDocument.OpenFile(filePath), password)
		{
			this.ownsStream = true;
			this.SetTitle(password);
			this.filePath = filePath;
		}

		/// <summary>
		/// The array is wrapped in a MemoryStream, trimmed into a second stream, and the wrapper is
		/// disposed afterwards.
		/// </summary>
		public PdfFileDocument(byte[] pdfData) : this(PdfFileDocument.CreateStream(pdfData), true)
		{
			this.ownsStream = true;
		}

		public PdfFileDocument(byte[] pdfData, string password) : this(PdfFileDocument.CreateStream(pdfData), password)
		{
			this.SetTitle(password);
			this.ownsStream = true;
		}

		/// <summary>
		/// TrimStream copies the whole content first, which is why the source can be disposed
		/// before Load runs on the copy.
		/// </summary>
		private PdfFileDocument(Stream stream, bool closeStream)
		{
			this.saveBuffer = new MemoryStream();
			if (stream == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 8));
			}
			Stream stream2 = this.TrimStream(stream);
			if (closeStream)
			{
				stream.Dispose();
			}
			this.Load(stream2);
		}

		/// <summary>
		/// The caller's stream is read but never disposed here; only the trimmed copy becomes
		/// documentStream.
		/// </summary>
		public PdfFileDocument(Stream stream)
		{
			this.saveBuffer = new MemoryStream();
			if (stream == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 10));
			}
			Stream stream2 = this.TrimStream(stream);
			this.Load(stream2);
			this.ownsStream = true;
		}

		/// <summary>
		/// The password must be stored before Load, because ReadEncryption reads this.password
		/// while loading. A null stream or a null password throws.
		/// </summary>
		public PdfFileDocument(Stream stream, string password)
		{
			this.saveBuffer = new MemoryStream();
			if (stream != null && password != null)
			{
				this.password = password;
				Stream stream2 = this.TrimStream(stream);
				this.Load(stream2);
				return;
			}
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}

		/// <summary>
		/// Runs the shared cleanup without disposing page renderers, but an owned stream is still
		/// closed.
		/// </summary>
		protected override void ReleaseResources()
		{
			this.DisposeCore(false);
		}

		/// <summary>
		/// A missing file throws before anything is opened. Files with the ReadOnly attribute are
		/// opened for reading only; others are first opened read-write with FileShare.Read, and an
		/// IOException falls back to a read-only open while other exceptions propagate.
		/// </summary>
		private static Stream OpenFile(string path)
		{
			int index = 17;
			if (path == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", index));
			}
			if (!File.Exists(path))
			{
				throw new ArgumentException(PdfNamedAction.b("", index), PdfNamedAction.b("", index));
			}
			FileInfo fileInfo = new FileInfo(path);
			bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
			if (readOnly)
			{
				return fileInfo.OpenRead();
			}
			try
			{
				return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			}
			catch (IOException)
			{
				return fileInfo.OpenRead();
			}
		}

		/// <summary>
		/// The MemoryStream wraps the array itself; TrimStream makes the copy that the document
		/// keeps.
		/// </summary>
		private static Stream CreateStream(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 19));
			}
			MemoryStream memoryStream = new MemoryStream(data);
			return memoryStream;
		}

		/// <summary>
		/// Save first runs a full save into saveBuffer. documentStream must then be writable. An
		/// incremental update is appended at the end of documentStream, while a full save
		/// overwrites it from offset 0. When the document came from a path, the whole
		/// documentStream is then copied into that existing file from its start.
		/// </summary>
		public void SaveToFile()
		{
			int num = 15;
			this.Save(this.saveBuffer);
			if (!this.documentStream.CanWrite)
			{
				throw new PdfException(PdfNamedAction.b("", num));
			}
			using (PdfFileWriter writer = new PdfFileWriter(this.documentStream))
			{
				if (this.FileStructure.IncrementalUpdate)
				{
					writer.Seek(writer.GetLength());
					this.WriteDocument(writer);
				}
				else
				{
					writer.Seek(0L);
					this.Save(this.documentStream);
				}
				if (!string.IsNullOrEmpty(this.filePath))
				{
					using (FileStream fileStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write))
					{
						// The length is narrowed to int, so the copy is made in one buffer of that
						// size.
						int length = (int)this.documentStream.Length;
						this.documentStream.Position = 0L;
						byte[] buffer = new byte[length];
						this.documentStream.Read(buffer, 0, length);
						fileStream.Write(buffer, 0, length);
						fileStream.Flush();
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when a form already exists; otherwise a new empty form is referenced from
		/// the catalog and attached to it.
		/// </summary>
		public void CreateFormWidget()
		{
			int index = 17;
			if (this.form == null)
			{
				this.form = new PdfFormWidget(this.CrossTable);
				this.Catalog.SetItem(PdfNamedAction.b("", index), new PdfReference(this.form));
				this.Catalog.Attach(this.form);
			}
		}

		/// <summary>
		/// Both entry points share VerifySignatureInternal and differ only in the flag handed to
		/// SignatureVerifier.Create.
		/// </summary>
		internal override bool VerifySignature(string name)
		{
			return this.VerifySignatureInternal(name, false);
		}

		internal bool VerifySignatureByName(string name)
		{
			return this.VerifySignatureInternal(name, true);
		}

		/// <summary>
		/// An empty name, or a form with no fields, throws. The signature dictionary is read
		/// through a reference or inline, and a missing one gives false. When the field after the
		/// named one carries a different name string, its byte range is verified instead of the
		/// named field's own range. Any failure inside the try becomes an ArgumentException naming
		/// the field.
		/// </summary>
		internal bool VerifySignatureInternal(string name, bool flag)
		{
			int index = 6;
			if (name == null || name == "")
			{
				throw new ArgumentException(PdfNamedAction.b("", index));
			}
			PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
			if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
			{
				throw new ApplicationException(PdfNamedAction.b("", index));
			}
			PdfSignatureFieldWidget pdfSignatureFieldWidget = this.FindSignatureField(pdfFormWidget, name);
			if (pdfSignatureFieldWidget == null)
			{
				throw new ApplicationException(string.Format(PdfNamedAction.b("", index), name));
			}
			ObjectDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			try
			{
				ObjectDictionary signature;
				if (dictionary.GetValue(PdfNamedAction.b("", index)) is PdfReference)
				{
					signature = (dictionary.GetValue(PdfNamedAction.b("", index)) as PdfReference).GetTarget() as ObjectDictionary;
				}
				else
				{
					signature = dictionary.GetValue(PdfNamedAction.b("", index)) as ObjectDictionary;
				}
				if (signature == null)
				{
					return false;
				}
				// When the first key yields no array, a second key is tried before the range is
				// read.
				ArrayObject byteRange = signature.GetValue(PdfNamedAction.b("", index)) as ArrayObject;
				if (byteRange == null)
				{
					byteRange = signature.GetValue(PdfNamedAction.b("", index)) as ArrayObject;
				}
				// The own range is always read, so an out-of-range own ByteRange throws even when
				// the next field's range is the one verified.
				byte[] signedData = this.ReadByteRange(byteRange);
				PdfSignatureFieldWidget nextField = this.FindNextSignatureField(pdfFormWidget, name);
				ObjectDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
				if (nextDictionary != null && nextDictionary.GetValue(PdfNamedAction.b("", index)) != null && (nextDictionary.GetValue(PdfNamedAction.b("", index)) as StringObject).GetValue() != name)
				{
					ArrayObject nextRange = nextDictionary.GetValue(PdfNamedAction.b("", index)) as ArrayObject;
					if (nextRange == null)
					{
						nextRange = nextDictionary.GetValue(PdfNamedAction.b("", index)) as ArrayObject;
					}
					byte[] array = this.ReadByteRange(nextRange);
					return SignatureVerifier.Create(signature, flag).Verify(array);
				}
				return SignatureVerifier.Create(signature, flag).Verify(signedData);
			}
			catch (Exception)
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", index), name));
			}
		}

		/// <summary>
		/// Returns the first signature field in form order whose Signature.SignatureName or
		/// dictionary name string equals name; non-signature fields are skipped and null means none
		/// matched.
		/// </summary>
		private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string name)
		{
			int num = 6;
			for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
			{
				PdfSignatureFieldWidget pdfSignatureFieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (pdfSignatureFieldWidget == null)
				{
					continue;
				}
				ObjectDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == name)
				{
					return pdfSignatureFieldWidget;
				}
				if (dictionary != null && dictionary.GetValue(PdfNamedAction.b("", num)) != null && (dictionary.GetValue(PdfNamedAction.b("", num)) as StringObject).GetValue() == name)
				{
					return pdfSignatureFieldWidget;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true when any signature field has an array whose dictionary entries contain a
		/// given string value, or when a dictionary referenced from the catalog holds a given key.
		/// A form that exists but has no fields throws.
		/// </summary>
		internal bool HasSignatures()
		{
			int num = 5;
			PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
			if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
			{
				throw new ApplicationException(PdfNamedAction.b("", num));
			}
			for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
			{
				PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (pdfSignatureFieldWidget == null)
				{
					continue;
				}
				ObjectDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				if (!dictionary.ContainsKey(PdfNamedAction.b("", num)))
				{
					continue;
				}
				ArrayObject entries = CrossReferenceTable.Dereference(dictionary.GetValue(PdfNamedAction.b("", num))) as ArrayObject;
				foreach (ObjectDictionary entry in entries)
				{
					if (entry.ContainsKey(PdfNamedAction.b("", num)) && (CrossReferenceTable.Dereference(entry.GetValue(PdfNamedAction.b("", num))) as StringObject).GetValue() == PdfNamedAction.b("", num))
					{
						return true;
					}
				}
			}
			ObjectDictionary permissions = CrossReferenceTable.Dereference(this.Catalog.GetValue(PdfNamedAction.b("", num))) as ObjectDictionary;
			if (permissions == null || !permissions.ContainsKey(PdfNamedAction.b("", num)))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Removes each signature field that the same test as HasSignatures matches, then drops the
		/// key from the catalog-referenced dictionary when present.
		/// </summary>
		internal void RemoveSignatureFields()
		{
			int num = 14;
			PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
			if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
			{
				throw new ApplicationException(PdfNamedAction.b("", num));
			}
			for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
			{
				PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (pdfSignatureFieldWidget == null)
				{
					continue;
				}
				ObjectDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				if (!dictionary.ContainsKey(PdfNamedAction.b("", num)))
				{
					continue;
				}
				ArrayObject entries = CrossReferenceTable.Dereference(dictionary.GetValue(PdfNamedAction.b("", num))) as ArrayObject;
				foreach (ObjectDictionary entry in entries)
				{
					if (entry.ContainsKey(PdfNamedAction.b("", num)) && (CrossReferenceTable.Dereference(entry.GetValue(PdfNamedAction.b("", num))) as StringObject).GetValue() == PdfNamedAction.b("", num))
					{
						pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
					}
				}
			}
			ObjectDictionary permissions = CrossReferenceTable.Dereference(this.Catalog.GetValue(PdfNamedAction.b("", num))) as ObjectDictionary;
			if (permissions.ContainsKey(PdfNamedAction.b("", num)))
			{
				permissions.Remove(PdfNamedAction.b("", num));
			}
		}

		/// <summary>
		/// For a match at index i, returns field i+1 cast to a signature field, so a non-signature
		/// neighbour gives null; a match on the last field returns that field itself. With fields
		/// [S1, T, S2] and name matching S1 the result is null, because T is not a signature field.
		/// Without any match the last cast in the loop is returned.
		/// </summary>
		private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string name)
		{
			int num = 8;
			PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
			for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
			{
				pdfSignatureFieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (pdfSignatureFieldWidget == null)
				{
					continue;
				}
				ObjectDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				bool matches = dictionary != null && dictionary.GetValue(PdfNamedAction.b("", num)) != null && (dictionary.GetValue(PdfNamedAction.b("", num)) as StringObject).GetValue() == name;
				if (!matches && (pdfSignatureFieldWidget.Signature == null || pdfSignatureFieldWidget.Signature.SignatureName != name))
				{
					continue;
				}
				if (i != formWidget.FieldsWidget.Count - 1)
				{
					return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				}
				return pdfSignatureFieldWidget;
			}
			return pdfSignatureFieldWidget;
		}

		/// <summary>
		/// Scans in form order by either name source. A matching field whose signature dictionary
		/// has a NullObject contents entry gives null; otherwise the digest comes from
		/// SignatureVerifier. An exception on one field moves the scan on to the next field, and
		/// null is returned when nothing matches.
		/// </summary>
		internal byte[] GetSignatureContents(string name)
		{
			int num = 5;
			if (name == null || name == "")
			{
				throw new ArgumentException(PdfNamedAction.b("", num));
			}
			PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
			if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
			{
				throw new ApplicationException(PdfNamedAction.b("", num));
			}
			for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
			{
				PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (pdfSignatureFieldWidget == null)
				{
					continue;
				}
				ObjectDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				bool matches = dictionary != null && dictionary.GetValue(PdfNamedAction.b("", num)) != null && (dictionary.GetValue(PdfNamedAction.b("", num)) as StringObject).GetValue() == name;
				if (!matches && (pdfSignatureFieldWidget.Signature == null || pdfSignatureFieldWidget.Signature.SignatureName != name))
				{
					continue;
				}
				try
				{
					ObjectDictionary signature;
					if (dictionary.GetValue(PdfNamedAction.b("", num)) is PdfReference)
					{
						signature = (dictionary.GetValue(PdfNamedAction.b("", num)) as PdfReference).GetTarget() as ObjectDictionary;
					}
					else
					{
						signature = dictionary.GetValue(PdfNamedAction.b("", num)) as ObjectDictionary;
					}
					IPdfObject contents = signature.GetValue(PdfNamedAction.b("", num));
					if (contents is NullObject)
					{
						return null;
					}
					return SignatureVerifier.Create(signature).GetDigest();
				}
				catch
				{
					continue;
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike GetSignatureContents, only the dictionary name string is compared, not
		/// Signature.SignatureName. The raw bytes of a string entry of the signature dictionary are
		/// returned; a failure throws an ArgumentException that names the field.
		/// </summary>
		internal byte[] GetSignatureDigest(string name)
		{
			int num = 5;
			if (name == null || name == "")
			{
				throw new ArgumentException(PdfNamedAction.b("", num));
			}
			PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
			if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
			{
				throw new ApplicationException(PdfNamedAction.b("", num));
			}
			for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
			{
				PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (pdfSignatureFieldWidget == null)
				{
					continue;
				}
				ObjectDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", num)) == null)
				{
					continue;
				}
				if ((dictionary.GetValue(PdfNamedAction.b("", num)) as StringObject).GetValue() != name)
				{
					continue;
				}
				try
				{
					ObjectDictionary signature;
					if (dictionary.GetValue(PdfNamedAction.b("", num)) is PdfReference)
					{
						signature = (dictionary.GetValue(PdfNamedAction.b("", num)) as PdfReference).GetTarget() as ObjectDictionary;
					}
					else
					{
						signature = dictionary.GetValue(PdfNamedAction.b("", num)) as ObjectDictionary;
					}
					return (signature.GetValue(PdfNamedAction.b("", num)) as StringObject).GetBytes();
				}
				catch
				{
					throw new ArgumentException(string.Format(PdfNamedAction.b("", num), name));
				}
			}
			return null;
		}

		/// <summary>
		/// The array holds (start, count) pairs, and a trailing odd item is ignored. Each pair must
		/// lie within documentStream and the summed counts must not exceed its length. With [0,
		/// 100, 300, 50] on a 400-byte stream the result is 150 bytes: offsets 0 to 99 followed by
		/// 300 to 349. Overlapping pairs such as [0, 300, 100, 300] sum to 600 and throw.
		/// </summary>
		private byte[] ReadByteRange(ArrayObject range)
		{
			long streamLength = this.documentStream.Length;
			long length = 0;
			for (int j = 0; j < range.GetCount() / 2; j++)
			{
				int start = (range.GetItem(2 * j) as IntegerObject).GetValue();
				int count = (range.GetItem(2 * j + 1) as IntegerObject).GetValue();
				if (start < 0 || count < 0 || (long)start + count > streamLength)
				{
					throw new ArgumentOutOfRangeException("range");
				}
				length += count;
			}
			if (length > streamLength)
			{
				throw new ArgumentOutOfRangeException("range");
			}
			byte[] array = new byte[length];
			int offset = 0;
			for (int j = 0; j < range.GetCount() / 2; j++)
			{
				int count = (range.GetItem(2 * j + 1) as IntegerObject).GetValue();
				this.ReadAt(array, (range.GetItem(2 * j) as IntegerObject).GetValue(), offset, count);
				offset += count;
			}
			return array;
		}

		/// <summary>
		/// The stream position is restored afterwards, so reads for the byte range leave the
		/// position seen by other readers of documentStream unchanged. The returned count of bytes
		/// read is not used by ReadByteRange.
		/// </summary>
		private int ReadAt(byte[] buffer, int position, int offset, int count)
		{
			long current = this.documentStream.Position;
			this.documentStream.Seek((long)position, SeekOrigin.Begin);
			int result = this.documentStream.Read(buffer, offset, count);
			this.documentStream.Seek(current, SeekOrigin.Begin);
			return result;
		}

		/// <summary>
		/// Replaces any cached collection and registers the new one as the embedded files of the
		/// catalog's names.
		/// </summary>
		public PdfAttachmentCollection CreateAttachments()
		{
			this.attachments = new PdfAttachmentCollection();
			this.Catalog.InitializeNames();
			this.Catalog.GetNames().SetEmbeddedFiles(this.attachments);
			return this.attachments;
		}

		/// <summary>
		/// The reference is stored in the catalog so that later GetBookmarks calls load the
		/// collection through the catalog branch.
		/// </summary>
		public PdfBookmarkCollection CreateBookmarks()
		{
			int index = 0;
			this.bookmarks = new PdfBookmarkCollection();
			this.Catalog.SetItem(PdfNamedAction.b("", index), new PdfReference(this.bookmarks));
			return this.bookmarks;
		}

		/// <summary>
		/// PrepareForSave runs before the choice of mode. A full rewrite happens when encryption
		/// was switched on or off, when the encryptor changed, when incremental update is off, or
		/// when the header version differs from FileStructure.Version. For example, a 1.4 file
		/// whose FileStructure.Version was set to 1.7 gets a full rewrite.
		/// </summary>
		public override void Save(Stream stream)
		{
			using (PdfFileWriter writer = new PdfFileWriter(stream))
			{
				this.PrepareForSave();
				bool rewrite = this.Security.Enabled != this.isEncrypted
					|| (this.isEncrypted && this.Security.Encryptor.HasChanged())
					|| !this.FileStructure.IncrementalUpdate
					|| this.GetVersion(false) != this.FileStructure.Version;
				if (rewrite)
				{
					CrossReferenceTable crossTable = this.CrossTable;
					// A fresh table over the same stream and encryption dictionary makes
					// WriteDocument emit every object, and finally restores the loaded table even
					// if writing throws.
					base.SetCrossTable(new CrossReferenceTable(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
					this.CrossTable.SetDocument(this);
					try
					{
						this.WriteDocument(writer);
					}
					finally
					{
						base.SetCrossTable(crossTable);
					}
				}
				else
				{
					// The original bytes come first, so the objects written next form an update
					// appended after the unchanged file.
					this.CopyOriginal(writer);
					this.WriteDocument(writer);
				}
			}
		}

		/// <summary>
		/// A form is created only when at least one field arrives and none exists yet; each field
		/// is added together with the page.
		/// </summary>
		internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
		{
			if (fields.Count > 0 && this.Form == null)
			{
				this.CreateFormWidget();
			}
			for (int i = 0; i < fields.Count; i++)
			{
				PdfField field = fields[i];
				this.Form.Fields.Add(field, page);
			}
		}

		internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase newPage, List<ArrayObject> streamArray)
		{
			PdfPageBase pdfPageBase = this.Pages.Import(doc, newPage, streamArray);
			return pdfPageBase;
		}

		/// <summary>
		/// Cached; Load usually fills it through SyncDocumentInformation. Without an info
		/// dictionary in the trailer, the base class's DocumentInformation is used.
		/// </summary>
		public override PdfDocumentInformation GetDocumentInformation()
		{
			int index = 9;
			if (this.documentInformation == null)
			{
				ObjectDictionary trailer = this.CrossTable.GetTrailer();
				ObjectDictionary info = CrossReferenceTable.Dereference(trailer.GetValue(PdfNamedAction.b("", index))) as ObjectDictionary;
				if (info == null)
				{
					this.documentInformation = base.DocumentInformation;
				}
				else
				{
					this.documentInformation = new PdfDocumentInformation(info, this.Catalog);
				}
			}
			return this.documentInformation;
		}

		/// <summary>
		/// Guarantees a form through CreateFormWidget, which only acts while the form field is
		/// null.
		/// </summary>
		internal override PdfForm GetForm()
		{
			PdfFormWidget pdfFormWidget = this.Form as PdfFormWidget;
			if (pdfFormWidget == null)
			{
				this.CreateFormWidget();
			}
			return this.Form;
		}

		public override void Dispose()
		{
			this.DisposeCore(true);
			GC.SuppressFinalize(this);
		}

		void IDisposable.Dispose()
		{
			this.Dispose();
		}

		/// <summary>
		/// The disposed flag makes repeated calls do nothing. Page renderers are disposed only when
		/// disposing is true, and the stream is closed only when the document owns it. Pages is
		/// read before MPages is cleared.
		/// </summary>
		private void DisposeCore(bool disposing)
		{
			if (this.disposed)
			{
				return;
			}
			this.disposed = true;
			if (disposing && this.Pages.Count > 0)
			{
				for (int i = 0; i < this.Pages.Count; i++)
				{
					PdfPageBase pdfPageBase = this.Pages[i];
					PageRenderer renderer = pdfPageBase.RenderPage;
					if (renderer != null)
					{
						renderer.Dispose();
					}
				}
			}
			if (this.ownsStream && this.documentStream != null)
			{
				this.documentStream.Close();
				this.documentStream.Dispose();
			}
			this.documentStream = null;
			this.form = null;
			this.MPages = null;
			this.bookmarks = null;
		}

		/// <summary>
		/// Sections are cleared and the base close runs before Dispose. ReadEncryption calls this
		/// with true when authentication fails during Load.
		/// </summary>
		public override void Close(bool closeSource)
		{
			this.m_sections = null;
			base.Close(closeSource);
			this.Dispose();
		}

		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares the stream, cross-reference table,
		/// catalog and cached collections with this document.
		/// </summary>
		public override object Clone()
		{
			return base.MemberwiseClone();
		}

		/// <summary>
		/// The numbers array in the page-label dictionary is replaced on each call. For each kid of
		/// the root pages dictionary, a start index and that kid's page-number element are added,
		/// and the index advances by the size of the kid's array. Kids holding 3 and 2 entries give
		/// [0, pn0, 3, pn1]. A null page number is replaced by a default one.
		/// </summary>
		internal void RebuildPageTree()
		{
			int num = 9;
			ObjectDictionary pageLabels = this.Catalog.GetValue(PdfNamedAction.b("", num)) as ObjectDictionary;
			if (pageLabels == null)
			{
				pageLabels = new ObjectDictionary();
				this.Catalog.SetValue(PdfNamedAction.b("", num), pageLabels);
			}
			ArrayObject numbers = new ArrayObject();
			pageLabels.SetValue(PdfNamedAction.b("", num), numbers);
			IPdfObject pagesEntry = this.Catalog.GetValue(PdfNamedAction.b("", num));
			ObjectDictionary pages = this.CrossTable.GetObject(pagesEntry) as ObjectDictionary;
			ArrayObject kids = pages.GetValue(PdfNamedAction.b("", num)) as ArrayObject;
			int pageIndex = 0;
			for (int i = 0; i < kids.GetCount(); i++)
			{
				PdfPageNumber pdfPageNumber = this.pageNumbers[i];
				if (pdfPageNumber == null)
				{
					pdfPageNumber = new PdfPageNumber();
				}
				numbers.Add(new IntegerObject(pageIndex));
				PdfReference kidReference = kids.GetItem(i) as PdfReference;
				ObjectDictionary kid = this.CrossTable.GetObject(kidReference) as ObjectDictionary;
				ArrayObject kidPages = kid.GetValue(PdfNamedAction.b("", num)) as ArrayObject;
				pageIndex += kidPages.GetCount();
				numbers.Add(((IPdfWrapper)pdfPageNumber).GetElement());
			}
		}

		internal override bool GetIsEncrypted()
		{
			return this.isEncrypted;
		}

		/// <summary>
		/// The stream must be readable and seekable. An invalid cross-reference index is rebuilt
		/// from the objects that SecurityContext finds in the stream. Encryption is read before the
		/// catalog is created so that the encryptor is already set on the cross-reference table,
		/// and document information is synced after the catalog because it reads the catalog's
		/// metadata.
		/// </summary>
		private void Load(Stream stream)
		{
			int index = 2;
			if (!stream.CanRead || !stream.CanSeek)
			{
				throw new ArgumentException(PdfNamedAction.b("", index), PdfNamedAction.b("", index));
			}
			this.documentStream = stream;
			CrossReferenceSection section = new CrossReferenceSection();
			base.SetCrossReferenceSection(section);
			this.m_sections = new PdfSectionCollection(this);
			CrossReferenceTable crossTable = new CrossReferenceTable(stream, this);
			if (!crossTable.GetXrefIndex().IsValid)
			{
				SecurityContext context = new SecurityContext(stream, crossTable.GetXrefIndex());
				Dictionary<long, XrefIndex.ObjectEntry> entries = context.FindObjects();
				crossTable.GetXrefIndex().Rebuild(entries, crossTable);
			}
			base.SetCrossTable(crossTable);
			this.isEncrypted = this.ReadEncryption();
			base.SetCatalog(this.CreateCatalog());
			this.SyncDocumentInformation();
			this.ReadVersion();
			this.ReadMarkInfo();
			if (this.Catalog.ContainsKey(PdfNamedAction.b("", index)))
			{
				IPdfObject value = this.Catalog.GetValue(PdfNamedAction.b("", index));
				if (value is BooleanObject && (value as BooleanObject).GetValue())
				{
					this.ProcessCatalog();
				}
			}
		}

		private void ProcessCatalog()
		{
		}

		/// <summary>
		/// TaggedPdf changes only when the dictionary and its boolean entry exist; otherwise it
		/// keeps its current value.
		/// </summary>
		private void ReadMarkInfo()
		{
			int num = 7;
			ObjectDictionary markInfo = this.CrossTable.GetCatalogDictionary().GetValue(PdfNamedAction.b("", num)) as ObjectDictionary;
			if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", num)))
			{
				BooleanObject marked = markInfo.GetValue(PdfNamedAction.b("", num)) as BooleanObject;
				this.FileStructure.TaggedPdf = marked.GetValue();
			}
		}

		/// <summary>
		/// Passing true lets a 1.2 header also switch off incremental update.
		/// </summary>
		private void ReadVersion()
		{
			this.FileStructure.Version = this.GetVersion(true);
		}

		/// <summary>
		/// The header is read again from offset 0 of documentStream. When the first token lacks the
		/// expected prefix, when there is no second token, or when the second token matches no
		/// branch, the result is Version1_5. Save calls this with false, so that call never changes
		/// IncrementalUpdate.
		/// </summary>
		private PdfVersion GetVersion(bool bGetIfUnknown)
		{
			int index = 19;
			PdfVersion pdfVersion = PdfVersion.Version1_5;
			PdfLexer lexer = new PdfLexer(this.documentStream);
			lexer.Seek(0L);
			string text = lexer.ReadToken();
			if (!text.StartsWith(PdfNamedAction.b("", index)))
			{
				return pdfVersion;
			}
			text = lexer.ReadToken();
			if (text == null)
			{
				return pdfVersion;
			}
			if (text == PdfNamedAction.b("", index))
			{
				pdfVersion = PdfVersion.Version1_0;
			}
			else if (text == PdfNamedAction.b("", index))
			{
				pdfVersion = PdfVersion.Version1_1;
			}
			else if (text == PdfNamedAction.b("", index))
			{
				pdfVersion = PdfVersion.Version1_2;
				if (bGetIfUnknown)
				{
					this.FileStructure.IncrementalUpdate = false;
				}
			}
			else if (text == PdfNamedAction.b("", index))
			{
				pdfVersion = PdfVersion.Version1_3;
			}
			else if (text == PdfNamedAction.b("", index))
			{
				pdfVersion = PdfVersion.Version1_4;
			}
			else if (text == PdfNamedAction.b("", index))
			{
				pdfVersion = PdfVersion.Version1_5;
			}
			else if (text == PdfNamedAction.b("", index))
			{
				pdfVersion = PdfVersion.Version1_6;
			}
			else if (text == PdfNamedAction.b("", index))
			{
				pdfVersion = PdfVersion.Version1_7;
			}
			return pdfVersion;
		}

		/// <summary>
		/// The raw catalog dictionary is replaced in PdfObjects by its wrapper so that later
		/// lookups of that object resolve to the wrapper; InspectCatalog may then set the loaded
		/// flag.
		/// </summary>
		private CatalogDictionary CreateCatalog()
		{
			CatalogDictionary catalog = new CatalogDictionary(this, this.CrossTable.GetCatalogDictionary());
			this.PdfObjects.Replace(this.CrossTable.GetCatalogDictionary(), catalog);
			this.InspectCatalog(catalog);
			return catalog;
		}

		/// <summary>
		/// Two catalog entries are checked in turn, each either a reference or an inline
		/// dictionary, and the flag is set when the target contains either of two keys. The second
		/// entry is checked only while the flag is still false.
		/// </summary>
		private void InspectCatalog(ObjectDictionary catalog)
		{
			int index = 16;
			if (catalog.ContainsKey(PdfNamedAction.b("", index)))
			{
				if (catalog.GetValue(PdfNamedAction.b("", index)) is PdfReference)
				{
					PdfReference reference = catalog.GetValue(PdfNamedAction.b("", index)) as PdfReference;
					ObjectDictionary target = reference.GetTarget() as ObjectDictionary;
					if (target != null && (target.ContainsKey(PdfNamedAction.b("", index)) || target.ContainsKey(PdfNamedAction.b("", index))))
					{
						this.SetLoadedFlag(true);
					}
				}
				else if (catalog.GetValue(PdfNamedAction.b("", index)) is ObjectDictionary)
				{
					ObjectDictionary value = catalog.GetValue(PdfNamedAction.b("", index)) as ObjectDictionary;
					if (value.ContainsKey(PdfNamedAction.b("", index)) || value.ContainsKey(PdfNamedAction.b("", index)))
					{
						this.SetLoadedFlag(true);
					}
				}
			}
			if (this.GetLoadedFlag() || !catalog.ContainsKey(PdfNamedAction.b("", index)))
			{
				return;
			}
			if (catalog.GetValue(PdfNamedAction.b("", index)) is PdfReference)
			{
				PdfReference reference = catalog.GetValue(PdfNamedAction.b("", index)) as PdfReference;
				ObjectDictionary target = reference.GetTarget() as ObjectDictionary;
				if (target != null && (target.ContainsKey(PdfNamedAction.b("", index)) || target.ContainsKey(PdfNamedAction.b("", index))))
				{
					this.SetLoadedFlag(true);
				}
			}
			else if (catalog.GetValue(PdfNamedAction.b("", index)) is ObjectDictionary)
			{
				ObjectDictionary value = catalog.GetValue(PdfNamedAction.b("", index)) as ObjectDictionary;
				if (value.ContainsKey(PdfNamedAction.b("", index)) || value.ContainsKey(PdfNamedAction.b("", index)))
				{
					this.SetLoadedFlag(true);
				}
			}
		}

		/// <summary>
		/// An inline trailer entry is wrapped in a PdfReference before being dereferenced. Only for
		/// encrypted documents with XMP metadata, each info string that exists, differs from the
		/// non-empty XMP value and passes the schema checks is overwritten with that value. The
		/// first creator item is used, and dates are formatted into strings. The wrapper then
		/// replaces the raw info dictionary in PdfObjects.
		/// </summary>
		private void SyncDocumentInformation()
		{
			int index = 3;
			ObjectDictionary info = null;
			IPdfObject infoEntry = this.CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", index));
			if (infoEntry != null)
			{
				if (infoEntry is PdfReference)
				{
					info = CrossReferenceTable.Dereference(infoEntry) as ObjectDictionary;
				}
				else
				{
					PdfReference reference = new PdfReference(infoEntry);
					info = CrossReferenceTable.Dereference(reference) as ObjectDictionary;
				}
			}
			if (info != null && this.isEncrypted && this.Catalog.GetMetadata() != null)
			{
				XmpMetadata metadata = this.Catalog.GetMetadata();
				if (info.ContainsKey(PdfNamedAction.b("", index)) && metadata.PDFSchema != null && metadata.PDFSchema.GetProducer() != string.Empty && metadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.b("", index)) as StringObject).GetValue())
				{
					info.SetValue(PdfNamedAction.b("", index), new StringObject(metadata.PDFSchema.GetProducer()));
				}
				if (info.ContainsKey(PdfNamedAction.b("", index)) && metadata.DublinCoreSchema.GetCreator().GetItems() != null && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetValue(PdfNamedAction.b("", index)) as StringObject).GetValue())
				{
					info.SetValue(PdfNamedAction.b("", index), new StringObject(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
				}
				if (info.ContainsKey(PdfNamedAction.b("", index)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetValue(PdfNamedAction.b("", index)) as StringObject).GetValue())
				{
					info.SetValue(PdfNamedAction.b("", index), new StringObject(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
				}
				if (info.ContainsKey(PdfNamedAction.b("", index)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty && metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.b("", index)) as StringObject).GetValue())
				{
					info.SetValue(PdfNamedAction.b("", index), new StringObject(metadata.BasicSchema.GetCreatorTool()));
				}
				if (info.ContainsKey(PdfNamedAction.b("", index)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.b("", index)) as StringObject).GetValue())
				{
					DateTime created = metadata.BasicSchema.GetCreateDate();
					info.SetValue(PdfNamedAction.b("", index), new StringObject(created.ToString(PdfNamedAction.b("", index))));
				}
				if (info.ContainsKey(PdfNamedAction.b("", index)) && metadata.BasicSchema != null && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.b("", index)) as StringObject).GetValue())
				{
					DateTime modified = metadata.BasicSchema.GetModifyDate();
					info.SetValue(PdfNamedAction.b("", index), new StringObject(modified.ToString(PdfNamedAction.b("", index))));
				}
			}
			if (info != null)
			{
				this.documentInformation = new PdfDocumentInformation(info, this.Catalog);
				this.PdfObjects.Replace(info, ((IPdfWrapper)this.documentInformation).GetElement());
			}
		}

		/// <summary>
		/// Without an encryption dictionary it returns false and leaves the password untouched.
		/// Otherwise a null password becomes empty, the trailer must hold an id array whose first
		/// item is used for authentication, and an optional boolean entry initializes the handler
		/// before the dictionary does. Failed authentication closes the document and throws;
		/// success marks the dictionary itself as not encrypted and installs the handler as the
		/// security encryptor and on the cross-reference table.
		/// </summary>
		private bool ReadEncryption()
		{
			int num = 13;
			bool result = false;
			ObjectDictionary trailer = this.CrossTable.GetTrailer();
			ObjectDictionary encryptDictionary = this.CrossTable.GetEncryptionDictionary();
			if (encryptDictionary != null)
			{
				if (this.password == null)
				{
					this.password = string.Empty;
				}
				IPdfObject ids = trailer.GetValue(PdfNamedAction.b("", num));
				if (ids == null)
				{
					throw new PdfDocumentException(PdfNamedAction.b("", num));
				}
				StringObject firstId = (ids as ArrayObject).GetItem(0) as StringObject;
				result = true;
				SecurityHandler handler = new SecurityHandler();
				if (encryptDictionary.ContainsKey(PdfNamedAction.b("", num)))
				{
					handler.Initialize((encryptDictionary.GetValue(PdfNamedAction.b("", num)) as BooleanObject).GetValue());
				}
				handler.Initialize(encryptDictionary);
				if (!handler.Authenticate(this.password, firstId))
				{
					this.Close(true);
					throw new PdfDocumentException(PdfNamedAction.b("", num));
				}
				encryptDictionary.SetEncrypted(false);
				PdfSecurity pdfSecurity = new PdfSecurity();
				pdfSecurity.Encryptor = handler;
				base.SetSecurity(pdfSecurity);
				this.CrossTable.SetEncryptor(handler);
			}
			return result;
		}

		/// <summary>
		/// The catalog entry is dereferenced first. When it yields no non-empty array and the
		/// catalog holds the second key, the result is replaced by a second dereferenced lookup.
		/// </summary>
		private ObjectDictionary GetAcroFormDictionary()
		{
			int num = 4;
			CatalogDictionary catalog = this.Catalog;
			ObjectDictionary acroForm = CrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", num))) as ObjectDictionary;
			ArrayObject fields = new ArrayObject();
			if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.b("", num)))
			{
				fields = acroForm.GetValue(PdfNamedAction.b("", num)) as ArrayObject;
			}
			if (catalog.ContainsKey(PdfNamedAction.b("", num)) && fields.GetCount() == 0)
			{
				acroForm = CrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", num))) as ObjectDictionary;
			}
			return acroForm;
		}

		/// <summary>
		/// Returns null when the catalog has no such entry or it does not resolve to a dictionary.
		/// </summary>
		private ObjectDictionary GetNamesDictionary()
		{
			int num = 9;
			CatalogDictionary catalog = this.Catalog;
			ObjectDictionary names = CrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.b("", num))) as ObjectDictionary;
			return names;
		}

		/// <summary>
		/// pageNumbersChanged is never reset, so once a page number is added every save rebuilds
		/// the page labels. The trailer is built from the writer after all objects are saved and
		/// replaces the stored trailer.
		/// </summary>
		private void WriteDocument(PdfFileWriter writer)
		{
			writer.SetDocument(this);
			if (this.pageNumbersChanged)
			{
				this.RebuildPageTree();
			}
			this.CrossTable.Save(writer);
			DocumentTrailer trailer = new DocumentTrailer(writer);
			base.SetTrailer(trailer);
		}

		/// <summary>
		/// documentStream is read from offset 0 into one buffer; its position is left after the
		/// copied bytes.
		/// </summary>
		private void CopyOriginal(PdfFileWriter writer)
		{
			long num = this.documentStream.Length;
			byte[] array = new byte[num];
			this.documentStream.Position = 0L;
			this.documentStream.Read(array, 0, (int)num);
			writer.Write(array);
		}

		/// <summary>
		/// The source is read from offset 0, and trailing zero bytes are dropped. For a 10-byte
		/// stream whose last 3 bytes are zero, i falls from 9 to 6 and 7 bytes are kept; an empty
		/// or all-zero source gives an empty stream. The returned MemoryStream is writable and
		/// expandable, which SaveToFile relies on.
		/// </summary>
		private Stream TrimStream(Stream stream)
		{
			byte[] array = new byte[stream.Length];
			stream.Position = 0L;
			stream.Read(array, 0, array.Length);
			int i = array.Length - 1;
			while (i >= 0)
			{
				if (array[i] == 0)
				{
					i--;
					continue;
				}
				break;
			}
			byte[] sourceArray = new byte[i + 1];
			Array.Copy(array, sourceArray, i + 1);
			MemoryStream memoryStream = new MemoryStream();
			memoryStream.Write(sourceArray, 0, sourceArray.Length);
			array = null;
			sourceArray = null;
			return memoryStream;
		}
	}
}
