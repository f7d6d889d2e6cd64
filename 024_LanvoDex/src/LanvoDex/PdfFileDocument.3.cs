/*
 * Opens an existing PDF from a file path, a byte array or a seekable stream, and exposes its
 * document information, form, bookmarks, attachments, conformance level and signatures. Every
 * constructor ends in Load. Load installs an object collection, a section collection and a
 * resolver over the stream, then checks encryption, builds the catalog and reads the information,
 * version and mark-info entries, in that order. The lazy getters later read through the catalog
 * and resolver set up there. m_stream stays the shared byte source for ReadByteRanges,
 * ReadFileVersion and CopyOriginal, so it must remain open until Dispose. Save appends to the
 * original bytes when nothing forces a rewrite; otherwise it rewrites the whole document through a
 * temporary resolver.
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
	internal class PdfFileDocument : PdfDocumentBase, IDisposable
	{
		/// <summary>
		/// The stream the document was parsed from. For the one-argument stream, path and byte
		/// constructors it is the MemoryStream copy made by TrimTrailingZeros, not the caller's
		/// stream.
		/// </summary>
		private Stream m_stream;

		/// <summary>
		/// Created by both stream constructors; SaveChanges saves into it before writing to
		/// m_stream.
		/// </summary>
		private MemoryStream m_saveStream;

		/// <summary>
		/// Password handed to the encryptor by CheckEncryption; a null value is replaced by an
		/// empty string there.
		/// </summary>
		private string m_password;

		private bool m_isEncrypted;

		private PdfFormWidget m_form;

		private PdfBookmarkCollection m_bookmarks;

		/// <summary>
		/// Assigned only by the path and byte constructors, after the chained constructor and
		/// therefore Load have finished; Dispose closes m_stream only when it is set.
		/// </summary>
		private bool m_ownsStream;

		private bool m_disposed;

		private PdfDocumentInformation m_documentInformation;

		private PdfColorSpace m_colorSpace;

		private PdfAttachmentCollection m_attachments;

		private string m_ownerPassword;

		private PdfPageNumber m_pageNumber;

		/// <summary>
		/// Labels collected by the PageNumber setter; UpdatePageLabels reads them by index, one per
		/// entry in the pages array.
		/// </summary>
		private PdfPageNumberCollection m_pageNumbers;

		/// <summary>
		/// Set by the PageNumber setter; SaveDocument rebuilds the page labels only while it is
		/// true.
		/// </summary>
		private bool m_pageNumbersChanged;

		/// <summary>
		/// Set to true by CheckAcroForm when the form dictionary holds either of the two keys it
		/// tests.
		/// </summary>
		private bool m_isModified;

		/// <summary>
		/// Set only by the path constructors; when present, SaveChanges copies the saved bytes back
		/// to this file.
		/// </summary>
		private string m_filePath;

		/// <summary>
		/// Cached result of GetConformanceLevel; None means the level is worked out again on the
		/// next call.
		/// </summary>
		private PdfConformanceLevel m_conformance;

		internal bool IsModified
		{
			get
			{
				return m_isModified;
			}
			set
			{
				m_isModified = value;
			}
		}

		public override PdfPageNumber PageNumber
		{
			get
			{
				return m_pageNumber;
			}
			// Each assignment appends to m_pageNumbers rather than replacing a value, so labels
			// must be assigned in page order.
			set
			{
				if (m_pageNumbers == null)
				{
					m_pageNumbers = new PdfPageNumberCollection();
				}
				m_pageNumbersChanged = true;
				m_pageNumbers.Add(value);
			}
		}

		internal string OwnerPassword
		{
			get
			{
				return m_ownerPassword;
			}
			set
			{
				m_ownerPassword = value;
			}
		}

		public override PdfDocumentInformation DocumentInformation
		{
			get
			{
				// Load may already have filled this through ReadDocumentInformation; otherwise the
				// entry is resolved from the dictionary returned by CrossTable.ᜋ().
				if (m_documentInformation == null)
				{
					PdfDictionary trailer = CrossTable.ᜋ();
					PdfDictionary info = PdfObjectResolver.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 15))) as PdfDictionary;
					if (info == null)
					{
						// With no resolvable dictionary the base class supplies the information
						// object.
						m_documentInformation = base.DocumentInformation;
					}
					else
					{
						m_documentInformation = new PdfDocumentInformation(info, Catalog);
					}
				}
				return m_documentInformation;
			}
		}

		internal override bool IsEncryptedFlag
		{
			get
			{
				return m_isEncrypted;
			}
		}

		/// <summary>
		/// Opened through OpenFile and then the one-argument stream constructor, so the file is
		/// copied into memory, and SaveChanges writes back through m_filePath.
		/// </summary>
		public PdfFileDocument(string filename)
			: this(OpenFile(filename))
		{
			m_ownsStream = true;
			m_filePath = filename;
		}

		/// <summary>
		/// Unlike the one-argument path constructor, this chain skips TrimTrailingZeros, so
		/// m_stream is the file stream returned by OpenFile.
		/// </summary>
		public PdfFileDocument(string filename, string password)
			: this(OpenFile(filename), password)
		{
			m_ownsStream = true;
			OwnerPassword = password;
			m_filePath = filename;
		}

		/// <summary>
		/// CreateStream's fixed-size MemoryStream is replaced by TrimTrailingZeros with a new copy,
		/// which becomes m_stream.
		/// </summary>
		public PdfFileDocument(byte[] data)
			: this(CreateStream(data))
		{
			m_ownsStream = true;
		}

		public PdfFileDocument(byte[] data, string password)
			: this(CreateStream(data), password)
		{
			OwnerPassword = password;
			m_ownsStream = true;
		}

		public PdfFileDocument(Stream stream)
		{
			// m_saveStream is allocated before the null check, so a null argument still creates it
			// before the exception.
			m_saveStream = new MemoryStream();
			if (stream == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 8));
			}
			// TrimTrailingZeros disposes the caller's stream and returns a copy, so the caller
			// must not use the stream after this constructor.
			Stream trimmed = TrimTrailingZeros(stream);
			Load(trimmed);
		}

		public PdfFileDocument(Stream stream, string password)
		{
			m_saveStream = new MemoryStream();
			if (stream == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 7));
			}
			if (password == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 7));
			}
			m_password = password;
			// The caller's stream is used directly, without trimming, and it is not closed by
			// Dispose unless a path or byte constructor marks it owned.
			Load(stream);
		}

		~PdfFileDocument()
		{
			// Finalizer path: Dispose(false) skips the page renderers and only releases the stream
			// if owned.
			Dispose(false);
		}

		public override PdfAttachmentCollection GetAttachments()
		{
			// The collection is built once and registered with the catalog; when the catalog has
			// no embedded-files dictionary, null is returned and the lookup is repeated on the
			// next call.
			if (m_attachments == null)
			{
				PdfDictionary embeddedFiles = GetEmbeddedFilesDictionary();
				if (embeddedFiles != null)
				{
					m_attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
					Catalog.ᜀ(m_attachments);
				}
			}
			return m_attachments;
		}

		public override PdfColorSpace GetColorSpace()
		{
			// Only RGB, CMYK and GrayScale are reported as stored; an unset or other value reads
			// back as RGB.
			if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
			{
				return m_colorSpace;
			}
			return PdfColorSpace.RGB;
		}

		public override void SetColorSpace(PdfColorSpace colorSpace)
		{
			// Same rule on write: any other value is stored as RGB.
			if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
			{
				m_colorSpace = colorSpace;
				return;
			}
			m_colorSpace = PdfColorSpace.RGB;
		}

		public override PdfForm GetFormFields()
		{
			// Returns null when the catalog has no form dictionary; the form is built and
			// registered with the catalog only once.
			if (m_form == null)
			{
				PdfDictionary formDictionary = GetAcroFormDictionary();
				if (formDictionary != null)
				{
					m_form = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.ᜀ(m_form);
					// Unless the static PdfPageBase.pjw is set, pli is called on every page widget
					// of the document reached through the form's CrossTable.ᜍ().
					if (!PdfPageBase.pjw)
					{
						for (int i = 0; i < (m_form.CrossTable.ᜍ() as PdfFileDocument).Pages.Count; i++)
						{
							PdfPageWidget page = (m_form.CrossTable.ᜍ() as PdfFileDocument).Pages[i] as PdfPageWidget;
							if (page != null)
							{
								page.pli();
							}
						}
					}
				}
			}
			return m_form;
		}

		public override PdfBookmarkCollection GetBookmarks()
		{
			// An existing outline entry is parsed once; if the catalog has none, CreateBookmarks
			// adds an empty collection to the catalog, so this method never returns null.
			if (Catalog.ᜆ(PdfNamedAction.b("", 8)) && m_bookmarks == null)
			{
				PdfDictionary outlines = PdfObjectResolver.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 8))) as PdfDictionary;
				m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				m_bookmarks.ᜇ();
			}
			if (m_bookmarks == null)
			{
				m_bookmarks = CreateBookmarks();
			}
			return m_bookmarks;
		}

		public override void SetConformanceLevel(PdfConformanceLevel level)
		{
			m_conformance = level;
		}

		public override PdfConformanceLevel GetConformanceLevel()
		{
			// A level set through SetConformanceLevel, or one found earlier, is returned without
			// looking at the file again.
			if (m_conformance != PdfConformanceLevel.None)
			{
				return m_conformance;
			}
			PdfArray outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 5)) as PdfArray;
			if (outputIntents != null)
			{
				// Only the first matching output intent is used. The first subtype match gives
				// Pdf_A1B; the second also requires a matching entry in the information dictionary
				// and gives Pdf_X1A2001.
				for (int i = 0; i < outputIntents.ᜈ(); i++)
				{
					PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfName subtype = intent.ᜈ(PdfNamedAction.b("", 5)) as PdfName;
					if (subtype.ᜅ() == PdfNamedAction.b("", 5))
					{
						m_conformance = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.ᜅ() == PdfNamedAction.b("", 5) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 5)))
					{
						FileSpecification version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 5)) as FileSpecification;
						if (version.ᜆ() == PdfNamedAction.b("", 5))
						{
							m_conformance = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// With an output-intent array present, any result other than Pdf_A1B, including None,
			// is returned as is. A Pdf_A1B found among the intents continues into the XMP check
			// below.
			if (outputIntents != null && m_conformance != PdfConformanceLevel.Pdf_A1B)
			{
				return m_conformance;
			}
			string partName = PdfNamedAction.b("", 5);
			string conformanceName = PdfNamedAction.b("", 5);
			XmlElement metadata = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Searches two levels below the XMP root. A node matches when its part and conformance
			// values are the expected ones, either as attributes or as child elements.
			foreach (XmlNode node in metadata.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute part = child.Attributes[partName];
					XmlAttribute conformance = child.Attributes[conformanceName];
					if (part != null && conformance != null && part.Value == PdfNamedAction.b("", 5) && conformance.Value == PdfNamedAction.b("", 5))
					{
						m_conformance = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child.InnerXml.Contains(PdfNamedAction.b("", 5)) && child[partName].InnerText == PdfNamedAction.b("", 5) && child[conformanceName].InnerText == PdfNamedAction.b("", 5))
					{
						m_conformance = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
				}
				if (found)
				{
					break;
				}
			}
			// With no XMP match the level becomes None, so a Pdf_A1B found among the output
			// intents is kept only when the XMP metadata confirms it.
			if (!found)
			{
				m_conformance = PdfConformanceLevel.None;
			}
			return m_conformance;
		}

		private static Stream OpenFile(string filename)
		{
			if (filename == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 12));
			}
			if (!File.Exists(filename))
			{
				throw new ArgumentException(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
			}
			FileInfo info = new FileInfo(filename);
			// A read-only file is opened read-only at once, because a ReadWrite request would
			// fail.
			bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
			if (readOnly)
			{
				return info.OpenRead();
			}
			Stream stream;
			try
			{
				// FileShare.Read lets other readers in but refuses other writers. If the file
				// cannot be opened this way, for example because it is already open for writing
				// elsewhere, the IOException falls back to a read-only stream.
				stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			}
			catch (IOException)
			{
				stream = info.OpenRead();
			}
			return stream;
		}

		private static Stream CreateStream(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 14));
			}
			return new MemoryStream(data);
		}

		public void SaveChanges()
		{
			// The document is saved to m_saveStream first. This runs before the CanWrite check, so
			// it happens even when the method then throws.
			Save(m_saveStream);
			if (!m_stream.CanWrite)
			{
				throw new PdfException(PdfNamedAction.b("", 4));
			}
			using (PdfWriter writer = new PdfWriter(m_stream))
			{
				// Incremental mode hands writer.ᜅ() to writer.ᜁ and appends only the save output
				// of SaveDocument. Otherwise position 0 is passed and the whole document is
				// written again through Save.
				if (FileStructure.IncrementalUpdate)
				{
					writer.ᜁ(writer.ᜅ());
					SaveDocument(writer);
				}
				else
				{
					writer.ᜁ(0L);
					Save(m_stream);
				}
				// Needed because path-based m_stream can be an in-memory copy; the whole stream is
				// copied into the file opened with FileMode.Open.
				if (!string.IsNullOrEmpty(m_filePath))
				{
					using (FileStream file = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
					{
						// The length is cast to int and read in one call, so the copy assumes the
						// stream fits in a single array.
						int length = (int)m_stream.Length;
						m_stream.Position = 0L;
						byte[] buffer = new byte[length];
						m_stream.Read(buffer, 0, length);
						file.Write(buffer, 0, length);
						file.Flush();
					}
				}
			}
		}

		public void CreateFormWidget()
		{
			// The new form is stored in the catalog through a reference holder and registered with
			// the catalog only when none exists, so repeated calls keep the first form.
			if (m_form == null)
			{
				m_form = new PdfFormWidget(CrossTable);
				Catalog.ᜁ(PdfNamedAction.b("", 9), (IPdfPrimitive)new PdfReferenceHolder((IPdfWrapper)m_form));
				Catalog.ᜀ(m_form);
			}
		}

		internal override bool VerifySignature(string signName)
		{
			// Null or empty names are rejected. A form with no fields raises ApplicationException
			// before any field is searched.
			if (signName == null || signName == "")
			{
				throw new ArgumentException(PdfNamedAction.b("", 10));
			}
			PdfFormWidget form = (PdfFormWidget)Form;
			if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			{
				throw new ApplicationException(PdfNamedAction.b("", 10));
			}
			PdfSignatureFieldWidget field = FindSignatureField(form, signName);
			if (field == null)
			{
				throw new ApplicationException(string.Format(PdfNamedAction.b("", 10), signName));
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			try
			{
				PdfDictionary signature;
				// The signature value may be stored directly or through a reference holder, so
				// both forms are resolved.
				if (fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) is PdfReferenceHolder)
				{
					signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
				}
				else
				{
					signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfDictionary;
				}
				PdfArray byteRange = signature.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
				if (byteRange == null)
				{
					// A second key is tried when the first lookup does not give an array.
					byteRange = signature.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
				}
				// The bytes covered by this signature's byte range are read from m_stream.
				byte[] signedData = ReadByteRanges(byteRange);
				PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signName);
				PdfDictionary nextDictionary = nextField.Dictionary;
				// When the next field has a value whose text differs from signName, the next
				// field's byte range is read and passed to the validator instead of this
				// signature's own range.
				if (nextDictionary != null && nextDictionary.ᜈ(PdfNamedAction.b("", 10)) != null && (nextDictionary.ᜈ(PdfNamedAction.b("", 10)) as FileSpecification).ᜆ() != signName)
				{
					byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
					if (byteRange == null)
					{
						byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
					}
					byte[] data = ReadByteRanges(byteRange);
					return PdfSignatureValidator.ᜀ(signature).ᜀ(data);
				}
				return PdfSignatureValidator.ᜀ(signature).ᜀ(signedData);
			}
			catch
			{
				// Any failure inside the block is reported as ArgumentException naming the
				// signature. This includes a missing dictionary, a null next field or a validator
				// exception.
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 10), signName));
			}
		}

		/// <summary>
		/// Linear search of the form's fields. It skips non-signature fields and fields without the
		/// name entry, and returns the first whose name text equals the given name, or null.
		/// </summary>
		private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
		{
			for (int i = 0; i < form.FieldsWidget.Count; i++)
			{
				PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (field == null)
				{
					continue;
				}
				PdfDictionary dictionary = field.Dictionary;
				if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 9)) == null)
				{
					continue;
				}
				if ((dictionary.ᜈ(PdfNamedAction.b("", 9)) as FileSpecification).ᜆ() == name)
				{
					return field;
				}
			}
			return null;
		}

		private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string name)
		{
			PdfSignatureFieldWidget field = null;
			for (int i = 0; i < form.FieldsWidget.Count; i++)
			{
				field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (field == null)
				{
					continue;
				}
				PdfDictionary dictionary = field.Dictionary;
				if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 8)) == null)
				{
					continue;
				}
				if ((dictionary.ᜈ(PdfNamedAction.b("", 8)) as FileSpecification).ᜆ() == name)
				{
					// Example: for signature fields [A, B], name A returns B, and name B, being
					// last, returns B itself. The neighbour is cast with as, so a non-signature
					// field after the match yields null.
					if (i != form.FieldsWidget.Count - 1)
					{
						return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
					}
					return field;
				}
			}
			// When no field matches, this is the value cast on the last loop pass, which can be
			// null.
			return field;
		}

		internal byte[] GetSignatureData(string signName)
		{
			if (signName == null || signName == "")
			{
				throw new ArgumentException(PdfNamedAction.b("", 5));
			}
			PdfFormWidget form = (PdfFormWidget)Form;
			if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			{
				throw new ApplicationException(PdfNamedAction.b("", 5));
			}
			for (int i = 0; i < form.FieldsWidget.Count; i++)
			{
				PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (field == null)
				{
					continue;
				}
				PdfDictionary dictionary = field.Dictionary;
				if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 5)) == null)
				{
					continue;
				}
				if ((dictionary.ᜈ(PdfNamedAction.b("", 5)) as FileSpecification).ᜆ() != signName)
				{
					continue;
				}
				try
				{
					PdfDictionary signature;
					if (dictionary.ᜈ(PdfNamedAction.b("", 5)) is PdfReferenceHolder)
					{
						signature = (dictionary.ᜈ(PdfNamedAction.b("", 5)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
					}
					else
					{
						signature = dictionary.ᜈ(PdfNamedAction.b("", 5)) as PdfDictionary;
					}
					// Only the first field with the matching name is used; its signature
					// dictionary is passed to PdfSignatureValidator and the result of ᜄ() is
					// returned.
					return PdfSignatureValidator.ᜀ(signature).ᜄ();
				}
				catch
				{
					throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), signName));
				}
			}
			// Reached when no signature field carries the given name.
			return null;
		}

		internal byte[] GetSignatureContents(string signName)
		{
			if (signName == null || signName == "")
			{
				throw new ArgumentException(PdfNamedAction.b("", 15));
			}
			PdfFormWidget form = (PdfFormWidget)Form;
			if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			{
				throw new ApplicationException(PdfNamedAction.b("", 15));
			}
			for (int i = 0; i < form.FieldsWidget.Count; i++)
			{
				PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
				if (field == null)
				{
					continue;
				}
				PdfDictionary dictionary = field.Dictionary;
				if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 15)) == null)
				{
					continue;
				}
				if ((dictionary.ᜈ(PdfNamedAction.b("", 15)) as FileSpecification).ᜆ() != signName)
				{
					continue;
				}
				try
				{
					PdfDictionary signature;
					if (dictionary.ᜈ(PdfNamedAction.b("", 15)) is PdfReferenceHolder)
					{
						signature = (dictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
					}
					else
					{
						signature = dictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfDictionary;
					}
					// Returns ᜎ() of one entry of the resolved signature dictionary. A missing
					// entry throws inside the try and is reported as ArgumentException.
					return (signature.ᜈ(PdfNamedAction.b("", 15)) as FileSpecification).ᜎ();
				}
				catch
				{
					throw new ArgumentException(string.Format(PdfNamedAction.b("", 15), signName));
				}
			}
			return null;
		}

		private byte[] ReadByteRanges(PdfArray byteRange)
		{
			// The array is read as (start, length) pairs; an odd trailing element is dropped by
			// the integer division.
			long streamLength = m_stream.Length;
			long total = 0L;
			for (int i = 0; i < byteRange.ᜈ() / 2; i++)
			{
				int start = (byteRange.ᜂ(2 * i) as PdfIntegerValue).ᜀ();
				int length = (byteRange.ᜂ(2 * i + 1) as PdfIntegerValue).ᜀ();
				// Every pair must lie inside m_stream. The sum is done in long, so a start plus
				// length above int.MaxValue is still compared correctly.
				if (start < 0 || length < 0 || (long)start + length > streamLength)
				{
					throw new ArgumentOutOfRangeException("byteRange");
				}
				total += length;
			}
			// Example: [0, 100, 150, 50] on a 300-byte stream gives total 150; a total above the
			// stream length is rejected before allocating.
			if (total > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			byte[] data = new byte[total];
			int offset = 0;
			for (int i = 0; i < byteRange.ᜈ() / 2; i++)
			{
				ReadBytes(data, (byteRange.ᜂ(2 * i) as PdfIntegerValue).ᜀ(), offset, (byteRange.ᜂ(2 * i + 1) as PdfIntegerValue).ᜀ());
				offset = (byteRange.ᜂ(2 * i + 1) as PdfIntegerValue).ᜀ();
			}
			return data;
		}

		private int ReadBytes(byte[] buffer, int position, int offset, int count)
		{
			// The previous position is restored after reading, so callers that are parsing
			// m_stream are not moved. The returned count can be below count, and callers here
			// ignore it.
			long savedPosition = m_stream.Position;
			m_stream.Seek((long)position, SeekOrigin.Begin);
			int read = m_stream.Read(buffer, offset, count);
			m_stream.Seek(savedPosition, SeekOrigin.Begin);
			return read;
		}

		public PdfAttachmentCollection CreateAttachments()
		{
			// Always replaces any cached collection. The new collection is attached through the
			// catalog's ᜇ() and then registered through ᜁ().ᜀ.
			m_attachments = new PdfAttachmentCollection();
			Catalog.ᜇ();
			Catalog.ᜁ().ᜀ(m_attachments);
			return m_attachments;
		}

		public PdfBookmarkCollection CreateBookmarks()
		{
			// Always creates a new empty collection and overwrites the catalog entry, dropping any
			// previously referenced outline.
			m_bookmarks = new PdfBookmarkCollection();
			Catalog.ᜁ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfReferenceHolder((IPdfWrapper)m_bookmarks));
			return m_bookmarks;
		}

		public override void Save(Stream stream)
		{
			PdfObjectResolver crossTable = null;
			using (PdfWriter writer = new PdfWriter(stream))
			{
				// ᜠ() runs before either save path is chosen.
				ᜠ();
				// Appending is chosen only when all of these hold: Security.Enabled still matches
				// the load-time encryption flag, the file is not encrypted or the encryptor's
				// naz() is false, incremental update is on, and the header version read again
				// equals FileStructure.Version.
				if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.naz()) && FileStructure.IncrementalUpdate && ReadFileVersion(false) == FileStructure.Version)
				{
					// The original bytes are written first and SaveDocument appends after them.
					CopyOriginal(writer);
					SaveDocument(writer);
					return;
				}
				crossTable = CrossTable;
				// A full rewrite uses a fresh resolver built from the current one's ᜉ() and ᜇ().
				// The finally block puts the original resolver back, even if saving throws, so
				// later calls see the loaded objects.
				base.ᜀ(new PdfObjectResolver(crossTable.ᜉ(), crossTable.ᜇ()));
				CrossTable.ᜂ((PdfDocumentBase)this);
				try
				{
					SaveDocument(writer);
				}
				finally
				{
					base.ᜀ(crossTable);
				}
			}
		}

		internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
		{
			// A form is created only when there is at least one field to add; each field is then
			// added to Form.Fields together with the target page.
			if (fields.Count > 0 && Form == null)
			{
				CreateFormWidget();
			}
			int count = fields.Count;
			for (int i = 0; i < count; i++)
			{
				PdfField field = fields[i];
				Form.Fields.ᜀ(field, page);
			}
		}

		internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
		{
			return Pages.ᜀ(document, page, annotations);
		}

		internal override PdfForm GetForm()
		{
			// Ensures a form exists, creating and registering an empty one if needed, so callers
			// never get null from this method.
			PdfFormWidget form = Form as PdfFormWidget;
			if (form == null)
			{
				CreateFormWidget();
			}
			return Form;
		}

		public override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		void IDisposable.Dispose()
		{
			((PdfDocumentBase)this).Dispose();
		}

		private void Dispose(bool disposing)
		{
			// Repeated calls, including the finalizer after an explicit Dispose, return here.
			if (m_disposed)
			{
				return;
			}
			m_disposed = true;
			// Page renderers are disposed only on the explicit path, because the finalizer must
			// not touch other managed objects.
			if (disposing && Pages.Count > 0)
			{
				for (int i = 0; i < Pages.Count; i++)
				{
					PdfPageBase page = Pages[i];
					PageRenderer renderer = page.RenderPage;
					if (renderer != null)
					{
						renderer.Dispose();
					}
				}
			}
			if (m_ownsStream && m_stream != null)
			{
				m_stream.Close();
				m_stream.Dispose();
			}
			// References are cleared whether or not the stream was owned, so the form, pages and
			// bookmarks cannot be used after disposal.
			m_stream = null;
			m_form = null;
			MPages = null;
			m_bookmarks = null;
		}

		public override void Close(bool dispose)
		{
			// Sections are cleared before the base close, and the instance is then disposed.
			// CheckEncryption relies on this to tear down a document whose password was rejected.
			m_sections = null;
			base.Close(dispose);
			Dispose();
		}

		public override object Clone()
		{
			// MemberwiseClone is a shallow copy: the clone shares m_stream and every cached
			// object, so disposing either instance affects both.
			return MemberwiseClone();
		}

		internal void UpdatePageLabels()
		{
			// Creates the labels dictionary in the catalog if it is missing, then always replaces
			// its number array, so labels are rebuilt from m_pageNumbers on every save.
			PdfDictionary labels = Catalog.ᜈ(PdfNamedAction.b("", 10)) as PdfDictionary;
			if (labels == null)
			{
				labels = new PdfDictionary();
				Catalog.ᜀ(PdfNamedAction.b("", 10), (IPdfPrimitive)labels);
			}
			PdfArray nums = new PdfArray();
			labels.ᜀ(PdfNamedAction.b("", 10), (IPdfPrimitive)nums);
			IPdfPrimitive pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 10));
			PdfDictionary pages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
			PdfArray kids = pages.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
			int pageIndex = 0;
			// One pair is added per kid of the pages dictionary: the running start index, then the
			// label's primitive. Example: kids holding 3 and 2 pages give 0, label0, 3, label1.
			for (int i = 0; i < kids.ᜈ(); i++)
			{
				PdfPageNumber number = m_pageNumbers[i];
				// A missing label for a kid is written as a default PdfPageNumber.
				if (number == null)
				{
					number = new PdfPageNumber();
				}
				nums.ᜃ((IPdfPrimitive)new PdfIntegerValue(pageIndex));
				PdfReferenceHolder kidReference = kids.ᜂ(i) as PdfReferenceHolder;
				PdfDictionary kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as PdfDictionary;
				PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
				pageIndex += kidPages.ᜈ();
				nums.ᜃ(((IPdfWrapper)number).ᜀ());
			}
		}

		private void Load(Stream stream)
		{
			// Random access is required, so non-seekable or unreadable streams are rejected before
			// any state is set.
			if (!stream.CanRead || !stream.CanSeek)
			{
				throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
			}
			m_stream = stream;
			PdfMainObjectCollection objects = new PdfMainObjectCollection();
			base.ᜀ(objects);
			m_sections = new PdfSectionCollection(this);
			// The resolver must be attached to this document and installed before CheckEncryption,
			// which reads its dictionaries.
			PdfObjectResolver crossTable = new PdfObjectResolver(stream);
			crossTable.ᜂ((PdfDocumentBase)this);
			base.ᜀ(crossTable);
			// Encryption is checked before LoadCatalog, so the encryptor handed to CrossTable is
			// in place when the catalog is built.
			m_isEncrypted = CheckEncryption();
			base.ᜀ(LoadCatalog());
			ReadDocumentInformation();
			ReadVersion();
			ReadMarkInfo();
		}

		private void ReadMarkInfo()
		{
			PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 10)) as PdfDictionary;
			// The tagged flag is changed only when the dictionary and its boolean entry are
			// present; otherwise FileStructure keeps its current value.
			if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 10)))
			{
				PdfBoolean marked = markInfo.ᜈ(PdfNamedAction.b("", 10)) as PdfBoolean;
				FileStructure.TaggedPdf = marked.ᜃ();
			}
		}

		private void ReadVersion()
		{
			// Passing true lets a 1.2 header switch incremental update off as the version is read.
			FileStructure.Version = ReadFileVersion(true);
		}

		private PdfVersion ReadFileVersion(bool updateStructure)
		{
			// Version1_5 is the fallback when the first header token lacks the expected prefix,
			// the second token is missing, or no known version token matches.
			PdfVersion version = PdfVersion.Version1_5;
			PdfHeaderReader reader = new PdfHeaderReader(m_stream);
			reader.ᜀ(0L);
			string token = reader.ᜂ();
			if (!token.StartsWith(PdfNamedAction.b("", 10)))
			{
				return version;
			}
			token = reader.ᜂ();
			if (token == null)
			{
				return version;
			}
			if (token == PdfNamedAction.b("", 10))
			{
				version = PdfVersion.Version1_0;
			}
			else if (token == PdfNamedAction.b("", 10))
			{
				version = PdfVersion.Version1_1;
			}
			else if (token == PdfNamedAction.b("", 10))
			{
				version = PdfVersion.Version1_2;
				// Only the 1.2 branch touches FileStructure, and only when called from
				// ReadVersion; Save passes false so comparing versions has no side effects.
				if (updateStructure)
				{
					FileStructure.IncrementalUpdate = false;
				}
			}
			else if (token == PdfNamedAction.b("", 10))
			{
				version = PdfVersion.Version1_3;
			}
			else if (token == PdfNamedAction.b("", 10))
			{
				version = PdfVersion.Version1_4;
			}
			else if (token == PdfNamedAction.b("", 10))
			{
				version = PdfVersion.Version1_5;
			}
			else if (token == PdfNamedAction.b("", 10))
			{
				version = PdfVersion.Version1_6;
			}
			else if (token == PdfNamedAction.b("", 10))
			{
				version = PdfVersion.Version1_7;
			}
			return version;
		}

		private PdfCatalog LoadCatalog()
		{
			// The catalog wraps the dictionary from CrossTable.ᜊ(), and the pair is registered in
			// PdfObjects before the form check runs.
			PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜊ());
			PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
			PdfDictionary dictionary = catalog;
			if (dictionary != null)
			{
				CheckAcroForm(dictionary);
			}
			return catalog;
		}

		private void CheckAcroForm(PdfDictionary catalog)
		{
			if (!catalog.ᜆ(PdfNamedAction.b("", 5)))
			{
				return;
			}
			PdfDictionary form;
			// The form entry may be a reference holder or a direct dictionary; any other value
			// leaves IsModified unchanged.
			if (catalog.ᜈ(PdfNamedAction.b("", 5)) is PdfReferenceHolder)
			{
				PdfReferenceHolder holder = catalog.ᜈ(PdfNamedAction.b("", 5)) as PdfReferenceHolder;
				form = holder.ᜅ() as PdfDictionary;
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", 5)) is PdfDictionary)
			{
				form = catalog.ᜈ(PdfNamedAction.b("", 5)) as PdfDictionary;
			}
			else
			{
				return;
			}
			if (form != null && (form.ᜆ(PdfNamedAction.b("", 5)) || form.ᜆ(PdfNamedAction.b("", 5))))
			{
				IsModified = true;
			}
		}

		private void ReadDocumentInformation()
		{
			PdfDictionary info = null;
			IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 8));
			if (infoEntry != null)
			{
				// A direct value is wrapped in a new PdfReferenceHolder so that both forms go
				// through the same resolve call.
				if (infoEntry is PdfReferenceHolder)
				{
					info = PdfObjectResolver.ᜂ(infoEntry) as PdfDictionary;
				}
				else
				{
					PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
					info = PdfObjectResolver.ᜂ((IPdfPrimitive)holder) as PdfDictionary;
				}
			}
			// Only for encrypted files with XMP metadata: each information entry that exists is
			// overwritten with the non-empty metadata value when the two differ.
			if (info != null && m_isEncrypted && Catalog.ᜉ() != null)
			{
				XmpMetadata metadata = Catalog.ᜉ();
				if (info.ᜆ(PdfNamedAction.b("", 8)) && metadata.PDFSchema != null && metadata.PDFSchema.ᜅ() != string.Empty && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 8)) as FileSpecification).ᜆ())
				{
					info.ᜀ(PdfNamedAction.b("", 8), (IPdfPrimitive)new FileSpecification(metadata.PDFSchema.ᜅ()));
				}
				if (info.ᜆ(PdfNamedAction.b("", 8)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 8)) as FileSpecification).ᜆ())
				{
					info.ᜀ(PdfNamedAction.b("", 8), (IPdfPrimitive)new FileSpecification(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
				}
				if (info.ᜆ(PdfNamedAction.b("", 8)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 8)) as FileSpecification).ᜆ())
				{
					info.ᜀ(PdfNamedAction.b("", 8), (IPdfPrimitive)new FileSpecification(metadata.DublinCoreSchema.ᜂ().ᜀ()));
				}
				if (info.ᜆ(PdfNamedAction.b("", 8)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜌ() != string.Empty && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 8)) as FileSpecification).ᜆ())
				{
					info.ᜀ(PdfNamedAction.b("", 8), (IPdfPrimitive)new FileSpecification(metadata.BasicSchema.ᜌ()));
				}
				if (info.ᜆ(PdfNamedAction.b("", 8)) && metadata.BasicSchema != null)
				{
					DateTime created = metadata.BasicSchema.ᜅ();
					// Dates are compared by their default string form, and a differing value is
					// written back using the format string passed to ToString.
					if (created.ToString() != string.Empty)
					{
						DateTime currentCreated = metadata.BasicSchema.ᜅ();
						if (currentCreated.ToString() != (info.ᜈ(PdfNamedAction.b("", 8)) as FileSpecification).ᜆ())
						{
							DateTime creationDate = metadata.BasicSchema.ᜅ();
							info.ᜀ(PdfNamedAction.b("", 8), (IPdfPrimitive)new FileSpecification(creationDate.ToString(PdfNamedAction.b("", 8))));
						}
					}
				}
				if (info.ᜆ(PdfNamedAction.b("", 8)) && metadata.BasicSchema != null)
				{
					DateTime modified = metadata.BasicSchema.ᜋ();
					if (modified.ToString() != string.Empty)
					{
						DateTime currentModified = metadata.BasicSchema.ᜋ();
						if (currentModified.ToString() != (info.ᜈ(PdfNamedAction.b("", 8)) as FileSpecification).ᜆ())
						{
							DateTime modificationDate = metadata.BasicSchema.ᜋ();
							info.ᜀ(PdfNamedAction.b("", 8), (IPdfPrimitive)new FileSpecification(modificationDate.ToString(PdfNamedAction.b("", 8))));
						}
					}
				}
			}
			if (info != null)
			{
				// The wrapper is registered in PdfObjects against the raw dictionary, and it also
				// fills the cache that the DocumentInformation getter returns.
				m_documentInformation = new PdfDocumentInformation(info, Catalog);
				PdfObjects.ᜀ((IPdfPrimitive)info, ((IPdfWrapper)m_documentInformation).ᜀ());
			}
		}

		private bool CheckEncryption()
		{
			bool encrypted = false;
			PdfDictionary trailer = CrossTable.ᜋ();
			PdfDictionary encryptDictionary = CrossTable.ᜇ();
			// A file without an encryption dictionary is reported as unencrypted and leaves
			// Security untouched.
			if (encryptDictionary == null)
			{
				return encrypted;
			}
			if (m_password == null)
			{
				m_password = string.Empty;
			}
			// Encrypted files must carry the ID entry, and its first element is passed together
			// with the password to the encryptor.
			IPdfPrimitive idEntry = trailer.ᜈ(PdfNamedAction.b("", 18));
			if (idEntry == null)
			{
				throw new PdfDocumentException(PdfNamedAction.b("", 18));
			}
			PdfArray ids = idEntry as PdfArray;
			FileSpecification documentId = ids.ᜂ(0) as FileSpecification;
			encrypted = true;
			PdfEncryptor encryptor = new PdfEncryptor();
			if (encryptDictionary.ᜆ(PdfNamedAction.b("", 18)))
			{
				encryptor.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfBoolean).ᜃ());
			}
			encryptor.ᜁ(encryptDictionary);
			// A rejected password closes and disposes the partly loaded document before throwing.
			// The stream is not owned at this point, so the caller's stream stays open.
			if (!encryptor.ᜀ(m_password, documentId))
			{
				Close(true);
				throw new PdfDocumentException(PdfNamedAction.b("", 18));
			}
			encryptDictionary.ᜃ(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = encryptor;
			base.ᜀ(security);
			// From here CrossTable holds the encryptor, which the catalog and every later object
			// read go through.
			CrossTable.ᜀ(encryptor);
			return encrypted;
		}

		private PdfDictionary GetAcroFormDictionary()
		{
			PdfCatalog catalog = Catalog;
			// Returns null when the entry is missing or does not resolve to a dictionary.
			return PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 2))) as PdfDictionary;
		}

		private PdfDictionary GetEmbeddedFilesDictionary()
		{
			PdfCatalog catalog = Catalog;
			return PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 14))) as PdfDictionary;
		}

		private void SaveDocument(PdfWriter writer)
		{
			writer.ᜀ((PdfDocumentBase)this);
			if (m_pageNumbersChanged)
			{
				// Page labels are rebuilt before CrossTable writes, so the new label array is part
				// of the saved output.
				UpdatePageLabels();
			}
			CrossTable.ᜅ(writer);
			// The save context is created after CrossTable.ᜅ has run on the writer and is passed
			// to the base class last.
			PdfSaveContext context = new PdfSaveContext(writer);
			base.ᜀ(context);
		}

		private void CopyOriginal(PdfWriter writer)
		{
			long length = m_stream.Length;
			byte[] buffer = new byte[length];
			m_stream.Position = 0L;
			// The whole original file is read in one call and cast to int, so it must fit in a
			// single array.
			m_stream.Read(buffer, 0, (int)length);
			writer.ᜀ(buffer);
		}

		private Stream TrimTrailingZeros(Stream stream)
		{
			byte[] data = new byte[stream.Length];
			stream.Position = 0L;
			stream.Read(data, 0, data.Length);
			int last = data.Length - 1;
			// Example: a 10-byte stream whose last 3 bytes are zero becomes a 7-byte copy.
			while (data[last] == 0)
			{
				last--;
			}
			byte[] trimmed = new byte[last + 1];
			Array.Copy(data, trimmed, last + 1);
			// The copy is expandable, unlike a MemoryStream over a fixed array. It is left
			// positioned at its end.
			MemoryStream result = new MemoryStream();
			result.Write(trimmed, 0, trimmed.Length);
			stream.Dispose();
			return result;
		}
	}
}
